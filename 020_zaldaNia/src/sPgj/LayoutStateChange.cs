namespace sPgj
{
    /// <summary>
    /// Backed by sbyte, so any added member must fit -128 to 127.
    /// </summary>
    public enum LayoutStateChange : sbyte
    {
        /// <summary>
        /// Not specified.
        /// </summary>
        None = -2
    }
}
