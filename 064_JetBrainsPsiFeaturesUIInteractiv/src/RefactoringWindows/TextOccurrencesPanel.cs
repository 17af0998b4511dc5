/*
 * Tree-grid browser panel for text occurrences, built from shell components and a browser
 * descriptor. Rows are checkable, the view stretches vertically, and the panel has a minimum size
 * of 300 by 300.
 */
using JetBrains.Application.changes;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Controls.TreeGrid;
using JetBrains.DataFlow;
using JetBrains.IDE.ResultList;
using JetBrains.IDE.TreeBrowser;
using JetBrains.PsiFeatures.UIInteractive.Core.Tree.TreePsiBrowser;
using JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.CommonControls;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows
{
  public class TextOccurrencesPanel : TreeGridBrowserPanelPsi
  {
    public TextOccurrencesPanel(Lifetime lifetime, TreeModelBrowserDescriptor descriptor)
      : base(lifetime, descriptor, Shell.Instance.GetComponent<IUIApplication>(), Shell.Instance.GetComponent<IActionBarManager>(), Shell.Instance.GetComponent<ChangeManager>(), Shell.Instance.GetComponent<ResultListManager>(), Shell.Instance.GetComponent<IWindowsHookManager>())
    {
      // Ending the panel's lifetime terminates the descriptor's lifetime definition, so anything
      // bound to the descriptor ends with the panel.
      lifetime.AddAction(() => descriptor.LifetimeDefinition.Terminate());
      myTreeGridPresentableView.IsCheckable = true;
      myTreeGridPresentableView.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
      MinHeight = 300;
      MinWidth = 300;

      // Applied for the panel's lifetime.
      ForceSystemThemeHack.Apply(lifetime, Shell.Instance.GetComponent<IThreading>(), this);
    }
  }
}
