namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
  /// <summary>
  /// Common keys that influence the behaviour of the hierarchic layout.
  /// </summary>
  public static class HierarchicDrawerKeys
  {
    /// <summary>
    /// This key can be used to define a data mapping that communicates a margin value between node and a dummy replacements during a layout.
    /// </summary>
    public static readonly object NodeBorderLeft = "y.layout.hierarchic.Drawer.NODE_BORDER_LEFT";
    /// <summary>
    /// This key can be used to define a data mapping that communicates a margin value between node and a dummy replacements during a layout.
    /// </summary>
    public static readonly object NodeBorderRight = "y.layout.hierarchic.Drawer.NODE_BORDER_RIGHT";
    /// <summary>
    /// This key can be used to define a data mapping that communicates a margin value between node and a dummy replacements during a layout.
    /// </summary>
    public static readonly object NodeBorderTop = "y.layout.hierarchic.Drawer.NODE_BORDER_TOP";
    /// <summary>
    /// This key can be used to define a data mapping that communicates a margin value between node and a dummy replacements during a layout.
    /// </summary>
    public static readonly object NodeBorderBottom = "y.layout.hierarchic.Drawer.NODE_BORDER_BOTTOM";

    /// <summary>
    /// This key can be used to define a data mapping that communicates a distance value for the node.
    /// </summary>
    public static readonly object NodeDistance = "y.layout.hierarchic.Drawer.NODE_DISTANCE";
    
  }
} 
