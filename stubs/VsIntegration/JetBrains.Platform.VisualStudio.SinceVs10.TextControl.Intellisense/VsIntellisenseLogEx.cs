// Stand-in for the IDE integration's helpers that name a view of Visual Studio's editor and dump a session's properties
// in logs.
using JetBrains.Util;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Utilities;

namespace JetBrains.Platform.VisualStudio.SinceVs10.TextControl.Intellisense
{
  public static class VsIntellisenseLogEx
  {
    public static string GetReadableName(this ITextView textView) => VsIntellisenseUtil.ReadableTextViewName(textView);

    public static void DumpProperties(this IPropertyOwner owner, ILogger logger, LoggingLevel level) =>
      VsIntellisenseUtil.DumpProperties(owner, logger, level);
  }
}
