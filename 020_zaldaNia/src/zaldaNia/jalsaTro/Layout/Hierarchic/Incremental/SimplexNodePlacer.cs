/*
 * Assigns y coordinates to whole layers and x coordinates to the nodes inside each layer of a
 * layered drawing. ArrangeLayers either stacks the layers top to bottom, or fixes layers that hold
 * exact-coordinate nodes at their sketch y and spreads the other layers around them.
 * ArrangeNodesWithDistances turns spacing, lane, group, proxy and edge-straightness demands into
 * an auxiliary graph of weighted minimum-length edges. It solves that graph with
 * NetworkSimplexRanking and maps the integer ranks back to x by dividing by CoordinateScale. The
 * fields currentData and distanceCalculator are set at the start of that call and cleared at its
 * end, so the helpers that read them only work during it.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	using System;

	using DataMap = zaldaNia.jalsaTro.Util.DataMap;
	using DoublyLinkedList = zaldaNia.jalsaTro.Algorithms.DoublyLinkedList;
	using Edge = zaldaNia.jalsaTro.Algorithms.Edge;
	using EdgeList = zaldaNia.jalsaTro.Algorithms.EdgeList;
	using Graph = zaldaNia.jalsaTro.Algorithms.Graph;
	using GraphColoring = zaldaNia.jalsaTro.Algorithms.GraphColoring;
	using ICursor = zaldaNia.jalsaTro.Algorithms.ICursor;
	using IDataAccessor = zaldaNia.jalsaTro.Algorithms.IDataAccessor;
	using IEdgeCursor = zaldaNia.jalsaTro.Algorithms.IEdgeCursor;
	using IEdgeMap = zaldaNia.jalsaTro.Algorithms.IEdgeMap;
	using IList = zaldaNia.jalsaTro.Util.IList;
	using INodeCursor = zaldaNia.jalsaTro.Algorithms.INodeCursor;
	using INodeMap = zaldaNia.jalsaTro.Algorithms.INodeMap;
	using LinkedNode = zaldaNia.jalsaTro.Algorithms.LinkedNode;
	using MapFactory = zaldaNia.jalsaTro.Algorithms.Util.MapFactory;
	using NetworkSimplexRanking = zaldaNia.jalsaTro.Algorithms.NetworkSimplexRanking;
	using Node = zaldaNia.jalsaTro.Algorithms.Node;
	using NodeList = zaldaNia.jalsaTro.Algorithms.NodeList;
	using NodeSet = zaldaNia.jalsaTro.Algorithms.NodeSet;
	using HashMapping = zaldaNia.jalsaTro.Util.HashMapping;
	using Point2D = zaldaNia.jalsaTro.Algorithms.Geometry.Point2D;
	using RectangleD = zaldaNia.jalsaTro.Algorithms.Geometry.RectangleD;
	using SortHelper = zaldaNia.jalsaTro.Algorithms.Util.SortHelper;

	/// <summary>
	/// Places the nodes within their layers using a network simplex based optimization
	/// and assigns the coordinates of the layers.
	/// </summary>
	public class SimplexNodePlacer : ILayerPlacer
	{
		/// <summary>
		/// Minimum gap per port that StraightenSegments demands before it moves an end point. The
		/// gap to the last anchor must exceed 3 times (pending group size + 1), and the room to the
		/// node's right edge must exceed 3 times (remaining ports + 1).
		/// </summary>
		private const double MinPortDistance = 3d;
		/// <summary>
		/// Together with WeightThreshold, this caps auxiliary weights before the simplex runs. If
		/// the heaviest weight exceeds 20000, every weight of at least 1000 becomes weight / (max /
		/// 19000) + 1000. For example, a maximum of 100000 gives divisor 5, so 50000 becomes 11000
		/// and 100000 becomes 21000.
		/// </summary>
		private const int MaxWeight = 20000;
		private const int WeightThreshold = 1000;
		/// <summary>
		/// Factor that turns double distances into the integer minimum lengths the simplex needs,
		/// rounded or ceiled. The ranks are divided by it again afterwards, or by twice it in bary
		/// center mode because two rank sets are summed there. For example, a distance of 10.5
		/// becomes 26460.
		/// </summary>
		private const int CoordinateScale = 2520;

		/// <summary>
		/// This field and currentData are assigned at the start of ArrangeNodesWithDistances and
		/// set to null at its end. GetNodeDistance, the position comparers, AssignLaneIndices and
		/// FindIndependentSegments read them, so calling those outside that method finds them null.
		/// </summary>
		private ISequenceCostProvider distanceCalculator;
		private IItemDataProvider currentData;
		private bool baryCenterMode;
		private double defaultLayerHeight;
		private double swimLaneCrossingWeight;
		/// <summary>
		/// Holds the ReductionLevel as an int. Only the value 1 changes behaviour: it gives the
		/// group width constraints twice the summed weight of all other auxiliary edges.
		/// </summary>
		private int groupCompactionStrategy;
		private bool horizontalCompaction;
		private bool breakLongSegments;
		private bool straightenEdges;

		/// <summary>
		/// Weight of segments between two bend nodes when swim lanes exist. bendWeight takes its
		/// place when there are no lanes, so lanes make bend chains much easier to kink.
		/// </summary>
		private int laneBendWeight = 800;
		private int bendWeight = 16000;
		/// <summary>
		/// Weight of the two edges that tie each exact-sequence node to the shared anchor node at
		/// its sketch x. It is large so the solver keeps those nodes close to their coordinates
		/// even after compression.
		/// </summary>
		private int exactPlacementWeight = 32000;
		/// <summary>
		/// Base pull of every graph edge on its endpoints. Odd-degree nodes add four times this
		/// value to their middle edge.
		/// </summary>
		private int defaultEdgeWeight = 40;
		/// <summary>
		/// Multiplied by each lane's tightness to weight the constraint that spans the lane, so
		/// tighter lanes are pulled narrower.
		/// </summary>
		private int laneTightnessWeight = 16000;
		/// <summary>
		/// Used when a node has no owner settings. A value of 0.5 centres the node vertically in
		/// the spare height of its layer.
		/// </summary>
		private double defaultLayerAlignment = 0.5;
		private bool fromSketchSequenceAssignment = true;
		private bool fromSketchLayerAssignment = true;
		private bool exactPlacementEnforced = true;
		/// <summary>
		/// Time budget in milliseconds. The remaining part is passed to each simplex run, and the
		/// full value is compared against the edge count to decide whether bend reduction runs.
		/// </summary>
		private long maximalDuration = long.MaxValue;
		private bool bendReductionEnabled = true;

		public SimplexNodePlacer()
		{
		}

		/// <summary>
		/// Gets or sets whether segments of bend chains should be reduced.
		/// By default this property is <c>true</c>.
		/// </summary>
		public virtual bool BendReductionEnabled
		{
			get { return bendReductionEnabled; }
			set { this.bendReductionEnabled = value; }
		}

		/// <summary>
		/// Gets or sets whether the overall width of the drawing should be strongly minimized.
		/// By default this property is <c>false</c>.
		/// </summary>
		public virtual bool HorizontalCompaction
		{
			get { return horizontalCompaction; }
			set { this.horizontalCompaction = value; }
		}

		/// <summary>
		/// Gets or sets whether edges should be straightened after the placement.
		/// By default this property is <c>false</c>.
		/// </summary>
		public virtual bool StraightenEdges
		{
			get { return straightenEdges; }
			set { this.straightenEdges = value; }
		}

		/// <summary>
		/// Gets or sets the compaction strategy for groups.
		/// </summary>
		public virtual ReductionLevel GroupCompactionStrategy
		{
			get { return (ReductionLevel) groupCompactionStrategy; }
			set { this.groupCompactionStrategy = (int) value; }
		}

		/// <summary>
		/// Gets or sets whether nodes with exact coordinates are kept at these coordinates.
		/// By default this property is <c>true</c>.
		/// </summary>
		public virtual bool ExactPlacementEnforced
		{
			get { return exactPlacementEnforced; }
			set { this.exactPlacementEnforced = value; }
		}

		internal virtual bool GetFromSketchSequenceAssignment()
		{
			return this.fromSketchSequenceAssignment;
		}

		internal virtual void SetFromSketchSequenceAssignment(bool fromSketchSequenceAssignment)
		{
			this.fromSketchSequenceAssignment = fromSketchSequenceAssignment;
		}

		/// <summary>
		/// Gets or sets whether the layer coordinates are taken from the current sketch.
		/// By default this property is <c>true</c>.
		/// </summary>
		public virtual bool FromSketchLayerAssignment
		{
			get { return fromSketchLayerAssignment; }
			set { this.fromSketchLayerAssignment = value; }
		}

		/// <summary>
		/// Gets or sets the maximal duration (in milliseconds) the algorithm is allowed to run.
		/// By default this property is <see cref="long.MaxValue"/>.
		/// </summary>
		public virtual long MaximalDuration
		{
			get { return maximalDuration; }
			set { this.maximalDuration = value; }
		}

		/// <summary>
		/// Gets or sets the weight factor for edges that cross swim lane borders.
		/// The value must lie between 0 and 1. By default this property is <c>0</c>.
		/// </summary>
		public virtual double SwimLaneCrossingWeight
		{
			get { return swimLaneCrossingWeight; }
			set
			{
				// Rejects values outside 0 to 1 with an ArgumentException. The value later
				// multiplies the weight of edges between two different lanes and is truncated to
				// int. A value of 0 drops those edges to weight 0, and then they get no edge node
				// in the auxiliary graph.
				if (value < 0d || value > 1d)
				{
					throw new ArgumentException();
				}
				this.swimLaneCrossingWeight = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the placement is computed as the mean of a left and a right aligned solution.
		/// By default this property is <c>false</c>.
		/// </summary>
		public virtual bool BaryCenterMode
		{
			get { return baryCenterMode; }
			set { baryCenterMode = value; }
		}

		/// <summary>
		/// Gets or sets whether long edge segments may be broken.
		/// By default this property is <c>false</c>.
		/// </summary>
		public virtual bool BreakLongSegments
		{
			get { return breakLongSegments; }
			set { breakLongSegments = value; }
		}

		private static bool IsBendNode(IItemDataProvider layoutDataProvider, Node node)
		{
			// Both conditions are required: the node has zero width in the layout graph and its
			// data type is Bend.
			return ((LayoutGraph) node.Graph).GetWidth(node) == 0d && layoutDataProvider.GetNodeData(node).Type == NodeKind.Bend;
		}

		private static bool IsGroupBorderNode(IItemDataProvider layoutDataProvider, Node node)
		{
			NodeKind nodeType = layoutDataProvider.GetNodeData(node).Type;
			return nodeType == NodeKind.GroupBegin || nodeType == NodeKind.GroupEnd;
		}

		/// <summary>
		/// Cuts each layer after the first into blocks that end at the last node or at a node
		/// continuing a bend chain, that is, a bend node with in-degree 1 whose predecessor is also
		/// a bend node. In-edges of a block whose source position lies outside [minPosition,
		/// maxPosition] are marked as partition edges. maxPosition is the chain predecessor's
		/// position, or the previous layer's size for the final block. minPosition then rises to
		/// it, so edges reaching over a bend chain get marked.
		/// </summary>
		private void MarkPartitionEdges(ILayerList layers, IItemDataProvider layoutDataProvider, IEdgeMap partitionEdges, int[] positions)
		{
			int layerCount = layers.Size();
			for (int i = 1; i < layerCount; i++)
			{
				int minPosition = -1;
				int doneCount = 0;
				int count = 0;
				LinkedNode startCell = layers.GetRow(i).List.FirstCell;
				// Cells are visited from FirstCell by Previous(), the same walk that assigned
				// positions. startCell trails behind, and the inner while loop catches it up over
				// all cells from doneCount through count.
				for (LinkedNode cell = startCell; cell != null; cell = cell.Previous())
				{
					Node node = (Node) cell.Info;
					Node predecessor = null;
					bool isChain = false;
					if (node.InDegree == 1)
					{
						predecessor = node.FirstInEdge.Source;
						if (IsBendNode(layoutDataProvider, predecessor) && IsBendNode(layoutDataProvider, node))
						{
							isChain = true;
						}
					}
					if (count == layers.GetRow(i).List.Count - 1 || isChain)
					{
						// Worked example: with four nodes where the node at count 1 continues a
						// chain whose predecessor has position 2, the first block holds nodes 0
						// and 1 and marks in-edges from sources at position 3 or more. Then
						// minPosition becomes 2, and the last block holds nodes 2 and 3 and marks
						// in-edges from sources at positions 0 or 1.
						int maxPosition = isChain ? positions[predecessor.Index] : layers.GetRow(i - 1).List.Count;
						while (doneCount <= count)
						{
							Node current = (Node) startCell.Info;
							for (Edge edge = current.FirstInEdge; edge != null; edge = edge.NextInEdge)
							{
								int sourcePosition = positions[edge.Source.Index];
								if (sourcePosition < minPosition || sourcePosition > maxPosition)
								{
									partitionEdges.SetBool(edge, true);
								}
							}
							startCell = startCell.Previous();
							doneCount++;
						}
						minPosition = Math.Max(minPosition, maxPosition);
					}
					count++;
				}
			}
		}

		/// <summary>
		/// Compares every pair of in-edges entering the same layer, which is quadratic in their
		/// number, and marks both edges of each crossing pair as partition edges. EdgesCross throws
		/// unless both edges start in one layer and end in one layer.
		/// </summary>
		private void MarkCrossingEdges(ILayerList layers, IItemDataProvider layoutDataProvider, IEdgeMap partitionEdges)
		{
			int layerCount = layers.Size();
			for (int i = 1; i < layerCount; i++)
			{
				EdgeList inEdges = new EdgeList();
				ILayer layer = layers.GetRow(i);
				INodeCursor nc = layer.List.Nodes();
				while (nc.Ok)
				{
					Node node = nc.Node;
					inEdges.AddAll(node.CreateInEdgeCursor());
					nc.Next();
				}
				Edge[] edges = inEdges.ToEdgeArray();
				for (int j = 0; j < edges.Length; j++)
				{
					Edge edge = edges[j];
					for (int k = j + 1; k < edges.Length; k++)
					{
						Edge other = edges[k];
						if (EdgesCross(edge, other, layoutDataProvider))
						{
							partitionEdges.SetBool(edge, true);
							partitionEdges.SetBool(other, true);
						}
					}
				}
			}
		}

		/// <summary>
		/// Uses the same block walk as MarkPartitionEdges, but blocks end at group begin or group
		/// end nodes with in-degree 1. Each marked edge is written both to partitionEdges and to
		/// groupEdges, and groupEdges later excludes those edges from the independent segments of
		/// bend reduction.
		/// </summary>
		private void MarkGroupPartitionEdges(ILayerList layers, IItemDataProvider layoutDataProvider, IEdgeMap partitionEdges, IEdgeMap groupEdges, int[] positions)
		{
			int layerCount = layers.Size();
			for (int i = 1; i < layerCount; i++)
			{
				int minPosition = -1;
				int doneCount = 0;
				int count = 0;
				LinkedNode startCell = layers.GetRow(i).List.FirstCell;
				for (LinkedNode cell = startCell; cell != null; cell = cell.Previous())
				{
					Node node = (Node) cell.Info;
					layoutDataProvider.GetNodeData(node);
					Node predecessor = null;
					bool isGroupBorder = false;
					if (node.InDegree == 1)
					{
						predecessor = node.FirstInEdge.Source;
						if (IsGroupBorderNode(layoutDataProvider, node))
						{
							isGroupBorder = true;
						}
					}
					if (count == layers.GetRow(i).List.Count - 1 || isGroupBorder)
					{
						int maxPosition = isGroupBorder ? positions[predecessor.Index] : layers.GetRow(i - 1).List.Count;
						while (doneCount <= count)
						{
							Node current = (Node) startCell.Info;
							for (Edge edge = current.FirstInEdge; edge != null; edge = edge.NextInEdge)
							{
								int sourcePosition = positions[edge.Source.Index];
								if (sourcePosition < minPosition || sourcePosition > maxPosition)
								{
									partitionEdges.SetBool(edge, true);
									groupEdges.SetBool(edge, true);
								}
							}
							startCell = startCell.Previous();
							doneCount++;
						}
						minPosition = Math.Max(minPosition, maxPosition);
					}
					count++;
				}
			}
		}

		public virtual void ArrangeLayers(LayoutGraph graph, IItemDataProvider layoutDataProvider, ILayerList layers)
		{
			// The sketch variant is used only if at least one node is placed exactly in its layer.
			// The scan stops at the first such node, and otherwise the layers are stacked
			// sequentially.
			if (fromSketchLayerAssignment)
			{
				bool hasExactNodes = false;
				INodeCursor nc = graph.CreateNodeCursor();
				while (nc.Ok)
				{
					if (IsPlacedExactly(graph, layoutDataProvider, nc.Node, true))
					{
						hasExactNodes = true;
						break;
					}
					nc.Next();
				}
				if (hasExactNodes)
				{
					this.ArrangeLayersFromSketch(layers, graph, layoutDataProvider);
					return;
				}
				this.ArrangeLayersSequentially(layers, graph, layoutDataProvider);
				return;
			}
			this.ArrangeLayersSequentially(layers, graph, layoutDataProvider);
		}

		/// <summary>
		/// Stacks layers with no gap between them. Each height is the larger of the minimum layer
		/// height and the tallest node, so heights 30 and 50 put layer 0 at y 0, layer 1 at y 30,
		/// and a third layer at y 80.
		/// </summary>
		private void ArrangeLayersSequentially(ILayerList layers, LayoutGraph graph, IItemDataProvider layoutDataProvider)
		{
			double y = 0d;
			for (int i = 0; i < layers.Size(); i++)
			{
				ILayer layer = layers.GetRow(i);
				double height = GetLayerMinimumHeight(graph, layoutDataProvider, layer);
				height = Math.Max(height, this.GetMaxNodeHeight(graph, layer.List));
				this.PlaceLayer(graph, layoutDataProvider, i, layer.List, height, y);
				y += height;
			}
		}

		private double GetMaxNodeHeight(LayoutGraph graph, DoublyLinkedList nodes)
		{
			double maxHeight = 0d;
			for (LinkedNode cell = nodes.FirstCell; cell != null; cell = cell.Previous())
			{
				double height = graph.GetHeight((Node) cell.Info);
				maxHeight = Math.Max(maxHeight, height);
			}
			return maxHeight;
		}

		/// <summary>
		/// Keeps each node's x and sets its centre y from the alignment: top = layerY + alignment *
		/// (layerHeight - nodeHeight). With layerY 100, layer height 50, node height 20 and
		/// alignment 0.5, the top is 115 and the centre is 125.
		/// </summary>
		private void PlaceLayer(LayoutGraph graph, IItemDataProvider layoutDataProvider, int layerIndex, DoublyLinkedList nodes, double layerHeight, double layerY)
		{
			for (LinkedNode cell = nodes.FirstCell; cell != null; cell = cell.Previous())
			{
				Node node = (Node) cell.Info;
				double height = graph.GetHeight(node);
				double alignment = GetLayerAlignment(graph, layoutDataProvider, node, layerIndex, layerHeight);
				double top = layerY + alignment * (layerHeight - height);
				graph.SetCenter(node, graph.GetCenterX(node), top + height * 0.5);
			}
		}

		/// <summary>
		/// Keeps exact nodes at their current y. Other nodes shorter than 1, such as zero-size bend
		/// nodes, take bendY as their top. bendY is the anchor's centre until the walk reaches it,
		/// then the midpoint between the centre of the last exact node passed and the next exact
		/// node, or that last node's centre if none follows. Taller nodes use the normal alignment
		/// formula.
		/// </summary>
		private void PlaceLayerWithAnchor(LayoutGraph graph, IItemDataProvider layoutDataProvider, int layerIndex, Node anchor, DoublyLinkedList nodes, double layerHeight, double layerY)
		{
			double bendY = graph.GetCenterY(anchor);
			LinkedNode nextExact = nodes.FirstCell;
			// Finds the anchor's cell, which is the first exact node of the layer, so nodes before
			// it use the anchor's centre y.
			while (nextExact != null && !nextExact.Info.Equals(anchor))
			{
				nextExact = nextExact.Previous();
			}
			LinkedNode lastExact = null;
			for (LinkedNode cell = nodes.FirstCell; cell != null; cell = cell.Previous())
			{
				if (cell == nextExact)
				{
					lastExact = cell;
					nextExact = nextExact.Previous();
					// Looks ahead for the next exact node so that bend nodes between two exact
					// nodes sit halfway between their centre lines.
					while (nextExact != null && !IsPlacedExactly(graph, layoutDataProvider, (Node) nextExact.Info, true))
					{
						nextExact = nextExact.Previous();
					}
					if (nextExact != null)
					{
						bendY = 0.5 * (graph.GetCenterY((Node) nextExact.Info) + graph.GetCenterY((Node) lastExact.Info));
					}
					else
					{
						bendY = graph.GetCenterY((Node) lastExact.Info);
					}
				}
				Node node = (Node) cell.Info;
				if (IsPlacedExactly(graph, layoutDataProvider, node, true))
				{
					graph.SetCenter(node, graph.GetCenterX(node), graph.GetCenterY(node));
				}
				else
				{
					double height = graph.GetHeight((Node) cell.Info);
					double alignment = GetLayerAlignment(graph, layoutDataProvider, node, layerIndex, layerHeight);
					double top;
					if (height < 1d)
					{
						top = bendY;
					}
					else
					{
						top = layerY + alignment * (layerHeight - height);
					}
					graph.SetCenter(node, graph.GetCenterX(node), top + height * 0.5);
				}
			}
		}

		/// <summary>
		/// Fixes every Normal layer that holds exact nodes so that it spans their y range. Runs of
		/// layers between two fixed layers share the free space evenly. Layers before the first
		/// fixed layer are stacked upward and layers after the last fixed layer are stacked
		/// downward, both with a gap of 20. Finally, layers with an anchor go through
		/// PlaceLayerWithAnchor and all other layers through PlaceLayer.
		/// </summary>
		private void ArrangeLayersFromSketch(ILayerList layers, LayoutGraph graph, IItemDataProvider layoutDataProvider)
		{
			Node[] anchors = new Node[layers.Size()];
			double[] layerY = new double[layers.Size()];
			double[] layerHeights = new double[layers.Size()];
			double layerDistance = 20d;
			int lastFixedLayer = -1;
			for (int i = 0; i < layers.Size(); i++)
			{
				ILayer layer = layers.GetRow(i);
				layerHeights[i] = Math.Max(GetLayerMinimumHeight(graph, layoutDataProvider, layer), this.GetMaxNodeHeight(graph, layer.List));
				// Layers of any other LayerItemType keep their computed height but never become
				// fixed or anchored.
				if (layer.Type != LayerItemType.Normal)
				{
					continue;
				}
				double minY = double.MaxValue;
				double maxY = double.MinValue;
				INodeCursor nc = layer.List.Nodes();
				while (nc.Ok)
				{
					Node node = nc.Node;
					if (IsPlacedExactly(graph, layoutDataProvider, node, true))
					{
						if (anchors[i] == null)
						{
							anchors[i] = node;
						}
						minY = Math.Min(minY, graph.GetY(node));
						maxY = Math.Max(maxY, graph.GetY(node) + graph.GetHeight(node));
					}
					nc.Next();
				}
				if (anchors[i] == null)
				{
					continue;
				}
				// If the required height exceeds the span of the exact nodes, the span is padded
				// equally on both sides. For example, a span of 40 with a required height of 60 is
				// widened by 10 above and 10 below.
				if (layerHeights[i] > maxY - minY)
				{
					double extra = (layerHeights[i] - (maxY - minY)) * 0.5;
					minY -= extra;
					maxY += extra;
					layerHeights[i] = maxY - minY;
				}
				else
				{
					layerHeights[i] = maxY - minY;
				}
				layerY[i] = minY;
				if (i > 0)
				{
					double heightSum = 0d;
					// Sums the heights of the free layers between the previous fixed layer and
					// this one.
					for (int j = i - 1; j > lastFixedLayer; j--)
					{
						heightSum += layerHeights[j];
					}
					double distance = layerDistance;
					if (lastFixedLayer > -1)
					{
						double freeSpace = layerY[i] - (layerY[lastFixedLayer] + layerHeights[lastFixedLayer]);
						// Example: fixed layer 0 ends at 40 and fixed layer 3 starts at 200, while
						// layers 1 and 2 are 30 high. Then freeSpace is 160, heightSum is 60 and
						// distance is 100 / 3 ≈ 33.33. Layer 2 goes to 136.67 and layer 1 to
						// 73.33, leaving equal gaps.
						distance = (freeSpace - heightSum) / (i - lastFixedLayer);
					}
					// Places the free layers bottom-up from this fixed layer. Before the first
					// fixed layer, distance stays at layerDistance.
					for (int j = i - 1; j > lastFixedLayer; j--)
					{
						layerY[j] = layerY[j + 1] - layerHeights[j] - distance;
					}
				}
				lastFixedLayer = i;
			}
			if (lastFixedLayer > -1)
			{
				for (int i = lastFixedLayer + 1; i < layers.Size(); i++)
				{
					layerY[i] = layerY[i - 1] + layerHeights[i - 1] + layerDistance;
				}
			}
			for (int i = 0; i < layers.Size(); i++)
			{
				ILayer layer = layers.GetRow(i);
				if (anchors[i] == null)
				{
					this.PlaceLayer(graph, layoutDataProvider, i, layer.List, layerHeights[i], layerY[i]);
				}
				else
				{
					this.PlaceLayerWithAnchor(graph, layoutDataProvider, i, anchors[i], layer.List, layerHeights[i], layerY[i]);
				}
			}
		}

		/// <summary>
		/// Returns false for a null node, missing data or any non-Normal node type. With inLayer
		/// set, it accepts exact-layer or exact-both placement, which fixes y. Otherwise it accepts
		/// exact-sequence or exact-both placement, which fixes x.
		/// </summary>
		protected virtual bool IsPlacedExactly(LayoutGraph graph, IItemDataProvider provider, Node node, bool inLayer)
		{
			if (node == null)
			{
				return false;
			}
			INodeInfo nodeInfo = provider.GetNodeData(node);
			if (inLayer)
			{
				if (nodeInfo == null || nodeInfo.Type != NodeKind.Normal)
				{
					return false;
				}
				if (nodeInfo.Alignment.Type == PlacementMode.PlaceUsingExactLayerCoordinates)
				{
					return true;
				}
				return nodeInfo.Alignment.Type == PlacementMode.PlaceUsingExactCoordinates;
			}
			if (nodeInfo == null || nodeInfo.Type != NodeKind.Normal)
			{
				return false;
			}
			if (nodeInfo.Alignment.Type == PlacementMode.PlaceUsingExactSequenceCoordinates)
			{
				return true;
			}
			return nodeInfo.Alignment.Type == PlacementMode.PlaceUsingExactCoordinates;
		}

		/// <summary>
		/// Takes the largest MinimumLayerHeight among nodes that have owner settings. If no node in
		/// the layer has an owner, it returns defaultLayerHeight.
		/// </summary>
		protected virtual double GetLayerMinimumHeight(LayoutGraph graph, IItemDataProvider ldp, ILayer layer)
		{
			double height = 0d;
			bool foundMinimumHeights = false;
			for (LinkedNode cell = layer.List.FirstCell; cell != null; cell = cell.Previous())
			{
				Node node = (Node) cell.Info;
				HierarchicLayoutSettings settings = ldp.GetNodeData(node).Owner;
				if (settings == null)
				{
					continue;
				}
				foundMinimumHeights = true;
				height = Math.Max(height, settings.MinimumLayerHeight);
			}
			if (!foundMinimumHeights)
			{
				return this.defaultLayerHeight;
			}
			return height;
		}

		/// <summary>
		/// The owner's LayerAlignment wins, and without an owner the default of 0.5 applies.
		/// </summary>
		protected virtual double GetLayerAlignment(LayoutGraph graph, IItemDataProvider ldp, Node node, int layerIndex, double minLayerHeight)
		{
			HierarchicLayoutSettings settings = ldp.GetNodeData(node).Owner;
			if (settings == null)
			{
				return this.defaultLayerAlignment;
			}
			return settings.LayerAlignment;
		}

		/// <summary>
		/// Builds one auxiliary node per layer node, merging aligned or chained nodes into one. It
		/// adds left and right border nodes, lane border nodes, ordering constraints inside each
		/// layer, and an edge node per weighted graph edge that pulls its port x positions
		/// together. It then runs the simplex once, or twice in bary center mode, and writes centre
		/// x values and lane geometry back. Along the way it sorts in-edges and out-edges and moves
		/// ports in the graph.
		/// </summary>
		public virtual void ArrangeNodesWithDistances(LayoutGraph graph, IItemDataProvider layoutDataProvider, ILayerList layers, ISequenceCostProvider drawingDistanceCalculator)
		{
			long startTime = zaldaNia.jalsaTro.Util.MathUtils.CurrentTimeMillis();
			currentData = layoutDataProvider;
			distanceCalculator = drawingDistanceCalculator;
			// Both arrays are indexed by node index. positions gives the slot in the layer walk,
			// and laneIndices gives the computed lane or -1 when the node has no lane context.
			int[] positions = new int[graph.N];
			int[] laneIndices = new int[graph.N];
			int maxLaneIndex = -1;
			bool hasExactNodes = false;
			for (int i = 0; i < layers.Size(); i++)
			{
				int count = 0;
				for (LinkedNode cell = layers.GetRow(i).List.FirstCell; cell != null; cell = cell.Previous())
				{
					Node node = (Node) cell.Info;
					if (IsPlacedExactly(graph, layoutDataProvider, node, false))
					{
						hasExactNodes = true;
					}
					int index = node.Index;
					positions[index] = count++;
					LaneKey lane = currentData.GetNodeData(node).Context;
					if (lane != null)
					{
						int laneIndex = lane.ComputedLaneIndex;
						laneIndices[index] = laneIndex;
						maxLaneIndex = Math.Max(maxLaneIndex, laneIndex);
					}
					else
					{
						laneIndices[index] = -1;
					}
				}
			}

			// The duration budget is compared with the edge count as a size gate. For example, a
			// budget of 500 with 800 edges turns bend reduction off.
			bool reduceBends = BendReductionEnabled && MaximalDuration > graph.EdgeCount;
			IDataAccessor criticalEdgeMap = graph.GetDataProvider(zaldaNia.jalsaTro.Layout.Hierarchic.IncrementalHierarchicLayouter.CriticalEdgeDpKey);
			IDataAccessor alignNodesMap = graph.GetDataProvider("y.layout.hierarchic.incremental.SimlexNodePlacer.NODE_TO_ALIGN_WITH");
			IEdgeMap partitionEdges = MapFactory.CreateIndexEdgeMap(new bool[graph.E]);
			// With critical-edge or align-with data, MarkAlignedEdges picks a non-crossing set of
			// edges to keep vertical, and every other edge becomes a partition edge. Otherwise
			// crossing edges are marked when bend reduction runs, or the block partition is used.
			if (criticalEdgeMap != null || alignNodesMap != null)
			{
				IEdgeMap alignmentEdges = MapFactory.CreateIndexEdgeMap(new bool[graph.E]);
				this.MarkAlignedEdges(graph, layers, layoutDataProvider, alignmentEdges, alignNodesMap);
				IEdgeCursor ec = graph.CreateEdgeCursor();
				while (ec.Ok)
				{
					Edge edge = ec.Edge;
					partitionEdges.SetBool(edge, !alignmentEdges.GetBool(edge));
					ec.Next();
				}
			}
			else if (reduceBends)
			{
				this.MarkCrossingEdges(layers, layoutDataProvider, partitionEdges);
			}
			else
			{
				this.MarkPartitionEdges(layers, layoutDataProvider, partitionEdges, positions);
			}
			IEdgeMap groupEdges = MapFactory.CreateHashedEdgeMap();
			// Group partitions are added on top of whichever partition was chosen above.
			this.MarkGroupPartitionEdges(layers, layoutDataProvider, partitionEdges, groupEdges, positions);

			Graph auxGraph = new Graph();
			IEdgeMap weights = auxGraph.CreateEdgeMap();
			IEdgeMap minLengths = auxGraph.CreateEdgeMap();
			Node[] edgeNodes = new Node[graph.E];
			Node[] nodeMap = new Node[graph.N];
			// left and right bound the whole drawing. Every constraint is an auxiliary edge whose
			// ranks satisfy rank(to) - rank(from) ≥ minLength, and the simplex minimises the sum
			// of weight times length.
			Node left = auxGraph.CreateNode();
			Node right = auxGraph.CreateNode();
			Node anchor = null;
			int laneCount = maxLaneIndex + 1;
			double[] laneStarts = null;
			double[] laneEnds = null;
			Node[] laneBorders = null;
			if (laneCount > 0)
			{
				// n lanes get n - 1 border nodes chained left → b0 → … → right. For example, 3
				// lanes give 2 borders, and each link's minimum length is the width of the lane it
				// spans.
				laneBorders = new Node[laneCount - 1];
				laneStarts = new double[laneCount];
				laneEnds = new double[laneCount];
				double[] tightness = new double[laneCount];
				double[] minWidths = new double[laneCount];
				// Recomputes positions and collects, per lane, the largest left inset, right
				// inset, minimum width and tightness over all lane nodes.
				for (int i = 0, length = layers.Size(); i < length; i++)
				{
					int count = 0;
					for (LinkedNode cell = layers.GetRow(i).List.FirstCell; cell != null; cell = cell.Previous())
					{
						Node node = (Node) cell.Info;
						int index = node.Index;
						positions[index] = count++;
						LaneKey lane = currentData.GetNodeData(node).Context;
						if (lane != null)
						{
							int laneIndex = lane.ComputedLaneIndex;
							laneStarts[laneIndex] = Math.Max(laneStarts[laneIndex], lane.LeftLaneInset);
							laneEnds[laneIndex] = Math.Max(laneEnds[laneIndex], lane.RightLaneInset);
							minWidths[laneIndex] = Math.Max(minWidths[laneIndex], lane.MinimumLaneWidth);
							tightness[laneIndex] = Math.Max(tightness[laneIndex], lane.LaneTightness);
						}
					}
				}
				for (int i = 0; i < laneCount - 1; i++)
				{
					laneBorders[i] = auxGraph.CreateNode();
					if (i > 0)
					{
						this.AddConstraint(laneBorders[i - 1], laneBorders[i], minWidths[i], laneTightnessWeight * tightness[i], auxGraph, weights, minLengths);
					}
				}
				if (laneCount > 1)
				{
					// The left inset is subtracted because the first lane's start is later placed
					// laneStarts[0] to the left of the left border node. The last lane likewise
					// extends its right inset beyond right.
					this.AddConstraint(left, laneBorders[0], minWidths[0] - laneStarts[0], laneTightnessWeight * tightness[0], auxGraph, weights, minLengths);
					this.AddConstraint(laneBorders[laneCount - 2], right, minWidths[laneCount - 1] - laneEnds[laneCount - 1], laneTightnessWeight * tightness[laneCount - 1], auxGraph, weights, minLengths);
				}
				else
				{
					this.AddConstraint(left, right, minWidths[0] - laneStarts[0] - laneEnds[0], laneTightnessWeight * tightness[0], auxGraph, weights, minLengths);
				}
				// Edges between different lanes, or starting at a node without a lane, become
				// partition and group edges. They are then neither merged into chains nor chosen
				// as bend-reduction segments.
				if (laneBorders != null)
				{
					IEdgeCursor ec = graph.CreateEdgeCursor();
					while (ec.Ok)
					{
						Edge edge = ec.Edge;
						int sourceIndex = edge.Source.Index;
						int targetIndex = edge.Target.Index;
						if (laneIndices[sourceIndex] != laneIndices[targetIndex] || laneIndices[sourceIndex] == -1)
						{
							partitionEdges.SetBool(edge, true);
							groupEdges.SetBool(edge, true);
						}
						ec.Next();
					}
				}
			}

			if (this.exactPlacementEnforced)
			{
				// In every layer that contains an exact-sequence node, both edges of each bend
				// node are partitioned. This keeps bend chains there from sharing auxiliary nodes,
				// so they can bend around the fixed nodes. It uses FirstInEdge and FirstOutEdge,
				// so each bend node there must have both.
				if (hasExactNodes)
				{
					for (int i = 0; i < layers.Size(); i++)
					{
						ILayer layer = layers.GetRow(i);
						bool layerHasExactNodes = false;
						for (LinkedNode cell = layer.List.FirstCell; cell != null; cell = cell.Previous())
						{
							Node node = (Node) cell.Info;
							if (IsPlacedExactly(graph, layoutDataProvider, node, false))
							{
								layerHasExactNodes = true;
								break;
							}
						}
						if (layerHasExactNodes)
						{
							for (LinkedNode cell = layer.List.FirstCell; cell != null; cell = cell.Previous())
							{
								Node node = (Node) cell.Info;
								if (IsBendNode(layoutDataProvider, node))
								{
									partitionEdges.SetBool(node.FirstInEdge, true);
									partitionEdges.SetBool(node.FirstOutEdge, true);
									groupEdges.SetBool(node.FirstInEdge, true);
									groupEdges.SetBool(node.FirstOutEdge, true);
								}
							}
						}
					}
				}
			}
			// Marks every edge as a partition edge. The final weighting below then scales each
			// edge by the layer span of its original edge.
			if (BreakLongSegments)
			{
				IEdgeCursor ec = graph.CreateEdgeCursor();
				while (ec.Ok)
				{
					Edge edge = ec.Edge;
					partitionEdges.SetBool(edge, true);
					ec.Next();
				}
			}
			// Horizontal compaction puts weight 100000000 on the left → right edge, which
			// compression later brings down to 20000. Without compaction the weight is 1. In bary
			// center mode the weight is set only when lanes exist.
			int compactionWeight = HorizontalCompaction ? 100000000 : 1;
			if (!baryCenterMode)
			{
				Edge borderEdge = auxGraph.CreateEdge(left, right);
				weights.SetInt(borderEdge, compactionWeight);
			}
			else
			{
				Edge borderEdge = auxGraph.CreateEdge(left, right);
				if (laneCount != 0)
				{
					weights.SetInt(borderEdge, compactionWeight);
				}
			}
			// Bend-to-bend segments are stiff (16000) without lanes but soft (800) with lanes.
			int bendSegmentWeight = laneCount == 0 ? bendWeight : laneBendWeight;
			DataMap groupBeginNodes = new HashMapping();
			DataMap groupEndNodes = new HashMapping();
			EdgeList groupConstraintEdges = new EdgeList();
			INodeMap alignmentMap = null;
			// Every edge that is not a partition edge makes its target share its source's
			// auxiliary node, and its ports are distributed symmetrically around it. Explicit
			// align-with entries are applied afterwards and override those entries.
			if (criticalEdgeMap != null || alignNodesMap != null)
			{
				alignmentMap = MapFactory.CreateHashedNodeMap();
				IEdgeCursor ec = graph.CreateEdgeCursor();
				while (ec.Ok)
				{
					Edge edge = ec.Edge;
					if (!partitionEdges.GetBool(edge))
					{
						alignmentMap.Set(edge.Target, edge.Source);
						this.DistributeSegmentPorts(edge, graph, layoutDataProvider, 0.5, true);
					}
					ec.Next();
				}
				if (alignNodesMap != null)
				{
					INodeCursor nc = graph.CreateNodeCursor();
					while (nc.Ok)
					{
						Node node = nc.Node;
						if (alignNodesMap.Get(node) != null)
						{
							alignmentMap.Set(node, alignNodesMap.Get(node));
						}
						nc.Next();
					}
				}
			}
			// Called while currentData is set, because AssignLaneIndices reads node data through
			// it.
			AssignLaneIndices(layers);

			for (int layerIndex = 0; layerIndex < layers.Size(); layerIndex++)
			{
				ILayer layer = layers.GetRow(layerIndex);
				// Per-layer walk state. lastNode and lastAux track the last node that is neither a
				// side proxy nor a ProxyForEdgeAtGroup. lastNormal tracks the last Normal node.
				// The upper and lower proxy variables track the pending side proxies on each side,
				// and the group-proxy and port-node variables track ProxyForEdgeAtGroup nodes and
				// the last node with ports on each side.
				double maxUpperProxyY = double.MinValue;
				double minLowerProxyY = double.MaxValue;
				Node lowerProxy = null;
				Node lowerProxyAux = null;
				INodeInfo lowerProxyInfo = null;
				Node lowerProxyOwner = null;
				Node upperProxy = null;
				Node upperProxyAux = null;
				INodeInfo upperProxyInfo = null;
				Node upperProxyOwner = null;
				Node lastNormal = null;
				Node lastNormalAux = null;
				Node lastNode = null;
				Node lastAux = null;
				DataMap groupBeginOfGroup = new HashMapping();
				Node lastUpperGroupProxy = null;
				Node lastUpperPortNode = null;
				Node lastLowerGroupProxy = null;
				Node lastLowerPortNode = null;
				IList openUpperGroups = new zaldaNia.jalsaTro.ObjectList(16);
				IList openLowerGroups = new zaldaNia.jalsaTro.ObjectList(16);
				HashMapping proxyPairs = new HashMapping();

				// The first pass pairs the same-layer side proxies of each same-layer edge. The
				// proxy at the endpoint with the smaller Position becomes upper and the other
				// becomes lower. ProxyPair throws if either role is filled twice.
				INodeCursor proxyCursor = layer.List.Nodes();
				while (proxyCursor.Ok)
				{
					Node node = proxyCursor.Node;
					INodeInfo info = currentData.GetNodeData(node);
					if (info.Type == NodeKind.SameLayerSideProxy)
					{
						Edge sameLayerEdge = info.AssociatedEdge;
						if (!proxyPairs.ContainsKey(sameLayerEdge))
						{
							proxyPairs.Put(sameLayerEdge, new ProxyPair());
						}
						ProxyPair pair = (ProxyPair) proxyPairs.Get(sameLayerEdge);
						if (currentData.GetNodeData(sameLayerEdge.Source).Position < currentData.GetNodeData(sameLayerEdge.Target).Position)
						{
							if (sameLayerEdge.Source == info.AssociatedNode)
							{
								pair.SetUpperProxy(node);
							}
							else
							{
								pair.SetLowerProxy(node);
							}
						}
						else if (sameLayerEdge.Source == info.AssociatedNode)
						{
							pair.SetLowerProxy(node);
						}
						else
						{
							pair.SetUpperProxy(node);
						}
					}
					proxyCursor.Next();
				}

				NodeList sideProxies = new NodeList();
				for (LinkedNode cell = layer.List.FirstCell; cell != null; cell = cell.Previous())
				{
					Node node = (Node) cell.Info;
					int index = node.Index;
					INodeInfo info = layoutDataProvider.GetNodeData(node);
					Node aux;
					// Begin nodes of one group share a single auxiliary node across all layers,
					// and so do its end nodes, so the group's borders become straight vertical
					// lines. A begin node pushes the group onto both open stacks, and its end node
					// pops the group if it is on top.
					if (IsGroupBorderNode(layoutDataProvider, node))
					{
						if (info.Type == NodeKind.GroupBegin)
						{
							Node beginAux = (Node) groupBeginNodes.Get(info.AssociatedNode);
							if (beginAux == null)
							{
								beginAux = auxGraph.CreateNode();
								groupBeginNodes.Put(info.AssociatedNode, beginAux);
							}
							nodeMap[index] = aux = beginAux;
							groupBeginOfGroup.Put(info.AssociatedNode, node);
							openUpperGroups.Add(info.AssociatedNode);
							openLowerGroups.Add(info.AssociatedNode);
						}
						else
						{
							Node endAux = (Node) groupEndNodes.Get(info.AssociatedNode);
							if (endAux == null)
							{
								endAux = auxGraph.CreateNode();
								groupEndNodes.Put(info.AssociatedNode, endAux);
							}
							nodeMap[index] = aux = endAux;
							// Keeps the last group proxy of this group on each side at least the
							// node distance to the left of the group's end border.
							if (lastUpperGroupProxy != null && layoutDataProvider.GetNodeData(lastUpperGroupProxy).AssociatedNode == info.AssociatedNode)
							{
								this.AddConstraint(nodeMap[lastUpperGroupProxy.Index], aux, GetNodeDistance(graph, layer, lastUpperGroupProxy, node), 0, auxGraph, weights, minLengths);
							}
							if (lastLowerGroupProxy != null && layoutDataProvider.GetNodeData(lastLowerGroupProxy).AssociatedNode == info.AssociatedNode)
							{
								this.AddConstraint(nodeMap[lastLowerGroupProxy.Index], aux, GetNodeDistance(graph, layer, lastLowerGroupProxy, node), 0, auxGraph, weights, minLengths);
							}
							if (openUpperGroups.Count > 0 && openUpperGroups.Get(openUpperGroups.Count - 1) == info.AssociatedNode)
							{
								openUpperGroups.Remove(openUpperGroups.Count - 1);
							}
							if (openLowerGroups.Count > 0 && openLowerGroups.Get(openLowerGroups.Count - 1) == info.AssociatedNode)
							{
								openLowerGroups.Remove(openLowerGroups.Count - 1);
							}
						}
					}
					else if (alignmentMap != null && alignmentMap.Get(node) != null)
					{
						// Reuses the aligned source's auxiliary node. That node exists when the
						// source sits in an earlier layer, because layers are processed in order.
						nodeMap[index] = aux = nodeMap[((Node) alignmentMap.Get(node)).Index];
					}
					else if (alignmentMap == null && IsBendNode(layoutDataProvider, node) && IsBendNode(layoutDataProvider, node.FirstInEdge.Source) && !partitionEdges.GetBool(node.FirstInEdge))
					{
						nodeMap[index] = aux = nodeMap[node.FirstInEdge.Source.Index];
					}
					else
					{
						nodeMap[index] = aux = auxGraph.CreateNode();
					}

					if (info.Type == NodeKind.SameLayerSideProxy)
					{
						sideProxies.Add(node);
					}
					// For nodes that are not ProxyForEdgeAtGroup, finds the smallest port x on the
					// upper side (in-edge target points, upper same-layer edges) and on the lower
					// side (out-edge source points, other same-layer edges). A pending group proxy
					// on a side is then constrained by max(0, distance - portX). For example,
					// distance 10 and portX -4 give 14.
					if (info.Type != NodeKind.ProxyForEdgeAtGroup)
					{
						double upperPortX = double.MaxValue;
						double lowerPortX = double.MaxValue;
						if (node.InDegree > 0)
						{
							for (Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge)
							{
								upperPortX = Math.Min(upperPortX, graph.GetEdgeLayout(edge).TargetPoint.XValue);
							}
						}
						if (node.OutDegree > 0)
						{
							for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
							{
								lowerPortX = Math.Min(lowerPortX, graph.GetEdgeLayout(edge).SourcePoint.XValue);
							}
						}
						LinkedNode firstSameLayerCell = info.FirstSameLayerEdgeCell;
						if (firstSameLayerCell != null)
						{
							for (LinkedNode sameLayerCell = firstSameLayerCell; sameLayerCell != null; sameLayerCell = sameLayerCell.Previous())
							{
								Edge sameLayerEdge = (Edge) sameLayerCell.Info;
								double portX;
								if (sameLayerEdge.Source == node)
								{
									portX = graph.GetEdgeLayout(sameLayerEdge).SourcePoint.XValue;
								}
								else
								{
									portX = graph.GetEdgeLayout(sameLayerEdge).TargetPoint.XValue;
								}
								IEdgeData edgeInfo = layoutDataProvider.GetEdgeData(sameLayerEdge);
								if (edgeInfo != null)
								{
									if (edgeInfo.UpperSameLayerEdge)
									{
										upperPortX = Math.Min(upperPortX, portX);
									}
									else
									{
										lowerPortX = Math.Min(lowerPortX, portX);
									}
								}
							}
						}
						if (lowerPortX != double.MaxValue)
						{
							if (lastLowerGroupProxy != null)
							{
								this.AddConstraint(nodeMap[lastLowerGroupProxy.Index], aux, Math.Max(0d, GetNodeDistance(graph, layer, lastLowerGroupProxy, null) - lowerPortX), 0, auxGraph, weights, minLengths);
								lastLowerGroupProxy = null;
							}
							lastLowerPortNode = node;
						}
						if (upperPortX != double.MaxValue)
						{
							if (lastUpperGroupProxy != null)
							{
								this.AddConstraint(nodeMap[lastUpperGroupProxy.Index], aux, Math.Max(0d, GetNodeDistance(graph, layer, lastUpperGroupProxy, null) - upperPortX), 0, auxGraph, weights, minLengths);
								lastUpperGroupProxy = null;
							}
							lastUpperPortNode = node;
						}
					}

					if (info.Type == NodeKind.ProxyForEdgeAtGroup)
					{
						bool upper;
						// An isolated proxy takes its side from the UpperSameLayerEdge flag of its
						// first same-layer edge, or from upper if it has none. A connected proxy
						// counts as upper when it has in-edges.
						if (node.Degree == 0)
						{
							LinkedNode sameLayerCell = info.FirstSameLayerEdgeCell;
							if (sameLayerCell != null)
							{
								Edge sameLayerEdge = (Edge) sameLayerCell.Info;
								IEdgeData edgeInfo = currentData.GetEdgeData(sameLayerEdge);
								upper = edgeInfo.UpperSameLayerEdge;
							}
							else
							{
								upper = true;
							}
						}
						else
						{
							upper = node.InDegree > 0;
						}
						if (upper)
						{
							if (lastUpperPortNode != null)
							{
								// Uses the rightmost upper port of the last port node, so the
								// proxy keeps the node distance to the right of that port. If
								// there are no such ports the value stays at double.MinValue and
								// the length clamps to 0.
								double maxPortX = double.MinValue;
								for (Edge edge = lastUpperPortNode.FirstInEdge; edge != null; edge = edge.NextInEdge)
								{
									maxPortX = Math.Max(maxPortX, graph.GetEdgeLayout(edge).TargetPoint.XValue);
								}
								for (LinkedNode sameLayerCell = layoutDataProvider.GetNodeData(lastUpperPortNode).FirstSameLayerEdgeCell; sameLayerCell != null; sameLayerCell = sameLayerCell.Previous())
								{
									Edge sameLayerEdge = (Edge) sameLayerCell.Info;
									double portX;
									if (sameLayerEdge.Source == lastUpperPortNode)
									{
										portX = graph.GetEdgeLayout(sameLayerEdge).SourcePoint.XValue;
									}
									else
									{
										portX = graph.GetEdgeLayout(sameLayerEdge).TargetPoint.XValue;
									}
									IEdgeData edgeInfo = layoutDataProvider.GetEdgeData(sameLayerEdge);
									if (edgeInfo != null && edgeInfo.UpperSameLayerEdge)
									{
										maxPortX = Math.Max(maxPortX, portX);
									}
								}
								this.AddConstraint(nodeMap[lastUpperPortNode.Index], aux, Math.Max(0d, maxPortX + GetNodeDistance(graph, layer, null, node)), 0, auxGraph, weights, minLengths);
							}
							// The first upper proxy after an open group keeps half the node
							// distance to the group's begin border. The whole stack is then
							// cleared, so only the innermost group gets this constraint.
							if (openUpperGroups.Count > 0)
							{
								Node group = (Node) openUpperGroups.Get(openUpperGroups.Count - 1);
								openUpperGroups.Clear();
								Node groupAux = (Node) groupBeginNodes.Get(group);
								this.AddConstraint(groupAux, aux, GetNodeDistance(graph, layer, null, node) * 0.5, 0, auxGraph, weights, minLengths);
							}
							if (lastUpperGroupProxy != null)
							{
								this.AddConstraint(nodeMap[lastUpperGroupProxy.Index], aux, GetNodeDistance(graph, layer, lastUpperGroupProxy, node), 0, auxGraph, weights, minLengths);
							}
							lastUpperGroupProxy = node;
							lastUpperPortNode = null;
						}
						else
						{
							if (lastLowerPortNode != null)
							{
								double maxPortX = double.MinValue;
								for (Edge edge = lastLowerPortNode.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
								{
									maxPortX = Math.Max(maxPortX, graph.GetEdgeLayout(edge).SourcePoint.XValue);
								}
								for (LinkedNode sameLayerCell = layoutDataProvider.GetNodeData(lastLowerPortNode).FirstSameLayerEdgeCell; sameLayerCell != null; sameLayerCell = sameLayerCell.Previous())
								{
									Edge sameLayerEdge = (Edge) sameLayerCell.Info;
									double portX;
									if (sameLayerEdge.Source == lastLowerPortNode)
									{
										portX = graph.GetEdgeLayout(sameLayerEdge).SourcePoint.XValue;
									}
									else
									{
										portX = graph.GetEdgeLayout(sameLayerEdge).TargetPoint.XValue;
									}
									IEdgeData edgeInfo = layoutDataProvider.GetEdgeData(sameLayerEdge);
									if (edgeInfo != null && !edgeInfo.UpperSameLayerEdge)
									{
										maxPortX = Math.Max(maxPortX, portX);
									}
								}
								this.AddConstraint(nodeMap[lastLowerPortNode.Index], aux, Math.Max(0d, maxPortX + GetNodeDistance(graph, layer, null, node)), 0, auxGraph, weights, minLengths);
							}
							if (openLowerGroups.Count > 0)
							{
								Node group = (Node) openLowerGroups.Get(openLowerGroups.Count - 1);
								openLowerGroups.Clear();
								Node groupAux = (Node) groupBeginNodes.Get(group);
								this.AddConstraint(groupAux, aux, GetNodeDistance(graph, layer, null, node) * 0.5, 0, auxGraph, weights, minLengths);
							}
							if (lastLowerGroupProxy != null)
							{
								this.AddConstraint(nodeMap[lastLowerGroupProxy.Index], aux, GetNodeDistance(graph, layer, lastLowerGroupProxy, node), 0, auxGraph, weights, minLengths);
							}
							lastLowerGroupProxy = node;
							lastLowerPortNode = null;
						}
					}
					else if (lastNode == null)
					{
						// Each node before the first regular node starts after the left border, or
						// after its lane's left border when the lane index is positive. It adds
						// the distance, half its width and the lane's left inset.
						if (laneIndices[index] > 0)
						{
							this.AddConstraint(laneBorders[laneIndices[index] - 1], aux, GetNodeDistance(graph, layer, null, node) + graph.GetWidth(node) * 0.5 + laneStarts[laneIndices[index]], 0, auxGraph, weights, minLengths);
						}
						else
						{
							this.AddConstraint(left, aux, GetNodeDistance(graph, layer, null, node) + graph.GetWidth(node) * 0.5, 0, auxGraph, weights, minLengths);
						}
					}
					else
					{
						int lane = laneIndices[node.Index];
						int lastLane = laneIndices[lastNode.Index];
						// On a lane change, the new node keeps clear of its lane's left border and
						// lastNode keeps clear of its own lane's right border. The bound checks
						// skip lane 0's left side and the last lane's right side, which have no
						// border node.
						if (lastLane != lane)
						{
							if (lane > 0 && lane <= laneBorders.Length)
							{
								this.AddConstraint(laneBorders[lane - 1], aux, GetNodeDistance(graph, layer, null, node) + laneStarts[lane] + graph.GetWidth(node) * 0.5, 0, auxGraph, weights, minLengths);
							}
							if (lastLane >= 0 && lastLane < laneBorders.Length)
							{
								this.AddConstraint(lastAux, laneBorders[lastLane], GetNodeDistance(graph, layer, lastNode, null) + laneEnds[lastLane] + graph.GetWidth(lastNode) * 0.5, 0, auxGraph, weights, minLengths);
							}
						}
					}

					// Side proxies on one side are chained in order, with weight 1 pulling
					// together proxies of the same owner. A cross-side constraint is added only
					// for different owners whose y extents overlap, and the opposite extent is
					// then reset so that it is added once.
					if (info.Type == NodeKind.SideProxy || info.Type == NodeKind.SameLayerSideProxy)
					{
						Node owner = info.AssociatedNode;
						bool upper;
						if (info.Type == NodeKind.SideProxy)
						{
							upper = node.InDegree > 0;
						}
						else
						{
							upper = layoutDataProvider.GetEdgeData(info.AssociatedEdge).UpperSameLayerEdge;
						}
						if (upper)
						{
							if (upperProxyAux != null)
							{
								this.AddConstraint(upperProxyAux, aux, GetNodeDistance(graph, layer, upperProxy, node), upperProxyOwner == owner ? 1 : 0, auxGraph, weights, minLengths);
							}
							else if (lastAux != null)
							{
								this.AddConstraint(lastAux, aux, graph.GetWidth(lastNode) * 0.5 + GetNodeDistance(graph, layer, lastNode, node), lastNode == owner ? 1 : 0, auxGraph, weights, minLengths);
							}
							maxUpperProxyY = Math.Max(maxUpperProxyY, graph.GetCenterY(node));
							if (lowerProxyAux != null && lowerProxyOwner != owner && minLowerProxyY <= graph.GetCenterY(node))
							{
								this.AddConstraint(lowerProxyAux, aux, GetNodeDistance(graph, layer, lowerProxy, node), 0, auxGraph, weights, minLengths);
								minLowerProxyY = double.MaxValue;
							}
							upperProxyOwner = owner;
							upperProxy = node;
							upperProxyInfo = info;
							upperProxyAux = aux;
						}
						else
						{
							if (lowerProxyAux != null)
							{
								this.AddConstraint(lowerProxyAux, aux, GetNodeDistance(graph, layer, lowerProxy, node), lowerProxyOwner == owner ? 1 : 0, auxGraph, weights, minLengths);
							}
							else if (lastAux != null)
							{
								this.AddConstraint(lastAux, aux, graph.GetWidth(lastNode) * 0.5 + GetNodeDistance(graph, layer, lastNode, node), lastNode == owner ? 1 : 0, auxGraph, weights, minLengths);
							}
							minLowerProxyY = Math.Min(minLowerProxyY, graph.GetCenterY(node));
							if (upperProxyAux != null && upperProxyOwner != owner && maxUpperProxyY >= graph.GetCenterY(node))
							{
								this.AddConstraint(upperProxyAux, aux, GetNodeDistance(graph, layer, upperProxy, node), 0, auxGraph, weights, minLengths);
								maxUpperProxyY = double.MinValue;
							}
							lowerProxy = node;
							lowerProxyAux = aux;
							lowerProxyInfo = info;
							lowerProxyOwner = owner;
						}
					}
					else if (info.Type != NodeKind.ProxyForEdgeAtGroup)
					{
						// A regular node closes the pending proxies. Each proxy must sit half the
						// node's width plus the distance to its left, with weight 1 when the proxy
						// belongs to this node.
						if (lowerProxyAux != null)
						{
							int weight = lowerProxyInfo.AssociatedNode == node ? 1 : 0;
							this.AddConstraint(lowerProxyAux, aux, graph.GetWidth(node) * 0.5 + GetNodeDistance(graph, layer, lowerProxy, node), weight, auxGraph, weights, minLengths);
							minLowerProxyY = double.MaxValue;
							lowerProxyAux = null;
							lowerProxyInfo = null;
							lowerProxy = null;
							lowerProxyOwner = null;
						}
						if (upperProxyAux != null)
						{
							int weight = upperProxyInfo.AssociatedNode == node ? 1 : 0;
							this.AddConstraint(upperProxyAux, aux, graph.GetWidth(node) * 0.5 + GetNodeDistance(graph, layer, upperProxy, node), weight, auxGraph, weights, minLengths);
							maxUpperProxyY = double.MinValue;
							upperProxyAux = null;
							upperProxyInfo = null;
							upperProxy = null;
							upperProxyOwner = null;
						}
						if (lastAux != null)
						{
							this.AddConstraint(lastAux, aux, 0.5 * (graph.GetWidth(lastNode) + graph.GetWidth(node)) + GetNodeDistance(graph, layer, lastNode, node), 0, auxGraph, weights, minLengths);
						}
						if (info.Type == NodeKind.Normal)
						{
							// Adds a direct spacing constraint between Normal nodes separated by
							// other nodes. Their gap is then at least their own distance, not just
							// the sum of the gaps through the nodes in between.
							if (lastNormalAux != null && lastNormalAux != lastAux)
							{
								this.AddConstraint(lastNormalAux, aux, 0.5 * (graph.GetWidth(lastNormal) + graph.GetWidth(node)) + GetNodeDistance(graph, layer, lastNormal, node), 0, auxGraph, weights, minLengths);
							}
							lastNormalAux = aux;
							lastNormal = node;
						}
						if (info.Type == NodeKind.GroupEnd)
						{
							Node group = info.AssociatedNode;
							Node beginAux = (Node) groupBeginNodes.Get(group);
							Node endAux = (Node) groupEndNodes.Get(group);
							// Adds one width constraint per group from begin border to end border,
							// using the begin node of this layer. The ContainsEdge check avoids
							// duplicates, and the edge is stored for the group-compaction
							// weighting.
							if (!auxGraph.ContainsEdge(beginAux, endAux))
							{
								groupConstraintEdges.Add(this.AddConstraint(beginAux, endAux, GetNodeDistance(graph, layer, (Node) groupBeginOfGroup.Get(group), node), 0, auxGraph, weights, minLengths));
							}
						}
						lastAux = aux;
						lastNode = node;
					}

					if (info.Type == NodeKind.SameLayerSideProxy)
					{
						Edge sameLayerEdge = info.AssociatedEdge;
						if (proxyPairs.ContainsKey(sameLayerEdge))
						{
							ProxyPair pair = (ProxyPair) proxyPairs.Get(sameLayerEdge);
							// A missing proxy on one side is replaced by the edge endpoint with
							// the smaller Position (upper) or the larger Position (lower). The
							// constraint is added only if both auxiliary nodes already exist at
							// this point.
							Node upperNode = pair.GetUpperProxy();
							if (upperNode == null)
							{
								int sourcePosition = currentData.GetNodeData(sameLayerEdge.Source).Position;
								int targetPosition = currentData.GetNodeData(sameLayerEdge.Target).Position;
								upperNode = sourcePosition < targetPosition ? sameLayerEdge.Source : sameLayerEdge.Target;
							}
							Node lowerNode = pair.GetLowerProxy();
							if (lowerNode == null)
							{
								int sourcePosition = currentData.GetNodeData(sameLayerEdge.Source).Position;
								int targetPosition = currentData.GetNodeData(sameLayerEdge.Target).Position;
								lowerNode = sourcePosition > targetPosition ? sameLayerEdge.Source : sameLayerEdge.Target;
							}
							Node lowerAux = nodeMap[lowerNode.Index];
							Node upperAux = nodeMap[upperNode.Index];
							if (lowerAux != null && upperAux != null)
							{
								double distance = GetNodeDistance(graph, layer, upperNode, lowerNode) + (graph.GetWidth(upperNode) + graph.GetWidth(lowerNode)) * 0.5;
								this.AddConstraint(upperAux, lowerAux, distance, 1, auxGraph, weights, minLengths);
							}
						}
						else
						{
							throw new Exception("Proxy must have a same layer edge");
						}
					}
					else if (info.CellCount() > 0)
					{
						// Same-layer edges without a registered upper proxy keep the already
						// visited opposite endpoint to the left of this node, with weight 1
						// pulling them close.
						for (LinkedNode sameLayerCell = info.FirstSameLayerEdgeCell; sameLayerCell != null; sameLayerCell = sameLayerCell.Previous())
						{
							Edge sameLayerEdge = (Edge) sameLayerCell.Info;
							if (!proxyPairs.ContainsKey(sameLayerEdge) || ((ProxyPair) proxyPairs.Get(sameLayerEdge)).GetUpperProxy() == null)
							{
								Node opposite = sameLayerEdge.GetOpposite(node);
								Node nodeAux = nodeMap[node.Index];
								Node oppositeAux = nodeMap[opposite.Index];
								if (nodeAux != null && oppositeAux != null)
								{
									double nodeWidth = graph.GetWidth(node);
									double oppositeWidth = graph.GetWidth(opposite);
									this.AddConstraint(oppositeAux, nodeAux, GetNodeDistance(graph, layer, opposite, node) + nodeWidth * 0.5 + oppositeWidth * 0.5, 1, auxGraph, weights, minLengths);
								}
							}
						}
					}
				}

				// For same-layer edges whose other end is a ProxyForEdgeAtGroup, orders the proxy
				// and that node by the Position of the owner and the opposite node.
				INodeCursor sideCursor = sideProxies.Nodes();
				while (sideCursor.Ok)
				{
					Node proxy = sideCursor.Node;
					INodeInfo proxyInfo = currentData.GetNodeData(proxy);
					Node owner = proxyInfo.AssociatedNode;
					Edge sameLayerEdge = proxyInfo.AssociatedEdge;
					if (sameLayerEdge != null)
					{
						Node opposite = sameLayerEdge.GetOpposite(owner);
						INodeInfo oppositeInfo = currentData.GetNodeData(opposite);
						INodeInfo ownerInfo = currentData.GetNodeData(owner);
						if (oppositeInfo.Type == NodeKind.ProxyForEdgeAtGroup)
						{
							Node oppositeAux = nodeMap[opposite.Index];
							Node proxyAux = nodeMap[proxy.Index];
							if (oppositeInfo.Position < ownerInfo.Position)
							{
								this.AddConstraint(oppositeAux, proxyAux, GetNodeDistance(graph, layer, opposite, proxy), 1, auxGraph, weights, minLengths);
							}
							else
							{
								this.AddConstraint(proxyAux, oppositeAux, GetNodeDistance(graph, layer, proxy, opposite), 1, auxGraph, weights, minLengths);
							}
						}
					}
					sideCursor.Next();
				}
				if (lastNode != null)
				{
					// Closes the layer: the last regular node keeps clear of the right border and
					// of the right border of its lane, when one exists.
					this.AddConstraint(lastAux, right, GetNodeDistance(graph, layer, lastNode, null) + graph.GetWidth(lastNode) * 0.5, 0, auxGraph, weights, minLengths);
					int lastIndex = lastNode.Index;
					if (laneIndices[lastIndex] >= 0 && laneIndices[lastIndex] < laneBorders.Length)
					{
						this.AddConstraint(lastAux, laneBorders[laneIndices[lastIndex]], GetNodeDistance(graph, layer, lastNode, null) + laneEnds[laneIndices[lastIndex]] + graph.GetWidth(lastNode) * 0.5, 0, auxGraph, weights, minLengths);
					}
				}
			}

			int[] edgeWeights = new int[graph.E];
			System.Collections.IComparer targetComparer = new EdgeTargetPositionComparer(this);
			INodeCursor outCursor = graph.CreateNodeCursor();
			while (outCursor.Ok)
			{
				// For odd out-degree, out-edges are sorted by target position and the middle one
				// gets +160. With out-degree 3 the offsets are -1, 0 and 1, so the second edge is
				// favoured. Edges whose endpoints share an auxiliary node keep weight 0.
				bool odd = (outCursor.Node.OutDegree & 1) == 1;
				if (odd)
				{
					outCursor.Node.SortOutEdges(targetComparer);
				}
				int offset = -outCursor.Node.OutDegree / 2;
				for (Edge edge = outCursor.Node.FirstOutEdge; edge != null; edge = edge.NextOutEdge, offset++)
				{
					int index = edge.Index;
					Node sourceAux = nodeMap[edge.Source.Index];
					Node targetAux = nodeMap[edge.Target.Index];
					if (sourceAux != targetAux)
					{
						int weight = defaultEdgeWeight;
						if (!partitionEdges.GetBool(edge))
						{
							// Non-partition bend-to-bend edges get the bend segment weight, and
							// edges leaving a bend node get 41 instead of 40.
							bool sourceIsBend = IsBendNode(layoutDataProvider, edge.Source);
							bool targetIsBend = IsBendNode(layoutDataProvider, edge.Target);
							if (sourceIsBend && targetIsBend)
							{
								weight = bendSegmentWeight;
							}
							else if (sourceIsBend)
							{
								weight++;
							}
						}
						if (odd && offset == 0)
						{
							weight += defaultEdgeWeight * 4;
						}
						edgeWeights[index] = weight;
					}
				}
				outCursor.Next();
			}
			System.Collections.IComparer sourceComparer = new EdgeSourcePositionComparer(this);
			INodeCursor inCursor = graph.CreateNodeCursor();
			while (inCursor.Ok)
			{
				// Does the same for in-edges: the middle in-edge of an odd in-degree node, ordered
				// by source position, gets +160.
				bool odd = (inCursor.Node.InDegree & 1) == 1;
				if (odd)
				{
					inCursor.Node.SortInEdges(sourceComparer);
					int offset = -inCursor.Node.InDegree / 2;
					for (Edge edge = inCursor.Node.FirstInEdge; edge != null; edge = edge.NextInEdge, offset++)
					{
						Node sourceAux = nodeMap[edge.Source.Index];
						Node targetAux = nodeMap[edge.Target.Index];
						if (sourceAux != targetAux && offset == 0)
						{
							edgeWeights[edge.Index] += defaultEdgeWeight * 4;
						}
					}
				}
				inCursor.Next();
			}
			IEdgeCursor weightCursor = graph.CreateEdgeCursor();
			while (weightCursor.Ok)
			{
				Edge edge = weightCursor.Edge;
				int index = edge.Index;
				double weight = edgeWeights[index];
				double originalWeight = weight;
				// Scales the weight by a factor between 0.2 and 1 that shrinks with the endpoints'
				// degrees. For example, source out-degree 3 and target in-degree 2 give 1 - 0.3 =
				// 0.7, so 200 becomes 140.
				weight *= 1d - 0.1 * Math.Min(8, edge.Source.OutDegree + edge.Target.InDegree - 2);
				if (partitionEdges.GetBool(edge))
				{
					double lengthFactor = 1d;
					if (BreakLongSegments)
					{
						Edge originalEdge = currentData.GetEdgeData(edge).AssociatedEdge;
						Node source;
						Node target;
						if (originalEdge != null)
						{
							source = originalEdge.Source;
							target = originalEdge.Target;
						}
						else
						{
							source = edge.Source;
							target = edge.Target;
						}
						INodeInfo sourceInfo = currentData.GetNodeData(source);
						INodeInfo targetInfo = currentData.GetNodeData(target);
						if (sourceInfo != null && targetInfo != null)
						{
							// The length factor is the layer span of the original edge divided by
							// the number of layer gaps. With 5 layers, an edge spanning 2 layers
							// has factor 0.5, and the partition weight becomes 0.25 of its value.
							lengthFactor = Math.Abs(targetInfo.Layer - sourceInfo.Layer) / (double) (layers.Size() - 1);
						}
					}
					weight *= 0.5 * lengthFactor;
				}
				if (IsBendNode(currentData, edge.Source) && weight > 0d)
				{
					weight += 2d;
				}
				// An edge that started positive keeps at least 1, and one that started at 0 stays
				// 0.
				edgeWeights[index] = zaldaNia.jalsaTro.Util.MathUtils.ToInt(originalWeight > 0d ? Math.Max(1d, weight) : 0d);
				weightCursor.Next();
			}
			if (laneBorders != null)
			{
				IEdgeCursor ec = graph.CreateEdgeCursor();
				while (ec.Ok)
				{
					Edge edge = ec.Edge;
					int sourceIndex = edge.Source.Index;
					int targetIndex = edge.Target.Index;
					// Only edges between two real lanes are scaled. Edges touching a node without
					// a lane keep their weight.
					if (laneIndices[sourceIndex] != laneIndices[targetIndex] && laneIndices[sourceIndex] >= 0 && laneIndices[targetIndex] >= 0)
					{
						edgeWeights[edge.Index] = (int) (edgeWeights[edge.Index] * this.swimLaneCrossingWeight);
					}
					ec.Next();
				}
			}

			IEdgeMap extraWeights = MapFactory.CreateHashedEdgeMap();
			for (int i = 0; i < layers.Size(); i++)
			{
				EdgeList layerEdges = new EdgeList();
				for (LinkedNode cell = layers.GetRow(i).List.FirstCell; cell != null; cell = cell.Previous())
				{
					Node node = (Node) cell.Info;
					for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
					{
						int index = edge.Index;
						int weight = edgeWeights[index];
						if (weight > 0)
						{
							layerEdges.Add(edge);
							Node sourceAux = nodeMap[edge.Source.Index];
							Node targetAux = nodeMap[edge.Target.Index];
							if (sourceAux != targetAux)
							{
								// The edge node has edges to both endpoints' auxiliary nodes with
								// the same weight. The minimum lengths make the cost smallest when
								// rank(source) + 2520·sourceX equals rank(target) + 2520·targetX,
								// with the x of the source and target points. For example, source
								// x 5 and target x -3 give minimum length 20160 on the target
								// edge.
								Node edgeNode = auxGraph.CreateNode();
								edgeNodes[index] = edgeNode;
								Edge sourceEdge = auxGraph.CreateEdge(edgeNode, sourceAux);
								Edge targetEdge = auxGraph.CreateEdge(edgeNode, targetAux);
								weights.SetInt(sourceEdge, weight);
								weights.SetInt(targetEdge, weight);
								double sourceOffset = CoordinateScale * graph.GetSourcePoint(edge).X;
								double targetOffset = CoordinateScale * graph.GetTargetPoint(edge).X;
								if (sourceOffset > targetOffset)
								{
									int diff = zaldaNia.jalsaTro.Util.MathUtils.ToInt(zaldaNia.jalsaTro.Util.MathUtils.Round(sourceOffset - targetOffset));
									minLengths.SetInt(sourceEdge, 0);
									minLengths.SetInt(targetEdge, diff);
								}
								else
								{
									int diff = zaldaNia.jalsaTro.Util.MathUtils.ToInt(zaldaNia.jalsaTro.Util.MathUtils.Round(targetOffset - sourceOffset));
									minLengths.SetInt(sourceEdge, diff);
									minLengths.SetInt(targetEdge, 0);
								}
							}
						}
					}
				}
				if (criticalEdgeMap == null && alignNodesMap == null)
				{
					// Finds a conflict-free set among this layer's weighted edges and adds 100000
					// to segments between two non-Normal nodes that touch no group node, and 10000
					// to the others. The added amount is recorded in extraWeights so that group
					// compaction can subtract it.
					if (reduceBends)
					{
						EdgeList segments = this.FindIndependentSegments(layerEdges, groupEdges);
						IEdgeCursor ec = segments.Edges();
						while (ec.Ok)
						{
							Edge segment = ec.Edge;
							INodeInfo sourceInfo = currentData.GetNodeData(segment.Source);
							INodeInfo targetInfo = currentData.GetNodeData(segment.Target);
							bool innerSegment = sourceInfo.Type != NodeKind.Normal && !(targetInfo.Type == NodeKind.Normal);
							bool groupSegment = sourceInfo.Type == NodeKind.SourceGroupNode || targetInfo.Type == NodeKind.TargetGroupNode;
							int extraWeight = innerSegment && !groupSegment ? 100000 : 10000;
							IEdgeCursor auxCursor = edgeNodes[segment.Index].CreateEdgeCursor();
							while (auxCursor.Ok)
							{
								Edge auxEdge = auxCursor.Edge;
								int newWeight = weights.GetInt(auxEdge) + extraWeight;
								extraWeights.SetInt(auxEdge, extraWeight);
								weights.SetInt(auxEdge, newWeight);
								auxCursor.Next();
							}
							ec.Next();
						}
					}
				}
			}

			if (this.fromSketchSequenceAssignment)
			{
				if (hasExactNodes)
				{
					// One anchor node serves all exact nodes, each through its own fix node. With
					// centre x 10, the node edge needs length 25200, which pulls the node's rank
					// to the anchor rank plus 25200. The offset later makes the anchor 0.
					anchor = auxGraph.CreateNode();
					int weight = exactPlacementWeight;
					INodeCursor nc = graph.CreateNodeCursor();
					while (nc.Ok)
					{
						Node node = nc.Node;
						if (IsPlacedExactly(graph, layoutDataProvider, node, false))
						{
							Node nodeAux = nodeMap[node.Index];
							Node fixNode = auxGraph.CreateNode();
							Edge anchorEdge = auxGraph.CreateEdge(fixNode, anchor);
							Edge nodeEdge = auxGraph.CreateEdge(fixNode, nodeAux);
							weights.SetInt(anchorEdge, weight);
							weights.SetInt(nodeEdge, weight);
							double nodeOffset = CoordinateScale * graph.GetCenterX(node);
							double anchorOffset = 0d;
							if (nodeOffset > anchorOffset)
							{
								int diff = zaldaNia.jalsaTro.Util.MathUtils.ToInt(zaldaNia.jalsaTro.Util.MathUtils.Round(nodeOffset - anchorOffset));
								minLengths.SetInt(anchorEdge, 0);
								minLengths.SetInt(nodeEdge, diff);
							}
							else
							{
								int diff = zaldaNia.jalsaTro.Util.MathUtils.ToInt(zaldaNia.jalsaTro.Util.MathUtils.Round(anchorOffset - nodeOffset));
								minLengths.SetInt(anchorEdge, diff);
								minLengths.SetInt(nodeEdge, 0);
							}
						}
						nc.Next();
					}
				}
			}

			if (groupCompactionStrategy == 1)
			{
				// Sums all auxiliary weights minus bend-reduction extras, counting zero as 1. The
				// group width edges then get twice that total, so shrinking groups outweighs every
				// other goal.
				int totalWeight = 0;
				IEdgeCursor ec = auxGraph.CreateEdgeCursor();
				while (ec.Ok)
				{
					Edge edge = ec.Edge;
					int weight = weights.GetInt(edge) - extraWeights.GetInt(edge);
					totalWeight += weight == 0 ? 1 : weight;
					ec.Next();
				}
				IEdgeCursor gc = groupConstraintEdges.Edges();
				while (gc.Ok)
				{
					Edge edge = gc.Edge;
					weights.SetInt(edge, 2 * totalWeight);
					gc.Next();
				}
			}
			else
			{
				IEdgeCursor gc = groupConstraintEdges.Edges();
				while (gc.Ok)
				{
					Edge edge = gc.Edge;
					weights.SetInt(edge, 1);
					gc.Next();
				}
			}
			int maxAuxWeight = 0;
			IEdgeCursor maxCursor = auxGraph.CreateEdgeCursor();
			while (maxCursor.Ok)
			{
				Edge edge = maxCursor.Edge;
				maxAuxWeight = Math.Max(maxAuxWeight, weights.GetInt(edge));
				maxCursor.Next();
			}
			// Worked example: a compaction weight of 100000000 gives divisor 5263, and 100000000 /
			// 5263 + 1000 = 20000. Weights below 1000 stay unchanged, which keeps light edges in
			// proportion.
			if (maxAuxWeight > MaxWeight)
			{
				int divisor = maxAuxWeight / (MaxWeight - WeightThreshold);
				IEdgeCursor ec = auxGraph.CreateEdgeCursor();
				while (ec.Ok)
				{
					Edge edge = ec.Edge;
					int weight = weights.GetInt(edge);
					if (weight >= WeightThreshold)
					{
						weights.SetInt(edge, weight / divisor + WeightThreshold);
					}
					ec.Next();
				}
			}

			double scale;
			if (baryCenterMode)
			{
				int[] leftRanks = new int[auxGraph.N];
				long remaining = this.maximalDuration - zaldaNia.jalsaTro.Util.MathUtils.CurrentTimeMillis() + startTime;
				// First run: the left solution. Exact coordinates are applied to it before the
				// graph is reversed for the second run.
				NetworkSimplexRanking.Simplex(auxGraph, MapFactory.CreateIndexNodeMap(leftRanks), weights, minLengths, remaining);
				if (anchor != null)
				{
					int shift = -leftRanks[anchor.Index];
					this.ApplyExactCoordinates(graph, layers, layoutDataProvider, shift, leftRanks, nodeMap);
				}
				int[] rightRanks = new int[auxGraph.N];
				// Reverses every auxiliary edge so the second run mirrors the drawing. Edge-node
				// edges are turned back and their minimum lengths swapped, so they stay two-sided
				// port pulls in the mirrored problem.
				IEdgeCursor reverseCursor = auxGraph.CreateEdgeCursor();
				while (reverseCursor.Ok)
				{
					auxGraph.ReverseEdge(reverseCursor.Edge);
					reverseCursor.Next();
				}
				for (int i = 0; i < edgeNodes.Length; i++)
				{
					Node edgeNode = edgeNodes[i];
					if (edgeNode != null)
					{
						Edge first = edgeNode.FirstInEdge;
						Edge second = first.NextInEdge;
						auxGraph.ReverseEdge(first);
						auxGraph.ReverseEdge(second);
						int firstLength = minLengths.GetInt(first);
						int secondLength = minLengths.GetInt(second);
						minLengths.SetInt(first, secondLength);
						minLengths.SetInt(second, firstLength);
					}
				}
				remaining = this.maximalDuration - zaldaNia.jalsaTro.Util.MathUtils.CurrentTimeMillis() + startTime;
				NetworkSimplexRanking.Simplex(auxGraph, MapFactory.CreateIndexNodeMap(rightRanks), weights, minLengths, remaining);
				// Negating the mirrored ranks maps them back to the original orientation. Each x
				// is then (left + right + offset) · 0.5 / 2520, the mean of both solutions.
				for (int i = 0; i < rightRanks.Length; i++)
				{
					int rank = rightRanks[i];
					rightRanks[i] = -rank;
				}
				if (anchor != null)
				{
					int shift = -rightRanks[anchor.Index];
					this.ApplyExactCoordinates(graph, layers, layoutDataProvider, shift, rightRanks, nodeMap);
				}
				int offset;
				if (anchor != null)
				{
					offset = -(leftRanks[anchor.Index] + rightRanks[anchor.Index]);
				}
				else
				{
					int minLeft = int.MaxValue;
					int minRight = int.MaxValue;
					// In the reversed graph the border's original out-edges are in-edges. The
					// offset puts the leftmost bound reached from left at x 0 in the averaged
					// drawing.
					if (left.InDegree > 0)
					{
						for (Edge edge = left.FirstInEdge; edge != null; edge = edge.NextInEdge)
						{
							int sourceIndex = edge.Source.Index;
							int length = minLengths.GetInt(edge);
							minLeft = Math.Min(minLeft, leftRanks[sourceIndex] - length);
							minRight = Math.Min(minRight, rightRanks[sourceIndex] - length);
						}
						offset = -(minLeft + minRight);
					}
					else
					{
						offset = 0;
					}
				}
				scale = 0.5 / CoordinateScale;
				INodeCursor nc = graph.CreateNodeCursor();
				while (nc.Ok)
				{
					Node node = nc.Node;
					int auxIndex = nodeMap[node.Index].Index;
					if (anchor == null || !IsPlacedExactly(graph, layoutDataProvider, node, false))
					{
						graph.SetCenter(node, (leftRanks[auxIndex] + rightRanks[auxIndex] + offset) * scale, graph.GetCenterY(node));
					}
					nc.Next();
				}
				if (laneBorders != null)
				{
					// Lane geometry: lane 0 starts left's inset before the left border, and each
					// lane ends at its border node. Each next lane starts where the previous one
					// ends. The last lane's stored right inset is added to right's x, so that lane
					// ends past the right border.
					laneStarts[0] = (leftRanks[left.Index] + rightRanks[left.Index] + offset) * scale - laneStarts[0];
					for (int i = 0; i < laneBorders.Length; i++)
					{
						int borderIndex = laneBorders[i].Index;
						laneEnds[i] = (leftRanks[borderIndex] + rightRanks[borderIndex] + offset) * scale;
						if (i > 0)
						{
							laneStarts[i] = laneEnds[i - 1];
						}
					}
					if (laneBorders.Length > 0)
					{
						laneStarts[laneBorders.Length] = laneEnds[laneBorders.Length - 1];
					}
					laneEnds[laneBorders.Length] += (leftRanks[right.Index] + rightRanks[right.Index] + offset) * scale;
				}
			}
			else
			{
				int[] ranks = new int[auxGraph.N];
				long remaining = this.maximalDuration - zaldaNia.jalsaTro.Util.MathUtils.CurrentTimeMillis() + startTime;
				NetworkSimplexRanking.Simplex(auxGraph, MapFactory.CreateIndexNodeMap(ranks), weights, minLengths, remaining);
				scale = 1.0 / CoordinateScale;
				int offset;
				if (anchor != null)
				{
					offset = -ranks[anchor.Index];
					this.ApplyExactCoordinates(graph, layers, layoutDataProvider, offset, ranks, nodeMap);
				}
				else
				{
					int minRank = int.MaxValue;
					// Example: the left → A constraint has length 37800 and A's rank is 50400, so
					// minRank is 12600. Then A's x is (50400 - 12600) / 2520 = 15, which puts the
					// left border at 0.
					if (left.OutDegree > 0)
					{
						for (Edge edge = left.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
						{
							int targetIndex = edge.Target.Index;
							int length = minLengths.GetInt(edge);
							minRank = Math.Min(minRank, ranks[targetIndex] - length);
						}
						offset = -minRank;
					}
					else
					{
						offset = 0;
					}
				}
				INodeCursor nc = graph.CreateNodeCursor();
				while (nc.Ok)
				{
					Node node = nc.Node;
					// With an anchor, exact nodes keep their own x and only the other nodes are
					// written.
					if (anchor == null || !IsPlacedExactly(graph, layoutDataProvider, node, false))
					{
						Node nodeAux = nodeMap[node.Index];
						int rank = ranks[nodeAux.Index];
						graph.SetCenter(node, (offset + rank) * scale, graph.GetCenterY(node));
					}
					nc.Next();
				}
				if (StraightenEdges)
				{
					// Collects both sides of every node with their degree and straightens the
					// lowest-degree sides first, since the sort orders by degree ascending.
					DoublyLinkedList entries = new DoublyLinkedList();
					INodeCursor entryCursor = graph.CreateNodeCursor();
					while (entryCursor.Ok)
					{
						Node node = entryCursor.Node;
						entries.Add(new NodeDegreeEntry(node, false, node.InDegree));
						entries.Add(new NodeDegreeEntry(node, true, node.OutDegree));
						entryCursor.Next();
					}
					entries.Sort(new NodeDegreeEntryComparer());
					ICursor cursor = entries.Cursor();
					while (cursor.Ok)
					{
						NodeDegreeEntry entry = (NodeDegreeEntry) cursor.Current;
						this.StraightenSegments(entry.EntryNode, graph, currentData, 0.5, entry.IsOutgoing);
						cursor.Next();
					}
				}
				if (laneBorders != null)
				{
					laneStarts[0] = (ranks[left.Index] + offset) * scale - laneStarts[0];
					for (int i = 0; i < laneBorders.Length; i++)
					{
						int borderIndex = laneBorders[i].Index;
						laneEnds[i] = (ranks[borderIndex] + offset) * scale;
						if (i > 0)
						{
							laneStarts[i] = laneEnds[i - 1];
						}
					}
					if (laneBorders.Length > 0)
					{
						laneStarts[laneBorders.Length] = laneEnds[laneBorders.Length - 1];
					}
					laneEnds[laneBorders.Length] += (ranks[right.Index] + offset) * scale;
				}
			}
			if (laneBorders != null)
			{
				// Writes each lane's computed start and width into its lane object.
				for (int i = 0; i < layers.Size(); i++)
				{
					int count = 0;
					for (LinkedNode cell = layers.GetRow(i).List.FirstCell; cell != null; cell = cell.Previous())
					{
						Node node = (Node) cell.Info;
						int index = node.Index;
						positions[index] = count++;
						LaneKey lane = currentData.GetNodeData(node).Context;
						if (lane != null)
						{
							int laneIndex = lane.ComputedLaneIndex;
							lane.SetComputedLanePosition(laneStarts[laneIndex]);
							lane.SetComputedLaneWidth(laneEnds[laneIndex] - laneStarts[laneIndex]);
						}
					}
				}
			}
			// Clears the shared state so that helpers used outside this call find no stale data.
			currentData = null;
			distanceCalculator = null;
		}

		/// <summary>
		/// Passes each node's position in its layer walk to node data that implements
		/// IEdgeCellHolder. Other node data is skipped.
		/// </summary>
		internal virtual void AssignLaneIndices(ILayerList layers)
		{
			for (int i = 0; i < layers.Size(); i++)
			{
				ILayer layer = layers.GetRow(i);
				int position = 0;
				for (LinkedNode cell = layer.List.FirstCell; cell != null; cell = cell.Previous(), position++)
				{
					Node node = (Node) cell.Info;
					INodeInfo info = currentData.GetNodeData(node);
					GroupedIncrementalLayerer.IEdgeCellHolder holder = info as GroupedIncrementalLayerer.IEdgeCellHolder;
					if (holder != null)
					{
						holder.InsertLayer(position);
					}
				}
			}
		}

		/// <summary>
		/// Builds a conflict graph with one node per non-excluded edge. Two edges conflict if they
		/// share a non-Normal source, share a non-Normal target, or cross. The graph-colouring
		/// helper returns an independent set, and in bary center mode segments touching group
		/// source or target nodes are dropped.
		/// </summary>
		private EdgeList FindIndependentSegments(EdgeList edges, IDataAccessor excludedEdges)
		{
			Graph conflictGraph = new Graph();
			NodeSet sourceSet = new NodeSet();
			NodeList sources = new NodeList();
			NodeSet targetSet = new NodeSet();
			NodeList targets = new NodeList();
			IEdgeMap edgeToNode = MapFactory.CreateHashedEdgeMap();
			INodeMap nodeToEdge = MapFactory.CreateHashedNodeMap();
			IEdgeCursor ec = edges.Edges();
			while (ec.Ok)
			{
				Edge edge = ec.Edge;
				if (!excludedEdges.GetBool(edge))
				{
					if (sourceSet.Add(edge.Source))
					{
						sources.Add(edge.Source);
					}
					if (targetSet.Add(edge.Target))
					{
						targets.Add(edge.Target);
					}
					Node conflictNode = conflictGraph.CreateNode();
					edgeToNode.Set(edge, conflictNode);
					nodeToEdge.Set(conflictNode, edge);
				}
				ec.Next();
			}
			INodeCursor sc = sources.Nodes();
			while (sc.Ok)
			{
				Node source = sc.Node;
				INodeInfo info = currentData.GetNodeData(source);
				if (info.Type != NodeKind.Normal)
				{
					Edge[] outEdges = new EdgeList(source.CreateOutEdgeCursor()).ToEdgeArray();
					for (int i = 0; i < outEdges.Length; i++)
					{
						if (excludedEdges.GetBool(outEdges[i]))
						{
							continue;
						}
						Node first = (Node) edgeToNode.Get(outEdges[i]);
						for (int j = i + 1; j < outEdges.Length; j++)
						{
							if (excludedEdges.GetBool(outEdges[j]))
							{
								continue;
							}
							Node second = (Node) edgeToNode.Get(outEdges[j]);
							// FindEdgeBetween keeps shared-endpoint conflicts from being added
							// twice.
							if (first.FindEdgeBetween(second) == null)
							{
								conflictGraph.CreateEdge(first, second);
							}
						}
					}
				}
				sc.Next();
			}
			INodeCursor tc = targets.Nodes();
			while (tc.Ok)
			{
				Node target = tc.Node;
				INodeInfo info = currentData.GetNodeData(target);
				if (info.Type != NodeKind.Normal)
				{
					Edge[] inEdges = new EdgeList(target.CreateInEdgeCursor()).ToEdgeArray();
					for (int i = 0; i < inEdges.Length; i++)
					{
						if (excludedEdges.GetBool(inEdges[i]))
						{
							continue;
						}
						Node first = (Node) edgeToNode.Get(inEdges[i]);
						for (int j = i + 1; j < inEdges.Length; j++)
						{
							if (excludedEdges.GetBool(inEdges[j]))
							{
								continue;
							}
							Node second = (Node) edgeToNode.Get(inEdges[j]);
							if (first.FindEdgeBetween(second) == null)
							{
								conflictGraph.CreateEdge(first, second);
							}
						}
					}
				}
				tc.Next();
			}
			Edge[] allEdges = edges.ToEdgeArray();
			for (int i = 0; i < allEdges.Length; i++)
			{
				Edge edge = allEdges[i];
				if (excludedEdges.GetBool(edge))
				{
					continue;
				}
				Node first = (Node) edgeToNode.Get(edge);
				for (int j = i + 1; j < allEdges.Length; j++)
				{
					Edge other = allEdges[j];
					if (!excludedEdges.GetBool(other) && EdgesCross(edge, other, currentData))
					{
						Node second = (Node) edgeToNode.Get(other);
						conflictGraph.CreateEdge(first, second);
					}
				}
			}
			EdgeList result = new EdgeList();
			NodeList independentSet = GraphColoring.FindIndependentSet(conflictGraph);
			INodeCursor ic = independentSet.Nodes();
			while (ic.Ok)
			{
				Edge edge = (Edge) nodeToEdge.Get(ic.Node);
				INodeInfo sourceInfo = currentData.GetNodeData(edge.Source);
				INodeInfo targetInfo = currentData.GetNodeData(edge.Target);
				if (!BaryCenterMode)
				{
					result.Add(edge);
				}
				else if (sourceInfo.Type != NodeKind.SourceGroupNode && targetInfo.Type != NodeKind.TargetGroupNode)
				{
					result.Add(edge);
				}
				ic.Next();
			}
			return result;
		}

		/// <summary>
		/// Edges cross when their sources and targets are in strictly opposite order. For example,
		/// sources 1 and 3 with targets 4 and 2 cross. Shared sources or targets return false, and
		/// endpoints in different layers throw.
		/// </summary>
		private static bool EdgesCross(Edge edge1, Edge edge2, IItemDataProvider layoutDataProvider)
		{
			INodeInfo source1 = layoutDataProvider.GetNodeData(edge1.Source);
			INodeInfo source2 = layoutDataProvider.GetNodeData(edge2.Source);
			INodeInfo target1 = layoutDataProvider.GetNodeData(edge1.Target);
			INodeInfo target2 = layoutDataProvider.GetNodeData(edge2.Target);
			if (source1.Layer != source2.Layer || target1.Layer != target2.Layer)
			{
				throw new Exception("wrong input");
			}
			if (source1.Position < source2.Position && target1.Position > target2.Position)
			{
				return true;
			}
			if (source1.Position <= source2.Position)
			{
				return false;
			}
			return target1.Position < target2.Position;
		}

		/// <summary>
		/// Does nothing unless exact placement is enforced. For each exact node, shift is the
		/// scaled sketch centre minus offset + rank, and adding it puts the node at its sketch x.
		/// Nodes before the first exact node move with a negative shift, and nodes after the last
		/// move with a positive one. Between two exact nodes a non-negative difference moves them
		/// by lastShift + difference/2 when lastShift &gt; 0, and a negative difference maps them
		/// linearly.
		/// </summary>
		private void ApplyExactCoordinates(LayoutGraph graph, ILayerList layers, IItemDataProvider layoutDataProvider, int offset, int[] ranks, Node[] nodeMap)
		{
			if (!this.exactPlacementEnforced)
			{
				return;
			}
			for (int i = 0; i < layers.Size(); i++)
			{
				ILayer layer = layers.GetRow(i);
				LinkedNode lastExactCell = null;
				int lastShift = 0;
				for (LinkedNode cell = layer.List.FirstCell; cell != null; cell = cell.Previous())
				{
					Node node = (Node) cell.Info;
					if (!IsPlacedExactly(graph, layoutDataProvider, node, false))
					{
						continue;
					}
					int shift = zaldaNia.jalsaTro.Util.MathUtils.ToInt(zaldaNia.jalsaTro.Util.MathUtils.Round(graph.GetCenterX(node) * CoordinateScale)) - (offset + ranks[nodeMap[node.Index].Index]);
					if (shift != 0 || lastShift != 0)
					{
						if (lastExactCell != null)
						{
							int difference = shift - lastShift;
							if (difference >= 0)
							{
								if (lastShift > 0)
								{
									int middleShift = lastShift + difference / 2;
									for (LinkedNode between = lastExactCell.Previous(); between != cell; between = between.Previous())
									{
										Node betweenNode = (Node) between.Info;
										ranks[nodeMap[betweenNode.Index].Index] += middleShift;
									}
								}
							}
							else
							{
								// Example: the earlier exact node's old rank start is 1000 with
								// lastShift 200, and the current exact node's rank end is 2000
								// with shift -100. A node at 1500 has ratio 0.5 and lands at 1200
								// + round(0.5 · 700) = 1550, between the new positions 1200 and
								// 1900.
								int start = ranks[nodeMap[((Node) lastExactCell.Info).Index].Index] - lastShift;
								int end = ranks[nodeMap[node.Index].Index];
								for (LinkedNode between = lastExactCell.Previous(); between != cell; between = between.Previous())
								{
									Node betweenNode = (Node) between.Info;
									double ratio = (double) (ranks[nodeMap[betweenNode.Index].Index] - start) / (end - start);
									ranks[nodeMap[betweenNode.Index].Index] = start + lastShift + zaldaNia.jalsaTro.Util.MathUtils.ToInt(zaldaNia.jalsaTro.Util.MathUtils.Round(ratio * (end + shift - (start + lastShift))));
								}
							}
						}
						else if (shift < 0)
						{
							for (LinkedNode before = layer.List.FirstCell; before != cell; before = before.Previous())
							{
								Node beforeNode = (Node) before.Info;
								ranks[nodeMap[beforeNode.Index].Index] += shift;
							}
						}
						ranks[nodeMap[node.Index].Index] += shift;
					}
					lastShift = shift;
					lastExactCell = cell;
				}
				if (lastShift > 0 && lastExactCell != null)
				{
					for (LinkedNode after = lastExactCell.Previous(); after != null; after = after.Previous())
					{
						Node afterNode = (Node) after.Info;
						ranks[nodeMap[afterNode.Index].Index] += lastShift;
					}
				}
			}
		}

		private void AddConstraint(Node from, Node to, double minDistance, double weight, Graph auxGraph, IEdgeMap weights, IEdgeMap minLengths)
		{
			// Rounds the double weight to the nearest int before delegating.
			this.AddConstraint(from, to, minDistance, zaldaNia.jalsaTro.Util.MathUtils.ToInt(zaldaNia.jalsaTro.Util.MathUtils.Round(weight)), auxGraph, weights, minLengths);
		}

		private Edge AddConstraint(Node from, Node to, double minDistance, int weight, Graph auxGraph, IEdgeMap weights, IEdgeMap minLengths)
		{
			Edge edge = auxGraph.CreateEdge(from, to);
			weights.SetInt(edge, weight);
			if (minDistance > 0d)
			{
				// Ceiling keeps tiny positive gaps nonzero. For example, 0.001 becomes ceil(2.52)
				// = 3. Zero or negative distances become length 0.
				int length = zaldaNia.jalsaTro.Util.MathUtils.ToInt(Math.Ceiling(CoordinateScale * minDistance));
				minLengths.SetInt(edge, length);
			}
			else
			{
				minLengths.SetInt(edge, 0);
			}
			return edge;
		}

		protected virtual double GetNodeDistance(LayoutGraph graph, ILayer layer, Node predNode, Node succ)
		{
			// Two exact nodes may touch, so their distance is 0. A null predecessor or successor
			// asks for the distance to the border.
			if (this.exactPlacementEnforced && predNode != null && succ != null
				&& IsPlacedExactly(graph, currentData, predNode, false) && IsPlacedExactly(graph, currentData, succ, false))
			{
				return 0d;
			}
			if (distanceCalculator == null)
			{
				return 0d;
			}
			double distance = distanceCalculator.GetSwapCost(graph, layer, currentData, predNode, succ);
			// The negated test also maps NaN to 0, together with negative costs.
			if (!(distance >= 0d))
			{
				return 0d;
			}
			return distance;
		}

		/// <summary>
		/// Runs only if the edge's ports may lie on the south side at the source and the north side
		/// at the target, without strong constraints. It moves this edge's ports to x offset 0 at
		/// both ends and spreads the other ports evenly on each side.
		/// </summary>
		private void DistributeSegmentPorts(Edge edge, LayoutGraph graph, IItemDataProvider layoutDataProvider, double spacingOffset, bool symmetric)
		{
			IEdgeData edgeInfo = layoutDataProvider.GetEdgeData(edge);
			if (!HasVerticalPorts(edgeInfo, false))
			{
				return;
			}
			DoublyLinkedList sourceEnds = this.CollectOutEndPoints(edge.Source, layoutDataProvider, graph);
			DoublyLinkedList leftSourceEnds = new DoublyLinkedList();
			DoublyLinkedList rightSourceEnds = new DoublyLinkedList();
			bool foundSource = false;
			ICursor sourceCursor = sourceEnds.Cursor();
			while (sourceCursor.Ok)
			{
				EdgeEndPoint endPoint = (EdgeEndPoint) sourceCursor.Current;
				if (endPoint.MatchesEdge(edge))
				{
					foundSource = true;
					endPoint.SetStartPortOffset(new Point2D(0d, endPoint.GetStartPortOffset().YValue));
				}
				else if (foundSource)
				{
					rightSourceEnds.Add(endPoint);
				}
				else
				{
					leftSourceEnds.Add(endPoint);
				}
				sourceCursor.Next();
			}
			double sourceHalfWidth = graph.GetWidth(edge.Source) / 2d;
			// step = halfWidth / (count + spacingOffset), and in symmetric mode count is the
			// larger side. For example, width 40 with 2 ports on the left, 1 on the right and
			// spacingOffset 0.5 gives step 8: left ports at -8 and -16, right port at +8.
			int leftCount = symmetric ? Math.Max(leftSourceEnds.Count, rightSourceEnds.Count) : leftSourceEnds.Count;
			double leftStep = sourceHalfWidth / (leftCount + spacingOffset);
			double leftX = 0d;
			// Reversing makes the left neighbour nearest the centre get the first, smallest
			// offset.
			leftSourceEnds.Reverse();
			ICursor leftCursor = leftSourceEnds.Cursor();
			while (leftCursor.Ok)
			{
				EdgeEndPoint endPoint = (EdgeEndPoint) leftCursor.Current;
				leftX -= leftStep;
				endPoint.SetStartPortOffset(new Point2D(leftX, endPoint.GetStartPortOffset().YValue));
				leftCursor.Next();
			}
			int rightCount = symmetric ? Math.Max(leftSourceEnds.Count, rightSourceEnds.Count) : rightSourceEnds.Count;
			double rightStep = sourceHalfWidth / (rightCount + spacingOffset);
			double rightX = 0d;
			ICursor rightCursor = rightSourceEnds.Cursor();
			while (rightCursor.Ok)
			{
				EdgeEndPoint endPoint = (EdgeEndPoint) rightCursor.Current;
				rightX += rightStep;
				endPoint.SetStartPortOffset(new Point2D(rightX, endPoint.GetStartPortOffset().YValue));
				rightCursor.Next();
			}

			DoublyLinkedList targetEnds = this.CollectInEndPoints(edge.Target, layoutDataProvider, graph);
			DoublyLinkedList leftTargetEnds = new EdgeList();
			DoublyLinkedList rightTargetEnds = new EdgeList();
			bool foundTarget = false;
			ICursor targetCursor = targetEnds.Cursor();
			while (targetCursor.Ok)
			{
				EdgeEndPoint endPoint = (EdgeEndPoint) targetCursor.Current;
				if (endPoint.MatchesEdge(edge))
				{
					foundTarget = true;
					endPoint.SetEndPortOffset(new Point2D(0d, endPoint.GetEndPortOffset().YValue));
				}
				else if (foundTarget)
				{
					rightTargetEnds.Add(endPoint);
				}
				else
				{
					leftTargetEnds.Add(endPoint);
				}
				targetCursor.Next();
			}
			double targetHalfWidth = graph.GetWidth(edge.Target) / 2d;
			int leftTargetCount = symmetric ? Math.Max(leftTargetEnds.Count, rightTargetEnds.Count) : leftTargetEnds.Count;
			double leftTargetStep = targetHalfWidth / (leftTargetCount + spacingOffset);
			double leftTargetX = 0d;
			leftTargetEnds.Reverse();
			ICursor leftTargetCursor = leftTargetEnds.Cursor();
			while (leftTargetCursor.Ok)
			{
				EdgeEndPoint endPoint = (EdgeEndPoint) leftTargetCursor.Current;
				leftTargetX -= leftTargetStep;
				endPoint.SetEndPortOffset(new Point2D(leftTargetX, endPoint.GetEndPortOffset().YValue));
				leftTargetCursor.Next();
			}
			int rightTargetCount = symmetric ? Math.Max(leftTargetEnds.Count, rightTargetEnds.Count) : rightTargetEnds.Count;
			double rightTargetStep = targetHalfWidth / (rightTargetCount + spacingOffset);
			double rightTargetX = 0d;
			ICursor rightTargetCursor = rightTargetEnds.Cursor();
			while (rightTargetCursor.Ok)
			{
				EdgeEndPoint endPoint = (EdgeEndPoint) rightTargetCursor.Current;
				rightTargetX += rightTargetStep;
				endPoint.SetEndPortOffset(new Point2D(rightTargetX, endPoint.GetEndPortOffset().YValue));
				rightTargetCursor.Next();
			}
		}

		/// <summary>
		/// Walks the end points sorted by x. An end point becomes an anchor and its near end gets
		/// the far end's x, making the segment vertical, when CanShift allows it and the gaps leave
		/// MinPortDistance room for the pending and remaining ports. The ports in between form
		/// groups that ShiftSegments spreads between the anchors.
		/// </summary>
		private void StraightenSegments(Node node, LayoutGraph graph, IItemDataProvider layoutDataProvider, double spacingOffset, bool outgoing)
		{
			double nodeX = graph.GetX(node);
			double nodeRight = nodeX + graph.GetWidth(node);
			if (outgoing)
			{
				DoublyLinkedList endPoints = this.CollectOutEndPoints(node, layoutDataProvider, graph);
				DoublyLinkedList shifted = new DoublyLinkedList();
				double lastX = nodeX;
				DoublyLinkedList groups = new DoublyLinkedList();
				DoublyLinkedList currentGroup = new DoublyLinkedList();
				int remaining = endPoints.Count;
				ICursor cursor = endPoints.Cursor();
				while (cursor.Ok)
				{
					EdgeEndPoint endPoint = (EdgeEndPoint) cursor.Current;
					remaining--;
					double x = endPoint.GetEndPosition().XValue;
					// Example: node x 0 and width 30, with the far end at x 12 and two later
					// ports. Then 12 - 0 > 3 and 30 - 12 = 18 > 9, so the end point is
					// straightened.
					if (CanShift(endPoint, graph, true) && x > lastX
						&& x - lastX > MinPortDistance * (currentGroup.Count + 1)
						&& nodeRight - x > MinPortDistance * (remaining + 1))
					{
						lastX = endPoint.GetEndPosition().XValue;
						endPoint.SetStartPosition(new Point2D(lastX, endPoint.GetStartPosition().YValue));
						shifted.Add(endPoint);
						groups.Add(currentGroup);
						currentGroup = new DoublyLinkedList();
					}
					else
					{
						currentGroup.Add(endPoint);
					}
					cursor.Next();
				}
				if (shifted.Empty)
				{
					return;
				}
				groups.Add(currentGroup);
				this.ShiftSegments((EdgeEndPoint[]) shifted.ToArray(new EdgeEndPoint[shifted.Count]), groups, graph, true, spacingOffset, false);
				return;
			}
			DoublyLinkedList inEndPoints = this.CollectInEndPoints(node, layoutDataProvider, graph);
			DoublyLinkedList inShifted = new DoublyLinkedList();
			double lastInX = nodeX;
			DoublyLinkedList inGroups = new DoublyLinkedList();
			DoublyLinkedList currentInGroup = new EdgeList();
			int inRemaining = inEndPoints.Count;
			ICursor inCursor = inEndPoints.Cursor();
			while (inCursor.Ok)
			{
				EdgeEndPoint endPoint = (EdgeEndPoint) inCursor.Current;
				inRemaining--;
				double x = endPoint.GetStartPosition().XValue;
				if (CanShift(endPoint, graph, false) && x > lastInX
					&& x - lastInX > MinPortDistance * (currentInGroup.Count + 1)
					&& nodeRight - x > MinPortDistance * (inRemaining + 1))
				{
					lastInX = endPoint.GetStartPosition().XValue;
					endPoint.SetEndPosition(new Point2D(lastInX, endPoint.GetEndPosition().YValue));
					inShifted.Add(endPoint);
					inGroups.Add(currentInGroup);
					currentInGroup = new DoublyLinkedList();
				}
				else
				{
					currentInGroup.Add(endPoint);
				}
				inCursor.Next();
			}
			if (inShifted.Empty)
			{
				return;
			}
			inGroups.Add(currentInGroup);
			this.ShiftSegments((EdgeEndPoint[]) inShifted.ToArray(new EdgeEndPoint[inShifted.Count]), inGroups, graph, false, spacingOffset, false);
		}

		/// <summary>
		/// Rejects an end whose constraint is strong or not on the south side (start) or north side
		/// (end). Otherwise the far end's x must lie strictly inside the horizontal span of the
		/// node being moved.
		/// </summary>
		private static bool CanShift(EdgeEndPoint endPoint, LayoutGraph graph, bool atStart)
		{
			if (atStart)
			{
				RectangleD startBox = graph.GetBounds(endPoint.GetStartNode());
				double endX = endPoint.GetEndPosition().XValue;
				PortConstraint startConstraint = endPoint.GetStartPortConstraint();
				if (startConstraint != null && (startConstraint.Strong || !startConstraint.AtSouth))
				{
					return false;
				}
				return endX > startBox.X && endX < startBox.X + startBox.Width;
			}
			RectangleD endBox = graph.GetBounds(endPoint.GetEndNode());
			double startX = endPoint.GetStartPosition().XValue;
			PortConstraint endConstraint = endPoint.GetEndPortConstraint();
			if (endConstraint != null && (endConstraint.Strong || !endConstraint.AtNorth))
			{
				return false;
			}
			return startX > endBox.X && startX < endBox.X + endBox.Width;
		}

		/// <summary>
		/// groups must hold one more entry than anchors: one group before each anchor plus a
		/// trailing group. Ports before an anchor step leftward from it with step (anchorX - lastX)
		/// / (size + 1), and the first group uses size + spacingOffset from the node's left edge.
		/// Example: left edge 0, anchor at 20, 3 ports and offset 0.5 give 14.29, 8.57 and 2.86.
		/// </summary>
		private void ShiftSegments(EdgeEndPoint[] anchors, DoublyLinkedList groups, LayoutGraph graph, bool atStart, double spacingOffset, bool uniformSpacing)
		{
			if (anchors == null || anchors.Length == 0)
			{
				return;
			}
			int maxGroupSize = 0;
			if (uniformSpacing)
			{
				ICursor sizeCursor = groups.Cursor();
				while (sizeCursor.Ok)
				{
					DoublyLinkedList group = (DoublyLinkedList) sizeCursor.Current;
					maxGroupSize = Math.Max(maxGroupSize, group.Count);
					sizeCursor.Next();
				}
			}
			ICursor groupCursor = groups.Cursor();
			double lastX = atStart ? graph.GetX(anchors[0].GetStartNode()) : graph.GetX(anchors[0].GetEndNode());
			for (int i = 0; i < anchors.Length; i++)
			{
				EdgeEndPoint anchorPoint = anchors[i];
				double anchorX = atStart ? anchorPoint.GetStartPosition().XValue : anchorPoint.GetEndPosition().XValue;
				DoublyLinkedList group = (DoublyLinkedList) groupCursor.Current;
				if (!group.Empty)
				{
					int groupSize = uniformSpacing ? maxGroupSize : group.Count;
					double divisor = i == 0 ? groupSize + spacingOffset : groupSize + 1;
					double step = (anchorX - lastX) / divisor;
					group.Reverse();
					double x = anchorX;
					ICursor cursor = group.Cursor();
					while (cursor.Ok)
					{
						EdgeEndPoint endPoint = (EdgeEndPoint) cursor.Current;
						x -= step;
						if (atStart)
						{
							endPoint.SetStartPosition(new Point2D(x, endPoint.GetStartPosition().YValue));
						}
						else
						{
							endPoint.SetEndPosition(new Point2D(x, endPoint.GetEndPosition().YValue));
						}
						cursor.Next();
					}
				}
				lastX = anchorX;
				groupCursor.Next();
			}
			DoublyLinkedList lastGroup = (DoublyLinkedList) groupCursor.Current;
			if (lastGroup.Empty)
			{
				return;
			}
			EdgeEndPoint lastAnchor = anchors[anchors.Length - 1];
			// The trailing group steps rightward from the last anchor toward the node's right
			// edge, divided by size + spacingOffset.
			double rightX = atStart
				? graph.GetX(lastAnchor.GetStartNode()) + graph.GetWidth(lastAnchor.GetStartNode())
				: graph.GetX(lastAnchor.GetEndNode()) + graph.GetWidth(lastAnchor.GetEndNode());
			int lastGroupSize = uniformSpacing ? maxGroupSize : lastGroup.Count;
			double lastStep = (rightX - lastX) / (lastGroupSize + spacingOffset);
			double lastGroupX = lastX;
			ICursor lastCursor = lastGroup.Cursor();
			while (lastCursor.Ok)
			{
				EdgeEndPoint endPoint = (EdgeEndPoint) lastCursor.Current;
				lastGroupX += lastStep;
				if (atStart)
				{
					endPoint.SetStartPosition(new Point2D(lastGroupX, endPoint.GetStartPosition().YValue));
				}
				else
				{
					endPoint.SetEndPosition(new Point2D(lastGroupX, endPoint.GetEndPosition().YValue));
				}
				lastCursor.Next();
			}
		}

		/// <summary>
		/// A null constraint counts as compatible. A strong constraint fails unless allowStrong is
		/// set, and otherwise Spc must be AtSouth and Tpc AtNorth.
		/// </summary>
		private static bool HasVerticalPorts(IEdgeData edgeInfo, bool allowStrong)
		{
			if (edgeInfo.Spc != null)
			{
				if (edgeInfo.Spc.Strong && !allowStrong)
				{
					return false;
				}
				if (!edgeInfo.Spc.AtSouth)
				{
					return false;
				}
			}
			if (edgeInfo.Tpc == null)
			{
				return true;
			}
			if (edgeInfo.Tpc.Strong && !allowStrong)
			{
				return false;
			}
			return edgeInfo.Tpc.AtNorth;
		}

		/// <summary>
		/// Gathers out-edges without a strong Spc and same-layer edges whose port is on this node's
		/// south side. Edges that enter this node are reversed so that the start is always this
		/// node, and the list is sorted by start x.
		/// </summary>
		private DoublyLinkedList CollectOutEndPoints(Node node, IItemDataProvider layoutDataProvider, LayoutGraph graph)
		{
			DoublyLinkedList endPoints = new DoublyLinkedList();
			IEdgeCursor ec = node.CreateOutEdgeCursor();
			while (ec.Ok)
			{
				Edge edge = ec.Edge;
				IEdgeData edgeInfo = layoutDataProvider.GetEdgeData(edge);
				if (edgeInfo.Spc == null || !edgeInfo.Spc.Strong)
				{
					endPoints.Add(new EdgeEndPoint(edge, graph, layoutDataProvider, false));
				}
				ec.Next();
			}
			INodeInfo nodeInfo = layoutDataProvider.GetNodeData(node);
			if (nodeInfo.CellCount() > 0)
			{
				for (LinkedNode cell = nodeInfo.FirstSameLayerEdgeCell; cell != null; cell = cell.Previous())
				{
					Edge sameLayerEdge = (Edge) cell.Info;
					IEdgeData edgeInfo = layoutDataProvider.GetEdgeData(sameLayerEdge);
					if (sameLayerEdge.Source == node && edgeInfo.Spc != null && !edgeInfo.Spc.Strong && edgeInfo.Spc.Side == SideDirection.South)
					{
						endPoints.Add(new EdgeEndPoint(sameLayerEdge, graph, layoutDataProvider, false));
						continue;
					}
					if (sameLayerEdge.Target == node && edgeInfo.Tpc != null && !edgeInfo.Tpc.Strong && edgeInfo.Tpc.Side == SideDirection.South)
					{
						endPoints.Add(new EdgeEndPoint(sameLayerEdge, graph, layoutDataProvider, true));
					}
				}
			}
			endPoints.Sort(new EdgeEndStartComparer());
			return endPoints;
		}

		/// <summary>
		/// Mirrors CollectOutEndPoints for the north side: in-edges without a strong Tpc and north
		/// same-layer edges, reversed where this node is the source and sorted by end x.
		/// </summary>
		private DoublyLinkedList CollectInEndPoints(Node node, IItemDataProvider layoutDataProvider, LayoutGraph graph)
		{
			DoublyLinkedList endPoints = new EdgeList();
			IEdgeCursor ec = node.CreateInEdgeCursor();
			while (ec.Ok)
			{
				Edge edge = ec.Edge;
				IEdgeData edgeInfo = layoutDataProvider.GetEdgeData(edge);
				if (edgeInfo.Tpc == null || !edgeInfo.Tpc.Strong)
				{
					endPoints.Add(new EdgeEndPoint(edge, graph, layoutDataProvider, false));
				}
				ec.Next();
			}
			INodeInfo nodeInfo = layoutDataProvider.GetNodeData(node);
			if (nodeInfo.CellCount() > 0)
			{
				for (LinkedNode cell = nodeInfo.FirstSameLayerEdgeCell; cell != null; cell = cell.Previous())
				{
					Edge sameLayerEdge = (Edge) cell.Info;
					IEdgeData edgeInfo = layoutDataProvider.GetEdgeData(sameLayerEdge);
					if (sameLayerEdge.Target == node && edgeInfo.Tpc != null && !edgeInfo.Tpc.Strong && edgeInfo.Tpc.Side == SideDirection.North)
					{
						endPoints.Add(new EdgeEndPoint(sameLayerEdge, graph, layoutDataProvider, false));
						continue;
					}
					if (sameLayerEdge.Source == node && edgeInfo.Spc != null && !edgeInfo.Spc.Strong && edgeInfo.Spc.Side == SideDirection.North)
					{
						endPoints.Add(new EdgeEndPoint(sameLayerEdge, graph, layoutDataProvider, true));
					}
				}
			}
			endPoints.Sort(new EdgeEndEndComparer());
			return endPoints;
		}

		/// <summary>
		/// Numbers positions layer by layer, first layer first, so the previous layer is numbered
		/// when its edges are read. Every in-edge of a later layer starts unaligned, and those with
		/// positive alignment weight and vertical ports become candidate segments. Candidates may
		/// use strong constraints here.
		/// </summary>
		private void MarkAlignedEdges(LayoutGraph graph, ILayerList layers, IItemDataProvider layoutDataProvider, IEdgeMap alignedEdges, IDataAccessor alignNodesMap)
		{
			int[] positions = new int[graph.NodeCount];
			int layerCount = layers.Size();
			int count = 0;
			INodeCursor firstLayerCursor = layers.GetRow(0).List.Nodes();
			while (firstLayerCursor.Ok)
			{
				positions[firstLayerCursor.Node.Index] = count++;
				firstLayerCursor.Next();
			}
			for (int i = 1; i < layerCount; i++)
			{
				DoublyLinkedList segments = new DoublyLinkedList();
				count = 0;
				INodeCursor nc = layers.GetRow(i).List.Nodes();
				while (nc.Ok)
				{
					Node node = nc.Node;
					positions[node.Index] = count++;
					IEdgeCursor ec = node.CreateInEdgeCursor();
					while (ec.Ok)
					{
						Edge edge = ec.Edge;
						IEdgeData edgeInfo = layoutDataProvider.GetEdgeData(edge);
						alignedEdges.SetBool(edge, false);
						double weight = this.GetAlignmentWeight(graph, edge, layoutDataProvider, alignNodesMap);
						if (weight > 0d && HasVerticalPorts(edgeInfo, true))
						{
							ChainSegment segment = new ChainSegment(positions[edge.Source.Index], positions[edge.Target.Index], edge, weight);
							segments.Add(segment);
						}
						ec.Next();
					}
					nc.Next();
				}
				this.SelectNonCrossingSegments(segments, alignedEdges);
			}
		}

		private int GetAlignmentWeight(LayoutGraph graph, Edge edge, IItemDataProvider layoutDataProvider, IDataAccessor alignNodesMap)
		{
			IEdgeData edgeInfo = layoutDataProvider.GetEdgeData(edge);
			Edge originalEdge = edgeInfo.AssociatedEdge != null ? edgeInfo.AssociatedEdge : edge;
			IDataAccessor criticalEdgeMap = graph.GetDataProvider(zaldaNia.jalsaTro.Layout.Hierarchic.IncrementalHierarchicLayouter.CriticalEdgeDpKey);
			// The align-with data aligns an edge when it maps the edge's target to its source. The
			// critical value is read from the original edge (the associated edge if there is one)
			// and gets +1 for such alignment.
			bool aligned = alignNodesMap != null && alignNodesMap.Get(edge.Target) == edge.Source;
			if (criticalEdgeMap != null)
			{
				return criticalEdgeMap.GetInt(originalEdge) + (aligned ? 1 : 0);
			}
			if (aligned)
			{
				return 1;
			}
			return 0;
		}

		/// <summary>
		/// Builds a conflict graph of crossing segments. A segment is compared only with segments
		/// ending at or before it, and the end-sorted list allows an early break. It then greedily
		/// takes the best segment, marks its edge aligned, and removes it and all its conflicting
		/// neighbours.
		/// </summary>
		private void SelectNonCrossingSegments(DoublyLinkedList segments, IEdgeMap alignedEdges)
		{
			Graph conflictGraph = new Graph();
			INodeMap nodeToSegment = MapFactory.CreateHashedNodeMap();
			ICursor cursor = segments.Cursor();
			while (cursor.Ok)
			{
				ChainSegment segment = (ChainSegment) cursor.Current;
				segment.ProxyNode = conflictGraph.CreateNode();
				nodeToSegment.Set(segment.ProxyNode, segment);
				cursor.Next();
			}
			DoublyLinkedList sortedSegments = new DoublyLinkedList(segments);
			sortedSegments.Sort(new ChainSegmentEndComparer());
			ICursor outer = segments.Cursor();
			while (outer.Ok)
			{
				ChainSegment segment = (ChainSegment) outer.Current;
				ICursor inner = sortedSegments.Cursor();
				while (inner.Ok)
				{
					ChainSegment other = (ChainSegment) inner.Current;
					if (other != segment)
					{
						if (other.EndIndex > segment.EndIndex)
						{
							break;
						}
						if (SegmentsCross(segment, other) && !conflictGraph.ContainsEdge(other.ProxyNode, segment.ProxyNode))
						{
							conflictGraph.CreateEdge(segment.ProxyNode, other.ProxyNode);
						}
					}
					inner.Next();
				}
				outer.Next();
			}
			sortedSegments.Sort(new ChainSegmentWeightComparer());
			ChainSegment best = this.TakeBestSegment(sortedSegments);
			while (best != null)
			{
				alignedEdges.SetBool(best.RepresentedEdge, true);
				INodeCursor neighbors = best.ProxyNode.CreateNeighborCursor();
				while (neighbors.Ok)
				{
					Node neighbor = neighbors.Node;
					ChainSegment conflicting = (ChainSegment) nodeToSegment.Get(neighbor);
					conflictGraph.RemoveNode(conflicting.ProxyNode);
					conflicting.ProxyNode = null;
					neighbors.Next();
				}
				conflictGraph.RemoveNode(best.ProxyNode);
				best = this.TakeBestSegment(sortedSegments);
			}
		}

		/// <summary>
		/// Scans the weight-descending list, skipping removed segments, and stops at the first live
		/// segment lighter than the best. Among equal top weights the lowest conflict degree wins,
		/// with the first one kept on ties. For example, weights 5 (degree 2), 5 (degree 1) and 3
		/// pick the second.
		/// </summary>
		private ChainSegment TakeBestSegment(DoublyLinkedList segments)
		{
			double bestWeight = double.MinValue;
			int bestDegree = int.MaxValue;
			LinkedNode bestCell = null;
			for (LinkedNode cell = segments.FirstCell; cell != null; cell = cell.Previous())
			{
				ChainSegment segment = (ChainSegment) cell.Info;
				if (segment.ProxyNode == null)
				{
					continue;
				}
				if (!(segment.Weight >= bestWeight))
				{
					break;
				}
				if (segment.ProxyNode.Degree < bestDegree)
				{
					bestWeight = segment.Weight;
					bestDegree = segment.ProxyNode.Degree;
					bestCell = cell;
				}
			}
			if (bestCell == null)
			{
				return null;
			}
			return (ChainSegment) segments.RemoveCell(bestCell);
		}

		/// <summary>
		/// Segments conflict when they share a start or end position or when their order flips
		/// between layers, for example starts 1 and 2 with ends 3 and 0.
		/// </summary>
		private static bool SegmentsCross(ChainSegment segment1, ChainSegment segment2)
		{
			if (segment1.StartIndex == segment2.StartIndex || segment1.EndIndex == segment2.EndIndex)
			{
				return true;
			}
			if (segment1.StartIndex > segment2.StartIndex && segment1.EndIndex < segment2.EndIndex)
			{
				return true;
			}
			if (segment1.StartIndex >= segment2.StartIndex)
			{
				return false;
			}
			return segment1.EndIndex > segment2.EndIndex;
		}

		/// <summary>
		/// Orders edges by the Position of their targets, read through the parent's currentData, so
		/// it works only while that field is set.
		/// </summary>
		private sealed class EdgeTargetPositionComparer : System.Collections.IComparer
		{
			private readonly SimplexNodePlacer parent;

			public EdgeTargetPositionComparer(SimplexNodePlacer parent)
			{
				this.parent = parent;
			}

			public int Compare(object o1, object o2)
			{
				return SortHelper.Compare(parent.currentData.GetNodeData(((Edge) o1).Target).Position, parent.currentData.GetNodeData(((Edge) o2).Target).Position);
			}
		}

		private sealed class EdgeSourcePositionComparer : System.Collections.IComparer
		{
			private readonly SimplexNodePlacer parent;

			public EdgeSourcePositionComparer(SimplexNodePlacer parent)
			{
				this.parent = parent;
			}

			public int Compare(object o1, object o2)
			{
				return SortHelper.Compare(parent.currentData.GetNodeData(((Edge) o1).Source).Position, parent.currentData.GetNodeData(((Edge) o2).Source).Position);
			}
		}

		private sealed class NodeDegreeEntryComparer : System.Collections.IComparer
		{
			public NodeDegreeEntryComparer()
			{
			}

			public int Compare(object o1, object o2)
			{
				return SortHelper.Compare(((NodeDegreeEntry) o1).Degree, ((NodeDegreeEntry) o2).Degree);
			}
		}

		/// <summary>
		/// Pairs one side of a node (in or out) with its degree so that sides can be straightened
		/// in ascending degree order.
		/// </summary>
		private class NodeDegreeEntry
		{
			internal Node EntryNode;
			internal bool IsOutgoing;
			internal int Degree;

			internal NodeDegreeEntry(Node node, bool isOutgoing, int degree)
			{
				this.EntryNode = node;
				this.IsOutgoing = isOutgoing;
				this.Degree = degree;
			}
		}

		/// <summary>
		/// Views an edge from one node's side. With reversed set, the target becomes the start, and
		/// the port constraints are swapped to match, so callers always treat the start as the node
		/// being processed.
		/// </summary>
		private class EdgeEndPoint
		{
			private Edge edge;
			private PortConstraint startConstraint;
			private PortConstraint endConstraint;
			private LayoutGraph graph;
			private bool reversed;

			internal EdgeEndPoint(Edge edge, LayoutGraph graph, IItemDataProvider layoutDataProvider, bool reversed)
			{
				this.edge = edge;
				this.graph = graph;
				IEdgeData edgeInfo = layoutDataProvider.GetEdgeData(edge);
				this.startConstraint = reversed ? edgeInfo.Tpc : edgeInfo.Spc;
				this.endConstraint = reversed ? edgeInfo.Spc : edgeInfo.Tpc;
				this.reversed = reversed;
			}

			public virtual Node GetStartNode()
			{
				if (reversed)
				{
					return edge.Target;
				}
				return edge.Source;
			}

			public virtual Node GetEndNode()
			{
				if (!reversed)
				{
					return edge.Target;
				}
				return edge.Source;
			}

			public virtual PortConstraint GetStartPortConstraint()
			{
				return startConstraint;
			}

			public virtual PortConstraint GetEndPortConstraint()
			{
				return endConstraint;
			}

			public virtual Edge GetEdge()
			{
				return edge;
			}

			public virtual bool MatchesEdge(Edge other)
			{
				return edge.Equals(other);
			}

			public virtual Point2D GetStartPosition()
			{
				if (reversed)
				{
					return graph.GetTargetPoint(edge);
				}
				return graph.GetSourcePoint(edge);
			}

			public virtual void SetStartPosition(Point2D value)
			{
				if (reversed)
				{
					graph.SetTargetPoint(edge, value);
					return;
				}
				graph.SetSourcePoint(edge, value);
			}

			public virtual Point2D GetEndPosition()
			{
				if (!reversed)
				{
					return graph.GetTargetPoint(edge);
				}
				return graph.GetSourcePoint(edge);
			}

			public virtual void SetEndPosition(Point2D value)
			{
				if (!reversed)
				{
					graph.SetTargetPoint(edge, value);
					return;
				}
				graph.SetSourcePoint(edge, value);
			}

			public virtual Point2D GetStartPortOffset()
			{
				if (reversed)
				{
					return graph.GetTargetPoint(edge);
				}
				return graph.GetSourcePoint(edge);
			}

			public virtual void SetStartPortOffset(Point2D value)
			{
				if (reversed)
				{
					graph.SetTargetPoint(edge, value);
					return;
				}
				graph.SetSourcePoint(edge, value);
			}

			public virtual Point2D GetEndPortOffset()
			{
				if (!reversed)
				{
					return graph.GetTargetPoint(edge);
				}
				return graph.GetSourcePoint(edge);
			}

			public virtual void SetEndPortOffset(Point2D value)
			{
				if (!reversed)
				{
					graph.SetTargetPoint(edge, value);
					return;
				}
				graph.SetSourcePoint(edge, value);
			}
		}

		private sealed class EdgeEndStartComparer : System.Collections.IComparer
		{
			public EdgeEndStartComparer()
			{
			}

			public int Compare(object o1, object o2)
			{
				EdgeEndPoint first = (EdgeEndPoint) o1;
				EdgeEndPoint second = (EdgeEndPoint) o2;
				return SortHelper.Compare(first.GetStartPosition().XValue, second.GetStartPosition().XValue);
			}
		}

		private sealed class EdgeEndEndComparer : System.Collections.IComparer
		{
			public EdgeEndEndComparer()
			{
			}

			public int Compare(object o1, object o2)
			{
				EdgeEndPoint first = (EdgeEndPoint) o1;
				EdgeEndPoint second = (EdgeEndPoint) o2;
				return SortHelper.Compare(first.GetEndPosition().XValue, second.GetEndPosition().XValue);
			}
		}

		/// <summary>
		/// StartIndex and EndIndex are the positions in the upper and lower layer. ProxyNode is the
		/// segment's node in the conflict graph and becomes null once the segment is removed or
		/// rejected.
		/// </summary>
		internal class ChainSegment
		{
			internal int StartIndex;
			internal int EndIndex;
			internal double Weight;
			internal EdgeList Members;
			internal Edge RepresentedEdge;
			internal Node ProxyNode;

			internal ChainSegment(int startIndex, int endIndex, Edge representedEdge, double weight)
			{
				this.StartIndex = startIndex;
				this.EndIndex = endIndex;
				Members = new EdgeList();
				this.RepresentedEdge = representedEdge;
				this.Weight = weight;
			}
		}

		private class ChainSegmentEndComparer : System.Collections.IComparer
		{
			public virtual int Compare(object o1, object o2)
			{
				ChainSegment first = (ChainSegment) o1;
				ChainSegment second = (ChainSegment) o2;
				return SortHelper.Compare(first.EndIndex, second.EndIndex);
			}

			public ChainSegmentEndComparer()
			{
			}
		}

		/// <summary>
		/// Compares second against first, which sorts segments by descending weight.
		/// </summary>
		private class ChainSegmentWeightComparer : System.Collections.IComparer
		{
			public virtual int Compare(object o1, object o2)
			{
				ChainSegment first = (ChainSegment) o1;
				ChainSegment second = (ChainSegment) o2;
				return SortHelper.Compare(second.Weight, first.Weight);
			}

			public ChainSegmentWeightComparer()
			{
			}
		}

		/// <summary>
		/// Holds at most one upper and one lower side proxy per same-layer edge. Setting either
		/// role a second time throws.
		/// </summary>
		private class ProxyPair
		{
			private Node upperProxy;
			private Node lowerProxy;

			public virtual Node GetUpperProxy()
			{
				return upperProxy;
			}

			public virtual void SetUpperProxy(Node proxy)
			{
				if (upperProxy == null)
				{
					upperProxy = proxy;
					return;
				}
				throw new Exception("Proxy already set!");
			}

			public virtual Node GetLowerProxy()
			{
				return lowerProxy;
			}

			public virtual void SetLowerProxy(Node proxy)
			{
				if (lowerProxy == null)
				{
					lowerProxy = proxy;
					return;
				}
				throw new Exception("Proxy already set!");
			}

			public ProxyPair()
			{
			}
		}
	}
}
