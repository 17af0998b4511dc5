// Stand-in for the commercial code editor's base of a tagger of a document: its key, its ordering among the document's
// taggers, and the news of its tags' changes.
using System;
using System.Collections.Generic;
using System.Linq;
using ActiproSoftware.Text.Utility;

namespace ActiproSoftware.Text.Tagging.Implementation
{
  public abstract class TaggerBase<T> : ITagger<T> where T : ITag
  {
    protected TaggerBase(string key, IEnumerable<Ordering> orderings, ICodeDocument document, bool isForLanguage)
    {
      Key = key;
      Orderings = orderings?.ToList() ?? new List<Ordering>();
      Document = document;
    }

    public string Key { get; }

    public IReadOnlyList<Ordering> Orderings { get; }

    public ICodeDocument Document { get; }

    public abstract IEnumerable<TagSnapshotRange<T>> GetTags(NormalizedTextSnapshotRangeCollection snapshotRanges, object parameter);

    public event EventHandler<TagsChangedEventArgs> TagsChanged;

    protected virtual void OnTagsChanged(TagsChangedEventArgs e) => TagsChanged?.Invoke(this, e);
  }
}
