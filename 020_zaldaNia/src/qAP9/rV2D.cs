/*
 * Finds tree-shaped parts of a graph, lays each one out as a branching structure and then restores
 * the graph. RjoK picks the trees, either the whole graph around one root or one tree per
 * candidate component. For each tree it records the nodes, the edges and the set of edges stored
 * child-to-parent. ojot walks each tree breadth-first, giving nodes depths, inserting a dummy node
 * under every node with several children and assigning direction strings. jjoL later removes the
 * dummies, and wjon marks tree edges, deletes the added sibling edges and drops the tree list. The
 * trees, the chOO from d(), layoutInfo and layerStructure are shared between these phases, so ojot
 * must run after RjoK and before jjoL.
 */
namespace qAP9
{
	using System;
	using System.Collections.Generic;
	using System.Text;

	internal class rV2D : CVEw
	{
		/// <summary>
		/// Turned into a VVeD by CVEw.a only in ProcessWholeGraph; per-tree layout takes its
		/// direction from the root edge instead.
		/// </summary>
		private readonly sbyte orientation;
		/// <summary>
		/// Optional; when set it receives the root set after candidate detection, but the
		/// whole-graph branch of RjoK returns before notifying it.
		/// </summary>
		private readonly IVeO rootListener;
		/// <summary>
		/// Stored by ojot and read by every later phase, including the dummy removal in jjoL, so
		/// ojot must have run first.
		/// </summary>
		private mV0i layoutInfo;
		private XV3n layerStructure;
		/// <summary>
		/// Sibling edges created by AddSiblingEdge; wjon deletes them from the graph again.
		/// </summary>
		private Phhn addedEdges;
		/// <summary>
		/// Groups of two or more child edges sharing a parent, accumulated over all trees and
		/// exposed by b(); null until the first tree is processed.
		/// </summary>
		private Phhn edgeGroups;

		public rV2D(sbyte orientation, IVeO rootListener)
		{
			this.orientation = orientation;
			this.rootListener = rootListener;
		}

		/// <summary>
		/// Calls xY6i on the chOO from d(), then passes every non-root node of every tree to its
		/// xjbP; does nothing when there are no trees.
		/// </summary>
		public override void wjoC(LqyC graph)
		{
			System.Collections.Generic.IList<object> trees = this.c();
			if (trees == null)
			{
				return;
			}
			if (mqf8.b<object>((System.Collections.Generic.ICollection<object>)trees))
			{
				return;
			}
			chOO hider = this.d();
			hider.xY6i();
			IIterator iterator = mqf8.c<object>(trees);
			while (iterator.HasNext())
			{
				rV2D.TreeInfo tree = (rV2D.TreeInfo)iterator.Next();
				gqJh nodes = tree.Nodes.iqsw();
				while (nodes.vj5N())
				{
					rAp6 node = nodes.qjnJ;
					// In the whole-graph branch Nodes holds every graph node including the root,
					// so the root has to be skipped explicitly here.
					if (node != tree.Root)
					{
						hider.xjbP(node);
					}
					nodes.fj57();
				}
			}
		}

		/// <summary>
		/// Detection pass: a second call throws, and graphs where yAmf() is below i() yield no
		/// trees. Always returns false.
		/// </summary>
		public override bool RjoK(LqyC graph)
		{
			if (o())
			{
				throw new System.InvalidOperationException("Must not run tree detection multiple times.");
			}
			d(true);
			if (graph.yAmf() < i())
			{
				return false;
			}
			Lqf3 candidates = null;
			IDataProvider firstProvider = graph.ijb7(YldG.Cld3);
			IDataProvider secondProvider = graph.ijb7(ElHJ.QlHL);
			// When the whole node set passes the test, no candidates are built and candidates
			// stays null; otherwise each component that fails the test becomes a candidate.
			if (this.a(graph.Vjbm(), firstProvider, secondProvider))
			{
				this.a(false);
			}
			else
			{
				candidates = new Lqf3();
				System.Collections.Generic.IList<object> components = bhYQ.ChuH(graph, this.i(), secondProvider, firstProvider);
				this.a(this.a((zaldaNia.Algorithms.Graph)graph, components));
				IIterator componentIterator = mqf8.c<object>(components);
				while (componentIterator.HasNext())
				{
					thYK component = (thYK)componentIterator.Next();
					if (!this.a(component.LhYr, firstProvider, secondProvider))
					{
						candidates.Add(component.LhYr);
					}
				}
			}
			chOO hider = new chOO(graph);
			this.a(hider);
			Lqf3 trees = new Lqf3();
			((CVEw)this).a((System.Collections.Generic.IList<object>)trees);
			if (l())
			{
				// Whole-graph mode: one tree spanning all nodes and all edges of the graph.
				rV2D.TreeInfo tree = new rV2D.TreeInfo(ahuU.vhui(graph), new Cqsf(graph.Vjbm()), new Phhn(graph.Cjbp()));
				trees.Add(tree);
				// Edges returned by ahuU.ghuN are reversed in the graph and recorded as
				// DirectedEdges, so those edges now carry the child as source during traversal.
				Phhn reversed = ahuU.ghuN(graph, tree.Root);
				oqwb reversedSet = new oqwb();
				fqJR cursor = reversed.thhs();
				while (cursor.vj5N())
				{
					graph.ReverseEdge(cursor.SjnK);
					reversedSet.Add(cursor.SjnK);
					cursor.fj57();
				}
				tree.DirectedEdges = reversedSet;
				CollectEdgeGroups(tree);
				wjoC(graph);
				return false;
			}
			// Covers both the branch that never built candidates and an empty candidate list.
			if (candidates == null || candidates.rr())
			{
				return false;
			}
			oqwb roots = null;
			// Roots are collected only when someone listens for them.
			if (this.rootListener != null)
			{
				roots = new oqwb();
			}
			hider.bY6B();
			for (int index = 0; index < candidates.get_Count(); index++)
			{
				Cqsf candidate = (Cqsf)candidates.get_Item(index);
				rAp6 root = candidate.CqsZ();
				if (roots != null)
				{
					roots.Add(root);
				}
				// CreateTreeInfo runs after vY6M and before bY6B, so the breadth-first search sees
				// the graph as it stands between those two calls.
				hider.vY6M(candidate, true);
				rV2D.TreeInfo tree = CreateTreeInfo(root);
				trees.Add(tree);
				hider.bY6B();
				chOO.HhO1(graph, tree.Edges.thhs());
				// DirectedEdges must be set before CollectEdgeGroups, which relies on it to tell
				// which edge end is the child.
				tree.DirectedEdges = new oqwb((System.Collections.Generic.ICollection<object>)CVEw.a((zaldaNia.Algorithms.Graph)graph, tree.Root));
				CollectEdgeGroups(tree);
				hider.bY6B();
			}
			wjoC(graph);
			if (this.rootListener != null)
			{
				this.rootListener.a((System.Collections.Generic.ISet<object>)roots);
			}
			return false;
		}

		/// <summary>
		/// Breadth-first walk from the root. An out-edge outside DirectedEdges, or an in-edge
		/// inside it, leads to a child. Without a visited set this only terminates because tree
		/// edges never lead back to an ancestor.
		/// </summary>
		private void CollectEdgeGroups(rV2D.TreeInfo tree)
		{
			if (edgeGroups == null)
			{
				edgeGroups = new Phhn();
			}
			System.Collections.Generic.ISet<object> directedEdges = tree.DirectedEdges;
			Cqsf queue = new Cqsf(tree.Root);
			while (!queue.kqOp())
			{
				rAp6 node = queue.GqsS();
				Phhn children = new Phhn();
				fqJR outEdges = node.BApE(null);
				while (outEdges.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = outEdges.SjnK;
					if (!directedEdges.Contains((object)edge))
					{
						children.Add(edge);
						queue.Add(edge.jAye(node));
					}
					outEdges.fj57();
				}
				fqJR inEdges = node.mApB(null);
				while (inEdges.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = inEdges.SjnK;
					if (directedEdges.Contains((object)edge))
					{
						children.Add(edge);
						queue.Add(edge.jAye(node));
					}
					inEdges.fj57();
				}
				// Only nodes with at least two children form a group; leaves and single-child
				// nodes add nothing.
				if (children.Count > 1)
				{
					edgeGroups.sqOo(children);
				}
			}
		}

		/// <summary>
		/// Runs detection first if it has not happened yet. In candidate mode, and only when h() is
		/// 4, adds a new node and an edge from each root to it and stores that node as the tree's
		/// Connector. Always returns false.
		/// </summary>
		public override bool mjor(LqyC graph)
		{
			if (!o())
			{
				RjoK(graph);
			}
			if (l())
			{
				return false;
			}
			if (h() != 4)
			{
				return false;
			}
			if (c() == null || mqf8.b<object>((System.Collections.Generic.ICollection<object>)c()))
			{
				return false;
			}
			IIterator iterator = mqf8.c<object>(c());
			while (iterator.HasNext())
			{
				rV2D.TreeInfo tree = (rV2D.TreeInfo)iterator.Next();
				rAp6 connector = graph.tjbA();
				graph.fjbV(tree.Root, connector);
				tree.Connector = connector;
			}
			return false;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public override System.Collections.Generic.ICollection<object> g9()
		{
			if (c() == null)
			{
				return Eqfc.sqfd;
			}
			if (mqf8.b<object>((System.Collections.Generic.ICollection<object>)c()))
			{
				return Eqfc.sqfd;
			}
			Lqf3 nodes = new Lqf3();
			IIterator iterator = mqf8.c<object>(c());
			while (iterator.HasNext())
			{
				rV2D.TreeInfo tree = (rV2D.TreeInfo)iterator.Next();
				if (tree.Connector != null)
				{
					nodes.Add(tree.Connector);
				}
				nodes.Add(tree.Root);
			}
			return nodes;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual System.Collections.Generic.ISet<object> a()
		{
			if (c() != null && !mqf8.b<object>((System.Collections.Generic.ICollection<object>)c()))
			{
				oqwb roots = new oqwb();
				IIterator iterator = mqf8.c<object>(c());
				while (iterator.HasNext())
				{
					roots.Add(((rV2D.TreeInfo)iterator.Next()).Root);
				}
				return roots;
			}
			return null;
		}

		/// <summary>
		/// Null until CollectEdgeGroups has run at least once.
		/// </summary>
		internal virtual Phhn b()
		{
			return edgeGroups;
		}

		/// <summary>
		/// Stores the layout data for all later phases, then lays out either the single whole-graph
		/// tree or each tree separately when vAmy() is zero or l() holds.
		/// </summary>
		public override void ojot(LqyC graph, mV0i layoutData, XV3n layers)
		{
			layoutInfo = layoutData;
			layerStructure = layers;
			if (c() != null && !mqf8.b<object>((System.Collections.Generic.ICollection<object>)c()))
			{
				if (l() || graph.vAmy() == 0)
				{
					ProcessWholeGraph(graph);
					return;
				}
				ProcessTrees(graph);
			}
		}

		/// <summary>
		/// Per-tree layout: picks the root edge and direction, runs ProcessSubtree, removes the
		/// connector, then hands nodes and dummies to layoutInfo.c and resets layerStructure.
		/// </summary>
		private void ProcessTrees(LqyC graph)
		{
			IIterator iterator = mqf8.c<object>(c());
			while (iterator.HasNext())
			{
				rV2D.TreeInfo tree = (rV2D.TreeInfo)iterator.Next();
				rAp6 root = tree.Root;
				rAp6 connector = tree.Connector;
				zaldaNia.Algorithms.Edge rootEdge;
				// One-element arrays act as out parameters for this.a. flags[0] stays false when a
				// connector supplies the root edge.
				VVeD[] directions = new VVeD[1];
				bool[] flags = new bool[1];
				if (connector != null)
				{
					rootEdge = connector.CApn;
					directions[0] = layoutInfo.Kj26(rootEdge);
				}
				else
				{
					rootEdge = this.a(root, layoutInfo, layerStructure, directions, flags);
				}
				VVeD direction = directions[0];
				zaldaNia.Algorithms.Edge firstEdge = null;
				// The first edge from layerStructure that does not touch the connector is kept so
				// the reset at the end of the loop can start from it; it stays null with one or
				// fewer entries.
				if (layerStructure.GjMK() > 1)
				{
					fqJR cursor = layerStructure.l().b();
					firstEdge = cursor.SjnK;
					while (firstEdge.Source == connector || firstEdge.Target == connector)
					{
						cursor.fj57();
						firstEdge = cursor.SjnK;
					}
				}
				d().vY6M(tree.Nodes, true);
				ProcessSubtree(graph, tree, rootEdge, direction, flags[0]);
				// The connector only exists to fix the root edge during layout and is removed
				// right after.
				if (connector != null)
				{
					graph.ejbq(connector);
				}
				// With no connector, no flag and Vjew(rootEdge) equal to 4, the root's outgoing
				// tree edges (or, for child-to-parent edges, their layoutInfo.c counterparts
				// starting at the root) get 0 instead of the root being passed to layoutInfo.c.
				if (connector == null && !flags[0] && layoutInfo.Vjew(rootEdge) == 4)
				{
					System.Collections.Generic.ISet<object> directedEdges = tree.DirectedEdges;
					fqJR edges = tree.Edges.thhs();
					while (edges.vj5N())
					{
						zaldaNia.Algorithms.Edge edge = edges.SjnK;
						if (edge.Source == root)
						{
							layoutInfo.a(edge, 0);
						}
						else if (directedEdges.Contains((object)edge) && layoutInfo.c(edge).Source == root)
						{
							layoutInfo.a(layoutInfo.c(edge), 0);
						}
						edges.fj57();
					}
				}
				else
				{
					layoutInfo.c(root);
				}
				gqJh nodes = tree.Nodes.iqsw();
				while (nodes.vj5N())
				{
					layoutInfo.c(nodes.qjnJ);
					nodes.fj57();
				}
				gqJh dummies = tree.DummyNodes.iqsw();
				while (dummies.vj5N())
				{
					layoutInfo.c(dummies.qjnJ);
					dummies.fj57();
				}
				layerStructure.cjdR();
				if (firstEdge == null)
				{
					layerStructure.d(layerStructure.Kj26().eu());
				}
				else
				{
					layerStructure.d(layerStructure.cjdR(firstEdge));
				}
			}
		}

		/// <summary>
		/// Returns the first out-edge leading one level up, e.g. for a node at depth 3 the out-edge
		/// whose target has depth 2. In-edges are not examined, so null is returned when the only
		/// such edge points into the node.
		/// </summary>
		private static zaldaNia.Algorithms.Edge FindParentEdge(rAp6 node, NqCc depths)
		{
			int depth = depths.GetInt(node);
			fqJR outEdges = node.BApE(null);
			while (outEdges.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = outEdges.SjnK;
				if (depths.GetInt(edge.Target) == depth - 1)
				{
					return edge;
				}
				outEdges.fj57();
			}
			return null;
		}

		/// <summary>
		/// Whole-graph layout of the single tree, using the orientation field for direction and
		/// deferring sibling edges until the breadth-first pass ends.
		/// </summary>
		private void ProcessWholeGraph(LqyC graph)
		{
			rV2D.TreeInfo tree = (rV2D.TreeInfo)c()[0];
			rAp6 root = tree.Root;
			System.Collections.Generic.ISet<object> directedEdges = tree.DirectedEdges;
			IDataProvider edgeProvider = graph.ijb7(YldG.VldY);
			XqXT edgeSettings = e();
			zaldaNia.Algorithms.Edge rootEdge = null;

			// The root edge is any tree edge leading from the root to a child; a root with no such
			// edge throws.
			fqJR edges = tree.Edges.thhs();
			while (edges.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				if ((edge.Source == root && !directedEdges.Contains((object)edge)) || (edge.Target == root && directedEdges.Contains((object)edge)))
				{
					rootEdge = edge;
					break;
				}
				edges.fj57();
			}
			if (rootEdge == null)
			{
				throw new InvalidOperationException("Did not find any tree edge at root node");
			}
			// For a child-to-parent edge the child is the source, otherwise the target, so gY6x
			// always receives the child end.
			if (directedEdges.Contains((object)rootEdge))
			{
				d().gY6x(rootEdge.Source, false);
			}
			else
			{
				d().gY6x(rootEdge.Target, false);
			}
			d().kY6d(rootEdge);
			layerStructure.Kj26(rootEdge);
			layerStructure.GjMK(rootEdge);
			layerStructure.cjdR();
			layerStructure.d(layerStructure.cjdR(rootEdge));
			d().xY6i();

			zaldaNia.Algorithms.Edge firstEdge = layerStructure.l().b().SjnK;
			NqCc depths = layoutInfo.a().IjbT();
			// The root starts at depth 1, so children of the root get depth 2.
			depths.SetInt(root, 1);
			rAp6 previousChild = null;
			tree.DummyNodes = new Cqsf();
			oqwb treeEdges = new oqwb((System.Collections.Generic.ICollection<object>)tree.Edges);
			Cqsf queue = new Cqsf(root);
			Lqf3 siblingPairs = new Lqf3();
			VVeD direction = CVEw.a(orientation);

			while (!queue.kqOp())
			{
				rAp6 node = queue.GqsS();
				Phhn children = new Phhn();
				zaldaNia.Algorithms.Edge parentEdge = null;
				int childDepth = depths.GetInt(node) + 1;
				fqJR outEdges = node.BApE(null);
				while (outEdges.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = outEdges.SjnK;
					rAp6 target = edge.Target;
					if (treeEdges.Contains(edge))
					{
						if (!directedEdges.Contains((object)edge))
						{
							children.Add(edge);
							queue.XqOG(target);
							depths.SetInt(target, childDepth);
						}
					}
					else if (node != root && depths.GetInt(target) == depths.GetInt(node) - 1)
					{
						if (parentEdge != null)
						{
							throw new InvalidOperationException("Multiple edges to parent in tree graph!");
						}
						parentEdge = edge;
					}
					outEdges.fj57();
				}
				fqJR inEdges = node.mApB(null);
				while (inEdges.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = inEdges.SjnK;
					rAp6 source = edge.Source;
					if (treeEdges.Contains(edge))
					{
						if (directedEdges.Contains((object)edge))
						{
							children.Add(edge);
							queue.XqOG(source);
							depths.SetInt(source, childDepth);
						}
					}
					else if (node != root && depths.GetInt(source) == depths.GetInt(node) - 1)
					{
						if (parentEdge != null)
						{
							throw new InvalidOperationException("Multiple edges to parent in tree graph!");
						}
						parentEdge = edge;
					}
					inEdges.fj57();
				}
				if (children.kqOp())
				{
					continue;
				}
				fqJR childCursor = children.thhs();
				while (childCursor.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = childCursor.SjnK;
					rAp6 child = edge.jAye(node);
					if (edge != rootEdge)
					{
						layerStructure.Kj26(edge);
						layerStructure.a(edge, child, layerStructure.l());
					}
					// previousChild is not reset per parent, so consecutive nodes at equal depth
					// are paired even across parents. For example, if A has children b, c and D
					// has child e at the same depth, both (b, c) and (c, e) are paired.
					if (previousChild != null && depths.GetInt(previousChild) == childDepth)
					{
						siblingPairs.Add(new rV2D.NodePair(previousChild, child));
					}
					previousChild = child;
					childCursor.fj57();
				}
				// Edges keep their orientation when moved onto the dummy: a child-to-parent edge
				// becomes child-to-dummy, any other becomes dummy-to-child.
				if (children.Count > 1)
				{
					rAp6 dummy = CreateDummyNode(graph, node, tree, (zaldaNia.Algorithms.Edge)null, direction, true);
					zaldaNia.Algorithms.Edge dummyEdge = dummy.CApn;
					depths.SetInt(dummy, childDepth - 1);
					double maxLength = 0;
					fqJR groupCursor = children.thhs();
					while (groupCursor.vj5N())
					{
						zaldaNia.Algorithms.Edge edge = groupCursor.SjnK;
						rAp6 child = edge.jAye(node);
						bool directed = directedEdges.Contains((object)edge);
						if (directed)
						{
							graph.xjbG(edge, child, dummy);
							graph.xjbG(layerStructure.n(edge), dummy, child);
						}
						else
						{
							graph.xjbG(edge, dummy, child);
							graph.xjbG(layerStructure.n(edge), child, dummy);
						}
						Tlcn original = ((CVEw)this).a(edgeProvider, edge);
						Tlcn copy = original.YjbH();
						if (directed)
						{
							copy.IjNQ(0);
							// The dummy edge gets the largest original value over the group, e.g.
							// children with 10 and 25 give maxLength 25, while the rerouted copies
							// are set to 0 at that end.
							maxLength = System.Math.Max(maxLength, original.ajN4());
						}
						else
						{
							copy.OjNS(0);
							maxLength = System.Math.Max(maxLength, original.ljNy());
						}
						edgeSettings.Set(edge, copy);
						groupCursor.fj57();
					}
					Tlcn dummySettings = f().YjbH();
					dummySettings.OjNS(maxLength);
					edgeSettings.Set(dummyEdge, dummySettings);
				}
				AssignEdgeDirections(tree, children, direction, true, (zaldaNia.Algorithms.Edge)null);
				if (parentEdge != null)
				{
					// Uses the first child edge; runs after directions are assigned so the parent
					// side sees the final child edges.
					CVEw.a(node, parentEdge, children.Vhha(), false);
				}
			}
			// Sibling edges are added only after the walk so they cannot be taken for parent edges
			// while depths are still being compared.
			IIterator pairs = siblingPairs.ri();
			while (pairs.HasNext())
			{
				rV2D.NodePair pair = (rV2D.NodePair)pairs.Next();
				AddSiblingEdge(pair.First, pair.Second, depths, direction);
			}
			layerStructure.cjdR();
			layerStructure.d(layerStructure.cjdR(firstEdge));
			gqJh nodes = tree.Nodes.iqsw();
			while (nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				if (node != root)
				{
					layoutInfo.c(node);
				}
				else
				{
					// The root's outgoing edges get 0 and its GApt gets 4 instead of being passed
					// to layoutInfo.c like the other nodes.
					fqJR rootEdges = node.BApE(null);
					while (rootEdges.vj5N())
					{
						layoutInfo.a(rootEdges.SjnK, 0);
						rootEdges.fj57();
					}
					layoutInfo.a(node.GApt, 4);
				}
				nodes.fj57();
			}
			gqJh dummies = tree.DummyNodes.iqsw();
			while (dummies.vj5N())
			{
				layoutInfo.c(dummies.qjnJ);
				dummies.fj57();
			}
			layoutInfo.a().Djb6(depths);
		}

		/// <summary>
		/// Spreads children around the parent by index. With 5 children, middleIndex is 2 and
		/// splitIndex is 3, so indices 0-1 get "&gt;_", 2 gets "_" and 3-4 get "&lt;_". With 4
		/// children there is no middle, splitIndex is 2, so 0-1 get "&gt;_" and 2-3 get "&lt;_".
		/// </summary>
		private void AssignEdgeDirections(rV2D.TreeInfo tree, Phhn children, VVeD direction, bool flag, zaldaNia.Algorithms.Edge rootEdge)
		{
			if (children.kqOp())
			{
				return;
			}
			int middleIndex = -1;
			if (children.Count % 2 != 0)
			{
				middleIndex = (children.Count - 1) / 2;
			}
			rAp6 root = tree.Root;
			int splitIndex;
			if (middleIndex != -1)
			{
				splitIndex = middleIndex + 1;
			}
			else
			{
				splitIndex = (children.Count + 1) / 2;
			}
			int index = 0;
			fqJR cursor = children.thhs();
			while (cursor.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = cursor.SjnK;
				// For child-to-parent edges the layoutInfo.c counterpart is the one given a
				// direction.
				if (tree.DirectedEdges.Contains((object)edge))
				{
					edge = layoutInfo.c(edge);
				}
				// Edges leaving the root take the connector's direction string when there is one,
				// otherwise "_<_" without the flag or "_" with it.
				if (rootEdge != null && edge.Source == root)
				{
					CVEw.a(root, edge, rootEdge, false);
					if (tree.Connector != null)
					{
						layoutInfo.a(edge, layoutInfo.BjeZ(tree.Connector.CApn));
					}
					else if (!flag)
					{
						layoutInfo.a(edge, TransformDirections("_<_", direction));
					}
					else
					{
						layoutInfo.a(edge, TransformDirection('_', direction));
					}
				}
				else if (index == middleIndex)
				{
					layoutInfo.a(edge, TransformDirection('_', direction));
				}
				else if (index >= splitIndex)
				{
					layoutInfo.a(edge, TransformDirections("<_", direction));
				}
				else
				{
					layoutInfo.a(edge, TransformDirections(">_", direction));
				}
				layoutInfo.i(edge);
				cursor.fj57();
				index++;
			}
		}

		/// <summary>
		/// Per-tree breadth-first layout. Depths start at 1 on the root, each node with several
		/// children gets a dummy, and sibling edges are added immediately rather than deferred.
		/// </summary>
		private void ProcessSubtree(LqyC graph, rV2D.TreeInfo tree, zaldaNia.Algorithms.Edge rootEdge, VVeD direction, bool flag)
		{
			// Without a root edge the connector's edge supplies the ports; the caller provides one
			// or the other.
			VVY4 ports;
			if (rootEdge != null)
			{
				ports = layoutInfo.d(rootEdge);
			}
			else
			{
				ports = layoutInfo.d(tree.Connector.CApn);
			}
			rAp6 root = tree.Root;
			rAp6 previousChild = null;
			IDataProvider edgeProvider = graph.ijb7(YldG.VldY);
			XqXT edgeSettings = this.e();
			NqCc depths = graph.IjbT();
			depths.SetInt(root, 1);
			tree.DummyNodes = new Cqsf();
			oqwb treeEdges = new oqwb((System.Collections.Generic.ICollection<object>)tree.Edges);
			System.Collections.Generic.ISet<object> directedEdges = tree.DirectedEdges;
			Cqsf queue = new Cqsf(root);
			while (!queue.kqOp())
			{
				rAp6 node = queue.GqsS();
				Phhn children = null;
				fqJR outEdges = node.BApE(null);
				while (outEdges.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = outEdges.SjnK;
					// Child edges are recognised by the same orientation rule as in
					// CollectEdgeGroups; the list is only allocated once a child appears.
					if (treeEdges.Contains(edge) && !directedEdges.Contains((object)edge))
					{
						if (children == null)
						{
							children = new Phhn();
						}
						children.Add(edge);
					}
					outEdges.fj57();
				}
				fqJR inEdges = node.mApB(null);
				while (inEdges.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = inEdges.SjnK;
					if (treeEdges.Contains(edge) && directedEdges.Contains((object)edge))
					{
						if (children == null)
						{
							children = new Phhn();
						}
						children.Add(edge);
					}
					inEdges.fj57();
				}
				if (children == null || children.kqOp())
				{
					continue;
				}
				int childDepth = depths.GetInt(node) + 1;
				zaldaNia.Algorithms.Edge dummyEdge = null;
				double maxLength = 0;
				rAp6 dummy = null;
				if (children.Count > 1)
				{
					dummy = CreateDummyNode(graph, node, tree, rootEdge, direction, flag);
					dummyEdge = dummy.CApn;
					// The dummy sits at the parent's depth, one level above the children it
					// collects.
					depths.SetInt(dummy, childDepth - 1);
				}
				fqJR childCursor = children.thhs();
				while (childCursor.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = childCursor.SjnK;
					rAp6 child = edge.jAye(node);
					if (dummy != null)
					{
						bool directed = directedEdges.Contains((object)edge);
						if (directed)
						{
							graph.xjbG(edge, child, dummy);
						}
						else
						{
							graph.xjbG(edge, dummy, child);
						}
						if (dummyEdge != null)
						{
							Tlcn original = ((CVEw)this).a(edgeProvider, edge);
							Tlcn copy = original.YjbH();
							if (directed)
							{
								copy.IjNQ(0);
								maxLength = System.Math.Max(maxLength, original.ajN4());
							}
							else
							{
								copy.OjNS(0);
								maxLength = System.Math.Max(maxLength, original.ljNy());
							}
							edgeSettings.Set(edge, copy);
						}
					}
					// Depth is set before the sibling check so the comparison with previousChild
					// sees the child's final depth.
					depths.SetInt(child, childDepth);
					layerStructure.Kj26(edge);
					layerStructure.a(edge, child, ports);
					if (previousChild != null && depths.GetInt(previousChild) == childDepth)
					{
						AddSiblingEdge(previousChild, child, depths, direction);
					}
					previousChild = child;
					queue.XqOG(child);
					childCursor.fj57();
				}
				if (dummyEdge != null)
				{
					Tlcn dummySettings = f().YjbH();
					dummySettings.OjNS(maxLength);
					edgeSettings.Set(dummyEdge, dummySettings);
				}
				AssignEdgeDirections(tree, children, direction, flag, rootEdge);
			}
			// The depth map taken from graph.IjbT is handed back through Djb6 once the walk ends.
			graph.Djb6(depths);
		}

		/// <summary>
		/// Adds a dummy node, registers it with layerStructure and the tree, and connects it from
		/// the parent, so when it returns the edge from the parent is its only edge. The edge gets
		/// "_", except from the root with a root edge, where the same root rules as in
		/// AssignEdgeDirections apply.
		/// </summary>
		private rAp6 CreateDummyNode(LqyC graph, rAp6 parent, rV2D.TreeInfo tree, zaldaNia.Algorithms.Edge rootEdge, VVeD direction, bool flag)
		{
			rAp6 dummy = graph.tjbA();
			graph.Mjem(dummy, 1.0, 1.0);
			layerStructure.i(dummy);
			tree.DummyNodes.Add(dummy);
			zaldaNia.Algorithms.Edge edge = graph.fjbV(parent, dummy);
			layerStructure.Kj26(edge);
			VVY4 ports;
			if (rootEdge == null)
			{
				ports = layoutInfo.d();
			}
			else
			{
				ports = layoutInfo.d(rootEdge);
			}
			layerStructure.a(edge, dummy, ports);
			if (rootEdge != null && parent == tree.Root)
			{
				CVEw.a(parent, edge, rootEdge, false);
				if (tree.Connector != null)
				{
					layoutInfo.a(edge, layoutInfo.BjeZ(tree.Connector.CApn));
				}
				else if (!flag)
				{
					layoutInfo.a(edge, TransformDirections("_<_", direction));
				}
				else
				{
					layoutInfo.a(edge, TransformDirection('_', direction));
				}
			}
			else
			{
				layoutInfo.a(edge, TransformDirection('_', direction));
			}
			layoutInfo.i(edge);
			return dummy;
		}

		/// <summary>
		/// Links two same-depth nodes with an edge from layerStructure.j(), ties each end to its
		/// parent edge and zeroes that edge's settings. The edge is recorded so wjon can delete it.
		/// </summary>
		private void AddSiblingEdge(rAp6 first, rAp6 second, NqCc depths, VVeD direction)
		{
			zaldaNia.Algorithms.Edge edge = layerStructure.j().fjbV(first, second);
			layerStructure.Kj26(edge);
			zaldaNia.Algorithms.Edge copy = layerStructure.GjMK(edge);
			zaldaNia.Algorithms.Edge firstParentEdge = FindParentEdge(first, depths);
			CVEw.a(first, edge, firstParentEdge, false);
			zaldaNia.Algorithms.Edge secondParentEdge = FindParentEdge(second, depths);
			CVEw.a(second, copy, secondParentEdge, true);
			layoutInfo.a(edge, GetDirectionString(direction));
			layoutInfo.i(edge);
			if (addedEdges == null)
			{
				addedEdges = new Phhn();
			}
			addedEdges.Add(edge);
			Tlcn settings = f().YjbH();
			settings.OjNS(0);
			settings.IjNQ(0);
			settings.vYRL(0);
			e().Set(edge, settings);
		}

		/// <summary>
		/// Maps direction.f() to a single direction character; codes 2, 4 and any unlisted code all
		/// give "&lt;".
		/// </summary>
		private static string GetDirectionString(VVeD direction)
		{
			switch (direction.f())
			{
			case 1:
				return "_";
			case 0:
				return ">";
			default:
			case 2:
			case 4:
				return "<";
			case 3:
				return "^";
			}
		}

		/// <summary>
		/// Applies TransformDirection to each character, e.g. "&lt;_" with f() equal to 2 comes
		/// back unchanged.
		/// </summary>
		private static string TransformDirections(string directions, VVeD direction)
		{
			StringBuilder result = new StringBuilder();
			char[] characters = directions.ToCharArray();
			for (int index = 0; index < characters.Length; index++)
			{
				result.Append(TransformDirection(characters[index], direction));
			}
			return result.ToString();
		}

		/// <summary>
		/// Code 2 and any unlisted code leave the character as written; codes 0, 1 and 3 transform
		/// it through VVeD.
		/// </summary>
		private static char TransformDirection(char value, VVeD direction)
		{
			switch (direction.f())
			{
			case 1:
				return VVeD.a(value).c(1).BjeZ();
			case 0:
				return VVeD.a(value).b(2).BjeZ();
			default:
			case 2:
				return value;
			case 3:
				return VVeD.a(value).b(1).BjeZ();
			}
		}

		/// <summary>
		/// Breadth-first over all incident edges from the root. A node is marked visited when
		/// enqueued, so each node is reached once and Edges forms a spanning tree of what is
		/// reachable. The root itself is left out of Nodes.
		/// </summary>
		private static rV2D.TreeInfo CreateTreeInfo(rAp6 root)
		{
			Cqsf nodes = new Cqsf();
			Phhn edges = new Phhn();
			Cqsf queue = new Cqsf(root);
			oqwb visited = new oqwb();
			while (!queue.kqOp())
			{
				rAp6 node = queue.GqsS();
				if (node != root)
				{
					nodes.Add(node);
				}
				visited.Add(node);
				fqJR adjacent = node.QApv();
				while (adjacent.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = adjacent.SjnK;
					rAp6 opposite = edge.jAye(node);
					if (visited.Add(opposite))
					{
						edges.Add(edge);
						queue.XqOG(opposite);
					}
					adjacent.fj57();
				}
			}
			return new rV2D.TreeInfo(root, nodes, edges);
		}

		/// <summary>
		/// Only removes the dummy nodes inserted during layout.
		/// </summary>
		public override void jjoL(LqyC graph, mV0i layoutData)
		{
			RemoveDummyNodes(graph);
		}

		/// <summary>
		/// Edges are marked while the tree list still exists; clearing it afterwards makes later
		/// calls treat the graph as having no trees.
		/// </summary>
		public override void wjon(LqyC graph)
		{
			MarkEdges(graph);
			RemoveAddedEdges(graph);
			((CVEw)this).a((System.Collections.Generic.IList<object>)null);
		}

		/// <summary>
		/// Sets true for every graph edge in whole-graph mode, otherwise only for each tree's
		/// edges; does nothing unless the provider also accepts data.
		/// </summary>
		private void MarkEdges(LqyC graph)
		{
			IDataProvider provider = graph.ijb7(CVEw.mVEZ);
			if (provider == null)
			{
				return;
			}
			if (!((object)provider is IDataAcceptor))
			{
				return;
			}
			IDataAcceptor marker = (IDataAcceptor)(object)provider;
			if (l())
			{
				fqJR edges = graph.Cjbp();
				while (edges.vj5N())
				{
					marker.SetBool(edges.SjnK, true);
					edges.fj57();
				}
				return;
			}
			System.Collections.Generic.IList<object> trees = c();
			if (trees == null)
			{
				return;
			}
			if (mqf8.b<object>((System.Collections.Generic.ICollection<object>)trees))
			{
				return;
			}
			IIterator iterator = mqf8.c<object>(trees);
			while (iterator.HasNext())
			{
				fqJR edges = ((rV2D.TreeInfo)iterator.Next()).Edges.thhs();
				while (edges.vj5N())
				{
					marker.SetBool(edges.SjnK, true);
					edges.fj57();
				}
			}
		}

		/// <summary>
		/// For each dummy, every child edge is reconnected to the dummy's parent and its path
		/// extended through the dummy's center, then the dummy is deleted.
		/// </summary>
		private void RemoveDummyNodes(LqyC graph)
		{
			System.Collections.Generic.IList<object> trees = c();
			if (trees == null)
			{
				return;
			}
			if (mqf8.b<object>((System.Collections.Generic.ICollection<object>)trees))
			{
				return;
			}
			IIterator iterator = mqf8.c<object>(trees);
			while (iterator.HasNext())
			{
				rV2D.TreeInfo tree = (rV2D.TreeInfo)iterator.Next();
				System.Collections.Generic.ISet<object> directedEdges = tree.DirectedEdges;
				gqJh dummies = tree.DummyNodes.iqsw();
				while (dummies.vj5N())
				{
					rAp6 dummy = dummies.qjnJ;
					zaldaNia.Algorithms.Edge parentEdge = null;
					fqJR inEdges = dummy.mApB(null);
					// The parent edge is the in-edge outside DirectedEdges, i.e. the one
					// CreateDummyNode made from the parent.
					while (inEdges.vj5N())
					{
						if (!directedEdges.Contains((object)inEdges.SjnK))
						{
							parentEdge = inEdges.SjnK;
							break;
						}
						inEdges.fj57();
					}
					Phhn childEdges = new Phhn();
					fqJR adjacentEdges = dummy.QApv();
					while (adjacentEdges.vj5N())
					{
						zaldaNia.Algorithms.Edge edge = adjacentEdges.SjnK;
						if (edge != parentEdge)
						{
							childEdges.Add(edge);
						}
						adjacentEdges.fj57();
					}
					rAp6 parent = parentEdge.Source;
					qqOh parentPath = graph.njav(parentEdge);
					parentPath.WqOM(parentPath.TqOI);
					fhpl dummyCenter = graph.JjK9(dummy);
					bool firstDirection = CheckFirstDirection(childEdges);
					string parentDirections = layoutInfo.BjeZ(parentEdge);
					VVeD lastDirection = VVeD.a(parentDirections[parentDirections.Length - 1]);
					// When the children's first direction differs from the parent edge's last one,
					// a corner point is added so the parent path turns at the dummy center.
					if (firstDirection != lastDirection.e())
					{
						fhpl lastPoint = (fhpl)parentPath.NqOT();
						if (!firstDirection)
						{
							parentPath.Add(new fhpl(dummyCenter.X, lastPoint.Y));
						}
						else
						{
							parentPath.Add(new fhpl(lastPoint.X, dummyCenter.Y));
						}
					}
					// Iterates over a copy because the loop reconnects edges away from the dummy.
					fqJR edges = new Phhn(dummy.QApv()).thhs();
					while (edges.vj5N())
					{
						zaldaNia.Algorithms.Edge edge = edges.SjnK;
						if (edge != parentEdge)
						{
							bool directed = directedEdges.Contains((object)edge);
							qqOh path = graph.njav(edge);
							// LqOx is applied once before and once after the point changes for
							// child-to-parent edges, around the same prepend logic used for other
							// edges.
							if (directed)
							{
								path.LqOx();
							}
							fhpl firstPoint = (fhpl)path.WqO9();
							if (path.Count > 1)
							{
								fhpl secondPoint = (fhpl)path.WqO9();
								// Points within 1e-06 in Y count as level, so the inserted corner
								// lines up with the dummy center along X or Y accordingly.
								if (!(System.Math.Abs(firstPoint.Y - secondPoint.Y) < 1e-06))
								{
									path.bqOR(new fhpl(dummyCenter.X, secondPoint.Y));
								}
								else
								{
									path.bqOR(new fhpl(secondPoint.X, dummyCenter.Y));
								}
							}
							path.bqOR(dummyCenter);
							HhGx point = parentPath.TqOI;
							while (point != null)
							{
								path.bqOR(point.AhGX);
								point = point.dhG5();
							}
							// Reattaching keeps the edge's orientation: a parent-to-child edge now
							// starts at the parent, a child-to-parent edge now ends there.
							if (!directed)
							{
								graph.xjbG(edge, parent, edge.Target);
							}
							else
							{
								path.LqOx();
								graph.xjbG(edge, edge.Source, parent);
							}
							graph.HjaB(edge, path);
						}
						edges.fj57();
					}
					graph.ejbq(dummy);
					dummies.fj57();
				}
			}
		}

		/// <summary>
		/// Takes the first edge of the group. A one-character direction string uses
		/// layoutInfo.Kj26's e(); a longer one uses the negated e() of its first character.
		/// </summary>
		private bool CheckFirstDirection(Phhn edges)
		{
			zaldaNia.Algorithms.Edge edge = edges.Vhha();
			string directions = layoutInfo.BjeZ(edge);
			if (directions.Length == 1)
			{
				return layoutInfo.Kj26(edge).e();
			}
			return !VVeD.a(directions[0]).e();
		}

		/// <summary>
		/// Deletes every sibling edge that AddSiblingEdge recorded; a null or empty record is a
		/// no-op.
		/// </summary>
		private void RemoveAddedEdges(LqyC graph)
		{
			if (addedEdges == null)
			{
				return;
			}
			if (addedEdges.kqOp())
			{
				return;
			}
			fqJR cursor = addedEdges.thhs();
			while (cursor.vj5N())
			{
				graph.kjbl(cursor.SjnK);
				cursor.fj57();
			}
		}

		/// <summary>
		/// Holds two same-depth nodes so their sibling edge can be added after the whole-graph
		/// walk.
		/// </summary>
		private class NodePair
		{
			internal rAp6 First;
			internal rAp6 Second;

			internal NodePair(rAp6 first, rAp6 second)
			{
				First = first;
				Second = second;
			}
		}

		private class TreeInfo
		{
			internal rAp6 Root;
			/// <summary>
			/// From CreateTreeInfo it excludes the root; in whole-graph mode it holds every graph
			/// node.
			/// </summary>
			internal Cqsf Nodes;
			internal Phhn Edges;
			/// <summary>
			/// Edges stored child-to-parent; all others in Edges run parent-to-child.
			/// </summary>
			internal System.Collections.Generic.ISet<object> DirectedEdges;
			/// <summary>
			/// Replaced with a fresh queue by each layout pass and emptied of meaning once jjoL
			/// deletes the dummies.
			/// </summary>
			internal Cqsf DummyNodes;
			/// <summary>
			/// Set by mjor and removed from the graph by ProcessTrees after layout.
			/// </summary>
			internal rAp6 Connector;

			public TreeInfo(rAp6 root, Cqsf nodes, Phhn edges)
			{
				Root = root;
				Nodes = nodes;
				Edges = edges;
			}
		}
	}
}
