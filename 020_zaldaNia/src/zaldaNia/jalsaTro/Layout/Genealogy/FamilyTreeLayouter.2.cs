/*
 * Lays out a genealogy graph whose nodes are typed through the DpKeyFamilyType provider, where
 * each family node links up to two parent individuals to its child individuals. LayoutFamilyGroups
 * first sets aside any caller grouping and the edges that join a group node to a non-group node.
 * PrepareGraph and CreateGroups then gather every cluster of partners and their shared family
 * nodes into a temporary group, fix port sides and edge groups, and register these maps on the
 * graph. A GroupLayouter runs with each group member assigned to GenealogyCoreLayouter and a stage
 * chain of FamilyGroupingStage and EdgeOffsetStage ending in the top layouter, and
 * GroupedFamilyLayouter may repeat that run incrementally after mirroring groups whose children
 * came out crossed. Finally the temporary nodes and maps are removed, the caller's providers
 * return, and the set-aside edges are routed by a channel router.
 */
using System;
using System.Collections;
using System.Text;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Layout.Grouping;
using zaldaNia.jalsaTro.Layout.Hierarchic;
using zaldaNia.jalsaTro.Layout.Hierarchic.Incremental;
using zaldaNia.jalsaTro.Layout.Router;
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Util.Geom;
namespace zaldaNia.jalsaTro.Layout.Genealogy
{
	/// <summary>
	/// The fields hold one run's state: PrepareGraph and CreateGroups fill them, the nested stages
	/// read them while the layout runs, and Cleanup removes and disposes them, so each run
	/// overwrites what the previous one left.
	/// </summary>
	public class FamilyTreeLayouter : LayouterBase
	{
		/// <summary>
		/// Values read from this provider are compared with TypeFamily, and in a few places with
		/// TypeMale; every value that is not TypeFamily is handled as an individual.
		/// </summary>
		public static readonly string DpKeyFamilyType = "y.layout.genealogy.FamilyTreeLayouter.DP_KEY_FAMILY_TYPE";
		
		public static readonly string TypeFamily = "FAMILY";
		
		public static readonly string TypeMale = "MALE";
		
		public static readonly string TypeFemale = "FEMALE";
		
		/// <summary>
		/// The four edge maps are created in PrepareGraph, registered under the
		/// PortAndGroupDataKeys keys and later changed by SplitComponent and GroupedFamilyLayouter;
		/// Cleanup unregisters and disposes them.
		/// </summary>
		private IEdgeMap sourceGroupIds;
		
		private IEdgeMap targetGroupIds;
		
		private IEdgeMap sourcePortConstraints;
		
		private IEdgeMap targetPortConstraints;
		
		/// <summary>
		/// Node maps created in CreateGroups: ids, parent ids, group flags and insets describe the
		/// temporary family groups under the GroupingKeys keys, and layouters assigns
		/// GenealogyCoreLayouter to each group member.
		/// </summary>
		private INodeMap layouters;
		
		private INodeMap nodeIds;
		
		private INodeMap parentNodeIds;
		
		private INodeMap groupFlags;
		
		private INodeMap groupInsets;
		
		/// <summary>
		/// Out-degree of each family node; CountChildren fills it before GenealogyCoreLayouter is
		/// built, which hands it to its comparer as the second sort key.
		/// </summary>
		private INodeMap childCounts;
		
		private ILayouter topLayouter;
		
		private bool familyNodesAlwaysBelow;
		
		private int alignment;
		
		/// <summary>
		/// SortFamilyMembers stored as an int; the code tests 2, 3 and 4 by number, and any value
		/// other than 0 makes IsHierarchicLayoutUsed return false.
		/// </summary>
		private int sortFamilyMembers;
		
		/// <summary>
		/// Created in PrepareGraph only for a hierarchic top layouter with ordering on, and
		/// disposed by Cleanup.
		/// </summary>
		private IIncrementalChangeLog sequenceConstraints;
		
		/// <summary>
		/// Sized to the node count when CreateGroups starts and indexed by node index, marking
		/// nodes already added to a component.
		/// </summary>
		private bool[] visited;
		
		/// <summary>
		/// groups holds one NodeList per temporary group with at least two members, and groupNodes
		/// the group node created for it at the same position.
		/// </summary>
		private ObjectList groups;
		
		private NodeList groupNodes;
		
		private bool hierarchicLayoutEnabled = true;
		
		/// <summary>
		/// Horizontal slot for a family node in GenealogyCoreLayouter; narrower families are
		/// centred in it.
		/// </summary>
		private double spacingBetweenFamilyMembers = 30;
		
		/// <summary>
		/// Vertical gap between the row of individuals and the first level of lowered families, and
		/// between further levels.
		/// </summary>
		private double offsetForFamilyNodes = 10;
		
		/// <summary>
		/// When set, a group of exactly one individual and one family puts the family directly
		/// below the individual.
		/// </summary>
		private bool partnerlessBelow = true;
		
		public FamilyTreeLayouter()
		{
			this.sequenceConstraints = null;
			ParallelEdgeLayouterEnabled = false;
			((OrientationLayouter)OrientationLayouter).Orientation = OrientationFlags.BottomToTop | OrientationFlags.LeftToRight;
			// Left null so the TopLayouter getter builds the default hierarchic layouter on first
			// use, with the alignment current at that moment.
			this.topLayouter = null;
		}
		
		public virtual ILayouter TopLayouter
		{
			get
			{
				if (topLayouter == null)
				{
					IncrementalHierarchicLayouter layouter = new IncrementalHierarchicLayouter();
					EdgeRoutingSettings edgeSettings = layouter.EdgeLayoutDescriptor;
					edgeSettings.OrthogonallyRouted = true;
					edgeSettings.MinimumFirstSegmentLength = 60;
					edgeSettings.MinimumLastSegmentLength = 20;
					LabelCellInfo nodeSettings = layouter.NodeLayoutDescriptor;
					// Alignment can only hold 1, -1 or 0, since the setter rejects other values
					// and the field starts at 0, so one case always applies; for example -1 gives
					// a layer alignment of 0.0.
					switch (alignment)
					{
						case 1:
							nodeSettings.LayerAlignment = 1.0;
							break;
						
						case -1:
							nodeSettings.LayerAlignment = 0.0;
							break;
						
						case 0:
							nodeSettings.LayerAlignment = 0.5;
							break;
					}
					topLayouter = layouter;
				}
				return topLayouter;
			}
			
			set
			{
				// A layouter set here is used as given; the Alignment setter updates its layer
				// alignment only when it is an IncrementalHierarchicLayouter itself, not one
				// wrapped in a delegating layouter.
				topLayouter = value;
			}
		}
		
		/// <summary>
		/// Decides whether EdgeOffsetStage records offsets, whether the GroupLayouter considers the
		/// sketch and whether GroupedFamilyLayouter makes its second pass; it is true only with
		/// hierarchic layout enabled, no sex ordering and an IncrementalHierarchicLayouter as top
		/// layouter.
		/// </summary>
		internal bool IsHierarchicLayoutUsed()
		{
			if (!hierarchicLayoutEnabled || sortFamilyMembers != 0)
			{
				return false;
			}
			// Reading the property builds the default layouter when none is set, and only one
			// delegating layer is unwrapped below.
			ILayouter layouter = TopLayouter;
			if (layouter is IDelegatingLayouter)
			{
				layouter = ((IDelegatingLayouter)layouter).CoreLayouter;
			}
			return layouter is IncrementalHierarchicLayouter;
		}
		
		public virtual double SpacingBetweenFamilyMembers
		{
			get
			{
				return spacingBetweenFamilyMembers;
			}
			
			set
			{
				spacingBetweenFamilyMembers = value;
			}
		}
		
		public virtual double OffsetForFamilyNodes
		{
			get
			{
				return offsetForFamilyNodes;
			}
			
			set
			{
				offsetForFamilyNodes = value;
			}
		}
		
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
		
		public virtual int Alignment
		{
			get
			{
				return alignment;
			}
			
			set
			{
				// The value is validated before anything is stored, so an unknown alignment throws
				// and leaves both the field and the top layouter unchanged.
				double layerAlignment = 0;
				switch (value)
				{
					case 1:
						layerAlignment = 1;
						break;
					
					case -1:
						layerAlignment = 0;
						break;
					
					case 0:
						layerAlignment = 0.5;
						break;
					
					default:
						throw new System.ArgumentException("Unknown alignment.");
					
				}
				// Without a built layouter nothing is updated here; the getter reads the stored
				// field when it builds one later.
				if (topLayouter != null && topLayouter is IncrementalHierarchicLayouter)
				{
					((IncrementalHierarchicLayouter)topLayouter).NodeLayoutDescriptor.LayerAlignment = layerAlignment;
				}
				alignment = value;
			}
		}
		
		/// <summary>
		/// Accepts the graph only when the type provider exists and the kinds alternate: a family
		/// has at most two predecessors and none is a family, while an individual's predecessors
		/// are all families. An edge from one individual to another, for example, makes this return
		/// false.
		/// </summary>
		public override bool CanLayout(LayoutGraph graph)
		{
			IDataMapReader type = graph.GetDataProvider(DpKeyFamilyType);
			if (type == null)
			{
				return false;
			}
			for (INodeCursor nodes = graph.Nodes(); nodes.Ok; nodes.Next())
			{
				Node node = nodes.Node;
				INodeCursor predecessors = node.Predecessors();
				if (TypeFamily.Equals(type.Get(node)))
				{
					if (predecessors.Size > 2)
					{
						return false;
					}
					for (; predecessors.Ok; predecessors.Next())
					{
						if (TypeFamily.Equals(type.Get(predecessors.Node)))
						{
							return false;
						}
					}
				}
				else
				{
					for (; predecessors.Ok; predecessors.Next())
					{
						if (!TypeFamily.Equals(type.Get(predecessors.Node)))
						{
							return false;
						}
					}
				}
			}
			return true;
		}
		
		public virtual SexOrdering SortFamilyMembers
		{
			get
			{
				return (SexOrdering) this.sortFamilyMembers;
			}
			
			set
			{
				this.sortFamilyMembers = (int) value;
			}
		}
		
		private void CountChildren(LayoutGraph graph)
		{
			// A hashed map rather than a graph map, so Cleanup has nothing to dispose for it;
			// without the type provider it stays empty.
			this.childCounts = Maps.CreateHashedNodeMap();
			IDataMapReader type = graph.GetDataProvider(DpKeyFamilyType);
			if (type != null)
			{
				for (INodeCursor nodes = graph.Nodes(); nodes.Ok; nodes.Next())
				{
					Node node = nodes.Node;
					if (TypeFamily.Equals(type.Get(node)))
					{
						this.childCounts.SetInt(node, node.OutDegree);
					}
				}
			}
		}
		
		/// <summary>
		/// Runs the whole layout: the caller's grouping is moved into local maps, family groups are
		/// built and merged with it, the layout runs, and the finally block removes everything
		/// added even when the layout throws.
		/// </summary>
		public override void LayoutFamilyGroups(LayoutGraph graph)
		{
			if (graph.GetDataProvider(DpKeyFamilyType) == null)
			{
				throw new InvalidOperationException("DataProvider " + DpKeyFamilyType + " is not registered to the graph.");
			}
			// Hides the caller's group nodes and, later, helper groups, so PrepareGraph does not
			// collect them into family components.
			GraphHider groupHider = new GraphHider(graph);
			IDataMapReader groupDp = graph.GetDataProvider(GroupingKeys.GroupDpKey);
			IDataMapReader parentIdDp = graph.GetDataProvider(GroupingKeys.ParentNodeIdDpKey);
			IDataMapReader nodeIdDp = graph.GetDataProvider(GroupingKeys.NodeIdDpKey);
			IDataMapReader insetsDp = graph.GetDataProvider(GroupingKeys.GroupNodeInsetsDpKey);
			// Hides edges whose two ends differ in group flag, such as an edge from a caller group
			// node to a person; these are routed at the end by ChannelPathFinder.
			GraphHider edgeHider = new GraphHider(graph);
			IEdgeMap groupEdges = null;
			INodeMap groupFlagMap = Maps.CreateHashedNodeMap();
			INodeMap parentIdMap = Maps.CreateHashedNodeMap();
			INodeMap nodeIdMap = Maps.CreateHashedNodeMap();
			INodeMap insetsMap = Maps.CreateHashedNodeMap();
			DataProvider idToNode = Maps.CreateHashMap();
			NodeList helperGroups = null;
			// Must run before GenealogyCoreLayouter is constructed below, since its comparer takes
			// childCounts at construction.
			this.CountChildren(graph);
			if (groupDp != null)
			{
				groupEdges = graph.CreateEdgeMap();
				bool hasGroupEdges = false;
				for (IEdgeCursor edges = graph.Edges(); edges.Ok; edges.Next())
				{
					Edge edge = edges.Edge;
					if (groupDp.GetBool(edge.Source) == groupDp.GetBool(edge.Target))
					{
						groupEdges.SetBool(edge, false);
					}
					else
					{
						groupEdges.SetBool(edge, true);
						edgeHider.Hide(edge);
						hasGroupEdges = true;
					}
				}
				// With no such edge the map is disposed at once and the final routing step is
				// skipped.
				if (!hasGroupEdges)
				{
					graph.DisposeEdgeMap(groupEdges);
					groupEdges = null;
				}
				for (INodeCursor nodes = graph.Nodes(); nodes.Ok; nodes.Next())
				{
					Node node = nodes.Node;
					if (groupDp.GetBool(node))
					{
						// idToNode maps each caller group id to its group node, so a parent id can
						// be walked upwards through the caller's hierarchy.
						idToNode.Set(nodeIdDp.Get(node), node);
						groupHider.Hide(node);
						groupFlagMap.SetBool(node, true);
						parentIdMap.Set(node, parentIdDp.Get(node));
						nodeIdMap.Set(node, nodeIdDp.Get(node));
						insetsMap.Set(node, insetsDp.Get(node));
					}
				}
				// The caller's providers are removed so PrepareGraph can register the family
				// grouping under the same keys; the saved readers are still queried below and
				// restored at the end.
				graph.RemoveDataProvider(groupDp);
				if (parentIdDp != null)
				{
					graph.RemoveDataProvider(parentIdDp);
				}
				if (nodeIdDp != null)
				{
					graph.RemoveDataProvider(nodeIdDp);
				}
				if (insetsDp != null)
				{
					graph.RemoveDataProvider(insetsDp);
				}
			}
			GenealogyCoreLayouter coreLayouter = new GenealogyCoreLayouter(this);
			// PrepareGraph throws from CollectFromFamily or CollectFromIndividual on a malformed
			// graph; the catch removes what was registered, restores the caller's providers and
			// shows the hidden groups and edges before rethrowing.
			try
			{
				this.PrepareGraph(graph, coreLayouter);
			}
			catch
			{
				RestoreInputGrouping(graph, groupDp, parentIdDp, nodeIdDp, insetsDp);
				groupHider.UnhideAll();
				edgeHider.UnhideAll();
				if (groupEdges != null)
				{
					graph.DisposeEdgeMap(groupEdges);
				}
				throw;
			}
			if (groupDp != null)
			{
				// The hierarchy is read from the providers CreateGroups just registered, so its
				// group nodes are the temporary family groups.
				GroupHierarchy hierarchy = new GroupHierarchy(graph);
				for (INodeCursor nodes = graph.Nodes(); nodes.Ok; nodes.Next())
				{
					Node node = nodes.Node;
					if (!hierarchy.IsGroupNode(node))
					{
						// Individuals and families copy their caller ids and parent ids into the
						// merged maps with a false group flag.
						groupFlagMap.SetBool(node, false);
						parentIdMap.Set(node, parentIdDp.Get(node));
						nodeIdMap.Set(node, nodeIdDp.Get(node));
						continue;
					}
					// members keeps, per distinct caller parent id, the first child of the family
					// group that has it, comparing ids with the == operator; children without a
					// caller parent are skipped.
					ObjectList members = new ObjectList();
					groupFlagMap.SetBool(node, false);
					IIterator children = hierarchy.GetChildren(node).Iterator();
					while (children.HasNext)
					{
						Node child = (Node) children.Next();
						object parentId = parentIdDp.Get(child);
						if (parentId == null)
						{
							continue;
						}
						for (int i = 0; i < members.Count; i++)
						{
							if (parentId == parentIdDp.Get(members.Get(i)))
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
					// No child lies in a caller group, so the family group takes the first child's
					// parent id, null here, and that child's id.
					if (members.Count == 0)
					{
						Node first = hierarchy.GetChildren(node).FirstNode();
						parentIdMap.Set(node, parentIdDp.Get(first));
						nodeIdMap.Set(node, nodeIdDp.Get(first));
						continue;
					}
					parentIdMap.Set(node, parentIdDp.Get(members.Get(0)));
					nodeIdMap.Set(node, nodeIdDp.Get(members.Get(0)));
					// All children share one caller group, so the family group is placed directly
					// in it.
					if (members.Count <= 1)
					{
						continue;
					}
					// Drops member j when its caller group is the parent of member i's caller
					// group, keeping the deeper one; members in G1 and G2, with G2 inside G1,
					// leave only the member in G2.
					for (int i = 0; i < members.Count; i++)
					{
						Node group = (Node) idToNode.Get(parentIdDp.Get(members.Get(i)));
						for (int j = 0; j < members.Count; j++)
						{
							Node other = (Node) idToNode.Get(parentIdDp.Get(members.Get(j)));
							if (nodeIdDp.Get(other).Equals(parentIdDp.Get(group)))
							{
								members.Remove(j);
							}
						}
					}
					parentIdMap.Set(node, parentIdDp.Get(members.Get(0)));
					nodeIdMap.Set(node, nodeIdDp.Get(members.Get(0)));
					// A single remaining member is enough: its group is the parent just set.
					if (members.Count == 1)
					{
						continue;
					}
					// Members still in separate caller groups get a helper group that holds the
					// diverging branches under their nearest shared parent; its id is ngi plus the
					// new node's index.
					if (helperGroups == null)
					{
						helperGroups = new NodeList();
					}
					Node helperGroup = graph.CreateNode();
					string helperId = "ngi" + helperGroup.Index;
					helperGroups.Add(helperGroup);
					groupFlagMap.SetBool(helperGroup, true);
					nodeIdMap.Set(helperGroup, helperId);
					// For each further member both parent chains are walked up until they reach
					// the same parent; entries 0 to index-1 become the ancestor reached on the
					// first chain and entry index the one on the second. With member 0 in G3 and
					// member 1 in G2, both inside G1, the entries become G3 and G2.
					for (int index = 1; index < members.Count; index++)
					{
						Node current = (Node) members.Get(0);
						bool found = false;
						while (current != null)
						{
							Node currentParent = (Node) idToNode.Get(parentIdDp.Get(current));
							Node other = (Node) members.Get(index);
							while (other != null)
							{
								Node otherParent = (Node) idToNode.Get(parentIdDp.Get(other));
								if (otherParent == currentParent)
								{
									if (members.Get(0) != current)
									{
										for (int i = 0; i < index; i++)
										{
											members.Set(i, current);
										}
									}
									members.Set(index, other);
									found = true;
									break;
								}
								other = otherParent;
							}
							if (found)
							{
								break;
							}
							for (int i = 0; i < index; i++)
							{
								members.Set(i, current);
							}
							current = currentParent;
						}
					}
					// Each branch now hangs from the helper, and the helper takes the parent of
					// the first branch.
					for (int i = 0; i < members.Count; i++)
					{
						parentIdMap.Set(members.Get(i), helperId);
					}
					parentIdMap.Set(helperGroup, parentIdDp.Get(members.Get(0)));
					// Hidden like the caller's groups, so it takes part only while
					// FamilyGroupingStage has them shown.
					groupHider.Hide(helperGroup);
				}
				hierarchy.Dispose();
			}
			// Stage chain, outermost first: GroupedFamilyLayouter, GroupLayouter, LayouterWrapper,
			// FamilyGroupingStage, EdgeOffsetStage, then the top layouter.
			EdgeOffsetStage offsetStage = new EdgeOffsetStage(this, TopLayouter);
			AbstractCoreLayouter groupingStage = new FamilyGroupingStage(groupHider, groupDp, groupFlagMap, parentIdMap, nodeIdMap, insetsMap, offsetStage);
			LayouterWrapper wrapper = new LayouterWrapper();
			wrapper.CoreLayouter = groupingStage;
			GroupLayouter groupLayouter = new GroupLayouter((ILayouter) wrapper);
			// The sketch is considered exactly when the hierarchic path is active, matching the
			// incremental second pass in GroupedFamilyLayouter.
			groupLayouter.ConsiderSketch = this.IsHierarchicLayoutUsed();
			try
			{
				new GroupedFamilyLayouter(this, groupLayouter, coreLayouter, offsetStage).ApplyLayout(graph);
			}
			finally
			{
				// The hidden groups must be shown before helperGroups is removed, and the
				// providers are put back after Cleanup has disposed this run's maps.
				groupHider.UnhideAll();
				graph.RemoveDataProvider(GroupingKeys.GroupDpKey);
				graph.RemoveDataProvider(GroupingKeys.ParentNodeIdDpKey);
				graph.RemoveDataProvider(GroupingKeys.NodeIdDpKey);
				graph.RemoveDataProvider(GroupingKeys.GroupNodeInsetsDpKey);
				// Helper groups were created on the graph here, so they are removed here; family
				// group nodes are removed by Cleanup.
				if (helperGroups != null)
				{
					for (int i = 0; i < helperGroups.Count; i++)
					{
						graph.RemoveNode((Node) helperGroups.Get(i));
					}
					helperGroups = null;
				}
				RestoreInputGrouping(graph, groupDp, parentIdDp, nodeIdDp, insetsDp);
				edgeHider.UnhideAll();
			}
			if (groupEdges != null)
			{
				// Registered as the affected-edges map, so the router is pointed at the edges
				// flagged true, which were shown again above.
				graph.AddDataProvider(ChannelEdgeRouter.AffectedEdgesDpKey, groupEdges);
				ChannelPathFinder router = new ChannelPathFinder();
				router.AffectedEdgesDpKey = ChannelEdgeRouter.AffectedEdgesDpKey;
				try
				{
					router.ApplyLayout(graph);
				}
				finally
				{
					graph.RemoveDataProvider(ChannelEdgeRouter.AffectedEdgesDpKey);
					graph.DisposeEdgeMap(groupEdges);
				}
			}
		}
		
		/// <summary>
		/// Every family-to-child edge gets an end at the family's bottom centre and the child's top
		/// centre with strong South and North constraints, children may get sequence constraints,
		/// and edges get source and target group ids.
		/// </summary>
		private void PrepareGraph(LayoutGraph graph, ILayouter coreLayouter)
		{
			IDataMapReader type = graph.GetDataProvider(DpKeyFamilyType);
			sourceGroupIds = graph.CreateEdgeMap();
			targetGroupIds = graph.CreateEdgeMap();
			sourcePortConstraints = graph.CreateEdgeMap();
			targetPortConstraints = graph.CreateEdgeMap();
			// This reads the getter, so a top layouter that has never been built is created here.
			if (this.TopLayouter is IncrementalHierarchicLayouter && this.sortFamilyMembers != 0)
			{
				// Sequence constraints exist only with ordering on, which in turn rules out the
				// hierarchic two-pass path.
				this.sequenceConstraints = ((IncrementalHierarchicLayouter) this.TopLayouter).CreateSequenceConstraints(graph);
			}
			// Runs after the four edge maps exist because SplitComponent writes port constraints
			// into them.
			this.CreateGroups(graph, coreLayouter);
			for (INodeCursor nodes = graph.Nodes(); nodes.Ok; nodes.Next())
			{
				Node family = nodes.Node;
				if (!TypeFamily.Equals(graph.GetDataProvider(DpKeyFamilyType).Get(family)))
				{
					continue;
				}
				Node firstChild = null;
				for (IEdgeCursor edges = family.OutEdges(); edges.Ok; edges.Next())
				{
					Node child = edges.Edge.Target;
					if (firstChild == null)
					{
						firstChild = child;
					}
					graph.SetSourcePointRel(edges.Edge, new Point2D(0, graph.GetNodeLayout(edges.Edge.Source).Height / 2));
					graph.SetTargetPointRel(edges.Edge, new Point2D(0, -graph.GetNodeLayout(edges.Edge.Target).Height / 2));
					this.sourcePortConstraints.Set(edges.Edge, PortConstraint.Create(PortSide.South, true));
					this.targetPortConstraints.Set(edges.Edge, PortConstraint.Create(PortSide.North, true));
					// The first child is the reference; each later child is placed relative to it.
					if (this.sequenceConstraints == null || firstChild == child)
					{
						continue;
					}
					// Children whose male test matches the mode go through PlaceNodeBeforeNode,
					// the rest through PlaceNodeAfterNode; with mode 3 or 4 a male child takes the
					// first call, with other modes a child not typed male does.
					bool maleOrdering = this.sortFamilyMembers == 4 || this.sortFamilyMembers == 3;
					if (maleOrdering == TypeMale.Equals(type.Get(child)))
					{
						this.sequenceConstraints.PlaceNodeBeforeNode(firstChild, child);
					}
					else
					{
						this.sequenceConstraints.PlaceNodeAfterNode(firstChild, child);
					}
				}
				ObjectList targetGroups = new ObjectList();
				// All out-edges of one family share the source group CG plus its index, such as
				// CG12; a child inside a temporary group takes the target group only on the first
				// edge into that group, while children outside any group take it on each edge.
				string groupId = "CG" + family.Index;
				for (IEdgeCursor edges = family.OutEdges(); edges.Ok; edges.Next())
				{
					Edge edge = edges.Edge;
					sourceGroupIds.Set(edge, groupId);
					object parentId = parentNodeIds.Get(edge.Target);
					if (parentId != null && targetGroups.IndexOf(parentId) != -1)
					{
						continue;
					}
					targetGroupIds.Set(edge, groupId);
					if (parentId != null)
					{
						targetGroups.Add(parentId);
					}
				}
			}
			graph.AddDataProvider(PortAndGroupDataKeys.SourceGroupIdDpKey, sourceGroupIds);
			graph.AddDataProvider(PortAndGroupDataKeys.TargetGroupIdDpKey, targetGroupIds);
			graph.AddDataProvider(PortAndGroupDataKeys.SourcePortConstraintDpKey, this.sourcePortConstraints);
			graph.AddDataProvider(PortAndGroupDataKeys.TargetPortConstraintDpKey, this.targetPortConstraints);
		}
		
		/// <summary>
		/// Starting from each unvisited node, follows individuals to their families and families to
		/// their parents, never families to their children, so one component is a set of partners
		/// with their shared families. SplitComponent then cuts out children found in their
		/// parents' component, and each part with at least two nodes becomes a temporary group.
		/// </summary>
		private void CreateGroups(LayoutGraph graph, ILayouter coreLayouter)
		{
			this.visited = new bool[graph.NodeCount];
			this.groups = new ObjectList();
			ObjectList groupIds = new ObjectList();
			this.groupNodes = new NodeList();
			this.nodeIds = graph.CreateNodeMap();
			this.parentNodeIds = graph.CreateNodeMap();
			this.groupFlags = graph.CreateNodeMap();
			this.layouters = graph.CreateNodeMap();
			this.groupInsets = graph.CreateNodeMap();
			for (INodeCursor nodes = graph.Nodes(); nodes.Ok; nodes.Next())
			{
				NodeList component = new NodeList();
				Node node = nodes.Node;
				// Every node gets an id such as n7, so the parent ids of group members can be
				// resolved.
				this.nodeIds.Set(node, "n" + node.Index);
				if (TypeFamily.Equals(graph.GetDataProvider(DpKeyFamilyType).Get(node)))
				{
					this.CollectFromFamily(node, component);
				}
				else
				{
					this.CollectFromIndividual(node, component);
				}
				ObjectList components = new ObjectList();
				components.Add(component);
				this.SplitComponent(component, components);
				for (int index = 0; index < components.Count; index++)
				{
					component = (NodeList) components.Get(index);
					// Empty components, from nodes already visited, and single nodes get no group.
					if (component.Count <= 1)
					{
						continue;
					}
					// The id lists member indices, so members 3 and 8 give GN3/8/; visited keeps
					// components disjoint, so ids do not repeat.
					StringBuilder stringBuilder = new StringBuilder("GN");
					for (int i = 0; i < component.Count; i++)
					{
						stringBuilder.Append(Convert.ToString(((Node) component.Get(i)).Index));
						stringBuilder.Append('/');
					}
					groupIds.Add(stringBuilder.ToString());
					this.groups.Add(component);
				}
			}
			for (int index = 0; index < this.groups.Count; index++)
			{
				// One Insets instance is shared by the group node and all its members;
				// GenealogyCoreLayouter later replaces a member's entry with a new instance.
				Insets insets = new Insets(0, 0, 0, 0);
				Node groupNode = graph.CreateNode();
				NodeList members = (NodeList) this.groups.Get(index);
				this.groupNodes.Add(groupNode);
				for (int i = 0; i < members.Count; i++)
				{
					Node member = (Node) members.Get(i);
					this.parentNodeIds.Set(member, groupIds.Get(index));
					this.layouters.Set(member, coreLayouter);
					this.groupInsets.Set(member, insets);
				}
				this.groupInsets.Set(groupNode, insets);
				this.groupFlags.SetBool(groupNode, true);
				this.nodeIds.Set(groupNode, groupIds.Get(index));
			}
			graph.AddDataProvider(GroupingKeys.NodeIdDpKey, this.nodeIds);
			graph.AddDataProvider(GroupingKeys.ParentNodeIdDpKey, this.parentNodeIds);
			graph.AddDataProvider(GroupingKeys.GroupDpKey, this.groupFlags);
			graph.AddDataProvider(GroupingKeys.GroupNodeInsetsDpKey, this.groupInsets);
			graph.AddDataProvider(LayouterWrapper.LayouterDpKey, this.layouters);
		}
		
		/// <summary>
		/// Adds an unvisited family and then each of its parents; the third parent is collected
		/// before the count check throws, and a parent that is itself a family throws in
		/// CollectFromIndividual.
		/// </summary>
		private void CollectFromFamily(Node family, NodeList component)
		{
			if (!TypeFamily.Equals(family.Graph.GetDataProvider(DpKeyFamilyType).Get(family)))
			{
				throw new zaldaNia.jalsaTro.Algorithms.fmlhbenrcqihfphlpmianatajbmhje("Direct link between two individuals");
			}
			if (visited[family.Index])
			{
				return;
			}
			component.Add(family);
			visited[family.Index] = true;
			int count = 0;
			for (INodeCursor parents = family.Predecessors(); parents.Ok; parents.Next())
			{
				this.CollectFromIndividual(parents.Node, component);
				if (++count > 2)
				{
					throw new zaldaNia.jalsaTro.Algorithms.fmlhbenrcqihfphlpmianatajbmhje("Family node has more than two parent nodes");
				}
			}
		}
		
		/// <summary>
		/// Adds an unvisited individual and recurses into each family it is a parent of; being
		/// handed a family node means two families are linked directly, which throws.
		/// </summary>
		private void CollectFromIndividual(Node individual, NodeList component)
		{
			if (TypeFamily.Equals(individual.Graph.GetDataProvider(DpKeyFamilyType).Get(individual)))
			{
				throw new zaldaNia.jalsaTro.Algorithms.fmlhbenrcqihfphlpmianatajbmhje("Direct link between two family nodes");
			}
			if (visited[individual.Index])
			{
				return;
			}
			component.Add(individual);
			visited[individual.Index] = true;
			for (INodeCursor families = individual.Successors(); families.Ok; families.Next())
			{
				this.CollectFromFamily(families.Node, component);
			}
		}
		
		/// <summary>
		/// Finds the first family whose child is also in the component, moves that child, its
		/// families and the partners connected only through them into a new list, loosens the ports
		/// on the family still tying the child back, then splits both parts again and appends the
		/// new one.
		/// </summary>
		private void SplitComponent(NodeList component, ObjectList components)
		{
			int familyIndex;
			int childIndex = -1;
			for (familyIndex = 0; familyIndex < component.Count; familyIndex++)
			{
				Node node = (Node) component.Get(familyIndex);
				if (!TypeFamily.Equals(node.Graph.GetDataProvider(DpKeyFamilyType).Get(node)))
				{
					continue;
				}
				for (INodeCursor children = node.Successors(); children.Ok; children.Next())
				{
					childIndex = component.IndexOf(children.Node);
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
			if (childIndex == -1)
			{
				return;
			}
			NodeList split = new NodeList();
			Node family = (Node) component.Get(familyIndex);
			Node child = (Node) component.Get(childIndex);
			Node childFamily = null;
			component.Remove(child);
			split.Add(child);
			for (INodeCursor childFamilies = child.Successors(); childFamilies.Ok; childFamilies.Next())
			{
				Node current = childFamilies.Node;
				component.Remove(current);
				split.Add(current);
				for (INodeCursor partners = current.Predecessors(); partners.Ok; partners.Next())
				{
					Node partner = partners.Node;
					if (partner == child)
					{
						continue;
					}
					// A partner who still reaches the parent family stays in the original
					// component, and this family becomes childFamily, whose edges now run between
					// the two parts; a detached partner moves with everything MoveConnected finds.
					if (!this.IsDetached(current, partner, family, child))
					{
						childFamily = current;
					}
					else
					{
						this.MoveConnected(current, component, split);
					}
				}
			}
			// Edges into childFamily from its other parents join nodes of two groups, so their
			// ends go to the node centres with strong Any-side constraints.
			for (IEdgeCursor edges = childFamily.InEdges(); edges.Ok; edges.Next())
			{
				if (edges.Edge.Source == child)
				{
					continue;
				}
				LayoutGraph graph = (LayoutGraph) child.Graph;
				graph.SetSourcePointRel(edges.Edge, new Point2D(0, 0));
				graph.SetTargetPointRel(edges.Edge, new Point2D(0, 0));
				this.sourcePortConstraints.Set(edges.Edge, PortConstraint.Create(PortSide.Any, true));
				this.targetPortConstraints.Set(edges.Edge, PortConstraint.Create(PortSide.Any, true));
			}
			// Both parts may still hold a child of one of their families, so each is split again
			// before the cut-out part is added; the original list is already in components.
			this.SplitComponent(component, components);
			this.SplitComponent(split, components);
			components.Add(split);
		}
		
		/// <summary>
		/// Looks at the partner's other families and, through their other parents, recursively at
		/// theirs: reaching excludedFamily gives false, meeting child as another parent returns
		/// true at once, and a partner with no other families is detached.
		/// </summary>
		private bool IsDetached(Node family, Node partner, Node excludedFamily, Node child)
		{
			for (INodeCursor families = partner.Successors(); families.Ok; families.Next())
			{
				Node other = families.Node;
				if (other == family)
				{
					continue;
				}
				if (other == excludedFamily)
				{
					return false;
				}
				for (INodeCursor parents = other.Predecessors(); parents.Ok; parents.Next())
				{
					Node parent = parents.Node;
					if (parent == partner)
					{
						continue;
					}
					if (parent == child)
					{
						return true;
					}
					if (!this.IsDetached(other, parent, excludedFamily, child))
					{
						return false;
					}
				}
			}
			return true;
		}
		
		/// <summary>
		/// Moves every parent of family still in from, with that parent's other families still in
		/// from, recursing through those families; each node leaves from before the recursion, so
		/// none is moved twice.
		/// </summary>
		private void MoveConnected(Node family, NodeList from, NodeList to)
		{
			for (INodeCursor parents = family.Predecessors(); parents.Ok; parents.Next())
			{
				Node parent = parents.Node;
				if (from.IndexOf(parent) < 0)
				{
					continue;
				}
				from.Remove(parent);
				to.Add(parent);
				for (INodeCursor families = parent.Successors(); families.Ok; families.Next())
				{
					Node other = families.Node;
					if (from.IndexOf(other) > -1)
					{
						from.Remove(other);
						to.Add(other);
						this.MoveConnected(other, from, to);
					}
				}
			}
		}
		
		// Disposes this run's maps and registers the caller's grouping providers again.
		private void RestoreInputGrouping(LayoutGraph graph, IDataMapReader groupDp, IDataMapReader parentIdDp, IDataMapReader nodeIdDp, IDataMapReader insetsDp)
		{
			// Cleanup removes the same GroupingKeys keys, so it has to run before the caller's
			// readers are added or they would be removed again.
			this.Cleanup(graph);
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
		/// Unregisters and disposes each map this run created, resets its field to null, removes
		/// the temporary family group nodes and disposes the sequence constraints; each null check
		/// skips a map that was not created.
		/// </summary>
		private void Cleanup(LayoutGraph graph)
		{
			if (sourceGroupIds != null)
			{
				graph.RemoveDataProvider(PortAndGroupDataKeys.SourceGroupIdDpKey);
				graph.DisposeEdgeMap(sourceGroupIds);
				sourceGroupIds = null;
			}
			if (targetGroupIds != null)
			{
				graph.RemoveDataProvider(PortAndGroupDataKeys.TargetGroupIdDpKey);
				graph.DisposeEdgeMap(targetGroupIds);
				targetGroupIds = null;
			}
			if (sourcePortConstraints != null)
			{
				graph.RemoveDataProvider(PortAndGroupDataKeys.SourcePortConstraintDpKey);
				graph.DisposeEdgeMap(sourcePortConstraints);
				sourcePortConstraints = null;
			}
			if (targetPortConstraints != null)
			{
				graph.RemoveDataProvider(PortAndGroupDataKeys.TargetPortConstraintDpKey);
				graph.DisposeEdgeMap(targetPortConstraints);
				targetPortConstraints = null;
			}
			if (groupInsets != null)
			{
				graph.RemoveDataProvider(GroupingKeys.GroupNodeInsetsDpKey);
				graph.DisposeNodeMap(groupInsets);
				groupInsets = null;
			}
			if (layouters != null)
			{
				graph.RemoveDataProvider(LayouterWrapper.LayouterDpKey);
				graph.DisposeNodeMap(layouters);
				layouters = null;
			}
			if (nodeIds != null)
			{
				graph.RemoveDataProvider(GroupingKeys.NodeIdDpKey);
				graph.DisposeNodeMap(nodeIds);
				nodeIds = null;
			}
			if (parentNodeIds != null)
			{
				graph.RemoveDataProvider(GroupingKeys.ParentNodeIdDpKey);
				graph.DisposeNodeMap(parentNodeIds);
				parentNodeIds = null;
			}
			if (groupFlags != null)
			{
				graph.RemoveDataProvider(GroupingKeys.GroupDpKey);
				graph.DisposeNodeMap(groupFlags);
				groupFlags = null;
			}
			if (groups != null)
			{
				for (int index = 0; index < groupNodes.Count; index++)
				{
					graph.RemoveNode((Node) groupNodes.Get(index));
				}
			}
			if (sequenceConstraints != null)
			{
				sequenceConstraints.Dispose();
				sequenceConstraints = null;
			}
		}
		
		/// <summary>
		/// Runs the top layouter and, on the hierarchic path, records each edge's relative source
		/// point afterwards; GroupedFamilyLayouter reads these through GetEdgeOffset to compare
		/// where the edges to two siblings leave their parents' family.
		/// </summary>
		internal class EdgeOffsetStage : AbstractCoreLayouter
		{
			private IEdgeMap sourcePoints;
			
			private readonly FamilyTreeLayouter owner;
			
			public EdgeOffsetStage(FamilyTreeLayouter owner, ILayouter coreLayouter) : base(coreLayouter)
			{
				this.owner = owner;
				sourcePoints = Maps.CreateHashedEdgeMap();
			}
			
			public override bool AcceptsGraph(LayoutGraph graph)
			{
				return true;
			}
			
			public virtual Point2D GetEdgeOffset(Edge edge)
			{
				return (Point2D) sourcePoints.Get(edge);
			}
			
			public override void ApplyLayout(LayoutGraph graph)
			{
				CoreLayouter.ApplyLayout(graph);
				if (owner.IsHierarchicLayoutUsed())
				{
					// Visiting the in-edges of every node covers each edge once.
					for (INodeCursor nodeCursor = graph.Nodes(); nodeCursor.Ok; nodeCursor.Next())
					{
						Node node = nodeCursor.Node;
						for (IEdgeCursor edgeCursor = node.InEdges(); edgeCursor.Ok; edgeCursor.Next())
						{
							Edge edge = edgeCursor.Edge;
							sourcePoints.Set(edge, graph.GetSourcePointRel(edge));
						}
					}
				}
			}
		}
		
		/// <summary>
		/// On the hierarchic path it frees the top port of children in simple family groups, runs a
		/// first pass, mirrors groups whose children came out crossed, restores the ports and runs
		/// a second, incremental pass in which GenealogyCoreLayouter keeps the current x order.
		/// </summary>
		internal class GroupedFamilyLayouter : AbstractCoreLayouter
		{
			private FamilyTreeLayouter.GenealogyCoreLayouter genealogyLayouter;
			
			private FamilyTreeLayouter.EdgeOffsetStage offsetStage;
			
			private readonly FamilyTreeLayouter owner;
			
			internal GroupedFamilyLayouter(FamilyTreeLayouter owner, ILayouter coreLayouter, FamilyTreeLayouter.GenealogyCoreLayouter genealogyLayouter, FamilyTreeLayouter.EdgeOffsetStage offsetStage) : base(coreLayouter)
			{
				this.owner = owner;
				this.genealogyLayouter = genealogyLayouter;
				this.offsetStage = offsetStage;
			}
			
			public override bool AcceptsGraph(LayoutGraph graph)
			{
				return CoreLayouter.AcceptsGraph(graph);
			}
			
			/// <summary>
			/// Simple means the group's individuals have exactly two in-edges together and at most
			/// one of its families has children; a couple who are each a child of another family
			/// and share one family with children qualifies.
			/// </summary>
			private bool IsSimpleFamily(NodeList members, IDataMapReader type)
			{
				int inDegrees = 0;
				int familiesWithChildren = 0;
				for (INodeCursor nodeCursor = members.Nodes(); nodeCursor.Ok; nodeCursor.Next())
				{
					Node node = nodeCursor.Node;
					if (!FamilyTreeLayouter.TypeFamily.Equals(type.Get(node)))
					{
						inDegrees += node.InDegree;
					}
					else if (node.OutDegree > 0)
					{
						familiesWithChildren++;
					}
				}
				if (familiesWithChildren > 1)
				{
					return false;
				}
				return inDegrees == 2;
			}
			
			private void MarkSimpleFamilies(GroupHierarchy hierarchy, LayoutGraph graph, INodeMap marks)
			{
				IDataMapReader type = graph.GetDataProvider(FamilyTreeLayouter.DpKeyFamilyType);
				for (INodeCursor nodeCursor = this.owner.groupNodes.Nodes(); nodeCursor.Ok; nodeCursor.Next())
				{
					Node groupNode = nodeCursor.Node;
					NodeList members = hierarchy.GetChildren(groupNode);
					if (!IsSimpleFamily(members, type))
					{
						continue;
					}
					marks.SetBool(groupNode, true);
					for (INodeCursor memberCursor = members.Nodes(); memberCursor.Ok; memberCursor.Next())
					{
						Node member = memberCursor.Node;
						if (FamilyTreeLayouter.TypeFamily.Equals(type.Get(member)))
						{
							continue;
						}
						for (IEdgeCursor edgeCursor = member.InEdges(); edgeCursor.Ok; edgeCursor.Next())
						{
							// Setting null leaves the edge from the parents' family without a
							// target constraint for the first pass.
							owner.targetPortConstraints.Set(edgeCursor.Edge, null);
						}
					}
				}
			}
			
			private void MirrorCrossedGroups(LayoutGraph graph, GroupHierarchy hierarchy, IDataMapReader marks, FamilyTreeLayouter.EdgeOffsetStage offsets)
			{
				IDataMapReader type = graph.GetDataProvider(FamilyTreeLayouter.DpKeyFamilyType);
				for (INodeCursor nodeCursor = this.owner.groupNodes.Nodes(); nodeCursor.Ok; nodeCursor.Next())
				{
					Node groupNode = nodeCursor.Node;
					if (!marks.GetBool(groupNode))
					{
						continue;
					}
					NodeList members = hierarchy.GetChildren(groupNode);
					Node first = null;
					Node second = null;
					for (INodeCursor memberCursor = members.Nodes(); memberCursor.Ok; memberCursor.Next())
					{
						Node member = memberCursor.Node;
						if (FamilyTreeLayouter.TypeFamily.Equals(type.Get(member)) || member.InDegree <= 0)
						{
							continue;
						}
						if (first != null)
						{
							second = member;
						}
						else
						{
							first = member;
						}
					}
					// Two individuals with parents are needed; with more, first keeps the first
					// found and second the last.
					if (first == null || second == null)
					{
						continue;
					}
					double firstX = graph.GetCenterX(first);
					double secondX = graph.GetCenterX(second);
					double firstOffset = offsets.GetEdgeOffset(first.FirstInEdge).X;
					double secondOffset = offsets.GetEdgeOffset(second.FirstInEdge).X;
					// Crossed means the children's x order disagrees with the order of their
					// recorded source offsets, for example a child at x 100 whose edge leaves at
					// offset 10 and one at x 300 whose edge leaves at offset -10.
					bool crossed = (firstX > secondX && firstOffset < secondOffset) || (firstX < secondX && firstOffset > secondOffset);
					if (!crossed)
					{
						continue;
					}
					RectD rect = graph.GetRectangle(groupNode);
					for (INodeCursor memberCursor = members.Nodes(); memberCursor.Ok; memberCursor.Next())
					{
						Node member = memberCursor.Node;
						// Reflects each member about the group's vertical centre line: with the
						// group at x 100 and width 200, a centre at 130 moves to 270.
						double x = rect.X + rect.Width - (graph.GetCenterX(member) - rect.X);
						graph.SetCenter(member, x, graph.GetCenterY(member));
					}
				}
			}
			
			/// <summary>
			/// Puts back the top-centre end and strong North constraint that MarkSimpleFamilies
			/// cleared, so the second pass sees the ports set in PrepareGraph.
			/// </summary>
			private void RestoreTargetPorts(LayoutGraph graph, GroupHierarchy hierarchy, IDataMapReader marks)
			{
				IDataMapReader type = graph.GetDataProvider(FamilyTreeLayouter.DpKeyFamilyType);
				for (INodeCursor nodeCursor = this.owner.groupNodes.Nodes(); nodeCursor.Ok; nodeCursor.Next())
				{
					Node groupNode = nodeCursor.Node;
					if (!marks.GetBool(groupNode))
					{
						continue;
					}
					NodeList members = hierarchy.GetChildren(groupNode);
					for (INodeCursor memberCursor = members.Nodes(); memberCursor.Ok; memberCursor.Next())
					{
						Node member = memberCursor.Node;
						if (FamilyTreeLayouter.TypeFamily.Equals(type.Get(member)))
						{
							continue;
						}
						for (IEdgeCursor edgeCursor = member.InEdges(); edgeCursor.Ok; edgeCursor.Next())
						{
							Edge edge = edgeCursor.Edge;
							graph.SetTargetPointRel(edge, new Point2D(0, -graph.GetNodeLayout(member).Height / 2));
							owner.targetPortConstraints.Set(edge, PortConstraint.Create(PortSide.North, true));
						}
					}
				}
			}
			
			public override void ApplyLayout(LayoutGraph graph)
			{
				if (!this.owner.IsHierarchicLayoutUsed())
				{
					CoreLayouter.ApplyLayout(graph);
					return;
				}
				GroupHierarchy hierarchy = new GroupHierarchy(graph);
				INodeMap marks = Maps.CreateHashedNodeMap();
				MarkSimpleFamilies(hierarchy, graph, marks);
				// First pass, with the target ports of simple groups left free.
				CoreLayouter.ApplyLayout(graph);
				MirrorCrossedGroups(graph, hierarchy, (IDataMapReader) marks, this.offsetStage);
				RestoreTargetPorts(graph, hierarchy, (IDataMapReader) marks);
				// FamilyGroupingStage removes the insets key after each run, so the owner's
				// insets, possibly changed by GenealogyCoreLayouter, are registered again for the
				// second pass.
				graph.AddDataProvider(GroupingKeys.GroupNodeInsetsDpKey, this.owner.groupInsets);
				ILayouter topCore = this.offsetStage.CoreLayouter;
				if (topCore is IDelegatingLayouter)
				{
					topCore = ((IDelegatingLayouter) topCore).CoreLayouter;
				}
				// The cast holds because IsHierarchicLayoutUsed returned true for this top
				// layouter after the same single unwrapping.
				IncrementalHierarchicLayouter hierarchicLayouter = (IncrementalHierarchicLayouter) topCore;
				hierarchicLayouter.LayoutMode = LayoutMode.Incremental;
				genealogyLayouter.SetIncremental(true);
				CoreLayouter.ApplyLayout(graph);
				hierarchicLayouter.LayoutMode = LayoutMode.FromScratch;
				genealogyLayouter.SetIncremental(false);
				graph.RemoveDataProvider(IncrementalHierarchicLayouter.IncrementalHintsDpKey);
				hierarchy.Dispose();
			}
		}
		
		/// <summary>
		/// Shows the caller's hidden group nodes and helper groups only while the top layouter runs
		/// and, when the caller had grouping, registers the merged maps for that run; afterwards it
		/// hides the same nodes again and removes the grouping keys.
		/// </summary>
		private sealed class FamilyGroupingStage : AbstractCoreLayouter
		{
			private readonly GraphHider hider;
			
			private readonly IDataMapReader groupDp;
			
			private readonly INodeMap groupFlags;
			
			private readonly INodeMap parentIds;
			
			private readonly INodeMap nodeIds;
			
			private readonly INodeMap insets;
			
			public FamilyGroupingStage(GraphHider hider, IDataMapReader groupDp, INodeMap groupFlags, INodeMap parentIds, INodeMap nodeIds, INodeMap insets, FamilyTreeLayouter.EdgeOffsetStage offsetStage) : base((ILayouter) offsetStage)
			{
				this.hider = hider;
				this.groupDp = groupDp;
				this.groupFlags = groupFlags;
				this.parentIds = parentIds;
				this.nodeIds = nodeIds;
				this.insets = insets;
			}
			
			public override bool AcceptsGraph(LayoutGraph graph)
			{
				return true;
			}
			
			public override void ApplyLayout(LayoutGraph graph)
			{
				// The hidden nodes are copied before UnhideAll so exactly these can be hidden
				// again after the core runs.
				NodeList hiddenNodes = new NodeList(hider.HiddenNodes());
				hider.UnhideAll();
				if (groupDp != null)
				{
					graph.AddDataProvider(GroupingKeys.GroupDpKey, groupFlags);
					graph.AddDataProvider(GroupingKeys.ParentNodeIdDpKey, parentIds);
					graph.AddDataProvider(GroupingKeys.NodeIdDpKey, nodeIds);
					graph.AddDataProvider(GroupingKeys.GroupNodeInsetsDpKey, insets);
				}
				DoLayoutCore(graph);
				hider.Hide(hiddenNodes);
				graph.RemoveDataProvider(GroupingKeys.GroupDpKey);
				graph.RemoveDataProvider(GroupingKeys.ParentNodeIdDpKey);
				graph.RemoveDataProvider(GroupingKeys.NodeIdDpKey);
				graph.RemoveDataProvider(GroupingKeys.GroupNodeInsetsDpKey);
			}
		}
		
		/// <summary>
		/// Lays out the members of one temporary family group as a single row of individuals and
		/// families, then drops families whose parents are not close neighbours to levels below the
		/// row, and adjusts the group's insets through the owner's insets map.
		/// </summary>
		internal class GenealogyCoreLayouter : ILayouter
		{
			private bool incremental;
			
			private FamilyTreeLayouter.GenealogyCoreLayouter.TwoKeyComparer comparer;
			
			private INodeMap descendantCounts;
			
			private readonly FamilyTreeLayouter owner;
			
			internal GenealogyCoreLayouter(FamilyTreeLayouter owner)
			{
				this.owner = owner;
				incremental = false;
				this.descendantCounts = Maps.CreateHashedNodeMap();
				// The comparer reads descendantCounts, filled by ArrangeFamilies, and
				// owner.childCounts as it was at construction.
				comparer = new FamilyTreeLayouter.GenealogyCoreLayouter.TwoKeyComparer(this, this.descendantCounts, owner.childCounts);
			}
			
			public virtual bool IsIncremental()
			{
				return incremental;
			}
			
			public virtual void SetIncremental(bool incremental)
			{
				this.incremental = incremental;
			}
			
			public virtual bool AcceptsGraph(LayoutGraph graph)
			{
				return true;
			}
			
			public virtual void ApplyLayout(LayoutGraph graph)
			{
				if (graph.NodeCount == 1)
				{
					return;
				}
				// One individual with one family: the person is centred on x 0 with the family
				// offsetForFamilyNodes below, and the bottom inset becomes minus the family height
				// plus that offset, e.g. -30 for offset 10 and height 20.
				if (graph.NodeCount == 2 && owner.partnerlessBelow)
				{
					Node individual = null;
					Node family = null;
					for (INodeCursor nodes = graph.Nodes(); nodes.Ok; nodes.Next())
					{
						Node node = nodes.Node;
						if (FamilyTreeLayouter.TypeFamily.Equals(graph.GetDataProvider(FamilyTreeLayouter.DpKeyFamilyType).Get(node)))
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
						INodeLayout individualLayout = graph.GetNodeLayout(individual);
						INodeLayout familyLayout = graph.GetNodeLayout(family);
						individualLayout.SetLocation(-individualLayout.Width / 2, 0);
						familyLayout.SetLocation(-familyLayout.Width / 2, individualLayout.Height + owner.offsetForFamilyNodes);
						for (IEdgeCursor edges = family.InEdges(); edges.Ok; edges.Next())
						{
							IEdgeLayout edgeLayout = graph.GetEdgeLayout(edges.Edge);
							edgeLayout.ClearPoints();
							edgeLayout.SourcePoint = new Point2D(0, 0);
							edgeLayout.TargetPoint = new Point2D(0, 0);
						}
						Insets insets = (Insets) owner.groupInsets.Get(individual);
						Insets newInsets = new Insets(insets.top, insets.left, -owner.offsetForFamilyNodes - graph.GetNodeLayout(family).Height, insets.right);
						owner.groupInsets.Set(individual, newInsets);
						return;
					}
				}
				NodeList order = new NodeList();
				// The incremental pass keeps the current x order; otherwise the order grows from
				// the individual with the most families, the first on a tie, through
				// ArrangeFamilies.
				if (incremental)
				{
					order.AddAll(graph.Nodes());
					order.Sort(new FamilyTreeLayouter.GenealogyCoreLayouter.XCoordinateComparer(this, graph));
				}
				else
				{
					NodeList individuals = new NodeList();
					NodeList families = new NodeList();
					for (INodeCursor nodes = graph.Nodes(); nodes.Ok; nodes.Next())
					{
						Node node = nodes.Node;
						if (FamilyTreeLayouter.TypeFamily.Equals(graph.GetDataProvider(FamilyTreeLayouter.DpKeyFamilyType).Get(node)))
						{
							families.Add(node);
						}
						else
						{
							individuals.Add(node);
						}
					}
					Node start = null;
					int maxFamilies = 0;
					for (int i = 0; i < individuals.Count; i++)
					{
						Node individual = (Node) individuals.Get(i);
						if (individual.Successors().Size > maxFamilies)
						{
							maxFamilies = individual.Successors().Size;
							start = individual;
						}
					}
					individuals.Remove(start);
					order.Add(start);
					this.ArrangeFamilies(individuals, families, order, start);
				}
				NodeList familyNodes = new NodeList();
				NodeList individualNodes = new NodeList();
				ObjectList familyPositions = new ObjectList();
				// x is an int, so each advance is truncated, e.g. an individual 45.6 wide advances
				// a whole x by 45.
				int x = 0;
				double maxHeight = 0;
				double minHeight = double.MaxValue;
				for (int i = 0; i < order.Count; i++)
				{
					Node node = (Node) order.Get(i);
					INodeLayout layout = graph.GetNodeLayout(node);
					if (FamilyTreeLayouter.TypeFamily.Equals(graph.GetDataProvider(FamilyTreeLayouter.DpKeyFamilyType).Get(node)))
					{
						familyNodes.Add(node);
						familyPositions.Add(i);
						// With spacing 30, a family 10 wide starts 10 after x and x advances by
						// 30, while one 40 wide also starts 10 after x but x advances by 60.
						layout.SetLocation(x + Math.Max((owner.spacingBetweenFamilyMembers - layout.Width) / 2, layout.Width / 4), -layout.Height / 2);
						x = (int) (x + Math.Max(layout.Width * 1.5, owner.spacingBetweenFamilyMembers));
					}
					else
					{
						individualNodes.Add(node);
						minHeight = Math.Min(layout.Height, minHeight);
						maxHeight = Math.Max(layout.Height, maxHeight);
						layout.SetLocation(x, -layout.Height / 2);
						x = (int) (x + layout.Width);
					}
				}
				// Alignment 1 puts every individual's bottom at minHeight/2 and -1 every top at
				// -minHeight/2; with minimum height 40 a 60 tall node gets y -40 or -20.
				if (owner.alignment != 0)
				{
					for (int i = 0; i < individualNodes.Count; i++)
					{
						INodeLayout layout = graph.GetNodeLayout(individualNodes.Get(i));
						if (owner.alignment == 1)
						{
							layout.SetLocation(layout.X, -(layout.Height - minHeight / 2));
						}
						else
						{
							layout.SetLocation(layout.X, -minHeight / 2);
						}
					}
				}
				// levels marks, by order position, the families moved below the row; previous
				// starts at -2 so the first family cannot count as adjacent to an earlier one.
				int[] levels = new int[order.Count];
				int previous = -2;
				for (int i = 0; i < familyNodes.Count; i++)
				{
					Node family = (Node) familyNodes.Get(i);
					bool below = false;
					int position = DoubleUtil.ToInt((IConvertible) familyPositions.Get(i));
					// A family goes below when forced, when the family just before it in the order
					// is adjacent and stayed in the row, or when a parent is more than two
					// positions away; otherwise it stays in the row between its parents.
					if (owner.familyNodesAlwaysBelow)
					{
						below = true;
					}
					else if (previous == position - 1 && levels[previous] == 0)
					{
						below = true;
					}
					else
					{
						for (INodeCursor parents = family.Predecessors(); parents.Ok; parents.Next())
						{
							int distance = order.IndexOf(parents.Node) - position;
							if (Math.Abs(distance) > 2)
							{
								below = true;
								break;
							}
						}
					}
					if (below)
					{
						levels[position] = 1;
					}
					else
					{
						// A family in the row gets straight edges: bends are cleared, targets meet
						// its centre, and sources leave the parent's centre or, with an alignment
						// set, the parent's x centre at y 0.
						Point2D origin = new Point2D(0, 0);
						for (IEdgeCursor edges = family.InEdges(); edges.Ok; edges.Next())
						{
							Edge edge = edges.Edge;
							IEdgeLayout edgeLayout = graph.GetEdgeLayout(edge);
							edgeLayout.ClearPoints();
							if (owner.alignment == 0)
							{
								edgeLayout.SourcePoint = origin;
							}
							else
							{
								INodeLayout sourceLayout = graph.GetNodeLayout(edge.Source);
								graph.SetSourcePointAbs(edge, new Point2D(sourceLayout.X + sourceLayout.Width / 2, 0));
							}
							edgeLayout.TargetPoint = origin;
						}
						// It leaves both lists, and i steps back so the next entry is not skipped.
						familyNodes.Remove(i);
						familyPositions.Remove(i);
						i--;
					}
					previous = position;
				}
				// familyY is the bottom of the row: maxHeight/2 when centred, minHeight/2 with
				// alignment 1, and maxHeight minus minHeight/2 with alignment -1.
				double familyY = maxHeight / 2;
				if (owner.alignment == 1)
				{
					familyY = minHeight / 2;
				}
				else if (owner.alignment == -1)
				{
					familyY = maxHeight - minHeight / 2;
				}
				double bottom = familyY;
				for (int i = 0; i < familyNodes.Count; i++)
				{
					Node family = (Node) familyNodes.Get(i);
					int position = DoubleUtil.ToInt((IConvertible) familyPositions.Get(i));
					int level = 0;
					// The level is the largest count of lowered families between the family and
					// one of its parents, its own position included, so it is at least 1 and a
					// family spanning other lowered ones sits deeper.
					for (INodeCursor parents = family.Predecessors(); parents.Ok; parents.Next())
					{
						int parentPosition = order.IndexOf(parents.Node);
						int from = Math.Min(position, parentPosition);
						int to = Math.Max(position, parentPosition);
						int sum = 0;
						for (int j = from; j <= to; j++)
						{
							sum += levels[j];
						}
						level = Math.Max(sum, level);
					}
					INodeLayout layout = graph.GetNodeLayout(family);
					// Level 1 lies offsetForFamilyNodes below the row and each further level adds
					// the family height plus that offset: familyY 20, offset 10 and height 20 put
					// level 2 at y 60.
					double y = familyY + owner.offsetForFamilyNodes + (layout.Height + owner.offsetForFamilyNodes) * (level - 1);
					layout.SetLocation(layout.X, y);
					bottom = Math.Max(bottom, y + layout.Height);
				}
				for (int i = 0; i < individualNodes.Count; i++)
				{
					Node individual = (Node) individualNodes.Get(i);
					int position = order.IndexOf(individual);
					int count = 0;
					EdgeList lowered = new EdgeList();
					// Only edges to lowered families get spread ports; edges to families in the
					// row were set above.
					for (IEdgeCursor edges = individual.OutEdges(); edges.Ok; edges.Next())
					{
						Edge edge = edges.Edge;
						int targetPosition = order.IndexOf(edge.Target);
						if (levels[targetPosition] > 0)
						{
							lowered.Add(edge);
							count++;
						}
					}
					if (count <= 0)
					{
						continue;
					}
					INodeLayout individualLayout = graph.GetNodeLayout(individual);
					// Ports are spaced width/(count+1) apart, e.g. 22.5 for three edges on a node
					// 90 wide.
					double step = individualLayout.Width / (count + 1);
					int[] distances = new int[lowered.Count];
					double[] offsets = new double[lowered.Count];
					for (int j = 0; j < lowered.Count; j++)
					{
						distances[j] = order.IndexOf(((Edge) lowered.Get(j)).Target) - position;
						if (distances[j] > 0)
						{
							// Families to the right get their distance shifted by twice the order
							// length, ranking below every family on the left, and the pairwise
							// loop gives the largest distance the first slot; from position 5 in
							// an order of 10, families at 3, 1 and 7 get distances -2, -4, -18 and
							// offsets step, 2 step, 3 step.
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
					for (int j = 0; j < lowered.Count; j++)
					{
						Edge edge = (Edge) lowered.Get(j);
						IEdgeLayout edgeLayout = graph.GetEdgeLayout(edge);
						edgeLayout.ClearPoints();
						edgeLayout.TargetPoint = new Point2D(0, 0);
						double offset = offsets[j];
						INodeLayout targetLayout = graph.GetNodeLayout(edge.Target);
						double targetY = targetLayout.Y + targetLayout.Height / 2;
						INodeLayout sourceLayout = graph.GetNodeLayout(individual);
						// The source sits offset from the node's left side, and one bend at the
						// family's centre height makes the edge drop straight down and then run
						// level into the family.
						edgeLayout.SourcePoint = new Point2D(offset - sourceLayout.Width / 2, 0);
						edgeLayout.AddPoint(sourceLayout.X + offset, targetY);
					}
				}
				// The first individual's insets entry is read and replaced: alignment 0 sets the
				// top inset to the depth of the lowered families and alignment 1 the bottom inset
				// to minus it, e.g. familyY 20 and bottom 60 give top 40 or bottom -40; with -1
				// both stay.
				Insets groupInsets = (Insets) owner.groupInsets.Get(individualNodes.Get(0));
				double top = groupInsets.top;
				double bottomInset = groupInsets.bottom;
				if (groupInsets != null)
				{
					if (owner.alignment == 0)
					{
						top = bottom - familyY;
					}
					else if (owner.alignment == 1)
					{
						bottomInset = familyY - bottom;
					}
				}
				owner.groupInsets.Set(individualNodes.Get(0), new Insets(top, groupInsets.left, bottomInset, groupInsets.right));
			}
			
			/// <summary>
			/// Places the families of individual that are still unplaced, then each newly reached
			/// partner next to the shared family, and recurses into those partners once all of this
			/// individual's families are placed.
			/// </summary>
			private void ArrangeFamilies(NodeList individuals, NodeList families, NodeList order, Node individual)
			{
				NodeList ownFamilies = new NodeList();
				for (INodeCursor successors = individual.Successors(); successors.Ok; successors.Next())
				{
					Node family = successors.Node;
					if (families.Remove(family))
					{
						// descendantCounts gets the number of families reachable from this one
						// through its other parents; ownFamilies is then sorted by that count,
						// then by child count, both ascending.
						int count = this.CountConnectedFamilies(family, individual, new NodeList(individual));
						this.descendantCounts.SetInt(family, count);
						ownFamilies.Add(family);
					}
				}
				ownFamilies.Sort(comparer);
				IDataMapReader type = individual.Graph.GetDataProvider(FamilyTreeLayouter.DpKeyFamilyType);
				// last means the individual is at the end of the order with one family, which then
				// goes to its right.
				bool last = false;
				if (ownFamilies.Count == 1 && order.IndexOf(individual) == order.Count - 1)
				{
					last = true;
				}
				// Modes 2 and 4 send each family to one end of the order: with mode 4 a male
				// individual's families are appended and others' put at the front, with mode 2 the
				// reverse.
				if (owner.sortFamilyMembers == 2 || owner.sortFamilyMembers == 4)
				{
					for (int i = 0; i < ownFamilies.Count; i++)
					{
						if ((owner.sortFamilyMembers == 4) != FamilyTreeLayouter.TypeMale.Equals(type.Get(individual)))
						{
							order.Add(0, ownFamilies.Get(i));
						}
						else
						{
							order.Add(ownFamilies.Get(i));
						}
					}
				}
				else if (owner.sortFamilyMembers != 0 && order.Count == 1 && ownFamilies.Count == 1)
				{
					// The other nonzero modes act only for the very first individual with one
					// family, choosing front or end by the same male test with mode 3 in place of
					// 4.
					if ((owner.sortFamilyMembers == 3) != FamilyTreeLayouter.TypeMale.Equals(type.Get(individual)))
					{
						order.Add(0, ownFamilies.Get(0));
					}
					else
					{
						order.Add(ownFamilies.Get(0));
					}
				}
				else
				{
					// Otherwise families alternate around the individual, the first on the left:
					// from [A] the order becomes [F0, A], [F0, A, F1], [F2, F0, A, F1], [F2, F0,
					// A, F1, F3], since after grows with every insertion.
					int before = order.IndexOf(individual);
					int after = order.IndexOf(individual) + 1;
					for (int i = 0; i < ownFamilies.Count; i++)
					{
						if (i % 2 != 0 || last)
						{
							order.Add(after, ownFamilies.Get(i));
						}
						else
						{
							order.Add(before, ownFamilies.Get(i));
						}
						after++;
					}
				}
				NodeList partners = new NodeList();
				for (int i = 0; i < ownFamilies.Count; i++)
				{
					bool hasPartner = false;
					Node family = (Node) ownFamilies.Get(i);
					Node partner = null;
					for (INodeCursor parents = family.Predecessors(); parents.Ok; parents.Next())
					{
						partner = parents.Node;
						if (partner != individual)
						{
							hasPartner = true;
							break;
						}
					}
					// An unplaced partner goes on the far side of the family from individual, so
					// the family sits between them; a partner placed earlier instead pulls the
					// family just left of the parent further right, e.g. parents at 2 and 6 put
					// the family at 6.
					if (individuals.Remove(partner))
					{
						partners.Add(partner);
						int familyIndex = order.IndexOf(family);
						if (order.IndexOf(individual) <= familyIndex)
						{
							order.Add(order.IndexOf(family) + 1, partner);
						}
						else
						{
							order.Add(order.IndexOf(family), partner);
						}
					}
					else if (hasPartner)
					{
						int index = 0;
						order.Remove(family);
						for (INodeCursor parents = family.Predecessors(); parents.Ok; parents.Next())
						{
							index = Math.Max(order.IndexOf(parents.Node), index);
						}
						order.Add(index, family);
					}
				}
				// Partners are expanded only after all of this individual's families are placed,
				// so their own families are placed around the positions fixed here.
				for (int i = 0; i < partners.Count; i++)
				{
					this.ArrangeFamilies(individuals, families, order, (Node) partners.Get(i));
				}
			}
			
			private int CountConnectedFamilies(Node family, Node individual, NodeList visited)
			{
				// Counts this family plus, recursively, each family reached through a parent other
				// than individual, with visited keeping a parent from being counted twice; a
				// family whose partner has two further families without other parents counts 3.
				int count = 1;
				for (INodeCursor parents = family.Predecessors(); parents.Ok; parents.Next())
				{
					Node parent = parents.Node;
					if (parent == individual || visited.IndexOf(parent) != -1)
					{
						continue;
					}
					visited.Add(parent);
					for (INodeCursor families = parent.Successors(); families.Ok; families.Next())
					{
						Node other = families.Node;
						if (other == family)
						{
							continue;
						}
						count += this.CountConnectedFamilies(other, parent, visited);
					}
				}
				return count;
			}
			
			internal class TwoKeyComparer : System.Collections.IComparer
			{
				private IDataMapReader primary;
				
				private IDataMapReader secondary;
				
				private readonly FamilyTreeLayouter.GenealogyCoreLayouter owner;
				
				internal TwoKeyComparer(FamilyTreeLayouter.GenealogyCoreLayouter owner, IDataMapReader primary, IDataMapReader secondary)
				{
					this.owner = owner;
					this.primary = primary;
					this.secondary = secondary;
				}
				
				public virtual int Compare(object o1, object o2)
				{
					// Compares the two keys in ascending order, the second only breaking ties of
					// the first.
					int result = Comparers.Compare(primary.GetInt(o1), primary.GetInt(o2));
					if (result != 0)
					{
						return result;
					}
					return Comparers.Compare(secondary.GetInt(o1), secondary.GetInt(o2));
				}
			}
			
			internal class XCoordinateComparer : System.Collections.IComparer
			{
				private LayoutGraph graph;
				
				private readonly FamilyTreeLayouter.GenealogyCoreLayouter owner;
				
				internal XCoordinateComparer(FamilyTreeLayouter.GenealogyCoreLayouter owner, LayoutGraph graph)
				{
					this.owner = owner;
					this.graph = graph;
				}
				
				public virtual int Compare(object o1, object o2)
				{
					// Sorts by centre x, so the incremental pass keeps the order the first pass
					// produced.
					return Comparers.Compare(graph.GetCenterX((Node) o1), graph.GetCenterX((Node) o2));
				}
			}
		}
	}
}
