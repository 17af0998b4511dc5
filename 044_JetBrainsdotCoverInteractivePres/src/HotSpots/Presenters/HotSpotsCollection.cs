/*
 * Holds the hot spot rows as a list that also raises collection change notifications. Only
 * ResetContent raises one: a single Reset after all rows are replaced. Inherited List mutations
 * notify no one.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using JetBrains.dotCover.Workspace.Contract.HotSpots;
using JetBrains.dotCover.Interactive.Presentation.HotSpots.Presenters.Interface;

namespace JetBrains.dotCover.Interactive.Presentation.HotSpots.Presenters
{
  public class HotSpotsCollection
    : List<TypeRiskMetricPresentableInfo>, IHotSpotsCollection
  {
    #region IHotSpotsCollection Members

    public void ResetContent(IEnumerable<TypeRiskMetricPresentableInfo> content)
    {
      Clear();
      AddRange(content);

      // Copying the handler first avoids calling null if the last subscriber leaves between check
      // and call.
      NotifyCollectionChangedEventHandler handler = CollectionChanged;
      if (handler != null)
        handler(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    }

    #endregion

    #region INotifyCollectionChanged Members

    public event NotifyCollectionChangedEventHandler CollectionChanged;

    #endregion
  }
}
