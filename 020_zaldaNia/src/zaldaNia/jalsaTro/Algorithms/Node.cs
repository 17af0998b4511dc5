namespace zaldaNia.jalsaTro.Algorithms {
    /// <summary>
    /// Simple representation of a node of a directed graph.
    /// <p>
    /// Nodes can only be added and removed using the methods of graph.
    /// </p>
    /// <p>
    /// Additional information concerning the nodes of a graph may be stored
    /// somewhere else. Each instance of <c>Node</c> provides an index
    /// that can be used to access this information. For example, if additional 
    /// information is to be stored in an array, the index can be used to store 
    /// and retrieve entries for each node in the array.
    /// </p>
    /// <p>
    /// Each node links to the first and last edge of its list of incoming
    /// edges and of its list of outgoing edges, and keeps the number of
    /// edges in each of these lists.
    /// </p>
    /// </summary>
    public class Node : ListCell {
        /// <summary>
        /// The graph that contains this Node instance.
        /// </summary>
        internal Graph OwnerGraph;

        /// <summary>
        /// The first incoming edge of this node.
        /// </summary>
        internal Edge InHead;

        /// <summary>
        /// The first outgoing edge of this node.
        /// </summary>
        internal Edge OutHead;

        /// <summary>
        /// The last outgoing edge of this node.
        /// </summary>
        internal Edge LastOutLink;
        /// <summary>
        /// The last incoming edge of this node.
        /// </summary>
        internal Edge LastInLink;

        /// <summary>
        /// The out degree of this node.
        /// </summary>
        internal int OutCount;
        /// <summary>
        /// The in degree of this node.
        /// </summary>
        internal int InCount;

        /// <summary>
        /// The index of this node (i.e. the position in the storage list)
        /// </summary>
        internal int IndexValue;

        /// <summary>
        /// Constructs a new Node instance.
        /// </summary>
        /// <param name="g">the underlying graph</param>
        protected internal Node(Graph g) {
            // The graph registers the new node, and that registration is expected to set the owner
            // and the storage for additional information.
            g.AddNode(this);
        }
        
        /// <summary>
        /// Setup the node.
        /// </summary>
        /// <param name="owner">the underlying graph</param>
        /// <param name="infoSize">the size of the additional information</param>
        internal virtual void Initialize(Graph owner, int infoSize) {
            // Storage for additional information is sized before the owner is set.
            AllocateInfo(infoSize);
            this.OwnerGraph = owner;
        }

        ///<summary>
        /// Returns a new <c>Node</c> instance which is added into
        /// the specified <paramref name="g">graph</paramref>.
        ///</summary>
        ///<remarks>
        /// Use this method if a new node is needed for the specified graph.
        ///</remarks>
        public virtual Node CreateInstance(Graph g) {
            return g.CreateNode();
        }

        /// <summary>
        /// The degree of this node, i.e. number of adjacent edges.
        /// </summary>
        public virtual int Degree {
            get { return OutCount + InCount; }
        }

        /// <summary>
        /// The number of incoming edges.
        /// </summary>
        public virtual int InDegree {
            get { return InCount; }
        }

        /// <summary>
        /// The number of outgoing edges.
        /// </summary>
        public virtual int OutDegree {
            get { return OutCount; }
        }

        /// <summary>
        /// Returns the index of the node.
        /// </summary>
        /// <remarks>
        /// <p>
        /// This is a pattern for the graph to access additional information
        /// concerning the nodes. The index is the current position within
        /// the graph. In order to use the index to access an array, it is
        /// helpful if the index is started by zero.
        /// </p>
        /// The index is calculated lazily so recalculation is only done
        /// when the index is really needed.
        /// </remarks>
        public virtual int Index {
            get {
                // The index is recomputed lazily. While the graph flags its indices as out of
                // date, the first access renumbers through the graph, and later reads return the
                // stored value directly.
                if (this.OwnerGraph.omitIndices) {
                    this.OwnerGraph.updateIndices();
                }
                return IndexValue;
            }
        }

        /// <summary>
        /// Gets the graph to which this node belongs.
        /// </summary>
        /// <returns>the graph</returns>
        public virtual Graph Graph {
            get { return OwnerGraph; }
        }

        /// <summary>
        /// Gets the first outgoing edge of the node.
        /// </summary>
        /// <returns>The first edge whose source is this; 
        /// <c>null</c> if this node has no outgoing edge.
        /// </returns>
        /// <see cref="OutEdges" />
        public virtual Edge FirstOutEdge {
            get { return OutHead; }
        }

        /// <summary>
        /// Gets the last outgoing edge of the node.
        /// </summary>
        /// <returns>The last edge whose source is this; 
        /// <c>null</c> if this node has no outgoing edge.
        /// </returns>
        /// <see cref="OutEdges" />
        public virtual Edge LastOutEdge {
            get { return LastOutLink; }
        }

        /// <summary>
        /// Gets the first incoming edge of the node.
        /// </summary>
        /// <returns>The first edge whose target is this; 
        /// <c>null</c> if this node has no incoming edge.
        /// </returns>
        /// <see cref="InEdges" />
        public virtual Edge FirstInEdge {
            get { return InHead; }
        }

        /// <summary>
        /// Gets the last incoming edge of the node.
        /// </summary>
        /// <returns>The last edge whose target is this; 
        /// <c>null</c> if this node has no incoming edge.
        /// </returns>
        /// <see cref="InEdges" />
        public virtual Edge LastInEdge {
            get { return LastInLink; }
        }

        /// <summary>
        /// Returns a cursor that iterates over both outgoing and
        /// incoming edges.
        /// <p>
        /// The outgoing edges are visited first, followed by the incoming edges.
        /// </p>
        /// </summary>
        /// <returns>the cursor</returns>
        public virtual IEdgeCursor CreateEdgeCursor() {
            return new EdgeCursor(this);
        }

        /// <summary>
        /// Returns a cursor that iterates over all outgoing edges.
        /// </summary>
        /// <returns>the cursor</returns>
        public virtual IEdgeCursor CreateOutEdgeCursor() {
            return new OutEdgeCursor(this);
        }

        /// <summary>
        /// Starts an iteration over the outgoing edges with the cursor pointing
        /// to <c>startEdge</c>.
        /// </summary>
        /// <remarks>
        /// <p>
        /// If the specified <paramref name="startEdge"/> is not an outgoing
        /// edge of the node the behavior is undefined.
        /// </p><p>
        /// <c>Ok</c> will return <c>false</c> when the iteration ends.
        /// </p>
        /// </remarks>
        /// <param name="startEdge">the initial position within the outgoing 
        /// edges</param>
        /// <returns>the cursor</returns>
        public virtual IEdgeCursor CreateOutEdgeCursor(Edge startEdge) {
            return new OutEdgeCursor(this, startEdge);
        }

        /// <summary>
        /// Returns a cursor that iterates over all incoming edges.
        /// </summary>
        /// <remarks>
        /// <p>
        /// <c>Ok</c> will return <c>false</c> when the iteration ends.
        /// </p>
        /// </remarks>
        /// <returns>the cursor</returns>
        public virtual IEdgeCursor CreateInEdgeCursor() {
            return new InEdgeCursor(this);
        }

        /// <summary>
        /// Starts an iteration over the incoming edges with the cursor pointing
        /// to <c>startEdge</c>.
        /// </summary>
        /// <remarks>
        /// <p>
        /// If the specified <paramref name="startEdge"/> is not an incoming
        /// edge of the node the behavior is undefined.
        /// </p>
        /// <p>
        /// <c>Ok</c> will return <c>false</c> when the iteration ends.
        /// </p>
        /// </remarks>
        /// <param name="startEdge">the initial position within the incoming 
        /// edges</param>
        /// <returns>the cursor</returns>
        public virtual IEdgeCursor CreateInEdgeCursor(Edge startEdge) {
            return new InEdgeCursor(this, startEdge);
        }

        /// <summary>
        /// Returns a cursor that iterates over all nodes of which this node 
        /// is a source.
        /// </summary>
        /// <returns>the cursor</returns>
        public virtual INodeCursor CreateSuccessorCursor() {
            return new SuccessorCursor(this);
        }

        /// <summary>
        /// Returns a cursor that iterates over all nodes of which this node 
        /// is a target.
        /// </summary>
        /// <returns>the cursor</returns>
        public virtual INodeCursor CreatePredecessorCursor() {
            return new PredecessorCursor(this);
        }

        /// <summary>
        /// Returns a cursor that iterates over all adjacent nodes,
        /// inclusive multiple instances.
        /// </summary>
        /// <returns>the cursor</returns>
        public virtual INodeCursor CreateNeighborCursor() {
            return new NeighborCursor(this);
        }

        /// <summary>
        /// Returns an <c>Edge</c>, that connects this node with the node
        /// <c>target</c>.
        /// </summary>
        /// <remarks>
        /// If there are more parallel edges between the given nodes the
        /// first one is returned.
        /// </remarks>
        /// <param name="target">the opposite end of the returned edge</param>
        public virtual Edge FindEdgeTo(Node target) {
            // decide, whether to use incoming or outgoing edges
            if (target.InCount >= OutCount) {
                for (Edge edge = OutHead; edge != null; edge = edge.nextOutEdge) {
                    if (edge.target == target) {
                        return edge;
                    }
                }
                return null;
            }
            // Only reached when target.InCount < OutCount, so FindEdgeFrom takes its scanning
            // branch and does not call back into this method.
            return target.FindEdgeFrom(this);
        }

        /// <summary>
        /// Returns an <c>Edge</c>, that connects the node <c>source</c> with
        /// this node. 
        /// </summary>
        /// <remarks>
        /// If there are more parallel edges between the given nodes the
        /// first one is returned.
        /// </remarks>
        /// <param name="source">the opposite end of the returned edge</param>
        public virtual Edge FindEdgeFrom(Node source) {
            // decide, whether to use incoming or outgoing edges
            if (source.OutCount >= InCount) {
                for (Edge edge = InHead; edge != null; edge = edge.nextInEdge) {
                    if (edge.source == source) {
                        return edge;
                    }
                }
                return null;
            }
            return source.FindEdgeTo(this);
        }

        /// <summary>
        /// Returns an <c>Edge</c>, that connects this node with the
        /// opposite node.
        /// </summary>
        /// <remarks>
        /// <p>
        /// Depending on the incoming and outgoing degree of the
        /// nodes this method decides which of them is used to search
        /// the edge in
        /// the incidence lists. This is done in order to minimize the
        /// search time. If there are more parallel edges between the 
        /// given nodes the first one is returned.
        /// </p>
        /// </remarks>
        /// <param name="opposite">the opposite end of the returned edge</param>
        public virtual Edge FindEdgeBetween(Node opposite) {
            // A directed search is made first in the out-direction. An edge from this node to the
            // opposite node is therefore preferred over one in the reverse direction when both
            // exist. Null is returned only if neither direction has an edge.
            Edge edge = FindEdgeTo(opposite);
            if (edge == null) {
                edge = FindEdgeFrom(opposite);
            }
            return edge;
        }

        /// <summary>
        /// Sort the incoming edges of this node with the specified 
        /// comparator.
        /// </summary>
        /// <param name="c">the comparator</param>
        public virtual void SortInEdges(System.Collections.IComparer c) {
            // Zero or one edge is already sorted. Two edges with a comparer need only one
            // comparison and a possible swap, so no buffer is allocated. In every other case,
            // including a null comparer, SortHelper sorts through a buffer sized to the edge
            // count.
            if (InCount > 1) {
                if (c == null || InCount > 2) {
                    SortInEdges(c, new Edge[InCount]);
                } else {
                    SortInEdges(c, null);
                }
            }
        }

        /// <summary>
        /// Sort the outgoing edges of this node with the specified 
        /// comparator.
        /// </summary>
        /// <param name="c">the comparator</param>
        public virtual void SortOutEdges(System.Collections.IComparer c) {
            // Zero or one edge is already sorted. Two edges with a comparer need one comparison
            // and no buffer. More than two edges, or a null comparer, go through a buffer of
            // exactly OutCount entries.
            if (OutCount > 1) {
                if (c == null || OutCount > 2) {
                    SortOutEdges(c, new Edge[OutCount]);
                } else {
                    SortOutEdges(c, null);
                }
            }
        }

        /// <summary>
        /// Returns a string representation of the node. This
        /// includes the index.
        /// </summary>
        public override string ToString() {
            // Without an owning graph the index cannot be brought up to date, so a fixed text is
            // returned instead.
            if (Graph != null) {
                return "node index:" + Index;
            }
            return "node without a graph";
        }

        //
        // non-public members
        //

        internal Node(Graph owner, int infoSize) {
            Initialize(owner, infoSize);
        }

        internal virtual void SetGraph(Graph g) {
            this.OwnerGraph = g;
        }

        /// <summary>
        /// e becomes the new tail. In an empty list it is also the head, so both ends point to it.
        /// </summary>
        internal virtual void AppendOutEdge(Edge e) {

            e.prevOutEdge = LastOutLink;
            e.nextOutEdge = null;

            if (LastOutLink != null) {
                LastOutLink.nextOutEdge = e;
            } else {
                OutHead = e;
            }

            LastOutLink = e;
            OutCount++;
        }

        /// <summary>
        /// e becomes the new head. In an empty list it is also the tail.
        /// </summary>
        internal virtual void PrependOutEdge(Edge e) {

            e.nextOutEdge = OutHead;
            e.prevOutEdge = null;

            if (OutHead != null) {
                OutHead.prevOutEdge = e;
            } else {
                LastOutLink = e;
            }

            OutHead = e;
            OutCount++;
        }

        /// <summary>
        /// If dir is non-zero, e is placed before e1; if it is zero, e is placed behind e1. A null
        /// e1 always appends. e1 must belong to this node's outgoing list, and e must not be linked
        /// into it yet. OutCount grows by one on every path.
        /// </summary>
        internal virtual void InsertOutEdge(Edge e, Edge e1, int dir) {
            if (dir != 0) {
                // insert before e1
                if (e1 == null) {
                    AppendOutEdge(e);
                } else if (e1 == OutHead) {
                    PrependOutEdge(e);
                } else if (LastOutLink != null) {
                    // e1 is not the head here, so it has a predecessor, and e is spliced between
                    // that predecessor and e1.
                    Edge pre = e1.prevOutEdge;
                    e1.prevOutEdge = e;
                    e.prevOutEdge = pre;
                    pre.nextOutEdge = e;
                    e.nextOutEdge = e1;
                    OutCount++;
                } else {
                    // This branch is reached only while the list is empty, and e becomes the sole
                    // element.
                    e.prevOutEdge = e.nextOutEdge = null;
                    OutHead = LastOutLink = e;
                    OutCount++;
                }
            } else {
                // insert behind e1
                if (e1 == null || e1 == LastOutLink) {
                    AppendOutEdge(e);
                } else if (LastOutLink != null) {
                    // e1 is not the tail here, so it has a successor t, and e is spliced between
                    // e1 and t.
                    Edge t = e1.nextOutEdge;
                    e1.nextOutEdge = e;
                    e.nextOutEdge = t;
                    t.prevOutEdge = e;
                    e.prevOutEdge = e1;
                    OutCount++;
                } else {
                    e.prevOutEdge = e.nextOutEdge = null;
                    OutHead = LastOutLink = e;
                    OutCount++;
                }
            }
        }

        /// <summary>
        /// e must be in this node's outgoing list. Head and tail are handled separately because
        /// they have no neighbour on one side. e keeps its own prev and next links, and only its
        /// neighbours and the node's ends are updated.
        /// </summary>
        internal virtual void RemoveOutEdge(Edge e) {
            if (e == OutHead) {
                OutHead = e.nextOutEdge;
            } else {
                e.prevOutEdge.nextOutEdge = e.nextOutEdge;
            }
            if (e == LastOutLink) {
                LastOutLink = e.prevOutEdge;
            } else {
                e.nextOutEdge.prevOutEdge = e.prevOutEdge;
            }
            OutCount--;
        }

        /// <summary>
        /// e becomes the tail, and in an empty list also the head.
        /// </summary>
        internal virtual void AppendInEdge(Edge e) {

            e.prevInEdge = LastInLink;
            e.nextInEdge = null;

            if (LastInLink != null) {
                LastInLink.nextInEdge = e;
            } else {
                InHead = e;
            }

            LastInLink = e;
            InCount++;
        }

        /// <summary>
        /// e becomes the head, and in an empty list also the tail.
        /// </summary>
        internal virtual void PrependInEdge(Edge e) {

            e.nextInEdge = InHead;
            e.prevInEdge = null;

            if (InHead != null) {
                InHead.prevInEdge = e;
            } else {
                LastInLink = e;
            }

            InHead = e;
            InCount++;
        }

        /// <summary>
        /// If dir is non-zero, e is placed before e1; if it is zero, e is placed behind e1. A null
        /// e1 always appends. e1 must be one of this node's incoming edges, and InCount grows by
        /// one on every path.
        /// </summary>
        internal virtual void InsertInEdge(Edge e, Edge e1, int dir) {
            if (dir != 0) {
                // insert before e1
                if (e1 == null) {
                    AppendInEdge(e);
                } else if (e1 == InHead) {
                    PrependInEdge(e);
                } else if (LastInLink != null) {
                    // e1 is not the head, so it has a predecessor, and e is spliced between that
                    // predecessor and e1.
                    Edge pre = e1.prevInEdge;
                    e1.prevInEdge = e;
                    e.prevInEdge = pre;
                    pre.nextInEdge = e;
                    e.nextInEdge = e1;
                    InCount++;
                } else {
                    // This branch is reached only while the incoming list is empty, and e becomes
                    // its only element.
                    e.prevInEdge = e.nextInEdge = null;
                    InHead = LastInLink = e;
                    InCount++;
                }
            } else {
                // insert behind e1
                if (e1 == null || e1 == LastInLink) {
                    AppendInEdge(e);
                } else if (LastInLink != null) {
                    // e1 is not the tail, so its successor t exists, and e goes between e1 and t.
                    Edge t = e1.nextInEdge;
                    e1.nextInEdge = e;
                    e.nextInEdge = t;
                    t.prevInEdge = e;
                    e.prevInEdge = e1;
                    InCount++;
                } else {
                    e.prevInEdge = e.nextInEdge = null;
                    InHead = LastInLink = e;
                    InCount++;
                }
            }
        }

        /// <summary>
        /// e must be in this node's incoming list. e keeps its own links, and only its neighbours
        /// and the head and tail are rewired.
        /// </summary>
        internal virtual void RemoveInEdge(Edge e) {
            if (e == InHead) {
                InHead = e.nextInEdge;
            } else {
                e.prevInEdge.nextInEdge = e.nextInEdge;
            }
            if (e == LastInLink) {
                LastInLink = e.prevInEdge;
            } else {
                e.nextInEdge.prevInEdge = e.prevInEdge;
            }
            InCount--;
        }

        /// <summary>
        /// Only the node's ends and counts are reset. The edges themselves keep their links, and
        /// the edges stay registered at their other end nodes.
        /// </summary>
        internal virtual void ClearEdges() {
            OutHead = LastOutLink 
                = InHead = LastInLink = null;
            OutCount = InCount = 0;
        }

        internal virtual void SortOutEdges(System.Collections.IComparer c, 
            Edge[] edgeArray) {
            if (OutCount < 2) {
                return;
            }
            // This shortcut is taken only with a non-null comparer, so a null buffer is acceptable
            // here. With a null comparer and two edges the buffer path below is used, and the
            // caller must supply an array.
            if (OutCount == 2 && c != null) {
                // two edges: a single comparison suffices
                if (c.Compare(OutHead, LastOutLink) > 0) {
                    LastOutLink = OutHead;
                    OutHead = LastOutLink.nextOutEdge;
                    LastOutLink.prevOutEdge = OutHead;
                    OutHead.nextOutEdge = LastOutLink;
                    LastOutLink.nextOutEdge = OutHead.prevOutEdge = null;
                }
                return;
            }
            Edge e;
            Edge ep;
            int dl = OutCount;
            int i = 0;
            // edgeArray must hold at least OutCount entries. The list is copied in current order,
            // sorted by SortHelper over the first OutCount slots, and then relinked. The first
            // array element becomes the head with no predecessor, and each following element is
            // linked after the previous one.
            for (e = OutHead; e != null; e = e.nextOutEdge)
                edgeArray[i++] = e;
            Util.SortHelper.Sort(edgeArray, 0, dl, c);
            OutHead = ep = edgeArray[0];
            ep.prevOutEdge = null;
            for (i = 1; i < dl; i++) {
                e = edgeArray[i];
                e.prevOutEdge = ep;
                ep.nextOutEdge = e;
                ep = e;
            }
            // The loop ran at least once because OutCount is at least 2 here, so e is the last
            // array element and becomes the tail with no successor.
            LastOutLink = e;
            e.nextOutEdge = null;
        }

        internal virtual void SortInEdges(System.Collections.IComparer c, Edge[] edgeArray) {
            if (InCount < 2) {
                return;
            }
            // This is the same two-edge shortcut as for outgoing edges. It needs a non-null
            // comparer and uses no buffer.
            if (InCount == 2 && c != null) {
                // two edges: a single comparison suffices
                if (c.Compare(InHead, LastInLink) > 0) {
                    LastInLink = InHead;
                    InHead = LastInLink.nextInEdge;
                    LastInLink.prevInEdge = InHead;
                    InHead.nextInEdge = LastInLink;
                    LastInLink.nextInEdge = InHead.prevInEdge = null;
                }
                return;
            }
            Edge e;
            Edge ep;
            int dl = InCount;
            int i = 0;
            // edgeArray must hold at least InCount entries. The edges are copied, sorted over the
            // range 0..InCount, and relinked from first to last, so the prev and next links and
            // both ends match the sorted order.
            for (e = InHead; e != null; e = e.nextInEdge)
                edgeArray[i++] = e;
            Util.SortHelper.Sort(edgeArray, 0, dl, c);
            InHead = ep = edgeArray[0];
            ep.prevInEdge = null;
            for (i = 1; i < dl; i++) {
                e = edgeArray[i];
                e.prevInEdge = ep;
                ep.nextInEdge = e;
                ep = e;
            }
            // InCount is at least 2, so the loop assigned e and it is the final sorted edge.
            LastInLink = e;
            e.nextInEdge = null;
        }

        internal virtual Node Source(Edge e) {
            return e.source;
        }

        internal virtual Node Target(Edge e) {
            return e.target;
        }

        /// <summary>
        /// This cursor walks the incoming list through nextInEdge and prevInEdge. It reads the
        /// node's head, tail and count when asked, so it sees later changes to the list. Ok is
        /// false once it runs off either end.
        /// </summary>
        internal class InEdgeCursor : IEdgeCursor {
            internal Edge CurrentEdge;
            private readonly Node owner;

            internal InEdgeCursor(Node owner) {
                this.owner = owner;
                this.CurrentEdge = this.owner.InHead;
            }

            internal InEdgeCursor(Node owner, Edge inEdge) {
                this.owner = owner;
                this.CurrentEdge = inEdge;
            }

            public virtual bool Ok {
                get { return CurrentEdge != null; }
            }

            /// <summary>
            /// Switches to the next edge.
            /// </summary>
            public virtual void Next() {
                // Callers must check Ok first, because moving from a null position fails.
                CurrentEdge = CurrentEdge.nextInEdge;
            }

            /// <summary>
            /// Switches to the previous edge.
            /// </summary>
            public virtual void Previous2() {
                CurrentEdge = CurrentEdge.prevInEdge;
            }

            /// <summary>
            /// Switches to the next edge, continuing at the first edge
            /// after the last one.
            /// </summary>
            public virtual void NextCyclic() {
                // Running past the tail wraps to the head. On an empty list the position stays
                // null.
                Next();
                if (CurrentEdge == null) {
                    Reset2();
                }
            }

            /// <summary>
            /// Switches to the previous edge, continuing at the last edge
            /// before the first one.
            /// </summary>
            public virtual void PreviousCyclic() {
                // Running before the head wraps to the tail. On an empty list the position stays
                // null.
                Previous2();
                if (CurrentEdge == null) {
                    SeekToEnd();
                }
            }

            /// <summary>
            /// Resets this cursor. 
            /// </summary>
            public virtual void Reset2() {
                CurrentEdge = owner.InHead; 
            }

            /// <summary>
            /// Resets this cursor to the last edge of the iterated 
            /// collection.
            /// </summary>
            public virtual void SeekToEnd() {
                CurrentEdge = owner.LastInLink;
            }

            public virtual int Size {
                get { return owner.InCount; }
            }

            /// <summary>
            /// Returns the edge at the current position within the iteration.
            /// </summary>
            public virtual object Current {
                get { return CurrentEdge; }
            }

            public virtual Edge Edge {
                get { return CurrentEdge; }
            }
        }

        /// <summary>
        /// This cursor walks the outgoing list and behaves like the incoming cursor, but uses the
        /// out links and the out head, tail and count.
        /// </summary>
        internal class OutEdgeCursor : IEdgeCursor {
            internal Edge CurrentEdge;
            private readonly Node owner;

            internal OutEdgeCursor(Node owner) {
                this.owner = owner;
                this.CurrentEdge = this.owner.OutHead;
            }
            internal OutEdgeCursor(Node owner, Edge outEdge) {
                this.owner = owner;
                this.CurrentEdge = outEdge;
            }

            public virtual bool Ok {
                get { return CurrentEdge != null; }
            }

            /// <summary>
            /// Switches to the next edge.
            /// </summary>
            public virtual void Next() {
                // Callers must check Ok first, because moving from a null position fails.
                CurrentEdge = CurrentEdge.nextOutEdge;
            }

            /// <summary>
            /// Switches to the  previous edge.
            /// </summary>
            public virtual void Previous2() {
                CurrentEdge = CurrentEdge.prevOutEdge;
            }

            /// <summary>
            /// Switches to the next edge, continuing at the first edge
            /// after the last one.
            /// </summary>
            public virtual void NextCyclic() {
                Next();
                if (CurrentEdge == null) {
                    Reset2();
                }
            }

            /// <summary>
            /// Switches to the previous edge, continuing at the last edge
            /// before the first one.
            /// </summary>
            public virtual void PreviousCyclic() {
                Previous2();
                if (CurrentEdge == null) {
                    SeekToEnd();
                }
            }

            /// <summary>
            /// Resets this cursor. 
            /// </summary>
            public virtual void Reset2() {
                CurrentEdge = owner.OutHead; 
            }

            /// <summary>
            /// Resets this cursor to the last edge of the iterated 
            /// collection.
            /// </summary>
            public virtual void SeekToEnd() {
                CurrentEdge = owner.LastOutLink;
            }

            public virtual int Size {
                get { return owner.OutCount; }
            }

            /// <summary>
            /// Returns the edge at the current position within the iteration.
            /// </summary>
            public virtual object Current {
                get { return CurrentEdge; }
            }

            public virtual Edge Edge {
                get { return CurrentEdge; }
            }
        }

        /// <summary>
        /// This cursor walks the outgoing edges first and then the incoming edges, and Size is the
        /// full degree. InPhase records which list the current edge belongs to, so the matching
        /// next and prev links are followed.
        /// </summary>
        internal class EdgeCursor : IEdgeCursor {
            /// <summary>
            /// Whether the cursor currently walks the incoming edges.
            /// </summary>
            internal bool InPhase;
            internal Edge CurrentEdge;
            private readonly Node owner;

            internal EdgeCursor(Node owner) {
                this.owner = owner;
                Reset2();
            }

            /// <summary>
            /// Switches to the next edge.
            /// </summary>
            public virtual void Next() {
                if (InPhase) {
                    CurrentEdge = CurrentEdge.nextInEdge;
                } else {
                    // Past the last outgoing edge the cursor switches to the first incoming edge.
                    // If the node has no incoming edges, the cursor ends there.
                    CurrentEdge = CurrentEdge.nextOutEdge;
                    if (CurrentEdge == null) {
                        CurrentEdge = owner.InHead;
                        InPhase = true;
                    }
                }
            }

            /// <summary>
            /// Switches to the previous edge.
            /// </summary>
            public virtual void Previous2() {
                if (InPhase) {
                    // Before the first incoming edge the cursor steps back to the last outgoing
                    // edge, which keeps the order out-then-in in both directions.
                    CurrentEdge = CurrentEdge.prevInEdge;
                    if (CurrentEdge == null) {
                        CurrentEdge = owner.LastOutLink;
                        InPhase = false;
                    }
                } else {
                    CurrentEdge = CurrentEdge.prevOutEdge;
                }
            }

            /// <summary>
            /// Resets this cursor. 
            /// </summary>
            public virtual void Reset2() {
                // Without outgoing edges the cursor starts directly in the incoming phase. With no
                // edges at all, Ok is false.
                CurrentEdge = owner.OutHead;
                if (CurrentEdge == null) {
                    CurrentEdge = owner.InHead;
                    InPhase = true;
                    return;
                }
                InPhase = false;
            }

            /// <summary>
            /// Resets this cursor to the last edge of the iterated 
            /// collection.
            /// </summary>
            public virtual void SeekToEnd() {
                // The last edge in out-then-in order is the incoming tail, or the outgoing tail
                // when there are no incoming edges.
                CurrentEdge = owner.LastInLink;
                if (CurrentEdge == null) {
                    CurrentEdge = owner.LastOutLink;
                    InPhase = false;
                    return;
                }
                InPhase = true;
            }

            public virtual bool Ok {
                get { return CurrentEdge != null; }
            }

            /// <summary>
            /// Switches to the next edge, continuing at the first edge
            /// after the last one.
            /// </summary>
            public virtual void NextCyclic() {
                Next();
                if (!Ok) {
                    Reset2();
                }
            }

            /// <summary>
            /// Switches to the previous edge, continuing at the last edge
            /// before the first one.
            /// </summary>
            public virtual void PreviousCyclic() {
                Previous2();
                if (!Ok) {
                    SeekToEnd();
                }
            }

            public virtual object Current {
                get { return CurrentEdge; }
            }

            public virtual Edge Edge {
                get { return CurrentEdge; }
            }

            public virtual int Size {
                get { return owner.Degree; }
            }
        }

        /// <summary>
        /// This cursor yields, in incoming-list order, the source of each incoming edge. A node
        /// with several parallel edges into this one appears once per edge.
        /// </summary>
        internal class PredecessorCursor : InEdgeCursor, INodeCursor {

            internal PredecessorCursor(Node owner) 
                : base(owner) {
            }

            public override object Current {
                get { return CurrentEdge.source; }
            }

            public virtual Node Node {
                get { return CurrentEdge.source; }
            }
        }

        /// <summary>
        /// This cursor yields the target of each outgoing edge in list order, once per edge.
        /// </summary>
        internal class SuccessorCursor : OutEdgeCursor, INodeCursor {

            internal SuccessorCursor(Node owner) 
                : base(owner) {
            }

            public override object Current {
                get { return CurrentEdge.target; }
            }

            public virtual Node Node {
                get { return CurrentEdge.target; }
            }
        }

        /// <summary>
        /// This cursor yields the opposite end of each edge in out-then-in order. A node joined by
        /// edges in both directions appears once per edge.
        /// </summary>
        internal class NeighborCursor : EdgeCursor, INodeCursor {
            private readonly Node node;

            internal NeighborCursor(Node owner) 
                : base(owner) {
                this.node = owner;
            }

            public override object Current {
                get { return CurrentEdge.GetOpposite(node); }
            }

            public virtual Node Node {
                get { return CurrentEdge.GetOpposite(node); }
            }
        }

        #region Edges - Predecessors, Successors, Neighbors etc.

        #region Predecessors

        internal sealed class PredecessorEnumerable : System.Collections.Generic.IEnumerable<Node> {
            #region Enumerator

            internal sealed class PredecessorEnumerator : System.Collections.Generic.IEnumerator<Node> {
                #region Fields
                
                private readonly Node.InEdgeEnumerable.InEdgeEnumerator inIterator;

                #endregion

                #region Constructors

                public PredecessorEnumerator(InEdgeEnumerable.InEdgeEnumerator inIterator) {
                    this.inIterator = inIterator;
                }

                #endregion

                #region Implementation of IDisposable

                public void Dispose() {
                    inIterator.Dispose();
                }

                #endregion

                #region Implementation of IEnumerator

                /// <summary>
                /// This enumerator yields one predecessor per incoming edge. Its position, reset
                /// and disposal are those of the wrapped incoming-edge enumerator.
                /// </summary>
                public bool MoveNext() {
                    return inIterator.MoveNext();
                }

                public void Reset() {
                    inIterator.Reset();
                }

                #endregion

                #region Implementation of IEnumerator<T>

                public Node Current {
                    get { return inIterator.Current.source; }
                }

                #endregion
                
                #region Implementation of IEnumerator

                object System.Collections.IEnumerator.Current {
                    get { return inIterator.Current.source; }
                }

                #endregion
            }

            #endregion

            #region Fields

            private readonly Node node;

            #endregion

            #region Constructors

            public PredecessorEnumerable(Node node) {
                this.node = node;
            }

            #endregion

            #region Implementation of IEnumerable<T> and IEnumerable

            public System.Collections.Generic.IEnumerator<Node> GetEnumerator() {
                return new PredecessorEnumerator(new Node.InEdgeEnumerable.InEdgeEnumerator(node));
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
                return new PredecessorEnumerator(new Node.InEdgeEnumerable.InEdgeEnumerator(node));
            }
            #endregion
        }

        /// <summary>
        /// Returns an enumerable over all nodes of which this node 
        /// is a target.
        /// </summary>
        /// <returns>the enumerable</returns>
        public virtual System.Collections.Generic.IEnumerable<Node> Predecessors {
            get { return new PredecessorEnumerable(this); }
        }

        #endregion Predecessors

        #region Neighbors

        internal sealed class NeighborEnumerable : System.Collections.Generic.IEnumerable<Node> {
            #region Enumerator

            internal sealed class NeighborEnumerator : System.Collections.Generic.IEnumerator<Node> {
                #region Fields

                private readonly AllEdgeEnumerable.AllEdgeEnumerator edgeIterator;
                private readonly Node node;

                #endregion

                #region Constructors

                public NeighborEnumerator(AllEdgeEnumerable.AllEdgeEnumerator edgeIterator, Node node) {
                    this.edgeIterator = edgeIterator;
                    this.node = node;
                }

                #endregion

                #region Implementation of IDisposable

                public void Dispose() {
                    edgeIterator.Dispose();
                }

                #endregion

                #region Implementation of IEnumerator

                /// <summary>
                /// This enumerator yields one neighbour per edge, following the order of
                /// AllEdgeEnumerator.
                /// </summary>
                public bool MoveNext() {
                    return edgeIterator.MoveNext();
                }

                public void Reset() {
                    edgeIterator.Reset();
                }

                #endregion

                #region Implementation of IEnumerator<T>

                public Node Current {
                    get { return edgeIterator.Current.GetOpposite(node); }
                }

                #endregion
                
                #region Implementation of IEnumerator

                object System.Collections.IEnumerator.Current {
                    get { return edgeIterator.Current.GetOpposite(node); }
                }

                #endregion
            }

            #endregion

            #region Fields

            private readonly Node node;

            #endregion

            #region Constructors

            public NeighborEnumerable(Node node) {
                this.node = node;
            }

            #endregion

            #region Implementation of IEnumerable<T> and IEnumerable

            public System.Collections.Generic.IEnumerator<Node> GetEnumerator() {
                return new NeighborEnumerator(new Node.AllEdgeEnumerable.AllEdgeEnumerator(node), this.node);
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
                return new NeighborEnumerator(new Node.AllEdgeEnumerable.AllEdgeEnumerator(node), this.node);
            }
            #endregion
        }

        /// <summary>
        /// Returns an enumerable over all adjacent nodes,
        /// inclusive multiple instances.
        /// </summary>
        /// <returns>the enumerable</returns>
        public virtual System.Collections.Generic.IEnumerable<Node> Neighbors {
            get { return new NeighborEnumerable(this); }
        }        

        #endregion Neighbors

        #region Successors

        internal sealed class SuccessorEnumerable : System.Collections.Generic.IEnumerable<Node> {
            #region Enumerator

            internal sealed class SuccessorEnumerator : System.Collections.Generic.IEnumerator<Node> {
                #region Fields

                private readonly Node.OutEdgeEnumerable.OutEdgeEnumerator outIterator;
                #endregion

                #region Constructors

                public SuccessorEnumerator(OutEdgeEnumerable.OutEdgeEnumerator outIterator) {
                    this.outIterator = outIterator;
                }

                #endregion

                #region Implementation of IDisposable

                public void Dispose() {
                    outIterator.Dispose();
                }

                #endregion

                #region Implementation of IEnumerator

                /// <summary>
                /// This enumerator yields one successor per outgoing edge, in list order.
                /// </summary>
                public bool MoveNext() {
                    return outIterator.MoveNext();
                }

                public void Reset() {
                    outIterator.Reset();
                }

                #endregion

                #region Implementation of IEnumerator<T>

                public Node Current {
                    get { return outIterator.Current.target; }
                }

                #endregion
                
                #region Implementation of IEnumerator

                object System.Collections.IEnumerator.Current {
                    get { return outIterator.Current.target; }
                }

                #endregion
            }

            #endregion

            #region Fields

            private readonly Node node;

            #endregion

            #region Constructors

            public SuccessorEnumerable(Node node) {
                this.node = node;
            }

            #endregion

            #region Implementation of IEnumerable<T> and IEnumerable

            public System.Collections.Generic.IEnumerator<Node> GetEnumerator() {
                return new SuccessorEnumerator(new Node.OutEdgeEnumerable.OutEdgeEnumerator(node));
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
                return new SuccessorEnumerator(new Node.OutEdgeEnumerable.OutEdgeEnumerator(node));
            }
            #endregion
        }

        /// <summary>
        /// Returns an enumerable over all nodes of which this node 
        /// is a source.
        /// </summary>
        /// <returns>the enumerable</returns>
        public virtual System.Collections.Generic.IEnumerable<Node> Successors {
            get { return new SuccessorEnumerable(this); }
        }        
        #endregion Successors

        #region Edges
        internal sealed class AllEdgeEnumerable : System.Collections.Generic.IEnumerable<Edge> {
            #region Enumerator

            /// <summary>
            /// This enumerator yields incoming edges first and outgoing edges afterwards. That is
            /// the reverse of the out-then-in order used by EdgeCursor.
            /// </summary>
            internal sealed class AllEdgeEnumerator : System.Collections.Generic.IEnumerator<Edge> {
                #region Fields

                private readonly Node node;

                // enumerates the incoming edges while firstOption is set,
                // the outgoing edges afterwards
                private System.Collections.Generic.IEnumerator<Edge> edgeIterator;
                private bool firstOption = true;

                #endregion

                #region Constructors

                public AllEdgeEnumerator(Node node) {
                    this.node = node;
                }

                #endregion

                #region Implementation of IDisposable

                public void Dispose() {
                    if (edgeIterator != null) {
                        edgeIterator.Dispose();
                        edgeIterator = null;
                    }
                }

                #endregion

                #region Implementation of IEnumerator

                public bool MoveNext() {
                    // first call => start with the incoming edges
                    if (edgeIterator == null) {
                        // This is reached only after Dispose has been called once the switch to
                        // outgoing edges has happened, and it then reports the end instead of
                        // starting over. Reset sets firstOption again.
                        if (!firstOption) {
                            return false;
                        }
                        edgeIterator = new Node.InEdgeEnumerable.InEdgeEnumerator(node);
                    }

                    // can we take another edge from it?
                    if (this.edgeIterator.MoveNext()) {
                        return true;
                    }

                    // incoming edges are exhausted => take from outgoing edges
                    if (firstOption) {
                        firstOption = false;

                        // and we get a new iterator for the outgoing edges
                        edgeIterator = new Node.OutEdgeEnumerable.OutEdgeEnumerator(node);

                        // When the node has no outgoing edges this returns false at once. Later
                        // calls keep asking the exhausted outgoing enumerator, which keeps
                        // returning false.
                        return this.edgeIterator.MoveNext();
                    }

                    return false;
                }

                public void Reset() {
                    if (edgeIterator != null) {
                        edgeIterator.Dispose();
                        edgeIterator = null;
                    }
                    firstOption = true;
                }

                #endregion

                #region Implementation of IEnumerator<T>

                public Edge Current {
                    get {
                        // This is null before the first MoveNext, and it must not be read after
                        // Dispose or Reset.
                        return edgeIterator.Current;
                    }
                }

                #endregion
                
                #region Implementation of IEnumerator

                object System.Collections.IEnumerator.Current {
                    get { return edgeIterator.Current; }
                }

                #endregion
            }

            #endregion

            #region Fields

            private readonly Node node;

            #endregion

            #region Constructors

            public AllEdgeEnumerable(Node node) {
                this.node = node;
            }

            #endregion

            #region Implementation of IEnumerable<T> and IEnumerable
            public System.Collections.Generic.IEnumerator<Edge> GetEnumerator() {
                return new AllEdgeEnumerator(node);
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
                return new AllEdgeEnumerator(node);
            }
            #endregion
        }

        /// <summary>
        /// Returns an enumerable over all edges which contain 
        /// this node as source or target.
        /// </summary>
        /// <returns>the enumerable</returns>
        public virtual System.Collections.Generic.IEnumerable<Edge> Edges {
            get { return new AllEdgeEnumerable(this); }
        }
        #endregion Edges

        #region InEdges

        internal sealed class InEdgeEnumerable : System.Collections.Generic.IEnumerable<Edge> {
            #region Enumerator

            /// <summary>
            /// firstCall is false until the first MoveNext, which loads the head. Later calls
            /// follow the next links. Once the end is reached, edge stays null and MoveNext keeps
            /// returning false. The list is read live, so changing it during enumeration changes
            /// what is visited.
            /// </summary>
            internal sealed class InEdgeEnumerator : System.Collections.Generic.IEnumerator<Edge> {
                #region Fields

                private readonly Node node;
                private Edge edge;
                private bool firstCall;

                #endregion

                #region Constructors

                public InEdgeEnumerator(Node node) {
                    this.node = node;
                }

                #endregion

                #region Implementation of IDisposable

                public void Dispose() {
                    edge = null;
                }

                #endregion

                #region Implementation of IEnumerator

                public bool MoveNext() {
                    if (firstCall) {
                        edge = edge != null ? edge.NextInEdge : null;
                    } else {
                        firstCall = true;
                        edge = node.InHead;
                    }
                    // Current is null before the first call and after the end.
                    return edge != null;
                }

                public void Reset() {
                    firstCall = false;
                    edge = null;
                }

                #endregion

                #region Implementation of IEnumerator<T>

                public Edge Current {
                    get { return edge; }
                }

                #endregion
                
                #region Implementation of IEnumerator

                object System.Collections.IEnumerator.Current {
                    get { return edge; }
                }
                #endregion                
            }

            #endregion

            #region Fields

            private readonly Node node;

            #endregion

            #region Constructors

            public InEdgeEnumerable(Node node) {
                this.node = node;
            }

            #endregion

            #region Implementation of IEnumerable<T> and IEnumerable
            public System.Collections.Generic.IEnumerator<Edge> GetEnumerator() {
                return new InEdgeEnumerator(node);
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
                return GetEnumerator();
            }
            #endregion
        }

        /// <summary>
        /// Returns an enumerable over the incoming edges of this node.
        /// </summary>
        /// <returns>the enumerable</returns>
        public virtual System.Collections.Generic.IEnumerable<Edge> InEdges {
            get { return new InEdgeEnumerable(this); }
        }
        #endregion // InEdges

        #region OutEdges
        internal sealed class OutEdgeEnumerable : System.Collections.Generic.IEnumerable<Edge> {
            #region Enumerator

            /// <summary>
            /// This enumerator works the same way as the incoming one but follows the outgoing list
            /// from the head.
            /// </summary>
            internal sealed class OutEdgeEnumerator : System.Collections.Generic.IEnumerator<Edge> {
                #region Fields

                private readonly Node node;
                private Edge edge;
                private bool firstCall;

                #endregion

                #region Constructors

                public OutEdgeEnumerator(Node node) {
                    this.node = node;
                }

                #endregion

                #region Implementation of IDisposable

                public void Dispose() {
                    edge = null;
                }

                #endregion

                #region Implementation of IEnumerator

                public bool MoveNext() {
                    if (firstCall) {
                        edge = edge != null ? edge.NextOutEdge : null;
                    } else {
                        firstCall = true;
                        edge = node.OutHead;
                    }
                    // Current is null before the first call and after the end.
                    return edge != null;
                }

                public void Reset() {
                    firstCall = false;
                    edge = null;
                }

                #endregion

                #region Implementation of IEnumerator<T>

                public Edge Current {
                    get { return edge; }
                }

                #endregion

                #region Implementation of IEnumerator

                object System.Collections.IEnumerator.Current {
                    get { return edge; }
                }
                #endregion                
            }

            #endregion

            #region Fields
            private readonly Node node;
            #endregion

            #region Constructors

            public OutEdgeEnumerable(Node node) {
                this.node = node;
            }

            #endregion

            #region Implementation of IEnumerable<T> and IEnumerable
            public System.Collections.Generic.IEnumerator<Edge> GetEnumerator() {
                return new OutEdgeEnumerator(node);
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
                return GetEnumerator();
            }
            #endregion
        }
        
        /// <summary>
        /// Returns an enumerable over the outgoing edges of this node.
        /// </summary>
        /// <returns>the enumerable</returns>
        public virtual System.Collections.Generic.IEnumerable<Edge> OutEdges {
            get { return new OutEdgeEnumerable(this); }
        }
        #endregion //OutEdges

        #endregion
    }
}
