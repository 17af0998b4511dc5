/*
 * Places each child subtree of a local root so that the child's reference line, box.f() plus
 * box.g() scaled by the vertical alignment, lands on a shared layer line. CreateLayoutStrategy
 * makes a TreePlacementContext or a DendrogramPlacementContext. That context's Configure registers
 * a node map under DistanceToParentMapDpKey and fills it with Layer objects from a LayerSequence.
 * CreateRootShape later reads that map for every non-leaf root and throws when nothing is
 * registered under the key. Each Layer records how far its nodes' shapes reach before and after
 * their reference lines, and GetLayerDistance adds those bounds and the spacing to get the offset
 * between two layers. After placing the children, CreateRootShape sets up edge routing and, unless
 * the edge style is 0, port sides.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
namespace zaldaNia.jalsaTro.Layout.Tree
{
    public class LayeredNodePlacer:NodePlacerBase
    {
        /// <summary>
        /// Key under which the contexts register a node map; despite the name, each entry holds the
        /// node's Layer object, and a node that already has an entry makes CreateLayoutStrategy
        /// return null for it.
        /// </summary>
        public static readonly System.Object DistanceToParentMapDpKey = "LayeredNodePlacer.DP_KEY_DISTANCE_TO_PARENT_MAP";
        internal const double DefaultLayerSpacing = 40d;
        private NodePlacerBase.ChildAlignment childAlignment;
        private bool polylineLabelingEnabled;
        private bool dendrogramStyle;
        private System.Object id;
        /// <summary>
        /// Stored as int and set through RootAlignment; 0 makes AssignPortSides do nothing and 1
        /// turns on bus routing in CreateRootShape.
        /// </summary>
        private int edgeStyle;
        /// <summary>
        /// Copied into each new Layer's position: a reference line is box.f() plus box.g() times
        /// this, so with f 10 and g 20 the default 0.5 gives 20.
        /// </summary>
        private double verticalAlignment = 0.5;
        /// <summary>
        /// Fraction of layerSpacing added after the root layer's right bound to get the bus line in
        /// CreateRootShape.
        /// </summary>
        private double busAlignment = 0.3;
        /// <summary>
        /// Gap per layer step in GetLayerDistance, and the thickness each new Layer gets in
        /// LayerSequence.CreateLayer.
        /// </summary>
        private double layerSpacing = 40d;

        /// <param name="id">An opaque object used internally for bookkeeping purposes.
        /// </param>
        public LayeredNodePlacer(NodePlacerBase.Matrix modificationMatrix, System.Object id) : base(modificationMatrix)
        {
            childAlignment = NodePlacerBase.ChildAlignment.CenterOverChildren;
            this.id = id;
        }
        
        /// <summary>
        /// Every placer made here gets the same Id string, and BuildLayers compares Ids with
        /// Equals, so such placers share one layer structure across a subtree.
        /// </summary>
        public LayeredNodePlacer():this(NodePlacerBase.Matrix.Default, "TheDefaultKey")
        {
        }
        
        /// <summary>
        /// Read by CreateLayoutStrategy to choose the dendrogram context and by CreateRootShape to
        /// route edges over the bus line.
        /// </summary>
        public virtual bool DendrogramStyle
        {
            get
            {
                return dendrogramStyle;
            }
            
            set
            {
                dendrogramStyle = value;
            }
        }
        
        /// <summary>
        /// Children always connect on the North side, whatever the child.
        /// </summary>
        override protected ConnectorSide GetChildConnectorDirection(Node child)
        {
            return ConnectorSide.North;
        }

        /// <summary>
        /// Leaves return before the layer map is read, so they work without it; any other root
        /// needs the map a context registered.
        /// </summary>
        override protected TransformableShape CreateRootShape(Node localRoot, ConnectorSide parentConnectorDirection)
        {
            TransformableShape rootShape = CreateNodeShape(localRoot);
            if (localRoot.OutDegree == 0)
            {
                AssignPortSides(localRoot, (sbyte) parentConnectorDirection, rootShape);
                return rootShape;
            }

            IDataAccessor layerMap = graph.ibgjntbabpkspnk(DistanceToParentMapDpKey);
            if (layerMap == null)
            {
                throw new System.InvalidOperationException("distances not set!");
            }
            Layer rootLayer = (Layer) layerMap.Get(localRoot);
            NodeBox rootBox = new NodeBox(ModificationMatrix.GetInverse(), graph.crtmisllq(localRoot));
            // Reference line of the root in the frame of the inverse matrix; every child offset
            // below is measured from it.
            double rootReference = rootBox.f() + rootBox.g() * verticalAlignment;
            double busStart = rootReference + rootLayer.GetRightBound();
            // Bus line: e.g. rootReference 100, root layer right bound 20, layerSpacing 40 and
            // busAlignment 0.3 give 100 + 20 + 12 = 132.
            Point2D busPoint = new Point2D(0d, busStart + layerSpacing * busAlignment);
            my.BusPlacementInfo busInfo = new my.BusPlacementInfo(busPoint);
            // placedChildren collects the already placed child shapes; skippedLayer remembers
            // whether the previous child's layer index was more than one past the root's.
            TransformableShape placedChildren = null;
            bool skippedLayer = false;
            for (Edge edge = localRoot.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
            {
                Node child = edge.Target;
                TransformableShape childShape = CreateSubtreeShape(child);
                Layer childLayer = (Layer) layerMap.Get(child);
                // Vertical gap between the root's and the child's reference lines, built from
                // layer bounds and spacing.
                double distance = GetLayerDistance(rootLayer, childLayer);
                double childReference = rootReference + distance;
                NodeBox childBox = new NodeBox(ModificationMatrix.GetInverse(), graph.crtmisllq(child));
                double childOffset = childBox.f() + childBox.g() * verticalAlignment;
                // Shifts the subtree so the child's reference line sits exactly on its layer line,
                // childReference.
                childShape.MoveVertically(childReference - childOffset);
                if (placedChildren != null)
                {
                    PiecewiseLinearFunction border = placedChildren.GetBorderLine(1);
                    // A child more than one layer below the root, or the child right after one, is
                    // placed against a flat border at the maximum value of the previous children's
                    // border instead of their stepped outline; skippedLayer is then reset to
                    // whether the current child skips.
                    if (skippedLayer || rootLayer.GetIndex() - childLayer.GetIndex() < -1)
                    {
                        skippedLayer = rootLayer.GetIndex() - childLayer.GetIndex() < -1;
                        border = new PiecewiseLinearFunction(border.Min, border.Max, border.MaxValue);
                    }
                    childShape.PlaceBelow(border, SpacingValue);
                }
                // Update and apply happen before the shape joins placedChildren, whose border the
                // next child is placed against.
                childShape.UpdateShape();
                childShape.ApplyModification();
                // The first child becomes the container that later children are added to.
                if (placedChildren != null)
                {
                    placedChildren.AddChild(childShape);
                }
                else
                {
                    placedChildren = childShape;
                }
            }

            // Aligns the root against createdChildren, an inherited collection, using the
            // configured child alignment.
            childAlignment.Align(rootShape, createdChildren, SpacingValue);
            rootShape.ApplyModification();
            for (Edge edge = localRoot.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
            {
                Node child = edge.Target;
                // Only bus style, polyline labeling or dendrogram style build an explicit routing
                // object; other edges take the graph call in the else branch.
                if (IsBusStyle() || PolylineLabelingEnabled || DendrogramStyle)
                {
                    TransformableShape childShape = CreateSubtreeShape(child);
                    my.EdgeRouting routing = CreateEdgeLayout(edge, childShape);
                    // Bus and dendrogram routes both receive the shared bus line from busInfo; bus
                    // style also gets e(0).
                    if (IsBusStyle() || DendrogramStyle)
                    {
                        routing.c(busInfo);
                        routing.d(1);
                        if (IsBusStyle())
                        {
                            routing.e(0);
                        }
                    }
                    routing.d();
                }
                else
                {
                    graph.krhslnorobgml(edge).etfrgkparmq();
                }
            }
            // Children are attached after edge routing was set up, then port sides are assigned on
            // the finished shape.
            rootShape.AddChildren(createdChildren);
            AssignPortSides(localRoot, (sbyte) parentConnectorDirection, rootShape);
            return rootShape;
        }
        
        /// <summary>
        /// Offset between the two reference lines: upperLayer's right bound, lowerLayer's left
        /// bound, one layerSpacing per index step, plus both bounds of every layer in between. E.g.
        /// indices 0 and 2, right bound 10, left bound 5, spacing 40, middle bounds 8 and 12: 10 +
        /// 5 + 80 + 20 = 115. For adjacent layers the loop runs zero times.
        /// </summary>
        private double GetLayerDistance(Layer upperLayer, Layer lowerLayer)
        {
            double distance = upperLayer.GetRightBound() + lowerLayer.GetLeftBound() + (lowerLayer.GetIndex() - upperLayer.GetIndex()) * layerSpacing;
            LayeredNodePlacer.LayerSequence sequence = upperLayer.GetSequence();
            for (int d = upperLayer.GetIndex() + 1; d < lowerLayer.GetIndex(); d++)
            {
                Layer betweenLayer = sequence.GetLayer(d);
                distance = distance + betweenLayer.GetRightBound() + betweenLayer.GetLeftBound();
            }
            
            return distance;
        }
        
        private bool IsBusStyle()
        {
            return edgeStyle == 1;
        }
        
        /// <summary>
        /// Does nothing when the edge style is 0 or when localRoot has no incoming edge, as there
        /// is no parent port to match. Otherwise the connector direction (0 to 3) and the parent
        /// port constraint's side (1, 2, 4 or 8) pick which setter calls run; pairs without a case
        /// set nothing, except direction 2, whose default calls d(1, true). The shape is updated
        /// afterwards.
        /// </summary>
        private void AssignPortSides(Node localRoot, sbyte dir, TransformableShape shape)
        {
            if (edgeStyle == 0)
            {
                return;
            }
            if (localRoot.FirstInEdge == null)
            {
                return;
            }

            PortConstraint portConstraint = GetParentPortConstraint(localRoot);
            my.PortSideSetter sideSetter = CreateSubtreeLayout(localRoot, shape);
            switch (dir)
            {
                case 0:
                    switch ((sbyte) portConstraint.Side)
                    {
                        case 2:
                            sideSetter.b(0, true);
                            sideSetter.d(0, true);
                            break;
                        
                        case 4:
                            sideSetter.e(0, true);
                            break;
                        
                        case 8:
                            sideSetter.d(0, true);
                            break;
                    }
                    break;
                
                case 1:
                    switch ((sbyte) portConstraint.Side)
                    {
                        case 1:
                            sideSetter.c(1, true);
                            break;
                        
                        case 2:
                            sideSetter.b(0, true);
                            break;
                        
                        case 8:
                            sideSetter.d(0, true);
                            sideSetter.c(1, true);
                            break;
                    }
                    break;
                
                case 2:
                    switch ((sbyte) portConstraint.Side)
                    {
                        case 1:
                            sideSetter.c(0, true);
                            sideSetter.d(1, true);
                            break;
                        
                        case 2:
                            sideSetter.b(0, true);
                            sideSetter.d(1, true);
                            break;
                        
                        case 4:
                            sideSetter.e(1, true);
                            break;
                        
                        default:
                            sideSetter.d(1, true);
                            break;
                    }
                    break;
                
                case 3:
                    switch ((sbyte) portConstraint.Side)
                    {
                        case 1:
                            sideSetter.c(0, true);
                            break;
                        
                        case 2:
                            sideSetter.b(0, true);
                            break;
                        
                        case 4:
                            sideSetter.e(0, true);
                            sideSetter.c(1, true);
                            break;
                    }
                    break;
            }

            shape.UpdateShape();
        }
        
        /// <summary>
        /// Returns null for a root that already has an entry in the layer map, since a context's
        /// BuildLayers has already put it in a layer. Otherwise the dendrogram flag picks the
        /// context, and both get SpacingValue, not layerSpacing, as their sequence spacing.
        /// </summary>
        override public ISubtreeLayoutStrategy CreateLayoutStrategy(GenericTreeLayouter layouter, LayoutGraph graph, Node currentRoot)
        {
            IDataAccessor layerMap = graph.ibgjntbabpkspnk(DistanceToParentMapDpKey);
            if (layerMap != null)
            {
                if (layerMap.Get(currentRoot) != null)
                {
                    return null;
                }
            }

            ISubtreeLayoutStrategy strategy;
            if (dendrogramStyle)
            {
                DendrogramPlacementContext dendrogramContext = new DendrogramPlacementContext(this, layouter, graph, currentRoot);
                dendrogramContext.SetLayerSpacing(SpacingValue);
                strategy = dendrogramContext;
            }
            else
            {
                TreePlacementContext treeContext = new TreePlacementContext(this, layouter, graph, currentRoot);
                treeContext.SetLayerSpacing(SpacingValue);
                strategy = treeContext;
            }

            return strategy;
        }
        
        /// <summary>
        /// Used in CreateRootShape to align the root against its children; the constructor starts
        /// it at CenterOverChildren.
        /// </summary>
        public virtual NodePlacerBase.ChildAlignment ChildPlacementMode
        {
            get
            {
                return childAlignment;
            }
            
            set
            {
                childAlignment = value;
            }
        }
        
        /// <summary>
        /// Copied into each Layer when LayerSequence.CreateLayer makes it, so a change only reaches
        /// layers created afterwards.
        /// </summary>
        public virtual double VerticalAlignment
        {
            get
            {
                return verticalAlignment;
            }
            
            set
            {
                verticalAlignment = value;
            }
        }
        
        /// <summary>
        /// Compared with Equals in BuildLayers; there is no setter, so it stays as given to the
        /// constructor.
        /// </summary>
        public virtual System.Object Id
        {
            get
            {
                return id;
            }
        }
        
        /// <summary>
        /// Read when layers are created and in CreateRootShape; a layer keeps the thickness it got
        /// at creation.
        /// </summary>
        public virtual double LayerSpacing
        {
            get
            {
                return layerSpacing;
            }
            
            set
            {
                layerSpacing = value;
            }
        }
        
        /// <summary>
        /// Backed by edgeStyle through an int cast in both directions.
        /// </summary>
        public virtual EdgeStyle RootAlignment
        {
            get
            {
                return (EdgeStyle) edgeStyle;
            }
            
            set
            {
                edgeStyle = (int) value;
            }
        }
        
        public virtual double BusAlignment
        {
            get
            {
                return busAlignment;
            }
            
            set
            {
                busAlignment = value;
            }
        }
        
        /// <summary>
        /// When true, CreateRootShape builds a routing object for every out-edge even without bus
        /// or dendrogram style.
        /// </summary>
        public virtual bool PolylineLabelingEnabled
        {
            get
            {
                return polylineLabelingEnabled;
            }
            
            set
            {
                polylineLabelingEnabled = value;
            }
        }
        
        /// <summary>
        /// Assigns one layer per depth below root, walking down from it, and registers the layer
        /// map only if no other context did.
        /// </summary>
        internal class TreePlacementContext : ISubtreeLayoutStrategy
        {
            private GenericTreeLayouter layouter;
            private readonly LayoutGraph graph;
            private readonly Node root;
            /// <summary>
            /// Set by CreateLayoutStrategy to SpacingValue and passed to the sequence; layer
            /// thickness comes from the placer instead.
            /// </summary>
            private double layerSpacing;
            /// <summary>
            /// Non-null only if this context's Configure created the map.
            /// </summary>
            private INodeMap distanceMap;
            private readonly LayeredNodePlacer placer;
            
            internal TreePlacementContext(LayeredNodePlacer placer, GenericTreeLayouter layouter, LayoutGraph graph, Node root)
            {
                this.placer = placer;
                this.layouter = layouter;
                this.graph = graph;
                this.root = root;
            }
            
            /// <summary>
            /// Creates and registers a new node map only when none is present and keeps it in
            /// distanceMap; an existing map is reused, so nested contexts add to one shared map.
            /// </summary>
            public virtual void Configure(DoubleDataProvider nodePlacerDataProvider, DoubleDataProvider portAssignmentDataProvider, DoubleDataProvider childComparatorProvider)
            {
                if (graph.ibgjntbabpkspnk(LayeredNodePlacer.DistanceToParentMapDpKey) == null)
                {
                    distanceMap = graph.ekaggqcndrslh();
                    graph.jbdmqjojorqbgle(LayeredNodePlacer.DistanceToParentMapDpKey, distanceMap);
                }
                BuildLayers((INodeMap) graph.ibgjntbabpkspnk(LayeredNodePlacer.DistanceToParentMapDpKey), nodePlacerDataProvider);
            }
            
            /// <summary>
            /// Nodes leave the list one at a time, and a child is only added after its parent got a
            /// layer, so parentLayer is always set. The root goes to a new layer 0, every other
            /// node to the layer after its parent's, created on demand. Every node reached gets a
            /// layer, but its children are added only when its own placer is a LayeredNodePlacer
            /// with an Id equal to this placer's.
            /// </summary>
            internal virtual LayeredNodePlacer.LayerSequence BuildLayers(INodeMap layerMap, DoubleDataProvider placerProvider)
            {
                LayeredNodePlacer.LayerSequence sequence = new LayeredNodePlacer.LayerSequence(placer, graph);
                sequence.SetSpacing(layerSpacing);
                NodeList queue = new NodeList();
                queue.Add(root);
                while (queue.Count > 0)
                {
                    Node node = queue.ohnbgtn();
                    Layer layer;
                    if (node != root && node.FirstInEdge != null)
                    {
                        Node parent = node.FirstInEdge.Source;
                        Layer parentLayer = (Layer) layerMap.Get(parent);
                        layer = parentLayer.GetNextLayer();
                    }
                    else
                    {
                        layer = sequence.CreateLayer(0);
                    }
                    GenericTreeLayouter.SubtreeShape subtreeShape = layouter.CreateSubtreeShape(node);
                    TransformableShape shape = new TransformableShape(placer.modificationMatrix, subtreeShape);
                    layer.AddNode(node, shape, placer.modificationMatrix);
                    layerMap.Set(node, layer);
                    ISubtreePlacer subtreePlacer = (ISubtreePlacer) placerProvider.Get(node);
                    if (!(subtreePlacer is LayeredNodePlacer))
                    {
                        continue;
                    }
                    if (!placer.Id.Equals(((LayeredNodePlacer) subtreePlacer).Id))
                    {
                        continue;
                    }
                    for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
                    {
                        queue.Add(edge.Target);
                    }
                }
                return sequence;
            }
            
            /// <summary>
            /// Runs the two graph calls only when this context created the map in Configure, so a
            /// map registered by another context stays in place.
            /// </summary>
            public virtual void trrobokcodo()
            {
                if (distanceMap != null)
                {
                    graph.olrqiaqbmqbflh(distanceMap);
                    graph.qnrdpottoepjanmomc(LayeredNodePlacer.DistanceToParentMapDpKey);
                }
            }
            
            public virtual double GetLayerSpacing()
            {
                return layerSpacing;
            }
            
            public virtual void SetLayerSpacing(double spacing)
            {
                layerSpacing = spacing;
            }
        }
        
        /// <summary>
        /// Puts every leaf in the deepest layer and each inner node directly above its highest
        /// successor, going over the whole graph rather than only the subtree below localRoot.
        /// </summary>
        internal class DendrogramPlacementContext : ISubtreeLayoutStrategy
        {
            private GenericTreeLayouter layouter;
            private LayoutGraph graph;
            private Node treeRoot;
            private Node localRoot;
            private INodeMap distanceMap;
            private int treeDepth;
            private int localDepth;
            private double layerSpacing;
            private readonly LayeredNodePlacer placer;
            
            internal DendrogramPlacementContext(LayeredNodePlacer placer, GenericTreeLayouter layouter, LayoutGraph graph, Node localRoot)
            {
                this.placer = placer;
                this.layouter = layouter;
                this.graph = graph;
                this.localRoot = localRoot;
                // Subtree depths are computed once in a temporary map, which goes back to the
                // graph through olrqiaqbmqbflh after the depths of the tree root and of localRoot
                // are read.
                INodeMap depthMap = graph.ekaggqcndrslh();
                treeRoot = TreeAlgorithms.GetRoot(graph);
                TreeAlgorithms.ComputeSubtreeDepths(graph, depthMap);
                treeDepth = depthMap.GetInt(treeRoot);
                localDepth = depthMap.GetInt(localRoot);
                graph.olrqiaqbmqbflh(depthMap);
            }
            
            public virtual void Configure(DoubleDataProvider nodePlacerDataProvider, DoubleDataProvider portAssignmentDataProvider, DoubleDataProvider childComparatorProvider)
            {
                if (graph.ibgjntbabpkspnk(LayeredNodePlacer.DistanceToParentMapDpKey) == null)
                {
                    distanceMap = graph.ekaggqcndrslh();
                    graph.jbdmqjojorqbgle(LayeredNodePlacer.DistanceToParentMapDpKey, distanceMap);
                }
                BuildLayers((INodeMap) graph.ibgjntbabpkspnk(LayeredNodePlacer.DistanceToParentMapDpKey), nodePlacerDataProvider);
            }
            
            internal virtual LayeredNodePlacer.LayerSequence BuildLayers(INodeMap layerMap, DoubleDataProvider placerProvider)
            {
                LayeredNodePlacer.LayerSequence sequence = new LayeredNodePlacer.LayerSequence(placer, graph);
                sequence.SetSpacing(layerSpacing);
                // One layer per depth level of the tree root, created in index order as
                // LayerSequence requires.
                Layer[] layers = new Layer[treeDepth];
                for (int i = 0; i < treeDepth; i++)
                {
                    layers[i] = sequence.CreateLayer(i);
                }
                NodeList order = new NodeList();
                // Starts from the first node without incoming edges, or from the first node if
                // every node has one.
                if (!graph.Empty)
                {
                    Node start = graph.FirstNode;
                    for (INodeCursor nodes = graph.oqjttplshogij(); nodes.Ok; nodes.Next())
                    {
                        if (nodes.Node.InDegree == 0)
                        {
                            start = nodes.Node;
                            break;
                        }
                    }
                    Dfs dfs = new NodeOrderCollector(order);
                    dfs.DirectedMode = true;
                    dfs.Start(graph, start);
                }
                // The layer loop needs every successor handled before its node, because an inner
                // node reads its successors' layers from layerMap.
                order.Reverse();
                for (INodeCursor cursor = order.Nodes(); cursor.Ok; cursor.Next())
                {
                    Node node = cursor.Node;
                    Layer layer;
                    // Leaves are checked before the root, so a single-node tree puts that node in
                    // the last layer.
                    if (node.OutDegree == 0)
                    {
                        layer = layers[treeDepth - 1];
                    }
                    else if (node == treeRoot)
                    {
                        layer = layers[0];
                    }
                    else
                    {
                        // E.g. with treeDepth 4, a node whose successors are a leaf in layer 3 and
                        // an inner node in layer 2 goes into layer 1.
                        int minIndex = int.MaxValue;
                        for (INodeCursor successors = node.CreateSuccessorCursor(); successors.Ok; successors.Next())
                        {
                            Node successor = successors.Node;
                            Layer successorLayer = (Layer) layerMap.Get(successor);
                            if (successorLayer.GetIndex() < minIndex)
                            {
                                minIndex = successorLayer.GetIndex();
                            }
                        }
                        layer = layers[minIndex - 1];
                    }
                    GenericTreeLayouter.SubtreeShape subtreeShape = layouter.CreateSubtreeShape(node);
                    TransformableShape shape = new TransformableShape(placer.modificationMatrix, subtreeShape);
                    layer.AddNode(node, shape, placer.modificationMatrix);
                    layerMap.Set(node, layer);
                }
                return sequence;
            }
            
            public virtual void trrobokcodo()
            {
            }
            
            public virtual double GetLayerSpacing()
            {
                return layerSpacing;
            }
            
            public virtual void SetLayerSpacing(double spacing)
            {
                layerSpacing = spacing;
            }
            
            /// <summary>
            /// Dfs subclass that puts each node passed to bmappsjss at the front of the collector
            /// list.
            /// </summary>
            private sealed class NodeOrderCollector : Dfs
            {
                private readonly NodeList collector;
                
                public NodeOrderCollector(NodeList collector)
                {
                    this.collector = collector;
                }
                
                override protected void bmappsjss(Node v, int dfsNum, int compNum)
                {
                    collector.AddFirst(v);
                }
            }
        }
        
        /// <summary>
        /// Ordered list of Layer objects whose index always equals their position in the list, plus
        /// the graph and spacing they share.
        /// </summary>
        internal class LayerSequence
        {
            private zaldaNia.jalsaTro.Util.IList layers;
            private LayoutGraph graph;
            private double spacing;
            private readonly LayeredNodePlacer placer;
            
            internal LayerSequence(LayeredNodePlacer placer, LayoutGraph graph)
            {
                this.placer = placer;
                layers = new ObjectList();
                this.graph = graph;
            }
            
            /// <summary>
            /// Index has to equal the current count, so with two layers CreateLayer(2) succeeds and
            /// CreateLayer(3) throws. A new layer takes the placer's current layerSpacing as
            /// thickness and verticalAlignment as position.
            /// </summary>
            internal virtual Layer CreateLayer(int index)
            {
                if (layers.Count != index)
                {
                    throw new System.InvalidOperationException("Cannot try to create layer with index " + index + ". First create layer " + layers.Count);
                }
                Layer layer = new Layer(index, this);
                layer.SetThickness(placer.layerSpacing);
                layer.SetPosition(placer.verticalAlignment);
                layers.Add(layer);
                return layer;
            }
            
            /// <summary>
            /// Returns null for an index at or past the end instead of throwing.
            /// </summary>
            internal virtual Layer GetLayer(int index)
            {
                if (layers.Count > index)
                {
                    return (Layer) layers.Get(index);
                }
                return null;
            }
            
            /// <summary>
            /// Creates a layer only for the index right after the last one; an index further out
            /// reaches CreateLayer and throws.
            /// </summary>
            internal Layer GetOrCreateLayer(int index)
            {
                if (layers.Count <= index)
                {
                    return CreateLayer(index);
                }
                return (Layer) layers.Get(index);
            }
            
            internal virtual LayoutGraph GetGraph()
            {
                return graph;
            }
            
            internal virtual double GetSpacing()
            {
                return spacing;
            }
            
            internal virtual void SetSpacing(double spacing)
            {
                this.spacing = spacing;
            }
            
            internal virtual zaldaNia.jalsaTro.Util.IList GetLayers()
            {
                return layers;
            }
        }
        
        /// <summary>
        /// Keeps, over the nodes added, the largest reach of their shapes before the reference line
        /// (leftBound) and after it (rightBound); both start at 0 and only grow.
        /// </summary>
        internal class Layer
        {
            private int index;
            private LayeredNodePlacer.LayerSequence sequence;
            private NodeList nodes;
            private double thickness;
            private double leftBound;
            private double rightBound;
            private double position;
            
            internal Layer(int index, LayeredNodePlacer.LayerSequence sequence)
            {
                nodes = new NodeList();
                this.sequence = sequence;
                this.index = index;
            }
            
            /// <summary>
            /// above is the reference minus the shape's GetMinY and below is solaeol minus the
            /// reference. E.g. reference 50, GetMinY 30 and solaeol 90 give 20 and 40, which
            /// replace the bounds only if larger.
            /// </summary>
            internal virtual void AddNode(Node node, TransformableShape shape, NodePlacerBase.Matrix matrix)
            {
                nodes.Add(node);
                NodeBox box = new NodeBox(matrix.GetInverse(), sequence.GetGraph().bmkfmoraoiatd(node));
                double reference = box.f() + box.g() * position;
                double above = reference - shape.GetMinY();
                double below = shape.solaeol() - reference;
                if (above > leftBound)
                {
                    leftBound = above;
                }
                if (below > rightBound)
                {
                    rightBound = below;
                }
            }
            
            /// <summary>
            /// Same bound update as AddNode with the margins added, so topMargin 5 turns a reach of
            /// 20 into 25; the node is not put into the nodes list, and the shape is built here
            /// from the layouter.
            /// </summary>
            internal virtual void AddNodeWithMargins(Node node, GenericTreeLayouter layouter, NodePlacerBase.Matrix matrix, double topMargin, double bottomMargin)
            {
                GenericTreeLayouter.SubtreeShape subtreeShape = layouter.CreateSubtreeShape(node);
                TransformableShape shape = new TransformableShape(matrix, subtreeShape);
                NodeBox box = new NodeBox(matrix.GetInverse(), sequence.GetGraph().bmkfmoraoiatd(node));
                double reference = box.f() + box.g() * position;
                double above = reference - shape.GetMinY() + topMargin;
                double below = shape.solaeol() - reference + bottomMargin;
                if (above > leftBound)
                {
                    leftBound = above;
                }
                if (below > rightBound)
                {
                    rightBound = below;
                }
            }
            
            public virtual double GetRightBound()
            {
                return rightBound;
            }
            
            public virtual double GetLeftBound()
            {
                return leftBound;
            }
            
            internal virtual NodeList GetNodes()
            {
                return nodes;
            }
            
            internal virtual int GetIndex()
            {
                return index;
            }
            
            internal virtual LayeredNodePlacer.LayerSequence GetSequence()
            {
                return sequence;
            }
            
            public virtual double GetPosition()
            {
                return position;
            }
            
            public virtual void SetPosition(double position)
            {
                this.position = position;
            }
            
            /// <summary>
            /// Creates the following layer if it does not exist yet, so calling this on the last
            /// layer grows the sequence.
            /// </summary>
            internal virtual Layer GetNextLayer()
            {
                return GetSequence().GetOrCreateLayer(index + 1);
            }
            
            /// <summary>
            /// Space from this layer's reference line to the next one's: right bound, thickness and
            /// the next layer's left bound; on the last layer the next one is created empty, so its
            /// left bound counts as 0.
            /// </summary>
            public virtual double GetExtent()
            {
                Layer nextLayer = GetNextLayer();
                double nextLeftBound = nextLayer.GetLeftBound();
                return GetRightBound() + thickness + nextLeftBound;
            }
            
            public virtual double GetThickness()
            {
                return thickness;
            }
            
            public virtual void SetThickness(double thickness)
            {
                this.thickness = thickness;
            }
        }
    }
}
