/*
 * Builds a left editor margin that shows statement coverage markers while coverage highlighting is
 * on and the highlighting mode is not OnlyErrors. The constructor nests lifetimes: the text view
 * context, then the global highlighting switch, then each highlighting mode value. Each innermost
 * lifetime creates a tag aggregator, a presenter and a margin control, and tears them down when it
 * ends. The presenter's active tags flow into this margin's ActiveTags property, which other code
 * reads through the active-tags provider interface. Dispose terminates the root lifetime, and the
 * nested lifetimes end with it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using JetBrains.Annotations;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.DataFlow;
using JetBrains.dotCover.Ide.Core.DocumentsMarkup.Model.Interface;
using JetBrains.dotCover.Ide.Core.Highlighting.Model.Interface;
using JetBrains.dotCover.Vs.Presentation.Highlighting.Presenters;
using JetBrains.dotCover.Vs.Presentation.Highlighting.Views;
using JetBrains.dotCover.Vs.Presentation.VisualStudioComponents;
using JetBrains.DocumentModel;
using JetBrains.Util;
using JetBrains.Util.Logging;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Outlining;
using Microsoft.VisualStudio.Text.Tagging;

namespace JetBrains.dotCover.Vs.Presentation.Highlighting
{
    public class VsDocumentCoverageMargin : Grid, IWpfTextViewMargin, IVsDocumentCoverageMarkupActiveTagsProvider
    {
        /// <summary>
        /// GetTextViewMargin compares against this name case-insensitively, and the provider's Name
        /// attribute uses the same constant, so the two stay in step.
        /// </summary>
        public const string MarginName = "dotCoverDocumentCoverageMarginProvider";

        /// <summary>
        /// Root lifetime for everything this margin creates; it is defined under the eternal
        /// lifetime, so only Dispose terminates it.
        /// </summary>
        private readonly LifetimeDefinition myLifetimeDefinition;
        /// <summary>
        /// Backs Enabled; the constructor sets it through a lifetime-bound SetValue while a mode
        /// other than OnlyErrors is active.
        /// </summary>
        private readonly IProperty<bool> myEnabled;


        public VsDocumentCoverageMargin(
            [NotNull] IWpfTextView textView,
            [NotNull] IVsTextViewContextContainer<IVsTextViewContext> contextContainer,
            [NotNull] IViewTagAggregatorFactoryService tagAggregatorFactoryService,
            [CanBeNull] IOutliningManager outliningManager)
        {
            myLifetimeDefinition = DataFlow.Lifetimes.Define(EternalLifetime.Instance);
            myEnabled = new Property<bool>(myLifetimeDefinition.Lifetime, "VsDocumentCoverageMargin.Enabled");
            ActiveTags = new Property<IEnumerable<IMappingTagSpan<VsStatementCoverageTag>>>(myLifetimeDefinition.Lifetime, "VsDocumentCoverageMargin.ActiveTags");
            // A single auto-width column lets the grid size itself to the margin control that is
            // added later.
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            // The setup below waits for the view's context to become non-null; when it is replaced
            // or cleared, contextLifetime ends and the inner setup is undone.
            contextContainer.Context.WhenNotNull(myLifetimeDefinition.Lifetime, (contextLifetime, context) =>
            {
                var settingsStore = context.SettingsStore.BindToContextLive(
                    contextLifetime, ContextRange.ApplicationWide);

                // The inner block runs only while global highlighting is enabled; turning it off
                // terminates highlightingLifetime and everything built under it.
                context.GlobalHighlightingState.HighlightingEnabled.WhenTrue(
                    contextLifetime, highlightingLifetime =>
                {
                    var highlightingModeProperty = settingsStore.GetValueProperty(
                            highlightingLifetime, (HighlightingSettings s) => s.HighlightingMode);

                    // Called once per mode value with a lifetime that ends when the mode changes,
                    // so each mode switch rebuilds the aggregator, presenter and control from
                    // scratch.
                    highlightingModeProperty.ForEachValue(highlightingLifetime, (lifetime, mode) =>
                    {
                        // In OnlyErrors mode nothing is built and myEnabled is not set, so the
                        // grid stays without a child control.
                        if (mode == HighlightingMode.OnlyErrors) 
                            return;

                        myEnabled.SetValue(lifetime, true);

                        // ToList takes the factories once for this mode value; the presenter works
                        // with that snapshot.
                        var factories = context.DocumentCoverageMarkerPresentationFactories.ToList();

                        var tagAggregator = tagAggregatorFactoryService.CreateTagAggregator<VsStatementCoverageTag>(textView);
                        // The aggregator is disposed when this mode lifetime ends.
                        lifetime.AddDispose(tagAggregator);

                        var presenter = new VsDocumentCoverageMarginPresenter(lifetime, textView, tagAggregator, outliningManager, factories, context.Threading);
                        // Mirrors the presenter's active tags into ActiveTags for as long as this
                        // mode lifetime lasts.
                        presenter.ActiveTags.FlowInto(lifetime, ActiveTags);

                        var windowContext = context.MainWindowPopupWindowContext;
                        var mainWindow = context.MainWindow;
                        var marginControl = new VsDocumentCoverageMarginControl(lifetime, presenter, textView, windowContext, mainWindow);

                        // ZoomLevel is a percentage, so 150 gives a scale of 1.5 on both axes;
                        // later changes arrive through the ZoomLevelChanged handler below.
                        marginControl.LayoutTransform = new ScaleTransform(
                            textView.ZoomLevel / 100.0, textView.ZoomLevel / 100.0);

                        // Lets the control grow but not shrink: MinWidth is raised to each larger
                        // width, so widths 20, 32, then 24 leave MinWidth at 32.
                        SizeChangedEventHandler onMarginWidthChanged =
                            (sender, args) =>
                            {
                                if (!args.WidthChanged)
                                    return;

                                if (args.NewSize.Width > marginControl.MinWidth)
                                    marginControl.MinWidth = args.NewSize.Width;
                            };

                        // AddBracket subscribes now and unsubscribes when the lifetime ends, so a
                        // rebuilt control leaves no stale handler behind.
                        lifetime.AddBracket(() => marginControl.SizeChanged += onMarginWidthChanged,
                            () => marginControl.SizeChanged -= onMarginWidthChanged);

                        // Takes the view's own zoom transform, so the margin scales together with
                        // the text.
                        EventHandler<ZoomLevelChangedEventArgs> onZoomLevelChanged =
                            (sender, args) => { marginControl.LayoutTransform = args.ZoomTransform; };

                        lifetime.AddBracket(() => textView.ZoomLevelChanged += onZoomLevelChanged,
                            () => textView.ZoomLevelChanged -= onZoomLevelChanged);

                        Children.Add(marginControl);
                        // Clearing on termination removes this control, so the next rebuild starts
                        // with an empty grid.
                        lifetime.AddAction(Children.Clear);
                    });
                });
            });
        }

        /// <summary>
        /// The provider passes this to the adornment manager, so the manager's link to this margin
        /// ends when the margin is disposed.
        /// </summary>
        public Lifetime Lifetime
        {
            get { return myLifetimeDefinition.Lifetime; }
        }

        /// <summary>
        /// Fed by the presenter through FlowInto while a presenter exists for the current mode.
        /// </summary>
        public IProperty<IEnumerable<IMappingTagSpan<VsStatementCoverageTag>>> ActiveTags { get; private set; }

        /// <summary>
        /// Returns this margin when asked for its name in any letter case, otherwise null; the
        /// lookup is wrapped in Logger.Catch.
        /// </summary>
        public ITextViewMargin GetTextViewMargin(string marginName)
        {
            return Logger.Catch(() =>
            {
                return string.Compare(marginName, MarginName, StringComparison.OrdinalIgnoreCase) == 0
                    ? this
                    : null;
            });
        }

        /// <summary>
        /// Reports the grid's rendered width, which follows the child control's size and zoom.
        /// </summary>
        public double MarginSize
        {
            get { return ActualWidth; }
        }

        public bool Enabled
        {
            get { return myEnabled.Value; }
        }

        public FrameworkElement VisualElement
        {
            get { return this; }
        }

        /// <summary>
        /// Terminating the root lifetime runs every nested teardown: handlers are removed, the
        /// aggregator is disposed and the children are cleared.
        /// </summary>
        public void Dispose()
        {
            myLifetimeDefinition.Terminate();
        }
    }
}
