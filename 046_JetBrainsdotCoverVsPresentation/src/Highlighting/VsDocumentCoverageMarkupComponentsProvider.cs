/*
 * Registers coverage editor parts with the Visual Studio editor through MEF: the left margin, a
 * tagger for statement coverage tags, an adornment layer and a per-view adornment manager.
 * TextViewCreated stores one adornment manager in each view's property bag under a private key and
 * removes and disposes it when the view closes. CreateMargin reads that manager back and hands it
 * the new margin as its source of active tags for the margin's lifetime, so it relies on
 * TextViewCreated having run first for the view. The tagger, margin and manager each look up the
 * same per-buffer context container.
 */
using System;
using System.ComponentModel.Composition;
using JetBrains.dotCover.Vs.Presentation.Highlighting.TextAdornments;
using JetBrains.dotCover.Vs.Presentation.VisualStudioComponents;
using JetBrains.Util.Logging;
using JetBrains.VsIntegration.Interop.Shim.TextManager.Documents;
using Microsoft.VisualStudio.Editor;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Outlining;
using Microsoft.VisualStudio.Text.Tagging;
using Microsoft.VisualStudio.Utilities;

namespace JetBrains.dotCover.Vs.Presentation.Highlighting
{
    [Export(typeof(IWpfTextViewMarginProvider))]
    [Export(typeof(ITaggerProvider))]
    [Export(typeof(IWpfTextViewCreationListener))]
    [ContentType("Basic")]
    [ContentType("CSharp")]
    [ContentType("F#")]
    [TextViewRole("INTERACTIVE")]
    [TextViewRole("ENHANCED_SCROLLBAR_PREVIEW")]
    [Name(VsDocumentCoverageMargin.MarginName)]
    [MarginContainer("Left")]
    [Order(After = "LeftSelection")]
    [TagType(typeof(VsStatementCoverageTag))]
    public class VsDocumentCoverageMarkupComponentsProvider :
        IWpfTextViewMarginProvider, ITaggerProvider, IWpfTextViewCreationListener
    {
        /// <summary>
        /// The layer is ordered above current-line highlighting and outlining but before squiggles,
        /// text and text markers.
        /// </summary>
        [Export]
        [Name("VsDocumentCoverageAdornmentLayer")]
        [Order(After = "CurrentLineHighlighter")]
        [Order(After = "Outlining")]
        [Order(Before = "Squiggle")]
        [Order(Before = "Text")]
        [Order(Before = "TextMarker")]
        [Order(Before = "VsTextMarker")]
        public AdornmentLayerDefinition AdornmentLayerDefinition;

        /// <summary>
        /// Set by MEF composition; the private getters mean only this class reads these services.
        /// </summary>
        [Import]
        internal IViewTagAggregatorFactoryService TagAggregatorFactoryService { private get; set; }

        [Import]
        internal IOutliningManagerService OutliningManagerService { private get; set; }

        [Import]
        internal IVsEditorAdaptersFactoryService AdaptersFactoryService { private get; set; }

        public IWpfTextViewMargin CreateMargin(IWpfTextViewHost textViewHost, IWpfTextViewMargin marginContainer)
        {
            return Logger.Catch(() =>
            {
                var contextContainer = GetContextContainer(textViewHost.TextView.TextBuffer);
                var outliningManager = OutliningManagerService.GetOutliningManager(textViewHost.TextView);
                var margin = new VsDocumentCoverageMargin(textViewHost.TextView, contextContainer, TagAggregatorFactoryService, outliningManager);
                // GetProperty fetches the manager that TextViewCreated stored for this view; the
                // link lasts only for the margin's lifetime.
                var adornmentManager = textViewHost.TextView.Properties.GetProperty<VsDocumentCoverageAdornmentManager>(ourAdornmentManagerKey);
                adornmentManager.SetActiveTagsProvider(margin.Lifetime, margin);
                return margin;
            });
        }

        /// <summary>
        /// A private key object, so no other component can collide with this entry in a view's
        /// property bag.
        /// </summary>
        private static readonly object ourAdornmentManagerKey = new object();

        public ITagger<T> CreateTagger<T>(ITextBuffer textBuffer) where T : ITag
        {
            return Logger.Catch(() =>
            {
                // Buffers without a Visual Studio buffer adapter get no tagger.
                var doc = AdaptersFactoryService.GetBufferAdapter(textBuffer);
                if (doc == null)
                    return null;

                var vsTextBuffer = new IVsTextBuffer(doc);
                var contextContainer = GetContextContainer(textBuffer);

                // The cast yields null when T is not VsStatementCoverageTag, so requests for other
                // tag types get no tagger.
                return new VsDocumentCoverageMarkupTagger(textBuffer, vsTextBuffer, contextContainer) as ITagger<T>;
            });
        }

        public void TextViewCreated(IWpfTextView textView)
        {
            Logger.Catch(() =>
            {
                // GetOrCreateSingletonProperty runs the factory once per view, so repeated calls
                // reuse one manager and Closed is subscribed only once.
                textView.Properties.GetOrCreateSingletonProperty(ourAdornmentManagerKey,
                    () =>
                    {
                        var contextContainer = GetContextContainer(textView.TextBuffer);

                        var adornmentManager = new VsDocumentCoverageAdornmentManager(textView, contextContainer, TagAggregatorFactoryService);
                        textView.Closed += OnTextViewClosed;
                        return adornmentManager;
                    });
            });
        }

        /// <summary>
        /// Static, so one delegate serves every view; it unsubscribes itself and disposes the
        /// manager only if the manager is still stored.
        /// </summary>
        private static void OnTextViewClosed(object sender, EventArgs e)
        {
            var textView = sender as ITextView;
            if (textView == null)
                return;

            textView.Closed -= OnTextViewClosed;
            VsDocumentCoverageAdornmentManager adornmentManager;
            if (textView.Properties.TryGetProperty(ourAdornmentManagerKey, out adornmentManager))
            {
                textView.Properties.RemoveProperty(ourAdornmentManagerKey);
                adornmentManager.Dispose();
            }
        }

        private static IVsTextViewContextContainer<IVsTextViewContext> GetContextContainer(ITextBuffer textBuffer)
        {
            return VsTextViewContextProviderBase<IVsTextViewContext>.GetContextContainer(textBuffer);
        }
    }
}
