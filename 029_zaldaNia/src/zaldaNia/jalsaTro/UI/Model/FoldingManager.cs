/*
 * Keeps per-node and per-edge folding state for a grouped master graph and passes master graph
 * changes and state edits on to every live folded view. A node can have one stored state per
 * collapsed flag, and an edge one per pair of current end nodes and their flags; both are built
 * lazily from the master item and held in maps keyed weakly by that item. Views are created here,
 * tracked through weak references and reached as GroupedGraphView through a snapshot enumerator.
 * Edits arrive through FoldedNodeProxy and FoldedEdgeProxy, which turn labels and bends into
 * index-based ids; most then update the state, notify the views and, when asked and an undo
 * manager is found, record an undo unit. A listener that holds the manager only weakly relays
 * master graph events and detaches itself once the manager is gone.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model
{
    /// <summary>
    /// Manages folded views of a master graph whose group nodes can be collapsed and expanded.
    /// </summary>
    public class FoldingManager
    {
        // the wrapped master graph
        internal readonly IGraph MasterGraphInstance;

        // The hierarchy of master graph
        internal readonly IHierarchy<INode> MasterHierarchyInstance;

        // the grouping support of the master graph
        internal readonly IGroupingSupport MasterGroupedInstance;

        /// <summary>
        /// Taken from the master graph's lookup with Get rather than GetRequired, so the
        /// constructor accepts a graph that offers none, and the field is then null.
        /// </summary>
        internal readonly HierarchyManager hierarchyManager;

        /// <summary>
        /// Wraps the same list as views, so views added by CreateFoldedGraph or dropped by
        /// UnregisterView show up at once; enumerating it yields only views that are still alive.
        /// </summary>
        private readonly WeakViewCollection viewCollection;

        // Maps an INode object to its states, keyed by the collapsed flag
        private readonly WeakKeyMap<INode, DefaultKeyMap<NodeStateKey, MasterNodeState>> masterStateContexts;

        // Maps an IEdge object to its states, keyed by the current end nodes and their collapsed flags
        private readonly WeakKeyMap<IEdge, DefaultKeyMap<EdgeStateKey, EdgeStateBase>> masterEdgeStateContexts;

        // Maps an INode object to a boolean value which indicates whether the group node is expanded or not
        private readonly WeakKeyMap<INode, bool> masterNodeExpansionStates;

        /// <summary>
        /// One accessor per id kind, fixed in the constructor and handed out by the
        /// GetStateAccessor overloads according to the type of the id passed; the id value itself
        /// plays no part in the choice.
        /// </summary>
        private readonly IStateAccessor nodeStateAccessor;
        private readonly IStateAccessor edgeStateAccessor;
        private readonly IStateAccessor labelStateAccessor;
        private readonly IStateAccessor edgePortStateAccessor;
        private readonly IStateAccessor nodePortStateAccessor;
        private readonly IStateAccessor bendStateAccessor;

        /// <summary>
        /// Seeded from the master graph's grouping support in the constructor. When true,
        /// ApplyAutoAdjustBounds also writes the new value back to the master graph; otherwise it
        /// only informs the views.
        /// </summary>
        private bool autoAdjustMasterGroupNodeBounds;

        /// <summary>
        /// Holds the master graph subscriptions; Dispose detaches them through it.
        /// </summary>
        private readonly MasterGraphListener masterGraphListener;

        /// <summary>
        /// Non-null only while CreateGroupNode runs; OnMasterNodeCreated invokes it before telling
        /// the views about the new node.
        /// </summary>
        private SelectionChangedHandler<INode> nodeCreatedCallback;

        /// <summary>
        /// Starts as IsNodeExpanded, which reads masterNodeExpansionStates. Views created without
        /// their own predicate consult this field on every query, so replacing it affects those
        /// views as well.
        /// </summary>
        private Predicate<INode> defaultExpandedPredicate;

        /// <summary>
        /// Setting this only stores the flag; the master graph and the views are touched only when
        /// ApplyAutoAdjustBounds is called.
        /// </summary>
        public bool AutoAdjustMasterGroupNodeBounds
        {
            get { return autoAdjustMasterGroupNodeBounds; }
            set { autoAdjustMasterGroupNodeBounds = value; }
        }

        /// <summary>
        /// Creates a new FoldingManager for a new, empty master graph with grouping support.
        /// </summary>
        public FoldingManager()
            : this(InsertGroupingSupport(new DefaultGraph()))
        {
        }

        /// <summary>
        /// Prepares a graph for the parameterless constructor. It turns grouping on when the graph
        /// can be looked up as DefaultGraph, then switches off automatic group bounds adjustment
        /// and gives new group nodes a style built by the registered group node style factory from
        /// a black pen and a light gray brush. Each step is skipped when its lookup yields null,
        /// and the same graph instance is returned.
        /// </summary>
        private static IGraph InsertGroupingSupport(IGraph graph)
        {
            var gs = graph.Lookup(typeof(DefaultGraph)) as DefaultGraph;
            if (gs != null)
            {
                gs.GroupingSupported = true;
            }
            var gg = LookupExtensions.Get<IGroupingSupport>(graph);
            if (gg != null)
            {
                // This runs before the chained constructor body, which copies the setting into
                // autoAdjustMasterGroupNodeBounds, so a manager built without arguments starts
                // with that flag false.
                gg.AutoAdjustGroupNodeBounds = false;
                gg.GroupNodeDefaults.Style = ServiceRegistry.GetInstance().GetGroupNodeStyleFactory().Invoke(zaldaNia.Canvas.Drawing.Pens.Black, System.Windows.Media.Brushes.LightGray);
            }
            return graph;
        }

        /// <summary>
        /// Gets the viewId of this view. This property can be used to distinguish different views.
        /// </summary>
        /// <value>
        /// The viewId. <code>view</code>
        /// </value>
        internal string ViewId
        {
            // Every instance answers with the shared DefaultViewId constant, so the value does not
            // tell one manager from another.
            get { return DefaultViewId; }
        }

        // Holds weak references to the folded views
        readonly List<WeakReference> views = new List<WeakReference>();

        // Holds the default DummyEdgeConverter. This field is never null.
        internal IDummyEdgeFactory edgeConverter = new PortReusingDummyEdgeConfigurator();

        // Holds the default DummyNodeConverter. This field is never null.
        internal IFoldingSetup nodeConverter = new CollapsedNodeConfigurator();

        /// <summary>
        /// Creates a new FoldingManager for the given master graph.
        /// </summary>
        /// <param name="masterGraph">The master graph for which a folded representation is requested.</param>
        /// <exception cref="ArgumentNullException">
        /// if <paramref name="masterGraph"/> is <see langword="null" />.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// if <paramref name="masterGraph"/> does not support <see cref="IHierarchy{TNode}" /> or grouping.
        /// </exception>
        public FoldingManager([NotNull] IGraph masterGraph)
        {
            // The null check comes first, before any accessor is handed this manager.
            if (masterGraph == null)
            {
                throw new ArgumentNullException("masterGraph");
            }
            nodeStateAccessor = new NodeStateAccessor(this);
            edgeStateAccessor = null;
            edgePortStateAccessor = new EdgePortStateAccessor(this);
            nodePortStateAccessor = new NodePortStateAccessor(this);
            bendStateAccessor = new BendStateAccessor(this);
            labelStateAccessor = null;
            // Binds the virtual IsNodeExpanded of this instance, so a subclass override decides
            // the default expansion answers.
            defaultExpandedPredicate = new Predicate<INode>(IsNodeExpanded);
            MasterGraphInstance = masterGraph;
            // Both the hierarchy and the grouping support must be available through the master
            // graph's lookup; if either is missing, the constructor throws ArgumentException
            // before any listener is attached.
            MasterHierarchyInstance = LookupExtensions.Get<IHierarchy<INode>>(masterGraph);
            if (MasterHierarchyInstance == null)
            {
                throw new ArgumentException("The graph does not support IHierarchy<INode>. Turn on grouping support!", "masterGraph");
            }
            MasterGroupedInstance = LookupExtensions.Get<IGroupingSupport>(masterGraph);
            if (MasterGroupedInstance == null)
            {
                throw new ArgumentException("The graph does not support IGroupedGraph. Turn on grouping support!", "masterGraph");
            }
            autoAdjustMasterGroupNodeBounds = MasterGroupedInstance.AutoAdjustGroupNodeBounds;
            masterNodeExpansionStates = new WeakKeyMap<INode, bool>();
            // Group nodes with no stored flag count as expanded, so IsNodeExpanded returns true
            // until SetGroupExpanded stores false for a node.
            masterNodeExpansionStates.DefaultValue = true;
            hierarchyManager = LookupExtensions.Get<HierarchyManager>(masterGraph);
            viewCollection = new WeakViewCollection(views);
            // Both state maps are keyed weakly by master item, so a stored state set does not by
            // itself keep a removed node or edge alive.
            masterStateContexts = new WeakKeyMap<INode, DefaultKeyMap<NodeStateKey, MasterNodeState>>();
            masterEdgeStateContexts = new WeakKeyMap<IEdge, DefaultKeyMap<EdgeStateKey, EdgeStateBase>>();
            MasterGroupedInstance = LookupExtensions.Get<IGroupingSupport>(masterGraph);
            // Listeners are attached last, once every map and accessor exists, so a master graph
            // event raised right after subscription finds the manager fully built.
            masterGraphListener = new MasterGraphListener(this);
            masterGraphListener.AddListeners(masterGraph, MasterHierarchyInstance);
        }

        internal IStateAccessor GetStateAccessor(NodeKey nodeId)
        {
            return nodeStateAccessor;
        }

        internal IStateAccessor GetStateAccessor(MasterEdgeState edgeId)
        {
            return edgeStateAccessor;
        }

        internal IStateAccessor GetStateAccessor(MasterEdgeEnd edgeEnd)
        {
            return edgePortStateAccessor;
        }

        internal IStateAccessor GetStateAccessor(EdgePortState portId)
        {
            return nodePortStateAccessor;
        }

        internal IStateAccessor GetStateAccessor(NodeLabelDataId labelId)
        {
            return labelStateAccessor;
        }

        internal IStateAccessor GetStateAccessor(EdgeLabelDataId labelId)
        {
            return labelStateAccessor;
        }

        internal IStateAccessor GetStateAccessor(BendDataId bendId)
        {
            return bendStateAccessor;
        }

        /// <summary>
        /// Detaches from the master graph, drops every stored node, edge and expansion state,
        /// disposes every live view and forgets all view references. Views are disposed from a
        /// copied list, so the loop is not disturbed if disposing a view changes the registrations.
        /// </summary>
        public virtual void Dispose()
        {
            masterGraphListener.RemoveListeners(MasterGraphInstance, MasterHierarchyInstance);
            masterStateContexts.Clear();
            masterEdgeStateContexts.Clear();
            masterNodeExpansionStates.Clear();
            foreach (var view in new List<IFoldingView>(viewCollection))
            {
                view.Dispose();
            }
            views.Clear();
        }

        /// <summary>
        /// Creates a group node in the master graph and, for that creation only, arranges for the
        /// new node's collapsed state to get foldedBounds and foldedStyle and for the node to be
        /// marked collapsed. This works through nodeCreatedCallback, which OnMasterNodeCreated runs
        /// when the master graph reports a node creation during this call.
        /// </summary>
        internal INode CreateGroupNode(INode parent, RectD masterBounds, RectD foldedBounds, INodeStyle masterStyle, INodeStyle foldedStyle)
        {
            // The previous callback is saved and restored in the finally block, so a nested call
            // puts the outer callback back, and an exception from the master graph still clears
            // this one.
            var oldCallback = nodeCreatedCallback;
            nodeCreatedCallback = (sender, evt) =>
            {
                // Goes through the folded node proxy with the collapsed flag, so the collapsed
                // state is created from the new master node on first use, and the bounds and style
                // changes are recorded for undo when they differ and an undo manager is present.
                var callback = GetFoldedNode(new NodeKey(evt.Item, true));
                callback.SetBounds(foldedBounds);
                callback.SetStyle(foldedStyle);
                // Stores the expansion flag false, which IsNodeExpanded, and therefore the default
                // predicate, reports from then on.
                SetGroupExpanded(evt.Item, false);
            };
            try
            {
                // The master group node gets masterBounds and masterStyle; the last argument to
                // CreateGroupNode is passed as null.
                return MasterGroupedInstance.CreateGroupNode(parent, masterBounds, masterStyle, null);
            }
            finally
            {
                nodeCreatedCallback = oldCallback;
            }
        }

        /// <summary>
        /// Null is rejected, so the field stays non-null for its users.
        /// </summary>
        [NotNull]
        public IDummyEdgeFactory DummyEdgeConverter
        {
            get { return edgeConverter; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                edgeConverter = value;
            }
        }

        /// <summary>
        /// As with DummyEdgeConverter, a null value throws ArgumentNullException and leaves the
        /// current converter in place.
        /// </summary>
        [NotNull]
        public IFoldingSetup DummyNodeConverter
        {
            get { return nodeConverter; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                nodeConverter = value;
            }
        }

        /// <summary>
        /// Each OnMaster method relays one master graph or hierarchy event to every live view, in
        /// the order the views were registered; the MasterGraphListener calls them.
        /// </summary>
        void OnMasterBendLocationChanged(IBend bend)
        {
            foreach (var view in GetViews())
            {
                view.OnMasterBendLocationChanged(bend);
            }
        }

        /// <summary>
        /// Returns a fresh ViewEnumerator over the weak view collection, so each foreach works on a
        /// snapshot of the views alive when it starts and sees them typed as GroupedGraphView.
        /// </summary>
        private IEnumerable<GroupedGraphView> GetViews()
        {
            return new ViewEnumerator(viewCollection);
        }

        void OnMasterItemMoved(object sender, HierarchyEventArgs<INode> evt)
        {
            foreach (var view in GetViews())
            {
                view.OnMasterItemMoved(sender, evt);
            }
        }

        void OnMasterItemRemoved(object sender, HierarchyEventArgs<INode> evt)
        {
            foreach (var view in GetViews())
            {
                view.OnMasterItemRemoved(sender, evt);
            }
        }

        void OnMasterItemChanged(object sender, HierarchyEventArgs<INode> evt)
        {
            foreach (var view in GetViews())
            {
                view.OnMasterItemChanged(sender, evt);
            }
        }

        void OnMasterTagChanged(ITaggable item, object oldTag, object newTag)
        {
            foreach (var view in GetViews())
            {
                view.OnMasterTagChanged(item, oldTag, newTag);
            }
        }

        void OnMasterLabelTextChanged(ILabel label, string oldText)
        {
            foreach (var view in GetViews())
            {
                view.OnMasterLabelTextChanged(label, oldText);
            }
        }

        void OnMasterNodeRemoved(object sender, ItemEventArgs<INode> evt)
        {
            foreach (var view in GetViews())
            {
                view.OnMasterNodeRemoved(sender, evt);
            }
        }

        /// <summary>
        /// The creation callback runs before the views hear of the node, so the collapsed state's
        /// bounds and style and the expansion flag set up by CreateGroupNode are already stored
        /// when the views react.
        /// </summary>
        void OnMasterNodeCreated(object sender, ItemEventArgs<INode> evt)
        {
            if (nodeCreatedCallback != null)
            {
                nodeCreatedCallback(sender, evt);
            }
            foreach (var view in GetViews())
            {
                view.OnMasterNodeCreated(sender, evt);
            }
        }

        void OnMasterNodeChanged(object sender, ItemEventArgs<INode> evt)
        {
            foreach (var view in GetViews())
            {
                view.OnMasterNodeChanged(sender, evt);
            }
        }

        void OnMasterBendRemoved(object sender, ItemEventArgs<IBend> evt)
        {
            foreach (var view in GetViews())
            {
                view.OnMasterBendRemoved(sender, evt);
            }
        }

        void OnMasterBendAdded(object sender, ItemEventArgs<IBend> evt)
        {
            foreach (var view in GetViews())
            {
                view.OnMasterBendAdded(sender, evt);
            }
        }

        void OnMasterDisplaysInvalidated(object sender, EventArgs evt)
        {
            foreach (var view in GetViews())
            {
                view.OnMasterDisplaysInvalidated(sender, evt);
            }
        }

        void OnMasterLabelRemoved(object sender, ItemEventArgs<ILabel> evt)
        {
            foreach (var view in GetViews())
            {
                view.OnMasterLabelRemoved(sender, evt);
            }
        }

        void OnMasterLabelAdded(object sender, ItemEventArgs<ILabel> evt)
        {
            foreach (var view in GetViews())
            {
                view.OnMasterLabelAdded(sender, evt);
            }
        }

        void OnMasterLabelChanged(object sender, ItemEventArgs<ILabel> evt)
        {
            foreach (var view in GetViews())
            {
                view.OnMasterLabelChanged(sender, evt);
            }
        }

        void OnMasterPortRemoved(object sender, ItemEventArgs<IPort> evt)
        {
            foreach (var view in GetViews())
            {
                view.OnMasterPortRemoved(sender, evt);
            }
        }

        void OnMasterPortAdded(object sender, ItemEventArgs<IPort> evt)
        {
            foreach (var view in GetViews())
            {
                view.OnMasterPortAdded(sender, evt);
            }
        }

        void OnMasterPortChanged(object sender, ItemEventArgs<IPort> evt)
        {
            foreach (var view in GetViews())
            {
                view.OnMasterPortChanged(sender, evt);
            }
        }

        void OnMasterEdgeRemoved(object sender, ItemEventArgs<IEdge> evt)
        {
            foreach (var view in GetViews())
            {
                view.OnMasterEdgeRemoved(sender, evt);
            }
        }

        void OnMasterEdgeCreated(object sender, ItemEventArgs<IEdge> evt)
        {
            foreach (var view in GetViews())
            {
                view.OnMasterEdgeCreated(sender, evt);
            }
        }

        void OnMasterEdgeChanged(object sender, ItemEventArgs<IEdge> evt)
        {
            foreach (var view in GetViews())
            {
                view.OnMasterEdgeChanged(sender, evt);
            }
        }

        void OnMasterNodeLayoutChanged(INode node)
        {
            foreach (var view in GetViews())
            {
                view.OnMasterNodeLayoutChanged(node);
            }
        }

        void OnMasterLabelPreferredSizeChanged(ILabel label)
        {
            foreach (var view in GetViews())
            {
                view.OnMasterLabelPreferredSizeChanged(label);
            }
        }

        void OnMasterPortLocationParameterChanged(IPort port)
        {
            foreach (var view in GetViews())
            {
                view.OnMasterPortLocationParameterChanged(port);
            }
        }

        [NotNull]
        public IGraph MasterGraph
        {
            get { return MasterGraphInstance; }
        }

        [NotNull]
        public IHierarchy<INode> MasterHierarchy
        {
            get { return MasterHierarchyInstance; }
        }

        [NotNull]
        public IGroupingSupport MasterGroupedGraph
        {
            get { return MasterGroupedInstance; }
        }

        /// <summary>
        /// Extension hook that each CreateFoldedGraph overload calls with the new view before
        /// registering it and before the view's Initialize runs; the base implementation does
        /// nothing.
        /// </summary>
        protected virtual void OnViewCreated([NotNull] IFoldingView foldedGraph)
        {
        }

        /// <summary>
        /// Builds a view rooted at root that asks expandedPredicate which groups are open. The
        /// steps run in a fixed order: construct, call OnViewCreated, register a weak reference,
        /// then Initialize, so the view is already listed in Views when Initialize runs.
        /// </summary>
        [NotNull]
        public virtual IFoldingView CreateFoldedGraph(INode root, Predicate<INode> expandedPredicate)
        {
            var folded = new GroupedGraphView(this, root, expandedPredicate);
            OnViewCreated(folded);
            // Only a weak reference is kept, so the manager does not keep an otherwise unused view
            // alive; dead entries are skipped by enumeration and pruned by UnregisterView.
            views.Add(new WeakReference(folded));
            folded.Initialize();
            return folded;
        }

        /// <summary>
        /// Same as the overload above, but the view's predicate is IsExpandedByDefault, which reads
        /// DefaultExpandedPredicate at each call rather than capturing its current value.
        /// </summary>
        [NotNull]
        public virtual IFoldingView CreateFoldedGraph(INode root)
        {
            var folded = new GroupedGraphView(this, root, new Predicate<INode>(IsExpandedByDefault));
            OnViewCreated(folded);
            views.Add(new WeakReference(folded));
            folded.Initialize();
            return folded;
        }

        /// <summary>
        /// Looks the property up on every call, so a later assignment to DefaultExpandedPredicate
        /// changes the answers given to views that were already created with the default.
        /// </summary>
        private bool IsExpandedByDefault(INode node)
        {
            return DefaultExpandedPredicate(node);
        }

        /// <summary>
        /// Uses the master hierarchy's root, so the view covers the whole master graph.
        /// </summary>
        [NotNull]
        public virtual IFoldingView CreateFoldedGraph()
        {
            var root = MasterHierarchyInstance.Root;
            var folded = new GroupedGraphView(this, root, new Predicate<INode>(IsExpandedByDefault));
            OnViewCreated(folded);
            views.Add(new WeakReference(folded));
            folded.Initialize();
            return folded;
        }

        /// <summary>
        /// Each enumeration returns a list of the views still alive at that moment.
        /// </summary>
        [NotNull]
        public IEnumerable<IFoldingView> Views
        {
            get { return viewCollection; }
        }

        /// <summary>
        /// Returns null when the master graph has no undo manager in its lookup; every caller here
        /// checks for null and then records no undo unit.
        /// </summary>
        internal IUndoManager GetUndoEngine()
        {
            return LookupExtensions.Get<IUndoManager>(MasterGraphInstance);
        }

        /// <summary>
        /// Passes on a change of the automatic group bounds setting. The master graph is written
        /// only while autoAdjustMasterGroupNodeBounds is true, but every live view is told either
        /// way. For example, with the flag false and value true, the master setting stays as it is
        /// and the views receive true.
        /// </summary>
        internal void ApplyAutoAdjustBounds(bool value)
        {
            if (autoAdjustMasterGroupNodeBounds)
            {
                MasterGroupedInstance.AutoAdjustGroupNodeBounds = value;
            }
            foreach (var view in GetViews())
            {
                view.OnAutoAdjustGroupNodeBoundsChanged(value);
            }
        }

        /// <summary>
        /// Tells whether the collapsed state of the port's owner already holds a port state for
        /// this master port. It answers false without creating anything when the owner is not a
        /// node, when the node has no state map, or when it has no collapsed state yet.
        /// </summary>
        public virtual bool IsPortFolded(EdgePortState id)
        {
            var node = id.MasterPort.Owner as INode;
            if (node == null)
            {
                return false;
            }
            IRemovableMap<NodeStateKey, MasterNodeState> map = MapperExtensions.GetValue(masterStateContexts, node);
            if (map == null)
            {
                return false;
            }
            // Only the collapsed state is consulted, whatever id.AtDummy says.
            var key = new NodeStateKey(new NodeKey(node, true));
            var state = map[key];
            if (state == null)
            {
                return false;
            }
            return state.GetPortState(id.MasterPort) != null;
        }

        /// <summary>
        /// True only when a state for this master node with this collapsed flag has been stored;
        /// unlike GetMasterNode, this never creates one.
        /// </summary>
        public virtual bool IsNodeFolded(NodeKey id)
        {
            IRemovableMap<NodeStateKey, MasterNodeState> map = MapperExtensions.GetValue(masterStateContexts, id.MasterNode);
            if (map == null)
            {
                return false;
            }
            var key = new NodeStateKey(id);
            return map[key] != null;
        }

        /// <summary>
        /// True only when the master edge has a stored state for these exact current end nodes and
        /// collapsed flags; the lookup never creates state.
        /// </summary>
        public virtual bool IsEdgeFolded(MasterEdgeState id)
        {
            IRemovableMap<EdgeStateKey, EdgeStateBase> map = MapperExtensions.GetValue(masterEdgeStateContexts, id.masterEdge);
            if (map == null)
            {
                return false;
            }
            var key = new EdgeStateKey(id);
            return map[key] != null;
        }

        /// <exception cref="System.ArgumentOutOfRangeException">
        /// if the master node does not belong to the managed graph.
        /// </exception>
        [NotNull]
        public virtual INode GetMasterNode(NodeKey nodeId)
        {
            // Checks membership in the grouping support's graph, then returns the node state
            // object. That object is built from the master node's current layout, style, labels
            // and ports on first request and reused afterwards for the same collapsed flag.
            if (!MasterGroupedInstance.Graph.Contains(nodeId.MasterNode))
            {
                throw new ArgumentOutOfRangeException("nodeId", "The master node does not belong to the managed graph.");
            }

            return GetOrCreateNodeState(nodeId);
        }

        /// <exception cref="System.ArgumentOutOfRangeException">
        /// if the master node does not belong to the managed graph.
        /// </exception>
        [NotNull]
        public virtual IPort GetMasterPort(EdgePortState nodePortId)
        {
            if (!MasterGroupedInstance.Graph.Contains(nodePortId.MasterPort))
            {
                throw new ArgumentOutOfRangeException("nodePortId", "The master node does not belong to the managed graph.");
            }

            // The port's owner is cast to INode, so a port owned by anything else throws
            // InvalidCastException; AtDummy selects which of the owner's states holds the port
            // state.
            var state = GetOrCreateNodeState(new NodeKey((INode) nodePortId.MasterPort.Owner, nodePortId.AtDummy));
            return GetPortState(state, nodePortId);
        }

        /// <summary>
        /// Returns whatever the node state holds for the master port; the state decides the result
        /// when it has none.
        /// </summary>
        private PortState GetPortState(MasterNodeState state, EdgePortState nodePortId)
        {
            return state.GetPortState(nodePortId.MasterPort);
        }

        /// <summary>
        /// Lists the stored states of a master edge whose end nodes are both still alive and lie on
        /// the ancestor chains of the edge's current source or target. Each pair joins a
        /// MasterEdgeState rebuilt from the key's nodes and flags with the stored state. With no
        /// state map, the shared empty sequence is returned.
        /// </summary>
        internal IEnumerable<KeyValuePair<MasterEdgeState, IEdge>> GetFoldedEdgeStates(IEdge masterEdge)
        {
            DefaultKeyMap<EdgeStateKey, EdgeStateBase> map = MapperExtensions.GetValue(masterEdgeStateContexts, masterEdge);
            if (map != null)
            {
                // Computed once per call and used to drop entries whose recorded end nodes are on
                // neither of the current chains.
                var nodes = GetNodesWithoutCollapsedParent(masterEdge);
                List<KeyValuePair<MasterEdgeState, IEdge>> list = new List<KeyValuePair<MasterEdgeState, IEdge>>();
                foreach (var value in map.Entries)
                {
                    var key = value.Key;
                    var sourceNode = key.SourceNode;
                    var targetNode = key.TargetNode;
                    // The key holds its nodes weakly; an entry whose node has been collected
                    // yields null here and is skipped.
                    if (sourceNode == null || targetNode == null) continue;
                    if (!nodes.Contains(sourceNode) || !nodes.Contains(targetNode)) continue;
                    var edgeId = new MasterEdgeState(masterEdge, sourceNode, key.SourceCollapsed, targetNode, key.TargetCollapsed);
                    list.Add(new KeyValuePair<MasterEdgeState, IEdge>(edgeId, value.Value));
                }
                // A new read-only list is returned on every call, so it does not change with later
                // state edits and callers cannot alter it.
                return list.AsReadOnly();
            }
            return EmptyEnumerable<KeyValuePair<MasterEdgeState, IEdge>>.Instance;
        }

        /// <summary>
        /// Collects the edge's source node and its ancestors below the hierarchy root, then the
        /// target node and its ancestors until the root or an already collected node is reached.
        /// For a source S and target T both inside group G directly under the root, the first walk
        /// adds S and G, and the second adds T and stops at G, giving {S, G, T}. The root itself is
        /// never included.
        /// </summary>
        [NotNull]
        private ICollection<INode> GetNodesWithoutCollapsedParent([NotNull] IEdge edge)
        {
            var nodes = new zaldaNia.Support.HashSet<INode>();
            var target = GraphExtensions.GetTargetNode(edge);
            var node = GraphExtensions.GetSourceNode(edge);
            while (node != MasterHierarchyInstance.Root && !nodes.Contains(node))
            {
                nodes.Add(node);
                node = MasterHierarchyInstance.GetParent(node);
            }
            node = target;
            // Stopping at the first node already collected avoids walking the shared part of the
            // two chains twice.
            while (node != MasterHierarchyInstance.Root && !nodes.Contains(node))
            {
                nodes.Add(node);
                node = MasterHierarchyInstance.GetParent(node);
            }
            return nodes;
        }

        /// <summary>
        /// Returns the main edge recorded in the stored state for this edge id, or the master edge
        /// itself when no state exists; nothing is created. The master edge must belong to the
        /// managed graph, or ArgumentOutOfRangeException is thrown.
        /// </summary>
        internal virtual IEdge GetMainEdge(MasterEdgeState edgeId)
        {
            if (!MasterGroupedInstance.Graph.Contains(edgeId.masterEdge)) throw new ArgumentOutOfRangeException("edgeId", "The master edge does not belong to the managed graph.");
            IRemovableMap<EdgeStateKey, EdgeStateBase> map = MapperExtensions.GetValue(masterEdgeStateContexts, edgeId.masterEdge);
            if (map != null)
            {
                var key = new EdgeStateKey(edgeId);
                var state = map[key];
                if (state != null)
                {
                    return state.GetMainEdge();
                }
            }
            return edgeId.masterEdge;
        }

        /// <summary>
        /// Both edges must be in the managed graph. The state for the id is created on demand and
        /// its main edge replaced; no undo unit is recorded and no view is notified here.
        /// </summary>
        internal virtual void SetMainEdge(MasterEdgeState edgeId, IEdge mainEdge)
        {
            if (!MasterGroupedInstance.Graph.Contains(edgeId.masterEdge)) throw new ArgumentOutOfRangeException("edgeId", "The master edge does not belong to the managed graph.");
            if (!MasterGroupedInstance.Graph.Contains(mainEdge)) throw new ArgumentOutOfRangeException("mainEdge", "Edge does not belong to the managed graph.");
            GetOrCreateEdgeState(edgeId).SetMainEdge(mainEdge);
        }

        /// <summary>
        /// Returns the edge state for the id, creating it on first request with dummy ends, as
        /// CreateEdgeState does when given no master ports.
        /// </summary>
        [NotNull]
        public virtual IEdge GetMasterEdge(MasterEdgeState edgeId)
        {
            if (!MasterGroupedInstance.Graph.Contains(edgeId.masterEdge)) throw new ArgumentOutOfRangeException("edgeId", "The master edge does not belong to the managed graph.");
            return GetOrCreateEdgeState(edgeId);
        }

        /// <summary>
        /// Returns a new proxy on every call. The proxy holds only the manager and the id, so each
        /// of its edits looks the state up again.
        /// </summary>
        [NotNull]
        public virtual IEdgeEditor GetFoldedEdge(MasterEdgeState edgeId)
        {
            if (!MasterGroupedInstance.Graph.Contains(edgeId.masterEdge)) throw new ArgumentOutOfRangeException("edgeId", "The master edge does not belong to the managed graph.");
            return new FoldedEdgeProxy(this, edgeId);
        }

        /// <summary>
        /// Same pattern for nodes: a new FoldedNodeProxy per call, bound to whichever collapsed
        /// flag nodeId carries.
        /// </summary>
        [NotNull]
        public virtual INodeFoldingCallback GetFoldedNode(NodeKey nodeId)
        {
            if (!MasterGroupedInstance.Graph.Contains(nodeId.MasterNode))
            {
                throw new ArgumentOutOfRangeException("nodeId", "The master node does not belong to the managed graph.");
            }
            return new FoldedNodeProxy(this, nodeId);
        }

        /// <summary>
        /// Only stores the flag. The node must be in the master hierarchy, and no view is notified
        /// from here.
        /// </summary>
        public virtual void SetGroupExpanded(INode groupNode, bool expanded)
        {
            if (!MasterHierarchyInstance.Contains(groupNode))
            {
                throw new ArgumentOutOfRangeException("groupNode", "Node is not part of the master hierarchy.");
            }
            MapperExtensions.SetValue(masterNodeExpansionStates, groupNode, expanded);
        }

        protected virtual bool IsNodeExpanded(INode groupNode)
        {
            if (!MasterHierarchyInstance.Contains(groupNode))
            {
                throw new ArgumentOutOfRangeException("groupNode", "Node is not part of the master hierarchy.");
            }
            // Falls back to the map's default of true for nodes without a stored flag.
            return MapperExtensions.GetValue(masterNodeExpansionStates, groupNode);
        }

        /// <summary>
        /// Rejects null, so views built with IsExpandedByDefault always have a predicate to call.
        /// </summary>
        [NotNull]
        public Predicate<INode> DefaultExpandedPredicate
        {
            get { return defaultExpandedPredicate; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                defaultExpandedPredicate = value;
            }
        }

        /// <summary>
        /// Builds a state from the given edge's style, bends and labels and stores it under the
        /// id's key, replacing any state already stored for that key. The per-edge map is created
        /// when the master edge has none yet.
        /// </summary>
        internal void StoreEdgeState(MasterEdgeState edgeId, IEdge edge, IPort sourcePort, IPort targetPort)
        {
            DefaultKeyMap<EdgeStateKey, EdgeStateBase> map = MapperExtensions.GetValue(masterEdgeStateContexts, edgeId.masterEdge);
            if (map == null)
            {
                map = new DefaultKeyMap<EdgeStateKey, EdgeStateBase>();
                MapperExtensions.SetValue(masterEdgeStateContexts, edgeId.masterEdge, map);
            }
            var state = CreateEdgeState(edgeId, edge, sourcePort, targetPort);
            MapperExtensions.SetValue(map, new EdgeStateKey(edgeId), state);
        }

        /// <summary>
        /// Builds an edge state whose ends depend on the given master ports and the id's collapsed
        /// flags. With no master port, an end becomes a Dummy-kind DummyPort that wraps the edge's
        /// port and is owned by the current master node, or by that node's collapsed state when
        /// collapsed. A master port at an expanded end is used as is, with kind Master. A master
        /// port at a collapsed end is replaced by the collapsed node state's port state, with kind
        /// Folded.
        /// </summary>
        private EdgeStateBase CreateEdgeState(MasterEdgeState edgeId, IEdge edge, IPort masterSourcePort, IPort masterTargetPort)
        {
            IPort sourcePort;
            EdgePortKind sourceKind;
            if (masterSourcePort == null)
            {
                if (!edgeId.SourceIsCollapsed)
                {
                    sourcePort = new DummyPort(edge.SourcePort, edgeId.currentMasterSource);
                }
                else
                {
                    // The collapsed node state is created on demand, so the dummy port always has
                    // an owner to attach to.
                    var sourceState = GetOrCreateNodeState(new NodeKey(edgeId.currentMasterSource, true));
                    sourcePort = new DummyPort(edge.SourcePort, sourceState);
                }
                sourceKind = EdgePortKind.Dummy;
            }
            else if (!edgeId.SourceIsCollapsed)
            {
                sourcePort = masterSourcePort;
                sourceKind = EdgePortKind.Master;
            }
            else
            {
                sourceKind = EdgePortKind.Folded;
                var sourceState = GetOrCreateNodeState(new NodeKey(edgeId.currentMasterSource, true));
                // The port state comes from the collapsed node state, which was given the node's
                // ports when it was created.
                sourcePort = sourceState.GetPortState(masterSourcePort);
            }

            IPort targetPort;
            EdgePortKind targetKind;
            if (masterTargetPort == null)
            {
                if (!edgeId.TargetIsCollapsed)
                {
                    targetPort = new DummyPort(edge.TargetPort, edgeId.currentMasterTarget);
                }
                else
                {
                    var targetState = GetOrCreateNodeState(new NodeKey(edgeId.currentMasterTarget, true));
                    targetPort = new DummyPort(edge.TargetPort, targetState);
                }
                targetKind = EdgePortKind.Dummy;
            }
            else if (!edgeId.TargetIsCollapsed)
            {
                targetPort = masterTargetPort;
                targetKind = EdgePortKind.Master;
            }
            else
            {
                targetKind = EdgePortKind.Folded;
                var targetState = GetOrCreateNodeState(new NodeKey(edgeId.currentMasterTarget, true));
                targetPort = targetState.GetPortState(masterTargetPort);
            }

            // The state takes the given edge's tag and style, then one bend for each bend of the
            // edge with its location and tag, and one label for each label with its style, text,
            // parameter, preferred size and tag, in their current order.
            var state = new EdgeStateBase(this, edgeId.masterEdge, sourcePort, sourceKind, targetPort, targetKind, edge.Tag);
            state.SetStyle(edge.Style);
            foreach (var bend in edge.Bends)
            {
                state.AddBend(PointExtensions.ToPointD(bend.Location)).Tag = bend.Tag;
            }
            foreach (var label in edge.Labels)
            {
                state.AddLabel(label, label.Style, label.Text, label.LabelModelParameter, label.PreferredSize, label.Tag);
            }
            return state;
        }

        /// <summary>
        /// Returns the stored state for the id, creating first the per-edge map and then the state
        /// on first request. A new state is built from the master edge itself with no master ports,
        /// so both of its ends become dummy ports.
        /// </summary>
        private EdgeStateBase GetOrCreateEdgeState(MasterEdgeState edgeId)
        {
            var key = new EdgeStateKey(edgeId);
            var edge = edgeId.masterEdge;
            DefaultKeyMap<EdgeStateKey, EdgeStateBase> map = MapperExtensions.GetValue(masterEdgeStateContexts, edge);
            if (map == null)
            {
                map = new DefaultKeyMap<EdgeStateKey, EdgeStateBase>();
                MapperExtensions.SetValue(masterEdgeStateContexts, edge, map);
            }
            var state = MapperExtensions.GetValue(map, key);
            if (state == null)
            {
                state = CreateEdgeState(edgeId, edge, null, null);
                MapperExtensions.SetValue(map, key, state);
            }
            return state;
        }

        /// <summary>
        /// Recomputes the ends of an existing edge state for the id's current end nodes and
        /// collapsed flags, and does nothing when no state is stored. Master and Folded ends are
        /// chosen as in CreateEdgeState. With no master port, an end that is already a dummy port
        /// with the right owner is kept; otherwise the old port is wrapped in a new DummyPort owned
        /// by the current master node or its collapsed state.
        /// </summary>
        internal void UpdateEdgePorts(MasterEdgeState edgeId, IPort masterSourcePort, IPort masterTargetPort)
        {
            var key = new EdgeStateKey(edgeId);
            var edge = edgeId.masterEdge;
            DefaultKeyMap<EdgeStateKey, EdgeStateBase> map = MapperExtensions.GetValue(masterEdgeStateContexts, edge);
            if (map == null)
            {
                return;
            }
            var state = MapperExtensions.GetValue(map, key);
            if (state == null)
            {
                return;
            }

            IPort sourcePort;
            EdgePortKind sourceKind;
            if (masterSourcePort == null)
            {
                sourceKind = EdgePortKind.Dummy;
                if (state.GetSourcePortKind() == EdgePortKind.Dummy)
                {
                    if (!edgeId.SourceIsCollapsed)
                    {
                        // Keeping the existing dummy port when its owner already matches preserves
                        // the port object itself; otherwise the old port is wrapped in a new
                        // DummyPort with the new owner.
                        if (ReferenceEquals(state.SourcePort.Owner, edgeId.currentMasterSource))
                        {
                            sourcePort = state.SourcePort;
                        }
                        else
                        {
                            sourcePort = new DummyPort(state.SourcePort, edgeId.currentMasterSource);
                        }
                    }
                    else
                    {
                        var sourceState = GetOrCreateNodeState(new NodeKey(edgeId.currentMasterSource, true));
                        if (ReferenceEquals(state.SourcePort.Owner, sourceState))
                        {
                            sourcePort = state.SourcePort;
                        }
                        else
                        {
                            sourcePort = new DummyPort(state.SourcePort, sourceState);
                        }
                    }
                }
                else if (edgeId.SourceIsCollapsed)
                {
                    // The end was Master or Folded before and now has no master port, so a dummy
                    // port is made from the old port and attached to the collapsed state.
                    var sourceState = GetOrCreateNodeState(new NodeKey(edgeId.currentMasterSource, true));
                    sourcePort = new DummyPort(state.SourcePort, sourceState);
                }
                else
                {
                    // The same change for an expanded end, with the dummy port attached to the
                    // current master node.
                    sourcePort = new DummyPort(state.SourcePort, edgeId.currentMasterSource);
                }
            }
            else if (!edgeId.SourceIsCollapsed)
            {
                sourcePort = masterSourcePort;
                sourceKind = EdgePortKind.Master;
            }
            else
            {
                sourceKind = EdgePortKind.Folded;
                var sourceState = GetOrCreateNodeState(new NodeKey(edgeId.currentMasterSource, true));
                sourcePort = sourceState.GetPortState(masterSourcePort);
            }

            IPort targetPort;
            EdgePortKind targetKind;
            if (masterTargetPort == null)
            {
                targetKind = EdgePortKind.Dummy;
                if (state.GetTargetPortKind() == EdgePortKind.Dummy)
                {
                    if (!edgeId.TargetIsCollapsed)
                    {
                        if (ReferenceEquals(state.TargetPort.Owner, edgeId.currentMasterTarget))
                        {
                            targetPort = state.TargetPort;
                        }
                        else
                        {
                            targetPort = new DummyPort(state.TargetPort, edgeId.currentMasterTarget);
                        }
                    }
                    else
                    {
                        var targetState = GetOrCreateNodeState(new NodeKey(edgeId.currentMasterTarget, true));
                        if (ReferenceEquals(state.TargetPort.Owner, targetState))
                        {
                            targetPort = state.TargetPort;
                        }
                        else
                        {
                            targetPort = new DummyPort(state.TargetPort, targetState);
                        }
                    }
                }
                else if (!edgeId.TargetIsCollapsed)
                {
                    targetPort = new DummyPort(state.TargetPort, edgeId.currentMasterTarget);
                }
                else
                {
                    var targetState = GetOrCreateNodeState(new NodeKey(edgeId.currentMasterTarget, true));
                    targetPort = new DummyPort(state.TargetPort, targetState);
                }
            }
            else if (!edgeId.TargetIsCollapsed)
            {
                targetPort = masterTargetPort;
                targetKind = EdgePortKind.Master;
            }
            else
            {
                targetKind = EdgePortKind.Folded;
                var targetState = GetOrCreateNodeState(new NodeKey(edgeId.currentMasterTarget, true));
                targetPort = targetState.GetPortState(masterTargetPort);
            }

            // Both ends are replaced together with their kinds, so the kinds reported later match
            // the ports that were set.
            state.SetPorts(sourcePort, sourceKind, targetPort, targetKind);
        }

        /// <summary>
        /// Each master node owns a small map keyed by NodeStateKey, which carries only the
        /// collapsed flag, so a node has at most two states, one for false and one for true. The
        /// map and the state are each created on first request, and later calls return the same
        /// objects.
        /// </summary>
        private MasterNodeState GetOrCreateNodeState(NodeKey nodeId)
        {
            var key = new NodeStateKey(nodeId);
            var node = nodeId.MasterNode;
            DefaultKeyMap<NodeStateKey, MasterNodeState> map = MapperExtensions.GetValue(masterStateContexts, node);
            if (map == null)
            {
                map = new DefaultKeyMap<NodeStateKey, MasterNodeState>();
                MapperExtensions.SetValue(masterStateContexts, node, map);
            }
            var state = MapperExtensions.GetValue(map, key);
            if (state == null)
            {
                state = CreateNodeState(nodeId);
                MapperExtensions.SetValue(map, key, state);
            }
            return state;
        }

        /// <summary>
        /// Seeds a new state from the master node as it is now: its layout, its style, each label
        /// with style, text, parameter, preferred size and tag, and each port. Changes made to the
        /// master node after this point are not copied in by this method.
        /// </summary>
        private MasterNodeState CreateNodeState(NodeKey nodeId)
        {
            var node = nodeId.MasterNode;
            var state = new MasterNodeState(node, this);
            zaldaNia.Canvas.Geometry.IRectangle layout = node.Layout;
            state.SetLayout(RectangleExtensions.ToRectD(layout));
            state.SetStyle(node.Style);
            foreach (var label in node.Labels)
            {
                state.AddLabel(label, label.Style, label.Text, label.LabelModelParameter, label.PreferredSize, label.Tag);
            }
            foreach (var port in node.Ports)
            {
                state.AddPort(port);
            }
            return state;
        }

        /// <summary>
        /// Creates the node state if needed and finds the label by position alone, so the index
        /// must match the state's current label order; the entry is cast to LabelState.
        /// </summary>
        private LabelState GetNodeLabel(NodeLabelDataId labelId)
        {
            return (LabelState) GetOrCreateNodeState(labelId.Owner).Labels[labelId.Index];
        }

        /// <summary>
        /// Returns the end's port only when it is a DummyPort. For ends holding any other port the
        /// result is null, and the port setters below then only notify the views.
        /// </summary>
        [CanBeNull]
        private DummyPort GetEdgePort(MasterEdgeEnd edgeEnd)
        {
            var state = GetOrCreateEdgeState(edgeEnd.Owner);
            IPort port = edgeEnd.IsSource ? state.SourcePort : state.TargetPort;
            return port as DummyPort;
        }

        /// <summary>
        /// AtDummy picks the node state, collapsed or not, from which the port state for the master
        /// port is taken; that node state is created when missing.
        /// </summary>
        private NodePortState GetNodePort(EdgePortState portId)
        {
            var port = portId.MasterPort;
            var node = (INode) port.Owner;
            var key = new NodeKey(node, portId.AtDummy);
            var state = GetOrCreateNodeState(key);
            return state.GetPortState(port);
        }

        /// <summary>
        /// The bend is found by index in the edge state, which is created if needed, and cast to
        /// BendState.
        /// </summary>
        private BendState GetBend(BendDataId bendId)
        {
            var state = GetOrCreateEdgeState(bendId.Owner);
            return (BendState) state.Bends[bendId.Index];
        }

        private LabelState GetEdgeLabel(EdgeLabelDataId labelId)
        {
            return (LabelState) GetOrCreateEdgeState(labelId.Owner).Labels[labelId.Index];
        }

        /// <summary>
        /// Inserts a bend into the edge state and tells the views. When addUndo is set and an undo
        /// manager exists, an AddBendEdit holding the id and location is recorded, so undo removes
        /// the bend at the same index and redo inserts it again.
        /// </summary>
        internal BendState AddBend(BendDataId bendId, PointD location, bool addUndo)
        {
            var bend = AddBendCore(bendId, location);
            if (addUndo)
            {
                var undoManager = GetUndoEngine();
                if (undoManager != null)
                {
                    undoManager.AddUnit(new AddBendEdit(this, bendId, location));
                }
            }
            return bend;
        }

        /// <summary>
        /// The index from bendId is the insertion position, and the views receive the same id and
        /// location, so the state and the views keep the same bend order.
        /// </summary>
        private BendState AddBendCore(BendDataId bendId, PointD location)
        {
            var state = GetOrCreateEdgeState(bendId.Owner);
            var bend = state.InsertBend(bendId.Index, location);
            foreach (var view in GetViews())
            {
                view.OnBendAdded(bendId, location);
            }
            return bend;
        }

        /// <summary>
        /// Appends a label to the node state and returns its index; the undo unit gets that index,
        /// so undo removes exactly that label.
        /// </summary>
        internal int AddLabel(NodeKey nodeId, ILabelStyle style, string text, ILabelModelParameter parameter, SizeD preferredSize, object tag, bool addUndo)
        {
            int index = AddLabelCore(nodeId, style, text, parameter, preferredSize, tag);
            if (addUndo)
            {
                var undoManager = GetUndoEngine();
                if (undoManager != null)
                {
                    undoManager.AddUnit(new AddLabelEdit(this, nodeId, style, text, parameter, preferredSize, index, tag));
                }
            }
            return index;
        }

        /// <summary>
        /// Edge counterpart of the method above; here the undo unit is an AddFoldedLabelEdit.
        /// </summary>
        internal int AddLabel(MasterEdgeState edgeId, ILabelStyle style, string text, ILabelModelParameter parameter, SizeD preferredSize, object tag, bool addUndo)
        {
            int index = AddLabelCore(edgeId, style, text, parameter, preferredSize, tag);
            if (addUndo)
            {
                var undoManager = GetUndoEngine();
                if (undoManager != null)
                {
                    undoManager.AddUnit(new AddFoldedLabelEdit(this, edgeId, style, text, parameter, preferredSize, index, tag));
                }
            }
            return index;
        }

        /// <summary>
        /// The label is always appended, with null as the first argument where CreateNodeState
        /// passes the master label.
        /// </summary>
        private int AddLabelCore(NodeKey nodeId, ILabelStyle style, string text, ILabelModelParameter parameter, SizeD preferredSize, object tag)
        {
            var state = GetOrCreateNodeState(nodeId);
            state.AddLabel(null, style, text, parameter, preferredSize, tag);
            foreach (var view in GetViews())
            {
                view.OnLabelAdded(nodeId, style, text, parameter, preferredSize, tag);
            }
            // The new label is the last one, so its index is Count - 1; with two labels already
            // present, it gets index 2.
            return state.Labels.Count - 1;
        }

        private int AddLabelCore(MasterEdgeState edgeId, ILabelStyle style, string text, ILabelModelParameter parameter, SizeD preferredSize, object tag)
        {
            var state = GetOrCreateEdgeState(edgeId);
            state.AddLabel(null, style, text, parameter, preferredSize, tag);
            foreach (var view in GetViews())
            {
                view.OnLabelAdded(edgeId, style, text, parameter, preferredSize, tag);
            }
            return state.Labels.Count - 1;
        }

        /// <summary>
        /// Removes the bend first and only then reads its location for the undo unit, so bend must
        /// not be null when an undo unit is recorded.
        /// </summary>
        internal void RemoveBend(BendDataId bendId, IBend bend, bool addUndo)
        {
            RemoveBendCore(bendId);
            if (addUndo)
            {
                var undoManager = GetUndoEngine();
                if (undoManager != null)
                {
                    undoManager.AddUnit(new RemoveBendEdit(this, bendId, PointExtensions.ToPointD(bend.Location)));
                }
            }
        }

        /// <summary>
        /// The undo unit stores the removed label's style, text, parameter, size and tag but not
        /// its index; undoing appends the label at the end, which may differ from the position it
        /// had.
        /// </summary>
        internal void RemoveLabel(NodeLabelDataId labelId, ILabel label, bool addUndo)
        {
            RemoveLabelCore(labelId);
            if (addUndo)
            {
                var undoManager = GetUndoEngine();
                if (undoManager != null)
                {
                    var size = label.PreferredSize;
                    undoManager.AddUnit(new RemoveLabelEdit(this, labelId.Owner, label.Style, label.Text, label.LabelModelParameter, size, label.Tag));
                }
            }
        }

        internal void RemoveFoldedLabel(EdgeLabelDataId labelId, ILabel label, bool addUndo)
        {
            RemoveLabelCore(labelId);
            if (addUndo)
            {
                var undoManager = GetUndoEngine();
                if (undoManager != null)
                {
                    var size = label.PreferredSize;
                    undoManager.AddUnit(new RemoveFoldedLabelEdit(this, labelId.Owner, label.Style, label.Text, label.LabelModelParameter, size, label.Tag));
                }
            }
        }

        /// <summary>
        /// The state is created if needed before the bend at bendId.Index is removed; the views
        /// then get the same id.
        /// </summary>
        private void RemoveBendCore(BendDataId bendId)
        {
            GetOrCreateEdgeState(bendId.Owner).RemoveBend(bendId.Index);
            foreach (var view in GetViews())
            {
                view.OnBendRemoved(bendId);
            }
        }

        private void RemoveLabelCore(NodeLabelDataId labelId)
        {
            GetOrCreateNodeState(labelId.Owner).RemoveLabel(labelId.Index);
            foreach (var view in GetViews())
            {
                view.OnLabelRemoved(labelId);
            }
        }

        private void RemoveLabelCore(EdgeLabelDataId labelId)
        {
            GetOrCreateEdgeState(labelId.Owner).RemoveLabel(labelId.Index);
            foreach (var view in GetViews())
            {
                view.OnLabelRemoved(labelId);
            }
        }

        /// <summary>
        /// Reads the current bounds, creating the state if needed, and copies them into a new
        /// RectD, so the old value used for comparison and undo is kept apart from the state's
        /// layout object.
        /// </summary>
        internal void SetNodeBounds(NodeKey nodeId, RectD bounds, bool addUndo)
        {
            var layout = GetOrCreateNodeState(nodeId).Layout;
            var oldBounds = new RectD(layout.X, layout.Y, layout.Width, layout.Height);
            // The lambda captures nodeId, so the ValueUndoUnit can later reapply either bounds
            // through SetNodeBoundsCore.
            SetValue<RectD>("Set Node Bounds", value => SetNodeBoundsCore(nodeId, value), oldBounds, bounds, addUndo);
        }

        private void SetNodeBoundsCore(NodeKey nodeId, RectD bounds)
        {
            GetOrCreateNodeState(nodeId).SetLayout(bounds);
            foreach (var view in GetViews())
            {
                view.OnNodeBoundsChanged(nodeId, bounds);
            }
        }

        internal void SetBendLocation(BendDataId bendId, PointD location, bool addUndo)
        {
            // The bend is resolved by index before the change, which gives the old location for
            // the equality test and for undo.
            var oldLocation = GetBend(bendId).GetLocation();
            SetValue<PointD>("Set Bend Location", value => SetBendLocationCore(bendId, value), oldLocation, location, addUndo);
        }

        private void SetBendLocationCore(BendDataId bendId, PointD location)
        {
            GetBend(bendId).SetLocation(location);
            foreach (var view in GetViews())
            {
                view.OnBendLocationChanged(bendId, location);
            }
        }

        internal void SetLabelText(NodeLabelDataId labelId, string text, bool addUndo)
        {
            var oldText = GetNodeLabel(labelId).Text;
            SetValue<string>("Set Label Text", value => SetLabelTextCore(labelId, value), oldText, text, addUndo);
        }

        /// <summary>
        /// Shared setter for all value edits. When the old and new values are equal by
        /// object.Equals, nothing happens: no view is told and no undo unit is recorded. Otherwise
        /// the setter is applied first and then, if requested and an undo manager exists, a
        /// ValueUndoUnit with both values and the same setter is recorded, so undo and redo go
        /// through the Core method and notify the views again.
        /// </summary>
        private void SetValue<T>(string name, ValueUndoUnit<T>.Setter setter, T oldValue, T newValue, bool addUndo)
        {
            if (!object.Equals(oldValue, newValue))
            {
                setter(newValue);
                if (addUndo)
                {
                    var undoManager = GetUndoEngine();
                    if (undoManager != null)
                    {
                        undoManager.AddUnit(new ValueUndoUnit<T>(name, setter, oldValue, newValue));
                    }
                }
            }
        }

        /// <summary>
        /// Each Core method changes the state and then notifies every live view; it records no undo
        /// itself, which is why the undo units call these methods.
        /// </summary>
        private void SetLabelTextCore(NodeLabelDataId labelId, string text)
        {
            GetNodeLabel(labelId).SetText(text);
            foreach (var view in GetViews())
            {
                view.OnLabelTextChanged(labelId, text);
            }
        }

        internal void SetFoldedLabelText(EdgeLabelDataId labelId, string text, bool addUndo)
        {
            var oldText = GetEdgeLabel(labelId).Text;
            SetValue<string>("Set Label Text", value => SetFoldedLabelTextCore(labelId, value), oldText, text, addUndo);
        }

        private void SetFoldedLabelTextCore(EdgeLabelDataId labelId, string text)
        {
            GetEdgeLabel(labelId).SetText(text);
            foreach (var view in GetViews())
            {
                view.OnLabelTextChanged(labelId, text);
            }
        }

        internal void SetLabelParameter(NodeLabelDataId labelId, ILabelModelParameter parameter, bool addUndo)
        {
            var oldParameter = GetNodeLabel(labelId).LabelModelParameter;
            SetValue<ILabelModelParameter>("Set Label Parameter", value => SetLabelParameterCore(labelId, value), oldParameter, parameter, addUndo);
        }

        private void SetLabelParameterCore(NodeLabelDataId labelId, ILabelModelParameter parameter)
        {
            GetNodeLabel(labelId).SetLabelModelParameter(parameter);
            foreach (var view in GetViews())
            {
                view.OnLabelParameterChanged(labelId, parameter);
            }
        }

        internal void SetFoldedLabelParameter(EdgeLabelDataId labelId, ILabelModelParameter parameter, bool addUndo)
        {
            var oldParameter = GetEdgeLabel(labelId).LabelModelParameter;
            SetValue<ILabelModelParameter>("Set Label Parameter", value => SetFoldedLabelParameterCore(labelId, value), oldParameter, parameter, addUndo);
        }

        private void SetFoldedLabelParameterCore(EdgeLabelDataId labelId, ILabelModelParameter parameter)
        {
            GetEdgeLabel(labelId).SetLabelModelParameter(parameter);
            foreach (var view in GetViews())
            {
                view.OnLabelParameterChanged(labelId, parameter);
            }
        }

        internal void SetFoldedLabelTag(EdgeLabelDataId labelId, object tag, bool addUndo)
        {
            var oldTag = GetEdgeLabel(labelId).Tag;
            SetValue<object>("Set Label Tag", value => SetFoldedLabelTagCore(labelId, value), oldTag, tag, addUndo);
        }

        private void SetFoldedLabelTagCore(EdgeLabelDataId labelId, object tag)
        {
            GetEdgeLabel(labelId).Tag = tag;
            foreach (var view in GetViews())
            {
                view.OnLabelTagChanged(labelId, tag);
            }
        }

        internal void SetLabelTag(NodeLabelDataId labelId, object tag, bool addUndo)
        {
            var oldTag = GetNodeLabel(labelId).Tag;
            SetValue<object>("Set Label Tag", value => SetLabelTagCore(labelId, value), oldTag, tag, addUndo);
        }

        private void SetLabelTagCore(NodeLabelDataId labelId, object tag)
        {
            GetNodeLabel(labelId).Tag = tag;
            foreach (var view in GetViews())
            {
                view.OnLabelTagChanged(labelId, tag);
            }
        }

        internal void SetLabelStyle(NodeLabelDataId labelId, ILabelStyle style, bool addUndo)
        {
            var oldStyle = GetNodeLabel(labelId).Style;
            SetValue<ILabelStyle>("Set Label Style", value => SetLabelStyleCore(labelId, value), oldStyle, style, addUndo);
        }

        private void SetLabelStyleCore(NodeLabelDataId labelId, ILabelStyle style)
        {
            GetNodeLabel(labelId).SetStyle(style);
            foreach (var view in GetViews())
            {
                view.OnLabelStyleChanged(labelId, style);
            }
        }

        internal void SetFoldedLabelStyle(EdgeLabelDataId labelId, ILabelStyle style, bool addUndo)
        {
            var oldStyle = GetEdgeLabel(labelId).Style;
            SetValue<ILabelStyle>("Set Label Style", value => SetFoldedLabelStyleCore(labelId, value), oldStyle, style, addUndo);
        }

        private void SetFoldedLabelStyleCore(EdgeLabelDataId labelId, ILabelStyle style)
        {
            GetEdgeLabel(labelId).SetStyle(style);
            foreach (var view in GetViews())
            {
                view.OnLabelStyleChanged(labelId, style);
            }
        }

        internal void SetLabelPreferredSize(NodeLabelDataId labelId, SizeD size, bool addUndo)
        {
            var oldSize = GetNodeLabel(labelId).PreferredSize;
            // The old size is copied into a new SizeD for the comparison and for the undo unit.
            SetValue<SizeD>("Set Preferred Size", value => SetLabelPreferredSizeCore(labelId, value), new SizeD(oldSize.Width, oldSize.Height), size, addUndo);
        }

        private void SetLabelPreferredSizeCore(NodeLabelDataId labelId, SizeD size)
        {
            GetNodeLabel(labelId).SetPreferredSize(size);
            foreach (var view in GetViews())
            {
                view.OnLabelPreferredSizeChanged(labelId, size);
            }
        }

        internal void SetFoldedLabelPreferredSize(EdgeLabelDataId labelId, SizeD size, bool addUndo)
        {
            var oldSize = GetEdgeLabel(labelId).PreferredSize;
            SetValue<SizeD>("Set Preferred Size", value => SetFoldedLabelPreferredSizeCore(labelId, value), new SizeD(oldSize.Width, oldSize.Height), size, addUndo);
        }

        private void SetFoldedLabelPreferredSizeCore(EdgeLabelDataId labelId, SizeD size)
        {
            GetEdgeLabel(labelId).SetPreferredSize(size);
            foreach (var view in GetViews())
            {
                view.OnLabelPreferredSizeChanged(labelId, size);
            }
        }

        /// <summary>
        /// When the end has no dummy port, the change only reaches the views, with no comparison
        /// and no undo; otherwise it goes through SetValue against the dummy port's current style.
        /// </summary>
        internal void SetPortStyle(MasterEdgeEnd edgeEnd, IPortStyle style, bool addUndo)
        {
            var port = GetEdgePort(edgeEnd);
            if (port == null)
            {
                SetPortStyleCore(edgeEnd, style);
                return;
            }
            var oldStyle = port.Style;
            SetValue<IPortStyle>("Set Port Style", value => SetPortStyleCore(edgeEnd, value), oldStyle, style, addUndo);
        }

        /// <summary>
        /// Looks the port up again at call time, so undo and redo act on whatever port the end
        /// holds when they run.
        /// </summary>
        private void SetPortStyleCore(MasterEdgeEnd edgeEnd, IPortStyle style)
        {
            var port = GetEdgePort(edgeEnd);
            if (port != null)
            {
                ((PortState) port).SetStyle(style);
            }
            foreach (var view in GetViews())
            {
                view.OnPortStyleChanged(edgeEnd, style);
            }
        }

        /// <summary>
        /// Folded node ports always go through SetValue; the port state's node state is created
        /// when missing.
        /// </summary>
        internal void SetFoldedPortStyle(EdgePortState portId, IPortStyle style, bool addUndo)
        {
            var oldStyle = GetNodePort(portId).Style;
            SetValue<IPortStyle>("Set Port Style", value => SetFoldedPortStyleCore(portId, value), oldStyle, style, addUndo);
        }

        private void SetFoldedPortStyleCore(EdgePortState portId, IPortStyle style)
        {
            GetNodePort(portId).SetStyle(style);
            foreach (var view in GetViews())
            {
                view.OnPortStyleChanged(portId, style);
            }
        }

        internal void SetNodeStyle(NodeKey nodeId, INodeStyle style, bool addUndo)
        {
            var oldStyle = GetOrCreateNodeState(nodeId).Style;
            SetValue<INodeStyle>("Set Node Style", value => SetNodeStyleCore(nodeId, value), oldStyle, style, addUndo);
        }

        private void SetNodeStyleCore(NodeKey nodeId, INodeStyle style)
        {
            GetOrCreateNodeState(nodeId).SetStyle(style);
            foreach (var view in GetViews())
            {
                view.OnNodeStyleChanged(nodeId, style);
            }
        }

        internal void SetEdgeStyle(MasterEdgeState edgeId, IEdgeStyle style, bool addUndo)
        {
            var oldStyle = GetOrCreateEdgeState(edgeId).Style;
            SetValue<IEdgeStyle>("Set Edge Style", value => SetEdgeStyleCore(edgeId, value), oldStyle, style, addUndo);
        }

        private void SetEdgeStyleCore(MasterEdgeState edgeId, IEdgeStyle style)
        {
            GetOrCreateEdgeState(edgeId).SetStyle(style);
            foreach (var view in GetViews())
            {
                view.OnEdgeStyleChanged(edgeId, style);
            }
        }

        internal void SetEdgeTag(MasterEdgeState edgeId, object tag, bool addUndo)
        {
            var oldTag = GetOrCreateEdgeState(edgeId).Tag;
            SetValue<object>("Set Tag", value => SetEdgeTagCore(edgeId, value), oldTag, tag, addUndo);
        }

        private void SetEdgeTagCore(MasterEdgeState edgeId, object tag)
        {
            GetOrCreateEdgeState(edgeId).Tag = tag;
            foreach (var view in GetViews())
            {
                view.OnEdgeTagChanged(edgeId, tag);
            }
        }

        /// <summary>
        /// Same structure as SetPortStyle: without a dummy port, only the views are told.
        /// </summary>
        internal void SetPortLocation(MasterEdgeEnd edgeEnd, IPortLocationModelParameter parameter, bool addUndo)
        {
            var port = GetEdgePort(edgeEnd);
            if (port == null)
            {
                SetPortLocationCore(edgeEnd, parameter);
                return;
            }
            var oldParameter = port.LocationModelParameter;
            SetValue<IPortLocationModelParameter>("Set Port Location", value => SetPortLocationCore(edgeEnd, value), oldParameter, parameter, addUndo);
        }

        private void SetPortLocationCore(MasterEdgeEnd edgeEnd, IPortLocationModelParameter parameter)
        {
            var port = GetEdgePort(edgeEnd);
            if (port != null)
            {
                ((PortState) port).SetLocationParameter(parameter);
            }
            foreach (var view in GetViews())
            {
                view.OnPortLocationChanged(edgeEnd, parameter);
            }
        }

        internal void SetPortTag(MasterEdgeEnd edgeEnd, object tag, bool addUndo)
        {
            var port = GetEdgePort(edgeEnd);
            if (port == null)
            {
                SetPortTagCore(edgeEnd, tag);
                return;
            }
            var oldTag = port.Tag;
            SetValue<object>("Set Port Tag", value => SetPortTagCore(edgeEnd, value), oldTag, tag, addUndo);
        }

        private void SetPortTagCore(MasterEdgeEnd edgeEnd, object tag)
        {
            var port = GetEdgePort(edgeEnd);
            if (port != null)
            {
                port.Tag = tag;
            }
            foreach (var view in GetViews())
            {
                view.OnPortTagChanged(edgeEnd, tag);
            }
        }

        internal void SetFoldedPortLocation(EdgePortState portId, IPortLocationModelParameter parameter, bool addUndo)
        {
            var oldParameter = GetNodePort(portId).LocationModelParameter;
            SetValue<IPortLocationModelParameter>("Set Port Location", value => SetFoldedPortLocationCore(portId, value), oldParameter, parameter, addUndo);
        }

        private void SetFoldedPortLocationCore(EdgePortState portId, IPortLocationModelParameter parameter)
        {
            GetNodePort(portId).SetLocationParameter(parameter);
            foreach (var view in GetViews())
            {
                view.OnPortLocationChanged(portId, parameter);
            }
        }

        internal void SetFoldedPortTag(EdgePortState portId, object tag, bool addUndo)
        {
            var oldTag = GetNodePort(portId).Tag;
            SetValue<object>("Set Tag", value => SetFoldedPortTagCore(portId, value), oldTag, tag, addUndo);
        }

        /// <summary>
        /// Besides the port state, the tag is also written to the master port itself.
        /// </summary>
        private void SetFoldedPortTagCore(EdgePortState portId, object tag)
        {
            GetNodePort(portId).Tag = tag;
            portId.MasterPort.Tag = tag;
            foreach (var view in GetViews())
            {
                view.OnPortTagChanged(portId, tag);
            }
        }

        /// <summary>
        /// Gets or creates the state for the same end nodes and flags but with edge as the master
        /// edge, then stores that same state object in the map of edgeId's master edge. Both master
        /// edges then refer to one shared state under equal keys, so edits through either id reach
        /// it.
        /// </summary>
        internal void RegisterEdgeState(MasterEdgeState edgeId, IEdge edge)
        {
            var state = GetOrCreateEdgeState(new MasterEdgeState(edge, edgeId.currentMasterSource, edgeId.sourceCollapsed, edgeId.currentMasterTarget, edgeId.targetCollapsed));
            var key = new EdgeStateKey(edgeId);
            var masterEdge = edgeId.masterEdge;
            DefaultKeyMap<EdgeStateKey, EdgeStateBase> map = MapperExtensions.GetValue(masterEdgeStateContexts, masterEdge);
            if (map == null)
            {
                map = new DefaultKeyMap<EdgeStateKey, EdgeStateBase>();
                MapperExtensions.SetValue(masterEdgeStateContexts, masterEdge, map);
            }
            MapperExtensions.SetValue(map, key, state);
        }

        internal void RemoveFoldedEdge(MasterEdgeState edgeId)
        {
            var edge = edgeId.masterEdge;
            IRemovableMap<EdgeStateKey, EdgeStateBase> map = MapperExtensions.GetValue(masterEdgeStateContexts, edge);
            if (map != null)
            {
                var key = new EdgeStateKey(edgeId);
                var state = map[key];
                // The entry is removed before a clone is stored under the same key, so the map
                // ends up with a new object whose main edge is the master edge, and holders of the
                // old state object no longer share it with the map.
                map.RemoveValue(key);
                if (state != null)
                {
                    var copy = state.Clone();
                    copy.SetMainEdge(edgeId.masterEdge);
                    map[key] = copy;
                }
            }
        }

        /// <summary>
        /// Same replacement as RemoveFoldedEdge, but the entry is left alone when it is missing or
        /// already names the master edge as its main edge.
        /// </summary>
        internal void RemoveFoldedEdgeTarget(MasterEdgeState edgeId)
        {
            var edge = edgeId.masterEdge;
            IRemovableMap<EdgeStateKey, EdgeStateBase> map = MapperExtensions.GetValue(masterEdgeStateContexts, edge);
            if (map != null)
            {
                var key = new EdgeStateKey(edgeId);
                var state = map[key];
                if (state != null && state.GetMainEdge() != edgeId.masterEdge)
                {
                    var copy = state.Clone();
                    copy.SetMainEdge(edgeId.masterEdge);
                    map[key] = copy;
                }
            }
        }

        /// <summary>
        /// Maps a location to coordinates relative to bounds: 0 at the left or top edge and 1 at
        /// the right or bottom. A zero width or height gives 0.5 on that axis instead of a division
        /// by zero. For bounds at (10, 20) with size 200 by 0 and location (60, 25), X is (60 - 10)
        /// / 200 = 0.25 and Y is 0.5. Points outside the bounds give values below 0 or above 1.
        /// </summary>
        internal static PointD ToRelativePoint(zaldaNia.Canvas.Geometry.IRectangle bounds, PointD location)
        {
            var result = default(PointD);
            if (bounds.Width != 0d)
            {
                result.X = (location.X - bounds.X) / bounds.Width;
            }
            else
            {
                result.X = 0.5;
            }
            if (bounds.Height != 0d)
            {
                result.Y = (location.Y - bounds.Y) / bounds.Height;
            }
            else
            {
                result.Y = 0.5;
            }
            return result;
        }

        /// <summary>
        /// Drops only the entry for this id's key; the per-edge map stays, even when it becomes
        /// empty.
        /// </summary>
        internal void RemoveEdgeState(MasterEdgeState edgeId)
        {
            DefaultKeyMap<EdgeStateKey, EdgeStateBase> map = MapperExtensions.GetValue(masterEdgeStateContexts, edgeId.masterEdge);
            if (map != null)
            {
                map.RemoveValue(new EdgeStateKey(edgeId));
            }
        }

        /// <summary>
        /// Routes a style change for an edge end by its kind: Master ends are changed on the master
        /// graph directly, Dummy ends through SetPortStyle and Folded ends through
        /// SetFoldedPortStyle. Only the last two use addUndo, and any other kind throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        internal void SetEdgePortStyle(MasterEdgeState edgeId, bool source, EdgePortKind kind, IPortStyle style, bool addUndo)
        {
            switch (kind)
            {
                case EdgePortKind.Master:
                    var port = source ? edgeId.masterEdge.SourcePort : edgeId.masterEdge.TargetPort;
                    MasterGraphInstance.SetStyle(port, style);
                    return;
                case EdgePortKind.Dummy:
                    SetPortStyle(edgeId.CreateEndState(source), style, addUndo);
                    return;
                case EdgePortKind.Folded:
                    SetFoldedPortStyle(edgeId.GetPortState(source), style, addUndo);
                    return;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Same routing for tags; a Master end's tag is set directly on the master port.
        /// </summary>
        internal void SetEdgePortTag(MasterEdgeState edgeId, bool source, EdgePortKind kind, object tag, bool addUndo)
        {
            switch (kind)
            {
                case EdgePortKind.Master:
                    var port = source ? edgeId.masterEdge.SourcePort : edgeId.masterEdge.TargetPort;
                    port.Tag = tag;
                    return;
                case EdgePortKind.Dummy:
                    SetPortTag(edgeId.CreateEndState(source), tag, addUndo);
                    return;
                case EdgePortKind.Folded:
                    SetFoldedPortTag(edgeId.GetPortState(source), tag, addUndo);
                    return;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Same routing for location parameters; a Master end is changed through the master graph.
        /// </summary>
        internal void SetEdgePortLocation(MasterEdgeState edgeId, bool source, EdgePortKind kind, IPortLocationModelParameter parameter, bool addUndo)
        {
            switch (kind)
            {
                case EdgePortKind.Master:
                    var port = source ? edgeId.masterEdge.SourcePort : edgeId.masterEdge.TargetPort;
                    MasterGraphInstance.SetPortLocationParameter(port, parameter);
                    return;
                case EdgePortKind.Dummy:
                    SetPortLocation(edgeId.CreateEndState(source), parameter, addUndo);
                    return;
                case EdgePortKind.Folded:
                    SetFoldedPortLocation(edgeId.GetPortState(source), parameter, addUndo);
                    return;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// In one pass, removes every reference to view and every reference whose view has been
        /// collected. After RemoveAt the index steps back, so the element that moved into slot i is
        /// checked too: removing at 1 in [a, b, c] makes c the new element 1, and it is examined
        /// next.
        /// </summary>
        internal void UnregisterView(GroupedGraphView view)
        {
            for (int i = 0; i < views.Count; i++)
            {
                var reference = views[i];
                if (!reference.IsAlive || reference.Target == view)
                {
                    views.RemoveAt(i);
                    i--;
                }
            }
        }

        internal static readonly string DefaultViewId = "view";

        /// <summary>
        /// Subscribes to the master graph, its change reporters and the hierarchy for a manager it
        /// references only weakly, so the subscriptions do not keep the manager alive. If a graph
        /// or hierarchy event arrives after the manager has been collected, its handler removes
        /// this listener's handlers from the sender. The reporter callbacks carry no sender and
        /// just do nothing in that case.
        /// </summary>
        private sealed class MasterGraphListener
        {
            private readonly WeakReference manager;

            internal MasterGraphListener(FoldingManager manager)
            {
                this.manager = new WeakReference(manager);
            }

            FoldingManager GetManager()
            {
                return (FoldingManager) manager.Target;
            }

            internal void AddListeners(IGraph masterGraph, IHierarchy<INode> masterHierarchy)
            {
                // The six change reporters are fetched from the graph's lookup with GetRequired;
                // their callbacks carry the changed item rather than a sender.
                LookupExtensions.GetRequired<GroupBoundsModel>(masterGraph).BoundsChanged += HandleNodeBoundsChanged;
                LookupExtensions.GetRequired<TagChangeReporter>(masterGraph).TagChanged += HandleTagChanged;
                LookupExtensions.GetRequired<LabelTextChangeReporter>(masterGraph).TextChanged += HandleLabelTextChanged;
                LookupExtensions.GetRequired<BendLocationChangeReporter>(masterGraph).LocationChanged += HandleBendLocationChanged;
                LookupExtensions.GetRequired<LabelSizeChangeReporter>(masterGraph).PreferredSizeChanged += HandleLabelPreferredSizeChanged;
                LookupExtensions.GetRequired<PortLocationChangeReporter>(masterGraph).LocationModelParameterChanged += HandlePortLocationModelParameterChanged;
                // The hierarchy events belong to the hierarchy object, so they are detached
                // separately by RemoveHierarchyListeners.
                masterHierarchy.ItemMoved += HandleItemMoved;
                masterHierarchy.ItemRemoved += HandleItemRemoved;
                masterHierarchy.ItemChanged += HandleItemChanged;
                masterGraph.NodeChanged += HandleMasterNodeChanged;
                masterGraph.NodeCreated += HandleMasterNodeCreated;
                masterGraph.NodeRemoved += HandleMasterNodeRemoved;
                masterGraph.EdgeChanged += HandleMasterEdgeChanged;
                masterGraph.EdgeCreated += HandleMasterEdgeCreated;
                masterGraph.EdgeRemoved += HandleMasterEdgeRemoved;
                masterGraph.PortChanged += HandleMasterPortChanged;
                masterGraph.PortAdded += HandleMasterPortAdded;
                masterGraph.PortRemoved += HandleMasterPortRemoved;
                masterGraph.LabelChanged += HandleMasterLabelChanged;
                masterGraph.LabelAdded += HandleMasterLabelAdded;
                masterGraph.LabelRemoved += HandleMasterLabelRemoved;
                masterGraph.BendChanged += HandleMasterBendChanged;
                masterGraph.BendAdded += HandleMasterBendAdded;
                masterGraph.BendRemoved += HandleMasterBendRemoved;
                masterGraph.DisplaysInvalidated += HandleDisplaysInvalidated;
            }

            /// <summary>
            /// Each graph handler forwards to the manager if it still exists; otherwise it detaches
            /// all graph handlers from the sending graph, so later events stop reaching this
            /// listener.
            /// </summary>
            void HandleMasterBendRemoved(object sender, ItemEventArgs<IBend> evt)
            {
                var g = GetManager();
                if (g != null)
                {
                    g.OnMasterBendRemoved(sender, evt);
                    return;
                }
                RemoveGraphListeners(sender);
            }

            void HandleDisplaysInvalidated(object sender, EventArgs evt)
            {
                var g = GetManager();
                if (g != null)
                {
                    g.OnMasterDisplaysInvalidated(sender, evt);
                    return;
                }
                RemoveGraphListeners(sender);
            }

            void HandleMasterBendAdded(object sender, ItemEventArgs<IBend> evt)
            {
                var g = GetManager();
                if (g != null)
                {
                    g.OnMasterBendAdded(sender, evt);
                    return;
                }
                RemoveGraphListeners(sender);
            }

            /// <summary>
            /// While the manager lives, this event is ignored; once the manager is gone, it
            /// triggers detaching like the other graph handlers.
            /// </summary>
            void HandleMasterBendChanged(object sender, ItemEventArgs<IBend> evt)
            {
                var g = GetManager();
                if (g != null)
                {
                    return;
                }
                RemoveGraphListeners(sender);
            }

            void HandleMasterLabelRemoved(object sender, ItemEventArgs<ILabel> evt)
            {
                var g = GetManager();
                if (g != null)
                {
                    g.OnMasterLabelRemoved(sender, evt);
                    return;
                }
                RemoveGraphListeners(sender);
            }

            void HandleMasterLabelAdded(object sender, ItemEventArgs<ILabel> evt)
            {
                var g = GetManager();
                if (g != null)
                {
                    g.OnMasterLabelAdded(sender, evt);
                    return;
                }
                RemoveGraphListeners(sender);
            }

            void HandleMasterLabelChanged(object sender, ItemEventArgs<ILabel> evt)
            {
                var g = GetManager();
                if (g != null)
                {
                    g.OnMasterLabelChanged(sender, evt);
                    return;
                }
                RemoveGraphListeners(sender);
            }

            void HandleMasterPortRemoved(object sender, ItemEventArgs<IPort> evt)
            {
                var g = GetManager();
                if (g != null)
                {
                    g.OnMasterPortRemoved(sender, evt);
                    return;
                }
                RemoveGraphListeners(sender);
            }

            void HandleMasterPortAdded(object sender, ItemEventArgs<IPort> evt)
            {
                var g = GetManager();
                if (g != null)
                {
                    g.OnMasterPortAdded(sender, evt);
                    return;
                }
                RemoveGraphListeners(sender);
            }

            void HandleMasterPortChanged(object sender, ItemEventArgs<IPort> evt)
            {
                var g = GetManager();
                if (g != null)
                {
                    g.OnMasterPortChanged(sender, evt);
                    return;
                }
                RemoveGraphListeners(sender);
            }

            void HandleMasterEdgeRemoved(object sender, ItemEventArgs<IEdge> evt)
            {
                var g = GetManager();
                if (g != null)
                {
                    g.OnMasterEdgeRemoved(sender, evt);
                    return;
                }
                RemoveGraphListeners(sender);
            }

            void HandleMasterEdgeCreated(object sender, ItemEventArgs<IEdge> evt)
            {
                var g = GetManager();
                if (g != null)
                {
                    g.OnMasterEdgeCreated(sender, evt);
                    return;
                }
                RemoveGraphListeners(sender);
            }

            void HandleMasterEdgeChanged(object sender, ItemEventArgs<IEdge> evt)
            {
                var g = GetManager();
                if (g != null)
                {
                    g.OnMasterEdgeChanged(sender, evt);
                    return;
                }
                RemoveGraphListeners(sender);
            }

            void HandleMasterNodeRemoved(object sender, ItemEventArgs<INode> evt)
            {
                var g = GetManager();
                if (g != null)
                {
                    g.OnMasterNodeRemoved(sender, evt);
                    return;
                }
                RemoveGraphListeners(sender);
            }

            void HandleMasterNodeCreated(object sender, ItemEventArgs<INode> evt)
            {
                var g = GetManager();
                if (g != null)
                {
                    g.OnMasterNodeCreated(sender, evt);
                    return;
                }
                RemoveGraphListeners(sender);
            }

            void HandleMasterNodeChanged(object sender, ItemEventArgs<INode> evt)
            {
                var g = GetManager();
                if (g != null)
                {
                    g.OnMasterNodeChanged(sender, evt);
                    return;
                }
                RemoveGraphListeners(sender);
            }

            /// <summary>
            /// Hierarchy handlers detach only the three hierarchy handlers; the graph handlers stay
            /// until a graph event arrives.
            /// </summary>
            void HandleItemChanged(object sender, HierarchyEventArgs<INode> evt)
            {
                var g = GetManager();
                if (g != null)
                {
                    g.OnMasterItemChanged(sender, evt);
                    return;
                }
                RemoveHierarchyListeners(sender);
            }

            void HandleItemRemoved(object sender, HierarchyEventArgs<INode> evt)
            {
                var g = GetManager();
                if (g != null)
                {
                    g.OnMasterItemRemoved(sender, evt);
                    return;
                }
                RemoveHierarchyListeners(sender);
            }

            void HandleItemMoved(object sender, HierarchyEventArgs<INode> evt)
            {
                var g = GetManager();
                if (g != null)
                {
                    g.OnMasterItemMoved(sender, evt);
                    return;
                }
                RemoveHierarchyListeners(sender);
            }

            /// <summary>
            /// Does nothing when sender is not an IHierarchy&lt;INode&gt;.
            /// </summary>
            private void RemoveHierarchyListeners(object sender)
            {
                var hierarchy = sender as IHierarchy<INode>;
                if (hierarchy != null)
                {
                    hierarchy.ItemMoved -= HandleItemMoved;
                    hierarchy.ItemRemoved -= HandleItemRemoved;
                    hierarchy.ItemChanged -= HandleItemChanged;
                }
            }

            /// <summary>
            /// Mirrors AddListeners for a graph, removing from the given graph each subscription
            /// made there; does nothing when sender is not an IGraph.
            /// </summary>
            private void RemoveGraphListeners(object sender)
            {
                var graph = sender as IGraph;
                if (graph != null)
                {
                    LookupExtensions.GetRequired<GroupBoundsModel>(graph).BoundsChanged -= HandleNodeBoundsChanged;
                    LookupExtensions.GetRequired<TagChangeReporter>(graph).TagChanged -= HandleTagChanged;
                    LookupExtensions.GetRequired<LabelTextChangeReporter>(graph).TextChanged -= HandleLabelTextChanged;
                    LookupExtensions.GetRequired<BendLocationChangeReporter>(graph).LocationChanged -= HandleBendLocationChanged;
                    LookupExtensions.GetRequired<LabelSizeChangeReporter>(graph).PreferredSizeChanged -= HandleLabelPreferredSizeChanged;
                    LookupExtensions.GetRequired<PortLocationChangeReporter>(graph).LocationModelParameterChanged -= HandlePortLocationModelParameterChanged;
                    graph.NodeChanged -= HandleMasterNodeChanged;
                    graph.NodeCreated -= HandleMasterNodeCreated;
                    graph.NodeRemoved -= HandleMasterNodeRemoved;
                    graph.EdgeChanged -= HandleMasterEdgeChanged;
                    graph.EdgeCreated -= HandleMasterEdgeCreated;
                    graph.EdgeRemoved -= HandleMasterEdgeRemoved;
                    graph.PortChanged -= HandleMasterPortChanged;
                    graph.PortAdded -= HandleMasterPortAdded;
                    graph.PortRemoved -= HandleMasterPortRemoved;
                    graph.LabelChanged -= HandleMasterLabelChanged;
                    graph.LabelAdded -= HandleMasterLabelAdded;
                    graph.LabelRemoved -= HandleMasterLabelRemoved;
                    graph.BendChanged -= HandleMasterBendChanged;
                    graph.BendAdded -= HandleMasterBendAdded;
                    graph.BendRemoved -= HandleMasterBendRemoved;
                    graph.DisplaysInvalidated -= HandleDisplaysInvalidated;
                }
            }

            /// <summary>
            /// The reporter callbacks pass on only the changed item and drop the old value; with no
            /// graph at hand, they leave the subscriptions in place when the manager is gone.
            /// </summary>
            private void HandlePortLocationModelParameterChanged(IPort port, IPortLocationModelParameter oldParameter)
            {
                var g = GetManager();
                if (g != null)
                {
                    g.OnMasterPortLocationParameterChanged(port);
                }
            }

            void HandleLabelPreferredSizeChanged(ILabel label, SizeD oldSize)
            {
                var g = GetManager();
                if (g != null)
                {
                    g.OnMasterLabelPreferredSizeChanged(label);
                }
            }

            void HandleBendLocationChanged(IBend bend, PointD oldLocation)
            {
                var g = GetManager();
                if (g != null)
                {
                    g.OnMasterBendLocationChanged(bend);
                }
            }

            void HandleLabelTextChanged(ILabel label, string oldText)
            {
                var g = GetManager();
                if (g != null)
                {
                    g.OnMasterLabelTextChanged(label, oldText);
                }
            }

            void HandleTagChanged(ITaggable item, object oldTag, object newTag)
            {
                var g = GetManager();
                if (g != null)
                {
                    g.OnMasterTagChanged(item, oldTag, newTag);
                }
            }

            void HandleNodeBoundsChanged(INode node, RectD oldBounds)
            {
                var g = GetManager();
                if (g != null)
                {
                    g.OnMasterNodeLayoutChanged(node);
                }
            }

            /// <summary>
            /// Called by Dispose with the same instances passed to AddListeners, so every handler
            /// is removed even while the manager is still alive.
            /// </summary>
            internal void RemoveListeners(IGraph masterGraph, IHierarchy<INode> masterHierarchy)
            {
                RemoveGraphListeners(masterGraph);
                RemoveHierarchyListeners(masterHierarchy);
            }
        }

        /// <summary>
        /// An enumerable over the manager's weak reference list that yields only the live
        /// IFoldingView targets.
        /// </summary>
        private class WeakViewCollection : IEnumerable<IFoldingView>
        {
            private readonly List<WeakReference> views;

            public WeakViewCollection(List<WeakReference> views)
            {
                this.views = views;
            }

            public IEnumerator<IFoldingView> GetEnumerator()
            {
                // Live targets are copied into a list first, so the caller iterates over a
                // snapshot: views created, disposed or unregistered during the loop do not disturb
                // it, and the list keeps each listed view reachable until the loop ends.
                List<IFoldingView> candidates = new List<IFoldingView>(views.Count);
                foreach (var value in views)
                {
                    // A collected reference has a null Target and fails the type test, so it is
                    // skipped without being removed; UnregisterView prunes such entries.
                    if (value.Target is IFoldingView)
                    {
                        candidates.Add((IFoldingView) value.Target);
                    }
                }
                return candidates.GetEnumerator();
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }

        /// <summary>
        /// Edit interface for one folded edge state. Labels and bends are turned into index-based
        /// ids with IndexLookup, and every edit goes to the manager with addUndo set, so changes
        /// are recorded for undo wherever the routed target takes that flag.
        /// </summary>
        private class FoldedEdgeProxy : IEdgeEditor
        {
            private readonly FoldingManager manager;
            private readonly MasterEdgeState edgeId;

            internal FoldedEdgeProxy(FoldingManager manager, MasterEdgeState edgeId)
            {
                this.manager = manager;
                this.edgeId = edgeId;
            }

            public ILabel AddLabel(ILabelModelParameter labelModelParameter, ILabelStyle style, string text, SizeD preferredSize, object tag)
            {
                // The label is appended, so the returned object is the state's label at the index
                // AddLabel reported.
                var index = manager.AddLabel(edgeId, style, text, labelModelParameter, preferredSize, tag, true);
                return manager.GetOrCreateEdgeState(edgeId).Labels[index];
            }

            public void SetLabelText(ILabel label, string text)
            {
                manager.SetFoldedLabelText(new EdgeLabelDataId(IndexLookup.GetIndex(label), edgeId), text, true);
            }

            public void SetLabelTag(ILabel label, object newTag)
            {
                manager.SetFoldedLabelTag(new EdgeLabelDataId(IndexLookup.GetIndex(label), edgeId), newTag, true);
            }

            public void SetLabelModelParameter(ILabel label, ILabelModelParameter parameter)
            {
                manager.SetFoldedLabelParameter(new EdgeLabelDataId(IndexLookup.GetIndex(label), edgeId), parameter, true);
            }

            public void SetLabelSize(ILabel label, double width, double height)
            {
                manager.SetFoldedLabelPreferredSize(new EdgeLabelDataId(IndexLookup.GetIndex(label), edgeId), new SizeD(width, height), true);
            }

            public void SetStyle(ILabel label, ILabelStyle style)
            {
                manager.SetFoldedLabelStyle(new EdgeLabelDataId(IndexLookup.GetIndex(label), edgeId), style, true);
            }

            public void RemoveLabel(ILabel label)
            {
                manager.RemoveFoldedLabel(new EdgeLabelDataId(IndexLookup.GetIndex(label), edgeId), label, true);
            }

            /// <summary>
            /// Removes the first label until none is left; each removal is a separate undo unit and
            /// shifts the remaining labels down by one index.
            /// </summary>
            public void ClearLabels()
            {
                ILabelOwner owner = manager.GetOrCreateEdgeState(edgeId);
                while (owner.Labels.Count > 0)
                {
                    RemoveLabel(owner.Labels[0]);
                }
            }

            public void SetStyle(IEdgeStyle edgeStyle)
            {
                manager.SetEdgeStyle(edgeId, edgeStyle, true);
            }

            /// <summary>
            /// index is the insertion position in the edge state's bend list.
            /// </summary>
            public IBend AddBend(int index, PointD location)
            {
                return manager.AddBend(new BendDataId(index, edgeId), location, true);
            }

            public void SetBendLocation(IBend bend, PointD location)
            {
                manager.SetBendLocation(new BendDataId(IndexLookup.GetIndex(bend), edgeId), location, true);
            }

            public void RemoveBend(IBend bend)
            {
                manager.RemoveBend(new BendDataId(IndexLookup.GetIndex(bend), edgeId), bend, true);
            }

            /// <summary>
            /// Removes the first bend until none remain, recording each removal separately with the
            /// removed bend's location.
            /// </summary>
            public void ClearBends()
            {
                var edgeState = manager.GetOrCreateEdgeState(edgeId);
                while (edgeState.Bends.Count > 0)
                {
                    RemoveBend(edgeState.Bends[0]);
                }
            }

            public void SetSourceLocationParameter(IPortLocationModelParameter locationParameter)
            {
                // The port kind is read from the current edge state, created if needed, so the
                // change goes to the master port, the dummy port or the folded port state that the
                // end holds right now.
                manager.SetEdgePortLocation(edgeId, true, manager.GetOrCreateEdgeState(edgeId).GetSourcePortKind(), locationParameter, true);
            }

            public void SetTargetLocationParameter(IPortLocationModelParameter locationParameter)
            {
                manager.SetEdgePortLocation(edgeId, false, manager.GetOrCreateEdgeState(edgeId).GetTargetPortKind(), locationParameter, true);
            }

            public void SetSourcePortStyle(IPortStyle portStyle)
            {
                manager.SetEdgePortStyle(edgeId, true, manager.GetOrCreateEdgeState(edgeId).GetSourcePortKind(), portStyle, true);
            }

            public void SetTargetPortStyle(IPortStyle portStyle)
            {
                manager.SetEdgePortStyle(edgeId, false, manager.GetOrCreateEdgeState(edgeId).GetTargetPortKind(), portStyle, true);
            }

            public void SetTag(object newTag)
            {
                manager.SetEdgeTag(edgeId, newTag, true);
            }

            public void SetSourcePortTag(object newTag)
            {
                manager.SetEdgePortTag(edgeId, true, manager.GetOrCreateEdgeState(edgeId).GetSourcePortKind(), newTag, true);
            }

            public void SetTargetPortTag(object newTag)
            {
                manager.SetEdgePortTag(edgeId, false, manager.GetOrCreateEdgeState(edgeId).GetTargetPortKind(), newTag, true);
            }
        }

        /// <summary>
        /// Edit interface for one node state, selected by master node and collapsed flag. Like
        /// FoldedEdgeProxy, it turns labels into index-based ids and sends every edit to the
        /// manager with undo recording enabled.
        /// </summary>
        private class FoldedNodeProxy : INodeFoldingCallback
        {
            private readonly FoldingManager manager;
            private readonly NodeKey nodeId;

            internal FoldedNodeProxy(FoldingManager manager, NodeKey nodeId)
            {
                this.manager = manager;
                this.nodeId = nodeId;
            }

            public ILabel AddLabel(ILabelModelParameter labelModelParameter, ILabelStyle style, string text, SizeD preferredSize, object tag)
            {
                var index = manager.AddLabel(nodeId, style, text, labelModelParameter, preferredSize, tag, true);
                return manager.GetOrCreateNodeState(nodeId).Labels[index];
            }

            public void SetLabelText(ILabel label, string text)
            {
                manager.SetLabelText(new NodeLabelDataId(IndexLookup.GetIndex(label), nodeId), text, true);
            }

            public void SetLabelTag(ILabel label, object newTag)
            {
                manager.SetLabelTag(new NodeLabelDataId(IndexLookup.GetIndex(label), nodeId), newTag, true);
            }

            public void SetLabelModelParameter(ILabel label, ILabelModelParameter parameter)
            {
                manager.SetLabelParameter(new NodeLabelDataId(IndexLookup.GetIndex(label), nodeId), parameter, true);
            }

            public void SetLabelSize(ILabel label, double width, double height)
            {
                manager.SetLabelPreferredSize(new NodeLabelDataId(IndexLookup.GetIndex(label), nodeId), new SizeD(width, height), true);
            }

            public void SetStyle(ILabel label, ILabelStyle style)
            {
                manager.SetLabelStyle(new NodeLabelDataId(IndexLookup.GetIndex(label), nodeId), style, true);
            }

            public void RemoveLabel(ILabel label)
            {
                manager.RemoveLabel(new NodeLabelDataId(IndexLookup.GetIndex(label), nodeId), label, true);
            }

            public void ClearLabels()
            {
                ILabelOwner owner = manager.GetOrCreateNodeState(nodeId);
                while (owner.Labels.Count > 0)
                {
                    RemoveLabel(owner.Labels[0]);
                }
            }

            public void SetStyle(INodeStyle nodeStyle)
            {
                manager.SetNodeStyle(nodeId, nodeStyle, true);
            }

            public void SetBounds(RectD bounds)
            {
                manager.SetNodeBounds(nodeId, bounds, true);
            }

            /// <summary>
            /// Accepts only NodePortState ports, and the state owning the port must yield a master
            /// port for this proxy's master node, or ArgumentOutOfRangeException is thrown. The
            /// edit is then applied to the port state chosen by nodeId.Collapsed.
            /// </summary>
            public void SetPortStyle(IPort port, IPortStyle portStyle)
            {
                if (port is NodePortState)
                {
                    // The cast expects a NodePortState to be owned by a MasterNodeState; any other
                    // owner throws InvalidCastException.
                    var state = (MasterNodeState) port.Owner;
                    var masterPort = state.GetMasterPort(nodeId.MasterNode, (NodePortState) port);
                    if (masterPort == null)
                    {
                        throw new ArgumentOutOfRangeException("port", "Port is not at the given node state.");
                    }
                    // The proxy's collapsed flag becomes the AtDummy flag of the port id, so the
                    // change lands on the port state of the same node state this proxy edits.
                    manager.SetFoldedPortStyle(new EdgePortState(masterPort, nodeId.Collapsed), portStyle, true);
                    return;
                }
                throw new ArgumentOutOfRangeException("port", "Port is not at the given state.");
            }

            public void SetPortLocationParameter(IPort port, IPortLocationModelParameter locationParameter)
            {
                if (port is NodePortState)
                {
                    var state = (MasterNodeState) port.Owner;
                    var masterPort = state.GetMasterPort(nodeId.MasterNode, (NodePortState) port);
                    if (masterPort == null)
                    {
                        throw new ArgumentOutOfRangeException("port", "Port is not at the given node state.");
                    }
                    manager.SetFoldedPortLocation(new EdgePortState(masterPort, nodeId.Collapsed), locationParameter, true);
                    return;
                }
                throw new ArgumentOutOfRangeException("port", "Port is not at the given state.");
            }
        }

        /// <summary>
        /// Inner key of a node's state map. It holds only the collapsed flag because the outer map
        /// is already per master node, so there are exactly two distinct keys.
        /// </summary>
        private struct NodeStateKey
        {
            private readonly bool collapsed;

            internal NodeStateKey(NodeKey nodeId)
            {
                collapsed = nodeId.Collapsed;
            }

            public bool Equals(NodeStateKey other)
            {
                return other.collapsed == collapsed;
            }

            public override bool Equals(object obj)
            {
                // Equality requires the exact type; since this is a struct, only a boxed
                // NodeStateKey can match.
                if (obj.GetType() != typeof (NodeStateKey))
                {
                    return false;
                }

                return Equals((NodeStateKey) obj);
            }

            public override int GetHashCode()
            {
                // Hashes true to 397 and false to 0, consistent with Equals, which also looks only
                // at the flag.
                return collapsed ? 397 : 0;
            }
        }

        /// <summary>
        /// Inner key of an edge's state map: the current source and target nodes, held weakly, plus
        /// their collapsed flags. The weak references keep the key from holding end nodes alive; a
        /// collected node reads back as null.
        /// </summary>
        private struct EdgeStateKey
        {
            private readonly WeakReference sourceNode;
            private readonly WeakReference targetNode;
            private readonly bool sourceCollapsed;
            private readonly bool targetCollapsed;

            internal EdgeStateKey(MasterEdgeState edgeId)
            {
                sourceCollapsed = edgeId.sourceCollapsed;
                targetCollapsed = edgeId.targetCollapsed;
                sourceNode = new WeakReference(edgeId.currentMasterSource);
                targetNode = new WeakReference(edgeId.currentMasterTarget);
            }

            [CanBeNull]
            internal INode SourceNode
            {
                get { return sourceNode.Target as INode; }
            }

            [CanBeNull]
            internal INode TargetNode
            {
                get { return targetNode.Target as INode; }
            }

            internal bool SourceCollapsed
            {
                get { return sourceCollapsed; }
            }

            internal bool TargetCollapsed
            {
                get { return targetCollapsed; }
            }

            /// <summary>
            /// Equal when both flags match and both ends refer to equal nodes; two collected ends
            /// compare as equal nulls.
            /// </summary>
            public bool Equals(EdgeStateKey other)
            {
                if (other.sourceCollapsed == sourceCollapsed)
                {
                    if (other.targetCollapsed == targetCollapsed)
                    {
                        if (object.Equals(other.sourceNode.Target, sourceNode.Target))
                        {
                            return object.Equals(other.targetNode.Target, targetNode.Target);
                        }
                    }
                }

                return false;
            }

            public override bool Equals(object obj)
            {
                if (obj.GetType() != typeof(EdgeStateKey))
                {
                    return false;
                }

                return Equals((EdgeStateKey)obj);
            }

            /// <summary>
            /// Combines the source hash, the target hash and the flags, counting a collected node
            /// as 1. For source hash 5 and target hash 7 with no flag set, the result is (5 * 397)
            /// ^ 7 = 1985 ^ 7 = 1990. Each set flag multiplies by 397 again and XORs with a fixed
            /// mask, so the same nodes with different flags usually hash differently; overflow
            /// wraps in the default unchecked context.
            /// </summary>
            public override int GetHashCode()
            {
                var source = sourceNode.Target;
                int result = source == null ? 1 : source.GetHashCode();
                var target = targetNode.Target;
                result = (result * 397) ^ (target == null ? 1 : target.GetHashCode());
                if (sourceCollapsed)
                {
                    result = (result * 397) ^ 0xfffffff;
                }
                if (targetCollapsed)
                {
                    result = (result * 397) ^ 0xfffffff;
                }
                return result;
            }
        }

        /// <summary>
        /// Undo unit for AddBend. Undo removes the bend at the stored index and redo inserts it
        /// again at the same index and location, both through the Core methods, so no further undo
        /// units are created and the views are notified.
        /// </summary>
        internal sealed class AddBendEdit : UndoUnitBase
        {
            private readonly FoldingManager manager;
            private readonly BendDataId bendId;
            private readonly PointD location;

            public AddBendEdit(FoldingManager manager, BendDataId bendId, PointD location)
                : base(ResourceStrings.GetString("AddBend.UndoName"), ResourceStrings.GetString("AddBend.RedoName"))
            {
                this.manager = manager;
                this.bendId = bendId;
                this.location = location;
            }

            protected override void UndoCore()
            {
                manager.RemoveBendCore(bendId);
            }

            protected override void RedoCore()
            {
                manager.AddBendCore(bendId, location);
            }
        }

        /// <summary>
        /// Inverse of AddBendEdit: undo inserts the bend again at the stored index and location,
        /// and redo removes it once more.
        /// </summary>
        internal sealed class RemoveBendEdit : UndoUnitBase
        {
            private readonly FoldingManager manager;
            private readonly BendDataId bendId;
            private readonly PointD location;

            public RemoveBendEdit(FoldingManager manager, BendDataId bendId, PointD location)
                : base(ResourceStrings.GetString("RemoveBend.UndoName"), ResourceStrings.GetString("RemoveBend.RedoName"))
            {
                this.manager = manager;
                this.bendId = bendId;
                this.location = location;
            }

            protected override void UndoCore()
            {
                manager.AddBendCore(bendId, location);
            }

            protected override void RedoCore()
            {
                manager.RemoveBendCore(bendId);
            }
        }

        /// <summary>
        /// Undo unit for removing a node label. It stores the label's values but no index: undo
        /// appends the label and remembers where it landed, and redo removes the label at that
        /// remembered index.
        /// </summary>
        internal sealed class RemoveLabelEdit : UndoUnitBase
        {
            private readonly FoldingManager manager;
            private readonly NodeKey nodeId;
            private readonly ILabelStyle style;
            private readonly string text;
            private readonly ILabelModelParameter parameter;
            private readonly SizeD preferredSize;
            private readonly object tag;
            /// <summary>
            /// Set only by UndoCore, which runs before any RedoCore of this unit.
            /// </summary>
            private int index;

            internal RemoveLabelEdit(FoldingManager manager, NodeKey nodeId, ILabelStyle style, string text, ILabelModelParameter parameter, SizeD preferredSize, object tag)
                : base(ResourceStrings.GetString("RemoveLabel.UndoName"), ResourceStrings.GetString("RemoveLabel.RedoName"))
            {
                this.manager = manager;
                this.preferredSize = preferredSize;
                this.parameter = parameter;
                this.text = text;
                this.style = style;
                this.nodeId = nodeId;
                this.tag = tag;
            }

            protected override void UndoCore()
            {
                index = manager.AddLabelCore(nodeId, style, text, parameter, preferredSize, tag);
            }

            protected override void RedoCore()
            {
                manager.RemoveLabelCore(new NodeLabelDataId(index, nodeId));
            }
        }

        /// <summary>
        /// Undo unit for adding a node label. The constructor receives the index the label was
        /// added at; redo appends the label again and overwrites index with its new position, so a
        /// later undo removes the right entry.
        /// </summary>
        internal sealed class AddLabelEdit : UndoUnitBase
        {
            private readonly FoldingManager manager;
            private readonly NodeKey nodeId;
            private readonly ILabelStyle style;
            private readonly string text;
            private readonly ILabelModelParameter parameter;
            private readonly SizeD preferredSize;
            private int index;
            private readonly object tag;

            internal AddLabelEdit(FoldingManager manager, NodeKey nodeId, ILabelStyle style, string text, ILabelModelParameter parameter, SizeD preferredSize, int index, object tag)
                : base(ResourceStrings.GetString("AddLabel.UndoName"), ResourceStrings.GetString("AddLabel.RedoName"))
            {
                this.manager = manager;
                this.preferredSize = preferredSize;
                this.parameter = parameter;
                this.text = text;
                this.style = style;
                this.nodeId = nodeId;
                this.index = index;
                this.tag = tag;
            }

            protected override void UndoCore()
            {
                manager.RemoveLabelCore(new NodeLabelDataId(index, nodeId));
            }

            protected override void RedoCore()
            {
                index = manager.AddLabelCore(nodeId, style, text, parameter, preferredSize, tag);
            }
        }

        /// <summary>
        /// Edge counterpart of RemoveLabelEdit, working on the edge state selected by edgeId.
        /// </summary>
        internal sealed class RemoveFoldedLabelEdit : UndoUnitBase
        {
            private readonly FoldingManager manager;
            private readonly MasterEdgeState edgeId;
            private readonly ILabelStyle style;
            private readonly string text;
            private readonly ILabelModelParameter parameter;
            private readonly SizeD preferredSize;
            private int index;
            private readonly object tag;

            internal RemoveFoldedLabelEdit(FoldingManager manager, MasterEdgeState edgeId, ILabelStyle style, string text, ILabelModelParameter parameter, SizeD preferredSize, object tag)
                : base(ResourceStrings.GetString("RemoveLabel.UndoName"), ResourceStrings.GetString("RemoveLabel.RedoName"))
            {
                this.manager = manager;
                this.preferredSize = preferredSize;
                this.parameter = parameter;
                this.text = text;
                this.style = style;
                this.edgeId = edgeId;
                this.tag = tag;
            }

            protected override void UndoCore()
            {
                index = manager.AddLabelCore(edgeId, style, text, parameter, preferredSize, tag);
            }

            protected override void RedoCore()
            {
                manager.RemoveLabelCore(new EdgeLabelDataId(index, edgeId));
            }
        }

        /// <summary>
        /// Edge counterpart of AddLabelEdit, with the same index handling on redo.
        /// </summary>
        internal sealed class AddFoldedLabelEdit : UndoUnitBase
        {
            private readonly FoldingManager manager;
            private readonly MasterEdgeState edgeId;
            private readonly ILabelStyle style;
            private readonly string text;
            private readonly ILabelModelParameter parameter;
            private readonly SizeD preferredSize;
            private readonly object tag;
            private int index;

            internal AddFoldedLabelEdit(FoldingManager manager, MasterEdgeState edgeId, ILabelStyle style, string text, ILabelModelParameter parameter, SizeD preferredSize, int index, object tag)
                : base(ResourceStrings.GetString("AddLabel.UndoName"), ResourceStrings.GetString("AddLabel.RedoName"))
            {
                this.manager = manager;
                this.preferredSize = preferredSize;
                this.parameter = parameter;
                this.text = text;
                this.style = style;
                this.edgeId = edgeId;
                this.tag = tag;
                this.index = index;
            }

            protected override void UndoCore()
            {
                manager.RemoveLabelCore(new EdgeLabelDataId(index, edgeId));
            }

            protected override void RedoCore()
            {
                index = manager.AddLabelCore(edgeId, style, text, parameter, preferredSize, tag);
            }
        }

        /// <summary>
        /// Adapts the weak view sequence to GroupedGraphView by casting each element. The instance
        /// built from the sequence serves as the enumerable; its GetEnumerator returns a second
        /// instance, built from a fresh enumerator of the sequence, which does the stepping. The
        /// cast holds because CreateFoldedGraph registers only GroupedGraphView instances.
        /// </summary>
        internal sealed class ViewEnumerator : IEnumerable<GroupedGraphView>, IEnumerator<GroupedGraphView>
        {
            private readonly IEnumerable<IFoldingView> views;
            private readonly IEnumerator<IFoldingView> enumerator;

            public ViewEnumerator(IEnumerable<IFoldingView> views)
            {
                this.views = views;
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return new ViewEnumerator(views.GetEnumerator());
            }

            public IEnumerator<GroupedGraphView> GetEnumerator()
            {
                return new ViewEnumerator(views.GetEnumerator());
            }

            public ViewEnumerator(IEnumerator<IFoldingView> enumerator)
            {
                this.enumerator = enumerator;
            }

            public void Dispose()
            {
                enumerator.Dispose();
            }

            public bool MoveNext()
            {
                return enumerator.MoveNext();
            }

            public void Reset()
            {
                enumerator.Reset();
            }

            object System.Collections.IEnumerator.Current
            {
                get { return enumerator.Current; }
            }

            public GroupedGraphView Current
            {
                // Casts the current IFoldingView; a view of any other type would throw
                // InvalidCastException here.
                get { return (GroupedGraphView) enumerator.Current; }
            }
        }
    }
}
