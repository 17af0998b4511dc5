#region Using directives


#endregion

namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
  /// <summary>
  /// Keys under which standard (input) data for the nodes is registered.
  /// </summary>
  public static class HierarchicNodeDrawerKeys
  {
    /// <summary>
    /// Key for the additional border space at the left side of a node.
    /// </summary>
    public static readonly object NodeBorderLeft = "y.layout.hierarchic.Drawer.NODE_BORDER_LEFT";
    /// <summary>
    /// Key for the additional border space at the right side of a node.
    /// </summary>
    public static readonly object NodeBorderRight = "y.layout.hierarchic.Drawer.NODE_BORDER_RIGHT";
    /// <summary>
    /// Key for the additional border space at the top side of a node.
    /// </summary>
    public static readonly object NodeBorderTop = "y.layout.hierarchic.Drawer.NODE_BORDER_TOP";
    /// <summary>
    /// Key for the additional border space at the bottom side of a node.
    /// </summary>
    public static readonly object NodeBorderBottom = "y.layout.hierarchic.Drawer.NODE_BORDER_BOTTOM";
    /// <summary>
    /// Key for the distance kept between nodes.
    /// </summary>
    public static readonly object NodeDistance = "y.layout.hierarchic.Drawer.NODE_DISTANCE";
  }
}
