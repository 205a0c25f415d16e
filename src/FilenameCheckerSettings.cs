using System.Collections.Generic;
using System.IO;
using Ixsavik.Shared;
using Microsoft.Win32;

namespace FilenameChecker
{
    // Settings are stored as JSON. Settings left behind by an earlier version
    // (an XML file or a registry key) are read and removed on first Load.
    [System.Xml.Serialization.XmlRoot("FilenameCheckerSettings")]
    public sealed class FilenameCheckerSettings
    {
        private const string OldRegistryKeyName = "FilenameChecker";

        /// <summary>
        /// These defaults also apply to any value missing from migrated settings.
        /// </summary>
        public bool CheckUppercase { get; set; } = false;
        public bool CheckLowercase { get; set; } = false;
        public bool CheckDoubleSpace { get; set; } = false;
        public bool CheckSequenceNumber { get; set; } = false;
        public string Directory { get; set; } = string.Empty;
        public List<string> DirectoryHistory { get; set; } = new List<string>();
        public string FileMask { get; set; } = "*.*";
        public List<string> FileMaskHistory { get; set; } = new List<string>();
        public bool UseCustomReplace { get; set; } = false;
        public string CustomReplaceOldValue { get; set; } = string.Empty;
        public List<string> CustomReplaceOldValueHistory { get; set; } = new List<string>();
        public string CustomReplaceNewValue { get; set; } = string.Empty;
        public List<string> CustomReplaceNewValueHistory { get; set; } = new List<string>();
        public bool CustomReplaceCaseSensitive { get; set; } = false;
        public bool CheckLength { get; set; } = true;
        public int MaxLength { get; set; } = 64;
        public bool CheckExtension { get; set; } = true;
        public WindowPosition? MainWindow { get; set; }
        public bool OptionRecursive { get; set; } = true;
        public bool OptionShowAll { get; set; } = true;
        public System.DateTime? LastUpdateCheck { get; set; }

        /// <summary>The JSON settings file this app reads and writes.</summary>
        public static string SettingsFile => JsonSettingsFile.DefaultPath(OldRegistryKeyName);

        /// <summary>
        /// Loads the settings, migrating those of an earlier version when needed.
        /// </summary>
        public static FilenameCheckerSettings Load()
        {
            // The old settings are read and removed only through the migration helper, so this
            // path runs the migration only when it is needed.
            return LegacySettingsMigration.Load<FilenameCheckerSettings>(
                SettingsFile,
                ReadOldSettings,
                RemoveOldSettings);
        }

        public void Save()
        {
            JsonSettingsFile.Save(SettingsFile, this);
        }

        private static string OldSettingsFile =>
            Path.Combine(LegacySettingsMigration.OldRoamingRoot, OldRegistryKeyName, "FilenameChecker.xml");

        /// <summary>
        /// Reads the values left behind by an earlier version: the roaming XML
        /// settings file, and the main window position from the old registry key.
        /// </summary>
        internal static FilenameCheckerSettings? ReadOldSettings()
        {
            // The result stays null when neither the old XML file nor the old registry key exists,
            // which means there is nothing to migrate.
            FilenameCheckerSettings? settings = null;

            if (File.Exists(OldSettingsFile))
            {
                using (FileStream stream = File.OpenRead(OldSettingsFile))
                {
                    // The XmlRoot name on this class must match the root element of the old file,
                    // or this deserialization fails.
                    settings = (FilenameCheckerSettings)new System.Xml.Serialization.XmlSerializer(typeof(FilenameCheckerSettings)).Deserialize(stream);
                }
            }

            // The main window position comes from the old registry key.
            using RegistryKey? oldKey = LegacySettingsMigration.OpenOldRegistryKey(OldRegistryKeyName);
            if (oldKey != null)
            {
                // If only the registry key is left, the result starts from the defaults and gets
                // just the window position from the key.
                settings ??= new FilenameCheckerSettings();
                settings.MainWindow = LegacySettingsMigration.ReadWindowPosition(oldKey, "MainWindow");
            }

            return settings;
        }

        private static void RemoveOldSettings()
        {
            // The file is deleted before the registry key, and both are deleted only after their
            // values have been read by ReadOldSettings.
            LegacySettingsMigration.DeleteOldFile(OldSettingsFile);
            LegacySettingsMigration.DeleteOldRegistryKey(OldRegistryKeyName);
        }
    }
}
