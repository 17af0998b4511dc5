/*
 * Holds five read-only identifiers, each typed as object but holding a distinct string, named for
 * four node border sides and node distance.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic 
{
    public static class DrawerSettingKeys{ 
      /// <summary>
      /// Since the static type is object, == compares references rather than text, so lookups
      /// should pass these fields themselves.
      /// </summary>
      public static readonly object NodeBorderLeft = "y.layout.hierarchic.Drawer.NODE_BORDER_LEFT";
      public static readonly object NodeBorderRight = "y.layout.hierarchic.Drawer.NODE_BORDER_RIGHT";
      public static readonly object NodeBorderTop = "y.layout.hierarchic.Drawer.NODE_BORDER_TOP";
      public static readonly object NodeBorderBottom = "y.layout.hierarchic.Drawer.NODE_BORDER_BOTTOM";
      public static readonly object NodeDistance = "y.layout.hierarchic.Drawer.NODE_DISTANCE";
    }
}
