namespace zaldaNia.jalsaTro.Layout
{
    /// <summary>
    /// Data provider keys used to look up graph element ids and selections for a layout algorithm run.
    /// </summary>
    public static class LayouterKeys
    {
        /// <summary>
        /// The key used to look up a node id for a node to be layouted.
        /// </summary>
        public static readonly object NodeIdDpKey = "y.layout.Layouter.NODE_ID_DPKEY";
      /// <summary>
      /// The key used to look up an edge id for an edge to be layouted.
      /// </summary>
      public static readonly object EdgeIdDpKey = "y.layout.Layouter.EDGE_ID_DPKEY";
      /// <summary>
      /// The key used to look up a flag to determine if the corresponding node should be included in a (sub) layout.
      /// </summary>
      public static readonly object SelectedNodesDpKey = "y.layout.Layouter.SELECTED_NODES";
      /// <summary>
      /// The key used to look up a flag to determine if the corresponding edge should be included in a (sub) layout.
      /// </summary>
      public static readonly object SelectedEdgesDpKey = "y.layout.Layouter.SELECTED_EDGES";
    }
}
