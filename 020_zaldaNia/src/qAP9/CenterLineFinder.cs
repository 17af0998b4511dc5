/*
 * Finds candidate horizontal and vertical lines through the free space around a graph's nodes and
 * edges. ComputeCenterLines first stores the routing area and a bounds rectangle grown by a
 * distance margin. It then runs a FreeRectangleSweep once per direction: node boxes and edge
 * segments become opening and closing events, and a sorted status list records where free space
 * began along the cross axis, so each opening event emits the free rectangles it cuts off. One
 * line is built per rectangle, optionally snapped to a grid, then filtered by length, weighted by
 * distance to the nodes, thinned for spacing and capped per direction. Grid and distance values
 * come from the abstract getters a subclass supplies.
 */
using System;
using System.Collections.Generic;

namespace qAP9
{
	internal abstract class CenterLineFinder
	{
		/// <summary>
		/// When set, nodes marked in the port-owner data turn every side segment into an obstacle
		/// instead of only the two picked by sweep direction.
		/// </summary>
		private bool useAllNodeSides;
		/// <summary>
		/// Both limits are zero until the setters run; maximumLineCount caps accepted lines per
		/// direction, and minimumLength ends the longest-first scans.
		/// </summary>
		private double minimumLength;
		private int maximumLineCount;
		/// <summary>
		/// InitializeBounds sets both rectangles, so it must run before the sweep, line building
		/// and weighting read them.
		/// </summary>
		private DqDb extendedBounds;  // Grid
		private DqDb routingArea;  // Initial routing area.
		/// <summary>
		/// Defaults to true; when cleared, edge segments passing lAb4.a(lPa.a(), lPa.d()) become
		/// obstacles in both sweep directions.
		/// </summary>
		private bool parallelSegmentsOnly = true;

		internal abstract fhpl GetGridOrigin();
		internal abstract bool IsGridEnabled();
		internal abstract double GetGridSpacing();
		internal abstract double GetNodeDistance();
		internal abstract double GetEdgeDistance();

		// General Properties.

		internal virtual bool IsParallelSegmentsOnly()
		{
			return parallelSegmentsOnly;
		}

		internal virtual void SetParallelSegmentsOnly(bool value)
		{
			this.parallelSegmentsOnly = value;
		}

		internal virtual int GetMaximumLineCount()
		{
			return maximumLineCount;
		}

		internal virtual void SetMaximumLineCount(int value)
		{
			maximumLineCount = value;
		}

		internal virtual double GetMinimumLength()
		{
			return minimumLength;
		}

		internal virtual void SetMinimumLength(double value)
		{
			minimumLength = value;
		}

		/// <summary>
		/// Index 0 of each array holds the horizontal pass and index 1 the vertical one; the
		/// returned list mixes both, ordered by weight.
		/// </summary>
		internal virtual System.Collections.Generic.IList<object> ComputeCenterLines(LqyC graph, gqJh nodes)
		{
			// build grid.
			this.InitializeBounds(graph, nodes);
			// compute center lines.
			bool[] orientations = new bool[] { true, false };
			System.Collections.Generic.IList<object>[] freeRectangles = new System.Collections.Generic.IList<object>[] { new qqOh(), new qqOh() };
			this.FindFreeRectangles(graph, orientations[0], freeRectangles[0]);
			this.FindFreeRectangles(graph, orientations[1], freeRectangles[1]);

			System.Collections.Generic.IList<object>[] sortedCenterLines = new System.Collections.Generic.IList<object>[] { new qqOh(), new qqOh() };
			this.CreateCenterLines(freeRectangles[0], sortedCenterLines[0], orientations[0], IsGridEnabled());
			this.CreateCenterLines(freeRectangles[1], sortedCenterLines[1], orientations[1], IsGridEnabled());

			// If snapping left either direction without lines, both lists are cleared and rebuilt
			// unsnapped.
			if (ContainsEmpty(sortedCenterLines) && IsGridEnabled())
			{
				sortedCenterLines[0].Clear();
				sortedCenterLines[1].Clear();
				this.CreateCenterLines(freeRectangles[0], sortedCenterLines[0], orientations[0], false);
				this.CreateCenterLines(freeRectangles[1], sortedCenterLines[1], orientations[1], false);
			}

			// Still empty, for example after the sweep returns early on a graph with no nodes or
			// edges. A 20-unit line from djsi - 10 to djsi + 10 is added to the horizontal list
			// only. It uses pjsN of the extended bounds as its fixed coordinate, the same layout
			// as horizontal lines.
			if (ContainsEmpty(sortedCenterLines))
			{
				PA5Z line = new PA5Z(extendedBounds.djsi - 10, extendedBounds.pjsN, extendedBounds.djsi + 10, extendedBounds.pjsN);
				sortedCenterLines[0].Add(new kAbD(line, true, extendedBounds));
			}

			return this.SelectCenterLines(graph, sortedCenterLines, nodes);
		}

		/// <summary>
		/// Turns AA4F lines into kAbD segments per direction after ordering each list with Eqfc.a
		/// by descending bjxM. With a limit of 3, a minimum of 10 and lengths 50, 5, 40, 30, the
		/// order is 50, 40, 30, 5, and the count limit stops the scan after 30.
		/// </summary>
		internal virtual System.Collections.Generic.IList<object> CreateSegments(LqyC graph, System.Collections.Generic.IList<object>[] lines)
		{
			System.Collections.Generic.IList<object> result = new Lqf3(2 * maximumLineCount);

			bool[] orientations = new bool[] { true, false };
			for (int i = 0; i < orientations.Length; i++)
			{
				if (mqf8.b((System.Collections.Generic.ICollection<object>) lines[i]))
				{
					continue;
				}
				Eqfc.a(lines[i], new CenterLineFinder.DescendingLengthComparer());
				int count = 0;
				IIterator iterator = mqf8.c(lines[i]);
				while (iterator.HasNext())
				{
					AA4F line = (AA4F) iterator.Next();
					// The count > 0 test means the first line of each list is kept even when it is
					// shorter than minimumLength.
					if (count > 0 && (line.bjxM() < minimumLength || count >= maximumLineCount))
					{
						break;
					}

					fhpl cp1 = line.mjxT, cp2 = line.djx6;
					kAbD segment = new kAbD(new PA5Z(cp1.X, cp1.Y, cp2.X, cp2.Y));
					segment.a(graph);
					result.Add(segment);
					count++;
				}
			}
			return result;
		}

		private void InitializeBounds(LqyC graph, gqJh nodes)
		{
			this.routingArea = VlAI.slVu(graph, nodes);
			// The margin is the larger rounded distance plus one grid spacing, or twice that
			// distance without a grid. With distances rounding to 10 and spacing 5 that gives 15
			// versus 20, and the routing area grows by the margin on every side.
			int i = System.Math.Max(gqw7.a(this.GetNodeDistance()), gqw7.a(this.GetEdgeDistance()));
			double j;
			if (this.IsGridEnabled())
			{
				j = ((double)(i + this.GetGridSpacing()));
			}
			else
			{
				j = ((double)(2 * i));
			}
			double l = j;
			this.extendedBounds = new DqDb(routingArea.X - l, routingArea.Y - l, routingArea.Aj2A + 2 * l, routingArea.Vj2V + 2 * l);
		}

		/// <summary>
		/// Each call uses a fresh collector that appends to the given list without clearing it.
		/// </summary>
		private void FindFreeRectangles(LqyC graph, bool horizontal, System.Collections.Generic.IList<object> rectangles)
		{
			CenterLineFinder.FreeRectangleCollector sweep = new CenterLineFinder.FreeRectangleCollector(this, rectangles);
			sweep.Sweep(graph, horizontal, this.extendedBounds, graph.Vjbm(), graph.Cjbp());
		}

		/// <summary>
		/// Cells for which CreateCenterLine returns null are skipped. The flag stored with each
		/// line is the negation of routingArea.vjxN(cell), the same test AddObstacle uses against
		/// the sweep bounds.
		/// </summary>
		private void CreateCenterLines(System.Collections.Generic.ICollection<object> rectangles, System.Collections.Generic.IList<object> result, bool horizontal, bool snapToGrid)
		{
			IIterator iterator = mqf8.c(rectangles);
			while (iterator.HasNext())
			{
				DqDb cell = (DqDb) iterator.Next();
				PA5Z internalSegment = CreateCenterLine(cell, 0, horizontal, snapToGrid, this.GetGridOrigin(), GetGridSpacing());
				if (internalSegment == null)
				{
					continue;
				}
				bool isConnected = !routingArea.vjxN(cell);
				result.Add(new kAbD(internalSegment, isConnected, cell));
			}
		}

		/// <summary>
		/// For each direction, segments that survive FilterByLength are taken in weight order until
		/// maximumLineCount are accepted. A segment is skipped when it lies too close to a line
		/// already accepted in either direction, and every rejected segment is passed to
		/// graph.ejbq. If none is accepted, the first weighted segment is added anyway. The
		/// combined list is re-sorted before Djb6 releases the weight map, because the comparer
		/// reads that map.
		/// </summary>
		private System.Collections.Generic.IList<object> SelectCenterLines(LqyC graph, System.Collections.Generic.IList<object>[] centerLines, gqJh nodes)
		{
			NqCc weights = graph.IjbT();
			Lqf3 result = new Lqf3(2 * maximumLineCount);
			for (int i = 0; i < centerLines.Length; i++)
			{
				System.Collections.Generic.IList<object> originalList = centerLines[i];
				if (originalList.Count == 0)
				{
					continue;
				}
				Lqf3 sortedList = this.FilterByLength(originalList);
				this.AssignWeights(graph, sortedList, nodes, weights);
				int num = 0;
				for (int i1 = 0; i1 < sortedList.get_Count(); i1++)
				{
					kAbD segment = (kAbD) sortedList.get_Item(i1);
					if (num >= maximumLineCount)
					{
						graph.ejbq(segment.Vjew());
						continue;
					}
					if (!this.IsSeparated(result, segment))
					{
						graph.ejbq(segment.Vjew());
						continue;
					}
					result.Add(segment);
					num++;
				}
				if (num == 0)
				{
					result.Add(sortedList.get_Item(0));
				}
			}
			Eqfc.a(result, this.CreateWeightComparer(weights));
			graph.Djb6(weights);
			return result;
		}

		/// <summary>
		/// Sorts the caller's list in place by descending d() and copies it up to the first segment
		/// no longer than minimumLength. That stop does not apply while result.rr() is true.
		/// </summary>
		private Lqf3 FilterByLength(System.Collections.Generic.IList<object> segments)
		{
			Eqfc.a(segments, new CenterLineFinder.DescendingSegmentLengthComparer());
			Lqf3 result = new Lqf3(segments.Count);
			IIterator iterator = mqf8.c(segments);
			while (iterator.HasNext())
			{
				kAbD internalSegment = (kAbD) iterator.Next();
				if (internalSegment.d() <= minimumLength && !result.rr())
				{
					break;
				}
				result.Add(internalSegment);
			}
			return result;
		}

		/// <summary>
		/// A segment's weight is the sum, over all nodes, of its gap to the node bounds along x and
		/// along y, measured from s1.c(). Each gap is capped at 40 percent of extendedBounds.Aj2A
		/// or Vj2V, and the total is rounded half up. With 200 by 100 bounds the caps are 80 and
		/// 40, so a node 100 away in x and 10 in y adds 90.
		/// </summary>
		private void AssignWeights(LqyC graph, System.Collections.Generic.IList<object> segments, gqJh nodes, NqCc weights)
		{
			if (mqf8.b((System.Collections.Generic.ICollection<object>) segments))
			{
				return;
			}
			// Node rectangles go once into a temporary map, which is released with Djb6 after all
			// segments are weighted.
			NqCc nodeCells = graph.IjbT();
			nodes.nj5c();
			while (nodes.vj5N())
			{
				nodeCells.Set(nodes.qjnJ, ToRectangle(graph.yj2l(nodes.qjnJ)));
				nodes.fj57();
			}
			double xSpread = 0.4 * extendedBounds.Aj2A, ySpread = 0.4 * extendedBounds.Vj2V;
			IIterator iterator = mqf8.c(segments);
			while (iterator.HasNext())
			{
				kAbD s1 = (kAbD) iterator.Next();
				s1.a(graph);
				double weight = 0.0;
				nodes.nj5c();
				while (nodes.vj5N())
				{
					DqDb cell = (DqDb)nodeCells.Get(nodes.qjnJ);
					weight += System.Math.Min(System.Math.Abs(GetDistance(s1.c(), cell, true)), xSpread);
					weight += System.Math.Min(System.Math.Abs(GetDistance(s1.c(), cell, false)), ySpread);
					nodes.fj57();
				}
				weights.SetDouble(s1.Vjew(), System.Math.Floor(weight + 0.5));
			}
			graph.Djb6(nodeCells);
			// Weights must be stored before this sort, because SegmentWeightComparer reads them
			// from the map.
			Eqfc.a(segments, this.CreateWeightComparer(weights));
		}

		/// <summary>
		/// Two segments conflict when their a() values match and their e() values differ by less
		/// than twice the edge distance. With an edge distance of 5, e values 100 and 109 conflict
		/// while 100 and 110 do not.
		/// </summary>
		private bool IsSeparated(System.Collections.Generic.ICollection<object> selected, kAbD segment)
		{
			IIterator iterator = mqf8.c(selected);
			while (iterator.HasNext())
			{
				kAbD s2 = (kAbD) iterator.Next();
				if (segment.a() == s2.a() && s2.e() - 2 * GetEdgeDistance() < segment.e() && segment.e() < s2.e() + 2 * GetEdgeDistance())
				{
					return false;
				}
			}
			return true;
		}

		private System.Collections.Generic.IComparer<object> CreateWeightComparer(NqCc weights)
		{
			return new CenterLineFinder.SegmentWeightComparer(weights);
		}

		/// <summary>
		/// Projects both rectangles onto x (X to X + Aj2A) or y (Y to Y + Vj2V) and returns their
		/// signed gap.
		/// </summary>
		private static double GetDistance(DqDb first, DqDb second, bool horizontal)
		{
			double i1 = horizontal ? first.X : first.Y;
			double j1 = horizontal ? first.X + first.Aj2A : first.Y + first.Vj2V;
			double i2 = horizontal ? second.X : second.Y;
			double j2 = horizontal ? second.X + second.Aj2A : second.Y + second.Vj2V;
			return GetIntervalDistance(i1, j1, i2, j2);
		}

		/// <summary>
		/// Gives a negative gap when the second interval lies wholly before the first, a positive
		/// gap when it lies after, and 0 when the two overlap or touch. For example, [10,20]
		/// against [0,5] gives -5, and [0,5] against [10,20] gives 5. Callers take the absolute
		/// value.
		/// </summary>
		private static double GetIntervalDistance(double min1, double max1, double min2, double max2)
		{
			if (max2 < min1)
			{
				return max2 - min1;
			}
			if (max1 < min2)
			{
				return min2 - max1;
			}
			return 0;
		}

		/// <summary>
		/// placement picks the fixed coordinate p1 and the direction z1: 0 follows horizontal and
		/// uses pjsN or djsi, 1 to 4 each use one cell side with a fixed direction, and any other
		/// value returns null. The extent applies Ceiling to Ajs6 or ojsB and Floor to rjse or
		/// sjsb.
		/// </summary>
		internal static PA5Z CreateCenterLine(DqDb cell, sbyte placement, bool horizontal, bool snapToGrid, fhpl gridOrigin, double gridSpacing)
		{
			double p1;
			bool z1;
			switch (placement)
			{
				case 0:
					z1 = horizontal;
					p1 = horizontal ? Math.Ceiling(cell.pjsN) : Math.Ceiling(cell.djsi);
					break;

				case 1:
					p1 = Math.Floor(cell.rjse());
					z1 = false;
					break;

				case 4:
					p1 = Math.Ceiling(cell.ojsB());
					z1 = true;
					break;

				case 3:
					p1 = Math.Ceiling(cell.Ajs6());
					z1 = false;
					break;

				case 2:
					p1 = Math.Floor(cell.sjsb());
					z1 = true;
					break;

				default:
					return null;
			}

			double t1 = z1 ? Math.Ceiling(cell.Ajs6()) : Math.Ceiling(cell.ojsB());
			double t2 = z1 ? Math.Floor(cell.rjse()) : Math.Floor(cell.sjsb());

			// Snapping runs p1, t1 and t2 through lAb4.a against the grid origin rounded by
			// gqw7.a. A NaN result, or an end before the start, discards the cell.
			if (snapToGrid)
			{
				double cv1 = z1 ? gridOrigin.X : gridOrigin.Y;
				int v1 = gqw7.a(cv1);

				double ct1 = z1 ? cell.ojsB() : cell.Ajs6();
				double ct2 = z1 ? cell.sjsb() : cell.rjse();

				p1 = lAb4.a(p1, v1, gridSpacing, ct1, ct2);
				t1 = lAb4.a(t1, v1, gridSpacing, true);
				t2 = lAb4.a(t2, v1, gridSpacing, false);

				if (Double.IsNaN(p1))
				{
					return null;
				}

				if (Double.IsNaN(t1))
				{
					return null;
				}

				if (Double.IsNaN(t2))
				{
					return null;
				}

				if (t2 < t1)
				{
					return null;
				}
			}

			// Horizontal lines vary in the first and third coordinates at a fixed p1; vertical
			// lines vary in the second and fourth.
			if (z1)
			{
				return new PA5Z(t1, p1, t2, p1);
			}
			else
			{
				return new PA5Z(p1, t1, p1, t2);
			}
		}

		internal static DqDb ToRectangle(eAYX bounds)
		{
			return new DqDb(bounds.X, bounds.Y, bounds.Aj2A, bounds.Vj2V);
		}

		/// <summary>
		/// A null array counts as containing an empty collection; otherwise the result is true as
		/// soon as mqf8.b flags any element.
		/// </summary>
		internal static bool ContainsEmpty(System.Collections.Generic.ICollection<object>[] collections)
		{
			if (collections == null)
			{
				return true;
			}
			else
			{
				for (int i = 0; i < collections.Length; i++)
				{
					if (mqf8.b(collections[i]))
					{
						return true;
					}
				}
				return false;
			}
		}

		// Helper classes.
		private sealed class FreeRectangleCollector : CenterLineFinder.FreeRectangleSweep
		{
			private readonly System.Collections.Generic.IList<object> rectangles;
			public FreeRectangleCollector(CenterLineFinder finder, System.Collections.Generic.IList<object> rectangles) : base(finder)
			{
				this.rectangles = rectangles;
			}

			/// <summary>
			/// Values already arrive in x, y, width, height order, because AddFreeArea swaps the
			/// axes back for vertical sweeps.
			/// </summary>
			protected override void AddFreeRectangle(double x, double y, double width, double height)
			{
				rectangles.Add(new DqDb(x, y, width, height));
			}
		}

		/// <summary>
		/// Sweep overwrites the bounds, events and direction fields on every call, and the obstacle
		/// helpers rely on them, so they only work during a Sweep.
		/// </summary>
		private abstract class FreeRectangleSweep
		{
			private DqDb referenceBounds; // Reference rectangle.
			private Lqf3 events;
			private bool horizontal; // False if top-bottom sweeping; True if left-right.
			private readonly CenterLineFinder finder;

			protected FreeRectangleSweep(CenterLineFinder finder)
			{
				this.finder = finder;
			}

			protected abstract void AddFreeRectangle(double x, double y, double width, double height);

			internal void Sweep(LqyC graph, bool horizontal, DqDb bounds, gqJh nodes, fqJR edges)
			{
				nodes.nj5c();
				edges.nj5c();
				// When nodes.lj5o and edges.lj5o are both zero nothing is emitted, which leads to
				// the fallback line in ComputeCenterLines.
				if (nodes.lj5o == 0 && edges.lj5o == 0)
				{
					return;
				}
				this.horizontal = horizontal;
				this.referenceBounds = bounds;
				this.events = new Lqf3((2 * nodes.lj5o + edges.lj5o + 2) * 2);
				this.AddNodeObstacles(graph, nodes);
				this.AddEdgeObstacles(graph, edges);
				// The frame pair is reversed: its closing event sits one unit before the bounds
				// and its opening event one unit after. Free space in the cross range therefore
				// starts just before the bounds, and the last event emits every run still open.
				double margin = 1;
				if (horizontal)
				{
					CenterLineFinder.SweepEvent frameEvent = new CenterLineFinder.SweepEvent(bounds.rjse() + margin, bounds.ojsB(), bounds.sjsb());
					events.Add(frameEvent);
					events.Add(new CenterLineFinder.SweepEvent(bounds.Ajs6() - margin, frameEvent));
				}
				else
				{
					CenterLineFinder.SweepEvent frameEvent = new CenterLineFinder.SweepEvent(bounds.sjsb() + margin, bounds.Ajs6(), bounds.rjse());
					events.Add(frameEvent);
					events.Add(new CenterLineFinder.SweepEvent(bounds.ojsB() - margin, frameEvent));
				}
				// On equal coordinates closings sort before openings, so space freed at a
				// coordinate is recorded before an obstacle starting there cuts it. The zero-width
				// areas this produces fall under the lAb4.fAiq threshold.
				Eqfc.c(events);

				// Status entries are ordered by cross-axis Coordinate, and each Value is the sweep
				// coordinate where free space from that Coordinate up to the next entry began. The
				// sentinels at both extremes give every lookup a neighbour below and above.
				aqaU status = new aqaU();
				status.a(new CenterLineFinder.SweepEntry(double.MinValue, double.MinValue));
				status.a(new CenterLineFinder.SweepEntry(double.MaxValue, double.MinValue));
				oqwb openEvents = new oqwb();
				khli abortHandler = khli.shl7(graph);

				for (int j = 0; j < events.get_Count(); j++)
				{
					abortHandler.nYq9();
					CenterLineFinder.SweepEvent n1 = (CenterLineFinder.SweepEvent) events.get_Item(j);
					CenterLineFinder.SweepEntry e1 = new CenterLineFinder.SweepEntry(n1.Min, n1.Coordinate);
					aqaU.Nqab e2 = status.c(e1); // Closest entry below.
					aqaU.Nqab e3 = e2;
					// An opening event ends each free run it overlaps, walking from the entry
					// below Min up to Max. Each such entry emits the area between its Value and
					// this event, clipped to [Min, Max] and to the next entry.
					if (n1.IsOpening())
					{
						while (e3 != null && ((CenterLineFinder.SweepEntry) e3.c()).Coordinate < n1.Max)
						{
							CenterLineFinder.SweepEntry e7 = (CenterLineFinder.SweepEntry) e3.c();
							this.EmitFreeAreas(openEvents, n1, e7, Math.Min(n1.Max, ((CenterLineFinder.SweepEntry) e3.a().c()).Coordinate));
							e3 = e3.a();
						}
						openEvents.Add(n1);
						continue;
					}
					// A closing event frees [Min, Max] from this coordinate on: an entry at Min
					// takes this coordinate as Value, and an entry at Max restores upperValue, the
					// run that held Max before. The NaN in the lookup key is ignored because
					// entries compare by Coordinate only.
					openEvents.Remove(n1.OpeningEvent);
					e3 = status.c(new CenterLineFinder.SweepEntry(n1.Max, double.NaN));
					double upperValue = ((CenterLineFinder.SweepEntry) e3.c()).Value;
					aqaU.Nqab e6 = status.a(e2, e1);
					// If Min and Max lie in the same run, the new Min entry becomes the nearest
					// entry below Max, so the Max entry is placed after it.
					if (e2.Equals(e3))
					{
						e3 = e6;
					}
					aqaU.Nqab e8 = status.a(e3, new CenterLineFinder.SweepEntry(n1.Max, upperValue));
					if (!e6.a().Equals(e8))
					{
						status.a(e6.a(), e8.b());
					}
				}
			}

			/// <summary>
			/// The cross interval runs from the larger of Min and entry.Coordinate to end, and the
			/// sweep extent runs from entry.Value to the event. Start and end points of still-open
			/// obstacles are merged in, and only stretches with zero overlap are emitted. For [0,
			/// 100] with one open obstacle over [30, 60], this gives [0, 30] and [60, 100].
			/// </summary>
			private void EmitFreeAreas(oqwb openEvents, CenterLineFinder.SweepEvent sweepEvent, CenterLineFinder.SweepEntry entry, double end)
			{
				double maximum = Math.Max(sweepEvent.Min, entry.Coordinate);
				double xWidth = sweepEvent.Coordinate - entry.Value;
				double widthToRight = end - maximum;
				// Slivers no wider than lAb4.fAiq on either axis are skipped.
				if (xWidth > lAb4.fAiq && widthToRight > lAb4.fAiq)
				{
					Lqf3 pointList = new Lqf3();
					CenterLineFinder.IntervalPoint p1 = new CenterLineFinder.IntervalPoint(maximum, true);
					pointList.Add(p1);
					CenterLineFinder.IntervalPoint p2 = new CenterLineFinder.IntervalPoint(end, false);
					pointList.Add(p2);
					IIterator iterator = openEvents.ri();
					while (iterator.HasNext())
					{
						CenterLineFinder.SweepEvent e = (CenterLineFinder.SweepEvent) iterator.Next();
						pointList.Add(new CenterLineFinder.IntervalPoint(e.Min, true));
						pointList.Add(new CenterLineFinder.IntervalPoint(e.Max, false));
					}

					Eqfc.c(pointList);
					bool isStart = false;
					double start = Double.NaN;
					int count = 0;
					for (int i = 0; i < pointList.get_Count(); i++)
					{
						CenterLineFinder.IntervalPoint wrap = (CenterLineFinder.IntervalPoint) pointList.get_Item(i);
						// p1 and p2 are found by reference, since IntervalPoint does not override
						// Equals.
						if (wrap.Equals(p1))
						{
							isStart = true;
							start = maximum;
						}
						else if (wrap.Equals(p2))
						{
							if (count == 0)
							{
								AddFreeArea(entry.Value, start, xWidth, end - start);
							}
							return;
						}
						else if (wrap.IsStart)
						{
							if (count == 0 && isStart)
							{
								AddFreeArea(entry.Value, start, xWidth, wrap.Value - start);
							}
							count++;
						}
						else
						{
							count--;
							if (count == 0)
							{
								start = wrap.Value;
							}
						}
					}
				}
			}

			/// <summary>
			/// Each consecutive pair of path points forms a segment. Horizontal sweeps count it
			/// when lAb4.b(c(), f()) holds and vertical sweeps when lAb4.b(b(), e()) holds. Each
			/// counted segment becomes a rectangle through lAb4.a with the edge distance.
			/// </summary>
			private void AddEdgeObstacles(LqyC graph, fqJR edges)
			{
				edges.nj5c();
				while (edges.vj5N())
				{
					fhpl[] points = lAb4.a(graph.hja6(edges.SjnK).Fhp9());
					for (int i = 1; i < points.Length; i++)
					{
						PA5Z lPa = new PA5Z(points[i - 1].rhp3, points[i - 1].LhpO, points[i].rhp3, points[i].LhpO);
						bool isObstacle;
						if (!finder.parallelSegmentsOnly && lAb4.a(lPa.a(), lPa.d()))
						{
							isObstacle = true;
						}
						else if (horizontal)
						{
							isObstacle = lAb4.b(lPa.c(), lPa.f());
						}
						else
						{
							isObstacle = lAb4.b(lPa.b(), lPa.e());
						}
						if (isObstacle)
						{
							AddObstacle(lAb4.a(lPa, finder.GetEdgeDistance()));
						}
					}
					edges.fj57();
				}
			}

			/// <summary>
			/// Uses the larger distance, rounded up to a whole grid step when the grid is on and
			/// the step exceeds 1, plus 5. A gap of 7 with step 5 gives 10 + 5 = 15, and 12 without
			/// a grid.
			/// </summary>
			private double GetHandleThickness()
			{
				double gap = Math.Max(finder.GetNodeDistance(), finder.GetEdgeDistance());
				double step = finder.GetGridSpacing();
				double handleThickness = gap;
				if (finder.IsGridEnabled())
				{
					// The new value is rounded to the next 'step'.
					if (step > 1)
					{
						handleThickness = Math.Ceiling(gap / step) * step;
					}
				}
				return handleThickness + 5;
			}

			/// <summary>
			/// Nodes marked true in the graph's LlQv.KlQe data contribute side segments from
			/// lAb4.a(bounds): entries 0 and 2 in horizontal sweeps, 1 and 3 in vertical ones, or
			/// all of them with useAllNodeSides. Every other node contributes one rectangle built
			/// from its bounds and the handle thickness.
			/// </summary>
			private void AddNodeObstacles(LqyC graph, gqJh nodes)
			{
				double handleThickness = GetHandleThickness();

				IDataProvider portOwnerMap = graph.ijb7(LlQv.KlQe);

				nodes.nj5c();
				while (nodes.vj5N())
				{
					rAp6 node = nodes.qjnJ;
					eAYX bounds = graph.yj2l(node);
					DqDb nodeCell = lAb4.a(bounds.X, bounds.Y, bounds.Aj2A, bounds.Vj2V, handleThickness);
					if (portOwnerMap != null && portOwnerMap.GetBool(node))
					{
						PA5Z[] segments = lAb4.a(bounds);
						if (finder.useAllNodeSides)
						{
							for (int i = 0; i < segments.Length; i++)
							{
								AddObstacle(lAb4.a(segments[i], finder.GetEdgeDistance()));
							}
						}
						else if (horizontal)
						{
							AddObstacle(lAb4.a(segments[0], finder.GetEdgeDistance()));
							AddObstacle(lAb4.a(segments[2], finder.GetEdgeDistance()));
						}
						else
						{
							AddObstacle(lAb4.a(segments[1], finder.GetEdgeDistance()));
							AddObstacle(lAb4.a(segments[3], finder.GetEdgeDistance()));
						}
					}
					else
					{
						AddObstacle(nodeCell);
					}
					nodes.fj57();
				}
			}

			/// <summary>
			/// Obstacles failing referenceBounds.vjxN are dropped. The rest are clipped with TjsG
			/// so no event leaves the bounds, then produce an opening at the clipped sweep start
			/// and a closing at the clipped end.
			/// </summary>
			private void AddObstacle(DqDb obstacle)
			{
				if (referenceBounds.vjxN(obstacle))
				{
					DqDb intersection = referenceBounds.TjsG(obstacle);
					CenterLineFinder.SweepEvent l1 = horizontal ? new CenterLineFinder.SweepEvent(intersection.Ajs6(), intersection.ojsB(), intersection.sjsb()) : new CenterLineFinder.SweepEvent(intersection.ojsB(), intersection.Ajs6(), intersection.rjse());
					events.Add(l1);
					events.Add(new CenterLineFinder.SweepEvent(horizontal ? intersection.rjse() : intersection.sjsb(), l1));
				}
			}

			/// <summary>
			/// Uses &gt;= lAb4.fAiq where EmitFreeAreas uses &gt;, so a split piece exactly at the
			/// threshold is kept.
			/// </summary>
			private void AddFreeArea(double x, double y, double width, double height)
			{
				if (width >= lAb4.fAiq && height >= lAb4.fAiq)
				{
					if (horizontal)
					{
						AddFreeRectangle(x, y, width, height);
					}
					else
					{
						AddFreeRectangle(y, x, height, width);
					}
				}
			}
		}

		private sealed class DescendingLengthComparer : System.Collections.Generic.IComparer<object>
		{
			public DescendingLengthComparer()
			{
			}

			public int Compare(object d, object e)
			{
				return -lAb4.a(((AA4F)d).bjxM(), ((AA4F)e).bjxM());
			}
		}

		private sealed class DescendingSegmentLengthComparer : System.Collections.Generic.IComparer<object>
		{
			public DescendingSegmentLengthComparer()
			{
			}

			public int Compare(object d, object e)
			{
				return -lAb4.a(((kAbD)d).d(), ((kAbD)e).d());
			}
		}

		/// <summary>
		/// Orders by weight first. On equal weight, a segment whose f() is false precedes one whose
		/// f() is true, and then d() is compared in the same reversed order as
		/// DescendingSegmentLengthComparer.
		/// </summary>
		private sealed class SegmentWeightComparer : System.Collections.Generic.IComparer<object>
		{
			private readonly NqCc weights;
			public SegmentWeightComparer(NqCc weights)
			{
				this.weights = weights;
			}

			public int Compare(object d, object e)
			{
				kAbD segment1 = (kAbD) d;
				kAbD segment2 = (kAbD) e;
				int result = lAb4.a(weights.GetDouble(segment1.Vjew()), weights.GetDouble(segment2.Vjew()));
				if (result != 0)
					return result;
				if (segment1.f() != segment2.f())
				{
					if (segment2.f())
						return -1;
					else
						return 1;
				}
				return -lAb4.a(segment1.d(), segment2.d());
			}
		}

		/// <summary>
		/// Compares by Value only, so a start and an end at the same value tie.
		/// </summary>
		private class IntervalPoint : System.IComparable
		{
			internal readonly double Value;
			internal readonly bool IsStart;

			internal IntervalPoint(double value, bool isStart)
			{
				Value = value;
				IsStart = isStart;
			}

			public virtual int CompareTo(object d)
			{
				return aA0I.uA6H(this.Value, ((CenterLineFinder.IntervalPoint) d).Value);
			}
		}

		/// <summary>
		/// Ordered by Coordinate alone, which lets a lookup key carry any Value, even NaN.
		/// </summary>
		private class SweepEntry : System.IComparable
		{
			internal readonly double Coordinate;
			internal readonly double Value;

			internal SweepEntry(double coordinate, double value)
			{
				Coordinate = coordinate;
				Value = value;
			}

			public virtual int CompareTo(object d)
			{
				return aA0I.uA6H(this.Coordinate, ((CenterLineFinder.SweepEntry) d).Coordinate);
			}

			public override System.String ToString()
			{
				return "SweepEntry{coordinate=" + Coordinate + ", value=" + Value + "}";
			}
		}

		/// <summary>
		/// A closing event copies Min and Max from the opening event it references, and that
		/// reference is what marks it as a closing.
		/// </summary>
		private class SweepEvent : System.IComparable
		{
			internal readonly CenterLineFinder.SweepEvent OpeningEvent;
			internal readonly double Coordinate; // Coordinate of the event.
			internal readonly double Min;
			internal readonly double Max;

			internal SweepEvent(double coordinate, CenterLineFinder.SweepEvent openingEvent)
			{
				OpeningEvent = openingEvent;
				Coordinate = coordinate;
				this.Min = openingEvent.Min;
				this.Max = openingEvent.Max;
			}

			internal SweepEvent(double coordinate, double min, double max)
			{
				OpeningEvent = null;
				Coordinate = coordinate;
				this.Min = min;
				this.Max = max;
			}

			internal bool IsOpening()
			{
				return OpeningEvent == null;
			}

			public virtual int CompareTo(object d)
			{
				CenterLineFinder.SweepEvent other = (CenterLineFinder.SweepEvent) d;
				int result = lAb4.a(Coordinate, other.Coordinate);
				if (result != 0)
					return result;
				// Else sort by type, closings first.
				if (this.IsOpening() != other.IsOpening())
				{
					if (this.IsOpening())
						return 1;
					else
						return -1;
				}
				return 0;
			}

			public override System.String ToString()
			{
				return "SweepEvent{open=" + this.IsOpening() + ", c=" + Coordinate + ", min=" + Min + ", max=" + Max + "}";
			}
		}
	}
}
