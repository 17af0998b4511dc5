using System;
using ActiproSoftware.Text;
using ActiproSoftware.Text.Tagging;

namespace JetBrains.Standalone.TextControl.TextControl.Services.Highlightings
{
  /// <summary>
  /// The tagger of a layer of highlightings, written from its callers (the layer manager hands it out): the container of
  /// the layer's tags attached to it, and the news of the changes of a range's tags, held back while a batch lasts.
  /// </summary>
  public interface IRangeableTagger<T> : ITagger<T> where T : ITag
  {
    void AttachContainer(IRangeableActiproTagContainer<T> tagContainer);

    void NotifyTagsChanged(TextSnapshotRange textRange);

    IDisposable CreateBatch();
  }
}
