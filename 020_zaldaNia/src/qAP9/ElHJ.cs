namespace qAP9
{
    /// <summary>
    /// Provides keys to store layout information for graph items.
    /// </summary>
    public static class ElHJ
    {
        /// <summary>
        /// Key to request or store the NodeIdDp for an element.
        /// </summary>
        [NotNull]
        public static readonly ThhK<object> FlHK = new ThhK<object>(typeof(ElHJ), "LayoutKeys", "NodeIdDpKey");
        /// <summary>
        /// Key to request or store the EdgeIdDp for an element.
        /// </summary>
        [NotNull]
        public static readonly phhg<object> AlHC = new phhg<object>(typeof(ElHJ), "LayoutKeys", "EdgeIdDpKey");
        /// <summary>
        /// Key to request or store the AffectedNodesDp for an element.
        /// </summary>
        [NotNull]
        public static readonly ThhK<bool> hlHr = new ThhK<bool>(typeof(ElHJ), "LayoutKeys", "AffectedNodesDpKey");
        /// <summary>
        /// Key to request or store the AffectedEdgesDp for an element.
        /// </summary>
        [NotNull]
        public static readonly phhg<bool> FlHt = new phhg<bool>(typeof(ElHJ), "LayoutKeys", "AffectedEdgesDpKey");
        /// <summary>
        /// Key to request or store the NodeTypeDp for an element.
        /// </summary>
        [NotNull]
        public static readonly ThhK<object> QlHL = new ThhK<object>(typeof(ElHJ), "LayoutKeys", "NodeTypeDpKey");
    }
}
