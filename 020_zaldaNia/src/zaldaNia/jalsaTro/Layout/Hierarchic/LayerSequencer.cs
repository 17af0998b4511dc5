/*
 * Orders the nodes inside each layer of a layered graph so that edges between neighbouring layers
 * cross as few times as possible. OrderLayers drives the run. InitializeLayout builds the per-node
 * and per-edge arrays and the port data. AssignInitialOrder fills the layers from a depth-first
 * walk. ReduceCrossings then alternates median or barycenter sweeps with adjacent swaps and keeps
 * a snapshot of the best positions, and randomized restarts follow while time and rounds remain.
 * The positions array is the shared state that every sweep, swap and count reads or writes, and
 * RebuildLayers must run after positions are restored so the layer lists match them. Finish
 * releases the working state and hands back the layers.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Util;
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
	/// <summary>
	/// One instance holds the working state of a single OrderLayers call, from InitializeLayout
	/// until Finish, so two overlapping calls on one instance would overwrite each other's arrays.
	/// </summary>
	public class LayerSequencer : ILayerSplitter
	{
		/// <summary>
		/// IsTimeLeft compares this budget with the time elapsed since InitializeLayout. It is
		/// checked only in the loop conditions of OrderLayers and ReduceCrossings, never inside a
		/// sweep, so one sweep can run past it.
		/// </summary>
		private long maximalDuration = 1000;

		/// <summary>
		/// When set, each single-layer sweep also tries neighbour swaps in the swept layer, and
		/// SweepLayers ends with a full Transpose.
		/// </summary>
		private bool useTransposition = true;

		/// <summary>
		/// Side codes stored per edge in sourcePortSides and targetPortSides. GetPortSide maps
		/// north (at a source) or south (at a target) to PortAbove, west to PortBelow, east to
		/// PortBeside and everything else to PortCentered. Adding 2 turns the codes -2..1 into
		/// edgeTypeCounts slots 0..3.
		/// </summary>
		internal const int PortAbove = -2;

		internal const int PortBelow = -1;

		internal const int PortCentered = 0;

		internal const int PortBeside = 1;

		/// <summary>
		/// Maps each node to its layer index in 0..layerCount-1. AssignInitialOrder,
		/// LayerAssignmentDfs and the chain depth helpers read it.
		/// </summary>
		private Algorithms.INodeMap layerMap;

		/// <summary>
		/// Per node, the last cell added for that node to an open list during a plain crossing
		/// count. CountNodeCrossings walks up to that cell and then resets the entry to null.
		/// </summary>
		private Algorithms.CellCursor[] openCells;

		/// <summary>
		/// Index of each node within its own layer, stored by node index. Sweeps, swaps and counts
		/// read and write this array. The layer lists follow it only after SortLayer, NumberList or
		/// RebuildLayers.
		/// </summary>
		internal int[] positions;

		/// <summary>
		/// Scratch array of node-count length that SortLayer and RebuildLayers use to reorder one
		/// layer at a time.
		/// </summary>
		private Algorithms.Node[] nodeBuffer;

		/// <summary>
		/// Sort key per node for LayerValueComparer, filled with median, barycenter or random
		/// values. It has one slot more than the node count.
		/// </summary>
		private float[] nodeValues;

		/// <summary>
		/// Scratch space for MedianValue. It holds the largest in- or out-degree plus two, so the
		/// values of any node's edges fit.
		/// </summary>
		private float[] valueBuffer;

		/// <summary>
		/// Compares nodes by nodeValues. SortLayer uses it after every pass that sets new values.
		/// </summary>
		private System.Collections.IComparer valueComparer;

		/// <summary>
		/// Port-aware comparers that CountCrossingsWithPorts hands to lfnehfokj before counting
		/// with port data on both ends.
		/// </summary>
		private System.Collections.IComparer targetSideComparer;

		private System.Collections.IComparer sourceSideComparer;

		internal LayeredGraph graph;

		internal int layerCount;

		/// <summary>
		/// One cell list per layer, each cell's Info being a node. Layer i holds exactly the nodes
		/// that layerMap maps to i.
		/// </summary>
		internal Algorithms.rejiofas[] layers;

		/// <summary>
		/// Source of the random values for the restart rounds. InitializeLayout creates it anew
		/// with the same constructor argument on every call.
		/// </summary>
		private Algorithms.Util.fppctii random;

		private long startTime;

		/// <summary>
		/// Open lists reused by CountLayerCrossings. Each holds entries opened at one layer and not
		/// yet closed at the other, and both are cleared at the start of every layer pair.
		/// </summary>
		private Algorithms.PointPath upperCells;

		private Algorithms.PointPath lowerCells;

		/// <summary>
		/// One detached cell per edge, reused across port-aware counts. Info is null while the edge
		/// is not open and holds the edge while it is.
		/// </summary>
		private Algorithms.CellCursor[] edgeCells;

		/// <summary>
		/// Crossing count of the best order found by the last OrderLayers call.
		/// </summary>
		private int recentCrossingNumber;

		/// <summary>
		/// Stored as sbyte. The sweeps use 1 to pick MedianValue and 0 to pick BarycenterValue.
		/// </summary>
		private sbyte barycenterMode;

		/// <summary>
		/// Enables the chain-straightening phase at the end of ReduceCrossings.
		/// </summary>
		private bool removeFalseCrossings;

		/// <summary>
		/// Upper bound on restarts after the first ReduceCrossings. Fewer run if time is out or an
		/// order with zero crossings is found.
		/// </summary>
		private int randomizationRounds = 40;

		/// <summary>
		/// Per-edge side codes at the source and target ends. Each array stays null when the graph
		/// has no constraint data for that end, and the rest of the class tests for null to decide
		/// whether ports apply.
		/// </summary>
		internal int[] sourcePortSides;

		internal int[] targetPortSides;

		/// <summary>
		/// Per-edge rank among the strong constraints on the same side of the same node, starting
		/// at 1. A value of 0 marks an edge without a strong constraint.
		/// </summary>
		internal int[] sourcePortOrders;

		internal int[] targetPortOrders;

		/// <summary>
		/// InitializeLayout recomputes this from whether the graph supplies GroupDpKey data, so the
		/// property value holds only until the next OrderLayers call.
		/// </summary>
		private bool usingGroups;

		/// <summary>
		/// For each layer, the group ids that occur on at least two of its nodes, or null when no
		/// id is shared.
		/// </summary>
		private int[][] groupIdsPerLayer;

		/// <summary>
		/// Group id per node. The entry is int.MinValue when the node has no usable id or is the
		/// only node of its group in its layer.
		/// </summary>
		private int[] groupIdOfNode;

		/// <summary>
		/// Edge comparers for the per-node edge lists: upwardComparer goes to out-edge lists and
		/// downwardComparer to in-edge lists (see SortLayerEdges). Port-rank versions replace the
		/// plain ones when port orders exist.
		/// </summary>
		internal System.Collections.IComparer upwardComparer;

		internal System.Collections.IComparer downwardComparer;

		/// <summary>
		/// Comparers built over positions and handed to lfnehfokj during setup and random restarts.
		/// </summary>
		private System.Collections.IComparer outEdgeComparer;

		private System.Collections.IComparer inEdgeComparer;

		internal int pass;

		/// <summary>
		/// Per-node tallies of edges opened in CountNodePortCrossings, indexed by side code plus 2
		/// and reset for every node.
		/// </summary>
		internal readonly int[] edgeTypeCounts;

		public virtual bool UseTransposition
		{
			get
			{
				return useTransposition;
			}
			set
			{
				useTransposition = value;
			}
		}

		/// <summary>
		/// Casts between SortingMethod and the stored sbyte. Only 1 and 0 pick a value function in
		/// the sweeps; any other value keeps each node's previous value and only adds the tiebreak.
		/// </summary>
		public virtual SortingMethod BarycenterMode
		{
			get
			{
				return (SortingMethod)barycenterMode;
			}
			set
			{
				barycenterMode = (sbyte)value;
			}
		}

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

		public virtual long MaximalDuration
		{
			get
			{
				return maximalDuration;
			}
			set
			{
				maximalDuration = value;
			}
		}

		public virtual int RecentCrossingNumber => recentCrossingNumber;

		/// <summary>
		/// Only edgeTypeCounts is created here. InitializeLayout builds every working array per
		/// call.
		/// </summary>
		public LayerSequencer()
		{
			edgeTypeCounts = new int[4];
		}

		/// <summary>
		/// Copies settings only when the source is a LayerSequencer; any other ILayerSplitter is
		/// ignored. UsingGroups is copied, but InitializeLayout recomputes it from graph data.
		/// </summary>
		public virtual void CopyConfigurationFrom(ILayerSplitter otherSequencer)
		{
			if (otherSequencer is LayerSequencer)
			{
				LayerSequencer obj = (LayerSequencer)otherSequencer;
				RemoveFalseCrossings = obj.RemoveFalseCrossings;
				UseTransposition = obj.UseTransposition;
				UsingGroups = obj.UsingGroups;
				MaximalDuration = obj.MaximalDuration;
				BarycenterMode = obj.BarycenterMode;
				RandomizationRounds = obj.RandomizationRounds;
			}
		}

		/// <summary>
		/// Performs a sequencing on the given hierarchically arranged graph.
		/// </summary>
		/// <param name="g">
		/// The graph to arrange
		/// </param>
		/// <param name="layerMap">
		/// The <code>NodeMap</code> object that maps <code>Node</code>s to their integer
		/// layer indices. The graph will be partitioned into layers that contain
		/// all nodes with the same layer index. The sequencing algorithm will try 
		/// to keep nodes with small layer indices above nodes with high layer indices
		/// in the end.
		/// </param>
		/// <param name="maxLayer">
		/// The number of layers, i.e. all layer indices are in the range 
		/// <code>0...(maxLayer-1)</code>.
		/// </param>
		public virtual Algorithms.rejiofas[] OrderLayers(LayeredGraph g, Algorithms.INodeMap layerMap, int maxLayer)
		{
			// The run is setup, initial DFS order, group indices, crossing reduction, then
			// optional restarts. Each ReduceCrossings call returns with positions and layers
			// already set to its own best order.
			InitializeLayout(g, layerMap, maxLayer);
			pass = 0;
			AssignInitialOrder(randomizeEdges: false);
			BuildGroupIndices();
			int num = ReduceCrossings();
			if (IsTimeLeft() && num > 0)
			{
				// Snapshot of the best positions so far. Each restart starts from whatever the
				// previous round left, not from this snapshot.
				int[] array = CopyPositions();
				for (int i = 0; i < randomizationRounds && num > 0 && IsTimeLeft(); i++)
				{
					// Rounds come in groups of four. When i & 3 is 0 or 1, a DFS over a randomized
					// edge order refills the layers; when it is 2 or 3, each layer is sorted by
					// fresh random values. For example round 6 gives 6 & 3 = 2, a random sort, and
					// round 5 gives 1, a DFS refill.
					if ((i & 3) >= 2)
					{
						for (int k = 0; k < nodeValues.Length; k++)
						{
							nodeValues[k] = random.dtsajckaf();
						}
						for (int j = 0; j < layers.Length; j++)
						{
							SortLayer(layers[j], valueComparer);
						}
					}
					else
					{
						AssignInitialOrder(randomizeEdges: true);
					}
					// Only strictly fewer crossings replace the snapshot, so on a tie the earlier
					// order stays.
					int num2 = ReduceCrossings();
					if (num2 < num)
					{
						SavePositions(array);
						num = num2;
					}
				}
				// Only positions are restored, so RebuildLayers must follow to put each layer's
				// cells back in that order.
				RestorePositions(array);
				RebuildLayers();
			}
			recentCrossingNumber = num;
			return Finish();
		}

		/// <summary>
		/// Works in two passes over the layers: the first collects the ids seen at least twice in a
		/// layer, the second labels each node. A node keeps its id only when another node in the
		/// same layer shares it. Single members and nodes whose id is not IConvertible get
		/// int.MinValue and never count as grouped. When usingGroups is false both arrays are left
		/// untouched.
		/// </summary>
		internal virtual void BuildGroupIndices()
		{
			if (usingGroups)
			{
				groupIdOfNode = new int[graph.NodeCount];
				groupIdsPerLayer = new int[layers.Length][];
				for (int i = 0; i < layers.Length; i++)
				{
					zaldaNia.jalsaTro.Util.ISet seen = new NodeSet();
					zaldaNia.jalsaTro.Util.ISet shared = new NodeSet();
					for (Algorithms.INodeCursor g = layers[i].Nodes(); g.IsValid; g.Next())
					{
						object obj = GetGroupId(g.Node);
						if (obj is IConvertible)
						{
							int? value = NumericConverter.b((IConvertible)obj);
							// Add returning false means the id was already seen in this layer, so
							// the id is shared. For ids 3, 5, 3 only 3 lands in shared.
							if (!seen.Add(value))
							{
								shared.Add(value);
							}
						}
					}
					// Layers without a shared id keep a null entry. The labelling pass and
					// ArrangeGroupsInLayer treat a null entry as no groups in that layer.
					if (shared.Count <= 0)
					{
						continue;
					}
					zaldaNia.jalsaTro.Util.IList list = new NodeList((zaldaNia.jalsaTro.Util.ICollection)shared);
					// The shared ids are sorted with a null comparer and copied to ints.
					// ArrangeGroupsInLayer later visits the groups in this stored order.
					Algorithms.Util.jomflltdoib.Sort(list, (System.Collections.IComparer)null);
					groupIdsPerLayer[i] = new int[list.Count];
					for (int j = 0; j < list.Count; j++)
					{
						groupIdsPerLayer[i][j] = NumericConverter.b((IConvertible)list.Get(j));
					}
				}
				for (int l = 0; l < layers.Length; l++)
				{
					for (Algorithms.INodeCursor g = layers[l].Nodes(); g.IsValid; g.Next())
					{
						Algorithms.Node node2 = g.Node;
						object obj2 = GetGroupId(node2);
						if (!(obj2 is IConvertible))
						{
							groupIdOfNode[node2.Index] = int.MinValue;
							continue;
						}
						// The result of ArrayUtil.a over the layer's id list decides membership. A
						// negative result, or no list for the layer, marks the node ungrouped.
						if (groupIdsPerLayer[l] == null || ArrayUtil.a(groupIdsPerLayer[l], NumericConverter.b((IConvertible)obj2)) < 0)
						{
							groupIdOfNode[node2.Index] = int.MinValue;
						}
						else
						{
							groupIdOfNode[node2.Index] = NumericConverter.b((IConvertible)obj2);
						}
					}
				}
			}
		}

		/// <summary>
		/// Reads source and target PortConstraint data from the graph. For each edge it fills a
		/// side code and a rank among strong constraints on the same node side. When neither reader
		/// exists, all four arrays stay null and the rest of the class runs without ports. Each end
		/// is handled on its own, so with only source data the target arrays stay null.
		/// </summary>
		private void InitializePortConstraints()
		{
			targetPortSides = null;
			sourcePortSides = null;
			targetPortOrders = null;
			sourcePortOrders = null;
			Algorithms.IDataMapReader sourceConstraints = graph.jhnrddgjtljrbas(PortConstraintKeys.SourcePortConstraintDpKey);
			Algorithms.IDataMapReader targetConstraints = graph.jhnrddgjtljrbas(PortConstraintKeys.TargetPortConstraintDpKey);
			if (sourceConstraints == null && targetConstraints == null)
			{
				return;
			}
			// Shared sort buffer for AssignPortOrders. The four side lists are reused for every
			// node and cleared first.
			Algorithms.Edge[] array = new Algorithms.Edge[graph.E];
			NodeList eastEdges = new NodeList(31);
			NodeList westEdges = new NodeList(31);
			NodeList centerEdges = new NodeList(31);
			NodeList verticalEdges = new NodeList(31);
			targetSideComparer = new TargetSideComparer(this);
			sourceSideComparer = new SourceSideComparer(this);
			if (sourceConstraints != null)
			{
				System.Collections.IComparer byX = new PortSideComparer(this, true, true);
				System.Collections.IComparer byY = new PortSideComparer(this, true, false);
				sourcePortSides = new int[graph.EdgeCount];
				sourcePortOrders = new int[graph.EdgeCount];
				for (Algorithms.INodeCursor g = graph.khrgpfroknjss(); g.IsValid; g.Next())
				{
					Algorithms.Node node = g.Node;
					eastEdges.Clear();
					westEdges.Clear();
					centerEdges.Clear();
					verticalEdges.Clear();
					// Every out-edge gets a side code, constrained or not, with no constraint
					// giving PortCentered. Only strong constraints get a rank; all other edges
					// keep the default 0.
					for (Algorithms.Edge edge = node.namgsalcjlat; edge != null; edge = edge.NextOutEdge)
					{
						PortConstraint portConstraint = (PortConstraint)sourceConstraints.Get(edge);
						int side = GetPortSide(portConstraint, atSource: true);
						sourcePortSides[edge.Index] = side;
						if (portConstraint != null && portConstraint.Strong)
						{
							AddToSideList(edge, side, eastEdges, westEdges, centerEdges, verticalEdges);
						}
					}
					// Each side's strong edges are ranked by a point component: east and west
					// lists use b, centre and vertical lists use a. PortSideComparer sorts largest
					// first, and the descending flag flips that. At source ends, east and vertical
					// lists rank from the largest value and west and centre lists from the
					// smallest.
					AssignPortOrders(eastEdges, array, byY, atSource: true, useX: false, descending: false, sourcePortOrders);
					AssignPortOrders(westEdges, array, byY, atSource: true, useX: false, descending: true, sourcePortOrders);
					AssignPortOrders(centerEdges, array, byX, atSource: true, useX: true, descending: true, sourcePortOrders);
					AssignPortOrders(verticalEdges, array, byX, atSource: true, useX: true, descending: false, sourcePortOrders);
				}
			}
			if (targetConstraints != null)
			{
				System.Collections.IComparer byX = new PortSideComparer(this, false, true);
				System.Collections.IComparer byY = new PortSideComparer(this, false, false);
				targetPortSides = new int[graph.EdgeCount];
				targetPortOrders = new int[graph.EdgeCount];
				for (Algorithms.INodeCursor g = graph.khrgpfroknjss(); g.IsValid; g.Next())
				{
					Algorithms.Node node = g.Node;
					eastEdges.Clear();
					westEdges.Clear();
					centerEdges.Clear();
					verticalEdges.Clear();
					for (Algorithms.Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge)
					{
						PortConstraint portConstraint = (PortConstraint)targetConstraints.Get(edge);
						int side = GetPortSide(portConstraint, atSource: false);
						targetPortSides[edge.Index] = side;
						if (portConstraint != null && portConstraint.Strong)
						{
							AddToSideList(edge, side, eastEdges, westEdges, centerEdges, verticalEdges);
						}
					}
					// Same ranking for in-edges, except that east and west run the other way than
					// at source ends.
					AssignPortOrders(eastEdges, array, byY, atSource: false, useX: false, descending: true, targetPortOrders);
					AssignPortOrders(westEdges, array, byY, atSource: false, useX: false, descending: false, targetPortOrders);
					AssignPortOrders(centerEdges, array, byX, atSource: false, useX: true, descending: true, targetPortOrders);
					AssignPortOrders(verticalEdges, array, byX, atSource: false, useX: true, descending: false, targetPortOrders);
				}
			}
		}

		/// <summary>
		/// Checks east, then west, then the end's own vertical side (north at a source, south at a
		/// target), and the first match wins. A constraint marked both east and west therefore
		/// gives PortBeside. Null or any other side gives PortCentered.
		/// </summary>
		private static int GetPortSide(PortConstraint portConstraint, bool atSource)
		{
			if (portConstraint == null)
			{
				return PortCentered;
			}
			if (portConstraint.AtEast)
			{
				return PortBeside;
			}
			if (portConstraint.AtWest)
			{
				return PortBelow;
			}
			if (atSource ? portConstraint.AtNorth : portConstraint.AtSouth)
			{
				return PortAbove;
			}
			return PortCentered;
		}

		/// <summary>
		/// Sorts strong edges into lists by side code. PortCentered and any unlisted code go to the
		/// centre list.
		/// </summary>
		private static void AddToSideList(Algorithms.Edge edge, int side, NodeList eastEdges, NodeList westEdges, NodeList centerEdges, NodeList verticalEdges)
		{
			switch (side)
			{
			case PortBeside:
				eastEdges.Add(edge);
				break;
			case PortBelow:
				westEdges.Add(edge);
				break;
			case PortAbove:
				verticalEdges.Add(edge);
				break;
			default:
				centerEdges.Add(edge);
				break;
			}
		}

		/// <summary>
		/// Ranks the edges of one side list by coordinate, starting at 1, with equal coordinates
		/// sharing a rank. For example coordinates 7, 3, 3 visited in that order get ranks 1, 2, 2.
		/// The first edge always opens rank 1 because last starts at double.MinValue. Edges in no
		/// list keep rank 0.
		/// </summary>
		private void AssignPortOrders(NodeList edges, Algorithms.Edge[] buffer, System.Collections.IComparer comparer, bool atSource, bool useX, bool descending, int[] orders)
		{
			int count = edges.Count;
			if (count <= 0)
			{
				return;
			}
			// The list is copied into the shared buffer and only the first count entries are
			// sorted, so entries left beyond count by an earlier node are ignored.
			edges.ToArray(buffer);
			Algorithms.Util.jomflltdoib.Sort(buffer, 0, count, comparer);
			double last = double.MinValue;
			int order = 0;
			for (int i = 0; i < count; i++)
			{
				Algorithms.Edge edge = buffer[descending ? count - 1 - i : i];
				double value = PortCoordinate(edge, atSource, useX);
				if (value != last)
				{
					last = value;
					order++;
				}
				orders[edge.Index] = order;
			}
		}

		/// <summary>
		/// Reads component a (when useX) or b of the point that qppdscgepjppnihrn returns for
		/// source ends or ooccpssjjeqsqpcih returns for target ends.
		/// </summary>
		private double PortCoordinate(Algorithms.Edge edge, bool atSource, bool useX)
		{
			if (atSource)
			{
				return useX ? graph.qppdscgepjppnihrn(edge).a : graph.qppdscgepjppnihrn(edge).b;
			}
			return useX ? graph.ooccpssjjeqsqpcih(edge).a : graph.ooccpssjjeqsqpcih(edge).b;
		}

		/// <summary>
		/// Builds all per-call state and must run before any other step: the layers, position and
		/// value arrays sized by node count, one detached cell per edge, comparers over positions,
		/// group use and port data. The edge comparers come last because they depend on the arrays
		/// InitializePortConstraints fills.
		/// </summary>
		internal virtual void InitializeLayout(LayeredGraph g, Algorithms.INodeMap layerMap, int maxLayer)
		{
			startTime = NumericConverter.d();
			graph = g;
			this.layerMap = layerMap;
			upperCells = new Algorithms.PointPath();
			lowerCells = new Algorithms.PointPath();
			layerCount = maxLayer;
			valueComparer = new LayerValueComparer(this);
			random = new Algorithms.Util.fppctii(666L);
			layers = new Algorithms.rejiofas[maxLayer];
			for (int i = 0; i < layers.Length; i++)
			{
				layers[i] = new Algorithms.rejiofas();
			}
			positions = new int[graph.NodeCount];
			nodeBuffer = new Algorithms.Node[graph.NodeCount];
			nodeValues = new float[graph.NodeCount + 1];
			int num = 0;
			for (Algorithms.INodeCursor g2 = graph.khrgpfroknjss(); g2.IsValid; g2.Next())
			{
				Algorithms.Node node = g2.Node;
				// Tracks the largest in- or out-degree to size valueBuffer, which MedianValue
				// fills with one value per edge of a node.
				num = Math.Max(num, Math.Max(node.InDegree, node.OutDegree));
			}
			edgeCells = new Algorithms.CellCursor[graph.E];
			Algorithms.PointPath cellSource = new Algorithms.PointPath();
			for (Algorithms.IEdgeCursor e = graph.qetabofqmmnpr(); e.IsValid; e.Next())
			{
				Algorithms.Edge edge = e.Edge;
				// Each edge's cell is added to a throwaway list and popped straight away. The cell
				// is kept in edgeCells with null Info, which CountNodePortCrossings reads as "not
				// open".
				Algorithms.CellCursor cell = cellSource.AddFirst(edge);
				cell.Info = null;
				edgeCells[edge.Index] = cell;
				cellSource.Pop();
			}
			valueBuffer = new float[num + 2];
			openCells = new Algorithms.CellCursor[graph.NodeCount];
			outEdgeComparer = new PositionComparer(positions, 3);
			inEdgeComparer = new PositionComparer(positions, 4);
			// The presence of GroupDpKey data switches group handling on or off, overriding the
			// UsingGroups property.
			usingGroups = graph.jhnrddgjtljrbas(GroupDpKey) != null;
			graph.lfnehfokj(inEdgeComparer, outEdgeComparer);
			InitializePortConstraints();
			// The port-rank comparers are used only when the matching order array exists. An end
			// without port data falls back to a plain PositionComparer.
			if (sourcePortOrders != null)
			{
				downwardComparer = new EdgeSourceRankComparer(this);
			}
			else
			{
				downwardComparer = new PositionComparer(positions, 1);
			}
			if (targetPortOrders != null)
			{
				upwardComparer = new EdgeTargetRankComparer(this);
			}
			else
			{
				upwardComparer = new PositionComparer(positions, 0);
			}
		}

		/// <summary>
		/// Drops the references to per-call state and returns the layers, clearing the field.
		/// positions, edgeCells and the port arrays remain. Another InitializeLayout is needed
		/// before any further step.
		/// </summary>
		internal virtual Algorithms.rejiofas[] Finish()
		{
			layerMap = null;
			openCells = null;
			nodeBuffer = null;
			nodeValues = null;
			valueBuffer = null;
			valueComparer = null;
			downwardComparer = null;
			upwardComparer = null;
			graph = null;
			Algorithms.rejiofas[] result = layers;
			layers = null;
			groupIdOfNode = null;
			upperCells = null;
			lowerCells = null;
			targetSideComparer = null;
			sourceSideComparer = null;
			return result;
		}

		/// <summary>
		/// Compares the difference between a fresh NumericConverter.d reading and startTime with
		/// maximalDuration. An exactly equal difference still counts as time left.
		/// </summary>
		private bool IsTimeLeft()
		{
			long num = NumericConverter.d() - startTime;
			if (num > maximalDuration)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Gives each node a value from ptjsejo, then passes comparers over the source and target
		/// values to lfnehfokj. AssignInitialOrder calls this just before its DFS when randomizing.
		/// </summary>
		private void RandomizeEdgeOrder()
		{
			Algorithms.INodeCursor g = graph.khrgpfroknjss();
			while (g.IsValid)
			{
				nodeValues[g.Node.Index] = random.ptjsejo();
				g.Next();
			}
			graph.lfnehfokj(new EdgeSourceValueComparer(this), new EdgeTargetValueComparer(this));
		}

		/// <summary>
		/// Refills every layer from scratch, then numbers positions from that order. The order is
		/// the sequence in which LayerAssignmentDfs receives nodes from a walk run with
		/// DirectedMode off and LookFurtherMode on, starting at a node of the lowest layer index
		/// found.
		/// </summary>
		internal virtual void AssignInitialOrder(bool randomizeEdges)
		{
			for (int i = 0; i < layers.Length; i++)
			{
				layers[i].Clear();
			}
			if (randomizeEdges)
			{
				RandomizeEdgeOrder();
				// When randomizing, positions go through ArrayUtil.b with 0 before
				// outEdgeComparer, which reads positions, is passed to lfnehfokj.
				ArrayUtil.b(positions, 0);
				graph.lfnehfokj((System.Collections.IComparer)null, outEdgeComparer);
			}
			// Chooses the DFS start by taking any node with a strictly smaller layer index than
			// the current pick, and stops early at layer 0. For layer indices 2, 1, 3, 0 in node
			// order, the pick moves to the second node, then to the fourth, and the loop breaks
			// there.
			Algorithms.Node node = graph.FirstNode;
			for (Algorithms.INodeCursor g = graph.khrgpfroknjss(); g.IsValid; g.Next())
			{
				if (layerMap.GetInt(node) <= layerMap.GetInt(g.Node))
				{
					continue;
				}
				node = g.Node;
				if (layerMap.GetInt(node) == 0)
				{
					break;
				}
			}
			Algorithms.Dfs dfs = new LayerAssignmentDfs(this);
			dfs.DirectedMode = false;
			dfs.LookFurtherMode = true;
			dfs.Start(graph, node);
			AssignPositionsFromLayers();
		}

		private void SortEdgesByPosition()
		{
			graph.lfnehfokj(downwardComparer, upwardComparer);
		}

		/// <summary>
		/// Counts crossings for the current positions. With port data on both ends, the port-aware
		/// count replaces everything. Otherwise each pair of neighbouring layers is counted, and
		/// port data on one end adds penalties for the order of edges at each node.
		/// </summary>
		internal virtual int CountCrossings()
		{
			if (sourcePortSides != null && targetPortSides != null)
			{
				return CountCrossingsWithPorts();
			}
			SortEdgesByPosition();
			int num = 0;
			for (int i = 1; i < layers.Length; i++)
			{
				num += CountLayerCrossings(layers[i - 1], layers[i], withPorts: false);
			}
			int num6 = 0;
			// Walks each node's edges in list order. Each PortCentered edge adds the PortBeside
			// edges seen before it, and each PortAbove or PortBelow edge adds all PortBeside and
			// PortCentered edges before it. Sides Beside, Centered, Above in that order cost 0 + 1
			// + 2 = 3.
			for (Algorithms.INodeCursor g = graph.khrgpfroknjss(); g.IsValid; g.Next())
			{
				Algorithms.Node node = g.Node;
				if (sourcePortSides != null)
				{
					int beside = 0;
					int centered = 0;
					for (Algorithms.Edge edge = node.namgsalcjlat; edge != null; edge = edge.NextOutEdge)
					{
						switch (sourcePortSides[edge.Index])
						{
						case PortBeside:
							beside++;
							break;
						case PortCentered:
							centered++;
							num6 += beside;
							break;
						case PortAbove:
						case PortBelow:
							num6 += centered + beside;
							break;
						}
					}
				}
				if (targetPortSides != null)
				{
					int beside = 0;
					int centered = 0;
					for (Algorithms.Edge edge2 = node.FirstInEdge; edge2 != null; edge2 = edge2.NextInEdge)
					{
						switch (targetPortSides[edge2.Index])
						{
						case PortBeside:
							beside++;
							break;
						case PortCentered:
							centered++;
							num6 += beside;
							break;
						case PortAbove:
						case PortBelow:
							num6 += centered + beside;
							break;
						}
					}
				}
			}
			num += num6;
			return num;
		}

		/// <summary>
		/// Steps through the two layers from left to right together, with the upper node at each
		/// index acting before the lower one, then finishes whichever layer is longer. Each node
		/// closes entries the other layer opened for it and opens entries for its own edges to
		/// nodes at or past its position, so each counted edge is opened at one end and closed at
		/// the other.
		/// </summary>
		private int CountLayerCrossings(Algorithms.PointPath upper, Algorithms.PointPath lower, bool withPorts)
		{
			Algorithms.CellCursor upperCell = upper.FirstCell;
			Algorithms.CellCursor lowerCell = lower.FirstCell;
			upperCells.Clear();
			lowerCells.Clear();
			int num = 0;
			while (upperCell != null && lowerCell != null)
			{
				num += CountNodeCrossings((Algorithms.Node)upperCell.Info, upperCells, lowerCells, outgoing: true, withPorts);
				num += CountNodeCrossings((Algorithms.Node)lowerCell.Info, lowerCells, upperCells, outgoing: false, withPorts);
				upperCell = upperCell.qnng();
				lowerCell = lowerCell.qnng();
			}
			while (upperCell != null)
			{
				num += CountNodeCrossings((Algorithms.Node)upperCell.Info, upperCells, lowerCells, outgoing: true, withPorts);
				upperCell = upperCell.qnng();
			}
			while (lowerCell != null)
			{
				num += CountNodeCrossings((Algorithms.Node)lowerCell.Info, lowerCells, upperCells, outgoing: false, withPorts);
				lowerCell = lowerCell.qnng();
			}
			return num;
		}

		private int CountNodeCrossings(Algorithms.Node node, Algorithms.PointPath open, Algorithms.PointPath other, bool outgoing, bool withPorts)
		{
			if (withPorts)
			{
				return CountNodePortCrossings(node, open, other, outgoing);
			}
			return CountNodeCrossings(node, open, other, outgoing);
		}

		/// <summary>
		/// Closes this node's open entries, then opens its own. Walking open up to this node's last
		/// cell, each removed cell adds the other entries still open before it. Each removed cell
		/// also crosses every entry in the other list. For upper u0, u1 and lower l0, l1 with edges
		/// u0 to l1 and u1 to l0: l0 opens u1, and u1 then removes that cell against one entry in
		/// the other list, giving 1.
		/// </summary>
		private int CountNodeCrossings(Algorithms.Node node, Algorithms.PointPath open, Algorithms.PointPath other, bool outgoing)
		{
			int removed = 0;
			int passed = 0;
			int num3 = 0;
			int index = node.Index;
			int num4 = positions[index];
			if (openCells[index] != null)
			{
				Algorithms.CellCursor end = openCells[index].qnng();
				for (Algorithms.CellCursor cell = open.FirstCell; cell != end; cell = cell.qnng())
				{
					if (cell.Info != node)
					{
						passed++;
					}
					else
					{
						removed++;
						num3 += passed;
						open.RemoveCell(cell);
					}
				}
				openCells[index] = null;
			}
			int result = removed * other.Count + num3;
			// Outgoing edges open for targets at the same position or further right; incoming
			// edges open only for sources strictly further right. Because the upper node acts
			// first at each index, an edge between equal positions is opened above and closed
			// below, not opened twice.
			if (outgoing)
			{
				for (Algorithms.Edge edge = node.namgsalcjlat; edge != null; edge = edge.NextOutEdge)
				{
					Algorithms.Node target = edge.Target;
					if (positions[target.Index] >= num4)
					{
						openCells[target.Index] = other.AddLast(target);
					}
				}
			}
			else
			{
				for (Algorithms.Edge edge2 = node.FirstInEdge; edge2 != null; edge2 = edge2.NextInEdge)
				{
					Algorithms.Node source = edge2.Source;
					if (positions[source.Index] > num4)
					{
						openCells[source.Index] = other.AddLast(source);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Passes the side comparers to lfnehfokj and counts layer pairs from the bottom pair
		/// upward, with CountNodePortCrossings handling each node.
		/// </summary>
		private int CountCrossingsWithPorts()
		{
			graph.lfnehfokj(targetSideComparer, sourceSideComparer);
			int num = 0;
			for (int num2 = layers.Length - 1; num2 >= 1; num2--)
			{
				num += CountLayerCrossings(layers[num2 - 1], layers[num2], withPorts: true);
			}
			return num;
		}

		/// <summary>
		/// Each edge's reusable cell toggles. The first end reached appends the cell to other and
		/// tallies its side; the second end removes it from open. A strongly ranked edge then
		/// counts every cell still before it plus all of other. Any other edge counts earlier open
		/// entries whose node lies further right or whose side code is larger, plus the size of
		/// other minus the same-side edges this node opened.
		/// </summary>
		private int CountNodePortCrossings(Algorithms.Node node, Algorithms.PointPath open, Algorithms.PointPath other, bool outgoing)
		{
			int position = positions[node.Index];
			int num = 0;
			edgeTypeCounts[0] = (edgeTypeCounts[1] = (edgeTypeCounts[2] = (edgeTypeCounts[3] = 0)));
			int[] sides = outgoing ? sourcePortSides : targetPortSides;
			int[] orders = outgoing ? sourcePortOrders : targetPortOrders;
			for (Algorithms.Edge edge = FirstEdge(node, outgoing); edge != null; edge = NextEdge(edge, outgoing))
			{
				int index = edge.Index;
				Algorithms.CellCursor cell = edgeCells[index];
				if (cell.Info == null)
				{
					other.AddLastCell(cell);
					cell.Info = edge;
					// The side code plus 2 picks the slot: PortAbove (-2) goes to slot 0 and
					// PortBeside (1) to slot 3.
					edgeTypeCounts[sides[index] + 2]++;
					continue;
				}
				open.RemoveCell(cell);
				cell.Info = null;
				if (orders[index] > 0)
				{
					for (Algorithms.CellCursor previous = cell; previous.tapt() != null; previous = previous.tapt())
					{
						num++;
					}
					num += other.Count;
					continue;
				}
				int side = sides[index];
				for (Algorithms.CellCursor previous = cell.tapt(); previous != null; previous = previous.tapt())
				{
					Algorithms.Edge previousEdge = (Algorithms.Edge)previous.Info;
					if (positions[EndNode(previousEdge, !outgoing).Index] > position || sides[previousEdge.Index] > side)
					{
						num++;
					}
				}
				// The range check keeps the slot index within 0..3.
				if (side >= PortAbove && side <= PortBeside)
				{
					num += other.Count - edgeTypeCounts[side + 2];
				}
			}
			return num;
		}

		/// <summary>
		/// Alternates downward and upward sweeps from the current order and keeps the best
		/// positions. It stops once four sweeps in total have failed to improve, when time is out,
		/// or at zero crossings. For 10 crossings and sweep results 8, 9, 8, 12, 8, the best stays
		/// 8 and the fifth sweep is the fourth failure. The best order is then restored, and with
		/// removeFalseCrossings chain straightening repeats while it strictly helps.
		/// </summary>
		internal virtual int ReduceCrossings()
		{
			if (usingGroups)
			{
				// With both direction flags off, EvaluateGroupMove scores every move 0. Each
				// group's span is therefore emptied of other nodes, half before and half after,
				// before the first count.
				SortGroupsInAllLayers();
			}
			Algorithms.AlgorithmException.ecosc();
			// The snapshot is taken before counting, so it holds the starting order if no sweep
			// improves.
			int[] array = CopyPositions();
			int num2 = CountCrossings();
			bool flag = true;
			int failures = 0;
			while (failures < 4 && IsTimeLeft() && num2 > 0)
			{
				int num6 = SweepLayers(flag);
				if (num6 < num2)
				{
					SavePositions(array);
					num2 = num6;
				}
				else
				{
					failures++;
				}
				flag = !flag;
			}
			// Only positions are restored, so RebuildLayers realigns the layer lists, which later
			// steps walk cell by cell.
			RestorePositions(array);
			RebuildLayers();
			if (!removeFalseCrossings || num2 <= 0)
			{
				return num2;
			}
			bool improved = true;
			// Each round straightens downward, then upward, and keeps the result only if the count
			// drops. The last, non-improving round is undone by the restore below.
			while (improved && num2 > 0)
			{
				StraightenChains(downward: true);
				StraightenChains(downward: false);
				int num7 = CountCrossings();
				improved = num7 < num2;
				if (improved)
				{
					SavePositions(array);
					num2 = num7;
				}
			}
			RestorePositions(array);
			RebuildLayers();
			return num2;
		}

		/// <summary>
		/// Repositions the nodes of chains (nodes with exactly one in- and one out-edge) that leave
		/// a common owner, using positions from a snapshot. One bucket per layer distance is
		/// allocated for each owner. The buckets are filled with chain edges in layer and cell
		/// order moving away from the owner. Each chain is then walked, and its nodes take the
		/// snapshot positions of the bucket entries at matching depths.
		/// </summary>
		private void StraightenChains(bool downward)
		{
			Algorithms.IEdgeMap chainOwners = CollectChains(downward);
			int[] array = CopyPositions();
			Algorithms.PointPath[][] buckets = new Algorithms.PointPath[graph.NodeCount][];
			// The first pass scans layers from the side opposite the owners, so the first chain
			// node met for an owner is its deepest. That node fixes the bucket count at its depth
			// plus one; later chain nodes of the same owner are skipped.
			for (int step = 0; step < layers.Length; step++)
			{
				int layerIndex = downward ? layers.Length - 1 - step : step;
				for (Algorithms.ICursor cursor = layers[layerIndex].Cursor(); cursor.IsValid; cursor.Next())
				{
					Algorithms.Node node = (Algorithms.Node)cursor.Current;
					if (!IsChainNode(node) || (usingGroups && groupIdOfNode[node.Index] != int.MinValue))
					{
						continue;
					}
					Algorithms.Node owner = (Algorithms.Node)chainOwners.Get(FirstEdge(node, downward));
					if (owner == null || buckets[owner.Index] != null)
					{
						continue;
					}
					Algorithms.PointPath[] ownerBuckets = buckets[owner.Index] = new Algorithms.PointPath[ChainDepth(node, owner, downward) + 1];
					for (int k = ownerBuckets.Length - 1; k >= 0; k--)
					{
						ownerBuckets[k] = new Algorithms.PointPath();
					}
				}
			}
			// The second pass scans from the owners' side. Chain nodes add their edge leading back
			// toward the owner, and other nodes add each owned edge arriving from that side, each
			// at depth minus one. For an owner on layer 2 and a chain node on layer 5 going
			// downward, the depth is 3 and the edge goes to bucket 2.
			for (int step = 0; step < layers.Length; step++)
			{
				int layerIndex = downward ? step : layers.Length - 1 - step;
				for (Algorithms.ICursor cursor = layers[layerIndex].Cursor(); cursor.IsValid; cursor.Next())
				{
					Algorithms.Node node = (Algorithms.Node)cursor.Current;
					if (IsChainNode(node))
					{
						Algorithms.Node owner = (Algorithms.Node)chainOwners.Get(FirstEdge(node, downward));
						if (owner != null)
						{
							buckets[owner.Index][ChainDepth(node, owner, downward) - 1].AddLast(FirstEdge(node, !downward));
						}
						continue;
					}
					for (Algorithms.Edge edge = FirstEdge(node, !downward); edge != null; edge = NextEdge(edge, !downward))
					{
						Algorithms.Node owner = (Algorithms.Node)chainOwners.Get(edge);
						if (owner != null)
						{
							buckets[owner.Index][ChainDepth(node, owner, downward) - 1].AddLast(edge);
						}
					}
				}
			}
			// For each owned chain, follow the bucket heads outward while their ends are chain
			// nodes and pop the terminal entry. Then walk back toward the owner, popping one entry
			// per depth and giving each chain node the snapshot position of that entry's end node.
			for (Algorithms.INodeCursor g = graph.khrgpfroknjss(); g.IsValid; g.Next())
			{
				Algorithms.Node node = g.Node;
				if (buckets[node.Index] == null)
				{
					continue;
				}
				for (Algorithms.Edge chainEdge = FirstEdge(node, downward); chainEdge != null; chainEdge = NextEdge(chainEdge, downward))
				{
					Algorithms.Node owner = (Algorithms.Node)chainOwners.Get(chainEdge);
					if (owner == null)
					{
						continue;
					}
					Algorithms.PointPath[] ownerBuckets = buckets[owner.Index];
					while (ownerBuckets[0].Count > 0)
					{
						int depth = 0;
						Algorithms.Edge edge = (Algorithms.Edge)ownerBuckets[depth].First;
						Algorithms.Node end = EndNode(edge, downward);
						while (IsChainNode(end))
						{
							depth++;
							edge = (Algorithms.Edge)ownerBuckets[depth].First;
							end = EndNode(edge, downward);
						}
						ownerBuckets[depth].Pop();
						depth--;
						Algorithms.Node current = EndNode(edge, !downward);
						edge = (Algorithms.Edge)ownerBuckets[depth].Pop();
						end = EndNode(edge, downward);
						while (depth >= 0)
						{
							if (array[current.Index] != array[end.Index])
							{
								positions[current.Index] = array[end.Index];
							}
							current = EndNode(FirstEdge(current, !downward), !downward);
							depth--;
							if (depth >= 0)
							{
								edge = (Algorithms.Edge)ownerBuckets[depth].Pop();
								end = EndNode(edge, downward);
							}
						}
					}
				}
			}
			RebuildLayers();
			if (downward)
			{
				// Only the downward call passes chainOwners to melbhjfaikshsg.
				graph.melbhjfaikshsg(chainOwners);
			}
		}

		/// <summary>
		/// Layer distance from owner to node in the walk direction: node layer minus owner layer
		/// going downward, and the reverse going upward.
		/// </summary>
		private int ChainDepth(Algorithms.Node node, Algorithms.Node owner, bool downward)
		{
			return downward ? LayerDistance(node, owner) : LayerDistance(owner, node);
		}

		private int LayerDistance(Algorithms.Node A_0, Algorithms.Node A_1)
		{
			return layerMap.GetInt(A_0) - layerMap.GetInt(A_1);
		}

		/// <summary>
		/// Maps every edge along a chain to the node it leaves from. It does this only for nodes
		/// with at least two edges in the given direction and at least two ungrouped chain
		/// neighbours there. Each chain is followed through nodes with one in- and one out-edge,
		/// and the edge into the first node of another kind is mapped too. A node with three
		/// out-edges of which only one leads to a chain node is skipped.
		/// </summary>
		private Algorithms.IEdgeMap CollectChains(bool outgoing)
		{
			Algorithms.IEdgeMap owners = Algorithms.Util.nfts.rpjoijdgibrrtrrbta(new Algorithms.Node[graph.EdgeCount]);
			for (Algorithms.INodeCursor g = graph.khrgpfroknjss(); g.IsValid; g.Next())
			{
				Algorithms.Node node = g.Node;
				if ((outgoing ? node.OutDegree : node.InDegree) <= 1)
				{
					continue;
				}
				int num = 0;
				for (Algorithms.Edge edge = FirstEdge(node, outgoing); edge != null; edge = NextEdge(edge, outgoing))
				{
					Algorithms.Node neighbor = EndNode(edge, outgoing);
					if (IsChainNode(neighbor) && (!usingGroups || groupIdOfNode[neighbor.Index] == int.MinValue))
					{
						num++;
					}
				}
				if (num <= 1)
				{
					continue;
				}
				for (Algorithms.Edge edge2 = FirstEdge(node, outgoing); edge2 != null; edge2 = NextEdge(edge2, outgoing))
				{
					Algorithms.Edge chainEdge = edge2;
					Algorithms.Node neighbor = EndNode(chainEdge, outgoing);
					if (!IsChainNode(neighbor))
					{
						continue;
					}
					while (IsChainNode(neighbor))
					{
						owners.Set(chainEdge, node);
						chainEdge = FirstEdge(neighbor, outgoing);
						neighbor = EndNode(chainEdge, outgoing);
					}
					owners.Set(chainEdge, node);
				}
			}
			return owners;
		}

		private static bool IsChainNode(Algorithms.Node node)
		{
			return node.InDegree == 1 && node.OutDegree == 1;
		}

		private static Algorithms.Edge FirstEdge(Algorithms.Node node, bool outgoing)
		{
			return outgoing ? node.namgsalcjlat : node.FirstInEdge;
		}

		private static Algorithms.Edge NextEdge(Algorithms.Edge edge, bool outgoing)
		{
			return outgoing ? edge.NextOutEdge : edge.NextInEdge;
		}

		/// <summary>
		/// Callers pass their walk direction, so EndNode(edge, outgoing) is the far end and
		/// EndNode(edge, !outgoing) the near one.
		/// </summary>
		private static Algorithms.Node EndNode(Algorithms.Edge edge, bool atTarget)
		{
			return atTarget ? edge.Target : edge.Source;
		}

		/// <summary>
		/// A downward sweep reorders layers 1 through the last against the layer above; an upward
		/// sweep reorders the second-to-last through 0 against the layer below. An optional
		/// Transpose and a fresh count follow.
		/// </summary>
		private int SweepLayers(bool downward)
		{
			if (downward)
			{
				for (int i = 1; i < layers.Length; i++)
				{
					SweepLayerFromAbove(i);
				}
			}
			else
			{
				for (int i = layers.Length - 2; i >= 0; i--)
				{
					SweepLayerFromBelow(i);
				}
			}
			if (useTransposition)
			{
				Transpose();
			}
			return CountCrossings();
		}

		private void SortGroupsInAllLayers()
		{
			for (int i = 0; i < layers.Length; i++)
			{
				ArrangeGroupsInLayer(i, up: false, down: false);
			}
		}

		/// <summary>
		/// Scores each node of the layer from the source positions of its in-edges in the layer
		/// above, then sorts by score. With transposition it also swaps neighbours using only
		/// upward crossings, passing comparers to this layer's in-edge lists before and to the
		/// upper layer's out-edge lists after. Group arrangement comes last.
		/// </summary>
		internal virtual void SweepLayerFromAbove(int layerIndex)
		{
			Algorithms.rejiofas upper = layers[layerIndex - 1];
			Algorithms.rejiofas layer = layers[layerIndex];
			int count = upper.Count;
			int count2 = layer.Count;
			for (Algorithms.CellCursor cell = layer.FirstCell; cell != null; cell = cell.qnng())
			{
				Algorithms.Node node = (Algorithms.Node)cell.Info;
				int index = node.Index;
				switch (barycenterMode)
				{
				case 1:
					nodeValues[index] = MedianValue(node, count2, useOutEdges: false, count);
					break;
				case 0:
					nodeValues[index] = BarycenterValue(node, count2, useOutEdges: false, count);
					break;
				}
				// The tiebreak is the node's position divided by 200 times the upper layer's size,
				// which keeps the previous order among equal scores. With 5 nodes above, position
				// 3 adds 0.003.
				nodeValues[index] += (float)positions[index] / (float)(count * 200);
			}
			SortLayer(layer, valueComparer);
			if (useTransposition)
			{
				SortLayerEdges(layer, sortInEdges: true, sortOutEdges: false);
				SwapAdjacentNodes(layer, up: true, down: false);
				SortLayerEdges(upper, sortInEdges: false, sortOutEdges: true);
			}
			if (usingGroups)
			{
				ArrangeGroupsInLayer(layerIndex, up: true, down: false);
			}
		}

		/// <summary>
		/// Mirror of SweepLayerFromAbove, using out-edges and the layer below.
		/// </summary>
		internal virtual void SweepLayerFromBelow(int layerIndex)
		{
			Algorithms.rejiofas lower = layers[layerIndex + 1];
			Algorithms.rejiofas layer = layers[layerIndex];
			int count = lower.Count;
			int count2 = layer.Count;
			for (Algorithms.CellCursor cell = layer.FirstCell; cell != null; cell = cell.qnng())
			{
				Algorithms.Node node = (Algorithms.Node)cell.Info;
				int index = node.Index;
				switch (barycenterMode)
				{
				case 1:
					nodeValues[index] = MedianValue(node, count2, useOutEdges: true, count);
					break;
				case 0:
					nodeValues[index] = BarycenterValue(node, count2, useOutEdges: true, count);
					break;
				}
				nodeValues[index] += (float)positions[index] / (float)(count * 200);
			}
			SortLayer(layer, valueComparer);
			if (useTransposition)
			{
				SortLayerEdges(layer, sortInEdges: false, sortOutEdges: true);
				SwapAdjacentNodes(layer, up: false, down: true);
				SortLayerEdges(lower, sortInEdges: true, sortOutEdges: false);
			}
			if (usingGroups)
			{
				ArrangeGroupsInLayer(layerIndex, up: false, down: true);
			}
		}

		/// <summary>
		/// Shifts a neighbour position by the port side: -0.31 for PortAbove, -0.3 for PortBelow,
		/// +0.3 for PortBeside, nothing for PortCentered, plus 0.01 per rank. Position 4 with
		/// PortBeside and rank 2 becomes 4.32.
		/// </summary>
		private static float AdjustForPort(float value, int side, int order)
		{
			switch (side)
			{
			case PortAbove:
				value -= 0.31f;
				break;
			case PortBelow:
				value -= 0.3f;
				break;
			case PortBeside:
				value += 0.3f;
				break;
			}
			return value + order * 0.01f;
		}

		/// <summary>
		/// Collects the port-adjusted positions of the neighbours on one side, runs ArrayUtil.a
		/// over them and reads the middle. With no neighbours, the node's own position is scaled to
		/// the other layer's span, so position 1 in a layer of 3 against 5 nodes gives 4 * 1 / 2 =
		/// 2. An odd count takes the middle value, two take the mean, and a larger even count
		/// weights the two middle values.
		/// </summary>
		private float MedianValue(Algorithms.Node node, int layerSize, bool useOutEdges, int otherLayerSize)
		{
			int num = 0;
			if (useOutEdges)
			{
				for (Algorithms.Edge edge = node.namgsalcjlat; edge != null; edge = edge.NextOutEdge)
				{
					float value = positions[edge.Target.Index];
					if (targetPortSides != null)
					{
						value = AdjustForPort(value, targetPortSides[edge.Index], targetPortOrders[edge.Index]);
					}
					valueBuffer[num] = value;
					num++;
				}
			}
			else
			{
				for (Algorithms.Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge)
				{
					float value = positions[edge.Source.Index];
					if (sourcePortSides != null)
					{
						value = AdjustForPort(value, sourcePortSides[edge.Index], sourcePortOrders[edge.Index]);
					}
					valueBuffer[num] = value;
					num++;
				}
			}
			ArrayUtil.a(valueBuffer, 0, num);
			float[] array = valueBuffer;
			int num4 = num >> 1;
			if (num == 0)
			{
				return (float)((otherLayerSize - 1) * positions[node.Index]) / (float)(layerSize - 1);
			}
			if (num % 2 == 1)
			{
				return array[num4];
			}
			if (num == 2)
			{
				return (array[0] + array[1]) * 0.5f;
			}
			// For values 0, 1, 2, 6 the left spread is 1 and the right spread is 4, so the result
			// is (1 * 4 + 2 * 1) / 5 = 1.2, pulled toward the tighter side.
			float num5 = array[num4 - 1] - array[0];
			float num6 = array[num - 1] - array[num4];
			// When both spreads are 0 the plain mean is returned, which avoids dividing by zero.
			if (num5 + num6 == 0f)
			{
				return (array[num4 - 1] + array[num4]) * 0.5f;
			}
			return (array[num4 - 1] * num6 + array[num4] * num5) / (num5 + num6);
		}

		/// <summary>
		/// Averages neighbour positions on one side. AdjustForPort is applied to the running sum,
		/// which adds that edge's port offset once to the total. Positions 2 (PortBeside, rank 1)
		/// and 4 (centred, rank 0) give (2.31 + 4) / 2 = 3.155. With no neighbours, the node's own
		/// position is scaled as in MedianValue.
		/// </summary>
		private float BarycenterValue(Algorithms.Node node, int layerSize, bool useOutEdges, int otherLayerSize)
		{
			float num = 0f;
			int num3 = useOutEdges ? node.OutDegree : node.InDegree;
			if (num3 == 0)
			{
				return (float)((otherLayerSize - 1) * positions[node.Index]) / (float)(layerSize - 1);
			}
			if (useOutEdges)
			{
				for (Algorithms.Edge edge = node.namgsalcjlat; edge != null; edge = edge.NextOutEdge)
				{
					num += positions[edge.Target.Index];
					if (targetPortSides != null)
					{
						num = AdjustForPort(num, targetPortSides[edge.Index], targetPortOrders[edge.Index]);
					}
				}
			}
			else
			{
				for (Algorithms.Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge)
				{
					num += positions[edge.Source.Index];
					if (sourcePortSides != null)
					{
						num = AdjustForPort(num, sourcePortSides[edge.Index], sourcePortOrders[edge.Index]);
					}
				}
			}
			num /= num3;
			return num;
		}

		/// <summary>
		/// Copies as many entries as the target array holds. All callers pass arrays of
		/// positions.Length.
		/// </summary>
		private void SavePositions(int[] A_0)
		{
			Array.Copy(positions, 0, A_0, 0, A_0.Length);
		}

		private void RestorePositions(int[] A_0)
		{
			Array.Copy(A_0, 0, positions, 0, A_0.Length);
		}

		private int[] CopyPositions()
		{
			int[] array = new int[positions.Length];
			SavePositions(array);
			return array;
		}

		/// <summary>
		/// Numbers each layer's nodes 0, 1, 2 and so on in list order.
		/// </summary>
		private void AssignPositionsFromLayers()
		{
			for (int i = 0; i < layers.Length; i++)
			{
				int num = 0;
				for (Algorithms.CellCursor cell = layers[i].FirstCell; cell != null; cell = cell.qnng())
				{
					positions[((Algorithms.Node)cell.Info).Index] = num++;
				}
			}
		}

		/// <summary>
		/// Reorders each layer's cells to match positions: each node is placed in nodeBuffer at its
		/// position, then the nodes are written back in order. Positions within each layer must be
		/// exactly 0..count-1, otherwise a stale or missing node results.
		/// </summary>
		private void RebuildLayers()
		{
			for (int i = 0; i < layers.Length; i++)
			{
				Algorithms.PointPath layer = layers[i];
				for (Algorithms.CellCursor cell = layer.FirstCell; cell != null; cell = cell.qnng())
				{
					Algorithms.Node node = (Algorithms.Node)cell.Info;
					nodeBuffer[positions[node.Index]] = node;
				}
				int num = 0;
				for (Algorithms.CellCursor cell = layer.FirstCell; cell != null; cell = cell.qnng())
				{
					cell.Info = nodeBuffer[num];
					num++;
				}
			}
		}

		/// <summary>
		/// Copies the layer's nodes out, sorts them with the comparer, writes them back and
		/// renumbers positions, so the list and positions agree afterwards.
		/// </summary>
		private void SortLayer(Algorithms.PointPath A_0, System.Collections.IComparer A_1)
		{
			Algorithms.ICursor cursor = A_0.Cursor();
			int num = 0;
			while (num < A_0.Count)
			{
				nodeBuffer[num] = (Algorithms.Node)cursor.Current;
				num++;
				cursor.Next();
			}
			Algorithms.Util.jomflltdoib.Sort(nodeBuffer, 0, A_0.Count, A_1);
			int num2 = 0;
			for (Algorithms.CellCursor cell = A_0.FirstCell; cell != null; cell = cell.qnng())
			{
				cell.Info = nodeBuffer[num2];
				positions[nodeBuffer[num2].Index] = num2;
				num2++;
			}
		}

		private void Transpose()
		{
			TransposeLayers(0, layers.Length - 1);
		}

		/// <summary>
		/// Repeats full passes of neighbour swapping over the layers until a pass makes no strictly
		/// improving swap; step lets the range run in either direction. Swaps on a tie may still
		/// happen but do not extend the loop.
		/// </summary>
		internal virtual void TransposeLayers(int firstLayer, int lastLayer)
		{
			int step = (firstLayer <= lastLayer) ? 1 : -1;
			bool flag = true;
			while (flag)
			{
				flag = false;
				for (int i = firstLayer; (step > 0) ? (i <= lastLayer) : (i >= lastLayer); i += step)
				{
					Algorithms.rejiofas layer = layers[i];
					// The layer's edge lists are handed to the comparers first, because
					// CountEdgeCrossings walks them in list order.
					SortLayerEdges(layer, sortInEdges: true, sortOutEdges: true);
					flag |= SwapAdjacentNodes(layer, up: true, down: true);
				}
			}
		}

		private void SortLayerEdges(Algorithms.rejiofas A_0, bool sortInEdges, bool sortOutEdges)
		{
			Algorithms.INodeCursor g = A_0.Nodes();
			while (g.IsValid)
			{
				if (sortOutEdges)
				{
					g.Node.hmeafhphlfrs(upwardComparer);
				}
				if (sortInEdges)
				{
					g.Node.nkhrotdpifc(downwardComparer);
				}
				g.Next();
			}
		}

		/// <summary>
		/// Makes a left-to-right pass, then a right-to-left pass, over neighbouring pairs. A swap
		/// exchanges the nodes between the cells, and the loop continues from the cell that now
		/// holds the moved node, so one node can travel several places in a single pass.
		/// </summary>
		internal virtual bool SwapAdjacentNodes(Algorithms.rejiofas layer, bool up, bool down)
		{
			bool result = false;
			Algorithms.CellCursor cell = layer.FirstCell;
			for (int i = 0; i < layer.Count - 1; i++)
			{
				Algorithms.CellCursor left = cell;
				cell = left.qnng();
				if (SwapIfFewerCrossings(left, cell, up, down))
				{
					result = true;
				}
			}
			cell = layer.LastCell;
			for (int i = layer.Count - 1; i > 0; i--)
			{
				Algorithms.CellCursor right = cell;
				cell = right.tapt();
				if (SwapIfFewerCrossings(cell, right, up, down))
				{
					result = true;
				}
			}
			return result;
		}

		/// <summary>
		/// Compares the crossings of the pair in the current order with those after a swap,
		/// counting in-edges when up is set and out-edges when down is set. Nodes of different
		/// groups never swap. It swaps when the swap is strictly better, or on a tie when both
		/// directions count, but returns true only for strict gains. For counts of 3 now and 1
		/// swapped, it swaps and returns true.
		/// </summary>
		private bool SwapIfFewerCrossings(Algorithms.CellCursor leftCell, Algorithms.CellCursor rightCell, bool up, bool down)
		{
			Algorithms.Node node = (Algorithms.Node)leftCell.Info;
			Algorithms.Node node2 = (Algorithms.Node)rightCell.Info;
			if (usingGroups && groupIdOfNode[node.Index] != groupIdOfNode[node2.Index])
			{
				return false;
			}
			int num = 0;
			int num2 = 0;
			if (up)
			{
				num = CountEdgeCrossings(node.FirstInEdge, node2.FirstInEdge, outgoing: false);
				num2 = CountEdgeCrossings(node2.FirstInEdge, node.FirstInEdge, outgoing: false);
			}
			if (down)
			{
				num += CountEdgeCrossings(node.namgsalcjlat, node2.namgsalcjlat, outgoing: true);
				num2 += CountEdgeCrossings(node2.namgsalcjlat, node.namgsalcjlat, outgoing: true);
			}
			bool better = num > num2;
			if (!better && !(up && down && num == num2))
			{
				return false;
			}
			int num5 = positions[node.Index];
			positions[node.Index] = positions[node2.Index];
			positions[node2.Index] = num5;
			leftCell.Info = node2;
			rightCell.Info = node;
			return better;
		}

		/// <summary>
		/// For each shared group id of the layer, finds the span from the group's first to its last
		/// member. If other nodes sit inside that span, some are moved before it and the rest after
		/// it, keeping their relative order; ChooseSplit decides how many go before. Positions are
		/// renumbered after each group.
		/// </summary>
		private void ArrangeGroupsInLayer(int layerIndex, bool up, bool down)
		{
			int[] array = groupIdsPerLayer[layerIndex];
			if (array == null)
			{
				return;
			}
			Algorithms.rejiofas layer = layers[layerIndex];
			Algorithms.PointPath members = new Algorithms.PointPath();
			Algorithms.PointPath strangers = new Algorithms.PointPath();
			for (int num = 0; num < array.Length; num++)
			{
				int groupId = array[num];
				Algorithms.CellCursor firstCell = null;
				Algorithms.CellCursor lastCell = null;
				members.Clear();
				strangers.Clear();
				Algorithms.CellCursor cell = layer.FirstCell;
				while (cell != null && !IsInGroup(groupId, (Algorithms.Node)cell.Info))
				{
					cell = cell.qnng();
				}
				if (cell != null)
				{
					firstCell = (lastCell = cell);
					for (cell = cell.qnng(); cell != null; cell = cell.qnng())
					{
						if (IsInGroup(groupId, (Algorithms.Node)cell.Info))
						{
							lastCell = cell;
						}
					}
				}
				// This check also covers a group not found at all, where both cells are null.
				if (firstCell == lastCell)
				{
					continue;
				}
				// members holds the layer's cells themselves as Info, so readers unwrap twice to
				// reach a node.
				members.AddFirst(firstCell);
				for (Algorithms.CellCursor current = firstCell.qnng(); current != lastCell; current = current.qnng())
				{
					if (IsInGroup(groupId, (Algorithms.Node)current.Info))
					{
						members.AddLast(current);
					}
					else
					{
						strangers.AddLast(current);
					}
				}
				members.AddLast(lastCell);
				if (strangers.Count <= 0)
				{
					continue;
				}
				Algorithms.CellCursor[] cells = new Algorithms.CellCursor[strangers.Count];
				strangers.ToArray(cells);
				int split = ChooseSplit(groupId, layer, members, cells, up, down);
				for (int k = 0; k < split; k++)
				{
					layer.RemoveCell(cells[k]);
					layer.InsertCellBefore(cells[k], firstCell);
				}
				// Inserting after lastCell from the back preserves the original order of the moved
				// nodes.
				for (int k = cells.Length - 1; k >= split; k--)
				{
					layer.RemoveCell(cells[k]);
					layer.InsertCellAfter(cells[k], lastCell);
				}
				NumberList(layer);
			}
		}

		/// <summary>
		/// Returns how many of the in-span strangers go before the group; a stranger's negative
		/// EvaluateGroupMove gain favours putting it before. It checks the last stranger first
		/// (negative: all go before), then the first (non-negative and not both zero: none go
		/// before). When both are zero it splits in half; otherwise it binary-searches the boundary
		/// between negative and non-negative gains. int.MaxValue marks gains not yet computed.
		/// </summary>
		private int ChooseSplit(int groupId, Algorithms.PointPath layer, Algorithms.PointPath members, Algorithms.CellCursor[] cells, bool up, bool down)
		{
			int last = cells.Length - 1;
			int[] gains = new int[cells.Length];
			ArrayUtil.b(gains, int.MaxValue);
			int gain = EvaluateGroupMove(groupId, layer, members, cells[last], up, down);
			bool negative = gain < 0;
			gains[last] = gain;
			if (cells.Length == 1)
			{
				return negative ? 1 : 0;
			}
			if (negative)
			{
				return cells.Length;
			}
			gain = EvaluateGroupMove(groupId, layer, members, cells[0], up, down);
			negative = gain < 0;
			gains[0] = gain;
			bool bothZero = gains[0] == 0 && gains[last] == 0;
			if (!negative && !bothZero)
			{
				return 0;
			}
			int split;
			if (bothZero)
			{
				// With 5 strangers, this moves 2 before and 3 after.
				split = cells.Length / 2;
			}
			else
			{
				int high = last;
				int low = 0;
				while (high - low > 1)
				{
					int middle = low + (high - low) / 2;
					gain = EvaluateGroupMove(groupId, layer, members, cells[middle], up, down);
					gains[middle] = gain;
					// A zero gain counts as negative in the left half of the strangers and as
					// non-negative in the right half.
					negative = (gain != 0) ? (gain < 0) : (middle < cells.Length / 2);
					if (negative)
					{
						low = middle;
					}
					else
					{
						high = middle;
					}
				}
				split = high;
			}
			// If the split falls inside a run of another group with a smaller id, the run moves as
			// a block. The split is pushed past the run, or pulled back to its start, depending on
			// the sign of the last gain and on the summed gains of the run.
			int otherGroup = groupIdOfNode[((Algorithms.Node)cells[split].Info).Index];
			if (otherGroup == int.MinValue || otherGroup >= groupId)
			{
				return split;
			}
			if (gain <= 0)
			{
				while (split < cells.Length && IsInGroup(otherGroup, (Algorithms.Node)cells[split].Info))
				{
					split++;
				}
				if (gains[split - 1] == int.MaxValue)
				{
					gains[split - 1] = EvaluateGroupMove(groupId, layer, members, cells[split - 1], up, down);
				}
				if (gains[split - 1] >= 0)
				{
					int sum = 0;
					int k = split - 1;
					while (k >= 0 && IsInGroup(otherGroup, (Algorithms.Node)cells[k].Info))
					{
						if (gains[k] == int.MaxValue)
						{
							gains[k] = EvaluateGroupMove(groupId, layer, members, cells[k], up, down);
						}
						sum += gains[k];
						k--;
					}
					if (sum > 0)
					{
						split = k + 1;
					}
				}
			}
			else
			{
				while (split > 0 && IsInGroup(otherGroup, (Algorithms.Node)cells[split - 1].Info))
				{
					split--;
				}
				if (gains[split] == int.MaxValue)
				{
					gains[split] = EvaluateGroupMove(groupId, layer, members, cells[split], up, down);
				}
				if (gains[split] < 0)
				{
					int sum = 0;
					int k = split;
					while (k < cells.Length && IsInGroup(otherGroup, (Algorithms.Node)cells[k].Info))
					{
						if (gains[k] == int.MaxValue)
						{
							gains[k] = EvaluateGroupMove(groupId, layer, members, cells[k], up, down);
						}
						sum += gains[k];
						k++;
					}
					if (sum < 0)
					{
						split = k;
					}
				}
			}
			return split;
		}

		/// <summary>
		/// Temporarily moves the stranger before the first member and counts its crossings with the
		/// members that had been to its left. It then moves the stranger after the last member and
		/// counts crossings with the remaining members. Finally it puts the stranger back before
		/// its old successor and returns the first count minus the second, or 0 when both
		/// directions are off. Each move renumbers the layer and refreshes the neighbours' edge
		/// lists.
		/// </summary>
		private int EvaluateGroupMove(int groupId, Algorithms.PointPath layer, Algorithms.PointPath members, Algorithms.CellCursor cell, bool up, bool down)
		{
			if (!up && !down)
			{
				return 0;
			}
			int before = 0;
			int after = 0;
			Algorithms.Node node = (Algorithms.Node)cell.Info;
			Algorithms.CellCursor next = cell.qnng();
			int limit = positions[node.Index] + 1;
			layer.RemoveCell(cell);
			layer.InsertCellBefore(cell, (Algorithms.CellCursor)members.First);
			NumberList(layer);
			ResortNeighbourEdges(node, up, down);
			Algorithms.CellCursor member = members.FirstCell;
			while (positions[((Algorithms.Node)((Algorithms.CellCursor)member.Info).Info).Index] < limit)
			{
				Algorithms.Node memberNode = (Algorithms.Node)((Algorithms.CellCursor)member.Info).Info;
				if (IsInGroup(groupId, memberNode))
				{
					if (up)
					{
						before += CountEdgeCrossings(node.FirstInEdge, memberNode.FirstInEdge, outgoing: false);
					}
					if (down)
					{
						before += CountEdgeCrossings(node.namgsalcjlat, memberNode.namgsalcjlat, outgoing: true);
					}
				}
				member = member.qnng();
			}
			layer.RemoveCell(cell);
			layer.InsertCellAfter(cell, (Algorithms.CellCursor)members.Last);
			NumberList(layer);
			ResortNeighbourEdges(node, up, down);
			for (; member != null; member = member.qnng())
			{
				Algorithms.Node memberNode = (Algorithms.Node)((Algorithms.CellCursor)member.Info).Info;
				if (IsInGroup(groupId, memberNode))
				{
					if (up)
					{
						after += CountEdgeCrossings(memberNode.FirstInEdge, node.FirstInEdge, outgoing: false);
					}
					if (down)
					{
						after += CountEdgeCrossings(memberNode.namgsalcjlat, node.namgsalcjlat, outgoing: true);
					}
				}
			}
			layer.RemoveCell(cell);
			layer.InsertCellBefore(cell, next);
			NumberList(layer);
			ResortNeighbourEdges(node, up, down);
			return before - after;
		}

		/// <summary>
		/// After a trial move, hands the comparers to the edge lists of the neighbours on the
		/// counted sides. Sources of the edges from fnftajagronrhmk get upwardComparer; targets of
		/// the edges from hqdjhijrnojqgnrq get downwardComparer.
		/// </summary>
		private void ResortNeighbourEdges(Algorithms.Node A_0, bool up, bool down)
		{
			if (up)
			{
				for (Algorithms.IEdgeCursor e = A_0.fnftajagronrhmk(); e.IsValid; e.Next())
				{
					e.Edge.Source.hmeafhphlfrs(upwardComparer);
				}
			}
			if (down)
			{
				for (Algorithms.IEdgeCursor e = A_0.hqdjhijrnojqgnrq(); e.IsValid; e.Next())
				{
					e.Edge.Target.nkhrotdpifc(downwardComparer);
				}
			}
		}

		private void NumberList(Algorithms.PointPath A_0)
		{
			int num = 0;
			Algorithms.CellCursor cell = A_0.FirstCell;
			while (cell != null)
			{
				positions[((Algorithms.Node)cell.Info).Index] = num++;
				cell = cell.qnng();
			}
		}

		/// <summary>
		/// int.MinValue stands for no group and never matches, even for a node labelled with it.
		/// </summary>
		private bool IsInGroup(int groupId, Algorithms.Node A_1)
		{
			if (groupId != int.MinValue && groupIdOfNode[A_1.Index] == groupId)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Fetches the GroupDpKey reader on every call and returns null when the graph has none.
		/// </summary>
		private object GetGroupId(Algorithms.Node A_0)
		{
			Algorithms.IDataMapReader reader = graph.jhnrddgjtljrbas(GroupDpKey);
			if (reader != null)
			{
				return reader.Get(A_0);
			}
			return null;
		}

		/// <summary>
		/// Counts crossings between the edges of a left node (first) and a right node (second),
		/// both lists in order of far-end position. num tracks how many of second's edges end
		/// strictly left of first's current end, and each first edge adds that many. Equal ends add
		/// one more when first's side code is larger, or sides match and both ranks are set with
		/// first's larger. Ends 2, 5 against 1, 3 give 1 + 2 = 3.
		/// </summary>
		private int CountEdgeCrossings(Algorithms.Edge first, Algorithms.Edge second, bool outgoing)
		{
			int[] sides = outgoing ? targetPortSides : sourcePortSides;
			int[] orders = outgoing ? targetPortOrders : sourcePortOrders;
			int num = 0;
			int num2 = 0;
			while (first != null && second != null)
			{
				int num3 = positions[EndNode(first, outgoing).Index];
				int num4 = positions[EndNode(second, outgoing).Index];
				if (num3 > num4)
				{
					num++;
					second = NextEdge(second, outgoing);
					continue;
				}
				if (num3 == num4 && sides != null)
				{
					int num5 = sides[first.Index];
					int num6 = sides[second.Index];
					if (num5 > num6)
					{
						num2++;
					}
					else if (num5 == num6)
					{
						int num7 = orders[first.Index];
						int num8 = orders[second.Index];
						if (num7 != 0 && num8 != 0 && num7 > num8)
						{
							num2++;
						}
					}
				}
				num2 += num;
				first = NextEdge(first, outgoing);
			}
			// Once second's list is used up, every remaining first edge crosses all of second's
			// edges counted so far.
			while (first != null)
			{
				num2 += num;
				first = NextEdge(first, outgoing);
			}
			return num2;
		}

		/// <summary>
		/// Orders edges by source side code, then ranked before unranked, with ranked edges by
		/// rank. Further ties are broken by target position, then target side and target rank in
		/// the same way. Two unranked edges equal on every key compare as 0.
		/// </summary>
		private int CompareSourceSides(Algorithms.Edge edge, Algorithms.Edge edge2)
		{
			int index = edge.Index;
			int index2 = edge2.Index;
			int result = Algorithms.Util.jomflltdoib.Compare(sourcePortSides[index], sourcePortSides[index2]);
			if (result != 0)
			{
				return result;
			}
			int num = sourcePortOrders[index];
			int num2 = sourcePortOrders[index2];
			if (num > 0)
			{
				return (num2 <= 0) ? (-1) : Algorithms.Util.jomflltdoib.Compare(num, num2);
			}
			if (num2 > 0)
			{
				return 1;
			}
			result = Algorithms.Util.jomflltdoib.Compare(positions[edge.Target.Index], positions[edge2.Target.Index]);
			if (result != 0)
			{
				return result;
			}
			result = Algorithms.Util.jomflltdoib.Compare(targetPortSides[index], targetPortSides[index2]);
			if (result != 0)
			{
				return result;
			}
			num = targetPortOrders[index];
			num2 = targetPortOrders[index2];
			if (num > 0)
			{
				return (num2 <= 0) ? (-1) : Algorithms.Util.jomflltdoib.Compare(num, num2);
			}
			return (num2 > 0) ? 1 : 0;
		}

		/// <summary>
		/// Mirror of CompareSourceSides, starting from the target end.
		/// </summary>
		private int CompareTargetSides(Algorithms.Edge edge, Algorithms.Edge edge2)
		{
			int index = edge.Index;
			int index2 = edge2.Index;
			int result = Algorithms.Util.jomflltdoib.Compare(targetPortSides[index], targetPortSides[index2]);
			if (result != 0)
			{
				return result;
			}
			int num = targetPortOrders[index];
			int num2 = targetPortOrders[index2];
			if (num > 0)
			{
				return (num2 <= 0) ? (-1) : Algorithms.Util.jomflltdoib.Compare(num, num2);
			}
			if (num2 > 0)
			{
				return 1;
			}
			result = Algorithms.Util.jomflltdoib.Compare(positions[edge.Source.Index], positions[edge2.Source.Index]);
			if (result != 0)
			{
				return result;
			}
			result = Algorithms.Util.jomflltdoib.Compare(sourcePortSides[index], sourcePortSides[index2]);
			if (result != 0)
			{
				return result;
			}
			num = sourcePortOrders[index];
			num2 = sourcePortOrders[index2];
			if (num > 0)
			{
				return (num2 <= 0) ? (-1) : Algorithms.Util.jomflltdoib.Compare(num, num2);
			}
			return (num2 > 0) ? 1 : 0;
		}

		/// <summary>
		/// InitializeLayout overwrites this on every OrderLayers call.
		/// </summary>
		public virtual bool UsingGroups
		{
			get
			{
				return usingGroups;
			}
			set
			{
				usingGroups = value;
			}
		}

		public virtual int RandomizationRounds
		{
			get
			{
				return randomizationRounds;
			}
			set
			{
				randomizationRounds = value;
			}
		}

		/// <summary>
		/// Key under which the graph supplies group ids. Nodes in a layer that share an
		/// IConvertible id are drawn together by ArrangeGroupsInLayer and are never swapped with
		/// nodes of another group.
		/// </summary>
		public static readonly object GroupDpKey = "y.layout.hierarchic.ClassicLayerSequencer.GROUP_KEY";

		/// <summary>
		/// Orders edges by source position, then by CompareSourceSides. It serves as
		/// downwardComparer when source ranks exist.
		/// </summary>
		internal class EdgeSourceRankComparer : System.Collections.IComparer
		{
			private readonly LayerSequencer owner;

			public virtual int Compare(object o1, object o2)
			{
				Algorithms.Edge edge = (Algorithms.Edge)o1;
				Algorithms.Edge edge2 = (Algorithms.Edge)o2;
				int num = Algorithms.Util.jomflltdoib.Compare(owner.positions[edge.Source.Index], owner.positions[edge2.Source.Index]);
				if (num != 0)
				{
					return num;
				}
				return owner.CompareSourceSides(edge, edge2);
			}

			internal EdgeSourceRankComparer(LayerSequencer A_0)
			{
				owner = A_0;
			}
		}

		/// <summary>
		/// Orders edges by target position, then by CompareTargetSides. It serves as upwardComparer
		/// when target ranks exist.
		/// </summary>
		internal class EdgeTargetRankComparer : System.Collections.IComparer
		{
			private readonly LayerSequencer owner;

			public virtual int Compare(object o1, object o2)
			{
				Algorithms.Edge edge = (Algorithms.Edge)o1;
				Algorithms.Edge edge2 = (Algorithms.Edge)o2;
				int num = Algorithms.Util.jomflltdoib.Compare(owner.positions[edge.Target.Index], owner.positions[edge2.Target.Index]);
				if (num != 0)
				{
					return num;
				}
				return owner.CompareTargetSides(edge, edge2);
			}

			internal EdgeTargetRankComparer(LayerSequencer A_0)
			{
				owner = A_0;
			}
		}

		/// <summary>
		/// Port-side order that ignores the source position; passed to lfnehfokj before port-aware
		/// counting.
		/// </summary>
		internal class SourceSideComparer : System.Collections.IComparer
		{
			private readonly LayerSequencer owner;

			public virtual int Compare(object o1, object o2)
			{
				return owner.CompareSourceSides((Algorithms.Edge)o1, (Algorithms.Edge)o2);
			}

			internal SourceSideComparer(LayerSequencer A_0)
			{
				owner = A_0;
			}
		}

		internal class TargetSideComparer : System.Collections.IComparer
		{
			private readonly LayerSequencer owner;

			public virtual int Compare(object o1, object o2)
			{
				return owner.CompareTargetSides((Algorithms.Edge)o1, (Algorithms.Edge)o2);
			}

			internal TargetSideComparer(LayerSequencer A_0)
			{
				owner = A_0;
			}
		}

		/// <summary>
		/// Compares PortCoordinate values with the arguments swapped, so a sort puts larger values
		/// first. AssignPortOrders undoes this with its descending flag where needed.
		/// </summary>
		internal class PortSideComparer : System.Collections.IComparer
		{
			internal bool atSource;

			internal bool useX;

			private readonly LayerSequencer owner;

			internal PortSideComparer(LayerSequencer A_0, bool A_1, bool A_2)
			{
				owner = A_0;
				atSource = A_1;
				useX = A_2;
			}

			public virtual int Compare(object o1, object o2)
			{
				Algorithms.Edge edge = (Algorithms.Edge)o2;
				Algorithms.Edge edge2 = (Algorithms.Edge)o1;
				return Algorithms.Util.jomflltdoib.Compare(owner.PortCoordinate(edge, atSource, useX), owner.PortCoordinate(edge2, atSource, useX));
			}
		}

		/// <summary>
		/// Orders nodes by nodeValues, which hold the scores of the current sweep or random round.
		/// </summary>
		private sealed class LayerValueComparer : System.Collections.IComparer
		{
			private readonly LayerSequencer owner;

			public LayerValueComparer(LayerSequencer A_0)
			{
				owner = A_0;
			}

			public int Compare(object a, object b)
			{
				return Algorithms.Util.jomflltdoib.Compare(owner.nodeValues[((Algorithms.Node)a).Index], owner.nodeValues[((Algorithms.Node)b).Index]);
			}
		}

		/// <summary>
		/// Compares edges by NumericConverter.a of their source's nodeValues entry. It is used only
		/// while randomizing edge order.
		/// </summary>
		private sealed class EdgeSourceValueComparer : System.Collections.IComparer
		{
			private readonly LayerSequencer owner;

			public EdgeSourceValueComparer(LayerSequencer A_0)
			{
				owner = A_0;
			}

			public int Compare(object a, object b)
			{
				return Algorithms.Util.jomflltdoib.Compare(NumericConverter.a(owner.nodeValues[((Algorithms.Edge)a).Source.Index]), NumericConverter.a(owner.nodeValues[((Algorithms.Edge)b).Source.Index]));
			}
		}

		private sealed class EdgeTargetValueComparer : System.Collections.IComparer
		{
			private readonly LayerSequencer owner;

			public EdgeTargetValueComparer(LayerSequencer A_0)
			{
				owner = A_0;
			}

			public int Compare(object a, object b)
			{
				return Algorithms.Util.jomflltdoib.Compare(NumericConverter.a(owner.nodeValues[((Algorithms.Edge)a).Target.Index]), NumericConverter.a(owner.nodeValues[((Algorithms.Edge)b).Target.Index]));
			}
		}

		/// <summary>
		/// imnlhgrr appends each node it receives to the end of its layer's list, so the order
		/// within a layer follows the order of those calls.
		/// </summary>
		private sealed class LayerAssignmentDfs : Algorithms.Dfs
		{
			private readonly LayerSequencer owner;

			protected override void imnlhgrr(Algorithms.Node v, int dfsNum)
			{
				int layer = owner.layerMap.GetInt(v);
				owner.layers[layer].AddLast(v);
			}

			public LayerAssignmentDfs(LayerSequencer A_0)
			{
				owner = A_0;
			}
		}
	}
}
