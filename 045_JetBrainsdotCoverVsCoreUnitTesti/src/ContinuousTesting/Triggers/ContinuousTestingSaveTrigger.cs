using System;
using EnvDTE;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface.ContinuousTesting;
using JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface.ContinuousTesting.Settings;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Features.SolutionBuilders;
using JetBrains.Threading;
using JetBrains.Util;
using JetBrains.VsIntegration.Shell;

namespace JetBrains.dotCover.Vs.Core.UnitTesting.Model.ContinuousTesting.Triggers
{
  /// <summary>
  /// Fires continuous test analysis after documents are saved, and only while the trigger mode
  /// setting is SaveDocument.
  /// </summary>
  [SolutionComponent]
  internal class ContinuousTestingSaveTrigger : IContinuousTestingTrigger
  {
    public ContinuousTestingSaveTrigger(
      Lifetime lifetime,
      ILogger logger,
      IContinuousTestingTriggerSuspender suspender,
      ISolutionBuilder solutionBuilder,
      DTE dte,
      VsSaveMonitor vsSaveMonitor,
      ISettingsStore settingsStore,
      IThreading threading)
    {
      myLogger = logger;

      mySuspender = suspender;
      mySolutionBuilder = solutionBuilder;
      myDte = dte;

      Fired = new Signal<ContinuousTestingTriggerEventArgs>(lifetime, "ContinuousTestingSaveTrigger.Fired");
      Fired.LogFirings(lifetime, myLogger);

      var documentEvents = dte.Events.DocumentEvents;

      // Saves that arrive within 100 ms of each other collapse into one OnDocumentSaved call, so
      // saving several files at once starts a single analysis.
      myDocumentSavedGroupingEvent = threading.CreateGroupingEvent(
        lifetime,
        "ContinuousTestingSaveTrigger.DocumentSavedGroupingEvent",
        TimeSpan.FromMilliseconds(100),
        OnDocumentSaved);

      var settings = settingsStore.BindToContextLive(lifetime, ContextRange.ApplicationWide);
      var mode = settings.GetValueProperty(lifetime, (ContinuousTestingSettings s) => s.TriggerMode);
      mode.When(lifetime, ContinuousTestingTriggerMode.SaveDocument, triggerModeLifetime =>
      {
        // The DTE save handler is attached only while the mode is SaveDocument, and is detached
        // when the mode changes or the lifetime ends.
        triggerModeLifetime.AddBracket(
          () => documentEvents.DocumentSaved += DocumentSavedDteEventHandler,
          () => documentEvents.DocumentSaved -= DocumentSavedDteEventHandler);

        vsSaveMonitor.SaveExecuted.Advise(lifetime, OnSaveCommandExecuted);

        // When a build starts, grouped saves that are still pending are dropped, so analysis does
        // not start against a solution being rebuilt.
        mySolutionBuilder.RunningRequest.Change.Advise_NoAcknowledgement(lifetime, args =>
        {
          if (args.New == null)
            return;

          if (!args.New.BuildSessionTarget.IsBuilding())
            return;

          logger.Verbose("Save event cancelled because solution build has been started");
          myDocumentSavedGroupingEvent.CancelIncoming();
        });
      });
    }

    private void OnDocumentSaved()
    {
      // This catches builds started by Visual Studio itself, which the solution builder does not
      // report as running.
      if (!mySolutionBuilder.IsRunning() && myDte.Solution.SolutionBuild.BuildState == vsBuildState.vsBuildStateInProgress)
      {
        myLogger.Verbose("Save event cancelled because VS solution build has been started");
        return;
      }

      // The flag is cleared before firing, so a later save command does not fire again for
      // documents already handled.
      myNeedToHandleSavedDocuments = false;

      myLogger.Verbose("Start analysis on Save");
      Fired.Fire(new ContinuousTestingTriggerEventArgs(true));
    }

    private void DocumentSavedDteEventHandler(Document document)
    {
      if (mySuspender.IsSuspended())
      {
        myLogger.Verbose("Save event detected, but trigger is suspended now");
        return;
      }

      // Marks saves as pending, so a later save command can refire the grouping event if a build
      // cancelled it.
      myNeedToHandleSavedDocuments = true;
      myDocumentSavedGroupingEvent.FireIncoming();
    }

    private void OnSaveCommandExecuted()
    {
      if (mySuspender.IsSuspended())
      {
        myLogger.Verbose("Save command executed, but trigger is suspended now");
        return;
      }

      // A save command that left no saved documents pending fires nothing.
      if (!myNeedToHandleSavedDocuments)
      {
        myLogger.Verbose("Save command executed, but all saved documents are handled");
        return;
      }

      myDocumentSavedGroupingEvent.FireIncoming();
    }

    private readonly ILogger myLogger;
    private readonly IContinuousTestingTriggerSuspender mySuspender;
    private readonly ISolutionBuilder mySolutionBuilder;
    private readonly DTE myDte;
    private readonly GroupingEvent myDocumentSavedGroupingEvent;
    private volatile bool myNeedToHandleSavedDocuments;

    public ISignal<ContinuousTestingTriggerEventArgs> Fired { get; }
  }
}
