// Stand-in for the IDE integration's helpers of Visual Studio's IntelliSense: readable names of views and buffers for
// logs, the dumps of a session's properties and of a view's buffers, the mark of a completion session that is not to be
// dismissed (or interrupted), and whether VsVim's word completion (an extension of Visual Studio) runs in a view, which
// it tells by its session kept in the view's properties.
using System;
using System.Linq;
using JetBrains.Util;
using Microsoft.VisualStudio.Language.Intellisense.AsyncCompletion;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Utilities;

namespace JetBrains.Platform.VisualStudio.SinceVs10.TextControl
{
  public static class VsIntellisenseUtil
  {
    private sealed class DoNotDismissMark
    {
    }

    public static bool IsVimWordCompletionActive(this ITextView textView) =>
      textView.Properties.PropertyList.Any(property => property.Key is Type type && type.FullName is { } name &&
                                                        name.StartsWith("Vim.") && name.Contains("WordCompletion") && property.Value != null);

    public static string ReadableTextViewName(ITextView textView) =>
      textView == null ? "<null>" : $"{StringUtil.GenerateRandomNameForObject(textView)}({ReadableTextBufferName(textView.TextBuffer)})";

    public static string ReadableTextBufferName(ITextBuffer textBuffer) =>
      textBuffer == null ? "<null>" : $"{StringUtil.GenerateRandomNameForObject(textBuffer)}({textBuffer.ContentType?.TypeName})";

    /// <summary>Logs each property of the owner at the level.</summary>
    public static void DumpProperties(IPropertyOwner owner, ILogger logger, LoggingLevel level)
    {
      if (!logger.IsEnabled(level))
        return;
      foreach (var property in owner.Properties.PropertyList)
        logger.Log(level, $"  {property.Key}: {StringUtil.GetStringOrErrorMessage(() => property.Value)}");
    }

    /// <summary>Logs each buffer of the view's graph at the level.</summary>
    public static void DumpTextViewBufferGraph(ITextView textView, ILogger logger, LoggingLevel level)
    {
      if (!logger.IsEnabled(level))
        return;
      foreach (var buffer in textView.BufferGraph.GetTextBuffers(_ => true))
        logger.Log(level, $"  Buffer {ReadableTextBufferName(buffer)}");
    }

    /// <summary>Marks the session as one not to be dismissed.</summary>
    public static void MarkDoNotDismiss(this IAsyncCompletionSession session) =>
      session.Properties[typeof(DoNotDismissMark)] = true;

    public static bool IsDoNotDismiss(this IAsyncCompletionSession session) =>
      session.Properties.ContainsProperty(typeof(DoNotDismissMark));

    /// <summary>As MarkDoNotDismiss: the session is not to be interrupted.</summary>
    public static void MarkAsNonInterruptable(this IAsyncCompletionSession session) => session.MarkDoNotDismiss();

    public static bool IsNonInterruptable(this IAsyncCompletionSession session) => session.IsDoNotDismiss();
  }
}
