using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using zaldaNia.Controls.Input;
using zaldaNia.Graph;
namespace zaldaNia.Controls
{
    /// <summary>
    /// Provides a miniature overview of the graph shown in a <see cref="zaldaNia.Controls.GraphControl" />
    /// using a <see cref="zxGs.HgHW" />.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
    public class GraphOverviewControl : CanvasControl
    {
        private zxGs.ox6I? _graph = null;
        private GraphControl? _graphControl = null;
        private zxGs.DV0m? _graphCanvasObject = null;
        private zxGs.HgHW? _graphVisualCreator = null;
        private int _lastRefreshTime = 0;
        private DispatcherTimer? _refreshTimer = null;

        /// <summary>
        /// The dependency property that registers the control for which graph control was registered.
        /// </summary>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        [zxGs.Fxfb]
        public static readonly DependencyProperty GraphControlProperty;

        static GraphOverviewControl()
        {
            // AffectsRender makes a change of the graph control redraw the overview as well as
            // rewire it through the callback.
            GraphControlProperty = DependencyProperty.Register(
                "GraphControl",
                typeof(GraphControl),
                typeof(GraphOverviewControl),
                new FrameworkPropertyMetadata(null,
                    FrameworkPropertyMetadataOptions.AffectsRender,
                    OnGraphControlPropertyChanged));

            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(GraphOverviewControl),
                new FrameworkPropertyMetadata(typeof(GraphOverviewControl)));
            // The default template comes from ixUM, so the control gets its look without any
            // resource dictionary being supplied.
            System.Windows.Controls.Control.TemplateProperty.OverrideMetadata(typeof(GraphOverviewControl),
                new FrameworkPropertyMetadata(ixUM(typeof(GraphOverviewControl))!));
        }

        /// <summary>
        /// Creates a new instance of <see cref="GraphOverviewControl" />.
        /// </summary>
        public GraphOverviewControl()
        {
            // The timer is only started by RaiseUpdatingVisualEvent; it delivers a refresh that
            // was put off because it came within 300 ms of the previous one.
            _refreshTimer = new DispatcherTimer(TimeSpan.FromSeconds(0.5), DispatcherPriority.Normal, OnRefreshTimerTick, Dispatcher);
            // Setting this goes through OnInputModeChanged, which gives the new mode the current
            // GraphControl; at this point that is still null.
            OverviewInputMode = new OverviewInputMode();
        }

        /// <summary>
        /// Creates a new instance of <see cref="GraphOverviewControl" /> and
        /// sets the specified graph control.
        /// </summary>
        public GraphOverviewControl([zxGs.Fxfb] GraphControl graphControl)
            : this()
        {
            GraphControl = graphControl;
        }

        /// <summary>
        /// Removes the canvas object created for the current graph.
        /// </summary>
        private void RemoveGraphCanvasObject()
        {
            if (_graphCanvasObject != null)
            {
                _graphCanvasObject.Remove();
                _graphCanvasObject = null;
            }
        }

        /// <summary>
        /// Creates a canvas object for the current graph.
        /// </summary>
        private void AddGraphCanvasObject()
        {
            if (_graphVisualCreator != null)
            {
                // Only one graph canvas object exists at a time; every caller removes the previous
                // one first.
                _graphCanvasObject = ContentGroup.AddChild(_graphVisualCreator, zxGs.bVeq.WVe7);
            }
        }

        /// <summary>
        /// Gets or sets the graph visual creator used to visualize the graph.
        /// </summary>
        [zxGs.CanBeNull]
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public zxGs.HgHW? GraphVisualCreator
        {
            get => _graphVisualCreator;
            set
            {
                // Remove, assign, add: with a null value the overview shows no graph until a
                // creator is set again.
                RemoveGraphCanvasObject();
                _graphVisualCreator = value;
                AddGraphCanvasObject();
            }
        }

        /// <summary>
        /// Gets or sets the
        /// <see cref="zaldaNia.Controls.Input.OverviewInputMode" />
        /// which reacts to inputs at this control.
        /// The constructor sets this property to a new instance of
        /// <see cref="zaldaNia.Controls.Input.OverviewInputMode" />, which
        /// is given the GraphControl as
        /// specified by the
        /// <see cref="zaldaNia.Controls.GraphOverviewControl.GraphControlProperty" />.
        /// Overrides the behavior of
        /// <see cref="zaldaNia.Controls.CanvasControl" />
        /// for convenience, to not require casting.
        /// </summary>
        [zxGs.CanBeNull]
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public OverviewInputMode? OverviewInputMode
        {
            get => InputMode as OverviewInputMode;
            set => InputMode = value;
        }

        /// <summary>
        /// Gets or sets the current graph.
        /// </summary>
        [zxGs.CanBeNull]
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public zxGs.ox6I? Graph
        {
            get => _graph;
            set
            {
                // Setting the same graph again keeps the existing canvas object and visual
                // creator, without rebuilding them.
                if (!ReferenceEquals(_graph, value))
                {
                    RemoveGraphCanvasObject();
                    _graph = value;
                    if (_graph != null)
                    {
                        // The creator is made once and then reused by giving it the new graph,
                        // which keeps any custom creator set through GraphVisualCreator.
                        if (_graphVisualCreator == null)
                        {
                            _graphVisualCreator = B0AX(_graph);
                        }
                        else
                        {
                            _graphVisualCreator.Graph = _graph;
                        }

                        // With a null graph nothing is added, so the overview stays empty while
                        // the creator keeps the previous graph.
                        AddGraphCanvasObject();
                    }
                }
            }
        }

        /// <summary>
        /// Passes the <see cref="P:GraphOverviewControl.GraphControl" /> to a newly set
        /// <see cref="T:zaldaNia.Controls.Input.OverviewInputMode" /> and detaches it from the old one.
        /// </summary>
        /// <param name="e">The old and new input mode.</param>
        protected override void OnInputModeChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is OverviewInputMode overviewInputMode)
            {
                // The old mode is detached so that it no longer points at the graph control after
                // it is replaced.
                overviewInputMode.agHN = null;
            }

            if (e.NewValue is OverviewInputMode overviewInputMode2)
            {
                overviewInputMode2.agHN = GraphControl;
            }

            base.OnInputModeChanged(e);
        }

        /// <summary>
        /// Marks the graph visual as dirty at most every 300 milliseconds and otherwise
        /// defers the refresh to a timer.
        /// </summary>
        protected override void RaiseUpdatingVisualEvent()
        {
            base.RaiseUpdatingVisualEvent();
            var num = Environment.TickCount;
            // Environment.TickCount wraps around, so the absolute difference is used. Example:
            // last refresh at 1000 and now 1250 gives 250, which is deferred to the timer; now
            // 1400 gives 400, which refreshes at once.
            if (Math.Abs(num - _lastRefreshTime) > 300)
            {
                _lastRefreshTime = num;
                if (_graphCanvasObject != null)
                {
                    _graphCanvasObject.Dirty = true;
                }

                // A refresh done now makes any pending timer refresh redundant.
                _refreshTimer!.Stop();
            }
            else if (!_refreshTimer!.IsEnabled)
            {
                _refreshTimer!.Start();
            }
        }

        private void OnRefreshTimerTick(object? sender, EventArgs e)
        {
            // One-shot use: stopping here means the timer fires once for each deferral.
            _refreshTimer!.Stop();
            if (_graphCanvasObject != null)
            {
                 // Invalidating the canvas brings a new RaiseUpdatingVisualEvent; the tick stamp
                 // is old by then, so the graph object is marked dirty on that pass.
                 rxNS();
            }
        }

        /// <summary>
        /// Creates the visual creator for the given graph. Subclasses may override this
        /// method to return a customized instance.
        /// </summary>
        /// <returns>
        /// Returns a new instance of <see cref="zxGs.HgHW" />.
        /// </returns>
        [zxGs.Fxfb]
        protected virtual zxGs.HgHW B0AX([zxGs.Fxfb] zxGs.ox6I graph)
        {
            return new zxGs.HgHW(graph);
        }

        /// <summary>
        /// Gets or sets the <see cref="zaldaNia.Controls.GraphControl" /> that is represented by
        /// this overview component.
        /// </summary>
        [zxGs.CanBeNull]
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public GraphControl? GraphControl
        {
            get => (GraphControl?)GetValue(GraphControlProperty);
            set => SetValue(GraphControlProperty, value);
        }

        private static void OnGraphControlPropertyChanged(DependencyObject s, DependencyPropertyChangedEventArgs e)
        {
            if (s is GraphOverviewControl graphOverview)
            {
                // Only the new value is used; SetGraphControl detaches the old control from the
                // field it stored itself.
                graphOverview.SetGraphControl(e.NewValue as GraphControl);
            }
        }

        private void SetGraphControl(GraphControl? graphControl)
        {
            if (_graphControl != null)
            {
                // The old control is unsubscribed first, so only one graph control can ever update
                // this overview.
                _graphControl.GraphChanged -= new DependencyPropertyChangedEventHandler(OnGraphControlGraphChanged);
            }

            _graphControl = graphControl;
            if (OverviewInputMode != null)
            {
                OverviewInputMode.agHN = graphControl;
            }

            if (_graphControl != null)
            {
                _graphControl.GraphChanged += new DependencyPropertyChangedEventHandler(OnGraphControlGraphChanged);
                // The current graph is read right after subscribing, so the overview matches it
                // without waiting for a change event.
                Graph = _graphControl.Graph;
            }
            else
            {
                Graph = null;
            }
        }

        private void OnGraphControlGraphChanged(object s, DependencyPropertyChangedEventArgs e)
        {
            // The graph is read from the property and not from the event arguments, which gives
            // the same result because only the current control stays subscribed.
            Graph = GraphControl!.Graph;
        }

        /// <summary>
        /// Returns the cursor to use for the displayed projection.
        /// This implementation returns the given <paramref name="cursor" /> unchanged.
        /// </summary>
        /// <param name="cursor">The cursor.</param>
        /// <returns>
        /// The specified <paramref name="cursor" />.
        /// </returns>
        protected override Cursor CompensateCursorForProjection(Cursor cursor)
        {
            // The cursor is returned unchanged for every projection of the overview.
            return cursor;
        }
    }
}
