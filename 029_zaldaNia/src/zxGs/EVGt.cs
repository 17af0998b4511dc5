namespace zxGs {
    
    
    /// <summary>
    /// Encapsulates the selection state of the nodes, edges, labels, ports and bends of a graph.
    /// </summary>
    public class EVGt : U3Bf, VVGO<GxZi>, System.Collections.Generic.IEnumerable<GxZi> {
        
        /// <summary>
        /// Null until a graph is assigned; the Graph setter is the only place that moves the
        /// selection handlers from one graph to another.
        /// </summary>
        private ox6I graph;
        
        private readonly bg18<sxyv> labelSelection;
        
        private readonly bg18<txO9> edgeSelection;
        
        private readonly bg18<zaldaNia.Graph.INode> nodeSelection;
        
        private readonly bg18<YxZ2> portSelection;
        
        private readonly bg18<WxLX> bendSelection;
        
        private readonly mVGL<GxZi> combinedSelection;
        
        private System.EventHandler<cVGU<GxZi>> itemSelectionChanged;
        
        /// <summary>
        /// Creates a new instance of this class.
        /// </summary>
        public EVGt() : 
                this(null) {
        }
        
        /// <summary>
        /// Creates a new instance of this class
        /// and registers it at the given graph.
        /// </summary>
        /// <param name="graph">The graph that this selection model works on.</param>
        public EVGt([CanBeNull] ox6I graph) {
            // The per-type models must exist before the combined view is built over their
            // Selection collections, and before Graph is assigned, because the setter writes to
            // every one of them.
            this.edgeSelection = this.CreateEdgeSelectionModel();
            this.nodeSelection = this.CreateNodeSelectionModel();
            this.labelSelection = this.CreateLabelSelectionModel();
            this.portSelection = this.CreatePortSelectionModel();
            this.bendSelection = this.CreateBendSelectionModel();
            // Ports, labels and bends are merged into one collection and nodes and edges into
            // another, then both are joined, so the combined view enumerates nodes, edges, ports,
            // labels and bends in that order.
            PVi2<GxZi, GxZi, WxLX> portsLabels = new PVi2<GxZi, GxZi, WxLX>(new PVi2<GxZi, YxZ2, sxyv>(this.portSelection.Selection, this.labelSelection.Selection), this.bendSelection.Selection);
            PVi2<GxZi, zaldaNia.Graph.INode, txO9> nodesEdges = new PVi2<GxZi, zaldaNia.Graph.INode, txO9>(this.nodeSelection.Selection, this.edgeSelection.Selection);
            this.combinedSelection = new PVi2<GxZi, GxZi, GxZi>(nodesEdges, portsLabels);
            // combined selection
			this.combinedSelection.ItemAdded += new System.EventHandler<vxXj<GxZi>>(this.OnItemAdded);
            // Every add or remove in any per-type model reaches subscribers through these two
            // handlers, so changes need not be raised separately for each item kind.
            this.combinedSelection.ItemRemoved += new System.EventHandler<vxXj<GxZi>>(this.OnItemRemoved);
            // Assigned last, through the property, so the per-type models get their predicates and
            // graph event subscriptions even when the graph is passed to the constructor; a null
            // graph leaves them detached.
            this.Graph = graph;
        }
        
        private void OnItemRemoved(object sender, vxXj<GxZi> args) {
            this.OnItemSelectionChanged(new cVGU<GxZi>(args.Item, false));
        }
        
        private void OnItemAdded(object sender, vxXj<GxZi> args) {
            this.OnItemSelectionChanged(new cVGU<GxZi>(args.Item, true));
        }
        
        /// <summary>
        /// Occurs after an item has been added to or removed from this selection model.
        /// </summary>
        public event System.EventHandler<cVGU<GxZi>> ItemSelectionChanged {
            // Lock-free subscription: the combined delegate is retried until no concurrent add or
            // remove has replaced the field in the meantime.
            add {
                System.EventHandler<cVGU<GxZi>> current = this.itemSelectionChanged;
                System.EventHandler<cVGU<GxZi>> expected;
                do {
                    expected = current;
                    System.EventHandler<cVGU<GxZi>> combined = (System.EventHandler<cVGU<GxZi>>)System.Delegate.Combine(expected, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.itemSelectionChanged, combined, expected);
                }
                while (((object)current != (object)expected));
            }
            // Same compare-and-swap loop as add, so an unsubscribe cannot drop a handler
            // registered concurrently.
            remove {
                System.EventHandler<cVGU<GxZi>> current = this.itemSelectionChanged;
                System.EventHandler<cVGU<GxZi>> expected;
                do {
                    expected = current;
                    System.EventHandler<cVGU<GxZi>> reduced = (System.EventHandler<cVGU<GxZi>>)System.Delegate.Remove(expected, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.itemSelectionChanged, reduced, expected);
                }
                while (((object)current != (object)expected));
            }
        }

        /// <summary>
        /// Raises the <see cref="E:ItemSelectionChanged" /> event.
        /// </summary>
        protected virtual void OnItemSelectionChanged([Fxfb] cVGU<GxZi> args) {
            // The field is read twice, so a handler removed between the check and the call on
            // another thread could leave a null to invoke.
            if ((this.itemSelectionChanged != null)) {
                this.itemSelectionChanged(this, args);
            }
        }

        /// <summary>
        /// Creates a new port selection model.
        /// </summary>
        [Fxfb]
        protected virtual bg18<YxZ2> CreatePortSelectionModel() {
            return new bg18<YxZ2>();
        }
        
        /// <summary>
        /// Creates a new bend selection model.
        /// </summary>
        [Fxfb]
        protected virtual bg18<WxLX> CreateBendSelectionModel() {
            return new bg18<WxLX>();
        }

        /// <summary>
        /// Creates a new label selection model.
        /// </summary>
        [Fxfb]
        protected virtual bg18<sxyv> CreateLabelSelectionModel() {
            return new bg18<sxyv>();
        }

        /// <summary>
        /// Creates a new node selection model.
        /// </summary>
        [Fxfb]
        protected virtual bg18<zaldaNia.Graph.INode> CreateNodeSelectionModel() {
            return new bg18<zaldaNia.Graph.INode>();
        }

        /// <summary>
        /// Creates a new edge selection model.
        /// </summary>
        [Fxfb]
        protected virtual bg18<txO9> CreateEdgeSelectionModel() {
            return new bg18<txO9>();
        }

        /// <summary>
        /// Returns the selection model for nodes.
        /// </summary>
        public VVGO<zaldaNia.Graph.INode> SelectedNodes {
            get {
                return this.nodeSelection;
            }
        }
        
        /// <summary>
        /// Returns the selection model for edges.
        /// </summary>
        public VVGO<txO9> SelectedEdges {
            get {
                return this.edgeSelection;
            }
        }

        /// <summary>
        /// Returns the selection model for labels.
        /// </summary>
        public VVGO<sxyv> SelectedLabels {
            get {
                return this.labelSelection;
            }
        }

        /// <summary>
        /// Returns the selection model for ports.
        /// </summary>
        public VVGO<YxZ2> SelectedPorts {
            get {
                return this.portSelection;
            }
        }

        /// <summary>
        /// Returns the selection model for bends.
        /// </summary>
        public VVGO<WxLX> SelectedBends {
            get {
                return this.bendSelection;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the given item is selected.
        /// </summary>
        public virtual bool IsSelected(GxZi item) {
            // Node is tested first; an item that implements several of these interfaces is looked
            // up only in the first model that matches. Items of no known type report false instead
            // of throwing.
            if ((item is zaldaNia.Graph.INode)) {
                return this.nodeSelection.IsSelected(((zaldaNia.Graph.INode)(item)));
            }
            else if ((item is txO9)) {
                return this.edgeSelection.IsSelected(((txO9)(item)));
            }
            else if ((item is WxLX)) {
                return this.bendSelection.IsSelected(((WxLX)(item)));
            }
            else if ((item is sxyv)) {
                return this.labelSelection.IsSelected(((sxyv)(item)));
            }
            else if ((item is YxZ2)) {
                return this.portSelection.IsSelected(((YxZ2)(item)));
            }
            return false;
        }
        
        /// <summary>
        /// Sets the selection state of the given item.
        /// </summary>
        /// <remarks>
        /// Throws a <see cref="T:System.NotSupportedException" /> if the item
        /// is neither a node, an edge, a bend, a label nor a port.
        /// </remarks>
        public virtual void SetSelected(GxZi item, bool selected) {
            // Same order of type checks as IsSelected, so both methods resolve an item to the same
            // per-type model.
            if ((item is zaldaNia.Graph.INode)) {
                this.nodeSelection.SetSelected(((zaldaNia.Graph.INode)(item)), selected);
            }
            else if ((item is txO9)) {
                this.edgeSelection.SetSelected(((txO9)(item)), selected);
            }
            else if ((item is WxLX)) {
                this.bendSelection.SetSelected(((WxLX)(item)), selected);
            }
            else if ((item is sxyv)) {
                this.labelSelection.SetSelected(((sxyv)(item)), selected);
            }
            else if ((item is YxZ2)) {
                this.portSelection.SetSelected(((YxZ2)(item)), selected);
            }
            else {
                throw new System.NotSupportedException();
            }
        }

        /// <summary>
        /// Gets the number of selected items for all kinds of objects in this selection model.
        /// </summary>
        public int Count {
            get {
                // The combined view's count, i.e. the sum over all five models.
                return this.combinedSelection.Count;
            }
        }
        
        /// <summary>
        /// Gets or sets the graph the selection model operates on.
        /// </summary>
        [CanBeNull]
        public ox6I Graph {
            get {
                return this.graph;
            }
            set {
                // Detach from the old graph first: clear the predicates and unsubscribe each
                // model's handler, so events from the old graph no longer alter this selection.
                if ((this.graph != null)) {
                    this.bendSelection.Xg1L = null;
                    this.edgeSelection.Xg1L = null;
                    this.nodeSelection.Xg1L = null;
                    this.labelSelection.Xg1L = null;
                    this.portSelection.Xg1L = null;
                    this.graph.z0rU(new System.EventHandler<m3Sa>(this.bendSelection.zg1a));
                    this.graph.y0rd(new System.EventHandler<c3SV>(this.edgeSelection.zg1a));
                    this.graph.d0rV(new System.EventHandler<Q3SW>(this.nodeSelection.zg1a));
                    this.graph.D0rT(new System.EventHandler<ExXQ>(this.labelSelection.zg1a));
                    this.graph.D0og(new System.EventHandler<T3Sl>(this.portSelection.zg1a));
                }
                // Assigning null leaves every model without a predicate and without graph
                // subscriptions.
                this.graph = value;
                if ((this.graph != null)) {
                    // Each model gets the graph's BSo8 as its Xg1L predicate, and each model's
                    // zg1a handler is subscribed to the matching graph event below.
                    this.nodeSelection.Xg1L = new System.Predicate<zaldaNia.Graph.INode>(this.graph.BSo8);
                    this.edgeSelection.Xg1L = new System.Predicate<txO9>(this.graph.BSo8);
                    this.bendSelection.Xg1L = new System.Predicate<WxLX>(this.graph.BSo8);
                    this.labelSelection.Xg1L = new System.Predicate<sxyv>(this.graph.BSo8);
                    this.portSelection.Xg1L = new System.Predicate<YxZ2>(this.graph.BSo8);
                    this.graph.I0r7(new System.EventHandler<m3Sa>(this.bendSelection.zg1a));
                    this.graph.x0rf(new System.EventHandler<c3SV>(this.edgeSelection.zg1a));
                    this.graph.r0r3(new System.EventHandler<Q3SW>(this.nodeSelection.zg1a));
                    this.graph.H0rA(new System.EventHandler<ExXQ>(this.labelSelection.zg1a));
                    this.graph.z0oV(new System.EventHandler<T3Sl>(this.portSelection.zg1a));
                }
            }
        }

        /// <summary>
        /// Returns an enumerator for all the selected items in this selection model.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return this.combinedSelection.GetEnumerator();
        }
        
        /// <summary>
        /// Returns an enumerator for all the selected items in this selection model.
        /// </summary>
        [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
        public System.Collections.Generic.IEnumerator<GxZi> GetEnumerator() {
            return this.combinedSelection.GetEnumerator();
        }

        /// <summary>
        /// Deselects all items.
        /// </summary>
        public void Clear() {
            // Each model raises its own removals, so subscribers get one ItemSelectionChanged per
            // deselected item and none once the models are empty.
            this.nodeSelection.Clear();
            this.edgeSelection.Clear();
            this.portSelection.Clear();
            this.labelSelection.Clear();
            this.bendSelection.Clear();
        }
    }
}
