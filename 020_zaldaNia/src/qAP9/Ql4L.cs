/*
 * Keeps the contents of marked groups in the same place relative to their group node while a core
 * layout arranges the rest of the graph. ApplyLayout works in three steps. FYUo walks the groups
 * from the top down and, for each fixed group, moves every edge that crosses the group border onto
 * the group node, records where the contents sit and hands the contents to the hider. The core
 * layout then runs while the grouping providers are removed or narrowed. Last, mYUW brings the
 * contents back, moves them by the recorded offsets, puts the edge ends back and re-routes those
 * edges in the chosen style.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace qAP9
{
	public class Ql4L : nAvr
	{
		/// <summary>
		/// These are the only three values CYU5 accepts. The field starts at 0, so a new stage uses
		/// AdoptRoutingStyle.
		/// </summary>
		private const sbyte AdoptRoutingStyle = 0;
		private const sbyte RouterRoutingStyle = 3;
		private const sbyte ResetPathRoutingStyle = 4;

		/// <summary>
		/// Set in FYUo and released in mYUW, so one instance carries the state of one run at a
		/// time.
		/// </summary>
		private chOO hider;
		/// <summary>
		/// For each edge whose source was moved onto a fixed group node, this holds the original
		/// source node. mYUW puts it back and also uses the keys as the list of edges it changed.
		/// </summary>
		private IDictionary<object, object> originalSources;
		/// <summary>
		/// The same as originalSources, but for edges whose target was moved onto a group node.
		/// </summary>
		private IDictionary<object, object> originalTargets;
		/// <summary>
		/// For each fixed group, the offset from the group node's nja3/rjaO position to the bounds
		/// of its contents, measured before the core layout runs.
		/// </summary>
		private IDictionary<object, object> groupOffsets;
		/// <summary>
		/// These hold the grouping providers as FYUo found them. ApplyLayout puts each non-null one
		/// back after the core layout, even when the core layout throws.
		/// </summary>
		private IDataProvider savedNodeIds;
		private IDataProvider savedParentNodeIds;
		private IDataProvider savedGroups;
		private sbyte interEdgeRoutingStyle;
		/// <summary>
		/// Built on the first read of ijI1 when nothing has been set.
		/// </summary>
		private jAYF interEdgeRouter;

		public Ql4L([CanBeNull]jAYF core = null):base(core)
		{
		}

		/// <summary>
		/// Gets the style of edge routing for inter-edges. </summary>
		/// <returns> the current edge routing style </returns>
		public virtual OlQT PYUg()
		{
			return (OlQT) interEdgeRoutingStyle;
		}

		/// <summary>
		/// Sets the style of edge routing for inter-edges.
		/// </summary>
		/// <param name="style"> the new inter-edge routing style to set </param>
		/// <exception cref="ArgumentException"> if the given style is unknown </exception>
		public virtual void CYU5(OlQT style)
		{
			// Checks the raw number. Any value other than 0, 3 or 4 throws: for example, 1 raises
			// ArgumentException and leaves the current style as it was.
			sbyte b = (sbyte) style;
			switch (b)
			{
				case AdoptRoutingStyle:
				case RouterRoutingStyle:
				case ResetPathRoutingStyle:
					interEdgeRoutingStyle = (sbyte) style;
					break;
				default:
					throw new System.ArgumentException("Unknown inter-edge routing style: " + ((sbyte) style).ToString());
			}
		}

		/// <summary>
		/// Gets or sets the inter-edge routing algorithm. </summary>
		[NotNull]
		public virtual jAYF ijI1
		{
			get
			{
				// Assigning null makes the next read build a fresh default router.
				if (interEdgeRouter == null)
				{
					interEdgeRouter = CreateInterEdgeRouter();
				}
				return interEdgeRouter;
			}
			set
			{
				interEdgeRouter = value;    
			}
		}

		private jAYF CreateInterEdgeRouter()
		{
			// The default router routes only the edges flagged under ll4s (scope
			// RouteAffectedEdges). mYUW fills that key with the changed edges just before it runs
			// the router.
			bALm algorithm = new bALm(null);
			algorithm.PjkK = ll4s;
			algorithm.Qjkg = zaldaNia.Layout.Router.Scope.RouteAffectedEdges;
			algorithm.PjkT.wj7H(4);
			algorithm.ijkS(0);
			xlQW router = new xlQW(null);
			router.eYFA(false);
			return new Iqye(router, algorithm);
		}

        public override void ApplyLayout([NotNull] LqyC graph)
        {
            // When fjMc is null, neither the preparation nor the restoring runs.
            if (fjMc != null)
            {
                FYUo(graph);
                // The grouping providers are restored whether or not Yji9 throws. mYUW runs only
                // after Yji9 returns normally, and it needs the providers back because it builds a
                // fresh klQi from them.
                try
                {
                    Yji9(graph);
                }
                finally
                {
                    if (savedGroups != null)
                    {
                        graph.ujeh(LlQv.KlQe, savedGroups);
                        savedGroups = null;
                    }
                    if (savedNodeIds != null)
                    {
                        graph.ujeh(LlQv.QlQB, savedNodeIds);
                        savedNodeIds = null;
                    }
                    if (savedParentNodeIds != null)
                    {
                        graph.ujeh(LlQv.ilQE, savedParentNodeIds);
                        savedParentNodeIds = null;
                    }
                }
                mYUW(graph);
            }
        }

		/// <summary>
		/// Prepares the graph for the core layout. It finds the outermost fixed groups, moves their
		/// crossing edges onto the group nodes, records offsets, hides the descendants and then
		/// removes or narrows the grouping providers.
		/// </summary>
		internal virtual void FYUo(LqyC graph)
		{
			hider = new chOO(graph);
			originalSources = new Bqwq();
			originalTargets = new Bqwq();
			groupOffsets = new Bqwq();
			// The grouping is read here, before the providers are removed below.
			klQi grouping = new klQi(graph);
			IDataProvider fixedGroupsProvider = graph.ijb7(Tl4n);
			// When no Tl4n provider is registered, every group counts as fixed.
			IDataProvider fixedGroups = fixedGroupsProvider != null ? fixedGroupsProvider : new AllTrueProvider();
			// A one-element array, so that FixedGroupCollector can clear the flag. It stays true
			// only if no group is rejected, which includes a graph with no groups at all.
			bool[] allFixed = new bool[]{true};
			Cqsf fixedGroupNodes = new Cqsf();
			// Edges are moved and offsets measured here, while the contents are still in the
			// graph, because Visit reads the bounds of the descendants.
			VisitGroups(grouping, new FixedGroupCollector(this, fixedGroups, fixedGroupNodes, allFixed, grouping, graph));
			Cqsf hiddenNodes = new Cqsf();
			// Only the descendants go to the hider. The group node stays in the graph and carries
			// the moved edges.
			for (gqJh groupCursor = fixedGroupNodes.iqsw(); groupCursor.vj5N(); groupCursor.fj57())
			{
				hiddenNodes.WqOY(grouping.wYUa(groupCursor.qjnJ));
			}
			for (gqJh nodeCursor = hiddenNodes.iqsw(); nodeCursor.vj5N(); nodeCursor.fj57())
			{
				hider.xjbP(nodeCursor.qjnJ);
			}
			grouping.TjeK();
			savedGroups = graph.ijb7(LlQv.KlQe);
			savedNodeIds = graph.ijb7(LlQv.QlQB);
			savedParentNodeIds = graph.ijb7(LlQv.ilQE);
			// When every group is fixed, the core layout sees no grouping at all. Otherwise the
			// group key is narrowed, so fixed groups stop counting as groups.
			if (allFixed[0])
			{
				graph.Ijbk(LlQv.KlQe);
				graph.Ijbk(LlQv.QlQB);
				graph.Ijbk(LlQv.ilQE);
			}
			else if (savedGroups != null)
			{
				graph.ujeh(LlQv.KlQe, new UnfixedGroupProvider(this, fixedGroups));
			}
		}

		/// <summary>
		/// Undoes FYUo after the core layout. It brings the contents back, moves them with their
		/// group, returns each moved edge to its original node and routes those edges in the chosen
		/// style.
		/// </summary>
		internal virtual void mYUW(LqyC graph)
		{
			// The hider is released first, so the new grouping and the content moves see every
			// node.
			hider.xY6i();
			klQi grouping = new klQi(graph);
			VisitGroups(grouping, new GroupContentMover(this, graph, grouping));
			// Flags every edge whose end is put back below. It is disposed through Fjbv at the
			// end.
			XqXT changedEdges = graph.Cjb0();
			for (IIterator e = mqf8.c<object>(originalSources.Keys); e.HasNext();)
			{
				zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge) e.Next();
				// The current source point is read before xjbG and written back after it, as Visit
				// does for the other direction.
				fhpl sourcePoint = graph.ajbS(edge);
				graph.xjbG(edge, (rAp6) originalSources[edge], edge.Target);
				graph.Ija7(edge, sourcePoint);
				changedEdges.SetBool(edge, true);
			}
			for (IIterator e = mqf8.c<object>(originalTargets.Keys); e.HasNext();)
			{
				zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge) e.Next();
				fhpl targetPoint = graph.wjaN(edge);
				graph.xjbG(edge, edge.Source, (rAp6) originalTargets[edge]);
				graph.djak(edge, targetPoint);
				changedEdges.SetBool(edge, true);
			}
			// Reset style: each flagged edge is handed to VlAI.KlVH.
			if (interEdgeRoutingStyle == ResetPathRoutingStyle)
			{
				for (fqJR cursor = graph.Cjbp(); cursor.vj5N(); cursor.fj57())
				{
					zaldaNia.Algorithms.Edge edge = cursor.SjnK;
					if (changedEdges.GetBool(edge))
					{
						VlAI.KlVH(graph, edge, true);
					}
				}
			}
			else if (interEdgeRoutingStyle == RouterRoutingStyle)
			{
				// Router style: the changed edges are put under ll4s, the key the router reads,
				// for the length of one router run. The previous provider is then restored, or the
				// key is removed if there was none.
				object key = ll4s;
				IDataProvider previousProvider = graph.ijb7(key);
				graph.ujeh(key, changedEdges);
				ijI1.ApplyLayout(graph);
				if (previousProvider != null)
				{
					graph.ujeh(key, previousProvider);
				}
				else
				{
					graph.Ijbk(key);
				}
			}
			else if (interEdgeRoutingStyle == AdoptRoutingStyle)
			{
				// Adopt style: the source loop checks the Wlhm constraints and the target loop
				// checks the Rlhp constraints. Any edge for which BYUX is false has that end point
				// set to fhpl.qhp1.
				IDataProvider portConstraints = graph.ijb7(Ulh1.Wlhm);
				for (IIterator k = mqf8.c<object>(originalSources.Keys); k.HasNext();)
				{
					zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge) k.Next();
					if (!BYUX(edge, portConstraints))
					{
						graph.sjai(edge, fhpl.qhp1);
					}
				}
				portConstraints = graph.ijb7(Ulh1.Rlhp);
				for (IIterator k = mqf8.c<object>(originalTargets.Keys); k.HasNext();)
				{
					zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge) k.Next();
					if (!BYUX(edge, portConstraints))
					{
						graph.PjaM(edge, fhpl.qhp1);
					}
				}
			}
			grouping.TjeK();
			graph.Fjbv(changedEdges);
			// Clears the per-run state, so the next ApplyLayout starts fresh.
			hider = null;
			originalSources = null;
			originalTargets = null;
			groupOffsets = null;
		}

		/// <summary>
		/// Returns true only when c is non-null and holds a Jlly for b whose VjIt is true. A null
		/// provider, a missing value or another type gives false.
		/// </summary>
		internal virtual bool BYUX(zaldaNia.Algorithms.Edge b, IDataProvider c)
		{
			return c == null ? false : c.Get(b) is Jlly ? ((Jlly) c.Get(b)).VjIt() : false;
		}

		/// <summary>
		/// Works through a list that starts with the top-level group nodes. An accepted group is
		/// visited and its subtree is never entered; a rejected group has its child groups added to
		/// the list. As a result, only the outermost accepted group on each path is visited. Both
		/// visitors accept according to Tl4n, so mYUW reaches the groups that FYUo recorded,
		/// provided Tl4n gives the same answers.
		/// </summary>
		private void VisitGroups(klQi grouping, IGroupVisitor visitor)
		{
			Cqsf pending = new Cqsf();
			for (gqJh topLevel = grouping.aYUs(grouping.kYUL).iqsw(); topLevel.vj5N(); topLevel.fj57())
			{
				rAp6 node = topLevel.qjnJ;
				if (grouping.vYUD(node))
				{
					pending.Add(node);
				}
			}
			while (!pending.kqOp())
			{
				rAp6 group = pending.GqsS();
				if (!visitor.Accepts(group))
				{
					gqJh children = grouping.aYUs(group).iqsw();
					for (children.wj5d(); children.vj5N(); children.pj5k())
					{
						rAp6 child = children.qjnJ;
						if (grouping.vYUD(child))
						{
							pending.zqOU(child);
						}
					}
				}
				else
				{
					visitor.Visit(group);
				}
			}
		}

		/// <summary>
		/// Marks the groups whose contents keep their arrangement. When the provider is absent,
		/// every group counts as fixed.
		/// </summary>
		[NotNull]
		public static readonly ThhK<bool> Tl4n = new ThhK<bool>(typeof(Ql4L), "FixGroupLayoutStage", "FixedGroupNodesDpKey");

		/// <summary>
		/// The data provider key for marking the inter-edges.
		/// </summary>
		[NotNull]
		internal static readonly phhg<bool> ll4s = new phhg<bool>(typeof(Ql4L), "FixGroupLayoutStage", "InterEdgesDpKey");

		/// <summary>
		/// Answers true for every object. It stands in for Tl4n when no provider is registered.
		/// </summary>
		private sealed class AllTrueProvider : DataProviderBase
		{
			public AllTrueProvider()
			{
			}
			public override object Get(object b)
			{
				return true;
			}
			public override bool GetBool(object b)
			{
				return true;
			}
		}

		/// <summary>
		/// Used during FYUo. It accepts fixed groups and records them, and in Visit it moves the
		/// crossing edges onto the group and stores the content offset.
		/// </summary>
		private sealed class FixedGroupCollector : IGroupVisitor
		{
			private readonly IDataProvider fixedGroups;
			private readonly Cqsf fixedGroupNodes;
			private readonly bool[] allFixed;
			private readonly klQi grouping;
			private readonly LqyC graph;
			private readonly Ql4L stage;
			public FixedGroupCollector(Ql4L stage, IDataProvider fixedGroups, Cqsf fixedGroupNodes, bool[] allFixed, klQi grouping, LqyC graph)
			{
				this.stage = stage;
				this.fixedGroups = fixedGroups;
				this.fixedGroupNodes = fixedGroupNodes;
				this.allFixed = allFixed;
				this.grouping = grouping;
				this.graph = graph;
			}
			public bool Accepts(rAp6 group)
			{
				if (this.fixedGroups.GetBool(group))
				{
					this.fixedGroupNodes.Add(group);
					return true;
				}
				// A non-fixed group is rejected. This clears the shared flag so that FYUo keeps
				// the grouping providers.
				this.allFixed[0] = false;
				return false;
			}
			public void Visit(rAp6 group)
			{
				// DYUf lists the edges with exactly one end inside the subtree. Edges that already
				// end at the group node itself are skipped, so they are neither recorded nor
				// changed.
				for (fqJR inEdges = this.grouping.DYUf(group).thhs(); inEdges.vj5N(); inEdges.fj57())
				{
					zaldaNia.Algorithms.Edge edge = inEdges.SjnK;
					if (edge.Target == group)
					{
						continue;
					}
					this.stage.originalTargets[edge] = edge.Target;
					fhpl targetPoint = this.graph.wjaN(edge);
					this.graph.xjbG(edge, edge.Source, group);
					this.graph.djak(edge, targetPoint);
				}
				for (fqJR outEdges = this.grouping.XYUw(group).thhs(); outEdges.vj5N(); outEdges.fj57())
				{
					zaldaNia.Algorithms.Edge edge = outEdges.SjnK;
					if (edge.Source == group)
					{
						continue;
					}
					this.stage.originalSources[edge] = edge.Source;
					fhpl sourcePoint = this.graph.ajbS(edge);
					this.graph.xjbG(edge, group, edge.Target);
					this.graph.Ija7(edge, sourcePoint);
				}
				Cqsf descendants = this.grouping.wYUa(group);
				DqDb bounds = VlAI.slVu(this.graph, descendants.iqsw());
				// Example: content bounds at X=120 with the group at nja3=100 gives an X offset of
				// 20.
				fhpl offset = new fhpl(bounds.X - this.graph.nja3(group), bounds.Y - this.graph.rjaO(group));
				this.stage.groupOffsets[group] = offset;
			}
		}

		/// <summary>
		/// Reports a node as a group only when the saved group flag is true and the node is not
		/// fixed. A fixed group gives false, and so does an ordinary node.
		/// </summary>
		private sealed class UnfixedGroupProvider : DataProviderBase
		{
			private readonly IDataProvider groups;
			private readonly IDataProvider fixedGroups;
			private readonly Ql4L stage;
			public UnfixedGroupProvider(Ql4L stage, IDataProvider fixedGroups)
			{
				this.stage = stage;
				this.fixedGroups = fixedGroups;
				this.groups = this.stage.savedGroups;
			}
			public override object Get(object b)
			{
				return this.GetBool(b);
			}
			public override bool GetBool(object b)
			{
				return this.groups.GetBool(b) && !this.fixedGroups.GetBool(b);
			}
		}

		/// <summary>
		/// Used during mYUW. For each outermost fixed group, it moves all descendants so they keep
		/// the offset recorded before the layout.
		/// </summary>
		private sealed class GroupContentMover : IGroupVisitor
		{
			private readonly IDataProvider fixedGroups;
			private readonly LqyC graph;
			private readonly klQi grouping;
			private readonly Ql4L stage;
			public GroupContentMover(Ql4L stage, LqyC graph, klQi grouping)
			{
				this.stage = stage;
				this.graph = graph;
				this.grouping = grouping;
				IDataProvider fixedGroupsProvider = graph.ijb7(Ql4L.Tl4n);
				this.fixedGroups = fixedGroupsProvider != null ? fixedGroupsProvider : new AllGroupsProvider();
			}
			public bool Accepts(rAp6 group)
			{
				return this.fixedGroups.GetBool(group);
			}
			public void Visit(rAp6 group)
			{
				Cqsf descendants = this.grouping.wYUa(group);
				fhpl offset = (fhpl) this.stage.groupOffsets[group];
				DqDb bounds = VlAI.slVu(this.graph, descendants.iqsw());
				// Example: an offset of 20 and a group now at x=300, with the contents' bounds at
				// X=120, gives a shift of 300+20-120=200. The contents then start at 320.
				VlAI.clVP(this.graph, descendants.iqsw(), this.graph.nja3(group) + offset.rhp3 - bounds.X, this.graph.rjaO(group) + offset.LhpO - bounds.Y);
			}
			private sealed class AllGroupsProvider : DataProviderBase
			{
				public AllGroupsProvider()
				{
				}
				public override object Get(object b)
				{
					return true;
				}
				public override bool GetBool(object b)
				{
					return true;
				}
			}
		}

		/// <summary>
		/// VisitGroups calls Accepts on each group it reaches, and calls Visit only on the groups
		/// that Accepts approves.
		/// </summary>
		private interface IGroupVisitor
		{
			bool Accepts(rAp6 group);
			void Visit(rAp6 group);
		}
	}

	/// <summary>
	/// Data provider keys that describe the grouping of a graph.
	/// </summary>
	public static class LlQv
	{
		/// <summary>
		/// The data provider key for the IDs of the nodes.
		/// </summary>
		[NotNull]
		public static readonly ThhK<object> QlQB = new ThhK<object>(typeof (LlQv), "GroupingKeys", "NodeIdDpKey");

		/// <summary>
		/// The data provider key for the IDs of the parent nodes.
		/// </summary>
		[NotNull]
		public static readonly ThhK<object> ilQE = new ThhK<object>(typeof (LlQv), "GroupingKeys", "ParentNodeIdDpKey");

		/// <summary>
		/// The data provider key for marking group nodes.
		/// </summary>
		[NotNull]
		public static readonly ThhK<bool> KlQe = new ThhK<bool>(typeof (LlQv), "GroupingKeys", "GroupDpKey");

		/// <summary>
		/// The data provider key for the insets of group nodes.
		/// </summary>
		[NotNull]
		public static readonly ThhK<Insets> TlQ2 = new ThhK<Insets>(typeof (LlQv), "GroupingKeys", "GroupNodeInsetsDpKey");

		/// <summary>
		/// The data provider key for the minimum sizes of group nodes.
		/// </summary>
		[NotNull]
		public static readonly ThhK<Bhm5> YlQb = new ThhK<Bhm5>(typeof (LlQv), "GroupingKeys", "MinimumNodeSizeDpKey");
	}
}
