/*
 * Supplies graph nodes for items of one data type and connects them to related nodes through
 * edges. A node creator, an optional id provider and an optional parent id provider describe how
 * each item becomes a node. Each relation method adds one closure to a create list and one closure
 * to an update list, and the two closures share a fresh key object. J3Ic and v3Iw later run those
 * lists for a built or rebuilt node, so a relation takes effect only in passes that run after it
 * was registered. The closures resolve related nodes through the context, creating or reusing
 * them, and then create, reconnect or refresh the edges.
 */
namespace zxGs
{
	/// <summary>
	/// TDataItem is the item type this source turns into nodes. Related sources are further E3Nv
	/// instances with their own item types, so each relation can extend a chain of sources.
	/// </summary>
	public class E3Nv<TDataItem> : j3JF<TDataItem>
	{
		/// <summary>
		/// Used by CreateNodeIfMissing to build nodes, and handed to the context when this source
		/// is the related side. Its l3vt is what derived sources read as their defaults.
		/// </summary>
		private a3vl<TDataItem> nodeCreator;
		
		/// <summary>
		/// May be null. When this source is the related side, it is passed to J3vK.L3vf together
		/// with the items.
		/// </summary>
		private V3vy<TDataItem> idProvider;
		
		/// <summary>
		/// May be null. It is read through J3vK.j3v8 in J0U9 to get an item's parent id.
		/// </summary>
		private N3vZ<TDataItem, object> parentIdProvider;
		
		/// <summary>
		/// Closures run by J3Ic in the order they were added, one for each relation registration.
		/// </summary>
		private readonly System.Collections.Generic.List<System.Action<J37Y<f3Uj>, object, zaldaNia.Graph.INode, object>> createHandlers = new System.Collections.Generic.List<System.Action<J37Y<f3Uj>, object, zaldaNia.Graph.INode, object>>();
		
		/// <summary>
		/// Closures run by v3Iw. Each relation adds one here next to its create closure, and both
		/// use the same edge key.
		/// </summary>
		private readonly System.Collections.Generic.List<System.Action<J37Y<f3Uj>, object, zaldaNia.Graph.INode, object>> updateHandlers = new System.Collections.Generic.List<System.Action<J37Y<f3Uj>, object, zaldaNia.Graph.INode, object>>();
		
		/// <summary>
		/// The parent id provider starts out null; set P3Ij afterwards if nodes need parents.
		/// </summary>
		public E3Nv([Fxfb] a3vl<TDataItem> nodeCreator, [CanBeNull] V3vy<TDataItem> idProvider = default(V3vy<TDataItem>)) :
			base()
		{
			this.y3IM = nodeCreator;
			this.v3IR = idProvider;
		}
		
		[Fxfb]
		public a3vl<TDataItem> y3IM
		{
			get
			{
				return this.nodeCreator;
			}
			set
			{
				this.nodeCreator = value;
			}
		}
		
		[CanBeNull]
		public V3vy<TDataItem> v3IR
		{
			get
			{
				return this.idProvider;
			}
			set
			{
				this.idProvider = value;
			}
		}
		
		/// <summary>
		/// The explicit j3JF members forward to the public properties, so a replaced y3IM or v3IR
		/// is seen through the interface as well.
		/// </summary>
		a3vl<TDataItem> j3JF<TDataItem>.a()
		{
			return this.y3IM;
		}
		
		V3vy<TDataItem> j3JF<TDataItem>.b()
		{
			return this.v3IR;
		}
		
		/// <summary>
		/// In this class it is read only through J0U9. A value set here applies to parent lookups
		/// made after the change.
		/// </summary>
		[CanBeNull]
		public N3vZ<TDataItem, object> P3Ij
		{
			get
			{
				return this.parentIdProvider;
			}
			set
			{
				this.parentIdProvider = value;
			}
		}
		
		/// <summary>
		/// Successor relation built from ids alone. The item yields ids of nodes that no related
		/// source creates here, and each edge is built from this source's own item, running from
		/// this node to the node for the id.
		/// </summary>
		public void d3N2([Fxfb] N3vZ<TDataItem, System.Collections.Generic.IEnumerable<object>> successorIdsProvider, [Fxfb] o32C<TDataItem> edgeCreator)
		{
			this.J3Nh(successorIdsProvider, edgeCreator, true);
		}
		
		/// <summary>
		/// Each edge data item yields one edge and, through targetIdProvider, the id of its target.
		/// The edge creator receives the edge data rather than the source item.
		/// </summary>
		public void c3NH<TEdgeData>([Fxfb] N3vZ<TDataItem, System.Collections.Generic.IEnumerable<TEdgeData>> edgeDataProvider, [Fxfb] N3vZ<TEdgeData, object> targetIdProvider, [Fxfb] o32C<TEdgeData> edgeCreator)
		{
			this.z3NY<TEdgeData>(edgeDataProvider, targetIdProvider, edgeCreator, true);
		}
		
		/// <summary>
		/// Successor items come from the item and become nodes of successorNodesSource, which are
		/// created if missing. The edge data is this source's item.
		/// </summary>
		public void X3NJ<TSuccessor>([Fxfb] N3vZ<TDataItem, System.Collections.Generic.IEnumerable<TSuccessor>> successorsProvider, [Fxfb] E3Nv<TSuccessor> successorNodesSource, [Fxfb] o32C<TDataItem> edgeCreator)
		{
			this.c3Nn<TSuccessor>(successorsProvider, successorNodesSource, edgeCreator, true);
		}
		
		/// <summary>
		/// Edge data items yield targets through targetDataProvider. Targets become nodes of
		/// targetNodesSource, and each edge gets its own edge data item.
		/// </summary>
		public void r3N1<TEdgeData, TTarget>([Fxfb] N3vZ<TDataItem, System.Collections.Generic.IEnumerable<TEdgeData>> edgeDataProvider, [Fxfb] N3vZ<TEdgeData, TTarget> targetDataProvider, [Fxfb] E3Nv<TTarget> targetNodesSource, [Fxfb] o32C<TEdgeData> edgeCreator)
		{
			this.F3NF<TEdgeData, TTarget>(edgeDataProvider, targetDataProvider, targetNodesSource, edgeCreator, true);
		}
		
		/// <summary>
		/// Works like X3NJ but builds and returns a new successor source. Its creator's l3vt
		/// delegate reads this source's l3vt each time it is called, so later changes here are seen
		/// there.
		/// </summary>
		[Fxfb]
		public E3Nv<TSuccessor> R3Nk<TSuccessor>([Fxfb] N3vZ<TDataItem, System.Collections.Generic.IEnumerable<TSuccessor>> successorsProvider, [Fxfb] o32C<TDataItem> edgeCreator, [CanBeNull] V3vy<TSuccessor> idProvider = default(V3vy<TSuccessor>))
		{
			E3Nv<TSuccessor> nodesSource = new E3Nv<TSuccessor>(new a3vl<TSuccessor>() { l3vt = new v3Iy(new System.Func<n3E7>(this.GetSuccessorNodeDefaults<TSuccessor>)) }, idProvider);
			this.X3NJ<TSuccessor>(successorsProvider, nodesSource, edgeCreator);
			return nodesSource;
		}
		
		/// <summary>
		/// Works like r3N1, but with a new target source that is returned for further
		/// configuration. Its node defaults are read from this source's creator.
		/// </summary>
		[Fxfb]
		public E3Nv<TTarget> h3NA<TEdgeData, TTarget>([Fxfb] N3vZ<TDataItem, System.Collections.Generic.IEnumerable<TEdgeData>> edgeDataProvider, [Fxfb] N3vZ<TEdgeData, TTarget> targetDataProvider, [Fxfb] o32C<TEdgeData> edgeCreator, [CanBeNull] V3vy<TTarget> targetIdProvider = default(V3vy<TTarget>))
		{
			E3Nv<TTarget> nodesSource = new E3Nv<TTarget>(new a3vl<TTarget>() { l3vt = new v3Iy(new System.Func<n3E7>(this.GetTargetNodeDefaults<TEdgeData, TTarget>)) }, targetIdProvider);
			this.F3NF<TEdgeData, TTarget>(edgeDataProvider, targetDataProvider, nodesSource, edgeCreator, true);
			return nodesSource;
		}
		
		/// <summary>
		/// Predecessor counterpart of d3N2: the lookup is the same, but edges run from the id's
		/// node into this node.
		/// </summary>
		public void t3NT([Fxfb] N3vZ<TDataItem, System.Collections.Generic.IEnumerable<object>> predecessorIdsProvider, [Fxfb] o32C<TDataItem> edgeCreator)
		{
			this.J3Nh(predecessorIdsProvider, edgeCreator, false);
		}
		
		/// <summary>
		/// Predecessor counterpart of c3NH. Here sourceIdProvider gives the id of each edge's
		/// source node.
		/// </summary>
		public void q3Np<TEdgeData>([Fxfb] N3vZ<TDataItem, System.Collections.Generic.IEnumerable<TEdgeData>> edgeDataProvider, [Fxfb] N3vZ<TEdgeData, object> sourceIdProvider, [Fxfb] o32C<TEdgeData> edgeCreator)
		{
			this.z3NY<TEdgeData>(edgeDataProvider, sourceIdProvider, edgeCreator, false);
		}
		
		/// <summary>
		/// Predecessor counterpart of X3NJ: edges point from each predecessor node to this node.
		/// </summary>
		public void o3NX<TPredecessor>([Fxfb] N3vZ<TDataItem, System.Collections.Generic.IEnumerable<TPredecessor>> predecessorsProvider, [Fxfb] E3Nv<TPredecessor> predecessorNodesSource, [Fxfb] o32C<TDataItem> edgeCreator)
		{
			this.c3Nn<TPredecessor>(predecessorsProvider, predecessorNodesSource, edgeCreator, false);
		}
		
		/// <summary>
		/// Predecessor counterpart of r3N1, with edges entering this node.
		/// </summary>
		public void y3ND<TEdgeData, TSource>([Fxfb] N3vZ<TDataItem, System.Collections.Generic.IEnumerable<TEdgeData>> edgeDataProvider, [Fxfb] N3vZ<TEdgeData, TSource> sourceDataProvider, [Fxfb] E3Nv<TSource> sourceNodesSource, [Fxfb] o32C<TEdgeData> edgeCreator)
		{
			this.F3NF<TEdgeData, TSource>(edgeDataProvider, sourceDataProvider, sourceNodesSource, edgeCreator, false);
		}
		
		/// <summary>
		/// Predecessor counterpart of R3Nk, returning the new source.
		/// </summary>
		[Fxfb]
		public E3Nv<TPredecessor> v3Nm<TPredecessor>([Fxfb] N3vZ<TDataItem, System.Collections.Generic.IEnumerable<TPredecessor>> predecessorsProvider, [Fxfb] o32C<TDataItem> edgeCreator, [CanBeNull] V3vy<TPredecessor> idProvider = default(V3vy<TPredecessor>))
		{
			E3Nv<TPredecessor> nodesSource = new E3Nv<TPredecessor>(new a3vl<TPredecessor>() { l3vt = new v3Iy(new System.Func<n3E7>(this.GetPredecessorNodeDefaults<TPredecessor>)) }, idProvider);
			this.o3NX<TPredecessor>(predecessorsProvider, nodesSource, edgeCreator);
			return nodesSource;
		}
		
		/// <summary>
		/// Predecessor counterpart of h3NA, returning the new source.
		/// </summary>
		[Fxfb]
		public E3Nv<TSource> H3Ns<TEdgeData, TSource>([Fxfb] N3vZ<TDataItem, System.Collections.Generic.IEnumerable<TEdgeData>> edgeDataProvider, [Fxfb] N3vZ<TEdgeData, TSource> sourceDataProvider, [Fxfb] o32C<TEdgeData> edgeCreator, [CanBeNull] V3vy<TSource> sourceIdProvider = default(V3vy<TSource>))
		{
			E3Nv<TSource> nodesSource = new E3Nv<TSource>(new a3vl<TSource>() { l3vt = new v3Iy(new System.Func<n3E7>(this.GetSourceNodeDefaults<TEdgeData, TSource>)) }, sourceIdProvider);
			this.F3NF<TEdgeData, TSource>(edgeDataProvider, sourceDataProvider, nodesSource, edgeCreator, false);
			return nodesSource;
		}
		
		/// <summary>
		/// Registers a relation whose related items are themselves the related data. The
		/// related-data selector is identity, and the edge data is always this source's dataItem.
		/// The fresh edgeKey keeps edges of this relation apart from other relations between the
		/// same pair of nodes: two registrations linking A to B give keys (A, B, k1) and (A, B,
		/// k2).
		/// </summary>
		internal void c3Nn<TRelated>([Fxfb] N3vZ<TDataItem, System.Collections.Generic.IEnumerable<TRelated>> relatedProvider, [Fxfb] E3Nv<TRelated> relatedNodesSource, [Fxfb] o32C<TDataItem> edgeCreator, bool isSuccessor)
		{
			object edgeKey = new object();
			this.createHandlers.Add(delegate(J37Y<f3Uj> context, object id, zaldaNia.Graph.INode node, object item)
			{
			    // Handlers receive the item as object, and it must be a TDataItem or this cast
			    // throws.
			    TDataItem dataItem = (TDataItem)item;
			    this.CreateRelatedNodes<TRelated, TDataItem, TRelated>(relatedProvider.Invoke(dataItem), (TRelated related) => related, (TRelated related) => dataItem, relatedNodesSource, context, id, node, edgeCreator, isSuccessor, edgeKey);
			});
			this.updateHandlers.Add(delegate(J37Y<f3Uj> context, object id, zaldaNia.Graph.INode node, object item)
			{
			    TDataItem dataItem = (TDataItem)item;
			    this.UpdateRelatedNodes<TRelated, TDataItem, TRelated>(relatedProvider.Invoke(dataItem), (TRelated related) => related, (TRelated related) => dataItem, relatedNodesSource, context, id, node, edgeCreator, isSuccessor, edgeKey);
			});
		}
		
		/// <summary>
		/// Registers a relation over edge data. Each edge data item is its own edge data, and
		/// relatedDataProvider maps it to the related item.
		/// </summary>
		internal void F3NF<TEdgeData, TRelated>([Fxfb] N3vZ<TDataItem, System.Collections.Generic.IEnumerable<TEdgeData>> edgeDataProvider, [Fxfb] N3vZ<TEdgeData, TRelated> relatedDataProvider, [Fxfb] E3Nv<TRelated> relatedNodesSource, [Fxfb] o32C<TEdgeData> edgeCreator, bool isSuccessor)
		{
			var edgeKey = new object();
			this.createHandlers.Add(delegate(J37Y<f3Uj> context, object id, zaldaNia.Graph.INode node, object item)
			{
			    var dataItem = (TDataItem)item;
			    this.CreateRelatedNodes<TEdgeData, TEdgeData, TRelated>(edgeDataProvider.Invoke(dataItem), relatedDataProvider, (TEdgeData edgeData) => edgeData, relatedNodesSource, context, id, node, edgeCreator, isSuccessor, edgeKey);
			});
			this.updateHandlers.Add(delegate(J37Y<f3Uj> context, object id, zaldaNia.Graph.INode node, object item)
			{
			    var dataItem = (TDataItem)item;
			    this.UpdateRelatedNodes<TEdgeData, TEdgeData, TRelated>(edgeDataProvider.Invoke(dataItem), relatedDataProvider, (TEdgeData edgeData) => edgeData, relatedNodesSource, context, id, node, edgeCreator, isSuccessor, edgeKey);
			});
		}
		
		/// <summary>
		/// Registers an id-only relation. The item yields related ids and the edge data is always
		/// this source's item. No related source is involved, so no related nodes are created here.
		/// </summary>
		internal void J3Nh([Fxfb] N3vZ<TDataItem, System.Collections.Generic.IEnumerable<object>> relatedIdsProvider, [Fxfb] o32C<TDataItem> edgeCreator, bool isSuccessor)
		{
			object edgeKey = new object();
			this.createHandlers.Add(delegate(J37Y<f3Uj> context, object id, zaldaNia.Graph.INode node, object item)
			{
			    var dataItem = (TDataItem)item;
			    this.CreateEdgesById<object, TDataItem>(relatedIdsProvider.Invoke(dataItem), (object relatedId) => relatedId, (object relatedId) => dataItem, context, id, node, edgeCreator, isSuccessor, edgeKey);
			});
			this.updateHandlers.Add(delegate(J37Y<f3Uj> context, object id, zaldaNia.Graph.INode node, object item)
			{
			    var dataItem = (TDataItem)item;
			    this.UpdateEdgesById<object, TDataItem>(relatedIdsProvider.Invoke(dataItem), (object relatedId) => relatedId, (object relatedId) => dataItem, context, id, node, edgeCreator, isSuccessor, edgeKey);
			});
		}
		
		/// <summary>
		/// Registers an id relation over edge data. relatedIdProvider maps each edge data item to
		/// an id, and the same item feeds the edge creator.
		/// </summary>
		internal void z3NY<TEdgeData>([Fxfb] N3vZ<TDataItem, System.Collections.Generic.IEnumerable<TEdgeData>> edgeDataProvider, [Fxfb] N3vZ<TEdgeData, object> relatedIdProvider, [Fxfb] o32C<TEdgeData> edgeCreator, bool isSuccessor)
		{
			var edgeKey = new object();
			this.createHandlers.Add(delegate(J37Y<f3Uj> context, object id, zaldaNia.Graph.INode node, object item)
			{
			    var dataItem = (TDataItem)item;
			    this.CreateEdgesById<TEdgeData, TEdgeData>(edgeDataProvider.Invoke(dataItem), relatedIdProvider, (TEdgeData edgeData) => edgeData, context, id, node, edgeCreator, isSuccessor, edgeKey);
			});
			this.updateHandlers.Add(delegate(J37Y<f3Uj> context, object id, zaldaNia.Graph.INode node, object item)
			{
			    var dataItem = (TDataItem)item;
			    this.UpdateEdgesById<TEdgeData, TEdgeData>(edgeDataProvider.Invoke(dataItem), relatedIdProvider, (TEdgeData edgeData) => edgeData, context, id, node, edgeCreator, isSuccessor, edgeKey);
			});
		}
		
		/// <summary>
		/// Resolves one item to a node. If a node already exists for the id, it goes to onExisting.
		/// Otherwise, when there is no parent id or the parent node is already given, the node is
		/// created now. When there is a parent id but no parent node, context.j() receives the id,
		/// the parent id and a callback that creates the node under the node it is passed.
		/// </summary>
		internal void L3Nt<TContext>(J37Y<TContext> context, TDataItem dataItem, object id, object parentId, zaldaNia.Graph.INode parentNode, System.Action<object, zaldaNia.Graph.INode, object> onCreated, System.Action<object, zaldaNia.Graph.INode, object> onExisting)
		{
			zaldaNia.Graph.INode iNode = context.f().Invoke(id);
			if (iNode == null)
			{
			    if (parentId == null || parentNode != null)
			    {
			        this.CreateNodeIfMissing<TContext>(context, dataItem, id, parentNode, onCreated, onExisting);
			        return;
			    }
			    context.j().Invoke(id, parentId, (zaldaNia.Graph.INode node) => this.CreateNodeIfMissing<TContext>(context, dataItem, id, node, onCreated, onExisting));
			}
			else
			{
			    onExisting(id, iNode, dataItem);
			}
		}
		
		/// <summary>
		/// Checks the id again, because a node for the same id may have appeared between the
		/// caller's check and the callback run. In that case the existing node goes to onExisting
		/// and no second node is made.
		/// </summary>
		private void CreateNodeIfMissing<TContext>(J37Y<TContext> context, TDataItem dataItem, object id, zaldaNia.Graph.INode parentNode, System.Action<object, zaldaNia.Graph.INode, object> onCreated, System.Action<object, zaldaNia.Graph.INode, object> onExisting)
		{
			zaldaNia.Graph.INode iNode = context.f().Invoke(id);
			if (iNode == null)
			{
			    // Creates the node in the graph from context.e(), under parentNode (null for
			    // none), from this source's item.
			    iNode = this.y3IM.ASoV(context.e(), parentNode, dataItem);
			    onCreated(id, iNode, dataItem);
			}
			else
			{
			    onExisting(id, iNode, dataItem);
			}
		}
		
		/// <summary>
		/// Builds related nodes and edges for a freshly created node. Null items mean this item has
		/// no relation, and nothing happens. Before the loop, the related source's creator and the
		/// edge creator are handed to the context and prepared with it.
		/// </summary>
		private void CreateRelatedNodes<TItem, TEdgeData, TRelated>([CanBeNull] System.Collections.Generic.IEnumerable<TItem> items, [Fxfb] N3vZ<TItem, TRelated> relatedDataProvider, [Fxfb] N3vZ<TItem, TEdgeData> edgeDataProvider, [Fxfb] E3Nv<TRelated> relatedNodesSource, [Fxfb] J37Y<f3Uj> context, [Fxfb] object ownId, [Fxfb] zaldaNia.Graph.INode ownNode, [Fxfb] o32C<TEdgeData> edgeCreator, bool isSuccessor, object edgeKey)
		{
			if (items == null)
			{
			    return;
			}
			ox6I graph = context.e();
			context.h37t<TRelated>(relatedNodesSource.y3IM);
			context.b37u<TEdgeData>(edgeCreator);
			relatedNodesSource.y3IM.Q3vr<f3Uj>(context);
			edgeCreator.V32q<f3Uj>(context);
			// Obtained once per call. It runs only for related nodes created here, not for nodes
			// that already existed.
			System.Action<object, zaldaNia.Graph.INode, object> nodeCreatedHandler = context.a().f3U4<TRelated>(relatedNodesSource);
			foreach (var entry in J3vK.L3vf<TItem, TRelated, TEdgeData>(items, relatedDataProvider, edgeDataProvider, relatedNodesSource.v3IR))
			{
			    object relatedId = entry.Item1;
			    TRelated relatedData = entry.Item2;
			    TEdgeData edgeData = entry.Item3;
			    // The parent id comes from the related source. If the parent node is not found
			    // yet, parentNode stays null, which sends L3Nt through context.j().
			    object parentId = relatedNodesSource.J0U9(relatedData);
			    zaldaNia.Graph.INode parentNode = null;
			    if (parentId != null)
			    {
			        parentNode = context.f().Invoke(parentId);
			    }
			    // isSuccessor picks the direction: true gives an edge from this node to the
			    // related node, false the reverse. The edge is reported under (ownId, relatedId,
			    // edgeKey).
			    System.Action<object, zaldaNia.Graph.INode, object> createEdge = delegate(object id, zaldaNia.Graph.INode relatedNode, object data)
			    {
			        txO9 edge = isSuccessor
			            ? edgeCreator.lSog(graph, ownNode, relatedNode, edgeData)
			            : edgeCreator.lSog(graph, relatedNode, ownNode, edgeData);
			        context.k().Invoke(new System.Tuple<object, object, object>(ownId, id, edgeKey), edge, edgeData);
			    };
			    // A new related node first gets the related source's created handler and then the
			    // edge. An existing node gets only the edge, so a related item shared by two items
			    // ends up as one node with two edges.
			    relatedNodesSource.L3Nt<f3Uj>(
			        context,
			        relatedData,
			        relatedId,
			        parentId,
			        parentNode,
			        delegate(object id, zaldaNia.Graph.INode relatedNode, object data)
			        {
			            nodeCreatedHandler(id, relatedNode, data);
			            createEdge(id, relatedNode, data);
			        },
			        createEdge);
			}
		}
		
		/// <summary>
		/// Edge-only variant of CreateRelatedNodes: related nodes are only looked up here, never
		/// created.
		/// </summary>
		private void CreateEdgesById<TItem, TEdgeData>([CanBeNull] System.Collections.Generic.IEnumerable<TItem> items, [Fxfb] N3vZ<TItem, object> idProvider, [Fxfb] N3vZ<TItem, TEdgeData> edgeDataProvider, [Fxfb] J37Y<f3Uj> context, [Fxfb] object ownId, [Fxfb] zaldaNia.Graph.INode ownNode, [Fxfb] o32C<TEdgeData> edgeCreator, bool isSuccessor, object edgeKey)
		{
			if (items == null)
			{
			    return;
			}
			ox6I graph = context.e();
			context.b37u<TEdgeData>(edgeCreator);
			edgeCreator.V32q<f3Uj>(context);
			// A null id provider is passed, so ids come from idProvider through the item selector.
			foreach (var entry in J3vK.L3vf<TItem, object, TEdgeData>(items, idProvider, edgeDataProvider, null))
			{
			    object relatedId = entry.Item1;
			    TEdgeData edgeData = entry.Item3;
			    System.Action<object, zaldaNia.Graph.INode> createEdge = delegate(object id, zaldaNia.Graph.INode relatedNode)
			    {
			        txO9 edge = isSuccessor
			            ? edgeCreator.lSog(graph, ownNode, relatedNode, edgeData)
			            : edgeCreator.lSog(graph, relatedNode, ownNode, edgeData);
			        context.k().Invoke(new System.Tuple<object, object, object>(ownId, id, edgeKey), edge, edgeData);
			    };
			    // A node that is already present gets its edge at once. Otherwise context.j()
			    // receives relatedId for both id arguments and a callback that builds the edge
			    // with the node it is passed.
			    zaldaNia.Graph.INode iNode = context.f().Invoke(relatedId);
			    if (iNode == null)
			    {
			        context.j().Invoke(relatedId, relatedId, (zaldaNia.Graph.INode node) => createEdge(relatedId, node));
			    }
			    else
			    {
			        createEdge(relatedId, iNode);
			    }
			}
		}
		
		/// <summary>
		/// Counterpart of CreateRelatedNodes for a rebuild pass. Related nodes may be created or
		/// reused, and existing edges are kept and adjusted. New edges are reported through n() and
		/// refreshed edges through l().
		/// </summary>
		private void UpdateRelatedNodes<TItem, TEdgeData, TRelated>([Fxfb] System.Collections.Generic.IEnumerable<TItem> items, [Fxfb] N3vZ<TItem, TRelated> relatedDataProvider, [Fxfb] N3vZ<TItem, TEdgeData> edgeDataProvider, [Fxfb] E3Nv<TRelated> relatedNodesSource, [Fxfb] J37Y<f3Uj> context, [Fxfb] object ownId, [Fxfb] zaldaNia.Graph.INode ownNode, [Fxfb] o32C<TEdgeData> edgeCreator, bool isSuccessor, object edgeKey)
		{
			if (items == null)
			{
			    return;
			}
			ox6I graph = context.e();
			context.h37t<TRelated>(relatedNodesSource.y3IM);
			context.b37u<TEdgeData>(edgeCreator);
			relatedNodesSource.y3IM.Q3vr<f3Uj>(context);
			edgeCreator.V32q<f3Uj>(context);
			System.Action<object, zaldaNia.Graph.INode, object> nodeCreatedHandler = context.a().H3U9<TRelated>(relatedNodesSource);
			System.Action<object, zaldaNia.Graph.INode, object> nodeUpdatedHandler = context.a().V3UQ<TRelated>(relatedNodesSource);
			foreach (var entry in J3vK.L3vf<TItem, TRelated, TEdgeData>(items, relatedDataProvider, edgeDataProvider, relatedNodesSource.v3IR))
			{
			    object relatedId = entry.Item1;
			    TRelated relatedData = entry.Item2;
			    TEdgeData edgeData = entry.Item3;
			    // Looked up before the delegates are built. y31P receives this value rather than
			    // repeating the lookup.
			    zaldaNia.Graph.INode existingNode = context.f().Invoke(relatedId);
			    object parentId = relatedNodesSource.J0U9(relatedData);
			    zaldaNia.Graph.INode parentNode = null;
			    // Unlike the create pass, the parent node is taken only when context.h() returns
			    // true for the parent id. Otherwise parentNode stays null and the item goes
			    // through context.j().
			    if (parentId != null && context.h().Invoke(parentId))
			    {
			        parentNode = context.f().Invoke(parentId);
			    }
			    System.Action<object, zaldaNia.Graph.INode, object> onCreated = delegate(object id, zaldaNia.Graph.INode relatedNode, object data)
			    {
			        nodeCreatedHandler(id, relatedNode, data);
			        txO9 edge = isSuccessor
			            ? edgeCreator.lSog(graph, ownNode, relatedNode, edgeData)
			            : edgeCreator.lSog(graph, relatedNode, ownNode, edgeData);
			        context.n().Invoke(new System.Tuple<object, object, object>(ownId, id, edgeKey), edge, edgeData);
			    };
			    // Handles a related item that already has a node. It returns at once when
			    // context.i() is true for the key, so a pair handled once is not handled again. It
			    // calls the updated handler only when context.h() is false for the related id.
			    System.Action<object, zaldaNia.Graph.INode, object> onExisting = delegate(object id, zaldaNia.Graph.INode relatedNode, object data)
			    {
			        var key = new System.Tuple<object, object, object>(ownId, id, edgeKey);
			        if (context.i().Invoke(key))
			        {
			            return;
			        }
			        if (!context.h().Invoke(id))
			        {
			            nodeUpdatedHandler(id, relatedNode, data);
			        }
			        // No edge is recorded under this key, so a new edge is made and reported as
			        // new.
			        txO9 edge = context.g().Invoke(key);
			        if (edge == null)
			        {
			            edge = isSuccessor
			                ? edgeCreator.lSog(graph, ownNode, relatedNode, edgeData)
			                : edgeCreator.lSog(graph, relatedNode, ownNode, edgeData);
			            context.n().Invoke(key, edge, edgeData);
			            return;
			        }
			        // Each current port is kept if its owner is still the intended node; otherwise
			        // r0of makes a new port on that node, and x0ln runs only if a port changed.
			        // Example: for a successor edge A→B, if B's id now yields node B2, the source
			        // port is kept and a new target port is made on B2.
			        zaldaNia.Graph.INode sourceNode = isSuccessor ? ownNode : relatedNode;
			        zaldaNia.Graph.INode targetNode = isSuccessor ? relatedNode : ownNode;
			        YxZ2 sourcePort = (object)edge.SourcePort.Owner != sourceNode ? graph.r0of(sourceNode, null, null, null) : edge.SourcePort;
			        YxZ2 targetPort = (object)edge.TargetPort.Owner != targetNode ? graph.r0of(targetNode, null, null, null) : edge.TargetPort;
			        if ((object)edge.SourcePort != sourcePort || (object)edge.TargetPort != targetPort)
			        {
			            graph.x0ln(edge, sourcePort, targetPort);
			        }
			        // Edge data is applied to the kept edge in every case, and the edge is then
			        // reported as refreshed.
			        edgeCreator.s0UX(graph, edge, edgeData);
			        context.l().Invoke(key, edge, edgeData);
			    };
			    // Uses the same parent rule as L3Nt. With an unresolved parent, O3Jh.y31P runs
			    // from the callback with the node that context.j() passes in, still using the
			    // existingNode captured above.
			    if (parentId == null || parentNode != null)
			    {
			        O3Jh<TRelated>.y31P<f3Uj>(relatedNodesSource, context, onCreated, onExisting, existingNode, parentNode, relatedData, relatedId);
			    }
			    else
			    {
			        context.j().Invoke(relatedId, parentId, delegate(zaldaNia.Graph.INode createdParent)
			        {
			            O3Jh<TRelated>.y31P<f3Uj>(relatedNodesSource, context, onCreated, onExisting, existingNode, createdParent, relatedData, relatedId);
			        });
			    }
			}
		}
		
		/// <summary>
		/// Id-only counterpart of UpdateRelatedNodes. It never creates nodes, and for each key it
		/// reuses, reconnects or creates the edge.
		/// </summary>
		private void UpdateEdgesById<TItem, TEdgeData>([CanBeNull] System.Collections.Generic.IEnumerable<TItem> items, [Fxfb] N3vZ<TItem, object> idProvider, [Fxfb] N3vZ<TItem, TEdgeData> edgeDataProvider, [Fxfb] J37Y<f3Uj> context, [Fxfb] object ownId, [Fxfb] zaldaNia.Graph.INode ownNode, [Fxfb] o32C<TEdgeData> edgeCreator, bool isSuccessor, object edgeKey)
		{
			if (items == null)
			{
			    return;
			}
			ox6I graph = context.e();
			context.b37u<TEdgeData>(edgeCreator);
			edgeCreator.V32q<f3Uj>(context);
			foreach (var entry in J3vK.L3vf<TItem, object, TEdgeData>(items, idProvider, edgeDataProvider, null))
			{
			    object relatedId = entry.Item1;
			    TEdgeData edgeData = entry.Item3;
			    System.Action<object, zaldaNia.Graph.INode> updateEdge = delegate(object id, zaldaNia.Graph.INode relatedNode)
			    {
			        var key = new System.Tuple<object, object, object>(ownId, id, edgeKey);
			        txO9 edge = context.g().Invoke(key);
			        if (edge == null)
			        {
			            edge = isSuccessor
			                ? edgeCreator.lSog(graph, ownNode, relatedNode, edgeData)
			                : edgeCreator.lSog(graph, relatedNode, ownNode, edgeData);
			            context.n().Invoke(key, edge, edgeData);
			            return;
			        }
			        zaldaNia.Graph.INode sourceNode = isSuccessor ? ownNode : relatedNode;
			        zaldaNia.Graph.INode targetNode = isSuccessor ? relatedNode : ownNode;
			        YxZ2 sourcePort = (object)edge.SourcePort.Owner != sourceNode ? graph.r0of(sourceNode, null, null, null) : edge.SourcePort;
			        YxZ2 targetPort = (object)edge.TargetPort.Owner != targetNode ? graph.r0of(targetNode, null, null, null) : edge.TargetPort;
			        if ((object)edge.SourcePort != sourcePort || (object)edge.TargetPort != targetPort)
			        {
			            graph.x0ln(edge, sourcePort, targetPort);
			        }
			        edgeCreator.s0UX(graph, edge, edgeData);
			        context.l().Invoke(key, edge, edgeData);
			    };
			    // The edge is handled at once only when context.h() is true and a node exists for
			    // the id. Otherwise it goes through context.j() with relatedId as both id
			    // arguments.
			    bool isKnown = context.h().Invoke(relatedId);
			    zaldaNia.Graph.INode iNode = context.f().Invoke(relatedId);
			    if (isKnown && iNode != null)
			    {
			        updateEdge(relatedId, iNode);
			    }
			    else
			    {
			        context.j().Invoke(relatedId, relatedId, (zaldaNia.Graph.INode node) => updateEdge(relatedId, node));
			    }
			}
		}
		
		/// <summary>
		/// Runs every create closure for a node that was just created, in registration order. A
		/// closure that throws stops the ones after it.
		/// </summary>
		internal void J3Ic([Fxfb] J37Y<f3Uj> context, object id, [Fxfb] zaldaNia.Graph.INode node, [Fxfb] object dataItem)
		{
			System.Collections.Generic.List<System.Action<J37Y<f3Uj>, object, zaldaNia.Graph.INode, object>>.Enumerator enumerator = this.createHandlers.GetEnumerator();
			
			using (enumerator)
			{
			    while (enumerator.MoveNext())
			    {
			        var action = enumerator.Current;
			        action.Invoke(context, id, node, dataItem);
			    }
			}
		}
		
		/// <summary>
		/// Runs every update closure for a node in a rebuild pass, in registration order. A closure
		/// that throws stops the ones after it.
		/// </summary>
		internal void v3Iw([Fxfb] J37Y<f3Uj> context, object id, [Fxfb] zaldaNia.Graph.INode node, [Fxfb] object dataItem)
		{
			System.Collections.Generic.List<System.Action<J37Y<f3Uj>, object, zaldaNia.Graph.INode, object>>.Enumerator enumerator = this.updateHandlers.GetEnumerator();
			
			using (enumerator)
			{
			    while (enumerator.MoveNext())
			    {
			        var action = enumerator.Current;
			        action.Invoke(context, id, node, dataItem);
			    }
			}
		}
		
		/// <summary>
		/// Gives the parent id for an item from P3Ij through J3vK.j3v8. A null result makes the
		/// helpers here create the node without a parent lookup. Subclasses may override this.
		/// </summary>
		[CanBeNull]
		protected virtual object J0U9([Fxfb] TDataItem dataItem)
		{
			return J3vK.j3v8<TDataItem, object>(this.P3Ij, dataItem);
		}
		
		object j3JF<TDataItem>.a([Fxfb] TDataItem dataItem)
		{
			return this.J0U9(dataItem);
		}
		
		/// <summary>
		/// Passes the initial build of a set of items to O3Jh.Q3Jt; onExisting may be left out.
		/// </summary>
		internal void A3Ix<TContext>(J37Y<TContext> context, System.Collections.Generic.IEnumerable<TDataItem> dataItems, System.Action<object, zaldaNia.Graph.INode, object> onCreated, System.Action<object, zaldaNia.Graph.INode, object> onExisting = default(System.Action<object, zaldaNia.Graph.INode, object>))
		{
			O3Jh<TDataItem>.Q3Jt<TContext>(this, context, dataItems, onCreated, onExisting);
		}
		
		/// <summary>
		/// Passes a rebuild of a set of items to O3Jh.W31W; here both callbacks must be supplied.
		/// </summary>
		internal void p3I3<TContext>(J37Y<TContext> context, System.Collections.Generic.IEnumerable<TDataItem> dataItems, System.Action<object, zaldaNia.Graph.INode, object> onCreated, System.Action<object, zaldaNia.Graph.INode, object> onExisting)
		{
			O3Jh<TDataItem>.W31W<TContext>(this, context, dataItems, onCreated, onExisting);
		}
		
		/// <summary>
		/// Returns the creator's current l3vt at the moment of the call, and the type parameters
		/// play no part in the result.
		/// </summary>
		private n3E7 GetSuccessorNodeDefaults<TSuccessor>()
		{
			return this.y3IM.l3vt;
		}
		
		/// <summary>
		/// Same result as GetSuccessorNodeDefaults, used for target sources.
		/// </summary>
		private n3E7 GetTargetNodeDefaults<TEdgeData, TTarget>()
		{
			return this.y3IM.l3vt;
		}
		
		/// <summary>
		/// Same result as GetSuccessorNodeDefaults, used for predecessor sources.
		/// </summary>
		private n3E7 GetPredecessorNodeDefaults<TPredecessor>()
		{
			return this.y3IM.l3vt;
		}
		
		/// <summary>
		/// Same result as GetSuccessorNodeDefaults, used for source-side sources.
		/// </summary>
		private n3E7 GetSourceNodeDefaults<TEdgeData, TSource>()
		{
			return this.y3IM.l3vt;
		}
	}
}
