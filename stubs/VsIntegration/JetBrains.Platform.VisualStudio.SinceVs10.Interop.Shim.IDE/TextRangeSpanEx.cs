// Stand-in for the IDE integration's conversion of a range of text to a span of Visual Studio's editor.
using JetBrains.Util;
using Microsoft.VisualStudio.Text;

namespace JetBrains.Platform.VisualStudio.SinceVs10.Interop.Shim.IDE
{
  public static class TextRangeSpanEx
  {
    public static Span ToSpan(this TextRange range) => Span.FromBounds(range.StartOffset, range.EndOffset);
  }
}
