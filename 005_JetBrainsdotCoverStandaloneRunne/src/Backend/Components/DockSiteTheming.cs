/*
 * Restyles the tabbed document area of every dock site the docking manager exposes while the shell
 * lifetime lasts. It sets the site background and adds brushes, thicknesses and a corner radius
 * under Actipro tab resource keys. Three brushes are created once per component and shared by
 * every dock site: one for the background and unselected tabs, one for active tabs, and one for
 * hover.
 */
using System;
using ActiproSoftware.Windows.Themes;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Standalone.TabWell.StdApplicationUI.Docking;
using Thickness = System.Windows.Thickness;

namespace JetBrains.dotCover.StandaloneRunner.Backend.Components
{
  [ShellComponent]
  internal class DockSiteTheming
  {
    /// <summary>
    /// Used for the dock site background and for the background and border of unselected tabs, so
    /// normal tabs blend into the site.
    /// </summary>
    private readonly System.Windows.Media.SolidColorBrush myBackgroundBrush =
      new System.Windows.Media.SolidColorBrush(
        System.Windows.Media.Color.FromRgb(0xc7, 0xce, 0xda));

    /// <summary>
    /// Shared by the focused and selected states of both the tab control background and the tab
    /// item background and border.
    /// </summary>
    private readonly System.Windows.Media.SolidColorBrush myActiveTabItemBrush =
      new System.Windows.Media.SolidColorBrush(
        System.Windows.Media.Color.FromRgb(0x43, 0x94, 0xE6));

    /// <summary>
    /// Used for both the background and the border of a tab under the mouse.
    /// </summary>
    private readonly System.Windows.Media.SolidColorBrush myTabItemHoverBrush =
      new System.Windows.Media.SolidColorBrush(
        System.Windows.Media.Color.FromRgb(0xf8, 0xf8, 0xf8));

    public DockSiteTheming([NotNull] Lifetime lifetime,
                           [NotNull] IActiProDockingManager actiProDockingManager)
    {
      if (actiProDockingManager == null) throw new ArgumentNullException("actiProDockingManager");

      // The callback runs for each non-null dock site the property holds while the lifetime lasts,
      // including a site set later; a null value is skipped.
      actiProDockingManager.DockSite.ForEachValue_NotNull(lifetime,
        (dockSiteLifetime, dockSite) =>
        {
          dockSite.Background = myBackgroundBrush;
          // ResourceDictionary.Add throws on a key that is already present, so each dock site
          // object must reach this callback only once.
          dockSite.Resources.Add(AssetResourceKeys.TabbedMdiContainerTabControlBackgroundActiveFocusedBrushKey,
                                 myActiveTabItemBrush);
          dockSite.Resources.Add(AssetResourceKeys.TabbedMdiContainerTabControlBackgroundActiveNormalBrushKey,
                                 myActiveTabItemBrush);
          // Adds 4 units of top padding above the tab strip of the MDI container.
          dockSite.Resources.Add(AssetResourceKeys.TabbedMdiContainerTabControlPaddingNormalThicknessKey,
                                 new Thickness(0, 4, 0, 0));

          dockSite.Resources.Add(AssetResourceKeys.TabbedMdiContainerTabItemBackgroundActiveFocusedBrushKey,
                                 myActiveTabItemBrush);
          dockSite.Resources.Add(AssetResourceKeys.TabbedMdiContainerTabItemBackgroundActiveSelectedBrushKey,
                                 myActiveTabItemBrush);

          dockSite.Resources.Add(AssetResourceKeys.TabbedMdiContainerTabItemBorderActiveFocusedBrushKey,
                                 myActiveTabItemBrush);
          dockSite.Resources.Add(AssetResourceKeys.TabbedMdiContainerTabItemBorderActiveSelectedBrushKey,
                                 myActiveTabItemBrush);

          // White text keeps the selected tab's label readable against the active brush.
          dockSite.Resources.Add(AssetResourceKeys.TabbedMdiContainerTabItemForegroundActiveSelectedBrushKey,
                                 System.Windows.Media.Brushes.White);

          // Selected tab glyphs get a white background whether or not the container is active.
          dockSite.Resources.Add(AssetResourceKeys.TabbedMdiContainerTabItemGlyphBackgroundActiveSelectedBrushKey,
                                 System.Windows.Media.Brushes.White);
          dockSite.Resources.Add(AssetResourceKeys.TabbedMdiContainerTabItemGlyphBackgroundInactiveSelectedBrushKey,
                                 System.Windows.Media.Brushes.White);

          dockSite.Resources.Add(AssetResourceKeys.TabbedMdiContainerTabItemBackgroundNormalBrushKey,
                                 myBackgroundBrush);
          dockSite.Resources.Add(AssetResourceKeys.TabbedMdiContainerTabItemBorderNormalBrushKey,
                                 myBackgroundBrush);
          dockSite.Resources.Add(AssetResourceKeys.TabbedMdiContainerTabItemForegroundNormalBrushKey,
                                 System.Windows.Media.Brushes.Black);

          dockSite.Resources.Add(AssetResourceKeys.TabbedMdiContainerTabItemBackgroundHoverBrushKey,
                                 myTabItemHoverBrush);
          dockSite.Resources.Add(AssetResourceKeys.TabbedMdiContainerTabItemBorderHoverBrushKey,
                                 myTabItemHoverBrush);
          dockSite.Resources.Add(AssetResourceKeys.TabbedMdiContainerTabItemForegroundHoverBrushKey,
                                 System.Windows.Media.Brushes.Black);
          dockSite.Resources.Add(AssetResourceKeys.TabbedMdiContainerTabItemGlyphBackgroundHoverBrushKey,
                                 System.Windows.Media.Brushes.Black);
          dockSite.Resources.Add(AssetResourceKeys.TabbedMdiContainerTabControlHeaderTopMarginNormalThicknessKey,
                                 new Thickness(0, 0, 0, -0.01));
          // Zero corner radius gives normal tab borders square corners.
          dockSite.Resources.Add(AssetResourceKeys.TabbedMdiContainerTabItemBorderNormalCornerRadiusKey, 0);
        });
    }
  }
}
