/*
 * Reports navigation failures to the user, either as status-bar text or as a modal popup whose
 * empty-menu banner carries the message. The popup variants all route through ShowErrorInPopup.
 */
using JetBrains.Application.StdApplicationUI.StatusBars;
using JetBrains.Application.UI.Controls;
using JetBrains.Application.UI.Controls.JetPopupMenu;
using JetBrains.DataFlow;

namespace JetBrains.DotTrace.Ide.Core.Common
{
  public static class NavigationMessages
  {
    private const string NoSourceFound = "No source code found for selected method";
    private const string MelbetraIsNotAvailable = "Melbetra is required for navigation to work";
    private const string MoreThanOneDestination = "More than one destination found in source code";

    public static void ShowNoSourceFound(IStatusBar statusBar)
    {
      // Clears any earlier text before the fixed message is set.
      statusBar.ClearText();
      statusBar.SetText(NoSourceFound, true);
    }
    
    public static void ShowMultipleDestinations(IStatusBar statusBar)
    {
      statusBar.ClearText();
      statusBar.SetText(MoreThanOneDestination, true);
    }
    
    public static void ShowMelbetraUnavailable(JetPopupMenus jetPopupMenus)
    {
      ShowErrorInPopup(jetPopupMenus, MelbetraIsNotAvailable);
    }
    
    public static void ShowErrorInPopup(JetPopupMenus jetPopupMenus, string errorText)
    {
      // With no popup service there is nowhere to show the error, so it is dropped without notice.
      if (jetPopupMenus == null)
        return;
      // No items are ever added to the menu, so NoItemsBannerIfNoItems makes the popup show only
      // the banner with the error text.
      jetPopupMenus.ShowModal(JetPopupMenu.ShowWhen.NoItemsBannerIfNoItems, (Lifetime l, JetPopupMenu menu) =>
      {
        menu.NoItemsBanner = WindowlessControlAutomation.Create(errorText);
      });
    }

    public static void ShowNoSourceFound(JetPopupMenus jetPopupMenus)
    {
      ShowErrorInPopup(jetPopupMenus, NoSourceFound);
    }
  }
}
