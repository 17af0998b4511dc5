using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout
{
	/// <summary>
	/// Layout graph implementation that wraps an arbitrary graph structure together with its layout.
	/// </summary>
	public class LayoutGraphAdapter : LayoutGraph 
	{
		private INodeMap nodeLayout;
		private IEdgeMap edgeLayout;
		private INodeMap nodeLabelLayouts;
		private IEdgeMap edgeLabelLayouts;
		private DataMap nodeLabelOwner;
		private DataMap edgeLabelOwner;
		private INodeMap nodeToOriginal;
		private DataMap nodeLabelToOriginal;
		private IEdgeMap edgeToOriginal;
		private DataMap edgeLabelToOriginal;
		private DataMap originalToCopy;
		private IDataProviderHost origGraph;
		private ILayoutDataProvider origLayout;
		private static readonly object nodeMapType;
		private static readonly object edgeMapType;

		/// <summary>
		/// Creates a throwaway graph only to learn the concrete runtime types of plain node and
		/// edge maps; the maps are disposed again right away.
		/// </summary>
		static LayoutGraphAdapter() {
			var g = new Graph();

			var nodeMap = g.CreateNodeMap();
			nodeMapType = nodeMap.GetType();
			g.DisposeNodeMap(nodeMap);

			var edgeMap = g.CreateEdgeMap();
			edgeMapType = edgeMap.GetType();
			g.DisposeEdgeMap(edgeMap);
		}

		/// <summary>
		/// Wraps the given layout graph instance.
		/// </summary>
		/// <remarks>
		/// The instance returned by <see cref="OriginalLayout"/>
		/// will properly access layout data stored within the given graph.
		/// </remarks>
		/// <param name="graph">the graph instance to wrap with a layout graph instance</param>
		public LayoutGraphAdapter(LayoutGraph graph)
			: this(graph, graph)
		{
		}
		
		/// <summary>
		/// Wraps the given graph and its layout inside a <see cref="LayoutGraphAdapter"/> instance.
		/// </summary>
		/// <remarks>
		/// The instance returned by <see cref="OriginalLayout"/>
		/// will properly access layout data stored within the wrapped layout.
		/// </remarks>
		/// <param name="graph">the graph instance to wrap with a layout graph instance</param>
		/// <param name="layout">the corresponding layout instance for the given graph</param>
		public LayoutGraphAdapter(IDataProviderHost graph, ILayoutDataProvider layout)
		{
			nodeLabelOwner = new HashMapping();
			edgeLabelOwner = new HashMapping();
			this.origGraph = graph;
			origLayout = layout;
			// The maps must exist before CopyNodes and CopyEdges run, because copying fills them.
			nodeLayout = CreateNodeMap();
			nodeLabelLayouts = CreateNodeMap();
			edgeLayout = CreateEdgeMap();
			edgeLabelLayouts = CreateEdgeMap();
			nodeToOriginal = CreateNodeMap();
			edgeToOriginal = CreateEdgeMap();
			edgeLabelToOriginal = new HashMapping();
			nodeLabelToOriginal = new HashMapping();
			originalToCopy = new HashMapping();
			// Nodes are copied before edges because CreateEdge looks up the copies of the source
			// and target nodes in originalToCopy.
			CopyNodes(graph);
			CopyEdges(graph);
			// Registered after copying, so the wrappers can map each copied item to its original.
			RegisterDataProviders(graph);

			var origNodeData = graph.GetDataProvider(LayouterKeys.NodeIdDpKey);
			// Registered after RegisterDataProviders, so these id providers replace any wrapper
			// registered under the same key.
			AddDataProvider(LayouterKeys.NodeIdDpKey, new NodeIdDataProvider(this, origNodeData));
			var origEdgeData = graph.GetDataProvider(LayouterKeys.EdgeIdDpKey);
			AddDataProvider(LayouterKeys.EdgeIdDpKey, new EdgeIdDataProvider(this, origEdgeData));
		}

		private void RegisterDataProviders(IDataProviderHost graph) {
			foreach (object key in graph.DataProviderKeys) {
				var dataProvider = graph.GetDataProvider(key);

				// An exact type match, not an "is" test, so only plain node maps get the node-only
				// wrapper and subclasses fall through to the general wrappers.
				if ((object)dataProvider.GetType() == nodeMapType) {
					AddDataProvider(key, new NodeOnlyDataProvider(this, (INodeMap)dataProvider));
					continue;
				}
				// Same exact-type check for plain edge maps.
				if ((object)dataProvider.GetType() == edgeMapType) {
					AddDataProvider(key, new EdgeOnlyDataProvider(this, (IEdgeMap)dataProvider));
					continue;
				}
				// Writable providers are wrapped so that writes made on this graph reach the
				// original provider.
				if (dataProvider is IDataWriter) {
					AddDataProvider(key, new MutableDataProviderWrapper(this, dataProvider));
					continue;
				}

				AddDataProvider(key, new DataProviderWrapper(this, dataProvider));
			}
		}

		private void CopyEdges(IDataProviderHost graph) {
			IIterator ec = graph.GetEdgeObjects();
			while (ec.HasNext) {
				CreateEdge(ec.Next());
			}
		}

		/// <summary>
		/// Creates a copy of an edge of the original graph.
		/// </summary>
		/// <remarks>
		/// The new edge connects the copies of the original edge's source- and target node.
		/// Its edge layout and label layouts are copied from the original layout.
		/// </remarks>
		/// <returns>a copy of an edge of the original graph</returns>
		/// <param name="origEdge">the original edge</param>
		public virtual Edge CreateEdge(object origEdge) {
			// The source and target originals must already have copies; a node copied later would
			// not be found here.
			Node newSource = (Node)originalToCopy.Get(origGraph.GetSource(origEdge));
			Node newTarget = (Node)originalToCopy.Get(origGraph.GetTarget(origEdge));

			Edge newEdge = CreateEdge(newSource, newTarget);
			edgeToOriginal.Set(newEdge, origEdge);
			// Nodes and edges share originalToCopy, so the same original object must not serve as
			// both a node and an edge.
			originalToCopy.Put(origEdge, newEdge);
			// The layout is copied, so the layout algorithms change the copy and the original
			// stays untouched until ApplyLayoutToOriginalGraph.
			edgeLayout.Set(newEdge, new EdgeLayoutData(origLayout.GetEdgeLayout(origEdge)));

			// set edge label layouts
			IEdgeLabelLayout[] origELabelLayouts = origLayout.GetEdgeLabelLayouts(origEdge);
			IEdgeLabelLayout[] edgeLabelLayoutArray = new IEdgeLabelLayout[origELabelLayouts.Length];
			for (int i = 0; i < edgeLabelLayoutArray.Length; i++) {
				// Each label gets its own copy; the owner and original maps are keyed by the copy,
				// so GetOwnerEdge and the data wrappers can find both sides.
				var copy = new PlacementLabel();
				copy.OrientedBox = origELabelLayouts[i].OrientedBox;
				copy.UserData = origELabelLayouts[i].UserData;
				copy.EdgeLabelModel = origELabelLayouts[i].LabelModel;
				copy.PlacementSettings = origELabelLayouts[i].PlacementSettings;
				edgeLabelLayoutArray[i] = copy;
				edgeLabelOwner.Put(edgeLabelLayoutArray[i], newEdge);
				edgeLabelToOriginal.Put(edgeLabelLayoutArray[i], origELabelLayouts[i]);
			}
			edgeLabelLayouts.Set(newEdge, edgeLabelLayoutArray);

			return newEdge;
		}

		protected virtual GraphCopier.IGraphCopyFactory CreateGraphCopyFactory()
		{
			return new GraphCopierFactory(this);
		}

		private void CopyNodes(IDataProviderHost graph) {
			var nodeIterator = graph.GetNodeObjects();
			while (nodeIterator.HasNext) {
				CopyNode(nodeIterator.Next());
			}
		}

		/// <summary>
		/// Creates a copy of a node of the original graph.
		/// </summary>
		/// <returns>a copy of a node of the original graph</returns>
		/// <param name="origNode">the original node</param>
		public virtual Node CopyNode(object origNode) {
			// Mappings are recorded in both directions: originalToCopy for GetNewNode and
			// CreateEdge, nodeToOriginal for writing back and for the data wrappers.
			Node n = CreateNode();
			originalToCopy.Put(origNode, n);
			nodeToOriginal.Set(n, origNode);
			nodeLayout.Set(n, new NodeLayout(origLayout.GetNodeLayout(origNode)));
			INodeLabelLayout[] origNLayouts = origLayout.GetNodeLabelLayouts(origNode);
			INodeLabelLayout[] nLayouts = new INodeLabelLayout[origNLayouts.Length];
			for (int i = 0; i < nLayouts.Length; i++) {
				// Node labels are copied like edge labels, but without placement settings.
				var copy = new LabelModelHolder();
				copy.OrientedBox = origNLayouts[i].OrientedBox;
				copy.UserData = origNLayouts[i].UserData;
				copy.LabelModel = origNLayouts[i].LabelModel;
				nLayouts[i] = copy;
				nodeLabelOwner.Put(nLayouts[i], n);
				nodeLabelToOriginal.Put(nLayouts[i], origNLayouts[i]);
			}
			nodeLabelLayouts.Set(n, nLayouts);
			return n;
		}

		/// <summary>
		/// Synchronizes this graph with the original graph.
		/// </summary>
		/// <remarks>
		/// Nodes and edges whose originals no longer exist are removed, and
		/// originals without a copy in this graph are copied.
		/// </remarks>
		public virtual void SyncWithOriginalGraph() {
			// Nodes are synced first so that edges created during SyncEdges can find the copies of
			// their end nodes.
			SyncNodes();
			SyncEdges();
		}

		private void SyncEdges() {
			// Holds every current original edge; copies whose original is not in it are removed,
			// and originals without a live copy are copied.
			NodeSet remainingEdges = new NodeSet();
			IIterator edgesIterator = origGraph.GetEdgeObjects();
			while (edgesIterator.HasNext) {
				remainingEdges.Add(edgesIterator.Next());
			}

			IEdgeCursor oldEdges = CreateEdgeCursor();
			while (oldEdges.Ok) {
				Edge oldEdge = oldEdges.Edge;
				object vEdge = GetOriginalEdge(oldEdge);
				if (!remainingEdges.Contains(vEdge)) {
					RemoveEdge(oldEdge);
				}
				oldEdges.Next();
			}

			IIterator originals = remainingEdges.GetIterator();
			while (originals.HasNext) {
				object o = originals.Next();
				Edge e = GetNewEdge(o);
				// A stale entry in originalToCopy can point to a removed edge; an edge with no
				// graph counts as missing and is copied again.
				if (e == null || e.Graph == null) {
					CreateEdge(o);
				}
			}
		}

		private void SyncNodes() {
			NodeSet remainingNodes = new NodeSet();
			IIterator nodesIterator = origGraph.GetNodeObjects();
			while (nodesIterator.HasNext) {
				remainingNodes.Add(nodesIterator.Next());
			}

			INodeCursor oldNodes = CreateNodeCursor();
			while (oldNodes.Ok) {
				var oldNode = oldNodes.Node;
				var vNode = GetOriginalNode(oldNode);
				if (!remainingNodes.Contains(vNode)) {
					RemoveNode(oldNode);
				}
				oldNodes.Next();
			}

			IIterator originals = remainingNodes.GetIterator();
			while (originals.HasNext) {
				object o = originals.Next();
				Node n = GetNewNode(o);
				// As with edges, a node whose copy was removed from this graph is copied again.
				if (n == null || n.Graph == null) {
					CopyNode(o);
				}
			}
		}

		/// <summary>
		/// Missing layouts are created lazily and stored, so later calls return the same instance
		/// and changes to it are kept.
		/// </summary>
		public override INodeLayout GetLayout(Node v) {
			var nl = (INodeLayout)nodeLayout.Get(v);
			if (nl == null) {
				nl = new NodeLayout();
				nodeLayout.Set(v, nl);
			}
			return nl;
		}

		public override IEdgeLayout GetLayout(Edge e) {
			var el = (IEdgeLayout)edgeLayout.Get(e);
			if (el == null) {
				el = new EdgeLayoutData();
				edgeLayout.Set(e, el);
			}
			return el;
		}

		/// <summary>
		/// A node without labels gets an empty array instead of null, so callers can loop over it
		/// safely.
		/// </summary>
		public override INodeLabelLayout[] GetNodeLabelLayouts(Node v) {
			var nls = (INodeLabelLayout[])nodeLabelLayouts.Get(v);
			if (nls == null) {
				nls = new INodeLabelLayout[0];
				nodeLabelLayouts.Set(v, nls);
			}
			return nls;
		}

		public override IEdgeLabelLayout[] GetEdgeLabelLayouts(Edge e) {
			var els = (IEdgeLabelLayout[])edgeLabelLayouts.Get(e);
			if (els == null) {
				els = new IEdgeLabelLayout[0];
				edgeLabelLayouts.Set(e, els);
			}
			return els;
		}

		public override Node GetNodeForLabelLayout(INodeLabelLayout labelLayout) {
			return (Node)nodeLabelOwner.Get(labelLayout);
		}

		public override Edge GetEdgeForLabelLayout(IEdgeLabelLayout labelLayout) {
			return (Edge)edgeLabelOwner.Get(labelLayout);
		}

		/// <summary>
		/// Returns a layout implementation that answers queries for items of the original graph
		/// with the layout data of this graph.
		/// </summary>
		public virtual ILayoutDataProvider LayoutForOriginalGraph {
			get {
				return new OriginalLayoutAdapter(this);
			}
		}


		/// <summary>
		/// Copies the node layouts, edge paths and label data of this graph back to the original layout.
		/// </summary>
		public virtual void ApplyLayoutToOriginalGraph() {
			// Writes back through origLayout. Nodes and edges made on this graph without an
			// original are skipped.
			INodeCursor nc = CreateNodeCursor();
			while (nc.Ok) {
				Node n = nc.Node;
				object origNode = nodeToOriginal.Get(n);
				if (origNode == null) {
					nc.Next();
					continue;
				}

				// copy node layout back to original graph
				INodeLayout nl = GetLayout(n);
				if (nl != null) {
					INodeLayout onl = origLayout.GetNodeLayout(origNode);
					// The size is set before the location, so the final position is the one
					// computed by the layout.
					onl.SetSize(nl.Width, nl.Height);
					onl.SetLocation(nl.X, nl.Y);
				}

				// copy node label data back to original graph
				INodeLabelLayout[] labelsToUpdate;
				labelsToUpdate = GetNodeLabelLayouts(n);
				if (labelsToUpdate != null) {
					INodeLabelLayout[] origLabels = origLayout.GetNodeLabelLayouts(origNode);
					// Only UserData is written back for labels; geometry is not. Index i of the
					// copy matches index i of the original, as set up by CopyNode.
					for (int i = 0; i < origLabels.Length; i++) {
						origLabels[i].UserData = labelsToUpdate[i].UserData;
					}
				}
				nc.Next();
			}

			IEdgeCursor ec = CreateEdgeCursor();
			while (ec.Ok) {
				Edge e = ec.Edge;
				Object origEdge = edgeToOriginal.Get(e);
				if (origEdge == null) {
					ec.Next();
					continue;
				}

				// copy edge layout back to original graph
				IEdgeLayout el = GetLayout(e);
				if (el != null) {
					IEdgeLayout oel = origLayout.GetEdgeLayout(origEdge);
					oel.SourcePoint = el.SourcePoint;
					oel.TargetPoint = el.TargetPoint;
					// With the same number of bends the existing points are overwritten in place;
					// otherwise the path is rebuilt, e.g. 3 bends on the copy and 1 on the
					// original clear the original and add 3.
					if (oel.GetPointCount() == el.GetPointCount()) {
						for (int i = 0; i < el.GetPointCount(); i++) {
							Point2D p = el.GetPoint(i);
							oel.SetPoint(i, p.X, p.Y);
						}
					} else {
						oel.ClearPoints();
						for (int i = 0; i < el.GetPointCount(); i++) {
							Point2D p = el.GetPoint(i);
							oel.AddPoint(p.X, p.Y);
						}
					}
				}

				// copy edge label data back to original graph
				IEdgeLabelLayout[] elabelsToUpdate;
				elabelsToUpdate = GetEdgeLabelLayouts(e);
				if (elabelsToUpdate != null) {
					IEdgeLabelLayout[] origELabelLayouts = origLayout.GetEdgeLabelLayouts(origEdge);

					// Edge labels are matched by index as well, and only their UserData is written
					// back.
					for (int i = 0; i < origELabelLayouts.Length; i++) {
						origELabelLayouts[i].UserData = elabelsToUpdate[i].UserData;
					}
				}
				ec.Next();
			}
		}

		/// <summary>
		/// Gets the original node that the given node of this graph is a copy of.
		/// </summary>
		public virtual object GetOriginalNode(Node v) {
			return nodeToOriginal.Get(v);
		}

		/// <summary>
		/// Gets the original edge that the given edge of this graph is a copy of.
		/// </summary>
		public virtual object GetOriginalEdge(Edge e) {
			return edgeToOriginal.Get(e);
		}

		/// <summary>
		/// Gets the node instance corresponding to the given original node instance.
		/// </summary>
		public virtual Node GetNewNode(object v) {
			return (Node)originalToCopy.Get(v);
		}

		/// <summary>
		/// Gets the edge instance corresponding to the given original edge instance.
		/// </summary>
		public virtual Edge GetNewEdge(object e) {
			return (Edge)originalToCopy.Get(e);
		}
		
		/// <summary>
		/// Gets the original graph wrapped by this layout graph instance.
		/// </summary>
		public virtual IDataProviderHost OriginalGraph {
			get {
				return origGraph;
			}
		}

		/// <summary>
		/// Returns the layout implementation for the <see cref="OriginalGraph"/>.
		/// </summary>
		public virtual ILayoutDataProvider OriginalLayout {
			get {
				return origLayout;
			}
		}

		#region Nested type: NodeIdDataProvider

		private sealed class NodeIdDataProvider : DataAccessor
		{
			private readonly IDataAccessor idProvider;
			private readonly LayoutGraphAdapter owner;

			public NodeIdDataProvider(LayoutGraphAdapter owner, IDataAccessor idProvider) {
				this.owner = owner;
				this.idProvider = idProvider;
			}

			/// <summary>
			/// Returns the original's id when the original graph has an id provider, the original
			/// item itself when it has none, and null for items that are not nodes of this graph.
			/// </summary>
			public override object Get(object dataHolder) {
				if (dataHolder is Node) {
					object original = owner.nodeToOriginal.Get(dataHolder);
					if (original != null) {
						if (idProvider == null) {
							return original;
						}
						return idProvider.Get(original);
					}
				}
				return null;
			}
		}

		#endregion
		#region Nested type: EdgeIdDataProvider

		private sealed class EdgeIdDataProvider : DataAccessor
		{
			private readonly IDataAccessor idProvider;
			private readonly LayoutGraphAdapter owner;

			public EdgeIdDataProvider(LayoutGraphAdapter owner, IDataAccessor idProvider) {
				this.owner = owner;
				this.idProvider = idProvider;
			}

			/// <summary>
			/// Same rule as for nodes: the id provider's value, or the original edge itself when
			/// there is no provider.
			/// </summary>
			public override object Get(object dataHolder) {
				if (dataHolder is Edge) {
					object original = owner.edgeToOriginal.Get(dataHolder);
					if (original != null) {
						if (idProvider == null) {
							return original;
						}
						return idProvider.Get(original);
					}
				}
				return null;
			}
		}

		#endregion
		#region Nested type: GraphCopierFactory

		private sealed class GraphCopierFactory : GraphCopier.IGraphCopyFactory
		{
			private readonly LayoutGraphAdapter owner;

			public GraphCopierFactory(LayoutGraphAdapter owner) {
				this.owner = owner;
			}

			/// <summary>
			/// Delegates to CopyNode with the given node as the original, so copies made by
			/// GraphCopier are mapped the same way as the initial copies.
			/// </summary>
			public Node CreateNode(Graph targetGraph, Node originalNode) {
				return owner.CopyNode(originalNode);
			}

			/// <summary>
			/// The given source and target are ignored; CreateEdge finds the end nodes through
			/// originalToCopy.
			/// </summary>
			public Edge CreateEdge2(Graph targetGraph, Node newSource, Node newTarget, Edge originalEdge) {
				return owner.CreateEdge(originalEdge);
			}

			public Graph CreateGraph() {
				return new LayoutGraphAdapter(new DefaultLayoutGraph());
			}

			public void BeforeCopy(Graph originalGraph, Graph newGraph) {
			}

			public void AfterCopy(Graph originalGraph, Graph newGraph, DataMap nodeMap, DataMap edgeMap) {
			}
		}

		#endregion
	    #region Nested type: DataProviderWrapper
		/// <summary>
		/// A data provider that answers queries for items of this graph with the data
		/// that a data provider of the original graph holds for the corresponding original items.
		/// </summary>
		internal class DataProviderWrapper : IDataAccessor
		{
			internal IDataAccessor accessor;
			private readonly LayoutGraphAdapter owner;

			internal DataProviderWrapper(LayoutGraphAdapter owner, IDataAccessor accessor)
			{
				this.owner = owner;
				this.accessor = accessor;
			}


			public virtual object Get(object dataHolder) {
				object orig = GetOriginal(dataHolder);
				if (orig != null) {
					return accessor.Get(orig);
				}
				return null;
			}

			public virtual int GetInt(object dataHolder) {
				object orig = GetOriginal(dataHolder);
				if (orig != null) {
					return accessor.GetInt(orig);
				}
				// Items without an original read as 0, and as false in GetBool.
				return 0;
			}

			public virtual double GetDouble(object dataHolder) {
				object orig = GetOriginal(dataHolder);
				if (orig != null) {
					return accessor.GetDouble(orig);
				}
				return 0;
			}

			public virtual bool GetBool(object dataHolder) {
				object orig = GetOriginal(dataHolder);
				return orig != null && accessor.GetBool(orig);
			}

			/// <summary>
			/// Translates an item of this graph to its original. The order matters: nodes and edges
			/// are tested before label types, and any other object is passed through unchanged.
			/// </summary>
			internal virtual object GetOriginal(object dataHolder) {
				if (dataHolder is Node) {
					return owner.nodeToOriginal.Get(dataHolder);
				}
				if (dataHolder is Edge) {
					return owner.edgeToOriginal.Get(dataHolder);
				}
				if (dataHolder is INodeLabelLayout) {
					return owner.nodeLabelToOriginal.Get(dataHolder);
				}
				if (dataHolder is ILabelLayout) {
					return owner.edgeLabelToOriginal.Get(dataHolder);
				}
				return dataHolder;
			}
		}
		#endregion
		#region Nested type: MutableDataProviderWrapper
		/// <summary>
		/// A <see cref="DataProviderWrapper"/> that also writes values to the data provider
		/// of the original graph.
		/// </summary>
		internal class MutableDataProviderWrapper : DataProviderWrapper, IDataWriter
		{
			internal IDataWriter writer;

			internal MutableDataProviderWrapper(LayoutGraphAdapter owner, IDataAccessor accessor) : base(owner, accessor)
			{
				this.writer = (IDataWriter)accessor;
			}

			/// <summary>
			/// Writes for items without an original are dropped silently.
			/// </summary>
			public virtual void Set(object dataHolder, object value) {
				object orig = GetOriginal(dataHolder);
				if (orig != null) {
					writer.Set(orig, value);
				}
			}

			public virtual void SetInt(object dataHolder, int value) {
				object orig = GetOriginal(dataHolder);
				if (orig != null) {
					writer.SetInt(orig, value);
				}

			}
			public virtual void SetDouble(object dataHolder, double value) {
				object orig = GetOriginal(dataHolder);
				if (orig != null) {
					writer.SetDouble(orig, value);
				}
			}
			
			public virtual void SetBool(object dataHolder, bool value) {
				object orig = GetOriginal(dataHolder);
				if (orig != null) {
					writer.SetBool(orig, value);
				}
			}
		}
		#endregion
		#region Nested type: NodeOnlyDataProvider

		internal class NodeOnlyDataProvider : MutableDataProviderWrapper
		{
			private readonly LayoutGraphAdapter owner;

			internal NodeOnlyDataProvider(LayoutGraphAdapter owner, INodeMap map) : base(owner, map) {
				this.owner = owner;
			}

			/// <summary>
			/// Node-only providers map only nodes; every other item yields null, so reads return
			/// defaults and writes are skipped.
			/// </summary>
			internal override object GetOriginal(object dataHolder) {
				if (dataHolder is Node) {
					return owner.nodeToOriginal.Get(dataHolder);
				}
				return null;
			}
		}

		#endregion
		#region Nested type: EdgeOnlyDataProvider

		internal class EdgeOnlyDataProvider : MutableDataProviderWrapper
		{
			private readonly LayoutGraphAdapter owner;

			internal EdgeOnlyDataProvider(LayoutGraphAdapter owner, IEdgeMap map) : base(owner, map) {
				this.owner = owner;
			}

			/// <summary>
			/// Edge-only providers map only edges; anything else yields null.
			/// </summary>
			internal override object GetOriginal(object dataHolder) {
				if (dataHolder is Edge) {
					return owner.edgeToOriginal.Get(dataHolder);
				}
				return null;
			}
		}

		#endregion

		#region Nested type: OriginalLayoutAdapter

		/// <summary>
		/// A layout implementation that answers queries for items of the original graph
		/// with the layout data of the corresponding items of this graph.
		/// </summary>
		/// <seealso cref="LayoutForOriginalGraph"/>
		private sealed class OriginalLayoutAdapter : ILayoutDataProvider
		{
			public OriginalLayoutAdapter(LayoutGraphAdapter parentInstance)
			{
				this.owner = parentInstance;
			}

			private readonly LayoutGraphAdapter owner;


			#region Implementation of ILayoutDataProvider

			/// <summary>
			/// Gets the node layout for the 'original node' referred to by <paramref name="node"/>.
			/// </summary>
			/// <param name="node">the 'original node' whose layout to return.</param>
			/// <returns>the node layout for the 'original node' referred to by <paramref name="node"/></returns>
			public INodeLayout GetNodeLayout(object node) {
				// An original without a copy yields a null key; GetLayout then creates a layout
				// under that key.
				return owner.GetLayout((Node)this.owner.originalToCopy.Get(node));
			}

			/// <summary>
			/// Gets the edge layout for the 'original edge' referred to by <paramref name="edge"/>.
			/// </summary>
			/// <param name="edge">the 'original edge' whose layout to return.</param>
			/// <returns>the edge layout for the 'original edge' referred to by <paramref name="edge"/></returns>
			public IEdgeLayout GetEdgeLayout(object edge) {
				return owner.GetLayout((Edge)this.owner.originalToCopy.Get(edge));
			}

			/// <summary>
			/// Returns all <see cref="INodeLabelLayout"/> instances for the 'original node' referred to by <paramref name="node"/>.
			/// </summary>
			/// <param name="node">the 'original node' whose labels to return.</param>
			/// <returns>all <see cref="INodeLabelLayout"/> instances for the 'original node' referred to by <paramref name="node"/></returns>
			public INodeLabelLayout[] GetNodeLabelLayouts(object node) {
				return owner.GetNodeLabelLayouts((Node)this.owner.originalToCopy.Get(node));
			}

			/// <summary>
			/// Returns all <see cref="ILabelLayout"/> instances for the 'original edge' referred to by <paramref name="edge"/>.
			/// </summary>
			/// <param name="edge">the 'original edge' whose labels to return.</param>
			/// <returns>all <see cref="ILabelLayout"/> instances for the 'original edge' referred to by <paramref name="edge"/></returns>
			public IEdgeLabelLayout[] GetEdgeLabelLayouts(object edge) {
				return owner.GetEdgeLabelLayouts((Edge)this.owner.originalToCopy.Get(edge));
			}

			/// <summary>
			/// Returns the label bounds of the wrapping layout graph.
			/// </summary>
			public zaldaNia.jalsaTro.Util.Geom.Rectangle GetBounds() {
				return owner.GetBounds();
			}

			#endregion
		}

		#endregion
	}
}
