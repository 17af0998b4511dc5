namespace zaldaNia.jalsaTro.Layout.Hierarchic {
  
  /// <summary>
  /// This class declares data provider keys used by the hierarchic layout.
  /// The corresponding data providers can be used to specify the layout
  /// behavior for individual nodes.
  /// </summary>
  public static class DrawerKeys {

    /// <summary>
    /// DataProvider key to specify the distance between nodes and the left side of the node frame.
    /// </summary>
    public static readonly object NodeBorderLeft = "y.layout.hierarchic.Drawer.NODE_BORDER_LEFT";
    
    /// <summary>
    /// DataProvider key to specify the distance between nodes and the right side of the node frame.
    /// </summary>
    public static readonly object NodeBorderRight = "y.layout.hierarchic.Drawer.NODE_BORDER_RIGHT";
    
    /// <summary>
    /// DataProvider key to specify the distance between nodes and the top side of the node frame.
    /// </summary>
    public static readonly object NodeBorderTop = "y.layout.hierarchic.Drawer.NODE_BORDER_TOP";
    
    /// <summary>
    /// DataProvider key to specify the distance between nodes and the bottom side of the node frame.
    /// </summary>
    public static readonly object NodeBorderBottom = "y.layout.hierarchic.Drawer.NODE_BORDER_BOTTOM";
    
    /// <summary>
    /// DataProvider key to specify the distance of adjacent nodes.
    /// </summary>
    public static readonly object NodeDistance = "y.layout.hierarchic.Drawer.NODE_DISTANCE";
  }
}
