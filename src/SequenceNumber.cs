using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace FilenameChecker
{
    /// <summary>
    /// Détecte et normalise les numéros de séquence entre parenthèses en fin de
    /// nom : "Toto (1)" -> "Toto 1", avec rembourrage des zéros selon le nombre
    /// de fichiers présents dans le dossier et selon la plus grande numérotation
    /// existante (ex : présence de "Toto (123)" -> "123" donne "001", "002"...).
    /// </summary>
    internal static partial class SequenceNumber
    {
        // "Nom (12)" : parenthèses fermantes en toute fin.
        [GeneratedRegex(@"^(?<name>.*?) ?\((?<number>\d+)\)$")]
        private static partial Regex BracketedNumberRegex();

        // Numéro sans parenthèses en fin de nom, séparé par un espace
        // ("Toto 3") : ces noms comptent dans le total, mais leur numéro
        // n'entre pas dans la plus grande numérotation.
        [GeneratedRegex(@"^(?<name>.*) (?<number>\d+)$")]
        private static partial Regex TrailingNumberRegex();

        /// <summary>
        /// Vrai si <paramref name="namePart"/> (nom sans extension) se termine
        /// par un numéro entre parenthèses, ex : "Toto (1)".
        /// </summary>
        public static bool HasBracketedNumber(string namePart)
        {
            return BracketedNumberRegex().IsMatch(namePart);
        }

        /// <summary>
        /// Renvoie le nouveau nom "avant numéro" (sans les parenthèses) pour
        /// un nom qui matche <see cref="HasBracketedNumber"/>, ex :
        /// "Toto (1)" -> "Toto 01", la largeur dépendant de :
        /// le nombre total de fichiers partageant le même préfixe de base
        /// (sans numéro, sans parenthèses) et la plus grande numérotation
        /// trouvée parmi eux. La comparaison de préfixe est
        /// insensible à la casse.
        /// </summary>
        public static string RemoveBrackets(string namePart, IEnumerable<string> namesInDirectory)
        {
            Match bracketMatch = BracketedNumberRegex().Match(namePart);
            if (!bracketMatch.Success)
                return namePart;

            // The lazy name group plus the optional space gives "Toto (1)" a base of "Toto", not
            // "Toto ".
            string baseName = bracketMatch.Groups["name"].Value;
            int matchCount = 0;
            long maxNumberFound = 0;

            // Names are compared without their extension and ignoring case, so "toto (2)" and
            // "Toto 7" count with "Toto".
            foreach (string candidate in namesInDirectory)
            {
                // Le nom de base sans numéro compte aussi dans le total.
                if (string.Equals(candidate, baseName, StringComparison.OrdinalIgnoreCase))
                {
                    matchCount++;
                    continue;
                }

                Match candidateBracket = BracketedNumberRegex().Match(candidate);
                if (candidateBracket.Success
                    && string.Equals(candidateBracket.Groups["name"].Value, baseName, StringComparison.OrdinalIgnoreCase))
                {
                    matchCount++;
                    // A number too large for a long fails to parse; the name still counts, but it
                    // does not raise the maximum.
                    if (long.TryParse(candidateBracket.Groups["number"].Value, out long candidateNumber))
                        maxNumberFound = Math.Max(maxNumberFound, candidateNumber);
                    continue;
                }

                // Nom déjà numéroté sans parenthèses ("Toto 3") : compté dans
                // le total, mais son numéro n'entre pas dans le maximum.
                Match candidateTrailing = TrailingNumberRegex().Match(candidate);
                if (candidateTrailing.Success
                    && string.Equals(candidateTrailing.Groups["name"].Value, baseName, StringComparison.OrdinalIgnoreCase))
                {
                    matchCount++;
                }
            }

            // Width is the digit count of whichever is larger, the file count or the highest
            // bracketed number. For example, 12 matching names with a highest number of 5 give
            // width 2, so "Toto (5)" becomes "Toto 05". A highest number of 123 gives width 3, so
            // it becomes "Toto 005".
            int widthFromCount = matchCount.ToString(CultureInfo.InvariantCulture).Length;
            int widthFromMax = maxNumberFound.ToString(CultureInfo.InvariantCulture).Length;
            int width = Math.Max(widthFromCount, widthFromMax);

            // Existing leading zeros are dropped before padding, so "(007)" at width 2 becomes
            // "07". An all-zero number is kept as a single "0".
            string rawNumber = bracketMatch.Groups["number"].Value.TrimStart('0');
            if (rawNumber.Length == 0)
                rawNumber = "0";
            string paddedNumber = rawNumber.PadLeft(width, '0');

            // A name that is only a number, such as "(3)", gets no leading space.
            return baseName.Length == 0 ? paddedNumber : baseName + " " + paddedNumber;
        }
    }
}
