namespace zaldaNia.jalsaTro.Layout
{
    /// <summary>
    /// Data provider keys used to look up and store node and edge label layout information during a layout process.
    /// </summary>
    public static class LabelLayoutKeys
    {
        /// <summary>
        /// The edge key is read by the edge labeling stage as well as by the translator, so both
        /// must use this field.
        /// </summary>
        public static readonly object EdgeLabelLayoutDpKey = "LabelLayoutKeys.EDGE_LABEL_LAYOUT_KEY";
        public static readonly object NodeLabelLayoutDpKey = "LabelLayoutKeys.NODE_LABEL_LAYOUT_KEY";
    }
}
