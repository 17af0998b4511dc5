namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Legacy
{
  internal partial class SolBuildEventsEvaluationClient
  {
    /// <summary>
    /// Converts the events still queued, one by one, telling the progress as processed over total; once the queue is
    /// empty the converted occurrences are handed on. An ended lifetime stops the work where it is.
    /// </summary>
    private void Run()
    {
      while (myEvaluatedEvents.Count > 0)
      {
        if (myLifetime.IsTerminated)
          return;
        var occurrence = Convert(myDoccache, myFflags, myEvaluatedEvents.Dequeue());
        if (occurrence != null)
          myConvertedOccurrences.Add(occurrence);
        myProcessedCount++;
        myProgress.Value = (double) myProcessedCount / myTotalCount;
      }

      HandOverConvertedOccurrences();
    }
  }
}
