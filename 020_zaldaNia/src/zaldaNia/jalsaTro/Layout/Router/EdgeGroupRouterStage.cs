/*
 * Routes edges that share a group id into a common bus before handing the graph to the core
 * layouter. RouteEdges first reverses edges that carry only a source group id, so every group is
 * keyed by a shared target. It then collects each target's grouped in-edges and, for each group,
 * places a small bus node in the channel before the target and redirects the group's edges to it.
 * After the core layouter has run, it splices each bus edge's path onto the member edges, removes
 * the bus nodes and restores every data provider it replaced. BusEdgeReverser and NodeIdOverride
 * hold the state that must be undone afterwards.
 */
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout.Router
{
	/// <summary>
	/// Layout stage that bundles edges with a common group id to make up a bus structure and then passes
	/// the graph on to its core layouter.
	/// </summary>
	public class EdgeGroupRouterStage : LayoutStage
	{
		/// <summary>
		/// Gets or sets the minimal bus distance.
		/// </summary>
		/// <value>The minimal bus distance.</value>
		public virtual double MinimalBusDistance
		{
			get
			{
				return this.minimalBusDistance;
			}
			set
			{
				this.minimalBusDistance = value;
			}
		}

		/// <summary>
		/// Default 15. It is the lower bound for how far the bus sits from the channel edge, the
		/// lower bound for the grid distance, and it is passed to BusRouteHelper.CollectBusNodes.
		/// </summary>
		private double minimalBusDistance = 15;

		/// <summary>
		/// Initializes a new instance of the <see cref="EdgeGroupRouterStage"/> class.
		/// </summary>
		/// <param name="coreLayouter">The core layouter.</param>
		public EdgeGroupRouterStage(CoreLayouter2 coreLayouter)
		{
			// All work is delegated to this layouter, and FindEdgeGroupRouter searches the chain
			// that starts here.
			this.CoreLayouter = coreLayouter;
		}

		public override bool CanLayout(LayoutGraph graph)
		{
			// This stage adds no constraint of its own, so layoutability is whatever the core
			// layouter reports.
			return this.CoreLayouter.CanLayout(graph);
		}

		public override void RouteEdges(LayoutGraph graph)
		{
			// The router's MinimumDistance, GridRouting and GridSpacing size and place the bus
			// nodes, so routing cannot go on without it.
			OrthogonalEdgeRouter2 router = this.FindEdgeGroupRouter();
			if (router == null)
				throw new System.InvalidOperationException("No OrthogonalEdgeRouter in coreLayouter");
			// Without any group-id provider no bus can form, and the core layouter runs on the
			// graph unchanged.
			if (!this.HasGroupIds(graph, router))
			{
				this.CoreLayouter.PerformLayout(graph);
				return;
			}

			IDataAccessor sourcePcLists = graph.GetDataProvider(PortCandidate.SourcePcListDpKey);
			IDataAccessor targetPcLists = graph.GetDataProvider(PortCandidate.TargetPcListDpKey);
			// Mutable copies are written to below and registered in place of the caller's
			// providers. The originals are kept in sourcePcLists and targetPcLists and put back at
			// the end.
			IEdgeMap sourceCandidates = this.CreateEdgeMap(graph, sourcePcLists);
			IEdgeMap targetCandidates = this.CreateEdgeMap(graph, targetPcLists);
			IDataAccessor sourcePortConstraints = graph.GetDataProvider(GraphKeys.SourcePortConstraintDpKey);
			IDataAccessor targetPortConstraints = graph.GetDataProvider(GraphKeys.TargetPortConstraintDpKey);
			// When only port constraints are given, each constraint becomes a one-element
			// candidate list, because the constraint providers are removed before the core layout
			// and only candidates remain.
			if (sourcePcLists == null && targetPcLists == null && (sourcePortConstraints != null || targetPortConstraints != null))
			{
				IEdgeCursor edgeCursor = graph.GetEdgeCursor();
				while (edgeCursor.Ok)
				{
					Edge edge = edgeCursor.Edge;
					PortConstraint sourceConstraint = sourcePortConstraints != null ? (PortConstraint)sourcePortConstraints.Get(edge) : null;
					if (sourceConstraint != null)
					{
						PortCandidate candidate = PortCandidate.Create(sourceConstraint);
						// A strong constraint is pinned to the edge's current relative port point,
						// keeping the direction taken from the constraint.
						if (sourceConstraint.Strong)
						{
							Point2D point = graph.GetSourcePointRel(edge);
							candidate = PortCandidate.Create(point.XValue, point.YValue, candidate.Direction);
						}
						DoublyLinkedList candidateList = new DoublyLinkedList();
						candidateList.Add(candidate);
						sourceCandidates.Set(edge, candidateList);
					}
					PortConstraint targetConstraint = targetPortConstraints != null ? (PortConstraint)targetPortConstraints.Get(edge) : null;
					if (targetConstraint != null)
					{
						PortCandidate candidate = PortCandidate.Create(targetConstraint);
						if (targetConstraint.Strong)
						{
							Point2D point = graph.GetTargetPointRel(edge);
							candidate = PortCandidate.Create(point.XValue, point.YValue, candidate.Direction);
						}
						DoublyLinkedList candidateList = new DoublyLinkedList();
						candidateList.Add(candidate);
						targetCandidates.Set(edge, candidateList);
					}
					edgeCursor.Next();
				}
			}

			// AssignBusGroupIds must run before the target group ids are read, because it replaces
			// the TargetGroupIdDpKey provider with one that also holds ids taken from source
			// groups.
			BusEdgeReverser edgeReverser = new BusEdgeReverser(graph);
			edgeReverser.AssignBusGroupIds();
			IDataAccessor targetGroupIds = graph.GetDataProvider(GraphKeys.TargetGroupIdDpKey);
			DoublyLinkedList edgeGroups = new DoublyLinkedList();
			zaldaNia.jalsaTro.Util.DataMap groupMap = new BusMap();
			INodeCursor nodeCursor = graph.GetNodeCursor();
			while (nodeCursor.Ok)
			{
				// The map is cleared for every node, so a group only ever contains in-edges of
				// that single target.
				groupMap.Clear();
				IEdgeCursor inEdges = nodeCursor.Node.CreateInEdgeCursor();
				while (inEdges.Ok)
				{
					Edge edge = inEdges.Edge;
					object groupId = targetGroupIds != null ? targetGroupIds.Get(edge) : null;
					// Self loops are left out, because a self loop cannot be redirected through a
					// separate bus node.
					if (groupId != null && !edge.SelfLoop)
					{
						EdgeList group = (EdgeList)groupMap.Get(groupId);
						if (group == null)
						{
							group = new EdgeList();
							groupMap.Put(groupId, group);
						}
						group.Add(edge);
					}
					inEdges.Next();
				}
				zaldaNia.jalsaTro.Util.IIterator groups = groupMap.Values().GetIterator();
				while (groups.HasNext)
				{
					EdgeList group = (EdgeList)groups.Next();
					// A bus needs at least two edges. A group id used by only one in-edge of a
					// node is ignored.
					if (group.Count > 1)
					{
						edgeGroups.Add(group);
					}
				}
				nodeCursor.Next();
			}

			// With no usable group, the reversal is undone and the candidate copies are thrown
			// away. They were never registered, so the caller's providers are still in place.
			if (edgeGroups.Empty)
			{
				edgeReverser.RestoreGroupEdges();
				graph.DisposeEdgeMap(sourceCandidates);
				graph.DisposeEdgeMap(targetCandidates);
				this.CoreLayouter.PerformLayout(graph);
				return;
			}

			INodeMap busNodes = zaldaNia.jalsaTro.Algorithms.Util.MapFactory.CreateHashedNodeMap();
			INodeMap busChannels = zaldaNia.jalsaTro.Algorithms.Util.MapFactory.CreateHashedNodeMap();
			// The candidate providers are replaced before SwapEdgeData. For reversed edges,
			// SwapEdgeData exchanges the source and target lists so that each candidate stays with
			// the same physical end of the edge.
			graph.AddDataProvider(BusNodeDpKey, busNodes);
			edgeReverser.SwapEdgeData(sourceCandidates, targetCandidates);
			graph.AddDataProvider(PortCandidate.SourcePcListDpKey, sourceCandidates);
			graph.AddDataProvider(PortCandidate.TargetPcListDpKey, targetCandidates);
			// The constraints were already folded into the candidate maps above. They are removed
			// so the core layouter does not see both, and they are restored at the end.
			if (graph.GetDataProvider(GraphKeys.SourcePortConstraintDpKey) != null)
			{
				graph.RemoveDataProvider(GraphKeys.SourcePortConstraintDpKey);
			}
			if (graph.GetDataProvider(GraphKeys.TargetPortConstraintDpKey) != null)
			{
				graph.RemoveDataProvider(GraphKeys.TargetPortConstraintDpKey);
			}

			EdgeGroupBuilder groupBuilder = new EdgeGroupBuilder(graph, router);
			groupBuilder.Prepare();
			IEdgeMap markedEdges = groupBuilder.CreateMarkedEdgeMap();
			zaldaNia.jalsaTro.Algorithms.Util.GraphHider hider = new zaldaNia.jalsaTro.Algorithms.Util.GraphHider(graph);
			// Once HideNodes has run, each group unhides only its own edges and end nodes, so the
			// orientation stage and the bus placement see just that group.
			hider.HideNodes();
			OrientationStage orientationStage = new OrientationStage();
			ICursor groupCursor = edgeGroups.Cursor();
			while (groupCursor.Ok)
			{
				EdgeList group = (EdgeList)groupCursor.Current;
				NodeList sourceNodes = this.GetEndNodes(group.Edges(), true);
				EdgeList markedGroupEdges = new EdgeList();
				IEdgeCursor groupEdges = group.Edges();
				while (groupEdges.Ok)
				{
					Edge edge = groupEdges.Edge;
					// If markedEdges is null, no edge is ever added here, so every group is
					// cleared and skipped.
					if (markedEdges != null && markedEdges.GetBool(edge))
					{
						markedGroupEdges.Add(edge);
					}
					groupEdges.Next();
				}
				if (markedGroupEdges.Empty)
				{
					// Clearing the group also makes the later group.Count > 1 check skip it during
					// path splicing.
					group.Clear();
					sourceNodes.Clear();
					groupCursor.Next();
					continue;
				}

				Node target = group.FirstEdge().Target;
				sbyte direction = BusRouteHelper.GetBusDirection(graph, target, group);
				// Edges whose source is not among the bus members are dropped from the group.
				// Their sources are dropped from sourceNodes as well, so those sources stay
				// visible for later groups.
				NodeList busMembers = BusRouteHelper.CollectBusNodes(graph, target, sourceNodes, direction, this.minimalBusDistance);
				IEdgeCursor memberCursor = group.Edges();
				while (memberCursor.Ok)
				{
					Edge edge = memberCursor.Edge;
					if (!busMembers.Contains(edge.Source))
					{
						// RemoveAt takes the live cursor, so iteration continues over the
						// remaining edges.
						group.RemoveAt(memberCursor);
						sourceNodes.Remove(edge.Source);
					}
					memberCursor.Next();
				}
				if (group.Count <= 1)
				{
					groupCursor.Next();
					continue;
				}

				zaldaNia.jalsaTro.Algorithms.Util.GraphHider.UnhideEdgesAndEndpoints(graph, group.Edges());
				// Direction 1 maps to BottomToTop, 2 to TopToBottom, 4 to LeftToRight and 8 to
				// RightToLeft. Any other value leaves the orientation from the previous group.
				switch (direction)
				{
					case 1:
						orientationStage.Orientation = RoutingOrientation.BottomToTop;
						break;
					case 2:
						orientationStage.Orientation = RoutingOrientation.TopToBottom;
						break;
					case 4:
						orientationStage.Orientation = RoutingOrientation.LeftToRight;
						break;
					case 8:
						orientationStage.Orientation = RoutingOrientation.RightToLeft;
						break;
				}
				orientationStage.PrepareRouting(graph);

				// Everything from here to CleanUpRouting uses x, y and MaxY whatever the
				// direction. It runs with the orientation chosen above already prepared.
				zaldaNia.jalsaTro.Util.Geom.RectangleBase channel = BusRouteHelper.GetBusChannel(graph, target, busMembers, 2);
				double busX = graph.GetCenterX(target);
				Edge firstEdge = group.FirstEdge();
				IDataAccessor targetPcData = graph.GetDataProvider(PortCandidate.TargetPcListDpKey);
				// If the first edge's preferred target candidate is fixed, the bus is shifted by
				// that candidate's XOffset so it lines up with the fixed port instead of the
				// target center.
				if (targetPcData != null)
				{
					PortCandidate candidate = this.GetPreferredCandidate(PortCandidateSource.ToCollection(targetPcData.Get(firstEdge)));
					if (candidate != null && candidate.Fixed)
					{
						busX = graph.GetCenterX(firstEdge.Target) + candidate.XOffset;
					}
				}
				zaldaNia.jalsaTro.Util.Geom.AbstractPoint.Double busCenter = new zaldaNia.jalsaTro.Util.Geom.AbstractPoint.Double(busX, channel.MaxY);
				if (!router.GridRouting)
				{
					// The bus sits below MaxY by the larger of minimalBusDistance and
					// MinimumDistance, but never more than half the channel height. Example:
					// height 40, minimum 10, minimalBusDistance 15 gives min(20, 15) = 15.
					busCenter.yCoord -= System.Math.Min(channel.Height / 2.0, System.Math.Max(this.minimalBusDistance, router.MinimumDistance));
				}
				else
				{
					double gridDistance = System.Math.Max(this.minimalBusDistance, router.GridSpacing);
					// The bus snaps down to a grid line at least gridDistance under MaxY, then
					// steps up until it lies inside the channel. Example: MaxY 100, spacing 10,
					// minimal 15 gives floor(85/10) = 8, so y = 80. With MinY 85 it then steps to
					// 90.
					int gridLine = ConvertUtil.ToInt(System.Math.Floor((busCenter.yCoord - gridDistance) / router.GridSpacing));
					busCenter.yCoord = gridLine * router.GridSpacing;
					while (busCenter.yCoord < channel.MinY)
					{
						// Math.Max(1, ...) ensures the loop still advances by at least 1 when
						// GridSpacing is below 1.
						busCenter.yCoord += System.Math.Max(1, router.GridSpacing);
					}
				}

				Node busNode = graph.CreateNode();
				// Directions 1 and 2 produce a horizontal bus and all others a vertical one.
				// LayoutBusNodes handles the two kinds in separate passes.
				if (direction == 1 || direction == 2)
				{
					busNodes.Set(busNode, HorizontalBusKey);
				}
				else
				{
					busNodes.Set(busNode, VerticalBusKey);
				}
				// The bus node is MinimumDistance wide and half as tall, with floors of 4 and 2.
				// Example: MinimumDistance 10 gives 10 by 5, and 2 gives 4 by 2.
				double busWidth = router.MinimumDistance;
				double busHeight = 0.5 * router.MinimumDistance;
				busHeight = System.Math.Max(busHeight, 2);
				busWidth = System.Math.Max(busWidth, 4);
				graph.SetSize(busNode, busWidth, busHeight);
				graph.SetCenter(busNode, busCenter.xCoord, busCenter.yCoord);
				// The channel is remembered so LayoutBusNodes can spread overlapping buses within
				// it.
				busChannels.Set(busNode, channel);
				Edge busEdge = graph.CreateEdge(busNode, target);

				DoublyLinkedList busSourceCandidates = new DoublyLinkedList();
				// The bus edge leaves the bus node through a strong candidate on an undefined
				// side.
				busSourceCandidates.Add(PortCandidate.Create(PortConstraint.Create(PortSide.Undefined, true)));
				sourceCandidates.Set(busEdge, busSourceCandidates);
				// The bus edge inherits the group's target port: the first edge's preferred
				// candidate and its absolute target point.
				PortCandidate targetCandidate = this.GetPreferredCandidate(PortCandidateSource.ToCollection(targetCandidates.Get(group.FirstEdge())));
				if (targetCandidate != null)
				{
					DoublyLinkedList busTargetCandidates = new DoublyLinkedList();
					busTargetCandidates.Add(targetCandidate);
					targetCandidates.Set(busEdge, busTargetCandidates);
				}
				graph.SetTargetPointAbs(busEdge, graph.GetTargetPointAbs(group.FirstEdge()));
				if (markedEdges != null)
				{
					markedEdges.SetBool(busEdge, true);
				}

				IEdgeCursor groupEdgeCursor = group.Edges();
				while (groupEdgeCursor.Ok)
				{
					Edge edge = groupEdgeCursor.Edge;
					// Each member edge now ends at the bus node's center, entering through a
					// strong candidate on an undefined side. The real target is reached again only
					// through the bus edge.
					graph.ChangeEdge(edge, edge.Source, busNode);
					graph.SetTargetPointRel(edge, Point2D.Origin);
					DoublyLinkedList edgeTargetCandidates = new DoublyLinkedList();
					edgeTargetCandidates.Add(PortCandidate.Create(PortConstraint.Create(PortSide.Undefined, true)));
					targetCandidates.Set(edge, edgeTargetCandidates);
					if (markedEdges != null)
					{
						markedEdges.SetBool(edge, true);
					}
					groupEdgeCursor.Next();
				}
				orientationStage.CleanUpRouting(graph);

				// The finished bus, its incoming edges and its sources are hidden so later groups
				// neither see nor reuse them.
				IEdgeCursor busInEdges = busNode.CreateInEdgeCursor();
				while (busInEdges.Ok)
				{
					graph.Hide(busInEdges.Edge);
					busInEdges.Next();
				}
				INodeCursor sourceCursor = sourceNodes.Nodes();
				while (sourceCursor.Ok)
				{
					// A source may already be hidden by an earlier group, so Contains is checked
					// before calling Hide.
					if (graph.Contains(sourceCursor.Node))
					{
						graph.Hide(sourceCursor.Node);
					}
					sourceCursor.Next();
				}
				hider.HideNode(busNode);
				groupCursor.Next();
			}

			// All hidden elements, bus nodes included, come back before the core layout.
			// Horizontal and vertical buses are de-overlapped separately.
			hider.UnhideAll();
			this.LayoutBusNodes(graph, busNodes, busChannels, HorizontalBusKey);
			this.LayoutBusNodes(graph, busNodes, busChannels, VerticalBusKey);
			// Bus nodes are absent from the caller's node-id data, so the override answers id
			// lookups for them with the node itself while the core layouter runs.
			NodeIdOverride idOverride = new NodeIdOverride();
			idOverride.ApplyNodeIdMap(graph, busNodes);
			this.CoreLayouter.PerformLayout(graph);
			idOverride.RestoreNodeIds(graph);

			// Splicing relies on the member edges still ending at the bus node, which is their
			// target until ChangeEdge below.
			ICursor busCursor = edgeGroups.Cursor();
			while (busCursor.Ok)
			{
				EdgeList group = (EdgeList)busCursor.Current;
				if (group.Count > 1)
				{
					Node busNode = group.FirstEdge().Target;
					Edge busEdge = busNode.FirstOutEdge;
					DoublyLinkedList busPath = graph.GetPath(busEdge);
					// The bus edge's first point sits at the bus node. It is dropped, and the next
					// point is moved onto the bus axis. For a vertical bus, x is set to the bus
					// center, and a second point in line with the first is dropped too.
					Point2D first = (Point2D)busPath.Pop();
					Point2D next = (Point2D)busPath.First;
					if (busNodes.Get(busNode) != HorizontalBusKey)
					{
						if (BusRouteHelper.IsVertical(first, next))
						{
							busPath.Pop();
						}
						next = new Point2D(graph.GetCenterX(busNode), next.YValue);
					}
					else
					{
						if (BusRouteHelper.IsHorizontal(first, next))
						{
							busPath.Pop();
						}
						next = new Point2D(next.XValue, graph.GetCenterY(busNode));
					}
					busPath.AddFirst(next);

					IEdgeCursor edgeCursor = group.Edges();
					while (edgeCursor.Ok)
					{
						Edge edge = edgeCursor.Edge;
						DoublyLinkedList path = graph.GetPath(edge);
						// The member's last point, at the bus node, is dropped. The point before
						// it is aligned to the bus axis in the same way, then the bus edge's path
						// is appended.
						Point2D last = (Point2D)path.RemoveLast();
						busNode = edge.Target;
						Point2D beforeLast = (Point2D)path.Last;
						if (busNodes.Get(busNode) != HorizontalBusKey)
						{
							if (BusRouteHelper.IsVertical(last, beforeLast))
							{
								path.RemoveLast();
							}
							beforeLast = new Point2D(graph.GetCenterX(busNode), beforeLast.YValue);
						}
						else
						{
							if (BusRouteHelper.IsHorizontal(last, beforeLast))
							{
								path.RemoveLast();
							}
							beforeLast = new Point2D(beforeLast.XValue, graph.GetCenterY(busNode));
						}
						path.AddLast(beforeLast);
						path.AddAll((zaldaNia.jalsaTro.Util.ICollection)busPath);
						// The edge is reconnected to the real target before its path is set, and
						// the bus node is removed only after all of its members are moved.
						graph.ChangeEdge(edge, edge.Source, busEdge.Target);
						graph.SetPath(edge, path);
						edgeCursor.Next();
					}
					graph.RemoveNode(busNode);
				}
				busCursor.Next();
			}

			// Straightening runs over every edge in the graph, not just the rerouted ones.
			RemoveRedundantBends(graph, graph.GetEdgeCursor());
			graph.RemoveDataProvider(BusNodeDpKey);
			// Restoring must follow path splicing, because reversing an edge also reverses its
			// spliced path. It also puts back the original group-id providers.
			edgeReverser.RestoreGroupEdges();
			groupBuilder.Restore();
			graph.DisposeEdgeMap(sourceCandidates);
			graph.DisposeEdgeMap(targetCandidates);
			graph.RemoveDataProvider(PortCandidate.SourcePcListDpKey);
			graph.RemoveDataProvider(PortCandidate.TargetPcListDpKey);
			if (sourcePcLists != null)
			{
				graph.AddDataProvider(PortCandidate.SourcePcListDpKey, sourcePcLists);
			}
			if (targetPcLists != null)
			{
				graph.AddDataProvider(PortCandidate.TargetPcListDpKey, targetPcLists);
			}
			if (sourcePortConstraints != null)
			{
				graph.AddDataProvider(GraphKeys.SourcePortConstraintDpKey, sourcePortConstraints);
			}
			if (targetPortConstraints != null)
			{
				graph.AddDataProvider(GraphKeys.TargetPortConstraintDpKey, targetPortConstraints);
			}
		}

		/// <summary>
		/// Returns the first candidate that is not fixed, or the first candidate if all of them are fixed.
		/// </summary>
		private PortCandidate GetPreferredCandidate(zaldaNia.jalsaTro.Util.ICollection candidates)
		{
			// A null or empty collection returns null. Otherwise the first non-fixed candidate
			// wins, and if every candidate is fixed, the first one does. Example: [fixed A, free
			// B] gives B, and [fixed A, fixed C] gives A.
			if (candidates == null || candidates.Empty)
			{
				return null;
			}
			PortCandidate result = null;
			zaldaNia.jalsaTro.Util.IIterator iterator = candidates.GetIterator();
			while (iterator.HasNext)
			{
				PortCandidate candidate = (PortCandidate)iterator.Next();
				if (result == null)
				{
					result = candidate;
				}
				if (!candidate.Fixed)
				{
					result = candidate;
					break;
				}
			}
			return result;
		}

		internal virtual NodeList GetEndNodes(IEdgeCursor edgeCursor, bool atSource)
		{
			// One entry per edge, in cursor order. A node reached by several edges appears several
			// times.
			NodeList nodeList = new NodeList();
			while (edgeCursor.Ok)
			{
				nodeList.Add(atSource ? edgeCursor.Edge.Source : edgeCursor.Edge.Target);
				edgeCursor.Next();
			}
			return nodeList;
		}

		/// <summary>
		/// Finds the <see cref="OrthogonalEdgeRouter2"/> in the chain of core layouters, or returns null if there is none.
		/// </summary>
		internal virtual OrthogonalEdgeRouter2 FindEdgeGroupRouter()
		{
			// Only layouters that are an AbstractLayoutStage are inspected. The walk ends at the
			// first layouter in the chain that is not one.
			CoreLayouter2 coreLayouter = CoreLayouter;
			while (coreLayouter is AbstractLayoutStage)
			{
				if (coreLayouter is OrthogonalEdgeRouter2)
				{
					return (OrthogonalEdgeRouter2)coreLayouter;
				}
				coreLayouter = ((AbstractLayoutStage)coreLayouter).CoreLayouter;
			}
			return null;
		}

		/// <summary>
		/// Removes all edges of the edge list and all nodes of the node list from the graph.
		/// </summary>
		internal virtual void RemoveEdgesAndNodes(EdgeList edgeList, NodeList nodeList, LayoutGraph graph)
		{
			// Both lists are emptied by popping. All edges are hidden before any node.
			while (!edgeList.Empty)
			{
				graph.Hide(edgeList.PopEdge());
			}
			while (!nodeList.Empty)
			{
				graph.Hide(nodeList.PopNode());
			}
		}

		/// <summary>
		/// Indicates whether the graph carries source or target group ids.
		/// </summary>
		internal virtual bool HasGroupIds(LayoutGraph graph, OrthogonalEdgeRouter2 router)
		{
			// True if either group-id provider is registered, even if no edge has a value.
			if ((graph.GetDataProvider(GraphKeys.SourceGroupIdDpKey) != null) || (graph.GetDataProvider(GraphKeys.TargetGroupIdDpKey) != null))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns a mutable copy of the given edge data.
		/// </summary>
		internal virtual IEdgeMap CreateEdgeMap(LayoutGraph graph, IDataAccessor data)
		{
			// If the data is null, the new map is empty, so callers can always write into it.
			IEdgeMap edgeMap = graph.CreateEdgeMap();
			if (data != null)
			{
				IEdgeCursor edgeCursor = graph.GetEdgeCursor();
				while (edgeCursor.Ok)
				{
					Edge edge = edgeCursor.Edge;
					edgeMap.Set(edge, data.Get(edge));
					edgeCursor.Next();
				}
			}
			return edgeMap;
		}

		/// <summary>
		/// Returns a mutable copy of the given boolean edge data.
		/// </summary>
		internal virtual IEdgeMap CreateBoolEdgeMap(LayoutGraph graph, IDataAccessor data)
		{
			IEdgeMap edgeMap = graph.CreateEdgeMap();
			if (data != null)
			{
				IEdgeCursor edgeCursor = graph.GetEdgeCursor();
				while (edgeCursor.Ok)
				{
					Edge edge = edgeCursor.Edge;
					edgeMap.SetBool(edge, data.GetBool(edge));
					edgeCursor.Next();
				}
			}
			return edgeMap;
		}

		/// <summary>
		/// Returns a mutable copy of the given boolean node data.
		/// </summary>
		internal virtual INodeMap CreateBoolNodeMap(LayoutGraph graph, IDataAccessor data)
		{
			INodeMap nodeMap = graph.CreateNodeMap();
			if (data != null)
			{
				INodeCursor nodeCursor = graph.GetNodeCursor();
				while (nodeCursor.Ok)
				{
					Node node = nodeCursor.Node;
					nodeMap.SetBool(node, data.GetBool(node));
					nodeCursor.Next();
				}
			}
			return nodeMap;
		}

		/// <summary>
		/// Removes redundant bends from the paths of the given edges.
		/// </summary>
		/// <param name="graph">The graph.</param>
		/// <param name="edges">The edges to process.</param>
		internal static void RemoveRedundantBends(LayoutGraph graph, IEdgeCursor edges)
		{
			// Each edge's path is walked cell by cell through Previous. When three consecutive
			// points are collinear, the middle cell is removed and the walk continues from the
			// last point. Example: (0,0), (5,0), (10,0) loses (5,0).
			while (edges.Ok)
			{
				Edge edge = edges.Edge;
				DoublyLinkedList path = graph.GetPath(edge);
				LinkedNode cell = path.FirstCell;
				Point2D first = (Point2D)cell.Info;
				cell = cell.Previous();
				Point2D middle = (Point2D)cell.Info;
				bool changed = false;
				cell = cell.Previous();
				while (cell != null)
				{
					Point2D last = (Point2D)cell.Info;
					if (AngleConverter.AreCollinear(first, middle, last))
					{
						path.RemoveCell(cell.Next());
						middle = last;
						changed = true;
					}
					else
					{
						first = middle;
						middle = last;
					}
					cell = cell.Previous();
				}
				// The path is written back only if a point was removed.
				if (changed)
				{
					graph.SetPath(edge, path);
				}
				edges.Next();
			}
		}

		internal virtual void LayoutBusNodes(LayoutGraph graph, INodeMap busNodeDP, INodeMap channelDP, object busOrientation)
		{
			// Only bus nodes of the given orientation that have a channel are copied into a
			// temporary graph and laid out there. The real graph is untouched apart from the final
			// coordinate.
			LayoutGraph busGraph = new TemporaryGraph();
			INodeMap originalNodes = busGraph.CreateNodeMap();
			INodeCursor nodeCursor = graph.GetNodeCursor();
			while (nodeCursor.Ok)
			{
				Node node = nodeCursor.Node;
				if (busNodeDP.Get(node) == busOrientation && channelDP.Get(node) != null)
				{
					Node copy = busGraph.CreateNode();
					originalNodes.Set(copy, node);
					zaldaNia.jalsaTro.Util.Geom.RectangleBase channel = (zaldaNia.jalsaTro.Util.Geom.RectangleBase)channelDP.Get(node);
					if (busOrientation == HorizontalBusKey)
					{
						// A horizontal bus copy spans the whole channel width at the node's y. A
						// vertical bus uses the node's width with channel.Width as height and
						// channel.X as y.
						busGraph.SetSize(copy, channel.Width, graph.GetHeight(node));
						busGraph.SetLocation(copy, channel.X, graph.GetY(node));
					}
					else
					{
						busGraph.SetSize(copy, graph.GetWidth(node), channel.Width);
						busGraph.SetLocation(copy, graph.GetX(node), channel.X);
					}
				}
				nodeCursor.Next();
			}
			zaldaNia.jalsaTro.Layout.Organic.ShuffleLayouter shuffleLayouter = new zaldaNia.jalsaTro.Layout.Organic.ShuffleLayouter();
			// The shuffle layouter pushes overlapping copies apart by at least 5. Only the
			// coordinate across the bus is copied back: y for horizontal buses and x for vertical
			// ones.
			shuffleLayouter.BarycenterModeActive = true;
			shuffleLayouter.MinimalNodeDistance = 5;
			shuffleLayouter.PerformLayout(busGraph);
			INodeCursor copyCursor = busGraph.GetNodeCursor();
			while (copyCursor.Ok)
			{
				Node copy = copyCursor.Node;
				Node original = (Node)originalNodes.Get(copy);
				if (original != null)
				{
					if (busOrientation == HorizontalBusKey)
					{
						graph.SetLocation(original, graph.GetX(original), busGraph.GetY(copy));
					}
					else
					{
						graph.SetLocation(original, busGraph.GetX(copy), graph.GetY(original));
					}
				}
				copyCursor.Next();
			}
		}

		internal virtual DoublyLinkedList CollectSelectedEdgePaths(LayoutGraph graph, EdgeList eList, object selectedEdgesDpKey)
		{
			// Only edges with a provider value of false and more than two points count, each path
			// reversed so it starts at the target end. With at most one such path, or with every
			// edge counted, the result is null.
			IDataAccessor selectedEdges = graph.GetDataProvider(selectedEdgesDpKey);
			DoublyLinkedList paths = new DoublyLinkedList();
			IEdgeCursor edgeCursor = eList.Edges();
			while (edgeCursor.Ok)
			{
				if (selectedEdges != null && !selectedEdges.GetBool(edgeCursor.Edge))
				{
					DoublyLinkedList path = graph.GetPath(edgeCursor.Edge);
					if (path.Count > 2)
					{
						path.Reverse();
						paths.Add(path);
					}
				}
				edgeCursor.Next();
			}
			if (paths.Count <= 1 || paths.Count == eList.Count)
			{
				return null;
			}
			DoublyLinkedList commonPath = new DoublyLinkedList();
			bool done = false;
			// Points are popped from the front of every path in lockstep until one path runs out
			// or disagrees. Each round where all paths agree adds that shared point.
			while (!done)
			{
				Point2D commonPoint = null;
				ICursor pathCursor = paths.Cursor();
				while (pathCursor.Ok && !done)
				{
					DoublyLinkedList path = (DoublyLinkedList)pathCursor.Current;
					if (path.Empty)
					{
						done = true;
					}
					else
					{
						Point2D point = (Point2D)path.Pop();
						if (commonPoint == null)
						{
							commonPoint = point;
						}
						else if (!commonPoint.Equals(point))
						{
							done = true;
						}
					}
					pathCursor.Next();
				}
				if (!done && commonPoint != null)
				{
					commonPath.Add(commonPoint);
				}
			}
			// A single shared point gives no usable segment. Otherwise the reversed result runs in
			// the edges' own direction.
			if (commonPath.Count <= 1)
			{
				return null;
			}
			commonPath.Reverse();
			return commonPath;
		}

		/// <summary>
		/// These keys are compared with == and !=, so lookups depend on these exact instances.
		/// </summary>
		internal static readonly object BusNodeDpKey = "EdgeGroupRouterStage#BUSNODE_DPKEY";
		internal static readonly object VerticalBusKey = "VERTICAL_BUS";
		internal static readonly object HorizontalBusKey = "HORIZONTAL_BUS";

		/// <summary>
		/// Stage that prepares and cleans up the routing orientation of a bus.
		/// </summary>
		internal class OrientationStage : RoutingStageBase
		{
			/// <summary>
			/// The overrides only forward to the base class. They are declared protected internal
			/// so RouteEdges can call them.
			/// </summary>
			protected internal override void PrepareRouting(LayoutGraph graph)
			{
				base.PrepareRouting(graph);
			}

			protected internal override void CleanUpRouting(LayoutGraph graph)
			{
				base.CleanUpRouting(graph);
			}
		}

		/// <summary>
		/// Moves source group ids to the target side by reversing the affected edges and restores them afterwards.
		/// </summary>
		internal class BusEdgeReverser
		{
			/// <summary>
			/// The fields keep the caller's group-id providers and the edges reversed, so
			/// RestoreGroupEdges can undo the changes. RestoreGroupEdges and SwapEdgeData require
			/// AssignBusGroupIds to have run first.
			/// </summary>
			internal LayoutGraph routedGraph;
			internal IDataAccessor sourceGroupIds;
			internal IDataAccessor targetGroupIds;
			internal EdgeList reversedEdges;
			internal IEdgeMap targetGroupIdMap;
			internal IEdgeMap sourceGroupIdMap;

			internal BusEdgeReverser(LayoutGraph graph)
			{
				routedGraph = graph;
			}

			internal virtual void AssignBusGroupIds()
			{
				reversedEdges = new EdgeList();
				targetGroupIds = routedGraph.GetDataProvider(GraphKeys.TargetGroupIdDpKey);
				sourceGroupIds = routedGraph.GetDataProvider(GraphKeys.SourceGroupIdDpKey);
				targetGroupIdMap = routedGraph.CreateEdgeMap();
				sourceGroupIdMap = routedGraph.CreateEdgeMap();
				routedGraph.AddDataProvider(GraphKeys.TargetGroupIdDpKey, targetGroupIdMap);
				routedGraph.AddDataProvider(GraphKeys.SourceGroupIdDpKey, sourceGroupIdMap);
				zaldaNia.jalsaTro.Util.DataMap sourceIdMap = new BusMap();
				int index = 0;
				IEdgeCursor edgeCursor = routedGraph.GetEdgeCursor();
				while (edgeCursor.Ok)
				{
					Edge edge = edgeCursor.Edge;
					// An edge with a target group id keeps it, and its source group id is then
					// ignored.
					if (targetGroupIds != null && targetGroupIds.Get(edge) != null)
					{
						targetGroupIdMap.Set(edge, targetGroupIds.Get(edge));
					}
					else
					{
						object sourceId = sourceGroupIds != null ? sourceGroupIds.Get(edge) : null;
						if (sourceId != null)
						{
							object busId = sourceIdMap.Get(sourceId);
							if (busId == null)
							{
								// Each distinct source id gets one pair, built from the id and a
								// running index. Edges of the same source group therefore share a
								// key that differs from the raw source id.
								busId = zaldaNia.jalsaTro.Algorithms.Util.ObjectPair.Create(sourceId, string.Empty + index);
								index++;
								sourceIdMap.Put(sourceId, busId);
							}
							targetGroupIdMap.Set(edge, busId);
							DoublyLinkedList path = routedGraph.GetPath(edge);
							// The path is reversed along with the edge, so it still runs from the
							// new source to the new target.
							path.Reverse();
							routedGraph.ReverseEdge(edge);
							routedGraph.SetPath(edge, path);
							reversedEdges.Add(edge);
						}
					}
					edgeCursor.Next();
				}
			}

			internal virtual void RestoreGroupEdges()
			{
				// Reversing again restores each edge and its path, then the caller's providers
				// replace the temporary maps, which are then disposed.
				IEdgeCursor edgeCursor = reversedEdges.Edges();
				while (edgeCursor.Ok)
				{
					Edge edge = edgeCursor.Edge;
					DoublyLinkedList path = routedGraph.GetPath(edge);
					path.Reverse();
					routedGraph.ReverseEdge(edge);
					routedGraph.SetPath(edge, path);
					edgeCursor.Next();
				}
				routedGraph.RemoveDataProvider(GraphKeys.SourceGroupIdDpKey);
				routedGraph.RemoveDataProvider(GraphKeys.TargetGroupIdDpKey);
				if (sourceGroupIds != null)
				{
					routedGraph.AddDataProvider(GraphKeys.SourceGroupIdDpKey, sourceGroupIds);
				}
				if (targetGroupIds != null)
				{
					routedGraph.AddDataProvider(GraphKeys.TargetGroupIdDpKey, targetGroupIds);
				}
				routedGraph.DisposeEdgeMap(sourceGroupIdMap);
				routedGraph.DisposeEdgeMap(targetGroupIdMap);
			}

			public virtual void SwapEdgeData(IEdgeMap first, IEdgeMap second)
			{
				// Only the reversed edges have their values exchanged between the two maps.
				IEdgeCursor edgeCursor = reversedEdges.Edges();
				while (edgeCursor.Ok)
				{
					Edge edge = edgeCursor.Edge;
					object value = first.Get(edge);
					first.Set(edge, second.Get(edge));
					second.Set(edge, value);
					edgeCursor.Next();
				}
			}
		}

		/// <summary>
		/// Maps the node ids of bus nodes to the bus nodes themselves while the core layouter runs.
		/// Call <see cref="RestoreNodeIds"/> afterwards to restore the original node ids.
		/// </summary>
		internal class NodeIdOverride
		{
			/// <summary>
			/// This is the caller's node-id provider. If it is null, no proxy is installed and
			/// nothing is restored.
			/// </summary>
			internal IDataAccessor nodeIdMap;

			/// <summary>
			/// Replaces the node id data of the graph so that queries for bus nodes return the bus nodes themselves.
			/// </summary>
			/// <param name="graph">Graph</param>
			/// <param name="busNodeData">Bus node data</param>
			internal virtual void ApplyNodeIdMap(LayoutGraph graph, IDataAccessor busNodeData)
			{
				nodeIdMap = graph.GetDataProvider(zaldaNia.jalsaTro.Layout.Grouping.GroupingKeys.NodeIdDpKey);
				if (nodeIdMap != null)
				{
					IDataAccessor proxy = new NodeIdProxy(this, busNodeData);
					graph.AddDataProvider(zaldaNia.jalsaTro.Layout.Grouping.GroupingKeys.NodeIdDpKey, proxy);
				}
			}

			/// <summary>
			/// Restores the node ids as they were originally.
			/// </summary>
			/// <param name="graph">Graph</param>
			internal virtual void RestoreNodeIds(LayoutGraph graph)
			{
				if (nodeIdMap != null)
				{
					graph.AddDataProvider(zaldaNia.jalsaTro.Layout.Grouping.GroupingKeys.NodeIdDpKey, nodeIdMap);
				}
			}

			private sealed class NodeIdProxy : zaldaNia.jalsaTro.Algorithms.Util.DataAccessor
			{
				private readonly IDataAccessor busNodeData;
				private readonly NodeIdOverride owner;

				public NodeIdProxy(NodeIdOverride owner, IDataAccessor busNodeData)
				{
					this.owner = owner;
					this.busNodeData = busNodeData;
				}

				public override object Get(object obj)
				{
					// Nodes with bus data are their own id. All other lookups go to the saved
					// provider.
					if (this.busNodeData.Get(obj) == null)
					{
						return this.owner.nodeIdMap.Get(obj);
					}
					return obj;
				}
			}
		}
	}
}
