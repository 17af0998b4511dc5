/*
 * Orders the nodes inside each layer of a layered graph to reduce edge crossings, and returns one
 * NodeList per layer. SequenceLayers drives a run: Initialize builds the shared per-node and
 * per-edge arrays and reads port constraints, a depth-first search gives the first order, and
 * OptimizeSequence alternates downward and upward sweeps. Each sweep sorts layers by barycenter or
 * median keys, may swap neighbours, and keeps the rank snapshot with the fewest crossings.
 * Restarts from randomized orders then run while time and the round count allow. NodeRanks is the
 * state every step reads and writes; ApplyRanks must follow rank changes so the layer lists match,
 * and Finish clears the working state.
 */
using System;
using System.Collections;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
	///
	/// 	Orders the nodes within the layers of a layered graph so that the number of edge crossings
	/// 	is reduced. Layers are swept with barycenter or median values, adjacent nodes may be
	/// 	transposed, randomized restarts are tried within a time limit and grouped nodes are kept together.
	/// 	
	public class ClassicLayerSequencer : ILayerBuilder
	{
		/// 
		/// 	Key for a data provider that yields a group id for each node of the graph.
		/// 	Nodes of a layer that share a group id are kept next to each other.
		/// 	
		public static readonly object GroupDpKey = "y.layout.hierarchic.ClassicLayerSequencer.GROUP_KEY";
		/// <summary>
		/// Port side codes. SourcePortSide and TargetPortSide store them as the literals -2, -1, 0
		/// and 1, and adding 2 turns a code into a CrossingCounts slot, so north/south maps to slot
		/// 0 and east to slot 3.
		/// </summary>
		internal const int NorthSide = -2;
		internal const int WestSide = -1;
		internal const int Neutral = 0;
		internal const int EastSide = 1;
		/// <summary>
		/// Layer number of each node. The DFS, the start-node search and LayerDistance read it, and
		/// it is valid only between Initialize and Finish.
		/// </summary>
		private INodeMap layerMap;
		/// <summary>
		/// Used during CountLayerCrossings: holds the most recent cell a node was appended with to
		/// a pending list, or null once that node's entries have been consumed.
		/// </summary>
		private LinkedNode[] nodeCells;
		/// <summary>
		/// Position of each node within its own layer, indexed by node index. Every comparer, key
		/// and crossing count reads it, and ApplyRanks rebuilds the layer lists from it, so within
		/// a layer it must stay a permutation of 0..count-1.
		/// </summary>
		internal int[] NodeRanks;
		/// <summary>
		/// Scratch array with NodeCount slots, which is enough for any single layer; SortLayer and
		/// ApplyRanks use it.
		/// </summary>
		private Node[] nodeBuffer;
		/// <summary>
		/// Per-node sort key. It holds barycenter or median values during sweeps and random values
		/// during restarts.
		/// </summary>
		private float[] nodeKeys;
		/// <summary>
		/// Scratch keys for MedianValue. Initialize sizes it to the largest in- or out-degree plus
		/// two.
		/// </summary>
		private float[] edgeKeys;
		private IComparer nodeKeyComparer;
		private IComparer outEdgeComparer;
		private IComparer inEdgeComparer;
		internal LayoutGraph Graph;
		internal int LayerCount;
		internal NodeList[] Layers;
		private ExtendedRandom random;
		private long startTime;
		private DoublyLinkedList upperCells;
		private DoublyLinkedList lowerCells;
		/// <summary>
		/// One reusable list cell per edge for CountPortCrossings. A null Info means the edge is
		/// not waiting in a pending list; a non-null Info means it is.
		/// </summary>
		private LinkedNode[] edgeCells;
		private int recentCrossings;
		private sbyte mode;
		private bool removeFalseCrossings;
		/// <summary>
		/// Port side code and fixed order for each edge at its source and at its target. These
		/// arrays are null when the matching constraint provider is absent, and an order of 0 marks
		/// an edge whose port is not strongly fixed.
		/// </summary>
		internal int[] SourcePortSide;
		internal int[] TargetPortSide;
		internal int[] SourceEdgeOrder;
		internal int[] TargetEdgeOrder;
		private bool usingGroups;
		/// <summary>
		/// For each layer, the sorted group ids shared by at least two nodes of that layer, or null
		/// when there are none. nodeGroups holds each node's id, or int.MinValue when the node
		/// belongs to no such group.
		/// </summary>
		private int[][] layerGroups;
		private int[] nodeGroups;
		internal IComparer UpperComparer;
		internal IComparer LowerComparer;
		private IComparer sourceRankComparer;
		private IComparer targetRankComparer;
		internal int Round = 0;
		/// <summary>
		/// Per-side tally of the edges a node has just added to a pending list in
		/// CountNodePortCrossings, indexed by side code + 2.
		/// </summary>
		internal readonly int[] CrossingCounts = new int[4];
		private long maximalDuration = 1000;
		private bool useTransposition = true;
		private int randomizationRounds = 40;
		///
		/// 	Returns or sets whether or not transposition will be used to lower the number of crossings.
		/// 	
		/// 	true, if transposition is used; otherwise,
		/// 	    false.
		/// 	
		/// 	true by default
		/// 
		/// 	When transposing, a test is performed whether switching two adjacent nodes leads
		/// 	to a sequence with less crossings. In this case, the swapping is executed.
		/// 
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
		///
		/// 	Gets or sets whether barycenter or median values are used to order the nodes of a layer.
		/// 	
		public virtual BarycenterMode Mode
		{
			get
			{
				// Stored as an sbyte; the sweeps treat 1 as median and 0 as barycenter.
				return (BarycenterMode)mode;
			}
			set
			{
				mode = (sbyte)value;
			}
		}
		///
		/// 	If true, chains of nodes with exactly one incoming and one outgoing edge
		/// 	are straightened after the sweeps whenever this lowers the number of crossings.
		/// 	
		/// 	Default value is false.
		/// 	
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
		/// Returns or sets the maximal duration of time in milliseconds before the sequencing is stopped.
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
		/// @return	the number of crossings after the recent run
		public virtual int RecentCrossingNumber
		{
			get
			{
				return recentCrossings;
			}
		}
		///	This method copies all properties from the given
		/// 	object.
		/// 	@param otherSequencer
		/// 	the sequencer which is used as details provider
		/// 	
		public virtual void CopySettingsFrom(ILayerBuilder otherSequencer)
		{
			// Only the settings of another ClassicLayerSequencer are copied; any other
			// ILayerBuilder leaves this instance unchanged.
			if (otherSequencer is ClassicLayerSequencer)
			{
				ClassicLayerSequencer other = (ClassicLayerSequencer)otherSequencer;
				RemoveFalseCrossings = other.RemoveFalseCrossings;
				UseTransposition = other.UseTransposition;
				UsingGroups = other.UsingGroups;
				MaximalDuration = other.MaximalDuration;
				Mode = other.Mode;
				RandomizationRounds = other.RandomizationRounds;
			}
		}
		///	Sequences the supplied set of Nodes.
		/// 	@param g the graph containing the
		/// 	nodes to be sequenced.
		/// 	@param layerMap maps each node of the graph g to a
		/// 	particular layer (number).
		/// 	@param maxLayer index of the last layer in layerMap.
		/// 	@return an array of NodeLists, where the specified nodes are arranged in the order
		/// 	in which they
		/// 	should appear on the drawing.
		public virtual NodeList[] SequenceLayers(LayoutGraph g, INodeMap layerMap, int maxLayer)
		{
			// Initialize must come first, because it allocates the arrays and comparers that all
			// later steps share.
			Initialize(g, layerMap, maxLayer);
			Round = 0;
			// The first order comes from a depth-first search. BuildGroupIndices needs the filled
			// layers, and OptimizeSequence in turn needs the group tables.
			ComputeInitialOrder(false);
			BuildGroupIndices();
			int num = OptimizeSequence();
			// Restarts run only while time remains and crossings are left. best holds the ranks of
			// the fewest crossings seen so far.
			if (IsWithinTimeLimit() && num > 0)
			{
				int[] best = SnapshotRanks();
				for (int i = 0; i < randomizationRounds && num > 0 && IsWithinTimeLimit(); i++)
				{
					// Rounds alternate in pairs. When i mod 4 is 0 or 1, the DFS reruns with a
					// randomized edge order; otherwise every node gets a random key and each layer
					// is sorted by it. For example, rounds 0 and 1 use the DFS, 2 and 3 use random
					// keys, and 4 and 5 use the DFS again.
					if ((i & 3) < 2)
					{
						ComputeInitialOrder(true);
					}
					else
					{
						for (int j = 0; j < nodeKeys.Length; j++)
						{
							nodeKeys[j] = random.NextFloat();
						}
						for (int k = 0; k < Layers.Length; k++)
						{
							SortLayer(Layers[k], nodeKeyComparer);
						}
					}
					int val = OptimizeSequence();
					// Only a strict improvement replaces the saved ranks, so a tie keeps the
					// earlier order.
					if (val < num)
					{
						SaveRanks(best);
						num = val;
					}
				}
				// The layer lists still hold the last round's order, so the best ranks are
				// restored and ApplyRanks rebuilds the lists from them.
				RestoreRanks(best);
				ApplyRanks();
			}
			// num is the crossing count of the returned order and is exposed through
			// RecentCrossingNumber.
			recentCrossings = num;
			return Finish();
		}
		/// <summary>
		/// Builds layerGroups and nodeGroups. An id counts as a group in a layer only if it occurs
		/// on two or more nodes of that layer. A node whose id occurs once in its layer, or whose
		/// value is not IConvertible, gets int.MinValue and is treated as ungrouped.
		/// </summary>
		internal virtual void BuildGroupIndices()
		{
			if (!usingGroups)
			{
				return;
			}
			nodeGroups = new int[Graph.NodeCount];
			layerGroups = new int[Layers.Length][];
			for (int i = 0; i < Layers.Length; i++)
			{
				zaldaNia.jalsaTro.Util.ISet seen = new EdgeHashSet();
				zaldaNia.jalsaTro.Util.ISet duplicates = new EdgeHashSet();
				for (INodeCursor nodeCursor = Layers[i].Nodes(); nodeCursor.Ok; nodeCursor.Next())
				{
					object group = GetGroup(nodeCursor.Node);
					// A null or non-convertible value from the provider is skipped, so such a node
					// never joins a group.
					if (!(group is IConvertible))
					{
						continue;
					}
					int? id = NumericHelper.b((IConvertible)group);
					// An id seen a second time goes into duplicates. Because duplicates is a set,
					// three nodes sharing an id still record that id only once.
					if (!seen.Add(id))
					{
						duplicates.Add(id);
					}
				}
				if (duplicates.Count <= 0)
				{
					continue;
				}
				// The duplicate ids are sorted, so layerGroups[i] is ascending and ArrangeGroups
				// handles the groups in id order.
				zaldaNia.jalsaTro.Util.IList sortedIds = new FrameList((zaldaNia.jalsaTro.Util.ICollection)duplicates);
				SortHelper.Sort(sortedIds, (IComparer)null);
				layerGroups[i] = new int[sortedIds.Count];
				for (int j = 0; j < sortedIds.Count; j++)
				{
					layerGroups[i][j] = NumericHelper.b((IConvertible)sortedIds.Get(j));
				}
			}
			for (int i = 0; i < Layers.Length; i++)
			{
				for (INodeCursor nodeCursor = Layers[i].Nodes(); nodeCursor.Ok; nodeCursor.Next())
				{
					Node node = nodeCursor.Node;
					object group = GetGroup(node);
					if (!(group is IConvertible))
					{
						nodeGroups[node.Index] = int.MinValue;
						continue;
					}
					// A node keeps its id only if the first pass recorded that id for the node's
					// own layer.
					if (layerGroups[i] != null && VectorNormalizer.a(layerGroups[i], NumericHelper.b((IConvertible)group)) >= 0)
					{
						nodeGroups[node.Index] = NumericHelper.b((IConvertible)group);
					}
					else
					{
						nodeGroups[node.Index] = int.MinValue;
					}
				}
			}
		}
		/// <summary>
		/// Fills SourcePortSide/SourceEdgeOrder and TargetPortSide/TargetEdgeOrder from the port
		/// constraint providers. A strong constraint puts the edge into the east, west, north/south
		/// or middle bucket, and each bucket is then sorted by a coordinate and numbered. A weak or
		/// missing constraint only sets the side code and leaves the order at 0. When neither
		/// provider exists, all four arrays stay null.
		/// </summary>
		private void InitializePortConstraints()
		{
			TargetPortSide = null;
			SourcePortSide = null;
			TargetEdgeOrder = null;
			SourceEdgeOrder = null;
			IDataAccessor sourceConstraints = Graph.ibgjntbabpkspnk(ConverterDataKeys.SourcePortConstraintDpKey);
			IDataAccessor targetConstraints = Graph.ibgjntbabpkspnk(ConverterDataKeys.TargetPortConstraintDpKey);
			if (sourceConstraints == null && targetConstraints == null)
			{
				return;
			}
			Edge[] buffer = new Edge[Graph.E];
			FrameList eastEdges = new FrameList(31);
			FrameList westEdges = new FrameList(31);
			FrameList middleEdges = new FrameList(31);
			FrameList verticalEdges = new FrameList(31);
			// These are created whichever provider exists. They read both the side arrays and the
			// order arrays, so they are only used when both sides are non-null.
			outEdgeComparer = new OutEdgeOrderComparer(this);
			inEdgeComparer = new InEdgeOrderComparer(this);
			if (sourceConstraints != null)
			{
				// Comparers for source edges. Both read the edge's point from jknnoctjpkidnkded,
				// and the second flag selects field a over field b.
				IComparer primaryComparer = new EdgeCoordinateComparer(this, true, true);
				IComparer secondaryComparer = new EdgeCoordinateComparer(this, true, false);
				SourcePortSide = new int[Graph.EdgeCount];
				SourceEdgeOrder = new int[Graph.EdgeCount];
				for (INodeCursor nodeCursor = Graph.oqjttplshogij(); nodeCursor.Ok; nodeCursor.Next())
				{
					Node node = nodeCursor.Node;
					eastEdges.Clear();
					westEdges.Clear();
					middleEdges.Clear();
					verticalEdges.Clear();
					for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
					{
						PortConstraint portConstraint = (PortConstraint)sourceConstraints.Get(edge);
						if (portConstraint != null && portConstraint.Strong)
						{
							if (portConstraint.AtEast)
							{
								SourcePortSide[edge.Index] = 1;
								eastEdges.Add(edge);
							}
							else if (portConstraint.AtWest)
							{
								SourcePortSide[edge.Index] = -1;
								westEdges.Add(edge);
							}
							else if (portConstraint.AtNorth)
							{
								SourcePortSide[edge.Index] = -2;
								verticalEdges.Add(edge);
							}
							else
							{
								SourcePortSide[edge.Index] = 0;
								middleEdges.Add(edge);
							}
						}
						else if (portConstraint == null)
						{
							SourcePortSide[edge.Index] = 0;
						}
						else if (portConstraint.AtEast)
						{
							SourcePortSide[edge.Index] = 1;
						}
						else if (portConstraint.AtWest)
						{
							SourcePortSide[edge.Index] = -1;
						}
						else if (portConstraint.AtNorth)
						{
							SourcePortSide[edge.Index] = -2;
						}
						else
						{
							SourcePortSide[edge.Index] = 0;
						}
					}
					// Edges are numbered along the sorted buffer, and only a change of coordinate
					// advances the number, so edges sharing a port coordinate share an order. For
					// example, coordinates 5, 5, 3 in buffer order give orders 1, 1, 2. Numbering
					// starts at 1 so that 0 can keep meaning unfixed.
					if (eastEdges.Count > 0)
					{
						eastEdges.ToArray(buffer);
						SortHelper.Sort(buffer, 0, eastEdges.Count, secondaryComparer);
						int order = 0;
						double last = double.MinValue;
						for (int i = 0; i < eastEdges.Count; i++)
						{
							Edge edge = buffer[i];
							double coordinate = Graph.jknnoctjpkidnkded(edge).b;
							if (coordinate != last)
							{
								last = coordinate;
								order++;
							}
							SourceEdgeOrder[edge.Index] = order;
						}
					}
					if (westEdges.Count > 0)
					{
						westEdges.ToArray(buffer);
						SortHelper.Sort(buffer, 0, westEdges.Count, secondaryComparer);
						int order = 0;
						double last = double.MinValue;
						// West source edges are numbered from the end of the buffer backwards, the
						// reverse of east edges. Middle edges also count backwards, while north
						// edges count forwards.
						for (int i = westEdges.Count - 1; i >= 0; i--)
						{
							Edge edge = buffer[i];
							double coordinate = Graph.jknnoctjpkidnkded(edge).b;
							if (coordinate != last)
							{
								last = coordinate;
								order++;
							}
							SourceEdgeOrder[edge.Index] = order;
						}
					}
					if (middleEdges.Count > 0)
					{
						middleEdges.ToArray(buffer);
						SortHelper.Sort(buffer, 0, middleEdges.Count, primaryComparer);
						int order = 0;
						double last = double.MinValue;
						for (int i = middleEdges.Count - 1; i >= 0; i--)
						{
							Edge edge = buffer[i];
							double coordinate = Graph.jknnoctjpkidnkded(edge).a;
							if (coordinate != last)
							{
								last = coordinate;
								order++;
							}
							SourceEdgeOrder[edge.Index] = order;
						}
					}
					if (verticalEdges.Count > 0)
					{
						verticalEdges.ToArray(buffer);
						SortHelper.Sort(buffer, 0, verticalEdges.Count, primaryComparer);
						int order = 0;
						double last = double.MinValue;
						for (int i = 0; i < verticalEdges.Count; i++)
						{
							Edge edge = buffer[i];
							double coordinate = Graph.jknnoctjpkidnkded(edge).a;
							if (coordinate != last)
							{
								last = coordinate;
								order++;
							}
							SourceEdgeOrder[edge.Index] = order;
						}
					}
				}
			}
			// Without a target provider, TargetPortSide stays null and CountCrossings never uses
			// port counting.
			if (targetConstraints == null)
			{
				return;
			}
			// Target edges read their point from epjibqnlbckasebad. The same bucketing applies,
			// with south in place of north, and the east and west numbering directions are swapped
			// relative to the source side.
			IComparer targetPrimaryComparer = new EdgeCoordinateComparer(this, false, true);
			IComparer targetSecondaryComparer = new EdgeCoordinateComparer(this, false, false);
			TargetPortSide = new int[Graph.EdgeCount];
			TargetEdgeOrder = new int[Graph.EdgeCount];
			for (INodeCursor nodeCursor = Graph.oqjttplshogij(); nodeCursor.Ok; nodeCursor.Next())
			{
				Node node = nodeCursor.Node;
				eastEdges.Clear();
				westEdges.Clear();
				middleEdges.Clear();
				verticalEdges.Clear();
				for (Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge)
				{
					PortConstraint portConstraint = (PortConstraint)targetConstraints.Get(edge);
					if (portConstraint != null && portConstraint.Strong)
					{
						if (portConstraint.AtEast)
						{
							TargetPortSide[edge.Index] = 1;
							eastEdges.Add(edge);
						}
						else if (portConstraint.AtWest)
						{
							TargetPortSide[edge.Index] = -1;
							westEdges.Add(edge);
						}
						else if (portConstraint.AtSouth)
						{
							TargetPortSide[edge.Index] = -2;
							verticalEdges.Add(edge);
						}
						else
						{
							TargetPortSide[edge.Index] = 0;
							middleEdges.Add(edge);
						}
					}
					else if (portConstraint == null)
					{
						TargetPortSide[edge.Index] = 0;
					}
					else if (portConstraint.AtEast)
					{
						TargetPortSide[edge.Index] = 1;
					}
					else if (portConstraint.AtWest)
					{
						TargetPortSide[edge.Index] = -1;
					}
					else if (portConstraint.AtSouth)
					{
						TargetPortSide[edge.Index] = -2;
					}
					else
					{
						TargetPortSide[edge.Index] = 0;
					}
				}
				if (eastEdges.Count > 0)
				{
					eastEdges.ToArray(buffer);
					SortHelper.Sort(buffer, 0, eastEdges.Count, targetSecondaryComparer);
					int order = 0;
					double last = double.MinValue;
					for (int i = eastEdges.Count - 1; i >= 0; i--)
					{
						Edge edge = buffer[i];
						double coordinate = Graph.epjibqnlbckasebad(edge).b;
						if (coordinate != last)
						{
							last = coordinate;
							order++;
						}
						TargetEdgeOrder[edge.Index] = order;
					}
				}
				if (westEdges.Count > 0)
				{
					westEdges.ToArray(buffer);
					SortHelper.Sort(buffer, 0, westEdges.Count, targetSecondaryComparer);
					int order = 0;
					double last = double.MinValue;
					for (int i = 0; i < westEdges.Count; i++)
					{
						Edge edge = buffer[i];
						double coordinate = Graph.epjibqnlbckasebad(edge).b;
						if (coordinate != last)
						{
							last = coordinate;
							order++;
						}
						TargetEdgeOrder[edge.Index] = order;
					}
				}
				if (middleEdges.Count > 0)
				{
					middleEdges.ToArray(buffer);
					SortHelper.Sort(buffer, 0, middleEdges.Count, targetPrimaryComparer);
					int order = 0;
					double last = double.MinValue;
					for (int i = middleEdges.Count - 1; i >= 0; i--)
					{
						Edge edge = buffer[i];
						double coordinate = Graph.epjibqnlbckasebad(edge).a;
						if (coordinate != last)
						{
							last = coordinate;
							order++;
						}
						TargetEdgeOrder[edge.Index] = order;
					}
				}
				if (verticalEdges.Count > 0)
				{
					verticalEdges.ToArray(buffer);
					SortHelper.Sort(buffer, 0, verticalEdges.Count, targetPrimaryComparer);
					int order = 0;
					double last = double.MinValue;
					for (int i = 0; i < verticalEdges.Count; i++)
					{
						Edge edge = buffer[i];
						double coordinate = Graph.epjibqnlbckasebad(edge).a;
						if (coordinate != last)
						{
							last = coordinate;
							order++;
						}
						TargetEdgeOrder[edge.Index] = order;
					}
				}
			}
		}
		/// <summary>
		/// Prepares all per-run state: the start value for the time limit, empty layers, rank, key
		/// and buffer arrays sized by node count, one detached cell per edge, comparers over
		/// NodeRanks, the group flag and the port data. It must run before any other step, and it
		/// fixes which comparers the edge sorting uses for the whole run.
		/// </summary>
		internal virtual void Initialize(LayoutGraph g, INodeMap layerMap, int maxLayer)
		{
			startTime = NumericHelper.d();
			Graph = g;
			this.layerMap = layerMap;
			upperCells = new DoublyLinkedList();
			lowerCells = new DoublyLinkedList();
			// Layers gets maxLayer lists, so every layer number in layerMap must lie in
			// 0..maxLayer-1, or LayeringDfs indexes past the array.
			LayerCount = maxLayer;
			nodeKeyComparer = new NodeKeyComparer(this);
			random = new ExtendedRandom(666L);
			Layers = new NodeList[maxLayer];
			for (int i = 0; i < Layers.Length; i++)
			{
				Layers[i] = new NodeList();
			}
			NodeRanks = new int[Graph.NodeCount];
			nodeBuffer = new Node[Graph.NodeCount];
			nodeKeys = new float[Graph.NodeCount + 1];
			int num = 0;
			for (INodeCursor nodeCursor = Graph.oqjttplshogij(); nodeCursor.Ok; nodeCursor.Next())
			{
				Node node = nodeCursor.Node;
				num = Math.Max(num, Math.Max(node.InDegree, node.OutDegree));
			}
			// MedianValue stores one key per in- or out-edge, so the largest degree bounds this
			// scratch array.
			edgeKeys = new float[num + 2];
			edgeCells = new LinkedNode[Graph.E];
			DoublyLinkedList cellFactory = new DoublyLinkedList();
			// Each edge gets its own cell: AddFirst creates it and Pop removes it again, which
			// leaves cellFactory empty. Info is set to null to mark the cell as not pending.
			for (var edgeCursor = Graph.ogaojdoselrcr(); edgeCursor.Ok; edgeCursor.Next())
			{
				Edge edge = edgeCursor.Edge;
				LinkedNode cell = cellFactory.AddFirst(edge);
				cell.Info = null;
				edgeCells[edge.Index] = cell;
				cellFactory.Pop();
			}
			nodeCells = new LinkedNode[Graph.NodeCount];
			sourceRankComparer = new PositionComparer(NodeRanks, 3);
			targetRankComparer = new PositionComparer(NodeRanks, 4);
			// usingGroups is recomputed here from whether a group provider exists, so a value set
			// through UsingGroups before the run does not survive it.
			usingGroups = Graph.ibgjntbabpkspnk(GroupDpKey) != null;
			Graph.oceqaigae(targetRankComparer, sourceRankComparer);
			InitializePortConstraints();
			// With source ports, edges are ordered by SourceOrderComparer, which also weighs port
			// side and fixed order; otherwise a plain PositionComparer over NodeRanks is used. The
			// target side below makes the same choice.
			if (SourceEdgeOrder != null)
			{
				LowerComparer = new SourceOrderComparer(this);
			}
			else
			{
				LowerComparer = new PositionComparer(NodeRanks, 1);
			}
			if (TargetEdgeOrder != null)
			{
				UpperComparer = new TargetOrderComparer(this);
			}
			else
			{
				UpperComparer = new PositionComparer(NodeRanks, 0);
			}
		}
		/// <summary>
		/// Drops the references to the graph and the working arrays and hands out the layer lists.
		/// Layers is cleared, so a second call to Finish returns null.
		/// </summary>
		internal virtual NodeList[] Finish()
		{
			layerMap = null;
			nodeCells = null;
			nodeBuffer = null;
			nodeKeys = null;
			edgeKeys = null;
			nodeKeyComparer = null;
			LowerComparer = null;
			UpperComparer = null;
			Graph = null;
			NodeList[] result = Layers;
			Layers = null;
			nodeGroups = null;
			upperCells = null;
			lowerCells = null;
			outEdgeComparer = null;
			inEdgeComparer = null;
			return result;
		}
		/// <summary>
		/// Compares the difference between NumericHelper.d() now and at Initialize with
		/// maximalDuration. The check happens only before each sweep and restart, so a single sweep
		/// can still run past the limit.
		/// </summary>
		private bool IsWithinTimeLimit()
		{
			if (NumericHelper.d() - startTime > maximalDuration)
			{
				return false;
			}
			return true;
		}
		/// <summary>
		/// Gives each node a random key, then hands comparers over the keys of edge sources and
		/// targets to Graph.oceqaigae, so the following DFS meets the edges in a shuffled order.
		/// </summary>
		private void RandomizeEdgeOrder()
		{
			for (INodeCursor nodeCursor = Graph.oqjttplshogij(); nodeCursor.Ok; nodeCursor.Next())
			{
				nodeKeys[nodeCursor.Node.Index] = random.NextInt();
			}
			Graph.oceqaigae(new SourceKeyComparer(this), new TargetKeyComparer(this));
		}
		/// <summary>
		/// Rebuilds every layer from scratch in depth-first discovery order, then numbers each
		/// layer 0..count-1.
		/// </summary>
		internal virtual void ComputeInitialOrder(bool randomizeEdges)
		{
			for (int i = 0; i < Layers.Length; i++)
			{
				Layers[i].Clear();
			}
			if (randomizeEdges)
			{
				RandomizeEdgeOrder();
				VectorNormalizer.b(NodeRanks, 0);
				Graph.oceqaigae((IComparer)null, sourceRankComparer);
			}
			// Picks a node with the smallest layer number as the DFS start. A tie keeps the first
			// node found, and the scan stops early at layer 0 because nothing can be smaller.
			Node node = Graph.FirstNode;
			for (INodeCursor nodeCursor = Graph.oqjttplshogij(); nodeCursor.Ok; nodeCursor.Next())
			{
				if (layerMap.GetInt(node) > layerMap.GetInt(nodeCursor.Node))
				{
					node = nodeCursor.Node;
					if (layerMap.GetInt(node) == 0)
					{
						break;
					}
				}
			}
			// Undirected search. LayeringDfs appends each discovered node to the end of its layer,
			// so the order within a layer is discovery order.
			Dfs dfs = new LayeringDfs(this);
			dfs.DirectedMode = false;
			dfs.LookFurtherMode = true;
			dfs.Start(Graph, node);
			AssignLayerPositions();
		}
		private void SortEdgesByPosition()
		{
			Graph.oceqaigae(LowerComparer, UpperComparer);
		}
		/// <summary>
		/// Counts the crossings of the current ranks. When both source and target ports are present
		/// it switches to CountPortCrossings. Otherwise it sums the crossings of each adjacent
		/// layer pair and adds the crossings that side ports cause among a node's own edges.
		/// </summary>
		internal virtual int CountCrossings()
		{
			if (SourcePortSide != null && TargetPortSide != null)
			{
				return CountPortCrossings();
			}
			// The edge lists must follow the current ranks before CountLayerCrossings walks them.
			SortEdgesByPosition();
			int num = 0;
			for (int i = 1; i < Layers.Length; i++)
			{
				num += CountLayerCrossings(Layers[i - 1], Layers[i]);
			}
			// Walks each node's edges in list order. A middle edge crosses every east edge before
			// it, and a west or north edge crosses every middle and east edge before it. For
			// example, out-edges east, middle, west give 1 + 2 = 3.
			int sideCrossings = 0;
			for (INodeCursor nodeCursor = Graph.oqjttplshogij(); nodeCursor.Ok; nodeCursor.Next())
			{
				Node node = nodeCursor.Node;
				if (SourcePortSide != null)
				{
					int eastCount = 0;
					int middleCount = 0;
					for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
					{
						switch (SourcePortSide[edge.Index])
						{
						case 0:
							middleCount++;
							sideCrossings += eastCount;
							break;
						case -2:
						case -1:
							sideCrossings += middleCount + eastCount;
							break;
						case 1:
							eastCount++;
							break;
						}
					}
				}
				if (TargetPortSide != null)
				{
					int eastCount = 0;
					int middleCount = 0;
					for (Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge)
					{
						switch (TargetPortSide[edge.Index])
						{
						case 1:
							eastCount++;
							break;
						case 0:
							middleCount++;
							sideCrossings += eastCount;
							break;
						case -2:
						case -1:
							sideCrossings += middleCount + eastCount;
							break;
						}
					}
				}
			}
			num += sideCrossings;
			return num;
		}
		/// <summary>
		/// Walks the upper and lower layer in step, one node from each per round, then the rest of
		/// the longer layer. Upper nodes queue their neighbours in lowerCells and lower nodes queue
		/// theirs in upperCells. Each node then settles the entries queued for it, counting the
		/// other open entries that lie before them.
		/// </summary>
		private int CountLayerCrossings(DoublyLinkedList upperLayer, DoublyLinkedList lowerLayer)
		{
			LinkedNode upperCell = upperLayer.FirstCell;
			LinkedNode lowerCell = lowerLayer.FirstCell;
			upperCells.Clear();
			lowerCells.Clear();
			int num = 0;
			while (upperCell != null && lowerCell != null)
			{
				num += CountNodeCrossings((Node)upperCell.Info, upperCells, lowerCells, true);
				num += CountNodeCrossings((Node)lowerCell.Info, lowerCells, upperCells, false);
				upperCell = upperCell.Previous();
				lowerCell = lowerCell.Previous();
			}
			while (upperCell != null)
			{
				num += CountNodeCrossings((Node)upperCell.Info, upperCells, lowerCells, true);
				upperCell = upperCell.Previous();
			}
			while (lowerCell != null)
			{
				num += CountNodeCrossings((Node)lowerCell.Info, lowerCells, upperCells, false);
				lowerCell = lowerCell.Previous();
			}
			return num;
		}
		/// <summary>
		/// Consumes this node's entries in the open list, up to and including its last recorded
		/// cell. Each entry adds the number of other entries passed before it, and each entry also
		/// crosses everything already in pending. Then the node's own neighbours are appended to
		/// pending: an upper node queues targets whose rank is at least its own, a lower node
		/// queues sources of strictly greater rank. nodeCells keeps the last cell added for each
		/// neighbour.
		/// </summary>
		private int CountNodeCrossings(Node node, DoublyLinkedList open, DoublyLinkedList pending, bool outgoing)
		{
			int count = 0;
			int passed = 0;
			int crossings = 0;
			int index = node.Index;
			int rank = NodeRanks[index];
			if (nodeCells[index] != null)
			{
				LinkedNode end = nodeCells[index].Previous();
				for (LinkedNode cell = open.FirstCell; cell != end; cell = cell.Previous())
				{
					if (cell.Info != (object)node)
					{
						passed++;
					}
					else
					{
						count++;
						crossings += passed;
						open.RemoveCell(cell);
					}
				}
				nodeCells[index] = null;
			}
			// For example, if open holds X, Y, X and the node is X, then count is 2 and crossings
			// is 1, so with 2 pending entries the result is 2*2 + 1 = 5.
			int result = count * pending.Count + crossings;
			if (outgoing)
			{
				for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
				{
					Node target = edge.Target;
					if (NodeRanks[target.Index] >= rank)
					{
						nodeCells[target.Index] = pending.AddLast(target);
					}
				}
			}
			else
			{
				for (Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge)
				{
					Node source = edge.Source;
					if (NodeRanks[source.Index] > rank)
					{
						nodeCells[source.Index] = pending.AddLast(source);
					}
				}
			}
			return result;
		}
		/// <summary>
		/// Port-aware count. Edges are sorted with the in- and out-edge order comparers, then each
		/// adjacent layer pair is counted from the bottom pair upwards, with edges rather than
		/// nodes as the queued entries.
		/// </summary>
		private int CountPortCrossings()
		{
			Graph.oceqaigae(outEdgeComparer, inEdgeComparer);
			int num = 0;
			for (int i = Layers.Length - 1; i > 0; i--)
			{
				num += CountLayerPortCrossings(Layers[i - 1], Layers[i]);
			}
			return num;
		}
		private int CountLayerPortCrossings(DoublyLinkedList upperLayer, DoublyLinkedList lowerLayer)
		{
			LinkedNode upperCell = upperLayer.FirstCell;
			LinkedNode lowerCell = lowerLayer.FirstCell;
			upperCells.Clear();
			lowerCells.Clear();
			int num = 0;
			while (upperCell != null && lowerCell != null)
			{
				num += CountNodePortCrossings((Node)upperCell.Info, upperCells, lowerCells, true);
				num += CountNodePortCrossings((Node)lowerCell.Info, lowerCells, upperCells, false);
				upperCell = upperCell.Previous();
				lowerCell = lowerCell.Previous();
			}
			while (upperCell != null)
			{
				num += CountNodePortCrossings((Node)upperCell.Info, upperCells, lowerCells, true);
				upperCell = upperCell.Previous();
			}
			while (lowerCell != null)
			{
				num += CountNodePortCrossings((Node)lowerCell.Info, lowerCells, upperCells, false);
				lowerCell = lowerCell.Previous();
			}
			return num;
		}
		/// <summary>
		/// Each edge is queued by the first of its two end nodes that is met and closed by the
		/// second. Closing an edge with a fixed order adds one per step onward through Next() from
		/// its cell, plus all of pending. Otherwise it counts the cells onward whose edge comes
		/// from a higher-ranked node or has a higher side code, and adds the pending edges whose
		/// side differs from its own.
		/// </summary>
		private int CountNodePortCrossings(Node node, DoublyLinkedList open, DoublyLinkedList pending, bool outgoing)
		{
			int rank = NodeRanks[node.Index];
			// One chained assignment resets the per-side tallies for this node and sets crossings
			// to 0.
			int crossings = CrossingCounts[0] = CrossingCounts[1] = CrossingCounts[2] = CrossingCounts[3] = 0;
			if (outgoing)
			{
				for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
				{
					int index = edge.Index;
					LinkedNode edgeCell = edgeCells[index];
					if (edgeCell.Info != null)
					{
						open.RemoveCell(edgeCell);
						edgeCell.Info = null;
						if (SourceEdgeOrder[index] > 0)
						{
							for (LinkedNode cell = edgeCell; cell.Next() != null; cell = cell.Next())
							{
								crossings++;
							}
							crossings += pending.Count;
						}
						else
						{
							int side = SourcePortSide[index];
							for (LinkedNode cell = edgeCell.Next(); cell != null; cell = cell.Next())
							{
								Edge other = (Edge)cell.Info;
								if (NodeRanks[other.Source.Index] > rank || SourcePortSide[other.Index] > side)
								{
									crossings++;
								}
							}
							switch (side)
							{
							case 0:
								crossings += pending.Count - CrossingCounts[2];
								break;
							case -1:
								crossings += pending.Count - CrossingCounts[1];
								break;
							case 1:
								crossings += pending.Count - CrossingCounts[3];
								break;
							case -2:
								crossings += pending.Count - CrossingCounts[0];
								break;
							}
						}
					}
					else
					{
						pending.AddLastCell(edgeCell);
						edgeCell.Info = edge;
						// side + 2 selects the slot; for example, west (-1) goes to slot 1 and
						// east (1) to slot 3.
						CrossingCounts[SourcePortSide[index] + 2]++;
					}
				}
			}
			else
			{
				for (Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge)
				{
					int index = edge.Index;
					LinkedNode edgeCell = edgeCells[index];
					if (edgeCell.Info != null)
					{
						open.RemoveCell(edgeCell);
						edgeCell.Info = null;
						if (TargetEdgeOrder[index] > 0)
						{
							for (LinkedNode cell = edgeCell; cell.Next() != null; cell = cell.Next())
							{
								crossings++;
							}
							crossings += pending.Count;
						}
						else
						{
							int side = TargetPortSide[index];
							for (LinkedNode cell = edgeCell.Next(); cell != null; cell = cell.Next())
							{
								Edge other = (Edge)cell.Info;
								if (NodeRanks[other.Target.Index] > rank || TargetPortSide[other.Index] > side)
								{
									crossings++;
								}
							}
							switch (side)
							{
							case 0:
								crossings += pending.Count - CrossingCounts[2];
								break;
							case -2:
								crossings += pending.Count - CrossingCounts[0];
								break;
							case -1:
								crossings += pending.Count - CrossingCounts[1];
								break;
							case 1:
								crossings += pending.Count - CrossingCounts[3];
								break;
							}
						}
					}
					else
					{
						pending.AddLastCell(edgeCell);
						edgeCell.Info = edge;
						CrossingCounts[TargetPortSide[index] + 2]++;
					}
				}
			}
			return crossings;
		}
		/// <summary>
		/// Improves the current order and returns its crossing count. Sweeps alternate in
		/// direction, each followed by optional transposition, and the layers end up in the best
		/// order seen.
		/// </summary>
		internal virtual int OptimizeSequence()
		{
			if (usingGroups)
			{
				ArrangeAllGroups();
			}
			AlgorithmException.ThrowIfDebug();
			int[] best = SnapshotRanks();
			int num = CountCrossings();
			bool fromAbove = true;
			int failures = 0;
			// failures is never reset, so four non-improving sweeps in total end the loop even if
			// better sweeps come in between. The loop also stops at the time limit or at zero
			// crossings.
			while (failures < 4 && IsWithinTimeLimit() && num > 0)
			{
				int val = Sweep(fromAbove);
				if (val < num)
				{
					SaveRanks(best);
					num = val;
				}
				else
				{
					failures++;
				}
				fromAbove = !fromAbove;
			}
			RestoreRanks(best);
			ApplyRanks();
			// Chain straightening repeats while it strictly lowers the count. A round that does
			// not improve is rolled back by restoring best.
			if (removeFalseCrossings && num > 0)
			{
				bool improved = true;
				while (improved && num > 0)
				{
					StraightenOutChains();
					StraightenInChains();
					int val = CountCrossings();
					improved = val < num;
					if (improved)
					{
						SaveRanks(best);
						num = val;
					}
				}
				RestoreRanks(best);
				ApplyRanks();
			}
			return num;
		}
		/// <summary>
		/// Reorders the inner nodes of chains that fan out from a common node, layer by layer, to
		/// follow the order of the chains' ends. Ranks are read from a snapshot and written to
		/// NodeRanks, so reassignments in one pass never affect one another; ApplyRanks then
		/// rebuilds the layer lists.
		/// </summary>
		private void StraightenOutChains()
		{
			IEdgeMap chainMap = CollectOutChains();
			int[] ranks = SnapshotRanks();
			DoublyLinkedList[][] chainLists = new DoublyLinkedList[Graph.NodeCount][];
			// The scan runs from the last layer down, so the first chain node met for a head has
			// the largest layer number. Its distance therefore sizes the head's array of per-level
			// edge lists, which is allocated once.
			for (int i = Layers.Length - 1; i >= 0; i--)
			{
				for (var cursor = Layers[i].Cursor(); cursor.Ok; cursor.Next())
				{
					Node node = (Node)cursor.Current;
					if (node.InDegree != 1 || node.OutDegree != 1)
					{
						continue;
					}
					if (usingGroups && nodeGroups[node.Index] != int.MinValue)
					{
						continue;
					}
					Node head = (Node)chainMap.Get(node.FirstOutEdge);
					if (head == null || chainLists[head.Index] != null)
					{
						continue;
					}
					DoublyLinkedList[] lists = chainLists[head.Index] = new DoublyLinkedList[LayerDistance(node, head) + 1];
					for (int j = lists.Length - 1; j >= 0; j--)
					{
						lists[j] = new DoublyLinkedList();
					}
				}
			}
			// From the top layer down, each chain node's incoming edge, and each mapped edge
			// entering a non-chain node, is queued at level distance-1. Each level's list
			// therefore follows layer order.
			for (int i = 0; i < Layers.Length; i++)
			{
				for (var cursor = Layers[i].Cursor(); cursor.Ok; cursor.Next())
				{
					Node node = (Node)cursor.Current;
					if (node.InDegree == 1 && node.OutDegree == 1)
					{
						Node head = (Node)chainMap.Get(node.FirstOutEdge);
						if (head != null)
						{
							chainLists[head.Index][LayerDistance(node, head) - 1].AddLast(node.FirstInEdge);
						}
					}
					else
					{
						for (Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge)
						{
							Node head = (Node)chainMap.Get(edge);
							if (head != null)
							{
								chainLists[head.Index][LayerDistance(node, head) - 1].AddLast(edge);
							}
						}
					}
				}
			}
			for (INodeCursor nodeCursor = Graph.oqjttplshogij(); nodeCursor.Ok; nodeCursor.Next())
			{
				Node node = nodeCursor.Node;
				if (chainLists[node.Index] == null)
				{
					continue;
				}
				for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
				{
					Node head = (Node)chainMap.Get(edge);
					if (head == null)
					{
						continue;
					}
					DoublyLinkedList[] lists = chainLists[head.Index];
					// Until level 0 is empty: follow the first queued edge of each level upward
					// while it enters a chain node, and pop the edge that leaves the chain. Then
					// walk back down that chain, giving the chain node at each level the snapshot
					// rank of the node entered by the first remaining edge of that level.
					while (lists[0].Count > 0)
					{
						int index = 0;
						Edge chainEdge = (Edge)lists[index].First;
						Node end = chainEdge.Target;
						while (end.InDegree == 1 && end.OutDegree == 1)
						{
							index++;
							chainEdge = (Edge)lists[index].First;
							end = chainEdge.Target;
						}
						lists[index].Pop();
						index--;
						Node current = chainEdge.Source;
						chainEdge = (Edge)lists[index].Pop();
						end = chainEdge.Target;
						while (index >= 0)
						{
							if (ranks[current.Index] != ranks[end.Index])
							{
								NodeRanks[current.Index] = ranks[end.Index];
							}
							current = current.FirstInEdge.Source;
							index--;
							if (index >= 0)
							{
								chainEdge = (Edge)lists[index].Pop();
								end = chainEdge.Target;
							}
						}
					}
				}
			}
			ApplyRanks();
			Graph.kagbbnmlmefgkl(chainMap);
		}
		/// <summary>
		/// Mirror of StraightenOutChains for chains that converge into a common node. Levels count
		/// upward from that node, edges are queued from the bottom layer up, and chains are walked
		/// through their in-edges.
		/// </summary>
		private void StraightenInChains()
		{
			IEdgeMap chainMap = CollectInChains();
			int[] ranks = SnapshotRanks();
			DoublyLinkedList[][] chainLists = new DoublyLinkedList[Graph.NodeCount][];
			for (int i = 0; i < Layers.Length; i++)
			{
				for (var cursor = Layers[i].Cursor(); cursor.Ok; cursor.Next())
				{
					Node node = (Node)cursor.Current;
					if (node.InDegree != 1 || node.OutDegree != 1)
					{
						continue;
					}
					if (usingGroups && nodeGroups[node.Index] != int.MinValue)
					{
						continue;
					}
					Node head = (Node)chainMap.Get(node.FirstInEdge);
					if (head == null || chainLists[head.Index] != null)
					{
						continue;
					}
					DoublyLinkedList[] lists = chainLists[head.Index] = new DoublyLinkedList[LayerDistance(head, node) + 1];
					for (int j = lists.Length - 1; j >= 0; j--)
					{
						lists[j] = new DoublyLinkedList();
					}
				}
			}
			for (int i = Layers.Length - 1; i >= 0; i--)
			{
				for (var cursor = Layers[i].Cursor(); cursor.Ok; cursor.Next())
				{
					Node node = (Node)cursor.Current;
					if (node.InDegree == 1 && node.OutDegree == 1)
					{
						Node head = (Node)chainMap.Get(node.FirstInEdge);
						if (head != null)
						{
							chainLists[head.Index][LayerDistance(head, node) - 1].AddLast(node.FirstOutEdge);
						}
					}
					else
					{
						for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
						{
							Node head = (Node)chainMap.Get(edge);
							if (head != null)
							{
								chainLists[head.Index][LayerDistance(head, node) - 1].AddLast(edge);
							}
						}
					}
				}
			}
			for (INodeCursor nodeCursor = Graph.oqjttplshogij(); nodeCursor.Ok; nodeCursor.Next())
			{
				Node node = nodeCursor.Node;
				if (chainLists[node.Index] == null)
				{
					continue;
				}
				for (Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge)
				{
					Node head = (Node)chainMap.Get(edge);
					if (head == null)
					{
						continue;
					}
					DoublyLinkedList[] lists = chainLists[head.Index];
					while (lists[0].Count > 0)
					{
						int index = 0;
						Edge chainEdge = (Edge)lists[index].First;
						Node end = chainEdge.Source;
						while (end.InDegree == 1 && end.OutDegree == 1)
						{
							index++;
							chainEdge = (Edge)lists[index].First;
							end = chainEdge.Source;
						}
						lists[index].Pop();
						index--;
						Node current = chainEdge.Target;
						chainEdge = (Edge)lists[index].Pop();
						end = chainEdge.Source;
						while (index >= 0)
						{
							if (ranks[current.Index] != ranks[end.Index])
							{
								NodeRanks[current.Index] = ranks[end.Index];
							}
							current = current.FirstOutEdge.Target;
							index--;
							if (index >= 0)
							{
								chainEdge = (Edge)lists[index].Pop();
								end = chainEdge.Source;
							}
						}
					}
				}
			}
			ApplyRanks();
		}
		/// <summary>
		/// Layer number of first minus that of second. The chain code uses this value minus one as
		/// the list level of an edge.
		/// </summary>
		private int LayerDistance(Node first, Node second)
		{
			return layerMap.GetInt(first) - layerMap.GetInt(second);
		}
		/// <summary>
		/// Maps every edge of a chain to the node it fans out from. Only nodes with more than one
		/// out-edge and at least two ungrouped targets of in- and out-degree one qualify. From each
		/// out-edge into such a node it follows the chain and also maps the edge that leaves it.
		/// </summary>
		private IEdgeMap CollectOutChains()
		{
			IEdgeMap chainMap = MapFactory.lrmejkedgmspomamrc(new Node[Graph.EdgeCount]);
			for (INodeCursor nodeCursor = Graph.oqjttplshogij(); nodeCursor.Ok; nodeCursor.Next())
			{
				Node node = nodeCursor.Node;
				if (node.OutDegree <= 1)
				{
					continue;
				}
				int chainCount = 0;
				for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
				{
					Node target = edge.Target;
					if (target.InDegree == 1 && target.OutDegree == 1 && (!usingGroups || nodeGroups[target.Index] == int.MinValue))
					{
						chainCount++;
					}
				}
				if (chainCount <= 1)
				{
					continue;
				}
				for (Edge outEdge = node.FirstOutEdge; outEdge != null; outEdge = outEdge.NextOutEdge)
				{
					Edge edge = outEdge;
					Node target = edge.Target;
					if (target.InDegree != 1 || target.OutDegree != 1)
					{
						continue;
					}
					while (target.InDegree == 1 && target.OutDegree == 1)
					{
						chainMap.Set(edge, node);
						edge = target.FirstOutEdge;
						target = edge.Target;
					}
					chainMap.Set(edge, node);
				}
			}
			return chainMap;
		}
		/// <summary>
		/// Same as CollectOutChains with edge directions reversed: chains are traced backwards from
		/// a node with several in-edges.
		/// </summary>
		private IEdgeMap CollectInChains()
		{
			IEdgeMap chainMap = MapFactory.lrmejkedgmspomamrc(new Node[Graph.EdgeCount]);
			for (INodeCursor nodeCursor = Graph.oqjttplshogij(); nodeCursor.Ok; nodeCursor.Next())
			{
				Node node = nodeCursor.Node;
				if (node.InDegree <= 1)
				{
					continue;
				}
				int chainCount = 0;
				for (Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge)
				{
					Node source = edge.Source;
					if (source.InDegree == 1 && source.OutDegree == 1 && (!usingGroups || nodeGroups[source.Index] == int.MinValue))
					{
						chainCount++;
					}
				}
				if (chainCount <= 1)
				{
					continue;
				}
				for (Edge inEdge = node.FirstInEdge; inEdge != null; inEdge = inEdge.NextInEdge)
				{
					Edge edge = inEdge;
					Node source = edge.Source;
					if (source.InDegree != 1 || source.OutDegree != 1)
					{
						continue;
					}
					while (source.InDegree == 1 && source.OutDegree == 1)
					{
						chainMap.Set(edge, node);
						edge = source.FirstInEdge;
						source = edge.Source;
					}
					chainMap.Set(edge, node);
				}
			}
			return chainMap;
		}
		/// <summary>
		/// One pass over all layers, either downward, with each layer against the one above, or
		/// upward, with each against the one below. An optional full transposition follows, and the
		/// method returns the resulting crossing count.
		/// </summary>
		private int Sweep(bool fromAbove)
		{
			if (fromAbove)
			{
				for (int i = 1; i < Layers.Length; i++)
				{
					SweepFromAbove(i);
				}
			}
			else
			{
				for (int i = Layers.Length - 2; i >= 0; i--)
				{
					SweepFromBelow(i);
				}
			}
			if (useTransposition)
			{
				Transpose();
			}
			return CountCrossings();
		}
		internal virtual void SweepFromAbove(int layerIndex)
		{
			NodeList upperLayer = Layers[layerIndex - 1];
			NodeList layer = Layers[layerIndex];
			int upperCount = upperLayer.Count;
			int count = layer.Count;
			for (LinkedNode cell = layer.FirstCell; cell != null; cell = cell.Previous())
			{
				Node node = (Node)cell.Info;
				int index = node.Index;
				switch (mode)
				{
				case 1:
					nodeKeys[index] = MedianValue(node, count, false, upperCount);
					break;
				case 0:
					nodeKeys[index] = BarycenterValue(node, count, false, upperCount);
					break;
				}
				// Adds rank / (upperCount * 200) as a tie-breaker, so nodes with equal keys keep
				// their current order. For example, with 5 nodes above, rank 3 adds 3/1000 =
				// 0.003.
				nodeKeys[index] += (float)NodeRanks[index] / (float)(upperCount * 200);
			}
			SortLayer(layer, nodeKeyComparer);
			// After sorting, this layer's edges are re-sorted, the swaps judge only in-edge
			// crossings, and the upper layer's edge lists are refreshed to the new ranks.
			if (useTransposition)
			{
				SortLayerEdges(layer, true, false);
				ExchangeNodesInLayer(layer, true, false);
				SortLayerEdges(upperLayer, false, true);
			}
			// Groups are rearranged last, and moves are judged by in-edge crossings only.
			if (usingGroups)
			{
				ArrangeGroups(layerIndex, true, false);
			}
		}
		/// <summary>
		/// Mirror of SweepFromAbove that uses out-edges toward the layer below.
		/// </summary>
		internal virtual void SweepFromBelow(int layerIndex)
		{
			NodeList lowerLayer = Layers[layerIndex + 1];
			NodeList layer = Layers[layerIndex];
			int lowerCount = lowerLayer.Count;
			int count = layer.Count;
			for (LinkedNode cell = layer.FirstCell; cell != null; cell = cell.Previous())
			{
				Node node = (Node)cell.Info;
				int index = node.Index;
				switch (mode)
				{
				case 1:
					nodeKeys[index] = MedianValue(node, count, true, lowerCount);
					break;
				case 0:
					nodeKeys[index] = BarycenterValue(node, count, true, lowerCount);
					break;
				}
				nodeKeys[index] += (float)NodeRanks[index] / (float)(lowerCount * 200);
			}
			SortLayer(layer, nodeKeyComparer);
			if (useTransposition)
			{
				SortLayerEdges(layer, false, true);
				ExchangeNodesInLayer(layer, false, true);
				SortLayerEdges(lowerLayer, true, false);
			}
			if (usingGroups)
			{
				ArrangeGroups(layerIndex, false, true);
			}
		}
		/// <summary>
		/// Median position of the node's neighbours on the chosen side. Each neighbour contributes
		/// its rank, shifted by -0.31 for a north/south port, -0.3 for west and +0.3 for east, plus
		/// 0.01 per fixed order step, so port constraints bias the key.
		/// </summary>
		private float MedianValue(Node node, int layerSize, bool useOutEdges, int neighborLayerSize)
		{
			int count = 0;
			if (useOutEdges)
			{
				for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
				{
					float value = NodeRanks[edge.Target.Index];
					if (TargetPortSide != null)
					{
						int index = edge.Index;
						switch (TargetPortSide[index])
						{
						case -2:
							value -= 0.31f;
							break;
						case -1:
							value -= 0.3f;
							break;
						case 1:
							value += 0.3f;
							break;
						}
						value += (float)TargetEdgeOrder[index] * 0.01f;
					}
					edgeKeys[count++] = value;
				}
			}
			else
			{
				for (Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge)
				{
					float value = NodeRanks[edge.Source.Index];
					if (SourcePortSide != null)
					{
						int index = edge.Index;
						switch (SourcePortSide[index])
						{
						case -2:
							value -= 0.31f;
							break;
						case -1:
							value -= 0.3f;
							break;
						case 1:
							value += 0.3f;
							break;
						}
						value += (float)SourceEdgeOrder[index] * 0.01f;
					}
					edgeKeys[count++] = value;
				}
			}
			VectorNormalizer.a(edgeKeys, 0, count);
			int middle = count >> 1;
			// With no neighbours, the node's own rank is scaled onto the neighbour layer. For
			// example, with 5 nodes in the neighbour layer and 3 here, rank 2 gives 4*2/2 = 4.
			if (count == 0)
			{
				return (float)((neighborLayerSize - 1) * NodeRanks[node.Index]) / (float)(layerSize - 1);
			}
			// An odd count takes the key at middle, and two keys take their mean. For a larger
			// even count, the two middle keys are weighted by the spread on the opposite side. For
			// example, keys 1, 2, 6, 9 give left 1 and right 3, so the result is (2*3 + 6*1)/4 =
			// 3, nearer the tighter side.
			if (count % 2 == 1)
			{
				return edgeKeys[middle];
			}
			if (count == 2)
			{
				return (edgeKeys[0] + edgeKeys[1]) * 0.5f;
			}
			float left = edgeKeys[middle - 1] - edgeKeys[0];
			float right = edgeKeys[count - 1] - edgeKeys[middle];
			// Two zero spreads would divide by zero, so the plain mean of the middle keys is used
			// instead.
			if (left == 0f && right == 0f)
			{
				return (edgeKeys[middle - 1] + edgeKeys[middle]) * 0.5f;
			}
			return (edgeKeys[middle - 1] * right + edgeKeys[middle] * left) / (left + right);
		}
		/// <summary>
		/// Mean of the neighbour ranks on the chosen side, with the same port shifts as
		/// MedianValue. Without neighbours it scales the node's own rank the way MedianValue does.
		/// For example, neighbours at ranks 1 and 4 with no ports give 2.5.
		/// </summary>
		private float BarycenterValue(Node node, int layerSize, bool useOutEdges, int neighborLayerSize)
		{
			float sum = 0f;
			int degree = useOutEdges ? node.OutDegree : node.InDegree;
			if (degree == 0)
			{
				return (float)((neighborLayerSize - 1) * NodeRanks[node.Index]) / (float)(layerSize - 1);
			}
			if (useOutEdges)
			{
				for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
				{
					sum += NodeRanks[edge.Target.Index];
					if (TargetPortSide != null)
					{
						int index = edge.Index;
						switch (TargetPortSide[index])
						{
						case -1:
							sum -= 0.3f;
							break;
						case -2:
							sum -= 0.31f;
							break;
						case 1:
							sum += 0.3f;
							break;
						}
						sum += (float)TargetEdgeOrder[index] * 0.01f;
					}
				}
			}
			else
			{
				for (Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge)
				{
					sum += NodeRanks[edge.Source.Index];
					if (SourcePortSide != null)
					{
						int index = edge.Index;
						switch (SourcePortSide[index])
						{
						case -2:
							sum -= 0.31f;
							break;
						case -1:
							sum -= 0.3f;
							break;
						case 1:
							sum += 0.3f;
							break;
						}
						sum += (float)SourceEdgeOrder[index] * 0.01f;
					}
				}
			}
			sum /= degree;
			return sum;
		}
		/// <summary>
		/// Copies a whole rank array. Snapshots from SnapshotRanks have the length of NodeRanks, so
		/// each copy covers every node.
		/// </summary>
		private void SaveRanks(int[] target)
		{
			Array.Copy(NodeRanks, 0, target, 0, target.Length);
		}
		private void RestoreRanks(int[] source)
		{
			Array.Copy(source, 0, NodeRanks, 0, source.Length);
		}
		private int[] SnapshotRanks()
		{
			int[] array = new int[NodeRanks.Length];
			SaveRanks(array);
			return array;
		}
		/// <summary>
		/// Numbers each layer 0, 1, 2 and so on in list order, starting at FirstCell.
		/// </summary>
		private void AssignLayerPositions()
		{
			for (int i = 0; i < Layers.Length; i++)
			{
				int position = 0;
				for (LinkedNode cell = Layers[i].FirstCell; cell != null; cell = cell.Previous())
				{
					NodeRanks[((Node)cell.Info).Index] = position;
					position++;
				}
			}
		}
		/// <summary>
		/// Reorders every layer's cells to match NodeRanks: each node is placed in nodeBuffer at
		/// its rank, then the cells are refilled in that order. Ranks within a layer must be a
		/// permutation of 0..count-1, or nodes are lost or duplicated.
		/// </summary>
		private void ApplyRanks()
		{
			for (int i = 0; i < Layers.Length; i++)
			{
				NodeList nodeList = Layers[i];
				for (LinkedNode cell = nodeList.FirstCell; cell != null; cell = cell.Previous())
				{
					Node node = (Node)cell.Info;
					nodeBuffer[NodeRanks[node.Index]] = node;
				}
				int position = 0;
				for (LinkedNode cell = nodeList.FirstCell; cell != null; cell = cell.Previous())
				{
					cell.Info = nodeBuffer[position];
					position++;
				}
			}
		}
		/// <summary>
		/// Sorts one layer with the comparer and renumbers its ranks to the new positions. The list
		/// cells are reused and only their Info changes.
		/// </summary>
		private void SortLayer(DoublyLinkedList layer, IComparer comparer)
		{
			var cursor = layer.Cursor();
			for (int i = 0; i < layer.Count; i++)
			{
				nodeBuffer[i] = (Node)cursor.Current;
				cursor.Next();
			}
			SortHelper.Sort(nodeBuffer, 0, layer.Count, comparer);
			int position = 0;
			for (LinkedNode cell = layer.FirstCell; cell != null; cell = cell.Previous())
			{
				cell.Info = nodeBuffer[position];
				NodeRanks[nodeBuffer[position].Index] = position;
				position++;
			}
		}
		private void Transpose()
		{
			OptimizeLayerRange(0, Layers.Length - 1);
		}
		/// <summary>
		/// Repeats passes over the layers from firstLayer to lastLayer, in either direction, until
		/// no adjacent swap strictly lowers the crossings. Each layer's edge lists are re-sorted
		/// first so the counts see the current ranks.
		/// </summary>
		internal virtual void OptimizeLayerRange(int firstLayer, int lastLayer)
		{
			bool changed = true;
			if (firstLayer <= lastLayer)
			{
				while (changed)
				{
					changed = false;
					for (int i = firstLayer; i <= lastLayer; i++)
					{
						NodeList nodeList = Layers[i];
						SortLayerEdges(nodeList);
						changed |= ExchangeNodesInLayer(nodeList, true, true);
					}
				}
			}
			else
			{
				while (changed)
				{
					changed = false;
					for (int i = firstLayer; i >= lastLayer; i--)
					{
						NodeList nodeList = Layers[i];
						SortLayerEdges(nodeList);
						changed |= ExchangeNodesInLayer(nodeList, true, true);
					}
				}
			}
		}
		private void SortLayerEdges(NodeList layer)
		{
			for (INodeCursor nodeCursor = layer.Nodes(); nodeCursor.Ok; nodeCursor.Next())
			{
				nodeCursor.Node.thldelaitnet(UpperComparer);
				nodeCursor.Node.SortInEdges(LowerComparer);
			}
		}
		/// <summary>
		/// down selects the thldelaitnet call with UpperComparer, and up selects the SortInEdges
		/// call with LowerComparer.
		/// </summary>
		private void SortLayerEdges(NodeList layer, bool up, bool down)
		{
			for (INodeCursor nodeCursor = layer.Nodes(); nodeCursor.Ok; nodeCursor.Next())
			{
				if (down)
				{
					nodeCursor.Node.thldelaitnet(UpperComparer);
				}
				if (up)
				{
					nodeCursor.Node.SortInEdges(LowerComparer);
				}
			}
		}
		/// <summary>
		/// Swaps adjacent nodes when the swap lowers crossings against the layer above (up), below
		/// (down) or both, in a forward pass and then a backward pass. Nodes with different group
		/// values are never swapped, and that includes a grouped node next to an ungrouped one.
		/// Returns true only for a strict improvement.
		/// </summary>
		internal virtual bool ExchangeNodesInLayer(NodeList layer, bool up, bool down)
		{
			bool result = false;
			LinkedNode cell = layer.FirstCell;
			for (int i = 0; i < layer.Count - 1; i++)
			{
				LinkedNode leftCell = cell;
				cell = leftCell.Previous();
				Node left = (Node)leftCell.Info;
				Node right = (Node)cell.Info;
				if (usingGroups && nodeGroups[left.Index] != nodeGroups[right.Index])
				{
					continue;
				}
				int current = 0;
				int swapped = 0;
				if (up)
				{
					current = CountInCrossings(left, left.FirstInEdge, right, right.FirstInEdge);
					// With only one direction, swapped is computed only when current is above 0;
					// at 0 crossings no swap can win.
					if (down || current > 0)
					{
						swapped = CountInCrossings(right, right.FirstInEdge, left, left.FirstInEdge);
					}
				}
				if (down)
				{
					current += CountOutCrossings(left, left.FirstOutEdge, right, right.FirstOutEdge);
					if (up || current > 0)
					{
						swapped += CountOutCrossings(right, right.FirstOutEdge, left, left.FirstOutEdge);
					}
				}
				// With both directions, an equal count still swaps, which lets nodes drift past
				// each other. result stays false in that case, so OptimizeLayerRange can stop.
				if (current > swapped || (up && down && current == swapped))
				{
					if (current > swapped)
					{
						result = true;
					}
					int rank = NodeRanks[left.Index];
					NodeRanks[left.Index] = NodeRanks[right.Index];
					NodeRanks[right.Index] = rank;
					// cell now holds left, so the next comparison moves the same node on, and a
					// node can travel several places in one pass.
					cell.Info = left;
					leftCell.Info = right;
				}
			}
			LinkedNode previousCell = layer.LastCell;
			for (int j = layer.Count - 1; j > 0; j--)
			{
				LinkedNode rightCell = previousCell;
				previousCell = rightCell.Next();
				Node left = (Node)previousCell.Info;
				Node right = (Node)rightCell.Info;
				if (usingGroups && nodeGroups[left.Index] != nodeGroups[right.Index])
				{
					continue;
				}
				int current = 0;
				int swapped = 0;
				if (up)
				{
					current = CountInCrossings(left, left.FirstInEdge, right, right.FirstInEdge);
					swapped = CountInCrossings(right, right.FirstInEdge, left, left.FirstInEdge);
				}
				if (down)
				{
					current += CountOutCrossings(left, left.FirstOutEdge, right, right.FirstOutEdge);
					swapped += CountOutCrossings(right, right.FirstOutEdge, left, left.FirstOutEdge);
				}
				if (current > swapped || (up && down && current == swapped))
				{
					if (current > swapped)
					{
						result = true;
					}
					int rank = NodeRanks[left.Index];
					NodeRanks[left.Index] = NodeRanks[right.Index];
					NodeRanks[right.Index] = rank;
					rightCell.Info = left;
					previousCell.Info = right;
				}
			}
			return result;
		}
		/// <summary>
		/// Pulls every group together in every layer without weighing crossings. With both flags
		/// false, EvaluateMove returns 0, so the intruders are split evenly around each group.
		/// </summary>
		private void ArrangeAllGroups()
		{
			for (int i = 0; i < Layers.Length; i++)
			{
				ArrangeGroups(i, false, false);
			}
		}
		/// <summary>
		/// For each group id of the layer, finds the span from its first to its last member and
		/// moves every non-member in between out of it. Intruders before split go in front of the
		/// group and the rest go behind it, keeping their relative order; split is chosen from the
		/// EvaluateMove gains.
		/// </summary>
		private void ArrangeGroups(int layerIndex, bool up, bool down)
		{
			int[] groups = layerGroups[layerIndex];
			if (groups == null)
			{
				return;
			}
			DoublyLinkedList layer = Layers[layerIndex];
			DoublyLinkedList memberCells = new DoublyLinkedList();
			DoublyLinkedList otherCells = new DoublyLinkedList();
			for (int g = 0; g < groups.Length; g++)
			{
				int groupId = groups[g];
				LinkedNode first = null;
				LinkedNode last = null;
				memberCells.Clear();
				otherCells.Clear();
				LinkedNode cell = layer.FirstCell;
				while (cell != null && !IsInGroup(groupId, (Node)cell.Info))
				{
					cell = cell.Previous();
				}
				if (cell != null)
				{
					first = last = cell;
					for (cell = cell.Previous(); cell != null; cell = cell.Previous())
					{
						if (IsInGroup(groupId, (Node)cell.Info))
						{
							last = cell;
						}
					}
				}
				// first == last covers both a group absent from the layer, where both are null,
				// and a group with a single member; neither has anything to gather.
				if (first == last)
				{
					continue;
				}
				// memberCells holds the group's layer cells rather than nodes, so later code reads
				// Info twice.
				memberCells.AddFirst(first);
				for (cell = first.Previous(); cell != last; cell = cell.Previous())
				{
					if (IsInGroup(groupId, (Node)cell.Info))
					{
						memberCells.AddLast(cell);
					}
					else
					{
						otherCells.AddLast(cell);
					}
				}
				memberCells.AddLast(last);
				if (otherCells.Count <= 0)
				{
					continue;
				}
				LinkedNode[] cells = new LinkedNode[otherCells.Count];
				otherCells.ToArray(cells);
				int[] gains = new int[cells.Length];
				// int.MaxValue marks a gain that has not been computed yet, so each intruder is
				// evaluated at most once.
				VectorNormalizer.b(gains, int.MaxValue);
				// A negative gain means the cell crosses fewer group edges in front of the group.
				// If even the last intruder prefers the front, all intruders move in front.
				int value = EvaluateMove(groupId, layer, memberCells, cells[cells.Length - 1], up, down);
				bool moveFront = value < 0;
				gains[cells.Length - 1] = value;
				int split;
				if (cells.Length == 1)
				{
					split = moveFront ? 1 : 0;
				}
				else if (moveFront)
				{
					split = cells.Length;
				}
				else
				{
					value = EvaluateMove(groupId, layer, memberCells, cells[0], up, down);
					moveFront = value < 0;
					gains[0] = value;
					// If both ends are neutral, half go in front. For example, 5 intruders give
					// split 2, so 2 go in front and 3 go behind.
					bool balanced = gains[0] == 0 && gains[cells.Length - 1] == 0;
					if (!moveFront && !balanced)
					{
						split = 0;
					}
					else
					{
						if (balanced)
						{
							split = cells.Length / 2;
						}
						else
						{
							// Binary search for the boundary between intruders that prefer the
							// front and those that prefer the back, keeping low on the front side
							// and high on the back side. A zero gain is sent toward the nearer
							// end.
							int high = cells.Length - 1;
							int low = 0;
							while (high - low > 1)
							{
								int mid = low + (high - low) / 2;
								value = EvaluateMove(groupId, layer, memberCells, cells[mid], up, down);
								gains[mid] = value;
								if (value != 0)
								{
									moveFront = value < 0;
								}
								else
								{
									moveFront = mid < cells.Length / 2;
								}
								if (moveFront)
								{
									low = mid;
								}
								else
								{
									high = mid;
								}
							}
							split = high;
						}
						// If the boundary falls inside a run of another group with a smaller id,
						// split is first moved to one end of that run. It then moves to the other
						// end if the run's summed gains favour that side, so the run lands wholly
						// in front or wholly behind.
						Node splitNode = (Node)cells[split].Info;
						int otherGroup = nodeGroups[splitNode.Index];
						if (otherGroup != int.MinValue && otherGroup < groupId)
						{
							if (value <= 0)
							{
								while (split < cells.Length && IsInGroup(otherGroup, (Node)cells[split].Info))
								{
									split++;
								}
								if (gains[split - 1] == int.MaxValue)
								{
									gains[split - 1] = EvaluateMove(groupId, layer, memberCells, cells[split - 1], up, down);
								}
								if (gains[split - 1] >= 0)
								{
									int sum = 0;
									int k = split - 1;
									while (k >= 0 && IsInGroup(otherGroup, (Node)cells[k].Info))
									{
										if (gains[k] == int.MaxValue)
										{
											gains[k] = EvaluateMove(groupId, layer, memberCells, cells[k], up, down);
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
								while (split > 0 && IsInGroup(otherGroup, (Node)cells[split - 1].Info))
								{
									split--;
								}
								if (gains[split] == int.MaxValue)
								{
									gains[split] = EvaluateMove(groupId, layer, memberCells, cells[split], up, down);
								}
								if (gains[split] < 0)
								{
									int sum = 0;
									int k = split;
									while (k < cells.Length && IsInGroup(otherGroup, (Node)cells[k].Info))
									{
										if (gains[k] == int.MaxValue)
										{
											gains[k] = EvaluateMove(groupId, layer, memberCells, cells[k], up, down);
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
						}
					}
				}
				for (int i = 0; i < split; i++)
				{
					layer.RemoveCell(cells[i]);
					layer.InsertCellBefore(cells[i], first);
				}
				for (int i = cells.Length - 1; i >= split; i--)
				{
					layer.RemoveCell(cells[i]);
					layer.InsertCellAfter(cells[i], last);
				}
				// Ranks are renumbered after each group so that the next group's evaluation sees
				// the current positions.
				RenumberCells(layer);
			}
		}
		/// <summary>
		/// Returns the crossings with the group's members when the cell sits in front of the group
		/// minus those when it sits behind, so a negative result favours the front. Only members
		/// whose order relative to the node changes are counted. limit is the node's old rank + 1,
		/// and after the move to the front exactly the members that were before the node have ranks
		/// below limit. The cell is finally put back before its successor, which exists because
		/// intruders lie strictly inside the span.
		/// </summary>
		private int EvaluateMove(int groupId, DoublyLinkedList layer, DoublyLinkedList memberCells, LinkedNode cell, bool up, bool down)
		{
			if (!up && !down)
			{
				return 0;
			}
			int before = 0;
			int after = 0;
			Node node = (Node)cell.Info;
			LinkedNode successor = cell.Previous();
			int limit = NodeRanks[node.Index] + 1;
			layer.RemoveCell(cell);
			layer.InsertCellBefore(cell, (LinkedNode)memberCells.First);
			RenumberCells(layer);
			// The neighbour edge lists are re-sorted after each move so the crossing counts use
			// the new ranks.
			SortNeighborEdges(node, up, down);
			LinkedNode memberCell = memberCells.FirstCell;
			while (NodeRanks[((Node)((LinkedNode)memberCell.Info).Info).Index] < limit)
			{
				Node member = (Node)((LinkedNode)memberCell.Info).Info;
				if (IsInGroup(groupId, member))
				{
					if (up)
					{
						before += CountInCrossings(node, node.FirstInEdge, member, member.FirstInEdge);
					}
					if (down)
					{
						before += CountOutCrossings(node, node.FirstOutEdge, member, member.FirstOutEdge);
					}
				}
				memberCell = memberCell.Previous();
			}
			layer.RemoveCell(cell);
			layer.InsertCellAfter(cell, (LinkedNode)memberCells.Last);
			RenumberCells(layer);
			SortNeighborEdges(node, up, down);
			for (; memberCell != null; memberCell = memberCell.Previous())
			{
				Node member = (Node)((LinkedNode)memberCell.Info).Info;
				if (IsInGroup(groupId, member))
				{
					if (up)
					{
						after += CountInCrossings(member, member.FirstInEdge, node, node.FirstInEdge);
					}
					if (down)
					{
						after += CountOutCrossings(member, member.FirstOutEdge, node, node.FirstOutEdge);
					}
				}
			}
			layer.RemoveCell(cell);
			layer.InsertCellBefore(cell, successor);
			RenumberCells(layer);
			SortNeighborEdges(node, up, down);
			return before - after;
		}
		/// <summary>
		/// Re-sorts the edge lists at the node's neighbours, whose order depends on this node's
		/// rank.
		/// </summary>
		private void SortNeighborEdges(Node node, bool up, bool down)
		{
			if (up)
			{
				for (var cursor = node.CreateInEdgeCursor(); cursor.Ok; cursor.Next())
				{
					cursor.Edge.Source.thldelaitnet(UpperComparer);
				}
			}
			if (down)
			{
				for (var cursor = node.CreateOutEdgeCursor(); cursor.Ok; cursor.Next())
				{
					cursor.Edge.Target.SortInEdges(LowerComparer);
				}
			}
		}
		/// <summary>
		/// Sets ranks 0..count-1 in list order for one layer.
		/// </summary>
		private void RenumberCells(DoublyLinkedList list)
		{
			int num = 0;
			for (LinkedNode cell = list.FirstCell; cell != null; cell = cell.Previous())
			{
				NodeRanks[((Node)cell.Info).Index] = num++;
			}
		}
		/// <summary>
		/// int.MinValue marks ungrouped nodes and never matches, not even itself.
		/// </summary>
		private bool IsInGroup(int groupId, Node node)
		{
			return groupId != int.MinValue && nodeGroups[node.Index] == groupId;
		}
		/// <summary>
		/// Looks up the provider on every call and returns null when none is registered.
		/// </summary>
		private object GetGroup(Node node)
		{
			IDataAccessor groups = Graph.ibgjntbabpkspnk(GroupDpKey);
			if (groups != null)
			{
				return groups.Get(node);
			}
			return null;
		}
		/// <summary>
		/// Counts the crossings between the out-edges of two nodes when the first node stands left
		/// of the second. Both lists must ascend by target rank. A merge counts the pairs whose
		/// first target lies right of the second, and edges into the same node are separated by
		/// port side and fixed order. For example, target ranks 2, 3 against 1, 2 give 3 crossings.
		/// </summary>
		private int CountOutCrossings(Node firstNode, Edge first, Node secondNode, Edge second)
		{
			int passed = 0;
			int crossings = 0;
			while (first != null && second != null)
			{
				int firstPosition = NodeRanks[first.Target.Index];
				int secondPosition = NodeRanks[second.Target.Index];
				if (TargetPortSide != null && firstPosition == secondPosition)
				{
					int firstSide = TargetPortSide[first.Index];
					int secondSide = TargetPortSide[second.Index];
					if (firstSide > secondSide)
					{
						crossings++;
					}
					else if (firstSide == secondSide)
					{
						int firstOrder = TargetEdgeOrder[first.Index];
						int secondOrder = TargetEdgeOrder[second.Index];
						if (firstOrder != 0 && secondOrder != 0 && firstOrder > secondOrder)
						{
							crossings++;
						}
					}
				}
				if (firstPosition > secondPosition)
				{
					passed++;
					second = second.NextOutEdge;
				}
				else
				{
					crossings += passed;
					first = first.NextOutEdge;
				}
			}
			while (first != null)
			{
				crossings += passed;
				first = first.NextOutEdge;
			}
			return crossings;
		}
		/// <summary>
		/// The same merge over in-edges, comparing source ranks and source ports.
		/// </summary>
		private int CountInCrossings(Node firstNode, Edge first, Node secondNode, Edge second)
		{
			int passed = 0;
			int crossings = 0;
			while (first != null && second != null)
			{
				int firstPosition = NodeRanks[first.Source.Index];
				int secondPosition = NodeRanks[second.Source.Index];
				if (SourcePortSide != null && firstPosition == secondPosition)
				{
					int firstSide = SourcePortSide[first.Index];
					int secondSide = SourcePortSide[second.Index];
					if (firstSide > secondSide)
					{
						crossings++;
					}
					else if (firstSide == secondSide)
					{
						int firstOrder = SourceEdgeOrder[first.Index];
						int secondOrder = SourceEdgeOrder[second.Index];
						if (firstOrder != 0 && secondOrder != 0 && firstOrder > secondOrder)
						{
							crossings++;
						}
					}
				}
				if (firstPosition > secondPosition)
				{
					passed++;
					second = second.NextInEdge;
				}
				else
				{
					crossings += passed;
					first = first.NextInEdge;
				}
			}
			while (first != null)
			{
				crossings += passed;
				first = first.NextInEdge;
			}
			return crossings;
		}
		/// <summary>
		/// Initialize overwrites this with whether a group provider exists.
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
		///
		/// 	Sets the number of randomized recreations to try before giving up and choosing
		/// 	the layout with the minimal crossings.
		/// 	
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
		/// Orders nodes by nodeKeys, the key that SortLayer and the sweeps sort on.
		/// </summary>
		private sealed class NodeKeyComparer : IComparer
		{
			private readonly ClassicLayerSequencer owner;
			public NodeKeyComparer(ClassicLayerSequencer owner)
			{
				this.owner = owner;
			}
			public int Compare(object a, object b)
			{
				return SortHelper.Compare(owner.nodeKeys[((Node)a).Index], owner.nodeKeys[((Node)b).Index]);
			}
		}
		/// <summary>
		/// Orders edges by the random key of their source passed through NumericHelper.a. It is
		/// used only to shuffle the edge order before a DFS restart.
		/// </summary>
		private sealed class SourceKeyComparer : IComparer
		{
			private readonly ClassicLayerSequencer owner;
			public SourceKeyComparer(ClassicLayerSequencer owner)
			{
				this.owner = owner;
			}
			public int Compare(object a, object b)
			{
				return SortHelper.Compare(NumericHelper.a(owner.nodeKeys[((Edge)a).Source.Index]), NumericHelper.a(owner.nodeKeys[((Edge)b).Source.Index]));
			}
		}
		private sealed class TargetKeyComparer : IComparer
		{
			private readonly ClassicLayerSequencer owner;
			public TargetKeyComparer(ClassicLayerSequencer owner)
			{
				this.owner = owner;
			}
			public int Compare(object a, object b)
			{
				return SortHelper.Compare(NumericHelper.a(owner.nodeKeys[((Edge)a).Target.Index]), NumericHelper.a(owner.nodeKeys[((Edge)b).Target.Index]));
			}
		}
		/// <summary>
		/// Appends each node to the end of its layer as the search discovers it.
		/// </summary>
		private sealed class LayeringDfs : Dfs
		{
			private readonly ClassicLayerSequencer owner;
			public LayeringDfs(ClassicLayerSequencer owner)
			{
				this.owner = owner;
			}
			protected override void OnNodeDiscovered(Node v, int dfsNum)
			{
				int layer = owner.layerMap.GetInt(v);
				owner.Layers[layer].AddLast(v);
			}
		}
		/// <summary>
		/// Orders edges by source rank, then by source side code from -2 up to 1, then fixed edges
		/// before unfixed ones by their order, then by the same tests on the target side. The
		/// target tests are skipped when TargetPortSide is null.
		/// </summary>
		internal class SourceOrderComparer : IComparer
		{
			private readonly ClassicLayerSequencer owner;
			public virtual int Compare(object o1, object o2)
			{
				Edge edge1 = (Edge)o1;
				Edge edge2 = (Edge)o2;
				int result = SortHelper.Compare(owner.NodeRanks[edge1.Source.Index], owner.NodeRanks[edge2.Source.Index]);
				if (result != 0)
				{
					return result;
				}
				int index1 = edge1.Index;
				int index2 = edge2.Index;
				result = SortHelper.Compare(owner.SourcePortSide[index1], owner.SourcePortSide[index2]);
				if (result != 0)
				{
					return result;
				}
				int order1 = owner.SourceEdgeOrder[index1];
				int order2 = owner.SourceEdgeOrder[index2];
				if (order1 > 0)
				{
					return order2 > 0 ? SortHelper.Compare(order1, order2) : -1;
				}
				if (order2 > 0)
				{
					return 1;
				}
				result = SortHelper.Compare(owner.NodeRanks[edge1.Target.Index], owner.NodeRanks[edge2.Target.Index]);
				if (result != 0)
				{
					return result;
				}
				if (owner.TargetPortSide == null)
				{
					return 0;
				}
				result = SortHelper.Compare(owner.TargetPortSide[index1], owner.TargetPortSide[index2]);
				if (result != 0)
				{
					return result;
				}
				order1 = owner.TargetEdgeOrder[index1];
				order2 = owner.TargetEdgeOrder[index2];
				if (order1 > 0)
				{
					return order2 > 0 ? SortHelper.Compare(order1, order2) : -1;
				}
				return order2 > 0 ? 1 : 0;
			}
			internal SourceOrderComparer(ClassicLayerSequencer owner)
			{
				this.owner = owner;
			}
		}
		/// <summary>
		/// Mirror of SourceOrderComparer that starts from target rank. It reads TargetPortSide
		/// directly, and Initialize installs it only when target orders exist.
		/// </summary>
		internal class TargetOrderComparer : IComparer
		{
			private readonly ClassicLayerSequencer owner;
			public virtual int Compare(object o1, object o2)
			{
				Edge edge1 = (Edge)o1;
				Edge edge2 = (Edge)o2;
				int result = SortHelper.Compare(owner.NodeRanks[edge1.Target.Index], owner.NodeRanks[edge2.Target.Index]);
				if (result != 0)
				{
					return result;
				}
				int index1 = edge1.Index;
				int index2 = edge2.Index;
				result = SortHelper.Compare(owner.TargetPortSide[index1], owner.TargetPortSide[index2]);
				if (result != 0)
				{
					return result;
				}
				int order1 = owner.TargetEdgeOrder[index1];
				int order2 = owner.TargetEdgeOrder[index2];
				if (order1 > 0)
				{
					return order2 > 0 ? SortHelper.Compare(order1, order2) : -1;
				}
				if (order2 > 0)
				{
					return 1;
				}
				result = SortHelper.Compare(owner.NodeRanks[edge1.Source.Index], owner.NodeRanks[edge2.Source.Index]);
				if (result != 0)
				{
					return result;
				}
				if (owner.SourcePortSide == null)
				{
					return 0;
				}
				result = SortHelper.Compare(owner.SourcePortSide[index1], owner.SourcePortSide[index2]);
				if (result != 0)
				{
					return result;
				}
				order1 = owner.SourceEdgeOrder[index1];
				order2 = owner.SourceEdgeOrder[index2];
				if (order1 > 0)
				{
					return order2 > 0 ? SortHelper.Compare(order1, order2) : -1;
				}
				return order2 > 0 ? 1 : 0;
			}
			internal TargetOrderComparer(ClassicLayerSequencer owner)
			{
				this.owner = owner;
			}
		}
		/// <summary>
		/// Used through CountPortCrossings. It starts with the source side and fixed source order,
		/// then compares target rank, side and order. It reads all four port arrays, so it runs
		/// only when both sides have constraints.
		/// </summary>
		internal class InEdgeOrderComparer : IComparer
		{
			private readonly ClassicLayerSequencer owner;
			public virtual int Compare(object o1, object o2)
			{
				Edge edge1 = (Edge)o1;
				Edge edge2 = (Edge)o2;
				int index1 = edge1.Index;
				int index2 = edge2.Index;
				int result = SortHelper.Compare(owner.SourcePortSide[index1], owner.SourcePortSide[index2]);
				if (result != 0)
				{
					return result;
				}
				int order1 = owner.SourceEdgeOrder[index1];
				int order2 = owner.SourceEdgeOrder[index2];
				if (order1 > 0)
				{
					return order2 > 0 ? SortHelper.Compare(order1, order2) : -1;
				}
				if (order2 > 0)
				{
					return 1;
				}
				result = SortHelper.Compare(owner.NodeRanks[edge1.Target.Index], owner.NodeRanks[edge2.Target.Index]);
				if (result != 0)
				{
					return result;
				}
				result = SortHelper.Compare(owner.TargetPortSide[index1], owner.TargetPortSide[index2]);
				if (result != 0)
				{
					return result;
				}
				order1 = owner.TargetEdgeOrder[index1];
				order2 = owner.TargetEdgeOrder[index2];
				if (order1 > 0)
				{
					return order2 > 0 ? SortHelper.Compare(order1, order2) : -1;
				}
				return order2 > 0 ? 1 : 0;
			}
			internal InEdgeOrderComparer(ClassicLayerSequencer owner)
			{
				this.owner = owner;
			}
		}
		/// <summary>
		/// Mirror of InEdgeOrderComparer: target side and order first, then source rank, side and
		/// order.
		/// </summary>
		internal class OutEdgeOrderComparer : IComparer
		{
			private readonly ClassicLayerSequencer owner;
			public virtual int Compare(object o1, object o2)
			{
				Edge edge1 = (Edge)o1;
				Edge edge2 = (Edge)o2;
				int index1 = edge1.Index;
				int index2 = edge2.Index;
				int result = SortHelper.Compare(owner.TargetPortSide[index1], owner.TargetPortSide[index2]);
				if (result != 0)
				{
					return result;
				}
				int order1 = owner.TargetEdgeOrder[index1];
				int order2 = owner.TargetEdgeOrder[index2];
				if (order1 > 0)
				{
					return order2 > 0 ? SortHelper.Compare(order1, order2) : -1;
				}
				if (order2 > 0)
				{
					return 1;
				}
				result = SortHelper.Compare(owner.NodeRanks[edge1.Source.Index], owner.NodeRanks[edge2.Source.Index]);
				if (result != 0)
				{
					return result;
				}
				result = SortHelper.Compare(owner.SourcePortSide[index1], owner.SourcePortSide[index2]);
				if (result != 0)
				{
					return result;
				}
				order1 = owner.SourceEdgeOrder[index1];
				order2 = owner.SourceEdgeOrder[index2];
				if (order1 > 0)
				{
					return order2 > 0 ? SortHelper.Compare(order1, order2) : -1;
				}
				return order2 > 0 ? 1 : 0;
			}
			internal OutEdgeOrderComparer(ClassicLayerSequencer owner)
			{
				this.owner = owner;
			}
		}
		/// <summary>
		/// Compares one coordinate of the two edges' points with o1 and o2 swapped, so the result
		/// is reversed relative to SortHelper.Compare. The first flag chooses jknnoctjpkidnkded
		/// over epjibqnlbckasebad, and the second chooses field a over field b.
		/// </summary>
		internal class EdgeCoordinateComparer : IComparer
		{
			internal bool Horizontal;
			internal bool Descending;
			private readonly ClassicLayerSequencer owner;
			internal EdgeCoordinateComparer(ClassicLayerSequencer owner, bool horizontal, bool descending)
			{
				this.owner = owner;
				Horizontal = horizontal;
				Descending = descending;
			}
			public virtual int Compare(object o1, object o2)
			{
				Edge edge1 = (Edge)o2;
				Edge edge2 = (Edge)o1;
				if (Horizontal)
				{
					if (Descending)
					{
						return SortHelper.Compare(owner.Graph.jknnoctjpkidnkded(edge1).a, owner.Graph.jknnoctjpkidnkded(edge2).a);
					}
					return SortHelper.Compare(owner.Graph.jknnoctjpkidnkded(edge1).b, owner.Graph.jknnoctjpkidnkded(edge2).b);
				}
				if (Descending)
				{
					return SortHelper.Compare(owner.Graph.epjibqnlbckasebad(edge1).a, owner.Graph.epjibqnlbckasebad(edge2).a);
				}
				return SortHelper.Compare(owner.Graph.epjibqnlbckasebad(edge1).b, owner.Graph.epjibqnlbckasebad(edge2).b);
			}
		}
	}
}
