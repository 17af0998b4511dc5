/*
 * Breaks an already computed layout that is wider than a target aspect ratio, or than a fixed
 * width, into consecutive x-ranges (ColumnBlock objects) and stacks each block below the previous
 * one, then reroutes the edges that cross between blocks. PerformLayout runs the core layouter,
 * turns node x-extents into sorted sweep events, wraps runs of overlapping nodes in BlockEvents so
 * that no cut falls inside them, and adds one event per edge point. ComputeBlocks sweeps these
 * events to pick cut positions, either for a fixed width or for a width that ComputeBlocksForRatio
 * finds by bisection. The later steps share the EdgeEvent arrays in edgeMapping and the
 * ColumnBlock array, and they must run in the order PerformLayout calls them. With Mirror set,
 * every odd-indexed block is reflected in both axes inside its own bounds.
 */
namespace zaldaNia.jalsaTro.Layout
{
	using zaldaNia.jalsaTro.Algorithms;
	using zaldaNia.jalsaTro.Algorithms.Geometry;
	using zaldaNia.jalsaTro.Algorithms.Util;

	public class ColumnLayouter : CoreDelegatingLayouter
	{
		/// <summary>
		/// Gap between neighbouring edge lanes in the channels that connector bends run through;
		/// with n edges, a channel adds n * edgeSpacing - edgeSpacing (plus spacing) of room.
		/// </summary>
		internal double edgeSpacing = 5d;

		public virtual double EdgeSpacing
		{
			get
			{
				return edgeSpacing;
			}
			set
			{
				edgeSpacing = value;
			}
		}

		/// <summary>
		/// When true, the graph passes through two PartitionOrientationLayouter instances around
		/// the whole run, and the ratio test uses 1 / TargetRatio.
		/// </summary>
		private bool columnMode = false;

		public virtual bool ColumnMode
		{
			get
			{
				return columnMode;
			}
			set
			{
				columnMode = value;
			}
		}

		/// <summary>
		/// Gap between stacked blocks, and between a block and its edge channel.
		/// </summary>
		private double spacing = 10.0;

		public virtual double Spacing
		{
			get
			{
				return spacing;
			}
			set
			{
				spacing = value;
			}
		}

		/// <summary>
		/// When true, odd-indexed blocks are reflected, and connectors use the shorter four-bend
		/// detours in AddConnectorBends.
		/// </summary>
		private bool mirror = true;

		public virtual bool Mirror
		{
			get
			{
				return mirror;
			}
			set
			{
				mirror = value;
			}
		}

		/// <summary>
		/// When true, the graph is always split at FixedWidth, whatever its current ratio, as long
		/// as more than one separate node group exists.
		/// </summary>
		private bool fixedWidthLineBreaks = false;

		public virtual bool FixedWidthLineBreaks
		{
			get
			{
				return fixedWidthLineBreaks;
			}
			set
			{
				fixedWidthLineBreaks = value;
			}
		}

		/// <summary>
		/// Desired width/height ratio of the result; used only when FixedWidthLineBreaks is false.
		/// </summary>
		private double targetRatio = 1.0;

		public virtual double TargetRatio
		{
			get
			{
				return targetRatio;
			}
			set
			{
				targetRatio = value;
			}
		}

		private double fixedWidth = 500.0;

		public virtual double FixedWidth
		{
			get
			{
				return fixedWidth;
			}
			set
			{
				fixedWidth = value;
			}
		}

		/// <summary>
		/// Returns true when there is no core layouter; otherwise it defers to the core layouter's
		/// eatfoodem.
		/// </summary>
		public override bool eatfoodem(LayoutGraph graph)
		{
			return CoreLayouter == null || CoreLayouter.eatfoodem(graph);
		}

		public override void PerformLayout(LayoutGraph graph)
		{
			// The core layout runs first; everything below reshapes its result.
			if (CoreLayouter != null)
			{
				CoreLayouter.PerformLayout(graph);
			}
			// With no nodes, there are no events to sweep, and events.First below would have
			// nothing to read.
			if (graph == null || graph.NodeCount <= 0)
			{
				return;
			}
			double gapFactor = targetRatio;
			PartitionOrientationLayouter stopMaker = null;
			PartitionOrientationLayouter startMaker = null;
			// The helpers' RestoreGraph calls at the end run in the reverse order of these
			// PrepareGraph calls. The ratio is inverted, e.g. TargetRatio 2 gives a gapFactor of
			// 0.5.
			if (columnMode)
			{
				startMaker = new PartitionOrientationLayouter(LayoutOrientation.BottomToTop);
				stopMaker = new PartitionOrientationLayouter(LayoutOrientation.LeftToRight);
				startMaker.PrepareGraph(graph);
				stopMaker.PrepareGraph(graph);
				gapFactor = 1.0 / targetRatio;
			}
			zaldaNia.jalsaTro.Util.Geom.Rectangle bb = graph.aanhmqbbrenssq();
			double ratio = ((double)bb.width / (double)bb.height);
			System.Collections.IComparer c = new EventComparer();
			// The graph is split only if it is wider than wanted. For example, a 1200 by 300
			// drawing has a ratio of 4, which exceeds a gapFactor of 1, so it is broken up.
			if (fixedWidthLineBreaks || gapFactor < ratio)
			{
				// One EdgeEvent array per edge, indexed by edge index; it is filled in
				// AddEdgeEvents and later replaced in InsertBlockCrossings.
				EdgeEvent[][] edgeMapping = new EdgeEvent[graph.E][];
				DoublyLinkedList events = CreateNodeEvents(graph, edgeMapping);
				events.Sort(c);
				zaldaNia.jalsaTro.Util.IList xranges = new ObjectList();
				// open counts the node intervals that currently overlap the sweep x. Node begin
				// events sort before end events at equal x, so nodes that just touch stay in one
				// group.
				int open = 0;
				double startx = ((NodeEvent)events.First).position;
				BlockEvent preBlock = null;
				LinkedNode ec = events.FirstCell;
				do
				{
					if (ec == null)
					{
						break;
					}
					NodeEvent blockEvent = (NodeEvent)ec.Info;
					if (blockEvent.isBegin)
					{
						if (open == 0)
						{
							// A group of overlapping nodes starts here; a begin BlockEvent is
							// inserted in front of its first node event.
							events.InsertBefore(preBlock = new BlockEvent(blockEvent.position, true), ec);
							startx = blockEvent.position;
						}
						open++;
					}
					else
					{
						open--;
						if (open == 0)
						{
							// The begin event's extent becomes the group's right end, which its
							// GetRightBound reports, so ComputeBlocks breaks before a group that
							// does not fit instead of cutting through it.
							preBlock.extent = blockEvent.position;
							preBlock = null;
							// ec is moved onto the newly inserted end event, so the next step
							// leaves it behind and the cast to NodeEvent above is never applied to
							// a BlockEvent.
							ec = events.InsertAfter(new BlockEvent(blockEvent.position, false), ec);
							xranges.Add(new double[] { startx, blockEvent.position });
						}
					}
					ec = ec.Previous();
				}
				while (true);
				// With a single node group there is no x where a cut avoids every node, so the
				// layout is kept as it is.
				if (xranges.Count > 1)
				{
					// Edge events are added only now, so that the block-group detection above sees
					// node events alone; the list is sorted again afterwards.
					AddEdgeEvents(graph, edgeMapping, events);
					events.Sort(c);
					ColumnBlock[] nodeData = new ColumnBlock[graph.N];
					ColumnBlock[] linePoints;
					if (fixedWidthLineBreaks)
					{
						linePoints = ComputeBlocks(events, edgeMapping, nodeData, fixedWidth);
					}
					else
					{
						linePoints = ComputeBlocksForRatio(events, edgeMapping, nodeData, gapFactor);
					}
					// The steps below depend on each other in this order: end events get their
					// nodes' blocks, jumps of more than one block get extra bends, and crossings
					// are ranked and measured before offsets and routing use them.
					AssignEndBlocks(graph, nodeData, edgeMapping);
					InsertBlockCrossings(graph, edgeMapping, linePoints);
					AssignSegments(graph, edgeMapping);
					ComputeSegmentBounds(linePoints);
					ComputeOffsets(linePoints);
					// RouteEdges reads bends and end points before MoveNodes shifts any node.
					RouteEdges(graph, edgeMapping, linePoints, nodeData);
					MoveNodes(linePoints, graph);
					// The connector bends add many collinear points, which PolylineSimplifier runs
					// over afterwards.
					new PolylineSimplifier().PerformLayout(graph);
				}
			}
			if (columnMode)
			{
				stopMaker.RestoreGraph(graph);
				startMaker.RestoreGraph(graph);
			}
		}

		/// <summary>
		/// Starts from a very narrow width and from a width that holds everything, then bisects the
		/// width towards targetRelation, keeping the width whose ratio has the smallest relative
		/// error |r / target - 1|.
		/// </summary>
		private ColumnBlock[] ComputeBlocksForRatio(DoublyLinkedList events, EdgeEvent[][] edgeMapping, ColumnBlock[] nodeData, double targetRelation)
		{
			// ComputeBlocks never allows less than 100 of room per block, so 50 yields the
			// narrowest blocks it can make.
			double linewidth = 50.0;
			ColumnBlock[] linePoints = ComputeBlocks(events, edgeMapping, nodeData, linewidth);
			zaldaNia.jalsaTro.Util.Geom.RectangleBase.Double treeBB = GetBounds(linePoints);
			double stdRelation = treeBB.width / treeBB.height;
			// Even the narrowest split is wider than the target, so it cannot get closer to the
			// target by making blocks wider.
			if (targetRelation < stdRelation)
			{
				return linePoints;
			}
			// The full event span plus 1000 fits everything into one block, which gives the widest
			// ratio.
			double width = ((SweepEvent)events.LastCell.Info).position - ((SweepEvent)events.FirstCell.Info).position + 1000.0;
			linePoints = ComputeBlocks(events, edgeMapping, nodeData, width);
			treeBB = GetBounds(linePoints);
			double boundRelation = treeBB.width / treeBB.height;
			if (targetRelation > boundRelation)
			{
				return linePoints;
			}
			double bestWidth = width;
			double bestRelation = boundRelation;
			// Example: with a target of 1, a narrow ratio of 0.5 has an error of 0.5 and a wide
			// ratio of 4 has an error of 3, so the bisection starts with 50 as its best width.
			if (System.Math.Abs(stdRelation / targetRelation - 1.0) < System.Math.Abs(bestRelation / targetRelation - 1.0))
			{
				bestWidth = linewidth;
				bestRelation = stdRelation;
			}
			for (int i = 0; i < 20; i++)
			{
				// Midpoint of the current interval. A too wide result shrinks the upper end,
				// otherwise the lower end grows. The loop stops after 20 steps or once the
				// interval is under 10.
				double registeredWidth = width * 0.5 + linewidth * 0.5;
				linePoints = ComputeBlocks(events, edgeMapping, nodeData, registeredWidth);
				treeBB = GetBounds(linePoints);
				double registeredRelation = treeBB.width / treeBB.height;
				if (System.Math.Abs(registeredRelation / targetRelation - 1.0) < System.Math.Abs(bestRelation / targetRelation - 1.0))
				{
					bestWidth = registeredWidth;
					bestRelation = registeredRelation;
				}
				if (registeredRelation > targetRelation)
				{
					width = registeredWidth;
				}
				else
				{
					linewidth = registeredWidth;
				}
				if (width - linewidth < 10.0)
				{
					break;
				}
			}
			// Each trial overwrites the blocks in nodeData and in the edge events, so the best
			// width is computed once more to leave them consistent with the returned array.
			return ComputeBlocks(events, edgeMapping, nodeData, bestWidth);
		}

		/// <summary>
		/// Compute the bounding box of the node bounds and line Bounds of given line points.
		/// </summary>
		/// <param name="linePoints">an array containing LinePoints</param>
		/// <returns>the bounding box of the given LinePoint array</returns>
		private zaldaNia.jalsaTro.Util.Geom.RectangleBase.Double GetBounds(ColumnBlock[] linePoints)
		{
			// Offsets are needed to place the blocks; they are reset to zero at the end so that
			// this trial does not leak into the final ComputeOffsets pass.
			ComputeOffsets(linePoints);
			// A negative width and height mark the rectangle as not yet holding anything.
			zaldaNia.jalsaTro.Util.Geom.RectangleBase.Double result = new zaldaNia.jalsaTro.Util.Geom.RectangleBase.Double(0d, 0d, -1d, -1d);
			for (int i = 0; i < linePoints.Length; i++)
			{
				ColumnBlock current = linePoints[i];
				zaldaNia.jalsaTro.Util.Geom.RectangleBase.Double currentLine = (zaldaNia.jalsaTro.Util.Geom.RectangleBase.Double)current.bounds.Clone();
				currentLine.x += current.offsetX;
				currentLine.y += current.offsetY;

				/*
				Add space in each direction where edges run
				*/
				if (current.contents != null && current.contents.Count > 0)
				{
					// Room for the block's own channel: edgeSpacing per edge plus spacing. Odd
					// blocks in mirror mode have their channel on the left, so x moves left by the
					// same amount.
					double extra = edgeSpacing * current.contents.Count + spacing;
					if (mirror && (i & 1) == 1)
					{
						currentLine.x -= extra;
					}
					currentLine.width += extra;
				}

				// Without mirroring, the channel of the previous block is also counted for this
				// block, on its left when i is even.
				if (i > 0 && !mirror)
				{
					ColumnBlock previous = linePoints[i - 1];
					if (previous.contents != null && previous.contents.Count > 0)
					{
						double extra = edgeSpacing * previous.contents.Count + spacing;
						if ((i & 1) == 0)
						{
							currentLine.x -= extra;
						}
						currentLine.width += extra;
					}
				}
				AngleConverter.nrnoipdae(result, currentLine, result);
			}
			// Clears the offsets that the ComputeOffsets call above set.
			for (int i = 0; i < linePoints.Length; i++)
			{
				ColumnBlock current = linePoints[i];
				current.offsetX = current.offsetY = 0d;
			}
			return result;
		}

		/// <summary>
		/// Adds one begin event at each node's left x and one end event at its right x. The list is
		/// unsorted; the caller sorts it.
		/// </summary>
		private DoublyLinkedList CreateNodeEvents(LayoutGraph graph, EdgeEvent[][] edgeMapping)
		{
			DoublyLinkedList events = new DoublyLinkedList();
			INodeCursor nodes = graph.oqjttplshogij();
			do
			{
				if (!nodes.Ok)
				{
					break;
				}
				Node node = nodes.Node;
				INodeLayout bounds = graph.crtmisllq(node);
				events.Add(new NodeEvent(node, bounds.X, true));
				events.Add(new NodeEvent(node, bounds.X + bounds.Width, false));
				nodes.Next();
			}
			while (true);
			return events;
		}

		private void AddEdgeEvents(LayoutGraph graph, EdgeEvent[][] edgeMapping, DoublyLinkedList events)
		{
			catmolopqhi eCur = graph.ogaojdoselrcr();
			do
			{
				if (!eCur.Ok)
				{
					break;
				}
				Edge e = eCur.Edge;

				// Slot 0 holds the start point, slots 1..n hold the n bends, and the last slot
				// holds the end point. The bend and end events carry index i, so an event's slot
				// is its index + 1.
				EdgeEvent[] linePoints = edgeMapping[e.Index] = new EdgeEvent[graph.crtmisllq(e).jmeqbdrsic() + 2];
				events.Add(
					linePoints[0] =
					new EdgeEvent(e, graph.oseimpqprtkiionla(e), 0, EdgeEvent.Start));

				DoublyLinkedList bends = graph.atltmpskekko(e);
				int i = 0;
				LinkedNode bendsCell = bends.FirstCell;
				do
				{
					if (bendsCell == null)
					{
						break;
					}
					Point2D bend = (Point2D)bendsCell.Info;
					events.Add(
						linePoints[i + 1] = new EdgeEvent(e, bend, i, EdgeEvent.Bend));
					bendsCell = bendsCell.Previous();
					++i;
				}
				while (true);
				// After the loop, i equals the number of bends, so the end event lands in the last
				// slot.
				events.Add(
					linePoints[i + 1] = new EdgeEvent(e, graph.qhnipfhnthllolqhk(e), i, EdgeEvent.End));
				eCur.Next();
			}
			while (true);
		}

		/// <summary>
		/// Moves each node by its block's offset. Block 0 is skipped, since its offsets stay zero.
		/// </summary>
		private void MoveNodes(ColumnBlock[] linePoints, LayoutGraph graph)
		{
			for (int i = 1; i < linePoints.Length; i++)
			{
				ColumnBlock linePoint = linePoints[i];
				// Mirrored block: the node is reflected inside the block's x and y range. Example:
				// block x 0..100, node at 10..30, offsetX 0 gives desiredX = 0 + (100 - 30) = 70,
				// so the node now spans 70..90.
				if ((i & 1) != 0 && mirror)
				{
					for (LinkedNode outEdgeCell = linePoint.nodeEvents.FirstCell; outEdgeCell != null; outEdgeCell = outEdgeCell.Previous())
					{
						Node node = (Node)outEdgeCell.Info;
						INodeLayout bounds = graph.crtmisllq(node);
						double desiredX = linePoint.bounds.x + linePoint.offsetX + (linePoint.bounds.MaxX - (bounds.X + bounds.Width));
						bounds.SetLocation(desiredX, linePoint.offsetY + linePoint.bounds.y + (linePoint.bounds.y + linePoint.bounds.height) - (bounds.Y + bounds.Height));
						// Each in-edge and out-edge point read for the node is written back with
						// both coordinates negated, to match the reflected node.
						for (Edge inEdge = node.FirstInEdge; inEdge != null; inEdge = inEdge.NextInEdge)
						{
							Point2D old = graph.epjibqnlbckasebad(inEdge);
							graph.ioocpoajnajjenodk(inEdge, new Point2D(-old.XValue, -old.YValue));
						}
						for (Edge outEdge = node.FirstOutEdge; outEdge != null; outEdge = outEdge.NextOutEdge)
						{
							Point2D old = graph.jknnoctjpkidnkded(outEdge);
							graph.dmhpmanalrdkairqs(outEdge, new Point2D(-old.XValue, -old.YValue));
						}
					}
				}
				else
				{
					// Not mirrored: a plain translation by the block offset.
					double currentX = linePoint.offsetX;
					double currentY = linePoint.offsetY;
					for (LinkedNode inEdgeCell = linePoint.nodeEvents.FirstCell; inEdgeCell != null; inEdgeCell = inEdgeCell.Previous())
					{
						Node node = (Node)inEdgeCell.Info;
						INodeLayout bounds = graph.crtmisllq(node);
						bounds.SetLocation(bounds.X + currentX, bounds.Y + currentY);
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds each edge's bend list in the final coordinates: each original bend is
		/// translated (or reflected for odd blocks in mirror mode), and connector bends are added
		/// wherever consecutive points lie in different blocks.
		/// </summary>
		private void RouteEdges(LayoutGraph graph, EdgeEvent[][] edgeMapping, ColumnBlock[] linePoints, ColumnBlock[] nodemapping)
		{
			for (catmolopqhi ec2 = graph.ogaojdoselrcr(); ec2.Ok; ec2.Next())
			{
				Edge edge = ec2.Edge;
				// curLine starts at 1 because slot 0 of linePointInfos is the start event and
				// bends occupy slots 1..n.
				int curLine = 1;
				DoublyLinkedList bends = graph.atltmpskekko(edge);
				DoublyLinkedList newBends = new DoublyLinkedList();
				EdgeEvent[] linePointInfos = edgeMapping[edge.Index];
				ColumnBlock before = linePointInfos[0].block;
				Point2D last = graph.oseimpqprtkiionla(edge);
				for (LinkedNode b = bends.FirstCell; b != null; b = b.Previous())
				{
					Point2D bend = (Point2D)b.Info;

					EdgeEvent linePointInfo = linePointInfos[curLine];
					ColumnBlock after = linePointInfo.block;
					// Adds the detour before the bend itself, since the bend lies in block after.
					AddConnectorBends(after, before, linePoints, last, bend, newBends, linePointInfo.segmentCount);
					last = bend;
					before = after;
					if (mirror && (after.index & 1) != 0)
					{
						double currentLX = after.offsetY + after.bounds.y + (after.bounds.y + after.bounds.height - bend.YValue);
						double currentRX = after.bounds.x + after.offsetX + (after.bounds.MaxX - bend.XValue);
						newBends.Add(new Point2D(currentRX, currentLX));
					}
					else
					{
						newBends.Add(new Point2D(bend.XValue + after.offsetX, bend.YValue + after.offsetY));
					}
					++curLine;
				}
				Point2D end = graph.qhnipfhnthllolqhk(edge);
				EdgeEvent helper = linePointInfos[linePointInfos.Length - 1];
				// The end point itself is not added as a bend, but a detour is still needed when
				// the last bend lies in another block than the target's end event.
				if (helper.block != before)
				{
					AddConnectorBends(helper.block, before, linePoints, last, end, newBends, helper.segmentCount);
				}
				// The new list replaces all the old bends through ddgfpnigc.
				graph.ddgfpnigc(edge, newBends);
			}
		}

		/// <summary>
		/// Sets the offsets that stack each block under the previous one, aligning left edges, and
		/// then shifts x to make room for edge channels. Offsets build on the previous block's
		/// offsets, so the blocks must be walked in index order.
		/// </summary>
		private void ComputeOffsets(ColumnBlock[] linePoints)
		{
			for (int i = 1; i < linePoints.Length; i++)
			{
				ColumnBlock previousLinePoint = linePoints[i - 1];
				ColumnBlock lp = linePoints[i];
				// index is refreshed here, so later index comparisons match the array position.
				lp.index = i;
				// A block that never received content keeps its negative width, and its offsets
				// are left as they are.
				if (lp.bounds.width < 0d)
				{
					continue;
				}
				// Moves lp so its left edge meets the previous block's placed left edge.
				double registeredX = previousLinePoint.bounds.x + previousLinePoint.offsetX - lp.bounds.x;
				double registeredY;
				if (mirror)
				{
					registeredY = previousLinePoint.bounds.MaxY + previousLinePoint.offsetY - lp.bounds.y + spacing;
				}
				else
				{
					int edgeCount = previousLinePoint.contents.Count;
					if (edgeCount > 0)
					{
						// Leaves room below the previous block for its channel. Example: MaxY 200,
						// 3 edges, edgeSpacing 5, spacing 10, lp.bounds.y 0 gives 200 + 15 - 5 +
						// 20 = 230.
						registeredY = previousLinePoint.offsetY + previousLinePoint.bounds.MaxY - lp.bounds.y + edgeCount * edgeSpacing - edgeSpacing + spacing * 2d;
					}
					else
					{
						registeredY = previousLinePoint.offsetY + previousLinePoint.bounds.MaxY - lp.bounds.y + spacing;
					}
				}
				lp.offsetX = registeredX;
				lp.offsetY = registeredY;
			}

			if (mirror)
			{
				for (int i = 1; i < linePoints.Length; i++)
				{
					// In mirror mode, blocks are paired: odd block i uses its own channel, and
					// even block i uses that of block i - 1, so blocks 1 and 2 share block 1's
					// channel.
					ColumnBlock source = linePoints[(i & 1) == 1 ? i : i - 1];
					ColumnBlock lp = linePoints[i];
					if (source.contents != null && source.contents.Count > 0)
					{
						lp.offsetX += source.contents.Count * edgeSpacing - edgeSpacing + spacing;
					}
				}
			}
			else
			{
				// Without mirroring, every block shifts right by the channel width of the block
				// before it, e.g. 3 edges, edgeSpacing 5, spacing 10 give 20.
				for (int i = 1; i < linePoints.Length; i++)
				{
					ColumnBlock previousLinePoint = linePoints[i - 1];
					ColumnBlock lp = linePoints[i];
					if (previousLinePoint.contents.Count > 0)
					{
						lp.offsetX += previousLinePoint.contents.Count * edgeSpacing - edgeSpacing + spacing;
					}
				}
			}
		}

		/// <summary>
		/// Ranks the crossings on each block's right boundary by y and makes each block's bounds
		/// cover the y span of its own crossings and of its left neighbour's crossings.
		/// </summary>
		private void ComputeSegmentBounds(ColumnBlock[] linePoints)
		{
			for (int i = 0; i < linePoints.Length; i++)
			{
				ColumnBlock lp = linePoints[i];
				// Sorting by coordinate lets equal y values sit next to each other for the ranking
				// below.
				lp.segments.Sort(new CoordinateComparer());

				int edgeBendLineCount = -1;
				double maxY = double.MinValue;
				double minY = double.MaxValue;
				double lastY = double.MaxValue;

				for (LinkedNode yCell = lp.segments.FirstCell; yCell != null; yCell = yCell.Previous())
				{
					EdgeEvent er = (EdgeEvent)yCell.Info;
					// Equal y values share a rank. Example: coordinates 5, 5, 9 give segmentCount
					// 0, 0, 1. AddConnectorBends uses the rank to pick a lane.
					if (lastY != er.coordinate)
					{
						edgeBendLineCount++;
						lastY = er.coordinate;
					}
					er.segmentCount = edgeBendLineCount;

					maxY = System.Math.Max(maxY, er.coordinate);
					minY = System.Math.Min(minY, er.coordinate);
				}

				// With no crossings, minY and maxY still hold their sentinel values, so no bounds
				// may be changed.
				if (lp.segments.Count <= 0)
				{
					continue;
				}

				// Zero-width rectangles at the left boundary (the previous block's position) and
				// the right boundary, spanning the crossing y range, go into lp.bounds.
				if (i > 0)
				{
					AngleConverter.nrnoipdae(lp.bounds, new zaldaNia.jalsaTro.Util.Geom.RectangleBase.Double(linePoints[i - 1].position, minY, 0d, maxY - minY), lp.bounds);
					AngleConverter.nrnoipdae(lp.bounds, new zaldaNia.jalsaTro.Util.Geom.RectangleBase.Double(lp.position, minY, 0d, maxY - minY), lp.bounds);
				}
				else
				{
					AngleConverter.nrnoipdae(lp.bounds, new zaldaNia.jalsaTro.Util.Geom.RectangleBase.Double(lp.position, minY, 0d, maxY - minY), lp.bounds);
				}

				// The next block also takes in this span at its left boundary, lp.position.
				if (i < linePoints.Length - 1)
				{
					AngleConverter.nrnoipdae(linePoints[i + 1].bounds, new zaldaNia.jalsaTro.Util.Geom.RectangleBase.Double(lp.position, minY, 0d, maxY - minY), linePoints[i + 1].bounds);
				}
			}
		}

		/// <summary>
		/// For each pair of consecutive events of an edge in different blocks, the pair is recorded
		/// as a crossing of the lower-indexed block's right boundary, with the y at that boundary
		/// stored in the later event's coordinate.
		/// </summary>
		private void AssignSegments(LayoutGraph graph, EdgeEvent[][] edgeMapping)
		{
			for (catmolopqhi eCur = graph.ogaojdoselrcr(); eCur.Ok; eCur.Next())
			{
				Edge e = eCur.Edge;
				EdgeEvent[] linePointInfos = edgeMapping[e.Index];
				EdgeEvent first = linePointInfos[0];
				for (int l = 1; l < linePointInfos.Length; ++l)
				{
					EdgeEvent element = linePointInfos[l];
					// InsertBlockCrossings has already run, so pointOrder is only -1, 0 or 1 here.
					int pointOrder = element.block.index - first.block.index;
					if (pointOrder != 0)
					{
						ColumnBlock crossed;
						if (pointOrder > 0)
						{
							crossed = first.block;
						}
						else
						{
							crossed = element.block;
						}
						// The crossing y at the crossed block's position (its right boundary x),
						// found by linear interpolation between the two points.
						element.coordinate = Interpolate(element.point, first.point, crossed);
						crossed.segments.Add(element);
					}
					first = element;
				}
			}
		}

		/// <summary>
		/// Wherever two consecutive events of an edge are more than one block apart, inserts a bend
		/// at each skipped boundary, both in the edge's event array and in the graph's bend list,
		/// so every later step sees only neighbour-to-neighbour hops.
		/// </summary>
		private void InsertBlockCrossings(LayoutGraph graph, EdgeEvent[][] edgeMapping, ColumnBlock[] linePoints)
		{
			for (catmolopqhi eCur = graph.ogaojdoselrcr(); eCur.Ok; eCur.Next())
			{
				Edge e = eCur.Edge;
				EdgeEvent[] linePointInfos = edgeMapping[e.Index];
				EdgeEvent before = linePointInfos[0];
				for (int l = 1; l < linePointInfos.Length; ++l)
				{
					EdgeEvent element = linePointInfos[l];
					int diff = element.block.index - before.block.index;
					// Example: before in block 1, element in block 4. A bend goes at block 1's
					// position, assigned to block 2, then one at block 2's position, assigned to
					// block 3, and the loop stops once diff is 1.
					while (diff > 1 || diff < -1)
					{
						ColumnBlock reference;
						ColumnBlock target;
						if (diff > 0)
						{
							reference = before.block;
							target = linePoints[before.block.index + 1];
						}
						else
						{
							// Going back, the boundary is the right edge of the block just before
							// before.block, and the new bend belongs to that block.
							reference = linePoints[before.block.index - 1];
							target = reference;
						}
						double crossingY = Interpolate(element.point, before.point, reference);
						Point2D crossing = new Point2D(reference.position, crossingY);
						zaldaNia.jalsaTro.Util.IList infos = new ObjectList((zaldaNia.jalsaTro.Util.ICollection)ArrayHelper.a(linePointInfos));
						// The new event becomes before, so the next pass interpolates from the
						// crossing point instead of the original one.
						EdgeEvent inserted = before = new EdgeEvent(e, crossing, l, EdgeEvent.Bend);
						inserted.block = target;
						infos.Add(l, inserted);
						DoublyLinkedList points = graph.atltmpskekko(e);
						// The graph's bend list has no start point, so event slot l corresponds to
						// bend l - 1.
						points.Add(l - 1, crossing);
						graph.ddgfpnigc(e, points);
						// The events after the insertion move up one slot, and their index is
						// renumbered to match.
						for (int k = l + 1; k < infos.Count; k++)
						{
							((EdgeEvent)infos.Get(k)).index = k;
						}
						linePointInfos = (EdgeEvent[])((zaldaNia.jalsaTro.Util.ICollection)infos).ToArray(new EdgeEvent[infos.Count]);
						edgeMapping[e.Index] = linePointInfos;
						// l is advanced so it points at element again in the rebuilt array.
						l++;
						if (diff > 0)
						{
							diff--;
						}
						else
						{
							diff++;
						}
					}
					before = linePointInfos[l];
				}
			}
		}

		/// <summary>
		/// Overrides the block that the sweep gave to each edge's first and last event with the
		/// block of the source and target node, so the edge ends stay with their nodes.
		/// </summary>
		private void AssignEndBlocks(LayoutGraph graph, ColumnBlock[] nodemapping, EdgeEvent[][] edgeMapping)
		{
			for (INodeCursor nodes = graph.oqjttplshogij(); nodes.Ok; nodes.Next())
			{
				Node node = nodes.Node;
				ColumnBlock nodeInfo = nodemapping[node.Index];
				for (Edge inEdge = node.FirstInEdge; inEdge != null; inEdge = inEdge.NextInEdge)
				{
					EdgeEvent[] inEvents = edgeMapping[inEdge.Index];
					inEvents[inEvents.Length - 1].block = nodeInfo;
				}
				for (Edge outEdge = node.FirstOutEdge; outEdge != null; outEdge = outEdge.NextOutEdge)
				{
					edgeMapping[outEdge.Index][0].block = nodeInfo;
				}
			}
		}

		/// <summary>
		/// Sweeps the sorted events, starting a new block whenever the next event would not fit
		/// within targetWidth of the current block's start, and assigns every node and edge event
		/// to the block open when it is processed. Returns the blocks in order.
		/// </summary>
		private ColumnBlock[] ComputeBlocks(DoublyLinkedList events, EdgeEvent[][] edgeMapping, ColumnBlock[] nodemapping, double targetWidth)
		{
			ObjectList lines = new ObjectList();
			DoublyLinkedList circles = new DoublyLinkedList();
			DoublyLinkedList activeEdgeEvents = new DoublyLinkedList();
			double lastX = double.MinValue;
			double startx = ((SweepEvent)events.First).position;
			double up = 0d;
			// The open block's position is a placeholder until it is closed; position ends up as
			// the block's right boundary x.
			ColumnBlock currentLine = new ColumnBlock(double.MaxValue);
			lines.Add(currentLine);
			// maxRight is the farthest right bound seen so far, so no cut falls while a node, edge
			// end or node group still extends past the sweep.
			double maxRight = startx;

			for (LinkedNode eventCell = events.FirstCell; eventCell != null; eventCell = eventCell.Previous())
			{
				SweepEvent ev = (SweepEvent)eventCell.Info;
				if (lastX < ev.position && ev.position > maxRight)
				{
					int activeCount = activeEdgeEvents.Count;
					// Channel width for the edges still open at the cut, e.g. 3 edges, edgeSpacing
					// 5, spacing 10 give 20.
					double need = activeCount > 0 ? activeCount * edgeSpacing - edgeSpacing + spacing : 0d;
					// The previous channel (up) and this one are taken off the width, but a block
					// always gets at least 100.
					double available = System.Math.Max(targetWidth - up - need, 100d);
					// Example: targetWidth 500, no open edges, startx 0, event at 620. The block
					// closes at 500, startx becomes 500, and 620 < 1000 ends the loop.
					while (ev.position >= startx + available)
					{
						DoublyLinkedList contents = activeEdgeEvents;
						// The old list goes to the closing block as its contents, and the new
						// block continues with a copy of the same open edges.
						activeEdgeEvents = new DoublyLinkedList((zaldaNia.jalsaTro.Util.ICollection)activeEdgeEvents);
						lastX = System.Math.Max(lastX, startx + available);
						// The channel of the block just closed also reduces the next block's room.
						up = need;
						startx = lastX;
						available = System.Math.Max(targetWidth - up - need, 100d);
						available = System.Math.Max(available, startx - ev.GetRightBound() + 1d);
						currentLine.contents = contents;
						currentLine.position = lastX;
						currentLine = CreateNextBlock(currentLine, lines, activeEdgeEvents, lastX);
					}
					// An event that starts inside the block but reaches past its room forces a cut
					// right at the event's x; in the example, an event at 620 whose right bound is
					// 1020 (> 1000) cuts at 620.
					if (ev.position > startx && ev.GetRightBound() > startx + available)
					{
						DoublyLinkedList contents = activeEdgeEvents;
						activeEdgeEvents = new DoublyLinkedList((zaldaNia.jalsaTro.Util.ICollection)activeEdgeEvents);
						lastX = ev.position;
						up = need;
						startx = lastX;
						// A block that holds nothing yet, with a negative height, is not closed,
						// so no empty block is emitted.
						if (currentLine.bounds.height >= 0d)
						{
							currentLine.contents = contents;
							currentLine.position = lastX;
							currentLine = CreateNextBlock(currentLine, lines, activeEdgeEvents, lastX);
						}
					}
				}
				maxRight = System.Math.Max(maxRight, ev.GetRightBound());
				lastX = ev.position;
				ev.ProcessSweep(circles, activeEdgeEvents, currentLine, edgeMapping, nodemapping);
			}
			// The last block ends at the last event's x.
			currentLine.position = lastX;
			ColumnBlock[] linePoints = (ColumnBlock[])lines.ToArray(new ColumnBlock[lines.get_Count()]);
			return linePoints;
		}

		/// <summary>
		/// Closes the current block and opens the next at the given position. If edges cross the
		/// cut, both blocks' bounds are made to cover the y range where those edges cross it.
		/// </summary>
		private ColumnBlock CreateNextBlock(ColumnBlock currentLine, ObjectList lines, DoublyLinkedList activeEdgeEvents, double position)
		{
			ColumnBlock line = currentLine;
			currentLine = new ColumnBlock(double.MaxValue);
			// index is the new block's position in lines, since it is read before the add.
			currentLine.index = lines.get_Count();
			lines.Add(currentLine);

			if (activeEdgeEvents.Count > 0)
			{
				double minY = double.MaxValue;
				double maxY = double.MinValue;
				for (LinkedNode eCell = activeEdgeEvents.FirstCell; eCell != null; eCell = eCell.Previous())
				{
					EdgeEvent er = (EdgeEvent)eCell.Info;
					Edge edge = er.edge;
					LayoutGraph graph = (LayoutGraph)edge.Graph;
					DoublyLinkedList points = graph.dadrkhndnfj(edge);
					Point2D start = er.point;
					object stop;
					// A Start event's segment runs to the next listed point (index + 1), while a
					// bend's outgoing Start event carries index + 1 already.
					if (er.kind == EdgeEvent.Start)
					{
						stop = points.Get(er.index + 1);
					}
					else
					{
						stop = points.Get(er.index);
					}
					Point2D end = (Point2D)stop;
					// y where this open edge segment crosses the closed block's boundary at
					// line.position.
					double nm = Interpolate(start, end, line);
					minY = System.Math.Min(minY, nm);
					maxY = System.Math.Max(maxY, nm);
				}
				AngleConverter.nrnoipdae(line.bounds, new zaldaNia.jalsaTro.Util.Geom.RectangleBase.Double(line.position, minY, 1d, maxY - minY), line.bounds);
				currentLine.bounds.SetFrame(position, minY, 1d, maxY - minY);
			}

			return currentLine;
		}

		/// <summary>
		/// Linear interpolation of y at x = linePoint.position on the line through p1 and p2.
		/// Example: p2 (0, 0), p1 (10, 20), position 5 gives 0 + 20 * 5 / 10 = 10.
		/// </summary>
		private double Interpolate(Point2D p1, Point2D p2, ColumnBlock linePoint)
		{
			double result;
			if (p1.XValue != p2.XValue)
			{
				result = p2.YValue + (p1.YValue - p2.YValue) * (linePoint.position - p2.XValue) / (p1.XValue - p2.XValue);
			}
			else
			{
				// A vertical segment has no single y at that x, so the midpoint is used, e.g. (3,
				// 0) and (3, 8) give 4.
				result = (p2.YValue + p1.YValue) * 0.5;
			}
			return result;
		}

		/// <summary>
		/// Adds bends that lead an edge from one block's boundary into the next, for every boundary
		/// between before and after, going around the block sides through the edge channels.
		/// </summary>
		private void AddConnectorBends(ColumnBlock after, ColumnBlock before, ColumnBlock[] linePoints, Point2D lastPoint, Point2D nextPoint, DoublyLinkedList newBends, int count)
		{
			int diff = after.index - before.index;
			if (diff == 0)
			{
				return;
			}
			// The edge's rank among the crossings picks its lane: with 3 crossings and edgeSpacing
			// 5, width is 10, so rank 0 runs at +10 and rank 2 at +0, and lanes of different ranks
			// never coincide.
			double minoffset = count * edgeSpacing;
			if (diff > 0)
			{
				for (int i2 = before.index; i2 < after.index; i2++)
				{
					ColumnBlock current = linePoints[i2];
					// Computed from the current block's crossings, and used together with
					// minoffset to place this edge's lane.
					double width = current.segments.Count * edgeSpacing - edgeSpacing;
					double offset = Interpolate(lastPoint, nextPoint, current);
					ColumnBlock next = linePoints[i2 + 1];
					zaldaNia.jalsaTro.Util.Geom.RectangleBase.Double currentBounds = current.bounds;
					// Unmirrored: six bends run right of the current block, down through the
					// channel below it, left of the next block, and into it at the same y.
					if (!mirror)
					{
						newBends.Add(new Point2D(current.position + current.offsetX, offset + current.offsetY));
						double rightX = currentBounds.MaxX + current.offsetX + spacing;
						newBends.Add(new Point2D(rightX + width - minoffset, offset + current.offsetY));
						double currentY = current.offsetY + currentBounds.MaxY + spacing + width - minoffset;
						newBends.Add(new Point2D(rightX + width - minoffset, currentY));
						newBends.Add(new Point2D(next.bounds.x + next.offsetX - spacing - minoffset, currentY));
						newBends.Add(new Point2D(next.bounds.x + next.offsetX - spacing - minoffset, offset + next.offsetY));
						newBends.Add(new Point2D(current.position + next.offsetX, offset + next.offsetY));
					}
					else if ((after.index & 1) == 1)
					{
						// Entering a mirrored odd block: the edge goes out right, past the wider
						// of the two blocks, and comes in at the reflected y and x of the next
						// block.
						newBends.Add(new Point2D(current.position + current.offsetX, offset + current.offsetY));
						double newY = System.Math.Max(current.bounds.MaxX + current.offsetX + spacing, next.bounds.MaxX + next.offsetX + spacing);
						newBends.Add(new Point2D(newY + width - minoffset, offset + current.offsetY));
						double currentLX = next.offsetY + next.bounds.y + (next.bounds.y + next.bounds.height - offset);
						newBends.Add(new Point2D(newY + width - minoffset, currentLX));
						newBends.Add(new Point2D(next.offsetX + next.bounds.x + (next.bounds.MaxX - current.position), currentLX));
					}
					else
					{
						// Leaving a mirrored odd block into an even one: the start point is
						// reflected in the current block, and the detour runs left of both blocks.
						double registeredY = currentBounds.y + current.offsetY + (currentBounds.y + currentBounds.height - offset);
						newBends.Add(new Point2D(current.bounds.x + current.offsetX + (currentBounds.MaxX - current.position), registeredY));
						double newX = System.Math.Min(current.bounds.x + current.offsetX - spacing, next.bounds.x + next.offsetX - spacing);
						newBends.Add(new Point2D(newX - minoffset, registeredY));
						double registeredX = offset + next.offsetY;
						newBends.Add(new Point2D(newX - minoffset, registeredX));
						newBends.Add(new Point2D(current.position + next.offsetX, registeredX));
					}
				}
			}
			else
			{
				// Moving backward walks the same boundaries from the higher block down, emitting
				// each detour in reverse order.
				for (int i2 = before.index; i2 > after.index; --i2)
				{
					ColumnBlock next = linePoints[i2];
					ColumnBlock current = linePoints[i2 - 1];
					double width = current.segments.Count * edgeSpacing - edgeSpacing;
					// The arguments are swapped compared with the forward case, but linear
					// interpolation gives the same y either way.
					double offset = Interpolate(nextPoint, lastPoint, current);
					if (!mirror)
					{
						newBends.Add(new Point2D(current.position + next.offsetX, offset + next.offsetY));
						newBends.Add(new Point2D(next.bounds.x + next.offsetX - spacing - minoffset, offset + next.offsetY));
						double currentY = current.offsetY + current.bounds.MaxY + spacing + width - minoffset;
						newBends.Add(new Point2D(next.bounds.x + next.offsetX - spacing - minoffset, currentY));
						newBends.Add(new Point2D(current.bounds.MaxX + current.offsetX + spacing + width - minoffset, currentY));
						newBends.Add(new Point2D(current.bounds.MaxX + current.offsetX + spacing + width - minoffset, offset + current.offsetY));
						newBends.Add(new Point2D(current.position + current.offsetX, offset + current.offsetY));
					}
					else if ((after.index & 1) == 1)
					{
						zaldaNia.jalsaTro.Util.Geom.RectangleBase.Double next2 = current.bounds;
						double currentY = next2.y + current.offsetY + (next2.y + next2.height - offset);
						newBends.Add(new Point2D(current.position + next.offsetX, offset + next.offsetY));
						double newX = System.Math.Min(current.bounds.x + current.offsetX, next.bounds.x + next.offsetX);
						newBends.Add(new Point2D(newX - spacing - minoffset, offset + next.offsetY));
						newBends.Add(new Point2D(newX - spacing - minoffset, currentY));
						newBends.Add(new Point2D(current.offsetX + current.bounds.x + (current.bounds.MaxX - current.position), currentY));
					}
					else
					{
						double registeredY = offset + current.offsetY;
						double startY = next.offsetY + next.bounds.y + (next.bounds.y + next.bounds.height - offset);
						double newY = System.Math.Max(next.bounds.MaxX + next.offsetX, current.bounds.MaxX + current.offsetX);

						newBends.Add(new Point2D(next.offsetX + next.position + next.bounds.MaxX - next.position, startY));
						newBends.Add(new Point2D(newY + spacing + width - minoffset, startY));
						newBends.Add(new Point2D(newY + spacing + width - minoffset, registeredY));
						newBends.Add(new Point2D(current.position + current.offsetX, registeredY));
					}
				}
			}
		}

		/// <summary>
		/// Orders edge events by their crossing y (coordinate) for ComputeSegmentBounds.
		/// </summary>
		private sealed class CoordinateComparer : System.Collections.IComparer
		{
			public int Compare(object o1, object o2)
			{
				EdgeEvent line0 = (EdgeEvent)o1;
				EdgeEvent line1 = (EdgeEvent)o2;
				return SortHelper.Compare(line0.coordinate, line1.coordinate);
			}
		}

		/// <summary>
		/// Orders events by x. Ties are broken by type: block begin events come first, then edge
		/// events, then node events, then block end events.
		/// </summary>
		private class EventComparer : System.Collections.IComparer
		{
			public virtual int Compare(object o1, object o2)
			{
				SweepEvent event1 = (SweepEvent)o1;
				SweepEvent event2 = (SweepEvent)o2;
				// When two events share an x, the first event's type chooses which helper settles
				// the tie.
				int cmp = SortHelper.Compare(event1.position, event2.position);
				if (cmp == 0)
				{
					if (event1 is NodeEvent)
					{
						return CompareNodeEvent((NodeEvent)event1, event2);
					}
					else
					{
						if (event1 is EdgeEvent)
						{
							return CompareEdgeEvent((EdgeEvent)event1, event2);
						}
						else if (event1 is BlockEvent)
						{
							return CompareBlockEvent((BlockEvent)event1, event2);
						}
						else
						{
							throw new System.Exception("unkown event type!");
						}
					}
				}
				return cmp;
			}

			/// <summary>
			/// Ties between edge events go to the higher edge index, then the higher point index,
			/// then the higher kind value, since the arguments are compared in swapped order.
			/// </summary>
			private static int CompareEdgeEvent(EdgeEvent event1, SweepEvent other)
			{
				if (other is EdgeEvent)
				{
					EdgeEvent event2 = (EdgeEvent)other;
					int edgeCmp = SortHelper.Compare(event2.edge.Index, event1.edge.Index);
					if (edgeCmp == 0)
					{
						int pointCmp = SortHelper.Compare(event2.index, event1.index);
						if (pointCmp == 0)
						{
							return SortHelper.Compare((int)event2.kind, (int)event1.kind);
						}
						else
						{
							return pointCmp;
						}
					}
					else
					{
						return edgeCmp;
					}
				}
				else
				{
					// Against a node event, an edge event always sorts first, as CompareNodeEvent
					// returns the matching opposite.
					if (other is BlockEvent)
					{
						if (((BlockEvent)other).isBegin)
						{
							return 1;
						}
						else
						{
							return -1;
						}
					}
					else
					{
						return -1;
					}
				}
			}

			/// <summary>
			/// Node begin events sort before end events at the same x, and among equal kinds the
			/// higher node index comes first.
			/// </summary>
			private static int CompareNodeEvent(NodeEvent event1, SweepEvent other)
			{
				if (other is NodeEvent)
				{
					NodeEvent event2 = (NodeEvent)other;
					if (event2.isBegin != event1.isBegin)
					{
						if (event1.isBegin)
						{
							return -1;
						}
						else
						{
							return 1;
						}
					}
					else
					{
						return SortHelper.Compare(event2.node.Index, event1.node.Index);
					}
				}
				else
				{
					if (other is BlockEvent)
					{
						if (((BlockEvent)other).isBegin)
						{
							return 1;
						}
						else
						{
							return -1;
						}
					}
					else
					{
						return 1;
					}
				}
			}

			/// <summary>
			/// Two block events of the same kind are equal. Otherwise a begin sorts before any
			/// other event and an end sorts after it.
			/// </summary>
			private static int CompareBlockEvent(BlockEvent event1, SweepEvent other)
			{
				if (other is BlockEvent)
				{
					if (((BlockEvent)other).isBegin == event1.isBegin)
					{
						return 0;
					}
				}
				//block started have higher priority
				if (event1.isBegin)
				{
					return -1;
				}
				else
				{
					return 1;
				}
			}
		}

		/// <summary>
		/// An event the sweep in ComputeBlocks processes at x = position. ProcessSweep records it
		/// in the open block, and GetRightBound gives the farthest x it still needs, so a cut never
		/// falls before that x.
		/// </summary>
		private abstract class SweepEvent
		{
			internal double position;

			/// <summary>
			/// Block the event was assigned to. For edge end events, AssignEndBlocks overrides it
			/// with the node's block.
			/// </summary>
			internal ColumnBlock block;

			public abstract double GetRightBound();

			public abstract void ProcessSweep(DoublyLinkedList circles, DoublyLinkedList activeEdgeEvents, ColumnBlock currentLine, EdgeEvent[][] edgeMapping, ColumnBlock[] nodePositions);

			protected SweepEvent(double position)
			{
				this.position = position;
			}

		}

		/// <summary>
		/// One horizontal slice of the layout, with its right boundary, placement offsets, and the
		/// nodes and edge crossings it holds.
		/// </summary>
		private sealed class ColumnBlock
		{
			/// <summary>
			/// Right boundary x once the block is closed; double.MaxValue while it is still open.
			/// </summary>
			internal double position;

			internal double offsetX;

			internal double offsetY;

			internal int index;

			/// <summary>
			/// Holds the Node objects themselves, added when a node's end event falls in this
			/// block.
			/// </summary>
			internal readonly DoublyLinkedList nodeEvents;

			internal readonly DoublyLinkedList edgeEvents;

			internal readonly DoublyLinkedList segments;

			internal readonly zaldaNia.jalsaTro.Util.Geom.RectangleBase.Double bounds;

			/// <summary>
			/// The edge events still open when the block was closed; their count sizes the block's
			/// edge channel.
			/// </summary>
			internal DoublyLinkedList contents;

			public ColumnBlock(double position)
			{
				this.nodeEvents = new DoublyLinkedList();
				this.edgeEvents = new DoublyLinkedList();
				this.segments = new DoublyLinkedList();
				// A negative width and height mean the block has no content yet; ComputeBlocks and
				// ComputeOffsets test for this.
				bounds = new zaldaNia.jalsaTro.Util.Geom.RectangleBase.Double(0d, 0d, -1d, -1d);
				this.position = position;
			}
		}

		/// <summary>
		/// One point of an edge: its start, one of its bends, or its end. In the sweep, pairs of
		/// these events open and close the edge's straight segments.
		/// </summary>
		private class EdgeEvent : SweepEvent
		{
			internal const sbyte Start = 0;

			internal const sbyte Bend = 1;

			internal const sbyte End = 2;

			internal readonly Edge edge;

			internal readonly Point2D point;

			/// <summary>
			/// Start events have index 0, bend i has index i, and the end event has the number of
			/// bends. A segment is matched by equal edge and equal index.
			/// </summary>
			internal int index;

			internal readonly sbyte kind;

			/// <summary>
			/// y where the segment ending at this event crosses a block boundary, set in
			/// AssignSegments.
			/// </summary>
			internal double coordinate;

			/// <summary>
			/// Rank of coordinate among the crossings of the same block boundary, set in
			/// ComputeSegmentBounds.
			/// </summary>
			internal int segmentCount;

			public EdgeEvent(Edge edge, Point2D point, int index, sbyte kind) : base(point.XValue)
			{
				this.edge = edge;
				this.point = point;
				this.index = index;
				this.kind = kind;
			}

			/// <summary>
			/// At the start and end, the right bound includes the node's right edge, so a cut
			/// cannot split an edge end from its node.
			/// </summary>
			public override double GetRightBound()
			{
				if (this.kind == Bend)
				{
					return position;
				}
				else if (this.kind == Start)
				{
					Node start = this.edge.Source;
					LayoutGraph graph = (LayoutGraph)start.Graph;
					INodeLayout bounds = graph.bmkfmoraoiatd(start);
					return System.Math.Max(position, bounds.X + bounds.Width);
				}
				else if (this.kind == End)
				{
					Node target = this.edge.Target;
					LayoutGraph graph = (LayoutGraph)target.Graph;
					INodeLayout bounds = graph.bmkfmoraoiatd(target);
					return System.Math.Max(position, bounds.X + bounds.Width);
				}

				return position;
			}

			/// <summary>
			/// Opens or closes edge segments in the active list; whichever of a segment's two
			/// events comes first opens it, and the second closes it.
			/// </summary>
			public override void ProcessSweep(DoublyLinkedList circles, DoublyLinkedList activeEdgeEvents, ColumnBlock currentLine, EdgeEvent[][] edgeMapping, ColumnBlock[] nodePositions)
			{
				// update internal state
				block = currentLine;

				zaldaNia.jalsaTro.Util.Geom.RectangleBase.Double lineBounds = block.bounds;
				AngleConverter.nrnoipdae(lineBounds, new zaldaNia.jalsaTro.Util.Geom.RectangleBase.Double(point.XValue, point.YValue, 1d, 1d), lineBounds);
				// If an active event with the same edge and index exists, this event closes that
				// segment and is stored in the block. Otherwise the segment opens here.
				if (this.kind == Start || this.kind == End)
				{
					for (LinkedNode ace = activeEdgeEvents.FirstCell; ace != null; ace = ace.Previous())
					{
						EdgeEvent other = (EdgeEvent)ace.Info;
						if (other.edge == this.edge && other.index == this.index)
						{
							activeEdgeEvents.RemoveCell(ace);
							currentLine.edgeEvents.Add(this);
							return;
						}
					}
					activeEdgeEvents.Add(this);
				}
				else if (this.kind == Bend)
				{
					// Keeps the block for this bend's slot in the edge's event array.
					edgeMapping[this.edge.Index][this.index + 1].block = currentLine;
					bool removed = false;
					bool outputed = false;
					for (LinkedNode aCell = activeEdgeEvents.FirstCell; aCell != null; aCell = aCell.Previous())
					{
						EdgeEvent other = (EdgeEvent)aCell.Info;
						if (other.edge != this.edge)
						{
							continue;
						}
						if (other.index == this.index)
						{
							activeEdgeEvents.RemoveCell(aCell);
							currentLine.edgeEvents.Add(this);
							removed = true;
							if (outputed)
							{
								break;
							}
						}
						// The outgoing segment (index + 1) was already opened from its far end, so
						// it closes here.
						if (other.index == this.index + 1)
						{
							activeEdgeEvents.RemoveCell(aCell);
							currentLine.edgeEvents.Add(other);
							outputed = true;
							if (removed)
							{
								break;
							}
						}
					}
					if (!removed)
					{
						activeEdgeEvents.Add(this);
					}
					// The outgoing segment was not yet open, so a Start-kind event with index + 1
					// opens it at this bend, ready for the next bend or the end event to match.
					if (!outputed)
					{
						activeEdgeEvents.Add(new EdgeEvent(this.edge, point, this.index + 1, Start));
					}
				}
			}

			public override string ToString()
			{
				return "EdgeEvent{edge=" + this.edge + ", point=" + this.point + ", index=" + this.index + ", type=" + this.kind + ", x=" + position + '}';
			}
		}

		/// <summary>
		/// Marks the start or end of a run of overlapping nodes. It takes part only through its
		/// position and right bound; processing it changes nothing.
		/// </summary>
		private class BlockEvent : SweepEvent
		{
			internal bool isBegin;

			/// <summary>
			/// For a begin event, the right x of the whole node group, set in PerformLayout; for an
			/// end event, its own position.
			/// </summary>
			internal double extent;

			protected internal BlockEvent(double position, bool isBegin) : base(position)
			{
				this.isBegin = isBegin;
				this.extent = position;
			}

			public override double GetRightBound()
			{
				return this.extent;
			}

			public override void ProcessSweep(DoublyLinkedList circles, DoublyLinkedList activeEdgeEvents, ColumnBlock currentLine, EdgeEvent[][] edgeMapping, ColumnBlock[] nodePositions)
			{
			}

			public override string ToString()
			{
				return "BlockEvent{x = " + position + ", begin=" + this.isBegin + ", extent=" + this.extent + '}';
			}
		}

		/// <summary>
		/// The left (begin) or right (end) x of one node.
		/// </summary>
		private class NodeEvent : SweepEvent
		{
			internal readonly Node node;

			internal bool isBegin;

			public NodeEvent(Node node, double position, bool isBegin) : base(position)
			{
				this.node = node;
				this.isBegin = isBegin;
			}

			/// <summary>
			/// A begin event reports the node's right edge, so a cut cannot land inside the node.
			/// </summary>
			public override double GetRightBound()
			{
				if (this.isBegin)
				{
					LayoutGraph graph = (LayoutGraph)this.node.Graph;
					return graph.bmkfmoraoiatd(this.node).Width + position;
				}
				else
				{
					return position;
				}
			}

			public override string ToString()
			{
				return "NodeEvent{node=" + this.node + ", begin=" + this.isBegin + ", x=" + position + '}';
			}

			/// <summary>
			/// The first of a node's two events puts the node in circles. The second removes it,
			/// adds it to the block, and passes the node's rectangle into the block's bounds.
			/// </summary>
			public override void ProcessSweep(DoublyLinkedList circles, DoublyLinkedList activeEdgeEvents, ColumnBlock currentLine, EdgeEvent[][] edgeMapping, ColumnBlock[] nodePositions)
			{
				nodePositions[this.node.Index] = currentLine;
				block = currentLine;
				LinkedNode cell = circles.FirstCell;
				while (cell != null)
				{
					Node other = (Node)cell.Info;
					if (other == this.node)
					{
						circles.RemoveCell(cell);
						currentLine.nodeEvents.Add(other);
						block = currentLine;
						INodeLayout bounds = ((LayoutGraph)other.Graph).crtmisllq(other);
						AngleConverter.nrnoipdae(currentLine.bounds, new zaldaNia.jalsaTro.Util.Geom.RectangleBase.Double(bounds.X, bounds.Y, bounds.Width, bounds.Height), currentLine.bounds);
						return;
					}
					cell = cell.Previous();
				}
				// No earlier event of this node was pending, so this one is the first of the pair.
				circles.Add(this.node);
			}
		}
	}
}
