using System;
using zaldaNia.Support;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// The base of the graph's items: an item carries a tag and answers lookups through the lookup
  /// it is given (none answers nothing), which it may replace once it is made.
  /// </summary>
  public class TaggedLookupBase : ILookupSource, ITaggable
  {
    private ILookupSource lookup;

    protected TaggedLookupBase(ILookupSource lookup)
    {
      this.lookup = lookup;
    }

    public object Tag { get; set; }

    public virtual object Lookup(Type type)
    {
      return lookup == null ? null : lookup.Lookup(type);
    }

    /// <summary>The lookup the item answers through, as a style wraps it to add its own answers.</summary>
    public ILookupSource GetLookup()
    {
      return lookup;
    }

    public void SetLookup(ILookupSource newLookup)
    {
      lookup = newLookup;
    }
  }
}
