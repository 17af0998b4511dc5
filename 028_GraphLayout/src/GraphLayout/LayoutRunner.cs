/*
 * Runs a layout algorithm on a graph, either on the calling thread or on a new thread, then
 * applies the result directly or through an animation and reports completion. A run begins in
 * Start, which creates a fresh task runner. StartOrQueue either queues behind another running
 * runner found in the control's lookup or calls RunLayout, which opens a transaction, builds the
 * adapter and the GraphLayoutData wrapper, and hands RunLayoutCore to Execute. RunLayoutCore
 * applies the layout and marshals success or failure to the control's dispatcher. Both paths end
 * in CompleteRun, which resets the running flags, completes the task, unregisters the lookup entry
 * and restarts runners queued behind this one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using zaldaNia.Geometry;
using AlgorithmCore;
using GraphCore;
using GraphControl = zaldaNia.Controls.GraphControl;

namespace GraphLayout
{
    public partial class LayoutRunner
    {
        private readonly GraphControl graphControl;
        private readonly ArchiveScope layout;
        private TimeSpan duration;
        private GraphLayoutData layoutGraph;
        private readonly IGraph graph;
        private bool fitViewport;
        private bool animateViewport;
        private bool centerContent;
        private InsetsD contentInsets;
        private bool autoFit;
        private bool useBackgroundThread;
        private bool shouldLayout;
        [Nullable]
        private LayoutBindingBase layoutExecutor;
        private GraphBoundsData layoutData;
        private TableLayoutConfigurator adapter;
        private ITransaction transaction;
        private bool animateLayout;
        private bool cacheLayout;
        private EdgeLabelMode placementStrategy;
        private bool forceSynchronous;
        private DataMap<ILabel, ScalingMode> options;
        private bool isIncremental;
        private PortLabelMode orientation;
        private bool isAttached;
        /// <summary>
        /// Handlers of other runners queued behind this one. CompleteRun invokes them once and then
        /// clears the list.
        /// </summary>
        private event EventHandler<EventArgs> runFinished;
        private ISelectionModel<GraphElement> selection;
        /// <summary>
        /// Set only when RegisterLookup found a registry. UnregisterLookup removes the entry and
        /// clears this field, so a second unregister does nothing.
        /// </summary>
        private SxTo lookupRegistration;
        private bool isRunning;
        /// <summary>
        /// Replaced by Start at the beginning of each run. A Start call during a run returns the
        /// task obtained from this same runner, so concurrent callers share one result.
        /// </summary>
        private TaskRunner<object> runTask;
        /// <summary>
        /// Both this and the animator are assigned in the animated branch of OnLayoutFinished.
        /// StopRunningAnimation acts only when both are non-null, and then clears both.
        /// </summary>
        private FinishableAnimation runningAnimation;
        private TVRP animator;
        /// <summary>
        /// Set by FinishAnimated or FinishImmediate. While true, OnLayoutFinished skips the
        /// animated branch and applies the layout at once.
        /// </summary>
        private bool finishRequested;
        /// <summary>
        /// Backing delegate for AddLayoutCompleted and RemoveLayoutCompleted, which update it with
        /// compare-and-swap loops.
        /// </summary>
        private EventHandler<ExceptionEventArgs> layoutCompleted;

        [NotNull]
        public GraphBoundsData LayoutData => layoutData ?? (layoutData = CreateLayoutData());

        /// <summary>
        /// Prefers a GraphBoundsData that layoutGraph provides under the key yxwN. It falls back to
        /// LayoutData when there is no layoutGraph, no provider, or the provided value is not a
        /// GraphBoundsData. The loop body runs at most once because of the break, so it acts as an
        /// if.
        /// </summary>
        private GraphBoundsData GetEffectiveLayoutData()
        {
            while (layoutGraph != null)
            {
                var provider = layoutGraph.jSoN(GraphBoundsData.yxwN);
                var data = provider?.TSZU(layoutGraph) as GraphBoundsData;
                if (data != null)
                {
                    return data;
                }
                break;
            }
            return LayoutData;
        }

        [NotNull]
        public TableLayoutConfigurator Adapter => adapter ?? (adapter = CreateAdapter());

        public bool GetShouldLayout()
        {
            return shouldLayout;
        }

        public void SetShouldLayout(bool value)
        {
            shouldLayout = value;
        }

        public TimeSpan Duration
        {
            get { return duration; }
            set { duration = value; }
        }

        public bool GetUseBackgroundThread()
        {
            return useBackgroundThread;
        }

        public void SetUseBackgroundThread(bool value)
        {
            useBackgroundThread = value;
        }

        public bool GetAnimateLayout()
        {
            return animateLayout;
        }

        public void SetAnimateLayout(bool value)
        {
            animateLayout = value;
        }

        public bool GetCacheLayout()
        {
            return cacheLayout;
        }

        public void SetCacheLayout(bool value)
        {
            cacheLayout = value;
        }

        public EdgeLabelMode GetPlacementStrategy()
        {
            return placementStrategy;
        }

        public void SetPlacementStrategy(EdgeLabelMode value)
        {
            placementStrategy = value;
        }

        public bool GetFitViewport()
        {
            return fitViewport;
        }

        public void SetFitViewport(bool value)
        {
            fitViewport = value;
        }

        public bool GetAnimateViewport()
        {
            return animateViewport;
        }

        public void SetAnimateViewport(bool value)
        {
            animateViewport = value;
        }

        public bool GetCenterContent()
        {
            return centerContent;
        }

        public void SetCenterContent(bool value)
        {
            centerContent = value;
        }

        public InsetsD GetContentInsets()
        {
            return contentInsets;
        }

        public void SetContentInsets(InsetsD value)
        {
            contentInsets = value;
        }

        public bool GetAutoFit()
        {
            return autoFit;
        }

        public void SetAutoFit(bool value)
        {
            autoFit = value;
        }

        public bool GetForceSynchronous()
        {
            return forceSynchronous;
        }

        public void SetForceSynchronous(bool value)
        {
            forceSynchronous = value;
        }

        public bool GetIsRunning()
        {
            return isRunning;
        }

        [Nullable]
        public LayoutBindingBase LayoutExecutor
        {
            get { return layoutExecutor; }
            set { layoutExecutor = value; }
        }

        [NotNull]
        public DataMap<ILabel, ScalingMode> Options
        {
            get { return options; }
            set { options = value; }
        }

        public bool GetIsIncremental()
        {
            return isIncremental;
        }

        public void SetIsIncremental(bool value)
        {
            isIncremental = value;
        }

        public PortLabelMode GetOrientation()
        {
            return orientation;
        }

        public void SetOrientation(PortLabelMode value)
        {
            orientation = value;
        }

        /// <summary>
        /// Lays out the control's own graph, so CreateLayoutExecutor may fall back to the control's
        /// selection.
        /// </summary>
        public LayoutRunner([NotNull] GraphControl graphControl, [NotNull] ArchiveScope layout)
            : this(graphControl, graphControl.Graph, layout)
        {
        }

        /// <summary>
        /// The graph may differ from graphControl.Graph. In that case CreateLayoutExecutor never
        /// uses the control's selection.
        /// </summary>
        public LayoutRunner([NotNull] GraphControl graphControl, [NotNull] IGraph graph, [NotNull] ArchiveScope layout)
            : this(graph, layout)
        {
            this.graphControl = graphControl;
        }

        /// <summary>
        /// Without a control, graphControl stays null, so lookup registration, queueing, busy
        /// display, dispatcher marshaling and animation are all skipped. The default duration of
        /// zero makes OnLayoutFinished take its immediate branch until Duration is set above zero.
        /// </summary>
        internal LayoutRunner([NotNull] IGraph graph, [NotNull] ArchiveScope layout)
        {
            this.graph = graph;
            this.layout = layout;
            fitViewport = false;
            SetForceSynchronous(false);
            SetAnimateLayout(true);
            shouldLayout = true;
            duration = TimeSpan.Zero;
            centerContent = false;
            SetCacheLayout(false);
            useBackgroundThread = true;
            SetIsAttached(true);
            contentInsets = InsetsD.kxlj;
            autoFit = true;
            Options = new DataMap<ILabel, ScalingMode>
            {
                Constant = ScalingMode.Scaled
            };
            SetIsIncremental(false);
            SetOrientation(PortLabelMode.None);
        }

        /// <summary>
        /// A call made while a run is active is ignored. finishRequested is reset before
        /// VerifyLicense, and isRunning is set before StartOrQueue, so if VerifyLicense throws, the
        /// runner stays not running.
        /// </summary>
        private void BeginRun()
        {
            if (isRunning)
            {
                return;
            }
            finishRequested = false;
            VerifyLicense();
            isRunning = true;
            StartOrQueue();
        }

        /// <summary>
        /// While a run is active, no new task runner is created and the current run is not
        /// restarted.
        /// </summary>
        [NotNull]
        public virtual Task Start()
        {
            if (isRunning)
            {
                return runTask.c();
            }
            runTask = new TaskRunner<object>();
            BeginRun();
            return runTask.c();
        }

        /// <summary>
        /// Another attached runner registered in the control's lookup and still running takes this
        /// run as a follower. OnQueuedRunFinished is added to its runFinished, and when that runner
        /// completes, this method runs again and may queue behind a newer runner. A runner without
        /// a control, or a detached one, runs at once.
        /// </summary>
        private void StartOrQueue()
        {
            if (graphControl != null && GetIsAttached())
            {
                var running = ServiceLocator.TxaJ<LayoutRunner>((ILookup)graphControl);
                if (running != null && running != this && running.TryEnqueue(OnQueuedRunFinished))
                {
                    return;
                }
            }
            RunLayout();
        }

        /// <summary>
        /// Refuses when this runner is idle or detached, which makes the caller run immediately
        /// instead of waiting for a completion that may never come.
        /// </summary>
        private bool TryEnqueue(EventHandler<EventArgs> handler)
        {
            if (!isRunning || !GetIsAttached())
            {
                return false;
            }
            runFinished += handler;
            return true;
        }

        public bool GetIsAttached()
        {
            return isAttached;
        }

        public void SetIsAttached(bool value)
        {
            isAttached = value;
        }

        /// <summary>
        /// Does nothing when no run is active. An ongoing animation jumps to its end state first,
        /// then finishRequested blocks a new animation, and KSvz is called on the effective layout
        /// data.
        /// </summary>
        public void FinishAnimated()
        {
            if (!GetIsRunning())
            {
                return;
            }
            StopRunningAnimation();
            finishRequested = true;
            GetEffectiveLayoutData().KSvz();
        }

        /// <summary>
        /// Same sequence as FinishAnimated, except that NS9s is called on the effective layout data
        /// instead of KSvz.
        /// </summary>
        public void FinishImmediate()
        {
            if (!GetIsRunning())
            {
                return;
            }
            StopRunningAnimation();
            finishRequested = true;
            GetEffectiveLayoutData().NS9s();
        }

        /// <summary>
        /// FinishAnimation drives the wrapped animation to time 1 and cleans it up, but only if it
        /// was initialized. animator.KSvz is then called and both references are dropped.
        /// </summary>
        private void StopRunningAnimation()
        {
            if (runningAnimation != null && animator != null)
            {
                runningAnimation.FinishAnimation();
                animator.KSvz();
                runningAnimation = null;
                animator = null;
            }
        }

        /// <summary>
        /// Runs on the caller's thread: the transaction, the lookup entry, the optional
        /// preparation, the adapter and the layoutGraph all exist before Execute may switch
        /// threads. The transaction is later passed to q0qE on success and to NS9s on failure.
        /// </summary>
        private void RunLayout()
        {
            transaction = EdgeEndpoints.Ex6F(graph, "Layout", "Layout");
            RegisterLookup();
            if (NeedsPreparation())
            {
                PrepareLayoutState();
            }
            // The adapter serves as both the graph source and the layout data of the new
            // GraphLayoutData.
            LayoutGraphAdapter graphAdapter = CreateLayoutExecutor();
            layoutGraph = new GraphLayoutData((IGraphSource)graphAdapter, (ILayoutData)graphAdapter, false);
            // The optional layoutExecutor hook receives the adapter, the layout and layoutGraph
            // before the layout algorithm runs.
            if (layoutExecutor != null)
            {
                layoutExecutor.ApplyLayout(graphAdapter, layout, layoutGraph);
            }
            layoutGraph.a(LayoutGraphAdapter.EdgeLabelPlacementKey);
            GetEffectiveLayoutData().QSZ1();
            Execute(RunLayoutCore);
        }

        [NotNull]
        protected virtual LayoutGraphAdapter CreateLayoutExecutor()
        {
            // Each runner flag is copied to the adapter setter named next to it, and the same
            // Options map is shared rather than copied, so later edits to Options reach the
            // adapter.
            var result = new LayoutGraphAdapter();
            result.SetStyleCloningEnabled(GetUseBackgroundThread());
            result.SetPortDummyCreationEnabled(GetAnimateLayout());
            result.SetEdgeLabelDummyEnabled(GetCacheLayout());
            result.SetFilteringDisabled(GetIsIncremental());
            result.LabelPlacements = Options;
            result.SetPortLabelMode(GetOrientation());
            result.SetEdgeLabelMode(GetPlacementStrategy());
            result.AdaptedGraph = graph;
            // An explicit Selection always wins. Without one, the control's selection is used only
            // when a control exists and graph is the control's own graph. With no control, or with
            // a separate graph, the adapter gets the null Selection.
            if (Selection != null || graphControl == null || graph != graphControl.Graph)
            {
                result.SelectionModel = Selection;
            }
            else
            {
                result.SelectionModel = graphControl.Selection;
            }
            return result;
        }

        /// <summary>
        /// Registers this runner under the LayoutRunner type so StartOrQueue in other runners can
        /// find it and queue behind it. Nothing happens without a control, when detached, or when
        /// the control's lookup has no oxTN registry.
        /// </summary>
        private void RegisterLookup()
        {
            if (graphControl != null && GetIsAttached())
            {
                var registry = graphControl.Lookup(typeof(oxTN)) as oxTN;
                if (registry != null)
                {
                    lookupRegistration = hx8r.hx8N(typeof(LayoutRunner), this);
                    registry.Add(lookupRegistration);
                }
            }
        }

        private void UnregisterLookup()
        {
            if (graphControl != null && lookupRegistration != null)
            {
                var registry = graphControl.Lookup(typeof(oxTN)) as oxTN;
                if (registry != null)
                {
                    registry.Remove(lookupRegistration);
                    lookupRegistration = null;
                }
            }
        }

        [Nullable]
        public ISelectionModel<GraphElement> Selection
        {
            get { return selection; }
            set { selection = value; }
        }

        /// <summary>
        /// Builds a probe graph, calls ASoV on it, and calls yxe only when NPRn then returns 0.
        /// </summary>
        private void VerifyLicense()
        {
            var probe = new zaldaNia.Algorithms.Graph();
            probe.ASoV();
            if (probe.NPRn() == 0)
            {
                yxe();
            }
        }

        /// <summary>
        /// Shifts every ASCII digit and letter forward by one and wraps at the end of each range;
        /// all other characters pass through unchanged. For example, "Ab9" becomes "Bc0", and null
        /// stays null.
        /// </summary>
        private static string DecodeString(string value)
        {
            if (value == null)
            {
                return null;
            }
            var builder = new StringBuilder(value.Length);
            foreach (char character in value)
            {
                if (character == '9')
                {
                    builder.Append('0');
                }
                else if (character >= '0' && character < '9')
                {
                    builder.Append((char)(character + 1));
                }
                else if (character == 'Z')
                {
                    builder.Append('A');
                }
                else if (character == 'z')
                {
                    builder.Append('a');
                }
                else if (character >= 'A' && character < 'Z')
                {
                    builder.Append((char)(character + 1));
                }
                else if (character >= 'a' && character < 'z')
                {
                    builder.Append((char)(character + 1));
                }
                else
                {
                    builder.Append(character);
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// The vertical setting is copied only when layout is a pPaL whose TS5k result is an OP4j
        /// and whose lS5p returns true. TS5k is evaluated before lS5p. Adapter.Prepare runs in
        /// every case.
        /// </summary>
        protected virtual void PrepareLayoutState()
        {
            if (layout is pPaL scopedLayout && scopedLayout.TS5k() is OP4j innerLayout && scopedLayout.lS5p())
            {
                Adapter.SetVertical(innerLayout.JS9e());
            }
            Adapter.Prepare(graph);
        }

        [NotNull]
        protected virtual GraphBoundsData CreateLayoutData()
        {
            return new GraphBoundsData();
        }

        [NotNull]
        protected virtual TableLayoutConfigurator CreateAdapter()
        {
            return new TableLayoutConfigurator();
        }

        /// <summary>
        /// Preparation requires shouldLayout and also requires that the collection from
        /// graph.E0ls().p0qV() lacks EdgeRoute.wwzX.
        /// </summary>
        private bool NeedsPreparation()
        {
            return GetShouldLayout() && !graph.E0ls().p0qV().Contains<object>(EdgeRoute.wwzX);
        }

        /// <summary>
        /// The new thread is not joined, so with background threading RunLayout returns before the
        /// layout ends and results arrive only through the finish and fail callbacks. On the
        /// synchronous path, exceptions rethrown by RunLayoutCore reach the caller of Start.
        /// </summary>
        protected virtual void Execute([NotNull] ThreadStart threadStart)
        {
            if (GetUseBackgroundThread())
            {
                new Thread(threadStart).Start();
                return;
            }
            threadStart();
        }

        private void RunLayoutCore()
        {
            // Captured by the closures below, so it must be assigned before they can run.
            xgNv busyState = null;
            EventHandler<ExceptionEventArgs> onFinished = OnLayoutFinished;
            EventHandler<ExceptionEventArgs> onFailed = OnLayoutFailed;
            try
            {
                busyState = graphControl != null ? graphControl.Lookup(typeof(xgNv)) as xgNv : null;
                // A busy display is used only when synchronous mode is not forced, the control
                // offers an xgNv service, and its pgNT returns false. showBusy runs on the
                // dispatcher thread, and the wrapped handlers call PgNp(false) before forwarding,
                // so the busy flag is cleared on both success and failure.
                if (!GetForceSynchronous() && busyState != null && !busyState.pgNT())
                {
                    Action showBusy = () =>
                    {
                        if (busyState.b0Ad())
                        {
                            busyState.PgNp(true);
                        }
                    };
                    if (graphControl.Dispatcher.CheckAccess())
                    {
                        showBusy();
                    }
                    else
                    {
                        graphControl.Dispatcher.Invoke(DispatcherPriority.Normal, showBusy);
                    }
                    onFinished = (sender, args) =>
                    {
                        busyState.PgNp(false);
                        OnLayoutFinished(this, args);
                    };
                    onFailed = (sender, args) =>
                    {
                        busyState.PgNp(false);
                        OnLayoutFailed(this, args);
                    };
                }

                // LayoutData is registered under yxwN only when layoutGraph does not already
                // provide a GraphBoundsData, so GetEffectiveLayoutData and this code agree on one
                // instance.
                IDataProvider provider = layoutGraph.jSoN(GraphBoundsData.yxwN);
                GraphBoundsData existingData = provider != null ? provider.TSZU(layoutGraph) as GraphBoundsData : null;
                if (existingData == null)
                {
                    layoutGraph.gSle(GraphBoundsData.yxwN, ixMr.bxMN(LayoutData));
                }

                ArchiveScope layoutToRun;
                // For example, PortLabelMode.None runs layout as it is, while any other value runs
                // a DefaultLayoutAlgorithm that TS4v has pointed at layout.
                if (GetOrientation() != PortLabelMode.None)
                {
                    var wrapper = new DefaultLayoutAlgorithm((ArchiveScope)null);
                    ((ILayoutSetter)wrapper).TS4v(layout);
                    layoutToRun = wrapper;
                }
                else
                {
                    layoutToRun = layout;
                }
                layoutToRun.ApplyLayout((ILayoutApplicationContext)layoutGraph);
                // isRunning is still true here, so FinishAnimated sets finishRequested, and
                // OnLayoutFinished then applies the result without animation.
                if (GetEffectiveLayoutData().n0f2())
                {
                    FinishAnimated();
                }

                // On a background thread, the finish handler runs synchronously on the dispatcher,
                // so this thread ends only after the result has been handed over.
                if (graphControl != null && !graphControl.Dispatcher.CheckAccess())
                {
                    InvokeOnDispatcher(graphControl.Dispatcher, onFinished, this, new ExceptionEventArgs());
                }
                else
                {
                    onFinished(this, new ExceptionEventArgs());
                }
            }
            catch (ThreadAbortException abort)
            {
                if (graphControl != null && !graphControl.Dispatcher.CheckAccess())
                {
                    graphControl.Dispatcher.BeginInvoke(onFinished, this, new ExceptionEventArgs(abort));
                }
                else
                {
                    onFinished(this, new ExceptionEventArgs(abort));
                }
            }
            catch (Exception exception)
            {
                var args = new ExceptionEventArgs(exception);
                if (graphControl != null && !graphControl.Dispatcher.CheckAccess())
                {
                    InvokeOnDispatcher(graphControl.Dispatcher, onFailed, this, args);
                }
                else
                {
                    onFailed(this, args);
                }
                if (!GetUseBackgroundThread() && !args.GetHandled())
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Dispatcher.Invoke blocks until the delegate has run on the dispatcher thread. On that
        /// thread itself, the delegate is called directly through DynamicInvoke.
        /// </summary>
        private static void InvokeOnDispatcher(Dispatcher dispatcher, Delegate method, params object[] args)
        {
            if (!dispatcher.CheckAccess())
            {
                dispatcher.Invoke(method, DispatcherPriority.Normal, args);
                return;
            }
            method.DynamicInvoke(args);
        }

        /// <summary>
        /// The finally block resets the run state even if a LayoutCompleted handler throws. Queued
        /// runners are invoked after isRunning is cleared and the lookup entry is removed, so their
        /// retried StartOrQueue no longer finds this runner to queue behind.
        /// </summary>
        private void CompleteRun(ExceptionEventArgs args)
        {
            try
            {
                RaiseLayoutCompleted(args);
            }
            finally
            {
                isRunning = finishRequested = false;
                runTask.FVyL(true);
                UnregisterLookup();
                if (runFinished != null)
                {
                    runFinished(this, args);
                    runFinished = null;
                }
            }
        }

        /// <summary>
        /// Arguments without an exception are ignored. For an RxwA exception, runTask.IVyy is
        /// called before the exception is passed to zVyZ. The transaction, the adapter cleanup and
        /// the running flag are settled before CompleteRun.
        /// </summary>
        private void OnLayoutFailed(object sender, ExceptionEventArgs args)
        {
            if (args.Exception == null)
            {
                return;
            }
            if (args.Exception is RxwA)
            {
                runTask.IVyy();
            }
            transaction.NS9s();
            runTask.zVyZ(args.Exception);
            Adapter.Cleanup(Graph);
            isRunning = false;
            CompleteRun(args);
        }

        /// <summary>
        /// Returns at once when the arguments were marked handled.
        /// </summary>
        private void OnLayoutFinished(object sender, ExceptionEventArgs args)
        {
            if (args.GetHandled())
            {
                return;
            }
            layoutGraph.NS25();
            // The captured args, not the closure's own parameters, go to CompleteRun. The finally
            // block ensures the run ends even if q0qE or M0rw throws.
            EventHandler<EventArgs> completion = (completionSender, completionArgs) =>
            {
                try
                {
                    transaction.q0qE();
                    graph.M0rw();
                }
                finally
                {
                    isRunning = false;
                    CompleteRun(args);
                }
            };

            // For example, a duration of 300 ms with a control and no finish request animates,
            // while the default TimeSpan.Zero, a missing control, or a finish request takes the
            // immediate branch below.
            if (graphControl != null && duration.TotalMilliseconds > 0d && !finishRequested)
            {
                // With autoFit, ContentRect is always updated before animating, and xx6U is also
                // set when OxIY returns true.
                if (autoFit)
                {
                    if (graphControl.OxIY())
                    {
                        graphControl.xx6U = ComputeTransformedBounds();
                    }
                    graphControl.ContentRect = ComputeContentRect();
                }
                // The wrapper lets StopRunningAnimation jump to the end state. On this branch the
                // adapter receives Cleanup, while the immediate branch calls Restore through
                // ResetAdapterGraph.
                runningAnimation = new FinishableAnimation(CreateAnimation());
                Adapter.Cleanup(Graph);
                var viewAnimator = new TVRP(graphControl);
                viewAnimator.mVRe(GetForceSynchronous());
                animator = viewAnimator;
                // completion touches the control, so it must run on the UI thread: without a
                // synchronization context it is marshaled with Dispatcher.Invoke, and otherwise
                // the continuation is scheduled on the current context.
                if (SynchronizationContext.Current == null)
                {
                    animator.OVRc(runningAnimation, default(CancellationToken)).ContinueWith(
                        task => graphControl.Dispatcher.Invoke(new Action(() => completion(this, EventArgs.Empty))));
                    return;
                }
                animator.OVRc(runningAnimation, default(CancellationToken)).ContinueWith(
                    task => completion(this, EventArgs.Empty),
                    TaskScheduler.FromCurrentSynchronizationContext());
                return;
            }

            // Immediate branch: xSpg is called on layoutGraph, the adapter restores the graph, and
            // with AutoFit the content rectangle is updated before the optional fit.
            layoutGraph.xSpg();
            ResetAdapterGraph();
            if (graphControl != null && GetAutoFit())
            {
                graphControl.UpdateContentRect(contentInsets, (uVeZ)null);
                // FitContent is used when OxIY returns false. Otherwise the transformed bounds
                // become xx6U and are passed to RxNH when the viewport should fit.
                if (!graphControl.OxIY())
                {
                    if (fitViewport)
                    {
                        graphControl.FitContent(false);
                    }
                }
                else
                {
                    RectD bounds = ComputeTransformedBounds();
                    graphControl.xx6U = bounds;
                    if (fitViewport)
                    {
                        graphControl.RxNH(bounds, graphControl.InnerSize, false);
                    }
                }
            }
            completion(null, null);
        }

        /// <summary>
        /// Takes the bounds computed by iwPn.IwEG over the laid-out graph and enlarges them by the
        /// content insets.
        /// </summary>
        protected virtual RectD ComputeContentRect()
        {
            return GeometryExtensions.ToRectD(iwPn.IwEG((ILayoutApplicationContext)LayoutGraph, LayoutGraph.CSof(), LayoutGraph.wSod(), true)) + GetContentInsets();
        }

        /// <summary>
        /// Starts from RectD.Empty and grows the rectangle with each point, so the result covers
        /// every node corner, label corner and edge control point after the control's XxIF
        /// transform, plus the insets.
        /// </summary>
        private RectD ComputeTransformedBounds()
        {
            RectD bounds = RectD.Empty;
            Transform transform = GraphControl.XxIF();
            var context = (ILayoutApplicationContext)LayoutGraph;

            // up is the normalized vector from H0Lq and Y0L7, and right is up turned a quarter
            // turn: up (0,-1) gives right (1,0). The four corners are the anchor moved along up by
            // zSl8 and along right by qSlj.
            Action<ILabelBounds> accumulateLabel = label =>
            {
                PointD anchor = GeometryExtensions.ToPointDFromVector(label.E0Ly());
                PointD up = new PointD(label.H0Lq(), label.Y0L7()).Normalized;
                PointD right = new PointD(-up.Y, up.X);
                bounds += (PointD)transform.Transform((Point)anchor);
                bounds += (PointD)transform.Transform((Point)(anchor + up * label.zSl8()));
                bounds += (PointD)transform.Transform((Point)(anchor + right * label.qSlj()));
                bounds += (PointD)transform.Transform((Point)(anchor + right * label.qSlj() + up * label.zSl8()));
            };

            foreach (NodeRef node in LayoutGraph.JPGg())
            {
                IBox box = context.cSr0(node);
                var rect = new RectD(box.X, box.Y, box.qSlj(), box.zSl8());
                bounds += (PointD)transform.Transform((Point)rect.TopLeft);
                bounds += (PointD)transform.Transform((Point)rect.TopRight);
                bounds += (PointD)transform.Transform((Point)rect.BottomLeft);
                bounds += (PointD)transform.Transform((Point)rect.BottomRight);
                foreach (GroupOwner label in context.xSrM(node))
                {
                    accumulateLabel(label.zSl9().mSZ7(((ILayoutBox)label).kSlr().JSlI(), box, ((ILayoutBox)label).bSlC()));
                }
            }

            foreach (zaldaNia.Algorithms.Edge edge in LayoutGraph.GPG0())
            {
                // Each control point of the edge is transformed separately.
                foreach (object point in context.qSpo(edge).dxGQ)
                {
                    bounds += (PointD)transform.Transform((Point)GeometryExtensions.ToPointDFromVector((LayoutPoint)point));
                }
                foreach (IEdgeLabelLayout label in context.dSrB(edge))
                {
                    accumulateLabel(label.zSl9().mSZ7(((ILayoutBox)label).kSlr().JSlI(), context.vSre(edge), context.cSr0(edge.FPhk), context.cSr0(edge.CPhA), ((ILayoutBox)label).bSlC()));
                }
            }

            bounds += GetContentInsets();
            return bounds;
        }

        private void RaiseLayoutCompleted(ExceptionEventArgs args)
        {
            if (layoutCompleted != null)
            {
                layoutCompleted(this, args);
            }
        }

        /// <summary>
        /// If another thread changed the field between the read and the exchange, CompareExchange
        /// returns the newer value and the combine is retried.
        /// </summary>
        public void AddLayoutCompleted(EventHandler<ExceptionEventArgs> handler)
        {
            EventHandler<ExceptionEventArgs> current = layoutCompleted;
            EventHandler<ExceptionEventArgs> previous;
            do
            {
                previous = current;
                var combined = (EventHandler<ExceptionEventArgs>)Delegate.Combine(previous, handler);
                current = Interlocked.CompareExchange(ref layoutCompleted, combined, previous);
            } while (current != previous);
        }

        /// <summary>
        /// Same retry loop as AddLayoutCompleted. Removing a handler that was never added leaves
        /// the list unchanged.
        /// </summary>
        public void RemoveLayoutCompleted(EventHandler<ExceptionEventArgs> handler)
        {
            EventHandler<ExceptionEventArgs> current = layoutCompleted;
            EventHandler<ExceptionEventArgs> previous;
            do
            {
                previous = current;
                var remaining = (EventHandler<ExceptionEventArgs>)Delegate.Remove(previous, handler);
                current = Interlocked.CompareExchange(ref layoutCompleted, remaining, previous);
            } while (current != previous);
        }

        protected virtual void ResetAdapterGraph()
        {
            Adapter.Restore(Graph);
        }

        /// <summary>
        /// Combines the layout animation, the table animations and, when fitViewport is set, a
        /// viewport animation through hVRz with true. centerContent then wraps the result with eVRh
        /// at 0.5, 0.5.
        /// </summary>
        [NotNull]
        protected virtual IAnimation CreateAnimation()
        {
            IAnimation layoutAnimation = CreateLayoutAnimation();
            IAnimation result;
            if (fitViewport)
            {
                IAnimation viewportAnimation;
                if (graphControl.OxIY())
                {
                    RectD bounds = ComputeTransformedBounds();
                    // The transformed bounds keep their size but take their position from
                    // graphControl.d applied to their geometry.
                    bounds = RectD.Kxrp(graphControl.d(GeometryHelper.qxov((IGeometry)bounds)), bounds.Size);
                    viewportAnimation = CreateViewportAnimation(bounds);
                }
                else
                {
                    viewportAnimation = CreateViewportAnimation(ComputeContentRect());
                }
                result = LayoutAnimationFactory.hVRz(new IAnimation[] { layoutAnimation, CreateSelectionAnimations(), viewportAnimation }, true);
            }
            else
            {
                result = LayoutAnimationFactory.hVRz(new IAnimation[] { layoutAnimation, CreateSelectionAnimations() }, true);
            }
            if (centerContent)
            {
                result = LayoutAnimationFactory.eVRh(result, 0.5, 0.5);
            }
            return result;
        }

        [NotNull]
        protected virtual IAnimation CreateSelectionAnimations()
        {
            // Stays empty when the adapter is not prepared, and the empty list still goes to hVRz.
            var animations = new List<IAnimation>();
            if (Adapter.IsPrepared())
            {
                foreach (zaldaNia.Graph.INode node in Graph.j0jn((zaldaNia.Graph.INode)null))
                {
                    // Only nodes for which z0jh returns true and whose lookup provides a WxkL get
                    // a jgNR animation. Its column widths and row heights come from the adapter
                    // for the node's laid-out box.
                    if (!Graph.z0jh(node))
                    {
                        continue;
                    }
                    var table = ServiceLocator.TxaJ<WxkL>((ILookup)node);
                    if (table == null)
                    {
                        continue;
                    }
                    IBox box = ((ILayoutApplicationContext)layoutGraph).cSr0(layoutGraph.XSpe(node));
                    double[] columnWidths = Adapter.GetColumnWidths(table, new RectD(box.X, box.Y, box.qSlj(), box.zSl8()));
                    double[] rowHeights = Adapter.GetRowHeights(table, new RectD(box.X, box.Y, box.qSlj(), box.zSl8()));
                    animations.Add(new jgNR(table, columnWidths, rowHeights));
                }
            }
            return LayoutAnimationFactory.hVRz(animations, true);
        }

        [NotNull]
        protected GraphLayoutData LayoutGraph => layoutGraph;

        [NotNull]
        protected GraphControl GraphControl => graphControl;

        [NotNull]
        protected ArchiveScope Layout => layout;

        [NotNull]
        protected IGraph Graph => graph;

        [NotNull]
        protected virtual IAnimation CreateViewportAnimation(RectD bounds)
        {
            var animation = new rgIg(graphControl, bounds, duration);
            // The zoom limit is 1 when KxI6 returns true, and otherwise the control's MaximumZoom.
            animation.lgIa(graphControl.KxI6() ? 1d : graphControl.MaximumZoom);
            animation.wgIl(graphControl.ContentMargins);
            animation.MgIG(GetAnimateViewport());
            return animation;
        }

        [NotNull]
        protected virtual IAnimation CreateLayoutAnimation()
        {
            return new GraphLayoutAnimation(graph, layoutGraph, duration);
        }

        /// <summary>
        /// Each value is stored shifted and passed through DecodeString once, during type
        /// initialization.
        /// </summary>
        private static readonly string LookupStringOne = DecodeString("gsso://ja.xvnqjr.bnl/khbdmrdEzhktqd.gslk");
        private static readonly string LookupStringTwo = DecodeString("xVnqjr_JmnvkdcfdAzrd");
        private static readonly string LookupStringThree = DecodeString("Uhqstzk_Qnns");
        private static readonly string LookupStringFour = DecodeString("KhmjAtssnm");
        private static readonly string LookupStringFive = DecodeString("BzmbdkAtssnm");
        internal static readonly string LookupStringSix = DecodeString("Lnqd Hmenqlzshnm...");
        internal static readonly string LookupStringSeven = DecodeString("Bzmbdk");
        internal static readonly string LookupStringEight = DecodeString("Sgdqd hr z oqnakdl vhsg sgd khbdmrd enq xEhkdr VOE: {9} xEhkdr etmbshnmzkhsx mns zuzhkzakd.");
        internal static readonly string LookupStringNine = DecodeString("Sdws0");
        internal static readonly string LookupStringTen = DecodeString("Gdzcdq");
        internal static readonly string LookupStringEleven = DecodeString("Khbdmrd Oqnakdl");
        private static readonly string LookupStringTwelve = DecodeString("Hmuzkhc khbdmrd enq sgd xEhkdr Zkfnqhsglr bnlonmdms.");

        /// <summary>
        /// Called by the runner this one was queued behind, once it completes, so this run tries
        /// again to start or to queue behind another runner.
        /// </summary>
        private void OnQueuedRunFinished(object sender, EventArgs e)
        {
            StartOrQueue();
        }

        /// <summary>
        /// The finished flag ensures the inner CleanUp runs at most once, whichever of CleanUp or
        /// FinishAnimation comes first. After that, Initialize and Animate are ignored.
        /// </summary>
        private class FinishableAnimation : IAnimation
        {
            private readonly IAnimation inner;
            private bool finished;
            private bool initialized;

            public FinishableAnimation(IAnimation inner)
            {
                this.inner = inner;
            }

            public void Initialize()
            {
                if (!finished)
                {
                    initialized = true;
                    inner.Initialize();
                }
            }

            public void Animate(double time)
            {
                if (!finished)
                {
                    inner.Animate(time);
                }
            }

            public void CleanUp()
            {
                if (!finished)
                {
                    finished = true;
                    inner.CleanUp();
                }
            }

            /// <summary>
            /// Jumps to the end only when Initialize already ran. An animation finished before its
            /// start is marked finished and never initialized, animated or cleaned up.
            /// </summary>
            public void FinishAnimation()
            {
                if (!finished)
                {
                    finished = true;
                    if (initialized)
                    {
                        inner.Animate(1d);
                        inner.CleanUp();
                    }
                }
            }

            public TimeSpan PreferredDuration => inner.PreferredDuration;
        }
    }
}
