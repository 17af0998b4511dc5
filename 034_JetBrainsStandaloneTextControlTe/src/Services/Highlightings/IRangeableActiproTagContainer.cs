using System.Collections.Generic;
using ActiproSoftware.Text;
using ActiproSoftware.Text.Tagging;

namespace JetBrains.Standalone.TextControl.TextControl.Services.Highlightings
{
  /// <summary>The tags of a layer of highlightings, written from its caller (the layer's tagger): those over a range.</summary>
  public interface IRangeableActiproTagContainer<T> where T : ITag
  {
    IEnumerable<TagSnapshotRange<T>> GetBySnapshotRange(TextSnapshotRange snapshotRange);
  }
}
