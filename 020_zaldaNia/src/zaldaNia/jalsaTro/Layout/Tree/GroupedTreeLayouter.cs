/*
 * Lays out a tree-shaped LayoutGraph by one of two paths. When every setting is at its default and
 * the graph has no nested grouping, LayoutCore runs a SimpleTreeLayouter and then a
 * PolylineSimplifier. Otherwise, layout gives each node a subtree placer, a child comparator and a
 * port processor through three temporary node maps. It then reverses a precomputed edge list and
 * hands the graph to the nested LabelingTreeLayouter. Most properties only store values that are
 * read when LayoutCore runs; the two labeling setters rebuild the label layouter at once.
 */
using System;
using System.Collections;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Layout.Grouping;
using zaldaNia.jalsaTro.Util;
#pragma warning disable 1591
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public class GroupedTreeLayouter : TreeLayouterBase
	{
		/// <summary>
		/// Values that requiresExtendedLayout counts as untouched; any other vertical alignment, or
		/// any other bus alignment while RootAlignment is 1, sends LayoutCore down the full path.
		/// </summary>
		internal const double DefaultBusAlignment = 0.3;
		internal const double DefaultVerticalAlignment = 0.5;

		private IComparer comparator;
		/// <summary>
		/// The initial 0 makes layout create no port processors and skip the port pass; only 1 and
		/// 2 install ChildPlacer instances.
		/// </summary>
		private int portStyle;
		private int splitType;
		private bool integratedNodeLabeling = false;
		private bool integratedEdgeLabeling = false;
		private NodePlacerBase.Matrix modificationMatrix;
		/// <summary>
		/// Kept in 0..5 by the LayeringPolicy setter; the initial 5 gives every node the default
		/// placer and the shared comparator.
		/// </summary>
		private sbyte rootChoicePolicy = 5;
		private bool supportGrouping = true;
		private bool globalLayering = true;
		private double minimumNodeDistance = 20;
		private double minimumLayerDistance = 40;
		private double busAlignment = DefaultBusAlignment;
		private double verticalAlignment = DefaultVerticalAlignment;

		public GroupedTreeLayouter()
		{
			// The shared comparator, handed to every node whose placer is not one of the
			// specialized leaf-fan placers.
			comparator = new EdgeTargetComparer();
			modificationMatrix = NodePlacerBase.Matrix.Default;
			// Starts false because supportGrouping starts true; the GroupingSupported setter keeps
			// the two opposite afterwards.
			GroupingEnabled = !supportGrouping;
			if (GroupingStage is GroupingLayouter)
			{
				((GroupingLayouter) GroupingStage).HidingEmptyGroupNodes = false;
			}
			// Replaces the inherited orientation stage; the nested LabelingTreeLayouter later runs
			// with its own orientation stage disabled.
			PartitionOrientationLayouter orientationLayouter = new PartitionOrientationLayouter();
			orientationLayouter.ConsiderEdgeLabels = false;
			OrientationStage = orientationLayouter;
		}

		public override bool CanLayoutCore(LayoutGraph graph)
		{
			// LayoutCore calls this first and throws when it fails.
			return GenericTreeLayouter.CheckLayoutable(graph, GroupingSupported);
		}

		/// <summary>
		/// Specifies whether the computed layering should be global, that is layers
		/// are aligned regardless of the sub-tree they belong to.
		/// </summary>
		public virtual bool EnforceGlobalLayering
		{
			get { return globalLayering; }
			set { globalLayering = value; }
		}

		/// <summary>
		/// Selects the rule by which the arrangement of the children of each node is determined.
		/// </summary>
		public virtual LeafArrangement LayeringPolicy
		{
			get { return (LeafArrangement) rootChoicePolicy; }
			set
			{
				sbyte policy = (sbyte) value;
				// Rejecting values outside 0..5 means the node loop in layout only ever sees
				// policies 0 to 5.
				if (policy < 0 || policy > 5)
				{
					throw new System.ArgumentException("Invalid policy: " + policy);
				}
				this.rootChoicePolicy = policy;
			}
		}

		private sbyte getRootRoutingStyle()
		{
			// RootAlignment 0 maps to routing style 3 and every other value to 1; rootPositioner
			// uses the result, and it is the default placer only when global layering is off.
			return (int) RootAlignment == 0 ? (sbyte) 3 : (sbyte) 1;
		}

		/// <summary>
		/// Returns whether or not grouping by nesting containment is supported by this layout algorithm.
		/// </summary>
		public virtual bool GroupingSupported
		{
			get { return supportGrouping; }
			set
			{
				this.supportGrouping = value;
				this.GroupingEnabled = !value;
			}
		}

		public override void LayoutCore(LayoutGraph graph)
		{
			// A graph that fails the check stops before any data provider is added.
			if (!CanLayoutCore(graph))
			{
				throw new ClusteringArgumentException("Graph is not a tree");
			}
			// The simple path uses only the comparator, routing, distances and port style.
			if (requiresExtendedLayout(graph))
			{
				layout(graph);
			}
			else
			{
				layoutSimple(graph);
				new PolylineSimplifier().PerformLayout(graph);
			}
		}

		private bool requiresExtendedLayout(LayoutGraph graph)
		{
			// False only when all conditions hold. For example, BusAlignment 0.4 keeps the simple
			// path while RootAlignment is 0, but forces the full path once RootAlignment is 1.
			if (modificationMatrix == NodePlacerBase.Matrix.Default && !integratedNodeLabeling && !integratedEdgeLabeling
			    && !requiresGroupHandling(graph) && verticalAlignment == DefaultVerticalAlignment
			    && (splitType != 1 || busAlignment == DefaultBusAlignment)
			    && rootChoicePolicy == 5 && globalLayering)
			{
				return false;
			}
			return true;
		}

		private bool requiresGroupHandling(LayoutGraph graph)
		{
			// A flat group hierarchy, or grouping data with grouping unsupported, still allows the
			// simple path.
			if (GroupingSupported && GroupHierarchy.HasGroupingData(graph))
			{
				return !GroupHierarchy.IsFlat(graph);
			}
			return false;
		}

		private void layoutSimple(LayoutGraph graph)
		{
			// Reads the virtual properties, while layout reads the backing fields directly.
			SimpleTreeLayouter simpleLayouter = new SimpleTreeLayouter();
			simpleLayouter.SetComparator(Comparator);
			simpleLayouter.SetEdgeRouting((int) RootAlignment);
			simpleLayouter.SetLayerDistance(MinimalLayerDistance);
			simpleLayouter.SetNodeDistance(MinimalNodeDistance);
			simpleLayouter.SetPortStyle((int) PortStyle);
			simpleLayouter.DoLayout(graph);
		}

		/// <summary>
		/// Assigns a node placer, a child comparator and a port assignment to each node
		/// and runs the generic tree layout with these settings.
		/// </summary>
		/// <param name="graph">the drawing to be layouted</param>
		private void layout(LayoutGraph graph)
		{
			// Registered under GenericTreeLayouter's keys so the generic layout and
			// ChildPlacer.Process can read them; all three are disposed and unregistered at the
			// end of this method.
			INodeMap nodePlacers = graph.CreateNodeMap();
			graph.AddDataProvider(GenericTreeLayouter.NodePlacerDpKey, nodePlacers);
			INodeMap childComparators = graph.CreateNodeMap();
			graph.AddDataProvider(GenericTreeLayouter.ChildComparatorDpKey, childComparators);
			INodeMap portAssignments = graph.CreateNodeMap();
			graph.AddDataProvider(GenericTreeLayouter.PortAssignmentDpKey, portAssignments);

			// Default placer when global layering is on; its matrix, spacings, alignments and
			// labeling flag mirror this layouter's settings.
			LayeredNodePlacer layoutPositioner = new LayeredNodePlacer(modificationMatrix, (object) modificationMatrix);
			layoutPositioner.LayerSpacing = minimumLayerDistance;
			layoutPositioner.Spacing = minimumNodeDistance;
			layoutPositioner.RootAlignment = (EdgeStyle) splitType;
			layoutPositioner.BusAlignment = busAlignment;
			layoutPositioner.VerticalAlignment = verticalAlignment;

			// Polyline labeling is on when either edge or node labeling is integrated.
			bool label;
			if (integratedEdgeLabeling)
			{
				label = true;
			}
			else
			{
				label = integratedNodeLabeling;
			}
			layoutPositioner.PolylineLabelingEnabled = label;

			// Default placer when global layering is off.
			TreeEdgeRouter rootPositioner = new TreeEdgeRouter();
			rootPositioner.ChildPlacementMode = ConnectorDirection.HorizontalDownward;
			rootPositioner.RootAlignmentMode = BusAttachment.Median;
			rootPositioner.VerticalDistance = minimumLayerDistance;
			rootPositioner.HorizontalDistance = minimumNodeDistance;
			rootPositioner.EdgeRoutingStyle = (BusRoutingStyle) getRootRoutingStyle();

			// Used for policy 1 on nodes with two or more leaf children; both of its distances are
			// then set to the layer distance.
			TreeEdgeRouter leftPositioner = new TreeEdgeRouter(ConnectorDirection.HorizontalDownward, BusAttachment.Median,
			                                                   BusRoutingStyle.Fork, 20, 80);
			leftPositioner.ChildPlacementMode = ConnectorDirection.VerticalToLeft;
			leftPositioner.RootAlignmentMode = BusAttachment.LeadingOnBus;
			leftPositioner.EdgeRoutingStyle = BusRoutingStyle.ForkAtRoot;
			leftPositioner.VerticalDistance = minimumLayerDistance;
			leftPositioner.HorizontalDistance = minimumLayerDistance;

			// Mirror of leftPositioner, used for policy 2 and for smaller leaf fans under policies
			// 0 and 3.
			TreeEdgeRouter rightPositioner = new TreeEdgeRouter(ConnectorDirection.HorizontalDownward, BusAttachment.Median,
			                                                    BusRoutingStyle.Fork, 20, 80);
			rightPositioner.ChildPlacementMode = ConnectorDirection.VerticalToRight;
			rightPositioner.RootAlignmentMode = BusAttachment.LeadingOnBus;
			rightPositioner.EdgeRoutingStyle = BusRoutingStyle.ForkAtRoot;
			rightPositioner.VerticalDistance = minimumLayerDistance;
			rightPositioner.HorizontalDistance = minimumLayerDistance;

			// Used for larger leaf fans under policies 0 and 3; its horizontal gap is half the
			// layer distance, e.g. 20 for the default 40.
			LeftRightPlacer left = new LeftRightPlacer();
			left.PlaceLastOnBottom = false;
			left.HorizontalDistance = minimumLayerDistance * 0.5;
			left.VerticalDistance = minimumLayerDistance;

			// A separate LayeredNodePlacer set up like layoutPositioner but with DendrogramStyle;
			// policy 4 gives it to every node.
			LayeredNodePlacer dendrogramPositioner = new LayeredNodePlacer(modificationMatrix, (object) modificationMatrix);
			dendrogramPositioner.LayerSpacing = minimumLayerDistance;
			dendrogramPositioner.Spacing = minimumNodeDistance;
			dendrogramPositioner.RootAlignment = (EdgeStyle) splitType;
			dendrogramPositioner.BusAlignment = busAlignment;
			dendrogramPositioner.VerticalAlignment = verticalAlignment;
			bool layeredLabels;
			if (integratedEdgeLabeling)
			{
				layeredLabels = true;
			}
			else
			{
				layeredLabels = integratedNodeLabeling;
			}
			dendrogramPositioner.PolylineLabelingEnabled = layeredLabels;
			dendrogramPositioner.DendrogramStyle = true;

			// Style 1 gives top in-ports with centered out-ports, and style 2 gives top in-ports
			// with distributed out-ports; any other style leaves this null for every node.
			INodeProcessor childPorts = null;
			int styleType = (int) PortStyle;
			switch (styleType)
			{
				case 1:
					childPorts = new ChildPlacer(ChildPlacer.InPortTop, ChildPlacer.OutPortCenter);
					break;
				case 2:
					childPorts = new ChildPlacer(ChildPlacer.InPortTop, ChildPlacer.OutPortDistributed);
					break;
			}

			ISubtreePlacer defaultPlacer;
			if (EnforceGlobalLayering)
			{
				defaultPlacer = layoutPositioner;
			}
			else
			{
				defaultPlacer = rootPositioner;
			}

			// Computed before any edge is reversed; the placer and port passes below read in-edges
			// and successors in the graph's current direction.
			EdgeList treeEdges = TreeAlgorithms.GetDfsTreeEdges(graph);
			DataMap maxOutDegrees = new HashMapping();
			sbyte policy = (sbyte) LayeringPolicy;
			for (INodeCursor nodes = graph.CreateNodeCursor(); nodes.Ok; nodes.Next())
			{
				Node node = nodes.Node;
				if (policy == 5)
				{
					nodePlacers.Set(node, defaultPlacer);
					childComparators.Set(node, comparator);
				}
				else if (policy == 0 || policy == 1 || policy == 2 || policy == 3)
				{
					// leafChildCount is -1 when some child has children, 0 for a leaf and 1 for a
					// single leaf child. All of these keep the default placer, so only nodes with
					// two or more leaf children get a specialized placer.
					if (leafChildCount(node) <= 1)
					{
						nodePlacers.Set(node, defaultPlacer);
						childComparators.Set(node, comparator);
					}
					else
					{
						if (policy == 1)
						{
							nodePlacers.Set(node, leftPositioner);
						}
						else if (policy == 2)
						{
							nodePlacers.Set(node, rightPositioner);
						}
						else if (policy == 3)
						{
							// Policy 3: two leaf children go to the right-hand placer, three or
							// more to the LeftRightPlacer.
							if (leafChildCount(node) <= 2)
							{
								nodePlacers.Set(node, rightPositioner);
							}
							else
							{
								nodePlacers.Set(node, left);
							}
						}
						else
						{
							// Policy 0: a node whose largest sibling leaf fan is 6 gets bound 3,
							// so four leaves pick the LeftRightPlacer and three pick
							// rightPositioner.
							if (leafChildCount(node) <= 2 || !outDegreeLargerThan(node, maxOutDegrees))
							{
								nodePlacers.Set(node, rightPositioner);
							}
							else
							{
								nodePlacers.Set(node, left);
							}
						}
						// Specialized placers get no child comparator.
						childComparators.Set(node, null);
					}
				}
				else if (policy == 4)
				{
					nodePlacers.Set(node, dendrogramPositioner);
					childComparators.Set(node, comparator);
				}
				else
				{
					nodePlacers.Set(node, defaultPlacer);
					childComparators.Set(node, comparator);
				}
				// Every node first gets the shared processor, possibly null, and the pass below
				// may replace it.
				portAssignments.Set(node, childPorts);
			}

			// Ports are overridden by the parent's placer. Children of rightPositioner enter from
			// the left and children of leftPositioner from the right. Children of the
			// LeftRightPlacer alternate sides. With distributed style, the parent's out-ports are
			// reordered too. An in-port stays unchanged when its edge has label data.
			if (styleType == 2 || styleType == 1)
			{
				INodeProcessor fromLeft = new ChildPlacer(ChildPlacer.InPortLeft, ChildPlacer.OutPortCenter);
				INodeProcessor fromRight = new ChildPlacer(ChildPlacer.InPortRight, ChildPlacer.OutPortCenter);
				INodeProcessor alternating = new ChildPlacer(ChildPlacer.InPortAlternating, ChildPlacer.OutPortCenter);
				INodeProcessor distributedReversed = new ChildPlacer(ChildPlacer.InPortTop, ChildPlacer.OutPortDistributedReversed);
				INodeProcessor alternatingChildren = new ChildPlacer(ChildPlacer.InPortTop, ChildPlacer.OutPortAlternating);
				bool distributed = styleType == 2;
				for (INodeCursor nodes = graph.CreateNodeCursor(); nodes.Ok; nodes.Next())
				{
					Node node = nodes.Node;
					if (node.InDegree > 0)
					{
						Edge parentEdge = node.FirstInEdge;
						Node parentNode = parentEdge.Source;
						bool isLabeledEdge = hasEdgeLabelLayoutData(parentEdge, graph);
						object parentStructureType = nodePlacers.Get(parentNode);
						// Placers are compared by reference, so each must be the single instance
						// assigned in the loop above.
						if (parentStructureType == rightPositioner)
						{
							if (!isLabeledEdge)
							{
								portAssignments.Set(node, fromLeft);
							}
							if (distributed)
							{
								portAssignments.Set(parentNode, distributedReversed);
							}
						}
						else if (parentStructureType == leftPositioner)
						{
							if (!isLabeledEdge)
							{
								portAssignments.Set(node, fromRight);
							}
						}
						else if (parentStructureType == left)
						{
							if (!isLabeledEdge)
							{
								portAssignments.Set(node, alternating);
							}
							if (distributed)
							{
								portAssignments.Set(parentNode, alternatingChildren);
							}
						}
					}
				}
			}

			// Done only after placers and ports are chosen, because those passes rely on the
			// current edge directions.
			for (IEdgeCursor edges = treeEdges.Edges(); edges.Ok; edges.Next())
			{
				graph.ReverseEdge(edges.Edge);
			}

			// The nested layouter gets this layouter's labeling flags, grouping flag and grouping
			// stage.
			LabelingTreeLayouter treeLayouter = new LabelingTreeLayouter(this);
			treeLayouter.IntegratedEdgeLabeling = integratedEdgeLabeling;
			treeLayouter.IntegratedNodeLabeling = integratedNodeLabeling;
			treeLayouter.GroupingSupported = GroupingSupported;
			treeLayouter.GroupingStage = GroupingStage;
			treeLayouter.OrientationLayouterEnabled = false;
			treeLayouter.DoLayout(graph);
			graph.DisposeNodeMap(nodePlacers);
			graph.DisposeNodeMap(childComparators);
			graph.DisposeNodeMap(portAssignments);
			graph.RemoveDataProvider(GenericTreeLayouter.NodePlacerDpKey);
			graph.RemoveDataProvider(GenericTreeLayouter.ChildComparatorDpKey);
			graph.RemoveDataProvider(GenericTreeLayouter.PortAssignmentDpKey);
		}

		/// <summary> 
		/// Tests whether the edge of the <code>graph</code> under consideration is labeled and
		/// label layout is enabled. 
		/// </summary>
		/// <param name="edge">the edge to consider</param>
		/// <returns> <code>true</code> if the specified <code>edge</code> is labeled and
		/// label layout is enabled; <code>false</code> otherwise.
		/// </returns>
		private bool hasEdgeLabelLayoutData(Edge edge, Graph graph)
		{
			// True only when integrated edge labeling is on and the provider returns a non-empty
			// LabelLayoutInfo array for the edge; a missing provider or a null entry gives false.
			IDataAccessor labelLayoutData = graph.GetDataProvider(LabelLayoutKeys.EdgeLabelLayoutDpKey);
			if (!IntegratedEdgeLabeling)
			{
				return false;
			}
			if (labelLayoutData != null)
			{
				LabelLayoutInfo[] labelLayouts = (LabelLayoutInfo[]) labelLayoutData.Get(edge);
				if (labelLayouts != null)
				{
					return labelLayouts.Length > 0;
				}
			}
			return false;
		}

		/// <summary>
		/// Tests whether the outdegree of the specified node exceeds half of the largest
		/// number of leaf children among the children of its parent.
		/// </summary>
		/// <param name="node">the node under consideration</param>
		/// <param name="maxOutDegrees">a map caching the computed maximum</param>
		/// <returns>
		/// <b>true</b> if the node is a root or its outdegree exceeds that bound; <b>false</b> otherwise.
		/// </returns>
		private bool outDegreeLargerThan(Node node, DataMap maxOutDegrees)
		{
			// More than one in-edge gives false and a root gives true, before any sibling scan.
			if (node.InDegree > 1)
			{
				return false;
			}
			if (node.InDegree == 0)
			{
				return true;
			}
			Node opposite = node.FirstInEdge.Source;
			int oppositeOutd = 0;
			// A sibling counts only if all its children are leaves, since leafChildCount is
			// otherwise -1, and for such siblings the count equals OutDegree. For example,
			// siblings with 3 leaves, a non-leaf child and 5 leaves give 5.
			if (!maxOutDegrees.ContainsKey(opposite))
			{
				for (INodeCursor siblings = opposite.CreateSuccessorCursor(); siblings.Ok; siblings.Next())
				{
					Node sibling = siblings.Node;
					if (leafChildCount(sibling) > oppositeOutd)
					{
						oppositeOutd = sibling.OutDegree;
					}
				}
				maxOutDegrees.Put(node, oppositeOutd);
			}
			else
			{
				oppositeOutd = WedgeRounder.ToInt((IConvertible) maxOutDegrees.Get(opposite));
			}
			// Integer division: a maximum of 5 gives bound 2, so an out-degree of 3 passes and 2
			// does not.
			return node.OutDegree > oppositeOutd / 2;
		}

		/// <summary>
		/// Returns the number of children of the specified node if all of them are leaves,
		/// otherwise <code>-1</code>.
		/// </summary>
		/// <param name="node">the node under consideration</param>
		private int leafChildCount(Node node)
		{
			// Returns -1 at the first child that has its own children, so the result is a count
			// only when all children are leaves.
			int count = 0;
			for (INodeCursor children = node.CreateSuccessorCursor(); children.Ok; children.Next())
			{
				count++;
				if (children.Node.OutDegree > 0)
				{
					return -1;
				}
			}
			return count;
		}

		/// <summary>
		/// Gets and sets the comparator that determines the order of the children of the same parent node.
		/// </summary>
		public virtual IComparer Comparator
		{
			get { return comparator; }
			set { this.comparator = value; }
		}

		/// <summary>Selects how edges are attached to the nodes.</summary>
		public virtual PortStyle PortStyle
		{
			get { return (PortStyle) portStyle; }
			set { this.portStyle = (int)value; }
		}

		/// <summary>Selects how the edges from a node to its children are routed.</summary>
		public virtual EdgeRouting RootAlignment
		{
			get { return (EdgeRouting) splitType; }
			set { this.splitType = (int)value; }
		}

		/// <summary>Selects the minimal distance between two nodes on the same level of the tree.</summary>
		public virtual double MinimalNodeDistance
		{
			get { return minimumNodeDistance; }
			set { this.minimumNodeDistance = value; }
		}

		/// <summary>Selects the minimal distance between two adjacent levels of the tree.</summary>
		public virtual double MinimalLayerDistance
		{
			get { return minimumLayerDistance; }
			set { this.minimumLayerDistance = value; }
		}

		/// <summary>Controls whether or not node labels will be translated.</summary>
		public virtual bool IntegratedNodeLabeling
		{
			get { return integratedNodeLabeling; }
			set
			{
				this.integratedNodeLabeling = value;
				// Both labeling setters rebuild the label layouter from both flags.
				initLabelLayouter();
			}
		}

		/// <summary> Controls whether or not edge labels will be translated.</summary>
		public virtual bool IntegratedEdgeLabeling
		{
			get { return integratedEdgeLabeling; }
			set
			{
				this.integratedEdgeLabeling = value;
				initLabelLayouter();
			}
		}

		private void initLabelLayouter()
		{
			// The type is checked after assignment because it is read back through the inherited
			// property. Edge translation and write-back follow the edge flag, and node translation
			// follows the node flag.
			if (integratedEdgeLabeling || integratedNodeLabeling)
			{
				LabelLayouter = new LabelLayoutTranslator();
				if (!(LabelLayouter is LabelLayoutTranslator))
				{
					throw new System.InvalidOperationException("No LabelLayoutTranslator registered");
				}

				((LabelLayoutTranslator) LabelLayouter).TranslateEdgeLabels = integratedEdgeLabeling;
				((LabelLayoutTranslator) LabelLayouter).WriteBackEdgeLabels = integratedEdgeLabeling;
				((LabelLayoutTranslator) LabelLayouter).TranslateNodeLabels = integratedNodeLabeling;

				LabelLayouterEnabled = true;
			}
			else
			{
				// With both flags off, the existing label layouter stays assigned but disabled.
				LabelLayouterEnabled = false;
			}
		}

		/// <summary>
		/// Selects the preferred horizontal offset for the bus of a local
		/// sub-tree.
		/// </summary>
		public virtual double BusAlignment
		{
			get { return busAlignment; }
			set { this.busAlignment = value; }
		}

		/// <summary>
		/// Selects the preferred vertical offset for the vertical edges between the nodes in one
		/// local sub-tree of depth two.
		/// </summary>
		public virtual double VerticalAlignment
		{
			get { return verticalAlignment; }
			set { this.verticalAlignment = value; }
		}

		/// <summary>
		/// Gets or sets the transformation matrix used by the node placers.
		/// </summary>
		public virtual NodePlacerBase.Matrix ModificationMatrix
		{
			get { return modificationMatrix; }
			set { this.modificationMatrix = value; }
		}

		/// <summary>
		/// Generic tree layout that keeps a reference to the outer layouter so it can read its
		/// edge-labeling flag.
		/// </summary>
		private class LabelingTreeLayouter : GenericTreeLayouter
		{
			private readonly GroupedTreeLayouter thisLayouter;

			internal LabelingTreeLayouter(GroupedTreeLayouter thisLayouter)
			{
				this.thisLayouter = thisLayouter;
			}

			private double labelMargin = 2;

			protected internal override GenericTreeLayouter.SubtreeShape CreateSubtreeShape(Node node)
			{
				GenericTreeLayouter.SubtreeShape shape = base.CreateSubtreeShape(node);
				if (thisLayouter.integratedEdgeLabeling)
				{
					NodeLabelIntegrator labelIntegrator = new NodeLabelIntegrator(node, graph);
					labelIntegrator.Integrate(shape, 0, labelMargin, GetLabelTranslator());
				}
				return shape;
			}

			protected override GenericTreeLayouter.SubtreeShape layoutIndependent(Node localRoot)
			{
				// The inherited edge-labeling flag is switched off around the base call and set
				// back to true, the value copied from the outer layouter in layout.
				if (thisLayouter.integratedEdgeLabeling)
				{
					base.IntegratedEdgeLabeling = false;
					GenericTreeLayouter.SubtreeShape shape = base.layoutIndependent(localRoot);
					base.IntegratedEdgeLabeling = true;
					return shape;
				}
				else
				{
					return base.layoutIndependent(localRoot);
				}
			}
		}

		/// <summary>
		/// Sets the node's in-edge target point from inPortMode and its out-edge source points from
		/// outPortMode, both as offsets from the node center.
		/// </summary>
		private class ChildPlacer : INodeProcessor
		{
			/// <summary>
			/// In-modes: 0 top center, 1 right side, 2 left side, 3 right or left by sibling
			/// position. Out-modes: 0 bottom center, 1 spread left to right, 2 spread right to
			/// left, 3 filled inward from both ends.
			/// </summary>
			internal const sbyte InPortTop = 0;
			internal const sbyte InPortRight = 1;
			internal const sbyte InPortLeft = 2;
			internal const sbyte InPortAlternating = 3;
			internal const sbyte OutPortCenter = 0;
			internal const sbyte OutPortDistributed = 1;
			internal const sbyte OutPortDistributedReversed = 2;
			internal const sbyte OutPortAlternating = 3;
			private readonly sbyte inPortMode;
			private readonly sbyte outPortMode;

			internal ChildPlacer(sbyte inPortMode, sbyte outPortMode)
			{
				this.inPortMode = inPortMode;
				this.outPortMode = outPortMode;
			}

			public virtual void Process(LayoutGraph graph, Node node)
			{
				// Reads the node-placer map that layout registered; a NodePlacerBase contributes
				// its matrix, whose inverse shapes the node box, and any other placer falls back
				// to the default matrix.
				IDataAccessor nodePlacerMap = graph.GetDataProvider(GenericTreeLayouter.NodePlacerDpKey);
				ISubtreePlacer positioner = (ISubtreePlacer) nodePlacerMap.Get(node);
				NodePlacerBase.Matrix modificationMatrix = NodePlacerBase.Matrix.Default;
				if (positioner is NodePlacerBase)
				{
					modificationMatrix = ((NodePlacerBase) positioner).ModificationMatrix;
				}

				NodeBox box = new NodeBox(modificationMatrix.GetInverse(), graph.GetLayout(node));
				if (node.InDegree > 0)
				{
					PlaceSingleColumn(node, graph, box);
				}
				if (node.OutDegree > 0)
				{
					PlaceChildren(node, graph, box);
				}
			}

			protected virtual void PlaceSingleColumn(Node node, LayoutGraph graph, NodeBox box)
			{
				Edge inEdge = node.FirstInEdge;
				sbyte mode = this.inPortMode;
				// Toggles parity over the parent's out-edges up to this node: the first child gets
				// a right port, the second a left port, the third a right port again.
				if (mode == InPortAlternating)
				{
					Node parent = inEdge.Source;
					bool even = true;
					for (IEdgeCursor outEdges = parent.CreateOutEdgeCursor(); outEdges.Ok; outEdges.Next())
					{
						if (outEdges.Edge.Target == node)
						{
							break;
						}
						even = !even;
					}
					mode = even ? InPortRight : InPortLeft;
				}
				switch (mode)
				{
					case InPortRight:
						// Side ports sit half the width from the center; the top port sits half
						// the height above it.
						graph.SetTargetPointRel(inEdge, new Point2D(box.GetWidth()*0.5, 0));
						break;
					case InPortLeft:
						graph.SetTargetPointRel(inEdge, new Point2D(-box.GetWidth()*0.5, 0));
						break;
					default:
						graph.SetTargetPointRel(inEdge, new Point2D(0, -box.GetHeight()*0.5));
						break;
				}
			}

			protected virtual void PlaceChildren(Node node, LayoutGraph graph, NodeBox box)
			{
				if (this.outPortMode == OutPortCenter)
				{
					// All out-edges share the bottom-center point.
					Point2D centerPoint = new Point2D(0, box.GetHeight()*0.5);
					for (IEdgeCursor outEdges = node.CreateOutEdgeCursor(); outEdges.Ok; outEdges.Next())
					{
						graph.SetSourcePointRel(outEdges.Edge, centerPoint);
					}
				}
				else if (this.outPortMode == OutPortAlternating)
				{
					int outDegree = node.OutDegree;
					double width = box.GetWidth();
					double xMin = -width*0.5;
					double xMax = width*0.5;
					// Gaps are width/(n+1); even indices step in from the left edge and odd ones
					// from the right. For example, width 60 with four edges gives gap 12 and x =
					// -18, 18, -6, 6.
					double xInterval = width/(outDegree + 1);
					double y = box.GetHeight()*0.5;
					int i = 0;
					for (IEdgeCursor outEdges = node.CreateOutEdgeCursor(); outEdges.Ok; outEdges.Next())
					{
						if (i%2 == 0)
						{
							int ik = i/2 + 1;
							graph.SetSourcePointRel(outEdges.Edge, new Point2D(xMin + ik*xInterval, y));
						}
						else
						{
							int ik = (i + 1)/2;
							graph.SetSourcePointRel(outEdges.Edge, new Point2D(xMax - ik*xInterval, y));
						}
						i++;
					}
				}
				else
				{
					int outDegree = node.OutDegree;
					double width = box.GetWidth();
					double xBase = -width*0.5;
					// Edges get x = -width/2 + i*gap for i = 1..n, and the reversed mode negates
					// both base and gap. For example, width 60 with two edges gives -10, 10, or
					// 10, -10 when reversed.
					double xInterval = width/(outDegree + 1);
					if (this.outPortMode == OutPortDistributedReversed)
					{
						xBase *= -1;
						xInterval *= -1;
					}
					double y = box.GetHeight()*0.5;
					int i = 1;
					for (IEdgeCursor outEdges = node.CreateOutEdgeCursor(); outEdges.Ok; outEdges.Next())
					{
						graph.SetSourcePointRel(outEdges.Edge, new Point2D(xBase + i*xInterval, y));
						i++;
					}
				}
			}
		}
	}
}
