using System;
using System.Collections.Generic;
using zaldaNia.Support.Annotations;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Extensions;

namespace zaldaNia.jalsaTro.UI.Model{

	/// <summary>
    /// Helper class supporting cut, copy and paste functionality.
    /// </summary>
    /// <remarks>
    /// Copied items are stored in a <see cref="ClipboardGraph"/> and can be pasted as often as wanted.
    /// </remarks>
    public class PasteSupport
    {
        private readonly DefaultKeyMap<IModelItem, StoredItemState> attributes = new DefaultKeyMap<IModelItem, StoredItemState>();

        private GraphCopier toClipboardCopier;
        private GraphCopier fromClipboardCopier;

        private IGraph clipboardGraph;

        private PointD pasteDelta = new PointD(15, 15);

        private bool ownsClipboardGraph;

        /// <summary>
        /// Gets or sets the currently valid clipboard context.
        /// </summary>
        [CanBeNull]
        public IGraphEditorContext ClipboardContext { get; protected set; }

        /// <summary>
        /// Gets or sets the delta by which copied items are translated when they are pasted.
        /// </summary>
        /// <value>
        /// The default delta is (15, 15).
        /// </value>
        public PointD PasteDelta {
            get { return pasteDelta; }
            set { pasteDelta = value; }
        }

        /// <summary>
        /// Creates a filter predicate that determines the items which may be cut.
        /// </summary>
        /// <returns>
        /// A delegate that asks the <see cref="IClipboardHandler"/> found in the lookup of the item.
        /// </returns>
        public virtual Predicate<IModelItem> CreateCutFilter() {
            return new Predicate<IModelItem>(IsCutAllowed);
        }

        /// <summary>
        /// Creates a filter predicate that determines the items which may be pasted into the target graph.
        /// </summary>
        /// <returns>
        /// A delegate that asks the <see cref="IClipboardHandler"/> that was stored for the item when it was copied.
        /// </returns>
        public virtual Predicate<IModelItem> CreatePasteFilter() {
            return new Predicate<IModelItem>(IsPasteAllowed);
        }

        private bool IsCutAllowed(IModelItem item) {
            IClipboardHandler handler = item.Lookup(typeof(IClipboardHandler)) as IClipboardHandler;
            // Items without a clipboard handler may always be cut.
            return handler == null
                || handler.CanCut(ClipboardContext, item);
        }

        /// <summary>
        /// Creates a filter predicate that determines the items to cut.
        /// </summary>
        /// <param name="selection">
        /// The selection model that is used to determine the selection state of the items.
        /// </param>
        /// <returns>
        /// The logical conjunction of the selection filter and the restrictive cut filter.
        /// </returns>
        public virtual Predicate<IModelItem> CreateSelectedCutFilter(ISelectionModel selection) {
            Predicate<IModelItem> coreFilter = CreateRestrictiveFilter(CreateCutFilter(), true);
            Predicate<IModelItem> selectionFilter = CreateSelectionFilter(selection);
            return delegate(IModelItem item) { return selectionFilter(item) && coreFilter(item); };
        }

        /// <summary>
        /// Creates a filter predicate that determines the items to copy.
        /// </summary>
        /// <param name="selection">
        /// The selection model that is used to determine the selection state of the items.
        /// </param>
        /// <returns>
        /// The logical conjunction of the selection filter and the restrictive copy filter.
        /// </returns>
        public virtual Predicate<IModelItem> CreateSelectedCopyFilter(ISelectionModel selection) {
            Predicate<IModelItem> coreFilter = CreateRestrictiveFilter(CreateCopyFilter(), true);
            Predicate<IModelItem> selectionFilter = CreateSelectionFilter(selection);
            return delegate(IModelItem item) { return selectionFilter(item) && coreFilter(item); };
        }

        /// <summary>
        /// Factory method for creating a filter predicate that takes related items into account.
        /// </summary>
        /// <remarks>
        /// For edges the end points are evaluated, for labels, bends and ports their owners.
        /// </remarks>
        /// <param name="coreFilter">
        /// The predicate that is evaluated for the item and its related items.
        /// </param>
        /// <param name="restrictive">
        /// Whether a rejection of <paramref name="coreFilter"/> rejects the item.
        /// </param>
        /// <returns>
        /// The newly created delegate.
        /// </returns>
        public static Predicate<IModelItem> CreateRestrictiveFilter(Predicate<IModelItem> coreFilter, bool restrictive) {
            return new Predicate<IModelItem>(new RestrictiveFilter(coreFilter, restrictive).Matches);
        }

        /// <summary>
        /// Creates the context that is used during a clipboard operation.
        /// </summary>
        /// <param name="sourceGraph">The graph the items are taken from.</param>
        /// <param name="targetGraph">The graph the items are copied to.</param>
        /// <returns>A new context instance.</returns>
        [NotNull]
        protected virtual IGraphEditorContext CreateClipboardContext([NotNull] IGraph sourceGraph, [NotNull] IGraph targetGraph) {
            ClipboardCopyContext context = new ClipboardCopyContext(this);
            context.SetSourceGraph(sourceGraph);
            context.SetTargetGraph(targetGraph);
            return context;
        }

        /// <summary>
        /// Creates a filter predicate that determines the items which may be copied.
        /// </summary>
        /// <returns>
        /// A delegate that asks the <see cref="IClipboardHandler"/> found in the lookup of the item.
        /// </returns>
        public virtual Predicate<IModelItem> CreateCopyFilter() {
            return new Predicate<IModelItem>(IsCopyAllowed);
        }

        private bool IsCopyAllowed(IModelItem item) {
            IClipboardHandler handler = item.Lookup(typeof(IClipboardHandler)) as IClipboardHandler;
            // Items without a clipboard handler may always be copied.
            return handler == null
                || handler.CanCopy(ClipboardContext, item);
        }

        /// <summary>
        /// Creates a filter predicate that determines the selected items.
        /// </summary>
        /// <param name="selection">
        /// The selection model that is used to determine the selection state of the items.
        /// </param>
        /// <returns>
        /// A non-restrictive filter created by <see cref="CreateRestrictiveFilter"/> for the selection state.
        /// </returns>
        public virtual Predicate<IModelItem> CreateSelectionFilter(ISelectionModel selection) {
            return CreateRestrictiveFilter(new Predicate<IModelItem>(selection.IsSelected), false);
        }

        internal static readonly String DefaultExpansionStateKey = "DefaultExpansionState";

        /// <summary>
        /// Creates the graph instance that is used as clipboard.
        /// </summary>
        /// <returns>A new <see cref="DefaultGraph"/> with disabled undo engine.</returns>
        protected virtual IGraph CreateClipboardGraph() {
            // Marks the graph as owned, which lets Cut and Copy enable grouping and folding
            // support on it.
            ownsClipboardGraph = true;
            return new DefaultGraph() { UndoEngineEnabled = false };
        }

        /// <summary>
        /// Gets whether the clipboard is empty.
        /// </summary>
        public virtual bool Empty {
            // A clipboard that has never been created counts as empty, and the check does not
            // create one.
            get { return clipboardGraph == null || ClipboardGraph.CollectionModel.Count == 0; }
        }

        /// <summary>
        /// Cuts the items from the sourceGraph and saves them for paste.
        /// </summary>
        /// <param name="sourceGraph">the graph instance from which the items are cut.</param>
        /// <param name="filter">the predicate that specifies which elements should be cut from the source graph.</param>
        /// <seealso cref="Paste(IGraph)"/>
        public virtual void Cut(IGraph sourceGraph, Predicate<IModelItem> filter) {
            ClipboardContext = CreateClipboardContext(sourceGraph, ClipboardGraph);
            // The context is created before Clear so the handlers see the new source while the old
            // clipboard content and its stored states are dropped.
            Clear();

            // The clipboard graph is configured to match the source only if this instance created
            // it or it does not exist yet. A graph that was assigned from outside is left as it
            // is.
            UnifyExpandedStates(sourceGraph);
            UnifyAutoAdjustmentPolicy(sourceGraph);

            // The filter is cached because the copier and RemoveFilteredElements ask about the
            // same items. This also means elements are removed by exactly the decisions taken when
            // they were copied, even if a handler answers differently later.
            Predicate<IModelItem> effectiveFilter = new Predicate<IModelItem>(new CachedPredicate<IModelItem>(filter).Evaluate);

            IFoldingView view = LookupExtensions.Get<IFoldingView>(sourceGraph);
            if(view != null) {
                IRemovableMap<INode, bool> expansionStates = GetExpansionStates(ClipboardGraph, false);
                // In a folding view, items are copied from the master graph. Hidden descendants of
                // collapsed groups are included when their representing group passes the filter.
                Predicate<IModelItem> viewFilter = new Predicate<IModelItem>(new HierarchyFilter(effectiveFilter, sourceGraph).Accepts);
                ItemCopiedHandler handler = delegate(IModelItem original, IModelItem copy) {
                    // For every non-leaf node, the clipboard records whether the original can be a
                    // master group. The expansion state then survives the trip through the
                    // clipboard.
                    if (expansionStates != null && original is INode
                        && !view.Manager.MasterHierarchy.IsLeaf((INode) original)) {
                        expansionStates[(INode) copy] = view.CanBeMasterGroup((INode) original);
                    }
                    CaptureCutState(original, copy);
                };
                IGraph viewsGraph = view.Manager.MasterGraph;
                IChainedLookup lookup = RegisterFoldingManager(viewsGraph, view.Manager);
                try {
                    Copy(viewsGraph, viewFilter, ClipboardGraph, GetRootFor(ClipboardGraph), handler);
                } finally {
                    UnregisterFoldingManager(viewsGraph, lookup);
                }
            } else {
                Copy(sourceGraph, effectiveFilter, ClipboardGraph, GetRootFor(ClipboardGraph),
                     new ItemCopiedHandler(CaptureCutState));
            }
            // Elements are removed only after the copy, so the copier still sees their owners and
            // relations.
            RemoveFilteredElements(sourceGraph, effectiveFilter);
        }

        private void UnifyExpandedStates(IGraph graph) {
            // Grouping is enabled on the clipboard graph, and auto-adjust of group bounds is
            // turned off there. Copied groups then keep their exact source bounds.
            if (graph.Lookup(typeof(IHierarchy<INode>)) != null && (ownsClipboardGraph || clipboardGraph == null)) {
                if (ToClipboardCopier.CopyGrouping && ClipboardGraph is DefaultGraph) {
                    var defaultGraph = (DefaultGraph) ClipboardGraph;
                    defaultGraph.GroupingSupported = true;
                    IGroupingSupport gs = defaultGraph.Lookup(typeof(IGroupingSupport)) as IGroupingSupport;
                    if (gs != null) {
                        gs.AutoAdjustGroupNodeBounds = false;
                    }
                }
            }
        }

        private void UnifyAutoAdjustmentPolicy(IGraph graph) {
            if (graph.Lookup(typeof(IFoldingView)) != null && (ownsClipboardGraph || clipboardGraph == null)) {
                if (ToClipboardCopier.CopyViewStates && ClipboardGraph is DefaultGraph) {
                    var defaultGraph = (DefaultGraph) ClipboardGraph;
                    defaultGraph.GroupingSupported = true;
                    IGroupingSupport gs = defaultGraph.Lookup(typeof (IGroupingSupport)) as IGroupingSupport;
                    if (gs != null) {
                        gs.AutoAdjustGroupNodeBounds = false;
                    }
                    // The clipboard graph needs its own folding manager and an expansion state
                    // map. Only then can view states be kept when copying from a folding view.
                    if (defaultGraph.Lookup(typeof(FoldingManager)) == null) {
                        RegisterFoldingManager(defaultGraph, ServiceRegistry.GetInstance().GetFoldingManagerFactory().Invoke(defaultGraph));
                    }
                    GetExpansionStates(defaultGraph, true);
                }
            }
        }

        /// <summary>
        /// Returns null when the graph has no tag registry. It also returns null when no map is
        /// registered and create is false, so callers must check for null.
        /// </summary>
        private IRemovableMap<INode, bool> GetExpansionStates(IGraph graph, bool create) {
            IRemovableMap<INode, bool> states = null;
            ITagRegistry registry = LookupExtensions.Get<ITagRegistry>(graph);
            if (registry != null) {
                states = registry.GetMapper<INode, bool>(DefaultExpansionStateKey);
                if (states == null && create) {
                    // A weak key map lets entries for nodes that have been removed go away without
                    // explicit clean-up.
                    WeakKeyMap<INode, bool> map = new WeakKeyMap<INode, bool>();
                    states = map;
                    registry.SetMapper<INode, bool>(DefaultExpansionStateKey, map);
                }
            }
            return states;
        }

        /// <summary>
        /// The object copier used for copying items to the clipboard.
        /// </summary>
        /// <value>
        /// The default copier is created by <see cref="CreateToClipboardCopier"/>.
        /// </value>
        /// <seealso cref="FromClipboardCopier"/>
        public GraphCopier ToClipboardCopier {
            get {
                if (toClipboardCopier == null) {
                    toClipboardCopier = CreateToClipboardCopier();
                }
                return toClipboardCopier;
            }
            set {
                if (value == null) {
                    throw new ArgumentNullException("value");
                }
 
                toClipboardCopier = value;
            }
        }

        /// <summary>
        /// The object copier used for copying items from the clipboard to another graph.
        /// </summary>
        /// <value>
        /// The default copier is created by <see cref="CreateFromClipboardCopier"/>.
        /// </value>
        /// <seealso cref="ToClipboardCopier"/>
        public GraphCopier FromClipboardCopier {
            get {
                if (fromClipboardCopier == null) {
                    fromClipboardCopier = CreateFromClipboardCopier();
                }
                return fromClipboardCopier;
            }
            set {
                if (value == null) {
                    throw new ArgumentNullException("value");
                }

                fromClipboardCopier = value;
            }
        }

        /// <summary>
        /// Factory method for <see cref="ToClipboardCopier"/>.
        /// </summary>
        /// <returns>A new <see cref="GraphCopier"/> instance.</returns>
        /// <seealso cref="CreateFromClipboardCopier"/>
        protected virtual GraphCopier CreateToClipboardCopier() {
            return new GraphCopier();
        }

        /// <summary>
        /// Factory method for <see cref="FromClipboardCopier"/>.
        /// </summary>
        /// <returns>A new <see cref="GraphCopier"/> instance.</returns>
        /// <seealso cref="CreateToClipboardCopier"/>
        protected virtual GraphCopier CreateFromClipboardCopier() {
            return new GraphCopier();
        }

        /// <summary>
        /// Copies the items of a graph to another graph.
        /// </summary>
        /// <param name="sourceGraph">
        /// The graph to copy.
        /// </param>
        /// <param name="filter">
        /// The predicate that determines the copied items.
        /// </param>
        /// <param name="targetGraph">
        /// The graph to serve as target to what sourceGraph will be copied.
        /// </param>
        /// <param name="targetRootNode">
        /// The root node of targetGraph to which copied items will be attached.
        /// </param>
        /// <param name="elementCopiedDelegate">
        /// A delegate which will be called for each copied graph element.
        /// </param>
        /// <remarks>
        /// Uses <see cref="ToClipboardCopier"/> if the target is the <see cref="ClipboardGraph"/>
        /// and <see cref="FromClipboardCopier"/> otherwise.
        /// </remarks>
        protected virtual void Copy(IGraph sourceGraph, Predicate<IModelItem> filter, IGraph targetGraph,
                                    INode targetRootNode, ItemCopiedHandler elementCopiedDelegate) {
            // The copier is chosen by reference equality with the clipboard graph, so calling
            // ClipboardGraph here may create it first.
            if (targetGraph == ClipboardGraph) {
                ToClipboardCopier.Copy(sourceGraph, filter, targetGraph, targetRootNode, elementCopiedDelegate);
            } else {
                FromClipboardCopier.Copy(sourceGraph, filter, targetGraph, targetRootNode, elementCopiedDelegate);
            }
        }

        /// <summary>
        /// Removes the elements that match the predicate from the graph.
        /// </summary>
        /// <param name="sourceGraph">The graph from which the elements should be removed.</param>
        /// <param name="predicate">
        /// A delegate determining whether an element should be removed.
        /// </param>
        protected virtual void RemoveFilteredElements(IGraph sourceGraph, Predicate<IModelItem> predicate) {
            // Removal runs from dependent items to their owners: labels, bends, edges, ports, then
            // nodes. Each list is a snapshot, because removing an item can remove others and
            // change the live collections.
            foreach (ILabel nodeLabel in new List<ILabel>(sourceGraph.NodeLabels)) {
                if (predicate.Invoke(nodeLabel)) {
                    sourceGraph.Remove(nodeLabel);
                }
            }
            foreach (ILabel edgeLabel in new List<ILabel>(sourceGraph.EdgeLabels)) {
                if (predicate.Invoke(edgeLabel)) {
                    sourceGraph.Remove(edgeLabel);
                }
            }
            foreach (IBend bend in new List<IBend>(sourceGraph.Bends)) {
                if (predicate.Invoke(bend)) {
                    sourceGraph.Remove(bend);
                }
            }
            foreach (IEdge ee in new List<IEdge>(sourceGraph.Edges)) {
                // An earlier removal may already have taken the edge away with its owner, so it is
                // checked for containment first.
                if (sourceGraph.Contains(ee) && predicate.Invoke(ee)) {
                    sourceGraph.Remove(ee);
                }
            }
            // remove ports
            foreach (IPort port in new List<IPort>(sourceGraph.Ports)) {
                if (!sourceGraph.Contains(port)) {
                    // not necessarily contained in the graph anymore, i.e. if it was removed together with an edge
                    continue;
                }
                if (predicate.Invoke(port)) {
                    sourceGraph.Remove(port);
                }
            }
            // remove nodes
            foreach (INode node in new List<INode>(sourceGraph.Nodes)) {
                if (predicate.Invoke(node)) {
                    sourceGraph.Remove(node);
                }
            }
        }

        /// <summary>
        /// Copies the items of the source graph to the clipboard.
        /// </summary>
        /// <param name="sourceGraph">the graph instance from which the items are copied.</param>
        /// <param name="filter">the predicate that specifies which elements should be copied from the source graph.</param>
        /// <seealso cref="Paste(IGraph)"/>
        public virtual void Copy(IGraph sourceGraph, Predicate<IModelItem> filter) {
            ClipboardContext = CreateClipboardContext(sourceGraph, ClipboardGraph);
            Clear();

            UnifyExpandedStates(sourceGraph);
            UnifyAutoAdjustmentPolicy(sourceGraph);

            IFoldingView view = LookupExtensions.Get<IFoldingView>(sourceGraph);
            if (view != null) {
                var effectiveFilter = new Predicate<IModelItem>(new HierarchyFilter(filter, sourceGraph).Accepts);
                IRemovableMap<INode, bool> expansionStates = GetExpansionStates(ClipboardGraph, false);
                ItemCopiedHandler handler = delegate(IModelItem original, IModelItem copy) {
                    if (expansionStates != null && original is INode
                        && !view.Manager.MasterHierarchy.IsLeaf((INode) original)) {
                        expansionStates[(INode) copy] = view.CanBeMasterGroup((INode) original);
                    }
                    CaptureCopyState(original, copy);
                };
                IGraph viewsGraph = view.Manager.MasterGraph;
                IChainedLookup lookup = RegisterFoldingManager(viewsGraph, view.Manager);
                try {
                    Copy(viewsGraph, effectiveFilter, ClipboardGraph, GetRootFor(ClipboardGraph), handler);
                }
                finally {
                    UnregisterFoldingManager(viewsGraph, lookup);
                }
            }
            else {
                Copy(sourceGraph, filter, ClipboardGraph, GetRootFor(ClipboardGraph), new ItemCopiedHandler(CaptureCopyState));
            }
        }

        private IChainedLookup RegisterFoldingManager(IGraph graph, FoldingManager manager) {
            ILookupRegistry registry = LookupExtensions.Get<ILookupRegistry>(graph);
            // Nothing is registered when the graph has no lookup registry for IGraph. In that case
            // null is returned and unregistering does nothing.
            if (registry != null && registry.HasLookup(typeof(IGraph))) {
                IChainedLookup lookup = Lookups.ForInstanceOfType(typeof(FoldingManager), manager);
                registry.RegisterLookup(typeof(IGraph), lookup);
                return lookup;
            }
            return null;
        }

        private void UnregisterFoldingManager(IGraph graph, IChainedLookup lookup) {
            if (lookup != null) {
                ILookupRegistry registry = LookupExtensions.Get<ILookupRegistry>(graph);
                if (registry != null && registry.HasLookup(typeof(IGraph))) {
                    registry.UnregisterLookup(typeof(IGraph), lookup);
                }
            }
        }

        private INode GetRootFor(IGraph sourceGraph) {
            IHierarchy<INode> hierarchy = LookupExtensions.Get<IHierarchy<INode>>(sourceGraph);
            return hierarchy != null ? hierarchy.Root : null;
        }

        /// <summary>
        /// Clears the contents of the clipboard.
        /// </summary>
        public virtual void Clear() {
            // The clipboard graph is not created only to clear it. Stored handler states are
            // always dropped.
            if (clipboardGraph != null) {
                GraphExtensions.Clear(ClipboardGraph);
                WeakKeyMap<INode, bool> expansionStates = GetExpansionStates(ClipboardGraph, false) as WeakKeyMap<INode, bool>;
                if (expansionStates != null) {
                    expansionStates.Clear();
                }
            }
            attributes.Clear();
        }

        /// <summary>
        /// Pastes the contents of the clipboard into the targetGraph.
        /// </summary>
        /// <param name="targetGraph">
        /// the graph in which the contents of the clipboard will be pasted.
        /// </param>
        public virtual void Paste(IGraph targetGraph) {
            Paste(targetGraph, new Predicate<IModelItem>(IsPasteAllowed));
        }

        private bool IsPasteAllowed(IModelItem item) {
            // Items with no stored handler state are always allowed to be pasted.
            StoredItemState stored = MapperExtensions.GetValue<IModelItem, StoredItemState>(attributes, item);
            return stored == null
                || stored.handler.CanPaste(ClipboardContext, item, stored.state);
        }

        /// <summary>
        /// Pastes the contents of the clipboard into the targetGraph.
        /// </summary>
        /// <param name="targetGraph">
        /// the graph in which the contents of the clipboard will be pasted.
        /// </param>
        /// <param name="filter">
        /// the predicate that specifies which elements should be pasted to the target graph.
        /// </param>
        public virtual void Paste(IGraph targetGraph, Predicate<IModelItem> filter) {
            Paste(targetGraph, filter, null);
        }

        /// <summary>
        /// Pastes the contents of the clipboard into the targetGraph and selects the pasted items.
        /// </summary>
        /// <param name="targetGraph">
        /// the graph in which the contents of the clipboard will be pasted.
        /// </param>
        /// <param name="graphSelection">
        /// the selection model in which the pasted items are selected.
        /// </param>
        public virtual void Paste(IGraph targetGraph, ISelectionModel graphSelection) {
            Paste(targetGraph, new Predicate<IModelItem>(IsPasteAllowed),
                  new ItemCopiedHandler(delegate(IModelItem original, IModelItem copy) { graphSelection.SetSelected(copy, true); }));
        }

        /// <summary>
        /// Pastes the contents of the clipboard into the targetGraph and calls a callback
        /// delegate for each item that is pasted.
        /// </summary>
        /// <param name="targetGraph">
        /// the graph in which the contents of the clipboard will be pasted.
        /// </param>
        /// <param name="filter">the predicate that specifies which elements should be pasted to the target graph.</param>
        /// <param name="elementPasted">
        /// a delegate to be called for an item that was copied to the target graph, may be <see langword="null"/>.
        /// </param>
        /// <remarks>
        /// The pasted items are moved by <see cref="PasteDelta"/>.
        /// </remarks>
        public virtual void Paste(IGraph targetGraph, Predicate<IModelItem> filter, ItemCopiedHandler elementPasted) {
            ClipboardContext = CreateClipboardContext(ClipboardGraph, targetGraph);
            IFoldingView view = LookupExtensions.Get<IFoldingView>(targetGraph);
            INode targetRoot;
            // When pasting into a folding view, the items go into the master graph below the local
            // root of the view. The caller's callback receives the local item in the view instead
            // of the master copy. Items with no local representation, for example inside a
            // collapsed group, are not reported.
            if (view != null) {
                targetRoot = view.LocalRoot;
                targetGraph = view.Manager.MasterGraph;
                ItemCopiedHandler viewCallback = elementPasted;
                elementPasted = delegate(IModelItem original, IModelItem copy) {
                    if (viewCallback != null) {
                        IModelItem localItem = view.FindLocalItem<IModelItem>(copy);
                        if (localItem != null) {
                            viewCallback(original, localItem);
                        }
                    }
                };
            } else {
                targetRoot = GetRootFor(targetGraph);
            }

            // Every pasted item is collected so the offset can be applied after the whole copy.
            // During the copy, related items may not all exist yet.
            var pastedItems = new List<IModelItem>();
            ItemCopiedHandler callback;
            if (elementPasted == null) {
                callback = delegate(IModelItem original, IModelItem copy) {
                    pastedItems.Add(copy);
                    RestoreItemState(original, copy);
                };
            } else {
                callback = delegate(IModelItem original, IModelItem copy) {
                    pastedItems.Add(copy);
                    RestoreItemState(original, copy);
                    elementPasted(original, copy);
                };
            }

            // With grouping support, automatic group bound adjustment is turned off while items
            // are copied and moved. Otherwise each move could resize groups and shift the other
            // pasted items. The old value is restored in the finally block even when copying
            // fails.
            IGroupingSupport groupingSupport = targetGraph.Lookup(typeof(IGroupingSupport)) as IGroupingSupport;
            if (groupingSupport != null) {
                FoldingManager manager = view != null ? view.Manager : null;
                bool oldAdjust = groupingSupport.AutoAdjustGroupNodeBounds;
                groupingSupport.AutoAdjustGroupNodeBounds = false;
                IChainedLookup lookup = null;
                if (view != null) {
                    // The folding manager is made available in the lookup of the master graph for
                    // the time of the copy. It is removed again in the finally block.
                    lookup = RegisterFoldingManager(targetGraph, manager);
                }
                try {
                    Copy(ClipboardGraph, filter, targetGraph, targetRoot, callback);

                    // Every view of the manager also has its auto-adjust flag stored and cleared
                    // while folded nodes and edges are moved. Afterwards each view gets its flag
                    // back. Where the flag is on, the bounds of the local root are updated once.
                    IDictionary<IFoldingView, bool> adjustStates = null;
                    if (view != null) {
                        adjustStates = new Dictionary<IFoldingView, bool>();
                        foreach (IFoldingView foldingView in manager.Views) {
                            adjustStates[foldingView] = foldingView.ViewState.AutoAdjustGroupNodeBounds;
                            foldingView.ViewState.AutoAdjustGroupNodeBounds = false;
                        }
                    }
                    foreach (IModelItem item in pastedItems) {
                        OffsetCopiedItem(item);
                        if (view != null) {
                            if (item is INode) {
                                NodeKey key = new NodeKey((INode) item);
                                // A pasted node that is folded in the views also has a folded
                                // state with its own bounds. That state is moved by the same delta
                                // so the collapsed appearance stays in line with the master node.
                                if (manager.IsNodeFolded(key)) {
                                    INode masterNode = manager.GetMasterNode(key);
                                    INodeFoldingCallback foldedNode = manager.GetFoldedNode(key);
                                    OffsetCopiedItem(foldedNode, masterNode);
                                }
                            }
                            if (item is IEdge) {
                                // Folded representations of a pasted edge keep their own bends.
                                // Each one is moved through its editor.
                                IEnumerable<KeyValuePair<MasterEdgeState, IEdge>> foldedEdges =
                                    ServiceRegistry.GetInstance().GetFoldedEdgeProvider().GetFoldedEdges(manager, (IEdge) item);
                                foreach (KeyValuePair<MasterEdgeState, IEdge> entry in foldedEdges) {
                                    IEdgeEditor edgeEditor = manager.GetFoldedEdge(entry.Key);
                                    OffsetCopiedItem(edgeEditor, entry.Value);
                                }
                            }
                        }
                    }
                    if (view != null) {
                        foreach (IFoldingView foldingView in manager.Views) {
                            bool adjust = adjustStates[foldingView];
                            foldingView.ViewState.AutoAdjustGroupNodeBounds = adjust;
                            if (adjust && targetRoot != null) {
                                INode localRoot = foldingView.FindLocalItem<INode>(targetRoot);
                                if (localRoot != null) {
                                    GroupNodeExtensions.UpdateGroupBounds(foldingView.ViewState, localRoot, true);
                                }
                            }
                        }
                    }
                } finally {
                    UnregisterFoldingManager(targetGraph, lookup);
                    groupingSupport.AutoAdjustGroupNodeBounds = oldAdjust;
                }
            } else {
                Copy(ClipboardGraph, filter, targetGraph, targetRoot, callback);
                IHierarchy<INode> hierarchy = targetGraph.Lookup(typeof(IHierarchy<INode>)) as IHierarchy<INode>;
                List<INode> pastedNodes;
                if (hierarchy != null) {
                    // parents are moved before their children
                    var remaining = new zaldaNia.Support.HashSet<INode>();
                    foreach (IModelItem item in pastedItems) {
                        if (item is INode) {
                            remaining.Add((INode) item);
                        }
                    }
                    pastedNodes = new List<INode>(remaining.Count);
                    var topLevelNodes = new List<INode>();
                    while (remaining.Count > 0) {
                        foreach (INode node in remaining) {
                            // Each pass takes the nodes whose parent was not pasted or has already
                            // been placed. This orders parents before children. A node whose
                            // parent is absent from the set counts as top level, so every pass
                            // removes at least one node and the loop ends.
                            if (!remaining.Contains(hierarchy.GetParent(node))) {
                                topLevelNodes.Add(node);
                            }
                        }
                        pastedNodes.AddRange(topLevelNodes);
                        foreach (INode node in topLevelNodes) {
                            remaining.Remove(node);
                        }
                        topLevelNodes.Clear();
                    }
                } else {
                    // Without a hierarchy the order of nodes does not matter. The capacity is only
                    // an estimate.
                    pastedNodes = new List<INode>(pastedItems.Count / 2);
                    foreach (IModelItem item in pastedItems) {
                        if (item is INode) {
                            pastedNodes.Add((INode) item);
                        }
                    }
                }
                // Nodes are moved before bends and other items. In the hierarchy case parents go
                // before children, so moving a group never moves children that have already been
                // moved, and the later per-item moves start from settled positions.
                foreach (INode node in pastedNodes) {
                    OffsetCopiedItem(node);
                }
                foreach (IModelItem item in pastedItems) {
                    if (!(item is INode)) {
                        OffsetCopiedItem(item);
                    }
                }
            }
        }

        /// <summary>
        /// Called for each item that is cut to the clipboard.
        /// </summary>
        /// <remarks>
        /// Stores the state returned by the <see cref="IClipboardHandler"/> of the original item for the copy.
        /// </remarks>
        /// <param name="original">the element in the source graph.</param>
        /// <param name="copy">the copy of the element in the clipboard graph.</param>
        protected virtual void CaptureCutState(IModelItem original, IModelItem copy) {
            IClipboardHandler handler = GetItemHandler(original);
            if (handler != null) {
                object state = handler.Cut(ClipboardContext, original);
                MapperExtensions.SetValue<IModelItem, StoredItemState>(attributes, copy, new StoredItemState(handler, state));
            }
        }

        /// <summary>
        /// Returns the <see cref="IClipboardHandler"/> for the given item.
        /// </summary>
        /// <param name="item">The item to query.</param>
        /// <returns>The handler found in the lookup of the item or <see langword="null"/>.</returns>
        protected virtual IClipboardHandler GetItemHandler(IModelItem item) {
            return item.Lookup(typeof(IClipboardHandler)) as IClipboardHandler;
        }

        /// <summary>
        /// Called for each item that is copied to the clipboard.
        /// </summary>
        /// <remarks>
        /// Stores the state returned by the <see cref="IClipboardHandler"/> of the original item for the copy.
        /// </remarks>
        /// <param name="original">the element in the source graph.</param>
        /// <param name="copy">the copy of the element in the clipboard graph.</param>
        protected virtual void CaptureCopyState(IModelItem original, IModelItem copy) {
            IClipboardHandler handler = GetItemHandler(original);
            if (handler != null) {
                object state = handler.Copy(ClipboardContext, original);
                MapperExtensions.SetValue<IModelItem, StoredItemState>(attributes, copy, new StoredItemState(handler, state));
            }
        }

        /// <summary>
        /// Gets the state that was stored for an item of the clipboard when it was cut or copied.
        /// </summary>
        /// <param name="clipboardModelItem">An item contained in the clipboard.</param>
        /// <returns>The stored state or <see langword="null"/>.</returns>
        public Object GetStoredState(IModelItem clipboardModelItem) {
            StoredItemState stored = MapperExtensions.GetValue<IModelItem, StoredItemState>(attributes, clipboardModelItem);
            return stored == null ? null : stored.state;
        }

        /// <summary>
        /// Called for each element during paste.
        /// </summary>
        /// <remarks>
        /// Passes the state stored for the original element to the paste method of its <see cref="IClipboardHandler"/>.
        /// </remarks>
        /// <param name="original">the element in the clipboard graph.</param>
        /// <param name="copy">the copy of the element in the target graph.</param>
        protected virtual void RestoreItemState(IModelItem original, IModelItem copy) {
            StoredItemState stored = MapperExtensions.GetValue<IModelItem, StoredItemState>(attributes, original);
            if (stored != null) {
                stored.handler.Paste(ClipboardContext, copy, stored.state);
            }
        }

        /// <summary>
        /// Moves a pasted node or bend by <see cref="PasteDelta"/>.
        /// </summary>
        /// <param name="copiedItem">the pasted item.</param>
        protected virtual void OffsetCopiedItem(IModelItem copiedItem) {
            // Only nodes and bends are moved. Labels, ports and edges follow their owners.
            if (copiedItem is INode || copiedItem is IBend) {
                IMovable movable = copiedItem.Lookup(typeof(IMovable)) as IMovable;
                if (movable != null) {
                    movable.Move(new PointD(pasteDelta.X, pasteDelta.Y));
                }
            }
        }

        /// <summary>
        /// Moves the bends of a folded edge by <see cref="PasteDelta"/>.
        /// </summary>
        /// <param name="callback">The editor used to set the bend locations.</param>
        /// <param name="edgeViewState">The edge whose bends are moved.</param>
        protected virtual void OffsetCopiedItem(IEdgeEditor callback, IEdge edgeViewState) {
            PointD delta = pasteDelta;
            // Each folded bend is moved from its current location by the paste delta.
            foreach (IBend b in edgeViewState.Bends) {
                callback.SetBendLocation(b, PointExtensions.ToPointD(b.Location) + delta);
            }
        }

        /// <summary>
        /// Moves the bounds of a folded node by <see cref="PasteDelta"/>.
        /// </summary>
        /// <param name="callback">The callback used to set the bounds.</param>
        /// <param name="nodeViewState">The node whose layout is moved.</param>
        protected virtual void OffsetCopiedItem(INodeFoldingCallback callback, INode nodeViewState) {
            zaldaNia.Canvas.Geometry.IRectangle vs = nodeViewState.Layout;
            // Example: a folded node at (10, 20) with size 30 × 40 moves to (25, 35) and keeps its
            // size when the delta is (15, 15).
            callback.SetBounds(new RectD(vs.X + pasteDelta.X, vs.Y + pasteDelta.Y, vs.Width, vs.Height));
        }

        /// <summary>
        /// Gets or sets the graph instance that is used to store copies of the items.
        /// </summary>
        /// <value>
        /// If no graph has been set, one is created by <see cref="CreateClipboardGraph"/>
        /// when the clipboard is accessed.
        /// </value>
        public IGraph ClipboardGraph {
            get {
                if (clipboardGraph == null) {
                    clipboardGraph = CreateClipboardGraph();
                }
                return clipboardGraph;
            }
            set {
                // A null graph is rejected. Assigning a different graph clears ownership, so the
                // Unify methods will no longer reconfigure it.
                if (value == null) {
                    throw new ArgumentNullException();
                }
                if (clipboardGraph != value) {
                    ownsClipboardGraph = false;
                    clipboardGraph = value;
                }
            }
        }

        private sealed class ClipboardCopyContext : IGraphEditorContext
        {
            private readonly PasteSupport owner;
            private IGraph sourceGraph;
            private IGraph targetGraph;

            public ClipboardCopyContext(PasteSupport owner) {
                this.owner = owner;
            }

            public object Lookup(Type type) {
                if (type == typeof(PasteSupport)) {
                    return Clipboard;
                }
                return null;
            }

            public PasteSupport Clipboard {
                get { return owner; }
            }

            public IGraph SourceGraph {
                get { return sourceGraph; }
            }

            internal void SetSourceGraph(IGraph graph) {
                sourceGraph = graph;
            }

            public IGraph TargetGraph {
                get { return targetGraph; }
            }

            internal void SetTargetGraph(IGraph graph) {
                targetGraph = graph;
            }
        }

        private class RestrictiveFilter
        {
            private readonly Predicate<IModelItem> coreFilter;
            private readonly bool restrictive;

            public RestrictiveFilter(Predicate<IModelItem> coreFilter, bool restrictive) {
                this.coreFilter = coreFilter;
                this.restrictive = restrictive;
            }

            public bool Matches(IModelItem p) {
                // The item itself is decisive in the "short-circuit" direction. For a restrictive
                // filter a rejection ends the check, and for a non-restrictive one an acceptance
                // does.
                if (ApplyUserFilter(coreFilter.Invoke(p))) {
                    return ApplyUserFilter(true);
                }
                if (p is IEdge) {
                    IEdge pe = (IEdge) p;
                    // For an ordinary edge between two nodes, both owner nodes must give the
                    // non-decisive answer for the edge to get it too. The first decisive owner
                    // result is returned right away.
                    if (pe.SourcePort.Owner is INode && pe.TargetPort.Owner is INode) {
                        if (ApplyUserFilter(Matches(pe.SourcePort.Owner))) {
                            return ApplyUserFilter(true);
                        }
                        return Matches(pe.TargetPort.Owner);
                    }
                    // edges at edges: evaluate the connected edges, too
                    var pending = new List<IEdge>();
                    var visited = new Dictionary<IEdge, bool>();
                    pending.Add(pe);
                    visited[pe] = true;
                    while (pending.Count > 0) {
                        IEdge edge = pending[pending.Count - 1];
                        pending.RemoveAt(pending.Count - 1);
                        if (ApplyUserFilter(coreFilter.Invoke(edge))
                            || ApplyUserFilter(coreFilter.Invoke(edge.SourcePort))
                            || ApplyUserFilter(coreFilter.Invoke(edge.TargetPort))) {
                            return ApplyUserFilter(true);
                        }
                        if (edge.SourcePort.Owner is INode) {
                            if (ApplyUserFilter(Matches(edge.SourcePort.Owner))) {
                                return ApplyUserFilter(true);
                            }
                        } else {
                            IEdge sourceEdge = edge.SourcePort.Owner as IEdge;
                            if (sourceEdge != null && !visited.ContainsKey(sourceEdge)) {
                                pending.Add(sourceEdge);
                                visited[sourceEdge] = true;
                            }
                        }
                        if (edge.TargetPort.Owner is INode) {
                            if (ApplyUserFilter(Matches(edge.TargetPort.Owner))) {
                                return ApplyUserFilter(true);
                            }
                        } else {
                            IEdge targetEdge = edge.TargetPort.Owner as IEdge;
                            if (targetEdge != null && !visited.ContainsKey(targetEdge)) {
                                pending.Add(targetEdge);
                                visited[targetEdge] = true;
                            }
                        }
                    }
                    // No edge, port or node in the chain gave a decisive answer, so the edge gets
                    // the non-decisive result.
                    return ApplyUserFilter(false);
                }
                // Labels, bends and ports take the result of their owner, checked by the same
                // rules, so they follow the element they belong to.
                if (p is ILabel) {
                    return Matches(((ILabel) p).Owner);
                }
                if (p is IBend) {
                    return Matches(((IBend) p).Owner);
                }
                if (p is IPort) {
                    return Matches(((IPort) p).Owner);
                }
                // Any other item, such as a node that passed the core filter, gets the
                // non-decisive answer.
                return ApplyUserFilter(false);
            }

            private bool ApplyUserFilter(bool b) {
                // Restrictive mode passes the core result through unchanged and non-restrictive
                // mode inverts it. Matches therefore rejects an item as soon as the core filter
                // rejects it or any related item, in the restrictive case. In the non-restrictive
                // case it accepts an item as soon as the core filter accepts it or a related item.
                // Example: for a cut filter, an edge is kept only if the edge and both end nodes
                // pass. For a selection filter, an edge is taken if it or one of its end nodes is
                // selected.
                return restrictive ^ b;
            }
        }

        /// <summary>
        /// Encapsulates the given predicate in order to cache the results of
        /// filtering decisions.
        /// </summary>
        private sealed class CachedPredicate<T>
        {
            private readonly Predicate<T> predicate;
            private readonly Dictionary<T, Boolean> results;

            public CachedPredicate(Predicate<T> predicateDelegate) {
                predicate = predicateDelegate;
                results = new Dictionary<T, Boolean>();
            }

            /// <summary>
            /// Implements a simple caching to avoid multiple evaluations of the predicate.
            /// </summary>
            /// <param name="element">The item to evaluate.</param>
            /// <returns>The same result as for evaluating <code>predicate(element)</code>.</returns>
            public Boolean Evaluate(T element) {
                Boolean result;
                if (results.TryGetValue(element, out result)) {
                    return result;
                }
                result = predicate.Invoke(element);
                results.Add(element, result);
                return result;
            }
        }

        private sealed class HierarchyFilter
        {
            private readonly Predicate<IModelItem> filter;
            private readonly INode localRoot;
            private readonly Dictionary<INode, INode> viewNodes;
            private readonly Dictionary<INode, INode> hiddenNodes;
            private readonly IFoldingView view;

            /// <summary>
            /// Without a folding view the filter stays unprepared. Accepts is used only for graphs
            /// that have a view.
            /// </summary>
            internal HierarchyFilter(Predicate<IModelItem> filter, IGraph graph) {
                this.filter = filter;
                view = LookupExtensions.Get<IFoldingView>(graph);
                if (view == null) return;
                localRoot = view.Hierarchy.Root;
                viewNodes = new Dictionary<INode, INode>();
                hiddenNodes = new Dictionary<INode, INode>();

                IHierarchy<INode> masterHierarchy = view.Manager.MasterHierarchy;
                var nodes = new List<INode>();
                // The master hierarchy is walked from the view's root. Each node that has a local
                // item is mapped to it. Children of expanded groups are walked further, and all
                // descendants of a collapsed group are mapped to that group.
                nodes.AddRange(masterHierarchy.GetChildren(localRoot));
                while (nodes.Count > 0) {
                    var node = nodes[nodes.Count - 1];
                    nodes.RemoveAt(nodes.Count - 1);
                    var viewNode = view.FindLocalItem<INode>(node);
                    if (viewNode == null) continue;
                    viewNodes.Add(node, viewNode);
                    if (masterHierarchy.IsLeaf(node)) continue;
                    if (view.IsExpanded(viewNode)) {
                        nodes.AddRange(masterHierarchy.GetChildren(node));
                    } else {
                        // descendants of a collapsed group are represented by the group
                        foreach (INode descendant in HierarchyExtensions.GetDescendants<INode>(masterHierarchy, node)) {
                            hiddenNodes.Add(descendant, viewNode);
                        }
                    }
                }
            }

            internal bool Accepts(IModelItem p) {
                // The local root of the view is never copied itself, only its contents.
                if (localRoot == p) {
                    return false;
                }
                // Items that are visible in the view are judged by the filter through their local
                // representation.
                IModelItem match = view.FindLocalItem<IModelItem>(p);
                if (match != null) {
                    if (filter == null) return true;
                    return filter(match);
                }
                return AcceptsHiddenItem(p);
            }

            private bool AcceptsHiddenItem(IModelItem item) {
                if (item is INode) {
                    INode node;
                    // A hidden node is accepted only if it lies below a collapsed group that was
                    // found in the view, and then it is judged by the filter through that group.
                    if (!hiddenNodes.TryGetValue((INode)item, out node)) return false;
                    if (node == null) return false;
                    if (filter == null) return true;
                    return filter(node);
                }
                if (item is IEdge) {
                    var edge = (IEdge)item;
                    var s = edge.SourcePort.Owner;
                    var t = edge.TargetPort.Owner;
                    // A self-loop is checked through its single owner once.
                    if (s == t) {
                        return Accepts(s);
                    }
                    return Accepts(s) && Accepts(t);
                }
                if (item is ILabel) {
                    return Accepts(((ILabel)item).Owner);
                }
                if (item is IBend) {
                    return Accepts(((IBend)item).Owner);
                }
                if (item is IPort) {
                    return Accepts(((IPort)item).Owner);
                }
                return false;
            }
        }

        private class StoredItemState
        {
            internal readonly IClipboardHandler handler;
            internal readonly object state;

            public StoredItemState(IClipboardHandler handler, object state) {
                this.handler = handler;
                this.state = state;
            }
        }
    }
}
