/*
 * Exposes an IGraph to the layout algorithms through the ILayoutDataProvider and IDataProviderHost
 * contracts, turning nodes, edges, bends, ports and labels into layout objects that read and write
 * the graph in place. Setting AdaptedGraph, which may happen only once, runs InitGraph. InitGraph
 * builds node, edge, port-dummy and label layouts up front and registers the built-in data
 * providers. The Get*Layout and Get*LabelLayouts methods later create, on demand, any entry that
 * is still missing. Ports owned by edges that have other edges attached act as extra dummy nodes,
 * so edge-to-edge connections reach the algorithms as ordinary node-edge pairs. Nested classes
 * supply the cursors, data providers and layout wrappers, and all label adapters share one
 * optional style-copy cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Layout.Grouping;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Drawing.Common;
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Util.Geom;
using OrientedRectangle = zaldaNia.jalsaTro.Algorithms.Geometry.OrientedRectangle;

namespace zaldaNia.jalsaTro.UI.Model {
	/// <summary>
	/// Provides a wrapper around an <see cref="IGraph"/> so that it may be used with the layout algorithms.
	/// </summary>
	public partial class LayoutGraphAdapter : ILayoutDataProvider, IDataProviderHost {
		/// <summary>
		/// Set once through AdaptedGraph; the setter refuses to replace a non-null value, which
		/// keeps InitGraph from running twice and re-adding keys to dataProviders.
		/// </summary>
		private IGraph graph;

		/// <summary>
		/// Holds an INodeLayout for each node and edge-owned port, and an IEdgeLayout for each
		/// edge, so one object-typed map serves both and every read casts back to the expected
		/// interface.
		/// </summary>
		private readonly IRemovableMap<IModelItem, object> layoutMap;
		/// <summary>
		/// Keyed by IModelItem rather than INode because edge-owned ports that act as dummy nodes
		/// also get an entry, the shared empty array.
		/// </summary>
		private readonly IRemovableMap<IModelItem, INodeLabelLayout[]> nodeLabelArrayMap;
		private readonly IRemovableMap<IEdge, IEdgeLabelLayout[]> edgeLabelArrayMap;
		/// <summary>
		/// Each created label adapter is also stored here and in edgeLabelMap per label, next to
		/// the per-owner arrays.
		/// </summary>
		private readonly IRemovableMap<ILabel, INodeLabelLayout> nodeLabelMap;
		private readonly IRemovableMap<ILabel, IEdgeLabelLayout> edgeLabelMap;
		private ISelectionModel<IModelItem> selectionModel;
		private LabelDescriptorProvider descriptorProvider;
		/// <summary>
		/// Both placement maps come from the graph's tag registry in InitGraph and stay null when
		/// the registry returns none; CreateLabelDataArray(IEdge) checks for null before reading
		/// them.
		/// </summary>
		private IRemovableMap<object, object> preferredPlacementMap;
		private IRemovableMap<object, object> preferredPlacementDescriptorMap;
		/// <summary>
		/// cachedResult and cachedResultAvailable stand in for a dictionary entry with a null key,
		/// which Dictionary does not accept; StoreCachedValue and TryGetCachedValue route null
		/// styles here.
		/// </summary>
		private object cachedResult;
		private bool cachedResultAvailable;
		private SizeD edgePortNodeSize;
		private bool edgeToEdgeConnectionsIncluded;
		private bool copyStyles;
		private readonly Dictionary<object, IDataProvider> dataProviders=new Dictionary<object, IDataProvider>();

		/// <summary>
		/// Keyed by style instance with a comparer that uses reference equality, so two nodes that
		/// share one style object share one copy when CopyStyles is on.
		/// </summary>
		private readonly Dictionary<object, object> valueCache=new Dictionary<object, object>(new ReferenceEqualityComparer());

		/// <summary>
		/// Key for the data map that holds the preferred placement of edge labels.
		/// </summary>
		[Obsolete("Use the EdgeLabelLayoutPreferredPlacementDescriptorDpKey instead.")]
		public static readonly object EdgeLabelLayoutPreferredPlacementDpKey = "LayoutGraphAdapter.EdgeLabelLayoutPreferredPlacementDpKey";

		/// <summary>
		/// Key for the data map that holds the preferred placement descriptors of edge labels.
		/// </summary>
		public static readonly object EdgeLabelLayoutPreferredPlacementDescriptorDpKey = "LayoutGraphAdapter.EdgeLabelLayoutPreferredPlacementDescriptorDpKey";

		/// <summary>
		/// Constant for PortDummyNodeDpKey to specify whether or not a node is a port dummy node.
		/// </summary>
		public static readonly object PortDummyNodeDpKey =
				"zaldaNia.jalsaTro.UI.Model.LayoutGraphAdapter.PortDummyNodeDpKey";

		/// <summary>
		/// One shared zero-length array is handed out for every port dummy, since ports carry no
		/// node labels.
		/// </summary>
		private static readonly INodeLabelLayout[] emptyLabelLayoutDataArray = new INodeLabelLayout[0];

		/// <summary>
		/// Sets the defaults of 3×3 port-dummy nodes and included edge-to-edge connections; the
		/// maps stay empty until AdaptedGraph is assigned.
		/// </summary>
		public LayoutGraphAdapter()
		{
			EdgePortNodeSize = new SizeD( 3, 3 );
			EdgeToEdgeConnectionsIncluded = true;
			layoutMap = new DefaultKeyMap<IModelItem, object>();
			nodeLabelArrayMap = new DefaultKeyMap<IModelItem, INodeLabelLayout[]>();
			edgeLabelArrayMap = new DefaultKeyMap<IEdge, IEdgeLabelLayout[]>();
			nodeLabelMap = new DefaultKeyMap<ILabel, INodeLabelLayout>();
			edgeLabelMap = new DefaultKeyMap<ILabel, IEdgeLabelLayout>();
		}

		public LayoutGraphAdapter( [NotNull] IGraph graph ) : this( graph, null )
		{
		}

		/// <summary>
		/// Rejects a null graph before AdaptedGraph runs InitGraph, which would otherwise fail on
		/// the graph's tags and nodes.
		/// </summary>
		public LayoutGraphAdapter( [NotNull] IGraph graph, [CanBeNull] ISelectionModel<IModelItem> selectionModel ) : this()
		{
			if( graph == null )
			{
				throw new ArgumentNullException( "graph", "graph cannot be null!" );
			}
			SelectionModel = selectionModel;
			AdaptedGraph = graph;
		}

		private void InitGraph( IGraph graph )
		{
			// The descriptor provider and both placement maps are fetched before any label layouts
			// are built, because CreateLabelDataArray(IEdge) reads the placement maps while it
			// creates each edge label adapter.
			descriptorProvider = GetDescriptorProvider( graph );
			preferredPlacementMap = graph.Tags.GetMapper<object, object>( EdgeLabelLayoutPreferredPlacementDpKey );
			preferredPlacementDescriptorMap = graph.Tags.GetMapper<object, object>( EdgeLabelLayoutPreferredPlacementDescriptorDpKey );

			foreach( INode node in graph.Nodes )
			{
				layoutMap[ node ] = CreateNodeLayout( node );
				nodeLabelArrayMap[ node ] = CreateLabelDataArray( node );
			}

			foreach( IEdge edge in graph.Edges )
			{
				// Only ports that belong to an edge can end up here. A port becomes a dummy node
				// only when at least one edge attaches to it, which is the same test
				// NodeAndPortCursor uses when it lists dummy nodes.
				foreach( IPort port in edge.Ports )
				{
					if( graph.GetAdjacentEdges( port, EdgeDirections.All ).Count > 0 )
					{
						layoutMap[ port ] = CreatePortDummyLayout( port );
						nodeLabelArrayMap[ port ] = emptyLabelLayoutDataArray;
					}
				}
				layoutMap[ edge ] = CreateEdgeLayout( edge );
				edgeLabelArrayMap[ edge ] = CreateLabelDataArray( edge );
			}

			// One SelectionProvider instance answers both the selected-nodes and selected-edges
			// keys, because its test is just whether the item is selected.
			var selectionProvider = new SelectionProvider( this );
			dataProviders.Add( LayouterKeys.SelectedNodesDpKey, selectionProvider );
			dataProviders.Add( LayouterKeys.SelectedEdgesDpKey, selectionProvider );
			dataProviders.Add( IntersectionCalculatorKeys.SourceIntersectionCalculatorDpKey, new IntersectionCalculatorProvider( true ) );
			dataProviders.Add( IntersectionCalculatorKeys.TargetIntersectionCalculatorDpKey, new IntersectionCalculatorProvider( false ) );

			// The grouping providers are registered only when the graph offers an
			// IHierarchy<INode>, so an ungrouped graph reports no group keys at all.
			var hierarchy = graph.Get<IHierarchy<INode>>();
			if( hierarchy != null )
			{
				dataProviders.Add( GroupingKeys.GroupDpKey, new IsGroupNodeProvider( hierarchy ) );
				dataProviders.Add( GroupingKeys.ParentNodeIdDpKey, new ParentNodeIdProvider( hierarchy ) );
				dataProviders.Add( GroupingKeys.NodeIdDpKey, new NodeIdProvider() );
				dataProviders.Add( GroupingKeys.GroupNodeInsetsDpKey, new GroupNodeInsetsProvider() );
			}

			dataProviders.Add( PortDummyNodeDpKey, new PortOwnerEdgeProvider() );
			dataProviders.Add( GroupingKeys.MinimumNodeSizeDpKey, new MinimumNodeSizeProvider() );

			ITagRegistry dataMaps = graph.Tags;
			// Each map registered with the graph's tags takes precedence: any built-in provider
			// under the same key is removed first, so GetDataProvider then wraps the registered
			// map and caches that wrapper instead.
			foreach( object key in dataMaps.RegisteredTags )
			{
				if( dataProviders.ContainsKey( key ) )
				{
					dataProviders.Remove( key );
				}
				GetDataProvider( key );
			}

			// Resets the style-copy cache, including the null-style slot, once the adapter is set
			// up.
			ClearCachedResult();
		}

		/// <summary>
		/// Gets the provider for label descriptors from the lookup of the graph.
		/// </summary>
		[CanBeNull]
		protected virtual LabelDescriptorProvider GetDescriptorProvider( [NotNull] IGraph graph )
		{
			return graph.Get<LabelDescriptorProvider>();
		}

		/// <summary>
		/// The adapted graph.
		/// </summary>
		[NotNull]
		public IGraph AdaptedGraph
		{
			get { return graph; }
			set {
				if( graph != null )
				{
					throw new ArgumentException("Cannot reset the AdaptedGraph if it has been set before");
				}
				graph = value;
				InitGraph( value );
			}
		}

		/// <summary>
		/// Builds one NodeLabelLayoutAdapter per label, in label order. All labels of the node
		/// share one style, copied at most once through CopyStyle. Each adapter is also recorded in
		/// nodeLabelMap. A node without labels yields a zero-length array rather than null.
		/// </summary>
		private INodeLabelLayout[] CreateLabelDataArray( INode node )
		{
			IListEnumerable<ILabel> labels = node.Labels;
			var result = new INodeLabelLayout[ labels.Count ];
			int i = 0;
			INodeStyle style = CopyStyle( node.Style );
			foreach( ILabel label in labels )
			{
				var layoutLabelAdapter = new NodeLabelLayoutAdapter( this, label, style );
				nodeLabelMap[ label ] = layoutLabelAdapter;
				result[ i++ ] = layoutLabelAdapter;
			}
			return result;
		}

		private IEdgeLabelLayout[] CreateLabelDataArray( IEdge edge )
		{
			IListEnumerable<ILabel> labels = edge.Labels;
			var result = new IEdgeLabelLayout[ labels.Count ];
			int i = 0;
			// A label's source or target end that is owned by an edge rather than a node gets
			// VoidNodeStyle.Instance, since there is no node style to pass on.
			INodeStyle sourceStyle = edge.SourcePort.Owner is INode ?
					CopyStyle( ( (INode) edge.SourcePort.Owner ).Style ) :
					VoidNodeStyle.Instance;
			INodeStyle targetStyle = edge.TargetPort.Owner is INode ?
					CopyStyle( ( (INode) edge.TargetPort.Owner ).Style ) :
					VoidNodeStyle.Instance;
			IEdgeStyle edgeStyle = CopyStyle( edge.Style );
			foreach( ILabel label in labels ) {
				var layoutLabelAdapter = new EdgeLabelLayoutAdapter( this, label, edgeStyle, sourceStyle, targetStyle );
				// The preferred-placement descriptor map is checked first. The older placement map
				// is consulted only when no EdgeLabelPlacement was found. For example, a label
				// with both entries gets only the descriptor, and a label with only a
				// LabelPlacement value gets PreferredPlacement set. Values of any other type in
				// either map are ignored.
				bool descriptorSet = false;
				if( preferredPlacementDescriptorMap != null )
				{
					var descriptor = preferredPlacementDescriptorMap[ label ] as EdgeLabelPlacement;
					if( descriptor != null )
					{
						layoutLabelAdapter.PlacementSettings = descriptor;
						descriptorSet = true;
					}
				}
				if( !descriptorSet && preferredPlacementMap != null )
				{
					object placement = preferredPlacementMap[ label ];
					if( placement is LabelPlacement )
					{
						layoutLabelAdapter.PreferredPlacement = (LabelPlacement) placement;
					}
				}
				edgeLabelMap[ label ] = layoutLabelAdapter;
				result[ i++ ] = layoutLabelAdapter;
			}
			return result;
		}

		/// <summary>
		/// The selection model that determines which nodes and edges are reported as selected.
		/// </summary>
		[CanBeNull]
		public ISelectionModel<IModelItem> SelectionModel
		{
			get { return selectionModel; }
			set { selectionModel = value; }
		}

		/// <summary>
		/// Creates the layout for a node.
		/// This implementation returns a <see cref="NodeLayoutAdapter"/> that writes to the node's layout.
		/// </summary>
		[NotNull]
		protected virtual INodeLayout CreateNodeLayout( [NotNull] INode node )
		{
			// The cast requires the node's layout to be the mutable Rectangle type, because the
			// adapter writes location and size straight into it; any other IRectangle
			// implementation makes the cast throw InvalidCastException.
			return new NodeLayoutAdapter( (zaldaNia.Canvas.Geometry.Rectangle) node.Layout );
		}

		/// <summary>
		/// The size of the dummy nodes that represent ports at which edges connect to edges.
		/// </summary>
		public SizeD EdgePortNodeSize
		{
			get { return edgePortNodeSize; }
			set { edgePortNodeSize = value; }
		}

		/// <summary>
		/// Whether edges that connect to other edges are passed on to the layout.
		/// </summary>
		public bool EdgeToEdgeConnectionsIncluded
		{
			get { return edgeToEdgeConnectionsIncluded; }
			set { edgeToEdgeConnectionsIncluded = value; }
		}

		/// <summary>
		/// Creates the layout for the dummy node that represents a port at which edges connect.
		/// </summary>
		[NotNull]
		protected virtual INodeLayout CreatePortDummyLayout( [NotNull] IPort port )
		{
			// The size is read when the dummy is created, so changing EdgePortNodeSize later
			// affects only dummies created afterwards.
			SizeD size = EdgePortNodeSize;
			return new EdgePortNodeLayout( this, port, size.Width, size.Height );
		}

		/// <summary>
		/// Moves the given port to the new location.
		/// </summary>
		protected virtual void SetPortLocation( IPort port, PointD newLocation )
		{
			// Builds a new parameter from the port's current location model for the requested
			// point, so the port keeps its model type while moving.
			AdaptedGraph.SetPortLocationParameter( port, port.LocationModelParameter.Model.CreateParameter( port.Owner, newLocation ) );
		}

		/// <summary>
		/// Creates the layout for an edge.
		/// </summary>
		[NotNull]
		protected virtual IEdgeLayout CreateEdgeLayout( [NotNull] IEdge edge )
		{
			// The edge-to-edge test comes first, so an edge running from a node to an edge gets a
			// SimpleEdgeLayout too. Only node-to-node edges get a BentEdgeLayout. Any other owner
			// combination throws.
			IPortOwner sourceOwner = edge.SourcePort.Owner;
			IPortOwner targetOwner = edge.TargetPort.Owner;

			if( sourceOwner is IEdge || targetOwner is IEdge )
			{
				return new SimpleEdgeLayout( graph, edge );
			}

			var sourceNode = sourceOwner as INode;
			var targetNode = targetOwner as INode;
			if( sourceNode != null && targetNode != null )
			{
				return new BentEdgeLayout( graph, sourceNode.Layout, edge, targetNode.Layout );
			}

			throw new ArgumentException( "Edge does not connect two nodes!" );
		}

		public INodeLayout GetNodeLayout( object o )
		{
			// Node layouts are looked up and, if the map returns null, created and stored, so
			// repeated calls return the same layout object.
			var node = o as INode;
			if( node != null )
			{
				var layout = (INodeLayout) layoutMap[ node ];
				if( layout == null )
				{
					layout = CreateNodeLayout( node );
					layoutMap[ node ] = layout;
				}
				return layout;
			}
			var port = o as IPort;
			// Only edge-owned ports are dummy nodes; a port owned by a node falls through to the
			// exception along with any other object.
			if( port != null && port.Owner is IEdge )
			{
				var layout = (INodeLayout) layoutMap[ port ];
				if( layout == null )
				{
					layout = CreatePortDummyLayout( port );
					layoutMap[ port ] = layout;
				}
				return layout;
			}

			throw new ArgumentException("node is not a node or edge port in this graph");
		}

		public IEdgeLayout GetEdgeLayout( object edge )
		{
			var e = edge as IEdge;
			if( e != null )
			{
				// Same lazy pattern as GetNodeLayout: a null entry means no layout yet, so one is
				// created through CreateEdgeLayout and kept.
				var layout = (IEdgeLayout) layoutMap[ e ];
				if( layout == null )
				{
					layout = CreateEdgeLayout( e );
					layoutMap[ e ] = layout;
				}
				return layout;
			}
			throw new ArgumentException("edge is not an edge in this graph");
		}

		public INodeLabelLayout[] GetNodeLabelLayouts( object node )
		{
			var n = node as INode;
			if( n != null ) {
				INodeLabelLayout[] layoutData = nodeLabelArrayMap[ n ];
				if( layoutData == null )
				{
					layoutData = CreateLabelDataArray( n );
					nodeLabelArrayMap[ n ] = layoutData;
				}
				return layoutData;
			}

			// Any port, edge-owned or not, gets the shared empty array here; unlike GetNodeLayout
			// there is no owner check.
			if( node is IPort ) {
				return emptyLabelLayoutDataArray;
			}

			throw new ArgumentException("node is not a node in this graph");
		}

		public IEdgeLabelLayout[] GetEdgeLabelLayouts( object edge )
		{
			var e = edge as IEdge;
			if( e != null ) {
				// An edge missing from the map has its label array built on demand, which reads
				// the placement maps set in InitGraph.
				IEdgeLabelLayout[] labelLayouts = edgeLabelArrayMap[ e ];
				if( labelLayouts == null ) {
					labelLayouts = CreateLabelDataArray( e );
					edgeLabelArrayMap[ e ] = labelLayouts;
				}
				return labelLayouts;
			}
			throw new ArgumentException("edge is not an edge in this graph");
		}

		/// <summary>
		/// Gets a bounding box around all nodes, ports and bends in this graph.
		/// </summary>
		public zaldaNia.jalsaTro.Util.Geom.Rectangle GetBounds()
		{
			// The box starts with negative width and height, and every node layout, port location
			// and bend location is added to it in turn, so the result covers all of them.
			var innerBox = zaldaNia.Canvas.Geometry.Rectangle.Create( 0, 0, -1, -1 );
			foreach( INode n in this.graph.Nodes )
			{
				innerBox.Add( n.Layout );
			}
			foreach( IEdge e in this.graph.Edges )
			{
				innerBox.Add( e.SourcePort.Location );
				foreach( IBend b in e.Bends )
				{
					innerBox.Add( b.Location );
				}
				innerBox.Add( e.TargetPort.Location );
			}
			// The casts truncate toward zero: X 10.7 becomes 10 and a width of 5.9 becomes 5, so
			// fractional extents are dropped.
			return new zaldaNia.jalsaTro.Util.Geom.Rectangle( (int) innerBox.X, (int) innerBox.Y, (int) innerBox.Width, (int) innerBox.Height );
		}

		/// <summary>
		/// Gives access to the graph's nodes and, if edge to edge connections are included, to the ports that edges connect to.
		/// </summary>
		public IIterator GetNodeObjects()
		{
			// With edge-to-edge connections included, the cursor yields all nodes and then every
			// edge-owned port that has edges attached; otherwise it yields nodes only.
			if( EdgeToEdgeConnectionsIncluded ) {
				return new NodeAndPortCursor( this.graph, this.graph.Nodes, this.graph.Edges );
			}
			return new ItemCursor( this.graph.Nodes );
		}

		/// <summary>
		/// Gives access to the graph's edges.
		/// </summary>
		public IIterator GetEdgeObjects()
		{
			// When edge-to-edge connections are included, every edge is listed. Otherwise
			// EdgeCursor skips edges with either end owned by an edge, since those ends have no
			// dummy node in the node list.
			if( EdgeToEdgeConnectionsIncluded ) {
				return new ItemCursor( this.graph.Edges );
			}
			return new EdgeCursor( this.graph.Edges );
		}

		public object GetSource( object edgeObject )
		{
			// The argument must be an IEdge or the cast throws. A node owner is returned directly,
			// while an edge-owned port is returned itself, matching the object GetNodeLayout
			// accepts for dummy nodes.
			IPort port = ( (IEdge) edgeObject ).SourcePort;
			IPortOwner owner = port.Owner;
			if( owner is INode )
			{
				return owner;
			}
			return port;
		}

		public object GetTarget( object edgeObject )
		{
			// Mirrors GetSource for the target end.
			IPort port = ( (IEdge) edgeObject ).TargetPort;
			IPortOwner owner = port.Owner;
			if( owner is INode )
			{
				return owner;
			}
			return port;
		}

		/// <summary>
		/// Gives access to graph element data.
		/// Data maps registered with the adapted graph are wrapped on first access.
		/// </summary>
		public IDataAccessor GetDataProvider( object dataKey )
		{
			IDataProvider result;
			// Built-in and already wrapped providers are answered from the dictionary. Otherwise
			// the graph's tag registry is asked for a mapper under the key, and a found mapper is
			// wrapped and cached, so later calls return that same wrapper. Keys with neither yield
			// null.
			if( dataProviders.TryGetValue( dataKey, out result ) )
			{
				return result;
			}
			var map = AdaptedGraph.Tags;
			if( map != null )
			{
				IRemovableMap<object, object> dataMap = map.GetMapper<object, object>( dataKey );
				if( dataMap != null )
				{
					var dataProvider = new MapperDataMap<object, object>( dataMap );
					dataProviders.Add( dataKey, dataProvider );
					return dataProvider;
				}
			}
			return null;
		}

		/// <summary>
		/// Gets the keys of all data providers.
		/// </summary>
		public object[] DataProviderKeys
		{
			get
			{
				var dataMap = AdaptedGraph.Tags;
				if( dataMap != null )
				{
					// Wrapping every registered tag first makes the key list include maps that no
					// GetDataProvider call has touched yet, on top of the built-in keys.
					foreach( object o in dataMap.RegisteredTags )
					{
						GetDataProvider( o );
					}
				}
				var result = new object[ dataProviders.Count ];
				dataProviders.Keys.CopyTo( result, 0 );
				return result;
			}
		}

		/// <summary>
		/// Creates the layout for a node label that is created during a layout process.
		/// </summary>
		/// <param name="originalLabel">the label the new label is copied from</param>
		/// <param name="dummyLabel">the label for which the layout is created</param>
		/// <param name="parameter">the computed label model parameter</param>
		/// <param name="ownerLayout">the layout of the original label</param>
		/// <returns>a label layout instance to be used during the automatic layout process</returns>
		[CanBeNull]
		protected internal virtual PlacedLabelWithOwner CreateNodeLabelLayout(
			[NotNull] ILabel originalLabel, [NotNull] ILabel dummyLabel, [NotNull] ILabelModelParameter parameter,
			[NotNull] INodeLabelLayout ownerLayout )
		{
			// The geometry comes from the dummy label, while the descriptor is looked up for the
			// original label. A found descriptor decides the mirroring flag, which is the inverse
			// of MirrorPlacementWhenFacingDown; without one the flag is true.
			IOrientedAnchor r = parameter.Model.GetGeometry( parameter, dummyLabel );
			LabelDescriptor descriptor = GetDescriptor( originalLabel, dummyLabel, parameter );
			if( descriptor != null )
			{
				return new DescribedNodeLayout( GeometryExtensions.ToAlgorithmOrientedRect( r ), parameter, ownerLayout, !descriptor.MirrorPlacementWhenFacingDown, descriptor );
			}
			return new PlacedLabelWithOwner( GeometryExtensions.ToAlgorithmOrientedRect( r ), parameter, ownerLayout, true );
		}

		/// <summary>
		/// Returns the descriptor to be used for the given original label.
		/// The descriptor provider of the graph is asked first, then the lookup of the label model's context
		/// and finally a descriptor provider in the lookup of the label model.
		/// </summary>
		/// <returns>a descriptor or <see langword="null"/> if there is no descriptor for the given original label</returns>
		[CanBeNull]
		protected virtual LabelDescriptor GetDescriptor( [NotNull] ILabel originalLabel, [NotNull] ILabel dummyLabel, [NotNull] ILabelModelParameter parameter )
		{
			// Up to three sources are tried in a fixed order, and each is asked only while the
			// descriptor is still null. The first is the graph's provider captured in InitGraph.
			// The second is the lookup of the context built for the original label and parameter.
			// The third is a provider found on the label model itself.
			LabelDescriptor descriptor = null;

			if( descriptorProvider != null )
			{
				descriptor = descriptorProvider.GetDescriptor( originalLabel, parameter );
			}

			if( descriptor == null )
			{
				var context = parameter.Model.GetContext( originalLabel, parameter );
				descriptor = context.Get<LabelDescriptor>();
			}

			if( descriptor == null )
			{
				var provider = parameter.Model.Get<LabelDescriptorProvider>();
				if( provider != null )
				{
					descriptor = provider.GetDescriptor( originalLabel, parameter );
				}
			}

			return descriptor;
		}

		/// <summary>
		/// Creates the layout for an edge label that is created during a layout process.
		/// </summary>
		[CanBeNull]
		protected internal virtual PlacedLabelWithOwner CreateEdgeLabelLayout( [NotNull] ILabel originalLabel, [NotNull] ILabel dummyLabel, [NotNull] ILabelModelParameter parameter,
		                                                                      [NotNull] IEdgeLabelLayout labelLayout )
		{
			// Unlike CreateNodeLabelLayout, the flag passed to the edge label layout is true
			// whether or not a descriptor was found; the descriptor only selects the
			// DescribedLabelLayout type.
			IOrientedAnchor r = parameter.Model.GetGeometry( parameter, dummyLabel );
			LabelDescriptor descriptor = GetDescriptor( originalLabel, dummyLabel, parameter );
			if( descriptor != null )
			{
				return new DescribedLabelLayout( GeometryExtensions.ToAlgorithmOrientedRect( r ), parameter, labelLayout, true, descriptor );
			}
			return new PlacedLabelWithOwner( GeometryExtensions.ToAlgorithmOrientedRect( r ), parameter, labelLayout, true );
		}

		/// <summary>
		/// Returns a copy of the given edge style if styles are to be copied, the style itself otherwise.
		/// Copies are cached per style instance.
		/// </summary>
		internal IEdgeStyle CopyStyle( IEdgeStyle style )
		{
			// With CopyStyles off, the original instance is returned and nothing is cached.
			if( !CopyStyles ) {
				return style;
			}
			IEdgeStyle result;
			// A style is cloned only on its first request, and the clone is stored under the
			// original instance. For example, ten edges sharing one edge style cause a single
			// Clone call, and all their label adapters receive the same copy.
			if( TryGetCachedValue( style, out result ) ) {
				return result;
			}
			result = CloneStyle( style );
			StoreCachedValue( style, result );
			return result;
		}

		/// <summary>
		/// Returns a copy of the given node style if styles are to be copied, the style itself otherwise.
		/// Copies are cached per style instance.
		/// </summary>
		internal INodeStyle CopyStyle( INodeStyle style )
		{
			// Same caching as the edge style overload. Node styles and edge styles share one
			// cache, keyed by their instances.
			if( !CopyStyles ) {
				return style;
			}
			INodeStyle result;
			if( TryGetCachedValue( style, out result ) ) {
				return result;
			}
			result = CloneStyle( style );
			StoreCachedValue( style, result );
			return result;
		}

		/// <summary>
		/// Indicates whether or not the styles of the original graph elements should be copied
		/// for the label layouts that are generated.
		/// </summary>
		public bool CopyStyles
		{
			get { return copyStyles; }
			set { copyStyles = value; }
		}

		/// <summary>
		/// Caches a value for a given <paramref name="element"/>, overwriting an existing mapping.
		/// If <paramref name="element"/> is <code>null</code>, the value is kept in a separate field.
		/// </summary>
		private void StoreCachedValue<T>( [CanBeNull] T element, [CanBeNull] T result ) where T : class
		{
			// A null element stores its value in the dedicated fields, and the flag records that a
			// value exists, since a cached null result is otherwise indistinguishable from no
			// entry.
			if( element == null ) {
				cachedResult = result;
				cachedResultAvailable = true;
				return;
			}
			valueCache[ element ] = result;
		}

		/// <summary>
		/// Gets the value cached for the given <paramref name="element"/>.
		/// </summary>
		/// <returns><code>true</code> if there is a cached value available, <code>false</code> otherwise</returns>
		private bool TryGetCachedValue<T>( [CanBeNull] T element, [CanBeNull] out T result ) where T: class
		{
			// For a null element, the availability flag is what counts. The result may still be
			// null when the stored value is null or of another type.
			if( element == null ) {
				result = cachedResult as T;
				return cachedResultAvailable;
			}
			object cachedValue;
			if( valueCache.TryGetValue( element, out cachedValue ) )
			{
				// The stored value is converted with as, so an entry of a different type gives a
				// null result while the method still returns true.
				result = cachedValue as T;
				return true;
			}
			result = null;
			return false;
		}

		/// <summary>
		/// Clone returns object, so the result is cast back to the caller's style type.
		/// </summary>
		private static T CloneStyle<T>( T style ) where T : class, ICloneable
		{
			return (T) style.Clone();
		}

		private void ClearCachedResult()
		{
			cachedResult = null;
			cachedResultAvailable = false;
			valueCache.Clear();
		}

		private class PortOwnerEdgeProvider : DataProviderBase
		{
			/// <summary>
			/// Answers the dummy-node key: an edge-owned port yields its owning edge, while nodes,
			/// node-owned ports and other objects yield null.
			/// </summary>
			public override object Get( object dataHolder )
			{
				var dummy = dataHolder as IPort;
				return dummy == null ? null : dummy.Owner as IEdge;
			}

			public override bool GetBool( object dataHolder )
			{
				var dummy = dataHolder as IPort;
				return dummy != null && dummy.Owner is IEdge;
			}
		}

		private sealed class MinimumNodeSizeProvider : DataProviderBase
		{
			public override object Get( object dataHolder )
			{
				var node = dataHolder as INode;
				if( node != null )
				{
					// The minimum size comes from the node's own lookup. Nodes without an
					// ISizeConstraintProvider, and anything that isn't a node, get null rather
					// than a zero size.
					var sdp = node.Get<ISizeConstraintProvider<INode>>();
					if( sdp != null )
					{
						SizeD size = sdp.GetMinimumSize( node );
						return new Dimension2D( size.Width, size.Height );
					}
				}
				return null;
			}
		}

		private class IntersectionCalculatorProvider : DataProviderBase
		{
			private readonly bool source;

			public IntersectionCalculatorProvider( bool source )
			{
				this.source = source;
			}

			public override object Get( object dataHolder )
			{
				var edge = dataHolder as IEdge;
				// A fresh calculator is created on every call for the given edge, and source
				// selects which end it measures.
				return edge == null ? null : new EdgeIntersectionCalculator( source, edge );
			}
		}

		private class EdgeIntersectionCalculator : IOffsetCalculator
		{
			private readonly bool source;
			private readonly IEdge edge;

			public EdgeIntersectionCalculator( bool source, IEdge edge )
			{
				this.source = source;
				this.edge = edge;
			}

			public Point2D GetOffsetPoint( INodeLayout nl, double offsetX, double offsetY, double dx, double dy )
			{
				// A port whose owner is an edge has no node shape, so the center of the passed
				// layout is returned.
				IPort port = source ? edge.SourcePort : edge.TargetPort;
				var node = port.Owner as INode;
				if( node == null )
				{
					return new Point2D( nl.X + nl.Width * 0.5, nl.Y + nl.Height * 0.5 );
				}

				// A temporary node copies the style and tag but takes its bounds from the layout
				// being computed. The shape geometry is therefore evaluated at the layout's
				// position and size, not at the node's current bounds.
				var nodeCopy = new DefaultNode();
				nodeCopy.Style = node.Style;
				nodeCopy.Tag = node.Tag;
				nodeCopy.Layout = new zaldaNia.Canvas.Geometry.Rectangle( nl.X, nl.Y, nl.Width, nl.Height );
				IShapeGeometry geom = nodeCopy.Style.Renderer.GetShapeGeometry( nodeCopy, nodeCopy.Style );
				if( geom == null )
				{
					return null;
				}

				double x = nl.X + nl.Width * 0.5;
				double y = nl.Y + nl.Height * 0.5;
				// Offsets are relative to the layout center. An offset point already inside the
				// shape returns null, as does a style whose renderer has no shape geometry.
				if( geom.IsInside( new PointD( x + offsetX, y + offsetY ) ) )
				{
					return null;
				}

				// find a start outside the node
				double pox = x + offsetX - dx * 5;
				// The walk starts five direction steps before the offset point. Each loop step
				// moves one (dx, dy) along the line, so the step length equals the length of that
				// vector.
				double poy = y + offsetY - dy * 5;

				// The walk takes up to twice this many steps. For a 40×20 layout, ratio is 10 + 40
				// = 50, giving at most 100 steps.
				double ratio = 10 + Math.Max( nl.Width, nl.Height );
				double px = x;
				double py = y;
				for( double i = 0; i < ratio * 2; i++ ) {
					double tx = pox + dx * i;
					double ty = poy + dy * i;
					// The first point found inside the shape becomes one end of the segment, and a
					// point two steps back becomes the outer end, so the boundary lies between
					// them. If no step lands inside, the segment runs from the layout center to
					// the starting point.
					if( geom.IsInside( new PointD( tx, ty ) ) ) {
						px = tx;
						py = ty;
						pox = px - dx * 2;
						poy = py - dy * 2;
						break;
					}
				}

				// A found intersection is returned relative to the center. For example, with the
				// center at (20, 10) and the hit at (40, 10), the result is (20, 0). Without a
				// hit, the original offset is returned unchanged.
				PointD? p = geom.GetIntersection( new PointD( px, py ), new PointD( pox, poy ) );
				if( p.HasValue ) {
					return new Point2D( p.Value.X - x, p.Value.Y - y );
				}
				return new Point2D( offsetX, offsetY );
			}
		}

		private class GroupNodeInsetsProvider : DataProviderBase
		{
			/// <summary>
			/// One zero-insets instance per provider is returned for every node that has no
			/// IInsetsProvider.
			/// </summary>
			private readonly Insets noInsets = new Insets( 0, 0, 0, 0 );

			public override object Get( object dataHolder )
			{
				var node = dataHolder as INode;
				if( node != null )
				{
					var idp = node.Lookup( typeof( IInsetsProvider<INode> ) ) as IInsetsProvider<INode>;
					if( idp == null )
					{
						return noInsets;
					}
					InsetsD insets = idp.GetInsets( node );
					// InsetsD values are passed in top, left, bottom, right order, which is the
					// argument order this Insets constructor takes. Non-nodes get null.
					return new Insets( insets.Top, insets.Left, insets.Bottom, insets.Right );
				}
				return null;
			}
		}

		private class IsGroupNodeProvider : DataProviderBase
		{
			private readonly IHierarchy<INode> hierarchy;

			public IsGroupNodeProvider( IHierarchy<INode> hierarchy )
			{
				this.hierarchy = hierarchy;
			}

			public override object Get( object dataHolder )
			{
				return GetBool( dataHolder );
			}

			/// <summary>
			/// A node counts as a group exactly when the hierarchy says it is not a leaf. Get
			/// returns this result boxed.
			/// </summary>
			public override bool GetBool( object dataHolder )
			{
				var node = dataHolder as INode;
				return node != null && !hierarchy.IsLeaf( node );
			}
		}

		private class NodeIdProvider : DataProviderBase
		{
			public override object Get( object dataHolder )
			{
				// Each node serves as its own identifier, which ParentNodeIdProvider matches by
				// returning parent node objects.
				return dataHolder;
			}
		}

		private class ParentNodeIdProvider : DataProviderBase
		{
			private readonly IHierarchy<INode> hierarchy;
			private readonly INode rootNode;

			public ParentNodeIdProvider( IHierarchy<INode> hierarchy )
			{
				this.hierarchy = hierarchy;
				// The root is read once at construction, and nodes whose parent is that root
				// report null, meaning they are top-level.
				rootNode = hierarchy.Root;
			}

			public override object Get( object dataHolder )
			{
				var node = dataHolder as INode;
				if( node != null )
				{
					var parent = hierarchy.GetParent( node );
					if( parent == rootNode )
					{
						return null;
					}

					return parent;
				}
				return null;
			}
		}

		private class SelectionProvider : DataProviderBase
		{
			private readonly LayoutGraphAdapter owner;

			public SelectionProvider( LayoutGraphAdapter owner )
			{
				this.owner = owner;
			}

			public override object Get( object dataHolder )
			{
				return GetBool( dataHolder );
			}

			public override bool GetBool( object dataHolder )
			{
				// The selection model is read through the owner on every call, so a model assigned
				// after construction is used. No model, or an object that isn't an IModelItem,
				// means not selected.
				if( owner.SelectionModel == null )
				{
					return false;
				}

				var item = dataHolder as IModelItem;
				if( item == null )
				{
					return false;
				}

				return owner.selectionModel.IsSelected( item );
			}
		}

		/// <summary>
		/// Presents an edge-owned port as a node box centered on the port location. Only the size
		/// is stored; the position is derived from the port on every read.
		/// </summary>
		private sealed class EdgePortNodeLayout : INodeLayout
		{
			private readonly LayoutGraphAdapter owner;
			private readonly IPort portDummy;
			private double width;
			private double height;

			public EdgePortNodeLayout( LayoutGraphAdapter owner, IPort port, double width, double height )
			{
				this.owner = owner;
				portDummy = port;
				this.width = width;
				this.height = height;
			}

			public double X
			{
				// For example, a 3×3 dummy on a port at (10, 10) reports X = 8.5 and Y = 8.5.
				get { return portDummy.Location.X - width * 0.5; }
			}

			public double Y
			{
				get { return portDummy.Location.Y - height * 0.5; }
			}

			public double Width
			{
				get { return width; }
			}

			public double Height
			{
				get { return height; }
			}

			public void SetPosition( double x, double y )
			{
				// The requested top-left corner is turned back into a center before the port is
				// moved. A move to (8.5, 8.5) with a 3×3 size places the port at (10, 10).
				owner.SetPortLocation( portDummy, new PointD( x + width * 0.5, y + height * 0.5 ) );
			}

			void INodeLayout.SetLocation( double x, double y )
			{
				SetPosition( x, y );
			}

			public void SetSize( double width, double height )
			{
				// Only the local size changes and the port stays put, so X and Y shift to keep the
				// box centered on the port.
				this.width = width;
				this.height = height;
			}
		}

		/// <summary>
		/// Serves edges between two nodes. Bends are read and written through the graph, while
		/// SourcePoint and TargetPoint are read as offsets from the centers of the node boxes
		/// passed in.
		/// </summary>
		private class BentEdgeLayout : IEdgeLayout
		{
			private readonly IGraph graph;
			private readonly IEdge edge;
			private readonly IRectangle targetBox;
			private readonly IRectangle sourceBox;

			public BentEdgeLayout( IGraph graph, IRectangle sourceBox, IEdge edge, IRectangle targetBox )
			{
				this.graph = graph;
				this.sourceBox = sourceBox;
				this.edge = edge;
				this.targetBox = targetBox;
			}

			public int GetPointCount()
			{
				return edge.Bends.Count;
			}

			public Point2D GetPoint( int index )
			{
				IPoint p = edge.Bends[ index ].Location;
				return new Point2D( p.X, p.Y );
			}

			public void SetPoint( int index, double x, double y )
			{
				graph.MoveBend( edge.Bends[ index ], new PointD( x, y ) );
			}

			public void AddPoint( double x, double y )
			{
				// New points are appended after the existing bends by inserting at index
				// Bends.Count.
				graph.AddBend( edge, edge.Bends.Count, new PointD( x, y ) );
			}

			public void ClearPoints()
			{
				GraphEdgeHelper.ClearBends( graph, edge );
			}

			public Point2D SourcePoint
			{
				get
				{
					IPoint p = edge.SourcePort.Location;
					return new Point2D(
							p.X - ( sourceBox.X + sourceBox.Width * 0.5 ), p.Y - ( sourceBox.Y + sourceBox.Height * 0.5 )
					);
				}
				set { GraphEdgeHelper.SetPortLocation( graph, edge.SourcePort, GeometryExtensions.ToPointD( value ) ); }
			}

			public Point2D TargetPoint
			{
				get
				{
					IPoint p = edge.TargetPort.Location;
					return new Point2D(
							p.X - ( targetBox.X + targetBox.Width * 0.5 ), p.Y - ( targetBox.Y + targetBox.Height * 0.5 )
					);
				}
				set { GraphEdgeHelper.SetPortLocation( graph, edge.TargetPort, GeometryExtensions.ToPointD( value ) ); }
			}
		}

		/// <summary>
		/// Serves edges with at least one end on another edge. An end whose owner isn't a node
		/// reads as the origin, and writes to it are ignored.
		/// </summary>
		private class SimpleEdgeLayout : IEdgeLayout
		{
			private readonly IGraph graph;
			private readonly IEdge edge;

			public SimpleEdgeLayout( IGraph graph, IEdge edge )
			{
				this.graph = graph;
				this.edge = edge;
			}

			public int GetPointCount()
			{
				return edge.Bends.Count;
			}

			public Point2D GetPoint( int index )
			{
				IPoint p = edge.Bends[ index ].Location;
				return new Point2D( p.X, p.Y );
			}

			public void SetPoint( int index, double x, double y )
			{
				graph.MoveBend( edge.Bends[ index ], new PointD( x, y ) );
			}

			public void AddPoint( double x, double y )
			{
				graph.AddBend( edge, edge.Bends.Count, new PointD( x, y ) );
			}

			public void ClearPoints()
			{
				GraphEdgeHelper.ClearBends( graph, edge );
			}

			public Point2D SourcePoint
			{
				get
				{
					// The owner's current layout is read on every call, so the offset follows the
					// node's present bounds.
					var owner = edge.SourcePort.Owner as INode;
					if( owner != null )
					{
						IPoint p = edge.SourcePort.Location;
						IRectangle box = owner.Layout;
						return new Point2D(
								p.X - ( box.X + box.Width * 0.5 ),
								p.Y - ( box.Y + box.Height * 0.5 )
						);
					}
					return Point2D.Origin;
				}
				set
				{
					var owner = edge.SourcePort.Owner as INode;
					if( owner != null )
					{
						GraphEdgeHelper.SetPortLocation( graph, edge.SourcePort, GeometryExtensions.ToPointD( value ) );
					}
				}
			}

			public Point2D TargetPoint
			{
				get
				{
					var owner = edge.TargetPort.Owner as INode;
					if( owner != null )
					{
						IPoint p = edge.TargetPort.Location;
						IRectangle box = owner.Layout;
						return new Point2D(
								p.X - ( box.X + box.Width * 0.5 ),
								p.Y - ( box.Y + box.Height * 0.5 )
						);
					}
					return Point2D.Origin;
				}
				set
				{
					var owner = edge.TargetPort.Owner as INode;
					if( owner != null )
					{
						GraphEdgeHelper.SetPortLocation( graph, edge.TargetPort, GeometryExtensions.ToPointD( value ) );
					}
				}
			}
		}

		/// <summary>
		/// Reads and writes go directly to the node's own Rectangle, so every change shows on the
		/// node at once.
		/// </summary>
		private class NodeLayoutAdapter : INodeLayout
		{
			private readonly zaldaNia.Canvas.Geometry.Rectangle data;

			public NodeLayoutAdapter( zaldaNia.Canvas.Geometry.Rectangle data )
			{
				this.data = data;
			}

			public double X
			{
				get { return data.X; }
			}

			public double Y
			{
				get { return data.Y; }
			}

			public double Width
			{
				get { return data.Width; }
			}

			public double Height
			{
				get { return data.Height; }
			}

			public void SetLocation( double x, double y )
			{
				data.X = x;
				data.Y = y;
			}

			public void SetSize( double width, double height )
			{
				data.Width = width;
				data.Height = height;
			}
		}

		/// <summary>
		/// The enumerator is moved forward in the constructor and again in Next, so HasNext always
		/// shows whether Current holds a value.
		/// </summary>
		private class ItemCursor : IIterator
		{
			private readonly IEnumerator enumerator;
			private bool hasCurrent;

			public ItemCursor( IEnumerable enumerable )
			{
				this.enumerator = enumerable.GetEnumerator();
				// The constructor already advances once, so an empty sequence reports HasNext
				// false before any Next call.
				hasCurrent = enumerator.MoveNext();
			}

			public bool HasNext
			{
				get { return hasCurrent; }
			}

			public object Next()
			{
				object current = enumerator.Current;
				// Current is read before advancing, which keeps one item of lookahead: with items
				// A and B, the first Next returns A and leaves HasNext true for B.
				hasCurrent = enumerator.MoveNext();
				return current;
			}

			public void Remove()
			{
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Yields only edges whose source and target ports are both owned by non-edges, the
		/// counterpart of the node list when dummy ports are left out.
		/// </summary>
		private class EdgeCursor : IIterator
		{
			private readonly IEnumerator<IEdge> edgeEnumerator;
			private bool hasCurrent;

			public EdgeCursor( IEnumerable<IEdge> enumerable )
			{
				this.edgeEnumerator = enumerable.GetEnumerator();
				SetCurrent();
			}

			private void SetCurrent()
			{
				// Skipping stops at the first edge with neither end on an edge, or when the
				// sequence ends. For example, with edges e1 (node to edge), e2 (node to node) and
				// e3, construction settles on e2.
				hasCurrent = edgeEnumerator.MoveNext();
				while( hasCurrent && ( edgeEnumerator.Current.SourcePort.Owner is IEdge || edgeEnumerator.Current.TargetPort.Owner is IEdge ) ) {
					hasCurrent = edgeEnumerator.MoveNext();
				}
			}

			public bool HasNext
			{
				get { return hasCurrent; }
			}

			public object Next()
			{
				object current = edgeEnumerator.Current;
				SetCurrent();
				return current;
			}

			public void Remove()
			{
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Yields every node first and then each edge-owned port that has attached edges, in edge
		/// order, with one item of lookahead so HasNext is exact in both phases.
		/// </summary>
		private class NodeAndPortCursor : IIterator {
			private readonly IGraph graph;
			private readonly IEnumerator nodeEnumerator;
			private bool hasCurrent;
			private bool nodesDone;
			private readonly IEnumerator<IEdge> edgeEnumerator;
			private IEnumerator<IPort> portEnumerator;

			public NodeAndPortCursor( IGraph graph, IEnumerable<INode> nodeEnumerable, IEnumerable<IEdge> edgeEnumerable )
			{
				this.graph = graph;
				nodeEnumerator = nodeEnumerable.GetEnumerator();
				edgeEnumerator = edgeEnumerable.GetEnumerator();
				hasCurrent = nodeEnumerator.MoveNext();
			}

			public bool HasNext
			{
				get { return hasCurrent; }
			}

			private bool FindNextEdgeToEdge()
			{
				while( true )
				{
					// Edges without ports are skipped. portEnumerator stays non-null while the
					// current edge still has unvisited ports, so a later call continues within the
					// same edge.
					while( portEnumerator == null && edgeEnumerator.MoveNext() )
					{
						IListEnumerable<IPort> ports = edgeEnumerator.Current.Ports;
						if( ports.Count > 0 )
						{
							portEnumerator = ports.GetEnumerator();
						}
					}
					if( portEnumerator == null )
					{
						return false;
					}
					while( portEnumerator.MoveNext() )
					{
						// A port qualifies on the same test InitGraph uses for dummy layouts,
						// namely at least one adjacent edge. On success the enumerator stays on
						// that port for Next to read.
						if( graph.GetAdjacentEdges( portEnumerator.Current, EdgeDirections.All ).Count > 0 )
						{
							return true;
						}
					}
					// The current edge's ports are exhausted, so the outer loop moves to the next
					// edge; the method returns false once the edges run out.
					portEnumerator = null;
				}
			}

			public object Next()
			{
				if( !nodesDone )
				{
					var next = nodeEnumerator.Current;
					hasCurrent = nodeEnumerator.MoveNext();
					// After the last node, the cursor moves on to the ports at once, so HasNext
					// covers the port phase too.
					if( !hasCurrent )
					{
						nodesDone = true;
						hasCurrent = FindNextEdgeToEdge();
					}
					return next;
				}
				if( portEnumerator != null )
				{
					// The found port is read before the search for the next one moves the
					// enumerator on.
					IPort next = portEnumerator.Current;
					hasCurrent = FindNextEdgeToEdge();
					return next;
				}
				// Reached only when Next is called after HasNext has become false.
				throw new NotSupportedException();
			}

			public void Remove()
			{
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Wraps a node label for the layout. Size changes are written back as the label's
		/// preferred size, and UserData maps onto the label's model parameter.
		/// </summary>
		private class NodeLabelLayoutAdapter : LabelModelHolder
		{
			private readonly LayoutGraphAdapter owner;
			private readonly ILabel label;
			private readonly NodeLabelModelImpl labelModel;

			public NodeLabelLayoutAdapter( LayoutGraphAdapter owner, ILabel label, INodeStyle style )
			{
				this.owner = owner;
				this.label = label;
				RectD bounds = label.Layout.GetBounds();
				// A label with negative bounds gets a fallback box at the node's top-left corner
				// using the preferred size, clamped to zero. A preferred size of (-1, 12) becomes
				// a 0×12 box.
				if( bounds.Width < 0 || bounds.Height < 0 )
				{
					var node = (INode) label.Owner;
					SizeD size = label.PreferredSize;
					base.OrientedBox = new OrientedRectangle( node.Layout.X, node.Layout.Y, Math.Max( 0, size.Width ), Math.Max( 0, size.Height ) );
				}
				else
				{
					base.OrientedBox = GeometryExtensions.ToAlgorithmOrientedRect( label.Layout );
				}
				labelModel = new NodeLabelModelImpl( label, owner, style );
			}

			public override OrientedRectangle OrientedBox
			{
				get { return base.OrientedBox; }
				set
				{
					// The new size is pushed to the graph before the box is stored, so the label's
					// preferred size and the layout box match.
					owner.graph.SetLabelPreferredSize( label, new SizeD( value.Width, value.Height ) );
					base.OrientedBox = value;
				}
			}

			public override RectangleD Box
			{
				get { return base.Box; }
				// Only the label's preferred size is updated here; the stored box itself is left
				// as it was.
				set { owner.graph.SetLabelPreferredSize( label, new SizeD( value.Width, value.Height ) ); }
			}

			public override INodeLabelModel LabelModel
			{
				get { return labelModel; }
			}

			public override object UserData
			{
				get { return label.LabelModelParameter; }
				// The value must be a ILabelModelParameter, or the cast throws.
				set { owner.graph.SetLabelModelParameter( label, (ILabelModelParameter) value ); }
			}
		}

		/// <summary>
		/// Edge-label counterpart of NodeLabelLayoutAdapter, with the same write-back of sizes and
		/// model parameters.
		/// </summary>
		private class EdgeLabelLayoutAdapter : PlacementLabel
		{
			private readonly LayoutGraphAdapter owner;
			private readonly ILabel label;
			private readonly EdgeLabelModelImpl labelModel;

			public EdgeLabelLayoutAdapter( LayoutGraphAdapter owner, ILabel label, IEdgeStyle edgeStyle, INodeStyle sourceStyle, INodeStyle targetStyle )
			{
				this.owner = owner;
				this.label = label;
				RectD bounds = label.Layout.GetBounds();
				if( bounds.Width < 0 || bounds.Height < 0 )
				{
					var edge = (IEdge) label.Owner;
					IPoint location = edge.SourcePort.Location;
					SizeD size = label.PreferredSize;
					// The fallback anchor sits at the source port, shifted down by the clamped
					// height. A port at (100, 50) with preferred size 30×12 yields an anchor at
					// (100, 62) and a 30×12 box.
					base.OrientedBox = new OrientedRectangle( location.X, location.Y + Math.Max( 0, size.Height ), Math.Max( 0, size.Width ), Math.Max( 0, size.Height ) );
				}
				else
				{
					base.OrientedBox = GeometryExtensions.ToAlgorithmOrientedRect( label.Layout );
				}
				labelModel = new EdgeLabelModelImpl( label, owner, edgeStyle, sourceStyle, targetStyle );
			}

			public override OrientedRectangle OrientedBox
			{
				get { return base.OrientedBox; }
				set
				{
					owner.graph.SetLabelPreferredSize( label, new SizeD( value.Width, value.Height ) );
					base.OrientedBox = value;
				}
			}

			public override RectangleD Box
			{
				get { return base.Box; }
				set { owner.graph.SetLabelPreferredSize( label, new SizeD( value.Width, value.Height ) ); }
			}

			public override IEdgeLabelModel LabelModel
			{
				get { return labelModel; }
			}

			public override object UserData
			{
				get { return label.LabelModelParameter; }
				// The value must be an ILabelModelParameter or the cast throws.
				set { owner.graph.SetLabelModelParameter( label, (ILabelModelParameter) value ); }
			}
		}

		private sealed class ReferenceEqualityComparer : IEqualityComparer<object>
		{
			bool IEqualityComparer<object>.Equals( object x, object y )
			{
				// Both arguments are typed object, so == compares references even for types that
				// overload equality.
				return x == y;
			}

			public int GetHashCode( object obj )
			{
				return obj.GetHashCode();
			}
		}
	}
}
