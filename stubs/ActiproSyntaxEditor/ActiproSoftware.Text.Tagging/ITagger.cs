// Stand-in for the commercial code editor's tagger: the tags over the ranges asked for, and the news of their changes.
using System;
using System.Collections.Generic;

namespace ActiproSoftware.Text.Tagging
{
  public interface ITagger<T> where T : ITag
  {
    IEnumerable<TagSnapshotRange<T>> GetTags(NormalizedTextSnapshotRangeCollection snapshotRanges, object parameter);

    event EventHandler<TagsChangedEventArgs> TagsChanged;
  }
}
