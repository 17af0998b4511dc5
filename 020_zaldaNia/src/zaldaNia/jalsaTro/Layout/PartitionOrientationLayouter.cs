/*
 * Lets a core layouter that only produces top-to-bottom layouts serve four orientations, each
 * optionally mirrored according to a bit mask. PerformLayout publishes the instance under a
 * data-provider key and hands a point transformer to the partition grid. It then runs
 * PrepareGraph, the core layout and RestoreGraph. PrepareGraph maps node centers and sizes, edge
 * points, labels and port-constraint sides into the oriented system and wraps the inset and
 * minimum-size providers in decorators. RestoreGraph applies the inverse maps and puts the
 * original providers back. ToOrientedPoint and ToOriginalPoint form the pair of inverse linear
 * maps that every step relies on, so orientation, mask and ConsiderEdgeLabels must not change
 * between the two passes.
 */
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Layout.Grouping;
using zaldaNia.jalsaTro.Layout.Hierarchic.Incremental;
using zaldaNia.jalsaTro.Util.Geom;


namespace zaldaNia.jalsaTro.Layout
{
	/// <summary>
	/// Layout stage that rotates and optionally mirrors the graph so that the core layouter
	/// can compute a top-to-bottom layout, and transforms the result back into the requested orientation.
	/// </summary>
	public class PartitionOrientationLayouter : CoreDelegatingLayouter
	{
		/// <summary>
		/// Orientation codes stored in mOrientation; the Orientation property casts
		/// LayoutOrientation to and from these values, and any other value falls into the default
		/// branches, which leave points, insets, sizes and port sides unchanged and disable
		/// mirroring.
		/// </summary>
		private const sbyte TopToBottomOrientation = 0;
		private const sbyte LeftToRightOrientation = 1;
		private const sbyte BottomToTopOrientation = 2;
		private const sbyte RightToLeftOrientation = 3;

		/// <summary>
		/// Bit flags of the mirror mask held in mPartitionOrdering; IsSideEnabled tests one bit per
		/// orientation, so several orientations can be mirrored at once, e.g. 1 | 4 = 5 mirrors
		/// top-to-bottom and bottom-to-top.
		/// </summary>
		private const int MirrorTopToBottom = 1;
		private const int MirrorRightToLeft = 2;
		private const int MirrorBottomToTop = 4;
		private const int MirrorLeftToRight = 8;

		/// <summary>
		/// Key under which PerformLayout registers this instance as a constant data provider for
		/// the duration of one layout run; it is removed again at the end.
		/// </summary>
		private static readonly string PARTITION_ORIENTATION_DPKEY = "PARTITION_ORIENTATION_DPKEY";

		/// <summary>
		/// Original port-constraint providers saved by transformPorts so restorePorts can
		/// re-register them, plus the decorators installed in their place; all four are non-null
		/// only between PrepareGraph and RestoreGraph.
		/// </summary>
		internal IDataAccessor SourcePortConstraints;
		internal IDataAccessor TargetPortConstraints;
		internal IDataAccessor SourcePortConstraintMapper;
		internal IDataAccessor TargetPortConstraintMapper;
		/// <summary>
		/// Created anew in each PerformLayout: toSketch maps a label info to the placement it had
		/// before mirroring, fromSketch caches one mirrored placement per original placement
		/// object.
		/// </summary>
		private DoubleDataProvider toSketchEdgeConstraintMap;
		private DoubleDataProvider fromSketchEdgeConstraintMap;
		private sbyte mOrientation;
		/// <summary>
		/// The default mask mirrors only bottom-to-top, so that orientation maps (x, y) to (x, -y)
		/// instead of rotating to (-x, -y).
		/// </summary>
		private int mPartitionOrdering = MirrorBottomToTop;
		private bool mConsiderEdgeLabels = true;

		/// <summary>
		/// Creates an instance with top-to-bottom orientation.
		/// </summary>
		public PartitionOrientationLayouter()
		{
			toSketchEdgeConstraintMap = null;
			fromSketchEdgeConstraintMap = null;
		}

		/// <summary>
		/// Creates an instance with the given orientation.
		/// </summary>
		/// <param name="orientation"> the orientation of the layout </param>
		public PartitionOrientationLayouter(LayoutOrientation orientation)
		{
			toSketchEdgeConstraintMap = null;
			fromSketchEdgeConstraintMap = null;
			Orientation = orientation;
		}

		/// <summary>
		/// Creates an instance that delegates to the given core layouter using top-to-bottom orientation.
		/// </summary>
		public PartitionOrientationLayouter(ILayoutStage coreLayouter)
			: this()
		{
			CoreLayouter = coreLayouter;
			this.Orientation = LayoutOrientation.TopToBottom;
		}

		/// <summary>
		/// The orientation of the resulting layout.
		/// </summary>
		public virtual LayoutOrientation Orientation
		{
			get
			{
				return (LayoutOrientation)mOrientation;
			}
			set
			{
				// No range check: a value outside the four orientations is stored as is and then
				// behaves like unmirrored top-to-bottom.
				this.mOrientation = (sbyte)value;
			}
		}

		/// <summary>
		/// The mask that determines for which orientations the layout is mirrored.
		/// </summary>
		public virtual FlowDirection PortSides
		{
			get
			{
				// Reads and writes the same mask that IsSideEnabled tests; the setter stores the
				// cast value unvalidated, and only bits 1, 2, 4 and 8 are ever looked at.
				return (FlowDirection)mPartitionOrdering;
			}
			set
			{
				mPartitionOrdering = (int)value;
			}
		}

		/// <summary>
		/// Returns true if the layout orientation is either left-to-right or right-to-left.
		/// </summary>
		public virtual bool HorizontalOrientation
		{
			get
			{
				// Drives the width/height swap of nodes and minimum sizes; mirroring has no
				// influence on it.
				return mOrientation == LeftToRightOrientation || mOrientation == RightToLeftOrientation;
			}
		}

		/// <summary>
		/// Gets or sets if edge label layouts are to be transformed, too.
		/// By default this property is set to <code>true</code>.
		/// </summary>
		public virtual bool ConsiderEdgeLabels
		{
			get
			{
				return mConsiderEdgeLabels;
			}
			set
			{
				this.mConsiderEdgeLabels = value;
			}
		}

		public override bool CanLayout(LayoutGraph graph)
		{
			// No orientation-specific condition is added to the core check.
			return CanApplyCoreLayout(graph);
		}

		public override void PerformLayout(LayoutGraph graph)
		{
			// Makes this instance readable from the graph under the key while the layout runs.
			graph.AddDataProvider(PARTITION_ORIENTATION_DPKEY, DataProviderFactory.CreateConstantDataProvider(this));
			// One transformer per run, given to the partition grid both before the graph is
			// rotated and after it is restored, bracketing the core layout the same way the graph
			// transforms do.
			PartitionOrientationLayouter.PointTransformer pointTransformer = new PartitionOrientationLayouter.PointTransformer(this);

			PartitionGrid partitionGrid = PartitionGrid.GetPartitionGrid(graph);
			if (partitionGrid != null)
			{
				partitionGrid.RestoreComputedPositions(this, pointTransformer);
			}

			// Must exist before PrepareGraph: transformLabelLayout writes to both maps whenever
			// the orientation is mirrored and edge labels are considered, and RestoreGraph reads
			// them back.
			toSketchEdgeConstraintMap = MapFactory.CreateHashedDataMap();
			fromSketchEdgeConstraintMap = MapFactory.CreateHashedDataMap();
			// Runs even without a core layouter; then the forward and inverse transforms cancel
			// out and only the round trip is performed.
			PrepareGraph(graph);
			if (CoreLayouter != null)
			{
				ApplyCoreLayout(graph);
			}
			RestoreGraph(graph);
			// Cleared only after RestoreGraph has read the stored placements.
			toSketchEdgeConstraintMap = null;
			fromSketchEdgeConstraintMap = null;
			if (partitionGrid != null)
			{
				partitionGrid.ComputeOrientedPositions(this, pointTransformer);
			}
			graph.RemoveDataProvider(PARTITION_ORIENTATION_DPKEY);
		}

		/// <summary>
		/// Determines whether the layout is mirrored for the given orientation.
		/// </summary>
		public virtual bool IsSideEnabled(LayoutOrientation orientation)
		{
			// Example: with the default mask 4, BottomToTop tests bit 4 and yields true,
			// TopToBottom tests bit 1 and yields false; orientations outside the four codes yield
			// false.
			bool result = false;
			switch ((sbyte)orientation)
			{
			case LeftToRightOrientation:
				result = (mPartitionOrdering & MirrorLeftToRight) != 0;
				break;
			case RightToLeftOrientation:
				result = (mPartitionOrdering & MirrorRightToLeft) != 0;
				break;
			case TopToBottomOrientation:
				result = (mPartitionOrdering & MirrorTopToBottom) != 0;
				break;
			case BottomToTopOrientation:
				result = (mPartitionOrdering & MirrorBottomToTop) != 0;
				break;
			default:
				result = false;
				break;
			}
			return result;
		}

		/// <summary>
		/// Brings <code>graph</code> into the oriented form before the core layout is performed:
		/// nodes, edges, port constraints, labels, group node insets and minimum node sizes.
		/// </summary>
		/// <param name="graph"> the graph to transform </param>
		protected internal virtual void PrepareGraph(LayoutGraph graph)
		{
			// Each step replaces coordinates or providers with their oriented form; RestoreGraph
			// undoes the same six steps with the inverse maps.
			transformNodes(graph);
			this.transformEdges(graph);
			this.transformPorts(graph);
			this.transformLabels(graph);
			this.transformDataProvider(graph);
			this.transformDataProviderMinNodeSizes(graph);
		}

		private void transformDataProviderMinNodeSizes(LayoutGraph graph)
		{
			// Wrapped rather than rewritten, so the original values stay untouched and the restore
			// step can unwrap the decorator through its source field.
			IDataAccessor minSizes = graph.GetDataProvider(GroupingKeys.MinimumNodeSizeDpKey);
			if (minSizes != null)
			{
				minSizes = new PartitionOrientationLayouter.NodeSizeMapper(this, minSizes);
				graph.AddDataProvider(GroupingKeys.MinimumNodeSizeDpKey, minSizes);
			}
		}

		private void restoreDataProviderMinNodeSizes(LayoutGraph graph)
		{
			IDataAccessor minSizes = graph.GetDataProvider(GroupingKeys.MinimumNodeSizeDpKey);
			if (minSizes != null)
			{
				// Requires the provider under the key to still be the NodeSizeMapper installed
				// during PrepareGraph; removing and re-adding puts the wrapped original back.
				minSizes = ((PartitionOrientationLayouter.NodeSizeMapper)minSizes).source;
				graph.RemoveDataProvider(GroupingKeys.MinimumNodeSizeDpKey);
				graph.AddDataProvider(GroupingKeys.MinimumNodeSizeDpKey, minSizes);
			}
		}

		private void transformDataProvider(LayoutGraph graph)
		{
			IDataAccessor groupNodeInsets = graph.GetDataProvider(GroupingKeys.GroupNodeInsetsDpKey);
			// Insets are only wrapped when the graph has grouping data; restoreDataProvider
			// applies the same condition.
			if (GroupHierarchy.HasGroupingData(graph))
			{
				if (groupNodeInsets != null)
				{
					groupNodeInsets = new PartitionOrientationLayouter.InsetsMapper(this, groupNodeInsets);
					graph.AddDataProvider(GroupingKeys.GroupNodeInsetsDpKey, groupNodeInsets);
				}
			}
		}

		private void restoreDataProvider(LayoutGraph graph)
		{
			IDataAccessor groupNodeInsets = graph.GetDataProvider(GroupingKeys.GroupNodeInsetsDpKey);
			if (GroupHierarchy.HasGroupingData(graph))
			{
				// Unwraps only its own decorator, so a provider that is not an InsetsMapper is
				// left in place.
				if (groupNodeInsets is PartitionOrientationLayouter.InsetsMapper)
				{
					groupNodeInsets = ((PartitionOrientationLayouter.InsetsMapper)groupNodeInsets).source;
					graph.RemoveDataProvider(GroupingKeys.GroupNodeInsetsDpKey);
					graph.AddDataProvider(GroupingKeys.GroupNodeInsetsDpKey, groupNodeInsets);
				}
			}
		}

		private void transformNodes(LayoutGraph graph)
		{
			INodeCursor nc = graph.GetNodeCursor();
			while (nc.Ok)
			{
				// The center is read before the size swap and written back after it, so a node
				// turns about its center, not its corner; e.g. for unmirrored left-to-right a
				// 40x20 node centered at (100, 50) becomes 20x40 centered at (-50, 100).
				Point2D nodeCenter = graph.GetCenter(nc.Node);
				if (HorizontalOrientation)
				{
					INodeLayout nodeLayout = graph.GetNodeLayout(nc.Node);
					nodeLayout.SetSize(nodeLayout.Height, nodeLayout.Width);
				}
				graph.SetCenter(nc.Node, ToOrientedPoint(nodeCenter));
				nc.Next();
			}
		}

		/// <summary>
		/// Brings <code>graph</code> back into its original form after the core layout was performed.
		/// </summary>
		/// <param name="graph"> The graph to restore. </param>
		protected internal virtual void RestoreGraph(LayoutGraph graph)
		{
			restoreNodes(graph);
			this.restoreEdges(graph);
			restorePorts(graph);
			this.restoreLabels(graph);
			this.restoreDataProvider(graph);
			this.restoreDataProviderMinNodeSizes(graph);
		}

		private void restoreNodes(LayoutGraph graph)
		{
			INodeCursor nc = graph.GetNodeCursor();
			while (nc.Ok)
			{
				// Same order as transformNodes; swapping width and height a second time gives the
				// original size back.
				Point2D nodeCenter = graph.GetCenter(nc.Node);
				if (HorizontalOrientation)
				{
					INodeLayout nodeLayout = graph.GetNodeLayout(nc.Node);
					nodeLayout.SetSize(nodeLayout.Height, nodeLayout.Width);
				}
				graph.SetCenter(nc.Node, ToOriginalPoint(nodeCenter));
				nc.Next();
			}
		}

		private void restoreEdges(LayoutGraph graph)
		{
			IEdgeCursor ec = graph.GetEdgeCursor();
			while (ec.Ok)
			{
				IEdgeLayout edgeLayout = graph.GetEdgeLayout(ec.Edge);
				// Source point, target point and every bend go through the same inverse map as
				// node centers.
				Point2D p = edgeLayout.SourcePoint;
				edgeLayout.SourcePoint = ToOriginalPoint(p);
				p = edgeLayout.TargetPoint;
				edgeLayout.TargetPoint = ToOriginalPoint(p);
				for (int i = 0; i < edgeLayout.GetPointCount(); i++)
				{
					p = ToOriginalPoint(edgeLayout.GetPoint(i));
					edgeLayout.SetPoint(i, p.X, p.Y);
				}
				ec.Next();
			}
		}

		private void transformEdges(LayoutGraph graph)
		{
			IEdgeCursor ec = graph.GetEdgeCursor();
			while (ec.Ok)
			{
				IEdgeLayout edgeLayout = graph.GetEdgeLayout(ec.Edge);
				// All maps are linear without translation, so they apply to end points and bends
				// alike; SetPoint writes each bend back in place without changing the point count.
				Point2D p = edgeLayout.SourcePoint;
				edgeLayout.SourcePoint = ToOrientedPoint(p);
				p = edgeLayout.TargetPoint;
				edgeLayout.TargetPoint = ToOrientedPoint(p);
				for (int i = 0; i < edgeLayout.GetPointCount(); i++)
				{
					p = ToOrientedPoint(edgeLayout.GetPoint(i));
					edgeLayout.SetPoint(i, p.X, p.Y);
				}
				ec.Next();
			}
		}

		/// <summary>
		/// Transforms <code>p</code> into the oriented coordinate system if <code>prepare</code> is
		/// <code>true</code>, otherwise back into the original coordinate system.
		/// </summary>
		protected virtual Point2D Transform(Point2D p, bool prepare)
		{
			// Label code calls this with prepare true during PrepareGraph and false during
			// RestoreGraph.
			if (!prepare)
			{
				return ToOriginalPoint(p);
			}
			return ToOrientedPoint(p);
		}

		/// <summary>
		/// Transforms the specified point <code>p</code> from the original coordinate system into
		/// the coordinate system of the top-to-bottom layout.
		/// </summary>
		/// <seealso cref="Orientation"/>
		protected internal virtual Point2D ToOrientedPoint(Point2D p)
		{
			// Mirrored maps are each their own inverse, which is why ToOriginalPoint repeats these
			// cases exactly; e.g. mirrored bottom-to-top sends (5, 8) to (5, -8) and back to (5,
			// 8).
			if (IsSideEnabled((LayoutOrientation)mOrientation))
			{
				switch (mOrientation)
				{
				case TopToBottomOrientation:
					return new Point2D(-p.XValue, p.YValue);
				case RightToLeftOrientation:
					return new Point2D(-p.Y, -p.X);
				case BottomToTopOrientation:
					return new Point2D(p.X, -p.Y);
				case LeftToRightOrientation:
					return new Point2D(p.Y, p.X);
				default:
					return p;
				}
			}
			// Plain rotations; e.g. left-to-right sends (10, 3) to (-3, 10), so growing original x
			// becomes growing oriented y, the top-to-bottom direction of the core layout.
			switch (mOrientation)
			{
			case RightToLeftOrientation:
				return new Point2D(p.Y, -p.X);
			case LeftToRightOrientation:
				return new Point2D(-p.Y, p.X);
			case BottomToTopOrientation:
				return new Point2D(-p.X, -p.Y);
			case TopToBottomOrientation:
			default:
				return p;
			}
		}

		/// <summary>
		/// Transforms the specified point <code>p</code> from the coordinate system of the
		/// top-to-bottom layout back into the original coordinate system.
		/// </summary>
		/// <seealso cref="Orientation"/>
		protected internal virtual Point2D ToOriginalPoint(Point2D p)
		{
			if (IsSideEnabled((LayoutOrientation)mOrientation))
			{
				switch (mOrientation)
				{
				case TopToBottomOrientation:
					return new Point2D(-p.XValue, p.YValue);
				case RightToLeftOrientation:
					return new Point2D(-p.Y, -p.X);
				case BottomToTopOrientation:
					return new Point2D(p.X, -p.Y);
				case LeftToRightOrientation:
					return new Point2D(p.Y, p.X);
				default:
					return p;
				}
			}
			// Inverse rotations: left-to-right turns (-3, 10) back into (10, 3); the right-to-left
			// formula here equals the left-to-right one in ToOrientedPoint and vice versa, since
			// the two are opposite turns.
			switch (mOrientation)
			{
			case RightToLeftOrientation:
				return new Point2D(-p.Y, p.X);
			case LeftToRightOrientation:
				return new Point2D(p.Y, -p.X);
			case BottomToTopOrientation:
				return new Point2D(-p.X, -p.Y);
			case TopToBottomOrientation:
			default:
				return p;
			}
		}

		private void transformPorts(LayoutGraph graph)
		{
			// A provider is saved and replaced by a decorator only if present, so restorePorts
			// re-registers only what existed.
			SourcePortConstraints = graph.GetDataProvider(PortConstraintKeys.SourcePortConstraintDpKey);
			if (SourcePortConstraints != null)
			{
				SourcePortConstraintMapper = new PortConstraintMapper(this, SourcePortConstraints);
				graph.AddDataProvider(PortConstraintKeys.SourcePortConstraintDpKey, SourcePortConstraintMapper);
			}
			TargetPortConstraints = graph.GetDataProvider(PortConstraintKeys.TargetPortConstraintDpKey);
			if (TargetPortConstraints != null)
			{
				TargetPortConstraintMapper = new PortConstraintMapper(this, TargetPortConstraints);
				graph.AddDataProvider(PortConstraintKeys.TargetPortConstraintDpKey, TargetPortConstraintMapper);
			}
		}

		private void restorePorts(LayoutGraph graph)
		{
			if (SourcePortConstraints != null)
			{
				// Re-registers the saved provider under its key, then clears the fields so the
				// next run starts without stale references.
				graph.AddDataProvider(PortConstraintKeys.SourcePortConstraintDpKey, SourcePortConstraints);
				SourcePortConstraints = null;
				SourcePortConstraintMapper = null;
			}
			if (TargetPortConstraints != null)
			{
				graph.AddDataProvider(PortConstraintKeys.TargetPortConstraintDpKey, TargetPortConstraints);
				TargetPortConstraints = null;
				TargetPortConstraintMapper = null;
			}
		}

		private void restoreLabels(LayoutGraph graph)
		{
			this.updateLabels(graph, false);
		}

		private void transformLabels(LayoutGraph graph)
		{
			this.updateLabels(graph, true);
		}

		private void updateLabels(LayoutGraph graph, bool prepare)
		{
			this.updateNodeLabels(graph, prepare);
			// Node labels are always transformed; edge labels, including their placement
			// mirroring, only when ConsiderEdgeLabels is set, so the flag must have the same value
			// in both passes.
			if (ConsiderEdgeLabels)
			{
				this.updateEdgeLabels(graph, prepare);
			}
		}

		private void updateEdgeLabels(LayoutGraph graph, bool prepare)
		{
			IDataAccessor edgeLabelLayoutDP = graph.GetDataProvider(LabelLayoutKeys.EdgeLabelLayoutDpKey);
			if (edgeLabelLayoutDP != null)
			{
				IEdgeCursor ec = graph.GetEdgeCursor();
				while (ec.Ok)
				{
					// One array per edge; a null entry means the edge has no label layouts to
					// update.
					LabelLayoutInfo[] llarr = (LabelLayoutInfo[])edgeLabelLayoutDP.Get(ec.Edge);
					if (llarr != null)
					{
						for (int i = 0; i < llarr.Length; i++)
						{
							LabelLayoutInfo ll = llarr[i];
							this.transformLabelLayout(ll, prepare);
						}
					}
					ec.Next();
				}
			}
		}

		private void updateNodeLabels(LayoutGraph graph, bool prepare)
		{
			IDataAccessor nodeLabelLayoutDP = graph.GetDataProvider(LabelLayoutKeys.NodeLabelLayoutDpKey);
			if (nodeLabelLayoutDP != null)
			{
				INodeCursor nc = graph.GetNodeCursor();
				while (nc.Ok)
				{
					LabelLayoutInfo[] llarr = (LabelLayoutInfo[])nodeLabelLayoutDP.Get(nc.Node);
					if (llarr != null)
					{
						for (int i = 0; i < llarr.Length; i++)
						{
							LabelLayoutInfo ll = llarr[i];
							this.transformNodeLabelLayout(ll, prepare);
						}
					}
					nc.Next();
				}
			}
		}

		private void transformNodeLabelLayout(LabelLayoutInfo ll, bool prepare)
		{
			// The label is moved by its center while width and height stay as they are; its
			// rotation is carried by the up vector, which the linear point map turns like any
			// vector, e.g. up (0, -1) under unmirrored left-to-right becomes (1, 0).
			Point2D cl = Transform(new Point2D(ll.X + ll.Width / 2d, ll.Y + ll.Height / 2d), prepare);
			Point2D up = Transform(new Point2D(ll.Bounds.UpX, ll.Bounds.UpY), prepare);
			ll.Bounds.SetUpVector(up.XValue, up.YValue);
			double x = cl.X - ll.Width / 2d;
			double y = cl.Y - ll.Height / 2d;
			ll.MoveTo(x, y);
		}

		private void transformLabelLayout(LabelLayoutInfo ll, bool prepare)
		{
			Point2D cl = Transform(new Point2D(ll.X + ll.Width / 2d, ll.Y + ll.Height / 2d), prepare);
			Point2D up = Transform(new Point2D(ll.Bounds.UpX, ll.Bounds.UpY), prepare);
			ll.Bounds.SetUpVector(up.XValue, up.YValue);
			double x = cl.X - ll.Width / 2d;
			double y = cl.Y - ll.Height / 2d;
			ll.MoveTo(x, y);
			// Mirroring reverses the sense of left and right along an edge, so the requested side
			// has to be swapped for the oriented layout and put back afterwards.
			bool mirrored = IsSideEnabled((LayoutOrientation)mOrientation);
			if (mirrored)
			{
				if (prepare)
				{
					// mirroring swaps the left and right side of the edge
					EdgeLabelPlacement placement = ll.Placement;
					// Builds the swapped side set: OnEdge stays, Left and Right exchange; e.g.
					// LeftOfEdge alone becomes RightOfEdge, and when the swapped set equals
					// SideOfEdge nothing is stored or changed.
					LabelPlacement mirroredSide = 0;
					if (placement.IsOnEdge)
					{
						mirroredSide |= LabelPlacement.OnEdge;
					}
					if (placement.IsLeftOfEdge)
					{
						mirroredSide |= LabelPlacement.RightOfEdge;
					}
					if (placement.IsRightOfEdge)
					{
						mirroredSide |= LabelPlacement.LeftOfEdge;
					}
					if (placement.SideOfEdge != mirroredSide)
					{
						// store the original placement
						toSketchEdgeConstraintMap.Set(ll, placement);
						// Labels that share one placement object also share one mirrored copy
						// instead of each creating its own.
						EdgeLabelPlacement mirroredPlacement = (EdgeLabelPlacement)fromSketchEdgeConstraintMap.Get(placement);
						if (mirroredPlacement == null)
						{
							// A copy, so the original placement kept in toSketchEdgeConstraintMap
							// is not modified.
							mirroredPlacement = new EdgeLabelPlacement(placement);
							mirroredPlacement.SideOfEdge = mirroredSide;
							fromSketchEdgeConstraintMap.Set(placement, mirroredPlacement);
						}
						ll.Placement = mirroredPlacement;
					}
				}
				else
				{
					// restore the original placement
					EdgeLabelPlacement oldPlacement = (EdgeLabelPlacement)toSketchEdgeConstraintMap.Get(ll);
					// Null for labels whose side set was unchanged by the swap and therefore never
					// replaced.
					if (oldPlacement != null)
					{
						ll.Placement = oldPlacement;
					}
				}
			}
		}

		/// <summary>
		/// Determines the insets of a node in the oriented layout
		/// using the <code>Orientation</code>.
		/// </summary>
		public virtual Insets RotateInsets(Insets insets)
		{
			// Each oriented side receives the inset of the original side that ToOrientedPoint maps
			// onto it; e.g. unmirrored left-to-right sends small original x to small oriented y,
			// so the original left inset becomes the top inset.
			if (IsSideEnabled((LayoutOrientation)mOrientation))
			{
				switch (mOrientation)
				{
				case RightToLeftOrientation:
					return new Insets(insets.right, insets.bottom, insets.left, insets.top);
				case BottomToTopOrientation:
					return new Insets(insets.bottom, insets.left, insets.top, insets.right);
				case LeftToRightOrientation:
					return new Insets(insets.left, insets.top, insets.right, insets.bottom);
				default:
					return new Insets(insets.top, insets.right, insets.bottom, insets.left);
				}
			}
			else
			{
				switch (mOrientation)
				{
				case LeftToRightOrientation:
					return new Insets(insets.left, insets.bottom, insets.right, insets.top);
				case BottomToTopOrientation:
					return new Insets(insets.bottom, insets.right, insets.top, insets.left);
				case RightToLeftOrientation:
					return new Insets(insets.right, insets.top, insets.left, insets.bottom);
				default: // TOP_TO_BOTTOM
					return insets;
				}
			}
		}

		/// <summary>
		/// Determines the size of a node in the oriented layout.
		/// For horizontal orientations width and height are swapped.
		/// </summary>
		public virtual Dimension2D RotateNodeSize(Dimension2D nodeSize)
		{
			// Depends on orientation only: mirroring flips an axis but never exchanges axes, e.g.
			// a 40x20 minimum size becomes 20x40 for both horizontal orientations, mirrored or
			// not.
			switch (mOrientation)
			{
			case LeftToRightOrientation:
			case RightToLeftOrientation:
				return new Dimension2D(nodeSize.Height, nodeSize.Width);
			default: // TOP_TO_BOTTOM, BOTTOM_TO_TOP
				return new Dimension2D(nodeSize.Width, nodeSize.Height);
			}
		}

		/// <summary>
		/// Decorator for a <seealso cref="GroupingKeys.GroupNodeInsetsDpKey"/> data provider that
		/// rotates the insets.
		/// </summary>
		internal class InsetsMapper : DataAccessor
		{
			internal InsetsMapper(PartitionOrientationLayouter outerInstance, IDataAccessor source)
			{
				this.outerInstance = outerInstance;
				this.source = source;
			}

			public override object Get(object o)
			{
				// The raw value is converted through AsInsets; when that yields null, null is
				// returned without rotation.
				Insets originalValue = zaldaNia.jalsaTro.Util.MathUtils.AsInsets(source.Get(o));
				if (originalValue != null)
				{
					return outerInstance.RotateInsets(originalValue);
				}
				return originalValue;
			}

			/// <summary>
			/// Kept accessible so restoreDataProvider can put the wrapped provider back.
			/// </summary>
			internal IDataAccessor source;
			private readonly PartitionOrientationLayouter outerInstance;
		}

		/// <summary>
		/// Decorator for a <seealso cref="GroupingKeys.MinimumNodeSizeDpKey"/> data provider that
		/// rotates the sizes.
		/// </summary>
		internal class NodeSizeMapper : DataAccessor
		{
			internal NodeSizeMapper(PartitionOrientationLayouter outerInstance, IDataAccessor source)
			{
				this.outerInstance = outerInstance;
				this.source = source;
			}

			public override object Get(object o)
			{
				object originalValue = source.Get(o);
				// Only Dimension2D values are rotated; any other value, including null, passes
				// through unchanged.
				if (originalValue is Dimension2D)
				{
					originalValue = outerInstance.RotateNodeSize((Dimension2D)originalValue);
				}
				return originalValue;
			}

			internal IDataAccessor source;
			private readonly PartitionOrientationLayouter outerInstance;
		}

		/// <summary>
		/// Decorator for a port constraint data provider that maps the sides of the
		/// port constraints according to the orientation and mirroring.
		/// </summary>
		private class PortConstraintMapper : DataAccessor
		{
			internal PortConstraintMapper(PartitionOrientationLayouter outerInstance, IDataAccessor source)
			{
				this.outerInstance = outerInstance;
				this.source = source;
			}

			public override object Get(object o)
			{
				// The wrapped provider's value is cast to PortConstraint; null and any-side
				// constraints need no side mapping and are returned as they are.
				PortConstraint pc = (PortConstraint) source.Get(o);
				if (pc == null || pc.AtAnySide)
				{
					return pc;
				}
				// The mapped constraint keeps the strong flag; only its side changes.
				bool strong = pc.Strong;
				sbyte orientation = (sbyte)outerInstance.Orientation;
				// Each table equals ToOrientedPoint applied to the side's direction with North as
				// (0, -1): mirrored left-to-right maps (x, y) to (y, x), so North (0, -1) becomes
				// (-1, 0), which is West.
				if (outerInstance.IsSideEnabled((LayoutOrientation)orientation))
				{
					// switch on orientation
					switch (orientation)
					{
						case PartitionOrientationLayouter.TopToBottomOrientation:
							switch (pc.Side)
							{
								case SideDirection.East:
									return PortConstraint.Create(SideDirection.West, strong);
								case SideDirection.West:
									return PortConstraint.Create(SideDirection.East, strong);
								default:
									return pc;
							}
						case PartitionOrientationLayouter.LeftToRightOrientation:
							switch (pc.Side)
							{
								case SideDirection.North:
									return PortConstraint.Create(SideDirection.West, strong);
								case SideDirection.South:
									return PortConstraint.Create(SideDirection.East, strong);
								case SideDirection.East:
									return PortConstraint.Create(SideDirection.South, strong);
								case SideDirection.West:
									return PortConstraint.Create(SideDirection.North, strong);
								default:
									return pc;
							}
						case PartitionOrientationLayouter.BottomToTopOrientation:
							switch (pc.Side)
							{
								case SideDirection.North:
									return PortConstraint.Create(SideDirection.South, strong);
								case SideDirection.South:
									return PortConstraint.Create(SideDirection.North, strong);
								default:
									return pc;
							}
						case PartitionOrientationLayouter.RightToLeftOrientation:
							switch (pc.Side)
							{
								case SideDirection.North:
									return PortConstraint.Create(SideDirection.East, strong);
								case SideDirection.South:
									return PortConstraint.Create(SideDirection.West, strong);
								case SideDirection.East:
									return PortConstraint.Create(SideDirection.North, strong);
								case SideDirection.West:
									return PortConstraint.Create(SideDirection.South, strong);
								default:
									return pc;
							}
						default:
							return pc;
					}
				}
				// Unmirrored rotations; e.g. left-to-right maps (x, y) to (-y, x), so East (1, 0)
				// becomes (0, 1), which is South; top-to-bottom reaches the default branch and
				// keeps every side.
				switch (orientation)
				{
					case PartitionOrientationLayouter.LeftToRightOrientation:
						switch (pc.Side)
						{
							case SideDirection.North:
								return PortConstraint.Create(SideDirection.East, strong);
							case SideDirection.South:
								return PortConstraint.Create(SideDirection.West, strong);
							case SideDirection.East:
								return PortConstraint.Create(SideDirection.South, strong);
							case SideDirection.West:
								return PortConstraint.Create(SideDirection.North, strong);
							default:
								return pc;
						}
					case PartitionOrientationLayouter.BottomToTopOrientation:
						switch (pc.Side)
						{
							case SideDirection.North:
								return PortConstraint.Create(SideDirection.South, strong);
							case SideDirection.South:
								return PortConstraint.Create(SideDirection.North, strong);
							case SideDirection.East:
								return PortConstraint.Create(SideDirection.West, strong);
							case SideDirection.West:
								return PortConstraint.Create(SideDirection.East, strong);
							default:
								return pc;
						}
					case PartitionOrientationLayouter.RightToLeftOrientation:
						switch (pc.Side)
						{
							case SideDirection.North:
								return PortConstraint.Create(SideDirection.West, strong);
							case SideDirection.South:
								return PortConstraint.Create(SideDirection.East, strong);
							case SideDirection.East:
								return PortConstraint.Create(SideDirection.North, strong);
							case SideDirection.West:
								return PortConstraint.Create(SideDirection.South, strong);
							default:
								return pc;
						}
					default:
						return pc;
				}
			}

			internal IDataAccessor source;
			private readonly PartitionOrientationLayouter outerInstance;
		}

		/// <summary>
		/// Converts points between the original and the oriented coordinate system.
		/// </summary>
		public sealed class PointTransformer
		{
			/// <summary>
			/// Forwards to the live layouter rather than copying its settings, so each call uses
			/// the orientation and mask current at that moment.
			/// </summary>
			private readonly PartitionOrientationLayouter outerInstance;

			internal PointTransformer(PartitionOrientationLayouter outerInstance)
			{
				this.outerInstance = outerInstance;
			}

			public Point2D ToOriginalPoint(Point2D p)
			{
				return outerInstance.ToOriginalPoint(p);
			}

			public Point2D ToOrientedPoint(Point2D p)
			{
				return outerInstance.ToOrientedPoint(p);
			}
		}
	}
}
