// Stand-in for the completion engine's item of a lookup (an engine, not rebuilt): its name and type as shown, its icon,
// its shrinking to a shorter form, and the difference of its name from the text it inserts.
using System.Collections.Generic;
using JetBrains.UI.Icons;
using JetBrains.UI.RichText;
using JetBrains.Util.Diff;

namespace JetBrains.MelbeTra.Feature.Services.CodeCompletion.Infrastructure.LookupItems
{
  public interface ILookupItem
  {
    RichText DisplayName { get; }

    /// <summary>Null for an item that shows no type.</summary>
    RichText DisplayTypeName { get; }

    IconId Image { get; }

    bool CanShrink { get; }

    /// <summary>Shows the item in its shorter form; false when it has none.</summary>
    bool Shrink();

    void Unshrink();

    /// <summary>The runs of the display name (old) against the text inserted (new); null when they are the same.</summary>
    IList<DiffFragment> GetInsertionData();
  }
}
