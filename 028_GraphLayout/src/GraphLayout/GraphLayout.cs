/*
 * GraphDataMapper collects per-node, per-edge and per-label layout data in lazily created maps,
 * filters and constraint objects, and ApplyLayout hands each one to a LayoutGraphAdapter under a
 * fixed key. Most getters create and store an empty instance on first read. ApplyLayout mostly
 * reads the backing fields rather than the properties, so a map that was never read or assigned is
 * passed as null. When scale-by-priority is on, edge thickness is replaced by a map derived from
 * the priorities. NodeAndEdgeMapper builds a per-element data map from a node filter and an item
 * filter when its base mapping yields nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using zaldaNia.Graph;

namespace GraphLayout
{
	public class GraphDataMapper : LayoutBindingBase
	{
		/// <summary>
		/// Created on first use through Layout; it supplies the legacy constraint sets and the
		/// mapping context for the item mapper.
		/// </summary>
		private AlgorithmCore.LayoutFactory layoutFactory;

		/// <summary>
		/// Like the fields below, this stays null until its property is read or assigned, and
		/// ApplyLayout passes the field itself, not the property.
		/// </summary>
		private DataMap<GraphCore.IEdge, IEnumerable<GraphCore.IPoint>> edgeSegments;

		private DataMap<INode, GraphCore.IGeometry> nodeLabels;

		private DataMap<GraphCore.IEdge, int> edgePriorities;

		/// <summary>
		/// Read only through GetScaleByPriority; ApplyLayout uses it to choose between the stored
		/// thicknesses and priority-scaled ones.
		/// </summary>
		private bool scaleByPriority;

		private ItemFilter<INode> selectedNodes;

		private DataMap<GraphCore.IEdge, AlgorithmCore.EdgeStyle> edgeStyles;

		private DataMap<INode, AlgorithmCore.NodeStyle> nodeStyles;

		private DataMap<INode, AlgorithmCore.NodeDataRecord> nodeLayers;

		private DataMap<INode, object> nodeTags;

		private MappingRegistry<INode, AlgorithmCore.NodeLabelModel> nodeLabelModels;

		private DataMap<GraphCore.IEdge, AlgorithmCore.ElementStyle> edgeArrowStyles;

		private DataMap<GraphCore.IEdge, AlgorithmCore.ElementStyle> edgeArrowTargets;

		private DataMap<GraphCore.IEdge, ICollection<AlgorithmCore.ConnectionRef>> edgeLabels;

		private DataMap<GraphCore.IEdge, ICollection<AlgorithmCore.ConnectionRef>> edgeLabelModels;

		private DataMap<INode, AlgorithmCore.LabelData> nodePorts;

		private DataMap<GraphCore.IEdge, object> edgeTags;

		private DataMap<GraphCore.IEdge, object> edgeValues;

		private DataMap<GraphCore.IEdge, object> edgeDescriptions;

		private DataMap<GraphCore.IEdge, object> edgeUserObjects;

		private MappingRegistry<GraphCore.IEdge, AlgorithmCore.EdgeLabelStyle> edgeLabelStyles;

		private DataMap<INode, int> nodeGroupIds;

		private ItemFilter<INode> groupNodes;

		private NodeOrderingConstraints componentLayout;

		private ItemOrderingConstraints labelLayout;

		private AlgorithmCore.LayerConstraintSet legacyLayerConstraints;

		private AlgorithmCore.SequenceConstraintSet legacySequenceConstraints;

		private NodeAndEdgeMapper itemMapper;

		private GraphCore.EdgeBoundMap<INode, int> nodeIndexMapping;

		private GraphCore.EdgeBoundMap<INode, int> nodeLayerMapping;

		private AlgorithmCore.GraphBoundsData graphBounds;

		private GridPlacement edgeRoutingData;

		private GraphDataMapping2 labelRoutingData;

		private DataMap<GraphCore.IEdge, int> edgeWeights;

		private ItemFilter<INode> fixedNodes;

		private DataMap<INode, int> nodeRanks;

		private DataMap<GraphCore.IEdge, double> edgeMinLengths;

		private DataMap<GraphCore.IEdge, double> edgeSpacings;

		private DataMap<GraphCore.IEdge, double> edgeThicknesses;

		private DataMap<INode, double> nodeSpacings;

		private DataMap<GraphCore.ILabel, AlgorithmCore.EdgeLabelPlacement> portMappings;

		private ItemFilter<INode> sourceNodes;

		private ItemFilter<INode> targetNodes;

		private DataMap<INode, Comparison<INode>> nodeComparers;

		/// <summary>
		/// Reading this property allocates the factory, so it is non-null after the first
		/// legacy-constraint read or item-mapper application.
		/// </summary>
		AlgorithmCore.LayoutFactory Layout
		{
			get
			{
				return layoutFactory ?? (layoutFactory = new AlgorithmCore.LayoutFactory());
			}
		}

		/// <summary>
		/// Getter and setter pair: assigning null makes the next read create a fresh empty map, and
		/// reading alone is enough to make ApplyLayout see a non-null map.
		/// </summary>
		[GraphCore.NotNull]
		public DataMap<GraphCore.IEdge, IEnumerable<GraphCore.IPoint>> EdgeSegments
		{
			get
			{
				return edgeSegments ?? (edgeSegments = new DataMap<GraphCore.IEdge, IEnumerable<GraphCore.IPoint>>());
			}
			set
			{
				edgeSegments = value;
			}
		}

		[GraphCore.NotNull]
		public DataMap<INode, GraphCore.IGeometry> NodeLabels
		{
			get
			{
				return nodeLabels ?? (nodeLabels = new DataMap<INode, GraphCore.IGeometry>());
			}
			set
			{
				nodeLabels = value;
			}
		}

		[GraphCore.NotNull]
		public DataMap<GraphCore.IEdge, int> EdgePriorities
		{
			get
			{
				return edgePriorities ?? (edgePriorities = new DataMap<GraphCore.IEdge, int>());
			}
			set
			{
				edgePriorities = value;
			}
		}

		/// <summary>
		/// Has an effect only when edgePriorities is also non-null at ApplyLayout time; otherwise
		/// EdgeThicknesses is applied unchanged.
		/// </summary>
		public bool GetScaleByPriority()
		{
			return scaleByPriority;
		}

		public void SetScaleByPriority(bool value)
		{
			scaleByPriority = value;
		}

		[GraphCore.NotNull]
		public ItemFilter<INode> SelectedNodes
		{
			get
			{
				return selectedNodes ?? (selectedNodes = new ItemFilter<INode>());
			}
			set
			{
				selectedNodes = value;
			}
		}

		[GraphCore.NotNull]
		public DataMap<GraphCore.IEdge, AlgorithmCore.EdgeStyle> EdgeStyles
		{
			get
			{
				return edgeStyles ?? (edgeStyles = new DataMap<GraphCore.IEdge, AlgorithmCore.EdgeStyle>());
			}
			set
			{
				edgeStyles = value;
			}
		}

		[GraphCore.NotNull]
		public DataMap<INode, AlgorithmCore.NodeStyle> NodeStyles
		{
			get
			{
				return nodeStyles ?? (nodeStyles = new DataMap<INode, AlgorithmCore.NodeStyle>());
			}
			set
			{
				nodeStyles = value;
			}
		}

		[GraphCore.NotNull]
		public DataMap<INode, AlgorithmCore.NodeDataRecord> NodeLayers
		{
			get
			{
				return nodeLayers ?? (nodeLayers = new DataMap<INode, AlgorithmCore.NodeDataRecord>());
			}
			set
			{
				nodeLayers = value;
			}
		}

		[GraphCore.NotNull]
		public DataMap<INode, object> NodeTags
		{
			get
			{
				return nodeTags ?? (nodeTags = new DataMap<INode, object>());
			}
			set
			{
				nodeTags = value;
			}
		}

		[GraphCore.NotNull]
		public MappingRegistry<INode, AlgorithmCore.NodeLabelModel> NodeLabelModels
		{
			get
			{
				return nodeLabelModels ?? (nodeLabelModels = new MappingRegistry<INode, AlgorithmCore.NodeLabelModel>());
			}
			set
			{
				nodeLabelModels = value;
			}
		}

		[GraphCore.NotNull]
		public DataMap<GraphCore.IEdge, AlgorithmCore.ElementStyle> EdgeArrowStyles
		{
			get
			{
				return edgeArrowStyles ?? (edgeArrowStyles = new DataMap<GraphCore.IEdge, AlgorithmCore.ElementStyle>());
			}
			set
			{
				edgeArrowStyles = value;
			}
		}

		[GraphCore.NotNull]
		public DataMap<GraphCore.IEdge, AlgorithmCore.ElementStyle> EdgeArrowTargets
		{
			get
			{
				return edgeArrowTargets ?? (edgeArrowTargets = new DataMap<GraphCore.IEdge, AlgorithmCore.ElementStyle>());
			}
			set
			{
				edgeArrowTargets = value;
			}
		}

		[GraphCore.NotNull]
		public DataMap<GraphCore.IEdge, ICollection<AlgorithmCore.ConnectionRef>> EdgeLabels
		{
			get
			{
				return edgeLabels ?? (edgeLabels = new DataMap<GraphCore.IEdge, ICollection<AlgorithmCore.ConnectionRef>>());
			}
			set
			{
				edgeLabels = value;
			}
		}

		[GraphCore.NotNull]
		public DataMap<GraphCore.IEdge, ICollection<AlgorithmCore.ConnectionRef>> EdgeLabelModels
		{
			get
			{
				return edgeLabelModels ?? (edgeLabelModels = new DataMap<GraphCore.IEdge, ICollection<AlgorithmCore.ConnectionRef>>());
			}
			set
			{
				edgeLabelModels = value;
			}
		}

		[GraphCore.NotNull]
		public DataMap<INode, AlgorithmCore.LabelData> NodePorts
		{
			get
			{
				return nodePorts ?? (nodePorts = new DataMap<INode, AlgorithmCore.LabelData>());
			}
			set
			{
				nodePorts = value;
			}
		}

		[GraphCore.NotNull]
		public DataMap<GraphCore.IEdge, object> EdgeTags
		{
			get
			{
				return edgeTags ?? (edgeTags = new DataMap<GraphCore.IEdge, object>());
			}
			set
			{
				edgeTags = value;
			}
		}

		[GraphCore.NotNull]
		public DataMap<GraphCore.IEdge, object> EdgeValues
		{
			get
			{
				return edgeValues ?? (edgeValues = new DataMap<GraphCore.IEdge, object>());
			}
			set
			{
				edgeValues = value;
			}
		}

		[GraphCore.NotNull]
		public DataMap<GraphCore.IEdge, object> EdgeDescriptions
		{
			get
			{
				return edgeDescriptions ?? (edgeDescriptions = new DataMap<GraphCore.IEdge, object>());
			}
			set
			{
				edgeDescriptions = value;
			}
		}

		[GraphCore.NotNull]
		public DataMap<GraphCore.IEdge, object> EdgeUserObjects
		{
			get
			{
				return edgeUserObjects ?? (edgeUserObjects = new DataMap<GraphCore.IEdge, object>());
			}
			set
			{
				edgeUserObjects = value;
			}
		}

		[GraphCore.NotNull]
		public MappingRegistry<GraphCore.IEdge, AlgorithmCore.EdgeLabelStyle> EdgeLabelStyles
		{
			get
			{
				return edgeLabelStyles ?? (edgeLabelStyles = new MappingRegistry<GraphCore.IEdge, AlgorithmCore.EdgeLabelStyle>());
			}
			set
			{
				edgeLabelStyles = value;
			}
		}

		[GraphCore.NotNull]
		public DataMap<INode, int> NodeGroupIds
		{
			get
			{
				return nodeGroupIds ?? (nodeGroupIds = new DataMap<INode, int>());
			}
			set
			{
				nodeGroupIds = value;
			}
		}

		[GraphCore.NotNull]
		public ItemFilter<INode> GroupNodes
		{
			get
			{
				return groupNodes ?? (groupNodes = new ItemFilter<INode>());
			}
			set
			{
				groupNodes = value;
			}
		}

		[GraphCore.NotNull]
		public NodeOrderingConstraints ComponentLayout
		{
			get
			{
				return componentLayout ?? (componentLayout = new NodeOrderingConstraints());
			}
			set
			{
				componentLayout = value;
			}
		}

		[GraphCore.NotNull]
		public ItemOrderingConstraints LabelLayout
		{
			get
			{
				return labelLayout ?? (labelLayout = new ItemOrderingConstraints());
			}
			set
			{
				labelLayout = value;
			}
		}

		/// <summary>
		/// Built by the factory with a null argument on first read; ApplyLayout consults it only
		/// when componentLayout is still null.
		/// </summary>
		[GraphCore.NotNull]
		[Obsolete("Use LayerConstraints instead")]
		public AlgorithmCore.LayerConstraintSet LegacyLayerConstraints
		{
			get
			{
				return legacyLayerConstraints ?? (legacyLayerConstraints = Layout.CreateLayerConstraints(null));
			}
			set
			{
				legacyLayerConstraints = value;
			}
		}

		/// <summary>
		/// Built by the factory with a null argument on first read; ApplyLayout consults it only
		/// when labelLayout is null.
		/// </summary>
		[GraphCore.NotNull]
		[Obsolete("Use SequenceConstraints instead")]
		public AlgorithmCore.SequenceConstraintSet LegacySequenceConstraints
		{
			get
			{
				return legacySequenceConstraints ?? (legacySequenceConstraints = Layout.CreateSequenceConstraints(null));
			}
			set
			{
				legacySequenceConstraints = value;
			}
		}

		[GraphCore.NotNull]
		public NodeAndEdgeMapper ItemMapper
		{
			get
			{
				return itemMapper ?? (itemMapper = new NodeAndEdgeMapper());
			}
			set
			{
				itemMapper = value;
			}
		}

		/// <summary>
		/// Unlike most members here, there is no lazy creation: this stays null until assigned, and
		/// ApplyLayout passes whatever it holds.
		/// </summary>
		[GraphCore.Nullable]
		public GraphCore.EdgeBoundMap<INode, int> NodeIndexMapping
		{
			get
			{
				return nodeIndexMapping;
			}
			set
			{
				nodeIndexMapping = value;
			}
		}

		[GraphCore.Nullable]
		public GraphCore.EdgeBoundMap<INode, int> NodeLayerMapping
		{
			get
			{
				return nodeLayerMapping;
			}
			set
			{
				nodeLayerMapping = value;
			}
		}

		/// <summary>
		/// The getter still creates an instance on read, but ApplyLayout passes the field, so
		/// bounds reach the adapter only after a read or an assignment.
		/// </summary>
		[GraphCore.Nullable]
		public AlgorithmCore.GraphBoundsData GraphBounds
		{
			get
			{
				return graphBounds ?? (graphBounds = new AlgorithmCore.GraphBoundsData());
			}
			set
			{
				graphBounds = value;
			}
		}

		[GraphCore.NotNull]
		public GridPlacement EdgeRoutingData
		{
			get
			{
				return edgeRoutingData ?? (edgeRoutingData = new GridPlacement());
			}
			set
			{
				edgeRoutingData = value;
			}
		}

		[GraphCore.NotNull]
		public GraphDataMapping2 LabelRoutingData
		{
			get
			{
				return labelRoutingData ?? (labelRoutingData = new GraphDataMapping2());
			}
			set
			{
				labelRoutingData = value;
			}
		}

		[GraphCore.NotNull]
		public DataMap<GraphCore.IEdge, int> EdgeWeights
		{
			get
			{
				return edgeWeights ?? (edgeWeights = new DataMap<GraphCore.IEdge, int>());
			}
			set
			{
				edgeWeights = value;
			}
		}

		[GraphCore.NotNull]
		public ItemFilter<INode> FixedNodes
		{
			get
			{
				return fixedNodes ?? (fixedNodes = new ItemFilter<INode>());
			}
			set
			{
				fixedNodes = value;
			}
		}

		[GraphCore.NotNull]
		public DataMap<INode, int> NodeRanks
		{
			get
			{
				return nodeRanks ?? (nodeRanks = new DataMap<INode, int>());
			}
			set
			{
				nodeRanks = value;
			}
		}

		/// <summary>
		/// The 1.0 default is set only on a map the getter creates itself; a map assigned through
		/// the setter keeps its own default.
		/// </summary>
		[GraphCore.NotNull]
		public DataMap<GraphCore.IEdge, double> EdgeMinLengths
		{
			get
			{
				DataMap<GraphCore.IEdge, double> map = edgeMinLengths;
				if (map == null)
				{
					map = new DataMap<GraphCore.IEdge, double>();
					map.SetDefault(1.0);
					edgeMinLengths = map;
				}
				return map;
			}
			set
			{
				edgeMinLengths = value;
			}
		}

		[GraphCore.NotNull]
		public DataMap<GraphCore.IEdge, double> EdgeSpacings
		{
			get
			{
				return edgeSpacings ?? (edgeSpacings = new DataMap<GraphCore.IEdge, double>());
			}
			set
			{
				edgeSpacings = value;
			}
		}

		/// <summary>
		/// The 1.0 default matches the fallback ApplyLayout uses when this field is null, so scaled
		/// thickness is the same whether or not the map was ever created.
		/// </summary>
		[GraphCore.NotNull]
		public DataMap<GraphCore.IEdge, double> EdgeThicknesses
		{
			get
			{
				DataMap<GraphCore.IEdge, double> map = edgeThicknesses;
				if (map == null)
				{
					map = new DataMap<GraphCore.IEdge, double>();
					map.SetDefault(1.0);
					edgeThicknesses = map;
				}
				return map;
			}
			set
			{
				edgeThicknesses = value;
			}
		}

		/// <summary>
		/// Default of 5.0 applies only to a getter-created map; an assigned map is used as given.
		/// </summary>
		[GraphCore.NotNull]
		public DataMap<INode, double> NodeSpacings
		{
			get
			{
				DataMap<INode, double> map = nodeSpacings;
				if (map == null)
				{
					map = new DataMap<INode, double>();
					map.SetDefault(5.0);
					nodeSpacings = map;
				}
				return map;
			}
			set
			{
				nodeSpacings = value;
			}
		}

		[GraphCore.NotNull]
		public DataMap<GraphCore.ILabel, AlgorithmCore.EdgeLabelPlacement> PortMappings
		{
			get
			{
				return portMappings ?? (portMappings = new DataMap<GraphCore.ILabel, AlgorithmCore.EdgeLabelPlacement>());
			}
			set
			{
				portMappings = value;
			}
		}

		[GraphCore.NotNull]
		public ItemFilter<INode> SourceNodes
		{
			get
			{
				return sourceNodes ?? (sourceNodes = new ItemFilter<INode>());
			}
			set
			{
				sourceNodes = value;
			}
		}

		[GraphCore.NotNull]
		public ItemFilter<INode> TargetNodes
		{
			get
			{
				return targetNodes ?? (targetNodes = new ItemFilter<INode>());
			}
			set
			{
				targetNodes = value;
			}
		}

		[GraphCore.NotNull]
		public DataMap<INode, Comparison<INode>> NodeComparers
		{
			get
			{
				return nodeComparers ?? (nodeComparers = new DataMap<INode, Comparison<INode>>());
			}
			set
			{
				nodeComparers = value;
			}
		}

		/// <summary>
		/// Each configured piece of data is registered on the adapter in turn. Only a few settings
		/// are chained: thickness depends on priorities, and each constraint object takes
		/// precedence over its legacy counterpart.
		/// </summary>
		internal override void ApplyLayout(LayoutGraphAdapter adapter, AlgorithmCore.ArchiveScope scope, AlgorithmCore.GraphLayoutData layoutData)
		{
			// The converter delegate is created on the first call and stored in a static field, so
			// later calls and other instances reuse it rather than allocating a new one.
			Func<IEnumerable<GraphCore.IPoint>, AlgorithmCore.PointDataList> segmentsSelector;
			if ((object)(segmentsSelector = CachedDelegates.cachedSegmentsSelector) == null)
			{
				segmentsSelector = (CachedDelegates.cachedSegmentsSelector = new Func<IEnumerable<GraphCore.IPoint>, AlgorithmCore.PointDataList>(GeometryConverter.ToPointList));
			}
			// Each edge's point sequence is turned into a PointDataList by
			// GeometryConverter.ToPointList before it is stored under the segments key.
			LayoutBindingBase.ApplyMappedValues<GraphCore.IEdge, IEnumerable<GraphCore.IPoint>, AlgorithmCore.PointDataList>(adapter, AlgorithmCore.LayoutFactory.EdgeSegmentsKey, edgeSegments, segmentsSelector);
			Func<GraphCore.IGeometry, AlgorithmCore.ILayoutSize> sizeSelector;
			if ((object)(sizeSelector = CachedDelegates.cachedSizeSelector) == null)
			{
				sizeSelector = (CachedDelegates.cachedSizeSelector = new Func<GraphCore.IGeometry, AlgorithmCore.ILayoutSize>(GeometryConverter.ToRectData));
			}
			// Node geometries are converted to layout sizes with GeometryConverter.ToRectData,
			// cached the same way as the segment converter.
			LayoutBindingBase.ApplyMappedValues<INode, GraphCore.IGeometry, AlgorithmCore.ILayoutSize>(adapter, AlgorithmCore.LayoutFactory.NodeLabelsKey, nodeLabels, sizeSelector);
			LayoutBindingBase.ApplyObjectMapping<INode>(adapter, AlgorithmCore.LayoutFactory.SelectedNodesKey, selectedNodes);
			LayoutBindingBase.ApplyNodeMapping<GraphCore.IEdge, int>(adapter, AlgorithmCore.LayoutFactory.EdgePrioritiesKey, edgePriorities);
			LayoutBindingBase.ApplyNodeMapping<INode, double>(adapter, AlgorithmCore.LayoutFactory.NodeSpacingsKey, nodeSpacings);
			LayoutBindingBase.ApplyNodeMapping<GraphCore.IEdge, AlgorithmCore.EdgeStyle>(adapter, AlgorithmCore.StyleKeys.EdgeStylesKey, edgeStyles);
			LayoutBindingBase.ApplyNodeMapping<INode, AlgorithmCore.NodeStyle>(adapter, AlgorithmCore.StyleKeys.NodeStylesKey, nodeStyles);
			LayoutBindingBase.ApplyNodeMapping<INode, AlgorithmCore.NodeDataRecord>(adapter, AlgorithmCore.NodeDataRecord.NodeLayersKey, nodeLayers);
			LayoutBindingBase.ApplyNodeMapping<INode, object>(adapter, AlgorithmCore.NodeKeys.NodeTagsKey, nodeTags);
			LayoutBindingBase.ApplyNodeMapping<GraphCore.IEdge, AlgorithmCore.ElementStyle>(adapter, AlgorithmCore.EdgeKeyTable.ArrowStylesKey, edgeArrowStyles);
			LayoutBindingBase.ApplyNodeMapping<GraphCore.IEdge, AlgorithmCore.ElementStyle>(adapter, AlgorithmCore.EdgeKeyTable.ArrowTargetsKey, edgeArrowTargets);
			LayoutBindingBase.ApplyNodeMapping<GraphCore.IEdge, ICollection<AlgorithmCore.ConnectionRef>>(adapter, AlgorithmCore.ConnectionRef.EdgeLabelsKey, edgeLabels);
			LayoutBindingBase.ApplyNodeMapping<GraphCore.IEdge, ICollection<AlgorithmCore.ConnectionRef>>(adapter, AlgorithmCore.ConnectionRef.EdgeLabelModelsKey, edgeLabelModels);
			LayoutBindingBase.ApplyNodeMapping<INode, AlgorithmCore.LabelData>(adapter, AlgorithmCore.LabelData.NodePortsKey, nodePorts);
			LayoutBindingBase.ApplyNodeMapping<GraphCore.IEdge, object>(adapter, AlgorithmCore.EdgeKeyTable.TagsKey, edgeTags);
			LayoutBindingBase.ApplyNodeMapping<GraphCore.IEdge, object>(adapter, AlgorithmCore.EdgeKeyTable.DescriptionsKey, edgeDescriptions);
			// The scaled map is built only if the flag is set and the priorities field exists. For
			// example, priority 3 with thickness 1.0 gives max(4, 1.0) = 4, while priority 0 with
			// thickness 2.5 keeps 2.5.
			if (GetScaleByPriority() && edgePriorities != null)
			{
				// A new map is built on each call, so scaled values are never written back into
				// the user's EdgeThicknesses map.
				DataMap<GraphCore.IEdge, double> scaledThicknesses = new DataMap<GraphCore.IEdge, double>
				{
					Mapper = new GraphCore.NodeDictionary<GraphCore.IEdge, double>()
				};
				GraphCore.EdgeBoundMap<GraphCore.IEdge, int> priorities = edgePriorities.CreateMapping();
				// When no thickness map exists, every edge falls back to 1.0 on the line below, so
				// the result is simply priority + 1.
				GraphCore.EdgeBoundMap<GraphCore.IEdge, double> thicknesses = (edgeThicknesses != null) ? edgeThicknesses.CreateMapping() : null;
				// Every edge of the adapted graph gets an entry, including edges whose priority
				// comes only from the map's default.
				foreach (GraphCore.IEdge edge in adapter.AdaptedGraph.GetEdges())
				{
					int priority = priorities[edge];
					double thickness = ((object)thicknesses != null) ? thicknesses[edge] : 1.0;
					scaledThicknesses.Mapper[edge] = Math.Max((double)(priority + 1), thickness);
				}
				LayoutBindingBase.ApplyNodeMapping<GraphCore.IEdge, double>(adapter, AlgorithmCore.LayoutFactory.EdgeThicknessesKey, scaledThicknesses);
			}
			else
			{
				LayoutBindingBase.ApplyNodeMapping<GraphCore.IEdge, double>(adapter, AlgorithmCore.LayoutFactory.EdgeThicknessesKey, edgeThicknesses);
			}
			// If ComponentLayout has been read or assigned, it wins and any legacy layer
			// constraints are ignored, even when both are set.
			if (componentLayout != null)
			{
				componentLayout.ApplyLayout(adapter, scope, layoutData);
			}
			else if ((object)legacyLayerConstraints != null)
			{
				LayoutBindingBase.ApplySettings<object>(adapter, AlgorithmCore.LayoutFactory.LayerConstraintsKey, legacyLayerConstraints.ToSettings());
			}
			// Same precedence as above: LabelLayout, once created, suppresses the legacy sequence
			// constraints.
			if (labelLayout != null)
			{
				labelLayout.ApplyLayout(adapter, scope, layoutData);
			}
			else if ((object)legacySequenceConstraints != null)
			{
				LayoutBindingBase.ApplySettings<object>(adapter, AlgorithmCore.LayoutFactory.SequenceConstraintsKey, legacySequenceConstraints.ToSettings());
			}
			// Calling Layout here can allocate the factory; each application gets a fresh mapping
			// context from it.
			if (itemMapper != null)
			{
				LayoutBindingBase.ApplyContextMapping<GraphCore.GraphElement, object, AlgorithmCore.ElementDataContext>(adapter, AlgorithmCore.LayoutFactory.ItemMapperKey, itemMapper, Layout.CreateMappingContext());
			}
			// Both label registries collect their own values into the adapter, passing null as the
			// third argument.
			if (nodeLabelModels != null)
			{
				nodeLabelModels.CollectValues(adapter, scope, null, AlgorithmCore.LayoutFactory.NodeLabelModelsKey);
			}
			if (edgeLabelStyles != null)
			{
				edgeLabelStyles.CollectValues(adapter, scope, null, AlgorithmCore.LayoutFactory.EdgeLabelStylesKey);
			}
			// These two use the properties, not the fields, so the group filter and group-id map
			// are created if absent and are always passed as non-null.
			LayoutBindingBase.ApplyObjectMapping<INode>(adapter, AlgorithmCore.EdgeLabelStyle.GroupNodesKey, GroupNodes);
			LayoutBindingBase.ApplyNodeMapping<INode, int>(adapter, AlgorithmCore.EdgeLabelStyle.NodeGroupIdsKey, NodeGroupIds);
			LayoutBindingBase.ApplyBoundMap<INode, int>(adapter, AlgorithmCore.LayoutFactory.NodeIndexMappingKey, NodeIndexMapping);
			LayoutBindingBase.ApplyBoundMap<INode, int>(adapter, AlgorithmCore.LayoutFactory.NodeLayerMappingKey, NodeLayerMapping);
			// The field is passed directly, so bounds are applied only if GraphBounds was read or
			// assigned earlier.
			LayoutBindingBase.ApplySettings<AlgorithmCore.GraphBoundsData>(adapter, AlgorithmCore.GraphBoundsData.GraphBoundsKey, graphBounds);
			if (edgeRoutingData != null)
			{
				edgeRoutingData.ApplyLayout(adapter, scope, layoutData);
			}
			if (labelRoutingData != null)
			{
				labelRoutingData.ApplyLayout(adapter, scope, layoutData);
			}
			LayoutBindingBase.ApplyNodeMapping<GraphCore.IEdge, int>(adapter, AlgorithmCore.WeightKeys.EdgeWeightsKey, edgeWeights);
			LayoutBindingBase.ApplyObjectMapping<INode>(adapter, AlgorithmCore.FixingKeys.FixedNodesKey, fixedNodes);
			LayoutBindingBase.ApplyNodeMapping<INode, int>(adapter, AlgorithmCore.RankingKeys.NodeRanksKey, nodeRanks);
			LayoutBindingBase.ApplyNodeMapping<GraphCore.IEdge, double>(adapter, AlgorithmCore.LayoutFactory.EdgeMinLengthsKey, edgeMinLengths);
			LayoutBindingBase.ApplyNodeMapping<GraphCore.IEdge, double>(adapter, AlgorithmCore.LayoutFactory.EdgeSpacingsKey, edgeSpacings);
			LayoutBindingBase.ApplyNodeMapping<GraphCore.IEdge, object>(adapter, AlgorithmCore.EdgeKeyTable.ValuesKey, edgeValues);
			LayoutBindingBase.ApplyNodeMapping<GraphCore.IEdge, object>(adapter, AlgorithmCore.EdgeKeyTable.UserObjectsKey, edgeUserObjects);
			// Keyed by label rather than by node or edge, unlike the surrounding mappings.
			LayoutBindingBase.ApplyNodeMapping<GraphCore.ILabel, AlgorithmCore.EdgeLabelPlacement>(adapter, LayoutGraphAdapter.EdgeLabelPlacementKey, portMappings);
			LayoutBindingBase.ApplyObjectMapping<INode>(adapter, AlgorithmCore.LayoutFactory.SourceNodesKey, sourceNodes);
			LayoutBindingBase.ApplyObjectMapping<INode>(adapter, AlgorithmCore.LayoutFactory.TargetNodesKey, targetNodes);
			// Each compared item is converted with "as NodeRef", so an item of any other type
			// becomes null before it is passed to layoutData.GetNode.
			LayoutBindingBase.ApplyComparers<INode, INode>(adapter, AlgorithmCore.LayoutFactory.NodeComparersKey, nodeComparers, item => (INode)(object)layoutData.GetNode(item as AlgorithmCore.NodeRef));
		}

		/// <summary>
		/// Static, so the two cached converters are shared by every GraphDataMapper instance.
		/// </summary>
		private static class CachedDelegates
		{
			public static Func<IEnumerable<GraphCore.IPoint>, AlgorithmCore.PointDataList> cachedSegmentsSelector;
			public static Func<GraphCore.IGeometry, AlgorithmCore.ILayoutSize> cachedSizeSelector;
		}
	}

	/// <summary>
	/// Maps graph elements to data objects built by an ElementDataContext. The values come from the
	/// base mapping if one exists, or else from the two filters.
	/// </summary>
	public sealed class NodeAndEdgeMapper : ContextualMapping<GraphCore.GraphElement, object, AlgorithmCore.ElementDataContext>
	{
		private ItemFilter<INode> nodeSet;

		private ItemFilter<GraphCore.GraphElement> itemSet;

		[GraphCore.NotNull]
		public ItemFilter<INode> NodeSet
		{
			get
			{
				return nodeSet ?? (nodeSet = new ItemFilter<INode>());
			}
			set
			{
				nodeSet = value;
			}
		}

		[GraphCore.NotNull]
		public ItemFilter<GraphCore.GraphElement> ItemSet
		{
			get
			{
				return itemSet ?? (itemSet = new ItemFilter<GraphCore.GraphElement>());
			}
			set
			{
				itemSet = value;
			}
		}

		/// <summary>
		/// The base mapping takes priority: if it returns a map, both filters are ignored. If both
		/// filter fields are null, the result is null rather than an empty map.
		/// </summary>
		internal override GraphCore.EdgeBoundMap<GraphCore.GraphElement, object> CreateMapping(LayoutGraphAdapter graph, AlgorithmCore.ElementDataContext context)
		{
			GraphCore.EdgeBoundMap<GraphCore.GraphElement, object> mapping = base.CreateMapping(graph, context);
			if ((object)mapping != null)
			{
				return mapping;
			}
			if (nodeSet == null && itemSet == null)
			{
				return null;
			}
			// A fresh dictionary is built for each call, so results from earlier layouts do not
			// carry over.
			mapping = new GraphCore.NodeDictionary<GraphCore.GraphElement, object>();
			// A filter never read or assigned through NodeSet is skipped entirely; this reads the
			// field, so it does not create one.
			GraphCore.EdgeBoundMap<INode, bool> nodeSelected = (nodeSet != null) ? nodeSet.CreateFilter() : null;
			if ((object)nodeSelected != null)
			{
				// Nodes passing the node filter get values from CreateNodeData.
				foreach (INode current in from node in graph.AdaptedGraph.GetNodes()
					where nodeSelected[node]
					select node)
				{
					GraphCore.GraphElement key = current;
					mapping[key] = context.CreateNodeData(current);
				}
			}
			// The item filter covers both nodes and edges; edges can enter the map only through
			// it.
			GraphCore.EdgeBoundMap<GraphCore.GraphElement, bool> itemSelected = (itemSet != null) ? itemSet.CreateFilter() : null;
			if ((object)itemSelected != null)
			{
				// This runs after the node-set pass. A node that passes both filters ends up with
				// the CreateItemData value, because it overwrites the same key.
				foreach (INode selectedNode in from node in graph.AdaptedGraph.GetNodes()
					where itemSelected[node]
					select node)
				{
					GraphCore.GraphElement key = selectedNode;
					mapping[key] = context.CreateItemData(selectedNode);
				}
				// Edges passing the item filter are added last; they share the GraphElement key
				// space with nodes, so the result mixes both kinds.
				foreach (GraphCore.IEdge selectedEdge in from edge in graph.AdaptedGraph.GetEdges()
					where itemSelected[edge]
					select edge)
				{
					GraphCore.GraphElement key = selectedEdge;
					mapping[key] = context.CreateItemData(selectedEdge);
				}
			}
			return mapping;
		}
	}
}
