/*
 * Adapts a mutable graph to the read-and-write interfaces that layout algorithms use. Nodes and
 * edge-owned ports become boxes, edges become bend-and-endpoint layouts, labels become label
 * layouts, and named data providers answer per-element queries. Nothing is built until the first
 * call to GetNodes or GetEdges, which runs EagerAdaption once to fill the layout caches and the
 * provider dictionary; later Get...Layout calls read those caches and create missing entries on
 * demand. Layout objects write position, bend and label changes straight back into the graph, so
 * ApplyLayout wraps the algorithm run in a transaction that is committed on success and cancelled
 * otherwise. Optional style cloning keeps private copies of node and edge styles, keyed by
 * reference, for the label layouts and the port-label candidate model.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AlgorithmCore;
using GraphCore;
using zaldaNia.Geometry;
using zaldaNia.Graph.Styles;
using zaldaNia.Utils;
using INode = zaldaNia.Graph.INode;
using INodeStyle = GraphCore.INodeStyle;
using IEdgeStyle = GraphCore.IEdgeStyle;
using IPortStyle = GraphCore.IPortStyle;
using IStyleRenderer = GraphCore.IStyleRenderer;
using IPathRenderer = GraphCore.IPathRenderer;
using IPoint = GraphCore.IPoint;
using ISize = GraphCore.ISize;
using ILookup = GraphCore.ILookup;

namespace GraphLayout
{
	/// <summary>
	/// Exposes a view of an <see cref="IGraph"/> that can be processed by layout algorithms.
	/// </summary>
	public partial class LayoutGraphAdapter : ILayoutData, IGraphSource {

		/// <summary>
		/// The <see cref="IGraph"/> that is adapted by this instance.
		/// </summary>
		private IGraph graph;

		/// <summary>
		/// Maps nodes, edges and edge ports to their layouts.
		/// </summary>
		private readonly EdgeBoundMap<GraphElement, object> layoutCache;

		/// <summary>
		/// Maps nodes and ports to their node label layouts.
		/// </summary>
		private readonly EdgeBoundMap<GraphElement, GroupOwner[]> nodeLabelLayouts;

		/// <summary>
		/// Maps edges to their edge label layouts.
		/// </summary>
		private readonly EdgeBoundMap<IEdge, IEdgeLabelLayout[]> edgeLabelLayouts;

		/// <summary>
		/// Maps labels to the node label layout created for them.
		/// </summary>
		private readonly EdgeBoundMap<ILabel, GroupOwner> nodeLabelLayoutMap;

		/// <summary>
		/// Maps labels to the edge label layout created for them.
		/// </summary>
		private readonly EdgeBoundMap<ILabel, IEdgeLabelLayout> edgeLabelLayoutMap;

		/// <summary>
		/// Stores the port labels that have already been assigned to a layout.
		/// </summary>
		private readonly HashSet<ILabel> handledPortLabels;

		/// <summary>
		/// The selection model to (optionally) reflect the selection state.
		/// </summary>
		private ISelectionModel<GraphElement> selectionModel;

		/// <summary>
		/// Result of CreateContext, taken once during EagerAdaption; it may be null, in which case
		/// FindLabelModel goes straight to its second lookup.
		/// </summary>
		private ILayoutContext layoutContext;

		/// <summary>
		/// Edge label placements read from the graph's E0ls data under EdgeLabelPlacementKey; may
		/// be null, and when non-null CreateEdgeLabelLayouts consults only this map.
		/// </summary>
		private EdgeBoundMap<object, object> edgeLabelPlacements;

		/// <summary>
		/// Set at the end of EagerAdaption so that it runs only once; a second run would call
		/// Dictionary.Add with keys already present and throw.
		/// </summary>
		private bool initialized;

		/// <summary>
		/// Chooses how CreateEdgeLabelLayouts derives a placement when edgeLabelPlacements is null:
		/// None adds no placement, Parameter converts the label's layout parameter itself, and any
		/// other value converts the parameter's G0Lv() model.
		/// </summary>
		private EdgeLabelMode edgeLabelMode;

		/// <summary>
		/// Per-label choice, read through CreateMapping, of whether a port label becomes a node
		/// label layout or an edge label layout; the constructor sets a constant of AsNodeLabel.
		/// </summary>
		private DataMap<ILabel, ScalingMode> labelPlacements;

		/// <summary>
		/// Width and height given to each layout that CreatePortLayout makes for an edge-owned
		/// port; the constructor sets 3 by 3.
		/// </summary>
		private SizeD defaultNodeSize;

		/// <summary>
		/// Read by GetNodes and GetEdges to pick which enumerable they return.
		/// </summary>
		private bool filteringDisabled;

		/// <summary>
		/// When true, EagerAdaption registers MultiEdgePortProvider instances for ports shared by
		/// more than one edge end; on by default.
		/// </summary>
		private bool portDummyCreationEnabled;

		/// <summary>
		/// When true, EagerAdaption fills per-edge port-side data under EdgeKeyTable.AwxK and awxj
		/// unless the graph already supplied those keys; off by default.
		/// </summary>
		private bool edgeLabelDummyEnabled;

		/// <summary>
		/// Decides whether ApplyLayout wraps the algorithm and whether EdgeLabelCandidateModel
		/// accepts positions in the first or the second of its two search cases.
		/// </summary>
		private PortLabelMode portLabelMode;

		/// <summary>
		/// When false, GetCachedNodeStyle and GetCachedLabelStyle hand back the style they are
		/// given unchanged.
		/// </summary>
		private bool styleCloningEnabled;

		/// <summary>
		/// Copy made for a null style, kept outside mappedStyles because Dictionary does not accept
		/// null keys.
		/// </summary>
		private object lastStyleIn;

		/// <summary>
		/// Tells a stored null-style copy apart from nothing stored, since lastStyleIn itself may
		/// be null either way.
		/// </summary>
		private bool lastStyleEverUsed;

		/// <summary>
		/// Stores a mapping from a specific data key to a corresponding data provider.
		/// </summary>
		private readonly Dictionary<object, IDataProvider> dataProviders = new Dictionary<object, IDataProvider>();

		/// <summary>
		/// Stores the copies of the styles that have already been cloned.
		/// </summary>
		private readonly Dictionary<object, object> mappedStyles = new Dictionary<object, object>(new ReferenceEqualityComparer());

		/// <summary>
		/// Initializes an instance of the <see cref="LayoutGraphAdapter"/> class without an associated graph.
		/// </summary>
		/// <remarks>
		/// To work properly, instances of this class have to be associated with a graph.
		/// When using this constructor, the graph has to be set via the <see cref="AdaptedGraph"/> property.
		/// </remarks>
		public LayoutGraphAdapter() {
			// The node size and label placement defaults are set first, then the caches, which are
			// readonly and so can only be assigned in a constructor, then the remaining flags.
			SetDefaultNodeSize(new SizeD(3, 3));
			LabelPlacements = new DataMap<ILabel, ScalingMode> { Constant = ScalingMode.AsNodeLabel };
			SetFilteringDisabled(false);
			// These five maps are NodeDictionary instances behind the EdgeBoundMap field type;
			// EagerAdaption fills them and the public Get...Layouts methods add to them lazily.
			layoutCache = new NodeDictionary<GraphElement, object>();
			nodeLabelLayouts = new NodeDictionary<GraphElement, GroupOwner[]>();
			edgeLabelLayouts = new NodeDictionary<IEdge, IEdgeLabelLayout[]>();
			nodeLabelLayoutMap = new NodeDictionary<ILabel, GroupOwner>();
			edgeLabelLayoutMap = new NodeDictionary<ILabel, IEdgeLabelLayout>();
			handledPortLabels = new HashSet<ILabel>();
			SetEdgeLabelDummyEnabled(false);
			SetPortDummyCreationEnabled(true);
			SetPortLabelMode(PortLabelMode.None);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LayoutGraphAdapter"/> class that is associated with the specified graph.
		/// </summary>
		/// <param name="graph">The graph to associate this instance with.</param>
		/// <param name="selectionModel">An optional selection model that indicates graph elements as being selected.</param>
		public LayoutGraphAdapter([NotNull] IGraph graph, [Nullable] ISelectionModel<GraphElement> selectionModel = null)
			: this() {
			// Throws with the parameter name graph before the AdaptedGraph setter, which would
			// report value, is reached.
			if (graph == null) {
				throw new ArgumentNullException("graph");
			}
			SelectionModel = selectionModel;
			AdaptedGraph = graph;
		}

		/// <summary>
		/// Creates the layouts and data providers for the given graph before it is exposed to a layout algorithm.
		/// </summary>
		/// <param name="graph">The graph that will be adapted.</param>
		private void EagerAdaption(IGraph graph) {
			// Order matters in this method: default providers are registered first,
			// graph-registered data then replaces them, and the port-side data is added last only
			// for keys still free.
			layoutContext = CreateContext(graph);
			// Fetched before any label layout is built, because CreateEdgeLabelLayouts, called
			// further down, checks this map first.
			edgeLabelPlacements = MapFactory.cVFu(graph.E0ls(), (object)EdgeLabelPlacementKey);
			// Dictionary.Add throws on an existing key, so these defaults assume an empty
			// dictionary; graph data under the same keys is applied after all defaults are in
			// place.
			dataProviders.Add(OriginalNodeDpKey, new IdentityProvider());
			dataProviders.Add(OriginalEdgeDpKey, new IdentityProvider());
			dataProviders.Add(OriginalNodeLabelDpKey, new OriginalNodeLabelProvider());
			dataProviders.Add(OriginalEdgeLabelDpKey, new OriginalEdgeLabelProvider());
			dataProviders.Add(OriginalSourcePortDpKey, new EdgePortProvider(true));
			dataProviders.Add(OriginalTargetPortDpKey, new EdgePortProvider(false));
			dataProviders.Add(OriginalTagDpKey, new TagProvider());
			dataProviders.Add(UnconnectedPortsDpKey, new UnconnectedPortsProvider(this));

			// Nodes go before edges, so CreateNodeLabelLayouts claims its port labels in
			// handledPortLabels before any edge asks for them.
			foreach (INode node in graph.j0l1()) {
				layoutCache[(GraphElement)node] = CreateNodeLayout(node);
				nodeLabelLayouts[(GraphElement)node] = CreateNodeLabelLayouts(node);
			}

			// For each edge, its own edge-owned ports get a PortLayout and an empty node-label
			// array, but only if at least one edge uses them; unused ports stay out of layoutCache
			// and are built lazily by GetNodeOrPortLayout if asked.
			foreach (IEdge edge in graph.USoA()) {
				foreach (IPort port in ((IPortOwner)edge).H0yA()) {
					if (graph.D0lF(port, EdgeDirection.Both).Count > 0) {
						layoutCache[(GraphElement)port] = CreatePortLayout(port);
						nodeLabelLayouts[(GraphElement)port] = EmptyNodeLabels;
					}
				}
				// CreateEdgeLayout throws when neither end is edge-owned and one end is not owned
				// by a node; that aborts adaption before initialized is set.
				layoutCache[(GraphElement)edge] = CreateEdgeLayout(edge);
				edgeLabelLayouts[edge] = CreateEdgeLabelLayouts(edge);
			}

			// One SelectionProvider instance answers both keys, so they always report the same
			// selection state.
			IDataProvider selectionProvider = new SelectionProvider(this);
			dataProviders.Add(NodeKeys.kwWk, selectionProvider);
			dataProviders.Add(NodeKeys.hwWA, selectionProvider);
			// Port-label candidate models for the source end (true) and the target end (false) of
			// each edge.
			dataProviders.Add(PortKeys.vwW6, new EdgeLabelCandidateProvider(true, this));
			dataProviders.Add(PortKeys.WwWv, new EdgeLabelCandidateProvider(false, this));

			// The four providers below are registered only when this check on the graph passes;
			// otherwise requests for those keys fall through to GetDataProvider's feature-source
			// lookup.
			if (zxzq.yxzO(graph).CxzK()) {
				dataProviders.Add(AlgorithmCore.DataKeys.Ewuo, new NodeFilterProvider(graph));
				dataProviders.Add((TypedKey<object>)AlgorithmCore.DataKeys.Jwur, new NodeOwnerProvider(graph));
				dataProviders.Add((TypedKey<object>)AlgorithmCore.DataKeys.ewul, new IdentityProvider());
				dataProviders.Add(AlgorithmCore.DataKeys.ewu5, new NodeInsetsProvider());
			}

			// Maps each edge-owned port to its owning edge; see PortOwnerEdgeProvider.
			dataProviders.Add(PortDummyNodeDpKey, new PortOwnerEdgeProvider());
			dataProviders.Add(AlgorithmCore.DataKeys.Lwu4, new NodeSizeProvider());

			// Each multi-edge provider is added only if some port is actually shared: rxve counts
			// go with the target-side provider and sxvM counts with the source-side one, matching
			// the checks inside MultiEdgePortProvider.GetValue.
			if (IsPortDummyCreationEnabled()) {
				if (graph.H0yA().Any(port => EdgeEndpoints.rxve(graph, port) > 1)) {
					dataProviders.Add((TypedKey2<object>)EdgeKeyTable.Twxa, new MultiEdgePortProvider(this, false));
				}
				if (graph.H0yA().Any(port => EdgeEndpoints.sxvM(graph, port) > 1)) {
					dataProviders.Add((TypedKey2<object>)EdgeKeyTable.ywx8, new MultiEdgePortProvider(this, true));
				}
			}

			// data registered at the graph replaces the default providers
			foreach (object dataKey in graph.E0ls().p0qV()) {
				// Removing the default first makes GetDataProvider miss the dictionary and build a
				// WritableDataMap from the graph's IFeatureSource, which AddDataProvider stores
				// under the same key. If that lookup yields nothing, the key ends up with no
				// provider at all rather than the default.
				if (dataProviders.ContainsKey(dataKey)) {
					dataProviders.Remove(dataKey);
				}
				GetDataProvider(dataKey);
			}

			// Port-side data is produced only with edge label dummies enabled and only for keys
			// the graph did not already supply, because the loop above has already placed any
			// graph data in dataProviders.
			bool addSourceSides = IsEdgeLabelDummyEnabled() && !dataProviders.ContainsKey(EdgeKeyTable.AwxK);
			bool addTargetSides = IsEdgeLabelDummyEnabled() && !dataProviders.ContainsKey(EdgeKeyTable.awxj);
			if (addSourceSides || addTargetSides) {
				NodeDictionary<IEdge, ElementStyle> sourceSides = null;
				NodeDictionary<IEdge, ElementStyle> targetSides = null;
				if (addSourceSides) {
					sourceSides = new NodeDictionary<IEdge, ElementStyle>();
					AddDataProvider<IEdge, ElementStyle>(EdgeKeyTable.AwxK, sourceSides);
				}
				if (addTargetSides) {
					targetSides = new NodeDictionary<IEdge, ElementStyle>();
					AddDataProvider<IEdge, ElementStyle>(EdgeKeyTable.awxj, targetSides);
				}
				// Each entry records the side of the owner node at which the port lies, computed
				// once from the geometry at this moment; later port moves do not update it.
				foreach (IEdge edge in graph.USoA()) {
					if (addSourceSides) {
						sourceSides[edge] = ElementStyle.Create(GetPortSide(edge.SourcePort), true);
					}
					if (addTargetSides) {
						targetSides[edge] = ElementStyle.Create(GetPortSide(edge.TargetPort), true);
					}
				}
			}

			// Drops the style copies made while building label layouts above, so later style
			// lookups start with empty caches and make fresh copies.
			ResetState();
			initialized = true;
		}

		/// <summary>
		/// Determines the side of its owner node at which the given port lies.
		/// </summary>
		private static PortSide GetPortSide(IPort port) {
			// Ports owned by an edge have no node to measure against and report Any.
			var node = port.Owner as INode;
			if (node == null) {
				return PortSide.Any;
			}
			// horizontalDistance is the smaller gap between the port's X and either bounds.X or
			// bounds.mxrn(); verticalDistance is the same for Y with bounds.Y and Yxrh(). The
			// smaller of the two selects the axis tested below.
			RectD bounds = GeometryHelper.cxoI(node.Layout);
			PointD location = EdgeEndpoints.yxvw(port);
			double horizontalDistance = Math.Min(Math.Abs(location.X - bounds.X), Math.Abs(location.X - bounds.mxrn()));
			double verticalDistance = Math.Min(Math.Abs(location.Y - bounds.Y), Math.Abs(location.Y - bounds.Yxrh()));
			// On the chosen axis, the port's offset from the center is divided by the node's
			// extent and must exceed 0.3 in either direction. Example: CenterX 50, Width 100 and
			// port X 95 give relativeX 0.45, so East; port X 60 gives 0.1, so Any.
			if (horizontalDistance < verticalDistance) {
				// A zero width or height yields 0, which lies within ±0.3 and so gives Any instead
				// of a division by zero.
				double relativeX = bounds.Width != 0 ? (location.X - bounds.CenterX) / bounds.Width : 0;
				if (relativeX > 0.3) {
					return PortSide.East;
				}
				if (relativeX < -0.3) {
					return PortSide.West;
				}
			} else {
				double relativeY = bounds.Height != 0 ? (location.Y - bounds.CenterY) / bounds.Height : 0;
				if (relativeY > 0.3) {
					return PortSide.South;
				}
				if (relativeY < -0.3) {
					return PortSide.North;
				}
			}
			return PortSide.Any;
		}

		/// <summary>
		/// Looks up the layout context of the given graph.
		/// </summary>
		[Nullable]
		protected virtual ILayoutContext CreateContext([NotNull] IGraph graph) {
			// ServiceLocator.TxaJ is asked for an ILayoutContext from the graph's lookup; a null
			// result is allowed and handled by FindLabelModel.
			return ServiceLocator.TxaJ<ILayoutContext>((ILookup)graph);
		}

		/// <summary>
		/// The graph that is adapted by this instance. It can only be set once.
		/// </summary>
		[NotNull]
		public IGraph AdaptedGraph {
			get {
				return graph;
			}
			set {
				// Set-once: a second assignment throws, even with the same graph, since the caches
				// filled by EagerAdaption hold elements of the first graph.
				if (graph != null) {
					throw new ArgumentException("Cannot reset the AdaptedGraph if it has been set before");
				}
				if (value == null) {
					throw new ArgumentNullException("value");
				}
				graph = value;
			}
		}

		private GroupOwner[] CreateNodeLabelLayouts(INode node) {
			// A fresh mapping is taken on each call. Port labels are kept when their mode is
			// AsNodeLabel, or when it is Auto and D0lF finds a count other than 1 at the port, so
			// an unconnected port or one shared by two edges keeps its labels on the node. The
			// node's own labels bypass the filter.
			var placements = LabelPlacements.CreateMapping();
			IEnumerable<ILabel> labels = ((ILabelOwner)node).Labels.Concat(
				((IPortOwner)node).H0yA()
					.SelectMany(port => (IEnumerable<ILabel>)((ILabelOwner)port).Labels)
					.Where(label => {
						switch (placements[label]) {
							case ScalingMode.AsNodeLabel:
								return true;
							case ScalingMode.Auto:
								return AdaptedGraph.D0lF((IPort)label.Owner, EdgeDirection.Both).Count != 1;
							default:
								return false;
						}
					}));
			var result = new List<GroupOwner>();
			foreach (var label in labels) {
				// A port label already claimed by another layout is skipped, so each port label
				// gets at most one layout across nodes and edges.
				if (label.Owner is IPort && handledPortLabels.Contains(label)) {
					continue;
				}
				var layout = new NodeLabelLayout(this, label);
				// The map entry is overwritten if the same node's labels are rebuilt, while port
				// labels are kept from getting a second layout by handledPortLabels.
				nodeLabelLayoutMap[label] = (GroupOwner)layout;
				if (label.Owner is IPort) {
					handledPortLabels.Add(label);
				}
				result.Add((GroupOwner)layout);
			}
			return result.ToArray();
		}

		private IEdgeLabelLayout[] CreateEdgeLabelLayouts(IEdge edge) {
			// Mirrors the node filter: port labels of the edge's source and target ports qualify
			// when their mode is AsEdgeLabel, or when it is Auto with exactly one edge at that
			// port. The edge's own labels always qualify.
			var placements = LabelPlacements.CreateMapping();
			IEnumerable<ILabel> labels = ((ILabelOwner)edge).Labels.Concat(
				((ILabelOwner)edge.SourcePort).Labels.Concat(((ILabelOwner)edge.TargetPort).Labels)
					.Where(label => {
						switch (placements[label]) {
							case ScalingMode.AsEdgeLabel:
								return true;
							case ScalingMode.Auto:
								return AdaptedGraph.D0lF((IPort)label.Owner, EdgeDirection.Both).Count == 1;
							default:
								return false;
						}
					}));
			var result = new List<IEdgeLabelLayout>();
			// Owner node styles are resolved once per edge through GetCachedNodeStyle, and an end
			// not owned by a node uses VoidNodeStyle.Instance. All labels of the edge share these
			// three styles.
			INodeStyle sourceStyle = edge.SourcePort.Owner is INode
				? GetCachedNodeStyle(EdgeEndpoints.GetSourceIndex(edge).Style)
				: VoidNodeStyle.Instance;
			INodeStyle targetStyle = edge.TargetPort.Owner is INode
				? GetCachedNodeStyle(EdgeEndpoints.GetTargetIndex(edge).Style)
				: VoidNodeStyle.Instance;
			IEdgeStyle edgeStyle = GetCachedLabelStyle(edge.Style);

			foreach (var label in labels) {
				// Example: two edges share a port whose label is AsEdgeLabel; the first edge
				// processed builds the layout and records the label, and the second edge skips it
				// here.
				if (handledPortLabels.Contains(label)) {
					continue;
				}
				EdgeLabelLayout layout = null;
				// Edge labels use the short constructor. For a port label, atSource is true when
				// the port is this edge's SourcePort; if source and target share one port, the
				// source branch wins.
				if (label.Owner is IEdge) {
					layout = new EdgeLabelLayout(this, label, edgeStyle, sourceStyle, targetStyle);
				} else if (label.Owner is IPort) {
					var port = (IPort)label.Owner;
					IPortStyle portStyle = port.Style;
					if (port == edge.SourcePort) {
						layout = new EdgeLabelLayout(this, label, edgeStyle, sourceStyle, targetStyle, edge, portStyle, true);
						handledPortLabels.Add(label);
					} else if (port == edge.TargetPort) {
						layout = new EdgeLabelLayout(this, label, edgeStyle, sourceStyle, targetStyle, edge, portStyle, false);
						handledPortLabels.Add(label);
					}
				}
				if (layout == null) {
					continue;
				}

				// A label with no entry in the map, or with an entry that is not an
				// EdgeLabelPlacement, gets no placement at all, even when edgeLabelMode is set.
				if (edgeLabelPlacements != null) {
					var placement = edgeLabelPlacements[label] as EdgeLabelPlacement;
					if (placement != null) {
						layout.a(placement);
					}
				} else if (GetEdgeLabelMode() != EdgeLabelMode.None) {
					EdgeLabelPlacement placement = GetEdgeLabelMode() == EdgeLabelMode.Parameter
						? GraphLayoutExtensions.ToInternalLabelParameter(label.LayoutParameter)
						: GraphLayoutExtensions.ToInternalLabelParameterFromModel(label.LayoutParameter.G0Lv());
					layout.a(placement);
				}

				// Only labels that received a layout are recorded, so edgeLabelLayoutMap has no
				// entry for skipped port labels.
				edgeLabelLayoutMap[label] = (IEdgeLabelLayout)layout;
				result.Add((IEdgeLabelLayout)layout);
			}
			return result.ToArray();
		}

		/// <summary>
		/// The optional selection model that indicates graph elements as being selected.
		/// </summary>
		[Nullable]
		public ISelectionModel<GraphElement> SelectionModel {
			get {
				return selectionModel;
			}
			set {
				selectionModel = value;
			}
		}

		/// <summary>
		/// Creates the layout that is exposed for the given node.
		/// </summary>
		[NotNull]
		protected virtual IBox CreateNodeLayout([NotNull] INode node) {
			// The wrapper keeps the node's ILayout rather than a snapshot, so reads and writes go
			// straight to the live node geometry.
			return new NodeLayoutWrapper((ILayout)node.Layout);
		}

		public EdgeLabelMode GetEdgeLabelMode() {
			return edgeLabelMode;
		}

		public void SetEdgeLabelMode(EdgeLabelMode mode) {
			edgeLabelMode = mode;
		}

		/// <summary>
		/// Determines whether port labels are treated as node labels or as edge labels.
		/// </summary>
		[NotNull]
		public DataMap<ILabel, ScalingMode> LabelPlacements {
			get {
				return labelPlacements;
			}
			set {
				labelPlacements = value;
			}
		}

		public SizeD GetDefaultNodeSize() {
			return defaultNodeSize;
		}

		public void SetDefaultNodeSize(SizeD size) {
			defaultNodeSize = size;
		}

		public bool IsFilteringDisabled() {
			return filteringDisabled;
		}

		public void SetFilteringDisabled(bool disabled) {
			filteringDisabled = disabled;
		}

		public bool IsPortDummyCreationEnabled() {
			return portDummyCreationEnabled;
		}

		public void SetPortDummyCreationEnabled(bool enabled) {
			portDummyCreationEnabled = enabled;
		}

		public bool IsEdgeLabelDummyEnabled() {
			return edgeLabelDummyEnabled;
		}

		public void SetEdgeLabelDummyEnabled(bool enabled) {
			edgeLabelDummyEnabled = enabled;
		}

		public PortLabelMode GetPortLabelMode() {
			return portLabelMode;
		}

		public void SetPortLabelMode(PortLabelMode mode) {
			portLabelMode = mode;
		}

		/// <summary>
		/// Creates the layout that is exposed for a port that is owned by an edge.
		/// </summary>
		[NotNull]
		protected virtual IBox CreatePortLayout([NotNull] IPort port) {
			// Each edge-owned port gets the same default box size, and PortLayout centers that box
			// on the port location.
			SizeD size = GetDefaultNodeSize();
			return new PortLayout(this, port, size.Width, size.Height);
		}

		/// <summary>
		/// Moves the port to the given location by assigning a new location parameter.
		/// </summary>
		protected virtual void ApplyPortParameter([NotNull] IPort port, PointD location) {
			// Replaces the port's location parameter with one created for the given point by the
			// model reached through h0yy().G0Lv(). PortLayout.SetLocation goes through this
			// method, while edge endpoints go through MovePort.
			AdaptedGraph.v0oZ(port, port.h0yy().G0Lv().CreateParameter(port.Owner, location));
		}

		/// <summary>
		/// Moves the port to the given location.
		/// </summary>
		protected virtual void MovePort([NotNull] IPort port, PointD location) {
			// Virtual hook used by both edge layout classes when an algorithm sets SourcePoint or
			// TargetPoint, so an override changes how every endpoint write reaches the graph.
			EdgeEndpoints.Bxvj(AdaptedGraph, port, location);
		}

		/// <summary>
		/// Creates the layout that is exposed for the given edge.
		/// </summary>
		[NotNull]
		protected virtual IEdgeLayout CreateEdgeLayout([NotNull] IEdge edge) {
			// An end owned by another edge selects EdgeLayoutWithoutNodes, which reports endpoints
			// only for ends that lead to a node. Otherwise both owners must be nodes, and their
			// live Layout objects are captured so endpoint offsets follow later node moves.
			IPortOwner sourceOwner = edge.SourcePort.Owner;
			IPortOwner targetOwner = edge.TargetPort.Owner;
			if (sourceOwner is IEdge || targetOwner is IEdge) {
				return new EdgeLayoutWithoutNodes(this, graph, edge);
			}
			var sourceNode = sourceOwner as INode;
			var targetNode = targetOwner as INode;
			if (sourceNode == null || targetNode == null) {
				throw new ArgumentException("Edge does not connect two nodes!");
			}
			return new EdgeLayoutWithNodes(this, graph, sourceNode.Layout, edge, targetNode.Layout);
		}

		[NotNull]
		public IBox GetNodeOrPortLayout([NotNull] object node) {
			var graphNode = node as INode;
			if (graphNode != null) {
				var layout = (IBox)layoutCache[(GraphElement)graphNode];
				if (layout == null) {
					layout = CreateNodeLayout(graphNode);
					layoutCache[(GraphElement)graphNode] = layout;
				}
				return layout;
			}
			var port = node as IPort;
			if (port != null && port.Owner is IEdge) {
				var portLayout = (IBox)layoutCache[(GraphElement)port];
				if (portLayout == null) {
					portLayout = CreatePortLayout(port);
					layoutCache[(GraphElement)port] = portLayout;
				}
				return portLayout;
			}
			throw new ArgumentException("node is not a node or edge port in this graph");
		}

		/// <summary>
		/// Explicit interface members like this one only forward to the matching public method.
		/// </summary>
		IBox ILayoutData.cSr0(object node) {
			return GetNodeOrPortLayout(node);
		}

		[NotNull]
		public IEdgeLayout GetEdgeLayout([NotNull] object edge) {
			var graphEdge = edge as IEdge;
			if (graphEdge != null) {
				var layout = (IEdgeLayout)layoutCache[(GraphElement)graphEdge];
				if (layout == null) {
					layout = CreateEdgeLayout(graphEdge);
					layoutCache[(GraphElement)graphEdge] = layout;
				}
				return layout;
			}
			throw new ArgumentException("edge is not an edge in this graph");
		}

		IEdgeLayout ILayoutData.vSre(object edge) {
			return GetEdgeLayout(edge);
		}

		[NotNull]
		public GroupOwner[] GetNodeLabelLayouts([NotNull] object node) {
			var graphNode = node as INode;
			if (graphNode != null) {
				GroupOwner[] layouts = nodeLabelLayouts[(GraphElement)graphNode];
				if (layouts == null) {
					layouts = CreateNodeLabelLayouts(graphNode);
					nodeLabelLayouts[(GraphElement)graphNode] = layouts;
				}
				return layouts;
			}
			if (node is IPort) {
				return EmptyNodeLabels;
			}
			throw new ArgumentException("node is not a node in this graph");
		}

		GroupOwner[] ILayoutData.xSrM(object node) {
			return GetNodeLabelLayouts(node);
		}

		[NotNull]
		public IEdgeLabelLayout[] GetEdgeLabelLayouts([NotNull] object edge) {
			var graphEdge = edge as IEdge;
			if (graphEdge != null) {
				IEdgeLabelLayout[] layouts = edgeLabelLayouts[graphEdge];
				if (layouts == null) {
					layouts = CreateEdgeLabelLayouts(graphEdge);
					edgeLabelLayouts[graphEdge] = layouts;
				}
				return layouts;
			}
			throw new ArgumentException("edge is not an edge in this graph");
		}

		IEdgeLabelLayout[] ILayoutData.dSrB(object edge) {
			return GetEdgeLabelLayouts(edge);
		}

		/// <summary>
		/// Returns the bounds of all nodes, edge end points and bends.
		/// </summary>
		internal GraphBounds GetLayoutBounds() {
			var bounds = new MutableRectangle();
			foreach (INode node in graph.j0l1()) {
				GeometryHelper.Add((ILayout)bounds, node.Layout);
			}
			foreach (IEdge edge in graph.USoA()) {
				GeometryHelper.Add((ILayout)bounds, (IPoint)EdgeEndpoints.yxvw(edge.SourcePort));
				foreach (IBend bend in edge.Bends) {
					GeometryHelper.Add((ILayout)bounds, bend.Location);
				}
				GeometryHelper.Add((ILayout)bounds, (IPoint)EdgeEndpoints.yxvw(edge.TargetPort));
			}
			// The cast to int truncates toward zero: an X of -3.7 becomes -3 and a width of 10.9
			// becomes 10.
			return new GraphBounds((int)bounds.X, (int)bounds.Y, (int)bounds.Width, (int)bounds.Height);
		}

		GraphBounds ILayoutData.y() {
			return GetLayoutBounds();
		}

		[NotNull]
		public IEnumerable<object> GetNodes() {
			if (!initialized) {
				EagerAdaption(graph);
			}
			if (IsFilteringDisabled()) {
				return graph.j0l1();
			}
			return new LayoutEnumerable<object>(graph, graph.j0l1(), graph.USoA());
		}

		IEnumerable<object> IGraphSource.vSo7() {
			return GetNodes();
		}

		[NotNull]
		public IEnumerable<object> GetEdges() {
			if (!initialized) {
				EagerAdaption(graph);
			}
			if (IsFilteringDisabled()) {
				return new FilteredEdgeEnumerable<object>(graph.USoA());
			}
			return graph.USoA();
		}

		IEnumerable<object> IGraphSource.pSoU() {
			return GetEdges();
		}

		[NotNull]
		public object GetEdgeSource([NotNull] object edgeObject) {
			IPort port = ((IEdge)edgeObject).SourcePort;
			IPortOwner owner = port.Owner;
			if (owner is INode) {
				return owner;
			}
			return port;
		}

		object IGraphSource.bSoq(object edgeObject) {
			return GetEdgeSource(edgeObject);
		}

		[NotNull]
		public object GetEdgeTarget([NotNull] object edgeObject) {
			IPort port = ((IEdge)edgeObject).TargetPort;
			IPortOwner owner = port.Owner;
			if (owner is INode) {
				return owner;
			}
			return port;
		}

		object IGraphSource.jSoO(object edgeObject) {
			return GetEdgeTarget(edgeObject);
		}

		/// <summary>
		/// Returns the data provider registered for the given key, or creates one from the data registered at the graph.
		/// </summary>
		[Nullable]
		public IDataProvider GetDataProvider([NotNull] object dataKey) {
			IDataProvider provider;
			if (dataProviders.TryGetValue(dataKey, out provider)) {
				return provider;
			}
			var featureSource = ((ILookup)graph).Lookup(typeof(IFeatureSource)) as IFeatureSource;
			if (featureSource == null) {
				return null;
			}
			EdgeBoundMap<object, object> mapper = MapFactory.cVFu(featureSource, dataKey);
			if (mapper == null) {
				return null;
			}
			return AddDataProvider<object, object>(dataKey, mapper);
		}

		IDataProvider IGraphSource.jSoN(object dataKey) {
			return GetDataProvider(dataKey);
		}

		/// <summary>
		/// Adds a mapper to the list of data providers this instance
		/// exposes at the specified data key.
		/// </summary>
		/// <param name="dataKey">The key to associate this provider to.</param>
		/// <param name="mapper">The mapper to expose.</param>
		[NotNull]
		public virtual IDataProvider AddDataProvider<TKey, TValue>([NotNull] object dataKey, [NotNull] EdgeBoundMap<TKey, TValue> mapper) where TKey : class {
			// A later call with the same key replaces the previous provider, unlike the Add calls
			// in EagerAdaption, which throw.
			var provider = new WritableDataMap<TKey, TValue>(mapper);
			dataProviders[dataKey] = provider;
			return provider;
		}

		/// <summary>
		/// The keys of all data providers this instance exposes.
		/// </summary>
		[NotNull]
		public object[] DataKeys {
			// Each key the feature source lists is turned into a provider first, so the array also
			// includes graph data nobody has requested yet. The array is a copy, and changing it
			// does not touch the dictionary.
			get {
				var featureSource = ((ILookup)graph).Lookup(typeof(IFeatureSource)) as IFeatureSource;
				if (featureSource != null) {
					foreach (object dataKey in featureSource.p0qV()) {
						GetDataProvider(dataKey);
					}
				}
				var keys = new object[dataProviders.Count];
				dataProviders.Keys.CopyTo(keys, 0);
				return keys;
			}
		}

		object[] IGraphSource.QSo6() {
			return DataKeys;
		}

		/// <summary>
		/// Creates the layout of a node label.
		/// </summary>
		/// <param name="originalLabel">The original label.</param>
		/// <param name="dummyLabel">The label to use instead of <c>originalLabel</c>.</param>
		/// <param name="layoutParameter">The layout parameter of the label.</param>
		/// <param name="ownerLayout">The layout of the label's owner.</param>
		[Nullable]
		protected internal virtual ILabelVisual CreateNodeLabelLayout([NotNull] ILabel originalLabel, [NotNull] ILabel dummyLabel, [NotNull] ILabelLayout layoutParameter, [NotNull] GroupOwner ownerLayout) {
			// Geometry comes from the dummy label, while the candidate lookup uses the original
			// label. Without a candidate a plain ILabelVisual is built; otherwise a DescribedGroup
			// whose flag is the negation of the candidate's ExternalCandidate.
			ILabelRectangle geometry = layoutParameter.G0Lv().R0LH(dummyLabel, layoutParameter);
			ILabelCandidate candidate = FindLabelModel(originalLabel, dummyLabel, layoutParameter);
			ILabelVisual result;
			if (candidate == null) {
				result = new ILabelVisual(GeometryExtensions.ToLabelBox(geometry), layoutParameter, ownerLayout, true);
			} else {
				result = new DescribedGroup(GeometryExtensions.ToLabelBox(geometry), layoutParameter, ownerLayout, !candidate.ExternalCandidate, candidate);
			}
			return result;
		}

		/// <summary>
		/// Looks up the label candidate description for the given label, or returns null.
		/// </summary>
		[Nullable]
		protected virtual ILabelCandidate FindLabelModel([NotNull] ILabel originalLabel, [NotNull] ILabel dummyLabel, [NotNull] ILabelLayout layoutParameter) {
			// Three sources are tried in order, each only if the previous one gave null: the
			// adapter's layoutContext, then an ILabelCandidate from the label model's GetContext,
			// then an ILayoutContext looked up on the label model itself.
			ILabelCandidate candidate = null;
			if (layoutContext != null) {
				candidate = layoutContext.a0N3(originalLabel, layoutParameter);
			}
			if (candidate == null) {
				candidate = ServiceLocator.TxaJ<ILabelCandidate>(layoutParameter.G0Lv().GetContext(originalLabel, layoutParameter));
			}
			if (candidate == null) {
				ILayoutContext modelContext = ServiceLocator.TxaJ<ILayoutContext>((ILookup)layoutParameter.G0Lv());
				if (modelContext != null) {
					candidate = modelContext.a0N3(originalLabel, layoutParameter);
				}
			}
			return candidate;
		}

		/// <summary>
		/// Creates the layout of an edge label.
		/// </summary>
		/// <param name="originalLabel">The original label.</param>
		/// <param name="dummyLabel">The label to use instead of <c>originalLabel</c>.</param>
		/// <param name="layoutParameter">The layout parameter of the label.</param>
		/// <param name="labelLayout">The edge label layout.</param>
		[Nullable]
		protected internal virtual EdgeLabelLayoutBase CreateEdgeLabelLayout([NotNull] ILabel originalLabel, [NotNull] ILabel dummyLabel, [NotNull] ILabelLayout layoutParameter, [NotNull] IEdgeLabelLayout labelLayout) {
			// Same steps as CreateNodeLabelLayout, except that the flag passed to both
			// constructors is always true, whatever the candidate's ExternalCandidate value.
			ILabelRectangle geometry = layoutParameter.G0Lv().R0LH(dummyLabel, layoutParameter);
			ILabelCandidate candidate = FindLabelModel(originalLabel, dummyLabel, layoutParameter);
			EdgeLabelLayoutBase result;
			if (candidate == null) {
				result = new EdgeLabelLayoutBase(GeometryExtensions.ToLabelBox(geometry), layoutParameter, labelLayout, true);
			} else {
				result = new DescribedNode(GeometryExtensions.ToLabelBox(geometry), layoutParameter, labelLayout, true, candidate);
			}
			return result;
		}

		/// <summary>
		/// Creates a copy of the given node style.
		/// </summary>
		/// <param name="style">The style to copy.</param>
		/// <returns>A copy of <c>style</c>.</returns>
		[NotNull]
		protected virtual INodeStyle CopyStyle([NotNull] INodeStyle style) {
			// Type checks run in order and the first match wins, so a style deriving from one of
			// the listed types is copied as that type. Decorators and TableNodeStyle copy their
			// inner style through GetCachedNodeStyle, so an inner style shared by several outer
			// styles is copied once.
			if (style is VoidNodeStyle) {
				return (VoidNodeStyle)((ICloneable)style).Clone();
			}
			if (style is ShapeNodeStyle) {
				var shapeNodeStyle = (ShapeNodeStyle)style;
				return new ShapeNodeStyle {
					Shape = shapeNodeStyle.Shape,
					Pen = shapeNodeStyle.Pen,
					Brush = shapeNodeStyle.Brush
				};
			}
			// Image styles, NodeControlNodeStyle and any type not listed are replaced by a
			// rectangle ShapeNodeStyle with no pen and no brush.
			if (style is ImageNodeStyle || style is MemoryImageNodeStyle) {
				return new ShapeNodeStyle {
					Shape = ShapeNodeShape.Rectangle,
					Pen = null,
					Brush = null
				};
			}
			if (style is CollapsibleNodeStyleDecorator) {
				var decorator = (CollapsibleNodeStyleDecorator)style;
				// Renderer arguments are passed as null, and the copies carry only the properties
				// listed.
				return new CollapsibleNodeStyleDecorator(GetCachedNodeStyle(decorator.Wrapped), (CollapsibleNodeStyleDecoratorRenderer)null) {
					Insets = decorator.Insets,
					ButtonPlacement = decorator.ButtonPlacement,
					ButtonStyle = decorator.ButtonStyle
				};
			}
			if (style is GeneralPathNodeStyle) {
				var generalPathNodeStyle = (GeneralPathNodeStyle)style;
				return new GeneralPathNodeStyle(generalPathNodeStyle.Path, (IPathRenderer)null) {
					Pen = generalPathNodeStyle.Pen,
					Brush = generalPathNodeStyle.Brush
				};
			}
			if (style is NodeControlNodeStyle) {
				return new ShapeNodeStyle {
					Shape = ShapeNodeShape.Rectangle,
					Pen = null,
					Brush = null
				};
			}
			if (style is PanelNodeStyle) {
				var panelNodeStyle = (PanelNodeStyle)style;
				return new PanelNodeStyle {
					Insets = panelNodeStyle.Insets,
				};
			}
			if (style is ShinyPlateNodeStyle) {
				var shinyPlateNodeStyle = (ShinyPlateNodeStyle)style;
				return new ShinyPlateNodeStyle {
					DrawShadow = shinyPlateNodeStyle.DrawShadow,
					Insets = shinyPlateNodeStyle.Insets,
					Pen = shinyPlateNodeStyle.Pen,
					Radius = shinyPlateNodeStyle.Radius
				};
			}
			if (style is TableNodeStyle) {
				var tableNodeStyle = (TableNodeStyle)style;
				// A table is replaced by the cached copy of its BackgroundStyle rather than by a
				// new TableNodeStyle.
				return GetCachedNodeStyle(tableNodeStyle.BackgroundStyle);
			}
			if (style is BevelNodeStyle) {
				var bevelNodeStyle = (BevelNodeStyle)style;
				return new BevelNodeStyle {
					DrawShadow = bevelNodeStyle.DrawShadow,
					Inset = bevelNodeStyle.Inset,
					Radius = bevelNodeStyle.Radius,
				};
			}
			if (style is ShadowNodeStyleDecorator) {
				var shadowDecorator = (ShadowNodeStyleDecorator)style;
				return new ShadowNodeStyleDecorator(GetCachedNodeStyle(shadowDecorator.Wrapped));
			}
			if (style is ArrowNodeStyle) {
				var arrowNodeStyle = (ArrowNodeStyle)style;
				return new ArrowNodeStyle {
					Angle = arrowNodeStyle.Angle,
					Brush = arrowNodeStyle.Brush,
					Direction = arrowNodeStyle.Direction,
					Pen = arrowNodeStyle.Pen,
					ShaftRatio = arrowNodeStyle.ShaftRatio,
				};
			}
			if (style is RectangleNodeStyle) {
				var rectangleNodeStyle = (RectangleNodeStyle)style;
				return new RectangleNodeStyle {
					Brush = rectangleNodeStyle.Brush,
					Pen = rectangleNodeStyle.Pen,
					CornerSize = rectangleNodeStyle.CornerSize,
					CornerStyle = rectangleNodeStyle.CornerStyle,
					Corners = rectangleNodeStyle.Corners,
					ScaleCornerSize = rectangleNodeStyle.ScaleCornerSize,
				};
			}
			if (style is GroupNodeStyle) {
				var groupNodeStyle = (GroupNodeStyle)style;
				return new GroupNodeStyle {
					Pen = groupNodeStyle.Pen,
					ContentAreaBrush = groupNodeStyle.ContentAreaBrush,
					ContentAreaInsets = groupNodeStyle.ContentAreaInsets,
					CornerRadius = groupNodeStyle.CornerRadius,
					DrawShadow = groupNodeStyle.DrawShadow,
					FolderIcon = groupNodeStyle.FolderIcon,
					GroupIcon = groupNodeStyle.GroupIcon,
					HitTransparentContentArea = groupNodeStyle.HitTransparentContentArea,
					IconBackgroundBrush = groupNodeStyle.IconBackgroundBrush,
					IconForegroundBrush = groupNodeStyle.IconForegroundBrush,
					IconBackgroundShape = groupNodeStyle.IconBackgroundShape,
					IconOffset = groupNodeStyle.IconOffset,
					IconSize = groupNodeStyle.IconSize,
					IconPosition = groupNodeStyle.IconPosition,
					MinimumContentAreaSize = groupNodeStyle.MinimumContentAreaSize,
					RenderTransparentContentArea = groupNodeStyle.RenderTransparentContentArea,
					ShowFolderContentArea = groupNodeStyle.ShowFolderContentArea,
					TabBackgroundBrush = groupNodeStyle.TabBackgroundBrush,
					TabBrush = groupNodeStyle.TabBrush,
					TabHeight = groupNodeStyle.TabHeight,
					TabWidth = groupNodeStyle.TabWidth,
					TabInset = groupNodeStyle.TabInset,
					TabPosition = groupNodeStyle.TabPosition,
					TabSizePolicy = groupNodeStyle.TabSizePolicy,
					TabSlope = groupNodeStyle.TabSlope
				};
			}
			return new ShapeNodeStyle {
				Shape = ShapeNodeShape.Rectangle,
				Pen = null,
				Brush = null
			};
		}

		/// <summary>
		/// Returns a copied instance of the given edge style if style cloning is enabled.
		/// </summary>
		/// <param name="style">The source style.</param>
		/// <returns>The copied instance, or <c>style</c> itself.</returns>
		internal IEdgeStyle GetCachedLabelStyle(IEdgeStyle style) {
			// Same caching as GetCachedNodeStyle, also keyed by reference in mappedStyles, so one
			// edge style shared by many edges is copied once until ResetState clears the map.
			if (!IsStyleCloningEnabled()) {
				return style;
			}
			IEdgeStyle result;
			if (TryGetMappedNodeStyle(style, out result)) {
				return result;
			}
			result = CopyStyle(style);
			AddMappedNodeStyle(style, result);
			return result;
		}

		/// <summary>
		/// Returns a copied instance of the given node style if style cloning is enabled.
		/// </summary>
		/// <param name="style">The source style.</param>
		/// <returns>The copied instance, or <c>style</c> itself.</returns>
		internal INodeStyle GetCachedNodeStyle(INodeStyle style) {
			// With cloning on, the first request for a given style instance makes a copy and later
			// requests for that same instance return the stored copy. Example: three nodes sharing
			// one ShapeNodeStyle produce one copy; two equal but distinct instances produce two.
			if (!IsStyleCloningEnabled()) {
				return style;
			}
			INodeStyle result;
			if (TryGetMappedNodeStyle(style, out result)) {
				return result;
			}
			result = CopyStyle(style);
			AddMappedNodeStyle(style, result);
			return result;
		}

		public bool IsStyleCloningEnabled() {
			return styleCloningEnabled;
		}

		public void SetStyleCloningEnabled(bool enabled) {
			styleCloningEnabled = enabled;
		}

		/// <summary>
		/// Stores the copy of a style.
		/// </summary>
		private void AddMappedNodeStyle<TStyle>([Nullable] TStyle style, [Nullable] TStyle copy) where TStyle : class {
			// A null style goes to the single lastStyleIn slot, so every later null style reuses
			// this copy.
			if (style == null) {
				lastStyleIn = copy;
				lastStyleEverUsed = true;
				return;
			}
			mappedStyles[style] = copy;
		}

		/// <summary>
		/// Looks up the stored copy of a style.
		/// </summary>
		private bool TryGetMappedNodeStyle<TStyle>([Nullable] TStyle style, [Nullable] out TStyle copy) where TStyle : class {
			// Returns true whenever a copy is stored, even if the stored object is not a TStyle,
			// in which case copy is null; for a null style the answer is lastStyleEverUsed.
			if (style != null) {
				object mapped;
				if (mappedStyles.TryGetValue(style, out mapped)) {
					copy = mapped as TStyle;
					return true;
				}
				copy = default(TStyle);
				return false;
			}
			copy = lastStyleIn as TStyle;
			return lastStyleEverUsed;
		}

		/// <summary>
		/// Resets the stored style copies.
		/// </summary>
		private void ResetState() {
			// Runs at the end of EagerAdaption; copies held by label layouts built earlier stay
			// referenced by those layouts.
			lastStyleIn = null;
			lastStyleEverUsed = false;
			mappedStyles.Clear();
		}

		[NotNull]
		public GraphLayoutData CreateLayoutDataAdapter() {
			// Passes this adapter as both constructor arguments together with true; ApplyLayout
			// builds its own instance with false instead.
			return new GraphLayoutData(this, this, true);
		}

		/// <summary>
		/// Main entry point and convenience method.
		/// </summary>
		/// <param name="graph">The graph to apply the layout to.</param>
		/// <param name="layout">The layout algorithm to use.</param>
		/// <param name="layoutData">The data to use.</param>
		public static void LayoutGraph([NotNull] IGraph graph, [NotNull] ArchiveScope layout, [Nullable] LayoutBindingBase layoutData = null) {
			// Builds a fresh adapter without a selection model, so a selection-dependent algorithm
			// sees nothing selected.
			new LayoutGraphAdapter(graph).ApplyLayout(layout, layoutData);
		}

		/// <summary>
		/// Performs the specified layout with the specified data within a single undoable edit.
		/// </summary>
		/// <param name="layout">The layout to apply.</param>
		/// <param name="layoutData">The data to apply to the layout.</param>
		public void ApplyLayout([NotNull] ArchiveScope layout, [Nullable] LayoutBindingBase layoutData = null) {
			// Order: the optional layoutData is applied to the graph data first, then the
			// transaction is opened, then the algorithm runs.
			var layoutGraphData = new GraphLayoutData(this, this, false);
			if (layoutData != null) {
				layoutData.ApplyLayout(this, layout, layoutGraphData);
			}
			layoutGraphData.a(EdgeLabelPlacementKey);
			// The transaction may be null; the layout then runs with neither commit nor cancel.
			ITransaction transaction = EdgeEndpoints.Ex6F(graph, "Layout", "Layout");
			ArchiveScope algorithm;
			// With any port label mode other than None, the given algorithm is handed to a
			// DefaultLayoutAlgorithm through TS4v, and that wrapper runs instead.
			if (GetPortLabelMode() != PortLabelMode.None) {
				var wrapper = new DefaultLayoutAlgorithm((ArchiveScope)null);
				((ILayoutSetter)wrapper).TS4v(layout);
				algorithm = wrapper;
			} else {
				algorithm = layout;
			}
			// The flag is set before the commit call. If committing throws, the finally block does
			// not also cancel. Cancellation happens when the algorithm or writing the results back
			// throws first.
			bool committed = false;
			try {
				// The algorithm reads and writes the graph through this adapter's layouts, so
				// graph edits happen during this call while the transaction is open.
				algorithm.ApplyLayout((ILayoutApplicationContext)layoutGraphData);
				layoutGraphData.xSpg();
				if (transaction != null) {
					committed = true;
					transaction.q0qE();
				}
			} finally {
				if (!committed && transaction != null) {
					transaction.NS9s();
				}
			}
		}

		[NotNull]
		public static readonly LabelDataKey<EdgeLabelPlacement> EdgeLabelPlacementKey = new LabelDataKey<EdgeLabelPlacement>(typeof(LayoutGraphAdapter), "LayoutGraphAdapter", "EdgeLabelLayoutPreferredPlacementDescriptorDpKey");

		[NotNull]
		public static readonly TypedKey<INode> OriginalNodeDpKey = new TypedKey<INode>(typeof(LayoutGraphAdapter), "LayoutGraphAdapter", "OriginalNodeDpKey");

		[NotNull]
		public static readonly TypedKey2<IEdge> OriginalEdgeDpKey = new TypedKey2<IEdge>(typeof(LayoutGraphAdapter), "LayoutGraphAdapter", "OriginalEdgeDpKey");

		[NotNull]
		public static readonly NodeLabelDataKey<ILabel> OriginalNodeLabelDpKey = new NodeLabelDataKey<ILabel>(typeof(LayoutGraphAdapter), "LayoutGraphAdapter", "OriginalNodeLabelDpKey");

		[NotNull]
		public static readonly LabelDataKey<ILabel> OriginalEdgeLabelDpKey = new LabelDataKey<ILabel>(typeof(LayoutGraphAdapter), "LayoutGraphAdapter", "OriginalEdgeLabelDpKey");

		[NotNull]
		public static readonly TypedKey2<IPort> OriginalSourcePortDpKey = new TypedKey2<IPort>(typeof(LayoutGraphAdapter), "LayoutGraphAdapter", "OriginalSourcePortDpKey");

		[NotNull]
		public static readonly TypedKey2<IPort> OriginalTargetPortDpKey = new TypedKey2<IPort>(typeof(LayoutGraphAdapter), "LayoutGraphAdapter", "OriginalTargetPortDpKey");

		[NotNull]
		public static readonly CollectionDataKey<object> OriginalTagDpKey = new CollectionDataKey<object>(typeof(LayoutGraphAdapter), "LayoutGraphAdapter", "OriginalTagDpKey");

		[NotNull]
		public static readonly CollectionDataKey<IEnumerable<IPort>> UnconnectedPortsDpKey = new CollectionDataKey<IEnumerable<IPort>>(typeof(LayoutGraphAdapter), "LayoutGraphAdapter", "UnconnectedPortsDpKey");

		[NotNull]
		public static readonly TypedKey<IEdge> PortDummyNodeDpKey = new TypedKey<IEdge>(typeof(LayoutGraphAdapter), "LayoutGraphAdapter", "PortDummyNodeDpKey");

		/// <summary>
		/// Zero-length array shared by every port's node-label entry.
		/// </summary>
		private static readonly GroupOwner[] EmptyNodeLabels = new GroupOwner[0];

		/// <summary>
		/// Maps a port that is owned by an edge to that edge.
		/// </summary>
		private sealed class PortOwnerEdgeProvider : DataProvider {
			/// <summary>
			/// A non-port gives null, and so does a node-owned port through the as-cast;
			/// IsApplicable is true only for edge-owned ports.
			/// </summary>
			public override object GetValue(object item) {
				if (!(item is IPort)) {
					return null;
				}
				return ((IPort)item).Owner as IEdge;
			}

			public override bool IsApplicable(object item) {
				return item is IPort && ((IPort)item).Owner is IEdge;
			}
		}

		/// <summary>
		/// Provides the minimum size of a node.
		/// </summary>
		private sealed class NodeSizeProvider : DataProvider {
			/// <summary>
			/// A node whose lookup yields no INodeSizeProvider, and any non-node, gives null rather
			/// than a default size.
			/// </summary>
			public override object GetValue(object item) {
				var node = item as INode;
				if (node != null) {
					var provider = ServiceLocator.TxaJ<INodeSizeProvider>((ILookup)node);
					if (provider != null) {
						SizeD size = provider.Q04p(node);
						return new LayoutSize(size.Width, size.Height);
					}
				}
				return null;
			}
		}

		/// <summary>
		/// A new EdgeLabelCandidateModel is created on each call, and it reads the edge's ports and
		/// the owner node's style only when FindLabelPosition runs.
		/// </summary>
		private class EdgeLabelCandidateProvider : DataProvider {
			private readonly bool atSource;
			private readonly LayoutGraphAdapter adapter;

			public EdgeLabelCandidateProvider(bool atSource, LayoutGraphAdapter adapter) {
				this.atSource = atSource;
				this.adapter = adapter;
			}

			public override object GetValue(object item) {
				var edge = item as IEdge;
				if (edge == null) {
					return null;
				}
				return new EdgeLabelCandidateModel(atSource, edge, adapter);
			}
		}

		/// <summary>
		/// Places port labels at the outline of the node that owns the port.
		/// </summary>
		private class EdgeLabelCandidateModel : IEdgeLabelModel {
			private readonly bool atSource;
			private readonly IEdge edge;
			private readonly LayoutGraphAdapter adapter;

			public EdgeLabelCandidateModel(bool atSource, IEdge edge, LayoutGraphAdapter adapter) {
				this.atSource = atSource;
				this.edge = edge;
				this.adapter = adapter;
			}

			/// <summary>
			/// Builds a temporary node from the cached owner style and the given box, and its style
			/// renderer yields the IStyleRenderer used for all tests; without one there is no
			/// position. dx and dy offset the probe point from the center, and the direction vector
			/// gives the line along which V09B and v09M are evaluated. The result is relative to
			/// the center.
			/// </summary>
			public LayoutPoint FindLabelPosition(IBox box, double dx, double dy, double directionX, double directionY) {
				IPort port = atSource ? edge.SourcePort : edge.TargetPort;
				var node = port.Owner as INode;
				if (node == null) {
					// With no owner node, the center of the box is returned in absolute
					// coordinates, unlike the center-relative result below.
					return new LayoutPoint(box.X + box.GetWidth() * 0.5, box.Y + box.GetHeight() * 0.5);
				}

				var builder = new NodeBuilder();
				builder.D3C4(adapter.GetCachedNodeStyle(node.Style));
				builder.Tag = ((ITaggable)node).Tag;
				builder.G3C5((IGeometry)new MutableRectangle(box.X, box.Y, box.GetWidth(), box.GetHeight()));
				IStyleRenderer shape = builder.Style.Renderer.a04t((INode)builder, builder.Style);
				if (shape == null) {
					return null;
				}

				PointD center = GeometryHelper.qxov(builder.Layout);
				double centerX = center.X;
				double centerY = center.Y;
				// maxExtent bounds the search: 10 plus the larger side, so a 40 by 20 box gives 50
				// and the search covers up to 100 units.
				double maxExtent = 10 + Math.Max(((ISize)builder.Layout).Width, ((ISize)builder.Layout).Height);

				double startX, startY, endX, endY;
				// First case: V09B accepts the probe point. Outside mode rejects this case.
				// Otherwise the segment runs from the probe back against the direction for 2 *
				// maxExtent, and if V09B also accepts that far end, null is returned.
				if (shape.V09B(new PointD(centerX + dx, centerY + dy))) {
					if (adapter.GetPortLabelMode() == PortLabelMode.Outside) {
						return null;
					}
					startX = centerX + dx;
					startY = centerY + dy;
					endX = startX - 2 * maxExtent * directionX;
					endY = startY - 2 * maxExtent * directionY;
					if (shape.V09B(new PointD(endX, endY))) {
						return null;
					}
				} else {
					// Second case: the probe is not accepted. Inside mode rejects this case. The
					// search starts 5 units behind the probe and steps one unit at a time along
					// the direction, up to 2 * maxExtent steps; the first accepted point becomes
					// the start, with the end 2 units back.
					if (adapter.GetPortLabelMode() == PortLabelMode.Inside) {
						return null;
					}
					endX = centerX + dx - directionX * 5;
					endY = centerY + dy - directionY * 5;
					startX = centerX;
					startY = centerY;
					for (double step = 0; step < maxExtent * 2; step++) {
						double x = endX + directionX * step;
						double y = endY + directionY * step;
						if (shape.V09B(new PointD(x, y))) {
							startX = x;
							startY = y;
							endX = startX - directionX * 2;
							endY = startY - directionY * 2;
							break;
						}
					}
					// If the loop found nothing, the start is still the center, so this check
					// decides on the center itself.
					if (!shape.V09B(new PointD(startX, startY))) {
						return null;
					}
				}

				// v09M gets the start and end chosen above; its point, if any, is turned into an
				// offset from the center.
				PointD? intersection = shape.v09M(new PointD(startX, startY), new PointD(endX, endY));
				if (!intersection.HasValue) {
					return null;
				}
				return new LayoutPoint(intersection.Value.X - centerX, intersection.Value.Y - centerY);
			}
		}

		/// <summary>
		/// Provides the insets of a node.
		/// </summary>
		private sealed class NodeInsetsProvider : DataProvider {
			/// <summary>
			/// A single zero-insets instance is reused for each node without an
			/// INodeInsetsProvider; non-nodes get null.
			/// </summary>
			private readonly LayoutInsets emptyInsets = new LayoutInsets(0, 0, 0, 0);

			public override object GetValue(object item) {
				var node = item as INode;
				if (node != null) {
					var provider = ((ILookup)node).Lookup(typeof(INodeInsetsProvider)) as INodeInsetsProvider;
					if (provider == null) {
						return emptyInsets;
					}
					InsetsD insets = provider.b0e4(node);
					// LayoutInsets receives the values in the order top, left, bottom, right.
					return new LayoutInsets(insets.Top, insets.Left, insets.Bottom, insets.Right);
				}
				return null;
			}
		}

		private sealed class NodeFilterProvider : DataProvider {
			private readonly IGraph graph;

			public NodeFilterProvider(IGraph graph) {
				this.graph = graph;
			}

			/// <summary>
			/// The value is the boxed result of IsApplicable, so non-nodes read as false rather
			/// than null.
			/// </summary>
			public override object GetValue(object item) {
				return IsApplicable(item);
			}

			public override bool IsApplicable(object item) {
				var node = item as INode;
				return node != null && graph.z0jh(node);
			}
		}

		/// <summary>
		/// Maps each item to itself.
		/// </summary>
		private class IdentityProvider : DataProvider {
			/// <summary>
			/// Registered in EagerAdaption under OriginalNodeDpKey, OriginalEdgeDpKey and,
			/// conditionally, one AlgorithmCore key, so the layout side can read back the very
			/// object it was given.
			/// </summary>
			public override object GetValue(object item) {
				return item;
			}
		}

		/// <summary>
		/// Maps a node to its parent node.
		/// </summary>
		private class NodeOwnerProvider : DataProvider {
			private readonly IGraph graph;
			private readonly INode rootNode;

			public NodeOwnerProvider(IGraph graph) {
				this.graph = graph;
				// rootNode is always null, so a node whose X0jD result is null maps to null like a
				// non-node does; any other parent is returned as is.
				rootNode = null;
			}

			public override object GetValue(object item) {
				var node = item as INode;
				if (node != null) {
					INode parent = graph.X0jD(node);
					if (parent == rootNode) {
						return null;
					}
					return parent;
				}
				return null;
			}
		}

		private class OriginalNodeLabelProvider : DataProvider {
			public override object GetValue(object item) {
				// Only NodeLabelLayout instances are recognized; any other label layout, including
				// ones not built by this adapter, gives null.
				var layout = item as NodeLabelLayout;
				if (layout != null) {
					return layout.GetLabel();
				}
				return null;
			}
		}

		private class OriginalEdgeLabelProvider : DataProvider {
			public override object GetValue(object item) {
				// Counterpart for EdgeLabelLayout instances; anything else gives null.
				var layout = item as EdgeLabelLayout;
				if (layout != null) {
					return layout.GetLabel();
				}
				return null;
			}
		}

		private class EdgePortProvider : DataProvider {
			private readonly bool source;

			public EdgePortProvider(bool source) {
				this.source = source;
			}

			/// <summary>
			/// Returns the port object itself; non-edges give null.
			/// </summary>
			public override object GetValue(object item) {
				var edge = item as IEdge;
				if (edge != null) {
					return source ? edge.SourcePort : edge.TargetPort;
				}
				return null;
			}
		}

		/// <summary>
		/// Provides the tag of a graph element or of the label behind a label layout.
		/// </summary>
		private class TagProvider : DataProvider {
			public override object GetValue(object item) {
				// Label layouts are checked before GraphElement, so they report their label's tag.
				var edgeLabelLayout = item as EdgeLabelLayout;
				if (edgeLabelLayout != null) {
					return ((ITaggable)edgeLabelLayout.GetLabel()).Tag;
				}
				var nodeLabelLayout = item as NodeLabelLayout;
				if (nodeLabelLayout != null) {
					return ((ITaggable)nodeLabelLayout.GetLabel()).Tag;
				}
				var element = item as GraphElement;
				if (element != null) {
					return ((ITaggable)element).Tag;
				}
				return null;
			}
		}

		/// <summary>
		/// Provides the ports of a port owner that have no edges.
		/// </summary>
		private class UnconnectedPortsProvider : DataProvider {
			private readonly LayoutGraphAdapter adapter;

			public UnconnectedPortsProvider(LayoutGraphAdapter adapter) {
				this.adapter = adapter;
			}

			public override object GetValue(object item) {
				var owner = item as IPortOwner;
				if (owner != null) {
					// The Where is deferred: connection counts are taken when the result is
					// enumerated, not when GetValue runs.
					return owner.H0yA().Where(IsUnconnected);
				}
				return null;
			}

			private bool IsUnconnected(IPort port) {
				return adapter.AdaptedGraph.D0lF(port, EdgeDirection.Both).Count == 0;
			}
		}

		/// <summary>
		/// Provides the source or target port of an edge if the port is shared by several edges.
		/// </summary>
		private class MultiEdgePortProvider : DataProvider {
			private readonly bool source;
			private readonly LayoutGraphAdapter adapter;

			public MultiEdgePortProvider(LayoutGraphAdapter adapter, bool source) {
				this.source = source;
				this.adapter = adapter;
			}

			public override object GetValue(object item) {
				var edge = item as IEdge;
				if (edge == null) {
					return null;
				}
				// The port is returned only when shared: sxvM for the source end or rxve for the
				// target end must exceed 1; otherwise null.
				if (source) {
					IPort sourcePort = edge.SourcePort;
					if (EdgeEndpoints.sxvM(adapter.AdaptedGraph, sourcePort) <= 1) {
						return null;
					}
					return sourcePort;
				}
				IPort targetPort = edge.TargetPort;
				if (EdgeEndpoints.rxve(adapter.AdaptedGraph, targetPort) <= 1) {
					return null;
				}
				return targetPort;
			}
		}

		/// <summary>
		/// Reports whether a graph element is selected.
		/// </summary>
		private class SelectionProvider : DataProvider {
			private readonly LayoutGraphAdapter adapter;

			public SelectionProvider(LayoutGraphAdapter adapter) {
				this.adapter = adapter;
			}

			public override object GetValue(object item) {
				return IsApplicable(item);
			}

			/// <summary>
			/// SelectionModel is read on each call, so a model set after adaption still takes
			/// effect; without one every item reads as unselected.
			/// </summary>
			public override bool IsApplicable(object item) {
				if (adapter.SelectionModel == null) {
					return false;
				}
				var element = item as GraphElement;
				if (element == null) {
					return false;
				}
				return adapter.selectionModel.IsSelected(element);
			}
		}

		/// <summary>
		/// The layout of a port that is owned by an edge.
		/// </summary>
		private sealed class PortLayout : IBox {
			private readonly LayoutGraphAdapter adapter;
			private readonly IPort port;
			private double width;
			private double height;

			public PortLayout(LayoutGraphAdapter adapter, IPort port, double width, double height) {
				this.adapter = adapter;
				this.port = port;
				this.width = width;
				this.height = height;
			}

			/// <summary>
			/// X and Y are derived on every read from the port's current location, centering the
			/// box on it. Example: the default 3 by 3 size and a port at (10, 20) give X 8.5 and Y
			/// 18.5.
			/// </summary>
			public double X {
				get {
					return EdgeEndpoints.yxvw(port).X - width * 0.5;
				}
			}

			public double Y {
				get {
					return EdgeEndpoints.yxvw(port).Y - height * 0.5;
				}
			}

			public double GetWidth() {
				return width;
			}

			public double GetHeight() {
				return height;
			}

			/// <summary>
			/// Converts the box corner back to its center before writing: SetLocation(8.5, 18.5) on
			/// a 3 by 3 box asks ApplyPortParameter for (10, 20).
			/// </summary>
			public void SetLocation(double x, double y) {
				adapter.ApplyPortParameter(port, new PointD(x + width * 0.5, y + height * 0.5));
			}

			/// <summary>
			/// Changes only this box; the port and the graph are not touched, but X and Y use the
			/// new size from then on.
			/// </summary>
			public void SetSize(double newWidth, double newHeight) {
				width = newWidth;
				height = newHeight;
			}
		}

		/// <summary>
		/// The layout of an edge that connects two nodes.
		/// </summary>
		private class EdgeLayoutWithNodes : IEdgeLayout {
			private readonly LayoutGraphAdapter adapter;
			private readonly IGraph graph;
			private readonly IEdge edge;
			private readonly IGeometry targetGeometry;
			private readonly IGeometry sourceGeometry;

			public EdgeLayoutWithNodes(LayoutGraphAdapter adapter, IGraph graph, IGeometry sourceGeometry, IEdge edge, IGeometry targetGeometry) {
				this.adapter = adapter;
				this.graph = graph;
				this.sourceGeometry = sourceGeometry;
				this.edge = edge;
				this.targetGeometry = targetGeometry;
			}

			public int GetBendCount() {
				return edge.Bends.Count;
			}

			/// <summary>
			/// Bends are read by index from the edge's live bend list, so valid indexes follow that
			/// list.
			/// </summary>
			public LayoutPoint GetBend(int index) {
				IPoint location = edge.Bends[index].Location;
				return new LayoutPoint(location.X, location.Y);
			}

			public void SetBend(int index, double x, double y) {
				// Bend writes go through the graph rather than the bend object, and AddBend
				// appends at the end of the list.
				graph.U0oa(edge.Bends[index], new PointD(x, y));
			}

			public void AddBend(double x, double y) {
				graph.Q0o8(edge, new PointD(x, y), edge.Bends.Count);
			}

			public void ClearBends() {
				EdgeEndpoints.lxvB(graph, edge);
			}

			public LayoutPoint SourcePoint {
				get {
					// Endpoints are reported relative to the source node's center. Example: a node
					// at (0, 0) sized 100 by 50 has center (50, 25), so a port at (100, 25) gives
					// (50, 0).
					var location = (IPoint)EdgeEndpoints.yxvw(edge.SourcePort);
					return new LayoutPoint(location.X - (((IPoint)sourceGeometry).X + ((ISize)sourceGeometry).Width * 0.5), location.Y - (((IPoint)sourceGeometry).Y + ((ISize)sourceGeometry).Height * 0.5));
				}
				set {
					// ToPointDFromVector converts the layout point before MovePort receives it.
					adapter.MovePort(edge.SourcePort, GeometryExtensions.ToPointDFromVector(value));
				}
			}

			public LayoutPoint TargetPoint {
				get {
					var location = (IPoint)EdgeEndpoints.yxvw(edge.TargetPort);
					return new LayoutPoint(location.X - (((IPoint)targetGeometry).X + ((ISize)targetGeometry).Width * 0.5), location.Y - (((IPoint)targetGeometry).Y + ((ISize)targetGeometry).Height * 0.5));
				}
				set {
					adapter.MovePort(edge.TargetPort, GeometryExtensions.ToPointDFromVector(value));
				}
			}
		}

		/// <summary>
		/// The layout of an edge that connects to at least one other edge.
		/// </summary>
		private class EdgeLayoutWithoutNodes : IEdgeLayout {
			private readonly LayoutGraphAdapter adapter;
			private readonly IGraph graph;
			private readonly IEdge edge;

			public EdgeLayoutWithoutNodes(LayoutGraphAdapter adapter, IGraph graph, IEdge edge) {
				this.adapter = adapter;
				this.graph = graph;
				this.edge = edge;
			}

			public int GetBendCount() {
				return edge.Bends.Count;
			}

			public LayoutPoint GetBend(int index) {
				IPoint location = edge.Bends[index].Location;
				return new LayoutPoint(location.X, location.Y);
			}

			public void SetBend(int index, double x, double y) {
				graph.U0oa(edge.Bends[index], new PointD(x, y));
			}

			public void AddBend(double x, double y) {
				graph.Q0o8(edge, new PointD(x, y), edge.Bends.Count);
			}

			public void ClearBends() {
				EdgeEndpoints.lxvB(graph, edge);
			}

			public LayoutPoint SourcePoint {
				get {
					// Only an end for which GetSourceIndex returns a node has a position;
					// otherwise LayoutPoint.FxGG is returned and the setter ignores writes.
					INode node = EdgeEndpoints.GetSourceIndex(edge);
					if (node != null) {
						var location = (IPoint)EdgeEndpoints.yxvw(edge.SourcePort);
						IGeometry geometry = node.Layout;
						return new LayoutPoint(location.X - (((IPoint)geometry).X + ((ISize)geometry).Width * 0.5), location.Y - (((IPoint)geometry).Y + ((ISize)geometry).Height * 0.5));
					}
					return LayoutPoint.FxGG;
				}
				set {
					if (EdgeEndpoints.GetSourceIndex(edge) != null) {
						adapter.MovePort(edge.SourcePort, GeometryExtensions.ToPointDFromVector(value));
					}
				}
			}

			public LayoutPoint TargetPoint {
				get {
					// Same rule for the target end, using GetTargetIndex.
					INode node = EdgeEndpoints.GetTargetIndex(edge);
					if (node != null) {
						var location = (IPoint)EdgeEndpoints.yxvw(edge.TargetPort);
						IGeometry geometry = node.Layout;
						return new LayoutPoint(location.X - (((IPoint)geometry).X + ((ISize)geometry).Width * 0.5), location.Y - (((IPoint)geometry).Y + ((ISize)geometry).Height * 0.5));
					}
					return LayoutPoint.FxGG;
				}
				set {
					if (EdgeEndpoints.GetTargetIndex(edge) != null) {
						adapter.MovePort(edge.TargetPort, GeometryExtensions.ToPointDFromVector(value));
					}
				}
			}
		}

		/// <summary>
		/// Exposes the layout of a node.
		/// </summary>
		private class NodeLayoutWrapper : IBox {
			private readonly ILayout layout;

			public NodeLayoutWrapper(ILayout layout) {
				this.layout = layout;
			}

			public double X {
				get {
					return ((IPositionable)layout).X;
				}
			}

			public double Y {
				get {
					return ((IPositionable)layout).Y;
				}
			}

			public double GetWidth() {
				return ((IResizable)layout).Width;
			}

			public double GetHeight() {
				return ((IResizable)layout).Height;
			}

			/// <summary>
			/// X is written before Y, each as a separate property set on the node's layout.
			/// </summary>
			public void SetLocation(double x, double y) {
				((IPositionable)layout).X = x;
				((IPositionable)layout).Y = y;
			}

			/// <summary>
			/// Width is written before height, directly on the node's layout.
			/// </summary>
			public void SetSize(double width, double height) {
				((IResizable)layout).Width = width;
				((IResizable)layout).Height = height;
			}
		}

		/// <summary>
		/// Enumerates the edges that connect no other edge.
		/// </summary>
		private class FilteredEdgeEnumerable<T> : IEnumerable<T> {
			private readonly IEnumerable<IEdge> edges;

			public FilteredEdgeEnumerable(IEnumerable<IEdge> edges) {
				this.edges = edges;
			}

			public IEnumerator<T> GetEnumerator() {
				return new FilteredEdgeEnumerator<T>(edges.GetEnumerator());
			}

			IEnumerator IEnumerable.GetEnumerator() {
				return GetEnumerator();
			}
		}

		private class FilteredEdgeEnumerator<T> : IEnumerator<T> {
			private IEnumerator<IEdge> edges;

			public FilteredEdgeEnumerator(IEnumerator<IEdge> edges) {
				this.edges = edges;
			}

			public void Dispose() {
				edges.Dispose();
				edges = null;
			}

			/// <summary>
			/// Advances past each edge that has an end owned by another edge, so Current only ever
			/// shows edges whose ends are not edge-owned.
			/// </summary>
			public bool MoveNext() {
				bool hasNext = edges.MoveNext();
				while (hasNext && (edges.Current.SourcePort.Owner is IEdge || edges.Current.TargetPort.Owner is IEdge)) {
					hasNext = edges.MoveNext();
				}
				return hasNext;
			}

			public void Reset() {
				edges.Reset();
			}

			public T Current {
				get {
					// The double cast through object lets the generic T receive the edge; it
					// throws if T is not a type the edge converts to.
					return (T)(object)edges.Current;
				}
			}

			object IEnumerator.Current {
				get {
					return Current;
				}
			}
		}

		/// <summary>
		/// Enumerates the nodes followed by the connected ports of the edges.
		/// </summary>
		private sealed class LayoutEnumerable<T> : IEnumerable<T> {
			private readonly IGraph graph;
			private readonly IEnumerable<INode> nodes;
			private readonly IEnumerable<IEdge> edges;

			public LayoutEnumerable(IGraph graph, IEnumerable<INode> nodes, IEnumerable<IEdge> edges) {
				this.graph = graph;
				this.nodes = nodes;
				this.edges = edges;
			}

			public IEnumerator<T> GetEnumerator() {
				return new LayoutEnumerator<T>(graph, nodes.GetEnumerator(), edges.GetEnumerator());
			}

			IEnumerator IEnumerable.GetEnumerator() {
				return GetEnumerator();
			}
		}

		private sealed class LayoutEnumerator<T> : IEnumerator<T> {
			private readonly IGraph graph;
			private IEnumerator<INode> nodes;
			private readonly IEnumerator<IEdge> edges;
			private IEnumerator<IPort> ports;
			private bool enumeratingNodes;
			private object current;
			private bool invalid;

			public LayoutEnumerator(IGraph graph, IEnumerator<INode> nodes, IEnumerator<IEdge> edges) {
				this.graph = graph;
				this.nodes = nodes;
				this.edges = edges;
				enumeratingNodes = true;
			}

			public void Dispose() {
				nodes.Dispose();
				nodes = null;
				edges.Dispose();
				if (ports != null) {
					ports.Dispose();
					ports = null;
				}
			}

			/// <summary>
			/// Two phases: nodes first, and once they run out enumeratingNodes stays false. Then,
			/// for each edge that owns at least one port, its ports are walked and only those with
			/// an edge at them are returned. Example: nodes A and B plus an edge owning ports p
			/// (connected) and q (unconnected) yield A, B, p.
			/// </summary>
			public bool MoveNext() {
				invalid = false;
				if (enumeratingNodes) {
					if (nodes.MoveNext()) {
						current = nodes.Current;
						return true;
					}
					enumeratingNodes = false;
				}
				while (true) {
					if (ports != null) {
						while (ports.MoveNext()) {
							if (graph.D0lF(ports.Current, EdgeDirection.Both).Count > 0) {
								current = ports.Current;
								return true;
							}
						}
						ports = null;
					}
					IListEnumerable<IPort> edgePorts = null;
					while (edges.MoveNext()) {
						IListEnumerable<IPort> candidates = ((IPortOwner)edges.Current).H0yA();
						if (candidates.Count > 0) {
							edgePorts = candidates;
							break;
						}
					}
					if (edgePorts == null) {
						// Exhaustion marks the enumerator invalid, so Current throws after the
						// final MoveNext returns false.
						invalid = true;
						return false;
					}
					ports = edgePorts.GetEnumerator();
				}
			}

			/// <summary>
			/// Rewinds nodes and edges and marks Current invalid until the next MoveNext.
			/// </summary>
			public void Reset() {
				nodes.Reset();
				edges.Reset();
				enumeratingNodes = true;
				invalid = true;
			}

			public T Current {
				get {
					if (invalid) {
						throw new InvalidOperationException("Enumerator is in an invalid state.");
					}
					return (T)current;
				}
			}

			object IEnumerator.Current {
				get {
					return Current;
				}
			}
		}

		/// <summary>
		/// The layout of a node or port label that writes size and parameter changes back to the label.
		/// </summary>
		internal class NodeLabelLayout : NodeLabelBase {
			private readonly LayoutGraphAdapter adapter;
			private readonly ILabel label;
			private readonly LabelLayoutAdapter labelModel;

			public NodeLabelLayout(LayoutGraphAdapter adapter, ILabel label) {
				this.adapter = adapter;
				this.label = label;
				// Bounds start from the label's current geometry. A negative width or height means
				// the label is not yet placed: it is put at the owner node's Rxoi point or at the
				// port location, sized by PreferredSize with negative values clamped to 0.
				ILabelRectangle geometry = EdgeEndpoints.Lxv3(label);
				RectD bounds = LabelGeometryHelper.N3Ob(geometry);
				if (bounds.Width < 0 || bounds.Height < 0) {
					PointD location = PointD.Origin;
					if (label.Owner is INode) {
						location = GeometryHelper.Rxoi(((INode)label.Owner).Layout);
					} else if (label.Owner is IPort) {
						location = EdgeEndpoints.yxvw((IPort)label.Owner);
					}
					SizeD size = label.PreferredSize;
					base.SetBounds(new ILabelBounds(location.X, location.Y, Math.Max(0, size.Width), Math.Max(0, size.Height)));
				} else {
					base.SetBounds(GeometryExtensions.ToLabelBox(geometry));
				}
				labelModel = new LabelLayoutAdapter(label, adapter);
			}

			public override ILabelBounds GetBounds() {
				return base.GetBounds();
			}

			/// <summary>
			/// Writes the new size into the graph through m0oL, then stores the bounds locally.
			/// </summary>
			public override void SetBounds(ILabelBounds bounds) {
				adapter.graph.m0oL(label, new SizeD(bounds.GetWidth(), bounds.GetHeight()));
				base.SetBounds(bounds);
			}

			public override ILayoutSize GetSize() {
				return base.GetSize();
			}

			/// <summary>
			/// Unlike SetBounds, only the graph label is resized; the locally stored bounds keep
			/// their old size.
			/// </summary>
			public override void SetSize(ILayoutSize size) {
				adapter.graph.m0oL(label, new SizeD(((LayoutSize)size).RxR6(), ((LayoutSize)size).YxRv()));
			}

			public override ILabelLayoutModel GetLabelModel() {
				return labelModel;
			}

			/// <summary>
			/// Parameter writes go to the graph through d0oy, and GetModelParameter reads the
			/// label's current LayoutParameter, so the two stay in step.
			/// </summary>
			public override void SetModelParameter(object parameter) {
				adapter.graph.d0oy(label, (ILabelLayout)parameter);
			}

			public override object GetModelParameter() {
				return label.LayoutParameter;
			}

			internal ILabel GetLabel() {
				return label;
			}
		}

		/// <summary>
		/// The layout of an edge or port label that writes size and parameter changes back to the label.
		/// </summary>
		internal class EdgeLabelLayout : EdgeLabelBase {
			private readonly LayoutGraphAdapter adapter;
			private readonly ILabel label;
			private readonly EdgeLabelBuilder labelModel;

			public EdgeLabelLayout(LayoutGraphAdapter adapter, ILabel label, [NotNull] IEdgeStyle edgeStyle, [NotNull] INodeStyle sourceNodeStyle, [NotNull] INodeStyle targetNodeStyle) {
				this.adapter = adapter;
				this.label = label;
				InitializeBounds();
				labelModel = new EdgeLabelBuilder(label, adapter, edgeStyle, sourceNodeStyle, targetNodeStyle);
			}

			public EdgeLabelLayout(LayoutGraphAdapter adapter, ILabel label, IEdgeStyle edgeStyle, INodeStyle sourceNodeStyle, INodeStyle targetNodeStyle, IEdge edge, IPortStyle portStyle, bool atSource) {
				this.adapter = adapter;
				this.label = label;
				InitializeBounds();
				labelModel = new EdgeLabelBuilder(label, adapter, edgeStyle, sourceNodeStyle, targetNodeStyle, edge, portStyle, atSource);
			}

			/// <summary>
			/// Same fallback rule as NodeLabelLayout, but an unplaced edge label starts at the
			/// source port location with its height added to Y. Example: a preferred size of 30 by
			/// 12 at a port at (100, 40) gives bounds at (100, 52) sized 30 by 12.
			/// </summary>
			private void InitializeBounds() {
				ILabelRectangle geometry = EdgeEndpoints.Lxv3(label);
				RectD bounds = LabelGeometryHelper.N3Ob(geometry);
				if (bounds.Width < 0 || bounds.Height < 0) {
					PointD location = PointD.Origin;
					if (label.Owner is IEdge) {
						location = EdgeEndpoints.yxvw(((IEdge)label.Owner).SourcePort);
					} else if (label.Owner is IPort) {
						location = EdgeEndpoints.yxvw((IPort)label.Owner);
					}
					SizeD size = label.PreferredSize;
					base.SetBounds(new ILabelBounds(location.X, location.Y + Math.Max(0, size.Height), Math.Max(0, size.Width), Math.Max(0, size.Height)));
					return;
				}
				base.SetBounds(GeometryExtensions.ToLabelBox(geometry));
			}

			public override ILabelBounds GetBounds() {
				return base.GetBounds();
			}

			/// <summary>
			/// Same write-through as NodeLabelLayout.SetBounds: the size goes to the graph first,
			/// then the bounds are stored.
			/// </summary>
			public override void SetBounds(ILabelBounds bounds) {
				adapter.graph.m0oL(label, new SizeD(bounds.GetWidth(), bounds.GetHeight()));
				base.SetBounds(bounds);
			}

			public override ILayoutSize GetSize() {
				return base.GetSize();
			}

			public override void SetSize(ILayoutSize size) {
				adapter.graph.m0oL(label, new SizeD(((LayoutSize)size).RxR6(), ((LayoutSize)size).YxRv()));
			}

			public override ILabelModelInstance GetLabelModel() {
				return labelModel;
			}

			public override void SetModelParameter(object parameter) {
				adapter.graph.d0oy(label, (ILabelLayout)parameter);
			}

			public override object GetModelParameter() {
				return label.LayoutParameter;
			}

			internal ILabel GetLabel() {
				return label;
			}
		}

		/// <summary>
		/// Compares keys by reference.
		/// </summary>
		private sealed class ReferenceEqualityComparer : IEqualityComparer<object> {
			/// <summary>
			/// Equality is by reference, because == on object operands never calls an overridden
			/// Equals, so two equal but distinct styles get separate copies. The hash may come from
			/// an overridden GetHashCode, which stays consistent because identical references hash
			/// alike.
			/// </summary>
			bool IEqualityComparer<object>.Equals(object x, object y) {
				return x == y;
			}

			public int GetHashCode(object obj) {
				return obj.GetHashCode();
			}
		}
	}
}
