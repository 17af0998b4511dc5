namespace zaldaNia.jalsaTro.Layout.Hierarchic {
  /// <summary>
  /// Contains data map keys for the hierarchic layout style.
  /// </summary>
  public static class HierarchicDrawerKeys {
    /// <summary>
    /// Key for data maps that specifies individual distances of a node to
    /// its adjacent edges on its left side.
    /// </summary>
    public static readonly object NodeBorderLeft = "y.layout.hierarchic.Drawer.NODE_BORDER_LEFT";

    /// <summary>
    /// Key for data maps that specifies individual distances of a node to
    /// its adjacent edges on its right side.
    /// </summary>
    public static readonly object NodeBorderRight = "y.layout.hierarchic.Drawer.NODE_BORDER_RIGHT";

    /// <summary>
    /// Key for data maps that specifies individual distances of a node to
    /// its adjacent edges on its top side.
    /// </summary>
    public static readonly object NodeBorderTop = "y.layout.hierarchic.Drawer.NODE_BORDER_TOP";

    /// <summary>
    /// Key for data maps that specifies individual distances of a node to
    /// its adjacent edges on its bottom side.
    /// </summary>
    public static readonly object NodeBorderBottom = "y.layout.hierarchic.Drawer.NODE_BORDER_BOTTOM";
    
    /// <summary>
    /// Key for data maps that specifies the distance that each node
    /// should have to its neighbor nodes.
    /// </summary>
    public static readonly object NodeDistance = "y.layout.hierarchic.Drawer.NODE_DISTANCE";
  }
}
