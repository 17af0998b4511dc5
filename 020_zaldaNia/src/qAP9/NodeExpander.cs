/*
 * Expands each node of graph into one compaction node or four corner nodes, gives every edge a
 * port node at its source, and links corners and ports around each node with paired edges, side by
 * side. It copies edge attributes and constraints into a uV02 over a new compaction graph. Build
 * must run first: it fills nodeCorners, edgeSourceNodes, edgeTargetNodes and edgeOffsets, adds
 * size and port placement constraints, and collects the faces of expanded nodes. ApplyCoordinates
 * then takes grid positions for the compaction nodes, scales them by gridDistance, writes node
 * boxes and edge ends into the layout, and hands those maps back to the graph. The nested
 * PortDistribution, PortGroup and PortEntry add dummy slots for grouped ports and turn their
 * offsets into bounds on each group's master edge, while ICorners lets single and rectangle nodes
 * be handled alike.
 */
namespace qAP9
{
	internal class NodeExpander
	{
		/// <summary>
		/// When set, SplitSideEdges takes a side's middle edge from the centre of its edge list,
		/// and DistributePorts adds half a spacing to each shift when no middle edge was found.
		/// </summary>
		private bool useMiddleEdge;
		/// <summary>
		/// No code in the class assigns this, so every segment built with it gets weight 0.
		/// </summary>
		private static int defaultEdgeWeight;
		protected zaldaNia.Algorithms.Graph graph;
		protected mV0i representation;
		protected wVT6 nodeModel;
		protected zaldaNia.Algorithms.Graph compactionGraph;
		protected uV02 compactionRepresentation;
		/// <summary>
		/// Faces of the compaction representation found through the stored segment edge of each
		/// expanded node; filled near the end of Build.
		/// </summary>
		protected qqOh nodeFaces;
		/// <summary>
		/// Grid step; must be at least 1, and ApplyCoordinates and the offset conversions multiply
		/// or divide by it.
		/// </summary>
		protected int gridDistance;
		private readonly jVb7 portGroups;
		private bool fixCollapsedEdges;
		/// <summary>
		/// Maps each original node to its ICorners: a SingleCorner for nodes the model does not
		/// expand, otherwise four separate corner nodes.
		/// </summary>
		protected NqCc nodeCorners;
		/// <summary>
		/// Maps each original edge to the compaction node at its source end; CreatePortNodes fills
		/// it, and the side walk, the constraint code and ApplyCoordinates read it.
		/// </summary>
		protected XqXT edgeSourceNodes;
		/// <summary>
		/// Target-end counterpart: for each edge, the source port node of its reverse edge.
		/// </summary>
		protected XqXT edgeTargetNodes;
		/// <summary>
		/// Per-edge shift of the port along its side, in subdivision units; DistributePorts writes
		/// it and ApplyCoordinates converts it to layout units.
		/// </summary>
		protected XqXT edgeOffsets;
		/// <summary>
		/// Overwritten in the constructor by the node model's gg(); when false, ApplyCoordinates
		/// keeps node sizes and snaps edge ends to node borders.
		/// </summary>
		protected bool resizeNodes = true;

		/// <summary>
		/// gridDistance and portGroups are assigned before CreateNodeModel because models 0, 1 and
		/// 2 take them as arguments; a grid distance below 1 or an unknown model type throws
		/// ArgumentException.
		/// </summary>
		public NodeExpander(mV0i representation, short nodeModelType, int gridDistance, jVb7 portGroups)
		{
			graph = representation.a();
			this.representation = representation;
			this.gridDistance = gridDistance;
			this.portGroups = portGroups;
			if (this.gridDistance < 1)
			{
				throw new System.ArgumentException("Invalid grid distance !");
			}
			nodeModel = CreateNodeModel(nodeModelType);
			if (nodeModel == null)
			{
				throw new System.ArgumentException("Invalid node model !");
			}
			resizeNodes = nodeModel.gg();
		}

		internal virtual bool GetUseMiddleEdge()
		{
			return useMiddleEdge;
		}

		internal virtual void SetUseMiddleEdge(bool value)
		{
			useMiddleEdge = value;
		}

		/// <summary>
		/// Maps the type code to a node model; any code outside 0 to 4 yields null, which the
		/// constructor rejects.
		/// </summary>
		protected virtual wVT6 CreateNodeModel(short type)
		{
			switch (type)
			{
				case 4:
					return new EVEv();
				case 2:
					return new wVTU(gridDistance);
				case 3:
					return new tV0G();
				case 1:
					return new DVvU(gridDistance, portGroups);
				case 0:
					return new DVEE(gridDistance, portGroups);
			}
			return null;
		}

		public virtual bool FixCollapsedEdges
		{
			get
			{
				return fixCollapsedEdges;
			}
			set
			{
				fixCollapsedEdges = value;
			}
		}

		public virtual uV02 CompactionRepresentation
		{
			get
			{
				return compactionRepresentation;
			}
		}

		public virtual qqOh NodeFaces
		{
			get
			{
				return nodeFaces;
			}
		}

		/// <summary>
		/// Order matters: corners must exist before CreatePortNodes, because CreatePortNode reuses
		/// the single node of unexpanded sources, and before TransferConstraints, which rewrites
		/// constraints onto corners; port nodes must exist before the side walk links them; faces
		/// must exist before directions are normalized and node faces are collected.
		/// </summary>
		public virtual void Build()
		{
			// Runs ahead of every other use of nodeModel in Build.
			nodeModel.gf(representation);
			NqCc nodeEdges = graph.IjbT();
			// Its compaction counterpart later selects the face passed to
			// compactionRepresentation.a.
			zaldaNia.Algorithms.Edge referenceEdge = representation.d().b().SjnK;
			// Cost of every border segment edge; the compaction edges for original edges get cost
			// 1 below.
			double segmentCost = 30d;
			// Links each original edge to its compaction edge, for pairing reverses, selecting the
			// reference face and finding group master edges; handed back to the graph at the end.
			XqXT edgeMap = graph.Cjb0();
			compactionGraph = new zaldaNia.Algorithms.Graph();
			compactionRepresentation = new uV02(compactionGraph);
			nodeCorners = graph.IjbT();
			CreateCornerNodes();
			edgeSourceNodes = graph.Cjb0();
			edgeTargetNodes = graph.Cjb0();
			CreatePortNodes();
			TransferConstraints(representation, (mV0i) compactionRepresentation);
			// Indexed by edge.nAyb(); an edge whose entry is true has its compaction edge passed
			// to compactionRepresentation.b.
			bool[] edgeFlags = representation.DjeX();
			gqJh nodes = graph.Vjbm();
			while (nodes.vj5N())
			{
				fqJR nodeEdgeCursor = null;
				rAp6 node = nodes.qjnJ;
				// The order TopLeft, TopRight, BottomRight, BottomLeft means side s runs from
				// corners[s] to corners[s + 1], and side 3 closes back to corners[0].
				rAp6[] corners = new rAp6[4];
				NodeExpander.ICorners nodeCornerSet = (NodeExpander.ICorners) nodeCorners.Get(node);
				corners[0] = nodeCornerSet.TopLeft();
				corners[1] = nodeCornerSet.TopRight();
				corners[2] = nodeCornerSet.BottomRight();
				corners[3] = nodeCornerSet.BottomLeft();
				// GetStartEdge returns the first edge on the lowest used side, so the walk meets
				// the sides in order 0 to 3; it is null for nodes without edges, which keeps
				// onSide false and leaves only the corner-to-corner segments.
				zaldaNia.Algorithms.Edge startEdge = GetStartEdge(node);
				if (startEdge != null)
				{
					nodeEdgeCursor = node.BApE(startEdge);
				}
				zaldaNia.Algorithms.Edge edge = startEdge;
				for (int side = 0; side < 4; side++)
				{
					bool onSide = startEdge != null;
					rAp6 previous = corners[side];
					int weight = defaultEdgeWeight;
					while (onSide)
					{
						// The walk leaves this side at the first edge on another side; that edge
						// stays current and starts the next side.
						if (representation.sj2T(edge) != side)
						{
							onSide = false;
							continue;
						}
						rAp6 sourceNode = (rAp6) edgeSourceNodes.Get(edge);
						rAp6 targetNode = (rAp6) edgeTargetNodes.Get(edge);
						// Joins the previous border node to this edge's port; for a SingleCorner
						// node both are the same node, and ConnectSegment returns null.
						zaldaNia.Algorithms.Edge segment = ConnectSegment(node, previous, sourceNode, side, segmentCost, weight);
						// The last segment stored here for the node is used after faces exist, to
						// add the face that contains it to nodeFaces.
						nodeEdges.Set(node, segment);
						// The port node becomes the start of the next segment, so the border
						// chains corner, port, port, and on to the next corner.
						previous = (rAp6) edgeSourceNodes.Get(edge);
						// The compaction edge for the original edge runs between its source and
						// target port nodes and takes over its attributes below.
						zaldaNia.Algorithms.Edge compactionEdge = compactionGraph.fjbV(sourceNode, targetNode);
						if (edgeFlags[edge.nAyb()])
						{
							compactionRepresentation.b(compactionEdge);
						}
						compactionRepresentation.a(compactionEdge, representation.BjeZ(edge));
						compactionRepresentation.b(compactionEdge, 1d);
						// With GjMK(edge) the value is representation.l(edge) raised to at least 1
						// (0 becomes 1); otherwise it is 1.
						if (representation.GjMK(edge))
						{
							compactionRepresentation.b(compactionEdge, System.Math.Max(representation.l(edge), 1));
						}
						else
						{
							compactionRepresentation.b(compactionEdge, 1);
						}
						compactionRepresentation.c(compactionEdge, representation.NjeW(edge));
						compactionRepresentation.f(compactionEdge, representation.DjeX(edge));
						edgeMap.Set(edge, compactionEdge);
						nodeEdgeCursor.qjnW();
						edge = nodeEdgeCursor.SjnK;
						// Stops once the cyclic cursor is back at startEdge. Later sides then see
						// startEdge, whose side is the lowest, and go straight to their corner
						// segment.
						onSide = edge != startEdge;
					}
					// Closes the side from its last port, or from its start corner when it has no
					// ports, to the next corner.
					if (side != 3)
					{
						ConnectSegment(node, previous, corners[side + 1], side, segmentCost, defaultEdgeWeight);
					}
					else
					{
						ConnectSegment(node, previous, corners[0], 3, segmentCost, defaultEdgeWeight);
					}
				}
				nodes.fj57();
			}
			// Pairs each compaction edge with the one for its reverse; the mApJ comparison makes
			// this run once per pair, and never when both values are equal.
			fqJR edges = graph.Cjbp();
			while (edges.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				if (edge.Target.mApJ() < edge.Source.mApJ())
				{
					zaldaNia.Algorithms.Edge reverse = representation.c(edge);
					compactionRepresentation.a((zaldaNia.Algorithms.Edge) edgeMap.Get(edge), (zaldaNia.Algorithms.Edge) edgeMap.Get(reverse));
				}
				edges.fj57();
			}
			// Vjew builds the faces; NormalizeFaceDirections and the face lookups below depend on
			// them.
			compactionRepresentation.Vjew();
			NormalizeFaceDirections();
			zaldaNia.Algorithms.Edge referenceCompactionEdge = (zaldaNia.Algorithms.Edge) edgeMap.Get(referenceEdge);
			compactionRepresentation.a(compactionRepresentation.d(referenceCompactionEdge));
			nodeFaces = new qqOh();
			gqJh faceNodes = graph.Vjbm();
			while (faceNodes.vj5N())
			{
				rAp6 node = faceNodes.qjnJ;
				// Only expanded nodes contribute, each with the face containing its stored segment
				// edge.
				if (nodeModel.Yjo0(node))
				{
					zaldaNia.Algorithms.Edge nodeEdge = (zaldaNia.Algorithms.Edge) nodeEdges.Get(node);
					VVY4 face = compactionRepresentation.d(nodeEdge);
					nodeFaces.Add(face);
				}
				faceNodes.fj57();
			}
			AddNodeSizeConstraints();
			fqJR compactionEdges = compactionGraph.Cjbp();
			// Compaction edges whose two ends both satisfy sj2T, and which are not GjMK, get their
			// int value set to 0.
			while (compactionEdges.vj5N())
			{
				zaldaNia.Algorithms.Edge compactionEdge = compactionEdges.SjnK;
				if (compactionRepresentation.sj2T(compactionEdge.Source) && compactionRepresentation.sj2T(compactionEdge.Target) && !compactionRepresentation.GjMK(compactionEdge))
				{
					compactionRepresentation.b(compactionEdge, 0);
				}
				compactionEdges.fj57();
			}
			// Every original edge starts at offset 0, so edges that DistributePorts never touches
			// read as unshifted in ApplyCoordinates.
			edgeOffsets = graph.Cjb0();
			fqJR offsetEdges = graph.Cjbp();
			while (offsetEdges.vj5N())
			{
				edgeOffsets.SetDouble(offsetEdges.SjnK, 0d);
				offsetEdges.fj57();
			}
			AddPortConstraints(edgeMap);
			// edgeMap and nodeEdges are needed only inside Build and are handed back through Fjbv
			// and Djb6.
			graph.Fjbv(edgeMap);
			graph.Djb6(nodeEdges);
		}

		/// <summary>
		/// Copies every constraint of source into target after moving its endpoints onto corner
		/// nodes.
		/// </summary>
		private void TransferConstraints(mV0i source, mV0i target)
		{
			WVYw cursor;
			for (cursor = source.l(); cursor.vj5N(); )
			{
				uVez constraint = (uVez) cursor.sj55;
				target.a(TransferConstraint(constraint));
				cursor.fj57();
			}
		}

		/// <summary>
		/// QVef maps to source BottomLeft and target TopLeft, rVe8 to source TopLeft and target
		/// BottomLeft, pVeI to source TopRight and target TopLeft, and any other direction to
		/// source TopLeft and target TopRight; c(), d() and the direction carry over unchanged, and
		/// for SingleCorner nodes every corner is the same node.
		/// </summary>
		private uVez TransferConstraint(uVez constraint)
		{
			rAp6 source = constraint.a();
			rAp6 target = constraint.b();
			uVez result;
			NodeExpander.ICorners sourceCorners = (NodeExpander.ICorners) nodeCorners.Get(source);
			NodeExpander.ICorners targetCorners = (NodeExpander.ICorners) nodeCorners.Get(target);
			VVeD direction = constraint.e();
			if (direction == VVeD.QVef)
			{
				result = new uVez(sourceCorners.BottomLeft(), targetCorners.TopLeft(), constraint.c(), constraint.d(), direction);
			}
			else if (direction == VVeD.rVe8)
			{
				result = new uVez(sourceCorners.TopLeft(), targetCorners.BottomLeft(), constraint.c(), constraint.d(), direction);
			}
			else
			{
				result = direction != VVeD.pVeI ? new uVez(sourceCorners.TopLeft(), targetCorners.TopRight(), constraint.c(), constraint.d(), direction) : new uVez(sourceCorners.TopRight(), targetCorners.TopLeft(), constraint.c(), constraint.d(), direction);
			}
			return result;
		}

		/// <summary>
		/// Models whose gjoE is true get ports spread along each side by DistributePorts; the
		/// others only get an order chain between neighbouring ports.
		/// </summary>
		protected virtual void AddPortConstraints(XqXT edgeMap)
		{
			if (nodeModel.gjoE())
			{
				AddPortDistributionConstraints(edgeMap);
			}
			else
			{
				AddPortOrderConstraints();
			}
		}

		/// <summary>
		/// Unexpanded nodes get one compaction node with flags taken from representation (f when
		/// Vjew or e holds, i when sj2T holds); expanded nodes get four corners, each marked with
		/// b.
		/// </summary>
		private void CreateCornerNodes()
		{
			gqJh nodes;
			nodes = graph.Vjbm();
			while (nodes.vj5N())
			{
				rAp6 node;
				node = nodes.qjnJ;
				if (!nodeModel.Yjo0(node))
				{
					rAp6 single = compactionGraph.tjbA();
					if (representation.Vjew(node))
					{
						compactionRepresentation.f(single);
					}
					if (representation.sj2T(node))
					{
						compactionRepresentation.i(single);
					}
					if (representation.e(node))
					{
						compactionRepresentation.f(single);
					}
					nodeCorners.Set(node, new NodeExpander.SingleCorner(single));
					// The loop advances here because continue skips the advance at its end.
					nodes.fj57();
					continue;
				}
				NodeExpander.RectangleCorners rectangle = new NodeExpander.RectangleCorners();
				rAp6 topLeft = compactionGraph.tjbA();
				compactionRepresentation.b(topLeft);
				rectangle.SetTopLeft(topLeft);
				rAp6 topRight = compactionGraph.tjbA();
				compactionRepresentation.b(topRight);
				rectangle.SetTopRight(topRight);
				rAp6 bottomRight = compactionGraph.tjbA();
				compactionRepresentation.b(bottomRight);
				rectangle.SetBottomRight(bottomRight);
				rAp6 bottomLeft = compactionGraph.tjbA();
				compactionRepresentation.b(bottomLeft);
				rectangle.SetBottomLeft(bottomLeft);
				nodeCorners.Set(node, rectangle);
				nodes.fj57();
			}
		}

		/// <summary>
		/// Returns null when XApW is 0. When edges lie on more than one side, it returns the first
		/// edge on the lowest side that follows an edge on another side: with sides 0, 0, 2, 1, 0
		/// around the node, minSide is 0, the first loop stops past the side-2 edge, and the second
		/// skips the side-1 edge and returns the fifth edge.
		/// </summary>
		protected virtual zaldaNia.Algorithms.Edge GetStartEdge(rAp6 node)
		{
			if (node.XApW() == 0)
			{
				return null;
			}
			short[] usedSides = new short[4];
			int minSide = 4;
			zaldaNia.Algorithms.Edge edge = null;
			fqJR cursor = node.BApE(null);
			while (cursor.vj5N())
			{
				edge = cursor.SjnK;
				int side = representation.sj2T(edge);
				usedSides[side] = 1;
				if (side < minSide)
				{
					minSide = side;
				}
				cursor.fj57();
			}
			bool searching;
			// A sum of exactly 1 means one side only, with no boundary to search for.
			if (usedSides[0] + usedSides[1] + usedSides[2] + usedSides[3] != 1)
			{
				fqJR sideCursor = node.BApE(null);
				searching = true;
				while (searching)
				{
					edge = sideCursor.SjnK;
					if (representation.sj2T(edge) != minSide)
					{
						searching = false;
					}
					sideCursor.qjnW();
				}
				searching = true;
				while (searching)
				{
					edge = sideCursor.SjnK;
					if (representation.sj2T(edge) == minSide)
					{
						searching = false;
					}
					sideCursor.qjnW();
				}
				return edge;
			}
			// With a single side, the edge whose representation.Vjew value is 4 is returned
			// instead.
			searching = true;
			fqJR markedCursor = node.BApE(null);
			while (searching)
			{
				edge = markedCursor.SjnK;
				if (representation.Vjew(edge) == 4)
				{
					searching = false;
				}
				markedCursor.qjnW();
			}
			return edge;
		}

		/// <summary>
		/// Adds a forward edge from-to and a backward edge to-from, labelled with the two
		/// directions derived from side, gives both the cost and the weight, and pairs them. It
		/// returns the backward edge, or null without adding anything when from and to are the same
		/// node.
		/// </summary>
		private zaldaNia.Algorithms.Edge ConnectSegment(rAp6 node, rAp6 from, rAp6 to, int side, double cost, int weight)
		{
			if (from.Equals((object) to))
			{
				return null;
			}
			VVeD forward = VVeD.a(side).a();
			VVeD backward = VVeD.a(side).b();
			zaldaNia.Algorithms.Edge forwardEdge = compactionGraph.fjbV(from, to);
			compactionRepresentation.a(forwardEdge, forward.ToString());
			compactionRepresentation.b(forwardEdge, cost);
			compactionRepresentation.b(forwardEdge, weight);
			fqJR cursor;
			cursor = to.BApE(null);
			zaldaNia.Algorithms.Edge backwardEdge;
			// When to already has edges, the backward edge goes in through the positional fjbV
			// overload, placed relative to an edge taken from to's cursor.
			if (cursor.vj5N())
			{
				cursor.fj57();
				zaldaNia.Algorithms.Edge reference = cursor.SjnK;
				backwardEdge = compactionGraph.fjbV(to, reference, from, null, WhRH.After, WhRH.Before);
			}
			else
			{
				backwardEdge = compactionGraph.fjbV(to, from);
			}
			compactionRepresentation.a(backwardEdge, backward.ToString());
			compactionRepresentation.b(backwardEdge, cost);
			compactionRepresentation.b(backwardEdge, weight);
			compactionRepresentation.a(forwardEdge, backwardEdge);
			return backwardEdge;
		}

		/// <summary>
		/// Walks each node's edges from GetStartEdge, advancing with representation.b().p, and
		/// gives each of the edges counted per side by representation.l(node) a port node; the
		/// counts are used up side 0 to 3 from the start edge. Each edge's target port is then the
		/// source port of its reverse, so both directions share the same two nodes, swapped.
		/// </summary>
		private void CreatePortNodes()
		{
			gqJh nodes;
			nodes = graph.Vjbm();
			while (nodes.vj5N())
			{
				rAp6 node;
				int[] sideCounts;
				zaldaNia.Algorithms.Edge edge;
				node = nodes.qjnJ;
				sideCounts = representation.l(node);
				edge = GetStartEdge(node);
				for (int side = 0; side < 4; side++)
				{
					for (int i = 0; i < sideCounts[side]; i++)
					{
						rAp6 portNode = CreatePortNode(edge);
						edgeSourceNodes.Set(edge, portNode);
						edge = representation.b().p(edge);
					}
				}
				nodes.fj57();
			}
			fqJR edges = graph.Cjbp();
			while (edges.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				zaldaNia.Algorithms.Edge reverse = representation.c(edge);
				edgeTargetNodes.Set(edge, edgeSourceNodes.Get(reverse));
				edgeTargetNodes.Set(reverse, edgeSourceNodes.Get(edge));
				edges.fj57();
			}
		}

		/// <summary>
		/// Unexpanded sources share their one compaction node for every port; expanded sources get
		/// a new node marked with BjeZ.
		/// </summary>
		private rAp6 CreatePortNode(zaldaNia.Algorithms.Edge edge)
		{
			if (!nodeModel.Yjo0(edge.Source))
			{
				return ((NodeExpander.ICorners) nodeCorners.Get(edge.Source)).TopLeft();
			}
			rAp6 portNode;
			portNode = compactionGraph.tjbA();
			compactionRepresentation.BjeZ(portNode);
			return portNode;
		}

		/// <summary>
		/// For each expanded node, adds two constraints from TopLeft to BottomRight: one in pVeI
		/// with rjo6(node), one in QVef with Yjov(node), each with weight 0 when MjoB(node) holds
		/// and 1 otherwise.
		/// </summary>
		private void AddNodeSizeConstraints()
		{
			gqJh nodes;
			nodes = graph.Vjbm();
			while (nodes.vj5N())
			{
				rAp6 node;
				node = nodes.qjnJ;
				if (nodeModel.Yjo0(node))
				{
					NodeExpander.ICorners corners = (NodeExpander.ICorners) nodeCorners.Get(node);
					rAp6 topLeft = corners.TopLeft(), bottomRight = corners.BottomRight();
					int weight = nodeModel.MjoB(node) ? 0 : 1;
					uVez widthConstraint = new uVez(topLeft, bottomRight, nodeModel.rjo6(node), weight, VVeD.pVeI);
					compactionRepresentation.a(widthConstraint);
					uVez heightConstraint = new uVez(topLeft, bottomRight, nodeModel.Yjov(node), weight, VVeD.QVef);
					compactionRepresentation.a(heightConstraint);
				}
				nodes.fj57();
			}
		}

		/// <summary>
		/// For each face, sets each edge's direction to VVeD.a(current minus previous).f(), where
		/// current comes from sj2T and previous from Kj26(previous).c().f(). previous starts on the
		/// first edge the cursor shows, the cursor then moves one step, and the do-while stops on
		/// its return to that second edge, so every edge of the face is handled once with its
		/// predecessor.
		/// </summary>
		private void NormalizeFaceDirections()
		{
			FVuA faces;
			faces = compactionRepresentation.c();
			while (faces.vj5N())
			{
				fqJR cursor = faces.eu().b();
				zaldaNia.Algorithms.Edge previous = cursor.SjnK;
				cursor.fj57();
				zaldaNia.Algorithms.Edge first = cursor.SjnK;
				do
				{
					zaldaNia.Algorithms.Edge current = cursor.SjnK;
					int previousDirection = compactionRepresentation.Kj26(previous).c().f();
					int direction = compactionRepresentation.sj2T(current);
					compactionRepresentation.a(current, VVeD.a(direction - previousDirection).f());
					previous = current;
					cursor.qjnW();
				}
				while (cursor.SjnK != first);
				faces.fj57();
			}
		}

		/// <summary>
		/// For each expanded node and each side that has edges, orders the side's ports as before,
		/// middle, after and chains consecutive source port nodes with constraints of value 1 and
		/// weight 1. The direction is VVeD.a('&gt;') where direction.e() holds and VVeD.a('_')
		/// otherwise.
		/// </summary>
		private void AddPortOrderConstraints()
		{
			gqJh nodes;
			nodes = graph.Vjbm();
			while (nodes.vj5N())
			{
				rAp6 node;
				node = nodes.qjnJ;
				if (!nodeModel.Yjo0(node))
				{
					nodes.fj57();
					continue;
				}
				int[][] counts;
				counts = representation.GjMK(node);
				for (int side = 0; side < 4; side++)
				{
					VVeD direction = VVeD.a(side);
					int[] sideCounts = counts[side];
					// SplitSideEdges treats the sum of the three counts as the number of edges on
					// the side, so a zero sum skips the side.
					if (sideCounts[0] + sideCounts[1] + sideCounts[2] == 0)
					{
						continue;
					}
					Phhn before = new Phhn(), after = new Phhn();
					zaldaNia.Algorithms.Edge middle = SplitSideEdges(node, direction, before, after, sideCounts);
					Phhn ordered = new Phhn();
					ordered.LqOu(before.thhs());
					ordered.Add(middle);
					ordered.LqOu(after.thhs());
					char symbol = direction.e() ? '>' : '_';
					zaldaNia.Algorithms.Edge current = null;
					fqJR cursor = ordered.thhs();
					while (cursor.vj5N())
					{
						zaldaNia.Algorithms.Edge previous = current;
						current = cursor.SjnK;
						if (previous != null)
						{
							rAp6 from = (rAp6) edgeSourceNodes.Get(previous);
							rAp6 to = (rAp6) edgeSourceNodes.Get(current);
							uVez constraint = new uVez(from, to, 1, 1, VVeD.a(symbol));
							compactionRepresentation.a(constraint);
						}
						cursor.fj57();
					}
				}
				nodes.fj57();
			}
		}

		private void AddPortDistributionConstraints(XqXT edgeMap)
		{
			// Both maps come from the representation's graph and may be null; node info is used
			// only with the DVEE model.
			IDataProvider nodeInfoMap = representation.a().ijb7(BV6y.GV6S), insetsMap = representation.a().ijb7(fVBV.SVBq);
			bool useNodeInfo = nodeModel is DVEE && nodeInfoMap != null;
			gqJh nodes;
			nodes = graph.Vjbm();
			while (nodes.vj5N())
			{
				rAp6 node;
				node = nodes.qjnJ;
				if (nodeModel.Yjo0(node))
				{
					NodeExpander.ICorners corners = (NodeExpander.ICorners) nodeCorners.Get(node);
					int[][] counts = representation.GjMK(node);
					for (int side = 0; side < 4; side++)
					{
						VVeD direction = VVeD.a(side);
						int[] sideCounts = counts[side];
						if (sideCounts[0] + sideCounts[1] + sideCounts[2] == 0)
						{
							continue;
						}
						Phhn before = new Phhn(), after = new Phhn();
						zaldaNia.Algorithms.Edge middle = SplitSideEdges(node, direction, before, after, sideCounts);
						after.LqOx();
						int sideLength = 0;
						int nodeExtent = 0;
						if (direction.e())
						{
							nodeExtent = nodeModel.Ljoe(node);
							sideLength = nodeModel.rjo6(node);
						}
						if (direction.d())
						{
							nodeExtent = nodeModel.Vjo2(node);
							sideLength = nodeModel.Yjov(node);
						}
						int subdivision = gqw7.a(nodeModel.gl());
						// Example: nodeExtent 5 with subdivision 2 gives extentCells 3.
						int extentCells = gqw7.a(System.Math.Ceiling((double) nodeExtent / (double) subdivision));
						int firstExtent = nodeExtent;
						int secondExtent = nodeExtent;
						int firstCells = extentCells;
						int secondCells = extentCells;
						// Insets add whole cells to each end: with gridDistance 10 and subdivision
						// 2 a cell is 5, so an inset of 12 adds 2. The cell counts are recomputed
						// afterwards and equal extentCells again when the node has no insets.
						if (insetsMap != null && representation.Vjew(node))
						{
							fVBV.rVB3 insets = (fVBV.rVB3) insetsMap.Get(node);
							if (insets != null)
							{
								double cellSize = (double) gridDistance / (double) subdivision;
								if (direction.e())
								{
									firstExtent += gqw7.a(System.Math.Floor(insets.c() / cellSize));
									secondExtent += gqw7.a(System.Math.Floor(insets.d() / cellSize));
								}
								else if (direction.d())
								{
									firstExtent += gqw7.a(System.Math.Floor(insets.a() / cellSize));
									secondExtent += gqw7.a(System.Math.Floor(insets.b() / cellSize));
								}
							}
							firstCells = gqw7.a(System.Math.Ceiling((double) firstExtent / (double) subdivision));
							secondCells = gqw7.a(System.Math.Ceiling((double) secondExtent / (double) subdivision));
						}
						// Room left for each end after both extents: sideLength 10 with 3 and 3
						// cells gives margin 2; a margin of 0 or less makes DistributePorts put
						// all ports in one slot.
						int margin = gqw7.a(System.Math.Floor((sideLength - firstCells - secondCells) * 0.5));
						// Built before distributing, so its entry arrays, including group dummies,
						// exist for DistributePorts to fill with offsets.
						NodeExpander.PortDistribution distribution = new NodeExpander.PortDistribution(before, middle, after, portGroups, representation.b());
						// The before list is laid out forward from firstCells; the centring half
						// step applies only with useMiddleEdge and no middle edge.
						DistributePorts(before, corners, sideLength, margin, subdivision, secondExtent + firstExtent, firstCells, true, useMiddleEdge && middle == null, distribution.GetFirstEntries());
						if (middle != null)
						{
							if (useNodeInfo && nodeInfoMap.Get(node) != null)
							{
								YlRY nodeInfo = ((YlAN) nodeInfoMap.Get(node)).mj2H;
								// With node info, both distances start at margin + extentCells.
								// When neither Ujfc nor Ljfx holds, all the room goes to one end:
								// 5 becomes 10 before and 0 after, or the opposite when
								// middleDirection is rVe8 or pVeI. When only Ujfc holds, the other
								// end gets it; otherwise both stay equal.
								VVeD middleDirection = representation.f(middle) ? direction.c() : direction;
								bool reversed = middleDirection == VVeD.rVe8 || middleDirection == VVeD.pVeI;
								int beforeDistance = margin + extentCells;
								int afterDistance = margin + extentCells;
								if (!nodeInfo.Ujfc() && !nodeInfo.Ljfx())
								{
									beforeDistance = reversed ? 0 : 2 * beforeDistance;
									afterDistance = reversed ? 2 * afterDistance : 0;
								}
								else if (nodeInfo.Ujfc() && !nodeInfo.Ljfx())
								{
									beforeDistance = reversed ? 2 * beforeDistance : 0;
									afterDistance = reversed ? 0 : 2 * afterDistance;
								}
								AddPortPositionConstraints(middle, corners, beforeDistance, afterDistance);
							}
							else
							{
								// Without node info, the middle port sits margin plus that end's
								// cell count away from each end.
								AddPortPositionConstraints(middle, corners, margin + firstCells, margin + secondCells);
							}
						}
						DistributePorts(after, corners, sideLength, margin, subdivision, secondExtent + firstExtent, firstCells, false, useMiddleEdge && middle == null, distribution.GetSecondEntries());
						// Must follow both DistributePorts calls, because it reads the offsets
						// they wrote into the entries.
						distribution.ApplyGroupConstraints(node, gridDistance, compactionRepresentation, (IDataProvider) edgeMap);
					}
				}
				nodes.fj57();
			}
		}

		/// <summary>
		/// Places a list of ports into margin + 1 slots, one grid step apart, and constrains each
		/// port's distance to the side's two corners; forward counts slots up from offset,
		/// otherwise down from offset + 2 * margin. When entries exist, count is their number,
		/// because dummy entries take room too.
		/// </summary>
		private void DistributePorts(Phhn edges, NodeExpander.ICorners corners, int sideLength, int margin, int subdivision, int extent, int offset, bool forward, bool centered, NodeExpander.PortEntry[] entries)
		{
			int count;
			if (entries == null || entries.Length == 0)
			{
				count = edges.Count;
			}
			else
			{
				count = entries.Length;
			}
			if (count == 0)
			{
				return;
			}
			int sign = forward ? 1 : -1;
			int[] slotCounts = new int[System.Math.Max(margin, 0) + 1];
			double spacing = 1.0;
			// With no margin every port goes into one slot, and spacing splits the free
			// subdivision units: sideLength 4, subdivision 2 and extent 2 over 3 ports give (8 -
			// 2) / 6 = 1.
			if (margin <= 0)
			{
				slotCounts[0] = count;
				if (sideLength != 0)
				{
					spacing = (sideLength * subdivision - extent) / (count * 2.0);
				}
				else
				{
					spacing = 0.0;
				}
			}
			else
			{
				// Inner slots hold perSlot ports and the two end slots about half as many, then
				// each of the first surplus slots loses one so the total equals count: count 5 and
				// margin 2 give perSlot 3, slots 2, 3, 1, and surplus 1 turns them into 1, 3, 1.
				int perSlot = gqw7.a(System.Math.Ceiling((double) count / (double) margin));
				int surplus = perSlot * margin - count;
				slotCounts[0] = gqw7.a(System.Math.Ceiling(perSlot * 0.5));
				slotCounts[margin] = gqw7.a(System.Math.Floor(perSlot * 0.5));
				for (int slot = 1; slot < margin; slot++)
				{
					slotCounts[slot] = perSlot;
				}
				for (int slot = 0; slot < surplus; slot++)
				{
					slotCounts[slot]--;
				}
				// Example: subdivision 3 and perSlot 3 give a spacing of 1.
				spacing = (double) subdivision / (double) perSlot;
			}
			fqJR cursor = edges.thhs();
			int position = offset + margin;
			int entryIndex = 0;
			for (int slot = 0; slot < slotCounts.Length; slot++)
			{
				double shift = 0.0;
				if (slot > 0)
				{
					// Ports spread around the slot position: an inner slot starts at -ceil((n - 1)
					// / 2) * spacing, so 3 ports with spacing 1 get -1, 0, 1. Slot 0 starts at 0
					// and the last slot at -n * spacing, and that last rule wins when there is
					// only one slot.
					shift = -gqw7.a(System.Math.Ceiling((slotCounts[slot] - 1) / 2.0)) * spacing;
				}
				if (slot == slotCounts.Length - 1)
				{
					shift = -slotCounts[slot] * spacing;
				}
				if (centered)
				{
					shift += spacing * 0.5;
				}
				// Forward gives offset + slot and backward gives offset + 2 * margin - slot, so
				// with offset 3 and margin 2 the forward slots are 3, 4, 5 and the backward ones
				// 7, 6, 5.
				int distance = position - sign * (margin - slot);
				for (int i = 0; i < slotCounts[slot]; i++)
				{
					// Dummy entries take a shift step and get an Offset, but consume no edge and
					// add no constraint.
					if (entries == null || !entries[entryIndex].IsDummy)
					{
						zaldaNia.Algorithms.Edge edge = cursor.SjnK;
						AddPortPositionConstraints(edge, corners, distance, sideLength - distance);
						cursor.fj57();
						// The reverse edge stores the same shift, so both directions of the
						// connection are drawn with it.
						edgeOffsets.SetDouble(edge, sign * shift);
						edgeOffsets.SetDouble(representation.c(edge), sign * shift);
					}
					if (entries != null)
					{
						// Entry offsets are in layout units: the shift scaled by gridDistance /
						// gl(), plus -sign * (margin - slot) * gridDistance for the slot.
						double localOffset = sign * shift * gridDistance / nodeModel.gl();
						double slotOffset = -sign * (margin - slot) * gridDistance;
						entries[entryIndex].Offset = slotOffset + localOffset;
					}
					shift += spacing;
					entryIndex++;
				}
			}
		}

		/// <summary>
		/// Ties a port node to the two corners bounding its side, with before measured from the
		/// first corner and after to the second; the port's Kj26 direction picks the corner pair
		/// and the constraint direction (SVew and pVeI use QVef, rVe8 and QVef use pVeI).
		/// </summary>
		private void AddPortPositionConstraints(zaldaNia.Algorithms.Edge edge, NodeExpander.ICorners corners, int before, int after)
		{
			uVez first = null, second = null;
			rAp6 portNode = (rAp6) edgeSourceNodes.Get(edge);
			VVeD direction = representation.Kj26(edge);
			if (direction.b(VVeD.SVew))
			{
				first = new uVez(corners.TopLeft(), portNode, before, 1, VVeD.QVef);
				second = new uVez(portNode, corners.BottomLeft(), after, 1, VVeD.QVef);
			}
			if (direction.b(VVeD.pVeI))
			{
				first = new uVez(corners.TopRight(), portNode, before, 1, VVeD.QVef);
				second = new uVez(portNode, corners.BottomRight(), after, 1, VVeD.QVef);
			}
			if (direction.b(VVeD.rVe8))
			{
				first = new uVez(corners.TopLeft(), portNode, before, 1, VVeD.pVeI);
				second = new uVez(portNode, corners.TopRight(), after, 1, VVeD.pVeI);
			}
			if (direction.b(VVeD.QVef))
			{
				first = new uVez(corners.BottomLeft(), portNode, before, 1, VVeD.pVeI);
				second = new uVez(portNode, corners.BottomRight(), after, 1, VVeD.pVeI);
			}
			compactionRepresentation.a(first);
			compactionRepresentation.a(second);
		}

		/// <summary>
		/// Walks from GetStartEdge and counts only edges whose Kj26 matches direction, up to total
		/// of them: the first counts[2] go to first, the next becomes the middle when counts[1] is
		/// 1, and the rest go to second.
		/// </summary>
		protected virtual zaldaNia.Algorithms.Edge SplitSideEdges(rAp6 node, VVeD direction, Phhn before, Phhn after, int[] counts)
		{
			before.Clear();
			after.Clear();
			zaldaNia.Algorithms.Edge middle = null;
			fqJR cursor = node.BApE(GetStartEdge(node));
			int index = 0;
			int total = counts[0] + counts[1] + counts[2];
			if (total == 0)
			{
				return null;
			}
			Phhn first;
			Phhn second;
			first = new Phhn();
			second = new Phhn();
			while (index < total)
			{
				zaldaNia.Algorithms.Edge edge = cursor.SjnK;
				if (representation.Kj26(edge).b(direction))
				{
					if (index < counts[2])
					{
						first.Add(edge);
					}
					else if (index == counts[2] && counts[1] == 1)
					{
						middle = edge;
					}
					else
					{
						second.Add(edge);
					}
					index++;
				}
				cursor.qjnW();
			}
			// With useMiddleEdge and no middle yet, a lone edge becomes the middle. Otherwise the
			// edge at index Count / 2 of first plus second is picked, e.g. index 2 of 5; for an
			// even total, e.g. index 2 of 4, it goes to second and no middle is kept.
			if (useMiddleEdge && middle == null)
			{
				if (total == 1)
				{
					zaldaNia.Algorithms.Edge single = first.kqOp() ? second.Vhha() : first.Vhha();
					middle = single;
					first.Clear();
					second.Clear();
				}
				else
				{
					Phhn all = new Phhn();
					all.sqOo(first);
					all.sqOo(second);
					middle = (zaldaNia.Algorithms.Edge) all[all.Count / 2];
					fqJR allCursor = all.thhs();
					while (allCursor.vj5N() && allCursor.SjnK != middle)
					{
						first.Add(allCursor.SjnK);
						allCursor.fj57();
					}
					if (total % 2 == 0)
					{
						second.Add(allCursor.SjnK);
						middle = null;
					}
					allCursor.fj57();
					while (allCursor.vj5N())
					{
						second.Add(allCursor.SjnK);
						allCursor.fj57();
					}
				}
			}
			// For SVew and QVef, LqOx is applied to both lists and they swap roles.
			if (direction.b(VVeD.SVew) || direction.b(VVeD.QVef))
			{
				first.LqOx();
				second.LqOx();
				before.LqOu(second.thhs());
				after.LqOu(first.thhs());
			}
			else
			{
				before.LqOu(first.thhs());
				after.LqOu(second.thhs());
			}
			// Without useMiddleEdge, a side with edges always gets a middle, taken from the longer
			// of before and after (after on a tie); 3 before and 2 after takes it from before.
			if (!useMiddleEdge && middle == null)
			{
				if (before.Count > after.Count)
				{
					middle = before.RhhD();
					before.WqOM(before.TqOI);
				}
				else
				{
					middle = after.Vhha();
					after.WqOM(after.kqOD);
				}
			}
			return middle;
		}

		/// <summary>
		/// positions maps compaction nodes to grid points, and every coordinate read from it is
		/// scaled by gridDistance; Build must have run, since this reads the maps it filled.
		/// </summary>
		public virtual void ApplyCoordinates(NqCc positions, LqyC layout)
		{
			double scaleX = gridDistance, scaleY = gridDistance;
			gqJh nodes;
			nodes = graph.Vjbm();
			while (nodes.vj5N())
			{
				rAp6 node;
				NodeExpander.ICorners corners;
				node = nodes.qjnJ;
				corners = (NodeExpander.ICorners) nodeCorners.Get(node);
				fhpl topLeft = (fhpl) positions.Get(corners.TopLeft());
				fhpl bottomRight = (fhpl) positions.Get(corners.BottomRight());
				// The corner span in layout units; for a SingleCorner node both corners coincide
				// and the span is 0.
				double width = (bottomRight.X - topLeft.X) * scaleX;
				double height = (bottomRight.Y - topLeft.Y) * scaleY;
				if (!representation.Vjew(node))
				{
					layout.Mjem(node, 0d, 0d);
				}
				if (resizeNodes)
				{
					// Resized nodes get the span plus half a grid step: corners at (2, 3) and (5,
					// 4) with gridDistance 10 give a span of 30 by 10 and a size of 35 by 15.
					layout.Mjem(node, new Bhm5(width + scaleX / 2.0, height + scaleY / 2.0));
				}
				Bhm5 size = layout.Hja9(node);
				double nodeWidth = size.Width, nodeHeight = size.Height;
				// Centres the node's actual size on the span; in the example x = 20 + (30 - 35) /
				// 2 = 17.5.
				double x = topLeft.X * scaleX + (width - nodeWidth) / 2.0;
				double y = topLeft.Y * scaleY + (height - nodeHeight) / 2.0;
				layout.Hje1(node, new fhpl(x, y));
				nodes.fj57();
			}
			// Runs after all node positions are set, because HaveSamePosition compares them, and
			// before edge ends are written, because it rewrites offsets and port maps.
			if (fixCollapsedEdges)
			{
				RepairCollapsedEdges(layout);
			}
			fqJR edges = graph.Cjbp();
			while (edges.vj5N())
			{
				zaldaNia.Algorithms.Edge edge;
				edge = edges.SjnK;
				rAp6 source = edge.Source;
				rAp6 target = edge.Target;
				double offsetX = 0.0;
				double offsetY = 0.0;
				// The offset moves the end along its side: along x when Kj26(edge).e() holds, else
				// along y, converted by gridDistance / gl().
				if (representation.Kj26(edge).e())
				{
					offsetX = edgeOffsets.GetDouble(edge) * gridDistance / nodeModel.gl();
				}
				else
				{
					offsetY = edgeOffsets.GetDouble(edge) * gridDistance / nodeModel.gl();
				}
				fhpl sourceGrid = (fhpl) positions.Get(edgeSourceNodes.Get(edge));
				fhpl sourcePoint = new fhpl(sourceGrid.X * scaleX + offsetX, sourceGrid.Y * scaleY + offsetY);
				fhpl targetGrid = (fhpl) positions.Get(edgeTargetNodes.Get(edge));
				fhpl targetPoint = new fhpl(targetGrid.X * scaleX + offsetX, targetGrid.Y * scaleY + offsetY);
				// Fixed-size nodes keep their size, so the coordinate across the side is taken
				// from the node's border in layout: nja3 and rjam for SVew and pVeI, rjaO and Cjap
				// for rVe8 and QVef.
				if (!resizeNodes)
				{
					if (representation.Kj26(edge).b(VVeD.SVew))
					{
						sourcePoint = new fhpl(layout.nja3(source), sourcePoint.Y);
						targetPoint = new fhpl(layout.nja3(target) + layout.rjam(target), targetPoint.Y);
					}
					if (representation.Kj26(edge).b(VVeD.pVeI))
					{
						sourcePoint = new fhpl(layout.nja3(source) + layout.rjam(source), sourcePoint.Y);
						targetPoint = new fhpl(layout.nja3(target), targetPoint.Y);
					}
					if (representation.Kj26(edge).b(VVeD.rVe8))
					{
						sourcePoint = new fhpl(sourcePoint.X, layout.rjaO(source));
						targetPoint = new fhpl(targetPoint.X, layout.rjaO(target) + layout.Cjap(target));
					}
					if (representation.Kj26(edge).b(VVeD.QVef))
					{
						sourcePoint = new fhpl(sourcePoint.X, layout.rjaO(source) + layout.Cjap(source));
						targetPoint = new fhpl(targetPoint.X, layout.rjaO(target));
					}
				}
				// Where Vjew holds, the point is stored as an edge end; otherwise it is given to
				// the node itself through djKu.
				if (representation.Vjew(source))
				{
					layout.Ija7(edge, sourcePoint);
				}
				else
				{
					layout.djKu(source, sourcePoint);
				}
				if (representation.Vjew(target))
				{
					layout.djak(edge, targetPoint);
				}
				else
				{
					layout.djKu(target, targetPoint);
				}
				edges.fj57();
			}
			// The four maps are handed back to the graph and nodeModel.djob is called; nothing
			// here reads them after this.
			graph.Djb6(nodeCorners);
			graph.Fjbv(edgeOffsets);
			graph.Fjbv(edgeSourceNodes);
			graph.Fjbv(edgeTargetNodes);
			nodeModel.djob();
		}

		/// <summary>
		/// Collects edges where info.Sj52 is false, both ends satisfy Vjew and both ends share a
		/// layout point. For each, it takes the first edge at the source (mApB) and at the target
		/// (BApE), stepping past one that passes Sj52, and acts only when BjeZ differs between
		/// first.Source and second.Target.
		/// </summary>
		private void RepairCollapsedEdges(LqyC layout)
		{
			Phhn collapsed = new Phhn();
			XV3n info = (XV3n) representation.b();
			fqJR edges;
			edges = graph.Cjbp();
			while (edges.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				if (!info.Sj52(edge) && HaveSamePosition(edge, layout) && info.Vjew(edge.Source) && info.Vjew(edge.Target))
				{
					collapsed.Add(edge);
				}
				edges.fj57();
			}
			fqJR cursor = collapsed.thhs();
			while (cursor.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = cursor.SjnK;
				fqJR adjacent = edge.Source.mApB(null);
				if (adjacent.SjnK != null)
				{
					if (info.Sj52(adjacent.SjnK))
					{
						adjacent.qjnW();
					}
					zaldaNia.Algorithms.Edge first = adjacent.SjnK;
					zaldaNia.Algorithms.Edge firstPartner = info.n(first);
					adjacent = edge.Target.BApE(null);
					if (adjacent.SjnK != null)
					{
						if (info.Sj52(adjacent.SjnK))
						{
							adjacent.qjnW();
						}
						zaldaNia.Algorithms.Edge second = adjacent.SjnK;
						zaldaNia.Algorithms.Edge secondPartner = info.n(second);
						if (info.BjeZ(first.Source) != info.BjeZ(second.Target))
						{
							// The side where BjeZ holds supplies the template edge and its
							// partner.
							if (!info.BjeZ(first.Source))
							{
								first = second;
								firstPartner = secondPartner;
							}
							// info.j is called on both ends, and the replacement edge it returns
							// for the target gets the template's offset, representation value and
							// port nodes, with source and target swapped for the partner.
							info.j(edge.Source);
							zaldaNia.Algorithms.Edge replacement = info.j(edge.Target);
							info.Kj26(replacement);
							zaldaNia.Algorithms.Edge replacementPartner = info.n(replacement);
							edgeOffsets.SetDouble(replacement, edgeOffsets.GetDouble(first));
							edgeOffsets.SetDouble(replacementPartner, edgeOffsets.GetDouble(first));
							representation.a(replacement, representation.BjeZ(first));
							representation.a(replacementPartner, representation.BjeZ(firstPartner));
							edgeSourceNodes.Set(replacement, edgeSourceNodes.Get(first));
							edgeTargetNodes.Set(replacement, edgeTargetNodes.Get(first));
							edgeTargetNodes.Set(replacementPartner, edgeSourceNodes.Get(first));
							edgeSourceNodes.Set(replacementPartner, edgeTargetNodes.Get(first));
							// Follows the chain through nodes where info.d holds, first on the
							// source side and then on the target side, giving each edge and
							// partner found the template's offset; each step turns around the
							// current node until an edge tied to the same info.j value appears.
							zaldaNia.Algorithms.Edge current = replacement;
							while (info.d(current.Source))
							{
								zaldaNia.Algorithms.Edge chainEdge = info.j(current);
								fqJR around = current.Source.BApE(current);
								around.qjnW();
								zaldaNia.Algorithms.Edge candidate = around.SjnK;
								while (info.j(info.n(candidate)) != chainEdge)
								{
									around.qjnW();
									candidate = around.SjnK;
								}
								zaldaNia.Algorithms.Edge candidatePartner = info.n(candidate);
								edgeOffsets.SetDouble(candidatePartner, edgeOffsets.GetDouble(first));
								edgeOffsets.SetDouble(candidate, edgeOffsets.GetDouble(first));
								current = candidatePartner;
							}
							current = replacement;
							while (info.d(current.Target))
							{
								zaldaNia.Algorithms.Edge chainEdge = info.j(current);
								fqJR around = current.Target.BApE(current);
								around.qjnW();
								zaldaNia.Algorithms.Edge candidate = around.SjnK;
								while (info.j(candidate) != chainEdge)
								{
									around.qjnW();
									candidate = around.SjnK;
								}
								zaldaNia.Algorithms.Edge candidatePartner = info.n(candidate);
								edgeOffsets.SetDouble(candidate, edgeOffsets.GetDouble(first));
								edgeOffsets.SetDouble(candidatePartner, edgeOffsets.GetDouble(first));
								current = candidate;
							}
						}
					}
				}
				cursor.fj57();
			}
		}

		private bool HaveSamePosition(zaldaNia.Algorithms.Edge edge, LqyC layout)
		{
			// Exact comparison of both coordinates; any difference, however small, keeps the edge
			// out of the repair.
			return layout.nja3(edge.Source) == layout.nja3(edge.Target) && layout.rjaO(edge.Source) == layout.rjaO(edge.Target);
		}

		/// <summary>
		/// Builds entry arrays for one side's before and after lists and records each port group
		/// met, so ApplyGroupConstraints can turn the offsets DistributePorts writes into bounds on
		/// each group's master edge.
		/// </summary>
		private class PortDistribution
		{
			private NodeExpander.PortEntry[] firstEntries;
			private NodeExpander.PortEntry[] secondEntries;
			private readonly jVb7 portGroups;
			private readonly System.Collections.Generic.IList<object> groups;

			internal PortDistribution(Phhn firstEdges, zaldaNia.Algorithms.Edge middleEdge, Phhn secondEdges, jVb7 portGroups, eVYW edgeInfo)
			{
				this.portGroups = portGroups;
				groups = new Lqf3();
				// The middle edge is looked up through edgeInfo.n when Sj52 holds, and counts as
				// grouped only if its vVbm exists, d() is false and i() is positive.
				zaldaNia.Algorithms.Edge representative = middleEdge;
				if (representative != null && edgeInfo.Sj52(representative))
				{
					representative = edgeInfo.n(representative);
				}
				bool grouped = false;
				if (representative != null && portGroups != null)
				{
					vVbm group = portGroups.b(representative);
					grouped = group != null && !group.d() && group.i() > 0;
				}
				firstEntries = CreateEntries(firstEdges, grouped, edgeInfo);
				secondEntries = CreateEntries(secondEdges, grouped, edgeInfo);
				if (!grouped)
				{
					return;
				}
				NodeExpander.PortGroup middleGroup = new NodeExpander.PortGroup(portGroups.b(representative));
				groups.Add(middleGroup);
				// The grouped middle's portGroups.a value is split into dummies around it: 5 gives
				// 2 appended to firstEntries and 3 to secondEntries, all in one PortGroup with the
				// real middle entry.
				int total = portGroups.a(representative);
				int firstCount = total / 2;
				int secondCount = total - firstCount;
				NodeExpander.PortEntry[] extendedFirst = new NodeExpander.PortEntry[firstEntries.Length + firstCount];
				for (int i = 0; i < firstEntries.Length; i++)
				{
					extendedFirst[i] = firstEntries[i];
				}
				for (int i = firstEntries.Length; i < extendedFirst.Length; i++)
				{
					NodeExpander.PortEntry dummy = new NodeExpander.PortEntry(middleEdge, true);
					middleGroup.Add(dummy);
					extendedFirst[i] = dummy;
				}
				firstEntries = extendedFirst;
				middleGroup.Add(new NodeExpander.PortEntry(middleEdge, false));
				NodeExpander.PortEntry[] extendedSecond = new NodeExpander.PortEntry[secondEntries.Length + secondCount];
				for (int i = 0; i < secondEntries.Length; i++)
				{
					extendedSecond[i] = secondEntries[i];
				}
				for (int i = secondEntries.Length; i < extendedSecond.Length; i++)
				{
					NodeExpander.PortEntry dummy = new NodeExpander.PortEntry(middleEdge, true);
					middleGroup.Add(dummy);
					extendedSecond[i] = dummy;
				}
				secondEntries = extendedSecond;
			}

			internal virtual NodeExpander.PortEntry[] GetFirstEntries()
			{
				return firstEntries;
			}

			internal virtual NodeExpander.PortEntry[] GetSecondEntries()
			{
				return secondEntries;
			}

			/// <summary>
			/// For each group, takes the min and max Offset of its entries and, as master, the
			/// compaction edge of the last non-dummy entry, then stores them on the vVbm for
			/// whichever end, e() or f(), is node. A group with no non-dummy entry throws
			/// InvalidOperationException after those values are stored.
			/// </summary>
			internal void ApplyGroupConstraints(rAp6 node, int gridDistance, uV02 compactionRepresentation, IDataProvider edgeMap)
			{
				IIterator groupCursor = mqf8.c<object>(groups);
				while (groupCursor.HasNext())
				{
					NodeExpander.PortGroup group = (NodeExpander.PortGroup) groupCursor.Next();
					double min = double.MaxValue;
					double max = double.MinValue;
					double masterOffset = 0.0;
					zaldaNia.Algorithms.Edge master = null;
					vVbm groupInfo = group.Group;
					IIterator entryCursor = mqf8.c<object>(group.GetEntries());
					while (entryCursor.HasNext())
					{
						NodeExpander.PortEntry entry = (NodeExpander.PortEntry) entryCursor.Next();
						if (!entry.IsDummy)
						{
							masterOffset = entry.Offset;
							master = (zaldaNia.Algorithms.Edge) edgeMap.Get(entry.Edge);
						}
						min = System.Math.Min(entry.Offset, min);
						max = System.Math.Max(entry.Offset, max);
					}
					if (groupInfo.e() == node)
					{
						groupInfo.a(min);
						groupInfo.b(max);
						groupInfo.a(master);
					}
					else if (groupInfo.f() == node)
					{
						groupInfo.c(min);
						groupInfo.d(max);
						groupInfo.b(master);
					}
					if (master == null)
					{
						throw new System.InvalidOperationException("No master edge representative found!");
					}
					// Distances from the master to the extremes in whole grid steps: offsets -20,
					// 0 and 10 with the master at 0 and gridDistance 10 give before 2 and after 1.
					int before = gqw7.a(System.Math.Floor(System.Math.Abs(min - masterOffset) / gridDistance));
					int after = gqw7.a(System.Math.Floor(System.Math.Abs(max - masterOffset) / gridDistance));
					// When c() is 0 and both ends have stored a master, both masters and their
					// reverses get the same bounds, each the smaller of the two ends' values
					// (upper from m() and k(), lower from l() and j()); the second master is
					// skipped if it is the first's reverse. Otherwise only this master and its
					// reverse get before and after.
					if (groupInfo.c() == 0 && groupInfo.a() != null && groupInfo.b() != null)
					{
						int upper = gqw7.a(System.Math.Min(System.Math.Floor(System.Math.Abs(groupInfo.m()) / gridDistance), System.Math.Floor(System.Math.Abs(groupInfo.k()) / gridDistance)));
						int lower = gqw7.a(System.Math.Min(System.Math.Floor(System.Math.Abs(groupInfo.l()) / gridDistance), System.Math.Floor(System.Math.Abs(groupInfo.j()) / gridDistance)));
						compactionRepresentation.d(groupInfo.a(), lower);
						compactionRepresentation.e(groupInfo.a(), upper);
						zaldaNia.Algorithms.Edge firstReverse = compactionRepresentation.c(groupInfo.a());
						compactionRepresentation.d(firstReverse, lower);
						compactionRepresentation.e(firstReverse, upper);
						if (groupInfo.b() != firstReverse)
						{
							compactionRepresentation.d(groupInfo.b(), lower);
							compactionRepresentation.e(groupInfo.b(), upper);
							zaldaNia.Algorithms.Edge secondReverse = compactionRepresentation.c(groupInfo.b());
							compactionRepresentation.d(secondReverse, lower);
							compactionRepresentation.e(secondReverse, upper);
						}
					}
					else
					{
						compactionRepresentation.d(master, before);
						compactionRepresentation.e(master, after);
						zaldaNia.Algorithms.Edge masterReverse = compactionRepresentation.c(master);
						compactionRepresentation.d(masterReverse, before);
						compactionRepresentation.e(masterReverse, after);
					}
				}
			}

			/// <summary>
			/// Returns null when portGroups is null, or when no edge carries grouped extras and
			/// force is false; DistributePorts then falls back to the edge list. Otherwise each
			/// edge gets a real entry followed by i() dummies of its group, so an edge with i() of
			/// 2 yields edge, dummy, dummy, recorded as one PortGroup.
			/// </summary>
			private NodeExpander.PortEntry[] CreateEntries(Phhn edges, bool force, eVYW edgeInfo)
			{
				if (portGroups == null)
				{
					return null;
				}
				// Sums i() over groups whose d() is false, to size the array.
				int extra = 0;
				fqJR cursor;
				cursor = edges.thhs();
				while (cursor.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = cursor.SjnK;
					zaldaNia.Algorithms.Edge representative = edgeInfo.Sj52(edge) ? edgeInfo.n(edge) : edge;
					vVbm group = portGroups.b(representative);
					if (group != null && !group.d())
					{
						extra += group.i();
					}
					cursor.fj57();
				}
				if (extra == 0 && !force)
				{
					return null;
				}
				NodeExpander.PortEntry[] entries = new NodeExpander.PortEntry[edges.Count + extra];
				int index = 0;
				cursor = edges.thhs();
				while (cursor.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = cursor.SjnK;
					zaldaNia.Algorithms.Edge representative = edgeInfo.Sj52(edge) ? edgeInfo.n(edge) : edge;
					NodeExpander.PortEntry entry = new NodeExpander.PortEntry(edge, false);
					entries[index++] = entry;
					vVbm group = portGroups.b(representative);
					if (group != null && !group.d() && group.i() > 0)
					{
						NodeExpander.PortGroup portGroup = new NodeExpander.PortGroup(group);
						portGroup.Add(entry);
						groups.Add(portGroup);
						for (int i = 0; i < group.i(); i++)
						{
							NodeExpander.PortEntry dummy = new NodeExpander.PortEntry(edge, true);
							portGroup.Add(dummy);
							entries[index++] = dummy;
						}
					}
					cursor.fj57();
				}
				return entries;
			}
		}

		/// <summary>
		/// Holds a vVbm together with the real and dummy entries whose offsets bound it.
		/// </summary>
		private class PortGroup
		{
			private readonly System.Collections.Generic.IList<object> entries;
			private readonly vVbm group;

			internal PortGroup(vVbm group)
			{
				this.group = group;
				entries = new Lqf3();
			}

			public virtual vVbm Group
			{
				get
				{
					return group;
				}
			}

			internal virtual System.Collections.Generic.IList<object> GetEntries()
			{
				return entries;
			}

			internal virtual void Add(NodeExpander.PortEntry entry)
			{
				entries.Add(entry);
			}
		}

		/// <summary>
		/// One slot on a side: a real edge or a dummy reserving room for a group; DistributePorts
		/// fills Offset in layout units.
		/// </summary>
		private class PortEntry
		{
			private readonly zaldaNia.Algorithms.Edge edge;
			private readonly bool isDummy;
			private double offset;

			internal PortEntry(zaldaNia.Algorithms.Edge edge, bool isDummy)
			{
				this.edge = edge;
				this.isDummy = isDummy;
			}

			public virtual zaldaNia.Algorithms.Edge Edge
			{
				get
				{
					return edge;
				}
			}

			public virtual bool IsDummy
			{
				get
				{
					return isDummy;
				}
			}

			public virtual double Offset
			{
				get
				{
					return offset;
				}
				set
				{
					offset = value;
				}
			}
		}

		/// <summary>
		/// Four separate compaction nodes that CreateCornerNodes makes for an expanded node.
		/// </summary>
		internal class RectangleCorners : NodeExpander.ICorners
		{
			internal rAp6 topLeft;
			internal rAp6 bottomLeft;
			internal rAp6 bottomRight;
			internal rAp6 topRight;

			internal virtual void SetTopLeft(rAp6 node)
			{
				topLeft = node;
			}

			internal virtual void SetBottomLeft(rAp6 node)
			{
				bottomLeft = node;
			}

			internal virtual void SetBottomRight(rAp6 node)
			{
				bottomRight = node;
			}

			internal virtual void SetTopRight(rAp6 node)
			{
				topRight = node;
			}

			public virtual rAp6 TopLeft()
			{
				return topLeft;
			}

			public virtual rAp6 BottomLeft()
			{
				return bottomLeft;
			}

			public virtual rAp6 BottomRight()
			{
				return bottomRight;
			}

			public virtual rAp6 TopRight()
			{
				return topRight;
			}
		}

		/// <summary>
		/// Every corner is the same compaction node, so the port nodes and border segments of the
		/// node collapse onto it and ConnectSegment adds no edges.
		/// </summary>
		internal class SingleCorner : NodeExpander.ICorners
		{
			internal rAp6 node;

			internal SingleCorner(rAp6 node)
			{
				this.node = node;
			}

			public virtual rAp6 TopLeft()
			{
				return node;
			}

			public virtual rAp6 BottomLeft()
			{
				return node;
			}

			public virtual rAp6 BottomRight()
			{
				return node;
			}

			public virtual rAp6 TopRight()
			{
				return node;
			}
		}

		/// <summary>
		/// Common view of node corners, so constraint and port code treat expanded and unexpanded
		/// nodes alike.
		/// </summary>
		internal interface ICorners
		{
			rAp6 TopLeft();
			rAp6 BottomLeft();
			rAp6 BottomRight();
			rAp6 TopRight();
		}
	}
}
