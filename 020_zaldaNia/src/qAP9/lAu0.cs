/*
 * Reports pairs of items whose bounding boxes overlap or touch, by sweeping along BAxN while a
 * static interval tree holds the cAx7 ranges of the active items, and supplies distance helpers
 * for points, segments, vAxE boxes and nhmK rectangles. MAu6 turns each item into a start event
 * and an end event and sorts them. At each start it queries the tree for active intervals before
 * inserting its own; each end removes one. Intervals keep their list cell so removal is direct,
 * and freed cells are recycled through a free chain.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace qAP9 {
	public static class lAu0{
		/// <summary>
		/// Both arguments must be non-null, or ArgumentException is thrown. The handler gets the
		/// Data of each overlapping pair, with the later-processed start's item first, so each pair
		/// is reported once.
		/// </summary>
		public static void MAu6(qqOh objects, wAuB iHandler)	{
			if (objects == null)		{
				throw new ArgumentException("YList must not be null");
			}
			if (iHandler == null)		{
				throw new ArgumentException("IntersectionHandler must not be null");
			}
			SweepEvent[] events = CreateEvents(objects);
			new nqat();
			double min = double.MaxValue;
			double max = double.MinValue;
			// The tree range runs from the lowest cAx7 to the highest cAx7 plus height over items
			// with non-negative height. With none, the sentinels stay, but then no events exist
			// and the loop below does nothing.
			for (HhGx cell = objects.kqOD; cell != null; cell = cell.ShGg())		{
				vAxE bounds = ((pAuO)cell.AhGX).Oje4;
				double height = bounds.rhmJ;
				if (height >= 0.0)			{
					min = Math.Min(min, bounds.cAx7);
					max = Math.Max(max, bounds.cAx7 + height);
				}
			}
			// Fifteen buckets form a complete binary tree: nodes 0–6 are inner, 7–14 are leaves.
			IIntervalStructure tree = new IntervalTree(min, max, 15);
			new nqat();
			for (int i = 0; i < events.Length; i++)		{
				SweepEvent sweepEvent = events[i];
				switch (sweepEvent.Kind)
				{
				// A start first reports every active overlapping interval and only then joins the
				// tree, so an item never meets itself. Ends sort after starts at equal
				// coordinates, so boxes that merely touch along BAxN are still reported.
				case 0:
					tree.Query(sweepEvent.Range, iHandler);
					tree.Insert(sweepEvent.Range);
					break;
				case 1:
					tree.Remove(sweepEvent.Range);
					break;
				}
			}
		}

		/// <summary>
		/// Items with negative width or height are skipped. Each other item gives one Interval
		/// carrying the item as Data, shared by a start (kind 0) at BAxN and an end (kind 1) at
		/// BAxN plus width. For example, BAxN 2, cAx7 5, width 3, height 4 gives the interval [5,9]
		/// with events at 2 and 5.
		/// </summary>
		internal static SweepEvent[] CreateEvents(qqOh objects)	{
			qqOh events = new qqOh();
			for (WVYw cursor = objects.Cursor(); cursor.vj5N(); cursor.fj57())		{
				pAuO item = (pAuO)cursor.sj55;
				vAxE bounds = item.Oje4;
				double height = bounds.rhmJ;
				double width = bounds.EhmX;
				if (height < 0.0)			{
					continue;
				}
				if (width < 0.0)			{
					continue;
				}
				Interval range = new Interval(bounds.cAx7, bounds.cAx7 + height, item);
				SweepEvent start = new SweepEvent(bounds.BAxN, 0, range);
				SweepEvent end = new SweepEvent(bounds.BAxN + width, 1, range);
				events.Add(start);
				events.Add(end);
			}
			SweepEvent[] result = new SweepEvent[events.Count];
			events.fqOd(result);
			Mqfm.a(result, new SweepEventComparer());
			return result;
		}

		internal class SweepEvent	{
			internal readonly double Coordinate;

			internal readonly int Kind;

			internal readonly Interval Range;

			public SweepEvent(double coordinate, int kind, Interval range)
			{
				Range = range;
				Coordinate = coordinate;
				Kind = kind;
			}

			public virtual double GetCoordinate()
			{
				return Coordinate;
			}

			public virtual int GetKind()
			{
				return Kind;
			}

			public virtual Interval GetRange()
			{
				return Range;
			}
		}

		/// <summary>
		/// Sorts by coordinate, then starts before ends; equal kinds at one coordinate compare as
		/// 0.
		/// </summary>
		internal class SweepEventComparer : IComparer<object>	{
			public virtual int Compare(object o1, object o2)
			{
				SweepEvent first = (SweepEvent)o1;
				SweepEvent second = (SweepEvent)o2;
				if (first.Coordinate < second.Coordinate)
				{
					return -1;
				}
				if (first.Coordinate > second.Coordinate)
				{
					return 1;
				}
				if (first.Kind == 0 && second.Kind == 1)
				{
					return -1;
				}
				if (first.Kind == 1 && second.Kind == 0)
				{
					return 1;
				}
				return 0;
			}

			public override bool Equals(object o)
			{
				return false;
			}
		}

		internal class Interval	{
			internal readonly double Min;

			internal readonly double Max;

			internal readonly int Index;

			internal object Data;

			internal HhGx Cell;

			public Interval(double min, double max, object data)
				: this(min, max, data, 0)
			{
			}

			public Interval(double min, double max, object data, int index)
			{
				Min = min;
				Max = max;
				Index = index;
				Data = data;
			}
		}

		/// <summary>
		/// Buckets are heap-indexed: node n has children 2n+1 and 2n+2. Insert, Remove and Query
		/// descend by the same split rule, so Remove finds the bucket that Insert used. An interval
		/// goes left while its Max is below split and right while its Min is above it, and stops at
		/// the first node whose split it covers, or at a leaf.
		/// </summary>
		internal class IntervalTree : IIntervalStructure	{
			internal qqOh[] Buckets;

			internal HhGx FreeCells;

			internal readonly double Min;

			internal readonly double Max;

			internal readonly double Extent;

			internal readonly int InnerNodeCount;

			internal IntervalTree(double min, double max, int bucketCount)
			{
				Buckets = new qqOh[bucketCount];
				for (int i = 0; i < Buckets.Length; i++)
				{
					Buckets[i] = new qqOh();
				}
				Min = min;
				Max = max;
				Extent = max - min + 1.0;
				InnerNodeCount = Buckets.Length / 2;
			}

			public virtual void Insert(Interval interval)
			{
				int node = 0;
				double low = Min;
				double high = Max;
				while (node < InnerNodeCount)
				{
					// Example with Min 0 and Max 100: [10,20] goes left to node 1 (split 25), then
					// to node 3 (split 12.5), which it covers, so it is stored there. [40,60]
					// covers 50 and stays at node 0.
					double split = 0.5 * (high - low);
					if (interval.Max < split)
					{
						node = (node << 1) + 1;
						high = split;
					}
					else
					{
						if (!(interval.Min > split))
						{
							break;
						}
						node = (node << 1) + 2;
						low = split;
					}
				}
				// Without a free cell, XqOG adds the interval and yields its cell. Otherwise the
				// head of the free chain is popped, filled and appended with MqOP.
				if (FreeCells == null)
				{
					interval.Cell = Buckets[node].XqOG(interval);
					return;
				}
				HhGx next = (HhGx)FreeCells.AhGX;
				FreeCells.AhGX = interval;
				Buckets[node].MqOP(FreeCells);
				interval.Cell = FreeCells;
				FreeCells = next;
			}

			/// <summary>
			/// The interval must be in the tree: its Cell is unlinked with WqOM and pushed onto the
			/// free chain, linked through AhGX.
			/// </summary>
			public virtual void Remove(Interval interval)
			{
				int node = 0;
				double low = Min;
				double high = Max;
				while (true)
				{
					if (node >= InnerNodeCount)
					{
						break;
					}
					double split = 0.5 * (high - low);
					if (interval.Max < split)
					{
						node = (node << 1) + 1;
						high = split;
						continue;
					}
					if (!(interval.Min > split))
					{
						break;
					}
					node = (node << 1) + 2;
					low = split;
				}
				Buckets[node].WqOM(interval.Cell);
				interval.Cell.AhGX = FreeCells;
				FreeCells = interval.Cell;
			}

			/// <summary>
			/// Each inner node mirrors the Insert rule. If the query covers split, every interval
			/// stored at that node covers split too, so all are reported untested and both subtrees
			/// are searched. Otherwise entries are tested with inclusive bounds, so touching
			/// counts, and only one side is searched, because intervals stored on the other side
			/// lie strictly beyond split. Leaves are always tested.
			/// </summary>
			internal virtual void Query(Interval interval, wAuB handler, int node, double low, double high)
			{
				double split = 0.5 * (high - low);
				object data = interval.Data;
				if (node < InnerNodeCount)
				{
					if (interval.Max < split)
					{
						for (HhGx cell = Buckets[node].kqOD; cell != null; cell = cell.ShGg())
						{
							Interval other = (Interval)cell.AhGX;
							if (other.Max >= interval.Min && other.Min <= interval.Max)
							{
								handler.Ej2q(data, other.Data);
							}
						}
						Query(interval, handler, (node << 1) + 1, low, split);
						return;
					}
					if (!(interval.Min > split))
					{
						for (HhGx cell = Buckets[node].kqOD; cell != null; cell = cell.ShGg())
						{
							Interval other = (Interval)cell.AhGX;
							handler.Ej2q(data, other.Data);
						}
						Query(interval, handler, (node << 1) + 1, low, split);
						Query(interval, handler, (node << 1) + 2, split, high);
						return;
					}
					for (HhGx cell = Buckets[node].kqOD; cell != null; cell = cell.ShGg())
					{
						Interval other = (Interval)cell.AhGX;
						if (other.Max >= interval.Min && other.Min <= interval.Max)
						{
							handler.Ej2q(data, other.Data);
						}
					}
					Query(interval, handler, (node << 1) + 2, split, high);
					return;
				}
				for (HhGx cell = Buckets[node].kqOD; cell != null; cell = cell.ShGg())
				{
					Interval other = (Interval)cell.AhGX;
					if (other.Max >= interval.Min && other.Min <= interval.Max)
					{
						handler.Ej2q(data, other.Data);
					}
				}
			}

			public virtual void Query(Interval interval, wAuB handler)
			{
				Query(interval, handler, 0, Min, Max);
			}
		}

		internal interface IIntervalStructure
		{
			void Insert(Interval interval);

			void Remove(Interval interval);

			void Query(Interval interval, wAuB handler);
		}

		public interface wAuB
		{
			void Ej2q(object a, object b);
		}
	}

	internal static class GeometryDistances	{
		/// <summary>
		/// True only when (BYvb, lYvM) is exactly (0,-1), (0,1), (-1,0) or (1,0). A pair off by
		/// rounding takes the general path.
		/// </summary>
		private static bool IsAxisParallel(nhmK rectangle)
		{
			if (rectangle.BYvb() == 0.0 && rectangle.lYvM() == -1.0)
			{
				return true;
			}
			if (rectangle.BYvb() == 0.0 && rectangle.lYvM() == 1.0)
			{
				return true;
			}
			if (rectangle.BYvb() == -1.0 && rectangle.lYvM() == 0.0)
			{
				return true;
			}
			if (rectangle.BYvb() == 1.0 && rectangle.lYvM() == 0.0)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Builds a vAxE from the anchor qYv6/QYvB for each accepted pair, swapping Aj2A and Vj2V
		/// for the (±1,0) pairs; any other pair gives null. For (0,-1), an anchor of (10,20) with
		/// Aj2A 4 and Vj2V 3 gives x 10, y 17, width 4, height 3.
		/// </summary>
		private static vAxE ToRectangle(nhmK rectangle)
		{
			double x;
			double y;
			double height;
			double width;
			if (rectangle.BYvb() == 0.0 && rectangle.lYvM() == -1.0)
			{
				x = rectangle.qYv6();
				y = rectangle.QYvB() - rectangle.Vj2V;
				height = rectangle.Vj2V;
				width = rectangle.Aj2A;
			}
			else if (rectangle.BYvb() == 0.0 && rectangle.lYvM() == 1.0)
			{
				x = rectangle.qYv6() - rectangle.Aj2A;
				y = rectangle.QYvB();
				height = rectangle.Vj2V;
				width = rectangle.Aj2A;
			}
			else if (rectangle.BYvb() == 1.0 && rectangle.lYvM() == 0.0)
			{
				x = rectangle.qYv6();
				y = rectangle.QYvB();
				height = rectangle.Aj2A;
				width = rectangle.Vj2V;
			}
			else
			{
				if (rectangle.BYvb() != -1.0 || rectangle.lYvM() != 0.0)
				{
					return null;
				}
				x = rectangle.qYv6() - rectangle.Vj2V;
				y = rectangle.QYvB() - rectangle.Aj2A;
				height = rectangle.Aj2A;
				width = rectangle.Vj2V;
			}
			return new vAxE(x, y, width, height);
		}

		/// <summary>
		/// Axis-parallel rectangles are compared box to box with GjNp. Otherwise a YhmL hit at
		/// tolerance 0.001 gives 0, and anything else is measured against the uhmC corner polygon.
		/// </summary>
		internal static double Distance(vAxE rectangle, nhmK orientedRectangle)
		{
			if (IsAxisParallel(orientedRectangle))
			{
				return rectangle.GjNp(ToRectangle(orientedRectangle));
			}
			if (nhmK.YhmL(orientedRectangle, rectangle, 0.001))
			{
				return 0.0;
			}
			return Distance(rectangle, nhmK.uhmC(orientedRectangle));
		}

		internal static double Distance(nhmK rectangle, AA4F segment)
		{
			fhpl[] corners = nhmK.uhmC(rectangle);
			return Math.Min(Math.Min(Math.Min(Distance(new AA4F(corners[0], corners[1]), segment), Distance(new AA4F(corners[1], corners[2]), segment)), Distance(new AA4F(corners[2], corners[3]), segment)), Distance(new AA4F(corners[3], corners[0]), segment));
		}

		/// <summary>
		/// Takes the smallest of the four endpoint-to-other-segment distances, so segments that
		/// cross away from their endpoints give a positive value, not 0.
		/// </summary>
		private static double SegmentsDistance(double x1, double y1, double x2, double y2, double x3, double y3, double x4, double y4)
		{
			return Math.Min(Math.Min(Math.Min(PointSegmentDistance(x1, x2, y1, y2, x3, y3), PointSegmentDistance(x1, x2, y1, y2, x4, y4)), PointSegmentDistance(x3, x4, y3, y4, x1, y1)), PointSegmentDistance(x3, x4, y3, y4, x2, y2));
		}

		/// <summary>
		/// A non-null NA4E result gives 0. Otherwise the result is the smallest
		/// endpoint-to-other-segment distance.
		/// </summary>
		private static double Distance(AA4F first, AA4F second)
		{
			if (AA4F.NA4E(first, second) != null)
			{
				return 0.0;
			}
			return Math.Min(Math.Min(Math.Min(Distance(first, second.mjxT), Distance(first, second.djx6)), Distance(second, first.mjxT)), Distance(second, first.djx6));
		}

		/// <summary>
		/// Each polygon edge, wrapping from the last corner to the first, is measured against the
		/// box sides at BAxN, maxX, cAx7 and maxY.
		/// </summary>
		private static double Distance(vAxE rectangle, fhpl[] polygon)
		{
			double maxX = rectangle.BAxN + rectangle.Width;
			double maxY = rectangle.cAx7 + rectangle.Height;
			double distance = double.MaxValue;
			for (int i = 0; i < polygon.Length; i++)
			{
				fhpl p1 = polygon[i];
				fhpl p2 = polygon[(i + 1) % polygon.Length];
				distance = Math.Min(distance, SegmentsDistance(p1.rhp3, p1.LhpO, p2.rhp3, p2.LhpO, rectangle.BAxN, rectangle.cAx7, rectangle.BAxN, maxY));
				distance = Math.Min(distance, SegmentsDistance(p1.rhp3, p1.LhpO, p2.rhp3, p2.LhpO, maxX, rectangle.cAx7, maxX, maxY));
				distance = Math.Min(distance, SegmentsDistance(p1.rhp3, p1.LhpO, p2.rhp3, p2.LhpO, rectangle.BAxN, rectangle.cAx7, maxX, rectangle.cAx7));
				distance = Math.Min(distance, SegmentsDistance(p1.rhp3, p1.LhpO, p2.rhp3, p2.LhpO, rectangle.BAxN, maxY, maxX, maxY));
			}
			return distance;
		}

		/// <summary>
		/// Axis-parallel rectangles use the vAxE overload. Otherwise a Yhmn hit at tolerance 0.001
		/// gives 0; any other point is measured against each corner-polygon edge.
		/// </summary>
		internal static double Distance(nhmK rectangle, fhpl point)
		{
			if (IsAxisParallel(rectangle))
			{
				return Distance(ToRectangle(rectangle), point);
			}
			if (nhmK.Yhmn(rectangle, point, 0.001))
			{
				return 0.0;
			}
			fhpl[] corners = nhmK.uhmC(rectangle);
			double distance = double.MaxValue;
			int i = 0;
			while (i < corners.Length)
			{
				fhpl p1 = corners[i];
				fhpl p2 = corners[(i + 1) % corners.Length];
				distance = Math.Min(distance, PointSegmentDistance(p1.rhp3, p2.rhp3, p1.LhpO, p2.LhpO, point.rhp3, point.LhpO));
				i++;
			}
			return distance;
		}

		private static double Distance(vAxE rectangle, fhpl point)
		{
			if (rectangle.SjbO(point))
			{
				return 0.0;
			}
			return Math.Min(Math.Min(Math.Min(Math.Min(double.MaxValue, PointSegmentDistance(rectangle.BAxN, rectangle.BAxN, rectangle.cAx7, rectangle.cAx7 + rectangle.Height, point.rhp3, point.LhpO)), PointSegmentDistance(rectangle.BAxN + rectangle.Width, rectangle.BAxN + rectangle.Width, rectangle.cAx7, rectangle.cAx7 + rectangle.Height, point.rhp3, point.LhpO)), PointSegmentDistance(rectangle.BAxN, rectangle.BAxN + rectangle.Width, rectangle.cAx7, rectangle.cAx7, point.rhp3, point.LhpO)), PointSegmentDistance(rectangle.BAxN, rectangle.BAxN + rectangle.Width, rectangle.cAx7 + rectangle.Height, rectangle.cAx7 + rectangle.Height, point.rhp3, point.LhpO));
		}

		/// <summary>
		/// Parameters are x1, x2, y1, y2, then the point. With the segment start moved to the
		/// origin, a non-positive dot means the point lies before the start, and the result is its
		/// distance to the start. The reversed test catches points past the end. Between the two,
		/// the squared projection is subtracted, and rounding below zero is clamped. For segment
		/// (0,0)-(4,0) and point (2,3): the dots are 8 and 8, the projection is 64/16 = 4, and 13 -
		/// 4 = 9 gives 3. A zero-length segment gives the distance to its start.
		/// </summary>
		internal static double PointSegmentDistance(double x1, double x2, double y1, double y2, double px, double py)
		{
			x2 -= x1;
			y2 -= y1;
			px -= x1;
			py -= y1;
			double projection = 0.0;
			double dot = px * x2 + py * y2;
			if (dot > 0.0)
			{
				px = x2 - px;
				py = y2 - py;
				dot = px * x2 + py * y2;
				if (dot > 0.0)
				{
					projection = dot * dot / (x2 * x2 + y2 * y2);
				}
			}
			double distanceSquared = px * px + py * py - projection;
			if (distanceSquared < 0.0)
			{
				return 0.0;
			}
			return Math.Sqrt(distanceSquared);
		}

		internal static double Distance(AA4F segment, fhpl point)
		{
			double x1 = segment.mjxT.rhp3;
			double x2 = segment.djx6.rhp3;
			double y1 = segment.mjxT.LhpO;
			double y2 = segment.djx6.LhpO;
			double px = point.X;
			double py = point.Y;
			return PointSegmentDistance(x1, x2, y1, y2, px, py);
		}
	}
}
