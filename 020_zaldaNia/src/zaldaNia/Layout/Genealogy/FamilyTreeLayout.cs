/*
 * Lays out a family tree whose nodes a data provider marks as individuals or family nodes:
 * individuals point to the family nodes they are parents in, and family nodes point to their
 * children. ApplyLayoutCore hides the caller's group nodes and any edges crossing a group border.
 * ConfigureFamilyEdges then sets edge ports, and CreateFamilyGroups packs partners and their
 * family nodes into temporary group nodes that FamilyGroupLayout arranges as rows. The top layout
 * (hierarchic by default) runs inside a chain of stages: FamilyOrderStage, GroupAlignmentStage,
 * RecursiveGroupLayout, GroupRestoringStage and SourcePointRecorder. Afterwards the temporary
 * maps, providers and nodes are removed, the caller's grouping providers come back, and the hidden
 * border edges are routed straight. The per-run maps are instance fields shared with the nested
 * stages.
 */
using System;
using System.Collections.Generic;
using System.Text;
using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Geometry;
using zaldaNia.Algorithms.Util;
using zaldaNia.Layout;
using zaldaNia.Layout.Grouping;
using zaldaNia.Layout.Hierarchic;
using zaldaNia.Layout.Router;

namespace zaldaNia.Layout.Genealogy
{
	/// <summary>
	/// Layout algorithm for family trees. Individuals are connected to family nodes. Partners and their
	/// family nodes are gathered into rows, and these rows are arranged by a layered top layout.
	/// </summary>
	public class FamilyTreeLayout : MultiStageLayout
	{
		/// <summary>
		/// Key of the data provider that assigns the family type to each node.
		/// </summary>
		public static readonly NodeDpKey<FamilyType> FamilyTypeDpKey = new NodeDpKey<FamilyType>(typeof(FamilyTreeLayout), "FamilyTreeLayout", "FamilyTypeDpKey");

		/// <summary>
		/// Source port group id of each family-to-child edge. Every out edge of one family gets
		/// "CG" plus the family's index, so they share one port group.
		/// </summary>
		private IEdgeMap sourceGroupIds;
		/// <summary>
		/// Target port group id of family-to-child edges. Within one family, only the first edge
		/// into each family group receives it.
		/// </summary>
		private IEdgeMap targetGroupIds;
		/// <summary>
		/// Port constraints for both edge ends. They are filled by ConfigureFamilyEdges and
		/// SplitGroup, and FamilyOrderStage changes them between passes.
		/// </summary>
		private IEdgeMap sourcePortConstraints;
		private IEdgeMap targetPortConstraints;
		/// <summary>
		/// Edges from a partner into a family node that SplitGroup moved into another row.
		/// FamilyGroupLayout lets these edges leave from the centre of the individual.
		/// </summary>
		private HashSet<object> separatedEdges;
		/// <summary>
		/// Maps each member of a family group to the FamilyGroupLayout instance, for
		/// RecursiveGroupLayout.
		/// </summary>
		private INodeMap groupLayouts;
		private INodeMap groupNodeIds;
		private INodeMap groupParentIds;
		private INodeMap groupFlags;
		private INodeMap groupInsets;
		/// <summary>
		/// Out-degree, that is the number of children, of every family node. FamilySizeComparer
		/// uses it as the tie-breaker.
		/// </summary>
		private INodeMap childCounts;
		/// <summary>
		/// In-degree, that is the number of parents, of every family node. Individuals have no
		/// entry here.
		/// </summary>
		private INodeMap parentCounts;
		private ILayoutAlgorithm topLayout;
		private bool familyNodesAlwaysBelow;
		private FamilyTreeAlignment alignment;
		private FamilyMembersSortingPolicy sortFamilyMembers;
		private ISequenceConstraintFactory sequenceConstraints;
		/// <summary>
		/// Indexed by node index and sized to the node count before any group node is created. It
		/// stops CollectIndividual and CollectFamily from putting a node into two groups.
		/// </summary>
		private bool[] visited;
		/// <summary>
		/// Node lists of the rows with more than one member. Entry i belongs to entry i of
		/// familyGroupNodes.
		/// </summary>
		private YList familyGroups;
		private NodeList familyGroupNodes;
		private bool partnerOrderOptimization = true;
		private double spacingBetweenFamilyMembers = 30d;
		private double offsetForFamilyNodes = 10d;
		private bool partnerlessBelow = true;

		/// <summary>
		/// Creates a new instance of this class.
		/// </summary>
		public FamilyTreeLayout()
		{
			// The grouping hide stage is turned off because ApplyLayoutCore hides and restores
			// group nodes itself.
			sequenceConstraints = null;
			HideGroupsStageEnabled = false;
			((ComponentLayout)ComponentLayout).Style = ComponentArrangementStyles.MultiRowsWidthConstrained;
			topLayout = CreateTopLayout();
		}

		/// <summary>
		/// Gets or sets the layout algorithm that arranges the family groups. Setting <see langword="null"/>
		/// restores the default hierarchic layout.
		/// </summary>
		public virtual ILayoutAlgorithm TopLayout
		{
			get
			{
				return topLayout;
			}
			set
			{
				// CreateTopLayout reads the current alignment, so a default layout restored here
				// keeps the alignment that was set earlier.
				if (value == null)
				{
					topLayout = CreateTopLayout();
					return;
				}
				topLayout = value;
			}
		}

		/// <summary>
		/// Builds the default hierarchic layout with orthogonal routing and sets its layer
		/// alignment from the alignment field. An alignment value outside the three cases leaves
		/// the hierarchic default in place.
		/// </summary>
		private ILayoutAlgorithm CreateTopLayout()
		{
			HierarchicLayout result = new HierarchicLayout();
			EdgeLayoutDescriptor edgeDescriptor = result.EdgeLayoutDescriptor;
			edgeDescriptor.RoutingStyle = new RoutingStyle(EdgeRoutingStyle.Orthogonal, false);
			edgeDescriptor.MinimumFirstSegmentLength = 60d;
			edgeDescriptor.MinimumLastSegmentLength = 20d;
			NodeLayoutDescriptor nodeDescriptor = result.NodeLayoutDescriptor;
			switch (alignment)
			{
				case FamilyTreeAlignment.Center:
				{
					nodeDescriptor.LayerAlignment = 0.5;
					break;
				}
				case FamilyTreeAlignment.Top:
				{
					nodeDescriptor.LayerAlignment = 0.0;
					break;
				}
				case FamilyTreeAlignment.Bottom:
				{
					nodeDescriptor.LayerAlignment = 1.0;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// True only when the flag is set, no sorting by sex is requested, and the top layout, or
		/// the core of a stage wrapping it one level deep, is a HierarchicLayout. FamilyOrderStage
		/// unwraps the same single level and casts to HierarchicLayout, so this check protects that
		/// cast.
		/// </summary>
		internal bool IsPartnerOrderOptimizationActive()
		{
			if (!partnerOrderOptimization)
			{
				return false;
			}
			if (sortFamilyMembers != FamilyMembersSortingPolicy.DoNotSortBySex)
			{
				return false;
			}
			ILayoutAlgorithm layout = TopLayout;
			if (layout is ILayoutStage)
			{
				layout = ((ILayoutStage)layout).CoreLayout;
			}
			return layout is HierarchicLayout;
		}

		/// <summary>
		/// Gets or sets the horizontal space reserved for a family node between two family members.
		/// </summary>
		public virtual double SpacingBetweenFamilyMembers
		{
			get
			{
				return spacingBetweenFamilyMembers;
			}
			set
			{
				// Zero is accepted; only negative values throw.
				if (value < 0)
				{
					throw new ArgumentException();
				}
				spacingBetweenFamilyMembers = value;
			}
		}

		/// <summary>
		/// Gets or sets the vertical offset of family nodes that are placed below the family members.
		/// </summary>
		public virtual double OffsetForFamilyNodes
		{
			get
			{
				return offsetForFamilyNodes;
			}
			set
			{
				// Zero is accepted; only negative values throw.
				if (value < 0)
				{
					throw new ArgumentException();
				}
				offsetForFamilyNodes = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the family node of an individual without partner is placed below the individual.
		/// </summary>
		public virtual bool PartnerlessBelow
		{
			get
			{
				return partnerlessBelow;
			}
			set
			{
				partnerlessBelow = value;
			}
		}

		/// <summary>
		/// Gets or sets whether family nodes are always placed below the family members.
		/// </summary>
		public virtual bool FamilyNodesAlwaysBelow
		{
			get
			{
				return familyNodesAlwaysBelow;
			}
			set
			{
				familyNodesAlwaysBelow = value;
			}
		}

		/// <summary>
		/// Gets or sets the vertical alignment of the family members within a row.
		/// </summary>
		public virtual FamilyTreeAlignment Alignment
		{
			get
			{
				return alignment;
			}
			set
			{
				double align;
				// Bottom maps to 1.0, Top to 0.0 and Center to 0.5. An unknown value throws before
				// any state changes.
				switch (value)
				{
					case FamilyTreeAlignment.Bottom:
					{
						align = 1.0;
						break;
					}
					case FamilyTreeAlignment.Top:
					{
						align = 0.0;
						break;
					}
					case FamilyTreeAlignment.Center:
					{
						align = 0.5;
						break;
					}
					default:
					{
						throw new ArgumentException("Unknown alignment.");
					}
				}
				// Only a HierarchicLayout top layout receives the value right away. Any other top
				// layout just stores it, and FamilyGroupLayout reads the field when it positions
				// rows.
				if (topLayout is HierarchicLayout)
				{
					((HierarchicLayout)topLayout).NodeLayoutDescriptor.LayerAlignment = align;
				}
				alignment = value;
			}
		}

		public override bool OrientationLayoutEnabled
		{
			set
			{
				base.OrientationLayoutEnabled = value;
			}
		}

		public override bool ComponentLayoutEnabled
		{
			set
			{
				base.ComponentLayoutEnabled = value;
			}
		}

		/// <summary>
		/// Gets or sets how family members are ordered according to their sex.
		/// </summary>
		public virtual FamilyMembersSortingPolicy SortFamilyMembers
		{
			get
			{
				return sortFamilyMembers;
			}
			set
			{
				// Accepts only the five known policies and leaves the field unchanged on any other
				// value.
				switch (value)
				{
					case FamilyMembersSortingPolicy.DoNotSortBySex:
					case FamilyMembersSortingPolicy.FemaleFirst:
					case FamilyMembersSortingPolicy.FemaleAlwaysFirst:
					case FamilyMembersSortingPolicy.MaleFirst:
					case FamilyMembersSortingPolicy.MaleAlwaysFirst:
					{
						sortFamilyMembers = value;
						break;
					}
					default:
					{
						throw new ArgumentException();
					}
				}
			}
		}

		/// <summary>
		/// A new map is created on every run. Without a type provider it stays empty.
		/// </summary>
		private void CountChildren(LayoutGraph graph)
		{
			childCounts = Maps.CreateHashedNodeMap();
			IDataProvider types = graph.GetDataProvider(FamilyTypeDpKey);
			if (types != null)
			{
				for (INodeCursor nc = graph.GetNodeCursor(); nc.Ok; nc.Next())
				{
					Node node = nc.Node;
					if (FamilyType.Family.Equals(types.Get(node)))
					{
						childCounts.SetInt(node, node.OutDegree);
					}
				}
			}
		}

		private void CountParents(LayoutGraph graph)
		{
			parentCounts = Maps.CreateHashedNodeMap();
			IDataProvider types = graph.GetDataProvider(FamilyTypeDpKey);
			if (types != null)
			{
				for (INodeCursor nc = graph.GetNodeCursor(); nc.Ok; nc.Next())
				{
					Node node = nc.Node;
					if (FamilyType.Family.Equals(types.Get(node)))
					{
						parentCounts.SetInt(node, node.InDegree);
					}
				}
			}
		}

		/// <summary>
		/// Needs the family type provider. Without it nothing is changed and the call throws.
		/// </summary>
		public override void ApplyLayoutCore(LayoutGraph graph)
		{
			if (graph.GetDataProvider(FamilyTypeDpKey) == null)
			{
				throw new InvalidOperationException("DataProvider " + FamilyTypeDpKey + " is not registered to the graph.");
			}
			// Two hiders are used so that edges across group borders can be unhidden separately
			// from the caller's group nodes.
			LayoutGraphHider groupHider = new LayoutGraphHider(graph);
			IDataProvider groupDp = graph.GetDataProvider(GroupingKeys.GroupDpKey);
			IDataProvider parentIdDp = graph.GetDataProvider(GroupingKeys.ParentNodeIdDpKey);
			IDataProvider nodeIdDp = graph.GetDataProvider(GroupingKeys.NodeIdDpKey);
			IDataProvider insetsDp = graph.GetDataProvider(GroupingKeys.GroupNodeInsetsDpKey);
			LayoutGraphHider edgeHider = new LayoutGraphHider(graph);
			IEdgeMap interGroupEdges = null;
			INodeMap groupFlagMap = Maps.CreateHashedNodeMap();
			INodeMap parentIdMap = Maps.CreateHashedNodeMap();
			INodeMap nodeIdMap = Maps.CreateHashedNodeMap();
			INodeMap insetsMap = Maps.CreateHashedNodeMap();
			IDataMap idToNode = Maps.CreateHashedDataMap();
			NodeList commonGroups = null;
			CountChildren(graph);
			CountParents(graph);
			// An edge whose ends differ in their group flag (a group node and an ordinary node) is
			// marked and hidden. It is routed straight only after the layout. Edges between two
			// nodes with the same flag stay.
			if (groupDp != null)
			{
				interGroupEdges = graph.CreateEdgeMap();
				bool hasInterGroupEdges = false;
				for (IEdgeCursor ec = graph.GetEdgeCursor(); ec.Ok; ec.Next())
				{
					Edge edge = ec.Edge;
					if (groupDp.GetBool(edge.Source) == groupDp.GetBool(edge.Target))
					{
						interGroupEdges.SetBool(edge, false);
					}
					else
					{
						interGroupEdges.SetBool(edge, true);
						edgeHider.Hide(edge);
						hasInterGroupEdges = true;
					}
				}
				// Without any such edge the map is disposed, and the final straight-line routing
				// is skipped.
				if (!hasInterGroupEdges)
				{
					graph.DisposeEdgeMap(interGroupEdges);
					interGroupEdges = null;
				}
				// Every caller group node is hidden and indexed by its id. Its flag, parent id,
				// own id and insets are copied to hashed maps, because the caller's providers are
				// removed below.
				for (INodeCursor nc = graph.GetNodeCursor(); nc.Ok; nc.Next())
				{
					Node node = nc.Node;
					if (groupDp.GetBool(node))
					{
						idToNode.Set(nodeIdDp.Get(node), node);
						groupHider.Hide(node);
						groupFlagMap.SetBool(node, true);
						parentIdMap.Set(node, parentIdDp.Get(node));
						nodeIdMap.Set(node, nodeIdDp.Get(node));
						insetsMap.Set(node, insetsDp.Get(node));
					}
				}
				// Removing the caller's providers frees the grouping keys for the family groups
				// that CreateFamilyGroups registers. RestoreInputGrouping registers them again.
				graph.RemoveDataProvider(GroupingKeys.GroupDpKey);
				if (parentIdDp != null)
				{
					graph.RemoveDataProvider(GroupingKeys.ParentNodeIdDpKey);
				}
				if (nodeIdDp != null)
				{
					graph.RemoveDataProvider(GroupingKeys.NodeIdDpKey);
				}
				if (insetsDp != null)
				{
					graph.RemoveDataProvider(GroupingKeys.GroupNodeInsetsDpKey);
				}
			}

			FamilyGroupLayout familyLayout = new FamilyGroupLayout(this);
			// If the structure is invalid, CollectFamily or CollectIndividual throw. Everything
			// done so far is undone before the exception propagates.
			try
			{
				ConfigureFamilyEdges(graph, familyLayout);
			}
			catch
			{
				RestoreInputGrouping(graph, groupDp, parentIdDp, nodeIdDp, insetsDp);
				groupHider.UnhideAll();
				edgeHider.UnhideAll();
				if (interGroupEdges != null)
				{
					graph.DisposeEdgeMap(interGroupEdges);
				}
				throw;
			}
			// The grouping keys now describe the temporary family groups. Each family group node
			// is placed into the caller's hierarchy through the copied maps, and ordinary nodes
			// keep their caller parent and id.
			if (groupDp != null)
			{
				GroupingSupport grouping = new GroupingSupport(graph);
				for (INodeCursor nc = graph.GetNodeCursor(); nc.Ok; nc.Next())
				{
					Node node = nc.Node;
					if (!grouping.IsGroupNode(node))
					{
						groupFlagMap.SetBool(node, false);
						parentIdMap.Set(node, parentIdDp.Get(node));
						nodeIdMap.Set(node, nodeIdDp.Get(node));
						continue;
					}
					// Collects one child per distinct caller parent id. Children that have no
					// caller parent are skipped.
					YList members = new YList();
					groupFlagMap.SetBool(node, false);
					foreach (Node child in grouping.GetChildren(node))
					{
						object parentId = parentIdDp.Get(child);
						if (parentId == null)
						{
							continue;
						}
						for (int i = 0; i < members.Count; i++)
						{
							if (parentId == parentIdDp.Get(members[i]))
							{
								parentId = null;
								break;
							}
						}
						if (parentId != null)
						{
							members.Add(child);
						}
					}
					// No child has a caller parent, so the family group node takes the ids of its
					// first child.
					if (members.Count == 0)
					{
						Node firstChild = grouping.GetChildren(node).FirstNode();
						parentIdMap.Set(node, parentIdDp.Get(firstChild));
						nodeIdMap.Set(node, nodeIdDp.Get(firstChild));
						continue;
					}
					parentIdMap.Set(node, parentIdDp.Get(members[0]));
					nodeIdMap.Set(node, nodeIdDp.Get(members[0]));
					// With a single caller group among the children, the family group node goes
					// into that group, and nothing more is needed.
					if (members.Count <= 1)
					{
						continue;
					}
					// For each pair of members, member j is removed when its caller group's id
					// equals the parent id of member i's caller group.
					for (int i = 0; i < members.Count; i++)
					{
						Node parentGroup = (Node)idToNode.Get(parentIdDp.Get(members[i]));
						for (int j = 0; j < members.Count; j++)
						{
							Node otherGroup = (Node)idToNode.Get(parentIdDp.Get(members[j]));
							if (nodeIdDp.Get(otherGroup).Equals(parentIdDp.Get(parentGroup)))
							{
								members.RemoveAt(j);
							}
						}
					}
					parentIdMap.Set(node, parentIdDp.Get(members[0]));
					nodeIdMap.Set(node, nodeIdDp.Get(members[0]));
					if (members.Count == 1)
					{
						continue;
					}
					// The members still lie in different caller groups. A new hidden common group
					// is created to hold their topmost distinct ancestors.
					if (commonGroups == null)
					{
						commonGroups = new NodeList();
					}
					Node commonGroup = graph.CreateNode();
					commonGroups.Add(commonGroup);
					groupFlagMap.SetBool(commonGroup, true);
					nodeIdMap.Set(commonGroup, commonGroup);
					// For each member i, the code climbs from members[0]'s group and from member
					// i's group until both have the same parent group, then stores those
					// ancestors. Example: A sits in G1 and B in G2, both inside R. The climb ends
					// with members[0]=G1 and members[1]=G2, so the common group becomes the parent
					// of G1 and G2 and sits in R.
					for (int i = 1; i < members.Count; i++)
					{
						Node first = (Node)members[0];
						bool found = false;
						while (first != null)
						{
							Node firstParent = (Node)idToNode.Get(parentIdDp.Get(first));
							Node current = (Node)members[i];
							while (current != null)
							{
								Node currentParent = (Node)idToNode.Get(parentIdDp.Get(current));
								if (currentParent == firstParent)
								{
									if (members[0] != first)
									{
										for (int k = 0; k < i; k++)
										{
											members[k] = first;
										}
									}
									members[i] = current;
									found = true;
									break;
								}
								current = currentParent;
							}
							if (found)
							{
								break;
							}
							for (int k = 0; k < i; k++)
							{
								members[k] = first;
							}
							first = firstParent;
						}
					}
					// A parent id is the node itself here, because nodeIdMap gives the common
					// group the node as its own id.
					for (int i = 0; i < members.Count; i++)
					{
						parentIdMap.Set(members[i], commonGroup);
					}
					parentIdMap.Set(commonGroup, parentIdDp.Get(members[0]));
					// The node is hidden so the family steps do not see it. GroupRestoringStage
					// unhides it while the top layout runs.
					groupHider.Hide(commonGroup);
				}
				grouping.Dispose();
			}

			// Nesting from the outside in: FamilyOrderStage, GroupAlignmentStage,
			// RecursiveGroupLayout, GroupRestoringStage, SourcePointRecorder, top layout.
			SourcePointRecorder recorder = new SourcePointRecorder(this, TopLayout);
			LayoutStageBase restoringStage = new GroupRestoringStage(groupHider, groupDp, groupFlagMap, parentIdMap, nodeIdMap, insetsMap, recorder);
			GroupAlignmentStage alignmentStage = new GroupAlignmentStage(new RecursiveGroupLayout { CoreLayout = restoringStage });
			// The alignment stage takes part only when the partner order optimization applies.
			alignmentStage.Enabled = IsPartnerOrderOptimizationActive();
			try
			{
				new FamilyOrderStage(this, alignmentStage, familyLayout, recorder).ApplyLayout(graph);
			}
			finally
			{
				// Runs even when the layout throws, so the caller's grouping providers are always
				// registered again.
				RestoreInputGrouping(graph, groupDp, parentIdDp, nodeIdDp, insetsDp);
			}
			// The common groups and the family group nodes were created only for this run, so they
			// are removed once the nodes are unhidden.
			groupHider.UnhideAll();
			if (commonGroups != null)
			{
				for (int i = 0; i < commonGroups.Count; i++)
				{
					graph.RemoveNode((Node)commonGroups[i]);
				}
			}
			edgeHider.UnhideAll();
			if (familyGroups != null)
			{
				for (int i = 0; i < familyGroups.Count; i++)
				{
					graph.RemoveNode((Node)familyGroupNodes[i]);
				}
			}
			// Edges that crossed a group border were hidden during the layout. They now get
			// straight routes between their final end nodes.
			if (interGroupEdges != null)
			{
				graph.AddDataProvider(EdgeRouterKeys.AffectedEdgesDpKey, interGroupEdges);
				StraightLineEdgeRouter router = new StraightLineEdgeRouter();
				router.AffectedEdgesDpKey = EdgeRouterKeys.AffectedEdgesDpKey;
				try
				{
					router.ApplyLayout(graph);
				}
				finally
				{
					graph.RemoveDataProvider(EdgeRouterKeys.AffectedEdgesDpKey);
					graph.DisposeEdgeMap(interGroupEdges);
				}
			}
		}

		/// <summary>
		/// Gives every family-to-child edge strong ports: the family's bottom centre (South) and
		/// the child's top centre (North). The four edge maps are created before CreateFamilyGroups
		/// because SplitGroup already writes port constraints for the edges it separates.
		/// </summary>
		private void ConfigureFamilyEdges(LayoutGraph graph, ILayoutAlgorithm familyLayout)
		{
			IDataProvider types = graph.GetDataProvider(FamilyTypeDpKey);
			sourceGroupIds = graph.CreateEdgeMap();
			targetGroupIds = graph.CreateEdgeMap();
			sourcePortConstraints = graph.CreateEdgeMap();
			targetPortConstraints = graph.CreateEdgeMap();
			// Sequence constraints exist only for a HierarchicLayout top layout when a
			// sorting-by-sex policy is active.
			if (topLayout is HierarchicLayout && sortFamilyMembers != FamilyMembersSortingPolicy.DoNotSortBySex)
			{
				sequenceConstraints = ((HierarchicLayout)topLayout).CreateSequenceConstraintFactory(graph);
			}
			// Must run before the loop below, which reads groupParentIds to find each child's
			// family group.
			CreateFamilyGroups(graph, familyLayout);
			// Sequence constraints refer to node ids when such a provider is registered, and to
			// the nodes themselves otherwise.
			IDataProvider nodeIds = graph.GetDataProvider(LayoutKeys.NodeIdDpKey);
			for (INodeCursor nc = graph.GetNodeCursor(); nc.Ok; nc.Next())
			{
				Node family = nc.Node;
				if (!FamilyType.Family.Equals(types.Get(family)))
				{
					continue;
				}
				Node firstChild = null;
				for (IEdgeCursor ec = family.GetOutEdgeCursor(); ec.Ok; ec.Next())
				{
					Edge edge = ec.Edge;
					Node child = edge.Target;
					if (firstChild == null)
					{
						firstChild = child;
					}
					graph.SetSourcePointRelative(edge, new YPoint(0, graph.GetLayout(edge.Source).Height / 2));
					graph.SetTargetPointRelative(edge, new YPoint(0, -graph.GetLayout(edge.Target).Height / 2));
					sourcePortConstraints.Set(edge, PortConstraint.Create(PortSide.South, true));
					targetPortConstraints.Set(edge, PortConstraint.Create(PortSide.North, true));
					// Each child after the first is constrained relative to the first child. A
					// before-constraint is used when the policy's male flag equals this child
					// being female, and an after-constraint otherwise. The first child's own sex
					// plays no part.
					if (sequenceConstraints != null && firstChild != child)
					{
						object firstId = nodeIds != null ? nodeIds.Get(firstChild) : firstChild;
						object childId = nodeIds != null ? nodeIds.Get(child) : child;
						bool maleFirst = sortFamilyMembers == FamilyMembersSortingPolicy.MaleAlwaysFirst
							|| sortFamilyMembers == FamilyMembersSortingPolicy.MaleFirst;
						if (maleFirst == FamilyType.Female.Equals(types.Get(child)))
						{
							sequenceConstraints.AddPlaceNodeBeforeConstraint(firstId, childId);
						}
						else
						{
							sequenceConstraints.AddPlaceNodeAfterConstraint(firstId, childId);
						}
					}
				}
				// Edges to children in no family group always get the target group id. Edges into
				// an already seen group get none.
				YList seenGroups = new YList();
				string groupId = "CG" + family.Index;
				for (IEdgeCursor ec = family.GetOutEdgeCursor(); ec.Ok; ec.Next())
				{
					Edge edge = ec.Edge;
					sourceGroupIds.Set(edge, groupId);
					object childGroup = groupParentIds.Get(edge.Target);
					if (childGroup == null || seenGroups.IndexOf(childGroup) == -1)
					{
						targetGroupIds.Set(edge, groupId);
						if (childGroup != null)
						{
							seenGroups.Add(childGroup);
						}
					}
				}
			}
			graph.AddDataProvider(PortConstraintKeys.SourceGroupIdDpKey, sourceGroupIds);
			graph.AddDataProvider(PortConstraintKeys.TargetGroupIdDpKey, targetGroupIds);
			graph.AddDataProvider(PortConstraintKeys.SourcePortConstraintDpKey, sourcePortConstraints);
			graph.AddDataProvider(PortConstraintKeys.TargetPortConstraintDpKey, targetPortConstraints);
		}

		/// <summary>
		/// Starts at each unvisited node and collects its partner component: individuals, the
		/// families they parent, and those families' other parents. Family-to-child edges are never
		/// followed. SplitGroup then cuts the component wherever a family's child is inside it.
		/// Parts with a single node get no group node.
		/// </summary>
		private void CreateFamilyGroups(LayoutGraph graph, ILayoutAlgorithm familyLayout)
		{
			visited = new bool[graph.NodeCount];
			familyGroups = new YList();
			YList groupIds = new YList();
			familyGroupNodes = new NodeList();
			groupNodeIds = graph.CreateNodeMap();
			groupParentIds = graph.CreateNodeMap();
			groupFlags = graph.CreateNodeMap();
			groupLayouts = graph.CreateNodeMap();
			groupInsets = graph.CreateNodeMap();
			separatedEdges = new HashSet<object>();
			for (INodeCursor nc = graph.GetNodeCursor(); nc.Ok; nc.Next())
			{
				NodeList group = new NodeList();
				Node node = nc.Node;
				// Each node gets an id made of a fixed prefix and its index. The ids of group
				// nodes are assigned below.
				groupNodeIds.Set(node, "qAP9.IAYk" + node.Index);
				if (!FamilyType.Family.Equals(graph.GetDataProvider(FamilyTypeDpKey).Get(node)))
				{
					CollectIndividual(node, group);
				}
				else
				{
					CollectFamily(node, group);
				}
				YList parts = new YList();
				parts.Add(group);
				SplitGroup(group, parts);
				for (int i = 0; i < parts.Count; i++)
				{
					NodeList part = (NodeList)parts[i];
					if (part.Count <= 1)
					{
						continue;
					}
					// The id lists the member indices. Members 3, 7 and 8 give "GN3/7/8/".
					StringBuilder id = new StringBuilder("GN");
					for (int j = 0; j < part.Count; j++)
					{
						id.Append(Convert.ToString(((Node)part[j]).Index));
						id.Append('/');
					}
					groupIds.Add(id.ToString());
					familyGroups.Add(part);
				}
			}
			for (int i = 0; i < familyGroups.Count; i++)
			{
				// One zero Insets object is shared by a row's members and its group node.
				// FamilyGroupLayout replaces entries and does not modify this object.
				Insets insets = new Insets(0d, 0d, 0d, 0d);
				Node groupNode = graph.CreateNode();
				NodeList members = (NodeList)familyGroups[i];
				familyGroupNodes.Add(groupNode);
				for (int j = 0; j < members.Count; j++)
				{
					Node member = (Node)members[j];
					groupParentIds.Set(member, groupIds[i]);
					groupLayouts.Set(member, familyLayout);
					groupInsets.Set(member, insets);
				}
				groupInsets.Set(groupNode, insets);
				groupFlags.SetBool(groupNode, true);
				groupNodeIds.Set(groupNode, groupIds[i]);
			}
			graph.AddDataProvider(GroupingKeys.NodeIdDpKey, groupNodeIds);
			graph.AddDataProvider(GroupingKeys.ParentNodeIdDpKey, groupParentIds);
			graph.AddDataProvider(GroupingKeys.GroupDpKey, groupFlags);
			graph.AddDataProvider(GroupingKeys.GroupNodeInsetsDpKey, groupInsets);
			graph.AddDataProvider(RecursiveGroupLayout.GroupNodeLayoutDpKey, groupLayouts);
		}

		/// <summary>
		/// Reached through an individual's successors, so a non-family node here means two
		/// individuals are linked directly. The type check comes before the visited check, so such
		/// an edge always throws.
		/// </summary>
		private void CollectFamily(Node family, NodeList group)
		{
			if (!FamilyType.Family.Equals(family.Graph.GetDataProvider(FamilyTypeDpKey).Get(family)))
			{
				throw new InvalidGraphStructureException("Direct link between two individuals");
			}
			if (visited[family.Index])
			{
				return;
			}
			group.Add(family);
			visited[family.Index] = true;
			int parents = 0;
			for (INodeCursor nc = family.GetPredecessorCursor(); nc.Ok; nc.Next())
			{
				CollectIndividual(nc.Node, group);
				// The counter goes up after each parent has been collected, so the exception is
				// raised when the third parent is reached.
				if (++parents > 2)
				{
					throw new InvalidGraphStructureException("Family node has more than two parent nodes");
				}
			}
		}

		/// <summary>
		/// Reached through a family's predecessors or from the outer loop. A family node here means
		/// two family nodes are linked.
		/// </summary>
		private void CollectIndividual(Node individual, NodeList group)
		{
			if (FamilyType.Family.Equals(individual.Graph.GetDataProvider(FamilyTypeDpKey).Get(individual)))
			{
				throw new InvalidGraphStructureException("Direct link between two family nodes");
			}
			if (visited[individual.Index])
			{
				return;
			}
			group.Add(individual);
			visited[individual.Index] = true;
			for (INodeCursor nc = individual.GetSuccessorCursor(); nc.Ok; nc.Next())
			{
				CollectFamily(nc.Node, group);
			}
		}

		/// <summary>
		/// Finds the first family, in list order, that has a child inside the same group. It moves
		/// that child and the child's own families into a new part, and follows each partner of the
		/// child. A partner who is independent of the origin family moves along with all connected
		/// members. Otherwise the partner's family is marked separated. Both halves are split again
		/// recursively.
		/// </summary>
		private void SplitGroup(NodeList group, YList parts)
		{
			int familyIndex;
			int childIndex = -1;
			for (familyIndex = 0; familyIndex < group.Count; familyIndex++)
			{
				Node node = (Node)group[familyIndex];
				if (!FamilyType.Family.Equals(node.Graph.GetDataProvider(FamilyTypeDpKey).Get(node)))
				{
					continue;
				}
				for (INodeCursor nc = node.GetSuccessorCursor(); nc.Ok; nc.Next())
				{
					childIndex = group.IndexOf(nc.Node);
					if (childIndex > -1)
					{
						break;
					}
				}
				if (childIndex > -1)
				{
					break;
				}
			}
			// No family has a child inside the group, so it stays whole.
			if (childIndex == -1)
			{
				return;
			}
			NodeList split = new NodeList();
			Node family = (Node)group[familyIndex];
			Node child = (Node)group[childIndex];
			NodeList separated = new NodeList();
			group.Remove(child);
			split.Add(child);
			for (INodeCursor fc = child.GetSuccessorCursor(); fc.Ok; fc.Next())
			{
				Node childFamily = fc.Node;
				group.Remove(childFamily);
				split.Add(childFamily);
				for (INodeCursor pc = childFamily.GetPredecessorCursor(); pc.Ok; pc.Next())
				{
					Node partner = pc.Node;
					if (partner == child)
					{
						continue;
					}
					if (!IsIndependent(childFamily, partner, family, child))
					{
						separated.Add(childFamily);
					}
					else
					{
						MoveConnectedMembers(childFamily, group, split);
					}
				}
			}
			// If everything moved out, the move is undone: only the child and its own families
			// leave, and all of those families count as separated.
			if (group.IsEmpty())
			{
				group.Splice(split);
				separated.Clear();
				group.Remove(child);
				split.Add(child);
				for (INodeCursor fc = child.GetSuccessorCursor(); fc.Ok; fc.Next())
				{
					Node childFamily = fc.Node;
					group.Remove(childFamily);
					split.Add(childFamily);
					separated.Add(childFamily);
				}
			}
			// Edges from the other partners into a separated family get centre ports with free
			// sides and are recorded. They now connect two different rows.
			for (INodeCursor sc = separated.Nodes(); sc.Ok; sc.Next())
			{
				for (IEdgeCursor ec = sc.Node.GetInEdgeCursor(); ec.Ok; ec.Next())
				{
					if (ec.Edge.Source == child)
					{
						continue;
					}
					LayoutGraph layoutGraph = (LayoutGraph)child.Graph;
					layoutGraph.SetSourcePointRelative(ec.Edge, new YPoint(0d, 0d));
					layoutGraph.SetTargetPointRelative(ec.Edge, new YPoint(0d, 0d));
					sourcePortConstraints.Set(ec.Edge, PortConstraint.Create(PortSide.Any, true));
					targetPortConstraints.Set(ec.Edge, PortConstraint.Create(PortSide.Any, true));
					separatedEdges.Add(ec.Edge);
				}
			}
			// The group list is changed in place and is already in parts, so only the split list
			// has to be appended.
			SplitGroup(group, parts);
			SplitGroup(split, parts);
			parts.Add(split);
		}

		private bool IsIndependent(Node family, Node partner, Node originFamily, Node originChild)
		{
			return IsIndependent(family, partner, originFamily, originChild, new HashSet<object>());
		}

		/// <summary>
		/// Returns false when the partner, through a chain of other families and their other
		/// parents, reaches the origin family. Example: C is a child of F (parents A and B), and C
		/// and P form G. P also forms H with A, and A leads to F, so P is not independent and G is
		/// separated. A repeated (family, partner) pair returns true, which ends cycles.
		/// </summary>
		private bool IsIndependent(Node family, Node partner, Node originFamily, Node originChild, ISet<object> visitedPairs)
		{
			if (!visitedPairs.Add(new NodePair(family, partner)))
			{
				return true;
			}
			bool result = true;
			for (INodeCursor fc = partner.GetSuccessorCursor(); fc.Ok; fc.Next())
			{
				Node otherFamily = fc.Node;
				if (otherFamily == family)
				{
					continue;
				}
				if (otherFamily == originFamily)
				{
					return false;
				}
				for (INodeCursor pc = otherFamily.GetPredecessorCursor(); pc.Ok; pc.Next())
				{
					Node otherPartner = pc.Node;
					if (otherPartner == partner)
					{
						continue;
					}
					if (!IsIndependent(otherFamily, otherPartner, originFamily, originChild, visitedPairs))
					{
						result = false;
						break;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Moves the family's parents that are still in source, then their other families in
		/// source, and repeats recursively. The whole partner chain hanging on that family changes
		/// sides.
		/// </summary>
		private void MoveConnectedMembers(Node family, NodeList source, NodeList target)
		{
			for (INodeCursor pc = family.GetPredecessorCursor(); pc.Ok; pc.Next())
			{
				Node parent = pc.Node;
				if (source.IndexOf(parent) < 0)
				{
					continue;
				}
				source.Remove(parent);
				target.Add(parent);
				for (INodeCursor fc = parent.GetSuccessorCursor(); fc.Ok; fc.Next())
				{
					Node otherFamily = fc.Node;
					if (source.IndexOf(otherFamily) <= -1)
					{
						continue;
					}
					source.Remove(otherFamily);
					target.Add(otherFamily);
					MoveConnectedMembers(otherFamily, source, target);
				}
			}
		}

		// Disposes this run's maps and registers the caller's grouping providers again.
		private void RestoreInputGrouping(LayoutGraph graph, IDataProvider groupDp, IDataProvider parentIdDp, IDataProvider nodeIdDp, IDataProvider insetsDp)
		{
			// The run's own providers are removed first. Registering the caller's providers
			// afterwards keeps them from being removed by the keys they share.
			DisposeMaps(graph);
			if (groupDp != null)
			{
				graph.AddDataProvider(GroupingKeys.GroupDpKey, groupDp);
			}
			if (parentIdDp != null)
			{
				graph.AddDataProvider(GroupingKeys.ParentNodeIdDpKey, parentIdDp);
			}
			if (nodeIdDp != null)
			{
				graph.AddDataProvider(GroupingKeys.NodeIdDpKey, nodeIdDp);
			}
			if (insetsDp != null)
			{
				graph.AddDataProvider(GroupingKeys.GroupNodeInsetsDpKey, insetsDp);
			}
		}

		/// <summary>
		/// Each map is unregistered, disposed and set to null. A second call, after the catch or
		/// the finally, therefore does nothing.
		/// </summary>
		private void DisposeMaps(LayoutGraph graph)
		{
			if (sourceGroupIds != null)
			{
				graph.RemoveDataProvider(PortConstraintKeys.SourceGroupIdDpKey);
				graph.DisposeEdgeMap(sourceGroupIds);
				sourceGroupIds = null;
			}
			if (targetGroupIds != null)
			{
				graph.RemoveDataProvider(PortConstraintKeys.TargetGroupIdDpKey);
				graph.DisposeEdgeMap(targetGroupIds);
				targetGroupIds = null;
			}
			if (sourcePortConstraints != null)
			{
				graph.RemoveDataProvider(PortConstraintKeys.SourcePortConstraintDpKey);
				graph.DisposeEdgeMap(sourcePortConstraints);
				sourcePortConstraints = null;
			}
			if (targetPortConstraints != null)
			{
				graph.RemoveDataProvider(PortConstraintKeys.TargetPortConstraintDpKey);
				graph.DisposeEdgeMap(targetPortConstraints);
				targetPortConstraints = null;
			}
			if (groupInsets != null)
			{
				graph.RemoveDataProvider(GroupingKeys.GroupNodeInsetsDpKey);
				graph.DisposeNodeMap(groupInsets);
				groupInsets = null;
			}
			if (groupLayouts != null)
			{
				graph.RemoveDataProvider(RecursiveGroupLayout.GroupNodeLayoutDpKey);
				graph.DisposeNodeMap(groupLayouts);
				groupLayouts = null;
			}
			if (groupNodeIds != null)
			{
				graph.RemoveDataProvider(GroupingKeys.NodeIdDpKey);
				graph.DisposeNodeMap(groupNodeIds);
				groupNodeIds = null;
			}
			if (groupParentIds != null)
			{
				graph.RemoveDataProvider(GroupingKeys.ParentNodeIdDpKey);
				graph.DisposeNodeMap(groupParentIds);
				groupParentIds = null;
			}
			if (groupFlags != null)
			{
				graph.RemoveDataProvider(GroupingKeys.GroupDpKey);
				graph.DisposeNodeMap(groupFlags);
				groupFlags = null;
			}
			if (sequenceConstraints != null)
			{
				sequenceConstraints.Dispose();
				sequenceConstraints = null;
			}
			separatedEdges = null;
		}

		// Records the absolute source points of all edges after the core layout has run.
		internal class SourcePointRecorder : LayoutStageBase
		{
			/// <summary>
			/// Absolute source point of every edge after the core layout. It is filled only while
			/// the partner order optimization applies.
			/// </summary>
			private IEdgeMap sourcePoints;
			private readonly FamilyTreeLayout owner;

			public SourcePointRecorder(FamilyTreeLayout owner, ILayoutAlgorithm coreLayout) : base(coreLayout)
			{
				this.owner = owner;
				sourcePoints = Maps.CreateHashedEdgeMap();
			}

			/// <summary>
			/// MirrorGroups reads from here the x of the parent family's edge into a partner.
			/// </summary>
			public virtual YPoint GetSourcePoint(Edge edge)
			{
				return (YPoint)sourcePoints.Get(edge);
			}

			public override void ApplyLayout(LayoutGraph graph)
			{
				CoreLayout.ApplyLayout(graph);
				if (owner.IsPartnerOrderOptimizationActive())
				{
					for (INodeCursor nc = graph.GetNodeCursor(); nc.Ok; nc.Next())
					{
						for (IEdgeCursor ec = nc.Node.GetInEdgeCursor(); ec.Ok; ec.Next())
						{
							Edge edge = ec.Edge;
							sourcePoints.Set(edge, graph.GetSourcePointAbs(edge));
						}
					}
				}
			}
		}

		// Mirrors partner groups whose order contradicts the order of their parents and runs a second, incremental pass.
		internal class FamilyOrderStage : LayoutStageBase
		{
			private FamilyGroupLayout familyLayout;
			private SourcePointRecorder recorder;
			private readonly FamilyTreeLayout owner;

			internal FamilyOrderStage(FamilyTreeLayout owner, ILayoutAlgorithm coreLayout, FamilyGroupLayout familyLayout, SourcePointRecorder recorder) : base(coreLayout)
			{
				this.owner = owner;
				this.familyLayout = familyLayout;
				this.recorder = recorder;
			}

			/// <summary>
			/// True when at most one family node of the row has children and the individuals have
			/// exactly two incoming child edges in total. An example is a couple where each partner
			/// has one parent family.
			/// </summary>
			private bool IsSimplePartnerGroup(NodeList members, IDataProvider types)
			{
				int parentEdges = 0;
				int familiesWithChildren = 0;
				for (INodeCursor nc = members.Nodes(); nc.Ok; nc.Next())
				{
					Node node = nc.Node;
					if (FamilyType.Family.Equals(types.Get(node)))
					{
						if (node.OutDegree > 0)
						{
							familiesWithChildren++;
						}
					}
					else
					{
						parentEdges += node.InDegree;
					}
				}
				if (familiesWithChildren > 1)
				{
					return false;
				}
				return parentEdges == 2;
			}

			/// <summary>
			/// Clears the target port constraints of edges into the individuals of simple rows for
			/// the first pass. AdjustTargetPoints sets them again before the second pass.
			/// </summary>
			private void MarkSimpleGroups(GroupingSupport grouping, LayoutGraph graph, INodeMap simpleGroups)
			{
				IDataProvider types = graph.GetDataProvider(FamilyTypeDpKey);
				for (INodeCursor gc = owner.familyGroupNodes.Nodes(); gc.Ok; gc.Next())
				{
					Node groupNode = gc.Node;
					NodeList children = grouping.GetChildren(groupNode);
					if (!IsSimplePartnerGroup(children, types))
					{
						continue;
					}
					simpleGroups.SetBool(groupNode, true);
					for (INodeCursor nc = children.Nodes(); nc.Ok; nc.Next())
					{
						Node child = nc.Node;
						if (FamilyType.Family.Equals(types.Get(child)))
						{
							continue;
						}
						for (IEdgeCursor ec = child.GetInEdgeCursor(); ec.Ok; ec.Next())
						{
							owner.targetPortConstraints.Set(ec.Edge, null);
						}
					}
				}
			}

			/// <summary>
			/// In each simple row, takes the first two individuals that have parents, in child list
			/// order. The row is mirrored when their x order is the reverse of their parent
			/// families' x order. Equal x never mirrors. Mirroring reflects every member centre
			/// across the row's bounds: with X 100 and width 200, a centre at 130 moves to 270.
			/// Edges are not changed here.
			/// </summary>
			private void MirrorGroups(LayoutGraph graph, GroupingSupport grouping, IDataProvider simpleGroups, SourcePointRecorder sourcePoints)
			{
				IDataProvider types = graph.GetDataProvider(FamilyTypeDpKey);
				for (INodeCursor gc = owner.familyGroupNodes.Nodes(); gc.Ok; gc.Next())
				{
					Node groupNode = gc.Node;
					if (!simpleGroups.GetBool(groupNode))
					{
						continue;
					}
					NodeList children = grouping.GetChildren(groupNode);
					Node first = null;
					Node second = null;
					for (INodeCursor nc = children.Nodes(); nc.Ok; nc.Next())
					{
						Node child = nc.Node;
						if (FamilyType.Family.Equals(types.Get(child)) || child.InDegree <= 0)
						{
							continue;
						}
						if (first != null)
						{
							second = child;
						}
						else
						{
							first = child;
						}
					}
					if (first == null || second == null)
					{
						continue;
					}
					double firstX = graph.GetCenterX(first);
					double secondX = graph.GetCenterX(second);
					double firstParentX = sourcePoints.GetSourcePoint(first.FirstInEdge).X;
					double secondParentX = sourcePoints.GetSourcePoint(second.FirstInEdge).X;
					bool mirror;
					if (firstX > secondX && firstParentX < secondParentX)
					{
						mirror = true;
					}
					else if (firstX < secondX)
					{
						mirror = firstParentX > secondParentX;
					}
					else
					{
						mirror = false;
					}
					if (!mirror)
					{
						continue;
					}
					YRectangle bounds = graph.GetRectangle(groupNode);
					for (INodeCursor nc = children.Nodes(); nc.Ok; nc.Next())
					{
						Node child = nc.Node;
						double mirroredX = bounds.X + bounds.Width - (graph.GetCenterX(child) - bounds.X);
						graph.SetCenter(child, mirroredX, graph.GetCenterY(child));
					}
				}
			}

			/// <summary>
			/// Restores top-centre target points and strong North constraints on the edges into the
			/// individuals of simple rows.
			/// </summary>
			private void AdjustTargetPoints(LayoutGraph graph, GroupingSupport grouping, IDataProvider simpleGroups)
			{
				IDataProvider types = graph.GetDataProvider(FamilyTypeDpKey);
				for (INodeCursor gc = owner.familyGroupNodes.Nodes(); gc.Ok; gc.Next())
				{
					Node groupNode = gc.Node;
					if (!simpleGroups.GetBool(groupNode))
					{
						continue;
					}
					for (INodeCursor nc = grouping.GetChildren(groupNode).Nodes(); nc.Ok; nc.Next())
					{
						Node child = nc.Node;
						if (FamilyType.Family.Equals(types.Get(child)))
						{
							continue;
						}
						for (IEdgeCursor ec = child.GetInEdgeCursor(); ec.Ok; ec.Next())
						{
							Edge edge = ec.Edge;
							graph.SetTargetPointRelative(edge, new YPoint(0d, -graph.GetLayout(child).Height / 2d));
							owner.targetPortConstraints.Set(edge, PortConstraint.Create(PortSide.North, true));
						}
					}
				}
			}

			/// <summary>
			/// With the optimization active, there are two passes. The first pass records where
			/// parent families lie, and MirrorGroups then reorders partners to match. The second
			/// pass runs the hierarchic layout incrementally, with FamilyGroupLayout sorting
			/// members by their current x. Both settings are reset afterwards.
			/// </summary>
			public override void ApplyLayout(LayoutGraph graph)
			{
				if (!owner.IsPartnerOrderOptimizationActive())
				{
					CoreLayout.ApplyLayout(graph);
					return;
				}
				GroupingSupport grouping = new GroupingSupport(graph);
				INodeMap simpleGroups = Maps.CreateHashedNodeMap();
				MarkSimpleGroups(grouping, graph, simpleGroups);
				CoreLayout.ApplyLayout(graph);
				MirrorGroups(graph, grouping, simpleGroups, recorder);
				AdjustTargetPoints(graph, grouping, simpleGroups);
				// The row insets written by FamilyGroupLayout are registered again for the second
				// pass.
				graph.AddDataProvider(GroupingKeys.GroupNodeInsetsDpKey, owner.groupInsets);
				// Unwraps one stage level, as IsPartnerOrderOptimizationActive does, so the cast
				// succeeds whenever this path runs.
				ILayoutAlgorithm core = recorder.CoreLayout;
				if (core is ILayoutStage)
				{
					core = ((ILayoutStage)core).CoreLayout;
				}
				HierarchicLayout hierarchicLayout = (HierarchicLayout)core;
				hierarchicLayout.LayoutMode = LayoutMode.Incremental;
				familyLayout.SortByPosition = true;
				CoreLayout.ApplyLayout(graph);
				hierarchicLayout.LayoutMode = LayoutMode.FromScratch;
				familyLayout.SortByPosition = false;
				graph.RemoveDataProvider(HierarchicLayout.IncrementalHintsDpKey);
				grouping.Dispose();
			}
		}

		// Temporarily restores the original groups while the core layout runs.
		private sealed class GroupRestoringStage : LayoutStageBase
		{
			private readonly LayoutGraphHider hider;
			private readonly IDataProvider groupDp;
			private readonly INodeMap groupFlags;
			private readonly INodeMap parentIds;
			private readonly INodeMap nodeIds;
			private readonly INodeMap insets;

			public GroupRestoringStage(LayoutGraphHider hider, IDataProvider groupDp, INodeMap groupFlags, INodeMap parentIds, INodeMap nodeIds, INodeMap insets, SourcePointRecorder coreLayout) : base(coreLayout)
			{
				this.hider = hider;
				this.groupDp = groupDp;
				this.groupFlags = groupFlags;
				this.parentIds = parentIds;
				this.nodeIds = nodeIds;
				this.insets = insets;
			}

			/// <summary>
			/// The hidden node list is copied before unhiding so the same nodes can be hidden again
			/// later. While the core runs, the caller's group nodes and any common groups are
			/// visible. The maps from ApplyLayoutCore put the family group nodes inside them.
			/// </summary>
			public override void ApplyLayout(LayoutGraph graph)
			{
				NodeList hiddenNodes = new NodeList(hider.GetHiddenNodes());
				hider.UnhideAll();
				if (groupDp != null)
				{
					graph.AddDataProvider(GroupingKeys.GroupDpKey, groupFlags);
					graph.AddDataProvider(GroupingKeys.ParentNodeIdDpKey, parentIds);
					graph.AddDataProvider(GroupingKeys.NodeIdDpKey, nodeIds);
					graph.AddDataProvider(GroupingKeys.GroupNodeInsetsDpKey, insets);
				}
				ApplyLayoutCore(graph);
				hider.Hide(hiddenNodes);
				graph.RemoveDataProvider(GroupingKeys.GroupDpKey);
				graph.RemoveDataProvider(GroupingKeys.ParentNodeIdDpKey);
				graph.RemoveDataProvider(GroupingKeys.NodeIdDpKey);
				graph.RemoveDataProvider(GroupingKeys.GroupNodeInsetsDpKey);
			}
		}

		/// <summary>
		/// Key for the visited set in IsIndependent. Equality compares both node references, and
		/// order matters, so (a, b) differs from (b, a).
		/// </summary>
		private sealed class NodePair
		{
			private readonly Node first;
			private readonly Node second;

			internal NodePair(Node first, Node second)
			{
				this.first = first;
				this.second = second;
			}

			public override bool Equals(object obj)
			{
				if (this == obj)
				{
					return true;
				}
				if (obj == null || GetType() != obj.GetType())
				{
					return false;
				}
				NodePair other = (NodePair)obj;
				if (second != other.second)
				{
					return false;
				}
				return first == other.first;
			}

			public override int GetHashCode()
			{
				int hash = first.GetHashCode();
				hash = 31 * hash + second.GetHashCode();
				return hash;
			}
		}

		// Arranges the members and family nodes of one partner group in a row.
		internal class FamilyGroupLayout : ILayoutAlgorithm
		{
			private bool sortByPosition;
			private FamilySizeComparer familyComparer;
			private INodeMap familySizes;
			private readonly FamilyTreeLayout owner;

			internal FamilyGroupLayout(FamilyTreeLayout owner)
			{
				this.owner = owner;
				sortByPosition = false;
				familySizes = Maps.CreateHashedNodeMap();
				familyComparer = new FamilySizeComparer(this, familySizes, owner.childCounts);
			}

			public virtual bool SortByPosition
			{
				get
				{
					return sortByPosition;
				}
				set
				{
					sortByPosition = value;
				}
			}

			/// <summary>
			/// Arranges the members of one family group as a row. Individuals are centred on y 0,
			/// and family nodes sit between partners or below them. The layout also sets edge
			/// points and writes the row's insets into groupInsets for the first individual. It
			/// reads its settings from the owner's fields.
			/// </summary>
			public virtual void ApplyLayout(LayoutGraph graph)
			{
				if (graph.NodeCount == 1)
				{
					return;
				}
				// A partnerless individual with its single family: individualNodes never have a
				// parentCounts entry, and the family must have fewer than two parents.
				if (graph.NodeCount == 2 && owner.partnerlessBelow
					&& owner.parentCounts.GetInt(graph.FirstNode) < 2
					&& owner.parentCounts.GetInt(graph.LastNode) < 2)
				{
					Node individual = null;
					Node family = null;
					for (INodeCursor nc = graph.GetNodeCursor(); nc.Ok; nc.Next())
					{
						Node node = nc.Node;
						if (FamilyType.Family.Equals(graph.GetDataProvider(FamilyTypeDpKey).Get(node)))
						{
							family = node;
						}
						else
						{
							individual = node;
						}
					}
					if (individual != null && family != null)
					{
						INodeLayout individualLayout = graph.GetLayout(individual);
						INodeLayout familyNodeLayout = graph.GetLayout(family);
						individualLayout.SetLocation(-individualLayout.Width / 2d, 0d);
						familyNodeLayout.SetLocation(-familyNodeLayout.Width / 2d, individualLayout.Height + owner.offsetForFamilyNodes);
						for (IEdgeCursor ec = family.GetInEdgeCursor(); ec.Ok; ec.Next())
						{
							IEdgeLayout edgeLayout = graph.GetLayout(ec.Edge);
							edgeLayout.ClearPoints();
							edgeLayout.SourcePoint = new YPoint(0d, 0d);
							edgeLayout.TargetPoint = new YPoint(0d, 0d);
						}
						Insets oldInsets = (Insets)owner.groupInsets.Get(individual);
						// Example: with an offset of 10 and a family height of 20, the bottom
						// inset becomes -30.
						Insets newInsets = new Insets(oldInsets.Top, oldInsets.Left, -owner.offsetForFamilyNodes - graph.GetLayout(family).Height, oldInsets.Right);
						owner.groupInsets.Set(individual, newInsets);
						return;
					}
				}

				NodeList order = new NodeList();
				if (!sortByPosition)
				{
					NodeList individuals = new NodeList();
					NodeList families = new NodeList();
					for (INodeCursor nc = graph.GetNodeCursor(); nc.Ok; nc.Next())
					{
						Node node = nc.Node;
						if (FamilyType.Family.Equals(graph.GetDataProvider(FamilyTypeDpKey).Get(node)))
						{
							families.Add(node);
						}
						else
						{
							individuals.Add(node);
						}
					}
					// The start is the individual with the most families. Because the comparison
					// is strict, the first of several tied individuals in node order wins.
					Node start = null;
					int maxFamilies = 0;
					for (int i = 0; i < individuals.Count; i++)
					{
						Node individual = (Node)individuals[i];
						if (individual.GetSuccessorCursor().Size > maxFamilies)
						{
							maxFamilies = individual.GetSuccessorCursor().Size;
							start = individual;
						}
					}
					individuals.Remove(start);
					order.Add(start);
					OrderMembers(individuals, families, order, start);
				}
				else
				{
					// Second pass: the order is the current left-to-right position, which may
					// already be mirrored.
					order.AddAll(graph.GetNodeCursor());
					order.Sort(new CenterXComparer(this, graph));
				}

				NodeList familyNodes = new NodeList();
				NodeList individualNodes = new NodeList();
				YList familyPositions = new YList();
				// x is an int, so each step drops the fractional part of a width.
				int x = 0;
				double maxHeight = 0d;
				double minHeight = double.MaxValue;
				for (int i = 0; i < order.Count; i++)
				{
					Node node = (Node)order[i];
					INodeLayout nodeLayout = graph.GetLayout(node);
					if (!FamilyType.Family.Equals(graph.GetDataProvider(FamilyTypeDpKey).Get(node)))
					{
						individualNodes.Add(node);
						minHeight = Math.Min(nodeLayout.Height, minHeight);
						maxHeight = Math.Max(nodeLayout.Height, maxHeight);
						nodeLayout.SetLocation(x, -nodeLayout.Height / 2d);
						x = (int)(x + nodeLayout.Width);
					}
					else
					{
						familyNodes.Add(node);
						familyPositions.Add(i);
						// The family node sits centred in a gap of max(1.5w, spacing). With a
						// spacing of 30 and width 10, the gap is 30 and the left offset is 10.
						// With width 40, the gap is 60 and the offset is again 10.
						nodeLayout.SetLocation(x + Math.Max((owner.spacingBetweenFamilyMembers - nodeLayout.Width) / 2d, nodeLayout.Width / 4d), -nodeLayout.Height / 2d);
						x = (int)(x + Math.Max(nodeLayout.Width * 1.5, owner.spacingBetweenFamilyMembers));
					}
				}
				// Top aligns every individual's top at -minHeight/2. Bottom aligns every bottom at
				// +minHeight/2. With a minHeight of 40, a node of height 60 gets y -20 for Top and
				// y -40 for Bottom.
				if (owner.alignment != FamilyTreeAlignment.Center)
				{
					for (int i = 0; i < individualNodes.Count; i++)
					{
						INodeLayout nodeLayout = graph.GetLayout((Node)individualNodes[i]);
						if (owner.alignment != FamilyTreeAlignment.Bottom)
						{
							nodeLayout.SetLocation(nodeLayout.X, -minHeight / 2d);
						}
						else
						{
							nodeLayout.SetLocation(nodeLayout.X, -(nodeLayout.Height - minHeight / 2d));
						}
					}
				}

				// below[p] is 1 when the family at order index p is placed below the row. Families
				// that stay inline are removed from familyNodes, so the later loops handle only
				// the ones below.
				int[] below = new int[order.Count];
				int previousPosition = -2;
				for (int i = 0; i < familyNodes.Count; i++)
				{
					Node family = (Node)familyNodes[i];
					bool placeBelow = false;
					int position = (int)familyPositions[i];
					// A family goes below when every family is below, when an inline family stands
					// right before it in the order, or when a parent is more than two places away.
					// For [A, F, B], F's parents are one place away, so F stays inline.
					// previousPosition starts at -2, so the first family never matches.
					if (owner.familyNodesAlwaysBelow || (previousPosition == position - 1 && below[previousPosition] == 0))
					{
						placeBelow = true;
					}
					else
					{
						for (INodeCursor pc = family.GetPredecessorCursor(); pc.Ok; pc.Next())
						{
							if (Math.Abs(order.IndexOf(pc.Node) - position) > 2)
							{
								placeBelow = true;
								break;
							}
						}
					}
					if (placeBelow)
					{
						below[position] = 1;
					}
					else
					{
						YPoint origin = new YPoint(0d, 0d);
						for (IEdgeCursor ec = family.GetInEdgeCursor(); ec.Ok; ec.Next())
						{
							Edge edge = ec.Edge;
							IEdgeLayout edgeLayout = graph.GetLayout(edge);
							edgeLayout.ClearPoints();
							// Inline edges run level at y 0. Outside Center alignment, they start
							// at the parent's x centre rather than its node centre.
							if (owner.alignment != FamilyTreeAlignment.Center)
							{
								INodeLayout sourceLayout = graph.GetLayout(edge.Source);
								graph.SetSourcePointAbs(edge, new YPoint(sourceLayout.X + sourceLayout.Width / 2d, 0d));
							}
							else
							{
								edgeLayout.SourcePoint = origin;
							}
							edgeLayout.TargetPoint = origin;
						}
						familyNodes.RemoveAt(i);
						familyPositions.RemoveAt(i);
						i--;
					}
					previousPosition = position;
				}

				// The baseline is the lowest individual bottom: maxHeight/2 for Center,
				// minHeight/2 for Bottom, and maxHeight - minHeight/2 for Top.
				double baseline = maxHeight / 2d;
				if (owner.alignment == FamilyTreeAlignment.Bottom)
				{
					baseline = minHeight / 2d;
				}
				else if (owner.alignment == FamilyTreeAlignment.Top)
				{
					baseline = maxHeight - minHeight / 2d;
				}
				double bottom = baseline;
				for (int i = 0; i < familyNodes.Count; i++)
				{
					Node family = (Node)familyNodes[i];
					int position = (int)familyPositions[i];
					// level counts the below families between the family and its farthest parent,
					// inclusive, so it is at least 1. With an offset of 10, a height of 20 and
					// level 2, y = baseline + 40. This stacks longer spans lower.
					int level = 0;
					for (INodeCursor pc = family.GetPredecessorCursor(); pc.Ok; pc.Next())
					{
						int parentPosition = order.IndexOf(pc.Node);
						int from = Math.Min(position, parentPosition);
						int to = Math.Max(position, parentPosition);
						int count = 0;
						for (int j = from; j <= to; j++)
						{
							count += below[j];
						}
						level = Math.Max(count, level);
					}
					INodeLayout familyLayout = graph.GetLayout(family);
					double y = baseline + owner.offsetForFamilyNodes + (familyLayout.Height + owner.offsetForFamilyNodes) * (level - 1);
					familyLayout.SetLocation(familyLayout.X, y);
					bottom = Math.Max(bottom, y + familyLayout.Height);
				}

				for (int i = 0; i < individualNodes.Count; i++)
				{
					Node individual = (Node)individualNodes[i];
					int individualPosition = order.IndexOf(individual);
					int edgeCount = 0;
					EdgeList belowEdges = new EdgeList();
					for (IEdgeCursor ec = individual.GetOutEdgeCursor(); ec.Ok; ec.Next())
					{
						Edge edge = ec.Edge;
						int targetPosition = order.IndexOf(edge.Target);
						if (below[targetPosition] > 0)
						{
							belowEdges.Add(edge);
							edgeCount++;
						}
					}
					if (edgeCount <= 0)
					{
						continue;
					}
					// Edges to families below spread over the individual's width in steps of
					// width/(count+1). Targets to the right get distance - 2*order.Count, so they
					// rank under every left target. A larger distance gives a smaller offset.
					// Example: width 90, targets at distances -2 and +2 with count 5: the
					// distances become -2 and -8, giving offsets 30 and 60.
					double step = graph.GetLayout(individual).Width / (edgeCount + 1);
					int[] distances = new int[belowEdges.Count];
					double[] offsets = new double[belowEdges.Count];
					for (int j = 0; j < belowEdges.Count; j++)
					{
						distances[j] = order.IndexOf(((Edge)belowEdges[j]).Target) - individualPosition;
						if (distances[j] > 0)
						{
							distances[j] -= order.Count * 2;
						}
						offsets[j] = step;
						for (int k = 0; k < j; k++)
						{
							if (distances[j] <= distances[k])
							{
								offsets[j] += step;
							}
							else
							{
								offsets[k] += step;
							}
						}
					}
					for (int j = 0; j < belowEdges.Count; j++)
					{
						Edge edge = (Edge)belowEdges[j];
						IEdgeLayout edgeLayout = graph.GetLayout(edge);
						edgeLayout.ClearPoints();
						edgeLayout.TargetPoint = new YPoint(0d, 0d);
						INodeLayout sourceLayout = graph.GetLayout(individual);
						INodeLayout targetLayout = graph.GetLayout(edge.Target);
						double offset;
						if (owner.separatedEdges.Contains(edge))
						{
							offset = sourceLayout.Width / 2d;
						}
						else
						{
							offset = offsets[j];
						}
						double targetY = targetLayout.Y + targetLayout.Height / 2d;
						edgeLayout.SourcePoint = new YPoint(offset - sourceLayout.Width / 2d, 0d);
						// The edge drops straight down from its source x to the family's centre
						// height and then ends at the family centre.
						edgeLayout.AddPoint(sourceLayout.X + offset, targetY);
					}
				}

				// The row's insets are written to the first individual's entry. Center sets the
				// top inset to the depth below the baseline, and Bottom sets the bottom inset to
				// its negative. With a baseline of 30 and bottom 70, these are 40 and -40.
				Insets insets = (Insets)owner.groupInsets.Get(individualNodes[0]);
				double topInset = insets.Top;
				double bottomInset = insets.Bottom;
				if (owner.alignment == FamilyTreeAlignment.Center)
				{
					topInset = bottom - baseline;
				}
				else if (owner.alignment == FamilyTreeAlignment.Bottom)
				{
					bottomInset = baseline - bottom;
				}
				owner.groupInsets.Set(individualNodes[0], new Insets(topInset, insets.Left, bottomInset, insets.Right));
			}

			/// <summary>
			/// Places the individual's still unplaced families, sorted by size and then child
			/// count, next to the individual according to the policy. Each new partner goes on the
			/// far side of the shared family and is ordered recursively after all of this
			/// individual's families. Families whose partner is already placed move to just before
			/// that partner's rightmost parent.
			/// </summary>
			private void OrderMembers(NodeList individuals, NodeList families, NodeList order, Node individual)
			{
				NodeList ownFamilies = new NodeList();
				for (INodeCursor nc = individual.GetSuccessorCursor(); nc.Ok; nc.Next())
				{
					Node family = nc.Node;
					if (families.Remove(family))
					{
						int size = CountFamilySize(family, individual, new NodeList(individual));
						familySizes.SetInt(family, size);
						ownFamilies.Add(family);
					}
				}
				ownFamilies.Sort(familyComparer);
				IDataProvider types = individual.Graph.GetDataProvider(FamilyTypeDpKey);
				bool atEnd = ownFamilies.Count == 1 && order.IndexOf(individual) == order.Count - 1;
				FamilyMembersSortingPolicy policy = owner.sortFamilyMembers;
				// Under an always-first policy, each family goes to the front or to the end. The
				// choice depends on whether the policy's male flag differs from this individual
				// being female.
				if (policy == FamilyMembersSortingPolicy.FemaleAlwaysFirst || policy == FamilyMembersSortingPolicy.MaleAlwaysFirst)
				{
					for (int i = 0; i < ownFamilies.Count; i++)
					{
						bool maleFirst = policy == FamilyMembersSortingPolicy.MaleAlwaysFirst;
						if (maleFirst != FamilyType.Female.Equals(types.Get(individual)))
						{
							order.Insert(0, ownFamilies[i]);
						}
						else
						{
							order.Add(ownFamilies[i]);
						}
					}
				}
				else if (policy != FamilyMembersSortingPolicy.DoNotSortBySex && order.Count == 1 && ownFamilies.Count == 1)
				{
					bool maleFirst = policy == FamilyMembersSortingPolicy.MaleFirst;
					if (maleFirst != FamilyType.Female.Equals(types.Get(individual)))
					{
						order.Insert(0, ownFamilies[0]);
					}
					else
					{
						order.Add(ownFamilies[0]);
					}
				}
				else
				{
					// Otherwise families alternate: even indices go before the individual, and odd
					// indices, or all when atEnd, go after it. after moves past each insert. With
					// the individual first and families a, b, c, the result is [c, a, I, b], so
					// larger families end up farther out.
					int before = order.IndexOf(individual);
					int after = order.IndexOf(individual) + 1;
					for (int i = 0; i < ownFamilies.Count; i++)
					{
						if (i % 2 != 0 || atEnd)
						{
							order.Insert(after, ownFamilies[i]);
						}
						else
						{
							order.Insert(before, ownFamilies[i]);
						}
						after++;
					}
				}

				NodeList partners = new NodeList();
				for (int i = 0; i < ownFamilies.Count; i++)
				{
					bool hasPartner = false;
					Node family = (Node)ownFamilies[i];
					Node partner = null;
					for (INodeCursor pc = family.GetPredecessorCursor(); pc.Ok; pc.Next())
					{
						partner = pc.Node;
						if (partner != individual)
						{
							hasPartner = true;
							break;
						}
					}
					if (individuals.Remove(partner))
					{
						partners.Add(partner);
						int familyPosition = order.IndexOf(family);
						if (order.IndexOf(individual) <= familyPosition)
						{
							order.Insert(order.IndexOf(family) + 1, partner);
						}
						else
						{
							order.Insert(order.IndexOf(family), partner);
						}
					}
					else if (hasPartner)
					{
						// The partner is already in the row, so the family is removed and
						// reinserted at the index of its rightmost parent. That puts it just left
						// of that parent.
						int position = 0;
						order.Remove(family);
						for (INodeCursor pc = family.GetPredecessorCursor(); pc.Ok; pc.Next())
						{
							position = Math.Max(order.IndexOf(pc.Node), position);
						}
						order.Insert(position, family);
					}
				}
				for (int i = 0; i < partners.Count; i++)
				{
					OrderMembers(individuals, families, order, (Node)partners[i]);
				}
			}

			private int CountFamilySize(Node family, Node individual, NodeList visitedNodes)
			{
				int size = 1;
				for (INodeCursor pc = family.GetPredecessorCursor(); pc.Ok; pc.Next())
				{
					Node parent = pc.Node;
					if (parent == individual || visitedNodes.IndexOf(parent) != -1)
					{
						continue;
					}
					visitedNodes.Add(parent);
					for (INodeCursor fc = parent.GetSuccessorCursor(); fc.Ok; fc.Next())
					{
						Node otherFamily = fc.Node;
						if (otherFamily == family)
						{
							continue;
						}
						size += CountFamilySize(otherFamily, parent, visitedNodes);
					}
				}
				return size;
			}

			// Compares family nodes by family size, then by number of children.
			internal class FamilySizeComparer : IComparer<object>
			{
				private IDataProvider familySizes;
				private IDataProvider childCounts;
				private readonly FamilyGroupLayout owner;

				internal FamilySizeComparer(FamilyGroupLayout owner, IDataProvider familySizes, IDataProvider childCounts)
				{
					this.owner = owner;
					this.familySizes = familySizes;
					this.childCounts = childCounts;
				}

				public virtual int Compare(object o1, object o2)
				{
					int result = Comparers.Compare(familySizes.GetInt(o1), familySizes.GetInt(o2));
					if (result != 0)
					{
						return result;
					}
					return Comparers.Compare(childCounts.GetInt(o1), childCounts.GetInt(o2));
				}
			}

			// Compares nodes by the x-coordinate of their centers.
			internal class CenterXComparer : IComparer<object>
			{
				private LayoutGraph layoutGraph;
				private readonly FamilyGroupLayout owner;

				internal CenterXComparer(FamilyGroupLayout owner, LayoutGraph layoutGraph)
				{
					this.owner = owner;
					this.layoutGraph = layoutGraph;
				}

				public virtual int Compare(object o1, object o2)
				{
					return Comparers.Compare(layoutGraph.GetCenterX((Node)o1), layoutGraph.GetCenterX((Node)o2));
				}
			}
		}
	}
}
