namespace Amy
{
    /// <summary>
    /// Looks up the window's hidden strings by number. Their store is not in the repository, so
    /// every number gives the empty string.
    /// </summary>
    internal static class StringLookup
    {
        internal static string GetString(int id)
        {
            return string.Empty;
        }
    }
}
