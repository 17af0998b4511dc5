using System.Linq;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.ContinuousTesting.Indicator.ViewModels
{
  internal partial class FailedAndDirtyTestsMaintainer
  {
    private partial class TestsEnumerator
    {
      private partial class LiveCollectionEnumerator<TSource, TTarget>
      {
        /// <summary>
        /// Steps to the next item of the collection, in the order of the comparison when there is one. After a change of
        /// the collection the items are taken again, and those already visited since the last reset are passed over.
        /// </summary>
        public bool MoveNext()
        {
          lock (myBaseCollection.SyncRoot)
          {
            if (myInternalEnumerator == null)
            {
              var items = myBaseCollection.ToList();
              if (myCompare != null)
                items.Sort(myCompare);
              myInternalEnumerator = items.GetEnumerator();
            }

            while (myInternalEnumerator.MoveNext())
            {
              if (myEnumerationHistory.Contains(myInternalEnumerator.Current))
                continue;
              myEnumerationHistory.Push(myInternalEnumerator.Current);
              return true;
            }

            return false;
          }
        }
      }
    }
  }
}
