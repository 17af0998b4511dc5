/*
 * Supplies statement coverage tags for one text buffer by reading the coverage markup of the
 * buffer's document. The constructor waits for a context and then a document; while both exist it
 * keeps the markup provider and threading, requests the markup, and turns each coverage change
 * into a TagsChanged event on the affected span. GetTags returns empty results until those fields
 * are set, then asks the markup for coverage over each requested span inside a reentrancy guard.
 * Ranges from the markup are clipped to the current snapshot before spans are built.
 */
using System;
using System.Collections.Generic;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.dotCover.Ide.Core.DocumentsMarkup.Model.Interface;
using JetBrains.dotCover.Vs.Presentation.VisualStudioComponents;
using JetBrains.Platform.VisualStudio.SinceVs10.Interop.Shim.IDE;
using JetBrains.Util;
using JetBrains.VsIntegration.Interop.Shim.TextManager.Documents;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Tagging;

namespace JetBrains.dotCover.Vs.Presentation.Highlighting
{
    public class VsDocumentCoverageMarkupTagger : ITagger<VsStatementCoverageTag>
    {
        public event EventHandler<SnapshotSpanEventArgs> TagsChanged;

        private readonly ITextBuffer myTextBuffer;
        private readonly IVsTextBuffer myVSTextBuffer;

        private IDocumentCoverageMarkupProvider myCoverageMarkupProvider;
        private IThreading myThreading;

        public VsDocumentCoverageMarkupTagger(ITextBuffer textBuffer, IVsTextBuffer vsTextBuffer,
            IVsTextViewContextContainer<IVsTextViewContext> contextContainer)
        {
            myTextBuffer = textBuffer;
            myVSTextBuffer = vsTextBuffer;

            // The outer subscription is bound to the eternal lifetime, so only the context and
            // document lifetimes end the inner work.
            contextContainer.Context.WhenNotNull(EternalLifetime.Instance, (contextLifetime, context) =>
            {
                myVSTextBuffer.JetDocument.WhenNotNull(contextLifetime, (documentLifetime, document) =>
                {
                    // Registered before the fields are set; when the document lifetime ends the
                    // fields go back to null and GetTags falls back to empty results.
                    documentLifetime.AddAction(() =>
                    {
                        myCoverageMarkupProvider = null;
                        myThreading = null;
                    });

                    myCoverageMarkupProvider = context.DocumentCoverageMarkupProvider;
                    myThreading = context.Threading;

                    // Markup is fetched or created through ExecuteOrQueue, so it may happen later;
                    // its change subscription is bound to the document lifetime.
                    myThreading.ExecuteOrQueue(documentLifetime,
                        "VsDocumentCoverageMarkupTagger.WhenJetDocumentNotNull", () =>
                        {
                            var markup = myCoverageMarkupProvider.TryGetOrCreateCoverageMarkup(document, documentLifetime);
                            if (markup == null)
                                return;

                            markup.CoverageChanged.Advise(documentLifetime, args =>
                            {
                                // Each change is handed to ExecuteOrQueueWhenNotGuarded instead of
                                // being handled inline in the markup's event.
                                myThreading.ExecuteOrQueueWhenNotGuarded(
                                    documentLifetime, "VsDocumentCoverageMarkupTagger.OnCoverageChanged",
                                    () => OnCoverageChanged(args));
                            });
                        });

                    // Sends CoverageChangedEventArgs.Empty right after binding; when its
                    // ChangedRange is null, OnCoverageChanged reports the whole buffer so the
                    // editor asks for tags again.
                    myThreading.ExecuteOrQueueWhenNotGuarded(
                        documentLifetime, "VsDocumentCoverageMarkupTagger.JetDocumentChanged",
                        () => OnCoverageChanged(CoverageChangedEventArgs.Empty));
                });
            });
        }

        private void OnCoverageChanged(CoverageChangedEventArgs args)
        {
            // A null ChangedRange means the whole buffer, e.g. 0..1200 for a 1200-character
            // snapshot; a given range is clipped and may come back null.
            var spans = args.ChangedRange != null
                ? TryCreateCurrentSnapshotSpan(args.ChangedRange.Value)
                : new SnapshotSpan(myTextBuffer.CurrentSnapshot, Span.FromBounds(0, myTextBuffer.CurrentSnapshot.Length));

            if (spans == null)
                return;

            RaiseTagsChangedEvent(spans.Value);
        }

        private void RaiseTagsChangedEvent(SnapshotSpan span)
        {
            // The delegate is copied first, so a handler removed between the check and the call
            // cannot cause a call on null.
            var tagsChanged = TagsChanged;
            if (tagsChanged != null)
                tagsChanged(this, new SnapshotSpanEventArgs(span));
        }

        public IEnumerable<ITagSpan<VsStatementCoverageTag>> GetTags(NormalizedSnapshotSpanCollection spans)
        {
            // These fields are null before a document is bound and again after its lifetime ends.
            if (myCoverageMarkupProvider == null || myThreading == null)
                return EmptyList<ITagSpan<VsStatementCoverageTag>>.InstanceList;

            if (myVSTextBuffer.JetDocument.Value == null)
                return EmptyList<ITagSpan<VsStatementCoverageTag>>.InstanceList;

            var coverageMarkup = myCoverageMarkupProvider.TryGetCoverageMarkup(myVSTextBuffer.JetDocument.Value);
            if (coverageMarkup == null)
                return EmptyList<ITagSpan<VsStatementCoverageTag>>.InstanceList;

            // The markup is read inside the threading's ReentrancyGuard; each result pairs a range
            // with its coverage info.
            return myThreading.ReentrancyGuard.Execute("VsDocumentCoverageMarkupTagger.GetTags", coverageMarkup, markup =>
            {
                var result = new List<ITagSpan<VsStatementCoverageTag>>();

                foreach (var span in spans)
                {
                    foreach (var range in markup.GetCoverageOver(new TextRange(span.Start, span.End)))
                    {
                        var coverageInfoRange = range.First;
                        var coverageInfo = range.Second;

                        // Ranges starting past the end of the current text are skipped; ranges
                        // running past it are clipped.
                        var spanToDecorate = TryCreateCurrentSnapshotSpan(coverageInfoRange);
                        if (spanToDecorate == null)
                            continue;

                        var tag = new VsStatementCoverageTag(coverageInfo);
                        result.Add(new TagSpan<VsStatementCoverageTag>(spanToDecorate.Value, tag));
                    }
                }

                return result;
            });
        }

        /// <summary>
        /// With a snapshot length of 100, range 10..20 passes unchanged, 90..120 is cut to 90..100,
        /// and any range starting at 100 or later gives null; an empty snapshot gives null for
        /// every range.
        /// </summary>
        private SnapshotSpan? TryCreateCurrentSnapshotSpan(TextRange range)
        {
            var currentTextRange = TextRange.FromLength(myTextBuffer.CurrentSnapshot.Length);
            if (range.StartOffset >= currentTextRange.Length)
                return null;

            if (!range.ContainedIn(ref currentTextRange))
                range = currentTextRange.Intersect(ref range);

            return new SnapshotSpan(myTextBuffer.CurrentSnapshot, range.ToSpan());
        }
    }
}
