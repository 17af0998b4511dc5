/*
 * Computes an angle value and a bend string for every edge of the embedded graph WVTL, whose
 * embedding is held in lVTn. Oj5u is the entry point. It calls c, where GjoM builds a flow network
 * of source, sink, node, face and helper vertices, and bjoN solves it and turns the arc flows into
 * bends and angles. Optional postprocessing in Ijoi then reorients tree-like parts and shifts
 * angles along faces. Back in Oj5u the bends are applied to lVTn, optionally reduced by TV6R and
 * split next to degree-one nodes. GjoM fills the arc maps tVT8, WVTI, vVTs, hVTa, xVTD, aVTf and
 * DVTw, and bjoN reads and disposes them, so the two must run in that order; the optional stages
 * consult a(Graph) for the time budget.
 */
namespace qAP9
{
	using System;
	using System.Collections.Generic;
	using System.Text;
	using Edge = zaldaNia.Algorithms.Edge;
	using Graph = zaldaNia.Algorithms.Graph;

	internal partial class xVTt : rVPE, WVYh
	{
		/// <summary>
		/// Shared boxed zero, set as the cost of every arc that carries flow for free.
		/// </summary>
		protected static readonly int? sVTy = new int?(0);

		/// <summary>
		/// The graph being laid out; eb takes it from the representation.
		/// </summary>
		protected Graph WVTL;

		/// <summary>
		/// Embedding whose angles and bend strings every stage reads and writes.
		/// </summary>
		protected mV0i lVTn;

		/// <summary>
		/// For each face edge, the network arc from its face vertex to the vertex of the face
		/// across the edge. Its flow becomes bend characters in bjoN.
		/// </summary>
		protected XqXT vVTs;

		/// <summary>
		/// For each edge, the "right" arc from the face before it to the helper vertex of the next
		/// edge around the node.
		/// </summary>
		protected XqXT hVTa;

		/// <summary>
		/// For each edge, the "left" arc from the face after it to this edge's own helper vertex.
		/// </summary>
		protected XqXT xVTD;

		/// <summary>
		/// For each face edge, the arc from its source's node vertex into the face vertex. Its flow
		/// raises the angle value that bjoN sets.
		/// </summary>
		protected XqXT tVT8;

		/// <summary>
		/// For each outgoing edge, the capacity-one arc from its helper vertex into the node
		/// vertex. Its flow lowers the angle value.
		/// </summary>
		protected XqXT WVTI;

		/// <summary>
		/// Links among one node's left and right arcs. A left arc points to the left arc created
		/// before it, and a right arc to the one created after it. The first and last arcs are
		/// joined, so each set forms a ring.
		/// </summary>
		protected XqXT aVTf;

		/// <summary>
		/// The opposite direction of every aVTf link, so the two maps invert each other.
		/// </summary>
		protected XqXT DVTw;

		/// <summary>
		/// Bend total: each bjoN pass adds the length of every edge's bend string, then halves the
		/// sum.
		/// </summary>
		protected int cVTZ;

		/// <summary>
		/// When true, GjoM builds helper vertices only for nodes whose YAp5() exceeds 4.
		/// </summary>
		protected bool PVTS;

		/// <summary>
		/// Flow solver used while a(Graph) allows; once it does not, bjoN uses a new TVEk instead.
		/// </summary>
		protected cVTp PVT4;

		private bool postProcessing;

		private bool bendReduction;

		private bool bendSplitting;

		/// <summary>
		/// Start time taken from gqw7.d() in Oj5u; a(Graph) measures the elapsed time against it.
		/// </summary>
		protected long fV0V;

		/// <summary>
		/// Set by khli.shl7 for each run; once its nYq9 is true, a(Graph) returns false.
		/// </summary>
		protected khli EV0q;

		/// <summary>
		/// Optional weights. When set, GetEdgeCost multiplies each bend cost by the weight plus
		/// one.
		/// </summary>
		private jVb7 edgeWeights;

		/// <summary>
		/// Time budget in the units of gqw7.d(); long.MaxValue turns the limit off.
		/// </summary>
		private long maximumDuration = long.MaxValue;

		public xVTt()
		{
			// Default solver; a(cVTp) replaces it and should be called before Oj5u.
			PVT4 = new aVFw();
		}

		public virtual jVb7 b()
		{
			return edgeWeights;
		}

		public virtual void a(jVb7 value)
		{
			edgeWeights = value;
		}

		public virtual long c()
		{
			return maximumDuration;
		}

		public virtual void ep(long value)
		{
			maximumDuration = value;
		}

		public virtual bool d()
		{
			return bendSplitting;
		}

		public virtual void b(bool value)
		{
			bendSplitting = value;
		}

		public virtual bool gr()
		{
			return bendReduction;
		}

		public virtual void gs(bool value)
		{
			bendReduction = value;
		}

		/// <summary>
		/// Must be called before Oj5u. It stores the representation and takes the graph from it, so
		/// both fields describe the same embedding.
		/// </summary>
		public virtual void eb(mV0i value)
		{
			lVTn = value;
			WVTL = value.a();
		}

		public virtual bool e()
		{
			return PVTS;
		}

		public virtual void c(bool value)
		{
			PVTS = value;
		}

		public virtual bool f()
		{
			return postProcessing;
		}

		public virtual void d(bool value)
		{
			postProcessing = value;
		}

		public virtual void a(cVTp value)
		{
			PVT4 = value;
		}

		public virtual int ea()
		{
			return cVTZ;
		}

		public virtual void Oj5u()
		{
			// The clock and the handle must be set before any stage calls a(Graph).
			fV0V = gqw7.d();
			EV0q = khli.shl7(WVTL);
			// Edge map for the bend strings; c fills it and the end of this method disposes it.
			XqXT bends = WVTL.Cjb0();
			c(bends);
			// Writes the computed bends into lVTn, starting at the graph's first edge with
			// direction rVe8.
			lVTn.a(bends, WVTL.Cjbp().SjnK, VVeD.rVe8);
			// Bend reduction is skipped once the time budget is spent.
			if (gr() && a(WVTL))
			{
				TV6R.a(lVTn);
			}
			if (bendSplitting)
			{
				// Moves a single bend next to a degree-one node. When Matching outnumbers Others
				// the bend is added to the right, when Others outnumber it to the left, and a tie
				// leaves the edge alone.
				for (gqJh nodes = WVTL.Vjbm(); nodes.vj5N(); nodes.fj57())
				{
					rAp6 node = nodes.qjnJ;
					// Only nodes of degree one qualify, and only when their first outgoing edge
					// has a one-character bend string and its target fails sj2T.
					if (node.XApW() != 1 || lVTn.BjeZ(node.GApt).Length != 1 || lVTn.sj2T(node.GApt.Target))
					{
						continue;
					}
					Edge edge = node.CApn;
					VVeD direction = lVTn.Kj26(edge);
					// Classifies the edges that leave the neighbour in the same direction as this
					// edge.
					EdgeSplit split = EdgeSplit.Create(edge.Source, direction, lVTn);
					if (split.Matching.Count > split.Others.Count)
					{
						AddBends(edge, false, lVTn);
					}
					else if (split.Matching.Count < split.Others.Count)
					{
						AddBends(edge, true, lVTn);
					}
				}
			}
			lVTn.n();
			// Once the bends are applied to lVTn the map is released.
			WVTL.Fjbv(bends);
		}

		/// <summary>
		/// Returns false once EV0q reports nYq9. It returns true for graphs whose vAmy() is below
		/// 20 or when the budget is unlimited. Otherwise it is true only while the elapsed time is
		/// under maximumDuration. Example: budget 500 and start 1000; at 1400 it gives 500 &gt;
		/// 400, true, and at 1600 it gives false.
		/// </summary>
		protected virtual bool a(Graph graph)
		{
			if (EV0q.nYq9())
			{
				return false;
			}
			if (graph.vAmy() < 20)
			{
				return true;
			}
			if (maximumDuration == long.MaxValue)
			{
				return true;
			}
			long now = gqw7.d();
			return maximumDuration > now - fV0V;
		}

		/// <summary>
		/// Replaces an edge's single bend with two. The first character follows the current
		/// direction, for example '^' for rVe8. The second follows toLeft, so rVe8 gives "^&lt;" or
		/// "^&gt;". The representation is then notified through i.
		/// </summary>
		private static void AddBends(Edge edge, bool toLeft, mV0i representation)
		{
			string text = representation.BjeZ(edge);
			// Only a one-character bend string can be split; any other length throws.
			if (text.Length != 1)
			{
				throw new InvalidOperationException();
			}
			VVeD direction = VVeD.a(text[0]);
			string bends;
			if (VVeD.rVe8.b(direction))
			{
				if (toLeft)
				{
					bends = "^<";
				}
				else
				{
					bends = "^>";
				}
			}
			else if (VVeD.QVef.b(direction))
			{
				if (toLeft)
				{
					bends = "_>";
				}
				else
				{
					bends = "_<";
				}
			}
			else if (VVeD.SVew.b(direction))
			{
				if (toLeft)
				{
					bends = "<_";
				}
				else
				{
					bends = "<^";
				}
			}
			else if (toLeft)
			{
				bends = ">^";
			}
			else
			{
				bends = ">_";
			}
			representation.a(edge, bends);
			representation.i(edge);
		}

		/// <summary>
		/// Works from the deepest layer upward, so every child's size is final before its parent
		/// reads it. Size is 1 plus the sizes of the children reached by tree edges. Example: a
		/// node with two leaf children gets 1 + 1 + 1 = 3.
		/// </summary>
		private static void ComputeSubtreeSizes(Cqsf[] layers, IDataProvider layerMap, NqCc subtreeSizes)
		{
			for (int layer = layers.Length - 1; layer >= 0; layer--)
			{
				gqJh nodes = layers[layer].iqsw();
				while (nodes.vj5N())
				{
					rAp6 node = nodes.qjnJ;
					int size = 1;
					for (Edge edge = node.GApt; edge != null; edge = edge.gAyd)
					{
						if (IsTreeEdge(edge, layerMap))
						{
							size += subtreeSizes.GetInt(edge.Target);
						}
					}
					subtreeSizes.SetInt(node, size);
					nodes.fj57();
				}
			}
		}

		/// <summary>
		/// Layers the graph breadth-first from its first node and scores each node bottom-up by how
		/// many node pairs have their tree path through it. The score is the products of every two
		/// child subtree sizes plus the subtree size times the count of nodes outside it. Example
		/// on a path a-b-c rooted at a: c scores 0, b scores 1*(3-1-1) = 1 and a scores 2*0 = 0, so
		/// b is returned.
		/// </summary>
		private static rAp6 FindCentralNode(Graph graph, eVYW dual)
		{
			int bestValue = -1;
			rAp6 first = graph.aApH;
			rAp6 result = first;
			int nodeCount = graph.qAm8();
			NqCc subtreeSizes = uhOT.lhOB(new int[nodeCount]);
			NqCc layerMap = uhOT.lhOB(new int[nodeCount]);
			Cqsf[] layers = hhlL.AhlD(graph, new Cqsf(first), layerMap);
			for (int layer = layers.Length - 1; layer >= 0; layer--)
			{
				gqJh nodes = layers[layer].iqsw();
				while (nodes.vj5N())
				{
					rAp6 node = nodes.qjnJ;
					int value = 0;
					int size = 0;
					for (Edge edge = node.GApt; edge != null; edge = edge.gAyd)
					{
						if (!IsTreeEdge(edge, (IDataProvider)layerMap))
						{
							continue;
						}
						size += subtreeSizes.GetInt(edge.Target);
						for (Edge other = edge.gAyd; other != null; other = other.gAyd)
						{
							if (IsTreeEdge(other, (IDataProvider)layerMap))
							{
								value += subtreeSizes.GetInt(edge.Target) * subtreeSizes.GetInt(other.Target);
							}
						}
					}
					value += size * (nodeCount - 1 - size);
					// Stored as size + 1 so the parent counts this node itself.
					subtreeSizes.SetInt(node, size + 1);
					// The strict comparison keeps the first node in bottom-up order when scores
					// tie.
					if (value > bestValue)
					{
						bestValue = value;
						result = node;
					}
					nodes.fj57();
				}
			}
			return result;
		}

		/// <summary>
		/// An edge is a tree edge when both ends have a layer other than -1 and the target lies
		/// exactly one layer below the source. Example: layers 2 and 3 qualify; 3 and 2, or 2 and
		/// 2, do not.
		/// </summary>
		private static bool IsTreeEdge(Edge edge, IDataProvider layerMap)
		{
			int sourceLayer = layerMap.GetInt(edge.Source);
			int targetLayer = layerMap.GetInt(edge.Target);
			if (sourceLayer != -1)
			{
				if (targetLayer != -1)
				{
					return sourceLayer == targetLayer - 1;
				}
				return false;
			}
			return false;
		}

		/// <summary>
		/// Returns the first outgoing edge that reaches a layered node without being a tree edge,
		/// or null. OrientTree uses it as the reference edge.
		/// </summary>
		private static Edge FindNonTreeEdge(rAp6 node, IDataProvider layerMap)
		{
			fqJR edges = node.BApE(null);
			while (edges.vj5N())
			{
				Edge edge = edges.SjnK;
				if (layerMap.GetInt(edge.Target) != -1 && !IsTreeEdge(edge, layerMap))
				{
					return edge;
				}
				edges.fj57();
			}
			return null;
		}

		/// <summary>
		/// Collects the outgoing tree edges in the node's own edge order; the caller sorts them
		/// afterwards.
		/// </summary>
		private static Phhn CollectTreeEdges(rAp6 node, IDataProvider layerMap)
		{
			Phhn result = new Phhn();
			fqJR edges = node.BApE(null);
			while (edges.vj5N())
			{
				Edge edge = edges.SjnK;
				if (IsTreeEdge(edge, layerMap))
				{
					result.Add(edge);
				}
				edges.fj57();
			}
			return result;
		}

		/// <summary>
		/// Breadth-first layering from root, limited to nodes that accept allows. Layer numbers go
		/// into layerMap and each layer becomes one Cqsf. An empty graph yields an empty array.
		/// </summary>
		private static Cqsf[] BuildLayers(Graph graph, rAp6 root, IDataProvider accept, NqCc layerMap)
		{
			qqOh layers = new qqOh();
			if (graph.fAm4())
			{
				return new Cqsf[0];
			}
			int layer = 0;
			layerMap.SetInt(root, layer);
			Cqsf current = new Cqsf(root);
			ISet<object> visited = new oqwb();
			visited.Add(root);
			while (!current.kqOp())
			{
				Cqsf previous = current;
				layers.XqOG(previous);
				current = new Cqsf();
				layer++;
				for (gqJh nodes = previous.iqsw(); nodes.vj5N(); nodes.fj57())
				{
					for (gqJh neighbors = nodes.qjnJ.HApe(); neighbors.vj5N(); neighbors.fj57())
					{
						rAp6 neighbor = neighbors.qjnJ;
						// A neighbour joins the next layer only if accept allows it and mqf8.a
						// succeeds on the visited set.
						if (accept.GetBool(neighbor) && mqf8.a<object>(visited, neighbor))
						{
							layerMap.SetInt(neighbor, layer);
							current.XqOG(neighbor);
						}
					}
				}
			}
			return (Cqsf[])layers.fqOd(new Cqsf[layers.Count]);
		}

		/// <summary>
		/// Visits the tree breadth-first from root. At each node it orders the tree edges by
		/// subtree size, gives them alternating order values, sorts the node's edges by those
		/// values, and then sets bend strings and angle values by rank and position. The reference
		/// edge receives the remaining angle.
		/// </summary>
		private static void OrientTree(Graph graph, IDataProvider accept, rAp6 root, mV0i representation, XqXT bends)
		{
			NqCc layerMap = uhOT.lhOB(new int[graph.qAm8()]);
			Cqsf[] layers = BuildLayers(graph, root, accept, layerMap);
			NqCc subtreeSizes = uhOT.lhOB(new int[graph.yAmf()]);
			ComputeSubtreeSizes(layers, (IDataProvider)layerMap, subtreeSizes);
			eVYW dual = representation.b();
			XqXT order = uhOT.KhOi(new int[graph.vAmy()]);
			Cqsf queue = new Cqsf();
			queue.Add(root);
			while (!queue.kqOp())
			{
				rAp6 node = queue.GqsS();
				Phhn treeEdges = CollectTreeEdges(node, (IDataProvider)layerMap);
				// A root that also has non-tree edges keeps its embedding; only its children are
				// queued.
				if (node == root && treeEdges.Count != node.XApW())
				{
					for (fqJR cursor = treeEdges.thhs(); cursor.vj5N(); cursor.fj57())
					{
						queue.Add(cursor.SjnK.Target);
					}
					continue;
				}
				// Largest subtree first, through SubtreeSizeComparer.
				treeEdges.iqOg(new SubtreeSizeComparer(subtreeSizes));
				Edge reference = FindNonTreeEdge(node, (IDataProvider)layerMap);
				// Without a non-tree edge, the edge to the largest subtree becomes the reference
				// and is drawn straight in both directions.
				if (reference == null)
				{
					reference = treeEdges.Ohh8();
					bends.Set(reference, string.Empty);
					bends.Set(dual.n(reference), string.Empty);
					queue.Add(reference.Target);
				}
				// The reference gets vAmy(), which is larger than any rank given below.
				order.SetInt(reference, graph.vAmy());
				int rank = 0;
				for (fqJR cursor = treeEdges.thhs(); cursor.vj5N(); cursor.fj57())
				{
					// Alternating signs spread the subtrees to both sides. Example: sizes 5, 3 and
					// 1 get 0, -1 and 2, and a fourth edge would get -3.
					int value = rank % 2 == 1 ? -rank : rank;
					order.SetInt(cursor.SjnK, value);
					rank++;
				}
				node.RApk(aA0I.IA0S(order));
				treeEdges.iqOg(aA0I.IA0S(order));
				Edge[] edges = treeEdges.QhhI();
				// Positive ranks bend with '>' except the last edge, which stays straight. Rank
				// zero stays straight with angle 2, 1 or 0 by its index. Negative ranks bend with
				// '<', except at index 0, which stays straight.
				for (int index = 0; index < edges.Length; index++)
				{
					Edge edge = edges[index];
					queue.Add(edge.Target);
					int position = order.GetInt(edge);
					if (position > 0)
					{
						if (index != edges.Length - 1)
						{
							bends.Set(edge, ">");
							bends.Set(dual.n(edge), "<");
							representation.a(edge, 0);
						}
						else
						{
							bends.Set(edge, string.Empty);
							bends.Set(dual.n(edge), string.Empty);
							representation.a(edge, 1);
						}
					}
					else if (position == 0)
					{
						bends.Set(edge, string.Empty);
						bends.Set(dual.n(edge), string.Empty);
						if (index == 0)
						{
							representation.a(edge, 2);
						}
						else if (index == 1)
						{
							representation.a(edge, 1);
						}
						else
						{
							representation.a(edge, 0);
						}
					}
					else if (index == 0)
					{
						bends.Set(edge, string.Empty);
						bends.Set(dual.n(edge), string.Empty);
						representation.a(edge, 1);
					}
					else
					{
						bends.Set(edge, "<");
						bends.Set(dual.n(edge), ">");
						representation.a(edge, index == 1 ? 1 : 0);
					}
				}
				// The reference angle depends on degree: 4 for a leaf, 2 for degree two, 2 or 1
				// for degree three depending on edges[0], and 1 from degree four up.
				int degree = node.XApW();
				if (degree == 1)
				{
					representation.a(reference, 4);
				}
				else if (degree == 2)
				{
					representation.a(reference, 2);
				}
				else if (degree == 3)
				{
					representation.a(reference, representation.Vjew(edges[0]) == 1 ? 2 : 1);
				}
				else if (degree >= 4)
				{
					representation.a(reference, 1);
				}
			}
			// Keeps an edge of face l() before cjdR() rebuilds the faces, then passes the face
			// that now holds that edge to d.
			Edge firstEdge = dual.l().b().SjnK;
			dual.cjdR();
			dual.d(dual.cjdR(firstEdge));
		}

		/// <summary>
		/// When the dual has one face (GjMK() == 1), the whole graph is oriented from its most
		/// central node and every edge is marked handled. Otherwise each component with at least
		/// five nodes is oriented from its CqsZ() node, over edges that RealEdgePredicate accepts.
		/// The edges leaving that component's non-root nodes are marked handled, so Ijoi leaves
		/// them alone.
		/// </summary>
		private static void OrientTrees(Graph graph, mV0i representation, XqXT bends, XqXT handled)
		{
			eVYW dual = representation.b();
			if (dual.GjMK() == 1)
			{
				rAp6 center = FindCentralNode(graph, dual);
				OrientTree(graph, Jh3E.oh3x((object)true), center, representation, bends);
				for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
				{
					handled.SetBool(edges.SjnK, true);
				}
				return;
			}
			Cqsf[] components = ahuU.a(graph, (IDataProvider)new RealEdgePredicate(dual));
			for (int index = 0; index < components.Length; index++)
			{
				Cqsf component = components[index];
				if (component.Count < 5)
				{
					continue;
				}
				NqCc members = uhOT.EhOE(new bool[graph.yAmf()]);
				for (gqJh nodes = component.iqsw(); nodes.vj5N(); nodes.fj57())
				{
					members.SetBool(nodes.qjnJ, true);
				}
				rAp6 root = component.CqsZ();
				OrientTree(graph, (IDataProvider)members, root, representation, bends);
				for (gqJh nodes = component.iqsw(); nodes.vj5N(); nodes.fj57())
				{
					rAp6 node = nodes.qjnJ;
					if (node == root)
					{
						continue;
					}
					for (fqJR edges = node.BApE(null); edges.vj5N(); edges.fj57())
					{
						handled.SetBool(edges.SjnK, true);
					}
				}
				for (gqJh nodes = component.iqsw(); nodes.vj5N(); nodes.fj57())
				{
					members.SetBool(nodes.qjnJ, false);
				}
			}
		}

		/// <summary>
		/// GjoM must run before bjoN, because bjoN reads and then disposes the arc maps that GjoM
		/// fills.
		/// </summary>
		public virtual void c(XqXT bends)
		{
			Graph network = new Graph();
			XqXT costMap = network.Cjb0();
			Lqf3 capacities = new Lqf3();
			Lqf3 groups = new Lqf3();
			NqCc labels = network.IjbT();
			rAp6[] terminals = new rAp6[2];
			// terminals receives the source and the sink, and supply is the total flow the source
			// must send.
			int supply = GjoM(network, costMap, capacities, terminals, labels, groups);
			khli.Hhlk(WVTL, network);
			bjoN(network, supply, costMap, terminals, capacities, groups, bends, labels);
			khli.OhlN(network);
			// Postprocessing is optional and skipped once the time budget is spent.
			if (postProcessing && a(WVTL))
			{
				Ijoi(bends);
			}
			network.Fjbv(costMap);
			network.Djb6(labels);
		}

		/// <summary>
		/// Postprocessing in three steps. It applies the bends through a(mV0i, XqXT) and reorients
		/// tree-like parts. Then, for each face, it rebalances angles at bridge edges and shifts
		/// angles between segment pairs that face the same neighbour face, keeping shifts that
		/// lower ComputeShiftCost.
		/// </summary>
		protected virtual void Ijoi(XqXT bends)
		{
			a(lVTn, bends);
			XqXT handled = uhOT.BhOM(new bool[WVTL.vAmy()]);
			OrientTrees(WVTL, lVTn, bends, handled);
			XqXT order = uhOT.KhOi(new int[WVTL.vAmy()]);
			eVYW dual = lVTn.b();
			for (FVuA faces = dual.Kj26(); faces.vj5N(); faces.fj57())
			{
				VVY4 face = faces.eu();
				// Faces with more than 30 edges are handled only while the time budget lasts.
				if (face.a() > 30 && !a(WVTL))
				{
					continue;
				}
				Edge startEdge = FindStartEdge(face, dual);
				// Rebalancing runs only when the start edge is a bridge, with the same face on
				// both sides.
				if (IsBridge(startEdge, dual))
				{
					NumberFaceEdges(startEdge, order, dual);
					int balance = GetBendBalance(startEdge, bends);
					Edge edge = GetNextEdge(startEdge, dual);
					// Walks face.a() - 2 edges. balance sums the turn of angles and bends seen so
					// far and decides which angle gets 1, 2 or 3.
					for (int index = 0; index < face.a() - 2; index++)
					{
						int angle = lVTn.Vjew(edge);
						Edge next = dual.p(edge);
						int nextAngle = lVTn.Vjew(next);
						// total is what remains to split between edge and next after one unit is
						// reserved. Example: angles 2 and 1 give total 2.
						int total = angle + nextAngle - 1;
						rAp6 source = edge.Source;
						if (IsBridge(edge, dual) && (angle > 1 || nextAngle > 1 || source.XApW() == 3) && next != edge && !handled.GetBool(edge) && !handled.GetBool(next))
						{
							if (source.XApW() == 2 && total >= 2)
							{
								lVTn.a(edge, 2);
								lVTn.a(next, 2);
								handled.SetBool(edge, true);
								handled.SetBool(next, true);
							}
							else if (source.XApW() == 3 && CountPositiveAngles(source, lVTn) == 3 && IsBridge(next, dual))
							{
								if (GetOrderDistance(edge, order, dual) - GetOrderDistance(next, order, dual) > 0)
								{
									if (angle == 1 && nextAngle == 2)
									{
										lVTn.a(edge, 2);
										lVTn.a(next, 1);
									}
									else if (angle == 1 && nextAngle == 1)
									{
										lVTn.a(edge, 2);
										lVTn.a(dual.p(next), 1);
									}
								}
								else if (angle == 1 && nextAngle == 2)
								{
									lVTn.a(next, 1);
									lVTn.a(dual.p(next), 2);
								}
								else if (angle == 2 && nextAngle == 1)
								{
									lVTn.a(edge, 1);
									lVTn.a(dual.p(next), 2);
								}
								handled.SetBool(edge, true);
								handled.SetBool(next, true);
								handled.SetBool(dual.p(next), true);
							}
							else if (balance > 0)
							{
								if (total >= 1)
								{
									lVTn.a(edge, 1);
									lVTn.a(next, nextAngle + angle - 1);
									handled.SetBool(edge, true);
									handled.SetBool(next, true);
								}
							}
							else if (balance < 0)
							{
								if (total >= 3)
								{
									lVTn.a(edge, 3);
									lVTn.a(next, nextAngle + angle - 3);
									handled.SetBool(edge, true);
									handled.SetBool(next, true);
								}
								else if (total == 2)
								{
									lVTn.a(edge, 2);
									lVTn.a(next, nextAngle + angle - 2);
									handled.SetBool(edge, true);
									handled.SetBool(next, true);
								}
							}
							else if (total >= 2)
							{
								lVTn.a(edge, 2);
								lVTn.a(next, nextAngle + angle - 2);
								handled.SetBool(edge, true);
								handled.SetBool(next, true);
							}
						}
						balance += GetAngleBendDelta(edge, lVTn);
						balance += GetBendBalance(edge, bends);
						// A node with four positive angles resets the running balance.
						if (CountPositiveAngles(source, lVTn) == 4)
						{
							balance = 0;
						}
						edge = GetNextEdge(edge, dual);
					}
				}
				// Segment shifting is limited to faces with more than four edges that are not the
				// face l().
				if (face.a() <= 4 || face == dual.l())
				{
					continue;
				}
				IList<object> neighborFaces = new Lqf3();
				IDictionary<object, object> segmentsByFace = new Bqwq();
				IList<object> allSegments = new Lqf3();
				Edge current = startEdge;
				int position = 0;
				int segmentIndex = 0;
				// Each face edge yields a forward segment at the position before its bends and a
				// backward segment after them. Indices therefore alternate forward and backward,
				// and both segments are filed under the face across the edge. Example: angle 3
				// then bends ">" raises the position by 1 and then by 1 more.
				for (int count = 0; count < face.a(); count++)
				{
					if (count > 0)
					{
						position += GetAngleBendDelta(current, lVTn);
					}
					Segment forward = new Segment(current, position, segmentIndex++, lVTn, true);
					allSegments.Add(forward);
					VVY4 neighborFace = dual.cjdR(dual.n(current));
					IList<object> faceSegments = (IList<object>)segmentsByFace[neighborFace];
					if (faceSegments == null)
					{
						faceSegments = new Lqf3();
						segmentsByFace[neighborFace] = faceSegments;
						neighborFaces.Add(neighborFace);
					}
					faceSegments.Add(forward);
					position += GetBendBalance(current, bends);
					Segment backward = new Segment(current, position, segmentIndex++, lVTn, false);
					allSegments.Add(backward);
					faceSegments.Add(backward);
					current = GetNextEdge(current, dual);
				}
				Segment[] segments = (Segment[])mqf8.a<object>(allSegments, (Array)new Segment[allSegments.Count]);
				IIterator faceIterator = mqf8.c<object>(neighborFaces);
				while (faceIterator.HasNext())
				{
					VVY4 otherFace = (VVY4)faceIterator.Next();
					if (otherFace == face)
					{
						continue;
					}
					IList<object> sharedSegments = (IList<object>)segmentsByFace[otherFace];
					bool changed = true;
					// At most 10 rounds per neighbour face; another round runs only if some pair
					// moved.
					for (int iteration = 0; iteration < 10 && changed; iteration++)
					{
						changed = false;
						SegmentPair[] pairs = BuildPairs(sharedSegments);
						for (int pairIndex = 0; pairIndex < pairs.Length; pairIndex++)
						{
							Segment first = pairs[pairIndex].First;
							Segment second = pairs[pairIndex].Second;
							int bestShift = 0;
							// Shift 0 is the baseline. Only a positive baseline cost starts the
							// search over shifts inside first's slack that second can absorb in
							// the opposite direction.
							int bestCost = ComputeShiftCost(first, second, segments, 0);
							if (bestCost > 0)
							{
								for (int shift = -first.LeftSlack; shift <= first.RightSlack; shift++)
								{
									bool feasible = shift < 0 ? second.RightSlack >= -shift : shift > 0 && second.LeftSlack >= shift;
									if (!feasible)
									{
										continue;
									}
									int cost = ComputeShiftCost(first, second, segments, shift);
									if (cost < bestCost)
									{
										bestCost = cost;
										bestShift = shift;
									}
								}
							}
							if (bestShift == 0)
							{
								continue;
							}
							ShiftSegment(first, bestShift, lVTn);
							ShiftSegment(second, -bestShift, lVTn);
							// After a shift, positions and slacks are recomputed in order, two
							// segments per step, because ShiftSegment changed angles.
							int offset = segments[0].Position;
							for (int index = 0; index < segments.Length; index++)
							{
								Segment segment = segments[index];
								if (index > 0)
								{
									offset += GetAngleBendDelta(segment.FaceEdge, lVTn);
								}
								segment.Position = offset;
								segment.Update();
								offset += GetBendBalance(segment.FaceEdge, bends);
								Segment follower = segments[++index];
								follower.Position = offset;
								follower.Update();
							}
							changed = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Moves shift units between the two angles at one end of a segment, adding to one and
		/// subtracting from the other so their sum stays the same. Forward segments use FaceEdge
		/// and its p successor; backward segments use the reverse edge and its successor with the
		/// signs swapped.
		/// </summary>
		private static void ShiftSegment(Segment segment, int shift, mV0i representation)
		{
			eVYW dual = representation.b();
			if (segment.IsForward())
			{
				representation.a(segment.FaceEdge, representation.Vjew(segment.FaceEdge) + shift);
				Edge edge = dual.p(segment.FaceEdge);
				representation.a(edge, representation.Vjew(edge) - shift);
			}
			else
			{
				Edge edge = dual.n(segment.FaceEdge);
				representation.a(edge, representation.Vjew(edge) - shift);
				Edge edge2 = dual.p(edge);
				representation.a(edge2, representation.Vjew(edge2) + shift);
			}
		}

		/// <summary>
		/// Pairs each segment that has some slack with every later segment that CanExchange
		/// accepts. Example: four segments yield at most six pairs.
		/// </summary>
		private SegmentPair[] BuildPairs(IList<object> segmentList)
		{
			IList<object> list = new Lqf3();
			Segment[] array = (Segment[])mqf8.a<object>(segmentList, (Array)new Segment[segmentList.Count]);
			for (int index = 0; index < array.Length - 1; index++)
			{
				Segment segment = array[index];
				if (segment.LeftSlack <= 0 && segment.RightSlack <= 0)
				{
					continue;
				}
				int num = index + 1;
				while (num < array.Length)
				{
					Segment other = array[num];
					if (Segment.CanExchange(segment, other))
					{
						list.Add(new SegmentPair(segment, other));
					}
					num++;
				}
			}
			return (SegmentPair[])mqf8.a<object>(list, (Array)new SegmentPair[list.Count]);
		}

		/// <summary>
		/// Replays the positions from first.Index + 1 to second.Index as if shift were applied;
		/// second keeps its own position when it is forward. It charges one for each rise over the
		/// previous position, plus any positive position, any depth beyond -4 and any distance
		/// outside the range the pair spans. Example: previous 1, position 2 and range 0..1 cost 1
		/// + 2 + 1 = 4.
		/// </summary>
		private static int ComputeShiftCost(Segment first, Segment second, Segment[] segments, int shift)
		{
			int lower = Math.Min(first.Position, second.Position);
			int upper = Math.Max(first.Position, second.Position);
			int previous = segments[first.Index].Position;
			if (first.IsForward())
			{
				previous += shift;
			}
			int cost = 0;
			for (int index = first.Index + 1; index <= second.Index; index++)
			{
				Segment segment = segments[index];
				int position;
				if (index == second.Index && second.IsForward())
				{
					position = segment.Position;
				}
				else
				{
					position = segment.Position + shift;
				}
				if (position > previous)
				{
					cost++;
				}
				if (position > 0)
				{
					cost += position;
				}
				else if (position < -4)
				{
					cost += Math.Abs(position + 4);
				}
				if (position < lower)
				{
					cost += lower - position;
				}
				else if (position > upper)
				{
					cost += position - upper;
				}
				previous = position;
			}
			return cost;
		}

		/// <summary>
		/// Distance in NumberFaceEdges order between an edge and its reverse. It is meaningful when
		/// both lie on the numbered face, as with bridges.
		/// </summary>
		private static int GetOrderDistance(Edge edge, XqXT order, eVYW dual)
		{
			Edge reverse = dual.n(edge);
			return Math.Abs(order.GetInt(edge) - order.GetInt(reverse));
		}

		/// <summary>
		/// Counts the outgoing edges whose angle value is above 0.
		/// </summary>
		private static int CountPositiveAngles(rAp6 node, mV0i representation)
		{
			int num = 0;
			fqJR edges = node.BApE(null);
			while (edges.vj5N())
			{
				if (representation.Vjew(edges.SjnK) > 0)
				{
					num++;
				}
				edges.fj57();
			}
			return num;
		}

		/// <summary>
		/// Numbers the face's edges from 0 at start in walking order, relying on GetNextEdge to
		/// return to start.
		/// </summary>
		private static void NumberFaceEdges(Edge start, XqXT order, eVYW dual)
		{
			int index = 0;
			order.SetInt(start, index++);
			Edge edge = GetNextEdge(start, dual);
			while (edge != start)
			{
				order.SetInt(edge, index++);
				edge = GetNextEdge(edge, dual);
			}
		}

		/// <summary>
		/// Turn of an angle value: 1 gives -1, 2 gives 0, 3 gives +1, 4 gives +2, 0 gives -2, and
		/// any other value gives 0.
		/// </summary>
		private static int GetAngleBendDelta(Edge edge, mV0i representation)
		{
			int angle = representation.Vjew(edge);
			switch (angle)
			{
				case 1:
				{
					return -1;
				}
				case 3:
				{
					return 1;
				}
				case 4:
				{
					return 2;
				}
				case 0:
				{
					return -2;
				}
			}
			return 0;
		}

		/// <summary>
		/// Net turn of a bend string: '&gt;' counts +1, '&lt;' counts -1 and other characters count
		/// 0. A null or empty string gives 0. Example: "&gt;&gt;&lt;" gives 1.
		/// </summary>
		private static int GetBendBalance(Edge edge, XqXT bends)
		{
			string text = (string)bends.Get(edge);
			if (text == null)
			{
				return 0;
			}
			if (text.Length == 0)
			{
				return 0;
			}
			int balance = 0;
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (c == '<')
				{
					balance--;
				}
				else if (c == '>')
				{
					balance++;
				}
			}
			return balance;
		}

		/// <summary>
		/// Next edge along the face: the p successor of the reverse edge.
		/// </summary>
		private static Edge GetNextEdge(Edge edge, eVYW dual)
		{
			return dual.p(dual.n(edge));
		}

		/// <summary>
		/// Prefers a bridge whose source has EApx() == 2, then the last bridge seen, then the
		/// face's first edge.
		/// </summary>
		private static Edge FindStartEdge(VVY4 face, eVYW dual)
		{
			Edge result = face.b().SjnK;
			fqJR edges = face.b();
			while (edges.vj5N())
			{
				Edge edge = edges.SjnK;
				if (IsBridge(edge, dual))
				{
					if (edge.Source.EApx() == 2)
					{
						return edge;
					}
					result = edge;
				}
				edges.fj57();
			}
			return result;
		}

		private static bool IsBridge(Edge edge, eVYW dual)
		{
			return dual.cjdR(edge) == dual.cjdR(dual.n(edge));
		}

		/// <summary>
		/// The base cost comes from e on the dual, cast to XV3n. With edge weights, it is scaled by
		/// the weight plus one, taken from lVTn.c(edge) when lVTn.f holds and otherwise from the
		/// edge itself. Example: base 2 and weight 3 give 8.
		/// </summary>
		private int GetEdgeCost(Edge edge)
		{
			int cost = ((XV3n)(object)lVTn.b()).e(edge);
			if (edgeWeights == null)
			{
				return cost;
			}
			Edge original = lVTn.f(edge) ? lVTn.c(edge) : edge;
			return (edgeWeights.a(original) + 1) * cost;
		}

		/// <summary>
		/// Builds the flow network and returns its total supply. Node vertices below degree 4 by
		/// YAp5() draw the shortfall from the source, and those above 4 send the excess to the
		/// sink; faces do the same by edge count. Face d() is the exception and always sends its
		/// count plus 4 to the sink. Face edges add angle arcs and bend arcs. Qualifying nodes also
		/// get helper vertices and paired left and right arcs.
		/// </summary>
		protected virtual int GjoM(Graph network, XqXT costMap, Lqf3 capacities, rAp6[] terminals, NqCc labels, Lqf3 groups)
		{
			tVT8 = WVTL.Cjb0();
			WVTI = WVTL.Cjb0();
			vVTs = WVTL.Cjb0();
			hVTa = WVTL.Cjb0();
			xVTD = WVTL.Cjb0();
			NqCc nodeVertices = WVTL.IjbT();
			BVuo faceVertices = lVTn.BjeZ();
			DVTw = network.Cjb0();
			aVTf = network.Cjb0();
			rAp6 source = network.tjbA();
			labels.Set(source, "S");
			rAp6 sink = network.tjbA();
			labels.Set(sink, "T");
			terminals[0] = source;
			terminals[1] = sink;
			int supply = 0;
			gqJh nodes = WVTL.Vjbm();
			while (nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				rAp6 nodeVertex = network.tjbA();
				labels.Set(nodeVertex, "V(" + node + ")");
				nodeVertices.Set(node, nodeVertex);
				// Example: YAp5() of 2 adds an arc of capacity 2 and raises supply by 2.
				if (node.YAp5() < 4)
				{
					Edge edge = network.fjbV(source, nodeVertex);
					costMap.Set(edge, sVTy);
					capacities.Add(new zV6L(edge, 4 - node.YAp5()));
					supply += 4 - node.YAp5();
				}
				if (node.YAp5() > 4)
				{
					Edge edge = network.fjbV(nodeVertex, sink);
					costMap.Set(edge, sVTy);
					capacities.Add(new zV6L(edge, node.YAp5() - 4));
				}
				nodes.fj57();
			}
			int faceIndex = 0;
			FVuA faces = lVTn.c();
			while (faces.vj5N())
			{
				VVY4 face = faces.eu();
				rAp6 faceVertex = network.tjbA();
				labels.Set(faceVertex, "F(" + faceIndex++ + ")");
				if (face.b().lj5o < 4 && lVTn.d() != face)
				{
					Edge edge = network.fjbV(source, faceVertex);
					costMap.Set(edge, sVTy);
					capacities.Add(new zV6L(edge, 4 - face.b().lj5o));
					supply += 4 - face.b().lj5o;
				}
				if (face.b().lj5o > 4 && lVTn.d() != face)
				{
					Edge edge = network.fjbV(faceVertex, sink);
					costMap.Set(edge, sVTy);
					capacities.Add(new zV6L(edge, face.b().lj5o - 4));
				}
				if (lVTn.d() == face)
				{
					Edge edge = network.fjbV(faceVertex, sink);
					costMap.Set(edge, sVTy);
					capacities.Add(new zV6L(edge, face.b().lj5o + 4));
				}
				faceVertices.nj5K(face, faceVertex);
				faces.fj57();
			}
			FVuA faceCursor = lVTn.c();
			while (faceCursor.vj5N())
			{
				VVY4 face = faceCursor.eu();
				rAp6 faceVertex = (rAp6)faceVertices.Get(face);
				fqJR edges = face.b();
				while (edges.vj5N())
				{
					Edge edge = edges.SjnK;
					rAp6 nodeVertex = (rAp6)nodeVertices.Get(edge.Source);
					// Angle arcs exist only at sources of degree at most 4, with capacity 0 for
					// nodes marked by e and 3 otherwise.
					if (edge.Source.XApW() <= 4)
					{
						Edge angleEdge = network.fjbV(nodeVertex, faceVertex);
						costMap.Set(angleEdge, sVTy);
						if (lVTn.e(edge.Source))
						{
							capacities.Add(new zV6L(angleEdge, 0));
						}
						else
						{
							capacities.Add(new zV6L(angleEdge, 3));
						}
						tVT8.Set(edge, angleEdge);
					}
					VVY4 adjacentFace = lVTn.d(lVTn.c(edge));
					rAp6 adjacentVertex = (rAp6)faceVertices.Get(adjacentFace);
					Edge bendEdge = network.fjbV(faceVertex, adjacentVertex);
					costMap.SetInt(bendEdge, GetEdgeCost(edge));
					vVTs.Set(edge, bendEdge);
					// A large capacity, so each bend arc is limited by its cost rather than by
					// capacity.
					capacities.Add(new zV6L(bendEdge, 10000));
					edges.fj57();
				}
				faceCursor.fj57();
			}
			XqXT helperVertices = WVTL.Cjb0();
			gqJh nodeCursor = WVTL.Vjbm();
			while (nodeCursor.vj5N())
			{
				rAp6 node = nodeCursor.qjnJ;
				if (!lVTn.e(node))
				{
					if (!PVTS || node.YAp5() > 4)
					{
						rAp6 nodeVertex = (rAp6)nodeVertices.Get(node);
						fqJR edges = node.BApE(null);
						while (edges.vj5N())
						{
							rAp6 helper = network.tjbA();
							labels.Set(helper, "H(" + node + "," + labels.Get(faceVertices.Get(lVTn.d(edges.SjnK))) + ")");
							helperVertices.Set(edges.SjnK, helper);
							Edge helperEdge = network.fjbV(helper, nodeVertex);
							costMap.Set(helperEdge, sVTy);
							capacities.Add(new zV6L(helperEdge, 1));
							WVTI.Set(edges.SjnK, helperEdge);
							edges.fj57();
						}
						// Each of the XApW() steps below pairs the edge reached by qjnW with the
						// edge before it around the node.
						edges.nj5c();
						Edge current = edges.SjnK;
						Edge lastLeft = null;
						Edge lastRight = null;
						Edge firstLeft = null;
						Edge firstRight = null;
						Lqf3 group = new Lqf3();
						for (int index = 0; index < node.XApW(); index++)
						{
							edges.qjnW();
							Edge previous = current;
							current = edges.SjnK;
							VVY4 currentFace = lVTn.d(current);
							VVY4 previousFace = lVTn.d(previous);
							rAp6 leftVertex = network.tjbA();
							rAp6 rightVertex = network.tjbA();
							labels.Set(leftVertex, "NC-L (" + previous.Target + "," + node + ")");
							labels.Set(rightVertex, "NC-R (" + previous.Target + "," + node + ")");
							int cost = GetEdgeCost(previous);
							Edge leftEdge = network.fjbV((rAp6)faceVertices.Get(currentFace), (rAp6)helperVertices.Get(previous));
							costMap.SetInt(leftEdge, cost);
							xVTD.Set(previous, leftEdge);
							Edge rightEdge = network.fjbV((rAp6)faceVertices.Get(previousFace), (rAp6)helperVertices.Get(current));
							costMap.SetInt(rightEdge, cost);
							hVTa.Set(previous, rightEdge);
							if (lastLeft != null)
							{
								aVTf.Set(leftEdge, lastLeft);
								DVTw.Set(lastLeft, leftEdge);
							}
							if (lastRight != null)
							{
								DVTw.Set(rightEdge, lastRight);
								aVTf.Set(lastRight, rightEdge);
							}
							lastRight = rightEdge;
							lastLeft = leftEdge;
							if (firstRight == null)
							{
								firstRight = lastRight;
							}
							if (firstLeft == null)
							{
								firstLeft = lastLeft;
							}
							// A corner's left and right arcs share capacity 1, so together they
							// carry at most one unit. All pairs of one node form one group.
							zV6L pair = new zV6L(1);
							pair.a(rightEdge);
							pair.a(leftEdge);
							capacities.Add(pair);
							group.Add(pair);
						}
						groups.Add(group);
						aVTf.Set(firstLeft, lastLeft);
						DVTw.Set(lastLeft, firstLeft);
						DVTw.Set(firstRight, lastRight);
						aVTf.Set(lastRight, firstRight);
					}
				}
				nodeCursor.fj57();
			}
			WVTL.Fjbv(helperVertices);
			WVTL.Djb6(nodeVertices);
			return supply;
		}

		/// <summary>
		/// Solves with PVT4 while time allows, otherwise with a new TVEk. It then builds each
		/// edge's bend string from six flows in a fixed order: right, left, backward, forward,
		/// reverse left and reverse right. The angle value is the angle-arc flow minus the
		/// helper-arc flow plus 1. Example: flows 2 and 0 give angle 3.
		/// </summary>
		protected virtual double bjoN(Graph network, int supply, XqXT costMap, rAp6[] terminals, Lqf3 capacities, Lqf3 groups, XqXT bends, NqCc labels)
		{
			XqXT flow = network.Cjb0();
			double cost;
			if (a(WVTL))
			{
				cost = PVT4.NjoT(network, terminals[0], terminals[1], costMap, flow, supply, capacities, groups, aVTf, DVTw);
			}
			else
			{
				cost = new TVEk().NjoT(network, terminals[0], terminals[1], costMap, flow, supply, capacities, groups, aVTf, DVTw);
			}
			StringBuilder builder = new StringBuilder(12);
			for (fqJR edges = WVTL.Cjbp(); edges.vj5N(); edges.fj57())
			{
				Edge edge = edges.SjnK;
				Edge reverse = lVTn.c(edges.SjnK);
				// The builder is reused, so it is cleared for each edge.
				builder.Length = 0;
				object leftArc = xVTD.Get(edge);
				int leftFlow = leftArc != null ? flow.GetInt(leftArc) : 0;
				object rightArc = hVTa.Get(edge);
				int rightFlow = rightArc != null ? flow.GetInt(rightArc) : 0;
				a(builder, rightFlow, '<');
				a(builder, leftFlow, '>');
				int forwardFlow = flow.GetInt(vVTs.Get(edge));
				int backwardFlow = flow.GetInt(vVTs.Get(reverse));
				a(builder, backwardFlow, '>');
				a(builder, forwardFlow, '<');
				object reverseLeftArc = xVTD.Get(reverse);
				int reverseLeftFlow = reverseLeftArc != null ? flow.GetInt(reverseLeftArc) : 0;
				object reverseRightArc = hVTa.Get(reverse);
				int reverseRightFlow = reverseRightArc != null ? flow.GetInt(reverseRightArc) : 0;
				a(builder, reverseLeftFlow, '<');
				a(builder, reverseRightFlow, '>');
				cVTZ += builder.Length;
				bends.Set(edge, builder.ToString());
				object angleArc = tVT8.Get(edge);
				int angleFlow = angleArc != null ? flow.GetInt(angleArc) : 0;
				object helperArc = WVTI.Get(edge);
				int helperFlow = helperArc != null ? flow.GetInt(helperArc) : 0;
				lVTn.a(edge, angleFlow - helperFlow + 1);
			}
			cVTZ /= 2;
			// Releases every map built by GjoM; none of them can be read after this call.
			WVTL.Fjbv(tVT8);
			WVTL.Fjbv(WVTI);
			WVTL.Fjbv(vVTs);
			WVTL.Fjbv(hVTa);
			WVTL.Fjbv(xVTD);
			network.Fjbv(flow);
			network.Fjbv(aVTf);
			network.Fjbv(DVTw);
			return cost;
		}

		/// <summary>
		/// Passes to bVi3.a only the edges whose bend string is non-empty, through
		/// BendStringPredicate.
		/// </summary>
		protected virtual void a(mV0i representation, XqXT bends)
		{
			bVi3.a(WVTL, representation, (IDataProvider)new BendStringPredicate(bends), bends);
		}

		/// <summary>
		/// Appends character count times; a count of zero or less appends nothing.
		/// </summary>
		protected static void a(StringBuilder builder, int count, char character)
		{
			for (int i = 0; i < count; i++)
			{
				builder.Append(character);
			}
		}
	}

}
