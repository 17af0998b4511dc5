namespace qAP9
{
    /// <summary>
    /// Provides keys to store the source and target intersection calculators of edges.
    /// </summary>
    public static class alH5
    {
        /// <summary>
        /// Key to request or store the source intersection calculator for an edge.
        /// </summary>
        [NotNull]
        public static readonly phhg<NlHg> PlHo = new phhg<NlHg>(typeof(alH5), "IntersectionCalculatorKeys", "SourceIntersectionCalculatorDpKey");
        /// <summary>
        /// Key to request or store the target intersection calculator for an edge.
        /// </summary>
        [NotNull]
        public static readonly phhg<NlHg> elHW = new phhg<NlHg>(typeof(alH5), "IntersectionCalculatorKeys", "TargetIntersectionCalculatorDpKey");
    }
}
