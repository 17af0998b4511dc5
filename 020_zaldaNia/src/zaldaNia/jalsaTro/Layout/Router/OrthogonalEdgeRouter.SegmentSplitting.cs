/*
 * Cuts a cell, whose extent runs from its deq point to its b point, around an axis-parallel
 * segment. ApplyVerticalSegment and ApplyHorizontalSegment build four-entry coordinate ranges on
 * both sides of the segment and collapse the narrow ones with TrimRangeLow and TrimRangeHigh. They
 * then either shorten the cell or split off a new NodeRouteInfo, and trace the leftover lower and
 * upper patches. On a split, UpdateCellOwners and CopyBendsPartial move bend entries to the new
 * cell, and SplitEdgeAtNode gives it a graph node with copied edges. RerouteCellSegments reshapes
 * the neighbours listed in dfb and dfc when a cell's extent shifts, and every reshaping path ends
 * in CleanUpNodeEdges.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Util.Geom;

namespace zaldaNia.jalsaTro.Layout.Router
{
	public partial class OrthogonalEdgeRouter : RouterBase
	{
		/// <summary>
		/// Creates a fresh graph node for part and registers it both ways: edgeRouteSelection maps
		/// node to info, and gridRouter.a maps info to node. Then, for each edge of the original
		/// node, the new node gets an edge to the same neighbour, and that edge copies the old
		/// edge's costMap value.
		/// </summary>
		private void SplitEdgeAtNode(NodeRouteInfo2 original, NodeRouteInfo2 part)
		{
			Node originalNode = (Node)this.gridRouter.Get(original);
			// The new node is made before any lookups, so the edges created below attach to it and
			// not to the original node.
			Node partNode = this.graph.tpeofjrqdn();
			this.edgeRouteSelection.Set(partNode, part);
			this.gridRouter.a(part, partNode);
			// lower and upper come from part and bound the overlap test applied to neighbours that
			// have route info.
			double lower = part.z();
			double upper = part.q();
			IEdgeCursor edges = originalNode.qetabofqmmnpr();
			while (edges.IsValid)
			{
				Edge edge = edges.Edge;
				Node neighbor = edge.ronektcm(originalNode);
				NodeRouteInfo2 neighborInfo = (NodeRouteInfo2)this.edgeRouteSelection.Get(neighbor);
				// A neighbour with no route info is always reconnected. A neighbour with info is
				// reconnected only if its u()..w() span overlaps lower..upper strictly. For
				// example, with lower 2 and upper 5, a neighbour where u() is 5 fails 5 < 5 and
				// gets no edge.
				if (neighborInfo == null)
				{
					Edge created = this.graph.CreateEdge(partNode, neighbor);
					this.costMap.Set(created, this.costMap.Get(edge));
				}
				else if (neighborInfo.u() < upper && neighborInfo.w() > lower)
				{
					Edge created = this.graph.CreateEdge(partNode, neighbor);
					this.costMap.Set(created, this.costMap.Get(edge));
				}
				edges.Next();
			}
		}

		/// <summary>
		/// Copies one pair of the source's EdgeInfo fields into a new EdgeInfo for target, chosen
		/// by the two flags. The choices are: (true,true) dbv/dbw with side codes 2/20,
		/// (true,false) dbx/dby with 1/10, (false,true) dbz/dca with 4/40, and (false,false)
		/// dcb/dcc with 8/80. Each copied field also has its matching bend entries reassigned to
		/// target through UpdateCellOwnersBySide. If the source has no EdgeInfo, nothing is stored
		/// for target.
		/// </summary>
		private void CopyBendsWithSides(NodeRouteInfo2 source, NodeRouteInfo2 target, bool firstGroup, bool firstPair)
		{
			EdgeInfo sourceEdges = (EdgeInfo)this.nodeInfoMap.Get(source);
			if (sourceEdges != null)
			{
				EdgeInfo copy = new EdgeInfo();
				if (firstGroup)
				{
					if (firstPair)
					{
						copy.dbv = sourceEdges.dbv;
						copy.dbw = sourceEdges.dbw;
						this.UpdateCellOwnersBySide(sourceEdges.dbv, target, 2);
						this.UpdateCellOwnersBySide(sourceEdges.dbw, target, 20);
					}
					else
					{
						copy.dbx = sourceEdges.dbx;
						copy.dby = sourceEdges.dby;
						this.UpdateCellOwnersBySide(sourceEdges.dbx, target, 1);
						this.UpdateCellOwnersBySide(sourceEdges.dby, target, 10);
					}
				}
				else if (firstPair)
				{
					copy.dbz = sourceEdges.dbz;
					copy.dca = sourceEdges.dca;
					this.UpdateCellOwnersBySide(sourceEdges.dbz, target, 4);
					this.UpdateCellOwnersBySide(sourceEdges.dca, target, 40);
				}
				else
				{
					copy.dcb = sourceEdges.dcb;
					copy.dcc = sourceEdges.dcc;
					this.UpdateCellOwnersBySide(sourceEdges.dcb, target, 8);
					this.UpdateCellOwnersBySide(sourceEdges.dcc, target, 80);
				}
				((GridRoutingHelper)this.nodeInfoMap).a(target, copy);
			}
		}

		/// <summary>
		/// Works like CopyBendsWithSides but copies both pairs of one group at once. With
		/// firstGroup true it copies dbv/dbw/dbx/dby with side codes 2, 20, 1, 10. Otherwise it
		/// copies dbz/dca/dcb/dcc with 4, 40, 8, 80. ApplyVerticalSegment passes true and
		/// ApplyHorizontalSegment passes false.
		/// </summary>
		private void CopyBendsPartial(NodeRouteInfo2 source, NodeRouteInfo2 target, bool firstGroup)
		{
			EdgeInfo sourceEdges = (EdgeInfo)this.nodeInfoMap.Get(source);
			if (sourceEdges != null)
			{
				EdgeInfo copy = new EdgeInfo();
				if (firstGroup)
				{
					copy.dbv = sourceEdges.dbv;
					copy.dbw = sourceEdges.dbw;
					this.UpdateCellOwnersBySide(sourceEdges.dbv, target, 2);
					this.UpdateCellOwnersBySide(sourceEdges.dbw, target, 20);
					copy.dbx = sourceEdges.dbx;
					copy.dby = sourceEdges.dby;
					this.UpdateCellOwnersBySide(sourceEdges.dbx, target, 1);
					this.UpdateCellOwnersBySide(sourceEdges.dby, target, 10);
				}
				else
				{
					copy.dbz = sourceEdges.dbz;
					copy.dca = sourceEdges.dca;
					this.UpdateCellOwnersBySide(sourceEdges.dbz, target, 4);
					this.UpdateCellOwnersBySide(sourceEdges.dca, target, 40);
					copy.dcb = sourceEdges.dcb;
					copy.dcc = sourceEdges.dcc;
					this.UpdateCellOwnersBySide(sourceEdges.dcb, target, 8);
					this.UpdateCellOwnersBySide(sourceEdges.dcc, target, 80);
				}
				((GridRoutingHelper)this.nodeInfoMap).a(target, copy);
			}
		}

		/// <summary>
		/// Moves bend ownership from oldOwner to newOwner for entries of oldOwner whose b lies in
		/// the half-open range from newOwner.z() to newOwner.q(). For each such entry, both paths
		/// of its EdgeCandidate are walked. Every BendEntry whose a is oldOwner, compared by
		/// reference, is repointed. The entry is then passed to a on the old owner and to b on the
		/// new one.
		/// </summary>
		private void UpdateCellOwners(NodeRouteInfo2 oldOwner, NodeRouteInfo2 newOwner)
		{
			NodeRouteInfo source = (NodeRouteInfo)oldOwner;
			// When j() is false, no entries are examined and nothing changes.
			if (source.j())
			{
				PointPath entries = source.k();
				ICursor cursor = entries.Cursor();
				while (cursor.IsValid)
				{
					NodeRouteInfo.GridLineEntry entry = (NodeRouteInfo.GridLineEntry)cursor.Current;
					// The lower bound is inclusive and the upper bound exclusive. With z() 2 and
					// q() 5, an entry at 2 qualifies but one at 5 does not.
					if (entry.b >= newOwner.z() && entry.b < newOwner.q())
					{
						EdgeCandidate candidate = (EdgeCandidate)this.edgeData.Get(entry.a);
						// The candidate's two paths, b(true) and b(false), are scanned the same
						// way. Either may be null and is then skipped.
						PointPath path = candidate.b(true);
						if (path != null)
						{
							CellCursor cell = path.FirstCell;
							while (cell != null)
							{
								EdgeCandidate.BendEntry bend = (EdgeCandidate.BendEntry)cell.Info;
								if (oldOwner == bend.a)
								{
									bend.a = newOwner;
									source.a(entry);
									((NodeRouteInfo)newOwner).b(entry);
								}
								cell = path.khilddlr(cell);
							}
						}
						// The second path gets the identical reassignment, so bends owned by
						// oldOwner on either path move to newOwner.
						path = candidate.b(false);
						if (path != null)
						{
							CellCursor cell = path.FirstCell;
							while (cell != null)
							{
								EdgeCandidate.BendEntry bend = (EdgeCandidate.BendEntry)cell.Info;
								if (oldOwner == bend.a)
								{
									bend.a = newOwner;
									source.a(entry);
									((NodeRouteInfo)newOwner).b(entry);
								}
								cell = path.khilddlr(cell);
							}
						}
					}
					cursor.Next();
				}
			}
		}

		/// <summary>
		/// Same procedure as UpdateCellOwners, with one extra requirement: the entry's c must equal
		/// side. Only bends recorded for that one side code move to newOwner.
		/// </summary>
		private void UpdateCellOwnersBySide(NodeRouteInfo2 oldOwner, NodeRouteInfo2 newOwner, sbyte side)
		{
			NodeRouteInfo source = (NodeRouteInfo)oldOwner;
			if (source.j())
			{
				PointPath entries = source.k();
				ICursor cursor = entries.Cursor();
				while (cursor.IsValid)
				{
					NodeRouteInfo.GridLineEntry entry = (NodeRouteInfo.GridLineEntry)cursor.Current;
					// The side check comes first, so entries with another code are skipped even
					// when their b falls inside newOwner's range.
					if (entry.c == side && entry.b >= newOwner.z() && entry.b < newOwner.q())
					{
						EdgeCandidate candidate = (EdgeCandidate)this.edgeData.Get(entry.a);
						PointPath path = candidate.b(true);
						if (path != null)
						{
							CellCursor cell = path.FirstCell;
							while (cell != null)
							{
								EdgeCandidate.BendEntry bend = (EdgeCandidate.BendEntry)cell.Info;
								if (oldOwner == bend.a)
								{
									bend.a = newOwner;
									source.a(entry);
									((NodeRouteInfo)newOwner).b(entry);
								}
								cell = path.khilddlr(cell);
							}
						}
						path = candidate.b(false);
						if (path != null)
						{
							CellCursor cell = path.FirstCell;
							while (cell != null)
							{
								EdgeCandidate.BendEntry bend = (EdgeCandidate.BendEntry)cell.Info;
								if (oldOwner == bend.a)
								{
									bend.a = newOwner;
									source.a(entry);
									((NodeRouteInfo)newOwner).b(entry);
								}
								cell = path.khilddlr(cell);
							}
						}
					}
					cursor.Next();
				}
			}
		}

		/// <summary>
		/// Checks the lower interval range[0]..range[1] of a four-entry range. When the range is
		/// empty or judged too narrow, it collapses it by setting range[1] to range[0] and returns
		/// true, telling callers there is no room on that side. With checkWidth false, only
		/// emptiness counts.
		/// </summary>
		private bool TrimRangeLow(double[] range, bool checkWidth)
		{
			if (range[1] <= range[0])
			{
				range[1] = range[0];
				return true;
			}
			if (checkWidth)
			{
				if (this.gridRouting)
				{
					int crossings = this.CountGridCrossings(range[0], range[1]);
					if (crossings < 1)
					{
						range[1] = range[0];
						return true;
					}
				}
				else if (range[1] - range[0] < 2.0 * this.borderCapacity)
				{
					range[1] = range[0];
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Mirror of TrimRangeLow for the upper interval range[2]..range[3]. On collapse it moves
		/// range[2] up to range[3], leaving range[0] and range[1] untouched.
		/// </summary>
		private bool TrimRangeHigh(double[] range, bool checkWidth)
		{
			if (range[2] >= range[3])
			{
				range[2] = range[3];
				return true;
			}
			if (checkWidth)
			{
				if (this.gridRouting)
				{
					int crossings = this.CountGridCrossings(range[2], range[3]);
					if (crossings < 1)
					{
						range[2] = range[3];
						return true;
					}
				}
				else if (range[3] - range[2] < 2.0 * this.borderCapacity)
				{
					range[2] = range[3];
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Links part to each entry of neighbors whose u()..w() span overlaps part's strictly. The
		/// link is made in both directions: side on part and the opposite side on the neighbour.
		/// Spans that only touch, where one's w() equals the other's u(), stay unlinked.
		/// </summary>
		private void LinkChainToSegment(NodeRouteInfo part, PointPath neighbors, bool side)
		{
			ICursor cursor = neighbors.Cursor();
			while (cursor.IsValid)
			{
				NodeRouteInfo neighbor = (NodeRouteInfo)cursor.Current;
				if (neighbor.u() < part.w() && neighbor.w() > part.u())
				{
					part.b(side, neighbor);
					neighbor.b(!side, part);
				}
				cursor.Next();
			}
		}

		/// <summary>
		/// Reacts to a shift of the cell's extent: lowerShift is z() minus i() and upperShift is
		/// l() minus q(), and only positive values act. Each neighbour in dfb (for the lower shift)
		/// or dfc (for the upper shift) has its far corner moved by the shift. The parts of it
		/// below m() or above n() are retraced as new patches and linked back. aa() decides whether
		/// the shift runs along x or along y.
		/// </summary>
		private void RerouteCellSegments(NodeRouteInfo2 cell)
		{
			NodeRouteInfo info = (NodeRouteInfo)cell;
			double lowerShift = info.z() - info.i();
			double upperShift = info.l() - info.q();
			PointPath path = null;
			double[] xRange = new double[4];
			double[] yRange = new double[4];
			if (lowerShift > 0.0)
			{
				if (cell.aa())
				{
					// Inside this branch the dfb neighbours are reshaped along x. Their b point
					// moves left by lowerShift. For example, with z() 10 and i() 7 the shift is 3,
					// so b (50,20) becomes (47,20), and xRange becomes deq.a, 47, 50, 50.
					ICursor cursor = info.dfb.Cursor();
					while (cursor.IsValid)
					{
						NodeRouteInfo neighbor = (NodeRouteInfo)cursor.Current;
						// path is built from neighbor.dev before c(false, null) and h(false) are
						// called on the neighbour. The new patches are later linked to the entries
						// in path.
						path = new PointPath(neighbor.dev);
						neighbor.c(false, (NodeRouteInfo)null);
						neighbor.h(false);
						Point2D newEnd = new Point2D(((NodeRouteInfo2)neighbor).b.a - lowerShift, ((NodeRouteInfo2)neighbor).b.b);
						xRange[0] = neighbor.deq.a;
						xRange[1] = newEnd.a;
						xRange[2] = ((NodeRouteInfo2)neighbor).b.a;
						xRange[3] = ((NodeRouteInfo2)neighbor).b.a;
						yRange[0] = neighbor.deq.b;
						yRange[1] = info.m();
						yRange[2] = info.n();
						yRange[3] = ((NodeRouteInfo2)neighbor).b.b;
						// A lower patch is traced only when the neighbour reaches below info.m(),
						// and an upper patch only when it reaches above info.n(). Either, both or
						// neither may be created.
						if (neighbor.u() < info.m())
						{
							NodeRouteInfo lowerPart = (NodeRouteInfo)this.TraceLowerSightpatch(neighbor, xRange, yRange, true);
							neighbor.b(false, lowerPart);
							lowerPart.b(true, neighbor);
							this.LinkChainToSegment(lowerPart, path, false);
						}
						if (neighbor.w() > info.n())
						{
							NodeRouteInfo upperPart = (NodeRouteInfo)this.TraceUpperSightpatch(neighbor, xRange, yRange, true);
							neighbor.b(false, upperPart);
							upperPart.b(true, neighbor);
							this.LinkChainToSegment(upperPart, path, false);
						}
						((NodeRouteInfo2)neighbor).b = newEnd;
						cursor.Next();
					}
				}
				else
				{
					// Same as the branch above but along y: b.b moves down by lowerShift, and the
					// cell's m() and n() bound xRange instead of yRange.
					ICursor cursor = info.dfb.Cursor();
					while (cursor.IsValid)
					{
						NodeRouteInfo neighbor = (NodeRouteInfo)cursor.Current;
						path = new PointPath(neighbor.dev);
						neighbor.c(false, (NodeRouteInfo)null);
						neighbor.h(false);
						Point2D newEnd = new Point2D(((NodeRouteInfo2)neighbor).b.a, ((NodeRouteInfo2)neighbor).b.b - lowerShift);
						yRange[0] = neighbor.deq.b;
						yRange[1] = newEnd.b;
						yRange[2] = ((NodeRouteInfo2)neighbor).b.b;
						yRange[3] = ((NodeRouteInfo2)neighbor).b.b;
						xRange[0] = neighbor.deq.a;
						xRange[1] = info.m();
						xRange[2] = info.n();
						xRange[3] = ((NodeRouteInfo2)neighbor).b.a;
						if (neighbor.u() < info.m())
						{
							NodeRouteInfo lowerPart = (NodeRouteInfo)this.TraceLowerSightpatch(neighbor, xRange, yRange, false);
							neighbor.b(false, lowerPart);
							lowerPart.b(true, neighbor);
							this.LinkChainToSegment(lowerPart, path, false);
						}
						if (neighbor.w() > info.n())
						{
							NodeRouteInfo upperPart = (NodeRouteInfo)this.TraceUpperSightpatch(neighbor, xRange, yRange, false);
							neighbor.b(false, upperPart);
							upperPart.b(true, neighbor);
							this.LinkChainToSegment(upperPart, path, false);
						}
						((NodeRouteInfo2)neighbor).b = newEnd;
						cursor.Next();
					}
				}
			}
			if (upperShift > 0.0)
			{
				if (cell.aa())
				{
					// The upper shift handles dfc neighbours from the other end. Their deq point
					// moves forward by upperShift, and the links use side true where the lower
					// case used false.
					ICursor cursor = info.dfc.Cursor();
					while (cursor.IsValid)
					{
						NodeRouteInfo neighbor = (NodeRouteInfo)cursor.Current;
						path = new PointPath(neighbor.deu);
						neighbor.c(true, (NodeRouteInfo)null);
						neighbor.h(true);
						Point2D newStart = new Point2D(neighbor.deq.a + upperShift, neighbor.deq.b);
						xRange[0] = neighbor.deq.a;
						xRange[1] = neighbor.deq.a;
						xRange[2] = newStart.a;
						xRange[3] = ((NodeRouteInfo2)neighbor).b.a;
						yRange[0] = neighbor.deq.b;
						yRange[1] = info.m();
						yRange[2] = info.n();
						yRange[3] = ((NodeRouteInfo2)neighbor).b.b;
						if (neighbor.u() < info.m())
						{
							NodeRouteInfo lowerPart = (NodeRouteInfo)this.TraceLowerSightpatch(neighbor, xRange, yRange, true);
							neighbor.b(true, lowerPart);
							lowerPart.b(false, neighbor);
							this.LinkChainToSegment(lowerPart, path, true);
						}
						if (neighbor.w() > info.n())
						{
							NodeRouteInfo upperPart = (NodeRouteInfo)this.TraceUpperSightpatch(neighbor, xRange, yRange, true);
							neighbor.b(true, upperPart);
							upperPart.b(false, neighbor);
							this.LinkChainToSegment(upperPart, path, true);
						}
						// As with newEnd above, deq is updated only after tracing so the traces
						// use the unshifted start.
						neighbor.deq = newStart;
						cursor.Next();
					}
				}
				else
				{
					// Same as the upper-shift branch above but along y, with deq.b moving up by
					// upperShift.
					ICursor cursor = info.dfc.Cursor();
					while (cursor.IsValid)
					{
						NodeRouteInfo neighbor = (NodeRouteInfo)cursor.Current;
						path = new PointPath(neighbor.deu);
						neighbor.c(true, (NodeRouteInfo)null);
						neighbor.h(true);
						Point2D newStart = new Point2D(neighbor.deq.a, neighbor.deq.b + upperShift);
						yRange[0] = neighbor.deq.b;
						yRange[1] = neighbor.deq.b;
						yRange[2] = newStart.b;
						yRange[3] = ((NodeRouteInfo2)neighbor).b.b;
						xRange[0] = neighbor.deq.a;
						xRange[1] = info.m();
						xRange[2] = info.n();
						xRange[3] = ((NodeRouteInfo2)neighbor).b.a;
						if (neighbor.u() < info.m())
						{
							NodeRouteInfo lowerPart = (NodeRouteInfo)this.TraceLowerSightpatch(neighbor, xRange, yRange, false);
							neighbor.b(true, lowerPart);
							lowerPart.b(false, neighbor);
							this.LinkChainToSegment(lowerPart, path, true);
						}
						if (neighbor.w() > info.n())
						{
							NodeRouteInfo upperPart = (NodeRouteInfo)this.TraceUpperSightpatch(neighbor, xRange, yRange, false);
							neighbor.b(true, upperPart);
							upperPart.b(false, neighbor);
							this.LinkChainToSegment(upperPart, path, true);
						}
						neighbor.deq = newStart;
						cursor.Next();
					}
				}
			}
			// The cell's graph node has its edges rechecked after all neighbours are reshaped.
			this.CleanUpNodeEdges((Node)this.gridRouter.Get(cell));
		}

		/// <summary>
		/// Cuts cell around a vertical segment at x = start.a, padded by GetBendOffset on every
		/// side. yRange holds the spans below and above the segment, and xRange holds the spans
		/// left and right of it. For example, take a cell from (0,0) to (20,40), a segment at x 8
		/// from y 10 to 30, and offset 2. Then yRange is 0, 8, 32, 40 and xRange is 0, 6, 10, 20.
		/// Neither x side collapses, so the split branch runs: a cell from (0,0) to (6,40) is split
		/// off and the cell's deq becomes (10,0).
		/// </summary>
		private void ApplyVerticalSegment(NodeRouteInfo2 cell, Point2D start, Point2D end)
		{
			// A segment whose endpoints differ in x is rejected before anything is changed.
			if (start.a != end.a)
			{
				throw new ArgumentException("Segment is not vertical.");
			}
			double[] xRange = new double[4];
			double[] yRange = new double[4];
			double low = Math.Min(start.b, end.b);
			double high = Math.Max(start.b, end.b);
			double offset = this.GetBendOffset();
			yRange[0] = cell.deq.b;
			yRange[1] = low - offset;
			// Vertical ranges are trimmed with the width check. Horizontal ones, at 463 and 466,
			// are only checked for emptiness.
			bool lowTrimmed = this.TrimRangeLow(yRange, true);
			yRange[2] = high + offset;
			yRange[3] = cell.b.b;
			bool highTrimmed = this.TrimRangeHigh(yRange, true);
			xRange[0] = cell.deq.a;
			xRange[1] = start.a - offset;
			bool beforeTrimmed = this.TrimRangeLow(xRange, false);
			xRange[2] = start.a + offset;
			xRange[3] = cell.b.a;
			bool afterTrimmed = this.TrimRangeHigh(xRange, false);
			NodeRouteInfo info = (NodeRouteInfo)cell;
			NodeRouteInfo split = null;
			PointPath neighbors = null;
			// Three cases are checked in order. If the left side collapsed, the cell starts after
			// the segment. If the right side collapsed, it ends before it. Otherwise it is split
			// in two.
			if (beforeTrimmed)
			{
				neighbors = new PointPath(info.deu);
				info.c(true, (NodeRouteInfo)null);
				info.h(true);
				Point2D newStart = new Point2D(xRange[2], yRange[0]);
				cell.deq = newStart;
			}
			else if (afterTrimmed)
			{
				neighbors = new PointPath(info.dev);
				info.c(false, (NodeRouteInfo)null);
				info.h(false);
				Point2D newEnd = new Point2D(xRange[1], yRange[3]);
				cell.b = newEnd;
			}
			else
			{
				// The split-off cell spans the left strip, from the cell's start to xRange[1],
				// over the cell's full height. Bend owners, EdgeInfo and graph edges are moved
				// onto it before the original cell's deq moves right past the segment.
				split = new NodeRouteInfo(xRange[0], yRange[0], xRange[1], yRange[3], true);
				this.UpdateCellOwners(cell, split);
				this.CopyBendsPartial(cell, split, true);
				this.SplitEdgeAtNode(cell, split);
				info.c(true, split);
				split.a(true, info.deu);
				Point2D newStart = new Point2D(xRange[2], yRange[0]);
				cell.deq = newStart;
			}
			// When a vertical range survived trimming, a patch is traced on that side. How it is
			// linked depends on which of the three cases applied above.
			if (!lowTrimmed)
			{
				NodeRouteInfo part = (NodeRouteInfo)this.TraceLowerSightpatch(cell, xRange, yRange, true);
				if (beforeTrimmed)
				{
					info.b(true, part);
					part.b(false, info);
					// When the cell was shortened, the new patch is linked to the overlapping
					// entries in neighbors gathered before the cut, in addition to the cell.
					this.LinkChainToSegmentCells(part, neighbors, true);
				}
				else if (afterTrimmed)
				{
					info.b(false, part);
					part.b(true, info);
					this.LinkChainToSegmentCells(part, neighbors, false);
				}
				else
				{
					// In the split case the patch sits between split and the remaining cell and is
					// linked to both.
					split.b(false, part);
					part.b(true, split);
					part.b(false, info);
					info.b(true, part);
				}
			}
			if (!highTrimmed)
			{
				NodeRouteInfo part = (NodeRouteInfo)this.TraceUpperSightpatch(cell, xRange, yRange, true);
				if (beforeTrimmed)
				{
					info.b(true, part);
					part.b(false, info);
					this.LinkChainToSegmentCells(part, neighbors, true);
				}
				else if (afterTrimmed)
				{
					info.b(false, part);
					part.b(true, info);
					this.LinkChainToSegmentCells(part, neighbors, false);
				}
				else
				{
					split.b(false, part);
					part.b(true, split);
					part.b(false, info);
					info.b(true, part);
				}
			}
			// The cell's node may now face neighbours it no longer matches, so its edges are
			// rechecked.
			this.CleanUpNodeEdges((Node)this.gridRouter.Get(cell));
		}

		/// <summary>
		/// Like LinkChainToSegment but links in one direction only. The overlapping neighbour is
		/// added on part's side, and no link back is made from the neighbour.
		/// </summary>
		private void LinkChainToSegmentCells(NodeRouteInfo part, PointPath neighbors, bool side)
		{
			ICursor cursor = neighbors.Cursor();
			while (cursor.IsValid)
			{
				NodeRouteInfo neighbor = (NodeRouteInfo)cursor.Current;
				if (neighbor.u() < part.w() && neighbor.w() > part.u())
				{
					part.b(side, neighbor);
				}
				cursor.Next();
			}
		}

		/// <summary>
		/// Horizontal counterpart of ApplyVerticalSegment with the roles of x and y swapped. The
		/// segment lies at y = start.b, the x spans beside it are width-checked, and the split-off
		/// cell takes the strip below the segment across the full width.
		/// </summary>
		private void ApplyHorizontalSegment(NodeRouteInfo2 cell, Point2D start, Point2D end)
		{
			// A segment whose endpoints differ in y is rejected before any state changes.
			if (start.b != end.b)
			{
				throw new ArgumentException("Segment is not horizontal.");
			}
			double[] xRange = new double[4];
			double[] yRange = new double[4];
			double low = Math.Min(start.a, end.a);
			double high = Math.Max(start.a, end.a);
			// The padding is half the current grid step under grid routing, otherwise
			// borderCapacity. ApplyVerticalSegment gets its padding from GetBendOffset instead.
			double offset;
			if (this.gridRouting)
			{
				offset = this.currentStep / 2.0;
			}
			else
			{
				offset = this.borderCapacity;
			}
			xRange[0] = cell.deq.a;
			xRange[1] = low - offset;
			bool lowTrimmed = this.TrimRangeLow(xRange, true);
			xRange[2] = high + offset;
			xRange[3] = cell.b.a;
			bool highTrimmed = this.TrimRangeHigh(xRange, true);
			yRange[0] = cell.deq.b;
			yRange[1] = start.b - offset;
			bool beforeTrimmed = this.TrimRangeLow(yRange, false);
			yRange[2] = start.b + offset;
			yRange[3] = cell.b.b;
			bool afterTrimmed = this.TrimRangeHigh(yRange, false);
			NodeRouteInfo info = (NodeRouteInfo)cell;
			NodeRouteInfo split = null;
			PointPath neighbors = null;
			if (beforeTrimmed)
			{
				neighbors = new PointPath(info.deu);
				info.c(true, (NodeRouteInfo)null);
				info.h(true);
				Point2D newStart = new Point2D(xRange[0], yRange[2]);
				cell.deq = newStart;
			}
			else if (afterTrimmed)
			{
				neighbors = new PointPath(info.dev);
				info.c(false, (NodeRouteInfo)null);
				info.h(false);
				Point2D newEnd = new Point2D(xRange[3], yRange[1]);
				cell.b = newEnd;
			}
			else
			{
				// The split-off cell runs from the cell's start to y = yRange[1] across the full
				// width. The remaining cell then starts at yRange[2], past the segment.
				split = new NodeRouteInfo(xRange[0], yRange[0], xRange[3], yRange[1], false);
				this.UpdateCellOwners(cell, split);
				this.CopyBendsPartial(cell, split, false);
				this.SplitEdgeAtNode(cell, split);
				info.c(true, split);
				split.a(true, info.deu);
				Point2D newStart = new Point2D(xRange[0], yRange[2]);
				cell.deq = newStart;
			}
			if (!lowTrimmed)
			{
				// Patches here are traced with false, where ApplyVerticalSegment passes true.
				NodeRouteInfo part = (NodeRouteInfo)this.TraceLowerSightpatch(cell, xRange, yRange, false);
				if (beforeTrimmed)
				{
					info.b(true, part);
					part.b(false, info);
					this.LinkChainToSegmentCells(part, neighbors, true);
				}
				else if (afterTrimmed)
				{
					info.b(false, part);
					part.b(true, info);
					this.LinkChainToSegmentCells(part, neighbors, false);
				}
				else
				{
					split.b(false, part);
					part.b(true, split);
					part.b(false, info);
					info.b(true, part);
				}
			}
			if (!highTrimmed)
			{
				NodeRouteInfo part = (NodeRouteInfo)this.TraceUpperSightpatch(cell, xRange, yRange, false);
				if (beforeTrimmed)
				{
					info.b(true, part);
					part.b(false, info);
					this.LinkChainToSegmentCells(part, neighbors, true);
				}
				else if (afterTrimmed)
				{
					info.b(false, part);
					part.b(true, info);
					this.LinkChainToSegmentCells(part, neighbors, false);
				}
				else
				{
					split.b(false, part);
					part.b(true, split);
					part.b(false, info);
					info.b(true, part);
				}
			}
			this.CleanUpNodeEdges((Node)this.gridRouter.Get(cell));
		}

		/// <summary>
		/// Does nothing for a null node or a node with no route info. Otherwise it builds a
		/// caclehkanbe.Double from the node's deq point and the differences between b and deq. For
		/// each edge, it calls dctsqoftbh on the graph when tekdsjppsj returns false for the
		/// neighbour's rectangle, built the same way. Neighbours without route info keep their
		/// edges.
		/// </summary>
		internal virtual void CleanUpNodeEdges(Node node)
		{
			if (node != null)
			{
				NodeRouteInfo2 info = (NodeRouteInfo2)this.edgeRouteSelection.Get(node);
				if (info != null)
				{
					caclehkanbe bounds = new caclehkanbe.Double(info.deq.a, info.deq.b, info.b.a - info.deq.a, info.b.b - info.deq.b);
					IEdgeCursor edges = node.qetabofqmmnpr();
					while (edges.IsValid)
					{
						Node neighbor = edges.Edge.ronektcm(node);
						NodeRouteInfo2 neighborInfo = (NodeRouteInfo2)this.edgeRouteSelection.Get(neighbor);
						if (neighborInfo != null)
						{
							if (!bounds.tekdsjppsj(neighborInfo.deq.a, neighborInfo.deq.b, neighborInfo.b.a - neighborInfo.deq.a, neighborInfo.b.b - neighborInfo.deq.b))
							{
								node.Graph.dctsqoftbh(edges.Edge);
							}
						}
						edges.Next();
					}
				}
			}
		}
	}
}
