/*
 * Groups edges that share an edge-group or port-group id at a node into bundles, routes each
 * bundle's members through a helper node joined to that node by one bundle edge, and finally
 * splices the pieces back together. Before routing, the static methods build bundles from shared
 * ids, dissolve or drop the ones not worth keeping, place the helper nodes and redirect member
 * ends to them. During routing, the instance hooks set port candidates, group shared first
 * entrances, and keep an entrance list. That list is filled from the routes of earlier bundle
 * members and offered to the path search as extra start points. RestoreBundledEdges runs after
 * routing and removes the helper nodes again.
 */
using System;
using System.Collections.Generic;

namespace qAP9
{
	using Edge = zaldaNia.Algorithms.Edge;
	using Path = zaldaNia.Layout.Router.Polyline.Path;
	using Grid = zaldaNia.Layout.Router.Polyline.Grid;

	/// <summary>
	/// Routing extension that bundles edges which share a group at a common node.
	/// <p>
	/// For each bundle a helper node and a connecting bundle edge are created, so that the
	/// grouped edges share a common route segment. After routing, the bundled parts are
	/// joined back into the original edges.
	/// </p>
	/// </summary>
	internal class EdgeBundleExtension : EdgeRouterExtension
	{
		/// <summary>
		/// False when the bundle data has no bundles; every routing hook then returns at once, and
		/// the entrance collections are never created.
		/// </summary>
		private bool hasBundles;
		/// <summary>
		/// Bundle of the edge being routed, or null. It is kept while consecutive edges belong to
		/// the same bundle, so the entrances collected for it carry over from one member to the
		/// next.
		/// </summary>
		private EdgeBundle currentBundle;
		/// <summary>
		/// Guards startEntrances against duplicates: an entrance is appended to the list only when
		/// adding it here succeeds.
		/// </summary>
		private ISet<object> collectedEntrances;
		/// <summary>
		/// Entrances, in discovery order, that AppendStartEntrances offers to the path search as
		/// extra start points.
		/// </summary>
		private IList<object> startEntrances;
		/// <summary>
		/// Set per edge; false for loop edges, which makes AppendStartEntrances add nothing.
		/// </summary>
		private bool restrictEntrances;

		/// <summary>
		/// Creates the entrance collections only when bundles exist, then prepares the port
		/// candidates of every enabled bundle; disabled bundles are left untouched.
		/// </summary>
		protected internal override void Initialize(RouterConfiguration configuration)
		{
			base.Initialize(configuration);
			BundleData data = configuration.GetBundleData();
			hasBundles = data.HasBundles();
			if (hasBundles)
			{
				collectedEntrances = new ObjectSet();
				startEntrances = new ObjectList();
				IIterator it = CollectionHelper.Iterator<object>(data.GetBundles());
				while (it.HasNext())
				{
					EdgeBundle bundle = (EdgeBundle) it.Next();
					if (bundle.IsEnabled())
					{
						InitializeBundlePorts(configuration, data, bundle);
					}
				}
			}
		}

		/// <summary>
		/// Switches to the current edge's bundle. When the bundle changes, the entrance lists are
		/// reset and reseeded from paths already known for members that start at the bundle's node,
		/// so the new edge can join routes already taken.
		/// </summary>
		protected internal override void InitializeCurrentEdge(RoutingContext context)
		{
			if (!hasBundles)
			{
				return;
			}

			BundleData data = GetConfiguration().GetBundleData();
			EdgeBundle bundle = data.GetBundle(context.GetCurrentEdge());
			if (bundle == null || !bundle.IsEnabled())
			{
				currentBundle = null;
				return;
			}

			// Set before the same-bundle check, so a loop edge disables entrance restriction even
			// when its bundle is unchanged.
			restrictEntrances = !context.GetCurrentEdge().IsLoop();
			if (bundle == currentBundle)
			{
				return;
			}

			currentBundle = bundle;
			startEntrances.Clear();
			collectedEntrances.Clear();
			// For a finished bundle the lists stay empty after the reset above.
			if (currentBundle.IsDone())
			{
				return;
			}

			for (IEdgeCursor cursor = bundle.GetEdges().GetCursor(); cursor.Ok; cursor.Next())
			{
				Edge edge = cursor.Edge;
				// Skips edges that IsRouted reports and edges mapped to a different bundle; only
				// the remaining members contribute entrances.
				if (data.IsRouted(edge) || data.GetBundle(edge) != bundle)
				{
					continue;
				}

				// A path stored on the bundle takes priority; the routing result is only the
				// fallback.
				Path path = bundle.GetPath(edge);
				if (path == null)
				{
					EdgeRouteResult result = context.GetRouting().GetResult(edge);
					if (result != null)
					{
						path = result.Path;
					}
				}
				if (path == null || edge.Source != bundle.GetNode())
				{
					continue;
				}

				EntranceList entrances = path.GetEntrances();
				for (int i = 0; i < entrances.Size(); i++)
				{
					CellEntrance entrance = (CellEntrance) entrances.Get(i);
					PartitionCell cell = entrance.Cell;
					// Each entrance is reset to untraversed with zero cost, even the ones skipped
					// below, so reusing them costs nothing in the next search.
					entrance.SetTraversed(false);
					entrance.SetCosts(0d);
					// Entrances inside a cell of the edge's own target, and entrances without an
					// enter interval or a previous entrance, are not collected.
					if (IsCellOfNode(cell, edge.Target) || entrance.GetEnterInterval() == null || entrance.GetPreviousEntrance() == null)
					{
						continue;
					}
					if (CollectionHelper.Add<object>(collectedEntrances, entrance))
					{
						startEntrances.Add(entrance);
					}
				}
			}
		}

		/// <summary>
		/// A null node list or null group-node list counts as not containing the node.
		/// </summary>
		private bool IsCellOfNode(PartitionCell cell, GraphNode node)
		{
			IList<object> nodes = PartitionCell.GetNodes(cell);
			if (nodes != null && nodes.Contains(node))
			{
				return true;
			}
			IList<object> groupNodes = PartitionCell.GetGroupNodes(cell);
			if (groupNodes == null)
			{
				return false;
			}
			return groupNodes.Contains(node);
		}

		/// <summary>
		/// Gives the bundle edge an unrestricted candidate at its target end and moves port
		/// restrictions from the members onto the bundle edge's source end. Each member's end at
		/// the bundle side counts as its source end when its source is the helper node or the
		/// bundle node. That end's candidates and port constraint are then cleared.
		/// </summary>
		private static void InitializeBundlePorts(RouterConfiguration configuration, BundleData data, EdgeBundle bundle)
		{
			Edge bundleEdge = bundle.GetBundleEdge();
			data.SetPortCandidates(bundleEdge, (ICollection<object>) CreateAnyCandidateList(), false);
			ObjectList candidateLists = new ObjectList();
			for (IEdgeCursor cursor = bundle.GetEdges().GetCursor(); cursor.Ok; cursor.Next())
			{
				Edge edge = cursor.Edge;
				PortCandidateInfo info = configuration.GetPortCandidateInfo(edge);
				bool atSource = edge.Source == bundle.GetBundleNode() || edge.Source == bundle.GetNode();
				IList<object> candidates = info.GetCandidates(atSource);
				if (HasRestrictingCandidates(candidates))
				{
					candidateLists.Add(candidates);
				}
				data.SetPortCandidates(edge, null, atSource);
				data.SetPortConstraint(edge, null, atSource);
			}

			// When several members had restricting lists, the longest one wins: lists of 3 and 1
			// entries sort as [3, 1], and the 3-entry list becomes the bundle edge's source
			// candidates.
			if (!candidateLists.IsEmpty())
			{
				Sorter.Sort(candidateLists, new DescendingSizeComparer());
				data.SetPortCandidates(bundleEdge, (ICollection<object>) candidateLists[0], true);
			}
		}

		/// <summary>
		/// Returns true when any entry is fixed or names a side other than Any; a null or empty
		/// list yields false.
		/// </summary>
		private static bool HasRestrictingCandidates(IList<object> candidates)
		{
			if (candidates == null)
			{
				return false;
			}
			IIterator it = CollectionHelper.Iterator<object>(candidates);
			while (it.HasNext())
			{
				if (!IsUnrestricted((PortCandidateEntry) it.Next()))
				{
					return true;
				}
			}
			return false;
		}

		private static bool IsUnrestricted(PortCandidateEntry candidate)
		{
			return !candidate.IsFixed && candidate.GetSide() == PortSide.Any;
		}

		/// <summary>
		/// Appends the collected entrances only when the search starts at the current bundle's
		/// helper node. Each added entrance is reset to untraversed with zero cost.
		/// </summary>
		protected internal override void AppendStartEntrances(IList<object> entrances)
		{
			if (!hasBundles || currentBundle == null || !restrictEntrances)
			{
				return;
			}

			RoutingContext context = Context;
			if (currentBundle.GetBundleNode() != context.GetPathSearch().SearchEdge.GetSourceNode())
			{
				return;
			}

			bool strict = context.GetPathSearch().GetDescriptor().IsStrict();
			// Under a strict descriptor, only nested bundles go on; the non-short-circuit &
			// evaluates both operands.
			if (!currentBundle.IsNested() & strict)
			{
				return;
			}

			IIterator it = CollectionHelper.Iterator<object>(startEntrances);
			while (it.HasNext())
			{
				CellEntrance entrance = (CellEntrance) it.Next();
				PartitionCell cell = entrance.Cell;
				bool inSource = context.IsSourceCell(cell);
				bool inTarget = context.IsTargetCell(cell);
				// In non-strict mode an entrance in either the source or the target cell is
				// skipped. In strict mode it is skipped only when its cell is both, so source-only
				// or target-only cells still pass.
				if ((inSource || inTarget) && (!strict || (inSource && inTarget)))
				{
					continue;
				}
				entrance.SetTraversed(false);
				entrance.SetCosts(0d);
				entrances.Add(entrance);
			}
		}

		/// <summary>
		/// Drops the per-run state; Initialize recreates the collections when bundles exist.
		/// </summary>
		protected internal override void Cleanup()
		{
			base.Cleanup();
			currentBundle = null;
			startEntrances = null;
			collectedEntrances = null;
		}

		/// <summary>
		/// Finds members whose paths begin at the same first entrance and lets EntranceGroup split
		/// each such set. Each round takes the first remaining path as the key and collects every
		/// remaining path that matches it, then removes the matched set. The key always matches
		/// itself, so each round removes at least one path and the loop ends. Example: paths A, B
		/// and C where A and C start in one cell with the same direction and matching intervals:
		/// round one splits {A, C}, round two finds B alone and splits nothing.
		/// </summary>
		private void GroupEntrances(RoutingContext context, EdgeBundle bundle)
		{
			Grid grid = GetConfiguration().Settings.Grid;
			ObjectList edgePaths = new ObjectList(context.GetEdgeCursor().Size);
			for (IEdgeCursor cursor = bundle.GetEdges().GetCursor(); cursor.Ok; cursor.Next())
			{
				Edge edge = cursor.Edge;
				// The path cache is consulted first; the routing's stored path is the fallback,
				// and edges with neither are left out.
				Path path = context.PathCache.GetPath(edge);
				if (path == null)
				{
					path = context.GetRouting().GetPath(edge);
				}
				if (path != null)
				{
					edgePaths.Add(new EdgePath(edge, path));
				}
			}

			while (!edgePaths.IsEmpty())
			{
				CellEntrance first = null;
				ObjectList results = new ObjectList(edgePaths.Count);
				ObjectList group = new ObjectList(edgePaths.Count);
				for (int i = 0; i < edgePaths.Count; i++)
				{
					EdgePath edgePath = (EdgePath) edgePaths[i];
					CellEntrance entrance = edgePath.Path.GetEntrance(0);
					if (first == null)
					{
						first = entrance;
						group.Add(edgePath);
						results.Add(context.GetRouting().GetResult(edgePath.Edge));
					}
					else if (first.Equals(entrance)
						|| (first.Cell.Equals(entrance.Cell) && first.GetDirection() == entrance.GetDirection()
							&& (first.GetDirection() == null || first.GetEnterInterval().Matches(entrance.GetEnterInterval()))))
					{
						results.Add(context.GetRouting().GetResult(edgePath.Edge));
						group.Add(edgePath);
					}
				}

				// Only sets of two or more are split; a single path needs no separation.
				if (results.Count > 1)
				{
					ObjectLinkedList queue = new ObjectLinkedList();
					queue.Add(new EntranceGroup(results, 0, grid));
					while (!queue.IsEmpty())
					{
						// Split results are queued and split again until no piece yields further
						// subgroups.
						ObjectLinkedList subGroups = ((EntranceGroup) queue.TakeAt(0)).Split();
						if (subGroups.Count > 0)
						{
							queue.AddAll(subGroups);
						}
					}
				}

				// If every remaining path matched, the list is simply cleared instead of removing
				// each entry.
				if (edgePaths.Count != group.Count)
				{
					edgePaths.RemoveAll(group);
				}
				else
				{
					edgePaths.Clear();
				}
			}
		}

		/// <summary>
		/// Runs GroupEntrances once per enabled, unfinished bundle among the context's edges; the
		/// handled set stops a bundle with several members from being grouped repeatedly.
		/// </summary>
		protected internal override void InitializeEdges(RoutingContext context)
		{
			if (!hasBundles)
			{
				return;
			}

			BundleData data = GetConfiguration().GetBundleData();
			ObjectSet handled = new ObjectSet();
			for (IEdgeCursor cursor = context.GetEdgeCursor(); cursor.Ok; cursor.Next())
			{
				Edge edge = cursor.Edge;
				EdgeBundle bundle = data.GetBundle(edge);
				if (bundle == null || !bundle.IsEnabled() || bundle.IsDone())
				{
					continue;
				}
				if (handled.Add(bundle))
				{
					GroupEntrances(context, bundle);
				}
			}
		}

		/// <summary>
		/// Handles the edge that was just routed. For the bundle edge it sets each member's port
		/// candidates at the helper node. For a member edge it adds the member's route entrances to
		/// startEntrances, so later members can start from them.
		/// </summary>
		protected internal override void FinalizeEdge(RoutingContext context)
		{
			if (!hasBundles || currentBundle == null)
			{
				return;
			}

			Edge edge = context.GetCurrentEdge();
			Path path = context.PathCache.GetPath(edge);
			if (path == null)
			{
				return;
			}

			if (currentBundle.GetBundleEdge() == edge)
			{
				// The direction of the bundle edge's final entrance is the direction in which it
				// reaches the helper node, and members are told to continue from there.
				Direction lastDirection = path.GetEntrance(path.GetEntranceCount() - 1).GetDirection();
				for (IEdgeCursor cursor = currentBundle.GetEdges().GetCursor(); cursor.Ok; cursor.Next())
				{
					Edge bundledEdge = cursor.Edge;
					// A member whose source is the helper node gets source candidates; any other
					// member gets target candidates.
					bool atSource = bundledEdge.Source == currentBundle.GetBundleNode();
					IList<object> candidates = CreateCandidates(bundledEdge, lastDirection);
					EdgeRoutingInfo info = context.GetRoutingInfo(bundledEdge);
					if (atSource)
					{
						info.SetSourceCandidates(candidates);
					}
					else
					{
						info.SetTargetCandidates(candidates);
					}
				}
				return;
			}

			bool strict = context.GetDescriptor().IsStrict();
			EntranceList entrances = path.GetEntrances();
			for (int i = 0; i < entrances.Size(); i++)
			{
				CellEntrance entrance = (CellEntrance) entrances.Get(i);
				PartitionCell cell = entrance.Cell;
				entrance.SetTraversed(false);
				entrance.SetCosts(0d);
				bool inSource = context.IsSourceCell(cell);
				bool inTarget = context.IsTargetCell(cell);
				// Uses the same source/target cell test as AppendStartEntrances, so entrances the
				// search would skip are not collected either.
				if ((inSource || inTarget) && (!strict || (inSource && inTarget)))
				{
					continue;
				}
				if (entrance.GetEnterInterval() == null || entrance.GetPreviousEntrance() == null)
				{
					continue;
				}
				if (CollectionHelper.Add<object>(collectedEntrances, entrance))
				{
					startEntrances.Add(entrance);
				}
			}
		}

		/// <summary>
		/// Offers the side straight ahead of the last direction at no cost and the two
		/// perpendicular sides at the port penalty; the opposite side is never offered. Example:
		/// Right yields East at 0, North and South at the penalty. Any other direction value yields
		/// an empty list.
		/// </summary>
		private IList<object> CreateCandidates(Edge edge, Direction lastDirection)
		{
			IList<object> candidates = new ObjectList();
			double penalty = GetConfiguration().GetBundleData().GetDescriptor(edge).Penalties.GetPortPenalty();
			if (lastDirection == Direction.Up)
			{
				candidates.Add(PortCandidateEntry.Create(0d, 0d, PortSide.North, 0d));
				candidates.Add(PortCandidateEntry.Create(0d, 0d, PortSide.East, penalty));
				candidates.Add(PortCandidateEntry.Create(0d, 0d, PortSide.West, penalty));
			}
			else if (lastDirection == Direction.Right)
			{
				candidates.Add(PortCandidateEntry.Create(0d, 0d, PortSide.East, 0d));
				candidates.Add(PortCandidateEntry.Create(0d, 0d, PortSide.North, penalty));
				candidates.Add(PortCandidateEntry.Create(0d, 0d, PortSide.South, penalty));
			}
			else if (lastDirection == Direction.Down)
			{
				candidates.Add(PortCandidateEntry.Create(0d, 0d, PortSide.South, 0d));
				candidates.Add(PortCandidateEntry.Create(0d, 0d, PortSide.East, penalty));
				candidates.Add(PortCandidateEntry.Create(0d, 0d, PortSide.West, penalty));
			}
			else if (lastDirection == Direction.Left)
			{
				candidates.Add(PortCandidateEntry.Create(0d, 0d, PortSide.West, 0d));
				candidates.Add(PortCandidateEntry.Create(0d, 0d, PortSide.North, penalty));
				candidates.Add(PortCandidateEntry.Create(0d, 0d, PortSide.South, penalty));
			}
			return candidates;
		}

		/// <summary>
		/// One Any candidate at offset (0, 0) with no cost, placed on the bundle edge's target end.
		/// </summary>
		private static IList<object> CreateAnyCandidateList()
		{
			return new ObjectList() { PortCandidateEntry.Create(0d, 0d, PortSide.Any, 0d) };
		}

		/// <summary>
		/// Builds edge-group bundles per node. Outgoing edges are grouped by their source group id
		/// and incoming edges by their target group id, in first-seen order. An id counts as shared
		/// once a second edge with it appears. Only shared ids become bundles, split into free
		/// members and members nested at this node.
		/// </summary>
		internal static ObjectList CreateEdgeGroupBundles(RoutingGraph graph, BundleData data, IDataStore markers)
		{
			ObjectList bundles = new ObjectList();
			GraphNode[] nodes = graph.GetNodeArray();
			for (int n = 0; n < nodes.Length; n++)
			{
				GraphNode node = nodes[n];
				ObjectList groupIds = new ObjectList();
				ObjectMap groupEdges = new ObjectMap();
				ISet<object> sharedIds = new ObjectSet();

				for (IEdgeCursor cursor = node.GetOutEdgeCursor(null); cursor.Ok; cursor.Next())
				{
					Edge edge = cursor.Edge;
					object id = data.GetEdgeGroupId(edge, true);
					if (id == null)
					{
						continue;
					}
					if (groupEdges.ContainsKey(id))
					{
						sharedIds.Add(id);
					}
					else
					{
						groupEdges[id] = new EdgeList();
						groupIds.Add(id);
					}
					((EdgeList) groupEdges[id]).Add(edge);
				}

				for (IEdgeCursor cursor = node.GetInEdgeCursor(null); cursor.Ok; cursor.Next())
				{
					Edge edge = cursor.Edge;
					object id = data.GetEdgeGroupId(edge, false);
					if (id == null)
					{
						continue;
					}
					// A loop carrying the same id at both ends marks the id shared without adding
					// its target end to the group a second time.
					if (edge.IsLoop() && id.Equals(data.GetEdgeGroupId(edge, true)))
					{
						sharedIds.Add(id);
						continue;
					}
					if (groupEdges.ContainsKey(id))
					{
						sharedIds.Add(id);
					}
					else
					{
						groupEdges[id] = new EdgeList();
						groupIds.Add(id);
					}
					((EdgeList) groupEdges[id]).Add(edge);
				}

				IIterator it = groupIds.Iterator();
				while (it.HasNext())
				{
					object id = it.Next();
					if (!sharedIds.Contains(id))
					{
						continue;
					}

					EdgeList edges = (EdgeList) groupEdges[id];
					EdgeList freeEdges = new EdgeList();
					EdgeList nestedEdges = new EdgeList();
					for (IEdgeCursor cursor = edges.GetCursor(); cursor.Ok; cursor.Next())
					{
						Edge edge = cursor.Edge;
						BundleMarker marker = markers != null ? (BundleMarker) markers.Get(edge) : null;
						// Edges without a marker, or whose marker points at another node, are
						// free; a marker for this node makes the edge nested.
						if (marker == null || marker.GetNode() != node)
						{
							freeEdges.Add(edge);
						}
						else
						{
							nestedEdges.Add(edge);
						}
					}

					if (freeEdges.Count > 1)
					{
						// Short free groups are not bundled. Each end that carries this id has its
						// edge-group id turned into a port-group id, so CollectPortGroups picks
						// the edges up instead.
						if (!AreEdgesShort(freeEdges, graph, data))
						{
							EdgeBundle bundle = CreateBundle(data, node, freeEdges, false, false, id);
							if (bundle != null)
							{
								bundles.Add(bundle);
							}
						}
						else
						{
							for (IEdgeCursor cursor = freeEdges.GetCursor(); cursor.Ok; cursor.Next())
							{
								Edge edge = cursor.Edge;
								object sourceId = data.GetEdgeGroupId(edge, true);
								if (id.Equals(sourceId))
								{
									data.SetEdgeGroupId(edge, null, true);
									data.SetPortGroupId(edge, sourceId, true);
								}
								object targetId = data.GetEdgeGroupId(edge, false);
								if (id.Equals(targetId))
								{
									data.SetEdgeGroupId(edge, null, false);
									data.SetPortGroupId(edge, targetId, false);
								}
							}
						}
					}

					if (nestedEdges.Count > 1)
					{
						EdgeBundle nestedBundle = CreateBundle(data, node, nestedEdges, true, false, id);
						if (nestedBundle != null)
						{
							bundles.Add(nestedBundle);
						}
					}
				}
			}

			ObjectList result = new ObjectList();
			if (bundles.IsEmpty())
			{
				return result;
			}

			// Bundles failing KeepBundle leave the result. They are dissolved only when their
			// first non-loop edge enters the node; rejected bundles whose edges leave the node are
			// omitted without further change.
			GroupNodeChecker checker = new GroupNodeChecker(graph);
			IIterator bundleIterator = bundles.Iterator();
			while (bundleIterator.HasNext())
			{
				EdgeBundle bundle = (EdgeBundle) bundleIterator.Next();
				if (KeepBundle(bundle, data, checker, graph, markers))
				{
					result.Add(bundle);
				}
				else if (IsTarget(GetFirstNonLoopEdge(bundle), bundle.GetNode()))
				{
					DissolveBundle(bundle, data);
				}
			}
			checker.Release();
			return result;
		}

		/// <summary>
		/// Falls back to the first edge when every member is a loop.
		/// </summary>
		private static Edge GetFirstNonLoopEdge(EdgeBundle bundle)
		{
			for (IEdgeCursor cursor = bundle.GetEdges().GetCursor(); cursor.Ok; cursor.Next())
			{
				Edge edge = cursor.Edge;
				if (!edge.IsLoop())
				{
					return edge;
				}
			}
			return bundle.GetEdges().FirstEdge();
		}

		/// <summary>
		/// Returns false as soon as one edge is longer than 150 after subtracting both minimum
		/// segment lengths. Example: bounds 200 apart, first 20, last 40 give 140, which counts as
		/// short.
		/// </summary>
		private static bool AreEdgesShort(EdgeList edges, RoutingGraph graph, BundleData data)
		{
			double maxDistance = 150d;
			for (IEdgeCursor cursor = edges.GetCursor(); cursor.Ok; cursor.Next())
			{
				Edge edge = cursor.Edge;
				Rectangle2D sourceBounds = LayoutHelper.GetBounds(graph, edge.Source);
				Rectangle2D targetBounds = LayoutHelper.GetBounds(graph, edge.Target);
				double distance = sourceBounds.DistanceTo(targetBounds);
				EdgeDescriptor descriptor = data.GetDescriptor(edge);
				if (descriptor != null)
				{
					distance -= descriptor.GetMinimumFirstSegmentLength();
					distance -= descriptor.GetMinimumLastSegmentLength();
				}
				if (distance > maxDistance)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Each member gets a detached copy of its descriptor in place of the shared one.
		/// </summary>
		private static void DissolveBundle(EdgeBundle bundle, BundleData data)
		{
			for (IEdgeCursor cursor = bundle.GetEdges().GetCursor(); cursor.Ok; cursor.Next())
			{
				Edge edge = cursor.Edge;
				EdgeDescriptor descriptor = data.GetDescriptor(edge).CreateCopy();
				DetachEdge(edge, bundle, descriptor, data);
				data.SetDescriptor(edge, descriptor);
			}
		}

		/// <summary>
		/// Removes the edge from its bundle and from any port bundle, then writes swapped minimum
		/// segment lengths into the given descriptor. Example: current first 10 and last 30 become
		/// first 30 and last 10. Intermediate points are copied into a new list, so the descriptors
		/// do not share it.
		/// </summary>
		private static void DetachEdge(Edge edge, EdgeBundle bundle, EdgeDescriptor descriptor, BundleData data)
		{
			data.RemoveBundle(edge);
			bundle.Remove(edge);
			EdgeBundle portBundle = data.GetPortBundle(edge);
			if (portBundle != null)
			{
				portBundle.Remove(edge);
			}

			EdgeDescriptor current = data.GetDescriptor(edge);
			descriptor.SetMinimumLastSegmentLength(current.GetMinimumFirstSegmentLength());
			descriptor.SetMinimumFirstSegmentLength(current.GetMinimumLastSegmentLength());
			IList<object> points = current.IntermediatePoints;
			if (points != null && !CollectionHelper.IsEmpty<object>(points))
			{
				ObjectLinkedList copy = new ObjectLinkedList();
				IIterator it = CollectionHelper.Iterator<object>(points);
				while (it.HasNext())
				{
					copy.AddLast(it.Next());
				}
				descriptor.IntermediatePoints = copy;
			}
		}

		/// <summary>
		/// Nested bundles are always kept. A group-node bundle is kept when any member's effective
		/// candidates all fit the node's bounds. Otherwise the bundle is kept if any member is
		/// marked, is not reported by IsRouted, repeats an opposite node, runs in the other
		/// direction, or maps to another bundle. It is rejected only when every member passes all
		/// of these checks.
		/// </summary>
		private static bool KeepBundle(EdgeBundle bundle, BundleData data, GroupNodeChecker checker, RoutingGraph graph, IDataStore markers)
		{
			if (bundle.IsNested())
			{
				return true;
			}

			GraphNode node = bundle.GetNode();
			if (checker.IsGroupNode(node))
			{
				for (IEdgeCursor cursor = bundle.GetEdges().GetCursor(); cursor.Ok; cursor.Next())
				{
					if (AllCandidatesCompatible(cursor.Edge, node, graph.GetBounds(node), data))
					{
						return true;
					}
				}
			}

			bool outgoing = IsSource(GetFirstNonLoopEdge(bundle), node);
			ObjectSet opposites = new ObjectSet();
			for (IEdgeCursor cursor = bundle.GetEdges().GetCursor(); cursor.Ok; cursor.Next())
			{
				Edge edge = cursor.Edge;
				if (markers != null && markers.Get(edge) != null)
				{
					return true;
				}
				if (!data.IsRouted(edge))
				{
					return true;
				}
				// A loop's opposite node is the node itself, so it counts as an opposite like any
				// other.
				if (!opposites.Add(edge.GetOpposite(node)))
				{
					return true;
				}
				if (outgoing ? !IsSource(edge, node) : !IsTarget(edge, node))
				{
					return true;
				}
				if (data.GetBundle(edge) != bundle)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// A null or empty candidate list counts as incompatible.
		/// </summary>
		private static bool AllCandidatesCompatible(Edge edge, GraphNode node, Rectangle2D bounds, BundleData data)
		{
			PortCandidateInfo info = data.GetPortCandidateInfo(edge);
			bool atSource = IsSource(edge, node);
			IList<object> candidates = info.GetEffectiveCandidates(atSource);
			if (candidates == null || CollectionHelper.IsEmpty<object>(candidates))
			{
				return false;
			}
			IIterator it = CollectionHelper.Iterator<object>(candidates);
			while (it.HasNext())
			{
				PortCandidateEntry candidate = (PortCandidateEntry) it.Next();
				if (!PortCandidateGeometry.IsCompatible(bounds, info, candidate, atSource))
				{
					return false;
				}
			}
			return true;
		}

		private static bool IsSource(Edge edge, GraphNode node)
		{
			return edge.Source == node;
		}

		private static bool IsTarget(Edge edge, GraphNode node)
		{
			return edge.Target == node;
		}

		/// <summary>
		/// The dominant axis decides; a tie goes to the vertical sides. Example: (0,0) to (10,3)
		/// gives East, while (0,0) to (5,5) gives South because 5 is not less than 5.
		/// </summary>
		private static PortSide GetSide(PointD from, PointD to)
		{
			if (Math.Abs(from.Y - to.Y) < Math.Abs(from.X - to.X))
			{
				return from.X < to.X ? PortSide.East : PortSide.West;
			}
			return from.Y < to.Y ? PortSide.South : PortSide.North;
		}

		/// <summary>
		/// Collects, per node, the port groups whose id occurs on at least two edge ends there,
		/// using the same out-then-in pass and loop rule as CreateEdgeGroupBundles. Ids used once
		/// are removed, and nodes with no shared group are left out of the map.
		/// </summary>
		internal static ObjectMap CollectPortGroups(RoutingGraph graph, BundleData data)
		{
			GraphNode[] nodes = graph.GetNodeArray();
			ObjectMap result = new ObjectMap();
			for (int n = 0; n < nodes.Length; n++)
			{
				GraphNode node = nodes[n];
				ObjectList groups = new ObjectList();
				ObjectMap groupsById = new ObjectMap();
				ObjectSet sharedIds = new ObjectSet();

				for (IEdgeCursor cursor = node.GetOutEdgeCursor(null); cursor.Ok; cursor.Next())
				{
					Edge edge = cursor.Edge;
					object id = data.GetPortGroupId(edge, true);
					if (id == null)
					{
						continue;
					}
					if (groupsById.ContainsKey(id))
					{
						sharedIds.Add(id);
					}
					else
					{
						PortGroup group = new PortGroup(id);
						groupsById[id] = group;
						groups.Add(group);
					}
					((PortGroup) groupsById[id]).Edges.Add(edge);
				}

				for (IEdgeCursor cursor = node.GetInEdgeCursor(null); cursor.Ok; cursor.Next())
				{
					Edge edge = cursor.Edge;
					object id = data.GetPortGroupId(edge, false);
					if (id == null)
					{
						continue;
					}
					if (edge.IsLoop() && id.Equals(data.GetPortGroupId(edge, true)))
					{
						sharedIds.Add(id);
						continue;
					}
					if (groupsById.ContainsKey(id))
					{
						sharedIds.Add(id);
					}
					else
					{
						PortGroup group = new PortGroup(id);
						groupsById[id] = group;
						groups.Add(group);
					}
					((PortGroup) groupsById[id]).Edges.Add(edge);
				}

				IIterator it = groups.Iterator();
				while (it.HasNext())
				{
					PortGroup group = (PortGroup) it.Next();
					if (!sharedIds.Contains(group.Id))
					{
						it.Remove();
					}
				}

				if (!groups.IsEmpty())
				{
					result[node] = groups;
				}
			}
			return result;
		}

		/// <summary>
		/// For each port group at a node, looks for one candidate every member can share. If there
		/// is none, the group is bundled like an edge group, with free and nested members apart and
		/// the port-group flag set. If there is one, it becomes the only candidate at the group's
		/// end of every edge reported by IsRouted.
		/// </summary>
		internal static void CreatePortGroupBundles(RoutingGraph graph, RouterSettings settings, BundleData data, IDataStore markers, ObjectMap portGroups, ObjectList bundles)
		{
			if (portGroups.IsEmpty())
			{
				return;
			}

			IDataSource candidateProvider = graph.GetDataProvider(PortCandidateKeys.NodePortCandidates);
			CommonPortCandidateFinder finder = new CommonPortCandidateFinder(settings, candidateProvider);
			for (INodeCursor nodeCursor = graph.GetNodeCursor(); nodeCursor.Ok; nodeCursor.Next())
			{
				GraphNode node = nodeCursor.Node;
				ObjectList groups = (ObjectList) portGroups[node];
				if (groups == null)
				{
					continue;
				}

				IIterator it = groups.Iterator();
				while (it.HasNext())
				{
					PortGroup group = (PortGroup) it.Next();
					object id = group.Id;
					EdgeList edges = group.Edges;
					PortCandidateEntry candidate = finder.FindCommonCandidate(edges, node, graph, data, id);
					if (candidate == null)
					{
						EdgeList freeEdges = new EdgeList();
						EdgeList nestedEdges = new EdgeList();
						for (IEdgeCursor cursor = edges.GetCursor(); cursor.Ok; cursor.Next())
						{
							Edge edge = cursor.Edge;
							BundleMarker marker = markers != null ? (BundleMarker) markers.Get(edge) : null;
							if (marker == null || marker.GetNode() != node)
							{
								freeEdges.Add(edge);
							}
							else
							{
								nestedEdges.Add(edge);
							}
						}

						EdgeBundle freeBundle = freeEdges.Count > 1 ? CreateBundle(data, node, freeEdges, false, true, id) : null;
						if (freeBundle != null)
						{
							bundles.Add(freeBundle);
						}
						EdgeBundle nestedBundle = nestedEdges.Count > 1 ? CreateBundle(data, node, nestedEdges, true, true, id) : null;
						if (nestedBundle != null)
						{
							bundles.Add(nestedBundle);
						}
						continue;
					}

					// One list object holds the candidate and is passed to every member.
					ICollection<object> candidates = new ObjectLinkedList();
					candidates.Add(candidate);
					for (IEdgeCursor cursor = edges.GetCursor(); cursor.Ok; cursor.Next())
					{
						Edge edge = cursor.Edge;
						if (!data.IsRouted(edge))
						{
							continue;
						}
						// The source end is used only when the edge leaves the node with this id
						// at its source; any other edge gets the target end. A loop carrying the
						// id at both ends gets both ends set.
						bool atSource = edge.Source == node && id.Equals(data.GetPortGroupId(edge, true));
						data.SetPortConstraint(edge, null, atSource);
						data.SetPortCandidates(edge, candidates, atSource);
						if (atSource && edge.Target == node && id.Equals(data.GetPortGroupId(edge, false)))
						{
							data.SetPortConstraint(edge, null, false);
							data.SetPortCandidates(edge, candidates, false);
						}
					}
				}
			}
		}

		/// <summary>
		/// Places every bundle's helper node through one placer, then applies the placer's result
		/// to the graph after the whole list has been handled.
		/// </summary>
		internal static void PlaceBundleNodes(RoutingGraph graph, GroupNodeChecker checker, RouterSettings settings, BundleData data, IDataStore markers, ObjectList bundles)
		{
			if (bundles.IsEmpty())
			{
				return;
			}

			BundlePointPlacer placer = new BundlePointPlacer(graph, checker, settings);
			IIterator it = bundles.Iterator();
			while (it.HasNext())
			{
				EdgeBundle bundle = (EdgeBundle) it.Next();
				PlaceBundleNode(graph, settings, data, bundle, placer, markers);
			}
			placer.Apply(graph);
		}

		/// <summary>
		/// Returns null for an empty list or when no edge is reported by IsRouted; otherwise the
		/// new bundle is registered in the bundle data before being returned.
		/// </summary>
		private static EdgeBundle CreateBundle(BundleData data, GraphNode node, EdgeList edges, bool nested, bool portGroup, object id)
		{
			if (edges.IsEmpty())
			{
				return null;
			}

			bool hasRoutedEdge = false;
			for (IEdgeCursor cursor = edges.GetCursor(); cursor.Ok; cursor.Next())
			{
				if (data.IsRouted(cursor.Edge))
				{
					hasRoutedEdge = true;
					break;
				}
			}
			if (!hasRoutedEdge)
			{
				return null;
			}

			EdgeBundle bundle = new EdgeBundle(node, edges, nested, portGroup, id, data);
			data.AddBundle(bundle);
			return bundle;
		}

		/// <summary>
		/// Collects the members that IsRouted does not report; their existing geometry is reused
		/// when the helper node is placed.
		/// </summary>
		private static EdgeList GetFixedEdges(EdgeBundle bundle, BundleData data)
		{
			EdgeList fixedEdges = new EdgeList();
			for (IEdgeCursor cursor = bundle.GetEdges().GetCursor(); cursor.Ok; cursor.Next())
			{
				Edge edge = cursor.Edge;
				if (!data.IsRouted(edge))
				{
					fixedEdges.Add(edge);
				}
			}
			return fixedEdges;
		}

		/// <summary>
		/// Creates the helper node, redirects the routed members to it and adds the bundle edge
		/// from the node to it. A bundle whose members are all fixed is left without a helper node.
		/// </summary>
		private static void PlaceBundleNode(RoutingGraph graph, RouterSettings settings, BundleData data, EdgeBundle bundle, BundlePointPlacer placer, IDataStore markers)
		{
			EdgeList fixedEdges = GetFixedEdges(bundle, data);
			if (fixedEdges.Count == bundle.GetEdges().Count)
			{
				return;
			}

			IGridInfo gridInfo = settings.Configuration.GetGrid();
			GridInfo grid = gridInfo as GridInfo;
			GraphNode node = bundle.GetNode();
			EdgeList edges = bundle.GetEdges();
			double minSegmentLength = 0d;
			// Takes the largest minimum segment length among routed members at their bundle-side
			// end, e.g. first lengths 20 and 35 give 35.
			for (IEdgeCursor cursor = edges.GetCursor(); cursor.Ok; cursor.Next())
			{
				Edge edge = cursor.Edge;
				if (!data.IsRouted(edge))
				{
					continue;
				}
				EdgeDescriptor descriptor = data.GetDescriptor(edge);
				if (bundle.IsAtSource(edge))
				{
					minSegmentLength = Math.Max(minSegmentLength, descriptor.GetMinimumFirstSegmentLength());
				}
				if (bundle.IsAtTarget(edge))
				{
					minSegmentLength = Math.Max(minSegmentLength, descriptor.GetMinimumLastSegmentLength());
				}
			}

			PortSide side = PortSide.Any;
			IList<object> bundlePoints;
			// With no fixed members, the shared start of the routed members' intermediate points
			// becomes the bundle route.
			if (fixedEdges.IsEmpty())
			{
				bundlePoints = GetCommonPrefix(bundle, new IntermediatePointsSource(data));
			}
			else
			{
				bundlePoints = new ObjectList();
				IList<object> commonPath = GetCommonPrefix(bundle, new FixedPathSource(graph, data));
				Rectangle2D nestedBounds = GetNestedBounds(bundle, graph, (IDataSource) markers);
				// A fixed common path of more than two points is reused when its first segment is
				// at least the minimum and no nested bounds apply.
				if (commonPath.Count > 2 && !(GetFirstSegmentLength(commonPath) < minSegmentLength) && nestedBounds == null)
				{
					// At most four points are taken, and never the full common path. After two
					// points the walk stops at the first point outside the node bounds widened by
					// 100 on each side. Example: a 6-point path allows 4 points, and the third is
					// kept only if it lies in that area.
					int maxPoints = Math.Min(4, commonPath.Count - 1);
					double margin = 100d;
					Rectangle2D nodeBounds = graph.GetBounds(node);
					Rectangle2D area = new Rectangle2D(nodeBounds.X - margin, nodeBounds.Y - margin, nodeBounds.Width + 2d * margin, nodeBounds.Height + 2d * margin);
					IIterator it = CollectionHelper.Iterator<object>(commonPath);
					while (it.HasNext() && bundlePoints.Count < maxPoints)
					{
						PointD point = (PointD) it.Next();
						if (bundlePoints.Count >= 2 && !area.Contains(point))
						{
							break;
						}
						bundlePoints.Add(point);
					}
				}
				else
				{
					// Otherwise the fixed member with the shortest first leg wins, with its second
					// point clamped into any nested bounds. The bundle route is that member's
					// first point plus either the clamped target or the midpoint towards it. The
					// midpoint is used when the member has only two points or nested bounds exist,
					// and the side faces the target.
					double closestDistance = double.MaxValue;
					for (IEdgeCursor cursor = fixedEdges.GetCursor(); cursor.Ok; cursor.Next())
					{
						Edge edge = cursor.Edge;
						PointD[] points = ToOrientedArray(edge, bundle, (IList<object>) graph.GetPoints(edge));
						PointD target = Clamp(points[1], nestedBounds);
						double distance = PointD.Distance(points[0], target);
						if (distance < closestDistance)
						{
							closestDistance = distance;
							bundlePoints.Clear();
							bundlePoints.Add(points[0]);
							if (points.Length <= 2 || nestedBounds != null)
							{
								bundlePoints.Add(PointD.Midpoint(points[0], target));
							}
							else
							{
								bundlePoints.Add(target);
							}
							side = GetSide(points[0], target);
						}
					}
				}
			}

			PointD bundlePoint;
			if (!CollectionHelper.IsEmpty<object>(bundlePoints))
			{
				// Trimming runs before the last point is read, removing the shared prefix from the
				// routed members' own intermediate points.
				TrimIntermediatePoints(data, bundle, bundlePoints);
				bundlePoint = (PointD) CollectionHelper.Get<object>(bundlePoints, bundlePoints.Count - 1);
			}
			else
			{
				// Without any bundle points the placer computes the position from the bundle and
				// the minimum segment length.
				bundlePoint = placer.CalculateBundlePoint(bundle, graph, data, minSegmentLength);
			}

			GraphNode bundleNode = data.CreateNode(bundlePoint);
			placer.AddBundleNode(bundleNode, graph, grid);
			bundle.SetBundleNode(bundleNode);
			// Length of the first bundle segment, which is subtracted from each member's remaining
			// minimum length below.
			double prefixLength = GetFirstSegmentLength(bundlePoints);
			IList<object> candidates = new ObjectLinkedList();
			candidates.Add(PortCandidateEntry.Create(0d, 0d, side, 0d));

			for (IEdgeCursor cursor = edges.GetCursor(); cursor.Ok; cursor.Next())
			{
				Edge edge = cursor.Edge;
				if (!data.IsRouted(edge))
				{
					continue;
				}

				EdgeDescriptor descriptor = data.GetDescriptor(edge);
				EdgeDescriptor newDescriptor = descriptor.CreateCopy();
				if (bundle.IsAtSource(edge))
				{
					graph.ChangeEdge(edge, bundleNode, edge.Target);
					// The member keeps only what the bundle segment does not cover, floored at
					// zero, and always zero without fixed members. Example: 30 minus a prefix of
					// 20 leaves 10, so the side candidate is set at that end.
					double remainingFirst = fixedEdges.IsEmpty() ? 0d : Math.Max(0d, descriptor.GetMinimumFirstSegmentLength() - prefixLength);
					newDescriptor.SetMinimumFirstSegmentLength(remainingFirst);
					if (remainingFirst > 0d)
					{
						data.SetPortCandidates(edge, (ICollection<object>) candidates, true);
					}
					// A loop with both ends at the bundle node also has its target moved to the
					// helper node.
					if (bundle.IsAtTarget(edge))
					{
						graph.ChangeEdge(edge, edge.Source, bundleNode);
						double remainingLast = fixedEdges.IsEmpty() ? 0d : Math.Max(0d, descriptor.GetMinimumLastSegmentLength() - prefixLength);
						newDescriptor.SetMinimumLastSegmentLength(remainingLast);
						if (remainingLast > 0d)
						{
							data.SetPortCandidates(edge, (ICollection<object>) candidates, false);
						}
					}
				}
				else
				{
					graph.ChangeEdge(edge, edge.Source, bundleNode);
					double remaining = fixedEdges.IsEmpty() ? 0d : Math.Max(0d, descriptor.GetMinimumLastSegmentLength() - prefixLength);
					if (data.GetBundle(edge) == bundle)
					{
						// DetachEdge swaps the lengths into the new descriptor, and the line after
						// it then overwrites the minimum first length with the remaining value.
						DetachEdge(edge, bundle, newDescriptor, data);
						newDescriptor.SetMinimumFirstSegmentLength(remaining);
						if (remaining > 0d)
						{
							data.SetPortCandidates(edge, (ICollection<object>) candidates, true);
						}
					}
					else
					{
						newDescriptor.SetMinimumLastSegmentLength(remaining);
						if (remaining > 0d)
						{
							data.SetPortCandidates(edge, (ICollection<object>) candidates, false);
						}
					}
				}
				data.SetDescriptor(edge, newDescriptor);
			}

			// The bundle edge runs from the bundle node to the helper node, which
			// RestoreBundledEdges relies on when it splices points.
			Edge bundleEdge = data.CreateEdge(node, bundleNode);
			if (!fixedEdges.IsEmpty())
			{
				// With fixed members the bundle edge gets the bundle points plus the helper centre
				// as its route and is marked so IsRouted reports false. Its descriptor is then
				// left unset.
				data.SetRouted(bundleEdge, false);
				ObjectLinkedList points = new ObjectLinkedList((IEnumerable<object>) bundlePoints);
				points.Add(graph.GetCenter(bundleNode));
				graph.SetPoints(bundleEdge, points);
			}
			else
			{
				data.SetRouted(bundleEdge, true);
			}
			bundle.SetBundleEdge(bundleEdge);
			data.SetBundle(bundleEdge, bundle);
			if (!fixedEdges.IsEmpty())
			{
				return;
			}

			EdgeDescriptor bundleDescriptor = settings.GetEdgeDescriptor(edges.FirstEdge()).CreateCopy();
			bundleDescriptor.SetMinimumFirstSegmentLength(minSegmentLength);
			bundleDescriptor.SetNested(bundle.IsNested());
			// Bundle penalty 10 and crossing penalty 5, half the bundle penalty.
			double penalty = 10d;
			bundleDescriptor.Penalties.SetBundlePenalty(penalty);
			bundleDescriptor.Penalties.SetBundleCrossingPenalty(penalty * 0.5);
			if (!CollectionHelper.IsEmpty<object>(bundlePoints))
			{
				bundleDescriptor.IntermediatePoints = bundlePoints;
			}
			else
			{
				// Without bundle points, the bundle edge's path is restricted to be monotonic in
				// both directions.
				bundleDescriptor.IntermediatePoints = null;
				bundleDescriptor.SetMonotonicRestriction(MonotonicPathRestriction.Both);
			}
			data.SetDescriptor(bundleEdge, bundleDescriptor);
			if (!bundle.IsNested())
			{
				return;
			}

			// A nested bundle moves the marker for the node onto the bundle edge and clears it
			// from every member.
			markers.Set(bundleEdge, new BundleMarker(node));
			for (IEdgeCursor cursor = bundle.GetEdges().GetCursor(); cursor.Ok; cursor.Next())
			{
				markers.Set(cursor.Edge, null);
			}
		}

		/// <summary>
		/// Returns 0 for fewer than two points; (0,0) and (3,4) give 5.
		/// </summary>
		private static double GetFirstSegmentLength(IList<object> points)
		{
			if (points.Count < 2)
			{
				return 0d;
			}
			PointD first = (PointD) points[0];
			PointD second = (PointD) points[1];
			return PointD.Distance(first, second);
		}

		/// <summary>
		/// Returns the point unchanged when there are no bounds or it lies inside them. Otherwise
		/// each coordinate is clamped on its own: bounds (0,0,10,10) move (15,-2) to (10,0).
		/// </summary>
		private static PointD Clamp(PointD point, Rectangle2D bounds)
		{
			if (bounds == null || bounds.Contains(point))
			{
				return point;
			}

			double x = point.X;
			if (x < bounds.X)
			{
				x = bounds.X;
			}
			else if (x > bounds.X + bounds.Width)
			{
				x = bounds.X + bounds.Width;
			}

			double y = point.Y;
			if (y < bounds.Y)
			{
				y = bounds.Y;
			}
			else if (y > bounds.Y + bounds.Height)
			{
				y = bounds.Y + bounds.Height;
			}
			return new PointD(x, y);
		}

		/// <summary>
		/// Returns null when the graph has no insets provider.
		/// </summary>
		private static Insets GetInsets(GraphNode node, RoutingGraph graph)
		{
			IDataSource provider = graph.GetDataProvider(LayoutKeys.NodeInsets);
			if (provider == null)
			{
				return null;
			}
			return (Insets) provider.Get(node);
		}

		/// <summary>
		/// Example: bounds (0,0,100,50) with insets left 10, right 10, top 5 and bottom 5 give
		/// (10,5,80,40).
		/// </summary>
		private static Rectangle2D GetInnerBounds(GraphNode node, RoutingGraph graph)
		{
			Rectangle2D bounds = graph.GetBounds(node);
			Insets insets = GetInsets(node, graph);
			if (insets == null)
			{
				return bounds;
			}
			return new Rectangle2D(bounds.X + insets.Left, bounds.Y + insets.Top, bounds.Width - insets.Left - insets.Right, bounds.Height - insets.Top - insets.Bottom);
		}

		/// <summary>
		/// Intersects the inner bounds of the marker nodes of all marked members. It returns null
		/// for nested bundles, without markers, or when no member is marked, in which case minX
		/// still equals double.MinValue.
		/// </summary>
		private static Rectangle2D GetNestedBounds(EdgeBundle bundle, RoutingGraph graph, IDataSource markers)
		{
			if (bundle.IsNested() || markers == null)
			{
				return null;
			}

			double minX = double.MinValue;
			double maxX = double.MaxValue;
			double minY = double.MinValue;
			double maxY = double.MaxValue;
			for (IEdgeCursor cursor = bundle.GetEdges().GetCursor(); cursor.Ok; cursor.Next())
			{
				Edge edge = cursor.Edge;
				BundleMarker marker = (BundleMarker) markers.Get(edge);
				if (marker == null)
				{
					continue;
				}
				Rectangle2D bounds = GetInnerBounds(marker.GetNode(), graph);
				minX = Math.Max(minX, bounds.X);
				minY = Math.Max(minY, bounds.Y);
				maxX = Math.Min(maxX, bounds.X + bounds.Width);
				maxY = Math.Min(maxY, bounds.Y + bounds.Height);
			}

			if (!(minX > double.MinValue))
			{
				return null;
			}
			return new Rectangle2D(minX, minY, maxX - minX, maxY - minY);
		}

		private static void TrimIntermediatePoints(BundleData data, EdgeBundle bundle, IList<object> prefix)
		{
			EdgeList edges = bundle.GetEdges();
			for (IEdgeCursor cursor = edges.GetCursor(); cursor.Ok; cursor.Next())
			{
				Edge edge = cursor.Edge;
				if (!data.IsRouted(edge))
				{
					continue;
				}

				EdgeDescriptor descriptor = data.GetDescriptor(edge);
				IList<object> points = descriptor.IntermediatePoints;
				if (points == null || CollectionHelper.IsEmpty<object>(points))
				{
					continue;
				}

				// The oriented array starts at the bundle node, so its first prefix.Count points
				// are the ones the bundle route now covers.
				PointD[] oriented = ToOrientedArray(edge, bundle, points);
				ObjectList remaining = new ObjectList();
				if (edge.Source != bundle.GetNode())
				{
					// Walking back from the far end restores the edge's own point order. Example:
					// a target-side edge p1..p5 with a prefix of 2 is oriented as p5..p1 and keeps
					// p1, p2, p3.
					for (int i = oriented.Length - 1; i >= prefix.Count; i--)
					{
						remaining.Add(oriented[i]);
					}
				}
				else
				{
					for (int i = prefix.Count; i < oriented.Length; i++)
					{
						remaining.Add(oriented[i]);
					}
				}

				EdgeDescriptor copy = descriptor.CreateCopy();
				copy.IntermediatePoints = remaining;
				data.SetDescriptor(edge, copy);
			}
		}

		/// <summary>
		/// Finds the leading points that all accepted members share, each oriented from the bundle
		/// node. The first accepted edge seeds the prefix, and every later edge nulls it out from
		/// the first mismatch on. Example: (0,0),(0,10),(5,10) and (0,0),(0,10),(8,10) share
		/// (0,0),(0,10).
		/// </summary>
		private static IList<object> GetCommonPrefix(EdgeBundle bundle, IPointSource source)
		{
			ObjectList prefix = new ObjectList();
			for (IEdgeCursor cursor = bundle.GetEdges().GetCursor(); cursor.Ok; cursor.Next())
			{
				Edge edge = cursor.Edge;
				if (!source.Accepts(edge))
				{
					continue;
				}

				IList<object> points = source.GetPoints(edge);
				// One accepted member without points empties the whole prefix.
				if (points == null || CollectionHelper.IsEmpty<object>(points))
				{
					prefix.Clear();
					break;
				}

				PointD[] oriented = ToOrientedArray(edge, bundle, points);
				if (prefix.IsEmpty())
				{
					for (int i = 0; i < oriented.Length; i++)
					{
						prefix.Add(oriented[i]);
					}
				}
				else
				{
					for (int i = 0; i < prefix.Count; i++)
					{
						PointD point = (PointD) prefix[i];
						if (point == null)
						{
							continue;
						}
						// A later edge shorter than the prefix mismatches at its end, so the
						// longer tail is nulled.
						if (i <= oriented.Length - 1 && AreEqual(point, oriented[i]))
						{
							continue;
						}
						for (int j = i; j < prefix.Count; j++)
						{
							prefix[j] = null;
						}
						break;
					}
				}

				// A mismatch at the very first point means no common prefix exists.
				if (!prefix.IsEmpty() && prefix[0] == null)
				{
					prefix.Clear();
					break;
				}
			}

			if (!prefix.IsEmpty())
			{
				IIterator it = prefix.Iterator();
				while (it.HasNext())
				{
					if (it.Next() == null)
					{
						it.Remove();
					}
				}
			}
			return prefix;
		}

		/// <summary>
		/// Returns the points in order starting from the bundle node: unchanged when the bundle
		/// sits at the edge's source, reversed otherwise.
		/// </summary>
		private static PointD[] ToOrientedArray(Edge edge, EdgeBundle bundle, IList<object> points)
		{
			PointD[] result = new PointD[points.Count];
			bool forward = bundle.IsAtSource(edge);
			int index = forward ? 0 : points.Count - 1;
			IIterator it = CollectionHelper.Iterator<object>(points);
			while (it.HasNext())
			{
				result[index] = (PointD) it.Next();
				if (forward)
				{
					index++;
				}
				else
				{
					index--;
				}
			}
			return result;
		}

		private static bool AreEqual(PointD first, PointD second)
		{
			// Each coordinate may differ by less than 1e-6.
			return Math.Abs(first.X - second.X) < 1e-06 && Math.Abs(first.Y - second.Y) < 1e-06;
		}

		/// <summary>
		/// Reattaches the members of every enabled bundle to the bundle node. Members leaving the
		/// helper get the bundle points first, while entering members get them appended in reverse,
		/// then each helper node is removed.
		/// </summary>
		internal static void RestoreBundledEdges(RoutingGraph graph, BundleData data)
		{
			if (!data.HasBundles())
			{
				return;
			}

			IIterator it = CollectionHelper.Iterator<object>(data.GetBundles());
			while (it.HasNext())
			{
				EdgeBundle bundle = (EdgeBundle) it.Next();
				if (!bundle.IsEnabled())
				{
					continue;
				}

				GraphNode node = bundle.GetNode();
				GraphNode bundleNode = bundle.GetBundleNode();
				Edge bundleEdge = bundle.GetBundleEdge();
				ObjectLinkedList bundlePoints = graph.GetPoints(bundleEdge);
				// The edge array is copied first because ChangeEdge alters the helper node's
				// adjacency during the loop.
				for (IEdgeCursor cursor = new EdgeList(bundleNode.GetEdgeArray()).GetCursor(); cursor.Ok; cursor.Next())
				{
					Edge edge = cursor.Edge;
					if (edge == bundleEdge)
					{
						continue;
					}

					ObjectLinkedList points = graph.GetPoints(edge);
					if (edge.Source == bundleNode)
					{
						ObjectLinkedList joined = new ObjectLinkedList((IEnumerable<object>) bundlePoints);
						joined.AddAll(points);
						graph.ChangeEdge(edge, node, edge.Target);
						graph.SetPoints(edge, joined);
					}
					else
					{
						// The bundle edge runs from the node to the helper, so its points are
						// appended last-to-first to continue an incoming member towards the node.
						for (ListCell cell = bundlePoints.LastCell; cell != null; cell = cell.Pred())
						{
							points.Add(cell.Info);
						}
						graph.ChangeEdge(edge, edge.Source, node);
						graph.SetPoints(edge, points);
					}
				}
				graph.RemoveNode(bundleNode);
			}
		}

		/// <summary>
		/// Negates the ascending count comparison, so longer lists sort first.
		/// </summary>
		private class DescendingSizeComparer : IComparer<object>
		{
			public virtual int Compare(object first, object second)
			{
				IList<object> firstList = (IList<object>) first;
				IList<object> secondList = (IList<object>) second;
				return -Comparers.Compare(firstList.Count, secondList.Count);
			}
		}

		/// <summary>
		/// Id and edges of one port group at a single node, filled by CollectPortGroups.
		/// </summary>
		private class PortGroup
		{
			internal object Id;
			internal EdgeList Edges;

			internal PortGroup(object id)
			{
				Id = id;
				Edges = new EdgeList();
			}
		}

		/// <summary>
		/// Accepts every edge and supplies its descriptor's intermediate points, or null without a
		/// descriptor.
		/// </summary>
		private class IntermediatePointsSource : IPointSource
		{
			private readonly BundleData data;

			internal IntermediatePointsSource(BundleData data)
			{
				this.data = data;
			}

			public virtual IList<object> GetPoints(Edge edge)
			{
				EdgeDescriptor descriptor = data.GetDescriptor(edge);
				if (descriptor != null)
				{
					return descriptor.IntermediatePoints;
				}
				return null;
			}

			public virtual bool Accepts(Edge edge)
			{
				return true;
			}
		}

		/// <summary>
		/// Accepts only edges IsRouted does not report and supplies their current points from the
		/// graph.
		/// </summary>
		private class FixedPathSource : IPointSource
		{
			private readonly RoutingGraph graph;
			private readonly BundleData data;

			internal FixedPathSource(RoutingGraph graph, BundleData data)
			{
				this.graph = graph;
				this.data = data;
			}

			public virtual IList<object> GetPoints(Edge edge)
			{
				return graph.GetPoints(edge);
			}

			public virtual bool Accepts(Edge edge)
			{
				return !data.IsRouted(edge);
			}
		}

		private class EdgePath
		{
			internal Edge Edge;
			internal Path Path;

			internal EdgePath(Edge edge, Path path)
			{
				Edge = edge;
				Path = path;
			}
		}

		/// <summary>
		/// Lets GetCommonPrefix compare either intermediate points or existing fixed routes through
		/// the same loop.
		/// </summary>
		private interface IPointSource
		{
			IList<object> GetPoints(Edge edge);

			bool Accepts(Edge edge);
		}
	}
}
