/*
 * Turns collections of data items into graph nodes and edges through registered node and edge
 * sources, and keeps lookups between ids, graph elements and data items in step with the graph.
 * BuildGraph clears the node state and drains a last-in-first-out stack of scheduled node actions.
 * It then clears the edge state and runs every edge source with one shared context. UpdateGraph
 * runs the same passes in update mode, marks each id it sees again as touched, and afterwards
 * removes every node and edge whose id was not touched. The context carries delegates back into
 * the private maps, and each creation, update or removal raises the matching event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using zaldaNia.Graph;

namespace zxGs {
	public class GraphBuilderImpl
	{
		/// <summary>
		/// Item-to-node cache. It is null after BuildGraph and is rebuilt from nodeItemsById and
		/// nodesById on the next GetNodeForItem call; while it exists, registration and removal
		/// keep it current.
		/// </summary>
		private IDictionary<object, INode> nodesByItem;
		/// <summary>
		/// Item-to-edge cache, handled like nodesByItem but for edges and GetEdgeForItem.
		/// </summary>
		private IDictionary<object, txO9> edgesByItem;
		private readonly ox6I graph;
		/// <summary>
		/// Set only at the end of BuildGraph; until then UpdateGraph falls back to a full build.
		/// </summary>
		private bool built;
		private readonly J37Y<GraphBuilderImpl> context;

		private readonly IDictionary<object, INode> nodesById = new Dictionary<object, INode>();
		private readonly IDictionary<object, txO9> edgesById = new Dictionary<object, txO9>();
		private IDictionary<INode, object> itemsByNode = new Dictionary<INode, object>();
		private IDictionary<txO9, object> itemsByEdge = new Dictionary<txO9, object>();

		/// <summary>
		/// Ids seen during the current UpdateGraph pass; anything not in these sets is removed at
		/// the end of that pass, and both sets are emptied only then.
		/// </summary>
		private readonly HashSet<object> touchedNodeIds = new HashSet<object>();
		private readonly HashSet<object> touchedEdgeIds = new HashSet<object>();
		private readonly IDictionary<object, object> nodeItemsById = new Dictionary<object, object>();
		private readonly IDictionary<object, object> edgeItemsById = new Dictionary<object, object>();

		private readonly List<p3Im> nodesSources = new List<p3Im>();
		private readonly List<g36a> edgesSources = new List<g36a>();

		private readonly Y3IH nodeRequests = new Y3IH();

		/// <summary>
		/// Used as a stack: Schedule appends at the end and ProcessPendingActions takes from the
		/// end.
		/// </summary>
		private List<Action<J37Y<GraphBuilderImpl>>> pendingActions = new List<Action<J37Y<GraphBuilderImpl>>>();

		/// <summary>
		/// Label maps keyed first by a caller-supplied key, then by owning graph element;
		/// GetLabelMap and GetLabelDataMap fill these, and RemoveLabelMaps drops an owner under
		/// every key.
		/// </summary>
		private readonly IDictionary<object, IDictionary<zxZu, IDictionary<object, sxyv>>> labelsByOwner =
			new Dictionary<object, IDictionary<zxZu, IDictionary<object, sxyv>>>();
		private readonly IDictionary<object, IDictionary<zxZu, IDictionary<object, object>>> labelDataByOwner =
			new Dictionary<object, IDictionary<zxZu, IDictionary<object, object>>>();

		/// <summary>
		/// Uses a new nxtG when no graph is given. The delegates handed to the context reach back
		/// into this builder's private maps, and this one context instance is passed to every
		/// scheduled action and every edge-source pass.
		/// </summary>
		public GraphBuilderImpl([CanBeNull] ox6I graph = null) {
			this.graph = graph ?? new nxtG();

			var builderContext = new J37Y<GraphBuilderImpl>();
			builderContext.a(this);
			builderContext.a(Graph);
			builderContext.a(new Func<object, INode>(GetValidNodeById));
			builderContext.a(new Func<object, txO9>(GetValidEdgeById));
			builderContext.a(new Func<object, bool>(IsNodeIdTouched));
			builderContext.b(new Func<object, bool>(IsEdgeIdTouched));
			builderContext.a(new Action<object, txO9, object>(RegisterEdge));
			builderContext.b(new Action<object, txO9, object>(UpdateEdge));
			builderContext.c(new Action<object, txO9, object>(RemoveEdgeEntry));
			builderContext.d(new Action<object, txO9, object>(AddNewEdge));
			builderContext.a(new Action<object, object, Action<INode>>(nodeRequests.K3Ik));
			builderContext.a(new Action<sxyv, object>(OnLabelAdded));
			builderContext.b(new Action<sxyv, object>(OnLabelUpdated));
			builderContext.c(new Action<sxyv, object>(OnLabelRemoved));
			builderContext.a(new Func<object, zxZu, IDictionary<object, sxyv>>(GetLabelMap));
			builderContext.a(new Func<object, zxZu, IDictionary<object, object>>(GetLabelDataMap));
			context = builderContext;
		}

		[Fxfb]
		public ox6I Graph => graph;

		[Fxfb]
		public f36y<T> CreateNodesSource<T>(
			[Fxfb] IEnumerable<T> data,
			[CanBeNull] V3vy<T> idProvider = null) {
			var nodesSource = new f36y<T>(
				new a3vl<T> {
					l3vt = new v3Iy(() => Graph.w0lk),
				},
				idProvider);
			AddNodesSource(data, nodesSource);
			return nodesSource;
		}

		/// <summary>
		/// Differs from CreateNodesSource only in taking l3vt from Graph.B0oo instead of Graph.w0lk
		/// and in setting r3vH to accept every item.
		/// </summary>
		[Fxfb]
		public f36y<T> CreateFilteredNodesSource<T>(
			[Fxfb] IEnumerable<T> data,
			[CanBeNull] V3vy<T> idProvider = null) {
			var nodesSource = new f36y<T>(
				new a3vl<T> {
					l3vt = new v3Iy(() => Graph.B0oo),
					r3vH = _ => true,
				},
				idProvider);
			AddNodesSource(data, nodesSource);
			return nodesSource;
		}

		/// <summary>
		/// Sources are kept in insertion order, and nothing stops the same source being added
		/// twice.
		/// </summary>
		public void AddNodesSource<T>([Fxfb] IEnumerable<T> data,
			[Fxfb] f36y<T> nodesSource) {
			nodesSources.Add(new J36f<T>(data, nodesSource));
		}

		/// <summary>
		/// Replaces the data of the first registered entry for this exact nodesSource; the graph
		/// itself stays unchanged until the next build or update. Throws ArgumentException for a
		/// source never added here.
		/// </summary>
		public void SetData<T>([Fxfb] f36y<T> nodesSource,
			[Fxfb] IEnumerable<T> data) {
			// The object cast makes == compare references, so no operator overload on f36y can
			// make a different source match.
			var entry = (J36f<T>)nodesSources.FirstOrDefault(
				source => source is J36f<T> && (object)((J36f<T>)source).R36L == nodesSource);

			if (entry == null)
				throw new ArgumentException("nodesSource not part of this GraphBuilder", "nodesSource");

			entry.L36d = data;
		}

		[Fxfb]
		public Q36t<T> CreateEdgesSource<T>(
			[Fxfb] IEnumerable<T> data,
			[Fxfb] N3vZ<T, object> sourceIdProvider,
			[Fxfb] N3vZ<T, object> targetIdProvider,
			[CanBeNull] V3vy<T> idProvider = null) {
			var edgesSource = new Q36t<T>(
				new o32C<T> {
					m3HW = new R3I9(() => Graph.M0lp),
				},
				sourceIdProvider,
				targetIdProvider,
				idProvider);
			AddEdgesSource(data, edgesSource);
			return edgesSource;
		}

		public void AddEdgesSource<T>([Fxfb] IEnumerable<T> data,
			[Fxfb] Q36t<T> edgesSource) {
			edgesSources.Add(new M36F<T>(data, edgesSource));
		}

		public void SetData<T>([Fxfb] Q36t<T> edgesSource,
			[Fxfb] IEnumerable<T> data) {
			// Edge counterpart of the node SetData: matches P36Y by reference and throws
			// ArgumentException when edgesSource was never added.
			var entry = (M36F<T>)edgesSources.FirstOrDefault(
				source => source is M36F<T> && (object)((M36F<T>)source).P36Y == edgesSource);

			if (entry == null)
				throw new ArgumentException("edgesSource not part of this GraphBuilder", "edgesSource");

			entry.p36h = data;
		}

		/// <summary>
		/// Label maps and touched-id sets survive a rebuild; GetLabelMap drops stale label owners
		/// later, once graph.BSo8 rejects them. nodeRequests.p3IJ runs before any node action, and
		/// b3IA then B3I1 run after the drain, the same bracketing UpdateGraph uses.
		/// </summary>
		[Fxfb]
		public virtual ox6I BuildGraph() {
			pendingActions.Clear();
			nodesById.Clear();
			nodeItemsById.Clear();
			itemsByNode.Clear();
			nodesByItem = null;
			nodeRequests.p3IJ();

			// create nodes
			ScheduleNodeCreation();
			ProcessPendingActions();
			nodeRequests.b3IA();
			nodeRequests.B3I1();

			// Edge maps are reset only after the node pass has drained, so edge sources run with
			// the complete nodesById reachable through the context.
			edgesById.Clear();
			edgeItemsById.Clear();
			itemsByEdge.Clear();
			edgesByItem = null;

			// create edges
			foreach (g36a edgesSource in edgesSources)
				edgesSource.Y0UU(context);

			context.x37z();

			built = true;
			return graph;
		}

		public virtual void UpdateGraph() {
			if (!built) {
				BuildGraph();
				return;
			}

			pendingActions.Clear();
			nodeRequests.p3IJ();

			// update nodes
			ScheduleNodeUpdates();
			ProcessPendingActions();
			nodeRequests.b3IA();
			nodeRequests.B3I1();

			// nodes no longer referenced by a data item are candidates for deletion
			var removedNodes = CollectUnusedNodes();

			// update edges
			foreach (g36a edgesSource in edgesSources)
				edgesSource.g0UN(context);

			// CollectUnusedNodes has already forgotten untouched nodes from the maps, so
			// GetValidNodeById returned null for them during the edge pass. Those nodes still
			// leave the graph and raise NodeRemoved only after the unused edges are gone.
			RemoveUnusedEdges();
			RemoveNodes(removedNodes);
			ClearTouchedIds();

			context.x37z();
		}

		/// <summary>
		/// The id is boxed to object and compared with the dictionary's default equality, so an int
		/// id 5 matches a stored int 5 but not a stored long 5. A null id throws
		/// ArgumentNullException.
		/// </summary>
		[CanBeNull]
		public virtual INode GetNodeById<T>([Fxfb] T id) {
			INode node;
			return nodesById.TryGetValue(id, out node) ? node : null;
		}

		/// <summary>
		/// Entries whose id has no node are skipped while the cache is rebuilt. If two ids share
		/// one item, the one enumerated later in nodeItemsById wins.
		/// </summary>
		[CanBeNull]
		public virtual INode GetNodeForItem<T>([Fxfb] T item) {
			if (nodesByItem == null) {
				nodesByItem = new Dictionary<object, INode>();
				foreach (var entry in nodeItemsById) {
					INode node;
					if (nodesById.TryGetValue(entry.Key, out node))
						nodesByItem[entry.Value] = node;
				}
			}

			INode result;
			return nodesByItem.TryGetValue(item, out result) ? result : null;
		}

		/// <summary>
		/// Returns null for a node that was never registered through this builder or has already
		/// been forgotten.
		/// </summary>
		[CanBeNull]
		public virtual object GetDataItem([Fxfb] INode node) {
			if (itemsByNode == null) {
				itemsByNode = new Dictionary<INode, object>();
				foreach (var entry in nodeItemsById) {
					INode existingNode;
					if (nodesById.TryGetValue(entry.Key, out existingNode))
						itemsByNode[existingNode] = entry.Value;
				}
			}

			object item;
			return itemsByNode.TryGetValue(node, out item) ? item : null;
		}

		[CanBeNull]
		public virtual txO9 GetEdgeById<T>([Fxfb] T id) {
			txO9 edge;
			return edgesById.TryGetValue(id, out edge) ? edge : null;
		}

		/// <summary>
		/// Same lazy scheme as GetNodeForItem, built over edgeItemsById and edgesById.
		/// </summary>
		[CanBeNull]
		public virtual txO9 GetEdgeForItem<T>([Fxfb] T item) {
			if (edgesByItem == null) {
				edgesByItem = new Dictionary<object, txO9>();
				foreach (var entry in edgeItemsById) {
					txO9 edge;
					if (edgesById.TryGetValue(entry.Key, out edge))
						edgesByItem[entry.Value] = edge;
				}
			}

			txO9 result;
			return edgesByItem.TryGetValue(item, out result) ? result : null;
		}

		[CanBeNull]
		public virtual object GetDataItem([Fxfb] txO9 edge) {
			if (itemsByEdge == null) {
				itemsByEdge = new Dictionary<txO9, object>();
				foreach (var entry in edgeItemsById) {
					txO9 existingEdge;
					if (edgesById.TryGetValue(entry.Key, out existingEdge))
						itemsByEdge[existingEdge] = entry.Value;
				}
			}

			object item;
			return itemsByEdge.TryGetValue(edge, out item) ? item : null;
		}

		/// <summary>
		/// Does not mark the id touched, so in an update pass an edge added only this way is
		/// dropped again by RemoveUnusedEdges; AddNewEdge adds that mark first.
		/// </summary>
		private void RegisterEdge(object id, [Fxfb] txO9 edge, object item) {
			edgesById[id] = edge;
			edgeItemsById[id] = item;
			if (itemsByEdge != null)
				itemsByEdge[edge] = item;
			if (edgesByItem != null)
				edgesByItem[item] = edge;
			OnEdgeCreated(edge, item);
		}

		private void AddNewEdge(object id, [Fxfb] txO9 edge, object item) {
			touchedEdgeIds.Add(id);
			RegisterEdge(id, edge, item);
		}

		/// <summary>
		/// The edge must already be in itemsByEdge, because the indexer throws KeyNotFoundException
		/// otherwise. The old item is removed from edgesByItem before the new one is set, so a
		/// replaced item no longer resolves to this edge.
		/// </summary>
		private void UpdateEdge(object id, [Fxfb] txO9 edge, object item) {
			touchedEdgeIds.Add(id);
			edgeItemsById[id] = item;
			object oldItem = null;
			if (itemsByEdge != null) {
				oldItem = itemsByEdge[edge];
				itemsByEdge[edge] = item;
			}

			if (edgesByItem != null) {
				if (oldItem != null)
					edgesByItem.Remove(oldItem);
				edgesByItem[item] = edge;
			}

			OnEdgeUpdated(edge, item);
		}

		/// <summary>
		/// A registered node for which graph.BSo8 is false is forgotten from all maps and reported
		/// through NodeRemoved. Null is then returned, just as for an unknown id.
		/// </summary>
		private INode GetValidNodeById(object id) {
			INode node;
			if (nodesById.TryGetValue(id, out node)) {
				if (graph.BSo8(node))
					return node;

				var item = ForgetNode(id, node);
				OnNodeRemoved(node, item);
			}

			return null;
		}

		/// <summary>
		/// Expects the id in nodeItemsById, since the indexer throws otherwise. Returns the dropped
		/// item so callers can pass it to NodeRemoved.
		/// </summary>
		private object ForgetNode(object id, INode node) {
			nodesById.Remove(id);
			RemoveItemForNode(node);
			var item = nodeItemsById[id];
			nodeItemsById.Remove(id);
			RemoveNodeForItem(item);
			RemoveLabelMaps(node);
			return item;
		}

		private void RemoveItemForNode(INode node) {
			if (itemsByNode != null)
				itemsByNode.Remove(node);
		}

		private void RemoveNodeForItem(object item) {
			if (nodesByItem != null)
				nodesByItem.Remove(item);
		}

		private bool IsNodeIdTouched(object id) => touchedNodeIds.Contains(id);

		private bool IsEdgeIdTouched(object id) => touchedEdgeIds.Contains(id);

		/// <summary>
		/// The returned handler fills every node map, raises NodeCreated, passes the node to
		/// nodeRequests.S3IT and pushes two follow-ups. Because the stack is last-in-first-out, the
		/// second one pushed runs first: with update false, B36U runs before g365, and both run
		/// ahead of anything scheduled earlier.
		/// </summary>
		internal Action<object, INode, object> GetNodeCreatedHandler<T>(f36y<T> nodesSource, bool update = false) =>
			(id, node, item) => {
				nodesById[id] = node;
				nodeItemsById[id] = item;
				if (itemsByNode != null)
					itemsByNode[node] = item;
				if (nodesByItem != null)
					nodesByItem[item] = node;

				OnNodeCreated(node, item);

				nodeRequests.S3IT(id, node);
				// A node new in an update gets the update follow-ups, which reuse known parents
				// and children and mark them touched.
				if (update) {
					Schedule(ctx => nodesSource.r364(ctx, node, item));
					Schedule(ctx => nodesSource.d(ctx, node, item));
				} else {
					Schedule(ctx => nodesSource.g365(ctx, node, item));
					Schedule(ctx => nodesSource.B36U(ctx, node, item));
				}
			};

		/// <summary>
		/// Marks the id touched, then behaves as the update-mode creation handler.
		/// </summary>
		internal Action<object, INode, object> GetNewNodeHandler<T>(f36y<T> nodesSource) =>
			(id, node, item) => {
				touchedNodeIds.Add(id);
				GetNodeCreatedHandler(nodesSource, true)(id, node, item);
			};

		/// <summary>
		/// Like the creation handler, but raises NodeUpdated and always schedules the update
		/// follow-ups. As in UpdateEdge, the node must already be in itemsByNode, and its old item
		/// is removed from nodesByItem.
		/// </summary>
		internal Action<object, INode, object> GetNodeUpdatedHandler<T>(f36y<T> nodesSource) =>
			(id, node, item) => {
				touchedNodeIds.Add(id);
				nodesById[id] = node;
				nodeItemsById[id] = item;
				object oldItem = null;
				if (itemsByNode != null) {
					oldItem = itemsByNode[node];
					itemsByNode[node] = item;
				}

				if (nodesByItem != null) {
					if (oldItem != null)
						nodesByItem.Remove(oldItem);
					nodesByItem[item] = node;
				}

				OnNodeUpdated(node, item);

				nodeRequests.S3IT(id, node);
				Schedule(ctx => nodesSource.r364(ctx, node, item));
				Schedule(ctx => nodesSource.d(ctx, node, item));
			};

		private void ClearTouchedIds() {
			touchedNodeIds.Clear();
			touchedEdgeIds.Clear();
		}

		/// <summary>
		/// ToList takes a snapshot because RemoveEdge deletes from edgesById inside the loop;
		/// changing a Dictionary while enumerating it would throw InvalidOperationException.
		/// </summary>
		private void RemoveUnusedEdges() {
			foreach (var entry in edgesById.ToList()) {
				if (!touchedEdgeIds.Contains(entry.Key))
					RemoveEdge(entry.Key, entry.Value);
			}
		}

		/// <summary>
		/// Removal from the graph is skipped when graph.BSo8 is false, but the maps are cleared and
		/// EdgeRemoved is raised either way.
		/// </summary>
		private void RemoveEdge(object id, txO9 edge) {
			if (graph.BSo8(edge))
				graph.Remove(edge);

			var item = ForgetEdge(id, edge);
			OnEdgeRemoved(edge, item);
		}

		private void RemoveItemForEdge(txO9 edge) {
			if (itemsByEdge != null)
				itemsByEdge.Remove(edge);
		}

		private void RemoveEdgeForItem(object item) {
			if (edgesByItem != null)
				edgesByItem.Remove(item);
		}

		/// <summary>
		/// Builds a concrete list instead of a lazy sequence, so the nodes are forgotten during
		/// this call rather than when RemoveNodes enumerates the result. It iterates a snapshot for
		/// the same reason as RemoveUnusedEdges.
		/// </summary>
		private IEnumerable<Tuple<INode, object>> CollectUnusedNodes() {
			var list = new List<Tuple<INode, object>>();
			foreach (var entry in nodesById.ToList()) {
				if (touchedNodeIds.Contains(entry.Key))
					continue;

				var item = ForgetNode(entry.Key, entry.Value);
				list.Add(new Tuple<INode, object>(entry.Value, item));
			}

			return list;
		}

		/// <summary>
		/// The map entries are already gone, so only graph removal and the NodeRemoved event
		/// remain.
		/// </summary>
		private void RemoveNodes(IEnumerable<Tuple<INode, object>> nodes) {
			foreach (var entry in nodes) {
				var item = entry.Item2;
				var node = entry.Item1;

				if (graph.BSo8(node))
					graph.Remove(node);

				OnNodeRemoved(node, item);
			}
		}

		/// <summary>
		/// The item argument is ignored; RemoveEdge reads the item from edgeItemsById instead.
		/// </summary>
		private void RemoveEdgeEntry(object id, [Fxfb] txO9 edge, object item) =>
			RemoveEdge(id, edge);

		/// <summary>
		/// Mirrors GetValidNodeById for edges, raising EdgeRemoved for an edge that graph.BSo8
		/// rejects.
		/// </summary>
		private txO9 GetValidEdgeById(object id) {
			txO9 edge;
			if (edgesById.TryGetValue(id, out edge)) {
				if (graph.BSo8(edge))
					return edge;

				var item = ForgetEdge(id, edge);
				OnEdgeRemoved(edge, item);
			}

			return null;
		}

		private object ForgetEdge(object id, txO9 edge) {
			edgesById.Remove(id);
			RemoveItemForEdge(edge);
			var item = edgeItemsById[id];
			edgeItemsById.Remove(id);
			RemoveEdgeForItem(item);
			RemoveLabelMaps(edge);
			return item;
		}

		private void Schedule(Action<J37Y<GraphBuilderImpl>> action) {
			pendingActions.Add(action);
		}

		/// <summary>
		/// Sources are pushed in registration order, so the l0UC of the last registered source runs
		/// first.
		/// </summary>
		private void ScheduleNodeCreation() {
			foreach (p3Im nodesSource in nodesSources)
				Schedule(new Action<J37Y<GraphBuilderImpl>>(nodesSource.l0UC));
		}

		private void ScheduleNodeUpdates() {
			foreach (p3Im nodesSource in nodesSources)
				Schedule(new Action<J37Y<GraphBuilderImpl>>(nodesSource.u0Uq));
		}

		/// <summary>
		/// Each popped action first takes one off remaining. Starting at 4194304, the 4194304th
		/// action in one call throws instead of running, so at most 4194303 run. After the stack
		/// empties, nodeRequests.b3IA is called, and the loop starts again if pendingActions is no
		/// longer empty.
		/// </summary>
		private void ProcessPendingActions() {
			int remaining = 4194304;
			while (true) {
				while (pendingActions.Count > 0) {
					if (--remaining == 0)
						throw new InvalidOperationException("Recursion limit reached.");

					var action = pendingActions[pendingActions.Count - 1];
					pendingActions.RemoveAt(pendingActions.Count - 1);
					action(context);
				}

				nodeRequests.b3IA();
				if (pendingActions.Count <= 0)
					break;
			}
		}

		/// <summary>
		/// Creates the per-key dictionary even when it then returns null. When a map exists but its
		/// owner fails graph.BSo8, all label and label-data maps of that owner are dropped under
		/// every key and null is returned. A missing map is created only for an owner that passes.
		/// </summary>
		private IDictionary<object, sxyv> GetLabelMap(object key, zxZu owner) {
			IDictionary<zxZu, IDictionary<object, sxyv>> mapsByOwner;
			if (!labelsByOwner.TryGetValue(key, out mapsByOwner)) {
				mapsByOwner = new Dictionary<zxZu, IDictionary<object, sxyv>>();
				labelsByOwner.Add(key, mapsByOwner);
			}

			IDictionary<object, sxyv> map;
			if (mapsByOwner.TryGetValue(owner, out map)) {
				if (graph.BSo8(owner))
					return map;

				RemoveLabelMaps(owner);
				return null;
			}

			if (!graph.BSo8(owner))
				return null;

			map = new Dictionary<object, sxyv>();
			mapsByOwner.Add(owner, map);
			return map;
		}

		/// <summary>
		/// Mirrors GetLabelMap for label data; a stale owner loses its maps in both structures.
		/// </summary>
		private IDictionary<object, object> GetLabelDataMap(object key, zxZu owner) {
			IDictionary<zxZu, IDictionary<object, object>> mapsByOwner;
			if (!labelDataByOwner.TryGetValue(key, out mapsByOwner)) {
				mapsByOwner = new Dictionary<zxZu, IDictionary<object, object>>();
				labelDataByOwner.Add(key, mapsByOwner);
			}

			IDictionary<object, object> map;
			if (mapsByOwner.TryGetValue(owner, out map)) {
				if (graph.BSo8(owner))
					return map;

				RemoveLabelMaps(owner);
				return null;
			}

			if (!graph.BSo8(owner))
				return null;

			map = new Dictionary<object, object>();
			mapsByOwner.Add(owner, map);
			return map;
		}

		/// <summary>
		/// Visits every key's dictionary, so its cost grows with the number of keys; per-key
		/// dictionaries left empty are kept.
		/// </summary>
		private void RemoveLabelMaps(zxZu owner) {
			foreach (var maps in labelsByOwner.Values)
				maps.Remove(owner);

			foreach (var maps in labelDataByOwner.Values)
				maps.Remove(owner);
		}

		/// <summary>
		/// The event raisers are protected virtual, so a subclass override that does not call the
		/// base method stops the event from firing.
		/// </summary>
		protected virtual void OnNodeCreated([Fxfb] INode node, [Fxfb] object dataItem) {
			NodeCreated?.Invoke(this, new s32Z<INode, object>(graph, node, dataItem));
		}

		protected virtual void OnNodeUpdated([Fxfb] INode node, [Fxfb] object dataItem) {
			NodeUpdated?.Invoke(this, new s32Z<INode, object>(graph, node, dataItem));
		}

		protected virtual void OnNodeRemoved([Fxfb] INode node, [Fxfb] object dataItem) {
			NodeRemoved?.Invoke(this, new s32Z<INode, object>(graph, node, dataItem));
		}

		protected virtual void OnEdgeCreated([Fxfb] txO9 edge, [Fxfb] object dataItem) {
			EdgeCreated?.Invoke(this, new s32Z<txO9, object>(graph, edge, dataItem));
		}

		protected virtual void OnEdgeUpdated([Fxfb] txO9 edge, [Fxfb] object dataItem) {
			EdgeUpdated?.Invoke(this, new s32Z<txO9, object>(graph, edge, dataItem));
		}

		protected virtual void OnEdgeRemoved([Fxfb] txO9 edge, [Fxfb] object dataItem) {
			EdgeRemoved?.Invoke(this, new s32Z<txO9, object>(graph, edge, dataItem));
		}

		/// <summary>
		/// The label raisers are reached only through the delegates handed to the context in the
		/// constructor.
		/// </summary>
		protected virtual void OnLabelAdded([Fxfb] sxyv label, [Fxfb] object dataItem) {
			LabelAdded?.Invoke(this, new s32Z<sxyv, object>(graph, label, dataItem));
		}

		protected virtual void OnLabelUpdated([Fxfb] sxyv label, [Fxfb] object dataItem) {
			LabelUpdated?.Invoke(this, new s32Z<sxyv, object>(graph, label, dataItem));
		}

		protected virtual void OnLabelRemoved([Fxfb] sxyv label, [Fxfb] object dataItem) {
			LabelRemoved?.Invoke(this, new s32Z<sxyv, object>(graph, label, dataItem));
		}

		#region Events
		public event EventHandler<s32Z<INode, object>> NodeCreated;

		public event EventHandler<s32Z<INode, object>> NodeUpdated;

		public event EventHandler<s32Z<INode, object>> NodeRemoved;

		public event EventHandler<s32Z<txO9, object>> EdgeCreated;

		public event EventHandler<s32Z<txO9, object>> EdgeUpdated;

		public event EventHandler<s32Z<txO9, object>> EdgeRemoved;

		public event EventHandler<s32Z<sxyv, object>> LabelAdded;

		public event EventHandler<s32Z<sxyv, object>> LabelUpdated;

		public event EventHandler<s32Z<sxyv, object>> LabelRemoved;
		#endregion Events
	}
}
