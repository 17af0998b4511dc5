/*
 * Places the group-related auxiliary nodes of a layered drawing: it gives each layer one y value
 * and gives each auxiliary node an x taken from the already routed edge it stands for. It first
 * measures, per layer, the vertical span of the Normal nodes and fills in spans for layers that
 * have none from their neighbors. From these spans it derives a center y per layer, pulling
 * adjacent source-group and target-group layers apart inside their shared gap. It then sets the
 * node centers by kind and runs a ComparatorLayerSequencer ordered by center x. Last, the group
 * layering manager taken from the graph at the start of the call computes the layer positions.
 */
using System;
using System.Collections;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using Node = zaldaNia.jalsaTro.Algorithms.Node;
using Edge = zaldaNia.jalsaTro.Algorithms.Edge;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public class GroupLayerPlacer : ILayerItemPlacer
	{
		/// <summary>
		/// Fetched from the graph at the start of every AssignLayerCoordinates call; the
		/// GroupBegin/GroupEnd cases and the final ComputeLayerPositions call read it.
		/// </summary>
		private GroupLayeringManager groupLayering;

		public GroupLayerPlacer() : base()
		{
		}

		public virtual void AssignLayerCoordinates(LayoutGraph g, ILayerList layers, IItemDataProvider ldp, ILayeredItemFactory itemFactory)
		{
			this.groupLayering = (GroupLayeringManager)g.GetDataProvider(GroupedIncrementalLayerer.ContextDpKey).Get(g);
			int layerCount = layers.Size();
			double[] minY = new double[layerCount];
			double[] maxY = new double[layerCount];
			// The sentinels let the first measured node overwrite both bounds, and they later mark
			// layers that had no Normal node.
			ArrayHelper.Fill(minY, double.MaxValue);
			ArrayHelper.Fill(maxY, double.MinValue);

			// vertical extent of the regular nodes of each layer
			for (int i = 0; i < layerCount; i++) {
				// Walks the layer from FirstCell by following Previous() until it gets null; every
				// list walk in this class that starts at a first cell works the same way.
				for (LinkedNode cell = layers.GetRow(i).List.FirstCell; cell != null; cell = cell.Previous()) {
					Node node = (Node)cell.Info;
					// Only Normal nodes count, because every other kind is repositioned below and
					// its current y would distort the span.
					if (ldp.GetNodeData(node).Type == NodeKind.Normal) {
						double height = g.GetHeight(node);
						double top = g.GetY(node);
						double bottom = top + height;
						if (maxY[i] < bottom) {
							maxY[i] = bottom;
						}
						if (minY[i] > top) {
							minY[i] = top;
						}
					}
				}
			}

			// layers without regular nodes get an upper bound from their neighbors
			for (int i = 0; i < layerCount; i++) {
				// Forward fill of the top bound: if layer 1 spans 10..40 and layer 2 is empty,
				// minY[2] becomes 41; if the previous layer had no bottom either, its top plus one
				// is used.
				if (minY[i] == double.MaxValue) {
					if (i >= 1) {
						if (maxY[i - 1] == double.MinValue) {
							minY[i] = minY[i - 1] + 1.0;
						}
						else {
							minY[i] = maxY[i - 1] + 1.0;
						}
					}
					else {
						minY[i] = maxY[i] - 1.0;
					}
				}
			}

			// ... and a lower bound
			for (int i = layerCount - 1; i >= 0; i--) {
				// Backward fill runs after the forward pass, so each empty layer's bottom can
				// reach the next layer's top; for example, if minY[2]=41 and minY[3]=60, then
				// maxY[2]=60, and the last layer gets its own top plus one.
				if (maxY[i] == double.MinValue) {
					if (i < layerCount - 1) {
						maxY[i] = minY[i + 1];
					}
					else {
						maxY[i] = minY[i] + 1.0;
					}
				}
			}

			// the y coordinate at which the nodes of each layer are centered
			double[] centerY = new double[layerCount];
			for (int i = 0; i < layerCount; i++) {
				ILayer layer = layers.GetRow(i);
				// A source-group layer directly followed by a target-group layer shares the gap
				// between the real layers around the pair: with maxY[i-1]=100 and minY[i+2]=200
				// this gives (300+200)/4=125, and the target layer gets (100+600)/4=175. A lone
				// group layer sits at the middle of its gap.
				if (layer.Type == LayerItemType.SourceGroupNodes) {
					if (layers.GetRow(i + 1).Type == LayerItemType.TargetGroupNodes) {
						centerY[i] = (maxY[i - 1] * 3.0 + minY[i + 2]) * 0.25;
					}
					else {
						centerY[i] = (maxY[i - 1] + minY[i + 1]) * 0.5;
					}
				}
				else if (layer.Type == LayerItemType.TargetGroupNodes) {
					if (layers.GetRow(i - 1).Type == LayerItemType.SourceGroupNodes) {
						centerY[i] = (maxY[i - 2] + minY[i + 1] * 3.0) * 0.25;
					}
					else {
						centerY[i] = (maxY[i - 1] + minY[i + 1]) * 0.5;
					}
				}
				else {
					// Every other layer is centered in its own measured or filled span.
					centerY[i] = (minY[i] + maxY[i]) * 0.5;
				}
			}

			for (int i = 0; i < layerCount; i++) {
				ILayer layer = layers.GetRow(i);
				int above;
				int below;
				// above and below name the nearest layers outside a source/target group pair, so
				// the interpolation bounds come from layers on either side of the pair.
				if (layer.Type == LayerItemType.SourceGroupNodes) {
					above = i - 1;
					below = layers.GetRow(i + 1).Type == LayerItemType.TargetGroupNodes ? i + 2 : i + 1;
				}
				else if (layer.Type == LayerItemType.TargetGroupNodes) {
					below = i + 1;
					above = layers.GetRow(i - 1).Type == LayerItemType.SourceGroupNodes ? i - 2 : i - 1;
				}
				else {
					above = i - 1;
					below = i + 1;
				}
				// Every node in the layer shares this y; only x depends on the node kind. Normal
				// nodes and kinds not listed keep their coordinates.
				double y = centerY[i];
				for (LinkedNode cell = layer.List.FirstCell; cell != null; cell = cell.Previous()) {
					Node node = (Node)cell.Info;
					INodeInfo info = ldp.GetNodeData(node);
					switch (info.Type) {
						// x is the mean, over the incoming edges, of where each edge's full path
						// crosses y. The search runs from the path's first y down to the top of
						// the layer below. The associated edge is followed up to two levels to
						// reach the edge whose path is used.
						case NodeKind.SourceGroupNode: {
							double x = 0.0;
							for (Edge inEdge = node.FirstInEdge; inEdge != null; inEdge = inEdge.NextInEdge) {
								Edge original = ldp.GetEdgeData(inEdge).AssociatedEdge;
								IEdgeData originalData = ldp.GetEdgeData(original);
								if (originalData != null && originalData.AssociatedEdge != null) {
									original = originalData.AssociatedEdge;
								}
								DoublyLinkedList path = g.GetFullPathPoints(original);
								x += InterpolateX(path, ((Point2D)path.First).YValue, minY[below], y);
							}
							x /= node.InDegree;
							g.SetCenter(node, x, y);
							break;
						}
						// Mirror of the source case: outgoing edges are used, and the path is
						// searched from the bottom of the layer above to the path's last point.
						case NodeKind.TargetGroupNode: {
							double x = 0.0;
							for (Edge outEdge = node.FirstOutEdge; outEdge != null; outEdge = outEdge.NextOutEdge) {
								Edge original = ldp.GetEdgeData(outEdge).AssociatedEdge;
								IEdgeData originalData = ldp.GetEdgeData(original);
								if (originalData != null && originalData.AssociatedEdge != null) {
									original = originalData.AssociatedEdge;
								}
								DoublyLinkedList path = g.GetFullPathPoints(original);
								x += InterpolateX(path, maxY[above], ((Point2D)path.Last).YValue, y);
							}
							x /= node.OutDegree;
							g.SetCenter(node, x, y);
							break;
						}
						// The bend list of the edge is framed by the source point of the first
						// same-layer edge and the edge's own target point. Starting at
						// LastCell.Next() and moving by Next(), the scan takes the first point
						// lying above both the start point and y as the segment end, with its
						// Previous() neighbor as the segment start. If no point qualifies, the
						// segment runs from the first to the last point.
						case NodeKind.SourceBackloopProxy: {
							Edge edge = info.AssociatedEdge;
							IEdgeData edgeData = ldp.GetEdgeData(edge);
							if (edgeData.AssociatedEdge != null) {
								edge = edgeData.AssociatedEdge;
							}
							DoublyLinkedList points = g.GetEdgePathPoints(edge);
							Edge sameLayerEdge = (Edge)info.FirstSameLayerEdgeCell.Info;
							points.AddFirst(g.GetAbsoluteSourcePoint(sameLayerEdge));
							points.AddLast(g.GetAbsoluteTargetPoint(edge));
							Point2D end = (Point2D)points.Last;
							Point2D start = (Point2D)points.First;
							for (LinkedNode pointCell = points.LastCell.Next(); pointCell != null; pointCell = pointCell.Next()) {
								Point2D point = (Point2D)pointCell.Info;
								if (point.YValue < start.YValue && point.YValue < y) {
									start = point;
									end = (Point2D)pointCell.Previous().Info;
									break;
								}
							}
							double x = start.XValue + (end.XValue - start.XValue) * ((y - start.YValue) / (end.YValue - start.YValue));
							g.SetCenter(node, x, y);
							break;
						}
						// Mirror of the source proxy. The scan moves by Previous() from
						// FirstCell.Previous() and looks for the first point lying below both the
						// end point and y; that point and its Next() neighbor form the segment.
						case NodeKind.TargetBackloopProxy: {
							Edge edge = info.AssociatedEdge;
							IEdgeData edgeData = ldp.GetEdgeData(edge);
							if (edgeData.AssociatedEdge != null) {
								edge = edgeData.AssociatedEdge;
							}
							DoublyLinkedList points = g.GetEdgePathPoints(edge);
							Edge sameLayerEdge = (Edge)info.FirstSameLayerEdgeCell.Info;
							points.AddLast(g.GetAbsoluteTargetPoint(sameLayerEdge));
							points.AddFirst(g.GetAbsoluteSourcePoint(edge));
							Point2D end = (Point2D)points.Last;
							Point2D start = (Point2D)points.First;
							for (LinkedNode pointCell = points.FirstCell.Previous(); pointCell != null; pointCell = pointCell.Previous()) {
								Point2D point = (Point2D)pointCell.Info;
								if (point.YValue > end.YValue && point.YValue > y) {
									start = (Point2D)pointCell.Next().Info;
									end = point;
									break;
								}
							}
							double x = start.XValue + (end.XValue - start.XValue) * ((y - start.YValue) / (end.YValue - start.YValue));
							g.SetCenter(node, x, y);
							break;
						}
						case NodeKind.SameLayerCenterNode: {
							Edge edge = info.AssociatedEdge;
							PortConstraint sourcePort = ldp.GetEdgeData(edge).Spc;
							PortConstraint targetPort = ldp.GetEdgeData(edge).Tpc;
							// atTop holds when the edge leaves at the north side or enters at the
							// south side. It selects which direction of segment the scan below
							// accepts.
							bool atTop = (sourcePort != null && sourcePort.AtNorth) || (targetPort != null && targetPort.AtSouth);
							DoublyLinkedList points = g.GetEdgePathPoints(edge);
							Edge firstEdge = (Edge)info.FirstSameLayerEdgeCell.Info;
							Edge secondEdge = (Edge)info.FirstSameLayerEdgeCell.Previous().Info;
							// The same-layer edge that leads back to the edge's source supplies
							// the first point, and the other one supplies the last.
							if (firstEdge.GetOpposite(node) == edge.Source) {
								points.AddFirst(g.GetAbsoluteSourcePoint(firstEdge));
								points.AddLast(g.GetAbsoluteTargetPoint(secondEdge));
							}
							else {
								points.AddFirst(g.GetAbsoluteSourcePoint(secondEdge));
								points.AddLast(g.GetAbsoluteTargetPoint(firstEdge));
							}
							Point2D upper = (Point2D)points.First;
							Point2D lower = (Point2D)points.Last;
							double middleY = (upper.YValue + lower.YValue) * 0.5;
							// Only pairs whose vertical direction matches atTop are kept. The scan
							// stops at the first kept pair that straddles middleY; otherwise the
							// last kept pair, or the two end points, remain.
							for (LinkedNode pointCell = points.FirstCell.Previous(); pointCell != null; pointCell = pointCell.Previous()) {
								Point2D neighbor = (Point2D)pointCell.Next().Info;
								Point2D current = (Point2D)pointCell.Info;
								if (atTop == current.YValue > neighbor.YValue) {
									upper = current.YValue < neighbor.YValue ? current : neighbor;
									lower = current.YValue > neighbor.YValue ? current : neighbor;
									if (upper.YValue < middleY && lower.YValue >= middleY) {
										break;
									}
								}
							}
							double x;
							// A horizontal segment cannot be interpolated, so the midpoint of the
							// path ends is used instead.
							if (lower.YValue - upper.YValue == 0.0) {
								x = (((Point2D)points.First).XValue + ((Point2D)points.Last).XValue) * 0.5;
							}
							else {
								x = upper.XValue + (lower.XValue - upper.XValue) * ((y - upper.YValue) / (lower.YValue - upper.YValue));
							}
							g.SetCenter(node, x, y);
							break;
						}
						case NodeKind.Bend: {
							Edge edge = info.AssociatedEdge;
							IEdgeData edgeData = ldp.GetEdgeData(edge);
							INodeInfo sourceInfo = ldp.GetNodeData(edge.Source);
							INodeInfo targetInfo = ldp.GetNodeData(edge.Target);
							Point2D sourcePoint = null;
							Point2D targetPoint = null;
							Node source = edge.Source;
							Node target = edge.Target;
							// A group interconnector without an associated edge borrows the edge
							// that joins the same two groups. It first searches the source's
							// incoming edges and then the target's outgoing edges, comparing group
							// ids with the original edge's SourceGroup and TargetGroup.
							if (edgeData.Type == EdgeKind.GroupNodeInterconnector) {
								Edge original = edgeData.AssociatedEdge;
								if (original == null) {
									// find the edge that connects the same groups
									Edge candidate = edge.Source.FirstInEdge;
									IEdgeData originalData = null;
									if (candidate != null) {
										original = ldp.GetEdgeData(candidate).AssociatedEdge;
										originalData = ldp.GetEdgeData(original);
									}
									while (candidate != null && !(sourceInfo.GroupId.Equals(originalData.SourceGroup) && targetInfo.GroupId.Equals(originalData.TargetGroup))) {
										candidate = candidate.NextInEdge;
										if (candidate != null) {
											original = ldp.GetEdgeData(candidate).AssociatedEdge;
											originalData = ldp.GetEdgeData(original);
										}
									}
									if (candidate == null) {
										candidate = edge.Target.FirstOutEdge;
										original = ldp.GetEdgeData(candidate).AssociatedEdge;
										originalData = ldp.GetEdgeData(original);
										while (candidate != null && !(sourceInfo.GroupId.Equals(originalData.SourceGroup) && targetInfo.GroupId.Equals(originalData.TargetGroup))) {
											candidate = candidate.NextOutEdge;
											original = ldp.GetEdgeData(candidate).AssociatedEdge;
											originalData = ldp.GetEdgeData(original);
										}
									}
								}
								edge = original;
								sourcePoint = g.GetAbsoluteSourcePoint(edge);
								targetPoint = g.GetAbsoluteTargetPoint(edge);
							}
							else {
								// When an endpoint is a group node, the associated edge replaces
								// the current one and supplies that end's absolute port. For the
								// target end, target is read before the replacement.
								if (sourceInfo.Type == NodeKind.SourceGroupNode || sourceInfo.Type == NodeKind.TargetGroupNode) {
									edge = ldp.GetEdgeData(edge).AssociatedEdge;
									target = edge.Target;
									sourcePoint = g.GetAbsoluteSourcePoint(edge);
								}
								if (targetInfo.Type == NodeKind.SourceGroupNode || targetInfo.Type == NodeKind.TargetGroupNode) {
									target = edge.Target;
									edge = ldp.GetEdgeData(edge).AssociatedEdge;
									source = edge.Source;
									targetPoint = g.GetAbsoluteTargetPoint(edge);
								}
							}
							DoublyLinkedList points = g.GetEdgePathPoints(edge);
							if (sourcePoint != null) {
								points.AddFirst(sourcePoint);
							}
							else {
								// With no fixed source point, the code follows first incoming
								// edges back through the chain of auxiliary nodes until it reaches
								// an edge whose source is the real source. If the chain ends
								// first, nothing is prepended.
								Edge inEdge = node.FirstInEdge;
								while (inEdge != null && inEdge.Source != source) {
									inEdge = inEdge.Source.FirstInEdge;
								}
								if (inEdge != null) {
									points.AddFirst(g.GetAbsoluteSourcePoint(inEdge));
								}
							}
							if (targetPoint != null) {
								points.AddLast(targetPoint);
							}
							else {
								Edge outEdge = node.FirstOutEdge;
								while (outEdge != null && outEdge.Target != target) {
									outEdge = outEdge.Target.FirstOutEdge;
								}
								if (outEdge != null) {
									points.AddLast(g.GetAbsoluteTargetPoint(outEdge));
								}
							}
							// A bend is interpolated only within its own layer's span.
							g.SetCenter(node, InterpolateX(points, minY[i], maxY[i], y), y);
							break;
						}
						case NodeKind.GroupBegin: {
							GroupBounds bounds = this.groupLayering.GetGroupNodeData(info.GroupNode);
							// Group begin and end markers sit on the left and right edges (X and
							// X+Width) of the group's bounds.
							g.SetCenter(node, bounds.Bounds.X, y);
							break;
						}
						case NodeKind.GroupEnd: {
							GroupBounds bounds = this.groupLayering.GetGroupNodeData(info.GroupNode);
							g.SetCenter(node, bounds.Bounds.X + bounds.Bounds.Width, y);
							break;
						}
					}
				}
			}

			// The sequencer runs only after every center is set, because the comparer orders nodes
			// by the x values assigned above.
			ComparatorLayerSequencer sequencer = new ComparatorLayerSequencer();
			IComparer comparer = new NodeOrderComparer(g);
			sequencer.SequenceComparator = comparer;
			sequencer.AssignLayerCoordinates(g, layers, ldp, itemFactory);
			this.groupLayering.ComputeLayerPositions(layers);
		}

		/// <summary>
		/// Returns the x at height y along a polyline of Point2D. With fewer than three points, the
		/// line through the first and last points is used, or their mean x if that line is
		/// horizontal. Otherwise, leading points above minY and trailing points below maxY are
		/// skipped before the crossing segment is searched for.
		/// </summary>
		private static double InterpolateX(DoublyLinkedList points, double minY, double maxY, double y)
		{
			if (points.Count < 3) {
				Point2D first = (Point2D)points.First;
				Point2D last = (Point2D)points.Last;
				if (last.YValue == first.YValue) {
					return (first.XValue + last.XValue) * 0.5;
				}
				return first.XValue + (last.XValue - first.XValue) * ((y - first.YValue) / (last.YValue - first.YValue));
			}
			LinkedNode startCell = points.FirstCell.Previous();
			while (startCell.Previous() != null && ((Point2D)startCell.Info).YValue < minY) {
				startCell = startCell.Previous();
			}
			LinkedNode endCell = points.LastCell.Next();
			while (endCell.Next() != null && ((Point2D)endCell.Info).YValue > maxY) {
				endCell = endCell.Next();
			}
			// If the trimmed range collapses to one cell, that point's x is the answer.
			if (endCell == startCell) {
				return ((Point2D)startCell.Info).XValue;
			}
			// Starting just before startCell, the walk by Previous() stops at the first point
			// whose y is at least y, and that point is paired with its Next() neighbor. Example:
			// for (0,0),(10,50),(20,100) with y=75, the walk stops at (20,100), the segment starts
			// at (10,50), and x=10+10*(25/50)=15.
			LinkedNode cell = startCell.Next();
			while (cell.Previous() != null && ((Point2D)cell.Info).YValue < y) {
				cell = cell.Previous();
			}
			// Reaching the list end means y lies before every remaining point, so that point's x
			// is returned.
			if (cell.Next() == null) {
				return ((Point2D)cell.Info).XValue;
			}
			Point2D from = (Point2D)cell.Next().Info;
			Point2D to = (Point2D)cell.Info;
			if (from.YValue == to.YValue) {
				return (from.XValue + to.XValue) * 0.5;
			}
			return from.XValue + (to.XValue - from.XValue) * ((y - from.YValue) / (to.YValue - from.YValue));
		}

		/// <summary>
		/// Orders nodes by their current center x through SortHelper.Compare; both arguments must
		/// be Node instances.
		/// </summary>
		private sealed class NodeOrderComparer : IComparer
		{
			private readonly LayoutGraph graph;

			public NodeOrderComparer(LayoutGraph graph)
			{
				this.graph = graph;
			}

			public int Compare(object o1, object o2)
			{
				return SortHelper.Compare(this.graph.GetCenterX((Node)o1), this.graph.GetCenterX((Node)o2));
			}
		}
	}
}
