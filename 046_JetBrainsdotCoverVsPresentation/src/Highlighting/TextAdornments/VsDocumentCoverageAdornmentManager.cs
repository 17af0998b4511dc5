/*
 * Drives coverage adornments for one WPF text view. The constructor builds a tag aggregator and a
 * root lifetime, then waits for a view context and for highlighting to be enabled. After that it
 * follows the HighlightingMode setting. Compact mode draws only the tags that the active-tags
 * provider currently reports; the provider is supplied through SetActiveTagsProvider. Full mode
 * creates a FullHighlightingManager, which gathers spans invalidated by layout and tag changes and
 * re-renders them once the view is out of layout. Each nested lifetime ends when its outer value
 * changes, so switching mode, disabling highlighting or disposing tears down the previous mode's
 * work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.dotCover.Ide.Core.Highlighting.Model.Interface;
using JetBrains.dotCover.Vs.Presentation.VisualStudioComponents;
using JetBrains.Util;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Tagging;

namespace JetBrains.dotCover.Vs.Presentation.Highlighting.TextAdornments
{
    public class VsDocumentCoverageAdornmentManager : IDisposable
    {
        /// <summary>
        /// Passed to GetAdornmentLayer; a layer with this exact name must be defined for the view.
        /// </summary>
        public const string AdornmentLayerName = "VsDocumentCoverageAdornmentLayer";
        private readonly IWpfTextView myTextView;
        private readonly IAdornmentLayer myAdornmentLayer;
        private readonly ITagAggregator<VsStatementCoverageTag> myTagAggregator;
        private readonly LifetimeDefinition myLifetimeDefinition;
        private readonly IProperty<IVsDocumentCoverageMarkupActiveTagsProvider> myActiveTagsProvider;

        public VsDocumentCoverageAdornmentManager([NotNull] IWpfTextView textView,
            [NotNull] IVsTextViewContextContainer<IVsTextViewContext> contextContainer,
            [NotNull] IViewTagAggregatorFactoryService tagAggregatorFactoryService)
        {
            myTextView = textView;
            myAdornmentLayer = textView.GetAdornmentLayer(AdornmentLayerName);

            // Root lifetime, ended only by Dispose. It owns the aggregator, the property and every
            // nested subscription.
            myLifetimeDefinition = DataFlow.Lifetimes.Define(EternalLifetime.Instance);
            myTagAggregator = tagAggregatorFactoryService.CreateTagAggregator<VsStatementCoverageTag>(textView);
            myLifetimeDefinition.Lifetime.AddDispose(myTagAggregator);

            // Holds the provider used in compact mode. It is null until SetActiveTagsProvider
            // supplies one.
            myActiveTagsProvider = new Property<IVsDocumentCoverageMarkupActiveTagsProvider>(myLifetimeDefinition.Lifetime, "VsDocumentCoverageAdornmentManager.ActiveTagsProvider");

            // One renderer is made per context and shared by both modes. When the mode changes,
            // the previous mode's lifetime ends first, which disposes its FullHighlightingManager
            // or clears its compact adornments.
            contextContainer.Context.WhenNotNull(myLifetimeDefinition.Lifetime, (contextLifetime, context) =>
            {
                var adornmentPresentationFactories = context.DocumentCoverageAdornmentPresentationFactories;
                var adornmentsRenderer = new VsStatementCoverageTagsAdornmentsRenderer(textView, myAdornmentLayer, adornmentPresentationFactories);
                context.GlobalHighlightingState.HighlightingEnabled.WhenTrue(contextLifetime, highlightingLifetime =>
                {
                    var settingsStoreLive = context.SettingsStore.BindToContextLive(highlightingLifetime, ContextRange.ApplicationWide);
                    var highlightingModeProperty = settingsStoreLive.GetValueProperty(highlightingLifetime, (HighlightingSettings s) => s.HighlightingMode);
                    highlightingModeProperty.ForEachValue(highlightingLifetime, (lifetime, mode) =>
                    {
                        if (mode == HighlightingMode.Compact)
                        {
                            WhenHighlightingIsCompact(lifetime, adornmentsRenderer);
                        }
                        else
                        {
                            WhenHighlightingIsFull(lifetime, adornmentsRenderer, context.Threading);
                        }
                    });
                });
            });
        }

        private void WhenHighlightingIsFull(Lifetime lifetime, VsStatementCoverageTagsAdornmentsRenderer adornmentsRenderer, IThreading threading)
        {
            // Disposed when the mode lifetime ends, which unhooks its events and clears the layer.
            var fullHighlightingManager = new FullHighlightingManager(myTextView, myTagAggregator, myAdornmentLayer, adornmentsRenderer, threading);
            lifetime.AddDispose(fullHighlightingManager);
        }

        private void WhenHighlightingIsCompact(Lifetime lifetime, VsStatementCoverageTagsAdornmentsRenderer adornmentsRenderer)
        {
            // Example: the provider reports tag set T1, which is rendered. When T2 arrives, T1's
            // lifetime ends and the layer is cleared, then T2 is rendered, so only the current set
            // stays visible. A null provider renders nothing.
            myActiveTagsProvider.WhenNotNull(lifetime, (tagsProviderLifetime, activeTagsProvider) =>
            {
                activeTagsProvider.ActiveTags.ForEachValue_NotNull(tagsProviderLifetime, (tagsActivityLifetime, activeTags) =>
                {
                    adornmentsRenderer.RenderTagsAdornments(activeTags);
                    tagsActivityLifetime.AddAction(() => { myAdornmentLayer.RemoveAllAdornments(); });
                });
            });
        }

        public void SetActiveTagsProvider(Lifetime lifetime, [CanBeNull] IVsDocumentCoverageMarkupActiveTagsProvider activeTagsProvider)
        {
            // Null is accepted; WhenNotNull above simply ignores it.
            myActiveTagsProvider.SetValue(lifetime, activeTagsProvider);
        }

        public void Dispose()
        {
            // Ends every nested lifetime, which disposes the tag aggregator and any full-mode
            // manager.
            myLifetimeDefinition.Dispose();
        }

        /// <summary>
        /// Full-mode renderer that keeps adornments in step with every formatted line. It also
        /// records adornments removed outside its own updates, so the next layout can restore them.
        /// </summary>
        private class FullHighlightingManager : IDisposable
        {
            private readonly IWpfTextView myTextView;
            private readonly ITagAggregator<VsStatementCoverageTag> myTagAggregator;
            private readonly IAdornmentLayer myAdornmentLayer;
            private readonly VsStatementCoverageTagsAdornmentsRenderer myAdornmentsRenderer;
            private readonly IThreading myThreading;
            private readonly LifetimeDefinition myLifetimeDefinition;
            /// <summary>
            /// Collects spans from several events until the next update. Spans may belong to older
            /// snapshots and are translated when the update runs.
            /// </summary>
            private readonly IList<SnapshotSpan> myInvalidatedSpans = new List<SnapshotSpan>();
            /// <summary>
            /// Tags whose adornments were removed outside an update; they are rendered again on the
            /// next layout.
            /// </summary>
            private readonly ISet<IMappingTagSpan<VsStatementCoverageTag>> myTagsRemovedInLayout = new JetHashSet<IMappingTagSpan<VsStatementCoverageTag>>();
            /// <summary>
            /// True only while UpdateAdornmentsOnInvalidatedSpans renders. It lets the removal
            /// callback ignore removals that the update caused itself.
            /// </summary>
            private bool myInAdornmentsUpdate;

            public FullHighlightingManager(IWpfTextView textView, ITagAggregator<VsStatementCoverageTag> tagAggregator,
                IAdornmentLayer adornmentLayer, VsStatementCoverageTagsAdornmentsRenderer adornmentsRenderer, IThreading threading)
            {
                myTextView = textView;
                myTagAggregator = tagAggregator;
                myAdornmentLayer = adornmentLayer;
                myAdornmentsRenderer = adornmentsRenderer;
                myThreading = threading;

                // Separate lifetime, so Dispose can unhook this manager's handlers without
                // touching the outer ones.
                myLifetimeDefinition = DataFlow.Lifetimes.Define(EternalLifetime.Instance);

                myTextView.LayoutChanged += OnLayoutChanged;
                myTagAggregator.TagsChanged += OnTagsChanged;

                myLifetimeDefinition.Lifetime.AddAction(() =>
                {
                    myTextView.LayoutChanged -= OnLayoutChanged;
                    myTagAggregator.TagsChanged -= OnTagsChanged;
                    myAdornmentLayer.RemoveAllAdornments();
                });
                
                // Before the first layout TextViewLines is null. In that case the first
                // LayoutChanged supplies the spans instead.
                if (myTextView.TextViewLines != null)
                {
                    InvalidateSpans(new[] { myTextView.TextViewLines.FormattedSpan });
                }
            }

            private void OnLayoutChanged(object sender, TextViewLayoutChangedEventArgs args)
            {
                // We need to manually apply the pending removes. 
                // Otherwise, text animations won't transform to new view positions correctly.
                if (myTagsRemovedInLayout.Any())
                {
                    myAdornmentsRenderer.RenderTagsAdornments(myTagsRemovedInLayout, AdornmentsRemovedCallback);
                    myTagsRemovedInLayout.Clear();
                }

                // The pending set above is flushed on every layout. Spans are invalidated only
                // when the visual snapshot is unchanged; in this class, text edits reach
                // re-rendering through OnTagsChanged.
                if (args.OldViewState.VisualSnapshot != args.NewViewState.VisualSnapshot)
                {
                    return;
                }

                if (!args.NewOrReformattedSpans.Any())
                {
                    return;
                }

                InvalidateSpans(args.NewOrReformattedSpans);
            }

            private void OnTagsChanged(object sender, TagsChangedEventArgs args)
            {
                // Maps the changed range onto the view's current snapshot. It yields nothing when
                // the range does not map.
                var snapshotSpans = args.Span.GetSpans(myTextView.TextSnapshot);

                if (snapshotSpans.IsEmpty())
                {
                    return;
                }

                InvalidateSpans(snapshotSpans);
            }

            private void InvalidateSpans(IEnumerable<SnapshotSpan> spans)
            {
                myInvalidatedSpans.AddRange(spans);

                // Many invalidations before the run are merged into one update. The run is tied to
                // this manager's lifetime.
                myThreading.ExecuteOrQueueWhenNotGuarded(myLifetimeDefinition.Lifetime, "FullHighlightingManager.UpdateAdornmentsOnInvalidatedSpans", UpdateAdornmentsOnInvalidatedSpans);
            }

            private void UpdateAdornmentsOnInvalidatedSpans()
            {
                // It's too early to update the spans, pending until the next text view size change
                // OnLayoutChanged is guaranteed to be called once the view size is properly sized.
                if (myTextView.IsClosed || myTextView.InLayout || myInvalidatedSpans.Count == 0)
                {
                    return;
                }

                // Map the spans to our current snapshot
                var trackingSpans = new NormalizedSnapshotSpanCollection(myInvalidatedSpans.Select(span => span.TranslateTo(myTextView.TextSnapshot, SpanTrackingMode.EdgeInclusive)));
                // The normalized collection merges overlaps: [0,10) and [5,20) become [0,20), so
                // each region is cleared and queried once. The list is cleared only after that
                // copy. Spans added during rendering then schedule a new update instead of being
                // lost.
                myInvalidatedSpans.Clear();

                try
                {
                    // Set before the removals below, so the removals they report are not queued.
                    // The finally block resets it even if rendering throws.
                    myInAdornmentsUpdate = true;
                    foreach (var span in trackingSpans)
                    {
                        myAdornmentLayer.RemoveAdornmentsByVisualSpan(span);
                    }

                    // Fetched after the old adornments are removed, so each tag is drawn once
                    // against the current snapshot.
                    var tags = myTagAggregator.GetTags(trackingSpans);
                    myAdornmentsRenderer.RenderTagsAdornments(tags, AdornmentsRemovedCallback); //myTextView.TextViewLines is current
                }
                finally
                {
                    myInAdornmentsUpdate = false;
                }
            }

            private void AdornmentsRemovedCallback(IMappingTagSpan<VsStatementCoverageTag> tagSpan)
            {
                // Removals reported after termination, such as those from the RemoveAllAdornments
                // in the termination action, are ignored.
                if (myLifetimeDefinition.IsTerminated)
                {
                    return;
                }

                // When an adornment has been removed during an adornment tags update,
                // it means their reason is an invalidation of one of the spans we updated.
                // We don't need to keep track of these tags since we'll update its adornments anyway.
                // Otherwise, this adornment won't be updated in the next view layout,
                // so we need to remove it manually.
                if (!myInAdornmentsUpdate)
                {
                    myTagsRemovedInLayout.Add(tagSpan);
                }
            }

            public void Dispose()
            {
                // Runs the termination action: unhooks both events and clears the whole layer.
                myLifetimeDefinition.Terminate();
            }
        }
    }
}
