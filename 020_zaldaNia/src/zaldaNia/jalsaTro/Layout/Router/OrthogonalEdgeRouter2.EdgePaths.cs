/*
 * Routes single edges of an orthogonal edge router through a search graph and manages the state
 * around each search. RouteEdge stores the edge and its end nodes in shared fields, creates two
 * helper nodes and calls FindEdgePath, which connects the helpers with BuildRoute, runs
 * FindRouteBetween and removes that wiring again on every pass. If no path is found, RouteEdge
 * retries with other layoutMode values and finally calls MarkEdgeUnrouted. cornerDistance and
 * bendLimit are lowered by the retry loop and are set back only after a successful route. The
 * remaining methods release port candidates, find extreme node coordinates, adjust BendPenaltyInfo
 * values of neighbours of the end nodes, size a shared edge array and check port constraints.
 */
using System;
using System.Collections;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout.Router
{
	public partial class OrthogonalEdgeRouter2 : LayoutStage
	{
		/// <summary>
		/// Releases the port candidates used by the first and the last segment
		/// of the path of <code>edge</code> at its source and target node.
		/// </summary>
		private void ApplyEdgePorts(Edge edge, LayoutGraph layoutGraph)
		{
      PointPath testing = layoutGraph.GetPath(edge);
      BorderPortTable sourcePorts = this.GetOrCreateNodePorts(edge.Source);
      LineSegment lineSeg1 = testing.GetLineSegment(0);
      LinkedNode sourceCell = (LinkedNode)this.edgeStartPorts.Get(edge);
      // The first segment picks which of four values is removed at the source; the target block
      // below uses the swapped pairing (2 with 1, 4 with 8) for the same test outcomes.
      if(IsNearlyHorizontal(lineSeg1, Epsilon))
      {
        if(CompareSegmentEnds(lineSeg1, true))
        {
          sourcePorts.RemovePortCandidate(sourceCell, 2);
        }
        else
        {
          sourcePorts.RemovePortCandidate(sourceCell, 1);
        }
      }
      else
      if(CompareSegmentEnds(lineSeg1, false))
      {
        sourcePorts.RemovePortCandidate(sourceCell, 4);
      }
      else
      {
        sourcePorts.RemovePortCandidate(sourceCell, 8);
      }
      // After removal the edge is mapped to null, so a later lookup for this edge finds no source
      // cell.
      this.edgeStartPorts.Set(edge, null);

      BorderPortTable targetPorts = this.GetOrCreateNodePorts(edge.Target);
      // If Length() counts points, a path of n points has segments 0 to n-2, so this index selects
      // the last segment.
      LineSegment lineSeg2 = testing.GetLineSegment(testing.Length() - 2);
      LinkedNode targetCell = (LinkedNode)this.edgeEndPorts.Get(edge);
      if(IsNearlyHorizontal(lineSeg2, Epsilon))
      {
        if(CompareSegmentEnds(lineSeg2, true))
        {
          targetPorts.RemovePortCandidate(targetCell, 1);
        }
        else
        {
          targetPorts.RemovePortCandidate(targetCell, 2);
        }
      }
      else
      if(CompareSegmentEnds(lineSeg2, false))
      {
        targetPorts.RemovePortCandidate(targetCell, 8);
      }
      else
      {
        targetPorts.RemovePortCandidate(targetCell, 4);
      }

			this.edgeEndPorts.Set(edge, null);
		}

		/// <summary>
		/// Searches a path for <code>edge</code> between the two helper nodes.
		/// If rerouting is allowed, the search is repeated with a reduced
		/// corner distance or bend limit until a path is found or the lower
		/// bound is reached.
		/// </summary>
		private DoublyLinkedList FindEdgePath(Edge edge, Node sourceDummy, Node targetDummy)
		{
			DoublyLinkedList path;
			Node source = edge.Source;
			EdgeList sourceEdges;
			EdgeList targetEdges;
			// With rerouting off, done is true from the start, so the do-while body runs exactly
			// once.
			bool done = !this.allowReroute;
			EdgeRouteRequest request = (EdgeRouteRequest)this.edgeDataMap.Get(edge);
			do
			{
				sourceEdges = this.BuildRoute(edge, source, sourceDummy, true);
				targetEdges = this.BuildRoute(edge, edge.GetOpposite(source), targetDummy, false);
				path = this.FindRouteBetween(sourceDummy, targetDummy, request);
				if (this.allowReroute && path == null)
				{
					if (!gridRouting)
					{
						// Each failed pass halves and floors the distance: 20 gives 10, then 5,
						// then floor(2.5) = 2, which is still allowed; the next failure gives 1,
						// which is clamped to 2 and ends the loop.
						cornerDistance = System.Math.Floor(.5 * cornerDistance);
						if (cornerDistance < 2.0)
						{
							cornerDistance = 2.0;
							done = true;
						}
					}
					else
					{
						this.bendLimit /= 2;
						if (this.bendLimit < 2)
						{
							this.bendLimit = 2;
							done = true;
						}
					}
					// Flags are reset only when another pass will follow.
					if (!done)
					{
						this.ResetNodeFlags();
					}
				}
				// The helper wiring is removed on every pass, including the last, so the helpers
				// have no edges when this method returns.
				this.RemoveNodeEdges(sourceDummy, sourceEdges);
				sourceEdges.Clear();
				this.RemoveNodeEdges(targetDummy, targetEdges);
				targetEdges.Clear();
				// edgeOffsets is read by FindRouteBetween during this pass and is emptied so that
				// the next pass starts without its entries.
				this.edgeOffsets.Clear();
			}
			while (!done && path == null);
			return path;
		}

		/// <summary>
		/// Routes <code>edge</code>. If no path is found, the search is repeated
		/// with other layout modes. Edges without a path are marked as unrouted.
		/// </summary>
		private void RouteEdge(Edge edge)
		{
			// These fields are read by other methods during the search, for example currentEdge in
			// FindRouteBetween and sourceNode and targetNode in ComputeEndpointBounds.
			sourceNode = edge.Source;
			targetNode = edge.Target;
			currentEdge = edge;
			DoublyLinkedList path;

			// helper nodes the search graph connects to the end points of the edge
			Node sourceDummy = graph.agiigfnmdc();
			Node targetDummy = graph.agiigfnmdc();
			EdgeRouteRequest request = (EdgeRouteRequest)this.edgeDataMap.Get(edge);
			request.o = this.edgeCounter++;
			path = this.FindEdgePath(edge, sourceDummy, targetDummy);
			// Other modes are tried only after a failed first search, when a path restriction
			// exists, monotonic paths are not enforced and grid routing is off.
			if (path == null && this.HasPathRestriction() && !this.enforceMonotonicPath && !gridRouting)
			{
				sbyte savedMode = this.layoutMode;
				if (this.layoutMode == 3)
				{
					// Example: a tmkp gap of 30 and an mtpk gap of 100 make smallerXDistance true,
					// so mode 1 is tried first, then mode 2.
					bool smallerXDistance = System.Math.Abs(this.geometry.tmkp(sourceNode) - this.geometry.tmkp(targetNode))
						< System.Math.Abs(this.geometry.mtpk(sourceNode) - this.geometry.mtpk(targetNode));
					this.layoutMode = smallerXDistance ? (sbyte)1 : (sbyte)2;
					path = this.FindEdgePath(edge, sourceDummy, targetDummy);
					if (path == null)
					{
						this.layoutMode = smallerXDistance ? (sbyte)2 : (sbyte)1;
						path = this.FindEdgePath(edge, sourceDummy, targetDummy);
					}
				}
				else if (this.layoutMode == 1 || this.layoutMode == 2)
				{
					this.layoutMode = this.layoutMode == 1 ? (sbyte)2 : (sbyte)1;
					path = this.FindEdgePath(edge, sourceDummy, targetDummy);
				}
				if (path == null)
				{
					// Mode 0 is the last fallback, both after the two modes of case 3 and after
					// the single swap of case 1 or 2.
					this.layoutMode = 0;
					path = this.FindEdgePath(edge, sourceDummy, targetDummy);
				}
				// The caller's mode is restored whether or not a fallback succeeded.
				this.layoutMode = savedMode;
			}
			if (path != null)
			{
				// The count rises for every path found, even when RouteEdgeAlongPath throws
				// afterwards.
				this.horizontalCount++;
				try
				{
					this.RouteEdgeAlongPath(edge, path, useBackupPort);
					// This is reached only after routing succeeds, so after a failure the lowered
					// cornerDistance and bendLimit remain in place for the next edge.
					cornerDistance = baseSpacing;
					this.bendLimit = gridSpacing;

					// ensure that information is correct
					if (markSplitEdges)
					{
						ComputeEdgePortSides(edge, geometry);
					}
				}
				catch (InvalidOperationException ignored)
				{
					// A failure while applying the found path is handled like a missing path.
					this.MarkEdgeUnrouted(edge);
				}
			}
			else
			{
				this.MarkEdgeUnrouted(edge);
			}
		}

		private void MarkEdgeUnrouted(Edge edge)
		{
			// Both counters rise once per unrouted edge.
			this.badEdgeCount++;
			this.failureCount++;
			if (!this.badOrthogonalFlag)
			{
				// Unless badOrthogonalFlag is set, the edge gets a two-point path built from two
				// geometry values of the edge.
				DoublyLinkedList dubPath = new DoublyLinkedList();
				dubPath.Add(this.geometry.oseimpqprtkiionla(edge));
				dubPath.Add(this.geometry.qhnipfhnthllolqhk(edge));
				this.geometry.ndrbpmc(edge, dubPath);
			}
			this.edgeCostMap.SetBool(edge, true);
			this.unroutedEdges.SetBool(edge, true);
		}

		/// <summary>
		/// Searches up to seven times a route between <code>start</code> and
		/// <code>end</code> and returns the first accepted path, or null.
		/// </summary>
		private DoublyLinkedList FindRouteBetween(Node start, Node end, EdgeRouteRequest request)
		{
			EdgeList route = null;
			DoublyLinkedList path = null;
			bool accepted = false;
			int attempt = 1;

			// attempt runs from 1 to 7, so there are at most seven searches.
			while (!accepted && attempt < 8)
			{
				rsifagflsroka orp = null;
				rsifagflsroka tgtOrp = null;
				this.conflictSegments.b();
				// The result is used without a null check, so this call is expected to return a
				// list, possibly an empty one.
				route = this.RouteEdge(graph, start, end, false, (IEdgeMap)this.edgeWeights, request);
				this.conflictSegments.e();
				dijkstraRunCount++;
				// The path is built before the empty check, so an empty route still reaches
				// IsPathAcceptable.
				path = this.CollectAdjacentItems(route, start);
				if (!route.Empty)
				{
					// A fixed offset stored for this route item is written to the current edge
					// through geometry, and request.c is called for the source side.
					orp = (rsifagflsroka) this.edgeOffsets.Get(route.ljqfhgaki());
					if (orp != null && orp.Fixed)
					{
						this.geometry.dmhpmanalrdkairqs(this.currentEdge, new Point2D(orp.XOffset, orp.YOffset));
						request.c(true, true);
					}
					tgtOrp = (rsifagflsroka) this.edgeOffsets.Get(route.pdfgnbmq());
					if (tgtOrp != null && tgtOrp.Fixed)
					{
						this.geometry.ioocpoajnajjenodk(this.currentEdge, new Point2D(tgtOrp.XOffset, tgtOrp.YOffset));
						request.c(false, true);
					}
				}
				// now use the calculated paths for rerouting
				bool sourceFixed = (orp != null && orp.Fixed) || request.f(true);
				bool targetFixed = (tgtOrp != null && tgtOrp.Fixed) || request.f(false);
				accepted = this.IsPathAcceptable(path, sourceFixed, targetFixed);
				attempt++;
			}
			// If all seven paths are rejected, null is returned and FindEdgePath treats the search
			// as failed.
			return accepted ? path : null;
		}

		/// <summary>
		/// Finds the extreme coordinates of the node boxes in the graph.
		/// </summary>
		private void ComputeBounds()
		{
			// If every node is skipped, the minimums stay at Double.MaxValue and the maximums at
			// 0.
			double xmin = Double.MaxValue;
			double xmax = 0.0;
			double ymin = Double.MaxValue;
			double ymax = 0.0;

			// now find the extremes
			INodeCursor np = graph.oqjttplshogij();
			while (np.Ok)
			{
				EdgeRouteInfo nr = (EdgeRouteInfo) infoMap.Get(np.Node);

				// Entries for which aa() is true add nothing to the extremes.
				if (nr.aa())
				{
					np.Next();
					continue;
				}

				if (nr.b.XValue > xmax)
					xmax = nr.b.XValue;
				if (nr.dpg.XValue < xmin)
					xmin = nr.dpg.XValue;
				if (nr.b.YValue > ymax)
					ymax = nr.b.YValue;
				if (nr.dpg.YValue < ymin)
					ymin = nr.dpg.YValue;
				np.Next();
			}

			minX = xmin;
			minY = xmax;
			maxX = ymin;
			maxY = ymax;
		}

		/// <summary>
		/// Determines the outermost sides of the source and target node of the
		/// current edge and distributes the edges at the longest segments
		/// on these sides.
		/// </summary>
		private void ComputeEndpointBounds()
		{
			Node leftNode;
			Node topNode;
			Node rightNode;
			Node bottomNode;

			double srcValue = geometry.tmkp(sourceNode);
			double tgtValue = geometry.tmkp(targetNode);
			double left = System.Math.Min(srcValue, tgtValue);
			// Math.Min returns one of its arguments, so on a tie left equals srcValue and the
			// source node is chosen. The same holds for the other three sides.
			if (left != srcValue)
			{
				leftNode = targetNode;
			}
			else
			{
				leftNode = sourceNode;
			}

			// The right and bottom sides compare sums of two geometry values per node, while left
			// and top compare one value.
			srcValue += geometry.gbgmjmil(sourceNode);
			tgtValue += geometry.gbgmjmil(targetNode);
			double right = System.Math.Max(srcValue, tgtValue);
			if (right != srcValue)
			{
				rightNode = targetNode;
			}
			else
			{
				rightNode = sourceNode;
			}

			srcValue = geometry.mtpk(sourceNode);
			tgtValue = geometry.mtpk(targetNode);
			double top = System.Math.Min(srcValue, tgtValue);
			if (top != srcValue)
			{
				topNode = targetNode;
			}
			else
			{
				topNode = sourceNode;
			}

			srcValue += geometry.mojdeinfh(sourceNode);
			tgtValue += geometry.mojdeinfh(targetNode);
			double bottom = System.Math.Max(srcValue, tgtValue);
			if (bottom != srcValue)
			{
				bottomNode = targetNode;
			}
			else
			{
				bottomNode = sourceNode;
			}

			// The corner built from left and top orders edges for the left and top nodes; the
			// corner built from right and bottom is used for the right and bottom nodes.
			Point2D up = new Point2D(left, top);
			NodeOrderComparer upperComparer = new NodeOrderComparer(up, infoMap);
			Point2D down = new Point2D(right, bottom);
			NodeOrderComparer lowerComparer = new NodeOrderComparer(down, infoMap);

			// a(0) is called on every node with a BendPenaltyInfo before distribution, so the Max
			// in DistributeEdgeOffsets starts from fresh values.
			INodeCursor nodes = graph.oqjttplshogij();
			while (nodes.Ok)
			{
				BendPenaltyInfo penalty = (BendPenaltyInfo) infoMap.Get(nodes.Node);
				if (penalty != null)
				{
					penalty.a(0);
				}
				nodes.Next();
			}

			// Each of the four side nodes is handled with its own list. If a list has no entry
			// with a positive v(), that side is skipped.
			NodeSideLists sides = (NodeSideLists) nodeBoxes.Get(leftNode);
			EdgeRouteInfo longest = FindLongestSegment(sides.dha);
			if (longest != null)
			{
				this.DistributeEdgeOffsets(longest, upperComparer);
			}

			sides = (NodeSideLists) nodeBoxes.Get(topNode);
			longest = FindLongestSegment(sides.dgw);
			if (longest != null)
			{
				this.DistributeEdgeOffsets(longest, upperComparer);
			}

			sides = (NodeSideLists) nodeBoxes.Get(rightNode);
			longest = FindLongestSegment(sides.dhc);
			if (longest != null)
			{
				this.DistributeEdgeOffsets(longest, lowerComparer);
			}

			sides = (NodeSideLists) nodeBoxes.Get(bottomNode);
			longest = FindLongestSegment(sides.dgy);
			if (longest != null)
			{
				this.DistributeEdgeOffsets(longest, lowerComparer);
			}
		}

		/// <summary>
		/// Returns the entry of <code>segments</code> with the greatest length.
		/// </summary>
		private EdgeRouteInfo FindLongestSegment(DoublyLinkedList segments)
		{
			// Because the test is strict and starts at 0, entries with v() of 0 or less are never
			// chosen, and on ties the first entry wins. An empty list returns null.
			double dx = 0;
			EdgeRouteInfo nr = null;
			zaldaNia.jalsaTro.Algorithms.keinrga gattr = segments.Cursor();
			while (gattr.Ok)
			{
				EdgeRouteInfo gr = (EdgeRouteInfo) gattr.Current;
				double fr = gr.v();
				if (fr > dx)
				{
					nr = gr;
					dx = fr;
				}
				gattr.Next();
			}
			return nr;
		}

		private void DistributeEdgeOffsets(EdgeRouteInfo info, NodeOrderComparer comparer)
		{
			Node node = (Node) nodeMap.Get(info);
			comparer.a(node);
			EdgeList edges = new EdgeList(node.CreateEdgeCursor());
			edges.Sort(comparer);
			// Only neighbours that have a BendPenaltyInfo advance offset by 2. Example: if h()
			// returns 0, 5 and 0 for three sorted neighbours, the values set are 0, then max(2,5)
			// = 5, then 4.
			int offset = 0;
			zaldaNia.jalsaTro.Algorithms.catmolopqhi gn = edges.Edges();
			while (gn.Ok)
			{
				Edge gr = gn.Edge;
				BendPenaltyInfo ga = (BendPenaltyInfo) infoMap.Get(gr.GetOpposite(node));
				if (ga != null)
				{
					int fu = System.Math.Max(offset, ga.h());
					ga.a(fu);
					offset += 2;
				}
				gn.Next();
			}
		}

		/// <summary>
		/// Resize the array if its too small.
		/// </summary>
		internal virtual Edge[] EnsureEdgeBuffer(int minSize)
		{
			if( edgeBuffer == null)
			{
				// The first allocation holds at least 500 entries, or minSize + 20 if that is
				// larger.
				edgeBuffer = new Edge[System.Math.Max(minSize + 20, 500)];
			}
			else
			{
				if (edgeBuffer.Length < minSize)
				{
					// Here the length is below minSize, so the new size is minSize + 20; for
					// example 600 on a 500-entry buffer gives 620. The old entries are not carried
					// over.
					edgeBuffer = new Edge[System.Math.Max(minSize + 20, edgeBuffer.Length)];
				}
			}
			return edgeBuffer;
		}

		/// <summary>
		/// Checks the port constraints of the request at one end of the edge
		/// against the sides that may be used.
		/// </summary>
		private bool CanUsePortSide(EdgeRouteRequest request, bool atSource, bool horizontal, bool ascending)
		{
			zaldaNia.jalsaTro.Util.ICollection candidates = request.e(atSource);
			if (candidates == null)
			{
				// Without candidates, or with an empty set, no constraint applies.
				return true;
			}
			if (candidates.Empty)
			{
				return true;
			}

			// The results are combined with AND, so every candidate must pass. The loop does not
			// stop at the first failure.
			bool result = true;
			IIterator orpAttrIt = candidates.GetIterator();
			rsifagflsroka rx = null;

			while (orpAttrIt.HasNext)
			{
				rx = (rsifagflsroka) orpAttrIt.Next();

				// Each branch accepts three directions and leaves one out. At the source these
				// are: horizontal ascending leaves out South, horizontal descending North,
				// vertical ascending East, vertical descending West.
				if (atSource)
				{
					if (horizontal)
					{
						if (ascending)
						{
							result &= rx.HasDirection(bfbjaisotglid.North) || rx.HasDirection(bfbjaisotglid.East)
								|| rx.HasDirection(bfbjaisotglid.West);
						}
						else
						{
							result &= rx.HasDirection(bfbjaisotglid.South) || rx.HasDirection(bfbjaisotglid.East)
								|| rx.HasDirection(bfbjaisotglid.West);
						}
					}
					else
					{
						if (ascending)
						{
							result &= rx.HasDirection(bfbjaisotglid.West) || rx.HasDirection(bfbjaisotglid.North)
								|| rx.HasDirection(bfbjaisotglid.South);
						}
						else
						{
							result &= rx.HasDirection(bfbjaisotglid.East) || rx.HasDirection(bfbjaisotglid.North)
								|| rx.HasDirection(bfbjaisotglid.South);
						}
					}
				}
				else
				{
					// At the target the omitted direction is reversed: horizontal ascending leaves
					// out North, horizontal descending South, vertical ascending West, vertical
					// descending East.
					if (horizontal)
					{
						if (ascending)
						{
							result &= rx.HasDirection(bfbjaisotglid.South) || rx.HasDirection(bfbjaisotglid.East)
								|| rx.HasDirection(bfbjaisotglid.West);
						}
						else
						{
							result &= rx.HasDirection(bfbjaisotglid.North) || rx.HasDirection(bfbjaisotglid.East)
								|| rx.HasDirection(bfbjaisotglid.West);
						}
					}
					else
					{
						if (ascending)
						{
							result &= rx.HasDirection(bfbjaisotglid.East) || rx.HasDirection(bfbjaisotglid.North)
								|| rx.HasDirection(bfbjaisotglid.South);
						}
						else
						{
							result &= rx.HasDirection(bfbjaisotglid.West) || rx.HasDirection(bfbjaisotglid.North)
								|| rx.HasDirection(bfbjaisotglid.South);
						}
					}
				}
			}
			return result;
		}
	}
}
