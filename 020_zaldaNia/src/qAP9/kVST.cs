/*
 * Splits a tree-shaped graph into page-sized subgraphs. e is a feasibility check: it needs a
 * supported core layouter and, with marked edges and group nodes hidden, every connected component
 * must be a tree in one edge direction or the other. f copies the graph, and for each component
 * SplitIntoPages calls SplitOffPage repeatedly. Each call measures subtree bounds from the leaves
 * up, then moves either children of an oversized node or the largest fitting subtree onto a new
 * page, leaving connector or proxy nodes behind. This repeats until the remainder is accepted as a
 * page or nothing is left. The pages and context fields are reset by f and shared by all the
 * helpers below.
 */
using System.Collections.Generic;

namespace qAP9
{
	internal class kVST
	{
		/// <summary>
		/// Owner that all graph-specific work is delegated to, including the page size lYum, node
		/// and edge info, proxy and connector creation, and the page acceptance test UYuO.
		/// </summary>
		private readonly VlJK layout;

		/// <summary>
		/// Set from layout.kYul() at the start of f; looks up the info records of work-graph nodes
		/// and edges.
		/// </summary>
		private RlJN context;

		/// <summary>
		/// Pages produced by the current f call, in the order they are split off.
		/// </summary>
		private Lqf3 pages;

		internal kVST(VlJK owner)
		{
			layout = owner;
		}

		/// <summary>
		/// Looks through one rl9z wrapper to the layouter it holds; only IlmA or CljO cores are
		/// accepted.
		/// </summary>
		private bool HasSupportedCoreLayouter()
		{
			jAYF coreLayouter = layout.fjMc;
			if (coreLayouter is rl9z)
			{
				coreLayouter = ((rl9z)coreLayouter).fjMc;
			}
			return coreLayouter is IlmA || coreLayouter is CljO;
		}

		/// <summary>
		/// Returns true only when each component of graph, with marked edges and group nodes
		/// hidden, is a tree. Once hiding starts, hidden elements are restored before every return,
		/// so the graph is left as it came in.
		/// </summary>
		internal virtual bool e(LqyC graph)
		{
			if (!HasSupportedCoreLayouter())
			{
				return false;
			}
			chOO hider = new chOO(graph);
			IDataProvider markedEdges = graph.ijb7(rl9z.nlUH);
			if (markedEdges != null)
			{
				for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
				{
					zaldaNia.Algorithms.Edge edge = edges.SjnK;
					if (markedEdges.GetBool(edge))
					{
						hider.xjbP(edge);
					}
				}
			}
			RlJN info = layout.kYul();
			for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
			{
				rAp6 node = nodes.qjnJ;
				if (info.vYYU(node).Wjg7 == klJ0.Group)
				{
					hider.xjbP(node);
				}
			}
			// Early exit when yAmf() does not exceed vAmy(); the hidden elements are still
			// restored first.
			if (graph.yAmf() <= graph.vAmy())
			{
				hider.xY6i();
				return false;
			}
			bool flag = true;
			NqCc componentIds = graph.IjbT();
			int componentCount = AhRC.qhRt(graph, componentIds);
			// A single component is tested directly; otherwise GhOA shows one component at a time,
			// and the loop stops at the first one that is not a tree.
			if (componentCount == 1)
			{
				flag = IsTree(graph);
			}
			else
			{
				GhOA components = new GhOA(graph, componentIds);
				components.bY6B();
				for (int i = 0; i < componentCount && flag; i++)
				{
					components.OY6v(i);
					flag = IsTree(graph);
				}
				components.xY6i();
			}
			graph.Djb6(componentIds);
			hider.xY6i();
			return flag;
		}

		/// <summary>
		/// A tree has exactly one more node than edges; for example, 5 nodes need 4 edges. If Rhuv
		/// rejects the current direction, every edge is reversed, tested again and reversed back.
		/// Trees whose edges point toward the root therefore also pass, and the graph ends
		/// unchanged.
		/// </summary>
		private static bool IsTree(LqyC graph)
		{
			if (graph.qAm8() != graph.E + 1)
			{
				return false;
			}
			if (ahuU.Rhuv(graph))
			{
				return true;
			}
			for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
			{
				graph.ReverseEdge(edges.SjnK);
			}
			bool result = ahuU.Rhuv(graph);
			for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
			{
				graph.ReverseEdge(edges.SjnK);
			}
			return result;
		}

		/// <summary>
		/// Works on a copy made with initialCopy true and splits each connected component into
		/// pages separately. When UYuV() is set, the owner gets the page list afterwards. Each call
		/// starts a fresh list.
		/// </summary>
		internal virtual Lqf3 f(LqyC graph)
		{
			pages = new Lqf3();
			context = layout.kYul();
			LqyC workGraph = CreateSubgraph(graph, graph.Vjbm(), true);
			NqCc componentIds = workGraph.IjbT();
			int componentCount = AhRC.qhRt(workGraph, componentIds);
			if (componentCount == 1)
			{
				SplitIntoPages(workGraph);
			}
			else
			{
				GhOA components = new GhOA(workGraph, componentIds);
				components.bY6B();
				for (int i = 0; i < componentCount; i++)
				{
					components.OY6v(i);
					SplitIntoPages(workGraph);
				}
				components.xY6i();
			}
			workGraph.Djb6(componentIds);
			if (layout.UYuV())
			{
				layout.NYu1(pages);
			}
			return pages;
		}

		/// <summary>
		/// Runs the same Rhuv test as IsTree with marked edges hidden; the result decides, for the
		/// whole split, whether children are reached along outgoing or incoming edges.
		/// </summary>
		private static bool IsTopDown(LqyC graph)
		{
			chOO hider = new chOO(graph);
			IDataProvider markedEdges = graph.ijb7(rl9z.nlUH);
			if (markedEdges != null)
			{
				for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
				{
					zaldaNia.Algorithms.Edge edge = edges.SjnK;
					if (markedEdges.GetBool(edge))
					{
						hider.xjbP(edge);
					}
				}
			}
			bool result = ahuU.Rhuv(graph);
			hider.xY6i();
			return result;
		}

		/// <summary>
		/// Orientation is decided before marked edges are replaced, because the replacement edges
		/// are created with it.
		/// </summary>
		private void SplitIntoPages(LqyC graph)
		{
			bool topDown = IsTopDown(graph);
			IDataProvider markedEdges = graph.ijb7(rl9z.nlUH);
			if (markedEdges != null)
			{
				ReplaceMarkedEdges(graph, markedEdges, topDown);
			}
			if (IsGroupingActive())
			{
				layout.sYuv(graph);
			}
			// SplitOffPage removes nodes from graph on each pass and returns true once the rest
			// became a page or graph has no nodes left.
			bool done;
			do
			{
				done = SplitOffPage(graph, topDown);
			}
			while (!done);
			// Connector edges are fixed only after splitting ends, because OrientConnectorEdges
			// walks the finished page list.
			if (markedEdges != null)
			{
				OrientConnectorEdges();
			}
		}

		/// <summary>
		/// Cuts each marked edge. Each endpoint gets a proxy for the other end, and the two proxies
		/// are cross-linked through their info ids. Both new edges refer to the original edge. The
		/// loop walks a Phhn snapshot of the edges because the graph changes inside it.
		/// </summary>
		private void ReplaceMarkedEdges(LqyC graph, IDataProvider markedEdges, bool topDown)
		{
			for (fqJR edges = new Phhn(graph.Cjbp()).thhs(); edges.vj5N(); edges.fj57())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				if (!markedEdges.GetBool(edge))
				{
					continue;
				}
				rAp6 targetProxy = layout.iYYu(graph, new Phhn(edge), edge.Target);
				rAp6 sourceProxy = layout.iYYu(graph, new Phhn(edge), edge.Source);
				alJi targetProxyInfo = context.vYYU(targetProxy);
				alJi sourceProxyInfo = context.vYYU(sourceProxy);
				layout.XYuR(targetProxyInfo, sourceProxyInfo.fjyZ);
				layout.XYuR(sourceProxyInfo, targetProxyInfo.fjyZ);
				wlJE edgeInfo = context.wYhr(edge);
				zaldaNia.Algorithms.Edge originalEdge = context.Ajal(edgeInfo.fjyZ);
				layout.LYYY(graph, edge.Source, targetProxy, originalEdge, topDown);
				layout.LYYY(graph, edge.Target, sourceProxy, originalEdge, topDown);
				// kjbl is called on the marked edge only after both ends are attached to proxies.
				graph.kjbl(edge);
			}
		}

		/// <summary>
		/// For each Connector edge on a page, compares it with its related edge xYYp. When they
		/// meet head to tail (the related source equals this target, or the related target equals
		/// this source), the edge's OjLx value goes to VlAI.klAQ and the edge is reversed.
		/// </summary>
		private void OrientConnectorEdges()
		{
			IIterator pageCursor = pages.ri();
			while (pageCursor.HasNext())
			{
				LqyC page = (LqyC)pageCursor.Next();
				for (fqJR edges = page.Cjbp(); edges.vj5N(); edges.fj57())
				{
					zaldaNia.Algorithms.Edge edge = edges.SjnK;
					wlJE edgeInfo = context.wYhr(edge);
					if (edgeInfo.Wjg7 != SlJj.Connector)
					{
						continue;
					}
					zaldaNia.Algorithms.Edge relatedEdge = edgeInfo.xYYp;
					if (relatedEdge.Source == edge.Target || relatedEdge.Target == edge.Source)
					{
						VlAI.klAQ(page.OjLx(edge));
						page.ReverseEdge(edge);
					}
				}
			}
		}

		/// <summary>
		/// Bounding box of both rectangles, with null acting as empty. Example: (0,0,10,10) with
		/// (20,5,10,10) spans x 0..30 and y 0..15, giving (0,0,30,15).
		/// </summary>
		private static vAxE Union(vAxE first, vAxE second)
		{
			if (first == null)
			{
				return second;
			}
			if (second == null)
			{
				return first;
			}
			double minX = System.Math.Min(first.X, second.X);
			double maxX = System.Math.Max(first.X + first.Width, second.X + second.Width);
			double minY = System.Math.Min(first.Y, second.Y);
			double maxY = System.Math.Max(first.Y + first.Height, second.Y + second.Height);
			return new vAxE(minX, minY, maxX - minX, maxY - minY);
		}

		private static Cqsf CollectSubtree(rAp6 root, bool topDown)
		{
			return CollectSubtree(root, null, topDown);
		}

		/// <summary>
		/// Gathers root plus everything reachable downward, starting from startNodes when given (a
		/// chosen subset of children) and otherwise from all of root's children. pending is a work
		/// list; in a tree each node is reached once.
		/// </summary>
		private static Cqsf CollectSubtree(rAp6 root, Cqsf startNodes, bool topDown)
		{
			Cqsf subtree = new Cqsf(root);
			Cqsf pending = ((startNodes == null) ? new Cqsf(Children(root, topDown)) : new Cqsf(startNodes));
			while (!pending.kqOp())
			{
				rAp6 node = pending.GqsS();
				subtree.Add(node);
				pending.LqOu(Children(node, topDown));
			}
			return subtree;
		}

		/// <summary>
		/// Estimates the box after packing next beside placed, keeping placed's origin. When jAx2
		/// holds for the pair it falls back to Union. If the x ranges do not overlap the widths add
		/// with a gap of 30; otherwise the heights do. Example: placed (0,0,100,50) and next
		/// (200,0,80,60) give width 100+80+30 = 210 and height 60.
		/// </summary>
		private static vAxE Combine(vAxE placed, vAxE next)
		{
			if (placed == null)
			{
				return next;
			}
			if (vAxE.jAx2(placed, next))
			{
				return Union(placed, next);
			}
			double width;
			double height;
			if (placed.X + placed.Width <= next.X || next.X + next.Width <= placed.X)
			{
				width = placed.Width + next.Width + 30.0;
				height = System.Math.Max(placed.Height, next.Height);
			}
			else
			{
				width = System.Math.Max(placed.Width, next.Width);
				height = placed.Height + next.Height + 30.0;
			}
			return new vAxE(placed.X, placed.Y, width, height);
		}

		private static double Area(vAxE bounds)
		{
			return bounds.Width * bounds.Height;
		}

		/// <summary>
		/// Walks from the root found by vhui, with KYu6's hidden elements out of the way. The
		/// result is built with bqOR, the call Ancestors uses to put farther nodes first, so
		/// children come before parents. SplitOffPage relies on this to have child bounds ready.
		/// </summary>
		private Cqsf GetNodesLeavesFirst(LqyC graph, bool topDown)
		{
			chOO hider = new chOO(graph);
			layout.KYu6(graph, hider);
			rAp6 root = ahuU.vhui(graph);
			Cqsf pending = new Cqsf();
			pending.Add(root);
			Cqsf result = new Cqsf();
			while (!pending.kqOp())
			{
				rAp6 node = pending.GqsS();
				result.bqOR(node);
				pending.LqOu(Children(node, topDown));
			}
			hider.xY6i();
			return result;
		}

		/// <summary>
		/// Adds up the insets of every enclosing group, walking up with MYUt and mapping each group
		/// node to its original (via bjaq, else the info's hYY6). Groups in excluded are skipped,
		/// and the insets are zero when grouping is off. The Insets constructor takes top, left,
		/// bottom, right in that order.
		/// </summary>
		private Insets GetGroupInsets(rAp6 node, klQi hierarchy, ISet<object> excluded)
		{
			double top = 0.0;
			double bottom = 0.0;
			double left = 0.0;
			double right = 0.0;
			if (IsGroupingActive())
			{
				for (rAp6 group = hierarchy.MYUt(node); group != null; group = hierarchy.MYUt(group))
				{
					object groupId = context.CYYW(group);
					rAp6 original = ((context.bjaq(groupId) == null) ? context.vYYU(group).hYY6 : ((rAp6)context.bjaq(groupId)));
					if (excluded == null || !excluded.Contains(original))
					{
						Insets insets = layout.WYuB(context.CYYW(original));
						top += insets.Top;
						bottom += insets.Bottom;
						left += insets.Left;
						right += insets.Right;
					}
				}
			}
			return new Insets(top, left, bottom, right);
		}

		/// <summary>
		/// Collects the same original group nodes that GetGroupInsets visits; the set is empty for
		/// a null node or when grouping is off.
		/// </summary>
		private ISet<object> GetEnclosingGroups(rAp6 node, klQi hierarchy)
		{
			oqwb groups = new oqwb();
			if (node != null && IsGroupingActive())
			{
				for (rAp6 group = hierarchy.MYUt(node); group != null; group = hierarchy.MYUt(group))
				{
					object groupId = context.CYYW(group);
					rAp6 item = ((context.bjaq(groupId) == null) ? context.vYYU(group).hYY6 : ((rAp6)context.bjaq(groupId)));
					groups.Add(item);
				}
			}
			return groups;
		}

		/// <summary>
		/// Example: (10,10,100,50) with left 5, top 20, right 5 and bottom 0 gives (5,-10,110,70).
		/// </summary>
		private static vAxE AddInsets(vAxE bounds, Insets insets)
		{
			return new vAxE(bounds.X - insets.Left, bounds.Y - insets.Top, bounds.Width + insets.Left + insets.Right, bounds.Height + insets.Top + insets.Bottom);
		}

		/// <summary>
		/// Both dimensions must be within the owner's page size lYum; equality counts as fitting.
		/// </summary>
		private bool FitsOnPage(vAxE bounds)
		{
			Bhm5 pageSize = layout.lYum;
			return bounds.Width <= pageSize.Width && bounds.Height <= pageSize.Height;
		}

		/// <summary>
		/// Top-down graphs reach children with LApb and count them with XApW; bottom-up graphs use
		/// the opposite pair, so every helper below works in either orientation.
		/// </summary>
		private static gqJh Children(rAp6 node, bool topDown)
		{
			return topDown ? node.LApb() : node.cAp2();
		}

		private static int ChildCount(rAp6 node, bool topDown)
		{
			return topDown ? node.XApW() : node.YAp5();
		}

		private static bool HasParent(rAp6 node, bool topDown)
		{
			int count = (topDown ? node.YAp5() : node.XApW());
			return count > 0;
		}

		private static zaldaNia.Algorithms.Edge ParentEdge(rAp6 node, bool topDown)
		{
			return topDown ? node.CApn : node.GApt;
		}

		/// <summary>
		/// Follows the parent edge (CApn or GApt, as in ParentEdge) to its other end; returns null
		/// at the root.
		/// </summary>
		private static rAp6 Parent(rAp6 node, bool topDown)
		{
			rAp6 result = null;
			if (topDown)
			{
				if (node.YAp5() > 0)
				{
					result = node.CApn.Source;
				}
			}
			else if (node.XApW() > 0)
			{
				result = node.GApt.Target;
			}
			return result;
		}

		/// <summary>
		/// Cuts one page from graph per call. If the owner accepts the whole graph after KYu0, or
		/// one node remains, graph itself becomes the last page. Otherwise it measures each subtree
		/// leaves-first, tries the child-moving strategies, and falls back to cutting the largest
		/// fitting subtree.
		/// </summary>
		private bool SplitOffPage(LqyC graph, bool topDown)
		{
			layout.KYu0(graph);
			if (layout.UYuO(graph) || graph.yAmf() == 1)
			{
				pages.Add(graph);
				return true;
			}
			Cqsf nodes = GetNodesLeavesFirst(graph, topDown);
			Cqsf oversized = new Cqsf();
			NqCc subtreeBounds = uhOT.chOk();
			rAp6 best = null;
			klQi hierarchy = new klQi(graph);
			for (gqJh cursor = nodes.iqsw(); cursor.vj5N(); cursor.fj57())
			{
				rAp6 node = cursor.qjnJ;
				// Group nodes get no bounds; WithoutGroupNodes leaves them off every page.
				if (hierarchy.vYUD(node))
				{
					continue;
				}
				vAxE bounds = Wlql.hlqG(graph, node);
				for (gqJh children = Children(node, topDown); children.vj5N(); children.fj57())
				{
					vAxE childBounds = (vAxE)subtreeBounds.Get(children.qjnJ);
					// A child without bounds (oversized or itself skipped) leaves its parent
					// unmeasured too, so no subtree containing an oversized node is chosen as
					// best.
					if (childBounds == null)
					{
						bounds = null;
						break;
					}
					bounds = Union(bounds, childBounds);
				}
				if (bounds == null)
				{
					continue;
				}
				Insets insets = GetGroupInsets(node, hierarchy, null);
				vAxE withInsets = AddInsets(bounds, insets);
				// Oversized nodes are kept for the child-moving strategies; the null entry keeps
				// their ancestors unmeasured.
				if (!FitsOnPage(withInsets))
				{
					oversized.Add(node);
					subtreeBounds.Set(node, null);
					continue;
				}
				// Stored bounds add only the insets of groups the parent is not also in, so each
				// group's padding is counted once, where the subtree enters it.
				ISet<object> parentGroups = GetEnclosingGroups(Parent(node, topDown), hierarchy);
				Insets ownInsets = (mqf8.b<object>(parentGroups) ? insets : GetGroupInsets(node, hierarchy, parentGroups));
				bounds = AddInsets(bounds, ownInsets);
				subtreeBounds.Set(node, bounds);
				// The first measured node seeds best even if it is a leaf; after that, only nodes
				// with children replace it, and only by having a larger area.
				if (best == null)
				{
					best = node;
				}
				else if (ChildCount(node, topDown) > 0 && Area((vAxE)subtreeBounds.Get(best)) < Area(bounds))
				{
					best = node;
				}
			}
			bool done = false;
			// With tYYw() at zero, moving the largest child subtree is tried first. The
			// fitting-children strategy runs when that fails or when tYYw() is positive.
			if (layout.tYYw() == 0)
			{
				done = MoveLargestChildSubtrees(graph, oversized, subtreeBounds, topDown);
			}
			if (!done || layout.tYYw() > 0)
			{
				done = MoveFittingChildSubtrees(graph, oversized, subtreeBounds, topDown);
			}
			if (!done && best != null)
			{
				Cqsf pageNodes = CollectSubtree(best, topDown);
				bool parentAdded = false;
				// A leaf alone would make a one-node page, so its parent becomes best and is
				// added, and one fewer ancestor is requested.
				if (ChildCount(best, topDown) == 0 && HasParent(best, topDown))
				{
					best = Parent(best, topDown);
					pageNodes.Add(best);
					parentAdded = true;
				}
				// A root with a single child is moved whole and needs no connector.
				bool moveBest = !HasParent(best, topDown) && ChildCount(best, topDown) == 1;
				bool addConnector = layout.DYYJ() && !moveBest;
				int ancestorCount = (parentAdded ? (layout.tYYw() - 1) : layout.tYYw());
				Cqsf ancestors = Ancestors(best, ancestorCount, topDown);
				LqyC page = CreateSubgraph(graph, pageNodes, ancestors, false);
				rAp6 pageRoot = ahuU.vhui(page);
				rAp6 pageNode = pageRoot;
				// Ancestors are ordered farthest first. Walking the page's first-child chain from
				// its root pairs each copy with its original via TYuG and ends at best's copy.
				for (gqJh cursor = ancestors.iqsw(); cursor.vj5N(); cursor.fj57())
				{
					layout.TYuG(pageNode, cursor.qjnJ);
					pageNode = Children(pageNode, topDown).qjnJ;
				}
				bool trimAncestors = !ancestors.kqOp();
				rAp6 connector = null;
				// Without a connector, best's copy is only paired. With more than two nodes, graph
				// also gets a connector for the moved part. With two nodes, the connector proxy
				// goes on the page instead, and ancestors are always trimmed.
				if (!addConnector)
				{
					if (!moveBest)
					{
						layout.TYuG(pageNode, best);
					}
				}
				else if (pageNodes.Count > 2)
				{
					layout.TYuG(pageNode, best);
					connector = layout.WYuj(graph, pageNode);
					AddConnectorEdge(graph, connector, best, pageNode, topDown);
				}
				else
				{
					alJi bestInfo = context.vYYU(best);
					if (bestInfo.Wjg7 == default)
					{
						layout.CYuh(pageNode, bestInfo);
						layout.TYuG(best, pageNode);
					}
					rAp6 proxy = layout.WYuj(page, best);
					AddConnectorEdge(page, proxy, pageNode, best, topDown);
					trimAncestors = true;
				}
				if (IsGroupingActive())
				{
					layout.sYuv(page);
				}
				// Drops ancestors from the page top while the owner rejects it. Small pages
				// (vAmy() under 20) are redone with KYu0, others with the group layout.
				if (trimAncestors)
				{
					layout.KYu0(page);
					rAp6 ancestor = pageRoot;
					bool smallPage = page.vAmy() < 20;
					for (int i = 0; i < ancestors.Count && !layout.UYuO(page); i++)
					{
						rAp6 next = Children(ancestor, topDown).qjnJ;
						page.ejbq(ancestor);
						if (smallPage)
						{
							layout.KYu0(page);
						}
						else
						{
							ApplyGroupLayout(page);
						}
						ancestor = next;
					}
					// If trimming every ancestor was not enough, the page is rebuilt from
					// pageNodes alone. Any connector in graph is replaced by one referring to the
					// new root.
					if (!layout.UYuO(page) && (!addConnector || connector != null))
					{
						page = CreateSubgraph(graph, pageNodes, false);
						if (connector != null)
						{
							graph.ejbq(connector);
							rAp6 newRoot = ahuU.vhui(page);
							layout.TYuG(newRoot, best);
							connector = layout.WYuj(graph, newRoot);
							AddConnectorEdge(graph, connector, best, newRoot, topDown);
						}
						layout.sYuv(page);
						ApplyGroupLayout(page);
					}
				}
				else
				{
					ApplyGroupLayout(page);
				}
				pages.Add(page);
				layout.AYuF(page);
				// best stays in graph as the attachment point for the remaining tree and any
				// connector, unless it was moved whole.
				for (gqJh cursor = pageNodes.iqsw(); cursor.vj5N(); cursor.fj57())
				{
					rAp6 moved = cursor.qjnJ;
					if (moveBest || moved != best)
					{
						graph.ejbq(moved);
					}
				}
			}
			layout.LYuu(graph);
			hierarchy.TjeK();
			// Reports true only when every node has been moved off graph.
			return graph.yAmf() == 0;
		}

		/// <summary>
		/// Grouping is on when eYYz() is not its default value.
		/// </summary>
		private bool IsGroupingActive()
		{
			return layout.eYYz() != default;
		}

		private void ApplyGroupLayout(LqyC graph)
		{
			if (IsGroupingActive())
			{
				Qlmf groupLayout = new Qlmf(Qlmf.WlpH);
				groupLayout.ApplyLayout(graph);
			}
		}

		/// <summary>
		/// Returns the children ordered by stored subtree area, largest first.
		/// </summary>
		private static gqJh SortedChildren(rAp6 node, IDataProvider boundsMap, bool topDown)
		{
			Cqsf children = new Cqsf(Children(node, topDown));
			children.iqOg(new AreaComparer(boundsMap));
			return children.iqsw();
		}

		/// <summary>
		/// For each oversized node, greedily packs its children largest-first into one estimated
		/// box (Combine plus the node's group insets) and keeps those that fit. Only the first set
		/// that MoveSubtreesToPage accepts is moved. Later nodes are still packed, but their sets
		/// are unused.
		/// </summary>
		private bool MoveFittingChildSubtrees(LqyC graph, Cqsf oversized, NqCc subtreeBounds, bool topDown)
		{
			bool result = false;
			klQi hierarchy = new klQi(graph);
			for (gqJh cursor = oversized.iqsw(); cursor.vj5N(); cursor.fj57())
			{
				rAp6 node = cursor.qjnJ;
				Insets insets = GetGroupInsets(node, hierarchy, null);
				vAxE placed = null;
				Cqsf fitting = new Cqsf();
				for (gqJh children = SortedChildren(node, (IDataProvider)subtreeBounds, topDown); children.vj5N(); children.fj57())
				{
					rAp6 child = children.qjnJ;
					vAxE childBounds = (vAxE)subtreeBounds.Get(child);
					vAxE combined = Combine(placed, childBounds);
					vAxE withInsets = AddInsets(combined, insets);
					if (FitsOnPage(withInsets))
					{
						fitting.Add(child);
						placed = combined;
					}
				}
				if (!fitting.kqOp() && !result)
				{
					result = MoveSubtreesToPage(graph, node, fitting, topDown);
					fitting.NqOT();
				}
			}
			hierarchy.TjeK();
			return result;
		}

		/// <summary>
		/// Moves node and the chosen children's subtrees to a new page with up to tYYw() ancestors,
		/// trimmed from the top until the owner accepts it. The move is refused when the page has
		/// fewer than two nodes, or exactly two when a connector would be added. A page still
		/// rejected after trimming is discarded, leaving graph unchanged.
		/// </summary>
		private bool MoveSubtreesToPage(LqyC graph, rAp6 node, Cqsf children, bool topDown)
		{
			bool result = false;
			bool moveNode = !HasParent(node, topDown) && ChildCount(node, topDown) == 1;
			bool addConnector = layout.DYYJ() && !moveNode;
			Cqsf pageNodes = CollectSubtree(node, children, topDown);
			if (addConnector && pageNodes.Count == 2)
			{
				return false;
			}
			if (pageNodes.Count < 2)
			{
				return false;
			}
			Cqsf ancestors = Ancestors(node, layout.tYYw(), topDown);
			LqyC page = CreateSubgraph(graph, pageNodes, ancestors, false);
			rAp6 pageRoot = ahuU.vhui(page);
			rAp6 pageNode = pageRoot;
			for (gqJh cursor = ancestors.iqsw(); cursor.vj5N(); cursor.fj57())
			{
				layout.TYuG(pageNode, cursor.qjnJ);
				pageNode = Children(pageNode, topDown).qjnJ;
			}
			if (!moveNode)
			{
				layout.TYuG(pageNode, node);
			}
			if (IsGroupingActive())
			{
				layout.sYuv(page);
			}
			layout.KYu0(page);
			for (int i = 0; i < ancestors.Count && !layout.UYuO(page); i++)
			{
				rAp6 next = Children(pageRoot, topDown).qjnJ;
				page.ejbq(pageRoot);
				pageRoot = next;
			}
			if (!layout.UYuO(page))
			{
				return result;
			}
			pages.Add(page);
			layout.AYuF(page);
			result = true;
			for (gqJh cursor = pageNodes.iqsw(); cursor.vj5N(); cursor.fj57())
			{
				rAp6 moved = cursor.qjnJ;
				if (moveNode || moved != node)
				{
					graph.ejbq(moved);
				}
			}
			// The connector stands in for the moved children in graph. It is positioned with djKu
			// from node's JjK9 value and linked to node's copy on the page.
			if (layout.DYYJ() && !moveNode)
			{
				rAp6 connector = layout.WYuj(graph, pageNode);
				graph.djKu(connector, graph.JjK9(node));
				AddConnectorEdge(graph, connector, node, pageNode, topDown);
			}
			return result;
		}

		/// <summary>
		/// In bottom-up graphs the edge is turned so that it starts at source; in top-down graphs
		/// the direction YYuP chose is kept.
		/// </summary>
		private zaldaNia.Algorithms.Edge AddConnectorEdge(LqyC graph, rAp6 source, rAp6 target, rAp6 referenced, bool topDown)
		{
			zaldaNia.Algorithms.Edge edge = layout.YYuP(graph, source, target, referenced);
			if (!topDown && edge.Source != source)
			{
				graph.ReverseEdge(edge);
			}
			return edge;
		}

		/// <summary>
		/// For each oversized node, tries to move only its largest child's subtree, which needs at
		/// least two nodes, to a page. The page gets a proxy for the parent, and graph gets one for
		/// the child; both are tied to the original edge and cross-linked. The subtree leaves graph
		/// only if the owner accepts the page. Several oversized nodes can be handled in one call.
		/// </summary>
		private bool MoveLargestChildSubtrees(LqyC graph, Cqsf oversized, NqCc subtreeBounds, bool topDown)
		{
			bool result = false;
			klQi hierarchy = new klQi(graph);
			for (gqJh cursor = oversized.iqsw(); cursor.vj5N(); cursor.fj57())
			{
				rAp6 child = SortedChildren(cursor.qjnJ, (IDataProvider)subtreeBounds, topDown).qjnJ;
				Cqsf subtree = ((child == null) ? null : CollectSubtree(child, topDown));
				if (child == null || subtree.Count <= 1)
				{
					continue;
				}
				LqyC page = CreateSubgraph(graph, subtree, false);
				rAp6 pageRoot = ahuU.vhui(page);
				zaldaNia.Algorithms.Edge parentEdge = ParentEdge(child, topDown);
				wlJE edgeInfo = context.wYhr(parentEdge);
				zaldaNia.Algorithms.Edge originalEdge = context.Ajal(edgeInfo.fjyZ);
				rAp6 parent = Parent(child, topDown);
				rAp6 pageProxy = layout.iYYu(page, new Phhn(parentEdge), parent);
				layout.LYYY(page, pageProxy, pageRoot, originalEdge, topDown);
				if (IsGroupingActive())
				{
					layout.sYuv(page);
				}
				layout.KYu0(page);
				if (!layout.UYuO(page))
				{
					continue;
				}
				pages.Add(page);
				layout.AYuF(page);
				result = true;
				rAp6 graphProxy = layout.iYYu(graph, new Phhn(parentEdge), child);
				layout.LYYY(graph, graphProxy, parent, originalEdge, !topDown);
				alJi graphProxyInfo = context.vYYU(graphProxy);
				alJi pageProxyInfo = context.vYYU(pageProxy);
				layout.XYuR(pageProxyInfo, graphProxyInfo.fjyZ);
				layout.XYuR(graphProxyInfo, pageProxyInfo.fjyZ);
				for (gqJh nodes = subtree.iqsw(); nodes.vj5N(); nodes.fj57())
				{
					graph.ejbq(nodes.qjnJ);
				}
			}
			hierarchy.TjeK();
			return result;
		}

		/// <summary>
		/// Climbs up to maxCount parents and prepends each, so the farthest comes first. Example:
		/// on path A, B, C with maxCount 2, starting from C gives [A, B]. The climb stops early at
		/// the root.
		/// </summary>
		private static Cqsf Ancestors(rAp6 node, int maxCount, bool topDown)
		{
			Cqsf ancestors = new Cqsf();
			rAp6 current = node;
			for (int count = 0; count < maxCount && HasParent(current, topDown); count++)
			{
				current = Parent(current, topDown);
				ancestors.bqOR(current);
			}
			return ancestors;
		}

		private LqyC CreateSubgraph(LqyC graph, Cqsf nodes, Cqsf additionalNodes, bool initialCopy)
		{
			Cqsf allNodes = new Cqsf(nodes);
			allNodes.WqOY(additionalNodes);
			return CreateSubgraph(graph, allNodes, initialCopy);
		}

		private LqyC CreateSubgraph(LqyC graph, Cqsf nodes, bool initialCopy)
		{
			return CreateSubgraph(graph, nodes.iqsw(), initialCopy);
		}

		/// <summary>
		/// Copies the given nodes, minus group nodes, with pAux configured by rYue(initialCopy);
		/// only f's working copy passes true.
		/// </summary>
		private LqyC CreateSubgraph(LqyC graph, gqJh nodes, bool initialCopy)
		{
			return (LqyC)new pAux(layout.rYue(initialCopy)).a(graph, WithoutGroupNodes(graph, nodes).iqsw());
		}

		/// <summary>
		/// Advances the given cursor to its end, so it cannot be reused afterwards.
		/// </summary>
		private Cqsf WithoutGroupNodes(LqyC graph, gqJh nodes)
		{
			klQi hierarchy = new klQi(graph);
			Cqsf result = new Cqsf();
			while (nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				if (!hierarchy.vYUD(node))
				{
					result.Add(node);
				}
				nodes.fj57();
			}
			hierarchy.TjeK();
			return result;
		}

		/// <summary>
		/// Orders nodes by the area of their bounds in the given map; the areas are swapped in the
		/// uA6H call so larger areas come first.
		/// </summary>
		private sealed class AreaComparer : IComparer<object>
		{
			private readonly IDataProvider bounds;

			public AreaComparer(IDataProvider bounds)
			{
				this.bounds = bounds;
			}

			public int Compare(object x, object y)
			{
				vAxE firstBounds = (vAxE)bounds.Get(x);
				vAxE secondBounds = (vAxE)bounds.Get(y);
				return aA0I.uA6H(kVST.Area(secondBounds), kVST.Area(firstBounds));
			}
		}
	}
}
