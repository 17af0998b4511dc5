/*
 * Keeps, for one channel, a list of edge segments, two lists of gaps and a list of crossing
 * segments. The segment and crossing lists are kept ascending by Coordinate: every insert walks to
 * the first larger coordinate, and the move, search, crossing test and track count all rely on
 * that order. A segment's Coordinate must lie within [u(), v()], while its From..To span is
 * clipped to [w(), x()]. Crossing segments use the two ranges the other way round. EdgeComparer,
 * declared alongside, orders edges by a value looked up for each edge's far node.
 */
namespace qAP9 {
	using System.Collections.Generic;

	/// <summary>
	/// Orders edges meeting the fixed node by the KAd6 value of the data dataMap holds for each
	/// edge's opposite node. Equal values give 0, and so does a NaN on either side, since both
	/// comparisons are then false.
	/// </summary>
	internal class EdgeComparer : IComparer<object> {
		private rAp6 node;
		private IDataProvider dataMap;

		public EdgeComparer(rAp6 node, IDataProvider dataMap) {
			this.node = node;
			this.dataMap = dataMap;
		}

		public virtual int Compare(object first, object second) {
			zaldaNia.Algorithms.Edge firstEdge = (zaldaNia.Algorithms.Edge)first;
			zaldaNia.Algorithms.Edge secondEdge = (zaldaNia.Algorithms.Edge)second;
			rAp6 firstOpposite = firstEdge.jAye(node);
			rAp6 secondOpposite = secondEdge.jAye(node);
			LAc7.aAd3 firstData = (LAc7.aAd3)dataMap.Get(firstOpposite);
			LAc7.aAd3 secondData = (LAc7.aAd3)dataMap.Get(secondOpposite);
			double firstValue = ((LAc7.MAdT)firstData.a()).KAd6;
			double secondValue = ((LAc7.MAdT)secondData.a()).KAd6;
			if (firstValue < secondValue) {
				return -1;
			} else if (firstValue > secondValue) {
				return 1;
			} else  {
				return 0;
			}
		}
	}


	internal class Channel : hAg9 {
		private qqOh segments;
		/// <summary>
		/// Index 0 holds the gaps for first == true and index 1 those for first == false. Each list
		/// is created on its first AddGap.
		/// </summary>
		private qqOh[] gaps;
		private bool marked;
		private qqOh crossingSegments;
		private bool crossingSegmentsCreated;
		/// <summary>
		/// -1 means no cached count. GetTrackCount returns any other value as it is, without
		/// walking the segments.
		/// </summary>
		private int trackCount = -1;

		public Channel(double start, double end, double low, double high, bool vertical) : base(start, end, low, high, vertical) {
			gaps = new qqOh[2];
		}

		/// <summary>
		/// A coordinate outside [u(), v()] makes the call do nothing. from and to may come in
		/// either order; they are sorted and clamped to [w(), x()]. Example: with w() = 0 and x() =
		/// 10, from = 12 and to = -3 become a span of 0..10.
		/// </summary>
		public virtual void AddSegment(zaldaNia.Algorithms.Edge edge, double coordinate, double from, double to) {
			if (coordinate < u() || coordinate > v()) {
				return;
			}
			double min = System.Math.Min(from, to);
			to = System.Math.Max(from, to);
			from = min;
			if (from < w()) {
				from = w();
			}
			if (to > x()) {
				to = x();
			}
			Channel.Segment segment = null;
			if (segments != null) {
				bool done = false;
				HhGx node = segments.kqOD;
				// Smaller coordinates are skipped. At the first larger coordinate the new segment
				// is inserted there. A segment of the same edge at the same coordinate ends the
				// call with nothing added. Other edges at the same coordinate are passed, so the
				// new segment lands after them.
				while (node != null && !done) {
					double current = ((Channel.Segment)node.AhGX).Coordinate;
					if (current < coordinate) {
						node = segments.QqO6(node);
					} else if (current != coordinate) {
						segment = new Channel.Segment(edge, coordinate, from, to);
						node = segments.qqO3(segment, node);
						done = true;
					} else if (((Channel.Segment)node.AhGX).Edge == edge) {
						done = true;
					} else {
						node = segments.QqO6(node);
					}
				}
				// No larger coordinate was found, so the new segment belongs at the end of the
				// list.
				if (!done) {
					segment = new Channel.Segment(edge, coordinate, from, to);
					segments.Add(segment);
				}
			} else {
				segments = new qqOh();
				segment = new Channel.Segment(edge, coordinate, from, to);
				segments.Add(segment);
			}
		}

		public virtual WVYw GetSegmentCursor() {
			return segments == null ? null : segments.Cursor();
		}

		/// <summary>
		/// Removes at most one segment: the first at this coordinate whose span starts exactly at
		/// w() (atLow) or ends exactly at x() (otherwise). Exact double equality works here because
		/// AddSegment clamps spans to those very bounds.
		/// </summary>
		public virtual void RemoveSegmentAt(double coordinate, bool atLow) {
			if (segments == null) {
				return;
			}
			double low = w();
			double high = x();
			bool removed = false;
			WVYw cursor = segments.Cursor();
			while (cursor.vj5N() && !removed) {
				Channel.Segment segment = (Channel.Segment)cursor.sj55;
				bool matches;
				if (atLow) {
					matches = segment.From == low;
				} else {
					matches = segment.To == high;
				}
				if (matches) {
					if (coordinate == segment.Coordinate) {
						segments.GqON(cursor);
						removed = true;
					}
				}
				cursor.fj57();
			}
		}

		/// <summary>
		/// Same rule as RemoveSegmentAt, but the segment must also belong to the given edge.
		/// </summary>
		public virtual void RemoveSegment(zaldaNia.Algorithms.Edge edge, double coordinate, bool atLow) {
			if (segments == null) {
				return;
			}
			double low = w();
			double high = x();
			bool removed = false;
			WVYw cursor = segments.Cursor();
			while (cursor.vj5N() && !removed) {
				Channel.Segment segment = (Channel.Segment)cursor.sj55;
				bool matches;
				if (atLow) {
					matches = segment.From == low;
				} else {
					matches = segment.To == high;
				}
				if (matches && edge == segment.Edge && coordinate == segment.Coordinate) {
					segments.GqON(cursor);
					removed = true;
				}
				cursor.fj57();
			}
		}

		/// <summary>
		/// Matches by reference, not by field values, and removes only the first occurrence.
		/// </summary>
		public virtual void RemoveSegment(Channel.Segment segment) {
			if (segments == null) {
				return;
			}
			bool removed = false;
			WVYw cursor = segments.Cursor();
			while (cursor.vj5N() && !removed) {
				if ((Channel.Segment)cursor.sj55 == segment) {
					segments.GqON(cursor);
					removed = true;
				}
				cursor.fj57();
			}
		}

		/// <summary>
		/// Returns the first segment of the edge whose span touches the low bound (atLow) or the
		/// high bound, or null if there is none.
		/// </summary>
		public virtual Channel.Segment FindSegment(zaldaNia.Algorithms.Edge edge, bool atLow) {
			if (segments == null) {
				return null;
			}
			double low = w();
			double high = x();
			Channel.Segment result = null;
			bool found = false;
			WVYw cursor = segments.Cursor();
			while (cursor.vj5N() && !found) {
				Channel.Segment segment = (Channel.Segment)cursor.sj55;
				bool matches;
				if (atLow) {
					matches = segment.From == low;
				} else {
					matches = segment.To == high;
				}
				if (matches && edge == segment.Edge) {
					result = segment;
					found = true;
				}
				cursor.fj57();
			}
			return result;
		}

		/// <summary>
		/// Unlike the overload above, scans the whole list and keeps the last match. Given the
		/// ascending order, that is the edge's segment with the greatest coordinate.
		/// </summary>
		public virtual Channel.Segment FindSegment(zaldaNia.Algorithms.Edge edge) {
			if (segments == null) {
				return null;
			}
			Channel.Segment result = null;
			WVYw cursor = segments.Cursor();
			while (cursor.vj5N()) {
				Channel.Segment segment = (Channel.Segment)cursor.sj55;
				if (edge == segment.Edge) {
					result = segment;
				}
				cursor.fj57();
			}
			return result;
		}

		/// <summary>
		/// From and To are readonly, so a new segment with the same edge and coordinate takes the
		/// old one's place in its list node. The caller's object is left unchanged and is no longer
		/// in the list. vAgk selects whether the LhpO or the rhp3 components of the two points give
		/// the span, which is then clamped to [w(), x()].
		/// </summary>
		public virtual void UpdateSegmentExtent(Channel.Segment segment, fhpl first, fhpl second) {
			double low;
			double high;
			if (segments == null) {
				return;
			}
			if (vAgk) {
				low = System.Math.Min(first.LhpO, second.LhpO);
				high = System.Math.Max(first.LhpO, second.LhpO);
			} else {
				low = System.Math.Min(first.rhp3, second.rhp3);
				high = System.Math.Max(first.rhp3, second.rhp3);
			}
			low = System.Math.Max(low, w());
			high = System.Math.Min(high, x());
			Channel.Segment replacement = new Channel.Segment(segment.Edge, segment.Coordinate, low, high);
			bool replaced = false;
			HhGx node = segments.kqOD;
			while (node != null && !replaced) {
				if (node.AhGX == segment) {
					node.AhGX = replacement;
					replaced = true;
				} else {
					node = segments.QqO6(node);
				}
			}
		}

		/// <summary>
		/// Changes a segment's coordinate and keeps the list ordered. A target outside [u(), v()]
		/// is ignored, and so is one equal to the current coordinate.
		/// </summary>
		public virtual void MoveSegment(Channel.Segment segment, double coordinate) {
			if (segments == null) {
				return;
			}
			if (coordinate < u() || coordinate > v()) {
				return;
			}
			if (coordinate == segment.Coordinate) {
				return;
			}
			bool done = false;
			HhGx node;
			// Moving down puts the new place before the old one. The segment is inserted first,
			// and the same forward walk then goes on to remove the later node with the same edge.
			if (coordinate < segment.Coordinate) {
				node = segments.kqOD;
				while (node != null && !done) {
					double current = ((Channel.Segment)node.AhGX).Coordinate;
					if (current < coordinate) {
						node = segments.QqO6(node);
					} else if (current != coordinate) {
						segment.SetCoordinate(coordinate);
						segments.qqO3(segment, node);
						done = true;
					} else if (((Channel.Segment)node.AhGX).Edge == segment.Edge) {
						done = true;
					} else {
						node = segments.QqO6(node);
					}
				}
				done = false;
				while (node != null && !done) {
					if (((Channel.Segment)node.AhGX).Edge != segment.Edge) {
						node = segments.QqO6(node);
					} else {
						segments.WqOM(node);
						done = true;
					}
				}
			} else {
				// Moving up puts the old node first. It is removed, and the search for the new
				// place continues forward from that point.
				node = segments.kqOD;
				while (node != null && !done) {
					if (node.AhGX != segment) {
						node = segments.QqO6(node);
					} else {
						segments.WqOM(node);
						done = true;
					}
				}
				done = false;
				while (node != null && !done) {
					double current = ((Channel.Segment)node.AhGX).Coordinate;
					if (current < coordinate) {
						node = segments.QqO6(node);
					} else if (current != coordinate) {
						segment.SetCoordinate(coordinate);
						node = segments.qqO3(segment, node);
						done = true;
					} else if (((Channel.Segment)node.AhGX).Edge == segment.Edge) {
						done = true;
					} else {
						node = segments.QqO6(node);
					}
				}
				// Nothing larger follows, so the moved segment is appended with its new
				// coordinate.
				if (!done) {
					segment.SetCoordinate(coordinate);
					segments.Add(segment);
				}
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual double GetMinCoordinate() {
			// NaN is returned when there are no segments. Test for it with double.IsNaN, since NaN
			// never equals itself.
			return segments != null && !segments.kqOp() ? ((Channel.Segment)segments.AqOs).Coordinate : double.NaN;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual double GetMaxCoordinate() {
			return segments != null && !segments.kqOp() ? ((Channel.Segment)segments.HqOL).Coordinate : double.NaN;
		}

		public virtual int GetGapCount(bool first) {
			int index = !first ? 1 : 0;
			return gaps[index] != null ? gaps[index].Count : 0;
		}

		public virtual Channel.Gap AddGap(double center, double length, bool first) {
			int index = !first ? 1 : 0;
			if (gaps[index] == null) {
				gaps[index] = new qqOh();
			}
			Channel.Gap gap = new Channel.Gap(center, length);
			gaps[index].Add(gap);
			return gap;
		}

		/// <summary>
		/// Returns null when no gap was ever added on that side.
		/// </summary>
		public virtual qqOh GetGaps(bool first) {
			int index = !first ? 1 : 0;
			return gaps[index];
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool IsMarked() {
			return marked;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void SetMarked(bool value) {
			marked = value;
		}

		/// <summary>
		/// Empties the list but keeps the object, so GetGaps afterwards returns an empty list
		/// rather than null.
		/// </summary>
		public virtual void ClearGaps(bool first) {
			int index = !first ? 1 : 0;
			if (gaps[index] != null) {
				gaps[index].Clear();
			}
		}

		/// <summary>
		/// A crossing segment's Coordinate must lie within [w(), x()], and its span must overlap
		/// (u(), v()) by more than a single point. The stored copy is clipped to [u(), v()].
		/// Example: with u() = 0 and v() = 10, a span of -5..3 is kept as 0..3, while a span of
		/// -5..0 is dropped.
		/// </summary>
		public virtual void AddCrossingSegment(Channel.Segment segment) {
			if (segment.Coordinate < w() || segment.Coordinate > x()) {
				return;
			}
			if (segment.To <= u() || segment.From >= v()) {
				return;
			}
			double low = System.Math.Max(u(), segment.From);
			double high = System.Math.Min(v(), segment.To);
			Channel.Segment crossing = null;
			// Uses the same ordered insert as AddSegment, so a second segment of one edge at one
			// coordinate is not added.
			if (crossingSegments != null) {
				bool done = false;
				HhGx node = crossingSegments.kqOD;
				while (node != null && !done) {
					double current = ((Channel.Segment)node.AhGX).Coordinate;
					if (current < segment.Coordinate) {
						node = crossingSegments.QqO6(node);
					} else if (current != segment.Coordinate) {
						crossing = new Channel.Segment(segment.Edge, segment.Coordinate, low, high);
						node = crossingSegments.qqO3(crossing, node);
						done = true;
					} else if (((Channel.Segment)node.AhGX).Edge == segment.Edge) {
						done = true;
					} else {
						node = crossingSegments.QqO6(node);
					}
				}
				if (!done) {
					crossing = new Channel.Segment(segment.Edge, segment.Coordinate, low, high);
					crossingSegments.Add(crossing);
				}
			} else {
				crossingSegments = new qqOh();
				crossing = new Channel.Segment(segment.Edge, segment.Coordinate, low, high);
				crossingSegments.Add(crossing);
				crossingSegmentsCreated = true;
			}
		}

		/// <summary>
		/// True when a different edge has a crossing segment at exactly this coordinate whose
		/// clipped span contains position, both ends included. The scan stops at the first larger
		/// coordinate, which relies on the ascending order.
		/// </summary>
		public virtual bool HasCrossing(double position, double coordinate, zaldaNia.Algorithms.Edge edge) {
			if (crossingSegments == null) {
				return false;
			}
			bool stop = false;
			bool found = false;
			WVYw cursor = crossingSegments.Cursor();
			while (cursor.vj5N() && !stop) {
				Channel.Segment segment = (Channel.Segment)cursor.sj55;
				if (segment.Coordinate != coordinate || segment.Edge == edge) {
					if (segment.Coordinate > coordinate) {
						stop = true;
					}
				} else if (position >= segment.From && position <= segment.To) {
					stop = true;
					found = true;
				}
				cursor.fj57();
			}
			return found;
		}

		public virtual void ClearCrossingSegments() {
			if (crossingSegments != null && crossingSegmentsCreated) {
				crossingSegments.Clear();
			}
		}

		/// <summary>
		/// Counts distinct coordinates in the ordered list. Starting last below u() makes the first
		/// segment count. Example: coordinates 2, 2 and 5 give 2 tracks. A channel without segments
		/// gives 0.
		/// </summary>
		public virtual int GetTrackCount(IDataProvider firstMap, IDataProvider secondMap) {
			if (trackCount != -1) {
				return trackCount;
			}
			int count = 0;
			double last = u() - 1d;
			if (segments == null) {
				return 0;
			}
			WVYw cursor = segments.Cursor();
			while (cursor.vj5N()) {
				Channel.Segment segment = (Channel.Segment)cursor.sj55;
				if (segment.Coordinate > last) {
					count++;
					last = segment.Coordinate;
				}
				cursor.fj57();
			}
			return count;
		}

		/// <summary>
		/// The span ends are ordered in the constructor and cannot change afterwards. Only
		/// Coordinate changes, through SetCoordinate, which MoveSegment calls at the point where it
		/// re-inserts the segment so the list stays ordered.
		/// </summary>
		internal class Segment {
			public readonly zaldaNia.Algorithms.Edge Edge;
			public double Coordinate;
			public readonly double From;
			public readonly double To;
			public AA4F Data;

			internal Segment(zaldaNia.Algorithms.Edge edge, double coordinate, double from, double to) {
				Edge = edge;
				Coordinate = coordinate;
				double high = System.Math.Max(from, to);
				From = System.Math.Min(from, to);
				To = high;
			}

			internal void SetCoordinate(double coordinate) {
				Coordinate = coordinate;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public virtual AA4F GetData() {
				return Data;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public virtual void SetData(AA4F data) {
				Data = data;
			}

			public override string ToString() {
				return "[e=" + (Edge == null ? null : Edge.ToString()) + "; coord=" + Coordinate.ToString() + "; from=" + From.ToString() + "; to=" + To.ToString() + "]";
			}
		}

		/// <summary>
		/// A gap on one side of the channel, given by its center and length. Node and Assigned are
		/// public and are not set by the constructor.
		/// </summary>
		internal class Gap {
			public double Center;
			public double Length;
			public rAp6 Node;
			public bool Assigned;

			internal Gap(double center, double length) {
				Center = center;
				Length = length;
			}

			public override string ToString() {
				return "c=" + Center.ToString() + "/l=" + Length.ToString();
			}
		}
	}
}
