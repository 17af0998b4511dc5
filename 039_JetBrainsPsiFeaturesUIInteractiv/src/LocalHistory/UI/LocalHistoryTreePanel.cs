/*
 * Builds the local history tree panel on the base tree grid browser panel and adds a
 * LocalHistoryFilterPanel bound to the filtered history.
 */
using JetBrains.Annotations;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Components;
using JetBrains.Application.changes;
using JetBrains.DataFlow;
using JetBrains.IDE.ResultList;
using JetBrains.IDE.TreeBrowser;
using JetBrains.PsiFeatures.UIInteractive.Core.Tree.TreePsiBrowser;
using JetBrains.UI.Extensions;
using System.Windows.Controls;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.UI
{
  public class LocalHistoryTreePanel : TreeGridBrowserPanelPsi
  {
    public LocalHistoryTreePanel([NotNull] Lifetime lifetime, [NotNull] TreeModelBrowserDescriptorBase descriptor, [NotNull] IUIApplication environment,
      [NotNull] IActionBarManager actionBarManager, [NotNull] ChangeManager changeManager, [NotNull] ResultListManager resultListManager,
      [NotNull] IWindowsHookManager windowsHookManager, IFilteredHistory filteredHistory)
      : base(lifetime, descriptor, environment, actionBarManager, changeManager, resultListManager, windowsHookManager)
    {
      // The filter panel is placed at grid position (0, 1) and spans three columns, alongside the
      // children the base constructor creates.
      Children.Add(new ContentPresenter { Content = new LocalHistoryFilterPanel(filteredHistory) }.InGrid(0, 1, columnSpan: 3));
    }
  }
}
