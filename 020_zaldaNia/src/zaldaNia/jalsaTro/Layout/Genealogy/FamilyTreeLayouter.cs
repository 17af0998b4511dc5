/*
 * Lays out genealogical graphs in which individual nodes (MALE or FEMALE) and FAMILY nodes
 * alternate along the edges, with each family node fed by at most two parent individuals and
 * pointing to its children. LayoutCore hides any group nodes the caller supplied.
 * PrepareFamilyEdges and CreateFamilyGroups then cluster every family node with its parents into a
 * new group node and register node IDs, insets, port constraints, edge group IDs and a per-member
 * stage as data providers. A chain of stages runs next: GroupPlacementLayouter, then
 * EmptyGroupRemover, then a LayoutMultiplexer whose map sends family-group members to
 * FamilyPlacementLayouter, then GroupingContextLayouter, which re-exposes the caller's grouping,
 * then EdgeBendRecorder around TopLayouter. The fields filled by the preparation methods are
 * shared with these nested stages, so preparation must come first and DisposeMaps must come after.
 * Edges between group and non-group nodes stay hidden throughout and are routed last.
 */
using System;
using System.Text;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Layout.Grouping;
using zaldaNia.jalsaTro.Layout.Hierarchic;
using zaldaNia.jalsaTro.Layout.Hierarchic.Incremental;
using zaldaNia.jalsaTro.Layout.Router;
using zaldaNia.jalsaTro.Util.Geom;

namespace zaldaNia.jalsaTro.Layout.Genealogy
{
	/// <summary>
	/// Class implementing a tree layout for genealogical graphs.
	/// </summary>
	public class FamilyTreeLayouter : MultiStageLayouter
	{
		//--------------------------------------------------------------------------------------------------------
		//	Members
		//--------------------------------------------------------------------------------------------------------

		private IEdgeMap sourceGroupIds;	// EdgeMap containing the source group IDs
		private IEdgeMap targetGroupIds;	// EdgeMap containing the target group IDs
		private IEdgeMap sourcePortConstraints; // EdgeMap containing the source port constraints
		private IEdgeMap targetPortConstraints; // EdgeMap containing the target port constraints
		private INodeMap layouterMap; // NodeMap containing LAYOUTER_DP_KEY for the layouter of a group node
		private INodeMap nodeIdMap;	// NodeMap containing NODE_ID_DP_KEY
		private INodeMap parentNodeIdMap;	// NodeMap containing PARENT_NODE_ID_DP_KEY
		private INodeMap groupMap; // NodeMap containing GROUP_DP_KEY
		private INodeMap groupNodeInsetsMap; // NodeMap containing GROUP_NODE_INSETS_DP_KEY
		/// <summary>
		/// Filled only for family nodes by CountOutDegrees. FamilyPlacementLayouter's comparer
		/// captures this map when it is constructed and uses it as its secondary key.
		/// </summary>
		private INodeMap outDegreeMap; // NodeMap containing Integer -> outdegree of family nodes.
		/// <summary>
		/// Filled only for family nodes by CountInDegrees. FamilyPlacementLayouter reads it to
		/// decide whether a two-node group takes the partnerless-below placement.
		/// </summary>
		private INodeMap inDegreeMap; // NodeMap containing Integer -> indegree of family nodes.
		private ILayoutStage topLayouter;	// A hierarchic layouter that layouts the family tree.
		private bool familyNodesAlwaysBelow; // If true, family member nodes are always placed below their family node.
		/// <summary>
		/// The Alignment setter only lets 1, 0 and -1 through. Both the default top layouter and
		/// FamilyPlacementLayouter branch on exactly these three values.
		/// </summary>
		private int alignment; // Alignment of partner nodes.
		/// <summary>
		/// Holds the SexSortOrder value as an int. The code tests 0 for no sorting, 3 and 4 for
		/// male-first child order, and 2 and 4 for family insertion at one end of the order.
		/// </summary>
		private int sortFamilyMembers; // Sort alignment of family member nodes

		// Sequence constraints of the hierarchic layouter.
		private IOrderHistory orderHistory;

		// Array that indicates for every node whether the node has been assigned to a group.
		private bool[] visited;

		// List containing the NodeList objects of the family groups.
		private ObjectList familyGroups;

		// The group nodes created for the family groups.
		private NodeList familyGroupNodes;

		/// <summary>
		/// No setter is shown for this field. It is read only by IsHierarchicSketchEnabled, where
		/// it gates the two-pass sketch-keeping layout.
		/// </summary>
		private bool considerSketch = true;
		/// <summary>
		/// FamilyPlacementLayouter uses this as the minimum horizontal advance for a family node
		/// and to centre a narrow family node in that space.
		/// </summary>
		private double spacingBetweenFamilyMembers = 30.0;
		/// <summary>
		/// Vertical gap between the partner row and the family nodes moved below it, and between
		/// stacked levels of such family nodes.
		/// </summary>
		private double offsetForFamilyNodes = 10.0;
		/// <summary>
		/// When true, FamilyPlacementLayouter places a group holding one individual and one family
		/// vertically instead of side by side.
		/// </summary>
		private bool partnerlessBelow = true;

		// Key for setting the type of a node -> FAMILY, MALE or FEMALE.
		public static readonly string DpKeyFamilyType = "y.layout.genealogy.FamilyTreeLayouter.DP_KEY_FAMILY_TYPE";

		// Value for the type DpKeyFamilyType, a node is a family node.
		public static readonly string TypeFamily = "FAMILY";

		// Value for the type DpKeyFamilyType, a node is a male individual node.
		public static readonly string TypeMale = "MALE";

		// Value for the type DpKeyFamilyType, a node is a female individual node.
		public static readonly string TypeFemale = "FEMALE";

		/// <summary>
		/// Create a new FamilyTreeLayouter.
		/// </summary>
		public FamilyTreeLayouter()
		{
			// LayoutCore handles the input's group nodes itself, so the inherited grouping support
			// is switched off.
			orderHistory = null;
			GroupingEnabled = false;

			((PartitionOrientationLayouter)OrientationStage).PortSides = FlowDirection.BottomToTop | FlowDirection.LeftToRight;

			// Left null so that the TopLayouter getter builds its default hierarchic layouter
			// lazily, with whatever Alignment is current at that moment.
			this.topLayouter = null;
		}

		/// <summary>
		/// Returns or sets the topmost layouter used for the family tree.
		/// By default an incremental hierarchic layouter is created.
		/// </summary>
		public virtual ILayoutStage TopLayouter
		{
			get
			{
				// The default is created on first access. Later Alignment changes reach it through
				// the setter, because by then topLayouter is an IncrementalHierarchicLayouter.
				if (topLayouter == null)
				{
					IncrementalHierarchicLayouter hierarchicLayouter = new IncrementalHierarchicLayouter();
					HierarchicIncrementalSettings edgeRouter = hierarchicLayouter.OrthogonalEdgeRouter;
					edgeRouter.OrthogonallyRouted = true;
					edgeRouter.MinimumFirstSegmentLength = 60;
					edgeRouter.MinimumLastSegmentLength = 20;
					HierarchicLayoutSettings nodeRouter = hierarchicLayouter.NodeRouter;
					// Maps alignment 1 to layer alignment 1, -1 to 0 and 0 to 0.5. No other value
					// can reach this switch, because the Alignment setter throws on it.
					switch (alignment)
					{
						case 1:
							nodeRouter.LayerAlignment = 1;
							break;
						case -1:
							nodeRouter.LayerAlignment = 0;
							break;
						case 0:
							nodeRouter.LayerAlignment = 0.5;
							break;
					}
					topLayouter = hierarchicLayouter;
				}
				return topLayouter;
			}
			set
			{
				// A layouter assigned here is stored as given. Its layer alignment is not adjusted
				// to the current Alignment value.
				topLayouter = value;
			}
		}

		/// <summary>
		/// Returns whether the layout keeps the sketch of a hierarchic top layouter.
		/// </summary>
		internal bool IsHierarchicSketchEnabled()
		{
			// Sketch mode is off when considerSketch is false or when any member sorting is
			// requested, because sorting relies on sequence constraints instead of the recorded
			// sketch.
			if (!considerSketch || sortFamilyMembers != 0)
			{
				return false;
			}
			// Unwraps one level of jiaikkgieral through its CoreLayouter.
			// GroupPlacementLayouter.PerformLayout repeats the same unwrap before its cast, so the
			// two must stay in step.
			ILayoutStage layouter = TopLayouter;
			if (layouter is jiaikkgieral)
			{
				layouter = ((jiaikkgieral)layouter).CoreLayouter;
			}
			return layouter is IncrementalHierarchicLayouter;
		}

		/// <summary>
		/// Returns or sets the spacing between two family members.
		/// </summary>
		public virtual double SpacingBetweenFamilyMembers
		{
			get
			{
				return spacingBetweenFamilyMembers;
			}
			set
			{
				this.spacingBetweenFamilyMembers = value;
			}
		}

		/// <summary>
		/// Returns or sets the offset that is added if family nodes are in the same layer. This offset is added between the family member nodes of their
		/// family node and their partner node.
		/// </summary>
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

		/// <summary>
		/// Returns or sets whether partnerless family nodes shall be placed below partnered family nodes instead of right to them.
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
		/// Returns or sets if family member nodes are always placed below their family node.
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
		/// Returns or sets the alignment of the partner nodes in relation to their family nodes:
		/// 1 for top, 0 for center or -1 for bottom alignment.
		/// </summary>
		public virtual int Alignment
		{
			get
			{
				return alignment;
			}
			set
			{
				// The value is validated before any state changes, so an unknown value throws and
				// leaves both the stored alignment and the top layouter untouched.
				double layerAlignment = 0.0;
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

				// If no top layouter exists yet, nothing needs updating here, because the getter
				// applies the stored alignment when it creates one.
				if (topLayouter is IncrementalHierarchicLayouter)
				{
					((IncrementalHierarchicLayouter)topLayouter).NodeRouter.LayerAlignment = layerAlignment;
				}
				alignment = value;
			}
		}

		/// <summary>
		/// Returns whether the graph is a valid family tree: family nodes have at most two parents,
		/// and individuals and family nodes alternate along the edges.
		/// </summary>
		public override bool CanLayoutCore(LayoutGraph graph)
		{
			// Without a type provider no node can be classified, so the graph is rejected
			// outright.
			IDataAccessor types = graph.ibgjntbabpkspnk(DpKeyFamilyType);
			if (types == null)
			{
				return false;
			}

			// Only the predecessors of each node are checked. Every edge is a predecessor link of
			// its target, so this covers all edges: each edge must join an individual and a family
			// node in one direction or the other.
			for (INodeCursor nc = graph.oqjttplshogij(); nc.Ok; nc.Next())
			{
				Node node = nc.Node;
				INodeCursor predecessors = node.CreatePredecessorCursor();
				if (TypeFamily.Equals(types.Get(node)))
				{
					// For example, a family node with parents A, B and C fails here. A family node
					// may also have no parents at all.
					if (predecessors.Size > 2)
					{
						return false;
					}
					for (; predecessors.Ok; predecessors.Next())
					{
						if (TypeFamily.Equals(types.Get(predecessors.Node)))
						{
							return false;
						}
					}
				}
				else
				{
					// An individual may only be entered from family nodes, so an
					// individual-to-individual edge fails. A family-to-family edge fails in the
					// branch above.
					for (; predecessors.Ok; predecessors.Next())
					{
						if (!TypeFamily.Equals(types.Get(predecessors.Node)))
						{
							return false;
						}
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Returns or sets how the family members of each generation are sorted.
		/// </summary>
		public virtual SexSortOrder SortFamilyMembers
		{
			get
			{
				return (SexSortOrder) sortFamilyMembers;
			}
			set
			{
				sortFamilyMembers = (int) value;
			}
		}

		/// <summary>
		/// Counts the outdegrees of the family nodes.
		/// </summary>
		/// <param name="graph"></param>
		private void CountOutDegrees(LayoutGraph graph)
		{
			// A fresh map is created on every call. Non-family nodes are never written into it.
			outDegreeMap = MapFactory.tomgbtboqdskobodhcc();
			IDataAccessor types = graph.ibgjntbabpkspnk(DpKeyFamilyType);
			if (types != null)
			{
				for (INodeCursor nc = graph.oqjttplshogij(); nc.Ok; nc.Next())
				{
					Node node = nc.Node;
					if (TypeFamily.Equals(types.Get(node)))
					{
						outDegreeMap.SetInt(node, node.OutDegree);
					}
				}
			}
		}

		/// <summary>
		/// Counts the indegrees of the family nodes.
		/// </summary>
		/// <param name="graph"></param>
		private void CountInDegrees(LayoutGraph graph)
		{
			inDegreeMap = MapFactory.tomgbtboqdskobodhcc();
			IDataAccessor types = graph.ibgjntbabpkspnk(DpKeyFamilyType);
			if (types != null)
			{
				for (INodeCursor nc = graph.oqjttplshogij(); nc.Ok; nc.Next())
				{
					Node node = nc.Node;
					if (TypeFamily.Equals(types.Get(node)))
					{
						inDegreeMap.SetInt(node, node.InDegree);
					}
				}
			}
		}

		/// <summary>
		/// Performs the layout of the family tree.
		/// </summary>
		/// <param name="graph"> the input graph of the layout algorithm containing layout and graph data.</param>
		public override void LayoutCore(LayoutGraph graph)
		{
			// The check in CanLayoutCore is repeated here as an exception, because LayoutCore may
			// be called without that check.
			if (graph.ibgjntbabpkspnk(DpKeyFamilyType) == null)
			{
				throw new System.InvalidOperationException("DataProvider " + DpKeyFamilyType + " is not registered to the graph.");
			}

			// Two hiders are used so that hidden group nodes and hidden inter-group edges can be
			// restored at different moments: nodes after the grouped layout, edges only after the
			// grouping providers are back.
			GraphHider nodeHider = new GraphHider(graph); //manage node removing
			IDataAccessor groupDp = graph.ibgjntbabpkspnk(gechrcedibmb.GroupDpKey);
			IDataAccessor parentNodeIdDp = graph.ibgjntbabpkspnk(gechrcedibmb.ParentNodeIdDpKey);
			IDataAccessor nodeIdDp = graph.ibgjntbabpkspnk(gechrcedibmb.NodeIdDpKey);
			IDataAccessor groupNodeInsetsDp = graph.ibgjntbabpkspnk(gechrcedibmb.GroupNodeInsetsDpKey);
			GraphHider edgeHider = new GraphHider(graph);	// manage edge removing
			IEdgeMap interGroupEdges = null;

			// These maps capture the caller's grouping before its providers are unregistered.
			// GroupingContextLayouter re-registers them around the core layout. groupNodesById
			// resolves a parent ID back to its group node.
			INodeMap isGroupNode = MapFactory.tomgbtboqdskobodhcc();
			INodeMap parentNodeIds = MapFactory.tomgbtboqdskobodhcc();
			INodeMap nodeIds = MapFactory.tomgbtboqdskobodhcc();
			INodeMap groupNodeInsets = MapFactory.tomgbtboqdskobodhcc();
			DoubleDataProvider groupNodesById = MapFactory.dnkcoifdfeblmsrgnth();
			NodeList virtualGroupNodes = null;

			//calculate the outdegrees of the family nodes, needed to order the families
			CountOutDegrees(graph);

			//calculate the indegrees of the family nodes
			CountInDegrees(graph);

			// All input-grouping handling, including virtual groups and inter-group routing,
			// happens only when the caller registered a group provider.
			if (groupDp != null)
			{
				// hide the edges that connect group nodes with normal nodes
				interGroupEdges = graph.fofokjmrpfmkb();
				bool hasInterGroupEdges = false;
				for (catmolopqhi ec = graph.ogaojdoselrcr(); ec.Ok; ec.Next())
				{
					Edge edge = ec.Edge;
					// An edge is hidden only when exactly one of its ends is a group node. For
					// example, group G to individual N is hidden, while N to M or G to H stays
					// visible.
					if (groupDp.GetBool(edge.Source) == groupDp.GetBool(edge.Target))
					{
						interGroupEdges.SetBool(edge, false);
					}
					else
					{
						interGroupEdges.SetBool(edge, true);
						edgeHider.HideEdge(edge);
						hasInterGroupEdges = true;
					}
				}
				// If no such edge exists, the marker map is released at once. A null
				// interGroupEdges later means nothing needs the final routing pass.
				if (!hasInterGroupEdges)
				{
					graph.kagbbnmlmefgkl(interGroupEdges);
					interGroupEdges = null;
				}

				// hide the group nodes of the input graph
				for (INodeCursor nc = graph.oqjttplshogij(); nc.Ok; nc.Next())
				{
					// Each input group node is hidden and its IDs and insets are recorded, so that
					// family grouping can reuse the same provider keys without seeing these nodes.
					Node node = nc.Node;
					if (groupDp.GetBool(node))
					{
						groupNodesById.Set(nodeIdDp.Get(node), node);
						nodeHider.HideNode(node);
						isGroupNode.SetBool(node, true);
						parentNodeIds.Set(node, parentNodeIdDp.Get(node));
						nodeIds.Set(node, nodeIdDp.Get(node));
						groupNodeInsets.Set(node, groupNodeInsetsDp.Get(node));
					}
				}

				// The caller's providers are unregistered so that CreateFamilyGroups can register
				// its own maps under the same keys. RestoreInputGrouping registers the caller's
				// providers again at the end.
				graph.qnrdpottoepjanmomc(groupDp);
				if (parentNodeIdDp != null)
				{
					graph.qnrdpottoepjanmomc(parentNodeIdDp);
				}
				if (nodeIdDp != null)
				{
					graph.qnrdpottoepjanmomc(nodeIdDp);
				}
				if (groupNodeInsetsDp != null)
				{
					graph.qnrdpottoepjanmomc(groupNodeInsetsDp);
				}
			}

			// Constructed only after CountOutDegrees, because its comparer captures outDegreeMap
			// in the constructor.
			FamilyPlacementLayouter placementLayouter = new FamilyPlacementLayouter(this);
			try
			{
				// PrepareFamilyEdges throws ClusteringArgumentException on malformed families. The
				// catch then undoes all hiding and provider changes before rethrowing, so the
				// graph is left as it came in.
				PrepareFamilyEdges(graph, placementLayouter);
			}
			catch
			{
				RestoreInputGrouping(graph, groupDp, parentNodeIdDp, nodeIdDp, groupNodeInsetsDp);
				nodeHider.UnhideAll();
				edgeHider.UnhideAll();
				if (interGroupEdges != null)
				{
					graph.kagbbnmlmefgkl(interGroupEdges);
				}
				throw;
			}

			// From here on, the GroupHierarchy reflects the family groups just registered. The
			// loop decides where each family group goes inside the caller's group hierarchy.
			if (groupDp != null)
			{
				// nest the family groups into the group nodes of the input graph
				GroupHierarchy hierarchy = new GroupHierarchy(graph);
				for (INodeCursor nc = graph.oqjttplshogij(); nc.Ok; nc.Next())
				{
					Node node = nc.Node;
					// Ordinary nodes keep the parent ID and node ID they had in the input
					// grouping.
					if (!hierarchy.IsGroupNode(node))
					{
						isGroupNode.SetBool(node, false);
						parentNodeIds.Set(node, parentNodeIdDp.Get(node));
						nodeIds.Set(node, nodeIdDp.Get(node));
						continue;
					}

					// collect one child for every distinct parent group
					ObjectList children = new ObjectList();
					// Family group nodes are marked false, so under the input grouping they count
					// as ordinary nodes that sit inside input groups.
					isGroupNode.SetBool(node, false);
					for (zaldaNia.jalsaTro.Util.IIterator it = hierarchy.GetChildren(node).gnqnjdhi(); it.HasNext; )
					{
						Node child = (Node) it.Next();
						// Members without an input parent ID are skipped. For members A and B in
						// "g1" and F in "g2", the collected children are A and F.
						object parentId = parentNodeIdDp.Get(child);
						if (parentId == null)
						{
							continue;
						}
						for (int i = 0; i < children.Count; i++)
						{
							if (parentId == parentNodeIdDp.Get(children.Get(i)))
							{
								parentId = null;
								break;
							}
						}
						if (parentId != null)
						{
							children.Add(child);
						}
					}

					// No member lies inside an input group, so the family group takes its first
					// member's input IDs. Its parent ID is then null, which puts it at the top
					// level.
					if (children.Count == 0)
					{
						Node firstChild = hierarchy.GetChildren(node).FirstNode();
						parentNodeIds.Set(node, parentNodeIdDp.Get(firstChild));
						nodeIds.Set(node, nodeIdDp.Get(firstChild));
						continue;
					}

					// A provisional choice. If all members share one input group, the family group
					// simply moves into that group.
					parentNodeIds.Set(node, parentNodeIdDp.Get(children.Get(0)));
					nodeIds.Set(node, nodeIdDp.Get(children.Get(0)));
					if (children.Count <= 1)
					{
						continue;
					}

					// drop children whose group contains the group of another child
					for (int i = 0; i < children.Count; i++)
					{
						// For example, with child A in g2, g2 nested in g1, and child B directly
						// in g1, B is removed, so the deeper group g2 wins.
						Node parentGroup = (Node) groupNodesById.Get(parentNodeIdDp.Get(children.Get(i)));
						for (int j = 0; j < children.Count; j++)
						{
							Node otherGroup = (Node) groupNodesById.Get(parentNodeIdDp.Get(children.Get(j)));
							if (nodeIdDp.Get(otherGroup).Equals(parentNodeIdDp.Get(parentGroup)))
							{
								children.Remove(j);
							}
						}
					}

					// IDs are re-read after pruning, because the first entry may have been
					// removed.
					parentNodeIds.Set(node, parentNodeIdDp.Get(children.Get(0)));
					nodeIds.Set(node, nodeIdDp.Get(children.Get(0)));
					if (children.Count == 1)
					{
						continue;
					}

					// the family group spans several groups: create a virtual group in their common ancestor
					if (virtualGroupNodes == null)
					{
						// The family group spans unrelated input groups, so a new virtual group
						// node is created to hold them. It is hidden below and removed again in
						// the finally block.
						virtualGroupNodes = new NodeList();
					}
					Node virtualGroup = graph.agiigfnmdc();
					string virtualGroupId = "ngi" + virtualGroup.Index;
					virtualGroupNodes.Add(virtualGroup);
					isGroupNode.SetBool(virtualGroup, true);
					nodeIds.Set(virtualGroup, virtualGroupId);

					// Walks up from the first child and from each later child until both reach the
					// same parent group, then replaces the entries with the ancestors found at
					// that level. With A in g2 and F in g3, both inside g1, the list ends as g2
					// and g3.
					for (int index = 1; index < children.Count; index++)
					{
						Node ancestor = (Node) children.Get(0);
						bool found = false;
						while (ancestor != null && !found)
						{
							Node ancestorParent = (Node) groupNodesById.Get(parentNodeIdDp.Get(ancestor));
							Node other = (Node) children.Get(index);
							while (other != null)
							{
								Node otherParent = (Node) groupNodesById.Get(parentNodeIdDp.Get(other));
								if (otherParent == ancestorParent)
								{
									if (children.Get(0) != ancestor)
									{
										for (int i = 0; i < index; i++)
										{
											children.Set(i, ancestor);
										}
									}
									children.Set(index, other);
									found = true;
									break;
								}
								other = otherParent;
							}
							if (!found)
							{
								for (int i = 0; i < index; i++)
								{
									children.Set(i, ancestor);
								}
								ancestor = ancestorParent;
							}
						}
					}

					// Each entry found (a member or an ancestor group) is moved into the virtual
					// group, and the virtual group takes their common parent as its parent.
					for (int i = 0; i < children.Count; i++)
					{
						parentNodeIds.Set(children.Get(i), virtualGroupId);
					}
					parentNodeIds.Set(virtualGroup, parentNodeIdDp.Get(children.Get(0)));
					// Hidden like the input group nodes, so only GroupingContextLayouter exposes
					// it, and only during the core layout.
					nodeHider.HideNode(virtualGroup);
				}
				hierarchy.Dispose();
			}

			// The stages wrap each other in this order: GroupPlacementLayouter, EmptyGroupRemover,
			// LayoutMultiplexer, GroupingContextLayouter, EdgeBendRecorder, TopLayouter.
			EdgeBendRecorder recorder = new EdgeBendRecorder(this, TopLayouter);
			CoreDelegatingLayouter groupingLayouter = new GroupingContextLayouter(nodeHider, groupDp, isGroupNode, parentNodeIds, nodeIds, groupNodeInsets, recorder);
			LayoutMultiplexer multiplexer = new LayoutMultiplexer();
			multiplexer.CoreLayouter = groupingLayouter;
			EmptyGroupRemover groupRemover = new EmptyGroupRemover(multiplexer);
			// Decided once per run. EdgeBendRecorder and GroupPlacementLayouter call
			// IsHierarchicSketchEnabled again themselves, so the result must not change during the
			// run.
			groupRemover.ConsiderSketch = IsHierarchicSketchEnabled();

			try
			{
				// The finally block restores the graph whether or not the layout throws.
				new GroupPlacementLayouter(this, groupRemover, placementLayouter, recorder).PerformLayout(graph);
			}
			finally
			{
				nodeHider.UnhideAll();
				//clean up working node maps
				graph.qnrdpottoepjanmomc(gechrcedibmb.GroupDpKey);
				graph.qnrdpottoepjanmomc(gechrcedibmb.ParentNodeIdDpKey);
				graph.qnrdpottoepjanmomc(gechrcedibmb.NodeIdDpKey);
				graph.qnrdpottoepjanmomc(gechrcedibmb.GroupNodeInsetsDpKey);

				// Remove the virtual group nodes.
				if (virtualGroupNodes != null)
				{
					// The virtual groups are back in the graph after UnhideAll, and are removed
					// here.
					for (int i = 0; i < virtualGroupNodes.Count; i++)
					{
						graph.RemoveNode((Node) virtualGroupNodes.Get(i));
					}
					virtualGroupNodes = null;
				}
				// RestoreInputGrouping disposes the family maps and family group nodes. Edges are
				// unhidden only after that, so they reappear in the caller's own grouping.
				RestoreInputGrouping(graph, groupDp, parentNodeIdDp, nodeIdDp, groupNodeInsetsDp);
				edgeHider.UnhideAll();
			}

			// Inter-group edges are routed only now, once every node has its final position.
			if (interGroupEdges != null)
			{
				// route the edges between group nodes and normal nodes
				graph.jbdmqjojorqbgle(ChannelEdgeRouter.AffectedEdgesDpKey, interGroupEdges);
				// The marker map is registered as the affected-edges provider, so the router
				// handles only the edges that were hidden earlier.
				OrthogonalPatternEdgeRouter router = new OrthogonalPatternEdgeRouter();
				router.AffectedEdgesDpKey = ChannelEdgeRouter.AffectedEdgesDpKey;
				try
				{
					router.DoLayout(graph);
				}
				finally
				{
					// Both the key and the map are released even if routing fails.
					graph.qnrdpottoepjanmomc(ChannelEdgeRouter.AffectedEdgesDpKey);
					graph.kagbbnmlmefgkl(interGroupEdges);
				}
			}
		}

		/// <summary>
		/// Builds the family groups and sets the port constraints and edge groups of the edges
		/// that lead from family nodes to their children.
		/// </summary>
		private void PrepareFamilyEdges(LayoutGraph graph, ILayoutStage groupLayouter)
		{
			// The four edge maps are stored in fields because SplitGroup, MarkCoupleGroups and
			// RestoreTargetPorts modify them later.
			IDataAccessor types = graph.ibgjntbabpkspnk(DpKeyFamilyType);
			sourceGroupIds = graph.fofokjmrpfmkb();
			targetGroupIds = graph.fofokjmrpfmkb();
			sourcePortConstraints = graph.fofokjmrpfmkb();
			targetPortConstraints = graph.fofokjmrpfmkb();
			// Sequence constraints are requested only when sorting is on and the top layouter is
			// an IncrementalHierarchicLayouter. Otherwise orderHistory stays null and child order
			// is not constrained.
			if (TopLayouter is IncrementalHierarchicLayouter && sortFamilyMembers != 0)
			{
				orderHistory = ((IncrementalHierarchicLayouter) TopLayouter).GetSequenceConstraints(graph);
			}

			// Must run before the loop below, because it fills parentNodeIdMap, which is read at
			// the end of the loop, and SplitGroup writes into the port constraint maps created
			// above.
			CreateFamilyGroups(graph, groupLayouter);

			for (INodeCursor nc = graph.oqjttplshogij(); nc.Ok; nc.Next())
			{
				Node node = nc.Node;
				if (!TypeFamily.Equals(graph.ibgjntbabpkspnk(DpKeyFamilyType).Get(node)))
				{
					continue;
				}

				// The first child serves as the anchor: every later child of the same family is
				// ordered relative to it.
				Node firstChild = null;
				for (catmolopqhi ec = node.CreateOutEdgeCursor(); ec.Ok; ec.Next())
				{
					Node child = ec.Edge.Target;
					if (firstChild == null)
					{
						firstChild = child;
					}
					// The offsets are half the source's height downward and half the target's
					// height upward, matching the strong South and North constraints set next.
					graph.dmhpmanalrdkairqs(ec.Edge, new Point2D(0, graph.bmkfmoraoiatd(ec.Edge.Source).Height / 2));
					graph.ioocpoajnajjenodk(ec.Edge, new Point2D(0, -graph.bmkfmoraoiatd(ec.Edge.Target).Height / 2));
					sourcePortConstraints.Set(ec.Edge, PortConstraint.Create(SideDirection.South, true));
					targetPortConstraints.Set(ec.Edge, PortConstraint.Create(SideDirection.North, true));
					if (orderHistory != null && firstChild != child)
					{
						// maleFirst holds for sort values 3 and 4. With sort 4, a male child goes
						// through InsertBefore with the first child and a female child through
						// InsertAfter.
						bool maleFirst = sortFamilyMembers == 4 || sortFamilyMembers == 3;
						if (maleFirst == TypeMale.Equals(types.Get(child)))
						{
							orderHistory.InsertBefore(firstChild, child);
						}
						else
						{
							orderHistory.InsertAfter(firstChild, child);
						}
					}
				}

				// Every out-edge of one family shares the source group "CG"+index. The target
				// group goes only to the first edge entering each distinct family group and to
				// every edge whose child has no group. For family 7 with children C1 and C2 in the
				// same group, only C1's edge gets target "CG7".
				ObjectList targetGroups = new ObjectList();
				string groupId = "CG" + node.Index;
				for (catmolopqhi ec = node.CreateOutEdgeCursor(); ec.Ok; ec.Next())
				{
					Edge edge = ec.Edge;
					sourceGroupIds.Set(edge, groupId);
					object targetGroup = parentNodeIdMap.Get(edge.Target);
					if (targetGroup == null || targetGroups.IndexOf(targetGroup) == -1)
					{
						targetGroupIds.Set(edge, groupId);
						if (targetGroup != null)
						{
							targetGroups.Add(targetGroup);
						}
					}
				}
			}

			graph.jbdmqjojorqbgle(PortConstraintKeys.SourceGroupIdDpKey, sourceGroupIds);
			graph.jbdmqjojorqbgle(PortConstraintKeys.TargetGroupIdDpKey, targetGroupIds);
			graph.jbdmqjojorqbgle(PortConstraintKeys.SourcePortConstraintDpKey, sourcePortConstraints);
			graph.jbdmqjojorqbgle(PortConstraintKeys.TargetPortConstraintDpKey, targetPortConstraints);
		}

		/// <summary>
		/// Groups every family node with its parents and creates a group node for each group.
		/// </summary>
		private void CreateFamilyGroups(LayoutGraph graph, ILayoutStage groupLayouter)
		{
			// visited is indexed by node index and shared by AddFamily and AddIndividual across
			// all start nodes, so each node lands in at most one group.
			visited = new bool[graph.NodeCount];
			familyGroups = new ObjectList();
			ObjectList groupIds = new ObjectList();
			familyGroupNodes = new NodeList();
			nodeIdMap = graph.ekaggqcndrslh();
			parentNodeIdMap = graph.ekaggqcndrslh();
			groupMap = graph.ekaggqcndrslh();
			layouterMap = graph.ekaggqcndrslh();
			groupNodeInsetsMap = graph.ekaggqcndrslh();

			//assign family nodes to groups
			for (INodeCursor nc = graph.oqjttplshogij(); nc.Ok; nc.Next())
			{
				// A node already visited produces an empty group. An individual without families
				// produces a group of one. Both are skipped below.
				NodeList group = new NodeList();
				Node node = nc.Node;
				// Every node gets an ID. Family group nodes get their "GN" ID further down.
				nodeIdMap.Set(node, "n" + node.Index);
				if (TypeFamily.Equals(graph.ibgjntbabpkspnk(DpKeyFamilyType).Get(node)))
				{
					AddFamily(node, group);
				}
				else
				{
					AddIndividual(node, group);
				}

				// The unsplit group goes into parts first. SplitGroup then shrinks it in place and
				// appends the pieces it removes.
				ObjectList parts = new ObjectList();
				parts.Add(group);
				SplitGroup(group, parts);
				for (int i = 0; i < parts.Count; i++)
				{
					group = (NodeList) parts.Get(i);
					// Single-node parts get no group node.
					if (group.Count <= 1)
					{
						continue;
					}
					// The ID lists the member indices in order, each followed by '/'. Members 3, 5
					// and 8 give "GN3/5/8/".
					StringBuilder groupId = new StringBuilder("GN");
					for (int j = 0; j < group.Count; j++)
					{
						groupId.Append(Convert.ToString(((Node) group.Get(j)).Index));
						groupId.Append('/');
					}
					groupIds.Add(groupId.ToString());
					familyGroups.Add(group);
				}
			}

			for (int i = 0; i < familyGroups.Count; i++)
			{
				// One Insets instance is shared by the group node and all its members.
				// FamilyPlacementLayouter later replaces the entry of one individual.
				Insets insets = new Insets(0, 0, 0, 0);
				Node groupNode = graph.agiigfnmdc();
				NodeList members = (NodeList) familyGroups.Get(i);
				familyGroupNodes.Add(groupNode);
				for (int j = 0; j < members.Count; j++)
				{
					Node member = (Node) members.Get(j);
					parentNodeIdMap.Set(member, groupIds.Get(i));
					// Every member is mapped to the given stage under
					// LayoutMultiplexer.LayouterDpKey.
					layouterMap.Set(member, groupLayouter);
					groupNodeInsetsMap.Set(member, insets);
				}
				groupNodeInsetsMap.Set(groupNode, insets);
				groupMap.SetBool(groupNode, true);
				nodeIdMap.Set(groupNode, groupIds.Get(i));
			}

			// These registrations replace the keys the caller's providers used. That is why
			// LayoutCore unregistered those providers first.
			graph.jbdmqjojorqbgle(gechrcedibmb.NodeIdDpKey, nodeIdMap);
			graph.jbdmqjojorqbgle(gechrcedibmb.ParentNodeIdDpKey, parentNodeIdMap);
			graph.jbdmqjojorqbgle(gechrcedibmb.GroupDpKey, groupMap);
			graph.jbdmqjojorqbgle(gechrcedibmb.GroupNodeInsetsDpKey, groupNodeInsetsMap);
			graph.jbdmqjojorqbgle(LayoutMultiplexer.LayouterDpKey, layouterMap);
		}

		/// <summary>
		/// Reached from AddIndividual for each of an individual's successors, so an
		/// individual-to-individual edge throws here.
		/// </summary>
		private void AddFamily(Node family, NodeList group)
		{
			if (!TypeFamily.Equals(family.Graph.ibgjntbabpkspnk(DpKeyFamilyType).Get(family)))
			{
				throw new ClusteringArgumentException("Direct link between two individuals");
			}
			// With AddIndividual, this forms a flood fill. From a family only its parents are
			// followed, and from an individual only its own families, never a family's children,
			// so a group is one cluster of partners joined through shared families.
			if (visited[family.Index])
			{
				return;
			}
			group.Add(family);
			visited[family.Index] = true;

			//add the parents of the family
			int counter = 0;
			// The check comes after the third parent has already been added to the group. The
			// exception still aborts the whole layout through LayoutCore's catch.
			for (INodeCursor nc = family.CreatePredecessorCursor(); nc.Ok; nc.Next())
			{
				AddIndividual(nc.Node, group);
				counter++;
				if (counter > 2)
				{
					throw new ClusteringArgumentException("Family node has more than two parent nodes");
				}
			}
		}

		/// <summary>
		/// Reached from AddFamily for each predecessor of a family, so a family-to-family edge
		/// throws here.
		/// </summary>
		private void AddIndividual(Node individual, NodeList group)
		{
			if (TypeFamily.Equals(individual.Graph.ibgjntbabpkspnk(DpKeyFamilyType).Get(individual)))
			{
				throw new ClusteringArgumentException("Direct link between two family nodes");
			}
			if (visited[individual.Index])
			{
				return;
			}
			group.Add(individual);
			visited[individual.Index] = true;
			for (INodeCursor nc = individual.CreateSuccessorCursor(); nc.Ok; nc.Next())
			{
				AddFamily(nc.Node, group);
			}
		}

		/// <summary>
		/// Splits a group at the first partner of a family whose other families are not connected
		/// to the rest of the group and adds the resulting parts to the given list.
		/// </summary>
		private void SplitGroup(NodeList group, ObjectList parts)
		{
			// Finds the first family, in list order, that has a successor (a child) inside this
			// same group. That child is called the partner here. If no family has one, the group
			// stays whole.
			int familyIndex = -1;
			int partnerIndex = -1;

			for (familyIndex = 0; familyIndex < group.Count; familyIndex++)
			{
				Node node = (Node) group.Get(familyIndex);
				if (!TypeFamily.Equals(node.Graph.ibgjntbabpkspnk(DpKeyFamilyType).Get(node)))
				{
					continue;
				}
				for (INodeCursor nc = node.CreateSuccessorCursor(); nc.Ok; nc.Next())
				{
					partnerIndex = group.IndexOf(nc.Node);
					if (partnerIndex > -1)
					{
						break;
					}
				}
				if (partnerIndex > -1)
				{
					break;
				}
			}

			if (partnerIndex == -1)
			{
				return;
			}

			// The partner and all its families leave the group. Other parents of those families
			// either stay behind, with their edge marked as separated, or are moved along with
			// their relatives, depending on ConnectsToPartner.
			NodeList split = new NodeList();
			Node family = (Node) group.Get(familyIndex);
			Node partner = (Node) group.Get(partnerIndex);
			NodeList separatedFamilies = new NodeList();
			group.Remove(partner);
			split.Add(partner);
			for (INodeCursor families = partner.CreateSuccessorCursor(); families.Ok; families.Next())
			{
				Node partnerFamily = families.Node;
				group.Remove(partnerFamily);
				split.Add(partnerFamily);
				for (INodeCursor parents = partnerFamily.CreatePredecessorCursor(); parents.Ok; parents.Next())
				{
					Node parent = parents.Node;
					if (parent == partner)
					{
						continue;
					}
					// When the other parent's chain of families reaches the origin family, the
					// family is recorded as separated. Otherwise that parent's whole cluster moves
					// with the partner.
					if (!ConnectsToPartner(partnerFamily, parent, family, partner))
					{
						separatedFamilies.Add(partnerFamily);
					}
					else
					{
						MoveRelatives(partnerFamily, group, split);
					}
				}
			}

			for (INodeCursor nc = separatedFamilies.Nodes(); nc.Ok; nc.Next())
			{
				Node separatedFamily = nc.Node;
				for (catmolopqhi ec = separatedFamily.CreateInEdgeCursor(); ec.Ok; ec.Next())
				{
					if (ec.Edge.Source == partner)
					{
						continue;
					}
					LayoutGraph graph = (LayoutGraph) partner.Graph;
					// In-edges from the other parent of a separated family now cross between
					// groups, so their ports go back to zero offsets and a strong any-side
					// constraint.
					graph.dmhpmanalrdkairqs(ec.Edge, new Point2D(0, 0));
					graph.ioocpoajnajjenodk(ec.Edge, new Point2D(0, 0));
					sourcePortConstraints.Set(ec.Edge, PortConstraint.Create(SideDirection.Any, true));
					targetPortConstraints.Set(ec.Edge, PortConstraint.Create(SideDirection.Any, true));
				}
			}

			// Both halves are split again until no family has a child in its own group. The split
			// part is appended only after its own sub-parts.
			SplitGroup(group, parts);
			SplitGroup(split, parts);
			parts.Add(split);
		}

		/// <summary>
		/// Each top-level query starts with an empty set of visited pairs.
		/// </summary>
		private bool ConnectsToPartner(Node family, Node individual, Node originFamily, Node partner)
		{
			return ConnectsToPartner(family, individual, originFamily, partner, new NodeSet());
		}

		private bool ConnectsToPartner(Node family, Node individual, Node originFamily, Node partner, zaldaNia.jalsaTro.Util.ISet visitedPairs)
		{
			// A (family, individual) pair seen before counts as connected, which ends the
			// recursion on cycles.
			if (!visitedPairs.Add(new NodePairKey(family, individual)))
			{
				return true;
			}
			// Walks from the individual through its other families to their other parents. It
			// returns false as soon as originFamily is reached, true when partner is met, and true
			// when the walk runs out.
			for (INodeCursor families = individual.CreateSuccessorCursor(); families.Ok; families.Next())
			{
				Node nextFamily = families.Node;
				if (nextFamily == family)
				{
					continue;
				}
				if (nextFamily == originFamily)
				{
					return false;
				}
				for (INodeCursor parents = nextFamily.CreatePredecessorCursor(); parents.Ok; parents.Next())
				{
					Node parent = parents.Node;
					if (parent == individual)
					{
						continue;
					}
					if (parent == partner)
					{
						return true;
					}
					if (!ConnectsToPartner(nextFamily, parent, originFamily, partner, visitedPairs))
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Moves the parents of family that are still in from, and their other families,
		/// recursively into to. The family itself has already been moved by the caller. The IndexOf
		/// checks stop the recursion at nodes already moved.
		/// </summary>
		private void MoveRelatives(Node family, NodeList from, NodeList to)
		{
			for (INodeCursor parents = family.CreatePredecessorCursor(); parents.Ok; parents.Next())
			{
				Node parent = parents.Node;
				if (from.IndexOf(parent) < 0)
				{
					continue;
				}
				from.Remove(parent);
				to.Add(parent);
				for (INodeCursor families = parent.CreateSuccessorCursor(); families.Ok; families.Next())
				{
					Node otherFamily = families.Node;
					if (from.IndexOf(otherFamily) <= -1)
					{
						continue;
					}
					from.Remove(otherFamily);
					to.Add(otherFamily);
					MoveRelatives(otherFamily, from, to);
				}
			}
		}

		// Disposes this run's maps and registers the caller's grouping providers again.
		private void RestoreInputGrouping(LayoutGraph graph, IDataAccessor groupDp, IDataAccessor parentNodeIdDp, IDataAccessor nodeIdDp, IDataAccessor groupNodeInsetsDp)
		{
			// DisposeMaps removes the same keys, so it must run before the caller's providers are
			// registered, or it would remove them again.
			DisposeMaps(graph);
			if (groupDp != null)
			{
				graph.jbdmqjojorqbgle(gechrcedibmb.GroupDpKey, groupDp);
			}
			if (parentNodeIdDp != null)
			{
				graph.jbdmqjojorqbgle(gechrcedibmb.ParentNodeIdDpKey, parentNodeIdDp);
			}
			if (nodeIdDp != null)
			{
				graph.jbdmqjojorqbgle(gechrcedibmb.NodeIdDpKey, nodeIdDp);
			}
			if (groupNodeInsetsDp != null)
			{
				graph.jbdmqjojorqbgle(gechrcedibmb.GroupNodeInsetsDpKey, groupNodeInsetsDp);
			}
		}

		/// <summary>
		/// Removes the data providers and the group nodes created for the layout.
		/// </summary>
		private void DisposeMaps(LayoutGraph graph)
		{
			// Each block unregisters its key, passes the map to the graph and clears the field.
			// Maps never created, for example because PrepareFamilyEdges threw early, are skipped.
			if (sourceGroupIds != null)
			{
				graph.qnrdpottoepjanmomc(PortConstraintKeys.SourceGroupIdDpKey);
				graph.kagbbnmlmefgkl(sourceGroupIds);
				sourceGroupIds = null;
			}
			if (targetGroupIds != null)
			{
				graph.qnrdpottoepjanmomc(PortConstraintKeys.TargetGroupIdDpKey);
				graph.kagbbnmlmefgkl(targetGroupIds);
				targetGroupIds = null;
			}
			if (sourcePortConstraints != null)
			{
				graph.qnrdpottoepjanmomc(PortConstraintKeys.SourcePortConstraintDpKey);
				graph.kagbbnmlmefgkl(sourcePortConstraints);
				sourcePortConstraints = null;
			}
			if (targetPortConstraints != null)
			{
				graph.qnrdpottoepjanmomc(PortConstraintKeys.TargetPortConstraintDpKey);
				graph.kagbbnmlmefgkl(targetPortConstraints);
				targetPortConstraints = null;
			}
			if (groupNodeInsetsMap != null)
			{
				graph.qnrdpottoepjanmomc(gechrcedibmb.GroupNodeInsetsDpKey);
				graph.olrqiaqbmqbflh(groupNodeInsetsMap);
				groupNodeInsetsMap = null;
			}
			if (layouterMap != null)
			{
				graph.qnrdpottoepjanmomc(LayoutMultiplexer.LayouterDpKey);
				graph.olrqiaqbmqbflh(layouterMap);
				layouterMap = null;
			}
			if (nodeIdMap != null)
			{
				graph.qnrdpottoepjanmomc(gechrcedibmb.NodeIdDpKey);
				graph.olrqiaqbmqbflh(nodeIdMap);
				nodeIdMap = null;
			}
			if (parentNodeIdMap != null)
			{
				graph.qnrdpottoepjanmomc(gechrcedibmb.ParentNodeIdDpKey);
				graph.olrqiaqbmqbflh(parentNodeIdMap);
				parentNodeIdMap = null;
			}
			if (groupMap != null)
			{
				graph.qnrdpottoepjanmomc(gechrcedibmb.GroupDpKey);
				graph.olrqiaqbmqbflh(groupMap);
				groupMap = null;
			}
			// The family group nodes created in CreateFamilyGroups are removed from the graph
			// here.
			if (familyGroups != null)
			{
				// remove Groups
				for (int i = 0; i < familyGroupNodes.Count; i++)
				{
					graph.RemoveNode((Node) familyGroupNodes.Get(i));
				}
			}
			// The sequence constraints exist only when sorting was requested.
			if (orderHistory != null)
			{
				orderHistory.Dispose();
				orderHistory = null;
			}
		}

		/// <summary>
		/// Records the edge points calculated by the core layouter.
		/// </summary>
		internal class EdgeBendRecorder : CoreDelegatingLayouter
		{
			/// <summary>
			/// Per-edge Point2D values recorded after the core layout. MirrorCoupleGroups compares
			/// their XValue with the final node positions.
			/// </summary>
			private IEdgeMap edgePoints;
			private readonly FamilyTreeLayouter owner;

			public EdgeBendRecorder(FamilyTreeLayouter owner, ILayoutStage coreLayouter) : base(coreLayouter)
			{
				this.owner = owner;
				edgePoints = MapFactory.ljhoirlirpbgbomjnsm();
			}

			public override bool eatfoodem(LayoutGraph graph)
			{
				return true;
			}

			public virtual Point2D GetEdgePoint(Edge edge)
			{
				return (Point2D) edgePoints.Get(edge);
			}

			/// <summary>
			/// The core layout runs first. In sketch mode, every edge is then visited once, as an
			/// in-edge of its target, and the Point2D from graph.qhnipfhnthllolqhk is stored for
			/// it.
			/// </summary>
			public override void PerformLayout(LayoutGraph graph)
			{
				CoreLayouter.PerformLayout(graph);
				if (owner.IsHierarchicSketchEnabled())
				{
					for (INodeCursor nc = graph.oqjttplshogij(); nc.Ok; nc.Next())
					{
						for (catmolopqhi ec = nc.Node.CreateInEdgeCursor(); ec.Ok; ec.Next())
						{
							Edge edge = ec.Edge;
							edgePoints.Set(edge, graph.qhnipfhnthllolqhk(edge));
						}
					}
				}
			}
		}

		/// <summary>
		/// Runs the group layout; with a hierarchic sketch the couples are mirrored where needed
		/// and a second incremental pass is done.
		/// </summary>
		internal class GroupPlacementLayouter : CoreDelegatingLayouter
		{
			/// <summary>
			/// The same FamilyPlacementLayouter instance the multiplexer uses. PerformLayout
			/// switches it to incremental mode for the second pass.
			/// </summary>
			private FamilyPlacementLayouter placementLayouter;
			private EdgeBendRecorder recorder;
			private readonly FamilyTreeLayouter owner;

			internal GroupPlacementLayouter(FamilyTreeLayouter owner, ILayoutStage coreLayouter, FamilyPlacementLayouter placementLayouter, EdgeBendRecorder recorder) : base(coreLayouter)
			{
				this.owner = owner;
				this.placementLayouter = placementLayouter;
				this.recorder = recorder;
			}

			public override bool eatfoodem(LayoutGraph graph)
			{
				return CoreLayouter.eatfoodem(graph);
			}

			// A group is a simple couple if it holds two parents and at most one family with children.
			private bool IsSimpleCouple(NodeList members, IDataAccessor types)
			{
				// parentEdges sums the in-degrees of the individuals. Partners A and B that each
				// have one parents' family, plus at most one family with children, give true. If
				// only A has known parents, parentEdges is 1 and the result is false.
				int parentEdges = 0;
				int families = 0;
				for (INodeCursor nc = members.Nodes(); nc.Ok; nc.Next())
				{
					Node node = nc.Node;
					if (!FamilyTreeLayouter.TypeFamily.Equals(types.Get(node)))
					{
						parentEdges += node.InDegree;
					}
					else if (node.OutDegree > 0)
					{
						families++;
					}
				}
				if (families > 1)
				{
					return false;
				}
				return parentEdges == 2;
			}

			private void MarkCoupleGroups(GroupHierarchy hierarchy, LayoutGraph graph, INodeMap coupleGroups)
			{
				IDataAccessor types = graph.ibgjntbabpkspnk(FamilyTreeLayouter.DpKeyFamilyType);
				for (INodeCursor groups = owner.familyGroupNodes.Nodes(); groups.Ok; groups.Next())
				{
					Node group = groups.Node;
					NodeList members = hierarchy.GetChildren(group);
					if (!IsSimpleCouple(members, types))
					{
						continue;
					}
					// Target constraints on the couple's incoming edges are cleared for the first
					// pass. RestoreTargetPorts sets them back to North afterwards.
					coupleGroups.SetBool(group, true);
					for (INodeCursor nc = members.Nodes(); nc.Ok; nc.Next())
					{
						Node member = nc.Node;
						if (FamilyTreeLayouter.TypeFamily.Equals(types.Get(member)))
						{
							continue;
						}
						for (catmolopqhi ec = member.CreateInEdgeCursor(); ec.Ok; ec.Next())
						{
							owner.targetPortConstraints.Set(ec.Edge, null);
						}
					}
				}
			}

			private void MirrorCoupleGroups(LayoutGraph graph, GroupHierarchy hierarchy, IDataAccessor coupleGroups, EdgeBendRecorder recorder)
			{
				IDataAccessor types = graph.ibgjntbabpkspnk(FamilyTreeLayouter.DpKeyFamilyType);
				for (INodeCursor groups = owner.familyGroupNodes.Nodes(); groups.Ok; groups.Next())
				{
					Node group = groups.Node;
					if (!coupleGroups.GetBool(group))
					{
						continue;
					}
					NodeList members = hierarchy.GetChildren(group);
					Node first = null;
					Node second = null;
					// first is the first individual with an in-edge and second is the last one.
					// Family nodes and individuals without parents are ignored.
					for (INodeCursor nc = members.Nodes(); nc.Ok; nc.Next())
					{
						Node member = nc.Node;
						if (FamilyTreeLayouter.TypeFamily.Equals(types.Get(member)) || member.InDegree <= 0)
						{
							continue;
						}
						if (first == null)
						{
							first = member;
						}
						else
						{
							second = member;
						}
					}
					if (first == null || second == null)
					{
						continue;
					}

					// Both first and second have an in-edge, so FirstInEdge exists, and the
					// recorder stored a point for it during the first pass.
					double firstX = graph.rpfjjhppok(first);
					double secondX = graph.rpfjjhppok(second);
					double firstSketchX = recorder.GetEdgePoint(first.FirstInEdge).XValue;
					double secondSketchX = recorder.GetEdgePoint(second.FirstInEdge).XValue;
					// Mirroring happens only when the two partners' current x order is the
					// opposite of the x order of their recorded points.
					bool mirror = (firstX > secondX && firstSketchX < secondSketchX)
						|| (firstX < secondX && firstSketchX > secondSketchX);
					if (!mirror)
					{
						continue;
					}

					RectangleD bounds = graph.tgpslgldspmr(group);
					for (INodeCursor nc = members.Nodes(); nc.Ok; nc.Next())
					{
						Node member = nc.Node;
						// Each member's x is reflected within the group bounds. With bounds at x
						// 100 and width 200, a member at x 120 moves to 280.
						double x = bounds.X + bounds.Width - (graph.rpfjjhppok(member) - bounds.X);
						graph.cjpolpqmf(member, x, graph.bbqcgsllfo(member));
					}
				}
			}

			private void RestoreTargetPorts(LayoutGraph graph, GroupHierarchy hierarchy, IDataAccessor coupleGroups)
			{
				IDataAccessor types = graph.ibgjntbabpkspnk(FamilyTreeLayouter.DpKeyFamilyType);
				for (INodeCursor groups = owner.familyGroupNodes.Nodes(); groups.Ok; groups.Next())
				{
					Node group = groups.Node;
					if (!coupleGroups.GetBool(group))
					{
						continue;
					}
					NodeList members = hierarchy.GetChildren(group);
					for (INodeCursor nc = members.Nodes(); nc.Ok; nc.Next())
					{
						Node member = nc.Node;
						if (FamilyTreeLayouter.TypeFamily.Equals(types.Get(member)))
						{
							continue;
						}
						for (catmolopqhi ec = member.CreateInEdgeCursor(); ec.Ok; ec.Next())
						{
							Edge edge = ec.Edge;
							// Restores the North port and the upward half-height offset that
							// PrepareFamilyEdges gave these edges.
							graph.ioocpoajnajjenodk(edge, new Point2D(0, -graph.bmkfmoraoiatd(member).Height / 2));
							owner.targetPortConstraints.Set(edge, PortConstraint.Create(SideDirection.North, true));
						}
					}
				}
			}

			public override void PerformLayout(LayoutGraph graph)
			{
				// Outside sketch mode, a single plain pass runs.
				if (!owner.IsHierarchicSketchEnabled())
				{
					CoreLayouter.PerformLayout(graph);
					return;
				}
				GroupHierarchy hierarchy = new GroupHierarchy(graph);
				INodeMap coupleGroups = MapFactory.tomgbtboqdskobodhcc();
				// Couples must be marked before the first pass, so their incoming edges are laid
				// out without target constraints.
				MarkCoupleGroups(hierarchy, graph, coupleGroups);
				CoreLayouter.PerformLayout(graph);
				MirrorCoupleGroups(graph, hierarchy, coupleGroups, recorder);
				RestoreTargetPorts(graph, hierarchy, coupleGroups);
				// GroupingContextLayouter removes this key at the end of each pass, so the family
				// insets, possibly changed by FamilyPlacementLayouter, are registered again for
				// the second pass.
				graph.jbdmqjojorqbgle(gechrcedibmb.GroupNodeInsetsDpKey, owner.groupNodeInsetsMap);

				// second pass that keeps the mirrored sketch
				ILayoutStage coreLayouter = recorder.CoreLayouter;
				if (coreLayouter is jiaikkgieral)
				{
					coreLayouter = ((jiaikkgieral) coreLayouter).CoreLayouter;
				}
				// This cast relies on the same jiaikkgieral unwrap that IsHierarchicSketchEnabled
				// checked for the same top layouter.
				IncrementalHierarchicLayouter hierarchicLayouter = (IncrementalHierarchicLayouter) coreLayouter;
				// In the second pass the hierarchic layouter runs incrementally, and
				// FamilyPlacementLayouter orders members by current x, so the mirrored arrangement
				// is kept.
				hierarchicLayouter.LayoutMode = BuildMode.Incremental;
				placementLayouter.IncrementalMode = true;
				CoreLayouter.PerformLayout(graph);
				// Both modes are reset so the next run starts from scratch.
				hierarchicLayouter.LayoutMode = BuildMode.FromScratch;
				placementLayouter.IncrementalMode = false;
				graph.qnrdpottoepjanmomc(IncrementalHierarchicLayouter.IncrementalHintsDpKey);
				hierarchy.Dispose();
			}
		}

		/// <summary>
		/// Restores the grouping of the input graph while the core layouter runs.
		/// </summary>
		private sealed class GroupingContextLayouter : CoreDelegatingLayouter
		{
			/// <summary>
			/// The hider holds the input group nodes and virtual group nodes hidden by LayoutCore.
			/// </summary>
			private readonly GraphHider hider;
			private readonly IDataAccessor groupDp;
			private readonly INodeMap isGroupNode;
			private readonly INodeMap parentNodeIds;
			private readonly INodeMap nodeIds;
			private readonly INodeMap groupNodeInsets;

			public GroupingContextLayouter(GraphHider hider, IDataAccessor groupDp, INodeMap isGroupNode, INodeMap parentNodeIds, INodeMap nodeIds, INodeMap groupNodeInsets, EdgeBendRecorder coreLayouter) : base(coreLayouter)
			{
				this.hider = hider;
				this.groupDp = groupDp;
				this.isGroupNode = isGroupNode;
				this.parentNodeIds = parentNodeIds;
				this.nodeIds = nodeIds;
				this.groupNodeInsets = groupNodeInsets;
			}

			public override bool eatfoodem(LayoutGraph graph)
			{
				return true;
			}

			public override void PerformLayout(LayoutGraph graph)
			{
				// The hidden nodes are copied before unhiding, so exactly the same nodes can be
				// hidden again afterwards.
				NodeList hiddenNodes = new NodeList(hider.GetHiddenNodes());
				hider.UnhideAll();
				// The input grouping maps are registered only if the caller had grouping. The keys
				// are removed below in either case.
				if (groupDp != null)
				{
					graph.jbdmqjojorqbgle(gechrcedibmb.GroupDpKey, isGroupNode);
					graph.jbdmqjojorqbgle(gechrcedibmb.ParentNodeIdDpKey, parentNodeIds);
					graph.jbdmqjojorqbgle(gechrcedibmb.NodeIdDpKey, nodeIds);
					graph.jbdmqjojorqbgle(gechrcedibmb.GroupNodeInsetsDpKey, groupNodeInsets);
				}
				// Only the core layout sees the input and virtual group nodes. The outer stages
				// work on the graph without them.
				ApplyCoreLayout(graph);
				hider.HideNodes(hiddenNodes);
				graph.qnrdpottoepjanmomc(gechrcedibmb.GroupDpKey);
				graph.qnrdpottoepjanmomc(gechrcedibmb.ParentNodeIdDpKey);
				graph.qnrdpottoepjanmomc(gechrcedibmb.NodeIdDpKey);
				graph.qnrdpottoepjanmomc(gechrcedibmb.GroupNodeInsetsDpKey);
			}
		}

		/// <summary>
		/// Set key for ConnectsToPartner. Equality compares both nodes by reference and in order,
		/// so (a, b) and (b, a) are different keys.
		/// </summary>
		private sealed class NodePairKey
		{
			private readonly Node first;
			private readonly Node second;

			internal NodePairKey(Node first, Node second)
			{
				this.first = first;
				this.second = second;
			}

			public override bool Equals(object o)
			{
				if (this == o)
				{
					return true;
				}
				if (o == null || GetType() != o.GetType())
				{
					return false;
				}
				NodePairKey other = (NodePairKey) o;
				return second == other.second && first == other.first;
			}

			public override int GetHashCode()
			{
				// The hash combines the two node hashes as 31 * hash(first) + hash(second),
				// consistent with the ordered equality.
				int hash = first.GetHashCode();
				hash = 31 * hash + second.GetHashCode();
				return hash;
			}
		}

		/// <summary>
		/// Places the individuals and family nodes inside a family group.
		/// </summary>
		internal class FamilyPlacementLayouter : ILayoutStage
		{
			/// <summary>
			/// Set only by GroupPlacementLayouter around its second pass.
			/// </summary>
			private bool incrementalMode;
			private FamilyPlacementLayouter.ValueOrderComparer comparer;
			/// <summary>
			/// Filled by PlaceFamilies for each family and used by the comparer as its primary key.
			/// </summary>
			private INodeMap descendantCounts;
			private readonly FamilyTreeLayouter owner;

			internal FamilyPlacementLayouter(FamilyTreeLayouter owner)
			{
				this.owner = owner;
				incrementalMode = false;
				descendantCounts = MapFactory.tomgbtboqdskobodhcc();
				// The comparer keeps the outDegreeMap instance present now, so this object must be
				// constructed after CountOutDegrees.
				comparer = new FamilyPlacementLayouter.ValueOrderComparer(this, descendantCounts, owner.outDegreeMap);
			}

			public virtual bool IncrementalMode
			{
				get
				{
					return incrementalMode;
				}
				set
				{
					incrementalMode = value;
				}
			}

			public virtual bool eatfoodem(LayoutGraph graph)
			{
				return true;
			}

			/// <summary>
			/// Called with the content of one family group.
			/// </summary>
			public virtual void PerformLayout(LayoutGraph graph)
			{
				// A single node needs no arrangement.
				if (graph.NodeCount == 1)
				{
					return;
				}

				IDataAccessor types = graph.ibgjntbabpkspnk(FamilyTreeLayouter.DpKeyFamilyType);

				// The degrees are those counted on the whole input graph, so this case applies
				// only when neither node has two parents there.
				if (graph.NodeCount == 2 && owner.partnerlessBelow
					&& owner.inDegreeMap.GetInt(graph.FirstNode) < 2 && owner.inDegreeMap.GetInt(graph.LastNode) < 2)
				{
					// a single individual with its own family: place the family node below
					Node individual = null;
					Node family = null;
					for (INodeCursor nc = graph.oqjttplshogij(); nc.Ok; nc.Next())
					{
						Node node = nc.Node;
						if (FamilyTreeLayouter.TypeFamily.Equals(types.Get(node)))
						{
							family = node;
						}
						else
						{
							individual = node;
						}
					}
					// The family node goes below the individual at a distance of
					// offsetForFamilyNodes, and both edge ends are reset to point (0, 0).
					if (individual != null && family != null)
					{
						INodeLayout individualLayout = graph.bmkfmoraoiatd(individual);
						INodeLayout familyLayout = graph.bmkfmoraoiatd(family);
						individualLayout.SetLocation(-individualLayout.Width / 2, 0);
						familyLayout.SetLocation(-familyLayout.Width / 2, individualLayout.Height + owner.offsetForFamilyNodes);
						for (catmolopqhi ec = family.CreateInEdgeCursor(); ec.Ok; ec.Next())
						{
							dlnsbikeset edgeLayout = graph.krhslnorobgml(ec.Edge);
							edgeLayout.ClearPoints();
							edgeLayout.SourcePoint = new Point2D(0, 0);
							edgeLayout.TargetPoint = new Point2D(0, 0);
						}
						Insets insets = (Insets) owner.groupNodeInsetsMap.Get(individual);
						// The bottom inset becomes -(offset + family height). With offset 10 and a
						// family 20 high, it is -30.
						owner.groupNodeInsetsMap.Set(individual, new Insets(insets.top, insets.left, -owner.offsetForFamilyNodes - graph.bmkfmoraoiatd(family).Height, insets.right));
						return;
					}
				}

				// determine the order of the nodes
				NodeList order = new NodeList();
				// In incremental mode, the current x order from the previous pass is kept.
				if (incrementalMode)
				{
					order.jjemsm(graph.oqjttplshogij());
					order.Sort(new FamilyPlacementLayouter.NodeXComparer(this, graph));
				}
				else
				{
					NodeList individuals = new NodeList();
					NodeList families = new NodeList();
					for (INodeCursor nc = graph.oqjttplshogij(); nc.Ok; nc.Next())
					{
						Node node = nc.Node;
						if (FamilyTreeLayouter.TypeFamily.Equals(types.Get(node)))
						{
							families.Add(node);
						}
						else
						{
							individuals.Add(node);
						}
					}
					// The root is the first individual with the most families, since ties do not
					// replace it because the test is strictly greater.
					Node root = null;
					int maxFamilies = 0;
					for (int i = 0; i < individuals.Count; i++)
					{
						Node individual = (Node) individuals.Get(i);
						if (individual.CreateSuccessorCursor().Size > maxFamilies)
						{
							maxFamilies = individual.CreateSuccessorCursor().Size;
							root = individual;
						}
					}
					individuals.Remove(root);
					order.Add(root);
					PlaceFamilies(individuals, families, order, root);
				}

				// place the nodes from left to right
				NodeList familyNodes = new NodeList();
				NodeList individualNodes = new NodeList();
				ObjectList familyPositions = new ObjectList();
				// Nodes are laid left to right, vertically centred on y 0. An individual advances
				// x by its width. A family node is centred in max(1.5 width, spacing). With
				// spacing 30 and width 10, it sits at x+10 and x advances by 30. x is an int, so
				// each advance is truncated.
				int x = 0;
				double maxHeight = 0;
				double minHeight = double.MaxValue;
				for (int i = 0; i < order.Count; i++)
				{
					Node node = (Node) order.Get(i);
					INodeLayout nodeLayout = graph.bmkfmoraoiatd(node);
					if (!FamilyTreeLayouter.TypeFamily.Equals(types.Get(node)))
					{
						individualNodes.Add(node);
						minHeight = Math.Min(nodeLayout.Height, minHeight);
						maxHeight = Math.Max(nodeLayout.Height, maxHeight);
						nodeLayout.SetLocation(x, -nodeLayout.Height / 2);
						x = (int) (x + nodeLayout.Width);
					}
					else
					{
						familyNodes.Add(node);
						familyPositions.Add(i);
						nodeLayout.SetLocation(x + Math.Max((owner.spacingBetweenFamilyMembers - nodeLayout.Width) / 2, nodeLayout.Width / 4), -nodeLayout.Height / 2);
						x = (int) (x + Math.Max(nodeLayout.Width * 1.5, owner.spacingBetweenFamilyMembers));
					}
				}

				// With alignment 1, all individuals' bottoms line up at minHeight/2. With
				// alignment -1, all tops line up at -minHeight/2. For minHeight 40 and a node 60
				// high, y becomes -40 or -20.
				if (owner.alignment != 0)
				{
					for (int i = 0; i < individualNodes.Count; i++)
					{
						INodeLayout nodeLayout = graph.bmkfmoraoiatd((Node) individualNodes.Get(i));
						if (owner.alignment == 1)
						{
							nodeLayout.SetLocation(nodeLayout.X, -(nodeLayout.Height - minHeight / 2));
						}
						else
						{
							nodeLayout.SetLocation(nodeLayout.X, -minHeight / 2);
						}
					}
				}

				// decide which family nodes are moved below the partners
				int[] shifted = new int[order.Count];
				// Starts at -2, so the first family, at position 0 or more, can never count as
				// directly following an unshifted family.
				int previousPosition = -2;
				for (int i = 0; i < familyNodes.Count; i++)
				{
					Node family = (Node) familyNodes.Get(i);
					bool shift = false;
					int position = MathUtils.b((IConvertible) familyPositions.Get(i));
					// A family moves below the partners when the option forces it, when it
					// directly follows a family left in the row, or when any parent is more than
					// two positions away.
					if (owner.familyNodesAlwaysBelow || (previousPosition == position - 1 && shifted[previousPosition] == 0))
					{
						shift = true;
					}
					else
					{
						for (INodeCursor parents = family.CreatePredecessorCursor(); parents.Ok; parents.Next())
						{
							if (Math.Abs(order.IndexOf(parents.Node) - position) > 2)
							{
								shift = true;
								break;
							}
						}
					}

					// shifted is indexed by position in order, so the level and edge routing code
					// below can count the shifted families between two positions.
					if (shift)
					{
						shifted[position] = 1;
					}
					else
					{
						// the family node stays between its parents
						Point2D origin = new Point2D(0, 0);
						for (catmolopqhi ec = family.CreateInEdgeCursor(); ec.Ok; ec.Next())
						{
							Edge edge = ec.Edge;
							dlnsbikeset edgeLayout = graph.krhslnorobgml(edge);
							edgeLayout.ClearPoints();
							// A family left in the row connects straight to its parents. When
							// alignment is not 0, the source point is set through
							// graph.bgtrqgshfprimnqfe at the parent's horizontal centre with y 0.
							if (owner.alignment != 0)
							{
								INodeLayout sourceLayout = graph.bmkfmoraoiatd(edge.Source);
								graph.bgtrqgshfprimnqfe(edge, new Point2D(sourceLayout.X + sourceLayout.Width / 2, 0));
							}
							else
							{
								edgeLayout.SourcePoint = origin;
							}
							edgeLayout.TargetPoint = origin;
						}
						// Only shifted families remain in both lists. Decrementing i keeps the two
						// lists aligned while removing entries.
						familyNodes.Remove(i);
						familyPositions.Remove(i);
						i--;
					}
					previousPosition = position;
				}

				// familyY is the y below which shifted families start. It equals the bottom of the
				// tallest individual for alignment 0 and -1, and the shared bottom for alignment
				// 1.
				double familyY = maxHeight / 2;
				if (owner.alignment == 1)
				{
					familyY = minHeight / 2;
				}
				else if (owner.alignment == -1)
				{
					familyY = maxHeight - minHeight / 2;
				}

				// place the shifted family nodes in levels below the partners
				double familiesBottom = familyY;
				for (int i = 0; i < familyNodes.Count; i++)
				{
					Node family = (Node) familyNodes.Get(i);
					int position = MathUtils.b((IConvertible) familyPositions.Get(i));
					// The level is the largest number of shifted positions between the family and
					// one of its parents, counting itself, so it is at least 1. The family sits
					// lower for each shifted family it must pass.
					int level = 0;
					for (INodeCursor parents = family.CreatePredecessorCursor(); parents.Ok; parents.Next())
					{
						int parentPosition = order.IndexOf(parents.Node);
						int from = Math.Min(position, parentPosition);
						int to = Math.Max(position, parentPosition);
						int count = 0;
						for (int j = from; j <= to; j++)
						{
							count += shifted[j];
						}
						level = Math.Max(count, level);
					}
					INodeLayout familyLayout = graph.bmkfmoraoiatd(family);
					// With offset 10, height 20 and familyY 30, level 1 gives y 40 and level 2
					// gives y 70.
					double y = familyY + owner.offsetForFamilyNodes + (familyLayout.Height + owner.offsetForFamilyNodes) * (level - 1);
					familyLayout.SetLocation(familyLayout.X, y);
					familiesBottom = Math.Max(familiesBottom, y + familyLayout.Height);
				}

				// route the edges from the individuals to the shifted family nodes
				for (int i = 0; i < individualNodes.Count; i++)
				{
					Node individual = (Node) individualNodes.Get(i);
					int individualPosition = order.IndexOf(individual);
					int count = 0;
					EdgeList shiftedEdges = new EdgeList();
					for (catmolopqhi ec = individual.CreateOutEdgeCursor(); ec.Ok; ec.Next())
					{
						Edge edge = ec.Edge;
						int targetPosition = order.IndexOf(edge.Target);
						if (shifted[targetPosition] > 0)
						{
							shiftedEdges.Add(edge);
							count++;
						}
					}
					if (count <= 0)
					{
						continue;
					}

					INodeLayout individualLayout = graph.bmkfmoraoiatd(individual);
					// With width 80 and three such edges, step is 20 and the offsets are 20, 40
					// and 60.
					double step = individualLayout.Width / (count + 1);
					int[] distances = new int[shiftedEdges.Count];
					double[] offsets = new double[shiftedEdges.Count];
					for (int j = 0; j < shiftedEdges.Count; j++)
					{
						// Targets to the right get 2 * order.Count subtracted, so they rank below
						// every left target. The smaller the adjusted distance, the larger the
						// offset. With distances -1, -3 and a right target at +2 among 6 nodes
						// (giving -10), the offsets are 20, 40 and 60.
						distances[j] = order.IndexOf(((Edge) shiftedEdges.Get(j)).Target) - individualPosition;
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

					for (int j = 0; j < shiftedEdges.Count; j++)
					{
						Edge edge = (Edge) shiftedEdges.Get(j);
						dlnsbikeset edgeLayout = graph.krhslnorobgml(edge);
						edgeLayout.ClearPoints();
						edgeLayout.TargetPoint = new Point2D(0, 0);
						double offset = offsets[j];
						INodeLayout targetLayout = graph.bmkfmoraoiatd(edge.Target);
						double targetY = targetLayout.Y + targetLayout.Height / 2;
						INodeLayout sourceLayout = graph.bmkfmoraoiatd(individual);
						// The source point is offset - width/2 from the centre, which matches the
						// bend at X + offset. The bend sits at the family's centre height.
						edgeLayout.SourcePoint = new Point2D(offset - sourceLayout.Width / 2, 0);
						edgeLayout.AddPoint(sourceLayout.X + offset, targetY);
					}
				}

				// adjust the insets of the group to the shifted family nodes
				Insets groupInsets = (Insets) owner.groupNodeInsetsMap.Get(individualNodes.Get(0));
				double top = groupInsets.top;
				double bottom = groupInsets.bottom;
				// With familiesBottom 70 and familyY 30, alignment 0 sets top to 40 and alignment
				// 1 sets bottom to -40. Alignment -1 keeps the old insets.
				if (owner.alignment == 0)
				{
					top = familiesBottom - familyY;
				}
				else if (owner.alignment == 1)
				{
					bottom = familyY - familiesBottom;
				}
				owner.groupNodeInsetsMap.Set(individualNodes.Get(0), new Insets(top, groupInsets.left, bottom, groupInsets.right));
			}

			/// <summary>
			/// Inserts the families of the given individual and their other parents into the order.
			/// </summary>
			private void PlaceFamilies(NodeList individuals, NodeList families, NodeList order, Node individual)
			{
				// Only families not yet placed are taken, since families.Remove succeeds once per
				// family. Each is scored by CountDescendants before sorting.
				NodeList ownFamilies = new NodeList();
				for (INodeCursor nc = individual.CreateSuccessorCursor(); nc.Ok; nc.Next())
				{
					Node family = nc.Node;
					if (families.Remove(family))
					{
						int size = CountDescendants(family, individual, new NodeList(individual));
						descendantCounts.SetInt(family, size);
						ownFamilies.Add(family);
					}
				}

				// The comparer sorts by descendant count first and uses outdegree to break ties.
				ownFamilies.Sort(comparer);
				IDataAccessor types = individual.Graph.ibgjntbabpkspnk(FamilyTreeLayouter.DpKeyFamilyType);
				bool insertRight = false;
				// A single family of the individual standing last in the order goes to its right.
				if (ownFamilies.Count == 1 && order.IndexOf(individual) == order.Count - 1)
				{
					insertRight = true;
				}

				int sort = owner.sortFamilyMembers;
				// For sort 2 or 4, all families go to one end. With sort 4, a male individual's
				// families are appended at the end and a female's go to the front. Sort 2 reverses
				// this.
				if (sort == 2 || sort == 4)
				{
					for (int i = 0; i < ownFamilies.Count; i++)
					{
						if ((sort == 4) != FamilyTreeLayouter.TypeMale.Equals(types.Get(individual)))
						{
							order.Add(0, ownFamilies.Get(i));
						}
						else
						{
							order.Add(ownFamilies.Get(i));
						}
					}
				}
				else if (sort != 0 && order.Count == 1 && ownFamilies.Count == 1)
				{
					// For the remaining non-zero sort values, this applies only to the root's
					// single family. Sort 3 behaves like 4 above.
					if ((sort == 3) != FamilyTreeLayouter.TypeMale.Equals(types.Get(individual)))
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
					// alternate the families left and right of the individual
					int left = order.IndexOf(individual);
					int right = order.IndexOf(individual) + 1;
					// Even indices insert at left, which pushes the individual right. Odd indices
					// insert at right. right grows every time. An individual at 0 with F0, F1, F2
					// gives F2, F0, I, F1.
					for (int i = 0; i < ownFamilies.Count; i++)
					{
						if (i % 2 != 0 || insertRight)
						{
							order.Add(right, ownFamilies.Get(i));
						}
						else
						{
							order.Add(left, ownFamilies.Get(i));
						}
						right++;
					}
				}

				// Partners placed during this call are expanded afterwards, so each recursion sees
				// this individual's families already in place.
				NodeList partners = new NodeList();
				for (int i = 0; i < ownFamilies.Count; i++)
				{
					bool hasPartner = false;
					Node family = (Node) ownFamilies.Get(i);
					Node partner = null;
					// partner becomes the first parent other than the individual. If there is
					// none, it ends up as the individual itself and hasPartner stays false.
					for (INodeCursor parents = family.CreatePredecessorCursor(); parents.Ok; parents.Next())
					{
						partner = parents.Node;
						if (partner != individual)
						{
							hasPartner = true;
							break;
						}
					}

					// A partner not yet placed goes on the far side of the family, so the family
					// sits between the two. For order I, F this gives I, F, P.
					if (individuals.Remove(partner))
					{
						partners.Add(partner);
						if (order.IndexOf(individual) <= order.IndexOf(family))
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
						// the partner is already placed: move the family next to its rightmost parent
						int position = 0;
						// The position is computed after removal. Inserting at the rightmost
						// parent's index puts the family just before that parent.
						order.Remove(family);
						for (INodeCursor parents = family.CreatePredecessorCursor(); parents.Ok; parents.Next())
						{
							position = Math.Max(order.IndexOf(parents.Node), position);
						}
						order.Add(position, family);
					}
				}

				for (int i = 0; i < partners.Count; i++)
				{
					PlaceFamilies(individuals, families, order, (Node) partners.Get(i));
				}
			}

			private int CountDescendants(Node family, Node individual, NodeList visited)
			{
				int count = 1;
				for (INodeCursor parents = family.CreatePredecessorCursor(); parents.Ok; parents.Next())
				{
					Node parent = parents.Node;
					// visited starts with the individual, so the search never turns back through
					// it or through any parent already seen.
					if (parent == individual || visited.IndexOf(parent) != -1)
					{
						continue;
					}
					visited.Add(parent);
					for (INodeCursor families = parent.CreateSuccessorCursor(); families.Ok; families.Next())
					{
						Node otherFamily = families.Node;
						if (otherFamily == family)
						{
							continue;
						}
						count += CountDescendants(otherFamily, parent, visited);
					}
				}
				return count;
			}

			internal class ValueOrderComparer : System.Collections.IComparer
			{
				private IDataAccessor primaryValues;
				private IDataAccessor secondaryValues;
				private readonly FamilyPlacementLayouter owner;

				internal ValueOrderComparer(FamilyPlacementLayouter owner, IDataAccessor primaryValues, IDataAccessor secondaryValues)
				{
					this.owner = owner;
					this.primaryValues = primaryValues;
					this.secondaryValues = secondaryValues;
				}

				public virtual int Compare(object o1, object o2)
				{
					// Both keys are read as ints for the compared nodes.
					int result = SortHelper.Compare(primaryValues.GetInt(o1), primaryValues.GetInt(o2));
					if (result != 0)
					{
						return result;
					}
					return SortHelper.Compare(secondaryValues.GetInt(o1), secondaryValues.GetInt(o2));
				}
			}

			internal class NodeXComparer : System.Collections.IComparer
			{
				private LayoutGraph graph;
				private readonly FamilyPlacementLayouter owner;

				internal NodeXComparer(FamilyPlacementLayouter owner, LayoutGraph graph)
				{
					this.owner = owner;
					this.graph = graph;
				}

				public virtual int Compare(object o1, object o2)
				{
					return SortHelper.Compare(graph.rpfjjhppok((Node) o1), graph.rpfjjhppok((Node) o2));
				}
			}
		}
	}
}
