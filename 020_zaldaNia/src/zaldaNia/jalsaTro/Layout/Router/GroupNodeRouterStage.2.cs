using System;
using System.Collections.Generic;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Layout.Grouping;

namespace zaldaNia.jalsaTro.Layout.Router
{
	public class GroupNodeRouterStage : AbstractCoreLayouter
	{
		/// <summary>
		/// Registered as a data provider over the border-node map only while border nodes exist, so
		/// the core router can recognise them.
		/// </summary>
		internal static readonly object GroupBorderNodeKey = "GroupNodeRouterStage#GROUP_BORDER_NODE_DBKEY";
		internal bool RoutingDisabled;
		internal bool ReroutePlainEdges = true;

		public GroupNodeRouterStage() {}

		public GroupNodeRouterStage(ILayouter coreLayouter) : base(coreLayouter) {}

		/// <summary>
		/// Runs the full routing with a probe as core layouter, so acceptance is judged on the
		/// graph states that routing actually produces.
		/// </summary>
		public override bool CanLayout(LayoutGraph graph)
		{
			if (CoreLayouter == null) {return true;}
			// The constructor installs the probe as this stage's core layouter, and the probe's
			// CanLayout puts the previous one back.
			var newCoreLayouter = new RoutabilityProbe(this);
			Route(graph);
			return newCoreLayouter.CanLayout(graph);

		}

		public override void Route(LayoutGraph graph)
		{
			// Null when no OrthogonalEdgeRouter is reachable, and then the graph is passed
			// straight to the core layouter.
			OrthogonalEdgeRouter config = FindGroupRouterSettings();
			IDataMapReader nodeToGroupNodeMap = graph.GetDataProvider(GroupingKeys.GroupDpKey);
			if (!GroupHierarchy.IsFlat(graph) && config != null)
			{
				bool addBorderNodes = ReroutePlainEdges;
				if (config.CrossingCost <= 0)
				{
					addBorderNodes = false;
				}

				IEdgeMap originalSources = graph.CreateEdgeMap();
				IEdgeMap originalTargets = graph.CreateEdgeMap();
				EdgeList groupEdges = new EdgeList();
				NodeList groupNodes = new NodeList();
				INodeMap borderNodes = graph.CreateNodeMap();
				if (addBorderNodes)
				{
					graph.AddDataProvider(GroupBorderNodeKey, borderNodes);
				}

				GroupHierarchy groupHelper = new GroupHierarchy(graph);

				// collect the edges at group nodes and hide the group nodes
				ObjectSet seenEdges = new ObjectSet();
				for (INodeCursor nc = graph.GetNodeCursor(); nc.IsValid; nc.Next())
				{
					Node node = nc.Node;
					if (!nodeToGroupNodeMap.GetBool(node)) {continue;}
					for (IEdgeCursor ec = node.GetEdgeCursor(); ec.IsValid; ec.Next())
					{
						Edge edge = ec.Edge;
						if (seenEdges.Add(edge))
						{
							groupEdges.Add(edge);
						}
					}
					groupNodes.Add(node);
					if (addBorderNodes)
					{
						Node borderNode = graph.CreateNode();
						INodeLayout groupLayout = graph.GetLayout(node);
						graph.SetSize(borderNode, config.MinimumDistance, config.MinimumDistance);
						graph.SetLocation(borderNode, groupLayout.X, groupLayout.Y);
						PointPath border = new PointPath();
						border.Add(new Point2D(groupLayout.X + groupLayout.Width, groupLayout.Y));
						border.Add(new Point2D(groupLayout.X + groupLayout.Width, groupLayout.Y + groupLayout.Height));
						border.Add(new Point2D(groupLayout.X, groupLayout.Y + groupLayout.Height));
						Edge borderEdge = graph.CreateEdge(borderNode, borderNode);
						graph.SetPath(borderEdge, border);
						borderNodes.SetBool(borderNode, true);
					}
					// Hiding the group also hides its edges, so the first pass routes only edges
					// between non-group nodes.
					graph.Hide(node);
				}

				object selection = config.SelectedEdgesDpKey;
				IDataMapReader selectedEdges = graph.GetDataProvider(selection);
				IDataMapReader selectedNodes = graph.GetDataProvider(config.SelectedNodesDpKey);

				// The router is forced into selected-edges mode and the filter replays the
				// original scope, so the user's selection still applies.
				RoutingScope originalStyle = config.RouteSelectionMode;
				IDataMapReader filter = new SelectedEdgeFilter(originalStyle, selectedEdges, selectedNodes, borderNodes);
				config.RouteSelectionMode = RoutingScope.RouteSelectedEdges;
				graph.AddDataProvider(selection, filter);
				CoreLayouter.ApplyLayout(graph);

				// From here on only edges touching a group node pass, which restricts each batch
				// pass to the edges just unhidden.
				filter = new GroupBorderEdgeFilter(originalStyle, selectedEdges, selectedNodes, borderNodes, nodeToGroupNodeMap);
				graph.AddDataProvider(selection, filter);

				// route the edges at group nodes in batches whose group hierarchies do not overlap
				EdgeList pendingEdges = new EdgeList(groupEdges.Edges());
				zaldaNia.jalsaTro.Util.ISet blocked = new ObjectSet();
				EdgeList batch = new EdgeList();
				while (true)
				{
					// One batch takes each pending edge whose ends are not blocked, then blocks
					// the ancestors and descendants of its hidden group ends. Nested groups that
					// would interfere are deferred to a later round, and the loop ends once a
					// round picks no edge.
					batch.Clear();
					blocked.Clear();
					for (CellCursor cell = pendingEdges.FirstCell; cell != null; cell = cell.Successor())
					{
						Edge edge = (Edge) cell.Info;
						if (blocked.Contains(edge.Source) || blocked.Contains(edge.Target)) {continue;}
						if (!graph.Contains(edge.Source))
						{
							for (Node parent = groupHelper.GetParent(edge.Source); parent != null; parent = groupHelper.GetParent(parent))
							{
								blocked.Add(parent);
							}
							blocked.AddAll(groupHelper.GetDescendants(edge.Source));
						}
						if (!graph.Contains(edge.Target))
						{
							for (Node parent = groupHelper.GetParent(edge.Target); parent != null; parent = groupHelper.GetParent(parent))
							{
								blocked.Add(parent);
							}
							blocked.AddAll(groupHelper.GetDescendants(edge.Target));
						}
						batch.Add(edge);
						pendingEdges.RemoveCell(cell);
					}
					if (batch.Empty) {break;}

					// Unhides only this batch's group ends and edges, so the router sees just
					// these groups as nodes.
					for (IEdgeCursor ec = batch.Edges(); ec.IsValid; ec.Next())
					{
						Edge edge = ec.Edge;
						if (!graph.Contains(edge.Source))
						{
							graph.Unhide(edge.Source);
						}
						if (!graph.Contains(edge.Target))
						{
							graph.Unhide(edge.Target);
						}
						if (!graph.Contains(edge))
						{
							graph.Unhide(edge);
						}
					}
					CoreLayouter.ApplyLayout(graph);

					// attach the routed edges to dummy nodes so that they keep their paths
					for (IEdgeCursor ec = batch.Edges(); ec.IsValid; ec.Next())
					{
						Edge edge = ec.Edge;
						if (nodeToGroupNodeMap.GetBool(edge.Source))
						{
							Node dummy = graph.CreateNode();
							graph.SetSize(dummy, 5, 5);
							PointPath path = graph.GetPath(edge);
							graph.SetLocation(dummy, (Point2D) path.First);
							Node source = edge.Source;
							graph.ChangeEdge(edge, dummy, edge.Target);
							// The path is read before ChangeEdge and written back afterwards so
							// the new end keeps the routed bends.
							graph.SetPoints(edge, path);
							originalSources.Set(edge, source);
						}
						if (nodeToGroupNodeMap.GetBool(edge.Target))
						{
							Node dummy = graph.CreateNode();
							graph.SetSize(dummy, 5, 5);
							PointPath path = graph.GetPath(edge);
							graph.SetLocation(dummy, (Point2D) path.Last);
							Node target = edge.Target;
							graph.ChangeEdge(edge, edge.Source, dummy);
							graph.SetPoints(edge, path);
							originalTargets.Set(edge, target);
						}
					}
					for (INodeCursor nc = groupNodes.Nodes(); nc.IsValid; nc.Next())
					{
						if (graph.Contains(nc.Node))
						{
							graph.Hide(nc.Node);
						}
					}
				}

				// Every group is visible again before reconnection, because ChangeEdge needs real
				// end nodes.
				for (INodeCursor nc = groupNodes.Nodes(); nc.IsValid; nc.Next())
				{
					if (!graph.Contains(nc.Node))
					{
						graph.Unhide(nc.Node);
					}
				}

				// reconnect the edges to their original end nodes
				for (IEdgeCursor ec = groupEdges.Edges(); ec.IsValid; ec.Next())
				{
					Edge edge = ec.Edge;
					// A null entry means that end was never replaced by a dummy.
					Node source = (Node) originalSources.Get(edge);
					Node sourceDummy = null;
					Node targetDummy = null;
					if (source != null)
					{
						sourceDummy = edge.Source;
					}
					else
					{
						source = edge.Source;
					}
					Node target = (Node) originalTargets.Get(edge);
					if (target != null)
					{
						targetDummy = edge.Target;
					}
					else
					{
						target = edge.Target;
					}
					PointPath path = graph.GetPath(edge);
					graph.ChangeEdge(edge, source, target);
					graph.SetPoints(edge, path);
					if (sourceDummy != null)
					{
						graph.RemoveNode(sourceDummy);
					}
					// A self-loop at a group gets separate dummies for source and target, and the
					// check avoids removing one node twice.
					if (targetDummy != null && targetDummy != sourceDummy)
					{
						graph.RemoveNode(targetDummy);
					}
				}

				for (INodeCursor nc = graph.GetNodeCursor(); nc.IsValid; nc.Next())
				{
					if (borderNodes.GetBool(nc.Node))
					{
						graph.RemoveNode(nc.Node);
					}
				}

				// Removes the filter and puts back the caller's selected-edge provider only if one
				// existed before.
				config.RouteSelectionMode = originalStyle;
				graph.RemoveDataProvider(selection);
				if (selectedEdges != null)
				{
					graph.AddDataProvider(selection, selectedEdges);
				}
				graph.DisposeEdgeMap(originalSources);
				graph.DisposeEdgeMap(originalTargets);
				if (addBorderNodes)
				{
					graph.RemoveDataProvider(GroupBorderNodeKey);
				}
				graph.DisposeNodeMap(borderNodes);
				groupHelper.Dispose();
			}
			else
			{
				CoreLayouter.ApplyLayout(graph);
			}
		}

		/// <summary>
		/// Walks down the chain of delegating layouters and returns the first that is an
		/// OrthogonalEdgeRouter. It returns null as soon as it reaches a non-delegating layouter.
		/// </summary>
		internal virtual OrthogonalEdgeRouter FindGroupRouterSettings()
		{
			ILayouter core = CoreLayouter;
			while (core is IDelegatingLayouter)
			{
				if (core is OrthogonalEdgeRouter)
				{
					return (OrthogonalEdgeRouter) core;
				}
				core = ((IDelegatingLayouter) core).CoreLayouter;
			}
			return null;
		}

		/// <summary>
		/// Temporarily replaces the owner's core layouter so a dry routing run only checks whether
		/// the real core accepts each graph state.
		/// </summary>
		internal class RoutabilityProbe : AbstractCoreLayouter
		{
			internal ILayouter PreviousLayouter;
			internal IDelegatingLayouter Owner;
			internal bool Routable = true;

			internal RoutabilityProbe(IDelegatingLayouter owner)
			{
				PreviousLayouter = owner.CoreLayouter;
				CoreLayouter = PreviousLayouter;
				owner.CoreLayouter = this;
				Owner = owner;
			}

			public override void Route(LayoutGraph graph)
			{
				// Any single rejection during the run marks the graph unroutable, and later calls
				// cannot reset it.
				if (!CoreLayouter.AcceptsGraph(graph))
				{
					Routable = false;
				}
			}

			public override bool CanLayout(LayoutGraph graph)
			{
				// Restores the owner's original core layouter, so CanLayout must be called exactly
				// once after the probed run.
				Owner.CoreLayouter = PreviousLayouter;
				return Routable;
			}
		}

		private sealed class SelectedEdgeFilter : zaldaNia.jalsaTro.Algorithms.Util.DataProvider
		{
			private readonly RoutingScope scope;
			private readonly IDataMapReader selectedEdges;
			private readonly IDataMapReader selectedNodes;
			private readonly INodeMap borderNodes;

			public SelectedEdgeFilter(RoutingScope scope, IDataMapReader selectedEdges, IDataMapReader selectedNodes, INodeMap borderNodes)
			{
				this.scope = scope;
				this.selectedEdges = selectedEdges;
				this.selectedNodes = selectedNodes;
				this.borderNodes = borderNodes;
			}

			/// <summary>
			/// In selected-edges scope, unselected edges are skipped. In edges-at-selected-nodes
			/// scope, an edge passes if either end is selected. In any other scope, every edge
			/// passes except border-node loops.
			/// </summary>
			public override bool GetBool(object o)
			{
				var f = (Edge) o;
				if (scope == RoutingScope.RouteSelectedEdges)
				{
					if (!selectedEdges.GetBool(f)) {return false;}
				}
				if (scope != RoutingScope.RouteEdgesAtSelectedNodes)
				{
					return !borderNodes.GetBool(f.Source);
				}
				return selectedNodes.GetBool(f.Source) || selectedNodes.GetBool(f.Target);
			}
		}

		private sealed class GroupBorderEdgeFilter : zaldaNia.jalsaTro.Algorithms.Util.DataProvider
		{
			private readonly RoutingScope scope;
			private readonly IDataMapReader selectedEdges;
			private readonly IDataMapReader selectedNodes;
			private readonly INodeMap borderNodes;
			private readonly IDataMapReader groupNodes;

			public GroupBorderEdgeFilter(RoutingScope scope, IDataMapReader selectedEdges, IDataMapReader selectedNodes, INodeMap borderNodes, IDataMapReader groupNodes)
			{
				this.scope = scope;
				this.selectedEdges = selectedEdges;
				this.selectedNodes = selectedNodes;
				this.borderNodes = borderNodes;
				this.groupNodes = groupNodes;
			}

			/// <summary>
			/// Applies the same scope checks, and border loops are excluded outside
			/// edges-at-selected-nodes scope. A surviving edge passes only if one end is a group
			/// node.
			/// </summary>
			public override bool GetBool(object o)
			{
				var f = (Edge) o;
				if (scope == RoutingScope.RouteSelectedEdges)
				{
					if (!selectedEdges.GetBool(f)) {return false;}
				}
				if (scope == RoutingScope.RouteEdgesAtSelectedNodes)
				{
					if (!selectedNodes.GetBool(f.Source) && !selectedNodes.GetBool(f.Target)) {return false;}
				}
				else if (borderNodes.GetBool(f.Source))
				{
					return false;
				}
				return groupNodes.GetBool(f.Source) || groupNodes.GetBool(f.Target);
			}
		}
	}
}
