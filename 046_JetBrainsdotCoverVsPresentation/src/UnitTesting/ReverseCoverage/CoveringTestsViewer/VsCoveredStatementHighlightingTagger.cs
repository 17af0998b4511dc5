/*
 * Visual Studio tagger that marks the highlighter's current statement range inside one text
 * buffer. The constructor waits for both the view's highlighter context and the buffer's document
 * to be non-null. It then attaches the highlighter for the document's lifetime. Each change of the
 * highlighted range raises TagsChanged over the whole buffer, so the editor asks for tags again.
 * GetTags returns at most one tag, and only when the range is valid, belongs to this buffer's
 * document and touches a requested span.
 */
using System.Collections.Generic;
using JetBrains.Application;
using JetBrains.DataFlow;
using JetBrains.DocumentModel;
using JetBrains.dotCover.Vs.Presentation.VisualStudioComponents;
using JetBrains.Util;
using JetBrains.VsIntegration.Interop.Shim.TextManager.Documents;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Tagging;
using JetBrains.Platform.VisualStudio.SinceVs10.Interop.Shim.IDE;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.ReverseCoverage.CoveringTestsViewer
{
  internal class VsCoveredStatementHighlightingTagger : ITagger<VsCoveredStatementTag>
  {
    private readonly ITextBuffer myTextBuffer;
    private readonly IVsTextBuffer myVSTextBuffer;
    private ICoveredStatementHighlighter myCoveredStatementHighlighter;

    public VsCoveredStatementHighlightingTagger(ITextBuffer textBuffer, IVsTextBuffer vsTextBuffer, IVsTextViewContextContainer<ICoveredStatementHighlighter> contextContainer)
    {
      myTextBuffer = textBuffer;
      myVSTextBuffer = vsTextBuffer;
      contextContainer.Context.WhenNotNull(EternalLifetime.Instance, (contextLifetime, context) =>
      {
        vsTextBuffer.JetDocument.WhenNotNull(contextLifetime, (documentLifetime, document) =>
        {
          // When the document lifetime ends, the field is reset to null, so GetTags stops
          // returning tags for a detached document.
          documentLifetime.AddAction(() => myCoveredStatementHighlighter = null);
          myCoveredStatementHighlighter = context;
          myCoveredStatementHighlighter.HighlightedStatement.Change.Advise(documentLifetime, args => RaiseTagsChangedEvent());
        });
      });
    }

    public IEnumerable<ITagSpan<VsCoveredStatementTag>> GetTags(NormalizedSnapshotSpanCollection spans)
    {
      if (myCoveredStatementHighlighter == null)
        return EmptyList<ITagSpan<VsCoveredStatementTag>>.Instance;

      var tagRange = myCoveredStatementHighlighter.HighlightedStatement.Value;
      if (!tagRange.IsValid())
        return EmptyList<ITagSpan<VsCoveredStatementTag>>.Instance;

      var document = tagRange.Document;
      // The same highlighter can serve several buffers, so ranges that belong to another document
      // are ignored here.
      if (!ReferenceEquals(document, myVSTextBuffer.JetDocument.Value))
        return EmptyList<ITagSpan<VsCoveredStatementTag>>.Instance;

      foreach (var span in spans)
        if (tagRange.TextRange.IntersectsOrContacts(new TextRange(span.Start, span.End)))
        {
          // The tag spans the whole statement, clamped to the buffer, and not just the part that
          // overlaps the requested span.
          var oneSnapshotSpan = TryCreateCurrentSnapshotSpan(tagRange.TextRange);
          if (oneSnapshotSpan == null)
            return EmptyList<ITagSpan<VsCoveredStatementTag>>.Instance;
          return new TagSpan<VsCoveredStatementTag>[]
            {
              new TagSpan<VsCoveredStatementTag>(oneSnapshotSpan.Value, new VsCoveredStatementTag())
            };
        }

      return EmptyList<ITagSpan<VsCoveredStatementTag>>.Instance;
    }

    public event System.EventHandler<SnapshotSpanEventArgs> TagsChanged;

    private void RaiseTagsChangedEvent()
    {
      var handler = TagsChanged;
      if (handler == null)
        return;
      var snapshotSpan = new SnapshotSpan(myTextBuffer.CurrentSnapshot,
        Span.FromBounds(0, myTextBuffer.CurrentSnapshot.Length));
      handler(this, new SnapshotSpanEventArgs(snapshotSpan));
    }

    /// <summary>
    /// Fits a range to the current snapshot. With a buffer length of 100, the range 90 to 120
    /// becomes 90 to 100, and a range starting at 100 or later gives null.
    /// </summary>
    private SnapshotSpan? TryCreateCurrentSnapshotSpan(TextRange range)
    {
      var bufferRange = TextRange.FromLength(myTextBuffer.CurrentSnapshot.Length);
      if (range.StartOffset >= bufferRange.Length)
        return null;

      if (!range.ContainedIn(bufferRange))
        range = bufferRange.Intersect(range);
      return new SnapshotSpan(myTextBuffer.CurrentSnapshot, range.ToSpan());
    }
  }
}
