/*
 * Assigns horizontal node coordinates within fixed layers. It runs the same alignment and
 * compaction four times on differently oriented copies of the layering and combines the results.
 * Between passes, FlipEdges mirrors node and edge order left to right and RebuildLayers turns the
 * layering upside down. Mirrored results are negated back, and the second flip of each pair and
 * the second rebuild restore the caller's orientation. Each pass groups nodes into vertical blocks
 * along median in-edges, places the blocks, merges them into classes and then shifts the classes
 * apart. AverageCoordinates finally sets each node to the mean of its two middle results. All
 * per-node arrays are indexed by Node.Index and shared across the steps.
 */
using System;
using System.Collections;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;

namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
/// <summary>
/// This CoordinateAssignment implementation produces compact node layouts.
/// 
/// The algorithm is based upon an article in Software Practice &amp; Experience 
/// 31, 901–924 (2001) by U. Brandes and B. Köpf: "Fast and simple horizontal
/// coordinate assignment".
/// Informally the idea is to construct four horizontal layouts - one for each
/// direction (left/right, down/up) - and then to lineup these layouts and to
/// create an overlay layout that combines the benefits of the single instances.
/// </summary>
public class BrandesKopfCoordinateAssigner : CoordinateAssignment
{
	private int[] layerPosition;
	private int[] predecessor;

	private int[] successor;
	private bool[] conflictFlag;
	/// <summary>
	/// root[v] is the top node of v's block. align[v] is the next member below, and the last member
	/// links back to the root, so each block forms a cycle.
	/// </summary>
	private int[] root;
	private int[] align;
	/// <summary>
	/// One x-coordinate array per pass, four in all.
	/// </summary>
	private double[][] coords;
	/// <summary>
	/// A value of double.MaxValue in shift means no separation has been found for that class yet.
	/// </summary>
	private double[] shift;
	private int[] sink;
	private bool[] markflag;
	/// <summary>
	/// Port x positions recorded by VerticalAlignment for each block link; they let a block's
	/// members sit so that aligned edges run straight between their ports.
	/// </summary>
	private double[] targetPortOffset;
	private double[] sourcePortOffset;
	private double[] nodeWidth;
	/// <summary>
	/// nodeDistance[v] is the gap required between v and its successor in the same layer.
	/// </summary>
	private double[] nodeDistance;

	protected override void PositionLayers(NodeList[] layerLists, IDataAccessor layerID)
	{
		ComputeLayerPositions(graph, layerLists);
		InitializeData(graph, layerLists);
		// Conflicts are marked once, before any flip. The flags are indexed by Edge.Index, and
		// edges are only reordered or reversed, so the flags hold for all four passes.
		MarkTypeOneConflicts(layerLists, MapFactory.CreateEdgeMap(conflictFlag), dummyMap, layerPosition);

		initialiseArrays(graph, coords[0]);
		VerticalAlignment(graph, layerLists);
		HorizontalCompaction(graph, coords[0], layerLists);
		// Flipping again right after the pass restores the original left-to-right order for the
		// next pass.
		FlipEdges(layerLists);
		initialiseArrays(graph, coords[1]);
		VerticalAlignment(graph, layerLists);
		HorizontalCompaction(graph, coords[1], layerLists);
		FlipEdges(layerLists);
		// coords[1] was computed in the mirrored layering, so negating it brings it back into the
		// original frame.
		NegateCoordinates(coords[1]);
		RebuildLayers(layerLists);
		initialiseArrays(graph, coords[2]);
		VerticalAlignment(graph, layerLists);
		HorizontalCompaction(graph, coords[2], layerLists);
		FlipEdges(layerLists);
		initialiseArrays(graph, coords[3]);
		VerticalAlignment(graph, layerLists);
		HorizontalCompaction(graph, coords[3], layerLists);
		FlipEdges(layerLists);
		NegateCoordinates(coords[3]);
		// This second rebuild undoes the first, returning edge directions and layer order to what
		// the caller passed in.
		RebuildLayers(layerLists);
		AverageCoordinates(graph);
	}

	internal virtual void NegateCoordinates(double[] coords)
	{
		for (int i = 0; i < coords.Length; i++)
		{
			coords[i] = - coords[i];
		}
	}

	/// <summary>
	/// Mirrors the layering horizontally: reverses the node order of each layer and the
	/// edge order at each node and mirrors the edge ports.
	/// </summary>
	internal virtual void FlipEdges(NodeList[] layerLists)
	{
		for (int i = 0; i < layerLists.Length; i++)
		{
			NodeList currList = layerLists[i];
			currList.Reverse();
		}

		for (int i = 0; i < layerLists.Length; i++)
		{
			//node preceding the current node in the layer
			Node upperNode = null;
			//position of the current node in the layer
			int indx = 0;
			INodeCursor cursor = layerLists[i].Nodes();

			while (cursor.Ok)
			{
				Node node = cursor.Node;
				int curr = node.Index;

				layerPosition[curr] = indx;
				indx++;

				predecessor[curr] = (upperNode != null) ? upperNode.Index : - 1;
				successor[curr] = - 1;
				if (upperNode != null)
				{
					successor[upperNode.Index] = curr;
					// Example: a layer a, b, c where nodeDistance[a] is the a–b gap and
					// nodeDistance[b] is the b–c gap. After reversal the order is c, b, a.
					// Processing b sets nodeDistance[c] to the b–c gap, and processing a then sets
					// nodeDistance[b] to the a–b gap, so each node again holds the gap to its new
					// successor.
					nodeDistance[upperNode.Index] = nodeDistance[curr];
				}
				upperNode = node;

				// reverse the order of the in-edges
				int count = node.InDegree;
				if (count > 1)
				{
					Edge lastInEdge = node.LastInEdge;
					Edge inEdge = node.FirstInEdge;

					while (count > 1)
					{
						Edge inCurrEdge = inEdge;

						inEdge = inEdge.NextInEdge;
						// Each step moves the current first in-edge behind the original last one
						// while keeping its place at the source. For e1 e2 e3 this gives e2 e3 e1,
						// then e3 e2 e1, so count − 1 moves reverse the list.
						graph.ChangeEdge(inCurrEdge, inCurrEdge.NextOutEdge, lastInEdge, RelativePlacement.Before, RelativePlacement.After);
						count--;
					}
				}

				// reverse the order of the out-edges
				count = node.OutDegree;
				if (count > 1)
				{
					Edge lastOutEdge = node.LastOutEdge;
					Edge outEdge = node.FirstOutEdge;

					while (count > 1)
					{
						Edge outCurrEdge = outEdge;

						outEdge = outEdge.NextOutEdge;
						graph.ChangeEdge(outCurrEdge, lastOutEdge, outCurrEdge.NextInEdge, RelativePlacement.After, RelativePlacement.Before);
						count--;
					}
				}

				cursor.Next();
			}
		}

		IEdgeCursor edges = graph.CreateEdgeCursor();

		while (edges.Ok)
		{
			Edge currEdge = edges.Edge;
			Point2D sp = graph.GetSourcePoint(currEdge);
			// Negating the x of each port point mirrors the ports along with the node order.
			graph.SetSourcePoint(currEdge, new Point2D(- sp.X, sp.Y));
			Point2D tp = graph.GetTargetPoint(currEdge);
			graph.SetTargetPoint(currEdge, new Point2D(- tp.X, tp.Y));
			edges.Next();
		}
	}

	/// <summary>
	/// Turns the layering upside down: reverses all edges, swaps their ports
	/// and reverses the order of the layers.
	/// </summary>
	internal virtual void RebuildLayers(NodeList[] layerLists)
	{
		IEdgeCursor edges = graph.CreateEdgeCursor();

		while (edges.Ok)
		{
			Edge currEdge = edges.Edge;
			
			// Reversing swaps which node is source and which is target, so the port points are
			// swapped too and stay at the same nodes.
			graph.ReverseEdge(currEdge);
			Point2D p0 = graph.GetSourcePoint(currEdge);
			Point2D p1 = graph.GetTargetPoint(currEdge);

			graph.SetTargetPoint(currEdge, p0);
			graph.SetSourcePoint(currEdge, p1);
			edges.Next();
		}

		DoublyLinkedList layerBuffer = new DoublyLinkedList(layerLists);
		for (int i = 0; i < layerLists.Length; i++)
		{
			// RemoveLast takes the layers from the back, which reverses their order in place.
			layerLists[i] = (NodeList) layerBuffer.RemoveLast();
		}

		IComparer c1 = new PositionComparer(layerPosition, 6);
		IComparer c2 = new PositionComparer(layerPosition, 5);
		// Reversal turned in-edges into out-edges and back, so the edge order at each node is
		// rebuilt from the layer positions.
		graph.SortEdges(c1, c2);
	}

	protected virtual void InitializeData(Graph g, NodeList[] layerLists)
	{
		int numOfNodes = g.NodeCount;
		int numOfEdges = g.EdgeCount;

		//Generate variables in use and arrays
		layerPosition = new int[numOfNodes];
		predecessor = new int[numOfNodes];
		this.successor = new int[numOfNodes];
		this.root = new int[numOfNodes];
		this.align = new int[numOfNodes];
		this.sink = new int[numOfNodes];
		nodeWidth = new double[numOfNodes];
		this.nodeDistance = new double[numOfNodes];
		this.coords = (double[][]) NumericHelper.CreateArray(typeof (double), 4, numOfNodes);
		shift = new double[numOfNodes];
		this.targetPortOffset = new double[numOfNodes];
		this.sourcePortOffset = new double[numOfNodes];
		this.markflag = new bool[numOfNodes];
		// Indexed by Edge.Index.
		conflictFlag = new bool[numOfEdges];

		int i = 0;
		while (i < layerLists.Length)
		{
			INodeCursor listCursor = layerLists[i].Nodes();

			//node preceding the current node in the layer
			Node upperNode = null;
			//position of the current node in the layer
			int indx = 0;

			while (listCursor.Ok)
			{
				Node node = listCursor.Node;
				int curr = node.Index;

				layerPosition[curr] = indx;
				indx++;

				predecessor[curr] = (upperNode != null) ? upperNode.Index : - 1;
				successor[curr] = - 1;
				if (upperNode != null)
				{
					successor[upperNode.Index] = curr;
					// A node's gap is set only when its successor is reached, so the last node of
					// each layer keeps 0.
					nodeDistance[upperNode.Index] = GetDistanceToNextNode(upperNode);
				}

				nodeWidth[curr] = graph.GetWidth(node);
				upperNode = node;
				listCursor.Next();
			}

			i++;
		}

		// sort all edges
		IComparer c1 = new PortAssigner.PortOrderComparer(layerPosition, true);
		IComparer c2 = new PortAssigner.PortOrderComparer(layerPosition, false);
		// The edges at each node are ordered by the layer positions of their other ends, which
		// VerticalAlignment relies on when it counts along the in-edge list to find the median.
		g.SortEdges(c1, c2);
	}

	/// <summary> Resets the node positions to the values needed for this calculation</summary>
	protected virtual void initialiseArrays(Graph g, double[] x)
	{

		INodeCursor cursor = g.CreateNodeCursor();
		while (cursor.Ok)
		{
			Node node = cursor.Node;
			int currInd = node.Index;
			this.root[currInd] = currInd;
			this.align[currInd] = currInd;
			// double.MaxValue marks x as unplaced, and HorizontalCompaction and getGridCoords test
			// for it. In shift, the same value means no constraint yet.
			x[currInd] = double.MaxValue;
			this.sink[currInd] = currInd;
			this.shift[currInd] = double.MaxValue;
			markflag[currInd] = false;
			this.sourcePortOffset[currInd] = this.targetPortOffset[currInd] = 0;
			cursor.Next();
		}
	}

	/// <summary>Marks the edges that cross an inner segment between two dummy nodes.</summary>
	public static void MarkTypeOneConflicts(NodeList[] layerLists, IEdgeMap conflictMark, INodeMap dummyMap, int[] pos)
	{
		int lastLayerIndex = layerLists.Length;

		// Only layers 2 to Length − 2 are scanned, so with fewer than four layers nothing is
		// marked.
		for (int i = 2; i < lastLayerIndex - 1; i++)
		{
			int k0 = -1;
			int j = 0;
			int va = 0;

			INodeCursor upperNodes = layerLists[i].Nodes();
			INodeCursor lowerNodes = layerLists[i].Nodes();
			while (lowerNodes.Ok)
			{
				Node v1 = lowerNodes.Node;
				Node v2 = null;

				bool vatbFlag = false;

				// A node with a single in-edge whose two ends are both dummies lies on an inner
				// segment; vatbFlag records that.
				if (v1.InDegree == 1)
				{
					v2 = v1.FirstInEdge.Source;
					if (dummyMap.Get(v2) != null && dummyMap.Get(v1) != null)
						vatbFlag = true;
				}

				// A range closes at an inner segment or at the layer's last node. k1 is then the
				// upper end's position, or the previous layer's size, so no later source counts as
				// above the range.
				if (vatbFlag || va == layerLists[i].Count - 1)
				{
					int k1;

					if (vatbFlag)
						k1 = pos[v2.Index];
					else
						k1 = layerLists[i - 1].Count;

					while (j <= va)
					{
						Node u0 = upperNodes.Node;

						IEdgeCursor bridgeIterator = u0.CreateInEdgeCursor();
						while (bridgeIterator.Ok)
						{
							Edge currentEdge = bridgeIterator.Edge;

							int posStart = pos[currentEdge.Source.Index];
							// Edges whose source lies outside [k0, k1] are marked;
							// VerticalAlignment then never aligns along them.
							if (posStart < k0 || posStart > k1)
								conflictMark.SetBool(bridgeIterator.Edge, true);

							bridgeIterator.Next();
						}

						upperNodes.Next();
						j++;
					}

					// The next range starts at this inner segment's upper end.
					k0 = k1;
				}

				va++;
				lowerNodes.Next();
			}
		}
	}

	public virtual void VerticalAlignment(LayoutGraph g, NodeList[] layerLists)
	{

		// Layer 0 has no layer above it, so alignment starts at layer 1.
		for (int layer = 1; layer < layerLists.Length; layer++)
		{
			// q is the layer position of the last upper node used for an alignment in this layer.
			// Requiring a larger position keeps two alignments from crossing.
			int q = -1;

			for (LinkedNode cell = layerLists[layer].FirstCell; cell != null; cell = cell.Previous())
			{
				Node node = (Node) cell.Info;
				int nodeIndex = node.Index;	// current node

				int inDeg = node.InDegree;
				if (inDeg == 0)
					continue;

				// m and highIndex are the 1-based median in-edges. In-degree 3 gives 2 and 2;
				// in-degree 4 gives 2 and 3, so with an even degree the lower median is tried
				// first.
				int m = NumericHelper.ToInt(Math.Floor((inDeg + 1d) / 2d));
				int highIndex = NumericHelper.ToInt(Math.Ceiling((inDeg + 1d) / 2d));

				int readIndex = 1;
				Edge inEdge = node.FirstInEdge;
				while (readIndex < m)
				{
					readIndex++;
					inEdge = inEdge.NextInEdge;
				}

				bool aligned = false;
				while (readIndex <= highIndex && !aligned)
				{
					IEdgeLayout dummyEdge = graph.GetEdgeLayout(inEdge);
					Node nextNode = inEdge.Source;
					int nextNodeIndex = nextNode.Index;

					// A node joins a block only if it is not yet aligned (align still points to
					// itself), the edge is not marked as a conflict, and the upper node lies after
					// q.
					if (align[nodeIndex] == node.Index && !conflictFlag[inEdge.Index] && q < layerPosition[nextNodeIndex])
					{
						q = layerPosition[nextNodeIndex];
						// Links the upper node to this node and closes the cycle back to the
						// block's root, so following align from the root visits the block top to
						// bottom and returns.
						align[nextNodeIndex] = node.Index;
						root[nodeIndex] = root[nextNodeIndex];
						align[nodeIndex] = root[nodeIndex];
						aligned = true;

						this.sourcePortOffset[nextNodeIndex] = dummyEdge.SourcePoint.X;
						this.targetPortOffset[nodeIndex] = dummyEdge.TargetPoint.X;
					}

					inEdge = inEdge.NextInEdge;
					readIndex++;
				}
			}
		}
	}

	/// <summary>Calculate the horizontal coordinates.
	/// 
	/// x[v] is the x-coordinate stored for a node v
	/// root[v] is the root of the block containing v
	/// align[v] describes the alignment within a block
	/// (i.e. successor of v in the block it's aligned to)
	/// sink[r] is the class of the block with root r
	/// shift[s] indicates how to shift a class
	/// relative to another class
	/// </summary>
	protected virtual void HorizontalCompaction(LayoutGraph g, double[] x, NodeList[] layerLists)
	{

		// Every still-unplaced block root is placed here. getGridCoords also places predecessor
		// blocks on demand, so this scan only decides where each placement starts.
		for (int i = layerLists.Length - 1; i >= 0; i--)
		{
			NodeList currList = layerLists[i];

			LinkedNode cells = currList.FirstCell;
			for (; cells != null; cells = cells.Previous())
			{
				int cur = ((Node)cells.Info).Index;

				if (this.root[cur] != cur)
					continue;

				if (x[cur] != double.MaxValue)
					continue;

				getGridCoords(cur, x);
			}
		}

		for (int i = 0; i < layerLists.Length; i++)
		{
			INodeCursor firstNodes = layerLists[i].Nodes();
			if (!firstNodes.Ok)
				continue;

			Node first = firstNodes.Node;
			int cur = first.Index;

			// A shift search starts only at the first node of a layer whose block is the sink of
			// its class; markflag keeps a class from being searched twice.
			if (this.sink[this.root[cur]] != cur)
				continue;

			if (this.markflag[cur])
				continue;

			this.markflag[cur] = true;
			createHorizontalLayout(cur, x);
		}

		INodeCursor gridcoords = g.CreateNodeCursor();
		while (gridcoords.Ok)
		{
			Node node = gridcoords.Node;
			int curr = node.Index;

			// Each node moves by its class's shift. MaxValue means no constraint was found, and
			// the class stays where it is.
			double currShift = this.shift[this.sink[this.root[curr]]];

			if (currShift < double.MaxValue)
			{
				x[curr] += currShift;
			}

			gridcoords.Next();
		}
	}

	// PLACES THE BLOCK OF THE GIVEN ROOT, PLACING THE BLOCKS OF ITS PREDECESSORS FIRST
	private void getGridCoords(int blockRoot, double[] x)
	{
		// Uses an explicit stack of PlacementFrame states instead of recursion, so long chains of
		// predecessor blocks are placed without deepening the call stack.
		zaldaNia.jalsaTro.Util.IList strut = new FrameList(50);
		strut.Add(new PlacementFrame(blockRoot));

		while (!strut.Empty)
		{
			PlacementFrame frame = (PlacementFrame) strut.Get(strut.Count - 1);
			// State 0 starts the root at 0. States 1 and 4 walk the block through align and track
			// the current member's port offset from the root. State 2 pushes the predecessor's
			// block if it is unplaced, state 3 places the root against the predecessor, and state
			// 5 sets the member coordinates.
			switch (frame.state)
			{
				case 0:
				{
					x[frame.node] = 0;
					frame.offset = 0;
					frame.first = true;
					frame.current = frame.node;
					frame.state = 1;
					break;
				}

				case 1:
				{
					if (frame.current != frame.node)
						frame.offset = frame.offset - targetPortOffset[frame.current];

					if (layerPosition[frame.current] > 0)
						frame.state = 2;
					else
						frame.state = 4;
					break;
				}

				case 2:
				{
					frame.predecessor = predecessor[frame.current];
					frame.predecessorRoot = root[frame.predecessor];

					if (x[frame.predecessorRoot] == double.MaxValue)
					{
						// the block of the predecessor has to be placed first
						strut.Add(new PlacementFrame(frame.predecessorRoot));
					}

					// Once the pushed frame finishes and is popped, this frame resumes in state 3
					// with the predecessor's block already placed.
					frame.state = 3;
					break;
				}

				case 3:
				{
					int predRoot = frame.predecessorRoot;
					int v = frame.node;
					int pred = frame.predecessor;

					// A block that is still its own sink joins its predecessor's class.
					if (sink[v] == v)
						sink[v] = sink[predRoot];

					if (sink[v] == sink[predRoot])
					{
						// Example: x[pred] 10, widths 20 and 30, nodeDistance[pred] 5 and offset 0
						// give 10 + 25 + 5 = 40. Subtracting offset turns the member's position
						// into the root's, and the root takes the largest value over its members.
						double positioncalc = x[pred] + 0.5 * (nodeWidth[pred] + nodeWidth[frame.current]) + nodeDistance[pred] - frame.offset;

						if (frame.first)
						{
							x[v] = positioncalc;
							frame.first = false;
						}
						else
							x[v] = Math.Max(x[v], positioncalc);
					}

					frame.state = 4;
					break;
				}

				case 4:
				{
					// offset sums source minus target port offsets down the block, giving each
					// member's x relative to the root.
					frame.offset = frame.offset + sourcePortOffset[frame.current];
					frame.current = align[frame.current];

					if (frame.current == frame.node)
						frame.state = 5;
					else
						frame.state = 1;
					break;
				}

				case 5:
				{
					// assign the coordinates of all block members relative to the root
					int v = frame.node;
					double delta = 0;
					int w = v;
					do
					{
						if (w != v)
							delta -= targetPortOffset[w];

						// Example: a root at 40 with sourcePortOffset 3, and a next member with
						// targetPortOffset −2, gives delta 5, so that member is placed at 45.
						x[w] = x[v] + delta;
						delta += sourcePortOffset[w];
						w = align[w];
					}
					while (w != v);

					frame.state = -1;
					strut.Remove(strut.Count - 1);
					break;
				}

				default:
				{
					strut.Remove(strut.Count - 1);
					break;
				}

			}
		}
	}

	// DETERMINES THE SHIFTS BETWEEN NEIGHBOURING CLASSES
	private void createHorizontalLayout(int startRoot, double[] x)
	{
		// Walks every block of a class along align and checks each member's right neighbour in its
		// layer.
		FrameList strut = new FrameList();
		strut.Add(new SearchFrame(startRoot));

		while (strut.Count > 0)
		{
			SearchFrame frame = (SearchFrame) strut.Get(strut.Count - 1);
			int current = frame.current;
			int start = frame.start;

			frame.current = this.align[current];

			// The frame is popped once its walk wraps back to the start, but the current member is
			// still handled below.
			if (frame.current == start)
				strut.Remove(strut.Count - 1);

			int neighbour = this.successor[current];
			if (neighbour < 0)
				continue;

			int neighbourSink = this.sink[this.root[neighbour]];

			// A neighbour in the same class adds its block to the walk unless that block was
			// already visited.
			if (neighbourSink == this.sink[start])
			{
				int neighbourRoot = this.root[neighbour];
				if (this.markflag[neighbourRoot])
					continue;

				this.markflag[neighbourRoot] = true;
				strut.Add(new SearchFrame(neighbourRoot));
				continue;
			}

			// Free room between the two nodes. Example: x[neighbour] 100, x[current] 40,
			// nodeDistance 10 and widths 20 and 40 give 100 − 40 − 10 − 30 = 20. The class keeps
			// the smallest such value.
			double minSepTotal = x[neighbour] - x[current] - this.nodeDistance[current] - 0.5 * (nodeWidth[current] + nodeWidth[neighbour]);

			// A shift already found for the neighbour's class is added, since that class will move
			// by it.
			if (this.shift[neighbourSink] != double.MaxValue)
				minSepTotal += this.shift[neighbourSink];

			this.shift[this.sink[start]] = Math.Min(this.shift[this.sink[start]], minSepTotal);
		}
	}

	protected virtual void AverageCoordinates(LayoutGraph g)
	{
		double[] tempCoords = new double[4];
		double[] sum = new double[4];

		INodeCursor nc = g.CreateNodeCursor();
		while (nc.Ok)
		{
			Node v = nc.Node;
			int curr = v.Index;
			sum[0] += this.coords[0][curr];
			sum[1] += this.coords[1][curr];
			sum[2] += this.coords[2][curr];
			sum[3] += this.coords[3][curr];
			nc.Next();
		}

		// Each mean is taken over all g.N nodes, which centres each of the four layouts on 0.
		sum[0] /= g.N;
		sum[1] /= g.N;
		sum[2] /= g.N;
		sum[3] /= g.N;

		nc = g.CreateNodeCursor();
		while (nc.Ok)
		{
			Node v = nc.Node;
			int curr = v.Index;
			Point2D p = g.GetCenter(v);

			tempCoords[0] = this.coords[0][curr] - sum[0];
			tempCoords[1] = this.coords[1][curr] - sum[1];
			tempCoords[2] = this.coords[2][curr] - sum[2];
			tempCoords[3] = this.coords[3][curr] - sum[3];

			VectorNormalizer.Sort(tempCoords);

			// Entries 1 and 2 are the middle two after ordering. Example: centred values 10, −4, 2
			// and 6 order to −4, 2, 6, 10, and the node gets (2 + 6) / 2 = 4.
			double medianCoord = (tempCoords[1] + tempCoords[2]) / 2;
			g.SetCenter(v, new Point2D(medianCoord, p.Y));

			nc.Next();
		}
	}

	#region IDisposable implementation

	/// <summary>
	/// Drops all per-node arrays.
	/// </summary>
	protected override void Dispose()
	{
		base.Dispose();
		layerPosition = null;
		predecessor = null;
		nodeWidth = null;
		nodeDistance = null;
		successor = null;
		conflictFlag = null;
		root = null;
		align = null;
		coords = null;
		shift = null;
		sink = null;
		markflag = null;
		sourcePortOffset = null;
		targetPortOffset = null;
	}

	#endregion

	/// <summary>
	/// One level of the iterative placement in getGridCoords. predecessor and predecessorRoot carry
	/// values from state 2 to state 3 across a nested frame.
	/// </summary>
	private sealed class PlacementFrame
	{
		internal readonly int node;
		internal sbyte state;
		internal int current;
		internal double offset;
		/// <summary>
		/// True until the root gets its first candidate position in state 3.
		/// </summary>
		internal bool first;
		internal int predecessor;
		internal int predecessorRoot;

		internal PlacementFrame(int node)
		{
			this.node = node;
		}
	}

	/// <summary>
	/// One block walk in createHorizontalLayout; current advances along align from start.
	/// </summary>
	private class SearchFrame
	{
		internal readonly int start;
		internal int current;

		internal SearchFrame(int start)
		{
			this.start = start;
			this.current = start;
		}
	}
}

}
