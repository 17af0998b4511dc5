/*
 * Lays out a graph that must be a tree. Yji9 picks a root, sorts children with childComparer, then
 * CalculateSubtrees builds left and right contours bottom-up to find each child's horizontal
 * offset from its parent. c then turns those offsets into x coordinates top-down, and PlaceLayers
 * sets y per depth level, places edge ports by portStyle and adds bends by routingStyle. The
 * graph, tree and subtreeData fields hold state for one Yji9 run and are shared by these helpers,
 * so the steps must run in that order.
 */
using System;
using System.Collections.Generic;
using qAIS;
using qAMR;
using qAPs;
using zaldaNia.Algorithms;

namespace qAP9
{
	internal class EATG : bAT6
	{
		/// <summary>
		/// Rooted view built in Yji9; BuildLayers and c take the root from its b().
		/// </summary>
		private WA0U tree;
		private LqyC graph;
		private IComparer<object> childComparer;
		/// <summary>
		/// Per-node Subtree map, taken from the graph with IjbT at the start of Yji9 and handed
		/// back with Djb6 at its end.
		/// </summary>
		private NqCc subtreeData;
		/// <summary>
		/// 1 adds two bends to each out-edge of nodes with several out-edges; any other value adds
		/// none.
		/// </summary>
		private int routingStyle;
		/// <summary>
		/// 1 centers both ports on each edge, 2 spreads source ports across the source's width, and
		/// any other value leaves ports untouched.
		/// </summary>
		private int portStyle;
		/// <summary>
		/// Clearance that CalculateSubtrees keeps at the tightest level between neighbouring
		/// sibling subtrees.
		/// </summary>
		private double minimalNodeDistance = 20.0;
		/// <summary>
		/// Vertical gap between the bottom of one level's tallest node and the top of the next;
		/// bends sit at its middle.
		/// </summary>
		private double layerDistance = 40.0;

		public EATG()
		{
			// Default comparer; Yji9 hands the root to it first when it is an lA0P.
			childComparer = new mA08();
		}

		public virtual IComparer<object> b()
		{
			return childComparer;
		}

		public virtual void a(IComparer<object> comparer)
		{
			childComparer = comparer;
		}

		public virtual int c()
		{
			return portStyle;
		}

		public virtual void a(int style)
		{
			portStyle = style;
		}

		public virtual int d()
		{
			return routingStyle;
		}

		public virtual void b(int style)
		{
			routingStyle = style;
		}

		/// <summary>Gets the minimal distance between two nodes on the same level.</summary>
		public virtual double e()
		{
			return minimalNodeDistance;
		}

		/// <summary>Sets the minimal distance between two nodes on the same level.</summary>
		public virtual void a(double distance)
		{
			minimalNodeDistance = distance;
		}

		/// <summary>Gets the distance between two levels.</summary>
		public virtual double f()
		{
			return layerDistance;
		}

		/// <summary>Sets the distance between two levels.</summary>
		public virtual void b(double distance)
		{
			layerDistance = distance;
		}

		public override void Yji9(LqyC g)
		{
			if (!ahuU.vhuB(g))
			{
				throw new InvalidInputException("Graph is not a tree");
			}
			// UAT0 is the lookup key; when hA0t.a finds no node, ahuU.vhui supplies the root.
			rAp6 root = hA0t.a(g, UAT0);
			if (root == null)
			{
				root = ahuU.vhui(g);
			}
			// This must happen before SortChildren, so a root-aware comparer already knows the
			// root when sorting begins.
			lA0P rootedComparer = childComparer as lA0P;
			if (rootedComparer != null)
			{
				rootedComparer.b(root);
			}
			// Collected before WA0U is built; the loop at the end passes these edges to
			// ReverseEdge only after all coordinates and paths are set.
			Phhn reversedEdges = ahuU.ghuN(g, root);
			graph = g;
			tree = new WA0U(g, root);
			VlAI.blAz(g, true);
			subtreeData = g.IjbT();
			// Skipped when fAm4 holds. The order matters: c reads offsets that CalculateSubtrees
			// stores, and PlaceLayers keeps the x values that c assigned.
			if (!g.fAm4())
			{
				SortChildren();
				CalculateSubtrees(root);
				c(tree);
				PlaceLayers(tree);
			}
			while (!reversedEdges.kqOp())
			{
				// Each edge's OjLx value goes through VlAI.klAQ before the edge itself is
				// reversed.
				zaldaNia.Algorithms.Edge edge = reversedEdges.Ohh8();
				VlAI.klAQ(g.OjLx(edge));
				g.ReverseEdge(edge);
			}
			g.Djb6(subtreeData);
		}

		/// <summary>
		/// Passes childComparer to RApk on every node before any contour is built; with a null
		/// comparer nothing is reordered.
		/// </summary>
		private void SortChildren()
		{
			if (childComparer != null)
			{
				gqJh nodes = graph.Vjbm();
				while (nodes.vj5N())
				{
					nodes.qjnJ.RApk(childComparer);
					nodes.fj57();
				}
			}
		}

		/// <summary>
		/// Recursively raises heights[layer] to the Cjap value of every node at that depth; the
		/// array needs a slot for each depth below the starting layer.
		/// </summary>
		private void CollectLayerHeights(double[] heights, int layer, rAp6 node)
		{
			heights[layer] = Math.Max(heights[layer], graph.Cjap(node));
			gqJh children = node.LApb();
			while (children.vj5N())
			{
				CollectLayerHeights(heights, layer + 1, children.qjnJ);
				children.fj57();
			}
		}

		private void PlaceLayers(WA0U tree)
		{
			qqOh[] layers = BuildLayers(tree);
			double[] layerHeights = new double[layers.Length];
			for (int layer = 0; layer < layers.Length; layer++)
			{
				double maxHeight = 0.0;
				WVYw cursor = layers[layer].Cursor();
				while (cursor.vj5N())
				{
					rAp6 node = (rAp6) cursor.sj55;
					maxHeight = Math.Max(maxHeight, graph.Cjap(node));
					cursor.fj57();
				}
				layerHeights[layer] = maxHeight;
			}

			// Starting one layerDistance below zero puts the top of level 0 at 0. Example with
			// layerDistance 40 and level heights 30 and 50: level 0 ends at 30 with centers at 15;
			// level 1 ends at 120 with centers at 95, so its top is 70.
			double layerBottom = -layerDistance;
			for (int layer = 0; layer < layers.Length; layer++)
			{
				layerBottom += layerDistance + layerHeights[layer];
				WVYw cursor = layers[layer].Cursor();
				while (cursor.vj5N())
				{
					rAp6 node = (rAp6) cursor.sj55;
					graph.djKu(node, graph.ajKU(node), layerBottom - layerHeights[layer] / 2.0);
					cursor.fj57();
				}
			}

			// Both ports sit at the horizontal center: half the box's Vj2V toward larger y at the
			// source, and half toward smaller y at the target.
			if (portStyle == 1)
			{
				fqJR edges = graph.Cjbp();
				while (edges.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = edges.SjnK;
					eAYX sourceBox = graph.yj2l(edge.Source);
					graph.sjai(edge, new fhpl(0.0, sourceBox.Vj2V / 2.0));
					eAYX targetBox = graph.yj2l(edge.Target);
					graph.PjaM(edge, new fhpl(0.0, -targetBox.Vj2V / 2.0));
					edges.fj57();
				}
			}
			else if (portStyle == 2)
			{
				gqJh nodes = graph.Vjbm();
				while (nodes.vj5N())
				{
					rAp6 node = nodes.qjnJ;
					// Nodes without out-edges are skipped, which also avoids dividing by zero.
					// Each out-edge gets its own slot of the rjam width with the port in the
					// slot's middle: width 60 and three edges give spacing 20 and x offsets -20,
					// 0, 20.
					if (node.XApW() > 0)
					{
						double portSpacing = graph.rjam(node) / node.XApW();
						double portX = -graph.rjam(node) / 2.0 + portSpacing / 2.0;
						for (zaldaNia.Algorithms.Edge edge = node.GApt; edge != null; edge = edge.gAyd)
						{
							graph.sjai(edge, new fhpl(portX, graph.Cjap(node) / 2.0));
							graph.PjaM(edge, new fhpl(0.0, -graph.Cjap(edge.Target) / 2.0));
							portX += portSpacing;
						}
					}
					nodes.fj57();
				}
			}

			// For nodes with more than one out-edge, every out-edge gets two bends at the vertical
			// middle of the gap below its level, at the X values of ajbS and wjaN. With the
			// heights above, level 0 ends at 30, the next starts at 70, and the bends lie at y 50.
			if (routingStyle == 1)
			{
				// Same frame as the placement loop, where level 0 starts at 0.
				layerBottom = layerHeights[0];
				for (int layer = 0; layer < layers.Length - 1; layer++)
				{
					double nextLayerTop = layerBottom + layerDistance;
					WVYw cursor = layers[layer].Cursor();
					while (cursor.vj5N())
					{
						rAp6 node = (rAp6) cursor.sj55;
						if (node.XApW() > 1)
						{
							fqJR outEdges = node.BApE(null);
							while (outEdges.vj5N())
							{
								qqOh points = graph.tja0(outEdges.SjnK);
								// Appended after any points tja0 already returned.
								points.Add(new fhpl(graph.ajbS(outEdges.SjnK).X, nextLayerTop - layerDistance / 2.0));
								points.Add(new fhpl(graph.wjaN(outEdges.SjnK).X, nextLayerTop - layerDistance / 2.0));
								graph.hjaE(outEdges.SjnK, points);
								outEdges.fj57();
							}
						}
						cursor.fj57();
					}
					layerBottom = nextLayerTop + layerHeights[layer + 1];
				}
			}
		}

		/// <summary>
		/// Groups nodes by depth. Each child's index is its parent's plus one, so the result
		/// doesn't depend on the order in which qqOh returns nodes. tree.c() must be at least the
		/// number of levels, or layers[layer + 1] is out of range.
		/// </summary>
		private qqOh[] BuildLayers(WA0U tree)
		{
			qqOh[] layers = new qqOh[tree.c()];
			for (int index = 0; index < layers.Length; index++)
			{
				layers[index] = new qqOh();
			}
			NqCc layerIndex = uhOT.chOk();
			rAp6 root = tree.b();
			layerIndex.SetInt(root, 0);
			layers[0].XqOG(root);
			qqOh queue = new qqOh();
			queue.zqOU(root);
			while (!queue.kqOp())
			{
				rAp6 node = (rAp6) queue.WqO9();
				int layer = layerIndex.GetInt(node);
				gqJh children = node.LApb();
				while (children.vj5N())
				{
					rAp6 child = children.qjnJ;
					layerIndex.SetInt(child, layer + 1);
					layers[layer + 1].XqOG(child);
					queue.zqOU(child);
					children.fj57();
				}
			}
			return layers;
		}

		/// <summary>
		/// Root goes to x 0 and each child to its parent's x plus its Subtree.offset; y values
		/// stay. A child is queued only after its x is set, so a parent is always placed before its
		/// children are read.
		/// </summary>
		public virtual void c(WA0U tree)
		{
			qqOh queue = new qqOh();
			rAp6 root = tree.b();
			if (root != null)
			{
				queue.zqOU(root);
				graph.djKu(root, 0.0, graph.EjKF(root));
			}
			while (!queue.kqOp())
			{
				rAp6 parent = (rAp6) queue.WqO9();
				gqJh children = parent.LApb();
				while (children.vj5N())
				{
					rAp6 child = children.qjnJ;
					Subtree subtree = (Subtree) subtreeData.Get(child);
					graph.djKu(child, graph.ajKU(parent) + subtree.offset, graph.EjKF(child));
					queue.zqOU(child);
					children.fj57();
				}
			}
		}

		/// <summary>
		/// Iterative post-order walk: a node's Subtree is built only after its children's Subtrees
		/// exist.
		/// </summary>
		private void CalculateSubtrees(rAp6 root)
		{
			qqOh stack = new qqOh();
			if (root != null)
			{
				stack.Add(root);
			}
			NqCc expanded = uhOT.chOk();
			while (!stack.kqOp())
			{
				rAp6 node = (rAp6) stack.nqOF();
				// First time at the top: its children are pushed above it and it is marked. It is
				// read again only after all of them have been removed and processed.
				if (!expanded.GetBool(node))
				{
					gqJh childCursor = node.LApb();
					while (childCursor.vj5N())
					{
						stack.zqOU(childCursor.qjnJ);
						childCursor.fj57();
					}
					expanded.SetBool(node, true);
					continue;
				}

				stack.WqO9();
				// Leaf: one entry per side with half the rjam width at offset 0.
				if (tree.e(node))
				{
					subtreeData.Set(node, new Subtree(this, node));
					continue;
				}

				// merged starts from the first child's contour lists themselves, not copies, and
				// the first child's position is the reference 0.
				Cqsf children = new Cqsf(node.LApb());
				Subtree child = (Subtree) subtreeData.Get(children.CqsZ());
				Subtree merged = new Subtree(this, child.leftContour, child.rightContour, 0.0);
				// An only child keeps offset 0 and sits straight below its parent; the parent's
				// entry is put ahead of both contours.
				if (children.Count == 1)
				{
					merged.leftContour.bqOR(new ContourEntry(graph.rjam(node) / 2.0, 0.0));
					merged.rightContour.bqOR(new ContourEntry(graph.rjam(node) / 2.0, 0.0));
					subtreeData.Set(node, merged);
					continue;
				}

				gqJh cursor = children.iqsw();
				while (cursor.vj5N())
				{
					rAp6 childNode = cursor.qjnJ;
					if (!childNode.Equals(children.CqsZ()))
					{
						child = (Subtree) subtreeData.Get(childNode);
						WVYw right = merged.rightContour.Cursor();
						WVYw left = child.leftContour.Cursor();
						// Starts huge so the first level sets it; every stored contour holds at
						// least one entry, so the loop runs at least once.
						double minGap = int.MaxValue;
						double leftSum = 0.0;
						double rightSum = 0.0;
						while (right.vj5N() && left.vj5N())
						{
							ContourEntry rightEntry = (ContourEntry) right.sj55;
							right.fj57();
							ContourEntry leftEntry = (ContourEntry) left.sj55;
							left.fj57();
							rightSum += rightEntry.offset;
							leftSum += leftEntry.offset;
							// Entry offsets are relative to the entry above, so the sums are
							// running horizontal positions. The term is the free space on this
							// level between the merged right side and the child's left side, with
							// the child unshifted.
							minGap = Math.Min(minGap, leftSum - rightSum - rightEntry.halfWidth - leftEntry.halfWidth);
						}
						// Shifts the child so the tightest level has exactly minimalNodeDistance
						// of space. Two top entries of half width 10 at offset 0 give minGap -20,
						// so with distance 20 the offset is 40 and the centers are 40 apart.
						child.offset = minimalNodeDistance - minGap;
						leftSum += child.offset;
						// Offsets are measured from the first child, so the head of the child's
						// right contour takes this offset as its position.
						ContourEntry first = (ContourEntry) child.rightContour.HqOL;
						first.offset = child.offset;
						// The merged side is deeper, so its remaining entries extend the child's
						// right contour. shift converts the first one from a position on the
						// merged outline into an offset from the child's last entry; later entries
						// are already relative to the one above.
						if (right.vj5N() && !left.vj5N())
						{
							double shift = rightSum - SumOffsets(child.rightContour);
							while (right.vj5N())
							{
								ContourEntry entry = (ContourEntry) right.sj55;
								right.fj57();
								child.rightContour.XqOG(new ContourEntry(entry.halfWidth, entry.offset + shift));
								shift = 0.0;
							}
						}
						else if (!right.vj5N() && left.vj5N())
						{
							// Mirror case: the child is deeper, so its remaining left entries
							// extend merged's left contour, using the same one-time shift.
							double shift = leftSum - SumOffsets(merged.leftContour);
							while (left.vj5N())
							{
								ContourEntry entry = (ContourEntry) left.sj55;
								left.fj57();
								merged.leftContour.XqOG(new ContourEntry(entry.halfWidth, entry.offset + shift));
								shift = 0.0;
							}
						}
						// The newest child now forms the right outline; the list is shared with
						// that child's Subtree.
						merged.rightContour = child.rightContour;
						subtreeData.Set(node, merged);
					}
					cursor.fj57();
				}

				// child is the last one merged, so the parent is centered between its first and
				// last child. Example: a last child at 80 gives a shift of -40, placing those
				// children at -40 and 40. The contour heads are shifted too, since they become
				// relative to the parent once its entry is put ahead of them.
				double centerShift = -child.offset / 2.0;
				gqJh shiftCursor = children.iqsw();
				while (shiftCursor.vj5N())
				{
					Subtree shifted = (Subtree) subtreeData.Get(shiftCursor.qjnJ);
					shifted.offset += centerShift;
					ContourEntry entry = (ContourEntry) shifted.rightContour.HqOL;
					entry.offset += centerShift;
					entry = (ContourEntry) shifted.leftContour.HqOL;
					entry.offset += centerShift;
					shiftCursor.fj57();
				}
				merged.leftContour.bqOR(new ContourEntry(graph.rjam(node) / 2.0, 0.0));
				merged.rightContour.bqOR(new ContourEntry(graph.rjam(node) / 2.0, 0.0));
			}
		}

		/// <summary>
		/// Horizontal position of the contour's deepest entry relative to its reference; an empty
		/// contour gives 0.
		/// </summary>
		private double SumOffsets(qqOh contour)
		{
			double sum = 0.0;
			WVYw cursor = contour.Cursor();
			while (true)
			{
				if (!cursor.vj5N()) break;
				ContourEntry entry = (ContourEntry) cursor.sj55;
				sum += entry.offset;
				cursor.fj57();
			}
			return sum;
		}

		/// <summary>
		/// Key passed to hA0t.a in Yji9 to look up the root node.
		/// </summary>
		public static readonly ThhK<bool> UAT0 = IlmA.slmG;
		/// <summary>
		/// Result for one node: offset is its x relative to its parent, as c reads it, and each
		/// contour holds one entry per level from the node downward.
		/// </summary>
		internal class Subtree
		{
			internal double offset;
			internal qqOh rightContour;
			internal qqOh leftContour;
			private readonly EATG owner;

			internal Subtree(EATG owner) : this(owner, new qqOh(), new qqOh(), 0.0)
			{
			}

			/// <summary>
			/// Separate entry objects per side, so changing one side's head leaves the other
			/// unchanged.
			/// </summary>
			internal Subtree(EATG owner, rAp6 node) : this(owner)
			{
				ContourEntry entry = new ContourEntry(this.owner.graph.rjam(node) / 2.0, 0.0);
				leftContour.bqOR(entry);
				entry = new ContourEntry(this.owner.graph.rjam(node) / 2.0, 0.0);
				rightContour.bqOR(entry);
			}

			internal Subtree(EATG owner, qqOh leftContour, qqOh rightContour, double offset)
			{
				this.owner = owner;
				this.leftContour = leftContour;
				this.rightContour = rightContour;
				this.offset = offset;
			}

			public override string ToString()
			{
				return "offset=" + offset;
			}
		}

		/// <summary>
		/// Simple class to represent a node's half width and
		/// center offset relative to its parent's center
		/// </summary>
		internal class ContourEntry
		{
			internal double halfWidth;
			internal double offset;

			internal ContourEntry(double halfWidth, double offset)
			{
				this.halfWidth = halfWidth;
				this.offset = offset;
			}

			public override string ToString()
			{
				return "{offset:" + offset + " hw:" + halfWidth + "}";
			}
		}
	}
}
