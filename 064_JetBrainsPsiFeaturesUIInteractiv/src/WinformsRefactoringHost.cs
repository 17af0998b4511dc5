/*
 * Runs refactoring workflows inside a WinForms wizard window. The shell component creates a
 * WorkflowHostWithWizardForm owned by the active main window and passes it to WorkflowExecuter,
 * which then calls back into the host. Initialize builds the form only when the workflow has UI;
 * ShowPage swaps page content and shows the form on its first call. Activation, Continue and Back
 * are forwarded to the executer through the threading reentrancy guard. Dispose marks the host
 * finished, after which task executors can no longer be created and pages are no longer shown.
 */
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.DataContext;
using JetBrains.Application.Progress;
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.Help;
using JetBrains.Application.UI.Progress;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.Application.UI.Validation;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.DataFlow;
using JetBrains.DocumentModel;
using JetBrains.Interop.WinApi;
using JetBrains.MelbeTra.Feature.Services.Refactorings;
using JetBrains.UI.StdApplicationUI;
using JetBrains.Application.UI.Controls.JetPopupMenu.Detail;
using JetBrains.Application.Environment;
using System;
using System.Windows.Forms;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Application.Threading;
using JetBrains.MelbeTra.Feature.Services.ActionsMenu;
using JetBrains.Util;
using JetBrains.ProjectModel;
using JetBrains.Application.UI.Windows;
using Timer = System.Windows.Forms.Timer;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI
{
  [ShellComponent]
  [ZoneMarker(typeof (IUIInteractiveEnvZone))]
  public class WinformsRefactoringActionHostProvider : IRefactoringActionHostProvider
  {
    public virtual void ExecuteRefactoring(IDataContext context, IRefactoringWorkflow workflow)
    {
      var uiApplication = Shell.Instance.GetComponent<IUIApplication>();
      // The active main window becomes the form's owner and the executer receives the form as its
      // host; the solution's locks are passed where the host expects an IThreading.
      var form = new WorkflowHostWithWizardForm(IMainWindowEx.TryGetActiveWindow(uiApplication.MainWindow), workflow.Solution.Locks);
      WorkflowExecuter.ExecuteWithCustomHost(context, workflow, form);
    }
  }

  public class WorkflowHostWithWizardForm : IWorkflowHost
  {
    private WorkflowExecuter myExecuter;
    private bool myFormIsShown;
    [CanBeNull] private RefactoringWizardForm myForm;
    private bool myHasFinished;
    private Timer myDelayedFromShowTimer;
    private bool myIsUpdatingNow;

    [CanBeNull] private readonly IWin32Window myOwnerWindow;
    private readonly IThreading myThreading;

    public WorkflowHostWithWizardForm([CanBeNull] IWin32Window owner, IThreading threading)
    {
      myOwnerWindow = owner;
      myThreading = threading;
    }

    public void Initialize(WorkflowExecuter executer)
    {
      myExecuter = executer;
      // Workflows without UI get no form, so later calls fall back to the simple task executor and
      // ShowPage returns false.
      if (executer.Workflow.HasUI)
      {
        myForm = new RefactoringWizardForm(
          myExecuter,
          Shell.Instance.GetComponent<ITheming>(),
          Shell.Instance.GetComponent<FormValidators>(),
          Shell.Instance.GetComponent<HelpSystem>(),
          Shell.Instance.GetComponent<DocumentSettings>(),
          Shell.Instance.GetComponent<IUIApplication>(),
          Shell.Instance.GetComponent<DataContexts>(),
          Shell.Instance.GetComponent<IAutomationViewsRegistry>());
        var windowBranding = Shell.Instance.GetComponent<IWindowBranding>();
        // The cast throws for a workflow that is not an IWorkflow<RefactoringActionGroup>; the
        // mnemonic mark is removed before the branded caption is built.
        var title = MnemonicStore.RemoveMnemonicMark((((IWorkflow<RefactoringActionGroup>) myExecuter.Workflow).Title));
        myForm.Text = windowBranding.MakeWindowCaption(title);

        myForm.ShowKeepModifiedFilesOpen = myExecuter.Workflow.MightModifyManyDocuments;
        myForm.HasBack = false;
      }
    }

    public ITaskExecutor CreateTaskExecutor(string taskName)
    {
      // A finished host or a disposed form cancels the task instead of running it.
      if (IsNotReady()) throw new OperationCanceledException();
      if (myForm != null)
      {
        // Before any page has been shown, tasks run on the single-threaded UI executor instead of
        // the form's own executor.
        if (myForm.Content.Value == null)
          return Shell.Instance.GetComponent<UITaskExecutor>().SingleThreaded;

        return myForm.CreateTaskExecutor();
      }
      return SimpleTaskExecutor.Instance;
    }
    /// <summary>
    /// Virtual so that derived hosts can supply a different conflicts page.
    /// </summary>
    public virtual IRefactoringPage CreateConflictsPage(WorkflowExecuter executer, ConflictSearchResult conflicts)
    {
      return new ConflictsRefactoringPage(conflicts.Conflicts, executer.Lifetime);
    }

    public ITaskExecutor CreateFinalizeTaskExecuter()
    {
      // The finalize step runs with UI thread affinity, is parented to the owner window, and uses
      // a callback that does nothing.
      return new UITaskExecutorRuns(
        TaskThreadAffinity.UI,
        myThreading,
        Shell.Instance.GetComponent<IUIApplicationSimple>(),
        Shell.Instance.GetComponent<IWindowsHookManager>(),
        Shell.Instance.GetComponent<WorkerThreadShop>(),
        myOwnerWindow,
        (lifetime, session) => { });
    }

    public void ShowMessage(string text, string title)
    {
      JetBrains.Util.MessageBox.ShowError(text, title);
    }

    public void DisposePage(IRefactoringPage pages)
    {
      // this changes the view binding, because the view will be removed from visual tree. Currently refactorings
      // create new view model instances when they need new page, so it is safe to release view for old page
      if (pages is IRefactoringPageWithView pageWithView)
      {
        var view = pageWithView.View;
        // Skips views that are null or already disposed, so disposing the same page twice is
        // harmless.
        if (view is { IsDisposed: false })
          view.Dispose();
      }
    }

    public bool ShowPage(IRefactoringPage page, bool hasBack)
    {
      // Every call replaces the content and the back state; only the first successful call wires
      // events and shows the form.
      if (myForm == null || IsNotReady()) return false;

      myForm.Content.Value = page;
      myForm.HasBack = hasBack;

      if (myFormIsShown)
        return true;

      // Subscribing only on the first show keeps each handler attached once, no matter how many
      // pages follow.
      myForm.ContinueClicked += NextClick;
      myForm.BackClicked += BackClick;

      myForm.Activated += (sender, args) => UpdateOnActivation();
      myForm.FormClosed += (sender, args) => myExecuter.Dispose();
      myFormIsShown = true;
      // Set around Show so the Activated event raised while the form appears does not queue an
      // update from UpdateOnActivation.
      myIsUpdatingNow = true;

      myForm.Show();
      // ideally, we'd want to show form without acquiring the write lock at all, but as
      // IMnemonicReprogrammer.ReinitializeAll does Shell.Locks.VerifyWriteAccessAllowed(),
      // we have to have write lock acquired just to show the form.
      myExecuter.UnlockTextControl();
      myIsUpdatingNow = false;

      // 'Solution' tab is not painted fully on Windows 2000 until window is resized.
      myForm.Width++;

      return true;
    }

    bool IsNotReady()
    {
      // True after Dispose, or when the form was closed and disposed by other means while the host
      // still holds it.
      return myHasFinished || (myForm != null && myForm.IsDisposed);
    }

    private void UpdateOnActivation()
    {
      // The flag stays set until the queued action finishes, so repeated activations while an
      // update is pending add no second update.
      if (myIsUpdatingNow) return;

      myIsUpdatingNow = true;

      myThreading.ReentrancyGuard.ExecuteOrQueue("Next click on refactoring form.", () =>
      {
        try
        {
          // Do nothing on update from activation after finish
          if (myHasFinished) return;

          // Do nothing if form is busy
          if (myForm == null || !myForm.IsDisposed && myForm.RunningTaskExecutor == null)
            myExecuter.UpdateOnActivation();
        }
        finally
        {
          myIsUpdatingNow = false;
        }
      });
    }


    private void NextClick(object sender, EventArgs e)
    {
      // Page moves are routed through the reentrancy guard instead of being called directly from
      // the WinForms event handler.
      myThreading.ReentrancyGuard.ExecuteOrQueue("Next click on refactoring form.", () => myExecuter.MoveToNextPage());
    }

    private void BackClick(object sender, EventArgs e)
    {
      myThreading.ReentrancyGuard.ExecuteOrQueue("Next click on refactoring form.", myExecuter.MoveToPreviousPage);
    }


    public void Dispose()
    {
      // Locking on the host together with the myHasFinished check makes repeated or concurrent
      // Dispose calls release the form and timer only once.
      lock (this)
      {
        if (myHasFinished) return;

        if (myForm != null)
        {
          myForm.Dispose();
          myForm = null;
        }

        if (myDelayedFromShowTimer != null)
        {
          myDelayedFromShowTimer.Dispose();
          myDelayedFromShowTimer = null;
        }

        // From here on IsNotReady is true, so CreateTaskExecutor throws OperationCanceledException
        // and ShowPage returns false.
        myHasFinished = true;
      }
    }
  }
}
