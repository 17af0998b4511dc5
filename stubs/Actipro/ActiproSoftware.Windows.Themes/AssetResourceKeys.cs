// Stand-in for the docking controls' themes: the keys under which a control's resources give the brushes, sizes and
// corner radii that its parts are drawn with (each key is its own name).
namespace ActiproSoftware.Windows.Themes
{
  public static class AssetResourceKeys
  {
    public static readonly string TabbedMdiContainerTabControlBackgroundActiveFocusedBrushKey = nameof(TabbedMdiContainerTabControlBackgroundActiveFocusedBrushKey);
    public static readonly string TabbedMdiContainerTabControlBackgroundActiveNormalBrushKey = nameof(TabbedMdiContainerTabControlBackgroundActiveNormalBrushKey);
    public static readonly string TabbedMdiContainerTabControlHeaderTopMarginNormalThicknessKey = nameof(TabbedMdiContainerTabControlHeaderTopMarginNormalThicknessKey);
    public static readonly string TabbedMdiContainerTabControlPaddingNormalThicknessKey = nameof(TabbedMdiContainerTabControlPaddingNormalThicknessKey);
    public static readonly string TabbedMdiContainerTabItemBackgroundActiveFocusedBrushKey = nameof(TabbedMdiContainerTabItemBackgroundActiveFocusedBrushKey);
    public static readonly string TabbedMdiContainerTabItemBackgroundActiveSelectedBrushKey = nameof(TabbedMdiContainerTabItemBackgroundActiveSelectedBrushKey);
    public static readonly string TabbedMdiContainerTabItemBackgroundHoverBrushKey = nameof(TabbedMdiContainerTabItemBackgroundHoverBrushKey);
    public static readonly string TabbedMdiContainerTabItemBackgroundNormalBrushKey = nameof(TabbedMdiContainerTabItemBackgroundNormalBrushKey);
    public static readonly string TabbedMdiContainerTabItemBorderActiveFocusedBrushKey = nameof(TabbedMdiContainerTabItemBorderActiveFocusedBrushKey);
    public static readonly string TabbedMdiContainerTabItemBorderActiveSelectedBrushKey = nameof(TabbedMdiContainerTabItemBorderActiveSelectedBrushKey);
    public static readonly string TabbedMdiContainerTabItemBorderHoverBrushKey = nameof(TabbedMdiContainerTabItemBorderHoverBrushKey);
    public static readonly string TabbedMdiContainerTabItemBorderNormalBrushKey = nameof(TabbedMdiContainerTabItemBorderNormalBrushKey);
    public static readonly string TabbedMdiContainerTabItemBorderNormalCornerRadiusKey = nameof(TabbedMdiContainerTabItemBorderNormalCornerRadiusKey);
    public static readonly string TabbedMdiContainerTabItemForegroundActiveSelectedBrushKey = nameof(TabbedMdiContainerTabItemForegroundActiveSelectedBrushKey);
    public static readonly string TabbedMdiContainerTabItemForegroundHoverBrushKey = nameof(TabbedMdiContainerTabItemForegroundHoverBrushKey);
    public static readonly string TabbedMdiContainerTabItemForegroundNormalBrushKey = nameof(TabbedMdiContainerTabItemForegroundNormalBrushKey);
    public static readonly string TabbedMdiContainerTabItemGlyphBackgroundActiveSelectedBrushKey = nameof(TabbedMdiContainerTabItemGlyphBackgroundActiveSelectedBrushKey);
    public static readonly string TabbedMdiContainerTabItemGlyphBackgroundHoverBrushKey = nameof(TabbedMdiContainerTabItemGlyphBackgroundHoverBrushKey);
    public static readonly string TabbedMdiContainerTabItemGlyphBackgroundInactiveSelectedBrushKey = nameof(TabbedMdiContainerTabItemGlyphBackgroundInactiveSelectedBrushKey);
  }
}
