/*
 * Replays in the backend the commits the frontend already produced for the current request,
 * instead of emulating the action. Execute calls TryApplyOutcome, which reads the backend revision
 * and walks the ProcessingRequest with a CallNextOutcomeFinder. When the finder yields a starting
 * commit that matches that revision, ExecuteOutcome applies the commits that follow it. Any miss
 * returns false, and Execute then runs the wrapped emulation handler. ActionIds and Priority are
 * taken from that fallback, so this handler registers for the same actions at the same priority.
 */
using System.Collections.Generic;
using JetBrains.Application.Alter;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Handlers;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.Shell.AlterRequests;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.Platform.VisualStudio.Backend.Shell.Alter
{
  /// <summary>
  /// <p>Allows to perform action w/o emulation in the backend, because the action outcome
  /// has already happened in the frontend.</p>
  /// </summary>
  public class AlterOutcomeActionEmulation : OverridingActionHandler
  {
    private static readonly ILogger ourLog = Logger.GetLogger<AlterOutcomeActionEmulation>();
    private readonly OverridingActionHandler myEmulationFallback;
    
    public AlterOutcomeActionEmulation(OverridingActionHandler emulationFallback) : base()
    {
      myEmulationFallback = emulationFallback;
    }

    /// <summary>
    /// Always reports the action as available, without calling nextUpdate or changing the
    /// presentation.
    /// </summary>
    public override bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return true;
    }

    public override void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      // Brings the backend up to the state the frontend already reached; the rest of the handler
      // chain is reached only through the emulation fallback.
      var backendAlter = context.GetComponent<BackendAlter>();
      if (!TryApplyOutcome(backendAlter, ourLog))
        myEmulationFallback.Execute(context, nextExecute);
    }

    public static bool TryApplyOutcome(BackendAlter backendAlter, ILogger logger)
    {
      var backendRevision = backendAlter.BackendRevision;
      // With no ProcessingRequest there is no frontend outcome to search, so the caller must
      // emulate.
      if (backendAlter.ProcessingRequest == null)
      {
        logger.Trace("Processing request is null, probably requested by the backed, fallback to the emulation");
        return false;
      }
      var finder = new CallNextOutcomeFinder(backendRevision);
      backendAlter.ProcessingRequest.Accept(finder);

      if (finder.GetResult() is not { } outcomePair)
      {
        logger.Trace(
          $"Unable to find pair of starting commit with id = {backendRevision} or/and end marker in the current processing request. finder.start = {finder.Start}, finder.finishFound = {finder.FinishFound}. fallback to the emulation");
        return false;
      }

      var (startingCommit, commits) = outcomePair;
      
      // The check uses the live BackendRevision rather than the value captured above, so a replay
      // is refused if the backend has already moved on.
      if (startingCommit.Id != backendAlter.BackendRevision)
      {
        logger.Trace($"The sequence of action from the frontend cannot be replayed at the current state, because the current backend revision already changed. Fallback to the emulation. " +
                     $"Frontend start: {startingCommit.Id}, current backend version: {backendAlter.BackendRevision}");
        return false;
      }

      ExecuteOutcome(backendAlter, commits);
      return true;
    }

    public static void ExecuteOutcome(BackendAlter backendAlter, IReadOnlyCollection<AlterCommit> commits)
    {
      foreach (var commit in commits)
      {
        // Stops at the first commit not answered with SuccessAlterResponse. Commits applied before
        // it stay applied, and the method still returns normally, so TryApplyOutcome reports true.
        var response = backendAlter.RequestExecute(commit);
        if (response is not SuccessAlterResponse)
        {
          ourLog.Error(
            $"BackendAlter rejected to follow proposed action outcome by the frontend. Response = {response}, expected revision = {commit.Id}, actual = {backendAlter.BackendRevision}, request = {commit.AlterRequest}");
          return;
        }
      }
    }

    public override string[] ActionIds => myEmulationFallback.ActionIds;

    public override ActionHandlerPriority Priority => myEmulationFallback.Priority;
  }
}
