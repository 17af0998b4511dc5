using System;

namespace zaldaNia.jalsaTro.Layout.Hierarchic {
  /// <summary>
  /// Keys that can be used to access graph information for the drawing step.
  /// </summary>
  public static class DrawerKeys {

    /// <summary>
    /// Optional use: Left border width that can be wanted around the node.
    /// </summary>
    public static readonly Object NodeBorderLeft = "y.layout.hierarchic.Drawer.NODE_BORDER_LEFT";

    /// <summary>
    /// Optional use: Right border width that can be wanted around the node.
    /// </summary>
    public static readonly Object NodeBorderRight = "y.layout.hierarchic.Drawer.NODE_BORDER_RIGHT";

    /// <summary>
    /// Optional use: Top border width that can be wanted around the node.
    /// </summary>
    public static readonly Object NodeBorderTop = "y.layout.hierarchic.Drawer.NODE_BORDER_TOP";

    /// <summary>
    /// Optional use: Bottom border width that can be wanted around the node.
    /// </summary>
    public static readonly Object NodeBorderBottom = "y.layout.hierarchic.Drawer.NODE_BORDER_BOTTOM";

    /// <summary>
    /// Optional use: Node distance that can be wanted for secondary node placement.
    /// </summary>
    public static readonly Object NodeDistance = "y.layout.hierarchic.Drawer.NODE_DISTANCE";
  }
}
