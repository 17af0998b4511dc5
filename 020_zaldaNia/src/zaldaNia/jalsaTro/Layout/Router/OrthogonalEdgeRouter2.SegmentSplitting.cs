/*
 * Splits the routing cells of an orthogonal edge router around a newly placed segment and keeps
 * the cell graph, the neighbor links and the per-cell data in step. RouteVerticalSegment and
 * RouteHorizontalSegment build four boundaries per axis and drop intervals that are empty or too
 * narrow. They then either shrink the cell or carve a separate cell off it, and link further parts
 * to it. Each carved cell gets its own graph node through SplitNodeEdges, takes over grid lines
 * and group-entry regions, and receives copied side lists. RerouteSegmentPath splits the cells
 * bordering a cell whose bounds have shrunk in a similar way. Every split ends with
 * RemoveRedundantEdges, which drops graph edges between cells whose rectangles no longer
 * intersect.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Router
{
	public partial class OrthogonalEdgeRouter2 : LayoutStage
	{
		/// <summary>
		/// Creates the graph node for a newly carved cell and copies to it the edges of the
		/// original cell's node that still make sense. An edge is copied when the neighbor has no
		/// route info, or when the neighbor's [start, end] strictly overlaps the part's [lower,
		/// upper]. For example, part bounds 10..20 and neighbor 20..30 do not overlap, so no edge
		/// is made. The original node keeps all of its edges; RemoveRedundantEdges prunes them
		/// later. Each copied edge takes the weight of the edge it came from.
		/// </summary>
		private void SplitNodeEdges(EdgeRouteInfo original, EdgeRouteInfo part)
		{
			zaldaNia.jalsaTro.Algorithms.Node originalNode = (zaldaNia.jalsaTro.Algorithms.Node)nodeMap.Get(original);
			zaldaNia.jalsaTro.Algorithms.Node partNode = graph.CreateNode();
			// Registers the part in both directions, node to info and info to node, so later
			// lookups through infoMap and nodeMap find it.
			infoMap.Set(partNode, part);
			nodeMap.Put(part, partNode);
			double lower = part.GetLowerBound();
			double upper = part.GetUpperBound();
			IEdgeCursor cursor = originalNode.CreateEdgeCursor();
			while (cursor.Ok)
			{
				zaldaNia.jalsaTro.Algorithms.Edge edge = cursor.Edge;
				zaldaNia.jalsaTro.Algorithms.Node neighbor = edge.GetOpposite(originalNode);
				EdgeRouteInfo neighborInfo = (EdgeRouteInfo)infoMap.Get(neighbor);
				// The comparison is strict, so cells that only touch at a boundary are not
				// connected.
				if (neighborInfo == null || (neighborInfo.GetStart() < upper && neighborInfo.GetEnd() > lower))
				{
					zaldaNia.jalsaTro.Algorithms.Edge newEdge = graph.CreateEdge(partNode, neighbor);
					this.edgeWeights.Set(newEdge, this.edgeWeights.Get(edge));
				}
				cursor.Next();
			}
		}
		/// <summary>
		/// Copies only one pair of side lists from source to target, picked by axis and direction.
		/// The vertical and positive case takes the South pair, vertical and negative the North
		/// pair, horizontal and positive the East pair, and horizontal and negative the West pair.
		/// Grid lines in each list with the matching side code and a position inside target's
		/// bounds are moved to target. If source has no side lists, nothing happens and target gets
		/// none.
		/// </summary>
		private void PropagatePathInfo(EdgeRouteInfo source, EdgeRouteInfo target, bool vertical, bool positive)
		{
			NodeSideLists sideLists = (NodeSideLists)this.nodePorts.Get(source);
			if (sideLists == null)
			{
				return;
			}
			// A fresh lists object is filled so target does not share the source's lists object;
			// only the chosen pair is set and the other sides stay at their defaults.
			NodeSideLists copy = new NodeSideLists();
			if (vertical)
			{
				if (positive)
				{
					copy.SouthFirst = sideLists.SouthFirst;
					copy.SouthSecond = sideLists.SouthSecond;
					// Each list of the pair is paired with its own side code, so only grid lines
					// carrying that code are moved.
					this.ReassignCellsByType(sideLists.SouthFirst, target, 2);
					this.ReassignCellsByType(sideLists.SouthSecond, target, 20);
				}
				else
				{
					copy.NorthFirst = sideLists.NorthFirst;
					copy.NorthSecond = sideLists.NorthSecond;
					this.ReassignCellsByType(sideLists.NorthFirst, target, 1);
					this.ReassignCellsByType(sideLists.NorthSecond, target, 10);
				}
			}
			else if (positive)
			{
				copy.EastFirst = sideLists.EastFirst;
				copy.EastSecond = sideLists.EastSecond;
				this.ReassignCellsByType(sideLists.EastFirst, target, 4);
				this.ReassignCellsByType(sideLists.EastSecond, target, 40);
			}
			else
			{
				copy.WestFirst = sideLists.WestFirst;
				copy.WestSecond = sideLists.WestSecond;
				this.ReassignCellsByType(sideLists.WestFirst, target, 8);
				this.ReassignCellsByType(sideLists.WestSecond, target, 80);
			}
			((DummyNodeMap)this.nodePorts).Put(target, copy);
		}
		/// <summary>
		/// Like PropagatePathInfo, but copies both side pairs of one axis: South and North for
		/// vertical, East and West otherwise. This is the version the segment splitters use when a
		/// cell is cut in two.
		/// </summary>
		private void PropagateSegmentInfo(EdgeRouteInfo source, EdgeRouteInfo target, bool vertical)
		{
			NodeSideLists sideLists = (NodeSideLists)this.nodePorts.Get(source);
			if (sideLists == null)
			{
				return;
			}
			NodeSideLists copy = new NodeSideLists();
			if (vertical)
			{
				copy.SouthFirst = sideLists.SouthFirst;
				copy.SouthSecond = sideLists.SouthSecond;
				this.ReassignCellsByType(sideLists.SouthFirst, target, 2);
				this.ReassignCellsByType(sideLists.SouthSecond, target, 20);
				copy.NorthFirst = sideLists.NorthFirst;
				copy.NorthSecond = sideLists.NorthSecond;
				this.ReassignCellsByType(sideLists.NorthFirst, target, 1);
				this.ReassignCellsByType(sideLists.NorthSecond, target, 10);
			}
			else
			{
				copy.EastFirst = sideLists.EastFirst;
				copy.EastSecond = sideLists.EastSecond;
				this.ReassignCellsByType(sideLists.EastFirst, target, 4);
				this.ReassignCellsByType(sideLists.EastSecond, target, 40);
				copy.WestFirst = sideLists.WestFirst;
				copy.WestSecond = sideLists.WestSecond;
				this.ReassignCellsByType(sideLists.WestFirst, target, 8);
				this.ReassignCellsByType(sideLists.WestSecond, target, 80);
			}
			((DummyNodeMap)this.nodePorts).Put(target, copy);
		}
		/// <summary>
		/// Moves to target every grid line of source whose position lies in target's half-open
		/// range [lower bound, upper bound). For each such line the edge's route request is looked
		/// up. Any group entry, in either the true or false group, whose Region is source is
		/// repointed to target, and the line moves from source's grid lines to target's. A line
		/// inside the range is only moved when at least one group entry names source. Source must
		/// be a BendPenaltyInfo, or the cast throws.
		/// </summary>
		private void ReassignCellEndpoints(EdgeRouteInfo source, EdgeRouteInfo target)
		{
			BendPenaltyInfo sourceInfo = (BendPenaltyInfo)source;
			if (sourceInfo.HasGridLines())
			{
				DoublyLinkedList gridLines = sourceInfo.GetGridLines();
				ICursor cursor = gridLines.Cursor();
				while (cursor.Ok)
				{
					BendPenaltyInfo.GridLine line = (BendPenaltyInfo.GridLine)cursor.Current;
					// Half-open test: a line exactly at the upper bound stays with source. With
					// bounds 0..10, a line at 10 is skipped and a line at 0 is taken.
					if (line.Position < target.GetLowerBound() || line.Position >= target.GetUpperBound())
					{
						cursor.Next();
						continue;
					}
					EdgeRouteRequest request = (EdgeRouteRequest)this.edgeDataMap.Get(line.Edge);
					// Both groups are scanned because a line's edge may refer to the region from
					// either list; a null list is simply skipped.
					DoublyLinkedList entries = request.GetGroupEntries(true);
					if (entries != null)
					{
						for (LinkedNode cell = entries.FirstCell; cell != null; cell = entries.GetPreviousCell(cell))
						{
							EdgeRouteRequest.GroupEntry entry = (EdgeRouteRequest.GroupEntry)cell.Info;
							if (source != entry.Region)
							{
								continue;
							}
							entry.Region = target;
							sourceInfo.RemoveGridLine(line);
							((BendPenaltyInfo)target).AddGridLine(line);
						}
					}
					entries = request.GetGroupEntries(false);
					if (entries != null)
					{
						for (LinkedNode cell = entries.FirstCell; cell != null; cell = entries.GetPreviousCell(cell))
						{
							EdgeRouteRequest.GroupEntry entry = (EdgeRouteRequest.GroupEntry)cell.Info;
							if (source != entry.Region)
							{
								continue;
							}
							entry.Region = target;
							sourceInfo.RemoveGridLine(line);
							((BendPenaltyInfo)target).AddGridLine(line);
						}
					}
					cursor.Next();
				}
			}
		}
		/// <summary>
		/// Same reassignment as ReassignCellEndpoints, but a grid line is only considered when its
		/// Side equals the given side code as well as lying in target's half-open range. The
		/// property propagators call it once per side list with that list's code.
		/// </summary>
		private void ReassignCellsByType(EdgeRouteInfo source, EdgeRouteInfo target, sbyte side)
		{
			BendPenaltyInfo sourceInfo = (BendPenaltyInfo)source;
			if (sourceInfo.HasGridLines())
			{
				DoublyLinkedList gridLines = sourceInfo.GetGridLines();
				ICursor cursor = gridLines.Cursor();
				while (cursor.Ok)
				{
					BendPenaltyInfo.GridLine line = (BendPenaltyInfo.GridLine)cursor.Current;
					if (line.Side != side || line.Position < target.GetLowerBound() || line.Position >= target.GetUpperBound())
					{
						cursor.Next();
						continue;
					}
					EdgeRouteRequest request = (EdgeRouteRequest)this.edgeDataMap.Get(line.Edge);
					DoublyLinkedList entries = request.GetGroupEntries(true);
					if (entries != null)
					{
						for (LinkedNode cell = entries.FirstCell; cell != null; cell = entries.GetPreviousCell(cell))
						{
							EdgeRouteRequest.GroupEntry entry = (EdgeRouteRequest.GroupEntry)cell.Info;
							if (source != entry.Region)
							{
								continue;
							}
							entry.Region = target;
							sourceInfo.RemoveGridLine(line);
							((BendPenaltyInfo)target).AddGridLine(line);
						}
					}
					entries = request.GetGroupEntries(false);
					if (entries != null)
					{
						for (LinkedNode cell = entries.FirstCell; cell != null; cell = entries.GetPreviousCell(cell))
						{
							EdgeRouteRequest.GroupEntry entry = (EdgeRouteRequest.GroupEntry)cell.Info;
							if (source != entry.Region)
							{
								continue;
							}
							entry.Region = target;
							sourceInfo.RemoveGridLine(line);
							((BendPenaltyInfo)target).AddGridLine(line);
						}
					}
					cursor.Next();
				}
			}
		}
		/// <summary>
		/// Works on values[0..1], the interval before a segment, and returns true when the interval
		/// is dropped by setting values[1] = values[0]. It is dropped when empty or reversed
		/// (values[1] &lt;= values[0]). With checkSpace set, it is also dropped when grid routing
		/// finds no grid line inside it, or, without grid routing, when it is narrower than two
		/// corner distances. Example: values 0 and 5 with cornerDistance 3 give 5 &lt; 6, so
		/// values[1] becomes 0 and the result is true. False means the interval is kept unchanged.
		/// </summary>
		private bool TrimFirstInterval(double[] values, bool checkSpace)
		{
			if (values[1] > values[0])
			{
				if (checkSpace)
				{
					if (gridRouting)
					{
						int count = this.CountGridLines(values[0], values[1]);
						if (count < 1)
						{
							values[1] = values[0];
							return true;
						}
					}
					else if (values[1] - values[0] < 2.0 * cornerDistance)
					{
						values[1] = values[0];
						return true;
					}
				}
			}
			else
			{
				values[1] = values[0];
				return true;
			}
			return false;
		}
		/// <summary>
		/// Mirror of TrimFirstInterval for values[2..3], the interval after a segment: a dropped
		/// interval collapses by setting values[2] = values[3]. Example: values 12 and 20 with
		/// cornerDistance 5 give 8 &lt; 10, so values[2] becomes 20 and true is returned.
		/// </summary>
		private bool TrimSecondInterval(double[] values, bool checkSpace)
		{
			if (values[2] < values[3])
			{
				if (checkSpace)
				{
					if (gridRouting)
					{
						int count = this.CountGridLines(values[2], values[3]);
						if (count < 1)
						{
							values[2] = values[3];
							return true;
						}
					}
					else if (values[3] - values[2] < 2.0 * cornerDistance)
					{
						values[2] = values[3];
						return true;
					}
				}
			}
			else
			{
				values[2] = values[3];
				return true;
			}
			return false;
		}
		/// <summary>
		/// Links cell with every candidate whose [start, end] strictly overlaps it, in both
		/// directions: forward on cell and the opposite direction on the candidate. Touching ranges
		/// are skipped; cell 0..10 and candidate 10..20 stay unlinked.
		/// </summary>
		private void TransferSegments(BendPenaltyInfo cell, DoublyLinkedList candidates, bool forward)
		{
			ICursor cursor = candidates.Cursor();
			while (cursor.Ok)
			{
				BendPenaltyInfo candidate = (BendPenaltyInfo)cursor.Current;
				if (candidate.GetStart() >= cell.GetEnd() || candidate.GetEnd() <= cell.GetStart())
				{
					cursor.Next();
					continue;
				}
				cell.AddNeighbor(forward, candidate);
				candidate.AddNeighbor(!forward, cell);
				cursor.Next();
			}
		}
		/// <summary>
		/// Re-splits the cells bordering info after info's bounds have shrunk from their initial
		/// values. lowerShift and upperShift are how far the lower and upper bound moved inward;
		/// only a positive shift with a non-null neighbor list causes work. Each bordering cell
		/// loses its neighbor list on the facing side. It is trimmed by the shift, and where it
		/// reaches outside info's range, new parts are built and linked back to it and to its
		/// former neighbors. Example: initial lower bound 4, current 10, so lowerShift is 6 and a
		/// lower cell's bottom-right x of 50 becomes 44.
		/// </summary>
		private void RerouteSegmentPath(EdgeRouteInfo info)
		{
			BendPenaltyInfo cell = (BendPenaltyInfo)info;
			double lowerShift = cell.GetLowerBound() - cell.GetInitialLowerBound();
			double upperShift = cell.GetInitialUpperBound() - cell.GetUpperBound();
			DoublyLinkedList neighbors = null;
			double[] xValues = new double[4];
			double[] yValues = new double[4];
			// The lower cells are handled first; their previous-side neighbors are the ones
			// rebuilt.
			if (lowerShift > 0 && cell.LowerCells != null)
			{
				if (info.IsHorizontal())
				{
					ICursor cursor = cell.LowerCells.Cursor();
					while (cursor.Ok)
					{
						BendPenaltyInfo lowerCell = (BendPenaltyInfo)cursor.Current;
						// The old previous neighbors are saved before clearing, so
						// TransferSegments can reconnect the new parts to those that still
						// overlap.
						neighbors = new DoublyLinkedList((zaldaNia.jalsaTro.Util.ICollection)lowerCell.PreviousNeighbors);
						lowerCell.SetNeighbor(false, null);
						lowerCell.ClearNeighbors(false);
						zaldaNia.jalsaTro.Algorithms.Geometry.Point2D corner = new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(lowerCell.BottomRight.XValue - lowerShift, lowerCell.BottomRight.YValue);
						xValues[0] = lowerCell.TopLeft.XValue;
						xValues[1] = corner.XValue;
						xValues[2] = lowerCell.BottomRight.XValue;
						xValues[3] = lowerCell.BottomRight.XValue;
						yValues[0] = lowerCell.TopLeft.YValue;
						// The middle boundaries come from info's range, so a part is only built
						// for the stretch of the lower cell lying outside that range.
						yValues[1] = cell.GetRangeStart();
						yValues[2] = cell.GetRangeEnd();
						yValues[3] = lowerCell.BottomRight.YValue;
						if (lowerCell.GetStart() < cell.GetRangeStart())
						{
							// The last argument passes info's orientation through, so both parts
							// are built for the same axis.
							BendPenaltyInfo split = (BendPenaltyInfo)this.RouteVerticalSegments(lowerCell, xValues, yValues, true);
							lowerCell.AddNeighbor(false, split);
							split.AddNeighbor(true, lowerCell);
							this.TransferSegments(split, neighbors, false);
						}
						if (lowerCell.GetEnd() > cell.GetRangeEnd())
						{
							BendPenaltyInfo split = (BendPenaltyInfo)this.RouteHorizontalSegments(lowerCell, xValues, yValues, true);
							lowerCell.AddNeighbor(false, split);
							split.AddNeighbor(true, lowerCell);
							this.TransferSegments(split, neighbors, false);
						}
						// Moved only after both parts are built, because the boundary arrays read
						// the cell's old corner.
						lowerCell.BottomRight = corner;
						cursor.Next();
					}
				}
				else
				{
					// Vertical info: same steps with the axes swapped, shrinking the lower cell
					// along y instead of x.
					ICursor cursor = cell.LowerCells.Cursor();
					while (cursor.Ok)
					{
						BendPenaltyInfo lowerCell = (BendPenaltyInfo)cursor.Current;
						neighbors = new DoublyLinkedList((zaldaNia.jalsaTro.Util.ICollection)lowerCell.PreviousNeighbors);
						lowerCell.SetNeighbor(false, null);
						lowerCell.ClearNeighbors(false);
						zaldaNia.jalsaTro.Algorithms.Geometry.Point2D corner = new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(lowerCell.BottomRight.XValue, lowerCell.BottomRight.YValue - lowerShift);
						yValues[0] = lowerCell.TopLeft.YValue;
						yValues[1] = corner.YValue;
						yValues[2] = lowerCell.BottomRight.YValue;
						yValues[3] = lowerCell.BottomRight.YValue;
						xValues[0] = lowerCell.TopLeft.XValue;
						xValues[1] = cell.GetRangeStart();
						xValues[2] = cell.GetRangeEnd();
						xValues[3] = lowerCell.BottomRight.XValue;
						if (lowerCell.GetStart() < cell.GetRangeStart())
						{
							BendPenaltyInfo split = (BendPenaltyInfo)this.RouteVerticalSegments(lowerCell, xValues, yValues, false);
							lowerCell.AddNeighbor(false, split);
							split.AddNeighbor(true, lowerCell);
							this.TransferSegments(split, neighbors, false);
						}
						if (lowerCell.GetEnd() > cell.GetRangeEnd())
						{
							BendPenaltyInfo split = (BendPenaltyInfo)this.RouteHorizontalSegments(lowerCell, xValues, yValues, false);
							lowerCell.AddNeighbor(false, split);
							split.AddNeighbor(true, lowerCell);
							this.TransferSegments(split, neighbors, false);
						}
						lowerCell.BottomRight = corner;
						cursor.Next();
					}
				}
			}
			// Upper cells mirror the lower ones: the next-side neighbors are saved and rebuilt,
			// and the top-left corner moves inward by upperShift instead.
			if (upperShift > 0 && cell.UpperCells != null)
			{
				if (info.IsHorizontal())
				{
					ICursor cursor = cell.UpperCells.Cursor();
					while (cursor.Ok)
					{
						BendPenaltyInfo upperCell = (BendPenaltyInfo)cursor.Current;
						neighbors = new DoublyLinkedList((zaldaNia.jalsaTro.Util.ICollection)upperCell.NextNeighbors);
						upperCell.SetNeighbor(true, null);
						upperCell.ClearNeighbors(true);
						zaldaNia.jalsaTro.Algorithms.Geometry.Point2D corner = new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(upperCell.TopLeft.XValue + upperShift, upperCell.TopLeft.YValue);
						xValues[0] = upperCell.TopLeft.XValue;
						xValues[1] = upperCell.TopLeft.XValue;
						xValues[2] = corner.XValue;
						xValues[3] = upperCell.BottomRight.XValue;
						yValues[0] = upperCell.TopLeft.YValue;
						yValues[1] = cell.GetRangeStart();
						yValues[2] = cell.GetRangeEnd();
						yValues[3] = upperCell.BottomRight.YValue;
						if (upperCell.GetStart() < cell.GetRangeStart())
						{
							BendPenaltyInfo split = (BendPenaltyInfo)this.RouteVerticalSegments(upperCell, xValues, yValues, true);
							upperCell.AddNeighbor(true, split);
							split.AddNeighbor(false, upperCell);
							this.TransferSegments(split, neighbors, true);
						}
						if (upperCell.GetEnd() > cell.GetRangeEnd())
						{
							BendPenaltyInfo split = (BendPenaltyInfo)this.RouteHorizontalSegments(upperCell, xValues, yValues, true);
							upperCell.AddNeighbor(true, split);
							split.AddNeighbor(false, upperCell);
							this.TransferSegments(split, neighbors, true);
						}
						upperCell.TopLeft = corner;
						cursor.Next();
					}
				}
				else
				{
					ICursor cursor = cell.UpperCells.Cursor();
					while (cursor.Ok)
					{
						BendPenaltyInfo upperCell = (BendPenaltyInfo)cursor.Current;
						neighbors = new DoublyLinkedList((zaldaNia.jalsaTro.Util.ICollection)upperCell.NextNeighbors);
						upperCell.SetNeighbor(true, null);
						upperCell.ClearNeighbors(true);
						zaldaNia.jalsaTro.Algorithms.Geometry.Point2D corner = new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(upperCell.TopLeft.XValue, upperCell.TopLeft.YValue + upperShift);
						yValues[0] = upperCell.TopLeft.YValue;
						yValues[1] = upperCell.TopLeft.YValue;
						yValues[2] = corner.YValue;
						yValues[3] = upperCell.BottomRight.YValue;
						xValues[0] = upperCell.TopLeft.XValue;
						xValues[1] = cell.GetRangeStart();
						xValues[2] = cell.GetRangeEnd();
						xValues[3] = upperCell.BottomRight.XValue;
						if (upperCell.GetStart() < cell.GetRangeStart())
						{
							BendPenaltyInfo split = (BendPenaltyInfo)this.RouteVerticalSegments(upperCell, xValues, yValues, false);
							upperCell.AddNeighbor(true, split);
							split.AddNeighbor(false, upperCell);
							this.TransferSegments(split, neighbors, true);
						}
						if (upperCell.GetEnd() > cell.GetRangeEnd())
						{
							BendPenaltyInfo split = (BendPenaltyInfo)this.RouteHorizontalSegments(upperCell, xValues, yValues, false);
							upperCell.AddNeighbor(true, split);
							split.AddNeighbor(false, upperCell);
							this.TransferSegments(split, neighbors, true);
						}
						upperCell.TopLeft = corner;
						cursor.Next();
					}
				}
			}
			// Prunes edges of info's graph node to cells whose rectangles no longer intersect it
			// after the resizing.
			this.RemoveRedundantEdges((zaldaNia.jalsaTro.Algorithms.Node)nodeMap.Get(info));
		}
		/// <summary>
		/// Splits info around a vertical segment from start to end; the two points must share an x
		/// value or an ArgumentException is thrown. Along y the cell is cut into the span above the
		/// segment, which ends one spacing before minY, and the span below, which starts one
		/// spacing after maxY. Along x it is cut at one spacing either side of the segment. Only
		/// the y intervals are also checked for room. The left and right strips decide how info
		/// itself is reshaped, and each y interval that survives gets a part built by
		/// RouteVerticalSegments or RouteHorizontalSegments.
		/// </summary>
		private void RouteVerticalSegment(EdgeRouteInfo info, zaldaNia.jalsaTro.Algorithms.Geometry.Point2D start, zaldaNia.jalsaTro.Algorithms.Geometry.Point2D end)
		{
			if (start.XValue != end.XValue)
			{
				throw new ArgumentException("Segment is not vertical.");
			}
			double[] xValues = new double[4];
			double[] yValues = new double[4];
			double minY = Math.Min(start.YValue, end.YValue);
			double maxY = Math.Max(start.YValue, end.YValue);
			double spacing = GetSpacing();
			yValues[0] = info.TopLeft.YValue;
			yValues[1] = minY - spacing;
			// The space check applies here, so a span with no grid line, or with too little room
			// for corners, is dropped and later gets no part.
			bool startCut = this.TrimFirstInterval(yValues, true);
			yValues[2] = maxY + spacing;
			yValues[3] = info.BottomRight.YValue;
			bool endCut = this.TrimSecondInterval(yValues, true);
			xValues[0] = info.TopLeft.XValue;
			xValues[1] = start.XValue - spacing;
			// No space check on the x strips: any non-empty strip beside the segment is kept.
			bool beforeCut = this.TrimFirstInterval(xValues, false);
			xValues[2] = start.XValue + spacing;
			xValues[3] = info.BottomRight.XValue;
			bool afterCut = this.TrimSecondInterval(xValues, false);
			BendPenaltyInfo cell = (BendPenaltyInfo)info;
			BendPenaltyInfo middle = null;
			DoublyLinkedList neighbors = null;
			// The left strip is empty: info shrinks to start at the right edge of the segment's
			// band. Its forward neighbors are saved so the new parts can take over the ones that
			// still overlap. If both strips are empty, this branch wins.
			if (beforeCut)
			{
				neighbors = new DoublyLinkedList((zaldaNia.jalsaTro.Util.ICollection)cell.NextNeighbors);
				cell.SetNeighbor(true, null);
				cell.ClearNeighbors(true);
				info.TopLeft = new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(xValues[2], yValues[0]);
			}
			else if (afterCut)
			{
				neighbors = new DoublyLinkedList((zaldaNia.jalsaTro.Util.ICollection)cell.PreviousNeighbors);
				cell.SetNeighbor(false, null);
				cell.ClearNeighbors(false);
				info.BottomRight = new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(xValues[1], yValues[3]);
			}
			else
			{
				middle = new BendPenaltyInfo(xValues[0], yValues[0], xValues[1], yValues[3], true);
				this.ReassignCellEndpoints(info, middle);
				this.PropagateSegmentInfo(info, middle, true);
				this.SplitNodeEdges(info, middle);
				cell.SetNeighbor(true, middle);
				middle.AddNeighbors(true, cell.NextNeighbors);
				info.TopLeft = new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(xValues[2], yValues[0]);
			}
			// A part is only built when the span above the segment was kept.
			if (!startCut)
			{
				BendPenaltyInfo part = (BendPenaltyInfo)this.RouteVerticalSegments(info, xValues, yValues, true);
				if (beforeCut)
				{
					cell.AddNeighbor(true, part);
					part.AddNeighbor(false, cell);
					this.TransferCells(part, neighbors, true);
				}
				else if (afterCut)
				{
					cell.AddNeighbor(false, part);
					part.AddNeighbor(true, cell);
					this.TransferCells(part, neighbors, false);
				}
				else
				{
					// With a carved cell, the part is linked to both halves, behind the carved
					// cell and in front of info.
					middle.AddNeighbor(false, part);
					part.AddNeighbor(true, middle);
					part.AddNeighbor(false, cell);
					cell.AddNeighbor(true, part);
				}
			}
			if (!endCut)
			{
				BendPenaltyInfo part = (BendPenaltyInfo)this.RouteHorizontalSegments(info, xValues, yValues, true);
				if (beforeCut)
				{
					cell.AddNeighbor(true, part);
					part.AddNeighbor(false, cell);
					this.TransferCells(part, neighbors, true);
				}
				else if (afterCut)
				{
					cell.AddNeighbor(false, part);
					part.AddNeighbor(true, cell);
					this.TransferCells(part, neighbors, false);
				}
				else
				{
					middle.AddNeighbor(false, part);
					part.AddNeighbor(true, middle);
					part.AddNeighbor(false, cell);
					cell.AddNeighbor(true, part);
				}
			}
			// Runs after all parts are linked, so edges to cells that the reshaping moved away are
			// removed.
			this.RemoveRedundantEdges((zaldaNia.jalsaTro.Algorithms.Node)nodeMap.Get(info));
		}
		/// <summary>
		/// Like TransferSegments, but links one way only: the candidate gets no back link to cell.
		/// </summary>
		private void TransferCells(BendPenaltyInfo cell, DoublyLinkedList candidates, bool forward)
		{
			ICursor cursor = candidates.Cursor();
			while (cursor.Ok)
			{
				BendPenaltyInfo candidate = (BendPenaltyInfo)cursor.Current;
				if (candidate.GetStart() >= cell.GetEnd() || candidate.GetEnd() <= cell.GetStart())
				{
					cursor.Next();
					continue;
				}
				cell.AddNeighbor(forward, candidate);
				cursor.Next();
			}
		}
		/// <summary>
		/// Horizontal counterpart of RouteVerticalSegment: the points must share a y value. The cut
		/// runs along x around the segment, and the strips above and below decide how info is
		/// reshaped. Here the carved cell covers the upper strip and info becomes the lower one.
		/// </summary>
		private void RouteHorizontalSegment(EdgeRouteInfo info, zaldaNia.jalsaTro.Algorithms.Geometry.Point2D start, zaldaNia.jalsaTro.Algorithms.Geometry.Point2D end)
		{
			if (start.YValue != end.YValue)
			{
				throw new ArgumentException("Segment is not horizontal.");
			}
			double[] xValues = new double[4];
			double[] yValues = new double[4];
			double minX = Math.Min(start.XValue, end.XValue);
			double maxX = Math.Max(start.XValue, end.XValue);
			// With grid routing, half the bend limit is used as spacing, so a bend limit of 10
			// gives 5; otherwise the corner distance is used.
			double spacing = this.gridRouting ? this.bendLimit / 2.0 : cornerDistance;
			xValues[0] = info.TopLeft.XValue;
			xValues[1] = minX - spacing;
			bool startCut = this.TrimFirstInterval(xValues, true);
			xValues[2] = maxX + spacing;
			xValues[3] = info.BottomRight.XValue;
			bool endCut = this.TrimSecondInterval(xValues, true);
			yValues[0] = info.TopLeft.YValue;
			yValues[1] = start.YValue - spacing;
			bool beforeCut = this.TrimFirstInterval(yValues, false);
			yValues[2] = start.YValue + spacing;
			yValues[3] = info.BottomRight.YValue;
			bool afterCut = this.TrimSecondInterval(yValues, false);
			BendPenaltyInfo cell = (BendPenaltyInfo)info;
			BendPenaltyInfo middle = null;
			DoublyLinkedList neighbors = null;
			if (beforeCut)
			{
				neighbors = new DoublyLinkedList((zaldaNia.jalsaTro.Util.ICollection)cell.NextNeighbors);
				cell.SetNeighbor(true, null);
				cell.ClearNeighbors(true);
				info.TopLeft = new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(xValues[0], yValues[2]);
			}
			else if (afterCut)
			{
				neighbors = new DoublyLinkedList((zaldaNia.jalsaTro.Util.ICollection)cell.PreviousNeighbors);
				cell.SetNeighbor(false, null);
				cell.ClearNeighbors(false);
				info.BottomRight = new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(xValues[3], yValues[1]);
			}
			else
			{
				middle = new BendPenaltyInfo(xValues[0], yValues[0], xValues[3], yValues[1], false);
				this.ReassignCellEndpoints(info, middle);
				this.PropagateSegmentInfo(info, middle, false);
				this.SplitNodeEdges(info, middle);
				cell.SetNeighbor(true, middle);
				middle.AddNeighbors(true, cell.NextNeighbors);
				info.TopLeft = new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(xValues[0], yValues[2]);
			}
			if (!startCut)
			{
				BendPenaltyInfo part = (BendPenaltyInfo)this.RouteVerticalSegments(info, xValues, yValues, false);
				if (beforeCut)
				{
					cell.AddNeighbor(true, part);
					part.AddNeighbor(false, cell);
					this.TransferCells(part, neighbors, true);
				}
				else if (afterCut)
				{
					cell.AddNeighbor(false, part);
					part.AddNeighbor(true, cell);
					this.TransferCells(part, neighbors, false);
				}
				else
				{
					middle.AddNeighbor(false, part);
					part.AddNeighbor(true, middle);
					part.AddNeighbor(false, cell);
					cell.AddNeighbor(true, part);
				}
			}
			if (!endCut)
			{
				BendPenaltyInfo part = (BendPenaltyInfo)this.RouteHorizontalSegments(info, xValues, yValues, false);
				if (beforeCut)
				{
					cell.AddNeighbor(true, part);
					part.AddNeighbor(false, cell);
					this.TransferCells(part, neighbors, true);
				}
				else if (afterCut)
				{
					cell.AddNeighbor(false, part);
					part.AddNeighbor(true, cell);
					this.TransferCells(part, neighbors, false);
				}
				else
				{
					middle.AddNeighbor(false, part);
					part.AddNeighbor(true, middle);
					part.AddNeighbor(false, cell);
					cell.AddNeighbor(true, part);
				}
			}
			RemoveRedundantEdges((zaldaNia.jalsaTro.Algorithms.Node)nodeMap.Get(info));
		}
		/// <summary>
		/// Removes each edge of node whose opposite cell's rectangle does not intersect node's own
		/// rectangle, taken from its top-left and bottom-right corners. Nothing happens for a null
		/// node or a node without route info. Neighbors without route info keep their edges.
		/// Callers run it after cells have been shrunk or split, so links left over from the old
		/// geometry are dropped.
		/// </summary>
		internal virtual void RemoveRedundantEdges(zaldaNia.jalsaTro.Algorithms.Node node)
		{
			if (node != null)
			{
				EdgeRouteInfo info = (EdgeRouteInfo)infoMap.Get(node);
				if (info == null)
				{
					return;
				}
				zaldaNia.jalsaTro.Util.Geom.RectangleBase bounds = new zaldaNia.jalsaTro.Util.Geom.RectangleBase.Double(info.TopLeft.XValue, info.TopLeft.YValue, info.BottomRight.XValue - info.TopLeft.XValue, info.BottomRight.YValue - info.TopLeft.YValue);
				IEdgeCursor cursor = node.CreateEdgeCursor();
				while (cursor.Ok)
				{
					zaldaNia.jalsaTro.Algorithms.Node neighbor = cursor.Edge.GetOpposite(node);
					EdgeRouteInfo neighborInfo = (EdgeRouteInfo)infoMap.Get(neighbor);
					if (neighborInfo == null)
					{
						cursor.Next();
						continue;
					}
					if (!bounds.IntersectsRect(neighborInfo.TopLeft.XValue, neighborInfo.TopLeft.YValue, neighborInfo.BottomRight.XValue - neighborInfo.TopLeft.XValue, neighborInfo.BottomRight.YValue - neighborInfo.TopLeft.YValue))
					{
						node.Graph.RemoveEdge(cursor.Edge);
					}
					cursor.Next();
				}
			}
		}
	}
}
