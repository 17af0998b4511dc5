/*
 * Wraps the core layouter fjMc so that a router further down the chain can handle edges at group
 * nodes. Group nodes are set aside with xjbP, and optional border nodes outline each group. One
 * layout pass then runs on the remaining edges. The edges at group nodes follow in batches, each
 * batch restoring its endpoints, routing, and tying group ends to small dummy nodes. At the end,
 * group nodes, original endpoints, border nodes and the router's scope and data providers are
 * restored.
 */
using zaldaNia.Algorithms;
using zaldaNia.Layout.Router;

namespace qAP9
{
	internal class GroupNodeRouterStage : nAvr
	{
		/// <summary>
		/// First-pass filter registered under the router's affected-edges key. It honours the
		/// original scope, and outside RouteEdgesAtAffectedNodes it also rejects edges whose source
		/// is a border node, so the border loops are not routed.
		/// </summary>
		private sealed class FirstPassEdgeFilter : DataProviderBase
		{
			private readonly Scope scope;

			private readonly IDataProvider affectedEdges;

			private readonly IDataProvider affectedNodes;

			private readonly NqCc borderNodes;

			public FirstPassEdgeFilter(Scope scope, IDataProvider affectedEdges, IDataProvider affectedNodes, NqCc borderNodes)
			{
				this.scope = scope;
				this.affectedEdges = affectedEdges;
				this.affectedNodes = affectedNodes;
				this.borderNodes = borderNodes;
			}

			public override bool GetBool(object item)
			{
				Edge edge = (Edge)item;
				if (scope == Scope.RouteAffectedEdges && !affectedEdges.GetBool(edge))
				{
					return false;
				}
				if (scope == Scope.RouteEdgesAtAffectedNodes)
				{
					return affectedNodes.GetBool(edge.Source) || affectedNodes.GetBool(edge.Target);
				}
				return !borderNodes.GetBool(edge.Source);
			}
		}

		/// <summary>
		/// Filter for the batch passes. It applies the same scope and border-node checks, then
		/// accepts only edges with a group node at their source or target.
		/// </summary>
		private sealed class GroupEdgeFilter : DataProviderBase
		{
			private readonly Scope scope;

			private readonly IDataProvider affectedEdges;

			private readonly IDataProvider affectedNodes;

			private readonly NqCc borderNodes;

			private readonly IDataProvider groupNodes;

			public GroupEdgeFilter(Scope scope, IDataProvider affectedEdges, IDataProvider affectedNodes, NqCc borderNodes, IDataProvider groupNodes)
			{
				this.scope = scope;
				this.affectedEdges = affectedEdges;
				this.affectedNodes = affectedNodes;
				this.borderNodes = borderNodes;
				this.groupNodes = groupNodes;
			}

			public override bool GetBool(object item)
			{
				Edge edge = (Edge)item;
				if (scope == Scope.RouteAffectedEdges && !affectedEdges.GetBool(edge))
				{
					return false;
				}
				if (scope == Scope.RouteEdgesAtAffectedNodes)
				{
					if (!affectedNodes.GetBool(edge.Source) && !affectedNodes.GetBool(edge.Target))
					{
						return false;
					}
				}
				else if (borderNodes.GetBool(edge.Source))
				{
					return false;
				}
				if (!groupNodes.GetBool(edge.Source))
				{
					return groupNodes.GetBool(edge.Target);
				}
				return true;
			}
		}

		/// <summary>
		/// Border nodes are built only when this flag is set and router.z() is positive.
		/// </summary>
		internal bool useGroupBorderNodes = true;

		internal static readonly ThhK<bool> GroupBorderNodeDpKey = new ThhK<bool>(typeof(GroupNodeRouterStage), "GroupNodeRouterStage", "GroupBorderNodeDpKey");

		public GroupNodeRouterStage()
			: base(null)
		{
		}

		public GroupNodeRouterStage(jAYF coreLayouter)
			: base(coreLayouter)
		{
		}

		public override void ApplyLayout([NotNull] LqyC graph)
		{
			YA7V router = FindRouter();
			IDataProvider groupNodes = graph.ijb7(LlQv.KlQe);
			// When XlQN reports true for the graph, all of this is skipped and the graph goes
			// straight to fjMc.
			if (!klQi.XlQN(graph))
			{
				if (router == null)
				{
					fjMc.ApplyLayout(graph);
					return;
				}
				bool createBorderNodes = useGroupBorderNodes;
				if (router.z() <= 0.0)
				{
					createBorderNodes = false;
				}
				XqXT originalSources = graph.Cjb0();
				XqXT originalTargets = graph.Cjb0();
				Phhn groupEdges = new Phhn();
				Cqsf groupNodeList = new Cqsf();
				NqCc borderNodes = graph.IjbT();
				// Border nodes are published under GroupBorderNodeDpKey for the layouters run
				// below this stage.
				if (createBorderNodes)
				{
					graph.ujeh(GroupBorderNodeDpKey, borderNodes);
				}
				klQi grouping = new klQi(graph);
				oqwb seenEdges = new oqwb();
				gqJh nodeCursor = graph.Vjbm();
				while (nodeCursor.vj5N())
				{
					rAp6 groupNode = nodeCursor.qjnJ;
					if (groupNodes.GetBool(groupNode))
					{
						fqJR edgeCursor = groupNode.QApv();
						while (edgeCursor.vj5N())
						{
							Edge edge = edgeCursor.SjnK;
							if (seenEdges.Add(edge))
							{
								groupEdges.Add(edge);
							}
							edgeCursor.fj57();
						}
						groupNodeList.Add(groupNode);
						if (createBorderNodes)
						{
							// Each border node is router.ai() square and sits at the group's
							// bounds X, Y. Its self-loop's path runs through the other three
							// corners, X+Aj2A,Y then X+Aj2A,Y+Vj2V then X,Y+Vj2V, tracing the
							// group rectangle.
							rAp6 borderNode = graph.tjbA();
							eAYX bounds = graph.OjLx(groupNode);
							graph.Mjem(borderNode, router.ai(), router.ai());
							graph.djKu(borderNode, bounds.X, bounds.Y);
							qqOh loopPoints = new qqOh();
							loopPoints.Add(new fhpl(bounds.X + bounds.Aj2A, bounds.Y));
							loopPoints.Add(new fhpl(bounds.X + bounds.Aj2A, bounds.Y + bounds.Vj2V));
							loopPoints.Add(new fhpl(bounds.X, bounds.Y + bounds.Vj2V));
							Edge borderLoop = graph.fjbV(borderNode, borderNode);
							graph.hjaE(borderLoop, loopPoints);
							borderNodes.SetBool(borderNode, true);
						}
						graph.xjbP(groupNode);
					}
					nodeCursor.fj57();
				}
				object affectedEdgesKey = router.r();
				IDataProvider originalAffectedEdges = graph.ijb7(affectedEdgesKey);
				IDataProvider affectedNodes = graph.ijb7(router.q());
				Scope scope = router.ae();
				// The router's own scope is saved and forced to RouteAffectedEdges, so only the
				// decider chooses edges. The original provider and scope are put back after all
				// passes.
				IDataProvider decider = new FirstPassEdgeFilter(scope, originalAffectedEdges, affectedNodes, borderNodes);
				router.a(Scope.RouteAffectedEdges);
				graph.ujeh(affectedEdgesKey, decider);
				fjMc.ApplyLayout(graph);
				decider = new GroupEdgeFilter(scope, originalAffectedEdges, affectedNodes, borderNodes, groupNodes);
				graph.ujeh(affectedEdgesKey, decider);
				Phhn pendingEdges = new Phhn(groupEdges.thhs());
				System.Collections.Generic.ISet<object> blockedNodes = new oqwb();
				Phhn batch = new Phhn();
				// Each round takes pending edges whose endpoints are not blocked. blockedNodes
				// starts empty each round, so at least the first pending edge is always taken. The
				// round thus shrinks the list, and the loop ends once a round finds nothing.
				while (true)
				{
					batch.Clear();
					blockedNodes.Clear();
					for (HhGx cell = pendingEdges.kqOD; cell != null; cell = cell.ShGg())
					{
						Edge edge = (Edge)cell.AhGX;
						if (blockedNodes.Contains(edge.Source) || blockedNodes.Contains(edge.Target))
						{
							continue;
						}
						// For an endpoint not currently in the graph, its MYUt ancestor chain is
						// blocked and wYUa's result is handed to mqf8.b with the blocked set.
						// Later edges touching those nodes wait for another round.
						if (!graph.SjbO(edge.Source))
						{
							for (rAp6 ancestor = grouping.MYUt(edge.Source); ancestor != null; ancestor = grouping.MYUt(ancestor))
							{
								blockedNodes.Add(ancestor);
							}
							mqf8.b<object>(blockedNodes, grouping.wYUa(edge.Source));
						}
						if (!graph.SjbO(edge.Target))
						{
							for (rAp6 ancestor = grouping.MYUt(edge.Target); ancestor != null; ancestor = grouping.MYUt(ancestor))
							{
								blockedNodes.Add(ancestor);
							}
							mqf8.b<object>(blockedNodes, grouping.wYUa(edge.Target));
						}
						batch.Add(edge);
						pendingEdges.WqOM(cell);
					}
					if (batch.kqOp())
					{
						break;
					}
					fqJR batchCursor = batch.thhs();
					while (batchCursor.vj5N())
					{
						Edge edge = batchCursor.SjnK;
						if (!graph.SjbO(edge.Source))
						{
							graph.Ajbj(edge.Source);
						}
						if (!graph.SjbO(edge.Target))
						{
							graph.Ajbj(edge.Target);
						}
						if (!graph.SjbO(edge))
						{
							graph.Ajbj(edge);
						}
						batchCursor.fj57();
					}
					fjMc.ApplyLayout(graph);
					fqJR routedCursor = batch.thhs();
					while (routedCursor.vj5N())
					{
						Edge edge = routedCursor.SjnK;
						// After routing, a group-node end is moved to a new 5 by 5 dummy placed at
						// the path's first point (source) or AqOs point (target). The saved path
						// is set again with HjaB, and the real endpoint is kept in originalSources
						// or originalTargets for the restore step.
						if (groupNodes.GetBool(edge.Source))
						{
							rAp6 sourceDummy = graph.tjbA();
							graph.Mjem(sourceDummy, 5.0, 5.0);
							qqOh path = graph.njav(edge);
							graph.djKu(sourceDummy, (fhpl)path.HqOL);
							rAp6 originalSource = edge.Source;
							graph.xjbG(edge, sourceDummy, edge.Target);
							graph.HjaB(edge, path);
							originalSources.Set(edge, originalSource);
						}
						if (groupNodes.GetBool(edge.Target))
						{
							rAp6 targetDummy = graph.tjbA();
							graph.Mjem(targetDummy, 5.0, 5.0);
							qqOh path = graph.njav(edge);
							graph.djKu(targetDummy, (fhpl)path.AqOs);
							rAp6 originalTarget = edge.Target;
							graph.xjbG(edge, edge.Source, targetDummy);
							graph.HjaB(edge, path);
							originalTargets.Set(edge, originalTarget);
						}
						routedCursor.fj57();
					}
					// Group nodes re-added for this batch are set aside again, so the next round
					// sees the same starting state.
					gqJh hideCursor = groupNodeList.iqsw();
					while (hideCursor.vj5N())
					{
						if (graph.SjbO(hideCursor.qjnJ))
						{
							graph.xjbP(hideCursor.qjnJ);
						}
						hideCursor.fj57();
					}
				}
				gqJh restoreCursor = groupNodeList.iqsw();
				while (restoreCursor.vj5N())
				{
					if (!graph.SjbO(restoreCursor.qjnJ))
					{
						graph.Ajbj(restoreCursor.qjnJ);
					}
					restoreCursor.fj57();
				}
				fqJR edgeRestoreCursor = groupEdges.thhs();
				while (edgeRestoreCursor.vj5N())
				{
					Edge edge = edgeRestoreCursor.SjnK;
					rAp6 source = (rAp6)originalSources.Get(edge);
					rAp6 sourceDummy = null;
					rAp6 targetDummy = null;
					// A stored original means the current endpoint is a dummy. The edge is
					// reconnected to the original and keeps its routed path, and the dummy is then
					// passed to ejbq.
					if (source != null)
					{
						sourceDummy = edge.Source;
					}
					else
					{
						source = edge.Source;
					}
					rAp6 target = (rAp6)originalTargets.Get(edge);
					if (target != null)
					{
						targetDummy = edge.Target;
					}
					else
					{
						target = edge.Target;
					}
					qqOh path = graph.njav(edge);
					graph.xjbG(edge, source, target);
					graph.HjaB(edge, path);
					if (sourceDummy != null)
					{
						graph.ejbq(sourceDummy);
					}
					// This guard keeps one node from being passed to ejbq twice.
					if (targetDummy != null && targetDummy != sourceDummy)
					{
						graph.ejbq(targetDummy);
					}
					edgeRestoreCursor.fj57();
				}
				gqJh cleanupCursor = graph.Vjbm();
				while (cleanupCursor.vj5N())
				{
					if (borderNodes.GetBool(cleanupCursor.qjnJ))
					{
						graph.ejbq(cleanupCursor.qjnJ);
					}
					cleanupCursor.fj57();
				}
				// Scope and providers are restored in reverse. The decider key is removed and the
				// caller's provider is re-registered only when one existed.
				router.a(scope);
				graph.Ijbk(affectedEdgesKey);
				if (createBorderNodes)
				{
					graph.Ijbk(GroupBorderNodeDpKey);
				}
				if (originalAffectedEdges != null)
				{
					graph.ujeh(affectedEdgesKey, originalAffectedEdges);
				}
				graph.Fjbv(originalSources);
				graph.Fjbv(originalTargets);
				graph.Djb6(borderNodes);
				grouping.TjeK();
			}
			else
			{
				fjMc.ApplyLayout(graph);
			}
		}

		/// <summary>
		/// Walks the fjMc chain while each layouter is an mqZr and returns the first that is also a
		/// YA7V, or null.
		/// </summary>
		internal virtual YA7V FindRouter()
		{
			jAYF layouter = fjMc;
			while (layouter is mqZr)
			{
				if (layouter is YA7V)
				{
					return (YA7V)layouter;
				}
				layouter = ((mqZr)layouter).fjMc;
			}
			return null;
		}
	}
}
