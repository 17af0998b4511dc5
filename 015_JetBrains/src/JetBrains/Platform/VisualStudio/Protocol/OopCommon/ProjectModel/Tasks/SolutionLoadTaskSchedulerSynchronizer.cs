/*
 * Makes a group of synchronization states proceed together, allowing a task kind only after every
 * state has reported being ready. Synchronize creates an instance that subscribes, for the
 * lifetime, to each state's CanRunTaskKind and passes non-null values to OnStateReadyToRun. The
 * ready states are recorded under a lock. When they cover the whole group, the record is reset and
 * each state's CanRunTaskKindAsync is called, without awaiting, with the kind from the report that
 * completed the group.
 */
using System.Collections.Generic;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel.Tasks;
using JetBrains.Threading;
using JetBrains.Util;
using JetBrains.Util.Special;
using System.Linq;

namespace JetBrains.Platform.VisualStudio.Protocol.OopCommon.ProjectModel.Tasks;

public class SolutionLoadTaskSchedulerSynchronizer
{
    private readonly ILogger myLogger;
    private readonly object myLockObject = new();
    private readonly IReadOnlyList<SolutionLoadTaskSchedulerSynchronizationState> myAllStates;

    /// <summary>
    /// Null between rounds; otherwise this holds the kind from the first report of the current
    /// round.
    /// </summary>
    private SolutionLoadTaskKinds? myCurrentBlockedState;
    private readonly JetHashSet<SolutionLoadTaskSchedulerSynchronizationState> myStatesReadyToRun;

    private SolutionLoadTaskSchedulerSynchronizer(Lifetime lifetime, ILogger logger,
        params SolutionLoadTaskSchedulerSynchronizationState[] states)
    {
        myLogger = logger;
        myAllStates = states;
        myCurrentBlockedState = null;
        myStatesReadyToRun = new JetHashSet<SolutionLoadTaskSchedulerSynchronizationState>();

        myLogger.Trace("All known states: {0}", myAllStates.Select(state => state.Id).QuoteListIfNeeded());

        foreach (var state in myAllStates)
        {
            state.CanRunTaskKind.ForEachValue(lifetime, (lt, kind) =>
            {
                if (kind.HasValue)
                {
                    OnStateReadyToRun(state, kind.Value);
                }
            });
        }
    }

    public static void Synchronize(Lifetime lifetime, ILogger logger,
        params SolutionLoadTaskSchedulerSynchronizationState[] states)
    {
        // The instance is not kept, but the constructor's subscriptions reference it for as long
        // as the lifetime lasts.
        _ = new SolutionLoadTaskSchedulerSynchronizer(lifetime, logger, states);
    }

    /// <summary>
    /// Example with states A and B: A reports K, so K becomes the blocked kind and the set is {A}.
    /// B then reports K, the set holds 2 of 2, and both are told to run K.
    /// </summary>
    private void OnStateReadyToRun(SolutionLoadTaskSchedulerSynchronizationState state,
        SolutionLoadTaskKinds kind)
    {
        var allStatesReady = false;
        lock (myLockObject)
        {
            myLogger.Trace("{0} can run {1}", state.Id, kind);
            // The first report of a round only fixes the blocked kind and skips the completeness
            // check, so the release always comes from a later report.
            if (myCurrentBlockedState is null)
            {
                myLogger.Trace("CurrentBlockedState={0}", kind);
                myCurrentBlockedState = kind;

                myStatesReadyToRun.Add(state);
            }
            else
            {
                myStatesReadyToRun.Add(state);

                // The hash set counts a state that reports twice only once.
                allStatesReady = myAllStates.Count == myStatesReadyToRun.Count;
            }
        }

        if (allStatesReady)
        {
            // The state is reset before any callback runs, so reports caused by those callbacks
            // start a new round.
            lock (myLockObject)
            {
                myCurrentBlockedState = null;
                myStatesReadyToRun.Clear();
            }

            myLogger.Trace("All states can run {0}", kind);
            foreach (var synchronizationState in myAllStates)
            {
                TaskEx.NoAwait(synchronizationState.CanRunTaskKindAsync(kind));
            }
        }
    }
}
