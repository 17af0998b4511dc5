// Stand-in for the completion engine's selection of a lookup: the item (null for none) and its kind.
using JetBrains.MelbeTra.Feature.Services.CodeCompletion.Infrastructure.LookupItems;

namespace JetBrains.MelbeTra.Feature.Services.CodeCompletion.Lookup
{
  public class LookupSelection
  {
    public LookupSelection(ILookupItem item, LookupSelectionKind kind)
    {
      Item = item;
      Kind = kind;
    }

    public ILookupItem Item { get; }

    public LookupSelectionKind Kind { get; }
  }
}
