/*
 * Builds a checkable tree-grid panel that shows the nodes of a given descriptor. It gets the UI
 * application, action bar, change manager, result list and windows hook services from the shell
 * instead of taking them as parameters.
 */
using JetBrains.Application.changes;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Components;
using JetBrains.IDE.ResultList;
using JetBrains.IDE.TreeBrowser;
using JetBrains.Lifetimes;
using JetBrains.PsiFeatures.UIInteractive.Core.Tree.TreePsiBrowser;
using JetBrains.MelbeTra.Resources.Shell;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.CommonControls
{
  public class UsagesPanel : TreeGridBrowserPanelPsi
  {
    public UsagesPanel(Lifetime lifetime, TreeModelBrowserDescriptorBase usagesDescriptor)
      : base(lifetime, usagesDescriptor, Shell.Instance.GetComponent<IUIApplication>(), Shell.Instance.GetComponent<IActionBarManager>(),
             Shell.Instance.GetComponent<ChangeManager>(), Shell.Instance.GetComponent<ResultListManager>(), Shell.Instance.GetComponent<IWindowsHookManager>()
      )
    {
      // Turns on node checkboxes, whose state changes the view control forwards through
      // CheckedStateChanged.
      IsCheckable = true;
    }
  }
}
