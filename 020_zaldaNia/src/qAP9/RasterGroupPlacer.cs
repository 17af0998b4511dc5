/*
 * Moves a group of nodes, with the edges and edge labels among them, by whole grid cells until it
 * no longer shares raster cells with the other relevant nodes, edges and labels of the graph.
 * PlaceGroup builds one ElementGroup for the group and one for the obstacles. CreateRaster turns
 * each into a GridRaster, and GridRaster's searches move the group raster outward in rings of
 * growing radius until TryOffset accepts a move; that move in cells, times gridSize, is applied to
 * the real elements. When the component supplies guide lines, FindPositionNearLines first tries
 * only cells on those lines and their crossings, and SnapToLines then aligns the group with them;
 * otherwise, or after a miss, FindFreePosition searches freely. graph, startTime, abortHandler and
 * a temporarily swapped gridSize are instance state per call, and HasTimeLeft limits every search
 * loop.
 */
using System.Collections.Generic;

namespace qAP9
{
	/// <summary>
	/// Moves a group of graph elements to a nearby free position on a raster so that it does not
	/// overlap other elements, optionally snapping the group to guide lines.
	/// </summary>
	internal class RasterGroupPlacer
	{
		/// <summary>
		/// Layout graph of the running PlaceGroup call. GraphElement reads bounds and writes node
		/// locations and edge paths through this field, so it must be set before any ElementGroup
		/// is built.
		/// </summary>
		private LqyC graph;
		/// <summary>
		/// Created in PlaceGroup only when klQi.LlQM accepts the graph, and cleared with TjeK and
		/// set to null at the end of that call. While it is null, IsIgnored treats no node as
		/// ignored.
		/// </summary>
		private klQi ignoredNodes;
		private bool ignoreNodes;
		private bool ignoreEdges;
		/// <summary>
		/// Set at the start of PlaceGroup from gqw7.d(); HasTimeLeft measures maximumDuration
		/// against it.
		/// </summary>
		private long startTime;
		/// <summary>
		/// Obtained from khli.shl7 on each PlaceGroup call. When its nYq9 returns true, HasTimeLeft
		/// reports false and every search loop ends early.
		/// </summary>
		private khli abortHandler;
		private bool optionalMode;

		// size of a grid cell in real coordinates
		private double gridSize = 10;

		// maximum distance a group may be moved
		private int maximumDistance = int.MaxValue;

		// step between two search radii
		private int searchStep = 10;

		// distance kept around the elements of the group
		private int elementDistance = 15;

		// distance up to which guide lines are considered
		private int snapDistance = 200;

		/// <summary>
		/// Labels are left out of both rasters by default. With all three ignore flags set,
		/// PlaceGroup returns true without moving anything.
		/// </summary>
		private bool ignoreLabels = true;
		/// <summary>
		/// HasTimeLeft compares this budget with the difference between two gqw7.d() readings; the
		/// default is 1000.
		/// </summary>
		private long maximumDuration = 1000;
		private bool snapToLines = true;
		/// <summary>
		/// When set, each search picks its own cell size from the group's area, and the configured
		/// gridSize is written back afterwards. It also turns on keepBest in both searches unless
		/// fVhz is set.
		/// </summary>
		private bool adaptiveGridSize = true;
		/// <summary>
		/// When false, CreateRaster runs FillGaps on every raster it builds, so cells enclosed by
		/// an element's marks count as covered.
		/// </summary>
		private bool allowHoles = true;

		/// <summary>
		/// The floor of the square root of int.MaxValue (46340), passed through gqw7.a. 46340
		/// squared is 2147395600, so a square raster of that many cells per side still has fewer
		/// cells than int.MaxValue. GetMinimumGridSize uses it as the cell budget per side.
		/// </summary>
		private static readonly int MaxCellsPerDimension = gqw7.a(System.Math.Floor(System.Math.Sqrt(int.MaxValue)));

		public virtual bool GetAllowHoles() {
			return allowHoles;
		}

		public virtual void SetAllowHoles(bool value) {
			allowHoles = value;
		}

		public virtual bool GetAdaptiveGridSize() {
			return adaptiveGridSize;
		}

		public virtual void SetAdaptiveGridSize(bool value) {
			adaptiveGridSize = value;
		}

		public virtual bool GetOptionalMode() {
			return optionalMode;
		}

		public virtual void SetOptionalMode(bool value) {
			optionalMode = value;
		}

		public virtual int GetSnapDistance() {
			return snapDistance;
		}

		public virtual void SetSnapDistance(int value) {
			snapDistance = value;
		}

		public virtual bool GetSnapToLines() {
			return snapToLines;
		}

		public virtual void SetSnapToLines(bool value) {
			snapToLines = value;
		}

		public virtual bool GetIgnoreLabels() {
			return ignoreLabels;
		}

		public virtual void SetIgnoreLabels(bool value) {
			ignoreLabels = value;
		}

		public virtual long GetMaximumDuration() {
			return maximumDuration;
		}

		public virtual void SetMaximumDuration(long value) {
			maximumDuration = value;
		}

		public virtual bool GetIgnoreNodes() {
			return ignoreNodes;
		}

		public virtual void SetIgnoreNodes(bool value) {
			ignoreNodes = value;
		}

		public virtual bool GetIgnoreEdges() {
			return ignoreEdges;
		}

		public virtual void SetIgnoreEdges(bool value) {
			ignoreEdges = value;
		}

		public virtual int GetElementDistance() {
			return elementDistance;
		}

		public virtual void SetElementDistance(int value) {
			elementDistance = value;
		}

		public virtual int GetSearchStep() {
			return searchStep;
		}

		public virtual void SetSearchStep(int value) {
			searchStep = value;
		}

		public virtual int GetMaximumDistance() {
			return maximumDistance;
		}

		public virtual void SetMaximumDistance(int value) {
			maximumDistance = value;
		}

		public virtual double GetGridSize() {
			return gridSize;
		}

		public virtual void SetGridSize(double value) {
			gridSize = value;
		}

		/// <summary>
		/// Returns the maximum search radius in grid cells.
		/// </summary>
		private int GetMaxSearchRadius(lVhS context) {
			// The default int.MaxValue means no limit. Otherwise the distance becomes whole cells:
			// maximumDistance 95 with gridSize 10 gives 9.5, floored to 9. The result depends on
			// the current gridSize, so callers ask for it only after the search grid size is set.
			int radius = maximumDistance == int.MaxValue ? int.MaxValue : gqw7.a(System.Math.Floor(maximumDistance / gridSize));
			// A context caps the radius further with its b() value; without a context only
			// maximumDistance applies.
			if (context != null) {
				radius = System.Math.Min(radius, context.b());
			}
			return radius;
		}

		/// <summary>
		/// Returns the largest horizontal plus vertical distance from the center to the given segments.
		/// </summary>
		private static int GetMaxSegmentDistance(qqOh[] segmentLists, int centerX, int centerY) {
			// When both lists report kqOp there is nothing to reach, and int.MaxValue leaves the
			// caller's radius unchanged through its Math.Min.
			if (segmentLists[0].kqOp() && segmentLists[1].kqOp()) {
				return int.MaxValue;
			}
			// Endpoints from both lists count, so a segment that is only in the snap list also
			// widens the bound.
			double maxDx = 0d;
			double maxDy = 0d;
			for (int i = 0; i < segmentLists.Length; i++) {
				for (WVYw cursor = segmentLists[i].Cursor(); cursor.vj5N(); cursor.fj57()) {
					PrioritizedSegment segment = (PrioritizedSegment)cursor.sj55;
					fhpl start = segment.mjxT;
					fhpl end = segment.djx6;
					maxDx = System.Math.Max(maxDx, System.Math.Abs(centerX - start.rhp3));
					maxDx = System.Math.Max(maxDx, System.Math.Abs(centerX - end.rhp3));
					maxDy = System.Math.Max(maxDy, System.Math.Abs(centerY - start.LhpO));
					maxDy = System.Math.Max(maxDy, System.Math.Abs(centerY - end.LhpO));
				}
			}
			// Adds the largest horizontal and the largest vertical endpoint distance. No point of
			// any listed segment lies farther from the centre in straight-line distance, so larger
			// radii cannot meet a segment. For example, centre (0,0) with endpoints (3,4) and
			// (3,-2) gives 3 + 4 = 7 cells.
			return gqw7.a(maxDx + maxDy);
		}

		private bool IsIgnored(rAp6 node) {
			return ignoredNodes != null && ignoredNodes.vYUD(node);
		}

		/// <summary>
		/// Moves the nodes of the component to a position where they do not overlap the other relevant elements.
		/// </summary>
		internal virtual bool PlaceGroup(LqyC layoutGraph, ISet<object> relevantItems, kVHG component, lVhS context, bool force) {
			// With nodes, edges and labels all ignored nothing can collide, so the group stays
			// where it is and counts as placed.
			if (GetIgnoreEdges() && GetIgnoreLabels() && GetIgnoreNodes()) {
				return true;
			}
			// Per-call state is set first because every search below reads startTime, abortHandler
			// and graph.
			startTime = gqw7.d();
			abortHandler = khli.shl7(layoutGraph);
			graph = layoutGraph;
			if (klQi.LlQM(layoutGraph)) {
				ignoredNodes = new klQi(layoutGraph);
			}
			// The group is built from component.d(), passed both as its id and as its node set.
			ElementGroup group = new ElementGroup(this, component.d(), component.d(), false, relevantItems);
			Cqsf otherNodes = new Cqsf();
			// Obstacle nodes are all graph nodes that are in relevantItems and not ignored; the
			// ElementGroup constructor gathers their edges and labels.
			for (gqJh nodes = layoutGraph.Vjbm(); nodes.vj5N(); nodes.fj57()) {
				rAp6 node = nodes.qjnJ;
				if (relevantItems.Contains(node) && !IsIgnored(node)) {
					otherNodes.Add(node);
				}
			}
			ElementGroup others = new ElementGroup(this, otherNodes, otherNodes, true, relevantItems);
			ISortedSet lines = component.m();
			bool placed = false;
			// Guide lines are tried only when the component returns a set and mqf8.b reports false
			// for it. component.h() is passed as horizontalOnly. A null candidate, which
			// FindCandidate also returns for a hit at radius 0, falls back to the free search.
			if (lines != null && !mqf8.b<object>((ICollection<object>)lines)) {
				Candidate candidate = FindPositionNearLines(group, others, context, lines, component.h());
				if (candidate != null) {
					placed = true;
					// The raster search has already moved the group onto the candidate's cell;
					// SnapToLines then shifts it onto the exact real coordinate of the line.
					if (snapToLines) {
						SnapToLines(group, candidate);
					}
				} else {
					placed = FindFreePosition(group, others, context);
				}
			} else {
				placed = FindFreePosition(group, others, context);
			}
			// When the context's GVRh flag is set, a failed placement gets one more free search
			// with NVRA switched off, and NVRA is set back to true afterwards.
			if (!placed && context.GVRh) {
				context.NVRA = false;
				placed = FindFreePosition(group, others, context);
				context.NVRA = true;
			}
			// With force set, the group is pulled into the context's region even when no position
			// was found.
			if (snapToLines && (placed || force)) {
				MoveIntoRegion(group, context);
			}
			// The ignored-node set is released before returning, so the next call starts without
			// this call's set.
			if (ignoredNodes != null) {
				ignoredNodes.TjeK();
				ignoredNodes = null;
			}
			// component.cjdR runs only after a successful placement.
			if (placed) {
				component.cjdR();
			}
			return placed;
		}

		private void SnapToLines(ElementGroup group, Candidate candidate) {
			// The centre is taken once, before any move. For a crossing candidate with one
			// vertical and one horizontal line, the x move and the y move both use this pre-snap
			// centre.
			vAxE bounds = group.GetBounds();
			fhpl center = new fhpl(bounds.BAxN + 0.5 * bounds.EhmX, bounds.cAx7 + 0.5 * bounds.rhmJ);
			if (!candidate.Segments.kqOp()) {
				for (WVYw cursor = candidate.Segments.Cursor(); cursor.vj5N(); cursor.fj57()) {
					AA4F line = ((PrioritizedSegment)cursor.sj55).GetOriginal();
					// GetOriginal holds the line in real coordinates as it was handed to ToGrid. A
					// vertical line fixes x; any other line fixes y, and it is horizontal because
					// ConvertLines throws on anything else.
					if (line.mjxT.X == line.djx6.X) {
						group.Move(line.mjxT.X - center.X, 0d);
					} else {
						group.Move(0d, line.mjxT.Y - center.Y);
					}
				}
			}
		}

		private void MoveIntoRegion(ElementGroup group, lVhS context) {
			// Nothing happens without a context, without a region in WVh4, while NVRA is false, or
			// when fVhz is set.
			if (context == null || context.WVh4 == null || !context.NVRA || context.fVhz) {
				return;
			}
			vAxE region = context.WVh4;
			fhpl regionCenter = new fhpl(region.BAxN + 0.5 * region.EhmX, region.cAx7 + 0.5 * region.rhmJ);
			vAxE bounds = group.GetBounds();
			fhpl boundsCenter = new fhpl(bounds.BAxN + 0.5 * bounds.EhmX, bounds.cAx7 + 0.5 * bounds.rhmJ);
			// When region.SjbO accepts the group's bounds, the group stays where it is.
			if (region.SjbO(bounds)) {
				return;
			}
			// Each axis is handled on its own. A group wider than the region is centred on it;
			// otherwise the side that sticks out is brought back inside. For example, region x
			// from 0 to 100 and group x from -10 to 40 give a move of +10.
			if (region.Width < bounds.Width) {
				group.Move(regionCenter.rhp3 - boundsCenter.rhp3, 0d);
			} else if (region.BAxN > bounds.BAxN) {
				group.Move(region.BAxN - bounds.BAxN, 0d);
			} else if (region.BAxN + region.EhmX < bounds.BAxN + bounds.EhmX) {
				group.Move(region.BAxN + region.EhmX - bounds.BAxN - bounds.EhmX, 0d);
			}
			// The vertical axis follows the same rule using the top and height values.
			if (region.Height < bounds.Height) {
				group.Move(0d, regionCenter.LhpO - boundsCenter.LhpO);
			} else if (region.cAx7 > bounds.cAx7) {
				group.Move(0d, region.cAx7 - bounds.cAx7);
			} else if (region.cAx7 + region.rhmJ < bounds.cAx7 + bounds.rhmJ) {
				group.Move(0d, region.cAx7 + region.rhmJ - bounds.cAx7 - bounds.rhmJ);
			}
		}

		internal bool HasTimeLeft() {
			// abortHandler is checked only when PlaceGroup obtained one.
			if (abortHandler != null && abortHandler.nYq9()) {
				return false;
			}
			// Elapsed time is the current gqw7.d() value minus startTime.
			return gqw7.d() - startTime < maximumDuration;
		}

		/// <summary>
		/// Returns the grid size needed so that the raster stays within the maximum number of cells.
		/// </summary>
		private int GetMinimumGridSize(ElementGroup group, ElementGroup others) {
			double minX = double.MaxValue;
			double minY = double.MaxValue;
			double maxX = double.MinValue;
			double maxY = double.MinValue;
			vAxE otherBounds = others.GetBounds();
			minX = System.Math.Min(minX, otherBounds.BAxN);
			minY = System.Math.Min(minY, otherBounds.cAx7);
			maxX = System.Math.Max(maxX, otherBounds.BAxN + otherBounds.EhmX);
			maxY = System.Math.Max(maxY, otherBounds.cAx7 + otherBounds.rhmJ);
			vAxE groupBounds = group.GetBounds();
			// The extent spans the obstacles' bounds plus one more group width and height.
			double totalWidth = maxX - minX + groupBounds.EhmX;
			double totalHeight = maxY - minY + groupBounds.rhmJ;
			// Write N for MaxCellsPerDimension. cellSize is the larger of totalWidth/N and
			// totalHeight/N, and the result is the floor of 5*cellSize plus the larger ratio,
			// which is six times the larger ratio. For example, totalWidth 10N and totalHeight 2N
			// give ratios 10 and 2, cellSize 10, and floor(max(60, 52)) = 60.
			double cellSize = System.Math.Max(totalWidth / MaxCellsPerDimension, totalHeight / MaxCellsPerDimension);
			return gqw7.a(System.Math.Floor(System.Math.Max(5d * cellSize + totalWidth / MaxCellsPerDimension, 5d * cellSize + totalHeight / MaxCellsPerDimension)));
		}

		private Candidate FindPositionNearLines(ElementGroup group, ElementGroup others, lVhS context, ISortedSet lines, bool horizontalOnly) {
			vAxE bounds = group.GetBounds();
			// gridSize is replaced for this search and restored at each exit when adaptiveGridSize
			// is set. Meanwhile CreateRaster, ConvertLines, GetMaxSearchRadius and
			// CandidateComparer all read the replaced value.
			double oldGridSize = gridSize;
			if (adaptiveGridSize) {
				// Aims for about 150 cells over the group plus elementDistance on each side.
				// Bounds 100 wide and 50 high with elementDistance 15 give 130 * 80 / 150 = 69.3,
				// whose square root 8.33 is rounded up to 9.
				gridSize = gqw7.a(System.Math.Ceiling(System.Math.Sqrt((bounds.Height + 2 * elementDistance) * (bounds.Width + 2 * elementDistance) / 150d)));
			}
			// The minimum from GetMinimumGridSize bounds the raster's cell count and wins over any
			// smaller adaptive or configured value.
			gridSize = System.Math.Max(gridSize, (double)GetMinimumGridSize(group, others));
			if (context != null) {
				// context.a receives the bounds and the final grid size before any raster is
				// built. If its parameterless a() then returns true while fVhz is off, the search
				// gives up at once with no candidate.
				context.a(bounds, gridSize);
				if (!context.fVhz && context.a()) {
					if (adaptiveGridSize) {
						gridSize = oldGridSize;
					}
					return null;
				}
			}
			fhpl center = new fhpl(bounds.BAxN + 0.5 * bounds.EhmX, bounds.cAx7 + 0.5 * bounds.rhmJ);
			// Obstacles for the line search are not filtered by the context's region, unlike the
			// first pass of FindFreePosition.
			qqOh obstacleElements = CollectObstacleElements(null, others);
			GridRaster obstacles = CreateRaster(obstacleElements, 0d);
			qqOh groupElements = CollectGroupElements(group);
			// Group nodes are padded by elementDistance, plus one extra gridSize when snapToLines
			// is set and mqf8.b reports false for the lines.
			double margin = elementDistance + (!mqf8.b<object>((ICollection<object>)lines) && snapToLines ? gridSize : 0d);
			GridRaster raster = CreateRaster(groupElements, margin);
			// The group centre in cell coordinates: with gridSize 9, a centre x of 100 gives cell
			// 11.
			int centerX = gqw7.a(System.Math.Floor(center.rhp3 / gridSize));
			int centerY = gqw7.a(System.Math.Floor(center.LhpO / gridSize));
			// searchStep converted to cells, never below 1: searchStep 10 with gridSize 9 gives
			// ceil(1.11) = 2.
			int step = gqw7.a(System.Math.Max(1d, System.Math.Ceiling(searchStep / gridSize)));
			int maxRadius = GetMaxSearchRadius(context);
			qqOh[] segments = ConvertLines(maxRadius, lines, centerX, centerY);
			// Radii beyond the endpoint bound from GetMaxSegmentDistance are not searched.
			maxRadius = System.Math.Min(maxRadius, GetMaxSegmentDistance(segments, centerX, centerY));
			// Crossings come only from the snap-distance list, so crossings outside the snap
			// square around the centre are never offered.
			qqOh intersections = ComputeIntersections(segments[1]);
			// keepBest makes the search remember the least-overlapping move. It is off while fVhz
			// is set, and otherwise on for rasters under 150 cells or when adaptive grid sizing is
			// on.
			bool keepBest = (context == null || !context.fVhz) && (raster.width * raster.height < 150 || adaptiveGridSize);
			Candidate candidate = raster.FindCandidate(obstacles, centerX, centerY, step, maxRadius, keepBest, context, segments[0], intersections, horizontalOnly);
			if (candidate != null) {
				// The raster's accumulated offset in cells is scaled by the search grid size
				// before gridSize is restored.
				group.Move(raster.GetOffsetX() * gridSize, raster.GetOffsetY() * gridSize);
			}
			if (adaptiveGridSize) {
				gridSize = oldGridSize;
			}
			return candidate;
		}

		/// <summary>
		/// Converts the guide lines to grid coordinates. The first list holds the lines within the search radius,
		/// the second one the lines within the snap distance.
		/// </summary>
		private qqOh[] ConvertLines(int maxRadius, ISortedSet lines, int centerX, int centerY) {
			// result[0] feeds FindOnSegments and GetMaxSegmentDistance; result[1] feeds
			// ComputeIntersections.
			qqOh[] result = new qqOh[2];
			result[0] = new qqOh();
			result[1] = new qqOh();
			int horizontalCount = 0;
			int verticalCount = 0;
			IIterator enumerator = mqf8.c<object>(lines);
			while (enumerator.HasNext()) {
				AA4F line = (AA4F)enumerator.Next();
				bool accepted;
				// Orientation is judged on the real endpoints: equal X means vertical, equal Y
				// means horizontal, and anything else throws.
				if (line.mjxT.X == line.djx6.X) {
					verticalCount++;
					// The counter is raised before the test, so only the first 99 lines of each
					// orientation, in the set's iteration order, are kept.
					accepted = verticalCount < 100;
				} else if (line.mjxT.Y == line.djx6.Y) {
					horizontalCount++;
					accepted = horizontalCount < 100;
				} else {
					throw new System.Exception("found non horizontal/vertical line segment!");
				}
				if (!accepted) {
					continue;
				}
				// Converted with the current gridSize; ToGrid keeps the real line as the original
				// for SnapToLines.
				PrioritizedSegment segment = ToGrid(line, gridSize);
				double minX = System.Math.Min(segment.mjxT.rhp3, segment.djx6.rhp3);
				double maxX = System.Math.Max(segment.mjxT.rhp3, segment.djx6.rhp3);
				double minY = System.Math.Min(segment.mjxT.LhpO, segment.djx6.LhpO);
				double maxY = System.Math.Max(segment.mjxT.LhpO, segment.djx6.LhpO);
				// With an unlimited radius every accepted line can be searched.
				if (maxRadius >= int.MaxValue) {
					result[0].Add(segment);
				} else {
					// A line is out of reach when its cell bounding box lies wholly outside the
					// square reaching maxRadius cells from the centre cell in each direction.
					bool outOfReach = centerX - maxRadius > maxX || centerX + maxRadius < minX || centerY - maxRadius > maxY || centerY + maxRadius < minY;
					if (!outOfReach) {
						result[0].Add(segment);
					}
				}
				// The snap test uses the same kind of square sized by snapDistance in cells, e.g.
				// 200 / 10 = 20 cells each way, independent of maxRadius.
				double snapCells = System.Math.Floor(snapDistance / gridSize);
				bool tooFar = centerX - snapCells > maxX || centerX + snapCells < minX || centerY - snapCells > maxY || centerY + snapCells < minY;
				if (!tooFar) {
					result[1].Add(segment);
				}
			}
			return result;
		}

		private qqOh ComputeIntersections(qqOh segments) {
			// lAu0.MAu6 receives the segments together with the collector, and the collector's
			// list is returned as built.
			IntersectionCollector collector = new IntersectionCollector();
			lAu0.MAu6(segments, collector);
			return collector.GetCandidates();
		}

		private bool FindFreePosition(ElementGroup group, ElementGroup others, lVhS context) {
			// The grid size choice and the early exit follow FindPositionNearLines; returning
			// false there means no free search ran.
			double oldGridSize = gridSize;
			vAxE bounds = group.GetBounds();
			if (adaptiveGridSize) {
				gridSize = gqw7.a(System.Math.Ceiling(System.Math.Sqrt((bounds.Height + 2 * elementDistance) * (bounds.Width + 2 * elementDistance) / 150d)));
			}
			gridSize = System.Math.Max(gridSize, (double)GetMinimumGridSize(group, others));
			if (context != null) {
				context.a(bounds, gridSize);
				if (!context.fVhz && context.a()) {
					if (adaptiveGridSize) {
						gridSize = oldGridSize;
					}
					return false;
				}
			}
			fhpl center = new fhpl(bounds.BAxN + 0.5 * bounds.EhmX, bounds.cAx7 + 0.5 * bounds.rhmJ);
			// This first pass collects only obstacle elements that intersect the context's region,
			// when both a context and a region exist.
			qqOh obstacleElements = CollectObstacleElements(context, others);
			GridRaster obstacles = CreateRaster(obstacleElements, 0d);
			qqOh groupElements = CollectGroupElements(group);
			// Group nodes are padded by elementDistance only; there is no extra snap cell here.
			GridRaster raster = CreateRaster(groupElements, (double)elementDistance);
			// Radius 0 tests the group where it stands. If it fits, nothing is moved and the
			// search below is skipped.
			bool found = raster.TryCircle(obstacles, 0, 0, 0, context, false);
			if (!found) {
				int centerX = gqw7.a(System.Math.Floor(center.rhp3 / gridSize));
				int centerY = gqw7.a(System.Math.Floor(center.LhpO / gridSize));
				int step = gqw7.a(System.Math.Max(1d, System.Math.Ceiling(searchStep / gridSize)));
				int maxRadius = GetMaxSearchRadius(context);
				bool keepBest;
				if (context != null && context.fVhz) {
					keepBest = false;
				} else {
					keepBest = raster.width * raster.height < 150 || adaptiveGridSize;
				}
				// The raster's position before Search is kept so the fallback below can restart
				// from the same place.
				fhpl start = new fhpl((double)raster.left, (double)raster.top);
				found = raster.Search(obstacles, centerX, centerY, step, maxRadius, context, keepBest);
				// When fVhz is set, a failed region-limited search is repeated from the saved
				// position. The radius is limited only by maximumDistance, the obstacles are no
				// longer filtered by region, NVRA is off for the duration, and keepBest is off.
				if (!found && context != null && context.fVhz) {
					raster.left = gqw7.a(start.rhp3);
					raster.offsetX = 0;
					raster.top = gqw7.a(start.LhpO);
					raster.offsetY = 0;
					maxRadius = GetMaxSearchRadius(null);
					obstacleElements = CollectObstacleElements(null, others);
					obstacles = CreateRaster(obstacleElements, 0d);
					context.NVRA = false;
					found = raster.Search(obstacles, centerX, centerY, step, maxRadius, context, false);
					context.NVRA = true;
				}
				// The offset includes the centring shift that Translate records inside Search and,
				// with keepBest, the best move found. The group moves by it whenever it is
				// non-zero, whether or not a free cell was found.
				if (raster.GetOffsetX() != 0 || raster.GetOffsetY() != 0) {
					group.Move(raster.GetOffsetX() * gridSize, raster.GetOffsetY() * gridSize);
				}
			}
			if (adaptiveGridSize) {
				gridSize = oldGridSize;
			}
			return found;
		}

		/// <summary>
		/// Converts a segment to grid coordinates.
		/// </summary>
		internal static PrioritizedSegment ToGrid(AA4F segment, double gridSize) {
			// Priority comes from the segment when it is already a PrioritizedSegment; otherwise
			// it is 100.
			int priority = segment is PrioritizedSegment ? ((PrioritizedSegment)segment).GetPriority() : 100;
			fhpl start = segment.mjxT;
			fhpl end = segment.djx6;
			// Endpoints become cell indices by flooring: x 37 with gridSize 10 gives cell 3. The
			// input segment is kept as the original.
			fhpl gridStart = new fhpl((double)gqw7.a(System.Math.Floor(start.rhp3 / gridSize)), (double)gqw7.a(System.Math.Floor(start.LhpO / gridSize)));
			fhpl gridEnd = new fhpl((double)gqw7.a(System.Math.Floor(end.rhp3 / gridSize)), (double)gqw7.a(System.Math.Floor(end.LhpO / gridSize)));
			return new PrioritizedSegment(gridStart, gridEnd, priority, segment);
		}

		private qqOh CollectObstacleElements(lVhS context, ElementGroup others) {
			qqOh result = new qqOh();
			// A null context, as passed by the line search and the fallback, turns off region
			// filtering.
			vAxE region = context != null ? context.WVh4 : null;
			for (WVYw cursor = others.GetElements().Cursor(); cursor.vj5N(); cursor.fj57()) {
				GraphElement element = (GraphElement)cursor.sj55;
				// The label test comes first, so labels are judged only by ignoreLabels. Type 1 is
				// an edge and type 0 a node.
				if (!GetIgnoreLabels() && element.IsLabel()) {
					if (region == null || element.Intersects(region)) {
						result.Add(element);
					}
				} else if (!GetIgnoreEdges() && element.ElementType == 1) {
					if (region == null || element.Intersects(region)) {
						result.Add(element);
					}
				} else if (!GetIgnoreNodes() && element.ElementType == 0) {
					if (region == null || element.Intersects(region)) {
						result.Add(element);
					}
				}
			}
			return result;
		}

		private qqOh CollectGroupElements(ElementGroup group) {
			// Uses the same type filter as CollectObstacleElements, but with no region test.
			qqOh result = new qqOh();
			for (WVYw cursor = group.GetElements().Cursor(); cursor.vj5N(); cursor.fj57()) {
				GraphElement element = (GraphElement)cursor.sj55;
				if (!GetIgnoreLabels() && element.IsLabel()) {
					result.Add(element);
				} else if (!GetIgnoreEdges() && element.ElementType == 1) {
					result.Add(element);
				} else if (!GetIgnoreNodes() && element.ElementType == 0) {
					result.Add(element);
				}
			}
			return result;
		}

		/// <summary>
		/// Creates a raster that marks all cells covered by the given elements.
		/// </summary>
		private GridRaster CreateRaster(qqOh elements, double margin) {
			// An empty list yields a 5-by-5 raster at cell (0,0) with no cell set, so it overlaps
			// nothing.
			if (elements.kqOp()) {
				return new GridRaster(this, 0, 0, 5, 5);
			}
			// The first pass only finds the covered cell range; the second pass marks cells once
			// the raster's size is known.
			int minX = int.MaxValue;
			int maxX = int.MinValue;
			int minY = int.MaxValue;
			int maxY = int.MinValue;
			DqDb rect = new DqDb();
			for (WVYw cursor = elements.Cursor(); cursor.vj5N(); cursor.fj57()) {
				GraphElement element = (GraphElement)cursor.sj55;
				// Edges contribute both endpoints of each segment from graph.hja6(...).ShpT().
				if (element.ElementType == 1) {
					for (ohmq segments = graph.hja6((zaldaNia.Algorithms.Edge)element.Item).ShpT(); segments.vj5N(); segments.fj57()) {
						AA4F segment = segments.xYv3;
						minX = System.Math.Min(minX, gqw7.a(System.Math.Floor(segment.mjxT.rhp3 / gridSize)));
						maxX = System.Math.Max(maxX, gqw7.a(System.Math.Floor(segment.mjxT.rhp3 / gridSize)));
						minY = System.Math.Min(minY, gqw7.a(System.Math.Floor(segment.mjxT.LhpO / gridSize)));
						maxY = System.Math.Max(maxY, gqw7.a(System.Math.Floor(segment.mjxT.LhpO / gridSize)));
						minX = System.Math.Min(minX, gqw7.a(System.Math.Floor(segment.djx6.rhp3 / gridSize)));
						maxX = System.Math.Max(maxX, gqw7.a(System.Math.Floor(segment.djx6.rhp3 / gridSize)));
						minY = System.Math.Min(minY, gqw7.a(System.Math.Floor(segment.djx6.LhpO / gridSize)));
						maxY = System.Math.Max(maxY, gqw7.a(System.Math.Floor(segment.djx6.LhpO / gridSize)));
					}
				} else if (margin > 0d && element.ElementType == 0) {
					vAxE bounds = element.sjev();
					rect.Mjsp(bounds.X - margin, bounds.Y - margin, bounds.Width + 2d * margin, bounds.Height + 2d * margin);
					minX = System.Math.Min(gqw7.a(System.Math.Floor(rect.LqDN / gridSize)), minX);
					minY = System.Math.Min(gqw7.a(System.Math.Floor(rect.xqD7 / gridSize)), minY);
					maxX = System.Math.Max(gqw7.a(System.Math.Floor((rect.LqDN + rect.oqDk) / gridSize)), maxX);
					maxY = System.Math.Max(gqw7.a(System.Math.Floor((rect.xqD7 + rect.DqDc) / gridSize)), maxY);
				} else {
					vAxE bounds = element.sjev();
					rect.Mjsp(bounds.X, bounds.Y, bounds.Width, bounds.Height);
					minX = System.Math.Min(gqw7.a(System.Math.Floor(rect.LqDN / gridSize)), minX);
					minY = System.Math.Min(gqw7.a(System.Math.Floor(rect.xqD7 / gridSize)), minY);
					maxX = System.Math.Max(gqw7.a(System.Math.Floor((rect.LqDN + rect.oqDk) / gridSize)), maxX);
					maxY = System.Math.Max(gqw7.a(System.Math.Floor((rect.xqD7 + rect.DqDc) / gridSize)), maxY);
				}
			}
			// Two spare cells on each side keep the exclusive end that FillRows receives, one past
			// the last covered cell, below the bounds that SetRange and Set check. For example,
			// covered cells 1 to 3 give left -1 and width 6, so end 4 stays below 5.
			minX -= 2;
			minY -= 2;
			maxX += 2;
			maxY += 2;
			GridRaster raster = new GridRaster(this, minX, minY, maxX - minX, maxY - minY);
			for (WVYw cursor = elements.Cursor(); cursor.vj5N(); cursor.fj57()) {
				GraphElement element = (GraphElement)cursor.sj55;
				if (element.ElementType == 1) {
					for (ohmq segments = graph.hja6((zaldaNia.Algorithms.Edge)element.Item).ShpT(); segments.vj5N(); segments.fj57()) {
						AA4F segment = segments.xYv3;
						RasterizeLine(raster, segment.mjxT.rhp3, segment.mjxT.LhpO, segment.djx6.rhp3, segment.djx6.LhpO, gridSize);
					}
				} else if (margin > 0d && element.ElementType == 0) {
					vAxE bounds = element.sjev();
					rect.Mjsp(bounds.X - margin, bounds.Y - margin, bounds.Width + 2d * margin, bounds.Height + 2d * margin);
					// The +1 turns the last covered cell into an exclusive end: bounds from x 12
					// to 37 with gridSize 10 fill cells 1 to 3.
					raster.FillRows(gqw7.a(System.Math.Floor(rect.LqDN / gridSize)), gqw7.a(System.Math.Floor(rect.xqD7 / gridSize)), 1 + gqw7.a(System.Math.Floor((rect.LqDN + rect.oqDk) / gridSize)), 1 + gqw7.a(System.Math.Floor((rect.xqD7 + rect.DqDc) / gridSize)));
				} else {
					vAxE bounds = element.sjev();
					rect.Mjsp(bounds.X, bounds.Y, bounds.Width, bounds.Height);
					raster.FillRows(gqw7.a(System.Math.Floor(rect.LqDN / gridSize)), gqw7.a(System.Math.Floor(rect.xqD7 / gridSize)), 1 + gqw7.a(System.Math.Floor((rect.LqDN + rect.oqDk) / gridSize)), 1 + gqw7.a(System.Math.Floor((rect.xqD7 + rect.DqDc) / gridSize)));
				}
			}
			if (!allowHoles) {
				raster.FillGaps();
			}
			return raster;
		}

		/// <summary>
		/// Marks all cells of the raster that are crossed by the given line.
		/// </summary>
		internal static void RasterizeLine(GridRaster raster, double x1, double y1, double x2, double y2, double gridSize) {
			double dx = x2 - x1;
			double dy = y2 - y1;
			// Each tolerance starts at 0.1. For grid sizes above 1 it is divided by ten once per
			// decimal digit of digits, then capped at 1e-05. A real delta below it is treated as
			// zero.
			double xTolerance = 0.1;
			if (gridSize > 1d) {
				int digits = 1 + gqw7.a(gqw7.e(gridSize));
				while (digits > 0) {
					xTolerance /= 10d;
					digits /= 10;
				}
			}
			xTolerance = System.Math.Min(xTolerance, 1e-05);
			double yTolerance = 0.1;
			if (gridSize > 1d) {
				int digits = 1 + gqw7.a(gqw7.e(gridSize));
				while (digits > 0) {
					yTolerance /= 10d;
					digits /= 10;
				}
			}
			yTolerance = System.Math.Min(yTolerance, 1e-05);
			// Cell coordinates use the same flooring as CreateRaster, so edge cells line up with
			// node cells.
			int startX = gqw7.a(System.Math.Floor(x1 / gridSize));
			int startY = gqw7.a(System.Math.Floor(y1 / gridSize));
			int endX = gqw7.a(System.Math.Floor(x2 / gridSize));
			int endY = gqw7.a(System.Math.Floor(y2 / gridSize));
			int columns = endX - startX;
			int rows = endY - startY;
			// A line that stays in one column, or has almost no x extent, fills that column
			// between its two rows inclusive.
			if (columns == 0 || System.Math.Abs(dx) < xTolerance) {
				raster.FillRows(startX, System.Math.Min(startY, endY), startX + 1, System.Math.Max(startY, endY) + 1);
				return;
			}
			// Likewise, a line within one row fills that row between its two columns.
			if (rows == 0 || System.Math.Abs(dy) < yTolerance) {
				raster.FillRows(System.Math.Min(startX, endX), startY, System.Math.Max(startX, endX) + 1, startY + 1);
				return;
			}
			// Shallow lines are walked one column at a time and steep lines one row at a time.
			// Each step marks the cell at the current coordinate and, when it differs, the cell at
			// the next one, covering the diagonal move between them.
			if (System.Math.Abs(dx) > System.Math.Abs(dy)) {
				if (startX <= endX) {
					double slope = dy / dx;
					double currentY = y1;
					// The walk runs left to right. currentY is the y at x1; nextY starts one slope
					// step beyond it and advances by gridSize * slope per column.
					double nextY = (System.Math.Floor(x1 / gridSize) + 1d - startX) * slope + y1;
					double stepY = gridSize * slope;
					int column = startX;
					while (column < endX) {
						int row = gqw7.a(System.Math.Floor(currentY / gridSize));
						int nextRow = gqw7.a(System.Math.Floor(nextY / gridSize));
						raster.Set(column, row, true);
						if (row != nextRow) {
							raster.Set(column, nextRow, true);
						}
						currentY = nextY;
						nextY += stepY;
						column++;
					}
					// After the loop the end column is marked at the last tracked row, and the end
					// cell itself is marked as well, so the endpoint is covered.
					int lastRow = gqw7.a(System.Math.Floor(currentY / gridSize));
					raster.Set(endX, lastRow, true);
					if (lastRow != endY) {
						raster.Set(endX, endY, true);
					}
				} else {
					// A line running leftwards is walked from (x2, y2), its left end, so the
					// column index still increases.
					double slope = dy / dx;
					double currentY = y2;
					double nextY = (System.Math.Floor(x2 / gridSize) + 1d - endX) * slope + y2;
					double stepY = gridSize * slope;
					int column = endX;
					while (column < startX) {
						int row = gqw7.a(System.Math.Floor(currentY / gridSize));
						int nextRow = gqw7.a(System.Math.Floor(nextY / gridSize));
						raster.Set(column, row, true);
						if (row != nextRow && column < startX) {
							raster.Set(column, nextRow, true);
						}
						currentY = nextY;
						nextY += stepY;
						column++;
					}
					int lastRow = gqw7.a(System.Math.Floor(currentY / gridSize));
					raster.Set(startX, lastRow, true);
					if (lastRow != startY) {
						raster.Set(startX, startY, true);
					}
				}
			} else if (startY <= endY) {
				double slope = dx / dy;
				double currentX = x1;
				double nextX = (System.Math.Floor(y1 / gridSize) + 1d - startY) * slope + x1;
				double stepX = gridSize * slope;
				int row = startY;
				while (row < endY) {
					int column = gqw7.a(System.Math.Floor(currentX / gridSize));
					int nextColumn = gqw7.a(System.Math.Floor(nextX / gridSize));
					raster.Set(column, row, true);
					if (column != nextColumn) {
						raster.Set(nextColumn, row, true);
					}
					currentX = nextX;
					nextX += stepX;
					row++;
				}
				int lastColumn = gqw7.a(System.Math.Floor(currentX / gridSize));
				raster.Set(lastColumn, endY, true);
				if (lastColumn != endX) {
					raster.Set(endX, endY, true);
				}
			} else {
				double slope = dx / dy;
				double currentX = x2;
				double nextX = (System.Math.Floor(y2 / gridSize) + 1d - endY) * slope + x2;
				double stepX = gridSize * slope;
				int row = endY;
				while (row < startY) {
					int column = gqw7.a(System.Math.Floor(currentX / gridSize));
					int nextColumn = gqw7.a(System.Math.Floor(nextX / gridSize));
					raster.Set(column, row, true);
					if (column != nextColumn) {
						raster.Set(nextColumn, row, true);
					}
					currentX = nextX;
					nextX += stepX;
					row++;
				}
				int lastColumn = gqw7.a(System.Math.Floor(currentX / gridSize));
				raster.Set(lastColumn, startY, true);
				if (lastColumn != startX) {
					raster.Set(startX, startY, true);
				}
			}
		}

		/// <summary>
		/// A possible position on the grid together with the guide segments it lies on.
		/// </summary>
		internal class Candidate
		{
			/// <summary>
			/// Grid cell of the candidate, taken from the location passed in.
			/// </summary>
			internal readonly int X;
			internal readonly int Y;
			internal readonly int Priority;
			/// <summary>
			/// Holds the one guide segment the point lies on, or the two segments that cross there.
			/// </summary>
			internal readonly qqOh Segments;

			/// <summary>
			/// Private base constructor; the two internal constructors add one or two segments
			/// after it.
			/// </summary>
			private Candidate(fhpl location, int priority) {
				X = gqw7.a(location.rhp3);
				Y = gqw7.a(location.LhpO);
				Priority = priority;
				Segments = new qqOh();
			}

			internal Candidate(fhpl location, int priority, PrioritizedSegment segment) : this(location, priority) {
				Segments.Add(segment);
			}

			internal Candidate(fhpl location, int priority, PrioritizedSegment first, PrioritizedSegment second) : this(location, priority) {
				Segments.Add(first);
				Segments.Add(second);
			}
		}

		/// <summary>
		/// Orders candidates by distance bucket from an optional reference point, then by segment
		/// count, then by priority.
		/// </summary>
		internal class CandidateComparer : IComparer<object>, aA0I.pA6A
		{
			/// <summary>
			/// Null for the one-argument constructor, which makes every distance 0 and leaves only
			/// the tie-breakers.
			/// </summary>
			private fhpl referencePoint;
			private readonly RasterGroupPlacer placer;

			internal CandidateComparer(RasterGroupPlacer placer) {
				this.placer = placer;
				referencePoint = null;
			}

			internal CandidateComparer(RasterGroupPlacer placer, double x, double y) {
				this.placer = placer;
				referencePoint = new fhpl(x, y);
			}

			public virtual int Compare(object o, object p) {
				// Buckets are 50 real units wide, expressed in cells: 5 cells at gridSize 10, so
				// candidates 3 and 4.9 cells away tie on distance. It reads the placer's gridSize
				// when comparing, so sorting must happen while the search grid size is in place.
				double bucketSize = 50d / placer.gridSize;
				Candidate first = (Candidate)o;
				Candidate second = (Candidate)p;
				double firstDistance = referencePoint != null ? fhpl.Distance(referencePoint.rhp3, referencePoint.LhpO, (double)first.X, (double)first.Y) : 0d;
				double secondDistance = referencePoint != null ? fhpl.Distance(referencePoint.rhp3, referencePoint.LhpO, (double)second.X, (double)second.Y) : 0d;
				int firstBucket = gqw7.a(System.Math.Floor(firstDistance / bucketSize));
				int secondBucket = gqw7.a(System.Math.Floor(secondDistance / bucketSize));
				if (firstBucket < secondBucket) {
					return -1;
				}
				if (firstBucket > secondBucket) {
					return 1;
				}
				// Ties go to aA0I.a with the segment counts in reverse argument order, then with
				// the priorities in normal order.
				int result = aA0I.a(second.Segments.Count, first.Segments.Count);
				if (result != 0) {
					return result;
				}
				return aA0I.a(first.Priority, second.Priority);
			}
		}

		internal class IntersectionCollector : lAu0.wAuB
		{
			private qqOh candidates;

			/// <summary>
			/// Casts both arguments to segments and adds a Candidate at the point AA4F.NA4E
			/// returns, with the sum of the two priorities; a null point adds nothing.
			/// </summary>
			public virtual void Ej2q(object o, object p) {
				PrioritizedSegment first = (PrioritizedSegment)o;
				PrioritizedSegment second = (PrioritizedSegment)p;
				int priority = first.GetPriority() + second.GetPriority();
				fhpl intersection = AA4F.NA4E(first, second);
				if (intersection != null) {
					candidates.Add(new Candidate(intersection, priority, first, second));
				}
			}

			public virtual qqOh GetCandidates() {
				return candidates;
			}

			public IntersectionCollector() {
				candidates = new qqOh();
			}
		}

		internal class PrioritizedSegment : AA4F
		{
			private readonly int priority;
			private readonly AA4F original;

			internal PrioritizedSegment(fhpl start, fhpl end, int priority) : base(start, end) {
				original = null;
				this.priority = priority;
			}

			internal PrioritizedSegment(fhpl start, fhpl end, int priority, AA4F original) : base(start, end) {
				this.priority = priority;
				this.original = original;
			}

			/// <summary>
			/// True when both endpoints share the same y. SegmentComparer and the horizontalOnly
			/// filter in FindOnSegments use it.
			/// </summary>
			public override bool KjxF() {
				return mjxT.LhpO == djx6.LhpO;
			}

			public virtual int GetPriority() {
				return priority;
			}

			public virtual AA4F GetOriginal() {
				return original;
			}

			public override string ToString() {
				return mjxT?.ToString() + " " + djx6?.ToString() + " priority: " + priority.ToString();
			}

			/// <summary>
			/// Equality uses the priority and both endpoints but not the original segment.
			/// GetHashCode hashes the same three values, so the two stay consistent.
			/// </summary>
			public override bool Equals(object o) {
				if ((object)this == o) {
					return true;
				}
				if (o == null || GetType() != o.GetType()) {
					return false;
				}
				PrioritizedSegment other = (PrioritizedSegment)o;
				if (priority != other.priority) {
					return false;
				}
				if (!mjxT.Equals((object)other.mjxT)) {
					return false;
				}
				return djx6.Equals((object)other.djx6);
			}

			public override int GetHashCode() {
				int hash = priority;
				hash = 31 * hash + mjxT.GetHashCode();
				hash = 31 * hash + djx6.GetHashCode();
				return hash;
			}

			/// <summary>
			/// Sorts KjxF segments first, then by ascending priority; all remaining ties compare as
			/// 0.
			/// </summary>
			internal static readonly IComparer<object> OrientationComparer = new SegmentComparer();
		}

		private class SegmentComparer : IComparer<object>
		{
			public virtual int Compare(object o, object p) {
				PrioritizedSegment first = (PrioritizedSegment)o;
				PrioritizedSegment second = (PrioritizedSegment)p;
				if (first.KjxF() && !second.KjxF()) {
					return -1;
				}
				if (!first.KjxF() && second.KjxF()) {
					return 1;
				}
				int firstPriority = first.GetPriority();
				int secondPriority = second.GetPriority();
				if (firstPriority < secondPriority) {
					return -1;
				}
				if (firstPriority > secondPriority) {
					return 1;
				}
				return 0;
			}

			public SegmentComparer() {
			}
		}

		/// <summary>
		/// A set of nodes together with their edges and edge labels.
		/// </summary>
		internal class ElementGroup
		{
			private Cqsf nodes;
			private qqOh elements;
			private readonly bool isObstacle;
			private readonly object id;
			private readonly RasterGroupPlacer placer;

			/// <summary>
			/// nodeMarks flags the given nodes so Initialize can tell whether both ends of an edge
			/// belong to the group.
			/// </summary>
			internal ElementGroup(RasterGroupPlacer placer, object id, Cqsf nodes, bool isObstacle, ISet<object> relevantItems) {
				this.placer = placer;
				this.id = id;
				this.nodes = nodes;
				this.isObstacle = isObstacle;
				NqCc nodeMarks = uhOT.chOk();
				for (gqJh cursor = nodes.iqsw(); cursor.vj5N(); cursor.fj57()) {
					rAp6 node = cursor.qjnJ;
					nodeMarks.SetBool(node, true);
				}
				Initialize((IDataProvider)nodeMarks, relevantItems);
			}

			private void Initialize(IDataProvider nodeMarks, ISet<object> relevantItems) {
				elements = new qqOh();
				Phhn edges = new Phhn();
				XqXT edgeMarks = uhOT.ahOd();
				// Each node adds its own element and queues its edges; edgeMarks keeps an edge
				// reached from both ends from being queued twice.
				for (gqJh cursor = nodes.iqsw(); cursor.vj5N(); cursor.fj57()) {
					rAp6 node = cursor.qjnJ;
					for (fqJR edgeCursor = node.QApv(); edgeCursor.vj5N(); edgeCursor.fj57()) {
						zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
						if (!edgeMarks.GetBool(edge)) {
							edges.Add(edge);
							edgeMarks.SetBool(edge, true);
						}
					}
					elements.Add(new GraphElement(placer, node, node, 0));
				}
				for (fqJR edgeCursor = edges.thhs(); edgeCursor.vj5N(); edgeCursor.fj57()) {
					zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
					// A null relevantItems admits every edge. Otherwise edges outside it are
					// skipped, together with their labels.
					if (relevantItems != null && !relevantItems.Contains(edge)) {
						continue;
					}
					// Only edges with both ends in the group are kept, so an edge to an outside
					// node is neither moved with the group nor rasterized as part of it.
					if (!nodeMarks.GetBool(edge.Source) || !nodeMarks.GetBool(edge.Target)) {
						continue;
					}
					elements.Add(new GraphElement(placer, edge, edge, 1));
					// Each kept edge brings all labels that graph.tj2G returns for it, as type 3
					// elements owned by the edge.
					PAYe[] labels = placer.graph.tj2G(edge);
					for (int i = 0; i < labels.Length; i++) {
						elements.Add(new GraphElement(placer, labels[i], edge, 3));
					}
				}
			}

			/// <summary>
			/// Zero moves return early. Otherwise every element moves itself, and in
			/// GraphElement.Move only nodes and edges change anything.
			/// </summary>
			public virtual void Move(double dx, double dy) {
				if (dx == 0d && dy == 0d) {
					return;
				}
				for (WVYw cursor = elements.Cursor(); cursor.vj5N(); cursor.fj57()) {
					((GraphElement)cursor.sj55).Move(dx, dy);
				}
			}

			/// <summary>
			/// The union of all element bounds. With no elements the extremes keep their start
			/// values, giving negative width and height.
			/// </summary>
			public virtual vAxE GetBounds() {
				double minX = double.MaxValue;
				double minY = double.MaxValue;
				double maxX = double.MinValue;
				double maxY = double.MinValue;
				for (WVYw cursor = elements.Cursor(); cursor.vj5N(); cursor.fj57()) {
					vAxE bounds = ((GraphElement)cursor.sj55).sjev();
					minX = System.Math.Min(minX, bounds.BAxN);
					minY = System.Math.Min(minY, bounds.cAx7);
					maxX = System.Math.Max(maxX, bounds.BAxN + bounds.EhmX);
					maxY = System.Math.Max(maxY, bounds.cAx7 + bounds.rhmJ);
				}
				return new vAxE(minX, minY, maxX - minX, maxY - minY);
			}

			public virtual object GetId() {
				return id;
			}

			public virtual bool IsObstacle() {
				return isObstacle;
			}

			public virtual Cqsf GetNodes() {
				return nodes;
			}

			public virtual qqOh GetElements() {
				return elements;
			}
		}

		/// <summary>
		/// A node (0), edge (1), node label (2) or edge label (3).
		/// </summary>
		internal class GraphElement : pAuO
		{
			/// <summary>
			/// Item is the node, edge or label itself. Owner is the same object for nodes and
			/// edges, and the carrying edge or node for labels.
			/// </summary>
			internal object Item;
			internal object Owner;
			internal sbyte ElementType;
			private readonly RasterGroupPlacer placer;

			internal GraphElement(RasterGroupPlacer placer, object item, object owner, sbyte elementType) {
				this.placer = placer;
				Item = item;
				Owner = owner;
				ElementType = elementType;
			}

			public virtual bool IsLabel() {
				return ElementType == 2 || ElementType == 3;
			}

			/// <summary>
			/// The edge path is rebuilt with every point of VjaT's path shifted, then written back
			/// with hjaE.
			/// </summary>
			public virtual void Move(double dx, double dy) {
				if (ElementType == 1) {
					mhpm path = placer.graph.VjaT((zaldaNia.Algorithms.Edge)Item);
					qqOh points = new qqOh();
					for (qhmN cursor = path.Points(); cursor.vj5N(); cursor.fj57()) {
						fhpl point = cursor.CjDf;
						points.Add(new fhpl(point.rhp3 + dx, point.LhpO + dy));
					}
					placer.graph.hjaE((zaldaNia.Algorithms.Edge)Item, points);
					return;
				}
				// Nodes are shifted through Oja1 and Hje1; label elements are left unchanged here.
				if (ElementType == 0) {
					fhpl location = placer.graph.Oja1((rAp6)Item);
					placer.graph.Hje1((rAp6)Item, new fhpl(location.rhp3 + dx, location.LhpO + dy));
				}
			}

			/// <summary>
			/// Edges report the bounding box of their path points, labels a box computed through
			/// their model, and any other type its node layout.
			/// </summary>
			public virtual vAxE sjev() {
				if (ElementType == 1) {
					double minX = double.MaxValue;
					double minY = double.MaxValue;
					double maxX = double.MinValue;
					double maxY = double.MinValue;
					for (qhmN cursor = placer.graph.hja6((zaldaNia.Algorithms.Edge)Item).Points(); cursor.vj5N(); cursor.fj57()) {
						fhpl point = cursor.CjDf;
						minX = System.Math.Min(minX, point.rhp3);
						minY = System.Math.Min(minY, point.LhpO);
						maxX = System.Math.Max(maxX, point.rhp3);
						maxY = System.Math.Max(maxY, point.LhpO);
					}
					return new vAxE(minX, minY, maxX - minX, maxY - minY);
				}
				// Label bounds are computed on each call through hjez.HjEM from the current edge
				// path and the layouts of both end nodes.
				if (ElementType == 3) {
					zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge)Owner;
					PAYe label = (PAYe)Item;
					return label.hjez.HjEM(label.CjeS.lj5o, placer.graph.Pj2h(edge), placer.graph.yj2l(edge.Source), placer.graph.yj2l(edge.Target), label.djeQ).Oje4;
				}
				if (ElementType == 2) {
					rAp6 node = (rAp6)Owner;
					gAYd label = (gAYd)Item;
					return label.hjez.HjEM(label.CjeS.lj5o, placer.graph.yj2l(node), label.djeQ).Oje4;
				}
				// Any other type is treated as a node: its layout's position with the Aj2A and
				// Vj2V sizes.
				eAYX layout = placer.graph.yj2l(Item);
				return new vAxE(layout.X, layout.Y, layout.Aj2A, layout.Vj2V);
			}

			/// <summary>
			/// An edge tests each of its segments against the region with vjxN; other elements
			/// compare their bounds through vAxE.jAx2.
			/// </summary>
			public virtual bool Intersects(vAxE region) {
				if (ElementType == 1) {
					for (ohmq segments = placer.graph.hja6((zaldaNia.Algorithms.Edge)Item).ShpT(); segments.vj5N(); segments.fj57()) {
						if (segments.xYv3.vjxN(region)) {
							return true;
						}
					}
					return false;
				}
				return vAxE.jAx2(region, sjev());
			}
		}

		/// <summary>
		/// A bit raster in grid coordinates that can be moved around.
		/// </summary>
		internal sealed class GridRaster
		{
			/// <summary>
			/// The cell rectangle the raster covers in grid coordinates; left and top change as the
			/// raster is moved over the obstacle raster.
			/// </summary>
			internal int width;
			internal int height;
			internal int left;
			internal int top;
			/// <summary>
			/// Sum of all accepted moves since construction, Translate included. Callers multiply
			/// it by gridSize to move the real group.
			/// </summary>
			internal int offsetX;
			internal int offsetY;
			/// <summary>
			/// Cells in row-major order: cell (x, y) sits at index (y - top) * width + x - left.
			/// </summary>
			private tqfT bits;
			/// <summary>
			/// The lowest overlap count seen, with its move. They are reset at the start of
			/// FindCandidate and Search and applied when keepBest ends a search without a free
			/// cell.
			/// </summary>
			private int bestOverlap;
			private int bestDx;
			private int bestDy;
			private readonly RasterGroupPlacer placer;

			internal GridRaster(RasterGroupPlacer placer, int left, int top, int width, int height) {
				this.placer = placer;
				this.width = width;
				this.height = height;
				this.left = left;
				offsetX = 0;
				this.top = top;
				offsetY = 0;
				bits = new tqfT(width * height);
			}

			internal int GetOffsetX() {
				return offsetX;
			}

			internal int GetOffsetY() {
				return offsetY;
			}

			/// <summary>
			/// x2 and y2 are exclusive. Each row goes to SetRange, which throws once x2 reaches
			/// left + width.
			/// </summary>
			internal void FillRows(int x1, int y1, int x2, int y2) {
				for (int row = y1; row < y2; row++) {
					SetRange(x1, x2, row, true);
				}
			}

			/// <summary>
			/// Fills the cells between the leftmost and rightmost marked cell of each row where the columns are covered.
			/// </summary>
			internal void FillGaps() {
				// rowMin and rowMax hold the span of marked columns in each row; columnMin and
				// columnMax hold the span of marked rows in each column.
				int[] rowMin = new int[height];
				int[] rowMax = new int[height];
				int[] columnMin = new int[width];
				int[] columnMax = new int[width];
				// Start values of width and -1 make the fill loop skip rows that have no marks.
				for (int row = 0; row < rowMin.Length; row++) {
					rowMin[row] = width;
					rowMax[row] = -1;
				}
				for (int column = 0; column < columnMin.Length; column++) {
					columnMin[column] = height;
					columnMax[column] = -1;
				}
				// Iterates the set indices that bits.i returns until it yields a negative value.
				for (int index = bits.i(0); index >= 0; index = bits.i(index + 1)) {
					int column = index % width;
					int row = index / width;
					rowMin[row] = System.Math.Min(rowMin[row], column);
					columnMin[column] = System.Math.Min(columnMin[column], row);
					rowMax[row] = System.Math.Max(rowMax[row], column);
					columnMax[column] = System.Math.Max(columnMax[column], row);
				}
				int rowOffset = 0;
				for (int row = 0; row < height; row++) {
					for (int column = rowMin[row]; column < rowMax[row]; column++) {
						// A cell inside the row's span is filled only where its column's span also
						// covers this row. end then moves right while the following columns cover
						// it too, and the run from column to end is passed to bits.a. With marks
						// at (0,1), (2,0), (2,2) and (4,1), cell (2,1) is filled but (1,1) and
						// (3,1) are not.
						if (columnMin[column] > row || columnMax[column] < row) {
							continue;
						}
						int end = column + 1;
						while (columnMin[end] <= row && columnMax[end] >= row) {
							end++;
						}
						bits.a(rowOffset + column, rowOffset + end);
					}
					rowOffset += width;
				}
			}

			/// <summary>
			/// Centres the raster on the group's centre cell, then grows the radius by step until
			/// maxRadius or until time runs out. At each radius it asks FindOnSegments for a
			/// fitting cell on a guide segment.
			/// </summary>
			internal Candidate FindCandidate(GridRaster obstacles, int centerX, int centerY, int step, int maxRadius, bool keepBest, lVhS context, qqOh segments, qqOh intersections, bool horizontalOnly) {
				bestOverlap = int.MaxValue;
				bestDx = 0;
				bestDy = 0;
				// The raster's middle cell is moved onto (centerX, centerY). Translate records
				// this in the offsets, so any gap between the middle cell and the group's centre
				// cell becomes part of the final move.
				int currentX = left + width / 2;
				int currentY = top + height / 2;
				Translate(centerX - currentX, centerY - currentY);
				currentX = left + width / 2;
				currentY = top + height / 2;
				Candidate candidate = null;
				int radius = 0;
				// HasTimeLeft is checked before each radius, so a timed-out search ends like one
				// that reached maxRadius.
				while (radius < maxRadius && placer.HasTimeLeft()) {
					candidate = FindOnSegments(obstacles, radius, context, segments, keepBest, horizontalOnly);
					if (candidate != null) {
						// Straight-line distance in cells from the start centre to the hit; it
						// widens the neighbourhood in which crossings are tried.
						double distance = System.Math.Sqrt((double)((currentX - candidate.X) * (currentX - candidate.X) + (currentY - candidate.Y) * (currentY - candidate.Y)));
						if (intersections != null && !intersections.kqOp()) {
							// TryOffset has already moved the raster onto the hit. Adding dx and
							// dy puts it back on the start centre, so crossing offsets are
							// measured from there, and the subtraction after the loop returns it
							// to the hit.
							int dx = currentX - candidate.X;
							int dy = currentY - candidate.Y;
							left += dx;
							top += dy;
							offsetX += dx;
							offsetY += dy;
							// Crossings are sorted by distance bucket from the start centre, then
							// by segment count and priority.
							IComparer<object> comparer = new CandidateComparer(placer, (double)currentX, (double)currentY);
							intersections.iqOg(comparer);
							for (WVYw cursor = intersections.Cursor(); cursor.vj5N(); cursor.fj57()) {
								Candidate intersection = (Candidate)cursor.sj55;
								// Only crossings that the comparer ranks strictly before the hit
								// are tried.
								if (comparer.Compare(intersection, candidate) >= 0) {
									continue;
								}
								// A crossing qualifies when it lies closer to the start than the
								// larger of snapDistance in cells and the hit's distance, or
								// within 15 real units, in cells, of the hit. It must then also
								// pass TryOffset.
								bool nearby = fhpl.Distance((double)currentX, (double)currentY, (double)intersection.X, (double)intersection.Y) < System.Math.Max(placer.snapDistance / placer.gridSize, distance)
									|| fhpl.Distance((double)candidate.X, (double)candidate.Y, (double)intersection.X, (double)intersection.Y) < 15d / placer.gridSize;
								if (nearby && TryOffset(obstacles, intersection.X - currentX, intersection.Y - currentY, context, keepBest)) {
									return intersection;
								}
							}
							left -= dx;
							top -= dy;
							offsetX -= dx;
							offsetY -= dy;
						}
						// A hit at radius 0 with no better crossing is reported as null. The
						// raster has not moved, so the caller sees neither a candidate nor an
						// offset and falls back to the free search.
						if (radius == 0) {
							return null;
						}
						return candidate;
					}
					radius += step;
				}
				// Reaching this point means no hit. Without keepBest the raster stays centred;
				// with keepBest the least-overlapping move is applied, yet null is still returned.
				if (!keepBest) {
					return null;
				}
				left += bestDx;
				top += bestDy;
				offsetX += bestDx;
				offsetY += bestDy;
				return candidate;
			}

			/// <summary>
			/// Uses the same ring scheme as FindCandidate, but every cell on each ring around the
			/// centred position is tried through TryCircle.
			/// </summary>
			internal bool Search(GridRaster obstacles, int centerX, int centerY, int step, int maxRadius, lVhS context, bool keepBest) {
				bestOverlap = int.MaxValue;
				bestDx = 0;
				bestDy = 0;
				int currentX = left + width / 2;
				int currentY = top + height / 2;
				Translate(centerX - currentX, centerY - currentY);
				for (int radius = 0; radius < maxRadius; radius += step) {
					if (!placer.HasTimeLeft()) {
						break;
					}
					if (TryCircle(obstacles, 0, 0, radius, context, keepBest)) {
						return true;
					}
				}
				// With keepBest the best move is applied; callers read offsetX and offsetY in
				// either case.
				if (keepBest) {
					left += bestDx;
					top += bestDy;
					offsetX += bestDx;
					offsetY += bestDy;
				}
				return false;
			}

			/// <summary>
			/// Returns the first cell at exactly this radius that lies on a listed segment and
			/// passes TryOffset, leaving the raster moved onto it.
			/// </summary>
			internal Candidate FindOnSegments(GridRaster obstacles, int radius, lVhS context, qqOh segments, bool keepBest, bool horizontalOnly) {
				int centerX = left + width / 2;
				int centerY = top + height / 2;
				// At radius 0 only the centre cell is tried. It is labelled with the first listed
				// segment that contains it and for which TryOffset passes.
				if (radius == 0) {
					for (WVYw cursor = segments.Cursor(); cursor.vj5N(); cursor.fj57()) {
						PrioritizedSegment segment = (PrioritizedSegment)cursor.sj55;
						if (horizontalOnly && !segment.KjxF()) {
							continue;
						}
						fhpl center = new fhpl((double)centerX, (double)centerY);
						if (segment.SjbO(center) && TryOffset(obstacles, 0, 0, context, keepBest)) {
							return new Candidate(center, segment.GetPriority(), segment);
						}
					}
					return null;
				}
				// circle.a is given the y of each non-vertical segment and circle.b the x of each
				// vertical one. A null result is skipped, and only returned points that the
				// segment contains (SjbO) become candidates.
				DVRa circle = new DVRa(new fhpl((double)centerX, (double)centerY), (double)radius);
				qqOh candidates = new qqOh();
				for (WVYw cursor = segments.Cursor(); cursor.vj5N(); cursor.fj57()) {
					PrioritizedSegment segment = (PrioritizedSegment)cursor.sj55;
					if (horizontalOnly && !segment.KjxF()) {
						continue;
					}
					fhpl[] points;
					if (segment.mjxT.X != segment.djx6.X) {
						points = circle.a(segment.mjxT.Y);
					} else {
						points = circle.b(segment.mjxT.X);
					}
					if (points == null) {
						continue;
					}
					for (int i = 0; i < points.Length; i++) {
						if (segment.SjbO(points[i])) {
							candidates.Add(new Candidate(points[i], segment.GetPriority(), segment));
						}
					}
				}
				// Sorted without a reference point, so all distances are equal and only segment
				// count and priority set the order of the tries.
				IComparer<object> comparer = new CandidateComparer(placer);
				candidates.iqOg(comparer);
				for (WVYw cursor = candidates.Cursor(); cursor.vj5N(); cursor.fj57()) {
					Candidate candidate = (Candidate)cursor.sj55;
					if (TryOffset(obstacles, candidate.X - centerX, candidate.Y - centerY, context, keepBest)) {
						return candidate;
					}
				}
				return null;
			}

			/// <summary>
			/// Tries all offsets on a circle with the given radius around the given offset.
			/// </summary>
			internal bool TryCircle(GridRaster obstacles, int dx, int dy, int radius, lVhS context, bool keepBest) {
				// Radius 0 tests the given offset alone. Otherwise x and y walk one octant of a
				// circle from (radius, 0) toward the diagonal, and each step tests the eight
				// symmetric offsets. Radius 3 visits (3,0), (2,1) and (2,2): error starts at 9,
				// becomes 5 as x drops to 2, then 8, then 13 with y at 3, which ends the loop.
				if (radius == 0) {
					return TryOffset(obstacles, dx, dy, context, keepBest);
				}
				int x = radius;
				int y = 0;
				int radiusSquared = radius * radius;
				int error = radiusSquared;
				while (x >= y) {
					if (TryOffset(obstacles, dx + x, dy + y, context, keepBest)) {
						return true;
					}
					if (TryOffset(obstacles, dx + x, dy - y, context, keepBest)) {
						return true;
					}
					if (TryOffset(obstacles, dx - x, dy + y, context, keepBest)) {
						return true;
					}
					if (TryOffset(obstacles, dx - x, dy - y, context, keepBest)) {
						return true;
					}
					if (TryOffset(obstacles, dx + y, dy + x, context, keepBest)) {
						return true;
					}
					if (TryOffset(obstacles, dx + y, dy - x, context, keepBest)) {
						return true;
					}
					if (TryOffset(obstacles, dx - y, dy + x, context, keepBest)) {
						return true;
					}
					if (TryOffset(obstacles, dx - y, dy - x, context, keepBest)) {
						return true;
					}
					// Once error has reached radiusSquared the walk steps diagonally inward;
					// otherwise it steps along y only.
					if (error >= radiusSquared) {
						error += 2 - 2 * x + 2 * y;
						x--;
						y++;
					} else {
						error += 1 + 2 * y;
						y++;
					}
				}
				return false;
			}

			/// <summary>
			/// On success the raster stays moved by (dx, dy) and the offsets grow by it; on failure
			/// left and top are restored and the offsets are untouched.
			/// </summary>
			private bool TryOffset(GridRaster obstacles, int dx, int dy, lVhS context, bool keepBest) {
				fhpl center = new fhpl(dx + left + width * 0.5, dy + top + height * 0.5);
				// The moved raster's centre, in cells with a half-cell fraction, must pass
				// context.a before any overlap work.
				if (context != null && !context.a(center)) {
					return false;
				}
				// Without keepBest the Overlaps test decides, and it can stop at the first shared
				// cell.
				if (!keepBest) {
					return TryMove(obstacles, dx, dy);
				}
				// With keepBest every shared cell is counted, so the smallest overlap and its move
				// are remembered even when no move is free. bestDx is relative to the position at
				// the time of the call.
				left += dx;
				top += dy;
				int overlap = CountOverlap(obstacles);
				if (overlap < bestOverlap) {
					bestOverlap = overlap;
					bestDx = dx;
					bestDy = dy;
				}
				if (overlap == 0) {
					offsetX += dx;
					offsetY += dy;
					return true;
				}
				left -= dx;
				top -= dy;
				return false;
			}

			/// <summary>
			/// Moves tentatively, keeps the move only if no cell is shared with the obstacles, and
			/// otherwise undoes it.
			/// </summary>
			private bool TryMove(GridRaster obstacles, int dx, int dy) {
				left += dx;
				top += dy;
				if (!Overlaps(obstacles)) {
					offsetX += dx;
					offsetY += dy;
					return true;
				}
				left -= dx;
				top -= dy;
				return false;
			}

			/// <summary>
			/// Counts cells set in both rasters inside their common rectangle. If a shared 2-by-2
			/// window has three cells set here and two of them are also set in the other raster,
			/// the result is 2.
			/// </summary>
			private int CountOverlap(GridRaster other) {
				int minX = System.Math.Max(left, other.left);
				int maxX = System.Math.Min(left + width, other.left + other.width);
				int minY = System.Math.Max(top, other.top);
				int maxY = System.Math.Min(top + height, other.top + other.height);
				int count = 0;
				for (int x = minX; x < maxX; x++) {
					for (int y = minY; y < maxY; y++) {
						if (IsSet(x, y) && other.IsSet(x, y)) {
							count++;
						}
					}
				}
				return count;
			}

			/// <summary>
			/// Cells outside the rectangle read as unset, so overlap tests can probe any
			/// coordinate.
			/// </summary>
			public bool IsSet(int x, int y) {
				if (x >= left && x < left + width && y >= top && y < top + height) {
					int index = (y - top) * width + x - left;
					return bits.Vjew(index);
				}
				return false;
			}

			/// <summary>
			/// Unlike IsSet, a write outside the rectangle throws IndexOutOfRangeException.
			/// </summary>
			public void Set(int x, int y, bool value) {
				if (x < left || x >= left + width || y < top || y >= top + height) {
					throw new System.IndexOutOfRangeException();
				}
				int index = (y - top) * width + x - left;
				if (value) {
					bits.BjeZ(index);
				} else {
					bits.f(index);
				}
			}

			/// <summary>
			/// x2 is exclusive. The row's start and end indices go to bits.a when setting and to
			/// bits.b when clearing.
			/// </summary>
			public void SetRange(int x1, int x2, int y, bool value) {
				if (x1 < left || x2 >= left + width || y < top || y >= top + height) {
					throw new System.IndexOutOfRangeException();
				}
				int start = (y - top) * width + x1 - left;
				int end = (y - top) * width + x2 - left;
				if (value) {
					bits.a(start, end);
				} else {
					bits.b(start, end);
				}
			}

			/// <summary>
			/// Moves the position and the recorded offset together, whereas TryOffset changes the
			/// offsets only on success.
			/// </summary>
			public void Translate(int dx, int dy) {
				left += dx;
				top += dy;
				offsetX += dx;
				offsetY += dy;
			}

			/// <summary>
			/// Grows this raster to the union of both rectangles through Resize when other does not
			/// lie fully inside, then sets every cell that is set in other at the same grid
			/// position.
			/// </summary>
			public void Merge(GridRaster other) {
				if (other.left < left || other.left >= left + width || other.top < top || other.top >= top + height
					|| other.left + other.width > left + width || other.top + other.height > top + height) {
					Resize(System.Math.Min(other.left, left), System.Math.Min(other.top, top), System.Math.Max(other.left + other.width, left + width), System.Math.Max(other.top + other.height, top + height));
				}
				for (int index = other.bits.i(0); index >= 0; index = other.bits.i(index + 1)) {
					int x = index % other.width + other.left;
					int y = index / other.width + other.top;
					int target = x - left + (y - top) * width;
					bits.BjeZ(target);
				}
			}

			/// <summary>
			/// Re-indexes every set bit into a fresh array of the new width. The new rectangle must
			/// contain every set cell, or the computed index falls outside it.
			/// </summary>
			internal void Resize(int x1, int y1, int x2, int y2) {
				int newWidth = x2 - x1;
				tqfT newBits = new tqfT(newWidth * (y2 - y1));
				for (int index = bits.i(0); index >= 0; index = bits.i(index + 1)) {
					int x = index % width + left;
					int y = index / width + top;
					newBits.BjeZ(x - x1 + (y - y1) * newWidth);
				}
				bits = newBits;
				left = x1;
				top = y1;
				width = newWidth;
				height = y2 - y1;
			}

			/// <summary>
			/// Returns true as soon as one cell is set in both rasters; disjoint rectangles are
			/// rejected before any bit is read.
			/// </summary>
			public bool Overlaps(GridRaster other) {
				if (other.left >= left + width || other.top >= top + height || other.left + other.width <= left || other.top + other.height <= top) {
					return false;
				}
				GridRaster first = this;
				GridRaster second = other;
				int minX = System.Math.Max(first.left, second.left);
				int maxX = System.Math.Min(first.left + first.width, second.left + second.width);
				int minY = System.Math.Max(first.top, second.top);
				int maxY = System.Math.Max(first.top + first.height, second.top + second.height);
				if (minX >= maxX || minY >= maxY) {
					return false;
				}
				// Walks the set cells of both rasters inside the shared window in row-major order,
				// moving whichever one is behind up to the other's cell, until they meet or either
				// runs out.
				int firstIndex = first.NextSetBit(minX, minY, minX, minY, maxX, maxY);
				int secondIndex = second.NextSetBit(minX, minY, minX, minY, maxX, maxY);
				while (firstIndex >= 0 && secondIndex >= 0) {
					int firstX = firstIndex % first.width + first.left;
					int secondX = secondIndex % second.width + second.left;
					int firstY = firstIndex / first.width + first.top;
					int secondY = secondIndex / second.width + second.top;
					if (firstY == secondY) {
						if (firstX == secondX) {
							return true;
						}
						if (firstX >= secondX) {
							secondIndex = second.NextSetBit(firstX, firstY, minX, minY, maxX, maxY);
						} else {
							firstIndex = first.NextSetBit(secondX, secondY, minX, minY, maxX, maxY);
						}
					} else if (firstY >= secondY) {
						secondIndex = second.NextSetBit(firstX, firstY, minX, minY, maxX, maxY);
					} else {
						firstIndex = first.NextSetBit(secondX, secondY, minX, minY, maxX, maxY);
					}
				}
				return false;
			}

			/// <summary>
			/// Returns the index of the next set bit at or after the given cell that lies inside the given window, or -1.
			/// </summary>
			public int NextSetBit(int x, int y, int minX, int minY, int maxX, int maxY) {
				// Converts (x, y) to this raster's index. An index outside the window jumps either
				// to the start of the next row or to the window's first column in the current row,
				// and bits.i is asked again, until an index inside the window or -1 comes back.
				int index = x - left + (y - top) * width;
				int windowMinX = minX - left;
				int windowMaxX = maxX - left;
				int windowMinY = minY - top;
				int windowMaxY = maxY - top;
				bool inWindow = index >= 0 && index % width >= windowMinX && index % width < windowMaxX && index / width >= windowMinY && index / width < windowMaxY;
				while (true) {
					if (!inWindow) {
						if (index % width >= windowMinX) {
							index += width - index % width;
						} else {
							index += windowMinX - index % width;
						}
					}
					index = bits.i(index);
					if (index < 0) {
						return -1;
					}
					inWindow = index % width >= windowMinX && index % width < windowMaxX && index / width >= windowMinY && index / width < windowMaxY;
					if (inWindow) {
						return index;
					}
				}
			}

			/// <summary>
			/// Draws each row as '#' for set and '.' for unset cells, under a header with left and
			/// top.
			/// </summary>
			public override string ToString() {
				System.Text.StringBuilder builder = new System.Text.StringBuilder(width * height + height + 1);
				int index = 0;
				for (int row = 0; row < height; row++) {
					for (int column = 0; column < width; column++) {
						builder.Append(bits.Vjew(index) ? '#' : '.');
						index++;
					}
					builder.Append('\n');
				}
				return "x: " + left.ToString() + " y: " + top.ToString() + "\n" + builder.ToString();
			}
		}
	}
}
