/*
 * Lays out a LayoutGraph in circular style. When PartitionStyle is SingleCycle, LayoutCore runs
 * the inner layouter once on the whole graph. Otherwise RunCircularLayout builds a CircleGraph
 * over layoutGraph and lays out each circle's nodes. It then derives entry and exit angles between
 * circles, arranges the circle nodes with the tree layouter, and turns and offsets member nodes
 * into absolute coordinates. With ConsiderNodeLabels set, nodes are enlarged to cover their outer
 * labels for the layout and restored afterwards, and each cycle is then pulled toward its center
 * until boxes come too close. The layoutGraph and originalSizes fields are set at the start of
 * each LayoutCore call and read by the helpers, so those helpers only make sense during a run.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Layout.Grouping;
using zaldaNia.jalsaTro.Layout.Transformer;
using zaldaNia.jalsaTro.Layout.Tree;
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Util.Geom;
using Rectangle=zaldaNia.jalsaTro.Util.Geom.Rectangle;

namespace zaldaNia.jalsaTro.Layout.Circular
{
	
	/// <summary>
	/// The circular layout style places subgraphs on circles.
	/// <para>
	/// This layouter either places all nodes on a single circle,
	/// or it places the nodes of each partition on its own circle and
	/// arranges these circles in a tree.
	/// </para>
	/// </summary>
	public class CircularLayouter : MultiStageLayouter
	{
		/// <summary>
		/// Epsilon absorbs rounding when node half-sizes are rounded up.
		/// </summary>
		private const double Epsilon = 1e-05;
		/// <summary>
		/// Shrink parameters for CompactCycle. Up to 20 coarse steps each scale positions by 0.9.
		/// Then up to 10 fine steps each move nodes about 5 units inward along the radius.
		/// </summary>
		private const int FineShrinkDistance = 5;
		private const int FineShrinkSteps = 10;
		private const int CoarseShrinkSteps = 20;
		private const double CoarseShrinkFactor = 0.9;

		/// <summary>
		/// The data provider lookup key for a node's circle id.
		/// </summary>
		public static readonly Object CircleIdHolderDpKey = "y.layout.circular.CircularLayouter.CIRCLE_ID_HOLDER_DPKEY";

		/// <summary>
		/// The data provider lookup key for a layouter's circular custom groups.
		/// </summary>
		public static readonly Object CircularCustomGroupsDpKey = CircleGraph.bst;

		/// <summary>
		/// Holds PartitionStyle as an sbyte and is passed unchanged to circles.a in
		/// RunCircularLayout.
		/// </summary>
		private sbyte mPartLayoutStyle;
		/// <summary>
		/// Graph of the current run, set at the start of LayoutCore. The helpers and NodeOffset
		/// read positions and boxes from it.
		/// </summary>
		private LayoutGraph layoutGraph;
		/// <summary>
		/// Places the nodes of one circle, or the whole graph in SingleCycle mode. Every Style
		/// assignment replaces it with a new instance.
		/// </summary>
		private CircularLayouter2 mCircularLayouter;
		/// <summary>
		/// Arranges the circle nodes. It also supplies the spacing values used by RemoveOverlaps
		/// and holds the MaximalDeviationAngle value.
		/// </summary>
		private TreeLayouter mBasicTreeLayouter;
		private sbyte mStyle;
		private bool m_fromSketchMode;
		private bool consideringNodeLabels;
		/// <summary>
		/// Node map created in LayoutCore. EnlargeNodesByLabels stores each node's size in it and
		/// RestoreNodeSizes reads them back. At the end of LayoutCore it is handed to
		/// graph.olrqiaqbmqbflh.
		/// </summary>
		private INodeMap originalSizes;

		/// <summary>
		/// When true, outer label boxes are folded into node sizes for the layout, and cycles are
		/// compacted against those boxes afterwards.
		/// </summary>
		public virtual bool ConsiderNodeLabels
		{
			get
			{
				return consideringNodeLabels;
			}
			set
			{
				consideringNodeLabels = value;
			}
		}

		/// <summary>
		/// Determines whether all children of a node are placed on one common circle
		/// or on different circles with the same radii. Default value is <c>true</c>.
		/// </summary>
		public virtual bool PlaceChildrenOnCommonRadius
		{
			get
			{
				return m_placeChildrenOnCommonRadius;
			}
			set
			{
				m_placeChildrenOnCommonRadius = value;
			}
		}

		/// <summary>
		/// Enables or disables the mode in which the layout algorithm tries to keep
		/// the global layout sketch intact.
		/// It is disabled by default.
		/// </summary>		
		public virtual bool FromSketchMode
		{
			get
			{
				return m_fromSketchMode;
			}
			set
			{
				m_fromSketchMode = value;
			}
		}

		/// <summary>
		/// When false, RunCircularLayout runs an extra overlap removal pass on the circle nodes and
		/// shifts their members along with them.
		/// </summary>
		private bool m_placeChildrenOnCommonRadius = true;
		
		/// <summary>
		/// Creates an instance of the algorithm.
		/// </summary>
		public CircularLayouter() : base()
		{
			// Picks the inner layouter from mStyle with the same mapping as the Style setter.
			// Organic and Disk both get an OrganicLayouter that differs only in the flag passed to
			// a. Any other style gets a CircularLayouter2.
			if ((CircularStyle) mStyle == CircularStyle.Organic) 
			{
				mCircularLayouter = new OrganicLayouter();
				((OrganicLayouter) mCircularLayouter).a(true);
			} else
			{
				if ((CircularStyle) mStyle == CircularStyle.Disk) 
				{
					mCircularLayouter = new OrganicLayouter();
					((OrganicLayouter) mCircularLayouter).a(false);
				} 
				else
				{
					mCircularLayouter = new CircularLayouter2();
				}
			}
            mBasicTreeLayouter = new TreeLayouter();
            ((SelfLoopLayouter) SelfLoopStage).Style = CornerStyle.Rounded;
            var groupingStage = GroupingStage;
            if (groupingStage is GroupingLayouter) {
                ((GroupingLayouter) groupingStage).HidingEmptyGroupNodes = false;
            }
		}

		/// <summary>
		/// The maximal allowed deviation angle for an edge that is routed in circular manner.
		/// </summary>
		public virtual int MaximalDeviationAngle
		{
			get
			{
				// The value is stored only in the tree layouter. The getter passes the stored
				// value through MathUtils.a.
				return MathUtils.a(mBasicTreeLayouter.a());
			}
			set
			{
				mBasicTreeLayouter.a(value);
			}			
		}

		/// <summary>
		/// Determines how the graph is partitioned into circles.
		/// </summary>
		public virtual CircularGrouping PartitionStyle
		{
			get
			{
				return (CircularGrouping) mPartLayoutStyle;
			}
			set
			{
				this.mPartLayoutStyle = (sbyte) value;
			}
		}
		
		/// <summary>
		/// Retrieves the layouter that places the nodes of a single circle.
		/// </summary>
		public virtual CircularLayouter2 InnerLayouter
		{
			get
			{
				return mCircularLayouter;
			}
		}
		
		/// <summary>
		/// Retrieves the layouter that arranges the circles in a tree.
		/// </summary>
		public virtual RadialTreeLayouter TreeLayouter
		{
			get
			{
				return mBasicTreeLayouter;
			}
		}
		
		/// <summary>
		/// Determines the placement style of the nodes.
		/// </summary>
		public virtual CircularStyle Style
		{
			get
			{
				return (CircularStyle) this.mStyle;
			}
			set
			{
				mStyle = (sbyte) value;
				// Assigning a style creates a fresh inner layouter, so any settings made earlier
				// through InnerLayouter are lost. Set Style before configuring InnerLayouter.
				switch(value)
				{
					case CircularStyle.Organic:
						mCircularLayouter = new OrganicLayouter();
						((OrganicLayouter) mCircularLayouter).a(true);
						break;
					case CircularStyle.Disk:
						mCircularLayouter = new OrganicLayouter();
						((OrganicLayouter) mCircularLayouter).a(false);
						break;
					default:
						mCircularLayouter = new CircularLayouter2();
						break;
				}
			}
		}
		
		/// <summary>
		/// Accepts every graph. The case of fewer than two nodes is handled by the early return in
		/// LayoutCore.
		/// </summary>
		public override bool CanLayoutCore(LayoutGraph graph)
		{
			return true;
		}

		/// <summary>
		/// Adds the circle indices to the data provider of the given graph.
		/// </summary>
		/// <param name="graph">The graph where the indices should be added at.</param>
		/// <param name="groups">A data structure for grouping that is also consistent with
		/// the circle indices.</param>
		private void MakeCircleIndices(LayoutGraph graph, CircleGraph groups)
		{
			// Nothing is written if no accessor is registered under CircleIdHolderDpKey. A writer
			// receives SetInt. Otherwise the stored value must be an IIntSink, and nodes whose
			// value is not one are skipped.
			IDataAccessor indexDm = graph.ibgjntbabpkspnk(CircleIdHolderDpKey);			
			if (indexDm!=null)
			{				
				bool isWriter = indexDm is IDataWriter;
				int index = 0;
				// Circles get consecutive indices starting at 0. Every node yielded by the graph's
				// cursor while the circle is passed to groups.a receives that circle's index. The
				// calls groups.b() before and groups.p() after frame the loop, in the same way as
				// in RunCircularLayout.
				if (groups!=null)
				{
					groups.b();
					INodeCursor circles = groups.oqjttplshogij();
					while (circles.Ok)
					{
						Node circle = circles.Node;
						groups.a(circle);
						INodeCursor cycleEnum = graph.oqjttplshogij();
						while (cycleEnum.Ok)
						{
							Node v = cycleEnum.Node;
							if (isWriter) 
							{
								((IDataWriter) indexDm).SetInt(v, index);
							}
							else
							{
								Object obj = indexDm.Get(v);
								if (obj is IIntSink) 
								{
									((IIntSink) obj).Value = index;
								}
							}
							cycleEnum.Next();
						}
						index++;
						groups.b(circle);
						circles.Next();
					}
					groups.p();
				} 
				else
				{
					// In single-cycle mode there is only one circle, so every node receives index
					// 0.
					INodeCursor nodes = graph.oqjttplshogij();
					while (nodes.Ok)
					{
						Node v = nodes.Node;
						if (isWriter) 
						{
							((IDataWriter) indexDm).SetInt(v, index);
						}
						else
						{
							Object obj = indexDm.Get(v);
							if (obj is IIntSink) 
							{
								((IIntSink) obj).Value = index;
							}
						}
						nodes.Next();
					}
				}
			}
		}

		/// <summary>
		/// Layouts the given graph according to a circular style.
		/// </summary>
		/// <param name="graph"></param>
		public override void LayoutCore(LayoutGraph graph)
		{
			// Graphs with zero or one node keep their positions.
			if (graph.NodeCount < 2)
			{
				return;
			}
			layoutGraph = graph;
			// Sketch mode is copied into both sub-layouters on every run, so a change between runs
			// takes effect on the next layout.
			mCircularLayouter.FromSketchModeEnabled = m_fromSketchMode;
			mBasicTreeLayouter.FromSketchMode = m_fromSketchMode;
			// The map must exist before EnlargeNodesByLabels writes to it, in both branches below.
			originalSizes = graph.ekaggqcndrslh();

			if (PartitionStyle == CircularGrouping.SingleCycle) {
				INodeMap labelBoxes = null;
				if (consideringNodeLabels) {
					// Label boxes are collected before enlarging. NodeOffset stores them relative
					// to the node center, which EnlargeNodesByLabels keeps in place.
					labelBoxes = CollectLabelBoxes();
					EnlargeNodesByLabels(labelBoxes);
				}
				mCircularLayouter.DoLayout(graph);
				if (consideringNodeLabels) {
					// Sizes are restored before compaction, so the overlap test sees the real node
					// boxes plus the separately stored label boxes.
					RestoreNodeSizes();
					NodeList allNodes = new NodeList(graph.oqjttplshogij());
					NodeList cycle = allNodes;
					// An OrganicLayouter reports through e() which nodes form the cycle. Only
					// those nodes move, while all nodes are still tested for overlap.
					if (mCircularLayouter is OrganicLayouter) {
						cycle = ((OrganicLayouter) mCircularLayouter).e();
					}
					CompactCycle(cycle, allNodes, labelBoxes);
				}
				MakeCircleIndices(graph, null);
			}
            else {
				RunCircularLayout();
			}
			// Releases the size map after either branch.
			graph.olrqiaqbmqbflh(originalSizes);
		}

		/// <summary>
		/// Collects for every node the boxes of its labels that lie outside of the node.
		/// </summary>
		private INodeMap CollectLabelBoxes()
		{
			// Every node gets a list, possibly empty, so EnlargeNodesByLabels can iterate it
			// without a null check. Labels lying fully inside the node box are dropped. Each
			// remaining label box is kept as an offset from the node center, so it follows the
			// node when the node moves.
			INodeMap labelBoxes = MapFactory.tomgbtboqdskobodhcc();
			INodeCursor nodeCursor = layoutGraph.oqjttplshogij();
			while (nodeCursor.Ok)
			{
				Node v = nodeCursor.Node;
				RectangleD box = layoutGraph.tgpslgldspmr(v);
				INodeWithLabels[] labels = layoutGraph.jphocnooqdrbspdiqj(v);
				DoublyLinkedList outside = new DoublyLinkedList();
				for (int i = 0; i < labels.Length; i++)
				{
					RectangleD labelBox = labels[i].Box;
					if (!box.Contains(labelBox))
					{
						outside.Add(new NodeOffset(this, null, v, labelBox));
					}
				}
				labelBoxes.Set(v, outside);
				nodeCursor.Next();
			}
			return labelBoxes;
		}
		
		/// <summary>
		/// Moves the nodes of the given cycle towards the cycle center
		/// as long as no overlaps arise.
		/// </summary>
		/// <param name="cycleNodes">The nodes that are moved.</param>
		/// <param name="groupNodes">All nodes that are tested for overlaps.</param>
		/// <param name="labelBoxes">The label boxes that lie outside of the nodes.</param>
		private void CompactCycle(NodeList cycleNodes, NodeList groupNodes, INodeMap labelBoxes) 
		{		
			// With fewer than two nodes there is no circle to shrink, and GetCircleCenter would
			// return null.
			if (cycleNodes.Count < 2)
			{
				return;
			}
			// Only cycle members are marked movable. Nodes of groupNodes outside the cycle stay
			// fixed but still count as obstacles.
			INodeMap movable = MapFactory.tomgbtboqdskobodhcc();
			INodeCursor cursor = cycleNodes.Nodes();
			while (cursor.Ok)
			{
				movable.SetBool(cursor.Node, true);
				cursor.Next();
			}
			// The radius is measured to the first node. For example, a radius of 100 gives a fine
			// factor of 1 - 5/100 = 0.95, so each fine step pulls a node 5 units inward.
			Point2D center = GetCircleCenter(cycleNodes.Nodes(), layoutGraph);
			double radius = Point2D.Distance(center, layoutGraph.pilmnjrqq(cycleNodes.FirstNode()));
			INodeMap previousPositions = MapFactory.tomgbtboqdskobodhcc();
			// Each step scales from the current positions and first records the positions it
			// replaces. The loop stops at the first step that produces a conflict. After the loop
			// the positions from before the last performed step are put back, which undoes the
			// conflicting step.
			for (int coarseStep = 0; coarseStep < CoarseShrinkSteps; coarseStep++)
			{
				if (ShrinkAndTestOverlap(groupNodes, movable, labelBoxes, center, CoarseShrinkFactor, previousPositions))
				{
					break;
				}
			}
			RestorePositions(cycleNodes, previousPositions);
			double fineFactor = 1d - FineShrinkDistance / radius;
			for (int fineStep = 0; fineStep < FineShrinkSteps; fineStep++)
			{
				if (ShrinkAndTestOverlap(groupNodes, movable, labelBoxes, center, fineFactor, previousPositions))
				{
					break;
				}
			}
			RestorePositions(cycleNodes, previousPositions);
		}

		/// <summary>
		/// Moves the given nodes back to the stored positions.
		/// </summary>
		private void RestorePositions(NodeList nodes, INodeMap positions)
		{
			INodeCursor cursor = nodes.Nodes();
			while (cursor.Ok)
			{
				Node v = cursor.Node;
				Point2D position = (Point2D) positions.Get(v);
				layoutGraph.cjpolpqmf(v, position);
				cursor.Next();
			}
		}

		private static RectangleD Enlarge(RectangleD rect, double amount)
		{
			// Grows the rectangle by amount on every side. For example, 10x20 at (0,0) with amount
			// 2 becomes 14x24 at (-2,-2).
			return new RectangleD(rect.X - amount, rect.Y - amount, rect.Width + 2d * amount, rect.Height + 2d * amount);
		}

		/// <summary>
		/// Scales the positions of the movable nodes relative to the given center and
		/// tests whether the nodes or their labels overlap afterwards.
		/// </summary>
		private bool ShrinkAndTestOverlap(NodeList nodes, INodeMap movable, INodeMap labelBoxes, Point2D center, double factor, INodeMap previousPositions)
		{
			// Label spacing is capped at 2, so labels may come closer to neighbours than nodes
			// may.
			double nodeDistance = mCircularLayouter.MinimalNodeDistance;
			double labelDistance = Math.Min(nodeDistance, 2d);
			DoublyLinkedList boxes = new DoublyLinkedList();
			INodeCursor cursor = nodes.Nodes();
			while (cursor.Ok)
			{
				Node v = cursor.Node;
				if (movable.GetBool(v))
				{
					// The position before the move is recorded so CompactCycle can undo this call.
					// Fixed nodes are not recorded.
					Point2D position = layoutGraph.pilmnjrqq(v);
					previousPositions.Set(v, position);
					// Scales about center. With center (0,0) and factor 0.9, the point (100,0)
					// moves to (90,0).
					Point2D newPosition = new Point2D(center.X + (position.X - center.X) * factor, center.Y + (position.Y - center.Y) * factor);
					layoutGraph.cjpolpqmf(v, newPosition);
				}
				RectangleD box = layoutGraph.tgpslgldspmr(v);
				// Every node in the set, moved or not, contributes its box with NodeKind. Each
				// outer label contributes its box with EdgeKind. Label boxes are read from their
				// offsets at the node's new position.
				boxes.Add(new NodeBoxInfo(Enlarge(box, nodeDistance * 0.5), box, v, NodeBoxInfo.NodeKind));
				DoublyLinkedList offsets = (DoublyLinkedList) labelBoxes.Get(v);
				if (offsets != null)
				{
					keinrga offsetCursor = offsets.Cursor();
					while (offsetCursor.Ok)
					{
						RectangleD labelBox = ((NodeOffset) offsetCursor.Current).GetBox();
						boxes.Add(new NodeBoxInfo(Enlarge(labelBox, labelDistance * 0.5), labelBox, v, NodeBoxInfo.EdgeKind));
						offsetCursor.Next();
					}
				}
				cursor.Next();
			}
			// IntersectionFinder hands candidate pairs to the tester. The tester applies the
			// spacing that fits each pair's kinds and remembers whether any pair was too close.
			IntersectionTester tester = new IntersectionTester(nodeDistance, labelDistance, movable);
			IntersectionFinder.Intersect(boxes, tester);
			return tester.HasIntersection();
		}

		/// <summary>
		/// Determines for the given set of nodes the center of their circumcircle.
		/// </summary>
		/// <param name="nodes">The nodes for which the center should be found.</param>
		/// <param name="layoutGraph">The graph that holds the node positions.</param>
		/// <returns>The center, or <c>null</c> for less than two nodes.</returns>
		private static Point2D GetCircleCenter(INodeCursor nodes, LayoutGraph layoutGraph) 
		{
			// The cursor is advanced here, so callers must pass a fresh one.
			int size = nodes.Size;
			
			if (size<2) 
			{
				return null;
			}
			
			// For two nodes the midpoint of their centers is returned.
			if (size==2) 
			{
				Point2D firstCenter = layoutGraph.pilmnjrqq(nodes.Node);
				nodes.Next();
				Point2D secondCenter = layoutGraph.pilmnjrqq(nodes.Node);
				return Point2D.Midpoint(firstCenter, secondCenter);
			}
		
			// Only the first three positions are used. The perpendicular bisectors of the chords
			// from 1 to 2 and from 2 to 3 meet at the circumcenter, which is the center only if
			// all nodes lie on one circle.
			Point2D center1 = layoutGraph.pilmnjrqq(nodes.Node);
			nodes.Next();
			Point2D center2 = layoutGraph.pilmnjrqq(nodes.Node);
			nodes.Next();
			Point2D center3 = layoutGraph.pilmnjrqq(nodes.Node);
			
			LineEquation line1 = new LineEquation(Point2D.Midpoint(center1, center2), mbrlotg.Perpendicular(new mbrlotg(center1, center2)));
			LineEquation line2 = new LineEquation(Point2D.Midpoint(center2, center3), mbrlotg.Perpendicular(new mbrlotg(center2, center3)));
			return LineEquation.Intersect(line1, line2);
		}

		/// <summary>
		/// Partitions the graph into circles, places the nodes of each circle and
		/// arranges the circles in a tree.
		/// </summary>
		internal virtual void RunCircularLayout()
		{
			tfbdsorste.seiqaroddn(layoutGraph);
			tfbdsorste.titercsbck(layoutGraph);
			// The CircleGraph is built from layoutGraph after the two tfbdsorste calls. It is then
			// configured with the raw partition style before circle indices are written.
			CircleGraph circles = new CircleGraph(layoutGraph);
			circles.a(mPartLayoutStyle);
			MakeCircleIndices(layoutGraph, circles);
			INodeMap labelBoxes = null;
			if (consideringNodeLabels)
			{
				labelBoxes = CollectLabelBoxes();
				EnlargeNodesByLabels(labelBoxes);
			}
			// root and sketchAngles are fetched before the per-circle loop because the loop reads
			// both in sketch mode.
			Node root = circles.f();
			IEdgeMap sketchAngles = circles.fofokjmrpfmkb();
			if (m_fromSketchMode)
			{
				ComputeSketchAngles(circles, sketchAngles);
			}
			// Filled only when the inner layouter is an OrganicLayouter. During compaction a
			// circle without an entry falls back to its full member list.
			INodeMap cycleOrders = circles.ekaggqcndrslh();
			circles.b();
			INodeCursor circleCursor = circles.oqjttplshogij();
			while (circleCursor.Ok)
			{
				Node circle = circleCursor.Node;
				circles.a(circle);
				// A circle with one node puts that node at (0,0) and passes its size to
				// circles.omjktkm. With no node, 1 and 1 are passed instead. The inner layouter
				// runs only for two or more nodes.
				if (layoutGraph.N <= 1)
				{
					if (layoutGraph.N == 1)
					{
						Node single = layoutGraph.FirstNode;
						circles.omjktkm(circle, layoutGraph.bqladhk(single));
						layoutGraph.cjpolpqmf(single, 0d, 0d);
					}
					else
					{
						circles.omjktkm(circle, 1d, 1d);
					}
				}
				else
				{
					if (mCircularLayouter is OrganicLayouter)
					{
						((OrganicLayouter) mCircularLayouter).a(circles.c(circle));
					}
					if (m_fromSketchMode)
					{
						if (circle == root)
						{
							mCircularLayouter.SetRootAngle(0d);
						}
						else
						{
							// For a non-root circle, the sketch angle of its first incoming edge
							// is normalized to [0, 2π) and mirrored. A value a above 0 becomes π −
							// a, and exactly 0 becomes −π. For example, π/2 stays π/2 and 3π/2
							// becomes −π/2.
							double rootAngle = NormalizeAngle(sketchAngles.GetDouble(circle.FirstInEdge));
							if (rootAngle > 0d)
							{
								rootAngle = Math.PI - rootAngle;
							}
							else
							{
								rootAngle = -Math.PI - rootAngle;
							}
							mCircularLayouter.SetRootAngle(rootAngle);
						}
					}
					// The start angle is π divided by the node count. For 4 nodes it is π/4, which
					// is half of the 2π/4 spacing.
					double initialAngle = Math.PI / layoutGraph.N;
					mCircularLayouter.InitialAngle = initialAngle;
					mCircularLayouter.DoLayout(layoutGraph);
					// The bounds of the freshly laid-out nodes are passed to circles.omjktkm for
					// this circle before the tree layout runs.
					Rectangle bounds = layoutGraph.aanhmqbbrenssq();
					circles.omjktkm(circle, (double) bounds.width, (double) bounds.height);
					if (mCircularLayouter is OrganicLayouter)
					{
						cycleOrders.Set(circle, ((OrganicLayouter) mCircularLayouter).e());
					}
				}
				circles.b(circle);
				circleCursor.Next();
			}
			circles.p();

			// The angle steps must run in this order. ComputeSubtreeAngles fills both maps,
			// SortEdgesByAngle orders out edges by them, and ComputeRotation relies on that order
			// to find the widest gap.
			INodeMap inAngleMap = circles.ekaggqcndrslh();
			IEdgeMap outAngleMap = circles.fofokjmrpfmkb();
			ComputeSubtreeAngles(circles, outAngleMap, inAngleMap);
			SortEdgesByAngle(circles, outAngleMap, sketchAngles, root);
			// ComputeRotation also turns the root's members and re-sorts its out edges. The
			// returned angle is reused below to turn the whole drawing back in sketch mode.
			double rotation = ComputeRotation(circles, root, outAngleMap, sketchAngles);
			// Both angle maps, and in sketch mode the sketch angles, are handed to the tree
			// layouter before it runs.
			mBasicTreeLayouter.a(outAngleMap, inAngleMap);
			if (m_fromSketchMode)
			{
				mBasicTreeLayouter.a(sketchAngles);
			}
			mBasicTreeLayouter.DoLayout(circles);
			// PositionChildren reads the circle positions produced by the tree layout, so it must
			// follow DoLayout(circles).
			PositionChildren(circles, root, inAngleMap);

			if (consideringNodeLabels)
			{
				// Sizes are restored before compaction. Only circles with more than one member are
				// compacted. FitCirclesToSubnodes then refits every circle node to its members.
				RestoreNodeSizes();
				INodeCursor groupCursor = circles.oqjttplshogij();
				while (groupCursor.Ok)
				{
					Node groupNode = groupCursor.Node;
					NodeList subnodes = circles.f(groupNode);
					if (subnodes.Count > 1)
					{
						NodeList cycle = cycleOrders.Get(groupNode) != null ? (NodeList) cycleOrders.Get(groupNode) : subnodes;
						CompactCycle(cycle, subnodes, labelBoxes);
					}
					groupCursor.Next();
				}
				FitCirclesToSubnodes(circles);
			}
			// The cycle orders are no longer needed once compaction is done.
			circles.olrqiaqbmqbflh(cycleOrders);

			// Moves the subnodes from circle-relative to absolute coordinates.
			INodeCursor placeCursor = circles.oqjttplshogij();
			while (placeCursor.Ok)
			{
				Node circleNode = placeCursor.Node;
				Point2D circleCenter = circles.pilmnjrqq(circleNode);
				INodeCursor memberCursor = circles.f(circleNode).Nodes();
				while (memberCursor.Ok)
				{
					Node member = memberCursor.Node;
					// Member coordinates are still relative to their circle up to here. For
					// example, a member at (10,-5) on a circle at (200,300) ends at (210,295).
					layoutGraph.cjpolpqmf(member, circleCenter.X + layoutGraph.rpfjjhppok(member), circleCenter.Y + layoutGraph.bbqcgsllfo(member));
					memberCursor.Next();
				}
				placeCursor.Next();
			}

			// The root's out edges were turned by rotation, so the drawing is turned back. Both
			// graphs are moved so the bounding center of the root's members is at the origin,
			// rotated by -rotation, and moved back, which keeps the root where it was.
			if (m_fromSketchMode && rotation != 0d)
			{
				RectangleBase rootBounds = tfbdsorste.aanhmqbbrenssq(layoutGraph, circles.f(root).Nodes());
				double centerX = rootBounds.CenterX;
				double centerY = rootBounds.CenterY;
				GraphTransformer transformer = new GraphTransformer();
				GraphTransformer.Translate(layoutGraph, -centerX, -centerY);
				GraphTransformer.Translate(circles, -centerX, -centerY);
				transformer.Operation = TransformKind.Rotate;
				transformer.RotationAngle = -rotation;
				transformer.LayoutCore(layoutGraph);
				transformer.LayoutCore(circles);
				GraphTransformer.Translate(layoutGraph, centerX, centerY);
				GraphTransformer.Translate(circles, centerX, centerY);
			}

			if (!m_placeChildrenOnCommonRadius)
			{
				// The circle positions are saved before overlap removal so that members can follow
				// their circle's shift afterwards.
				INodeMap oldCenters = circles.ekaggqcndrslh();
				INodeCursor centerCursor = circles.oqjttplshogij();
				while (centerCursor.Ok)
				{
					Node centerNode = centerCursor.Node;
					oldCenters.Set(centerNode, circles.pilmnjrqq(centerNode));
					centerCursor.Next();
				}

				// Data providers are registered under OverlapRemover.h, i and j. They hold an int
				// per circle (0 for at most one member, 1 otherwise), a list of label boxes per
				// circle, and per circle edge a list of segments between real node positions.
				INodeMap circleKinds = circles.ekaggqcndrslh();
				circles.jbdmqjojorqbgle(OverlapRemover.h, circleKinds);
				INodeMap labelRects = circles.ekaggqcndrslh();
				circles.jbdmqjojorqbgle(OverlapRemover.i, labelRects);
				INodeCursor kindCursor = circles.oqjttplshogij();
				while (kindCursor.Ok)
				{
					Node kindNode = kindCursor.Node;
					if (circles.f(kindNode).Count <= 1)
					{
						circleKinds.SetInt(kindNode, 0);
					}
					else
					{
						// Circles with several members are first grown to cover all their member
						// boxes.
						EnlargeToFitSubnodes(kindNode, circles, layoutGraph);
						circleKinds.SetInt(kindNode, 1);
					}
					labelRects.Set(kindNode, new DoublyLinkedList());
					kindCursor.Next();
				}

				IEdgeMap edgePaths = circles.fofokjmrpfmkb();
				circles.jbdmqjojorqbgle(OverlapRemover.j, edgePaths);
				catmolopqhi edgeCursor = circles.ogaojdoselrcr();
				while (edgeCursor.Ok)
				{
					Edge circleEdge = edgeCursor.Edge;
					EdgeList realEdges = circles.a(circleEdge);
					if (realEdges != null && !realEdges.Empty)
					{
						// Each end is chosen by comparing the circle that circles.d gives for it
						// with the circle edge's source or target, so the direction of the real
						// edge does not matter.
						Edge firstEdge = realEdges.eplnqhp();
						Node sourceNode = circleEdge.Source == circles.d(firstEdge.Source) ? firstEdge.Source : firstEdge.Target;
						Node targetNode = circleEdge.Target == circles.d(firstEdge.Target) ? firstEdge.Target : firstEdge.Source;
						circles.bgtrqgshfprimnqfe(circleEdge, layoutGraph.pilmnjrqq(sourceNode));
						circles.rhrjtarpapmldpbbf(circleEdge, layoutGraph.pilmnjrqq(targetNode));
						DoublyLinkedList segments = new DoublyLinkedList();
						catmolopqhi realCursor = realEdges.Edges();
						while (realCursor.Ok)
						{
							Edge realEdge = realCursor.Edge;
							Node fromNode = circleEdge.Source == circles.d(realEdge.Source) ? realEdge.Source : realEdge.Target;
							Node toNode = circleEdge.Target == circles.d(realEdge.Target) ? realEdge.Target : realEdge.Source;
							segments.Add(new OverlapRemover.aan(circleEdge, layoutGraph.pilmnjrqq(fromNode), layoutGraph.pilmnjrqq(toNode)));
							realCursor.Next();
						}
						edgePaths.Set(circleEdge, segments);
					}
					edgeCursor.Next();
				}

				if (consideringNodeLabels)
				{
					INodeCursor labelCursor = layoutGraph.oqjttplshogij();
					while (labelCursor.Ok)
					{
						Node labelOwner = labelCursor.Node;
						DoublyLinkedList offsets = (DoublyLinkedList) labelBoxes.Get(labelOwner);
						if (offsets != null)
						{
							Node ownerCircle = circles.d(labelOwner);
							Point2D ownerCenter = circles.pilmnjrqq(ownerCircle);
							keinrga offsetCursor = offsets.Cursor();
							while (offsetCursor.Ok)
							{
								NodeOffset offset = (NodeOffset) offsetCursor.Current;
								RectangleD labelBox = offset.GetBox();
								// Label boxes are stored relative to the owner circle's position
								// so they stay valid when the circle is moved.
								RectangleD relativeBox = new RectangleD(labelBox.X - ownerCenter.X, labelBox.Y - ownerCenter.Y, labelBox.Width, labelBox.Height);
								((DoublyLinkedList) labelRects.Get(ownerCircle)).Add(relativeBox);
								offsetCursor.Next();
							}
						}
						labelCursor.Next();
					}
				}

				RemoveOverlaps(circles, mBasicTreeLayouter);

				INodeCursor shiftCursor = circles.oqjttplshogij();
				while (shiftCursor.Ok)
				{
					Node shiftedCircle = shiftCursor.Node;
					Point2D oldCenter = (Point2D) oldCenters.Get(shiftedCircle);
					// Each circle's shift from its saved position is applied to its members. For
					// example, a circle moved from (0,0) to (30,-10) moves each of its members by
					// 30 and -10.
					double dx = circles.rpfjjhppok(shiftedCircle) - oldCenter.X;
					double dy = circles.bbqcgsllfo(shiftedCircle) - oldCenter.Y;
					INodeCursor shiftMembers = circles.f(shiftedCircle).Nodes();
					while (shiftMembers.Ok)
					{
						Node shiftedNode = shiftMembers.Node;
						layoutGraph.cjpolpqmf(shiftedNode, dx + layoutGraph.rpfjjhppok(shiftedNode), dy + layoutGraph.bbqcgsllfo(shiftedNode));
						shiftMembers.Next();
					}
					shiftCursor.Next();
				}

				// Releases every map and removes every provider added in this block, key for key.
				circles.olrqiaqbmqbflh(oldCenters);
				circles.qnrdpottoepjanmomc(OverlapRemover.h);
				circles.olrqiaqbmqbflh(circleKinds);
				circles.qnrdpottoepjanmomc(OverlapRemover.i);
				circles.olrqiaqbmqbflh(labelRects);
				circles.qnrdpottoepjanmomc(OverlapRemover.j);
				circles.kagbbnmlmefgkl(edgePaths);
			}
			circles.n();
		}

		/// <summary>
		/// Enlarges the given circle node so that it covers the boxes of all its subnodes.
		/// </summary>
		private static void EnlargeToFitSubnodes(Node circleNode, CircleGraph circles, LayoutGraph graph)
		{
			// Each dimension becomes the larger of its current value and twice the farthest corner
			// distance of any member box from the center. For example, a farthest corner 40 away
			// yields at least 80. The center is then set again.
			Point2D center = circles.pilmnjrqq(circleNode);
			double maxDistance = 0d;
			INodeCursor cursor = circles.f(circleNode).Nodes();
			while (cursor.Ok)
			{
				Node v = cursor.Node;
				maxDistance = Math.Max(maxDistance, MaxCornerDistance(graph.tgpslgldspmr(v), center));
				cursor.Next();
			}
			circles.omjktkm(circleNode, Math.Max(circles.gbgmjmil(circleNode), 2d * maxDistance), Math.Max(circles.mojdeinfh(circleNode), 2d * maxDistance));
			circles.cjpolpqmf(circleNode, center);
		}

		/// <summary>
		/// Returns the largest distance between the given point and a corner of the given rectangle.
		/// </summary>
		private static double MaxCornerDistance(RectangleD rect, Point2D point)
		{
			// Checks all four corners. For a 30x40 rectangle at (0,0) and the point (0,0), the
			// corner (30,40) gives 50.
			Point2D topLeft = rect.Location;
			Point2D bottomRight = new Point2D(rect.X + rect.Width, rect.Y + rect.Height);
			Point2D bottomLeft = new Point2D(rect.X, rect.Y + rect.Height);
			Point2D topRight = new Point2D(rect.X + rect.Width, rect.Y);
			double distance = Point2D.Distance(point, topLeft);
			distance = Math.Max(distance, Point2D.Distance(point, bottomRight));
			distance = Math.Max(distance, Point2D.Distance(point, bottomLeft));
			distance = Math.Max(distance, Point2D.Distance(point, topRight));
			return distance;
		}

		/// <summary>
		/// Enlarges every node so that it covers its outer labels and stores the original sizes.
		/// </summary>
		private void EnlargeNodesByLabels(INodeMap labelBoxes)
		{
			INodeCursor cursor = layoutGraph.oqjttplshogij();
			while (cursor.Ok)
			{
				Node v = cursor.Node;
				RectangleD bounds = layoutGraph.tgpslgldspmr(v);
				DoublyLinkedList offsets = (DoublyLinkedList) labelBoxes.Get(v);
				// Relies on CollectLabelBoxes having stored a list for every node.
				IIterator iterator = offsets.GetIterator();
				while (iterator.HasNext)
				{
					NodeOffset offset = (NodeOffset) iterator.Next();
					bounds = l4.b(bounds, offset.GetBox());
				}
				// The size is recorded before resizing so RestoreNodeSizes can undo the change.
				originalSizes.Set(v, layoutGraph.bqladhk(v));
				Point2D center = layoutGraph.pilmnjrqq(v);
				// Half-extents are measured from the center so that the enlarged node stays
				// centered where it was. The epsilon keeps a value like 30.0000001 from rising
				// to 31. For example, center x = 50 and bounds 30..80 give max(20, 30) = 30, so
				// the width becomes 60.
				double halfWidth = Math.Ceiling(Math.Max(center.X - bounds.X, bounds.X + bounds.Width - center.X) - Epsilon);
				double halfHeight = Math.Ceiling(Math.Max(center.Y - bounds.Y, bounds.Y + bounds.Height - center.Y) - Epsilon);
				layoutGraph.omjktkm(v, 2d * halfWidth, 2d * halfHeight);
				// Setting the center again after resizing keeps the node where it was.
				layoutGraph.cjpolpqmf(v, center);
				cursor.Next();
			}
		}

		/// <summary>
		/// Restores the node sizes stored by <see cref="EnlargeNodesByLabels"/>.
		/// </summary>
		private void RestoreNodeSizes()
		{
			INodeCursor cursor = layoutGraph.oqjttplshogij();
			while (cursor.Ok)
			{
				Node v = cursor.Node;
				// The center is read before and set after the size change, so the node shrinks
				// around its center.
				Point2D center = layoutGraph.pilmnjrqq(v);
				layoutGraph.omjktkm(v, (Dimension2D) originalSizes.Get(v));
				layoutGraph.cjpolpqmf(v, center);
				cursor.Next();
			}
		}

		/// <summary>
		/// Resizes every circle node to the bounds of its subnodes and keeps the subnodes
		/// at their place relative to the circle node.
		/// </summary>
		private void FitCirclesToSubnodes(CircleGraph circles)
		{
			INodeCursor cursor = circles.oqjttplshogij();
			while (cursor.Ok)
			{
				Node v = cursor.Node;
				// Member boxes are taken relative to the circle position through GetBoxAt, because
				// member coordinates are still circle-relative here. A circle without members is
				// skipped.
				Point2D center = circles.pilmnjrqq(v);
				NodeList subnodes = circles.f(v);
				RectangleD bounds = null;
				INodeCursor subCursor = subnodes.Nodes();
				while (subCursor.Ok)
				{
					Node w = subCursor.Node;
					RectangleD box = GetBoxAt(w, center);
					bounds = l4.b(bounds, box);
					subCursor.Next();
				}
				if (bounds == null)
				{
					cursor.Next();
					continue;
				}
				circles.omjktkm(v, (Dimension2D) bounds);
				circles.nanmlshktbm(v, bounds.Location);
				// Members are shifted by the difference between the old position and the circle's
				// new coordinates, which keeps their place relative to the circle.
				double dx = center.X - circles.rpfjjhppok(v);
				double dy = center.Y - circles.bbqcgsllfo(v);
				INodeCursor moveCursor = subnodes.Nodes();
				while (moveCursor.Ok)
				{
					Node w = moveCursor.Node;
					Point2D position = layoutGraph.pilmnjrqq(w);
					layoutGraph.cjpolpqmf(w, position.X + dx, position.Y + dy);
					moveCursor.Next();
				}
				cursor.Next();
			}
		}

		private RectangleD GetBoxAt(Node v, Point2D offset)
		{
			RectangleD box = layoutGraph.tgpslgldspmr(v);
			// Shifts v's box by offset. For example, a box at (-5,-5) with offset (100,50) lands
			// at (95,45).
			return new RectangleD(offset.X + box.X, offset.Y + box.Y, box.Width, box.Height);
		}

		/// <summary>
		/// The remover takes its spacing from the tree layouter's minimal edge length and minimal
		/// node distance and is run twice on the circle graph.
		/// </summary>
		private void RemoveOverlaps(CircleGraph circles, TreeLayouter treeLayouter)
		{
			OverlapRemover remover = new OverlapRemover();
			remover.b(treeLayouter.MinimalEdgeLength);
			remover.a(treeLayouter.MinimalNodeDistance);
			remover.PerformLayout(circles);
			remover.PerformLayout(circles);
		}

		/// <summary>
		/// Computes for every edge of the circle graph the angle it has in the given sketch.
		/// </summary>
		private void ComputeSketchAngles(CircleGraph circles, IEdgeMap sketchAngles)
		{
			// Centers are stored by circle node index. A circle with members uses their centroid.
			// A circle without members uses the mean of its neighbours' centroids, which are
			// computed on demand.
			Point2D[] centers = new Point2D[circles.N];
			INodeCursor nodeCursor = circles.oqjttplshogij();
			while (nodeCursor.Ok)
			{
				Node v = nodeCursor.Node;
				NodeList subnodes = circles.f(v);
				if (centers[v.Index] == null)
				{
					if (subnodes.Count > 0)
					{
						centers[v.Index] = ComputeCentroid(subnodes);
					}
					else
					{
						int count = 0;
						double x = 0d;
						double y = 0d;
						catmolopqhi edges = v.CreateEdgeCursor();
						while (edges.Ok)
						{
							Edge edge = edges.Edge;
							Node w = edge.GetOpposite(v);
							if (centers[w.Index] == null)
							{
								centers[w.Index] = ComputeCentroid(circles.f(w));
							}
							x += centers[w.Index].X;
							y += centers[w.Index].Y;
							edges.Next();
							count++;
						}
						x /= count;
						y /= count;
						centers[v.Index] = new Point2D(x, y);
					}
				}
				nodeCursor.Next();
			}
			INodeCursor angleCursor = circles.oqjttplshogij();
			while (angleCursor.Ok)
			{
				Node v = angleCursor.Node;
				double cx = centers[v.Index].X;
				double cy = centers[v.Index].Y;
				// Angles use atan2 with the x difference negated and are measured against the
				// direction to the parent, or π for a circle without an incoming edge. Any angle
				// below that reference gets 2π added. For example, with reference π/2 a child at 0
				// becomes 2π.
				Edge outEdge = v.FirstOutEdge;
				while (outEdge != null)
				{
					Point2D parentCenter = null;
					if (v.InDegree > 0)
					{
						parentCenter = centers[v.FirstInEdge.Source.Index];
					}
					double referenceAngle;
					if (parentCenter == null)
					{
						referenceAngle = Math.PI;
					}
					else
					{
						referenceAngle = Math.Atan2(parentCenter.Y - cy, -(parentCenter.X - cx));
					}
					double tx = centers[outEdge.Target.Index].X;
					double ty = centers[outEdge.Target.Index].Y;
					double angle = Math.Atan2(ty - cy, -(tx - cx));
					if (angle < referenceAngle)
					{
						angle += 2 * Math.PI;
					}
					sketchAngles.SetDouble(outEdge, angle);
					outEdge = outEdge.NextOutEdge;
				}
				angleCursor.Next();
			}
		}

		/// <summary>
		/// Sorts the outgoing edges of every node by their angles.
		/// </summary>
		internal virtual void SortEdgesByAngle(Graph graph, IEdgeMap outAngleMap, IEdgeMap sketchAngles, Node root)
		{
			// Every node's out edges are reordered by passing the comparer to thldelaitnet.
			System.Collections.IComparer comparer = new EdgeAngleComparer(this, outAngleMap, sketchAngles, root);
			INodeCursor nodeCursor = graph.oqjttplshogij();
			while (nodeCursor.Ok)
			{
				nodeCursor.Node.thldelaitnet(comparer);
				nodeCursor.Next();
			}
		}
				
		/// <summary>
		/// Calculates the inAngles of the given graph.
		/// </summary>
		/// <param name="pgraph">The graph where to operate on.</param>
		/// <param name="outAngleMap">A map to store the outAngles at.</param>
		/// <param name="inAngleMap">The map to store the computed inAngles at.</param>
		internal virtual void ComputeSubtreeAngles(CircleGraph pgraph, IEdgeMap outAngleMap, INodeMap inAngleMap)
		{
			// dfsIndex maps each member node's index to the index of the circle node whose list
			// contains it. ComputeChildAngles uses this to tell which end of a real edge lies in
			// the parent circle.
			int[] dfsIndex = new int[layoutGraph.NodeCount];    			
			INodeCursor nodeCursor = pgraph.oqjttplshogij();
			while (nodeCursor.Ok)
			{
				Node v = nodeCursor.Node;
				NodeList nodeSubnodes = pgraph.f(v);

				INodeCursor nsncCursor = nodeSubnodes.Nodes();
				while (nsncCursor.Ok) 
				{
					Node w = nsncCursor.Node;
					dfsIndex[w.Index] = v.Index;
					nsncCursor.Next();	
				}
				nodeCursor.Next();  
			}
			Node root = pgraph.f();
			ComputeChildAngles(pgraph, root, dfsIndex, outAngleMap, inAngleMap);
		}
		
		/// <summary>
		/// Calculates the outAngles and inAngles of the given subtree.
		/// </summary>
		/// <param name="pgraph">The graph where to operate on.</param>
		/// <param name="root">The root of the given subtree in the graph.</param>
		/// <param name="subIndex">An array with indices for the nodes.</param>
		/// <param name="outAngleMap">A map to store the outAngles at.</param>
		/// <param name="inAngleMap">The map to store the computed inAngles at.</param>
		internal virtual void ComputeChildAngles(CircleGraph pgraph, Node root, int[] subIndex, IEdgeMap outAngleMap, INodeMap inAngleMap)
		{
			int i = root.Index;
			
			double inAngle = inAngleMap.GetDouble(root);
			catmolopqhi outAngleList = root.CreateOutEdgeCursor();
			while (outAngleList.Ok) 
			{
				Edge e = outAngleList.Edge;
				EdgeList el = pgraph.a(e);
				int el_size = pgraph.f(e.Target).Count;

				// If the target circle has more than five members and the edge list is as long as
				// that member list, the first edge is removed before the sums are formed.
				if (el_size > 5 && el.Count == el_size)
				{
					el.Remove(0);
				}

				// vx, vy sum the parent-side endpoints and wx, wy the child-side endpoints, with x
				// negated. Dividing by the count would not change the atan2 direction, so the sums
				// are used directly.
				double vx = 0;
				double vy = 0;
				double wx = 0;
				double wy = 0;
				catmolopqhi cursor = el.Edges();
				while (cursor.Ok) 
				{
					Edge f = cursor.Edge;
					Node v = null, w = null;
					if (subIndex[f.Source.Index] == i) 
					{
						v = f.Source;
						w = f.Target;
					} 
					else 
					{
						v = f.Target;
						w = f.Source;
					}
					vx -= layoutGraph.rpfjjhppok(v);
					vy += layoutGraph.bbqcgsllfo(v);
					wx -= layoutGraph.rpfjjhppok(w);
					wy += layoutGraph.bbqcgsllfo(w);

					cursor.Next();
				}

				// A zero sum, for example when there are no edges, leaves the entry unset.
				if ((vx!=0)||(vy!=0)) 
				{
					// The direction of the parent-side sum, converted by AngleConverter.tarfglbpj,
					// minus the parent's inAngle, is raised by 360 until it is no longer negative.
					// For example, 30 minus an inAngle of 90 gives 300.
					double outAngle = AngleConverter.tarfglbpj(Math.Atan2(vy, vx)) - inAngle;
					while (outAngle < 0) 
					{
						outAngle += 360d;
					}
					outAngleMap.SetDouble(e, outAngle);
				}

				if ((wx!=0)||(wy!=0))
				{
					double angle = AngleConverter.tarfglbpj(Math.Atan2(wy, wx));
					if (angle<0)
						angle += 360d;
					inAngleMap.SetDouble(e.Target, angle);
				}

				// Recurses into the child, whose inAngle was just set, so the child's out angles
				// are relative to it.
				ComputeChildAngles(pgraph, e.Target, subIndex, outAngleMap, inAngleMap);
				outAngleList.Next();
			}
		}
				
		/// <summary>
		/// Determines the rotation angle of the given root that places the largest gap
		/// between its outgoing edges, rotates the root accordingly and updates the angles
		/// of its outgoing edges.
		/// </summary>
		internal virtual double ComputeRotation(CircleGraph pgraph, Node root, IEdgeMap outAngleMap, IEdgeMap sketchAngles) 
		{
			// Only roots with more than one member are turned. Out edges are visited in their
			// sorted order, and alpha becomes the midpoint of the widest gap, counting the gap
			// from 0 to the first angle and from the last angle to 360. Angles 40, 100 and 200
			// give gaps 40, 60, 100 and 160, so alpha = (360+200)/2 = 280.
			if (pgraph.f(root).Count > 1) 
			{
				double pred_alpha_min = 0.0, max_delta_alpha = 0, alpha = 0;
				catmolopqhi edges = root.CreateOutEdgeCursor();

				while (edges.Ok) 
				{
					Edge e = edges.Edge;
					double curr_alpha_min = outAngleMap.GetDouble(e);				
					if ( (curr_alpha_min-pred_alpha_min) > max_delta_alpha) 
					{
						max_delta_alpha = curr_alpha_min - pred_alpha_min;
						alpha = (pred_alpha_min + curr_alpha_min) / 2.0;
					}
					pred_alpha_min = curr_alpha_min;
					edges.Next();
				}
			
				if ((360.0 - pred_alpha_min)> max_delta_alpha) 
				{
					alpha = (360.0 + pred_alpha_min) / 2.0;
				}
				// The root's members are turned by alpha, and each out angle is reduced by alpha
				// and wrapped. In sketch mode the sketch angles are reduced by alpha after
				// conversion through lfnqhcclr. Finally the edges are sorted again.
				Rotate(pgraph, root, alpha);
			
				// Handle subnodes
				edges = root.CreateOutEdgeCursor();
				while (edges.Ok) 
				{
					Edge edge = edges.Edge;
					double angle = outAngleMap.GetDouble(edge);
					angle -= alpha;
					while (angle < 0)
						angle += 360.0;
				
					outAngleMap.SetDouble(edge, angle);
				
					if (m_fromSketchMode)					
						sketchAngles.SetDouble(edge, sketchAngles.GetDouble(edge)-AngleConverter.lfnqhcclr(alpha));			
				
					edges.Next();
				}
			
				root.thldelaitnet(new EdgeAngleComparer(this, outAngleMap, sketchAngles, root));
				return alpha;
			}
			return 0d;
		}
		
		/// <summary>
		/// Rotates the successors of the given root node using the inAngleMap and moving the
		/// nodes of the affected subtrees.
		/// </summary>
		internal virtual void PositionChildren(CircleGraph pgraph, Node root, INodeMap inAngleMap)
		{
			// For each child, the tarfglbpj direction from the parent position to the child
			// position, plus the child's inAngle when one is stored, is the turn applied to the
			// child's members. The same is then done below that child.
			Point2D p = pgraph.pilmnjrqq(root);
			double angle;
			catmolopqhi edges = root.CreateOutEdgeCursor();
			while (edges.Ok)
			{
				Edge e = edges.Edge;
				Node Target = e.Target;
				Point2D endPoint = pgraph.pilmnjrqq(Target);
				double dx = endPoint.X - p.X;
				double dy = endPoint.Y - p.Y;				
				angle = AngleConverter.tarfglbpj(Math.Atan2(dy, dx));
				if (inAngleMap.Get(Target) != null)
				{
					double inAngle = inAngleMap.GetDouble(Target);
					angle += inAngle;
				}
				Rotate(pgraph, Target, angle);
				PositionChildren(pgraph, Target, inAngleMap);
				edges.Next();
			}
		}

		/// <summary>
		/// Rotates the subnodes of the given circle node by the given angle.
		/// </summary>
		internal virtual void Rotate(CircleGraph pgraph, Node v, double angle)
		{
			// The angle is converted by lfnqhcclr and then applied as a rotation about the origin,
			// which works because member coordinates are still relative to their circle. A
			// converted angle of π/2 moves (10,0) to (0,10). Circles with at most one member are
			// skipped.
			angle = AngleConverter.lfnqhcclr(angle);
			NodeList nodes = pgraph.f(v);
			if (nodes.Count <= 1)
				return;
			
			INodeCursor cursor = nodes.Nodes();
			while (cursor.Ok)
			{
				Node w = cursor.Node;
				double x = layoutGraph.rpfjjhppok(w);
				double y = layoutGraph.bbqcgsllfo(w);
				double cosA = Math.Cos(angle);
				double sinA = Math.Sin(angle);
				double newX = x * cosA - sinA * y;
				double newY = x * sinA + cosA * y;
				layoutGraph.cjpolpqmf(w, newX, newY);		
				cursor.Next();
			}
		}

		public override void PerformLayout(LayoutGraph layoutGraph)
		{
			// In sketch mode the component stage's Style is set to ModifierAsIs combined with
			// ModifierNoOverlap.
			if (m_fromSketchMode && ComponentLayouterEnabled)
			{
				((ComponentLayouter) ComponentStage).Style = PackingStyle.ModifierAsIs | PackingStyle.ModifierNoOverlap;
			}
			// With custom groups, the component stage is wrapped for this run and the inner
			// layouter's own component setting is switched off. Both are restored after
			// base.PerformLayout returns.
			if (ComponentLayouterEnabled && (CircularGrouping) mPartLayoutStyle == CircularGrouping.CustomGroups)
			{
				var componentStage = ComponentStage;
				bool innerComponentLayouterEnabled = mCircularLayouter.ComponentLayouterEnabled;
				ComponentLayoutWrapper wrapper = new ComponentLayoutWrapper(componentStage);
				wrapper.a(true);
				ComponentStage = wrapper;
				mCircularLayouter.ComponentLayouterEnabled = false;
				base.PerformLayout(layoutGraph);
				mCircularLayouter.ComponentLayouterEnabled = innerComponentLayouterEnabled;
				ComponentStage = componentStage;
				return;
			}
			base.PerformLayout(layoutGraph);
		}

		/// <summary>
		/// Returns the mean position of the given nodes.
		/// </summary>
		internal virtual Point2D ComputeCentroid(NodeList nodes)
		{
			// An empty list yields (0,0) rather than a division by zero. Nodes at (0,0) and
			// (10,20) give (5,10).
			double x = 0d;
			double y = 0d;
			if (nodes.Count > 0)
			{
				INodeCursor cursor = nodes.Nodes();
				while (cursor.Ok)
				{
					Node v = cursor.Node;
					x += layoutGraph.rpfjjhppok(v);
					y += layoutGraph.bbqcgsllfo(v);
					cursor.Next();
				}
				x /= nodes.Count;
				y /= nodes.Count;
			}
			return new Point2D(x, y);
		}
		
		///<summary>
		/// Normalizes an angle in radians to the interval [0, 2π).
		///</summary>
		internal static double NormalizeAngle(double angle)
		{
			// For example, −π/2 becomes 3π/2 and 5π becomes π.
			while (angle < 0)
				angle += 2 * Math.PI;
			while (angle >= 2 * Math.PI)
				angle -= 2 * Math.PI;
			return angle;
		}

		/// <summary>
		/// Records whether any reported pair is too close. Pairs from the same node are ignored, as
		/// are pairs where neither node is marked in movedNodes. Two node boxes need nodeDistance,
		/// and any pair involving a label needs labelDistance. Once set, hasIntersection stays
		/// true.
		/// </summary>
		internal class IntersectionTester : IntersectionFinder.IntersectionCallback 
		{
			public virtual bool HasIntersection() {
				return hasIntersection;
			}

			public virtual void TestIntersection(Object first, Object second) 
			{
                NodeBoxInfo A1Item = (NodeBoxInfo)first;
                NodeBoxInfo A2Item = (NodeBoxInfo)second;
                if (A1Item.GetNode() != A2Item.GetNode()) {
					if (movedNodes.GetBool(A1Item.GetNode()) || movedNodes.GetBool(A2Item.GetNode())) {
						// The value that l4.a returns for the two boxes from GetOuterBox is
						// compared with the spacing required for the pair.
						double distance = l4.a(A1Item.GetOuterBox(), A2Item.GetOuterBox());
						if (A1Item.IsNode() && A2Item.IsNode()) {
							if (distance < nodeDistance) 
								hasIntersection = true;
						} else {
							if (distance < labelDistance) 
								hasIntersection = true;
						}
					}
				}
			}

			internal IntersectionTester(double nodeDistance, double labelDistance, INodeMap movedNodes)
			{
				this.nodeDistance = nodeDistance;
				this.labelDistance = labelDistance;
				this.movedNodes = movedNodes;
			}

		    private bool hasIntersection;
			private double nodeDistance;
			private double labelDistance;
			private INodeMap movedNodes;
		}

		/// <summary>
		/// Pairs a box with its copy enlarged by half the spacing. InnerBox returns the enlarged
		/// box and GetOuterBox the plain one. kind is NodeKind for node boxes and EdgeKind for
		/// label boxes, as set by ShrinkAndTestOverlap.
		/// </summary>
		internal class NodeBoxInfo : IBoundingBoxProvider
		{
			internal NodeBoxInfo(RectangleD enlargedBox, RectangleD box, Node node, sbyte kind)
			{
				this.enlargedBox = enlargedBox;
				this.box = box;
				this.node = node;
				this.kind = kind;
			}

			public virtual Node GetNode()
			{
				return this.node;
			}

			public virtual bool IsNode()
			{
				return this.kind == NodeKind;
			}

			public virtual RectangleD GetOuterBox()
			{
				return box;
			}

            public virtual RectangleD InnerBox
			{
				get
				{
					return enlargedBox;
				}
			}

		    internal const sbyte NodeKind = 0;
            internal const sbyte EdgeKind = 1;

			private RectangleD enlargedBox;
			private RectangleD box;
			private Node node;
			private sbyte kind;
		}

		/// <summary>
		/// Keeps a box relative to the node's center at construction, so GetBox returns it at the
		/// node's current position. A box at (110,95) for a node at (100,100) is stored as (10,-5),
		/// and after the node moves to (50,50) it is returned at (60,45).
		/// </summary>
		internal class NodeOffset
		{
			public NodeOffset(CircularLayouter owner, Node parent, Node node, RectangleD box)
			{
				this.owner = owner;
				this.parent = parent;
				this.node = node;
				Point2D center = owner.layoutGraph.pilmnjrqq(node);
				offset = new RectangleD(box.X - center.X, box.Y - center.Y, box.Width, box.Height);
			}

			public virtual Node GetNode()
			{
				return node;
			}

			public virtual RectangleD GetOffset()
			{
				return offset;
			}

			public virtual RectangleD GetBox()
			{
				Point2D point = owner.layoutGraph.pilmnjrqq(node);
				return new RectangleD(point.X + offset.X, point.Y + offset.Y, offset.Width, offset.Height);
			}

			public virtual Node GetParent()
			{
				return parent;
			}

		    private RectangleD offset;
			private Node parent;
			private Node node;
			private readonly CircularLayouter owner;
		}

		/// <summary>
		/// Orders edges by outAngle. Ties give 0 outside sketch mode. In sketch mode ties fall back
		/// to sketch angles: for edges leaving root, both angles are normalized and raised by 2π
		/// when below e's converted outAngle plus π, so the order starts half a turn past e's out
		/// angle.
		/// </summary>
		internal class EdgeAngleComparer : System.Collections.IComparer 
		{
			internal EdgeAngleComparer(CircularLayouter owner, IEdgeMap outAngleMap, IEdgeMap sketchAngleMap, Node root)
			{
				this.owner = owner;
				this.outAngleMap = outAngleMap;
				this.sketchAngleMap = sketchAngleMap;
				this.root = root;
			}

			public virtual int Compare(Object o1, Object o2) 
			{
				Edge e = (Edge) o1;
				Edge f = (Edge) o2;

				int res;
				if ((res = SortHelper.Compare(outAngleMap.GetDouble(e), outAngleMap.GetDouble(f)))!=0)
					return res;

				if (!owner.m_fromSketchMode)
					return 0;

				double eAngle = sketchAngleMap.GetDouble(e);
				double fAngle = sketchAngleMap.GetDouble(f);

				if (e.Source == root)
				{
					double limit = NormalizeAngle(AngleConverter.lfnqhcclr(outAngleMap.GetDouble(e)) + Math.PI);
					eAngle = NormalizeAngle(eAngle);
					fAngle = NormalizeAngle(fAngle);
					if (eAngle < limit)
						eAngle += 2 * Math.PI;
					if (fAngle < limit)
						fAngle += 2 * Math.PI;
				}
				if (eAngle > fAngle)
					return 1;
				if (fAngle > eAngle)
					return -1;
				return 0;
			}

			internal IEdgeMap outAngleMap;
			internal IEdgeMap sketchAngleMap;
			internal Node root;
			private readonly CircularLayouter owner;
		}
	}
}
