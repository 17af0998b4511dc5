/*
 * Turns statement coverage tags into filled rectangles on an editor adornment layer. It adds one
 * rectangle per visual-line piece of each tagged span, with leading and trailing whitespace
 * trimmed. Tags are handled from the highest ZIndex down, and a rectangle is skipped when an
 * existing coverage rectangle of equal or higher ZIndex already contains it. Each tag gets its own
 * presentation lifetime, held by a counter of its added adornments. That lifetime ends when the
 * counter drops to zero, and an optional callback then reports the tag span.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using JetBrains.DataFlow;
using JetBrains.dotCover.Ide.Core.DocumentsMarkup.Model.Interface;
using JetBrains.Platform.VisualStudio.SinceVs10.Interop.Extension.TextControl;
using JetBrains.Util;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Formatting;
using Microsoft.VisualStudio.Text.Tagging;

namespace JetBrains.dotCover.Vs.Presentation.Highlighting.TextAdornments
{
  internal class VsStatementCoverageTagsAdornmentsRenderer
  {
    private readonly ITextView myTextView;
    private readonly IAdornmentLayer myAdornmentLayer;
    private readonly IEnumerable<IVsDocumentCoverageAdornmentPresentationFactory> myPresentationFactories;
    /// <summary>
    /// The factory that last succeeded is tried first for the next tag, so runs of same-kind tags
    /// avoid scanning every factory.
    /// </summary>
    private IVsDocumentCoverageAdornmentPresentationFactory myLastPresentationFactory;

    public VsStatementCoverageTagsAdornmentsRenderer(
      ITextView textView, IAdornmentLayer adornmentLayer,
      IEnumerable<IVsDocumentCoverageAdornmentPresentationFactory> presentationFactories)
    {
      myTextView = textView;
      myAdornmentLayer = adornmentLayer;
      myPresentationFactories = presentationFactories;
    }

    public void RenderTagsAdornments(
      IEnumerable<IMappingTagSpan<VsStatementCoverageTag>> tagSpans,
      Action<IMappingTagSpan<VsStatementCoverageTag>> adornmentsRemovedCallback = null)
    {
      // Higher ZIndex goes first, so higher rectangles are placed before lower ones and the
      // overlap check can drop covered lower pieces.
      foreach (var tagSpan in tagSpans.OrderByDescending(ts => ts.Tag.StatementCoverageInfo.StatementInfo.ZIndex))
      {
        var tag = tagSpan.Tag;
        // Tags whose range status is NullRange produce no adornments.
        if (tag.StatementCoverageInfo.StatementInfo.RangeStatus == StatementRangeStatus.NullRange)
          continue;

        // Rooted in the eternal lifetime, so it ends only through an explicit Terminate, either in
        // the counter handler or when no adornment was added.
        var presentationLifetimeDef = DataFlow.Lifetimes.Define(EternalLifetime.Instance);

        IVsDocumentCoverageAdornmentPresentation presentation = null;
        if (myLastPresentationFactory == null
            || !myLastPresentationFactory.TryCreatePresentation(presentationLifetimeDef.Lifetime, tag.StatementCoverageInfo, out presentation))
        {
          // FirstOrDefault stops at the first factory that succeeds and caches it. If none
          // succeeds the cache becomes null, and the next tag scans all factories again.
          myLastPresentationFactory = myPresentationFactories.FirstOrDefault(
            f => f.TryCreatePresentation(presentationLifetimeDef.Lifetime, tag.StatementCoverageInfo, out presentation));
        }
        if (presentation == null)
          continue;

        var adornmentsCount = new Property<int>(presentationLifetimeDef.Lifetime, "VsStatementCoverageTagsAdornmentsRenderer.AdornmentsCount");
        adornmentsCount.Change.Advise_NoAcknowledgement(
          presentationLifetimeDef.Lifetime,
          args =>
          {
            // Only a drop to zero ends the lifetime. For example, 2→1 and 0→1 are ignored, while
            // 1→0 terminates.
            if (args.New > args.Old || args.New > 0)
              return;

            // Terminating also removes this handler and the presentation's colour subscriptions.
            presentationLifetimeDef.Terminate();
            if (adornmentsRemovedCallback != null)
              adornmentsRemovedCallback(tagSpan);
          });

        // The tracked span is mapped onto the current snapshot and can yield several pieces; empty
        // pieces have nothing to mark.
        foreach (var span in tagSpan.Span.GetSpans(myTextView.TextSnapshot))
        {
          if (span.IsEmpty)
            continue;

          var lines = myTextView.TextViewLines.GetTextViewLinesIntersectingSpan(span);
          for (var i = 0; i < lines.Count; i++)
          {
            // Only the first and last lines are cut to the span; lines in between use their whole
            // extent.
            foreach (var rect in GetSignificantTextRects(lines[i], span, i==0, i==lines.Count - 1))
            {
              // An existing element blocks this piece only if it is a coverage-tagged Rectangle of
              // equal or higher ZIndex whose canvas bounds fully contain the new rect. Partial
              // overlaps are still drawn.
              var anyOverlap = myAdornmentLayer.Elements.Any(
                e =>
                {
                  var elementTag = e.Tag as VsStatementCoverageTag;
                  if (elementTag == null)
                    return false;

                  if (elementTag.StatementCoverageInfo.StatementInfo.ZIndex < tag.StatementCoverageInfo.StatementInfo.ZIndex)
                    return false;

                  var elementRectangle = e.Adornment as Rectangle;
                  if (elementRectangle == null)
                    return false;

                  var elementRect = new Rect(
                    new Point(Canvas.GetLeft(e.Adornment), Canvas.GetTop(e.Adornment)),
                    new Size(elementRectangle.Width, elementRectangle.Height));

                  return elementRect.Contains(rect);
                });

              if (anyOverlap)
                continue;

              // The rectangle shares the presentation brush, so later colour changes repaint it.
              var rectangle = new Rectangle
                {
                  Width = rect.Width,
                  Height = rect.Height,
                  Fill = presentation.AdornmentBrush
                };

              Canvas.SetTop(rectangle, rect.Top);
              Canvas.SetLeft(rectangle, rect.Left);
              Panel.SetZIndex(rectangle, tag.StatementCoverageInfo.StatementInfo.ZIndex);

              // The counter goes up only when the layer accepts the adornment, and its removal
              // callback brings it back down. The counter therefore tracks how many of this tag's
              // adornments are on the layer.
              if (myAdornmentLayer.AddAdornment(
                AdornmentPositioningBehavior.TextRelative, span, tag, rectangle,
                (t, a) => { adornmentsCount.Value--; }))
                adornmentsCount.Value++;
            }
          }
        }

        // When nothing was added the lifetime ends at once, and the removed callback is not
        // invoked on this path.
        if (adornmentsCount.Value == 0)
          presentationLifetimeDef.Terminate();
      }
    }

    /// <summary>
    /// Yields the text-bounds rectangles for the non-whitespace part of the span on one line. It
    /// yields nothing when the intersection is missing, empty, or only whitespace.
    /// </summary>
    private static IEnumerable<Rect> GetSignificantTextRects(ITextViewLine line, SnapshotSpan span, bool isFirstLine, bool isLastLine)
    {
      var lineSpan = isFirstLine || isLastLine ? span.Intersection(line.Extent) : line.Extent;
      if (lineSpan.HasValue)
      {
        if (lineSpan.Value.IsEmpty)
          yield break;

        var start = lineSpan.Value.Start;
        // Example: for "  foo();  " the start moves past the two leading spaces and the end moves
        // back past the trailing ones, leaving "foo();".
        while (start<lineSpan.Value.End && char.IsWhiteSpace(start.GetChar()))
          start = start + 1;

        if (start == lineSpan.Value.End)
          yield break;

        // End is inclusive here, hence the end + 1 when building the span.
        var end = lineSpan.Value.End - 1;
        for (; end>start && char.IsWhiteSpace(end.GetChar()); end = end - 1)
        {
        }

        var textSpan = new SnapshotSpan(start, end + 1);

        foreach (var textBounds in line.GetNormalizedTextBounds(textSpan))
        {
          // Each rectangle is grown one unit at its bottom.
          var rect = textBounds.ToTextBoundsRect().Inflate(new Thickness(0, 0, 0, 1));
          yield return rect;
        }
      }
    }
  }
}
