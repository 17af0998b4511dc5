/*
 * Supplies five shared keys, one for each side of a node border and one for node distance, each a
 * fixed string exposed as an object.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic {
  public static class DrawerLayoutKeys {

    /// <summary>
    /// Each key is static readonly, so it is set once when the type is initialized and cannot be
    /// reassigned later.
    /// </summary>
    public static readonly object NodeBorderLeft = "y.layout.hierarchic.Drawer.NODE_BORDER_LEFT";
    public static readonly object NodeBorderRight = "y.layout.hierarchic.Drawer.NODE_BORDER_RIGHT";
    public static readonly object NodeBorderTop = "y.layout.hierarchic.Drawer.NODE_BORDER_TOP";
    public static readonly object NodeBorderBottom = "y.layout.hierarchic.Drawer.NODE_BORDER_BOTTOM";
    public static readonly object NodeDistance = "y.layout.hierarchic.Drawer.NODE_DISTANCE";
  }
}
