/*
 * Publishes read-only key objects for the four node border sides and node distance of the
 * hierarchic drawer, with the missing-XML-comment warning switched off around them.
 */
#pragma warning disable 1591

namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
  public static class HierarchicDrawerKeys
  {
    public static readonly object NodeBorderLeft = "y.layout.hierarchic.Drawer.NODE_BORDER_LEFT";
    public static readonly object NodeBorderRight  = "y.layout.hierarchic.Drawer.NODE_BORDER_RIGHT";
    public static readonly object NodeBorderTop = "y.layout.hierarchic.Drawer.NODE_BORDER_TOP";
    public static readonly object NodeBorderBottom = "y.layout.hierarchic.Drawer.NODE_BORDER_BOTTOM";
    /// <summary>
    /// Every key string differs, so the five keys never collide with one another.
    /// </summary>
    public static readonly object NodeDistance = "y.layout.hierarchic.Drawer.NODE_DISTANCE";
  }
}
#pragma warning restore 1591
