using System;
using System.Collections;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Layout.Hierarchic;
using zaldaNia.jalsaTro.Algorithms.Util;

namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
	/// <summary>
	/// The implementing class of the hierarchical layout algorithm.
	/// It assigns layers to the nodes of the graph. The layers are then permutated so
	/// that the total number of edge crossings is reduced. In a final step the coordinates
	/// of the nodes are assigned and the edges are routed.
	/// </summary>
	public class HierarchicLayouter:CoreLayouter2{
		/// <summary>
		/// Holds the data of a layout run that uses the memento support.
		/// </summary>
		internal sealed class LayoutState:ILayeringPhaseController, ILayerCrossingCounter, ILayerBuilder
		{
			internal LayeringCore layeringCore = new LayeringCore();
			internal SequencingCore sequencingCore = new SequencingCore();
			internal LayoutMemento memento;
			internal IDataAccessor nodeIds;
			internal INodeMap layerKey;
			internal IDataAccessor edgeIds;
			internal IEdgeMap reversedEdges;
			internal ILayerCrossingCounter layererRef;
			internal ILayerBuilder layerSequencerRef;
			internal IDataAccessor nodeTypes;
			internal IDataAccessor nodeIndices;
			internal IDataAccessor nodeToEdge;
			internal DoublyLinkedList nodeOrder;
			internal Object layoutData;
			internal bool[] phaseEnabled = new bool[5];

			internal void Initialize(IDataAccessor types, IDataAccessor indices, IDataAccessor edges, ILayerCrossingCounter layerer, DoublyLinkedList order, ILayerBuilder sequencer, IDataAccessor ids, INodeMap layers, IDataAccessor edgeIdProvider, IEdgeMap edgeIdMap)
			{
				nodeToEdge = edges;
				nodeOrder = order;
				nodeIndices = indices;
				nodeTypes = types;
				nodeIds = ids;
				layerKey = layers;
				edgeIds = edgeIdProvider;
				reversedEdges = edgeIdMap;
				layerSequencerRef = sequencer;
				layererRef = layerer;
			}

			internal void SetLayoutData(Object data)
			{
				layoutData = data;
			}

			/// <summary>
			/// Walks the list and returns the value for the first node of normal type, or null if
			/// the list has none.
			/// </summary>
			internal Object ResolveNodeType(NodeList nodes)
			{
				LinkedNode cell = nodes.FirstCell;
				while (cell != null)
				{
					Object info = cell.Info;
					Object type = nodeTypes.Get(info);
					if (type == HierarchicLayouter.NormalNodeType)
					{
						return layeringCore.a(info);
					}
					cell = cell.Previous();
				}
				return null;
			}

			/// <summary>
			/// Nodes without a stored id must be bend nodes tied to an edge with an id; the
			/// generated id combines the bend label, that edge id and the layer's order entry, so
			/// the same bend gets the same id next run. Any other untyped node stops the run.
			/// </summary>
			internal void AssignNodeIds(LayoutGraph graph, INodeMap layer, int maxLayer)
			{
				Object[] order = nodeOrder.ToArray();
				INodeCursor nodeCursor = graph.oqjttplshogij();
				while (nodeCursor.Ok)
				{
					Node node = nodeCursor.Node;
					Object id = nodeIds.Get(node);
					if (id == null)
					{
						Object type = nodeTypes.Get(node);
						if (type == HierarchicLayouter.BendNodeType)
						{
							Edge edge = (Edge)nodeToEdge.Get(node);
							if (edge == null)
							{
								throw new InvalidOperationException("Could not create id for " + node);
							}
							Object edgeId = edgeIds.Get(edge);
							if (edgeId == null)
							{
								throw new InvalidOperationException("No ID stored for " + edge);
							}
							int index = nodeIndices.GetInt(node);
							layerKey.Set(node, ObjectPair.Create(HierarchicLayouter.BendNodeLabel, edgeId, order[index]));
						}
						else
						{
							throw new InvalidOperationException("Could not determine id of node " + node + " [" + type + "]");
						}
					}
					nodeCursor.Next();
				}
				catmolopqhi edgeCursor = graph.ogaojdoselrcr();
				while (edgeCursor.Ok)
				{
					Edge edge = edgeCursor.Edge;
					// Edges without a stored id get one built from the ids of their end nodes, so
					// those nodes must have ids at this point.
					if (edgeIds.Get(edge) == null)
					{
						reversedEdges.Set(edge, ObjectPair.Create(HierarchicLayouter.DummyEdgeLabel, nodeIds.Get(edge.Source), nodeIds.Get(edge.Target)));
					}
					edgeCursor.Next();
				}
			}

			/// <summary> Creates a new object for the memento design pattern</summary>
			/// <returns> a newly created memento instance. </returns>
			public Object CreateMemento()
			{
				return new LayoutMemento();
			}

			/// <summary>
			/// Get the memento..
			/// </summary>
			public Object Memento
			{
				get
				{
					return memento;
				}
				set
				{
					// Values of any other type are ignored silently and the previous memento
					// stays.
					if (value == null || value is LayoutMemento)
					{
						memento = (LayoutMemento) value;
					}
				}
			}

			/// <summary>
			/// Determines whether a certain algorithm phase will use the memento interface or not.
			/// </summary>
			/// <returns>true if and only if the specified phase will use the memento object.</returns>
			/// <param name="phase">The phase to query if the memento interface should be used by it.</param>
			public bool IsPhaseEnabled(LayoutPhase phase)
			{
				// The phase value is used as an index into a five element array, so phases outside
				// 0 to 4 throw.
				return phaseEnabled[(int) phase];
			}

			/// <summary>
			/// Configures the algorithm to use or not use the memento support in a specific algorithm phase.
			/// </summary>
			/// <param name="phase">The phase to configure for memento interface support</param>
			/// <param name="useMemento">
			/// if <code>true</code> the phase will use the memento interface.
			/// </param>
			public void SetPhaseEnabled(LayoutPhase phase, bool useMemento)
			{
				phaseEnabled[(int) phase] = useMemento;
			}

			/// <summary>
			/// Both branches differ only in the flag passed to the layering core before the run.
			/// </summary>
			public int ApplyGivenLayers(LayoutGraph g, INodeMap layer, EdgeList reversedEdges)
			{
				LayeringCore wrappingLayerer = layeringCore;
				wrappingLayerer.a(layererRef, nodeIds, edgeIds, layoutData);
				int li;
				if (! IsPhaseEnabled(LayoutPhase.Layering))
				{
					layeringCore.a(true);
					wrappingLayerer.c(memento);
					li = wrappingLayerer.ApplyGivenLayers(g, layer, reversedEdges);
					wrappingLayerer.d(memento);
				}
				else
				{
					layeringCore.a(false);
					wrappingLayerer.c(memento);
					li = wrappingLayerer.ApplyGivenLayers(g, layer, reversedEdges);
					wrappingLayerer.d(memento);
				}
				// Records one order entry per layer, taken from the first node met in that layer,
				// and replaces the previous order with these in layer index order.
				object[] array = new object[li];
				for (INodeCursor cursor = g.oqjttplshogij(); cursor.Ok; cursor.Next())
				{
					Node node = cursor.Node;
					int key = layer.GetInt(node);
					if (array[key] == null)
					{
						array[key] = layeringCore.a((object) node);
					}
				}
				nodeOrder.Clear();
				for (int index = 0; index < li; index++)
				{
					nodeOrder.AddLast(array[index]);
				}
				return li;
			}

			/// <summary>
			/// Node ids must be completed before sequencing, since the sequencing core reads them.
			/// </summary>
			public NodeList[] SequenceLayers(LayoutGraph g, INodeMap layerID, int maxLayer)
			{
				AssignNodeIds(g, layerID, maxLayer);
				sequencingCore.a(layerSequencerRef, nodeIds);
				if (! IsPhaseEnabled(LayoutPhase.Sequencing))
				{
					sequencingCore.a(true);
					sequencingCore.a((object) memento);
					NodeList[] result = sequencingCore.SequenceLayers(g, layerID, maxLayer);
					sequencingCore.b(memento);
					return result;
				}
				else
				{
					sequencingCore.a(false);
					sequencingCore.a((object) memento);
					NodeList[] result = sequencingCore.SequenceLayers(g, layerID, maxLayer);
					sequencingCore.b(memento);
					return result;
				}
			}

			/// <summary>
			/// Clears all internal data after the layout algorithm has been run.
			/// </summary>
			public void Reset()
			{
				edgeIds = null;
				nodeToEdge = null;
				nodeTypes = null;
				reversedEdges = null;
				nodeIds = null;
				layerKey = null;
				layererRef = null;
				layerSequencerRef = null;
				layeringCore = null;
				sequencingCore = null;
				memento = null;
			}
		}
		
		private sbyte edgeRouting;
		private long startTime;
		private bool optimizePortConstraints = false;
		private ILayerCrossingCounter layerer;
		private ILayerBuilder layerSequencer;
		private kjfongg drawer;
		private EdgeSplitter splitter;
		private long maximalDuration = 2147483647;
		private bool removeFalseCrossings = true;
		private int bendReductionThreshold = 1;
		private bool optimizeSameLayerEdgeRouting = true;
		private double minimalLayerDistance = 40;
		private double minimalNodeDistance = 20;
		private double minimalEdgeDistance = 10;
		private double minimalMultiEdgeDistance = 10;
		private double minimalFirstSegmentLength = 20;
		private HierarchicLayouter.LayoutState layoutState;
		/// <summary> 
		/// Creates a <see cref="HierarchicLayouter" />
		/// with the following settings:
		/// <code>ParallelEdgeLayouterEnabled = false;
		/// SelfLoopLayouterEnabled = false;
		/// ComponentLayouterEnabled = true;
		/// 
		/// layer sequencer: new ClassicLayerSequencer();
		/// splitter: new DefaultEdgeSplitter();
		/// LayeringMode = LayeringStrategy.HierarchicalTightTree;
		/// CoordinateAssignment = RankingStrategy.LinearSegments;
		/// </code>
		/// </summary>
		public HierarchicLayouter()
		{
			this.ParallelEdgeLayouterEnabled = false;
			this.SelfLoopLayouterEnabled = false;
			this.ComponentLayouterEnabled = true;

			layerSequencer = new ClassicLayerSequencer();
			splitter = new DefaultEdgeSplitter();

			LayeringMode = LayeringStrategy.HierarchicalTightTree;
			CoordinateAssignment = RankingStrategy.LinearSegments;
		}
		
		/// <summary>
		/// Specifies the routing style to be used for edge routing.
		/// </summary>
		public virtual EdgeRouting Orientation
		{
			get
			{
				return (EdgeRouting) this.edgeRouting;
			}
			set
			{
				this.edgeRouting = (sbyte) value;
			}
		}
		
		/// <summary>
		/// Specifies whether the placement of connector (port) elements relative
		/// to the node border should be respected during the layout.
		/// Default (disabled).
		/// </summary>
		public virtual bool OptimizePortConstraints
		{
			set
			{
				this.optimizePortConstraints = value;
			}
			get
			{
				return optimizePortConstraints;
			}
		}

		/// <summary>
		/// Returns the optimize same layer routing setting.
		/// </summary>
		public virtual bool OptimizeSameLayerEdgeRouting
		{
			get
			{
				return optimizeSameLayerEdgeRouting;
			}
			set
			{
				optimizeSameLayerEdgeRouting = value;
			}
		}

		/// <summary>
		/// Specifies the drawing style that is used to assign the node coordinates.
		/// </summary>
		public virtual RankingStrategy CoordinateAssignment
		{
			set
			{
				Logger.Log(this, "Set Layout style: " + (sbyte) value);
				switch (value)
				{
					case RankingStrategy.Pendulum:
						this.drawer = new NodeAligner();
						break;
					case RankingStrategy.LinearSegments:
						this.drawer = new BrandesKopfCoordinateAssigner();
						break;
					case RankingStrategy.Tree:
						this.drawer = new TreeDrawer();
						break;
					case RankingStrategy.Polyline:
						this.drawer = new PolylineDrawer();
						break;
					case RankingStrategy.Simplex:
						this.drawer = new SimplexNodePlacer();
						break;
					case RankingStrategy.MedianSimplex:
						this.drawer = new DummyNodeDrawer(new SimplexNodePlacer());
						break;
					default:
						this.drawer = new BrandesKopfCoordinateAssigner();
						break;
				}
			}
			get
			{
				kjfongg drawer = Drawer;
				if (drawer is PolylineDrawer)
				{
					return RankingStrategy.Polyline;
				}
				if (drawer is BrandesKopfCoordinateAssigner)
				{
					return RankingStrategy.LinearSegments;
				}
				if (drawer is TreeDrawer)
				{
					return RankingStrategy.Tree;
				}
				if (drawer is NodeAligner)
				{
					return RankingStrategy.Pendulum;
				}
				if (drawer is SimplexNodePlacer)
				{
					return RankingStrategy.Simplex;
				}
				if (drawer is DummyNodeDrawer)
				{
					if (((DummyNodeDrawer) drawer).drawerDelegate is SimplexNodePlacer)
					{
						return RankingStrategy.MedianSimplex;
					}
				}

				// A drawer not built by this setter reports -1, which matches no strategy.
				return (RankingStrategy) (-1);
			}
		}

		/// <summary> Specifies the layering strategy of the layouter.</summary>
		public virtual LayeringStrategy LayeringMode
		{
			set
			{
				TopologicalLayerer tightTree = null;
				switch (value)
				{
					case LayeringStrategy.Bfs:
						this.layerer = new CoreNodeLayerer();
						break;
					case LayeringStrategy.HierarchicalDownshift:
						tightTree = new TopologicalLayerer();
						tightTree.gpmoasarameat = gpmoasarameat.DownShift;
						this.layerer = tightTree;
						break;
					case LayeringStrategy.HierarchicalTopmost:
						tightTree = new TopologicalLayerer();
						tightTree.gpmoasarameat = gpmoasarameat.NoReranking;
						this.layerer = tightTree;
						break;
					case LayeringStrategy.UserDefined:
						this.layerer = new GivenLayersLayerer();
						break;
					case LayeringStrategy.FromSketch:
						this.layerer = new NodeSizeLayerer();
						break;
					case LayeringStrategy.HierarchicalTightTree:
						tightTree = new TopologicalLayerer();
						tightTree.gpmoasarameat = gpmoasarameat.TightTree;
						this.layerer = tightTree;
						break;
					case LayeringStrategy.HierarchicalOptimal:
						this.layerer = new AcyclicLayerer();
						break;
					default:
						// Unknown strategies throw and leave the previous layerer in place.
						throw new System.ArgumentException("layeringStrategy " + (sbyte) value + " unknown.");
				}
			}
			get
			{
				ILayerCrossingCounter la = Layerer;
				if (la is TopologicalLayerer)
				{
					switch (((TopologicalLayerer) la).gpmoasarameat)
					{
						case gpmoasarameat.NoReranking:
							return LayeringStrategy.HierarchicalTopmost;
						case gpmoasarameat.DownShift:
							return LayeringStrategy.HierarchicalDownshift;
						case gpmoasarameat.TightTree:
							return LayeringStrategy.HierarchicalTightTree;
						default:
							return LayeringStrategy.Unknown;
					}
				}
				if (la is AcyclicLayerer)
				{
					return LayeringStrategy.HierarchicalOptimal;
				}
				if (la is NodeSizeLayerer)
				{
					return LayeringStrategy.FromSketch;
				}
				if (la is GivenLayersLayerer)
				{
					return LayeringStrategy.UserDefined;
				}
				if (la is CoreNodeLayerer)
				{
					return LayeringStrategy.Bfs;
				}
				return LayeringStrategy.Unknown;
			}
		}

		/// <summary>
		/// Returns the layering strategy used by HierarchicLayouter.
		/// </summary>
		public virtual ILayerCrossingCounter Layerer
		{
			get
			{
				return this.layerer;
			}
			set
			{
				this.layerer = value;
			}
		}

		/// <summary>
		/// Returns the layer sequencer used by HierarchicLayouter.
		/// </summary>
		public virtual ILayerBuilder LayerSequencer
		{
			get
			{
				return this.layerSequencer;
			}
			set
			{
				this.layerSequencer = value;
			}
		}

		/// <summary>
		/// Specifies the drawer that assigns the node coordinates.
		/// </summary>
		public virtual kjfongg Drawer
		{
			get
			{
				return this.drawer;
			}
			// Setting a drawer pushes the stored node and layer distances into it, so a new drawer
			// starts with the current settings.
			set
			{
				this.drawer = value;
				this.drawer.MinimalNodeDistance = this.minimalNodeDistance;
				this.drawer.MinimalLayerDistance = minimalLayerDistance;
			}
		}

		/// <summary> 
		/// Gets the actual layer structure splitter.
		/// <see cref="HierarchicLayouter.SetSplitter(zaldaNia.jalsaTro.Layout.Hierarchic.EdgeSplitter)" />
		/// </summary>
		/// <returns> The actual layer structure splitter. </returns>
		internal virtual EdgeSplitter GetSplitter()
		{
			return this.splitter;
		}

		/// <summary>
		/// Specifies the layer structure splitter used by this layouter.
		/// </summary>
		/// <param name="splitter">the layer structure splitter to use</param>
		internal virtual void SetSplitter(EdgeSplitter splitter)
		{
			this.splitter = splitter;
		}

		/// <summary> 
		/// Specifies the minimal required distance between two adjacent nodes.
		/// 
		/// <p> Default: 20 </p>
		/// </summary>
		/// <returns> the minimal required node distance </returns>
		public virtual double MinimalNodeDistance
		{
			get
			{
				return this.minimalNodeDistance;
			}
			set
			{
				this.minimalNodeDistance = value;
				// The drawer must be set before any distance setter, since they write through to
				// it.
				this.drawer.MinimalNodeDistance = value;
			}
		}

		/// <summary>
		/// Returns the minimal distance between edges and nodes.
		/// </summary>
		/// <returns> The minimal distance between edges and nodes. </returns>
		public virtual double MinimalEdgeDistance
		{
			get
			{
				return minimalEdgeDistance;
			}
			set
			{
				minimalEdgeDistance = value;
				this.drawer.MinimalEdgeDistance = value;
			}
		}

		/// <summary> 
		/// Returns the minimal required distance between two adjacent layers of the graph.
		/// 
		/// default: 40
		/// </summary>
		public virtual double MinimalLayerDistance
		{
			get
			{
				return minimalLayerDistance;
			}
			set
			{
				this.minimalLayerDistance = value;
				this.drawer.MinimalLayerDistance = value;
			}
		}

		/// <summary> 
		/// Specifies the minimal distance for the first or last
		/// segment of a hierarchic edge in order to achieve clean
		/// orthogonal drawings for orthogonal edge router.
		/// default: 20
		/// </summary>
		public virtual double MinimalFirstSegmentLength
		{
			get
			{
				return this.minimalFirstSegmentLength;
			}
			set
			{
				this.minimalFirstSegmentLength = value;
			}
		}

		/// <summary> Specifies if the layout algorithm removes false crossings (temporarily) before
		/// computing the final node coordinates. False crossings result from edges
		/// entering or leaving a node at the same side in different orders in the linear
		/// node ordering of two adjacent layers.
		/// Default is true.
		/// </summary>
		public virtual bool RemoveFalseCrossings
		{
			get
			{
				return removeFalseCrossings;
			}
			set
			{
				removeFalseCrossings = value;
			}
		}

		/// <summary> The maximal time in milliseconds to run this algorithm.
		/// This is not a strict deadline, so the actual run time of the
		/// algorithm may exceed this value.
		/// </summary>
		public virtual long MaximalDuration
		{
			get
			{
				return this.maximalDuration;
			}
			set
			{
				this.maximalDuration = value;
			}
		}

		/// <summary> 
		/// Specifies the maximal horizontal deviation of a bend from the line through
		/// its neighbouring points up to which the bend is removed when the bends
		/// of the edges are reduced after the layout.
		/// Default: 1
		/// </summary>
		public virtual int BendReductionThreshold
		{
			get
			{
				return this.bendReductionThreshold;
			}
			set
			{
				this.bendReductionThreshold = value;
			}
		}

		/// <summary>
		/// This layouter can handle all graphs.
		/// </summary>
		/// <returns> true.
		/// </returns>
		public override bool CanLayout(LayoutGraph graph)
		{
			return true;
		}

		internal static readonly Object NodeTypeMapKey= "y.layout.hierarchic.HierarchicLayouter.NODE_TYPE_MAP_KEY";
		internal static readonly Object NormalNodeType= "y.layout.hierarchic.HierarchicLayouter.NORMAL_NODE_TYPE";

		internal static readonly Object BendNodeType= "y.layout.hierarchic.HierarchicLayouter.BEND_NODE_TYPE";

		internal static readonly Object DummyNodeType= "y.layout.hierarchic.HierarchicLayouter.DUMMY_NODE_TYPE";

		internal static readonly Object LabelNodeType= "y.layout.hierarchic.HierarchicLayouter.LABEL_NODE_TYPE";

		internal static readonly Object SameLayerDummyType= "y.layout.hierarchic.HierarchicLayouter.SAME_LAYER_DUMMY_TYPE";

		internal static readonly String BendNodeLabel="BendNode";

		internal static readonly String DummyEdgeLabel="DummyEdge";

		/// <summary>
		/// Performs the actual layout algorithm on the input graph: layering, sequencing of the layers,
		/// coordinate assignment and edge routing.
		/// </summary>
		public override void DoLayout(LayoutGraph g)
		{
			startTime = NumericHelper.d();

			tfbdsorste.seiqaroddn(g, false);

			INodeMap layerIds = g.ekaggqcndrslh();
			INodeMap dummyMap = g.ekaggqcndrslh();
			INodeMap createdNodeTypes = null;
			IDataAccessor nodeTypes = g.ibgjntbabpkspnk(NodeTypeMapKey);

			// When no node types are bound, every node is marked normal in a temporary map that is
			// removed again at the end of the run.
			if (nodeTypes == null)
			{
				nodeTypes = createdNodeTypes = g.ekaggqcndrslh();
				g.jbdmqjojorqbgle(NodeTypeMapKey, createdNodeTypes);
				INodeCursor added = g.oqjttplshogij();
				while (added.Ok)
				{
					createdNodeTypes.Set(added.Node, NormalNodeType);
					added.Next();
				}
			}

			DoublyLinkedList layerOrder = new DoublyLinkedList();
			INodeMap nodeIdMap = null;
			IEdgeMap edgeIdMap = null;
			DataProviderWrapper nodeIdWrapper = null;
			DataProviderWrapper edgeIdWrapper = null;
			IEdgeMap reversedEdgeMap = null;
			try
			{

			// Stable ids require both node and edge id providers; a missing one stops the run
			// before the id maps are created.
			if (this.layoutState != null)
			{
				if (g.ibgjntbabpkspnk(DataProviderKeys2.NodeIdDpKey) == null)
				{
					throw new System.InvalidOperationException("No DataProvider " + DataProviderKeys2.NodeIdDpKey + " bound to graph!");
				}
				if (g.ibgjntbabpkspnk(DataProviderKeys2.EdgeIdDpKey) == null)
				{
					throw new System.InvalidOperationException("No DataProvider " + DataProviderKeys2.EdgeIdDpKey + " bound to graph!");
				}
				nodeIdMap = g.ekaggqcndrslh();
				edgeIdMap = g.fofokjmrpfmkb();
				nodeIdWrapper = new DataProviderWrapper(nodeIdMap, g, DataProviderKeys2.NodeIdDpKey);
				edgeIdWrapper = new DataProviderWrapper(edgeIdMap, g, DataProviderKeys2.EdgeIdDpKey);
				this.layoutState.Initialize(nodeTypes, layerIds, dummyMap, this.layerer, layerOrder, this.layerSequencer, (IDataAccessor) nodeIdWrapper, nodeIdMap, (IDataAccessor) edgeIdWrapper, edgeIdMap);
			}

			reversedEdgeMap = g.fofokjmrpfmkb();
			EdgeList reversedEdges = new EdgeList();
			PortRouter portRouter = new PortRouter(g, layerIds, dummyMap, reversedEdgeMap);
			portRouter.b(true);
			PostProcessor postProcessor = new PostProcessor(g, layerIds, dummyMap, reversedEdgeMap, layerOrder);
			postProcessor.d(this.optimizePortConstraints);
			postProcessor.b(this.optimizeSameLayerEdgeRouting);
			if (nodeIdMap != null)
			{
				postProcessor.a(nodeIdMap, (IDataAccessor) nodeIdWrapper, edgeIdMap, (IDataAccessor) edgeIdWrapper);
			}

			bool orthogonal = this.Orientation == EdgeRouting.Orthogonal;
			postProcessor.a(orthogonal);
			postProcessor.b(MinimalEdgeDistance);
			postProcessor.a(MinimalFirstSegmentLength);
			postProcessor.d(this.minimalLayerDistance);
			// The drawer gets a layer distance of 0 because the post processor received the real
			// minimal layer distance above and applies it itself.
			this.drawer.MinimalLayerDistance = 0.0;

			this.drawer.MinimalNodeDistance = this.minimalNodeDistance;
			this.drawer.MinimalEdgeDistance = this.minimalEdgeDistance;
			this.drawer.MinimalMultiEdgeDistance = this.minimalMultiEdgeDistance;
			this.drawer.DummyMap = dummyMap;
			postProcessor.g();

			int layerCount;
			// The memento path is used when layering is enabled for it or when a memento is
			// already set; otherwise the plain layerer runs and each layer is given a placeholder
			// order entry named by its index.
			if (this.layoutState != null && (this.layoutState.IsPhaseEnabled(LayoutPhase.Layering) || this.layoutState.Memento != null))
			{
				layerCount = this.layoutState.ApplyGivenLayers(g, layerIds, reversedEdges);
			}
			else
			{
				layerCount = this.layerer.ApplyGivenLayers(g, layerIds, reversedEdges);
				for (int layer = 0; layer < layerCount; layer++)
				{
					layerOrder.Add("LayerID" + layer);
				}
			}

			// Edges the layerer reversed are flagged in the edge map so the post processor and
			// port router can see which edges point against the layering.
			for (LinkedNode cell = reversedEdges.FirstCell; cell != null; cell = cell.Previous())
			{
				reversedEdgeMap.SetBool(cell.Info, true);
			}

			// Each of these steps may add layers, so the layer count is updated from every call
			// and must be passed on in this order.
			layerCount = postProcessor.a(layerCount, reversedEdges);
			layerCount = postProcessor.c(layerCount);
			this.splitter.la(g, layerIds, dummyMap);
			layerCount = postProcessor.b(layerCount);
			layerCount = postProcessor.d(layerCount);

			// The time budget for the sequencer is what is left of MaximalDuration after layering,
			// measured from the start of DoLayout.
			if (LayerSequencer is ClassicLayerSequencer)
			{
				ClassicLayerSequencer nodeByNodeSequencer = (ClassicLayerSequencer) LayerSequencer;
				nodeByNodeSequencer.RemoveFalseCrossings = removeFalseCrossings;
				long elapsed = NumericHelper.d() - startTime;
				nodeByNodeSequencer.MaximalDuration = this.maximalDuration - elapsed;
			}

			NodeList[] layers = SequenceLayers(g, layerIds, layerCount);
			layers = postProcessor.d(layers);
			layers = portRouter.a(layers);
			layers = postProcessor.a(layers);
			this.drawer.DoLayout(g, layers, layerIds);
			layers = postProcessor.b(layers);
			postProcessor.c(layers);
			portRouter.b(postProcessor.j());
			postProcessor.o();
			this.splitter.lc(g, layerIds, dummyMap);
			postProcessor.i();

			// Bends are reduced before reversed edges are restored, so the bend test runs on paths
			// in the layering direction.
			this.ReduceBends(g);
			this.RestoreReversedEdges(g, reversedEdges);

			postProcessor.p();
			portRouter.c();
			}
			finally
			{
				// Every map created for this run is disposed here, also when a step throws; the id
				// wrappers are refreshed first so stored ids reflect the final graph.
				if (nodeIdWrapper != null)
				{
					nodeIdWrapper.Refresh();
				}
				if (edgeIdWrapper != null)
				{
					edgeIdWrapper.Refresh();
				}
				if (createdNodeTypes != null)
				{
					g.qnrdpottoepjanmomc(NodeTypeMapKey);
					g.olrqiaqbmqbflh(createdNodeTypes);
				}
				if (nodeIdMap != null)
				{
					g.olrqiaqbmqbflh(nodeIdMap);
				}
				if (edgeIdMap != null)
				{
					g.kagbbnmlmefgkl(edgeIdMap);
				}
				if (reversedEdgeMap != null)
				{
					g.kagbbnmlmefgkl(reversedEdgeMap);
				}
				g.olrqiaqbmqbflh(dummyMap);
				g.olrqiaqbmqbflh(layerIds);
			}
		}

		/// <summary> executes the sequence step of the hierarchical framework.</summary>
		protected virtual NodeList[] SequenceLayers(LayoutGraph g, INodeMap LayerKey, int maxLayer)
		{
			// The memento path is taken when sequencing is enabled for it or a memento exists,
			// mirroring the layering choice in DoLayout.
			if (this.layoutState != null)
			{
				if (this.layoutState.IsPhaseEnabled(LayoutPhase.Sequencing))
				{
					return this.layoutState.SequenceLayers(g, LayerKey, maxLayer);
				}
				else if (this.layoutState.Memento != null)
				{
					return this.layoutState.SequenceLayers(g, LayerKey, maxLayer);
				}
			}
			return layerSequencer.SequenceLayers(g, LayerKey, maxLayer);
		}

		internal static INodeMap GetNodeTypeMapKey(Graph g)
		{
			return (INodeMap) g.ibgjntbabpkspnk(NodeTypeMapKey);
		}

		internal static object DetermineNodeType(NodeList nodes, IDataAccessor nodeTypes)
		{
			int unknownCount = 0;
			int normalCount = 0;
			int labelCount = 0;
			int dummyCount = 0;
			int bendCount = 0;
			int total = 0;

			for (LinkedNode cell = nodes.FirstCell; cell != null; cell = cell.Previous())
			{
				object type = nodeTypes.Get(cell.Info);
				if (type == null)
				{
					unknownCount++;
				}
				else if (type == NormalNodeType)
				{
					normalCount++;
				}
				else if (type == DummyNodeType)
				{
					dummyCount++;
				}
				else if (type == BendNodeType)
				{
					bendCount++;
				}
				else if (type == LabelNodeType)
				{
					labelCount++;
				}
				total++;
			}

			// A layer whose nodes all lack a type counts as normal; untyped nodes are then left
			// out of the comparisons below.
			if (total == unknownCount)
			{
				return NormalNodeType;
			}
			total -= unknownCount;
			if (total == labelCount)
			{
				return LabelNodeType;
			}
			if (total == bendCount)
			{
				return BendNodeType;
			}
			// Label and bend nodes mixed together count as bend; a layer with normal nodes among
			// bend and label nodes counts as normal.
			if (total == labelCount + bendCount)
			{
				return BendNodeType;
			}
			if (total == dummyCount + bendCount)
			{
				return DummyNodeType;
			}
			if (total == normalCount + bendCount + labelCount)
			{
				return NormalNodeType;
			}
			// Any remaining mix that holds a dummy node counts as dummy; everything else counts as
			// normal.
			if (dummyCount > 0)
			{
				return DummyNodeType;
			}
			return NormalNodeType;
		}

		private void RestoreReversedEdges(LayoutGraph graph, EdgeList reversedEdges)
		{
			catmolopqhi edgeCursor = reversedEdges.Edges();
			while (edgeCursor.Ok)
			{
				Edge edge = edgeCursor.Edge;
				// The end points are captured before the edge is reversed so they can be put back
				// at the ends where they belong after the path is flipped.
				Point2D sourcePoint = graph.oseimpqprtkiionla(edge);
				Point2D targetPoint = graph.qhnipfhnthllolqhk(edge);

				graph.habqancgfsp(edge);

				PointPath path = graph.gcgddbicp(edge);

				// The stored path is written back in reverse so it still runs from the new source
				// to the new target.
				graph.ddgfpnigc(edge, path.Reversed());
				graph.rhrjtarpapmldpbbf(edge, sourcePoint);
				graph.bgtrqgshfprimnqfe(edge, targetPoint);
				edgeCursor.Next();
			}
		}

		private void ReduceBends(LayoutGraph graph)
		{
			catmolopqhi edgeCursor = graph.ogaojdoselrcr();
			while (edgeCursor.Ok)
			{
				Edge edge = edgeCursor.Edge;
				dlnsbikeset bends = graph.crtmisllq(edge);
				if (bends.GetPointCount() > 0)
				{
					// The list is sized for the existing bend count since it can never exceed it.
					zaldaNia.jalsaTro.Util.IList kept = new FrameList(bends.GetPointCount());
					PointPath path = graph.GetPath(edge);
					keinrga pointCursor = path.Cursor();
					// The first point of the path is the source end and is never added to the kept
					// list; with no bends the path would still hold two points.
					Point2D current = (Point2D) pointCursor.Current;
					pointCursor.Next();
					double lastX = current.X;
					double lastY = current.Y;
					if (pointCursor.Ok)
					{
						current = (Point2D) pointCursor.Current;
						double currentX = current.X;
						double currentY = current.Y;
						pointCursor.Next();
						while (pointCursor.Ok)
						{
							Point2D next = (Point2D) pointCursor.Current;
							double nextX = next.X;
							double nextY = next.Y;
							// Estimates the x where the line from the last kept point to the next
							// point passes at the current point's y, and keeps the current bend
							// only if its x differs by more than BendReductionThreshold. Example:
							// last (0,0), next (10,20), current at y 10 gives an expected x of 5,
							// so with the default threshold 1 a bend at x 7 is kept and one at x
							// 5.5 is dropped.
							double expectedX = (lastX - nextX) * (currentY - nextY) / (lastY - nextY) + nextX;
							if (System.Math.Abs(expectedX - currentX) > this.bendReductionThreshold)
							{
								kept.Add(current);
								// The reference point only advances to a kept bend, so a run of
								// dropped bends is measured against the same earlier point.
								lastX = currentX;
								lastY = currentY;
							}
							current = next;
							currentX = nextX;
							currentY = nextY;
							pointCursor.Next();
						}
					}
					// Bends are rewritten only when at least one was dropped; the kept points keep
					// their original order.
					if (kept.Count < bends.GetPointCount())
					{
						bends.ClearPoints();
						for (int index = 0; index < kept.Count; index++)
						{
							Point2D point = (Point2D) kept.Get(index);
							bends.AddPoint(point.XValue, point.YValue);
						}
					}
				}
				edgeCursor.Next();
			}
		}
		/// <summary>
		/// Get the memento support..
		/// </summary>
		public virtual ILayeringPhaseController MementoSupport
		{
			// Reading this property creates the state object, which turns on the id checks in
			// DoLayout.
			get
			{
				if (this.layoutState == null)
				{
					this.layoutState = new HierarchicLayouter.LayoutState();
				}
				return this.layoutState;
			}
		}

		internal virtual bool HasMementoState()
		{
			return this.layoutState != null && this.MementoSupport.Memento != null;
		}

		/// <summary>
		/// Clears all internal data after the layout algorithm has been run if the 
		/// memento support has been used.
		/// </summary>
		public virtual void ClearMementoState()
		{
			// After this, the next read of MementoSupport starts with a fresh state and all phases
			// disabled.
			if (this.layoutState != null)
			{
				this.layoutState.Reset();
				this.layoutState = null;
			}
		}
	}
	
}
