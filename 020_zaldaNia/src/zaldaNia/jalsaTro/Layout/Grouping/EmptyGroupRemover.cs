using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;

using YCollection = zaldaNia.jalsaTro.Util.ICollection;
using DataMap = zaldaNia.jalsaTro.Util.DataMap;
using AbstractPoint = zaldaNia.jalsaTro.Util.Geom.AbstractPoint;
using RectangleBase = zaldaNia.jalsaTro.Util.Geom.RectangleBase;

namespace zaldaNia.jalsaTro.Layout.Grouping
{
	
	/// <summary> 
	/// This layouter layouts the graph hierarchically.
	/// It first layouts all innermost groups
	/// with their assigned layout algorithms.
	/// Afterwards all directly nested
	/// top-level groups and their content are layouted, such that their bounds are large enough
	/// to enclose their content.
	/// <para>
	/// This layouter is capable of handling port candidates (See <see cref="PortCandidate"/>).
	/// </para>
	/// </summary>
	public class EmptyGroupRemover : CoreDelegatingLayouter
	{
		private const double BORDER = 1;
		private const double CORNER_WIDTH = 10;
		private const double EPSILON = 0.1;

        private const double MIN_DISTANCE_TO_SIDE = 2;

		private LayoutGraph innerGraph;
		private INodeMap groupNodeLocationShifted;
		private IEdgeMap translatedEdges;
		private INodeMap affectedNodeMap;
		private bool autoAssignPortCandidates = false;
		private IDataAccessor groupNodeLayouter;
		private bool considerSketch;
		private IGroupBoundsCalculator boundsCalculator;
		private IDataAccessor backupNodeId;
		private IDataAccessor backupParentNodeId;
		private IDataAccessor backupIp;
		private INodeMap originalCenters;
		private DataMap edgeSourcePortMap;
		private DataMap edgeTargetPortMap;
		private DataMap sourceLoosePortMap;
		private DataMap targetLoosePortMap;
		private IDataAccessor sourcePortConstraints;
		private IDataAccessor targetPortConstraints;
		private IDataAccessor sourcePortCandidateListMap;
		private IDataAccessor targetPortCandidateListMap;
		private IEdgeMap edgeSourcePortCandidateListMap;
		private IEdgeMap edgeTargetPortCandidateListMap;
		private IEdgeMap edgeSourcePortCandidateMap;
		private IEdgeMap edgeTargetPortCandidateMap;
		private INodeMap affectedCandidatesDegreeMap;
		private INodeMap nodeEdgeCandidatesMap;
		private INodeMap nodePortCandidateMap;
		private bool considerEmptyGroups = true;

		/// <summary> 
		/// The data provider key that is used for specifying the layout algorithm that shall
		/// be applied to the inner graph of a group node.
		/// </summary>
		/// <remarks>
		/// The algorithm that is specified for a specific node must perform a layout on the group.
		/// The layout of an individual group node may be overridden by
		/// specifying a different algorithm.
		/// </remarks>
		public static readonly System.Object GroupNodeLayouterDpKey = "y.layout.grouping.RecursiveGroupLayouter.GROUP_NODE_LAYOUTER_DPKEY";
		
		/// <summary> 
		/// Null layouter does not change the graph.
		/// </summary>
		public static readonly ILayoutStage NullLayouterField0 = new NullLayouter();

		/// <summary> 
		/// Initializes a new instance of the <see cref="EmptyGroupRemover"/> class.
		/// </summary>
		public EmptyGroupRemover() : this(null, new MinimumNodeSizeBoundsCalculator())
		{
		}

		/// <summary> 
		/// Creates a new instance.
		/// </summary>
		/// <param name="core"> the layouter that is used when no layout algorithm is specified for a subgraph</param>
		public EmptyGroupRemover(ILayoutStage core) : this(core, new MinimumNodeSizeBoundsCalculator())
		{
		}

        /// <summary> 
        /// Initializes the layouter instance.
        /// </summary>
        /// <param name="core"> the layouter to apply to the graphs</param>
        /// <param name="gbc"> object to calculate the bounds of the group nodes</param>		
		public EmptyGroupRemover(ILayoutStage core, IGroupBoundsCalculator gbc)
		{
			CoreLayouter = core;
			boundsCalculator = gbc;
		}
		
		/// <summary> 
		/// Gets or sets whether or not this layouter considers the sketch.
		/// </summary>
		public virtual bool ConsiderSketch
		{
			set
			{
				considerSketch = value;
			}
			
			get
			{
				return considerSketch;
			}
		}

		/// <summary>
		/// Gets or sets whether port candidates are generated automatically for edges
		/// connecting the content of a group with the outside that have no port candidates of their own.
		/// </summary>
		public virtual bool AutoAssignPortCandidates
		{
			set
			{
				this.autoAssignPortCandidates = value;
			}
			
			get
			{
				return autoAssignPortCandidates;
			}
		}
		
		/// <summary> 
		/// Specifies whether or not empty group nodes should be considered during layout calculations. If set to
		/// <c>false</c>, empty group nodes will be handled like all other nodes.
		/// <para>
		/// The default value for this property is <c>true</c>.
		/// </para>
		/// </summary>
		public virtual bool ConsiderEmptyGroups
		{
			get
			{
				return considerEmptyGroups;
			}
			
			set
			{
				considerEmptyGroups = value;
			}
			
		}
		
		/// <summary>
		/// This implementation returns <code>true</code> for every graph that is not <code>null</code>.
		/// </summary>
		public override bool CanLayout(LayoutGraph graph)
		{
			return graph != null;
		}
		
		/// <summary>
		/// Checks if the given node has an associated layout instance, which is capable of calculating a layout
		/// for the contained elements.
		/// </summary>		
		/// <returns>
		/// <code>true</code> if no layouters are registered with <see cref="GroupNodeLayouterDpKey"/> or
		/// a layouter is registered for the given node, <code>false</code> otherwise.
		/// </returns>
		internal bool IsLayoutedNode(Node node)
		{
			return groupNodeLayouter == null || groupNodeLayouter.Get(node) != null;
		}

		/// <summary>
		/// Restores the stored centers of all nodes within the given group,
		/// descending into groups that are not laid out on their own.
		/// </summary>
		private void RestoreSketchCenters(Node root, GroupHierarchy hierarchy)
		{
			NodeList pathStack = new NodeList(hierarchy.GetChildren(root));

			while (!pathStack.Empty)
			{
				Node n = pathStack.PopNode();
				if (IsRecursiveGroup(n, hierarchy) && !IsLayoutedNode(n))
				{
					pathStack.AddAll(hierarchy.GetChildren(n));
				}

				Point2D center = (Point2D) originalCenters.Get(n);
				if (center != null)
				{
					innerGraph.SetCenter(n, center);
				}
			}
		}
		
		/// <summary>
		/// Determines whether or not a node is considered as a group node
		/// in this layout algorithm.
		/// </summary>
		/// <param name="node">the node to check</param>
		/// <param name="hierarchy">the node hierarchy</param>
		/// <returns>
		/// <code>true</code> if this node is considered being a group node;
		/// <code>false</code> otherwise.
		/// </returns>
		internal bool IsRecursiveGroup(Node node, GroupHierarchy hierarchy)
		{
			if (hierarchy.IsGroupNode(node))
			{
				if (ConsiderEmptyGroups)
				{
					return true;
				}
				return hierarchy.IsNonEmptyGroup(node);
			}
			else
			{
				return false;
			}
		}
		
		/// <summary>
		/// Iterates through a node's inner graph and recursively stores for each enclosed node the innermost
		/// group node that is laid out on its own and contains it.
		/// </summary>
		/// <param name="node">node whose inner graph is to be visited.</param>
		/// <param name="owner">the object that is stored for the enclosed nodes.</param>
		/// <param name="groupMap">the node map in which to store the mapping.</param>
		/// <param name="hierarchy">the node hierarchy.</param>
		private void  MapNodesToGroupNodes(Node node, System.Object owner, INodeMap groupMap, GroupHierarchy hierarchy)
		{
			NodeList children = hierarchy.GetChildren(node);
			for (INodeCursor nc = children.Nodes(); nc.Ok; nc.Next())
			{
				Node cur = nc.Node;
				groupMap.Set(cur, owner);
				if (IsRecursiveGroup(cur, hierarchy))
				{
					if (IsLayoutedNode(cur))
					{
						MapNodesToGroupNodes(cur, cur, groupMap, hierarchy);
					}
					else
					{
						MapNodesToGroupNodes(cur, owner, groupMap, hierarchy);
					}
				}
			}
		}

	    private ILayoutStage GetLayouter(Node node)
		{
			if (groupNodeLayouter == null)
			{
				return CoreLayouter;
			}
			
			if (node != null)
			{
			    return (ILayoutStage) groupNodeLayouter.Get(node);
            }
			
			return CoreLayouter;
		}

        /// <summary>
        /// Initializes the port candidate data mappings.
        /// </summary>
        private void InitPortCandidatesMappings()
        {
            edgeSourcePortCandidateListMap = innerGraph.CreateEdgeMap();
            edgeTargetPortCandidateListMap = innerGraph.CreateEdgeMap();
            edgeSourcePortCandidateMap = innerGraph.CreateEdgeMap();
            edgeTargetPortCandidateMap = innerGraph.CreateEdgeMap();

            for (IEdgeCursor ec = innerGraph.CreateEdgeCursor(); ec.Ok; ec.Next())
            {
                Edge e = ec.Edge;
                YCollection sourcePortCandidateList = EdgeAnchorUtil.GetPortCandidates(innerGraph, e, true);
                sourcePortCandidateList = EdgeAnchorUtil.FilterPortCandidates(innerGraph, e, sourcePortCandidateList, true);
                YCollection targetPortCandidateList = EdgeAnchorUtil.GetPortCandidates(innerGraph, e, false);
                targetPortCandidateList = EdgeAnchorUtil.FilterPortCandidates(innerGraph, e, targetPortCandidateList, false);
                if (e.SelfLoop)
                {
                    if (sourcePortCandidateList == null || sourcePortCandidateList.Empty)
                    {
                        sourcePortCandidateList = new ObjectList(1);
                    }
                    if (targetPortCandidateList == null || targetPortCandidateList.Empty)
                    {
                        targetPortCandidateList = new ObjectList(1);
                    }
                    EdgeAnchorUtil.MatchSelfLoopCandidates(innerGraph, e, sourcePortCandidateList, targetPortCandidateList);
                }

                edgeSourcePortCandidateMap.Set(e, sourcePortCandidateList);
                edgeTargetPortCandidateMap.Set(e, targetPortCandidateList);
                if (sourcePortCandidateList != null)
                {
                    edgeSourcePortCandidateListMap.Set(e, new DoublyLinkedList(sourcePortCandidateList));
                }
                if (targetPortCandidateList != null)
                {
                    edgeTargetPortCandidateListMap.Set(e, new DoublyLinkedList(targetPortCandidateList));
                }
            }

            innerGraph.AddDataProvider(PortCandidate.SourcePcListDpKey, edgeSourcePortCandidateMap);
            innerGraph.AddDataProvider(PortCandidate.TargetPcListDpKey, edgeTargetPortCandidateMap);
            if (sourcePortConstraints != null)
            {
                innerGraph.RemoveDataProvider(PortConstraintKeys.SourcePortConstraintDpKey);
            }
            if (targetPortConstraints != null)
            {
                innerGraph.RemoveDataProvider(PortConstraintKeys.TargetPortConstraintDpKey);
            }
        }

		/// <summary>
		/// Restores the port candidate and port constraint data that was replaced during the layout.
		/// </summary>
		private void RestorePortData()
		{
			if (sourcePortCandidateListMap == null)
			{
				innerGraph.RemoveDataProvider(PortCandidate.SourcePcListDpKey);
			}
			else
			{
				innerGraph.AddDataProvider(PortCandidate.SourcePcListDpKey, sourcePortCandidateListMap);
			}
			innerGraph.DisposeEdgeMap(edgeSourcePortCandidateMap);

			if (targetPortCandidateListMap == null)
			{
				innerGraph.RemoveDataProvider(PortCandidate.TargetPcListDpKey);
			}
			else
			{
				innerGraph.AddDataProvider(PortCandidate.TargetPcListDpKey, targetPortCandidateListMap);
			}
			innerGraph.DisposeEdgeMap(edgeTargetPortCandidateMap);

			if (sourcePortConstraints != null)
			{
				innerGraph.AddDataProvider(PortConstraintKeys.SourcePortConstraintDpKey, sourcePortConstraints);
			}
			if (targetPortConstraints != null)
			{
				innerGraph.AddDataProvider(PortConstraintKeys.TargetPortConstraintDpKey, targetPortConstraints);
			}
			innerGraph.DisposeEdgeMap(edgeSourcePortCandidateListMap);
			innerGraph.DisposeEdgeMap(edgeTargetPortCandidateListMap);
		}

		/// <summary>
		/// Lays out the content of all group nodes, innermost groups first, and finally the top level graph.
		/// </summary>
		public override void PerformLayout(LayoutGraph graph)
		{
			innerGraph = graph;
			if (!GroupHierarchy.HasGroupingData(graph))
			{
				ILayoutStage core = CoreLayouter;
				if (core != null)
				{
					core.PerformLayout(graph);
				}
				return;
			}

			groupNodeLayouter = graph.GetDataProvider(GroupNodeLayouterDpKey);
			if (groupNodeLayouter != null)
			{
				graph.RemoveDataProvider(GroupNodeLayouterDpKey);
			}

			affectedNodeMap = graph.CreateNodeMap();
			for (INodeCursor nc = graph.CreateNodeCursor(); nc.Ok; nc.Next())
			{
				affectedNodeMap.Set(nc.Node, new NodePortCandidates());
			}

			GroupHierarchy hierarchy = new GroupHierarchy(graph);
			InitMapping();
			groupNodeLocationShifted = graph.CreateNodeMap();
			INodeMap groupMap = graph.CreateNodeMap();
			object rootOwner = new object();
			MapNodesToGroupNodes(hierarchy.Root, rootOwner, groupMap, hierarchy);
			GroupChildrenCollector collector = new GroupChildrenCollector(this, graph, hierarchy);
			originalCenters = graph.CreateNodeMap();
			if (considerSketch)
			{
				StoreOriginalLocation();
			}

			BackupGroupingData();
			StoreLooseNodeMapping();
			InitPortCandidatesMappings();
			affectedCandidatesDegreeMap = graph.CreateNodeMap();
			nodeEdgeCandidatesMap = graph.CreateNodeMap();
			for (INodeCursor nc = graph.CreateNodeCursor(); nc.Ok; nc.Next())
			{
				Node n = nc.Node;
				affectedCandidatesDegreeMap.SetInt(n, n.Degree);
				nodeEdgeCandidatesMap.Set(n, new EdgePortCandidates());
			}

			nodePortCandidateMap = graph.CreateNodeMap();
			IDataAccessor existingNodeCandidates = graph.GetDataProvider(PortCandidateSet.NodeDpKey);
			if (existingNodeCandidates == null)
			{
				graph.AddDataProvider(PortCandidateSet.NodeDpKey, nodePortCandidateMap);
			}

			translatedEdges = graph.CreateEdgeMap();
			NodeList descendants = hierarchy.GetDescendants(hierarchy.Root);
			for (LinkedNode cell = descendants.LastCell; cell != null; cell = cell.Next())
			{
				Node group = (Node) cell.Info;
				if (!IsRecursiveGroup(group, hierarchy) || !IsLayoutedNode(group))
				{
					continue;
				}

				ILayoutStage layouter = GetLayouter(group);
				collector.AddGroupChildren(group);
				if (layouter != null)
				{
					AssignGroupPortCandidates(hierarchy);
					if (considerSketch)
					{
						RestoreSketchCenters(group, hierarchy);
					}
					AddParentNodes(hierarchy);
					layouter.PerformLayout(graph);
					CleanUp();
				}

				if (boundsCalculator != null)
				{
					RectangleBase bounds = boundsCalculator.CalculateBounds(graph, group, hierarchy.GetChildren(group));
					graph.ReinsertNode(group);
					graph.SetSize(group, bounds.Width, bounds.Height);
					graph.SetTopLeft(group, bounds.X, bounds.Y);
				}
				else
				{
					graph.ReinsertNode(group);
				}

				if (layouter != null)
				{
					INodeLayout groupLayout = graph.GetNodeLayout(group);
					groupNodeLocationShifted.Set(group, new AbstractPoint.Double(groupLayout.X, groupLayout.Y));
					RestoreGroupEdges(hierarchy);
				}
			}

			ILayoutStage rootLayouter = GetLayouter(null);
			collector.AddGroupChildren(hierarchy.Root);
			if (rootLayouter != null)
			{
				AssignGroupPortCandidates(hierarchy);
				if (considerSketch)
				{
					RestoreSketchCenters(hierarchy.Root, hierarchy);
				}
				AddParentNodes(hierarchy);
				rootLayouter.PerformLayout(graph);
				CleanUp();
				RestoreGroupEdges(hierarchy);
			}
			collector.Release();
			if (rootLayouter != null)
			{
				SetOffsets(hierarchy, hierarchy.Root, 0, 0);
			}

			graph.DisposeEdgeMap(translatedEdges);
			translatedEdges = null;
			RestorePortData();
			RestoreStrongPorts();
			DropParentNodes();
			EdgeList interEdges = GetInterEdges(groupMap);
			RouteInterEdges(graph, interEdges);
			if (existingNodeCandidates == null)
			{
				graph.RemoveDataProvider(PortCandidateSet.NodeDpKey);
			}
			if (groupNodeLayouter != null)
			{
				graph.AddDataProvider(GroupNodeLayouterDpKey, groupNodeLayouter);
			}

			graph.DisposeNodeMap(originalCenters);
			graph.DisposeNodeMap(affectedCandidatesDegreeMap);
			graph.DisposeNodeMap(nodeEdgeCandidatesMap);
			graph.DisposeNodeMap(nodePortCandidateMap);
			graph.DisposeNodeMap(groupMap);
			graph.DisposeNodeMap(affectedNodeMap);
			graph.DisposeNodeMap(groupNodeLocationShifted);
			groupNodeLocationShifted = null;
			hierarchy.Dispose();
		}

		/// <summary>
		/// Collects all edges whose end nodes belong to different groups.
		/// </summary>
		private EdgeList GetInterEdges(IDataAccessor groupMap)
		{
			EdgeList interEdges = new EdgeList();
			for (IEdgeCursor ec = innerGraph.CreateEdgeCursor(); ec.Ok; ec.Next())
			{
				Edge e = ec.Edge;
				if (groupMap.Get(e.Source) != groupMap.Get(e.Target))
				{
					interEdges.Add(e);
				}
			}
			return interEdges;
		}

		/// <summary>
		/// Routes the edges that connect nodes of different groups. The path of such an edge is
		/// reset if one of its end points does not lie within the bounds of its end node.
		/// </summary>
		/// <param name="graph">the graph</param>
		/// <param name="interEdges">the edges that connect nodes of different groups</param>
		protected virtual void RouteInterEdges(LayoutGraph graph, EdgeList interEdges)
		{
			for (IEdgeCursor ec = interEdges.Edges(); ec.Ok; ec.Next())
			{
				Edge e = ec.Edge;
				INodeLayout sourceLayout = graph.GetNodeLayout(e.Source);
				INodeLayout targetLayout = graph.GetNodeLayout(e.Target);
				if (!Contains(sourceLayout, graph.GetAbsoluteSourcePoint(e)) || !Contains(targetLayout, graph.GetAbsoluteTargetPoint(e)))
				{
					LayoutHelper.ResetPath(graph, e);
				}
			}
		}

		private static bool Contains(INodeLayout layout, Point2D point)
		{
			return layout.X - EPSILON < point.XValue
				&& layout.X + layout.Width + EPSILON > point.XValue
				&& layout.Y - EPSILON < point.YValue
				&& layout.Y + layout.Height + EPSILON > point.YValue;
		}
		
		/// <summary>
		/// Moves the children of the given group node, and the edges between them, by the given offset.
		/// Groups that have been moved since their own layout pass their movement on to their children.
		/// </summary>
		private void  SetOffsets(GroupHierarchy hierarchy, Node group, double dx, double dy)
		{
			for (LinkedNode cell = hierarchy.GetChildren(group).FirstCell; cell != null; cell = cell.Previous())
			{
				Node node = (Node) cell.Info;
				INodeLayout layout = innerGraph.GetNodeLayout(node);
				layout.SetLocation(layout.X + dx, layout.Y + dy);

				for (IEdgeCursor ec = node.CreateEdgeCursor(); ec.Ok; ec.Next())
				{
					Edge edge = ec.Edge;
					if (translatedEdges.GetBool(edge))
					{
						continue;
					}
					Node opposite = edge.GetOpposite(node);
					if (hierarchy.GetParent(opposite) == group
						|| hierarchy.GetRepresentativeInGroup(opposite, hierarchy.GetParent(node)) != null)
					{
						MoveEdgePoints(edge, dx, dy);
						translatedEdges.SetBool(edge, true);
					}
				}

				if (!IsRecursiveGroup(node, hierarchy))
				{
					continue;
				}

				for (IEdgeCursor ec = hierarchy.GetInnerEdges(node).Edges(); ec.Ok; ec.Next())
				{
					Edge edge = ec.Edge;
					if (translatedEdges.GetBool(edge))
					{
						continue;
					}
					Node source = edge.Source;
					Node target = edge.Target;
					if (hierarchy.GetRepresentativeInGroup(source, hierarchy.GetParent(target)) != null
						|| hierarchy.GetRepresentativeInGroup(target, hierarchy.GetParent(source)) != null)
					{
						continue;
					}
					MoveEdgePoints(edge, dx, dy);
					translatedEdges.SetBool(edge, true);
				}

				for (IEdgeCursor ec = hierarchy.GetOuterEdges(node).Edges(); ec.Ok; ec.Next())
				{
					Edge edge = ec.Edge;
					if (translatedEdges.GetBool(edge))
					{
						continue;
					}
					Node source = edge.Source;
					Node target = edge.Target;
					if (hierarchy.GetRepresentativeInGroup(source, hierarchy.GetParent(target)) != null
						|| hierarchy.GetRepresentativeInGroup(target, hierarchy.GetParent(source)) != null)
					{
						continue;
					}
					MoveEdgePoints(edge, dx, dy);
					translatedEdges.SetBool(edge, true);
				}

				AbstractPoint.Double originalLocation = (AbstractPoint.Double) groupNodeLocationShifted.Get(node);
				if (originalLocation != null)
				{
					SetOffsets(hierarchy, node, layout.X - originalLocation.xCoord, layout.Y - originalLocation.yCoord);
				}
				else
				{
					SetOffsets(hierarchy, node, dx, dy);
				}
				groupNodeLocationShifted.Set(node, null);
			}
		}

		private void MoveEdgePoints(Edge edge, double dx, double dy)
		{
			IEdgeLayout edgeLayout = innerGraph.GetEdgeLayout(edge);
			for (int i = 0; i < edgeLayout.GetPointCount(); i++)
			{
				Point2D p = edgeLayout.GetPoint(i);
				edgeLayout.SetPoint(i, p.XValue + dx, p.YValue + dy);
			}
		}
		
		/// <summary>
		/// Gets or sets the object that calculates the bounds of the group nodes.
		/// </summary>
		virtual public IGroupBoundsCalculator GroupBoundsCalculator
		{
			get
			{
				return boundsCalculator;
			}

			set
			{
				boundsCalculator = value;
			}
			
		}
		
		/// <summary>
		/// Stores the center of every node so that the sketch can be restored before each layout pass.
		/// </summary>
		private void StoreOriginalLocation()
		{
			for (INodeCursor nc = innerGraph.CreateNodeCursor(); nc.Ok; nc.Next())
			{
				Node n = nc.Node;
				originalCenters.Set(n, innerGraph.GetCenter(n));
			}
		}

		/// <summary>
		/// Stores and removes the grouping information of the graph.
		/// </summary>
		private void BackupGroupingData()
		{
			backupIp = innerGraph.GetDataProvider(GroupingKeys.GroupDpKey);
			backupNodeId = innerGraph.GetDataProvider(GroupingKeys.NodeIdDpKey);
			backupParentNodeId = innerGraph.GetDataProvider(GroupingKeys.ParentNodeIdDpKey);
			innerGraph.RemoveDataProvider(GroupingKeys.GroupDpKey);
			innerGraph.RemoveDataProvider(GroupingKeys.NodeIdDpKey);
			innerGraph.RemoveDataProvider(GroupingKeys.ParentNodeIdDpKey);
		}
		
		/// <summary>
		/// Removes layout information that have been added prior to the layout.
		/// </summary>
		private void  CleanUp()
		{
			if (innerGraph.GetDataProvider(GroupingKeys.GroupDpKey) != null)
			{
				innerGraph.RemoveDataProvider(GroupingKeys.GroupDpKey);
				innerGraph.RemoveDataProvider(GroupingKeys.NodeIdDpKey);
				innerGraph.RemoveDataProvider(GroupingKeys.ParentNodeIdDpKey);
			}
		}

		private void AddParentNodes(GroupHierarchy hierarchy)
		{
			DoubleDataProvider ip = MapFactory.CreateHashedDataMap();
			DoubleDataProvider parentMap = MapFactory.CreateHashedDataMap();
			bool dummyDataAdded = false;
			
			for (INodeCursor nc = innerGraph.CreateNodeCursor(); nc.Ok; nc.Next())
			{
				Node n = nc.Node;
				if (IsRecursiveGroup(n, hierarchy) && !IsLayoutedNode(n))
				{
					dummyDataAdded = true;
					ip.SetBool(n, true);
					for (INodeCursor cc = hierarchy.GetChildren(n).Nodes(); cc.Ok; cc.Next())
					{
						parentMap.Set(cc.Node, backupNodeId.Get(n));
					}
				}
			}

			if (dummyDataAdded)
			{
				innerGraph.AddDataProvider(GroupingKeys.GroupDpKey, ip);
				innerGraph.AddDataProvider(GroupingKeys.ParentNodeIdDpKey, parentMap);
				innerGraph.AddDataProvider(GroupingKeys.NodeIdDpKey, new GroupNodeIdProvider(this));
			}
		}
		
		private void  DropParentNodes()
		{
			innerGraph.AddDataProvider(GroupingKeys.GroupDpKey, backupIp);
			innerGraph.AddDataProvider(GroupingKeys.NodeIdDpKey, backupNodeId);
			innerGraph.AddDataProvider(GroupingKeys.ParentNodeIdDpKey, backupParentNodeId);
		}

		private void  StoreLooseNodeMapping()
		{
			for (IEdgeCursor iterator = innerGraph.CreateEdgeCursor(); iterator.Ok; iterator.Next())
			{
				Edge port = iterator.Edge;
				if (sourcePortConstraints != null && PortConstraintLooseStrong(port, sourcePortConstraints))
				{
					sourceLoosePortMap.Put(port, innerGraph.GetSourcePoint(port));
				}
				
				if (targetPortConstraints != null && PortConstraintLooseStrong(port, targetPortConstraints))
				{
					targetLoosePortMap.Put(port, innerGraph.GetTargetPoint(port));
				}
			}
		}

		/// <summary>
		/// Restores the ports of edges with strong port constraints.
		/// </summary>
		private void RestoreStrongPorts()
		{
			for (IEdgeCursor ec = innerGraph.CreateEdgeCursor(); ec.Ok; ec.Next())
			{
				Edge e = ec.Edge;
				Point2D p = (Point2D) sourceLoosePortMap.Get(e);
				if (p != null && innerGraph.GetSourcePoint(e).CompareTo(p) != 0)
				{
					innerGraph.SetSourcePoint(e, p);
				}
				p = (Point2D) targetLoosePortMap.Get(e);
				if (p != null && innerGraph.GetTargetPoint(e).CompareTo(p) != 0)
				{
					innerGraph.SetTargetPoint(e, p);
				}
			}
		}

		private void  InitMapping()
		{
			edgeSourcePortMap = new zaldaNia.jalsaTro.Util.HashMapping();
			edgeTargetPortMap = new zaldaNia.jalsaTro.Util.HashMapping();
			sourceLoosePortMap = new zaldaNia.jalsaTro.Util.HashMapping();
			targetLoosePortMap = new zaldaNia.jalsaTro.Util.HashMapping();
			sourcePortConstraints = innerGraph.GetDataProvider(PortConstraintKeys.SourcePortConstraintDpKey);
			targetPortConstraints = innerGraph.GetDataProvider(PortConstraintKeys.TargetPortConstraintDpKey);
			sourcePortCandidateListMap = innerGraph.GetDataProvider(PortCandidate.SourcePcListDpKey);
			targetPortCandidateListMap = innerGraph.GetDataProvider(PortCandidate.TargetPcListDpKey);
		}

        /// <summary>
        /// Translates a port candidate of an edge end inside a group to candidates on the border of the group.
        /// </summary>
        /// <param name="candidate">the original port candidate</param>
        /// <param name="offset">the position of the end node relative to the group</param>
        /// <param name="edge">the edge</param>
        /// <param name="source">
        /// if set to <code>true</code> the source end is evaluated; otherwise the target end
        /// </param>
		private DoublyLinkedList TranslatePortCandidate(PortCandidate candidate, Point2D offset, Edge edge, bool source)
		{
			DoublyLinkedList result = new DoublyLinkedList();
			if (candidate.Fixed)
			{
				result.Add(PortCandidate.Create(candidate.XOffset + offset.XValue, candidate.YOffset + offset.YValue, candidate.Direction, candidate.Cost));
				return result;
			}

			Node node = source ? edge.Source : edge.Target;
			NodePortCandidates crossings = (NodePortCandidates) affectedNodeMap.Get(node);
			if (candidate.HasDirection(PortDirections.North))
			{
				result.AddAll(GetNorthPortCandidates(edge, source, offset, candidate.Cost, crossings.north));
			}
			if (candidate.HasDirection(PortDirections.South))
			{
				result.AddAll(GetSouthPortCandidates(edge, source, offset, candidate.Cost, crossings.south));
			}
			if (candidate.HasDirection(PortDirections.West))
			{
				result.AddAll(GetWestPortCandidates(edge, source, offset, candidate.Cost, crossings.west));
			}
			if (candidate.HasDirection(PortDirections.East))
			{
				result.AddAll(GetEastPortCandidates(edge, source, offset, candidate.Cost, crossings.east));
			}
			return result;
		}

		/// <summary>
		/// Returns the port candidates of the given edge at the given end node, moved by the given offset.
		/// </summary>
		private DoublyLinkedList GetContainingPortCandidates(Node node, Edge edge, Point2D offset)
		{
			if (edge.Target == node)
			{
				DoublyLinkedList targetCandidates = (DoublyLinkedList) edgeTargetPortCandidateListMap.Get(edge);
				if (targetCandidates != null && !targetCandidates.Empty)
				{
					DoublyLinkedList result = new DoublyLinkedList();
					for (ICursor cursor = targetCandidates.Cursor(); cursor.Ok; cursor.Next())
					{
						PortCandidate candidate = (PortCandidate) cursor.Current;
						result.AppendAll(TranslatePortCandidate(candidate, offset, edge, false));
					}
					return result;
				}
				if (!autoAssignPortCandidates)
				{
					return null;
				}
				return CreateAutomaticPortCandidates(edge, false, offset, 1);
			}

			if (edge.Source != node)
			{
				return null;
			}

			DoublyLinkedList sourceCandidates = (DoublyLinkedList) edgeSourcePortCandidateListMap.Get(edge);
			if (sourceCandidates != null && !sourceCandidates.Empty)
			{
				DoublyLinkedList result = new DoublyLinkedList();
				for (ICursor cursor = sourceCandidates.Cursor(); cursor.Ok; cursor.Next())
				{
					PortCandidate candidate = (PortCandidate) cursor.Current;
					result.AppendAll(TranslatePortCandidate(candidate, offset, edge, true));
				}
				return result;
			}
			if (!autoAssignPortCandidates)
			{
				return null;
			}
			return CreateAutomaticPortCandidates(edge, true, offset, 1);
		}

		private static Point2D RelativePoint(Point2D p, Point2D origin)
		{
			return new Point2D(p.X - origin.X, p.Y - origin.Y);
		}

		/// <summary>
		/// Records where the given path leaves the given node rectangle, relative to the center of the rectangle.
		/// </summary>
		private void  SortLines(RectangleD nodeShape, PointPath path, NodePortCandidates crossings)
		{
			int i = 0;
			LineSegment candidate = path.GetLineSegment(i);
			while (i < path.Length() - 1
				&& nodeShape.Contains(candidate.FirstEndPoint)
				&& nodeShape.Contains(candidate.SecondEndPoint))
			{
				candidate = path.GetLineSegment(++i);
			}

			if (candidate == null)
				return ;

			Point2D p1 = candidate.FirstEndPoint;
			Point2D loc = nodeShape.Location;
			Point2D center = new Point2D(loc.X + nodeShape.Width * 0.5, loc.Y + nodeShape.Height * 0.5);

			if (nodeShape.Contains(p1))
			{
				LineSegment other = new LineSegment(loc, new Point2D(loc.XValue + nodeShape.Width, loc.YValue));
				Point2D other2 = LineSegment.GetIntersection(candidate, other);
				if (other2 != null)
				{
					crossings.north.Add(RelativePoint(other2, center));
					return;
				}

				other = new LineSegment(new Point2D(loc.XValue, loc.YValue + nodeShape.Height), new Point2D(loc.XValue + nodeShape.Width, loc.YValue + nodeShape.Height));
				other2 = LineSegment.GetIntersection(candidate, other);
				if (other2 != null)
				{
					crossings.south.Add(RelativePoint(other2, center));
					return;
				}

				other = new LineSegment(new Point2D(loc.XValue, loc.YValue), new Point2D(loc.XValue, loc.YValue + nodeShape.Height));
				other2 = LineSegment.GetIntersection(candidate, other);
				if (other2 != null)
				{
					crossings.west.Add(RelativePoint(other2, center));
					return;
				}

				other = new LineSegment(new Point2D(loc.XValue + nodeShape.Width, loc.YValue), new Point2D(loc.XValue + nodeShape.Width, loc.YValue + nodeShape.Height));
				other2 = LineSegment.GetIntersection(candidate, other);
				if (other2 != null)
				{
					crossings.east.Add(RelativePoint(other2, center));
					return;
				}
			}

			if (p1.Y <= loc.Y)
			{
				crossings.north.Add(RelativePoint(p1, center));
			}
			else if (p1.Y >= loc.Y + nodeShape.Height)
			{
				crossings.south.Add(RelativePoint(p1, center));
			}
			else if (p1.X <= loc.X)
			{
				crossings.west.Add(RelativePoint(p1, center));
			}
			else if (p1.X >= loc.X + nodeShape.Width)
			{
				crossings.east.Add(RelativePoint(p1, center));
			}
		}
		
		/// <summary>
		/// Records where the given path of an edge leaves its end node.
		/// </summary>
		/// <param name="port">the edge</param>
		/// <param name="isSourceSide">if <code>true</code> the source node is considered; otherwise the target node</param>
		/// <param name="bends">the path of the edge</param>
		private void TranslateBendLocations(Edge port, bool isSourceSide, PointPath bends)
		{
            Node n = isSourceSide ? port.Source : port.Target;
            NodePortCandidates crossings = (NodePortCandidates) affectedNodeMap.Get(n);
            RectangleD nodeShape = innerGraph.GetBounds(n);
            if (!isSourceSide)
            {
                bends = bends.Reversed();
            }
            SortLines(nodeShape, bends, crossings);
		}
		
		private static bool  IsAlmostEqual(double x, double y)
		{
			return (x + 2 > y) && (x - 2 < y);
		}

		private DoublyLinkedList GetNorthPortCandidates(Edge edge, bool isSourceSide, Point2D offset, double cost, DoublyLinkedList crossings)
		{
			EdgePortCandidates edgeCandidates = (EdgePortCandidates) (isSourceSide ? nodeEdgeCandidatesMap.Get(edge.Source) : nodeEdgeCandidatesMap.Get(edge.Target));
			DoublyLinkedList l = new DoublyLinkedList();
			int degree = isSourceSide ? affectedCandidatesDegreeMap.GetInt(edge.Source) : affectedCandidatesDegreeMap.GetInt(edge.Target);
			int newDegree;
			if (degree % 2 == 0)
				newDegree = degree + 1;
			else
				newDegree = degree;

			Dimension2D size = isSourceSide ? innerGraph.GetSize(edge.Source) : innerGraph.GetSize(edge.Target);
			ICursor connPoints = crossings.Cursor();
			double current = connPoints.Ok ? ((Point2D) connPoints.Current).X : double.MaxValue;
			double height = size.Height / 2;
			double width = size.Width / 2;
			double w = size.Width / (newDegree + 1);
			int iterationStepT = (newDegree - 1) / 2;

			for (int iterationStepV = 0; iterationStepV < newDegree; iterationStepV++)
			{
				double correctX = -width + w * (iterationStepV + 1);
				while (correctX > current + MIN_DISTANCE_TO_SIDE)
				{
					connPoints.Next();
					current = connPoints.Ok ? ((Point2D) connPoints.Current).X : double.MaxValue;
				}
				double portCost = cost;
				if (iterationStepV != iterationStepT)
					portCost++;
				if (IsAlmostEqual(correctX, current))
					portCost += 10;
				l.Add(PortCandidate.Create(correctX + offset.XValue, -height + offset.YValue, PortDirections.North, portCost));
			}

			if (edgeCandidates != null)
				edgeCandidates.north = l;
			return l;
		}

		private DoublyLinkedList GetSouthPortCandidates(Edge edge, bool isSourceSide, Point2D offset, double cost, DoublyLinkedList crossings)
		{
			EdgePortCandidates edgeCandidates = (EdgePortCandidates) (isSourceSide ? nodeEdgeCandidatesMap.Get(edge.Source) : nodeEdgeCandidatesMap.Get(edge.Target));
			DoublyLinkedList l = new DoublyLinkedList();
			int degree = isSourceSide ? affectedCandidatesDegreeMap.GetInt(edge.Source) : affectedCandidatesDegreeMap.GetInt(edge.Target);
			int newDegree;
			if (degree % 2 == 0)
				newDegree = degree + 1;
			else
				newDegree = degree;

			Dimension2D size = isSourceSide ? innerGraph.GetSize(edge.Source) : innerGraph.GetSize(edge.Target);
			ICursor connPoints = crossings.Cursor();
			double current = connPoints.Ok ? ((Point2D) connPoints.Current).X : double.MaxValue;
			double height = size.Height / 2;
			double width = size.Width / 2;
			double w = size.Width / (newDegree + 1);
			int iterationStepT = (newDegree - 1) / 2;

			for (int iterationStepV = 0; iterationStepV < newDegree; iterationStepV++)
			{
				double correctX = -width + w * (iterationStepV + 1);
				while (correctX > current + MIN_DISTANCE_TO_SIDE)
				{
					connPoints.Next();
					current = connPoints.Ok ? ((Point2D) connPoints.Current).X : double.MaxValue;
				}
				double portCost = cost;
				if (iterationStepV != iterationStepT)
					portCost++;
				if (IsAlmostEqual(correctX, current))
					portCost += 10;
				l.Add(PortCandidate.Create(correctX + offset.XValue, height + offset.YValue, PortDirections.South, portCost));
			}

			if (edgeCandidates != null)
				edgeCandidates.south = l;
			return l;
		}

		private DoublyLinkedList GetWestPortCandidates(Edge edge, bool isSourceSide, Point2D offset, double cost, DoublyLinkedList crossings)
		{
			EdgePortCandidates edgeCandidates = (EdgePortCandidates) (isSourceSide ? nodeEdgeCandidatesMap.Get(edge.Source) : nodeEdgeCandidatesMap.Get(edge.Target));
			DoublyLinkedList l = new DoublyLinkedList();
			int degree = isSourceSide ? affectedCandidatesDegreeMap.GetInt(edge.Source) : affectedCandidatesDegreeMap.GetInt(edge.Target);
			int newDegree;
			if (degree % 2 == 0)
				newDegree = degree + 1;
			else
				newDegree = degree;

			Dimension2D size = isSourceSide ? innerGraph.GetSize(edge.Source) : innerGraph.GetSize(edge.Target);
			ICursor connPoints = crossings.Cursor();
			double current = connPoints.Ok ? ((Point2D) connPoints.Current).Y : double.MaxValue;
			double height = size.Height / 2;
			double width = size.Width / 2;
			double h = size.Height / (newDegree + 1);
			int iterationStepT = (newDegree - 1) / 2;

			for (int iterationStepV = 0; iterationStepV < newDegree; iterationStepV++)
			{
				double correctY = -height + h * (iterationStepV + 1);
				while (correctY > current + MIN_DISTANCE_TO_SIDE)
				{
					connPoints.Next();
					current = connPoints.Ok ? ((Point2D) connPoints.Current).Y : double.MaxValue;
				}
				double portCost = cost;
				if (iterationStepV != iterationStepT)
					portCost++;
				if (IsAlmostEqual(correctY, current))
					portCost += 10;
				l.Add(PortCandidate.Create(-width + offset.XValue, correctY + offset.YValue, PortDirections.West, portCost));
			}

			if (edgeCandidates != null)
				edgeCandidates.west = l;
			return l;
		}

		private DoublyLinkedList GetEastPortCandidates(Edge edge, bool isSourceSide, Point2D offset, double cost, DoublyLinkedList crossings)
		{
			EdgePortCandidates edgeCandidates = (EdgePortCandidates) (isSourceSide ? nodeEdgeCandidatesMap.Get(edge.Source) : nodeEdgeCandidatesMap.Get(edge.Target));
			DoublyLinkedList l = new DoublyLinkedList();
			int degree = isSourceSide ? affectedCandidatesDegreeMap.GetInt(edge.Source) : affectedCandidatesDegreeMap.GetInt(edge.Target);
			int newDegree;
			if (degree % 2 == 0)
				newDegree = degree + 1;
			else
				newDegree = degree;

			Dimension2D size = isSourceSide ? innerGraph.GetSize(edge.Source) : innerGraph.GetSize(edge.Target);
			ICursor connPoints = crossings.Cursor();
			double current = connPoints.Ok ? ((Point2D) connPoints.Current).Y : double.MaxValue;
			double height = size.Height / 2;
			double width = size.Width / 2;
			double h = size.Height / (newDegree + 1);
			int iterationStepT = (newDegree - 1) / 2;

			for (int iterationStepV = 0; iterationStepV < newDegree; iterationStepV++)
			{
				double correctY = -height + h * (iterationStepV + 1);
				while (correctY > current + MIN_DISTANCE_TO_SIDE)
				{
					connPoints.Next();
					current = connPoints.Ok ? ((Point2D) connPoints.Current).Y : double.MaxValue;
				}
				double portCost = cost;
				if (iterationStepV != iterationStepT)
					portCost++;
				if (IsAlmostEqual(correctY, current))
					portCost += 10;
				l.Add(PortCandidate.Create(width + offset.XValue, correctY + offset.YValue, PortDirections.East, portCost));
			}

			if (edgeCandidates != null)
				edgeCandidates.east = l;
			return l;
		}

		/// <summary>
		/// Creates port candidates on all sides of the end node of an edge that has no port candidates of its own.
		/// </summary>
		private DoublyLinkedList CreateAutomaticPortCandidates(Edge edge, bool isSourceSide, Point2D offset, double cost)
		{
			Node node = isSourceSide ? edge.Source : edge.Target;
			NodePortCandidates crossings = (NodePortCandidates) affectedNodeMap.Get(node);
			GetNorthPortCandidates(edge, isSourceSide, offset, cost, crossings.north);
			GetSouthPortCandidates(edge, isSourceSide, offset, cost, crossings.south);
			GetWestPortCandidates(edge, isSourceSide, offset, cost, crossings.west);
			GetEastPortCandidates(edge, isSourceSide, offset, cost, crossings.east);
			EdgePortCandidates edgeCandidates = (EdgePortCandidates) (isSourceSide ? nodeEdgeCandidatesMap.Get(edge.Source) : nodeEdgeCandidatesMap.Get(edge.Target));
			if (edgeCandidates == null)
			{
				return null;
			}
			return edgeCandidates.GetAllCandidates();
		}

		/// <summary>
		/// Creates port candidates that are evenly distributed on all sides of the given node.
		/// </summary>
		/// <param name="node">the node</param>
		/// <param name="degree">the number of connections the candidates are created for</param>
		private PortCandidateSet CreateNodePortCandidates(Node node, int degree)
		{
			PortCandidateSet l = new PortCandidateSet();
			if (degree == 0)
			{
				return l;
			}

			Dimension2D size = innerGraph.GetSize(node);
			int newDegree;
			if (degree % 2 == 0)
				newDegree = degree + 1;
			else
				newDegree = degree;

			double offsetY = size.Height / 2;
			double offsetX = size.Width / 2;
			double step = size.Width / (newDegree + 1);
			for (int i = 0; i < newDegree; i++)
			{
				double absoluteX = -offsetX + step * (i + 1);
				l.Add(PortCandidate.Create(absoluteX, -offsetY, PortDirections.North));
				l.Add(PortCandidate.Create(absoluteX, offsetY, PortDirections.South));
			}

			step = size.Height / (newDegree + 1);
			for (int i = 0; i < newDegree; i++)
			{
				double absoluteY = -offsetY + step * (i + 1);
				l.Add(PortCandidate.Create(-offsetX, absoluteY, PortDirections.West));
				l.Add(PortCandidate.Create(offsetX, absoluteY, PortDirections.East));
			}
			return l;
		}

		/// <summary>
		/// Connects the edges that cross the border of each group node which is laid out on its own
		/// to the group node itself and assigns port candidates to the group node.
		/// </summary>
		private void AssignGroupPortCandidates(GroupHierarchy hierarchy)
		{
			for (INodeCursor nc = innerGraph.CreateNodeCursor(); nc.Ok; nc.Next())
			{
				Node group = nc.Node;
				DoublyLinkedList candidates = new DoublyLinkedList();
				if (!IsRecursiveGroup(group, hierarchy) || !IsLayoutedNode(group))
				{
					continue;
				}

				Point2D center = innerGraph.GetCenter(group);
				int degree = group.Degree;

				for (IEdgeCursor ec = hierarchy.GetInnerEdges(group).Edges(); ec.Ok; ec.Next())
				{
					Edge edge = ec.Edge;
					if (edge.Target == group)
					{
						continue;
					}
					Point2D targetCenter = innerGraph.GetCenter(edge.Target);
					Point2D relative = new Point2D(targetCenter.XValue - center.XValue, targetCenter.YValue - center.YValue);
					bool sourceHidden = edge.Source.Graph == null;
					if (sourceHidden)
					{
						Node representative = hierarchy.GetRepresentativeInGroup(edge.Source, hierarchy.GetParent(group));
						if (representative == null || representative.Graph == null)
						{
							continue;
						}
					}

					edgeTargetPortMap.Put(edge, edge.Target);
					Point2D targetPoint = innerGraph.GetAbsoluteTargetPoint(edge);
					Point2D diff = CalculatePortPositionDiff(hierarchy, edge.Target, group);
					DoublyLinkedList targetCandidates = GetContainingPortCandidates(edge.Target, edge, Point2D.Add(diff, relative));
					if (targetCandidates == null)
					{
						degree++;
					}
					else
					{
						edgeTargetPortCandidateMap.Set(edge, targetCandidates);
						candidates.AddAll(targetCandidates);
					}
					ReconnectEdge(edge, edge.Source, group);
					innerGraph.SetAbsoluteTargetPoint(edge, new Point2D(targetPoint.XValue + diff.XValue, targetPoint.YValue + diff.YValue));
					if (!sourceHidden && edge.Graph == null)
					{
						innerGraph.ReinsertEdge(edge);
					}
				}

				for (IEdgeCursor ec = hierarchy.GetOuterEdges(group).Edges(); ec.Ok; ec.Next())
				{
					Edge edge = ec.Edge;
					if (edge.Source == group)
					{
						continue;
					}
					Point2D sourceCenter = innerGraph.GetCenter(edge.Source);
					Point2D relative = new Point2D(sourceCenter.XValue - center.XValue, sourceCenter.YValue - center.YValue);
					bool targetHidden = edge.Target.Graph == null;
					if (targetHidden)
					{
						Node representative = hierarchy.GetRepresentativeInGroup(edge.Target, hierarchy.GetParent(group));
						if (representative == null || representative.Graph == null)
						{
							continue;
						}
					}

					edgeSourcePortMap.Put(edge, edge.Source);
					Point2D sourcePoint = innerGraph.GetAbsoluteSourcePoint(edge);
					Point2D diff = CalculatePortPositionDiff(hierarchy, edge.Source, group);
					DoublyLinkedList sourceCandidates = GetContainingPortCandidates(edge.Source, edge, Point2D.Add(diff, relative));
					if (sourceCandidates == null)
					{
						degree++;
					}
					else
					{
						edgeSourcePortCandidateMap.Set(edge, sourceCandidates);
						candidates.AddAll(sourceCandidates);
					}
					ReconnectEdge(edge, group, edge.Target);
					innerGraph.SetAbsoluteSourcePoint(edge, new Point2D(sourcePoint.XValue + diff.XValue, sourcePoint.YValue + diff.YValue));
					if (!targetHidden && edge.Graph == null)
					{
						innerGraph.ReinsertEdge(edge);
					}
				}

				if (candidates.Empty)
				{
					continue;
				}

				PortCandidateSet nodeCandidates = CreateNodePortCandidates(group, degree);
				for (ICursor cursor = candidates.Cursor(); cursor.Ok; cursor.Next())
				{
					nodeCandidates.Add((PortCandidate) cursor.Current);
				}
				nodePortCandidateMap.Set(group, nodeCandidates);
			}
		}

		/// <summary>
		/// Changes the end nodes of the given edge, temporarily reinserting hidden elements.
		/// </summary>
		private void ReconnectEdge(Edge edge, Node newSource, Node newTarget)
		{
			bool sourceReinserted = false;
			Node source = edge.Source;
			if (source.Graph == null)
			{
				innerGraph.ReinsertNode(source);
				sourceReinserted = true;
			}

			bool targetReinserted = false;
			Node target = edge.Target;
			if (target.Graph == null)
			{
				innerGraph.ReinsertNode(target);
				targetReinserted = true;
			}

			bool edgeReinserted = false;
			if (edge.Graph == null)
			{
				innerGraph.ReinsertEdge(edge);
				edgeReinserted = true;
			}

			innerGraph.ChangeEdge(edge, newSource, newTarget);
			if (edgeReinserted)
			{
				innerGraph.RemoveEdge(edge);
			}
			if (sourceReinserted)
			{
				innerGraph.RemoveNode(source);
			}
			if (targetReinserted)
			{
				innerGraph.RemoveNode(target);
			}
		}

		/// <summary>
		/// Returns a copy of the given path, moved by the negative origin.
		/// </summary>
		private static PointPath RelativePath(PointPath path, Point2D origin)
		{
			if (origin == null)
			{
				origin = new Point2D(0, 0);
			}
			Point2D[] points = new Point2D[path.Length()];
			int i = 0;
			for (IPointCursor pc = path.Points(); pc.Ok; pc.Next())
			{
				Point2D p = pc.Point;
				points[i++] = new Point2D(p.XValue - origin.XValue, p.YValue - origin.YValue);
			}
			return new PointPath(points);
		}

		/// <summary>
		/// Reconnects the edges that were connected to group nodes with their original end nodes.
		/// </summary>
		private void RestoreGroupEdges(GroupHierarchy hierarchy)
		{
			EdgeList edges = new EdgeList(innerGraph.CreateEdgeCursor());
			for (IEdgeCursor ec = edges.Edges(); ec.Ok; ec.Next())
			{
				Edge edge = ec.Edge;
				Node source = (Node) edgeSourcePortMap.Get(edge);
				if (source == null)
				{
					TranslateBendLocations(edge, true, RelativePath(innerGraph.GetPath(edge), null));
					continue;
				}
				Point2D sourcePoint = innerGraph.GetAbsoluteSourcePoint(edge);
				Point2D diff = CalculatePortPositionDiff(hierarchy, source, hierarchy.GetParent(edge.Source));
				PointPath path = RelativePath(innerGraph.GetPath(edge), diff);
				ReconnectEdge(edge, source, edge.Target);
				innerGraph.SetAbsoluteSourcePoint(edge, new Point2D(sourcePoint.XValue - diff.XValue, sourcePoint.YValue - diff.YValue));
				TranslateBendLocations(edge, true, path);
				if (edge.Graph != null)
				{
					innerGraph.RemoveEdge(edge);
				}
			}

			for (IEdgeCursor ec = edges.Edges(); ec.Ok; ec.Next())
			{
				Edge edge = ec.Edge;
				Node target = (Node) edgeTargetPortMap.Get(edge);
				if (target == null)
				{
					TranslateBendLocations(edge, false, RelativePath(innerGraph.GetPath(edge), null));
					continue;
				}
				Point2D targetPoint = innerGraph.GetAbsoluteTargetPoint(edge);
				Point2D diff = CalculatePortPositionDiff(hierarchy, target, hierarchy.GetParent(edge.Target));
				PointPath path = RelativePath(innerGraph.GetPath(edge), diff);
				ReconnectEdge(edge, edge.Source, target);
				innerGraph.SetAbsoluteTargetPoint(edge, new Point2D(targetPoint.XValue - diff.XValue, targetPoint.YValue - diff.YValue));
				TranslateBendLocations(edge, false, path);
				if (edge.Graph != null)
				{
					innerGraph.RemoveEdge(edge);
				}
			}
		}

		private bool  PortConstraintLooseStrong(Edge port, IDataAccessor portConstraints)
		{
			PortConstraint pc = (PortConstraint) portConstraints.Get(port);
			if (pc == null)
				return false;
			
			return pc.Strong;
		}
		
		/// <summary>
		/// Returns the distance by which the given group node has been moved since its own layout.
		/// </summary>
		/// <param name="node">the group node</param>
		/// <returns>the distance, or (0, 0) if there is no stored location for the given node</returns>
		private Point2D GetPortEntry(Node node)
		{
			Point2D portEntry = null;
			INodeLayout coordinates = innerGraph.GetNodeLayout(node);
			
			if (groupNodeLocationShifted != null)
			{
				AbstractPoint.Double point = (AbstractPoint.Double) groupNodeLocationShifted.Get(node);
				if (point != null)
				{
                    portEntry = new Point2D(coordinates.X - point.xCoord, coordinates.Y - point.yCoord);
				}
			}
			
			if (portEntry == null)
				return new Point2D();
			
			return portEntry;
		}
		
		/// <summary>
		/// Sums up the movements of all groups between the given node and the given group.
		/// </summary>
		/// <param name="hierarchy">the node hierarchy</param>
		/// <param name="node">the node</param>
		/// <param name="group">the group node at which the summation stops</param>
		/// <returns>the summed movement</returns>
		private Point2D CalculatePortPositionDiff(GroupHierarchy hierarchy, Node node, Node group)
		{
			Point2D diff = new Point2D();
			if (groupNodeLocationShifted != null)
			{
				Node parent = hierarchy.GetParent(node);
				while (parent != null && parent != group)
				{
                    diff = Point2D.Add(diff, GetPortEntry(parent));
					parent = hierarchy.GetParent(parent);
				}
			}
			
			return diff;
		}

		private class NullLayouter : ILayoutStage
		{
			public virtual bool CanLayout(LayoutGraph graph)
			{
				return true;
			}

			public virtual void PerformLayout(LayoutGraph graph)
			{
			}
		}

		/// <summary>
		/// Hides all nodes except the content of the group node that is laid out.
		/// </summary>
		internal class GroupChildrenCollector
		{
			private GroupHierarchy hierarchy;
			private GraphHider hider;
			private readonly EmptyGroupRemover layouter;

			internal GroupChildrenCollector(EmptyGroupRemover layouter, Graph graph, GroupHierarchy hierarchy)
			{
				this.layouter = layouter;
				this.hierarchy = hierarchy;
				this.hider = new GraphHider(graph);
			}

			public virtual void AddGroupChildren(Node group)
			{
				hider.HideNodes();
				if (group != null && !layouter.IsLayoutedNode(group))
				{
					hider.UnhideNodeWithEdges(group, false);
					return;
				}

				NodeList visible = new NodeList();
				NodeList pathStack = new NodeList(hierarchy.GetChildren(group));
				while (!pathStack.Empty)
				{
					Node n = pathStack.PopNode();
					visible.Add(n);
					if (layouter.IsRecursiveGroup(n, hierarchy) && !layouter.IsLayoutedNode(n))
					{
						pathStack.AddAll(hierarchy.GetChildren(n));
					}
				}
				hider.UnhideNodes(visible, true);
			}

			public virtual void Release()
			{
				hider.UnhideAll();
			}
		}

		private sealed class GroupNodeIdProvider : DataAccessor
		{
			private readonly EmptyGroupRemover layouter;

			public GroupNodeIdProvider(EmptyGroupRemover layouter)
			{
				this.layouter = layouter;
			}

			public override object Get(object dataHolder)
			{
				return layouter.backupNodeId.Get(dataHolder);
			}
		}

		/// <summary>
		/// The points at which edge paths leave a node, sorted by side.
		/// </summary>
		internal class NodePortCandidates
		{
			internal DoublyLinkedList north;
			internal DoublyLinkedList south;
			internal DoublyLinkedList west;
			internal DoublyLinkedList east;

			internal NodePortCandidates()
			{
				north = new DoublyLinkedList();
				south = new DoublyLinkedList();
				west = new DoublyLinkedList();
				east = new DoublyLinkedList();
			}
		}

		/// <summary>
		/// The automatically created port candidates of a node, sorted by side.
		/// </summary>
		internal class EdgePortCandidates
		{
			internal DoublyLinkedList north;
			internal DoublyLinkedList south;
			internal DoublyLinkedList west;
			internal DoublyLinkedList east;

			public virtual DoublyLinkedList GetAllCandidates()
			{
				DoublyLinkedList result = new DoublyLinkedList();
				if (north != null)
				{
					result.AddAll(north);
				}
				if (south != null)
				{
					result.AddAll(south);
				}
				if (west != null)
				{
					result.AddAll(west);
				}
				if (east != null)
				{
					result.AddAll(east);
				}
				return result;
			}

			public EdgePortCandidates()
			{
				north = null;
				south = null;
				west = null;
				east = null;
			}
		}
    }
}
