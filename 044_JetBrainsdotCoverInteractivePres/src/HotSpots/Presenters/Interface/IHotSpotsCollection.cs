using System.Collections.Generic;
using System.Collections.Specialized;
using JetBrains.dotCover.Workspace.Contract.HotSpots;

namespace JetBrains.dotCover.Interactive.Presentation.HotSpots.Presenters.Interface
{
  /// <summary>
  /// The hot spots shown, replaced as a whole; a replacement is told as a reset of the collection.
  /// </summary>
  public interface IHotSpotsCollection : IList<TypeRiskMetricPresentableInfo>, INotifyCollectionChanged
  {
    void ResetContent(IEnumerable<TypeRiskMetricPresentableInfo> content);
  }
}
