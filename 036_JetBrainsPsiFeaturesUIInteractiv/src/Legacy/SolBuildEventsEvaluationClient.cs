/*
 * Takes a batch of build events with their context, turns them into BuildEventOccurrence objects
 * under an asynchronous commit service, and passes the result to a callback. The events are queued
 * once in the constructor, and the total count is fixed then for progress reporting. BeforeCommit
 * gives the commit service the Run delegate to execute. OnInterrupt hands this same client back to
 * the service, so a later commit continues with the queue and the converted list held in its
 * fields. Convert builds one occurrence using the shared document cache and feature flags.
 * HandOverConvertedOccurrences delivers the collected occurrences in time order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.Util;
using JetBrains.Util.Logging;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.ProjectModel.Features.SolutionBuilders;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Legacy
{
  internal partial class SolBuildEventsEvaluationClient : IAsyncCommitClient
  {
    private readonly Lifetime myLifetime;
    private readonly IProperty<double?> myProgress;
    private readonly IShellLocks myLocks;
    private readonly IAbstractAsyncCommitService myAbstractAsyncCommitService;
    private readonly Queue<EventWithContext> myEvaluatedEvents;
    private readonly BuildEventOccurrence.DocumentForFileCache myDoccache;
    private readonly BuildEventOccurrence.FeatureFlags myFflags;
    private readonly Action<ICollection<IOccurrence>> mySucceded;
    private readonly ICollection<BuildEventOccurrence> myConvertedOccurrences;
    private readonly int myTotalCount;
    private int myProcessedCount;

    public SolBuildEventsEvaluationClient(Lifetime lifetime, IProperty<double?> progress, IShellLocks locks, IAbstractAsyncCommitService abstractAsyncCommitService, IEnumerable<EventWithContext> evaluatedEvents, BuildEventOccurrence.DocumentForFileCache doccache, BuildEventOccurrence.FeatureFlags fflags, Action<ICollection<IOccurrence>> succeded)
    {
      myLifetime = lifetime;
      myProgress = progress;
      myLocks = locks;
      myAbstractAsyncCommitService = abstractAsyncCommitService;
      // The input sequence is enumerated only here; later work uses this queue, not the caller's
      // enumerable.
      myEvaluatedEvents = new Queue<EventWithContext>(evaluatedEvents);

      // Taken before anything is dequeued, so it stays the size of the whole batch even after the
      // queue shrinks.
      myTotalCount = myEvaluatedEvents.Count;

      myConvertedOccurrences = new List<BuildEventOccurrence>();
      myDoccache = doccache;
      myFflags = fflags;
      mySucceded = succeded;
    }

    public Action BeforeCommit()
    {
      return Run;
    }

    public void OnInterrupt()
    {
      // Registers this same instance again instead of a fresh client, so work already converted
      // and still queued is kept across the interruption.
      myAbstractAsyncCommitService.RequestCommit(this);
    }

    private static BuildEventOccurrence Convert([NotNull] BuildEventOccurrence.DocumentForFileCache doccache, [NotNull] BuildEventOccurrence.FeatureFlags fflags, EventWithContext item)
    {
      // The BuildEventOccurrence constructor runs inside Logger.Catch, so an exception it throws
      // is caught there rather than escaping Convert.
      return FEx.Return<BuildEventOccurrence>(FR =>
      {
        Logger.Catch(FR(()
          =>  new BuildEventOccurrence(item.Event, item.Container, doccache, fflags)));
      });
    }

    private void HandOverConvertedOccurrences()
    {
      // OrderBy is stable, so events with equal TimeStamp keep the order in which they were
      // converted; the list is built in full before the callback gets it.
      mySucceded(myConvertedOccurrences.OrderBy(occurrence => occurrence.BuildEvent.TimeStamp).Select(x => (IOccurrence) x).ToList());
    }
  }
}
