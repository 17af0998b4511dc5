/*
 * Checkable tree grid browser panel that shows refactoring usages. The main constructor takes its
 * UI, action bar, change, result list and hook services from the shell and makes the tree
 * checkable. The second constructor builds a CheckUsagesDescriptor from a workflow and reuses the
 * workflow executer lifetime.
 */
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Components;
using JetBrains.Application.changes;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.DataFlow;
using JetBrains.Diagnostics;
using JetBrains.IDE.ResultList;
using JetBrains.IDE.TreeBrowser;
using JetBrains.PsiFeatures.UIInteractive.Core.Tree.TreePsiBrowser;
using JetBrains.MelbeTra.Feature.Services.Refactorings;
using JetBrains.MelbeTra.Resources.Shell;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows.WinFormsControls
{
  public class CheckUsagesPanel : TreeGridBrowserPanelPsi
  {
    public CheckUsagesPanel(IUsagesProvider usagesProvider, CheckUsagesDescriptorBase descriptor, Lifetime lifetime) 
      : base(lifetime, descriptor, Shell.Instance.GetComponent<IUIApplication>(),
      Shell.Instance.GetComponent<IActionBarManager>(), Shell.Instance.GetComponent<ChangeManager>(), Shell.Instance.GetComponent<ResultListManager>(), Shell.Instance.GetComponent<IWindowsHookManager>())
      {
        // Turns on the per-node check boxes whose CheckedStateChanged events
        // CheckUsagesPanelViewControl consumes.
        IsCheckable = true;
      }

    public CheckUsagesPanel([NotNull] IUsagesProvider usagesProvider, DrivenRefactoringWorkflow workflow) : this(usagesProvider, new CheckUsagesDescriptor(workflow), workflow.WorkflowExecuterLifetime){}


  }
}
