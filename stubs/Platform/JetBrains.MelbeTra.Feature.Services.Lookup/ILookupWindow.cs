// Stand-in for the completion engine's window of a lookup (an engine, not rebuilt): where its current item is, and the
// item selected.
using JetBrains.MelbeTra.Feature.Services.CodeCompletion.Lookup;
using JetBrains.Util.Media;

namespace JetBrains.MelbeTra.Feature.Services.Lookup
{
  public interface ILookupWindow
  {
    JetPhysicalRect CurrentItemBounds { get; }

    LookupSelection GetSelection();
  }
}
