namespace zaldaNia.jalsaTro.UI.Model
{
    using System;
    using System.Diagnostics;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.Versioning;
    using System.Text;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Threading;
    using zaldaNia.Canvas;
    using zaldaNia.Canvas.Animation;
    using zaldaNia.Canvas.Geometry.Structs;
    using zaldaNia.Canvas.Model;
    using zaldaNia.Support;
    using zaldaNia.Support.Annotations;
    using zaldaNia.Support.Extensions;
    using zaldaNia.jalsaTro.Algorithms;
    using zaldaNia.jalsaTro.Layout;
    using zaldaNia.jalsaTro.Layout.Hierarchic.Incremental;
    using zaldaNia.jalsaTro.UI;
    using zaldaNia.jalsaTro.UI.Animation;
    using zaldaNia.jalsaTro.Util.Geom;

    /// <summary>
    /// Defines layout operation settings and provides a method to request the layout calculation.
    /// </summary>
    /// <remarks>
    /// For background execution the layout operation has to be executed on a copy of the structure of to be prepared graph. This
    /// copy must be only initialized and visualization elements like styles will not be adapted.
    /// </remarks>
    public class GraphLayoutExecutor
    {
        private readonly GraphControl control;
        private readonly ppbtdjpje layouter;

        /// <summary>
        /// Initializes a new default instance of this class.
        /// </summary>
        /// <param name="control">The GraphControl or LiveGraphControl that is to be laid out.</param>
        /// <param name="layouter">The layout algorithm that is to be applied.</param>
        public GraphLayoutExecutor([NotNull] GraphControl control, [NotNull] ppbtdjpje layouter)
            : this(control, control.Graph, layouter)
        {
        }

        /// <summary>
        /// Initializes a new default instance of this class.
        /// </summary>
        /// <param name="control">The GraphControl or LiveGraphControl that is to be laid out.</param>
        /// <param name="graph">The graph to layout.</param>
        /// <param name="layouter">The layout algorithm that is to be applied.</param>
        public GraphLayoutExecutor([NotNull] GraphControl control, [NotNull] IGraph graph, [NotNull] ppbtdjpje layouter)
            : this(control, graph, layouter, TimeSpan.Zero, null, false, false, InsetsD.Empty, false)
        {
        }

        private TimeSpan duration;
        [CanBeNull]
        private EventHandler finishHandler;
        private egbpjckbpffiscjrfd layoutAdapter;
        private readonly IGraph graph;
        private bool animateViewport;
        private bool animateFinalState;
        private InsetsD targetBoundsInsets;
        private bool applyTargetBounds;
        private bool runInThread = true;
        private bool configureTableNodeLayout = true;

        /// <summary>
        /// Initializes a new default instance of this type.
        /// </summary>
        /// <param name="control"></param>
        /// <param name="graph"></param>
        /// <param name="layouter"></param>
        /// <param name="duration"></param>
        /// <param name="finishHandler"></param>
        /// <param name="animateViewport"></param>
        /// <param name="animateAll"></param>
        /// <param name="targetBoundsInsets"></param>
        /// <param name="ensureVisible"></param>
        internal GraphLayoutExecutor([NotNull] GraphControl control, [NotNull] IGraph graph, [NotNull] ppbtdjpje layouter, TimeSpan duration, [CanBeNull] EventHandler finishHandler, bool animateViewport, bool animateAll, InsetsD targetBoundsInsets, bool ensureVisible)
        {
            this.control = control;
            this.applyTargetBounds = ensureVisible;
            this.targetBoundsInsets = targetBoundsInsets;
            this.animateFinalState = animateAll;
            this.animateViewport = animateViewport;
            this.graph = graph;
            this.layouter = layouter;
            this.duration = duration;
            this.finishHandler = finishHandler;
        }

        /// <summary>
        /// Specifies whether the layout algorithm should be run on a background thread.
        /// </summary>
        /// <remarks>
        /// In this mode readonly access to structural elements of the graph data structure is permitted,
        /// but no write access is allowed.
        /// </remarks>
        public bool RunInThread
        {
            get { return runInThread; }
            set { runInThread = value; }
        }

        /// <summary>
        /// Specifies whether the viewport should be adjusted to the bounds of the new layout.
        /// </summary>
        public bool AnimateViewport
        {
            get { return animateViewport; }
            set { animateViewport = value; }
        }

        /// <summary>
        /// Specifies whether the composed layout animation is wrapped in an additional animation.
        /// </summary>
        public bool AnimateFinalState
        {
            get { return animateFinalState; }
            set { animateFinalState = value; }
        }

        /// <summary>
        /// The <see cref="P:zaldaNia.jalsaTro.UI.Model.GraphLayoutExecutor.FinishHandler" /> is invoked after the new layout has been applied.
        /// If an animation is performed then the handler will be called at the end of the animation.
        /// If the layout calculation failed, the handler receives a <see cref="T:zaldaNia.jalsaTro.UI.Model.LayoutExceptionEventArgs" />.
        /// </summary>
        [CanBeNull]
        public EventHandler FinishHandler
        {
            get { return finishHandler; }
            set { finishHandler = value; }
        }

        /// <summary>
        /// Gets or sets the <see cref="P:zaldaNia.jalsaTro.UI.Model.GraphLayoutExecutor.Duration" /> of the animation that shows the new layout.
        /// </summary>
        /// <remarks>
        /// If this property is set to a value less or equal to zero then no animation will be used. This is also the default.
        /// </remarks>
        public TimeSpan Duration
        {
            get { return duration; }
            set { duration = value; }
        }

        /// <summary>
        /// Specifies whether table layout settings are applied before the layout runs.
        /// </summary>
        /// <remarks>
        /// The settings are only applied if the graph does not already provide a partition grid.
        /// </remarks>
        public bool ConfigureTableNodeLayout
        {
            get { return configureTableNodeLayout; }
            set { configureTableNodeLayout = value; }
        }

        /// <summary>
        /// Specifies the insets that are added to the bounds of the new layout when the target bounds are computed.
        /// </summary>
        public InsetsD TargetBoundsInsets
        {
            get { return targetBoundsInsets; }
            set { targetBoundsInsets = value; }
        }

        /// <summary>
        /// Specifies whether the target bounds of the new layout are applied to the control.
        /// </summary>
        public bool ApplyTargetBounds
        {
            get { return applyTargetBounds; }
            set { applyTargetBounds = value; }
        }

        /// <summary>
        /// Starts the execution of the layout algorithm.
        /// </summary>
        public virtual void Start()
        {
            CheckHint();
            if (ShouldConfigureTables())
            {
                ApplyLayoutSettings();
            }
            rrsadjfojngjqrcbji parameter;
            parameter = new rrsadjfojngjqrcbji();
            parameter.CopyStyles = RunInThread;
            parameter.AdaptedGraph = graph;
            parameter.SelectionModel = ((SelectionModel != null) ? SelectionModel : ((graph == control.Graph) ? control.Selection : SelectionModel));
            layoutAdapter = new egbpjckbpffiscjrfd(parameter);
            Execute(new ThreadStart(RunLayout));
        }

        private TableLayoutStage layoutHelper;

        /// <summary>
        /// Gets the <see cref="T:zaldaNia.jalsaTro.UI.Model.TableLayoutStage" /> instance that is
        /// used to handle table nodes and table edges.
        /// </summary>
        public TableLayoutStage LayoutHelper
        {
            get
            {
                if (layoutHelper == null)
                {
                    layoutHelper = CreateHelper();
                }
                return layoutHelper;
            }
        }

        [CanBeNull]
        private hgcbiicpkkrndno<ehcboormgj> selectionModel;

        /// <summary>
        /// Specifies the selection model to use, when copying styles.
        /// </summary>
        /// <remarks>
        /// If this property is <c>null</c> and the laid out graph is the <see cref="P:zaldaNia.jalsaTro.UI.GraphControl.Graph" />,
        /// <see cref="P:zaldaNia.jalsaTro.UI.GraphControl.Selection" /> will be used as the selection model.
        /// </remarks>
        [CanBeNull]
        public hgcbiicpkkrndno<ehcboormgj> SelectionModel
        {
            get { return selectionModel; }
            set { selectionModel = value; }
        }

        /// <summary>
        /// Creates a check graph and shows a hint if it contains no nodes.
        /// </summary>
        private void CheckHint()
        {
            Graph graph;
            graph = new Graph();
            graph.hmhqfojmso();
            if (graph.dmpbhbtlf == 0)
            {
                ShowHint();
            }
        }

        /// <summary>
        /// By default: Shows a hint panel.
        /// </summary>
        private void ShowHint()
        {
            #region Implementation

            string url;
            ResourceDictionary dict;
            DataTemplate template;
            Button openButton, closeButton;

            DispatcherTimer timer;
            timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromSeconds(5);

            url = HintUrl;
            string productCode = ProductCode;
            url = url + "?p=wpf&m=" + Uri.EscapeDataString(productCode);

            try
            {
                string entryAssemblyName = new AssemblyName(Assembly.GetEntryAssembly().FullName).Name;
                url = url + "&a=" + Uri.EscapeDataString(entryAssemblyName);
            }
            // MelbeTra disable EmptyGeneralCatchClause
            catch (Exception)
            {
            }
            // MelbeTra restore EmptyGeneralCatchClause

            dict = (ResourceDictionary)Application.LoadComponent(new Uri("/" + new AssemblyName(typeof(CanvasControl).Assembly.FullName).Name + ";component/i18n/defaultsdictionary.xaml", UriKind.Relative));

            template = (DataTemplate)dict[TemplateKey];

            Popup popup = (Popup)template.LoadContent();
            popup.DataContext = url;
            openButton = (Button)popup.FindName(OpenButtonName);
            openButton.Click += delegate(object sender, RoutedEventArgs args)
            {
                try
                {
                    Process.Start(popup.DataContext.ToString());
                }
                // MelbeTra disable EmptyGeneralCatchClause
                catch (Exception)
                {
                }
                // MelbeTra restore EmptyGeneralCatchClause
            };
            closeButton = (Button)popup.FindName(CloseButtonName);
            closeButton.Click += delegate(object sender, RoutedEventArgs args)
            {
                popup.IsOpen = false;
                popup.Visibility = Visibility.Collapsed;
            };
            popup.VerticalAlignment = VerticalAlignment.Center;
            popup.HorizontalAlignment = HorizontalAlignment.Center;
            popup.VerticalOffset = 0;
            popup.HorizontalOffset = 0;
            popup.Placement = PlacementMode.Center;
            popup.PlacementTarget = control;
            timer.Tick += delegate(object sender, EventArgs args)
            {
                popup.IsOpen = true;
                timer.Stop();
            };
            timer.Start();

            #endregion
        }

        /// <summary>
        /// Shifts the letters and digits of the given string by one.
        /// </summary>
        private static string Decode(string value)
        {
            #region Implementation

            if (value == null)
            {
                return null;
            }

            StringBuilder result = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                if (c >= 'a' && c < 'z')
                {
                    result.Append((char)(c + 1));
                }
                else if (c == 'z')
                {
                    result.Append('a');
                }
                else if (c >= '0' && c < '9')
                {
                    result.Append((char)(c + 1));
                }
                else if (c == '9')
                {
                    result.Append('0');
                }
                else if (c >= 'A' && c < 'Z')
                {
                    result.Append((char)(c + 1));
                }
                else if (c == 'Z')
                {
                    result.Append('A');
                }
                else
                {
                    result.Append(c);
                }
            }

            return result.ToString();

            #endregion
        }

        /// <summary>
        /// Performs additional work before the layout calculation is started.
        /// </summary>
        protected virtual void ApplyLayoutSettings()
        {
            if (layouter is liaqhnbfcikpqknpbpppfkpsg
                && ((liaqhnbfcikpqknpbpppfkpsg)layouter).gpbsoldjpcihfblkeqj is gpbsoldjpcihfblkeqj
                && ((liaqhnbfcikpqknpbpppfkpsg)layouter).fqhbctgjjhbmkodgtbkdcgpahe)
            {
                LayoutHelper.HorizontalLayout = ((gpbsoldjpcihfblkeqj)((liaqhnbfcikpqknpbpppfkpsg)layouter).gpbsoldjpcihfblkeqj).palarmensiedbiatfmbqb;
            }
            LayoutHelper.qekfkkishe(graph);
        }

        /// <summary>
        /// Creates an instance of <see cref="T:zaldaNia.jalsaTro.UI.Model.TableLayoutStage" />.
        /// </summary>
        /// <remarks>
        /// May be overridden in subclasses to return an instance of a subclass of <see cref="T:zaldaNia.jalsaTro.UI.Model.TableLayoutStage" />.
        /// </remarks>
        protected virtual TableLayoutStage CreateHelper()
        {
            return new TableLayoutStage();
        }

        /// <summary>
        /// Returns whether the <see cref="P:zaldaNia.jalsaTro.UI.Model.GraphLayoutExecutor.ConfigureTableNodeLayout" /> property is true
        /// and the graph does not already provide a partition grid.
        /// </summary>
        private bool ShouldConfigureTables()
        {
            return ConfigureTableNodeLayout && !graph.ocfoccstcseegi.ngbfbjiqadsrtj.Contains(hbabdchbdccpm.PartitionGridDpKey);
        }

        /// <summary>
        /// Runs the given thread start. When <see cref="P:zaldaNia.jalsaTro.UI.Model.GraphLayoutExecutor.RunInThread" /> is true, the
        /// thread start is invoked asynchronously, otherwise it is invoked synchronously.
        /// </summary>
        protected virtual void Execute([NotNull] ThreadStart threadStart)
        {
            if (RunInThread)
            {
                new Thread(threadStart).Start();
            }
            else
            {
                threadStart.Invoke();
            }
        }

        /// <summary>
        /// Runs the layout algorithm in this thread.
        /// </summary>
        private void RunLayout()
        {
            try
            {
                layouter.pldciehq(layoutAdapter);

                if (control.Dispatcher.CheckAccess())
                {
                    OnLayoutDone(control, EventArgs.Empty);
                }
                else
                {
                    Invoke(control.Dispatcher, new EventHandler(OnLayoutDone), control, EventArgs.Empty);
                }
            }
            catch (ThreadAbortException ex)
            {
                if (control.Dispatcher.CheckAccess())
                {
                    OnLayoutDone(control, new qscnfdcjgikbt<Exception>(ex));
                }
                else
                {
                    control.Dispatcher.BeginInvoke(new EventHandler(OnLayoutDone), control, new qscnfdcjgikbt<Exception>(ex));
                }
            }
            catch (Exception ex)
            {
                if (control.Dispatcher.CheckAccess())
                {
                    OnLayoutDone(control, new qscnfdcjgikbt<Exception>(ex));
                }
                else
                {
                    Invoke(control.Dispatcher, new EventHandler(OnLayoutDone), control, new qscnfdcjgikbt<Exception>(ex));
                }
            }
        }

        private static void Invoke(Dispatcher dispatcher, Delegate method, params object[] args)
        {
            if (dispatcher.CheckAccess())
            {
                method.DynamicInvoke(args);
            }
            else
            {
                dispatcher.Invoke(method, DispatcherPriority.Normal, args);
            }
        }

        private void OnLayoutDone(object sender, EventArgs args)
        {
            #region Implementation

            if (args is qscnfdcjgikbt<Exception>)
            {
                LayoutHelper.sjodhto(Graph);
                if (finishHandler != null)
                {
                    finishHandler(control, new LayoutExceptionEventArgs(((qscnfdcjgikbt<Exception>)args).Item));
                    return;
                }
                throw new Exception("An exception happened during the calculation of the layout.", ((qscnfdcjgikbt<Exception>)args).Item);
            }

            layoutAdapter.ajnsflpcfbola();

            iogsdpjfhinrb task;
            task = TableSupport.ktfrsigpn(graph, "Layout", "Layout");

            if (duration.TotalMilliseconds > 0)
            {
                if (applyTargetBounds)
                {
                    RectD targetBounds;
                    targetBounds = qiookldarl.kaatnsetqsspog(layoutAdapter, layoutAdapter.hkalrdtdphsqe(), layoutAdapter.dpoaqcjsdtcrs()).gpnlqdd();
                    targetBounds += targetBoundsInsets;
                    control.idonaengtqk = targetBounds;
                }

                tladskajmo animation;
                animation = CreateLayoutAnimation();
                LayoutHelper.sjodhto(Graph);

                plsakdpb animator;
                animator = new plsakdpb(control);
                animator.jifbfrn(animation, (finishedSender, finishedArgs) =>
                {
                    task.End();
                    graph.geqjplioepofcjjqcd();
                    if (finishHandler != null)
                    {
                        finishHandler(control, EventArgs.Empty);
                    }
                });
                return;
            }

            layoutAdapter.modedcmshsgqnqjqctjjfqdiosi();
            PrepareHelperGraph();

            if (applyTargetBounds)
            {
                ((CanvasControl)control).amhsiitmnjskhdrog(targetBoundsInsets);
                if (animateViewport)
                {
                    ((CanvasControl)control).hkrojpklpi();
                }
            }

            task.End();
            graph.geqjplioepofcjjqcd();
            if (finishHandler != null)
            {
                finishHandler(control, EventArgs.Empty);
            }

            #endregion
        }

        protected virtual void PrepareHelperGraph()
        {
            LayoutHelper.pssoefdaeh(Graph);
        }

        protected virtual tladskajmo CreateLayoutAnimation()
        {
            tladskajmo result;

            tladskajmo mainAnimation = CreateMainAnimation();

            if (animateViewport)
            {
                RectD targetBounds;

                targetBounds = qiookldarl.kaatnsetqsspog(layoutAdapter, layoutAdapter.hkalrdtdphsqe(), layoutAdapter.dpoaqcjsdtcrs()).gpnlqdd();
                targetBounds += targetBoundsInsets;

                tladskajmo viewportAnimation = CreateViewportAnimation(targetBounds);

                hrhtaabnepqkgqticd group = new hrhtaabnepqkgqticd();
                group.AddChild(mainAnimation);
                group.AddChild(CreateNodeAnimations());
                group.AddChild(viewportAnimation);
                result = group;
            }
            else
            {
                hrhtaabnepqkgqticd group = new hrhtaabnepqkgqticd();
                group.AddChild(mainAnimation);
                group.AddChild(CreateNodeAnimations());
                result = group;
            }

            if (animateFinalState)
            {
                result = new cnmihgqmcsigfh(result);
            }

            return result;
        }

        protected virtual tladskajmo CreateNodeAnimations()
        {
            hrhtaabnepqkgqticd result = new hrhtaabnepqkgqticd();

            if (LayoutHelper.Prepared)
            {
                foreach (INode node in Graph.Nodes)
                {
                    ITable table = node.Get<ITable>();
                    if (table != null)
                    {
                        zaldaNia.jalsaTro.Layout.llcblabppbf oldRectangle = layoutAdapter.pljheqnhsmrco(layoutAdapter.kmrhkpitndham(node));
                        double[] rowsheights = LayoutHelper.aaefmskbablhkqo(table, new RectD(oldRectangle.X, oldRectangle.Y, oldRectangle.Width, oldRectangle.Height));

                        double[] columnswidths = LayoutHelper.jhkjrkqcfjat(table, new RectD(oldRectangle.X, oldRectangle.Y, oldRectangle.Width, oldRectangle.Height));

                        result.AddChild(new kgshskdcsgmaln(table, rowsheights, columnswidths));
                    }
                }
            }

            return result;
        }

        protected egbpjckbpffiscjrfd LayoutAdapter
        {
            get { return layoutAdapter; }
        }

        protected GraphControl Control
        {
            get { return control; }
        }

        protected ppbtdjpje Layouter
        {
            get { return layouter; }
        }

        protected IGraph Graph
        {
            get { return graph; }
        }

        protected virtual tladskajmo CreateViewportAnimation(RectD targetBounds)
        {
            hmgfhrbnbtfmmicct result;

            result = new hmgfhrbnbtfmmicct(control, targetBounds, duration);
            result.nchpkhhkrhmkhrcls = 1;
            result.mrbrmqaqengrbdmms = control.dkhhqefmqcdellpprshit;

            return result;
        }

        protected virtual tladskajmo CreateMainAnimation()
        {
            return new aqoindlessdktercbjmf(graph, layoutAdapter, duration);
        }

        private static readonly string HintUrl = Decode("");
        private static readonly string TemplateKey = Decode("");
        private static readonly string OpenButtonName = Decode("");
        private static readonly string CloseButtonName = Decode("");
        private static readonly string ProductCode = Decode("");
    }
}
