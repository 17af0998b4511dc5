/*
 * Shows the graph of another GraphControl in its own canvas and follows that control's changes.
 * Setting GraphControl, through the dependency property callback, subscribes to GraphChanged and
 * sets Graph. Graph then creates an OverviewRenderer and adds it behind everything else, marked
 * for dynamic redraw. The OverviewInputMode always receives the followed control as its
 * ClientCanvas. Visual updates are throttled: a redraw is marked at most once every 300 ms, and
 * requests in between start a 0.5 s timer that invalidates once.
 */
using System;
using System.Security;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI {
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
    public class GraphOverviewControl : CanvasControl {
        private IGraph graph;
        private GraphControl graphControl;
        private ICanvasObject canvasObject;
        private OverviewRenderer paintable;
        private OverviewInputMode overviewInputMode;
        /// <summary>
        /// Tick count of the last update that marked the renderer dirty, used by OnUpdatingVisual
        /// for throttling.
        /// </summary>
        private int lastInvalidationTime;
        // timer used to aggregate invalidation requests on the graph
        private DispatcherTimer invalidationTimer;

        [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public static readonly DependencyProperty GraphControlProperty = DependencyProperty.Register("GraphControl",
                                                                                                      typeof(
                                                                                                          GraphControl
                                                                                                          ),
                                                                                                      typeof(
                                                                                                          GraphOverviewControl
                                                                                                          ),
                                                                                                      new FrameworkPropertyMetadata(null,
                                                                                                                                    FrameworkPropertyMetadataOptions
                                                                                                                                        .
                                                                                                                                        AffectsRender,
                                                                                                                                    new
                                                                                                                                        PropertyChangedCallback
                                                                                                                                        (OnGraphControlChanged))
                                                                                                          );

        /// <summary>
        /// Every instance gets its default style key and a template built by CreateControlTemplate.
        /// </summary>
        static GraphOverviewControl() {
            DefaultStyleKeyProperty.OverrideMetadata(typeof (GraphOverviewControl),
                                                     new FrameworkPropertyMetadata(
                                                         typeof (GraphOverviewControl)));
            TemplateProperty.OverrideMetadata(typeof (GraphOverviewControl),
                                              new FrameworkPropertyMetadata(CreateControlTemplate(typeof (GraphOverviewControl))));
        }

        public GraphOverviewControl() : this(null) {}

        /// <summary>
        /// The input mode is created before GraphControl is set, so SetGraphControl can hand the
        /// control to it as its ClientCanvas.
        /// </summary>
        public GraphOverviewControl(GraphControl control) {
            invalidationTimer = new DispatcherTimer(
                TimeSpan.FromSeconds(0.5),
                DispatcherPriority.Normal,
                invalidationTimer_Tick,
                Dispatcher);
            overviewInputMode = new OverviewInputMode();
            InputMode = overviewInputMode;
            if (control != null) {
                GraphControl = control;
            }
        }

        [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public OverviewRenderer GraphPaintable {
            get { return paintable; }
            set {
                if (canvasObject != null) {
                    canvasObject.Remove();
                    canvasObject = null;
                }
                paintable = value;
                if (paintable != null) {
                    canvasObject =
                        Add(paintable,
                            zaldaNia.Canvas.CanvasStyleDescriptor.
                                DynamicDirtyInstance).SendToBack();
                }
            }
        }

        [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public OverviewInputMode OverviewInputMode {
            get { return overviewInputMode; }
            set {
                // A replaced mode lets go of the main control, so its handlers stop following it.
                if (overviewInputMode != null) {
                    overviewInputMode.ClientCanvas = null;
                }
                overviewInputMode = value;
                InputMode = overviewInputMode;
                if (overviewInputMode != null) {
                    overviewInputMode.ClientCanvas = graphControl;
                }
            }
        }

        [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public IGraph Graph {
            get { return graph; }
            set {
                if (graph != value) {
                    if (canvasObject != null) {
                        canvasObject.Remove();
                        canvasObject = null;
                        paintable = null;
                    }
                    graph = value;
                    if (graph != null) {
                        paintable = CreatePaintable(graph);
                        canvasObject =
                            Add(paintable,
                                zaldaNia.Canvas.CanvasStyleDescriptor.DynamicDirtyInstance).SendToBack();
                    }
                }
            }
        }

        /// <summary>
        /// Example: updates at 1000, 1100 and 1200 ms. The first marks the renderer dirty. The next
        /// two fall within 300 ms and start the timer once, and its tick invalidates after 0.5 s.
        /// An update more than 300 ms later stops a running timer and marks dirty directly.
        /// Math.Abs also treats a negative difference as elapsed time.
        /// </summary>
        protected override void OnUpdatingVisual() {
            base.OnUpdatingVisual();

            // don't invalidate immediatly to reduce the number of invalidation requests
            int time = Environment.TickCount;
            int duration = time - lastInvalidationTime;
            if (Math.Abs(duration) > 300) {
                if (invalidationTimer.IsEnabled) {
                    invalidationTimer.Stop();
                }
                lastInvalidationTime = time;
                if (canvasObject != null) {
                    canvasObject.Dirty = true;
                }
            } else if (!invalidationTimer.IsEnabled) {
                invalidationTimer.Start();
            }
        }

        /// <summary>
        /// Stopping first makes each start of the timer produce a single Invalidate.
        /// </summary>
        private void invalidationTimer_Tick(object sender, EventArgs e)
        {
            invalidationTimer.Stop();
            if (canvasObject != null) {
                Invalidate();
            }
        }

        protected virtual OverviewRenderer CreatePaintable(IGraph graph) {
            return new OverviewRenderer(graph);
        }

        [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public GraphControl GraphControl {
            get { return (GraphControl)GetValue(GraphControlProperty); }
            set { SetValue(GraphControlProperty, value); }
        }

        /// <summary>
        /// Property-changed callback registered in GraphControlProperty's metadata, so it runs for
        /// both the CLR setter and bindings.
        /// </summary>
        private static void OnGraphControlChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args) {
            GraphOverviewControl overview = sender as GraphOverviewControl;
            if (overview != null) {
                overview.SetGraphControl(args.NewValue as GraphControl);
            }
        }

        /// <summary>
        /// The old control is unsubscribed before the new one is stored, so the old control's graph
        /// changes no longer replace Graph. A null control also clears Graph and removes the
        /// renderer.
        /// </summary>
        private void SetGraphControl(GraphControl control) {
            // remove handlers from previously registered graph control
            if (graphControl != null) {
                graphControl.GraphChanged -= OnGraphChanged;
            }

            graphControl = control;
            if (overviewInputMode != null) {
                overviewInputMode.ClientCanvas = control;
            }
            if (graphControl != null) {
                graphControl.GraphChanged += OnGraphChanged;
                Graph = graphControl.Graph;
            } else {
                Graph = null;
            }
        }

        /**
         * Creates a window containing a GraphOverviewControl. This convenience method will additionally set
         * the owner of the created window to the given value and make the window and included control
         * visible.
          * @return the created window.
         */
        public static Window Open(Window owner, GraphControl control)
        {
            // The window is 300 by 300 and made visible here. The owner is only assigned when one
            // is given.
            Window win = new Window();
            GraphOverviewControl output = new GraphOverviewControl(control);
            win.Width = win.Height = 300;
            win.Content = output;
            win.Title = "Overview";
            win.Visibility = Visibility.Visible;
            if (owner != null) {
                win.Owner = owner;
            }
            return win;
        }

        /// <summary>
        /// Reads the graph from the current GraphControl rather than from the event arguments.
        /// </summary>
        private void OnGraphChanged(object sender, DependencyPropertyChangedEventArgs args) {
            Graph = GraphControl.Graph;
        }
    }
}
