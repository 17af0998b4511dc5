/*
 * Splits each non-root tree node that has children into new graph nodes, one per step over that
 * node's edge list, and joins those nodes with chain edges. It also supplies the tree model,
 * traversal helpers and mapped views this needs. The NodeSplitter constructor registers edge maps
 * for insets, halo and border info on the graph. vj5j then runs SplitVisitor over the NodeTree,
 * builds an XV3n over the changed graph and attaches copy listeners so split or merged edges keep
 * those map values, and Hj5Y undoes the registrations afterwards. NodeTreeBuilder fills a NodeTree
 * level by level from a grouped graph, TreeTraversal and TreeUtil walk nodes by parent links and
 * depth, and TreeMapping with DelegatingTreeNode lays a second set of nodes over an existing tree.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace qAP9
{
    /// <summary>
    /// Three-phase worker: the constructor registers edge maps, vj5j splits the tree's group nodes
    /// and builds the splitter, and Hj5Y releases what the first two set up; the calls must come in
    /// that order.
    /// </summary>
    internal class NodeSplitter : qVPl
    {
        /// <summary>
        /// Supplies the graph, the tree and the edge and node lookups used in every phase.
        /// </summary>
        private uVcl context;
        private Graph graph;
        private NodeTree tree;
        /// <summary>
        /// Passed unchanged to SVkz.a at the start of vj5j and to IV7q.a at the end of Hj5Y.
        /// </summary>
        private Phhn edgeList;
        /// <summary>
        /// Null until vj5j runs, so d7 and Hj5Y depend on vj5j having been called first.
        /// </summary>
        private XV3n splitter;
        /// <summary>
        /// Looked up once in the constructor; when a provider is null, no map is made for it and
        /// SplitVisitor skips that value.
        /// </summary>
        private IDataProvider insetsProvider;
        private IDataProvider haloProvider;
        /// <summary>
        /// Keyed by edge; written for chain edges in SplitVisitor and copied onto split or merged
        /// edges by the listeners.
        /// </summary>
        private XqXT edgeInsetsMap;
        private XqXT edgeHaloMap;
        /// <summary>
        /// Always created; holds, for each chain edge and its reverse, the original node that was
        /// split.
        /// </summary>
        private XqXT borderInfoMap;
        private QVjJ insetsListener;
        private QVjJ haloListener;
        /// <summary>
        /// Set by d5; attached only if it is set before vj5j runs, and detached again in Hj5Y.
        /// </summary>
        private jVb7 splitListener;

        /// <summary>
        /// Registers the maps on the graph under the static keys right away, where they stay until
        /// Hj5Y removes them; the insets and halo maps exist only when the graph returns a provider
        /// for their key.
        /// </summary>
        public NodeSplitter(uVcl context, Phhn edgeList)
        {
            this.context = context;
            this.edgeList = edgeList;
            this.graph = context.e();
            this.insetsProvider = graph.ijb7(LlQv.TlQ2);
            if (this.insetsProvider != null)
            {
                this.edgeInsetsMap = this.graph.Cjb0();
                this.graph.ujeh(InsetsDpKey, edgeInsetsMap);
            }
            this.haloProvider = graph.ijb7(Wlql.LlqP);
            if (this.haloProvider != null)
            {
                // The halo map comes from uhOT.ahOd rather than from the graph, and Hj5Y clears it
                // by removing the key and dropping the reference instead of passing it to Fjbv.
                this.edgeHaloMap = uhOT.ahOd();
                this.graph.ujeh(HaloDpKey, edgeHaloMap);
            }
            this.borderInfoMap = this.graph.Cjb0();
            this.graph.ujeh(BorderInfoDpKey, this.borderInfoMap);
            this.tree = context.d();
        }

        /// <summary>
        /// Only stores the listener; it reaches the splitter inside vj5j, so it takes effect only
        /// if set before that call.
        /// </summary>
        public virtual void d5(jVb7 listener)
        {
            this.splitListener = listener;
        }

        /// <summary>
        /// Ignores its argument; the splitter in use is always the one vj5j creates.
        /// </summary>
        public virtual void d4(XV3n value)
        {
        }

        public virtual void d6(int value)
        {
        }

        /// <summary>
        /// Works in a fixed order: SVkz.a prepares, SplitVisitor splits every group node, and only
        /// then is the XV3n built. The traversal has to come first so the edge and node loops below
        /// see the new split nodes and chain edges, including the reverse edges the visitor marks.
        /// </summary>
        public virtual void vj5j()
        {
            SVkz.a(context, edgeList);
            context.BjeZ();
            TreeTraversal.Visit(new SplitVisitor(this), tree);
            context.i();
            this.splitter = new XV3n(context.e());
            this.splitter.a(context.b().d());
            // Registers every graph edge with its partner and marks the edges the context flags,
            // all before the cjdR call below.
            fqJR edges = context.e().Cjbp();
            while (edges.vj5N())
            {
                Edge edge = edges.SjnK;
                Edge partner = context.d(edge);
                this.splitter.c(edge, partner);
                if (context.b(edge))
                {
                    this.splitter.rj5e(edge);
                }
                edges.fj57();
            }
            // Only nodes that pass either context test are handed to splitter.e.
            gqJh nodes = this.graph.Vjbm();
            while (nodes.vj5N())
            {
                rAp6 node = nodes.qjnJ;
                if (context.BjeZ(node) || context.e(node))
                {
                    this.splitter.e(node);
                }
                nodes.fj57();
            }
            // Listeners are attached only after cjdR, so they react to later splits and merges by
            // copying a parent edge's insets, halo and border info onto its parts.
            this.splitter.cjdR();
            if (splitListener != null)
            {
                this.splitter.a((QVjJ)splitListener);
            }
            if (this.edgeInsetsMap != null)
            {
                this.insetsListener = new MapCopyListener(edgeInsetsMap);
                this.splitter.a(insetsListener);
            }
            if (this.edgeHaloMap != null)
            {
                this.haloListener = new MapCopyListener(edgeHaloMap);
                this.splitter.a(haloListener);
            }
            this.splitter.a((QVjJ)new BorderInfoCopyListener(this.borderInfoMap));
            // Takes the first edge in the list of the root's first child and passes splitter.cjdR
            // of it to splitter.d; this needs the root to have a child whose node has a non-empty
            // edge list.
            NodeTreeNode firstChild = (NodeTreeNode)tree.hg().hh().sj55;
            Edge firstEdge = context.b(firstChild.Node).thhs().SjnK;
            this.splitter.d(this.splitter.cjdR(firstEdge));
        }

        public virtual XV3n d7()
        {
            return this.splitter;
        }

        /// <summary>
        /// Reverses the constructor and vj5j. It removes each data provider key, releases the
        /// graph-made maps and detaches the listeners that were attached. It then calls f and Yj5E
        /// on the splitter and finally IV7q.a with the edge list that SVkz.a received.
        /// </summary>
        public virtual void Hj5Y()
        {
            if (this.edgeInsetsMap != null)
            {
                this.graph.Ijbk(InsetsDpKey);
                this.graph.Fjbv(edgeInsetsMap);
            }
            if (this.insetsListener != null)
            {
                this.splitter.b(insetsListener);
            }
            if (this.splitListener != null)
            {
                this.splitter.b((QVjJ)splitListener);
            }
            if (this.edgeHaloMap != null)
            {
                this.graph.Ijbk(HaloDpKey);
                this.edgeHaloMap = null;
            }
            if (this.haloListener != null)
            {
                this.splitter.b(haloListener);
            }
            this.graph.Ijbk(BorderInfoDpKey);
            this.graph.Fjbv(borderInfoMap);
            this.splitter.f();
            this.splitter.Yj5E();
            IV7q.a(context, edgeList);
        }

        /// <summary>
        /// Static keys for the three maps registered by the constructor; the border info key is
        /// typed rAp6 because its values are the original nodes.
        /// </summary>
        public static readonly ThhK<Insets> InsetsDpKey = new ThhK<Insets>(typeof(NodeSplitter), "NodeSplitter", "InsetsDpKey");
        public static readonly ThhK<Wlql> HaloDpKey = new ThhK<Wlql>(typeof(NodeSplitter), "NodeSplitter", "HaloDpKey");
        public static readonly phhg<rAp6> BorderInfoDpKey = new phhg<rAp6>(typeof(NodeSplitter), "NodeSplitter", "BorderInfoDpKey");

        /// <summary>
        /// For each group node visited, replaces the graph node by split nodes linked with chain
        /// edges.
        /// </summary>
        private class SplitVisitor : IVNK
        {
            private readonly NodeSplitter owner;

            /// <summary>
            /// Skips the root, which has no parent, and leaves, which have no children, so only
            /// group nodes are split; a node whose context edge list is empty is also left alone.
            /// </summary>
            public virtual void ejoa(lV7L treeNode)
            {
                if (treeNode.hl())
                {
                    return;
                }
                if (treeNode.hk())
                {
                    return;
                }
                rAp6 node = ((NodeTreeNode)(object)treeNode).Node;
                Phhn nodeEdges = owner.context.c(node);
                if (nodeEdges.Count == 0)
                {
                    return;
                }
                // First pass: each step creates one split node and moves the current edge, the
                // next edge and their partners onto it.
                Cqsf splitNodes = new Cqsf();
                fqJR cursor = nodeEdges.thhs();
                cursor.wj5d();
                while (cursor.vj5N())
                {
                    Edge edge = cursor.SjnK;
                    Edge edgePartner = owner.context.d(edge);
                    Edge nextEdge = owner.context.sj2T(edge);
                    Edge nextPartner;
                    // Orients the next pair: nextEdge ends up as the member whose target is not
                    // the original node, and nextPartner as the other. For example, if sj2T
                    // returns an edge ending at the node, its partner from context.d takes the
                    // nextEdge role.
                    if ((object)nextEdge.Target != (object)node)
                    {
                        nextPartner = owner.context.d(nextEdge);
                    }
                    else
                    {
                        nextPartner = nextEdge;
                        nextEdge = owner.context.d(nextEdge);
                    }
                    // Each new node is registered with the context before any edge is moved to it.
                    rAp6 splitNode = owner.graph.tjbA();
                    owner.context.Vjew(splitNode);
                    // Each xjbG call keeps the edge's existing endpoint and puts splitNode in the
                    // other position: splitNode is the first endpoint argument for edge and
                    // nextEdge, and the second for both partners.
                    owner.graph.xjbG(edge, splitNode, edge.Target);
                    owner.graph.xjbG(nextEdge, splitNode, nextEdge.Target);
                    owner.graph.xjbG(edgePartner, edgePartner.Source, splitNode);
                    owner.graph.xjbG(nextPartner, nextPartner.Source, splitNode);
                    // The split node's own list receives edge and then nextEdge, in that order.
                    Phhn splitNodeEdges = owner.context.b(splitNode);
                    splitNodeEdges.XqOG(edge);
                    splitNodeEdges.XqOG(nextEdge);
                    splitNodes.XqOG(splitNode);
                    cursor.pj5k();
                }
                // Insets are converted by gqw7.a once per node, and every chain edge of that node
                // gets the same values.
                Insets insets = null;
                if (owner.insetsProvider != null)
                {
                    insets = gqw7.a(owner.insetsProvider.Get(node));
                }
                Wlql halo = null;
                if (owner.haloProvider != null)
                {
                    halo = (Wlql)owner.haloProvider.Get(node);
                }
                // Second pass: links consecutive split nodes, with previous starting as the
                // element that mqsy returns. With split nodes A, B and C, the loop makes edges
                // from that start node to A, then from A to B, then from B to C.
                Phhn chainEdges = new Phhn();
                rAp6 previous = splitNodes.mqsy();
                gqJh splitCursor = splitNodes.iqsw();
                while (splitCursor.vj5N())
                {
                    rAp6 current = splitCursor.qjnJ;
                    Edge chainEdge = owner.graph.fjbV(previous, current);
                    if (owner.insetsProvider != null)
                    {
                        owner.edgeInsetsMap.Set(chainEdge, insets);
                    }
                    if (owner.haloProvider != null)
                    {
                        owner.edgeHaloMap.Set(chainEdge, halo);
                    }
                    // The chain edge and its reverse from fjbI both go through context.v and both
                    // get the original node as border info; only the reverse edge is passed to
                    // rj5e on context.b().
                    owner.context.v(chainEdge);
                    owner.borderInfoMap.Set(chainEdge, node);
                    Edge reverseEdge = owner.context.fjbI(chainEdge);
                    owner.context.v(reverseEdge);
                    owner.borderInfoMap.Set(reverseEdge, node);
                    owner.context.b().rj5e(reverseEdge);
                    chainEdges.XqOG(chainEdge);
                    // The chain edge goes into previous's edge list at the position RhhD gives,
                    // and the reverse edge goes into current's list at the position Vhha gives.
                    Phhn adjacentEdges = owner.context.b(previous);
                    owner.context.a(previous, adjacentEdges.RhhD(), chainEdge);
                    adjacentEdges = owner.context.b(current);
                    owner.context.a(current, adjacentEdges.Vhha(), reverseEdge);
                    previous = current;
                    splitCursor.fj57();
                }
                // Stores the chain edges against the original node, then takes that node out with
                // xjbP, the same call EdgeGroupNode.Hide uses.
                owner.context.c(node, chainEdges);
                owner.graph.xjbP(node);
            }

            internal SplitVisitor(NodeSplitter owner)
            {
                this.owner = owner;
            }
        }

        /// <summary>
        /// Keeps one edge-keyed map in step when the splitter splits or merges edges; the other two
        /// callbacks do nothing.
        /// </summary>
        internal class MapCopyListener : QVjJ
        {
            internal XqXT map;

            internal MapCopyListener(XqXT map)
            {
                this.map = map;
            }

            /// <summary>
            /// Gives every part the original's value; for example, splitting edge e into three
            /// parts writes map.Get(e) to all three.
            /// </summary>
            public virtual void lj5O(Edge original, Edge[] parts)
            {
                for (int i = 0; i < parts.Length; i++)
                {
                    map.Set(parts[i], map.Get(original));
                }
            }

            /// <summary>
            /// Uses only the first part's value, so parts must hold at least one edge, and the
            /// values of later parts are dropped.
            /// </summary>
            public virtual void lj51(Edge[] parts, Edge merged)
            {
                map.Set(merged, map.Get(parts[0]));
            }

            public virtual void Aj5m(Edge edge, VVY4[] before, VVY4[] after)
            {
            }

            public virtual void jj5p(Edge edge, VVY4[] before, VVY4[] after)
            {
            }
        }

        /// <summary>
        /// Applies the same copying rule as MapCopyListener to the border info map, so split and
        /// merged chain edges keep the node they came from.
        /// </summary>
        internal class BorderInfoCopyListener : QVjJ
        {
            internal XqXT map;

            internal BorderInfoCopyListener(XqXT map)
            {
                this.map = map;
            }

            public virtual void lj5O(Edge original, Edge[] parts)
            {
                for (int i = 0; i < parts.Length; i++)
                {
                    map.Set(parts[i], map.Get(original));
                }
            }

            public virtual void lj51(Edge[] parts, Edge merged)
            {
                map.Set(merged, map.Get(parts[0]));
            }

            public virtual void Aj5m(Edge edge, VVY4[] before, VVY4[] after)
            {
            }

            public virtual void jj5p(Edge edge, VVY4[] before, VVY4[] after)
            {
            }
        }
    }

    /// <summary>
    /// A Tree of NodeTreeNode objects that also maps each graph node to its tree node.
    /// </summary>
    internal class NodeTree : Tree
    {
        protected Graph graph;
        /// <summary>
        /// Holds only nodes entered through CreateNode or Register; the node-less root from
        /// SetRoot(null) is never entered, and Reset leaves the map as it is.
        /// </summary>
        protected IDictionary<object, object> nodeMap;

        public NodeTree() : base()
        {
            nodeMap = new Bqwq();
        }

        public NodeTree(Graph graph) : this()
        {
            this.SetGraph(graph);
        }

        public virtual void Prepare()
        {
        }

        public virtual NodeTreeNode CreateNode(NodeTreeNode parent, rAp6 node)
        {
            return CreateNode(parent, (qqOh)null, node);
        }

        /// <summary>
        /// The depth comes from the parent (see TreeNode), but the new node is not added to the
        /// parent's children here; callers such as NodeTreeBuilder call AddChild themselves.
        /// </summary>
        public virtual NodeTreeNode CreateNode(NodeTreeNode parent, qqOh children, rAp6 node)
        {
            NodeTreeNode treeNode = new NodeTreeNode(parent, children, node);
            if (node != null)
            {
                Register(node, treeNode);
            }
            return treeNode;
        }

        public virtual void Reset()
        {
            this.root = null;
        }

        public virtual void Finish()
        {
        }

        public virtual void SetGraph(Graph graph)
        {
            this.graph = graph;
        }

        /// <summary>
        /// A null argument yields a fresh root without a graph node instead of a null root;
        /// NodeTreeBuilder relies on this to have a root for the top-level nodes.
        /// </summary>
        public virtual void SetRoot(NodeTreeNode newRoot)
        {
            if (newRoot == null)
            {
                root = CreateNode((NodeTreeNode)null, (qqOh)null, (rAp6)null);
                return;
            }
            this.root = newRoot;
        }

        /// <summary>
        /// A later registration for the same node replaces the earlier one.
        /// </summary>
        public virtual void Register(rAp6 node, NodeTreeNode treeNode)
        {
            nodeMap[node] = treeNode;
        }

        public virtual NodeTreeNode GetTreeNode(rAp6 node)
        {
            return (NodeTreeNode)nodeMap[node];
        }

        public virtual rAp6 GetNode(NodeTreeNode treeNode)
        {
            return treeNode.Node;
        }

        public override string ToString()
        {
            return TreeUtil.ToText(this);
        }
    }

    /// <summary>
    /// Holds only the root; the structure lives in the TreeNode links, and mappings over it are
    /// built on request.
    /// </summary>
    internal class Tree : FV7t
    {
        protected TreeNode root;

        public Tree() : base()
        {
        }

        public Tree(TreeNode root)
        {
            this.root = root;
        }

        public virtual lV7L hg()
        {
            return root;
        }

        public virtual void SetRoot(TreeNode newRoot)
        {
            this.root = newRoot;
        }

        public virtual void RemoveNode(TreeNode node)
        {
            node.RemoveFromParent();
        }

        public virtual TreeMapping CreateMapping()
        {
            return new TreeMapping(this);
        }

        /// <summary>
        /// Creates a mapping and fills it with one factory value per tree node.
        /// </summary>
        public virtual TreeMapping CreateMapping(aV7k factory)
        {
            TreeMapping mapping = new TreeMapping(this);
            mapping.Populate(factory);
            return mapping;
        }

        /// <summary>
        /// Only empties the mapping's dictionary; the tree is not changed.
        /// </summary>
        public virtual void ReleaseMapping(TreeMapping mapping)
        {
            mapping.Clear();
        }
    }

    internal class NodeTreeBuilder
    {
        /// <summary>
        /// Builds the tree level by level from the klQi hierarchy over the grouped graph. Two
        /// queues move in step: each dequeued graph node is paired with the tree node dequeued
        /// beside it, so they are always enqueued together. Every child gets a tree node, but only
        /// children for which vYUD is true are queued for expansion, so the others stay leaves.
        /// hierarchy.kYUL is paired with the node-less root.
        /// </summary>
        public static NodeTree Build(LqyC groupedGraph)
        {
            klQi hierarchy = new klQi(groupedGraph);
            NodeTree tree = new NodeTree((Graph)groupedGraph);
            qqOh nodeQueue = new qqOh();
            qqOh treeNodeQueue = new qqOh();
            tree.SetRoot((NodeTreeNode)null);
            treeNodeQueue.zqOU(tree.hg());
            nodeQueue.zqOU(hierarchy.kYUL);
            while (!nodeQueue.kqOp())
            {
                rAp6 parentNode = (rAp6)nodeQueue.WqO9();
                NodeTreeNode parentTreeNode = (NodeTreeNode)treeNodeQueue.WqO9();
                gqJh children = hierarchy.aYUs(parentNode).iqsw();
                while (children.vj5N())
                {
                    rAp6 child = children.qjnJ;
                    NodeTreeNode childTreeNode = tree.CreateNode(parentTreeNode, (qqOh)null, child);
                    parentTreeNode.AddChild(childTreeNode);
                    if (hierarchy.vYUD(child))
                    {
                        treeNodeQueue.zqOU(childTreeNode);
                        nodeQueue.zqOU(child);
                    }
                    children.fj57();
                }
            }
            hierarchy.TjeK();
            return tree;
        }
    }

    /// <summary>
    /// A TreeNode carrying a graph node, which is null for the root that SetRoot(null) creates.
    /// </summary>
    internal class NodeTreeNode : TreeNode
    {
        protected rAp6 node;

        public NodeTreeNode() : this((NodeTreeNode)null, (qqOh)null, (rAp6)null)
        {
        }

        public NodeTreeNode(NodeTreeNode parent, qqOh children, rAp6 node) : base(parent, children)
        {
            this.node = node;
        }

        public virtual rAp6 Node
        {
            get { return node; }
            set { this.node = value; }
        }

        /// <summary>
        /// Emits two line breaks, the node text (empty when the node is null) and the depth on its
        /// own line, so TreeUtil.ToText gives one block per node.
        /// </summary>
        public override string ToString()
        {
            string text = node == null ? null : node.ToString();
            return "\n\nNode: " + text + "\nDepth: " + depth.ToString();
        }
    }

    /// <summary>
    /// Basic node with a parent link, a lazily created child list and a stored depth.
    /// </summary>
    internal class TreeNode : lV7L
    {
        protected TreeNode parent;
        protected qqOh children;
        /// <summary>
        /// Set at construction from the parent's depth; SetParent and AddChild leave it alone, so a
        /// moved node needs SetDepth to keep the depth comparisons in TreeUtil right.
        /// </summary>
        protected int depth;

        public TreeNode() : this((TreeNode)null)
        {
        }

        public TreeNode(TreeNode parent) : this(parent, (qqOh)null)
        {
        }

        /// <summary>
        /// The root gets depth 0 and every other node its parent's depth plus one; for example, a
        /// grandchild of the root has depth 2.
        /// </summary>
        public TreeNode(TreeNode parent, qqOh children)
        {
            this.parent = parent;
            this.children = children;
            if (this.hl())
            {
                depth = 0;
                return;
            }
            depth = this.parent.depth + 1;
        }

        /// <summary>
        /// Takes the depth as given, without checking it against the parent.
        /// </summary>
        public TreeNode(TreeNode parent, qqOh children, int depth)
        {
            this.parent = parent;
            this.children = children;
            this.depth = depth;
        }

        /// <summary>
        /// Replaces a null or empty child list with a new empty one before returning a cursor, so
        /// the cursor never runs over null.
        /// </summary>
        public virtual WVYw hh()
        {
            if (this.hk())
            {
                this.children = new qqOh();
            }
            return children.Cursor();
        }

        public virtual void SetChildren(qqOh newChildren)
        {
            children = newChildren;
        }

        public virtual int hi()
        {
            return depth;
        }

        public virtual void SetDepth(int newDepth)
        {
            this.depth = newDepth;
        }

        public virtual lV7L hj()
        {
            return parent;
        }

        public virtual void SetParent(TreeNode newParent)
        {
            parent = newParent;
        }

        /// <summary>
        /// A node counts as a leaf when its child list is null or empty.
        /// </summary>
        public virtual bool hk()
        {
            return this.children == null || children.Count == 0;
        }

        public virtual bool hl()
        {
            return parent == null;
        }

        /// <summary>
        /// Sets neither the child's parent nor its depth; those come from the child's constructor.
        /// </summary>
        public virtual void AddChild(TreeNode child)
        {
            if (children == null)
            {
                this.children = new qqOh();
            }
            children.Add(child);
        }

        /// <summary>
        /// Removes this node from the parent's child list but keeps its own parent link; on a root
        /// it does nothing.
        /// </summary>
        public virtual void RemoveFromParent()
        {
            if (!hl())
            {
                ((TreeNode)(object)hj()).children.Remove(this);
            }
        }
    }

    /// <summary>
    /// Depth-based helpers over lV7L, using hl for the root test, hj for the parent and hi for the
    /// depth.
    /// </summary>
    internal class TreeUtil
    {
        public static lV7L GetRoot(lV7L start)
        {
            lV7L current = start;
            while (!current.hl())
            {
                current = current.hj();
            }
            return current;
        }

        /// <summary>
        /// Counts two non-root nodes as siblings when they share the same parent object, so a node
        /// is its own sibling.
        /// </summary>
        public static bool AreSiblings(lV7L first, lV7L second)
        {
            if (first.hl() || second.hl())
            {
                return false;
            }
            return first.hj() == second.hj();
        }

        /// <summary>
        /// Lifts the deeper node to the other's depth, then lifts both until they share a parent,
        /// and returns the pair. For example, with first at depth 3 and second at depth 1, x climbs
        /// twice to depth 1, and depth-1 nodes of one tree always share the root. If one node is an
        /// ancestor of the other, both entries end up as that ancestor.
        /// </summary>
        public static lV7L[] GetSiblingAncestors(lV7L first, lV7L second)
        {
            if (first.hl() || second.hl())
            {
                throw new System.Exception("Node is Root Node !!");
            }
            lV7L x = first;
            lV7L y = second;
            while (x.hi() > y.hi())
            {
                x = x.hj();
            }
            while (x.hi() < y.hi())
            {
                y = y.hj();
            }
            while (!AreSiblings(x, y))
            {
                x = x.hj();
                y = y.hj();
            }
            return new lV7L[] { x, y };
        }

        /// <summary>
        /// When one node is an ancestor of the other, this returns that ancestor's parent, not the
        /// ancestor itself.
        /// </summary>
        public static lV7L GetCommonAncestor(lV7L first, lV7L second)
        {
            return GetSiblingAncestors(first, second)[0].hj();
        }

        /// <summary>
        /// Returns whichever node is an ancestor of the other, or that node when both are the same,
        /// and null otherwise. For example, with first at depth 4 below second at depth 2, x climbs
        /// to depth 2, equals y, and second is returned; with the depths swapped, the second loop
        /// lifts y instead and first is returned.
        /// </summary>
        public static lV7L GetAncestor(lV7L first, lV7L second)
        {
            if (first.hl() || second.hl())
            {
                throw new System.Exception("Node is Root Node !!");
            }
            lV7L x = first;
            lV7L y = second;
            while (x.hi() > y.hi())
            {
                x = x.hj();
            }
            if (x == y)
            {
                return y;
            }
            while (x.hi() < y.hi())
            {
                y = y.hj();
            }
            if (x != y)
            {
                return null;
            }
            return x;
        }

        /// <summary>
        /// Scans from start in the order XqOG and WqO9 give and returns the first leaf met, which
        /// is start itself when start is a leaf; the loop ends only on a leaf.
        /// </summary>
        public static lV7L FindFirstLeaf(lV7L start)
        {
            lV7L current = null;
            bool found = false;
            qqOh queue = new qqOh();
            queue.XqOG(start);
            while (!found)
            {
                current = (lV7L)queue.WqO9();
                if (current.hk())
                {
                    found = true;
                }
                else
                {
                    WVYw children = current.hh();
                    while (children.vj5N())
                    {
                        queue.XqOG((lV7L)children.sj55);
                        children.fj57();
                    }
                }
            }
            return current;
        }

        /// <summary>
        /// Concatenates each node's ToString in visiting order.
        /// </summary>
        public static string ToText(lV7L start)
        {
            StringCollector collector = new StringCollector();
            TreeTraversal.Visit(collector, start);
            return collector.ToString();
        }

        /// <summary>
        /// Starts from the root from hg, so a NodeTree renders as a whole.
        /// </summary>
        public static string ToText(FV7t tree)
        {
            return ToText(tree.hg());
        }

        public class StringCollector : IVNK
        {
            internal string text = string.Empty;

            public virtual void ejoa(lV7L node)
            {
                text += node.ToString();
            }

            public override string ToString()
            {
                return text;
            }
        }
    }

    /// <summary>
    /// Answers every lV7L query from its wrapped TreeNode and maps parent and children through the
    /// TreeMapping back to mapped nodes; WrappedNode and Mapping must both be set, as
    /// PopulateVisitor does, before any query.
    /// </summary>
    internal abstract class DelegatingTreeNode : lV7L
    {
        protected TreeNode wrappedNode;
        protected TreeMapping mapping;

        public DelegatingTreeNode() : base()
        {
        }

        public virtual TreeNode WrappedNode
        {
            get { return wrappedNode; }
            set { wrappedNode = value; }
        }

        public virtual TreeMapping Mapping
        {
            get { return mapping; }
            set { mapping = value; }
        }

        public virtual WVYw hh()
        {
            WVYw children = wrappedNode.hh();
            return new MappedCursor(this, children);
        }

        public virtual int hi()
        {
            return wrappedNode.hi();
        }

        /// <summary>
        /// Looks the wrapped parent up in the mapping, so the result is its mapped counterpart
        /// rather than the plain TreeNode.
        /// </summary>
        public virtual lV7L hj()
        {
            TreeNode parent = (TreeNode)(object)wrappedNode.hj();
            return (lV7L)mapping.Get(parent);
        }

        public virtual bool hk()
        {
            return wrappedNode.hk();
        }

        public virtual bool hl()
        {
            return wrappedNode.hl();
        }

        /// <summary>
        /// Forwards all movement to the wrapped cursor; only Mj5x changes the value, returning the
        /// mapping entry for the current TreeNode.
        /// </summary>
        internal class MappedCursor : WVYw
        {
            internal WVYw cursor;
            private readonly DelegatingTreeNode owner;

            public MappedCursor(DelegatingTreeNode owner, WVYw cursor)
            {
                this.owner = owner;
                this.cursor = cursor;
            }

            public virtual void fj57()
            {
                cursor.fj57();
            }

            public virtual bool vj5N()
            {
                return cursor.vj5N();
            }

            public virtual void pj5k()
            {
                cursor.pj5k();
            }

            /// <summary>
            /// Returns the wrapped cursor's lj5o unchanged.
            /// </summary>
            public virtual int Qjek()
            {
                return cursor.lj5o;
            }

            public virtual void nj5c()
            {
                cursor.nj5c();
            }

            public virtual void wj5d()
            {
                cursor.wj5d();
            }

            public virtual object Mj5x()
            {
                TreeNode current = (TreeNode)cursor.sj55;
                return owner.mapping.Get(current);
            }
        }
    }

    /// <summary>
    /// Links each TreeNode of a base tree to a factory-made object and exposes the mapped root
    /// through hg, so the mapped nodes can be walked as a tree.
    /// </summary>
    internal class TreeMapping : FV7t
    {
        protected Tree tree;
        private IDictionary<object, object> map;

        public TreeMapping(Tree tree)
        {
            this.tree = tree;
            this.map = new Bqwq();
        }

        public virtual void Clear()
        {
            map.Clear();
        }

        public virtual Tree BaseTree
        {
            get { return tree; }
        }

        /// <summary>
        /// Returns the entry for the base tree's root, so it needs Populate or Put to have covered
        /// that root.
        /// </summary>
        public virtual lV7L hg()
        {
            TreeNode root = (TreeNode)(object)tree.hg();
            return (lV7L)Get(root);
        }

        /// <summary>
        /// Visits every base tree node once and stores a fresh factory object for each.
        /// </summary>
        public virtual void Populate(aV7k factory)
        {
            TreeTraversal.Visit(new PopulateVisitor(this, factory), tree);
        }

        public virtual void Put(TreeNode treeNode, object value)
        {
            map[treeNode] = value;
        }

        public virtual object Get(TreeNode treeNode)
        {
            return map[treeNode];
        }

        protected class PopulateVisitor : IVNK
        {
            private aV7k factory;
            private readonly TreeMapping owner;

            public PopulateVisitor(TreeMapping owner, aV7k factory)
            {
                this.owner = owner;
                this.factory = factory;
            }

            /// <summary>
            /// Stores the value first, then wires only DelegatingTreeNode values to the wrapped
            /// node and this mapping; other values are stored as they are.
            /// </summary>
            public virtual void ejoa(lV7L node)
            {
                TreeNode treeNode = (TreeNode)(object)node;
                object value = factory.hm();
                owner.Put(treeNode, value);
                if (value is DelegatingTreeNode)
                {
                    ((DelegatingTreeNode)value).WrappedNode = treeNode;
                    ((DelegatingTreeNode)value).Mapping = owner;
                }
            }
        }
    }

    /// <summary>
    /// Visitor walks over lV7L trees; each visits a node before reading its children, except
    /// VisitPostOrder.
    /// </summary>
    internal class TreeTraversal
    {
        /// <summary>
        /// Visits nodes taken with WqO9 from a qqOh list that XqOG fills, so the order follows how
        /// those two calls add and take items.
        /// </summary>
        public static void Visit(IVNK visitor, lV7L start)
        {
            qqOh pending = new qqOh();
            pending.XqOG(start);
            while (!pending.kqOp())
            {
                lV7L current = (lV7L)pending.WqO9();
                visitor.ejoa(current);
                WVYw children = current.hh();
                while (children.vj5N())
                {
                    pending.XqOG((lV7L)children.sj55);
                    children.fj57();
                }
            }
        }

        /// <summary>
        /// Runs VisitStacked on the root, which inserts with bqOR; NodeSplitter and TreeMapping
        /// reach their trees through this overload.
        /// </summary>
        public static void Visit(IVNK visitor, FV7t tree)
        {
            VisitStacked(visitor, tree.hg());
        }

        public static void VisitStacked(IVNK visitor, lV7L start)
        {
            qqOh pending = new qqOh();
            pending.bqOR(start);
            while (!pending.kqOp())
            {
                lV7L current = (lV7L)pending.WqO9();
                visitor.ejoa(current);
                WVYw children = current.hh();
                while (children.vj5N())
                {
                    pending.bqOR((lV7L)children.sj55);
                    children.fj57();
                }
            }
        }

        /// <summary>
        /// Runs Visit on the root, which inserts with XqOG.
        /// </summary>
        public static void VisitStacked(IVNK visitor, FV7t tree)
        {
            Visit(visitor, tree.hg());
        }

        /// <summary>
        /// Recursive: every child subtree is visited before the node itself, so the start node
        /// comes last and the recursion depth equals the tree's height.
        /// </summary>
        public static void VisitPostOrder(IVNK visitor, lV7L start)
        {
            WVYw children = start.hh();
            while (children.vj5N())
            {
                lV7L child = (lV7L)children.sj55;
                VisitPostOrder(visitor, child);
                children.fj57();
            }
            visitor.ejoa(start);
        }

        public static void VisitPostOrder(IVNK visitor, FV7t tree)
        {
            VisitPostOrder(visitor, tree.hg());
        }
    }

    /// <summary>
    /// A delegating node that also owns a list of graph edges and can hide or restore them together
    /// with the graph nodes of its wrapped node's direct children.
    /// </summary>
    internal class EdgeGroupNode : DelegatingTreeNode
    {
        protected Phhn edges;

        public EdgeGroupNode() : base()
        {
            edges = new Phhn();
        }

        public virtual void ClearEdges()
        {
            edges.Clear();
        }

        public virtual void AddEdge(Edge edge)
        {
            edges.Add(edge);
        }

        public virtual void RemoveEdge(Edge edge)
        {
            edges.Remove(edge);
        }

        /// <summary>
        /// Hides the edges first and then each direct child's graph node, leaving deeper
        /// descendants alone; the cast needs the wrapped node's children to be NodeTreeNode.
        /// </summary>
        public virtual void Hide(Graph graph)
        {
            fqJR edgeCursor = edges.thhs();
            while (edgeCursor.vj5N())
            {
                graph.xjbP(edgeCursor.SjnK);
                edgeCursor.fj57();
            }
            WVYw children = wrappedNode.hh();
            while (children.vj5N())
            {
                NodeTreeNode child = (NodeTreeNode)children.sj55;
                graph.xjbP(child.Node);
                children.fj57();
            }
        }

        /// <summary>
        /// Runs in the reverse order of Hide, restoring the child nodes before the edges.
        /// </summary>
        public virtual void Unhide(Graph graph)
        {
            WVYw children = wrappedNode.hh();
            while (children.vj5N())
            {
                NodeTreeNode child = (NodeTreeNode)children.sj55;
                graph.Ajbj(child.Node);
                children.fj57();
            }
            fqJR edgeCursor = edges.thhs();
            while (edgeCursor.vj5N())
            {
                graph.Ajbj(edgeCursor.SjnK);
                edgeCursor.fj57();
            }
        }

        public override string ToString()
        {
            return edges.ToString();
        }
    }
}
