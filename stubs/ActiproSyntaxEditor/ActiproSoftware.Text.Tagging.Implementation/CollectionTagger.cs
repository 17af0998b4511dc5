// Stand-in for the commercial code editor's tagger of a document that holds its tags in a collection (only named here,
// as the kind of tagger a provider makes).
using System.Collections.Generic;
using ActiproSoftware.Text.Utility;

namespace ActiproSoftware.Text.Tagging.Implementation
{
  public abstract class CollectionTagger<T> : TaggerBase<T> where T : ITag
  {
    protected CollectionTagger(string key, IEnumerable<Ordering> orderings, ICodeDocument document, bool isForLanguage)
      : base(key, orderings, document, isForLanguage)
    {
    }
  }
}
