/*
 * Mirrors the PSI cache notifier's activity, header, description and progress onto primary-thread
 * properties, which drive a status bar indicator and a popup. Header, description and progress are
 * delivered through a shared 300 ms grouping event, while activity is marshalled through the
 * dispatcher. When activity drops, the source values are reset. WaitForCaches instead runs a modal
 * progress task that pumps messages until caches are ready, and both non-modal views are hidden
 * while that task is shown.
 */
using System;
using System.Threading;
using JetBrains.Annotations;
using JetBrains.Application.Extensions;
using JetBrains.Application.I18n;
using JetBrains.Application.Interruption;
using JetBrains.Application.Parts;
using JetBrains.Application.Progress;
using JetBrains.Application.StdApplicationUI;
using JetBrains.Application.StdApplicationUI.StatusBars;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.UI.Progress;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.PsiFeatures.UIInteractive.Features.Resources;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.Psi.Files;
using JetBrains.Util;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Diagnostics;
using JetBrains.ProjectModel;
using JetBrains.Threading;
using JetBrains.Application.UI.WindowManagement;
using JetBrains.UI.StdApplicationUI;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Environment.PsiCacheNotifier
{
  [SolutionComponent(Instantiation.DemandAnyThreadUnsafe)]
  public class PsiCacheNotifierUi : MelbeTra.Psi.Caches.PsiCacheNotifier
  {
    private readonly IUIApplication myUIApplication;
    private readonly IPsiFiles myPsiFiles;
    private readonly UITaskExecutor myUITasks;

    /// <summary>
    /// Bound in InitDataFlow_ShowViews and never set directly. The popup is created lazily the
    /// first time its visibility flag rises.
    /// </summary>
    [NotNull] internal readonly Property<bool> IsVisibleViewIndicatorUi;
    [NotNull] internal readonly Property<bool> IsVisibleViewPopupUi;
    private readonly GroupingEvent myGroupingEvent;

    /// <summary>
    /// True only for the lifetime of a WaitForCaches modal task. It is negated into both visibility
    /// bindings.
    /// </summary>
    [NotNull] private readonly Property<bool> myIsViewModalVisible = new Property<bool>("IsViewModalVisible");
    [NotNull] public readonly Property<string> DescriptionUi;
    [NotNull] public readonly Property<string> HeaderUi;
    [NotNull] public readonly Property<bool> IsActiveUi;
    [NotNull] public readonly Property<double> ProgressUi;

    public PsiCacheNotifierUi(Lifetime lifetime, IUIApplication uiApplication, IStatusBar statusBar,
                              IIsApplicationActiveState isApplicationActiveState, PopupWindowManager popupWindowManager,
                              ISolution solution, IPsiCachesState cachesState, IPsiFiles psiFiles,
                              IMainWindowPopupWindowContext mainWindowPopupWindowContext,
                              IWindowsHookManager windowsHookManager,
                              [NotNull] UITaskExecutor uitasks)
      : base(lifetime, solution, cachesState, psiFiles)
    {
      if (uitasks == null) throw new ArgumentNullException("uitasks");

      myUIApplication = uiApplication;
      myPsiFiles = psiFiles;
      myUITasks = uitasks;
      // Every UI-side property is wrapped with EnsurePrimaryThread on the shell locks, and the
      // flows set up in InitDataFlow_MarshalUi are what feed them from the base notifier.
      ProgressUi = new Property<double>("Progress.UI", 0.0).EnsurePrimaryThread(myUIApplication.ShellLocks);
      IsActiveUi = new Property<bool>("IsActive.UI", false).EnsurePrimaryThread(myUIApplication.ShellLocks);
      HeaderUi = new Property<string>("Header.UI", string.Empty).EnsurePrimaryThread(myUIApplication.ShellLocks);
      DescriptionUi =
        new Property<string>("Description.UI", string.Empty).EnsurePrimaryThread(myUIApplication.ShellLocks);
      IsVisibleViewPopupUi =
        new Property<bool>("IsVisibleViewPopup.UI").EnsurePrimaryThread(myUIApplication.ShellLocks);
      IsVisibleViewIndicatorUi =
        new Property<bool>("IsVisibleViewIndicator.UI").EnsurePrimaryThread(myUIApplication.ShellLocks);

      // A single grouping event is shared by header, description and progress, so rapid changes
      // reach the UI properties in batches rather than on every change.
      myGroupingEvent = myUIApplication.ShellLocks.GroupingEvents.CreateEvent(lifetime,
                                                                              "PsiCacheNotifier.GroupingEvent",
                                                                              TimeSpan.FromMilliseconds(300),
                                                                              Rgc.Guarded, null);

      // Asserts dispatcher access both when the component is built and when its lifetime ends.
      lifetime.AddBracket(
        () => myUIApplication.ShellLocks.Dispatcher.AssertAccess(),
        () => myUIApplication.ShellLocks.Dispatcher.AssertAccess());

      InitDataFlow(statusBar);

      CacheNotifierIndicator.Create(lifetime, this, statusBar, myUIApplication.ShellLocks);

      Lazy<CacheNotifierPopup> lazyPopupUi = new Lazy<CacheNotifierPopup>(() => new CacheNotifierPopup(lifetime, this,
        uiApplication.Theming, myUIApplication.MainWindow.TryGetPrimaryWindow(), myUIApplication.ShellLocks,
        isApplicationActiveState, popupWindowManager, uiApplication.Theming, mainWindowPopupWindowContext,
        windowsHookManager));
      // Runs on the false-to-true edge of the popup flag, so the popup is only built once it first
      // has to show.
      IsVisibleViewPopupUi.Change.Advise_RaisingFront(lifetime, () => Assertion.NotNull(lazyPopupUi.Value, "Just force created."));
    }

    /// <summary>
    /// Called from the constructor before the indicator and popup are created. An override that
    /// skips a step leaves the matching UI properties unfed.
    /// </summary>
    protected virtual void InitDataFlow(IStatusBar statusBar)
    {
      InitDataFlow_MarshalUi();
      InitDataFlow_AutoCleanUp();
      InitDataFlow_ShowViews(statusBar);
    }

    private void InitDataFlow_AutoCleanUp()
    {
      // On each active-to-inactive edge, the base notifier's progress, header and description are
      // cleared, so the next activity starts from 0 and empty text.
      IsActiveUi.Change.Advise_FallingFront(Lifetime, () =>
        {
          this.Progress.SetValue(0.0, ExternalOwnershipCookie);
          this.Header.SetValue(string.Empty, ExternalOwnershipCookie);
          this.Description.SetValue(string.Empty, ExternalOwnershipCookie);
        }
      );
    }

    private void InitDataFlow_MarshalUi()
    {
      // Activity goes through the dispatcher rather than the grouping event, so it is not batched
      // with the text and progress updates.
      this.IsActive.FlowDeferredInto(Lifetime, myUIApplication.ShellLocks.Dispatcher, IsActiveUi);
      this.Header.FlowIntoViaGroupingEvent(Lifetime, HeaderUi, myGroupingEvent);
      this.Description.FlowIntoViaGroupingEvent(Lifetime, DescriptionUi, myGroupingEvent);
      this.Progress.FlowIntoViaGroupingEvent(Lifetime, ProgressUi, myGroupingEvent);
    }

    private void InitDataFlow_ShowViews(IStatusBar statusBar)
    {
      // The indicator is bound to IsActiveUi AND not-modal AND statusBar.IsVisible. The popup gets
      // the same pair AND NOT statusBar.IsVisible, so at most one of the two views is visible at a
      // time.
      IProperty<bool> IsNotModalVisible = myIsViewModalVisible.CreateNot(Lifetime);
      IProperty<bool> IsStatusBarNotVisible = statusBar.IsVisible;
      PropertyBinding
        .CreateAndMultibinding(Lifetime, PropertyBinding.CreateAnd(Lifetime, IsActiveUi, IsNotModalVisible),
          IsStatusBarNotVisible, IsVisibleViewIndicatorUi);
      PropertyBinding
        .CreateAndMultibinding(Lifetime, PropertyBinding.CreateAnd(Lifetime, IsActiveUi, IsNotModalVisible),
          IsStatusBarNotVisible.CreateNot(Lifetime), IsVisibleViewPopupUi);
    }

    /// <summary>
    /// A null callerName throws. A null cancelButtonContent means no cancel button, an empty one
    /// throws, and any other value makes the task cancelable. Returns true if caches were already
    /// ready or the wait ended without being cancelled.
    /// </summary>
    public override bool WaitForCaches(string callerName, string cancelButtonContent)
    {
      if (callerName == null) throw new ArgumentNullException("callerName");
      if (cancelButtonContent == "")
        throw new ArgumentException("The Cancel button text must be non-empty, or Null to disable the button altogether. Empty string is not allowed.",
                                    "cancelButtonContent");

      var locks = myUIApplication.ShellLocks;
      // The wait below hides read locks and pumps nested messages, which this method refuses to do
      // while a write lock is held.
      if (locks.IsWriteLockHeld()) throw new InvalidOperationException("Cannot show the modal cache notifier while a write lock is held.");

      locks.Dispatcher.AssertAccess();
      // we want to jump out of any modals that wait for "free" message (e.g. threading checker)
      // and pass control to us - a guaranteed free spot
      // don't call things like Thread.Yield as they can _still_ take 30ms (from the long observations)
     JetDispatcher.PumpMessagesOnce();

      // do nothing if all caches are already here
      if (CachesAreReady)
        return true;

      bool cancelled = false;
      Lifetime.Define(Lifetime, "WaitForCaches", lifetimeWaiting =>
        {
          // can't use SimpleNotificationTaskReporter here, because we need cancel button
          string taskName = StringUtil.IsNullOrWhitespace(callerName)
            ? Strings.LoadingData_Text
            : Strings._LoadingData_Text.Format(callerName);

          // A blank or whitespace callerName gives the generic loading caption instead of naming
          // the caller.
          myUITasks.SingleThreaded.ExecuteTask(taskName, cancelButtonContent == null ? TaskCancelable.No : TaskCancelable.Yes, progress =>
            {
              // Progress is a fraction from 0 to 1 scaled to 256 steps: a ProgressUi of 0.5 gives
              // step 128, and a move from 0.25 (step 64) to 0.5 advances the task by 64.
              const int nMaxProgress = 256;
              progress.Start(nMaxProgress);
              var progressStep = new Property<int>("ProgressStep");
              // A vetoed drop keeps the old step, so progress of 0.5, then 0.4, then 0.6 reports
              // 128, stays at 128, then advances by 25 to 153.
              progressStep.BeforeChange.Advise(lifetimeWaiting, args =>
                {
                  // ignore progress decrements, because cache-inner-progress and our-outer do not always synchronized
                  if (!args.IsAcknowledging && args.New < args.Old)
                    args.Cancel = true;
                });

              ProgressUi.Select(lifetimeWaiting, "ToInt", f => (int) (f*nMaxProgress))
                .FlowInto(lifetimeWaiting, progressStep);
              progressStep.Change.Advise_NoAcknowledgement(lifetimeWaiting, 
                args => progress.Advance(args.New - args.Old));
              HeaderUi.Change.Advise_HasNew(lifetimeWaiting, args => progress.TaskName = args.New);
              DescriptionUi.Change.Advise_HasNew(lifetimeWaiting, args => progress.CurrentItemText = args.New);

              // Tied to the waiting lifetime, so the indicator and popup are suppressed only while
              // this modal task runs.
              myIsViewModalVisible.SetValue(lifetimeWaiting, true);

              locks.HideReadLocks(lifetimeWaiting);
              Locks.ReentrancyGuard.AllowNestedExecution("wait for caches", () =>
                {
                  // Interruption is suspended for the loop. The loop pumps messages as long as the
                  // notifier is active or caches are not ready, and stops early if the user
                  // cancels.
                  using (Application.Interruption.Current.Suspend())
                  {
                    JetDispatcher.Run(() => (IsActiveUi.Value || !CachesAreReady) && !progress.IsCanceled);
                  }
                });

              cancelled = progress.IsCanceled;
              // leaving this scope will kill lifetimeWaiting and close the modal view
            });
        }).EnsureEverTerminated_FreeThreaded("WaitForCaches", false).Terminate();

      // this is needed due to return from modal dialog "the empty message"
      JetDispatcher.PumpMessagesOnce();
      // False only when the user pressed the cancel button during the wait.
      return !cancelled;
    }
  }
}
