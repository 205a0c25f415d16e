namespace FilenameChecker
{
    /// <summary>
    /// Category assigned to each checked file.
    /// </summary>
    public enum FileCheckCategory
    {
        /// <summary>
        /// Files that already follow the rules.
        /// </summary>
        NoNeedToRename,
        /// <summary>
        /// Files that were renamed.
        /// </summary>
        IsRenamed,
        /// <summary>
        /// Files that still break a rule.
        /// </summary>
        MustBeRenamed
    }
}
