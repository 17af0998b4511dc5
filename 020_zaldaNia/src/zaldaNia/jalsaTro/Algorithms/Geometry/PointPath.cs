using System.Text;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Algorithms.Geometry {

	/// <summary>
	/// PointPath represents a chain of 2D-Points, a path.
	/// </summary>
	/// <remarks>
	/// PointPath is immutable, i.e. changing its content is prohibited.<br/>
	/// Thus this class offers a constant <see cref="PointPath.EmptyPath"/>.<br/>
	/// </remarks>
	/// <seealso cref="Point2D"/>
	/// <seealso cref="LineSegment"/>
	public sealed class PointPath {
		internal DoublyLinkedList cells;

		/// <summary>
		/// The constant empty point path.
		/// </summary>
		public static readonly PointPath EmptyPath = new PointPath();

		/// <summary>
		/// Creates a new point path from a List containing points.
		/// </summary>
		/// <param name="l">a list containing points of type Point2D.</param>
		public PointPath(zaldaNia.jalsaTro.Util.IList l) {
			// A null or empty list yields an empty path rather than an exception. Items are added
			// in iteration order and are not type-checked here.
			cells = new DoublyLinkedList();
			if(l != null && !l.Empty) {
				zaldaNia.jalsaTro.Util.IIterator it;
				for(it = l.GetIterator(); it.HasNext; ) {
					cells.Add(it.Next());
				}
			}
		}


		/// <summary>
		/// Creates a new PointPath.
		/// </summary>
		/// <param name="path">the path as an array of Point2D instances</param>
		public PointPath(Point2D[] path) {
			// A null array is treated like an empty path so that the cells list is never null.
			if(path == null) {
				cells = new DoublyLinkedList();
			} else {
				cells = new DoublyLinkedList(path);
			}
		}


		/// <summary>
		/// Creates a new empty PointPath.
		/// </summary>
		public PointPath() {
			cells = new DoublyLinkedList();
		}

		/// <summary>
		/// Returns a cursor starting at the beginning of this path going
		/// towards the end.
		/// </summary>
		/// <returns>a cursor starting at the beginning of this path going towards the end.</returns>
		public ICursor Cursor() {
			return cells.Cursor();
		}


		/// <summary>
		/// Returns a point cursor, which allows iteration from the beginning of this path to the end.
		/// </summary>
		/// <returns>a point cursor, which allows iteration from the beginning of this path to the end.</returns>
		public IPointCursor Points() {
			// Each call wraps a fresh cursor on the cells, so separate point cursors advance
			// independently.
			return new PointCursor(cells.Cursor());
		}


		/// <summary>
		/// Returns an iterator, which allows iteration from the beginning of this path to the end.
		/// </summary>
		/// <returns>an iterator, which allows iteration from the beginning of this path to the end.</returns>
		public zaldaNia.jalsaTro.Util.IIterator GetIterator() {
			return cells.GetIterator();
		}


		/// <summary>
		/// Gets the first point in the path.
		/// </summary>
		/// <returns>The first added point.</returns>
		public Point2D First {
			get {
				return (Point2D)cells.First;
			}
		}

		/// <summary>
		/// Gets the last point in the path
		/// </summary>
		/// <returns>The last added point.</returns>
		public Point2D Last {
			get {
				return (Point2D)cells.Last;
			}
		}

		/// <summary>
		/// Returns a List containing all points of this path
		/// from the first to the last point.
		/// </summary>
		/// <returns>a List containing all points of this path from the first to the last point.</returns>
		public zaldaNia.jalsaTro.Util.IList ToList() {
			DoublyLinkedList l = new DoublyLinkedList();
			ICursor c = Cursor();
			while(c.Ok) {
				l.Add(c.Current);
				c.Next();
			}
			return l;
		}

		/// <summary>
		/// Returns an array containing all points of this path from the first to the last point.
		/// </summary>
		/// <returns>an array containing all points of this path from the first to the last point.</returns>
		public Point2D[] ToArray() {
			Point2D[] ret = new Point2D[cells.Count];
			int i = 0;
			ICursor c = Cursor();
			while(c.Ok) {
				ret[i++] = (Point2D)c.Current;
				c.Next();
			}
			return ret;
		}

		/// <summary>
		/// Creates a copy of this point path with the order of the points reversed.
		/// </summary>
		/// <returns>
		/// a copy of the path with reversed order: the end point will be the start point of the new
		/// path and vice versa.
		/// </returns>
		public PointPath Reversed() {
			// Inserting every point at index 0 reverses the order in a single pass. For example,
			// points A, B, C are inserted as A, then B A, then C B A.
			DoublyLinkedList l = new DoublyLinkedList();
			ICursor c = Cursor();
			while(c.Ok) {
				l.Add(0, c.Current);
				c.Next();
			}
			return new PointPath(l);
		}

		/// <summary>
		/// Returns the number of points in the path.
		/// </summary>
		/// <returns>the number of points in the path.</returns>
		public int Length() {
			return cells.Count;
		}

		/// <summary>
		/// Returns the number of <see cref="LineSegment"/>s represented by this path
		/// </summary>
		/// <returns>the number of line segments in this path.</returns>
		public int LineSegmentCount {
			get {
				// A path with n points has n - 1 segments, and an empty path has 0 rather than -1.
				// For example, 4 points give 3 segments.
				int s = cells.Count;
				return s > 0 ? s - 1 : 0;
			}
		}

		/// <summary>
		/// Returns a cursor on the <see cref="LineSegment"/>s of this path.
		/// </summary>
		/// <returns>a cursor on the <see cref="LineSegment"/>s of this path.(Size == Length() -1)</returns>
		public ILineSegmentCursor GetLineSegments() {
			return new LineSegmentCursor(Points());
		}

		/// <summary>
		/// Returns a <see cref="LineSegment"/> representing the line between the point specified
		/// by index i and the successor of this point if any.
		/// If there is no successor to this point, <see langword="null"/> is returned.
		/// </summary>
		/// <param name="i">the index of the point of which we want the corresponding LineSegment to its right.</param>
		/// <returns>a LineSegment from the i-th to the i+1-th point in this path or null if i is the last index</returns>
		public LineSegment GetLineSegment(int i) {
			// An index at or beyond the last point gives null instead of throwing. A stored null
			// point on either end also gives null.
			if(i+1 < cells.Count) {
				Point2D p1 = (Point2D)cells.ElementAt(i);
				Point2D p2 = (Point2D)cells.ElementAt(i + 1);
				if(p1 != null && p2 != null) {
					return new LineSegment(p1, p2);
				} 
			} 
			return null;
		}

		/// <summary>
		/// Returns a string representation of this path containing all points in this path.
		/// </summary>
		/// <returns>a string representation of this path.</returns>
		public override string ToString() {
			System.Text.StringBuilder b = new System.Text.StringBuilder();
			b.Append("YPointPath:\n");
			ICursor p = Cursor();
			while(p.Ok) {
				Point2D bp = (Point2D)p.Current;
				b.Append(bp.ToString()+"\n");
				p.Next();
			}
			return b.ToString();
		}

		/// <summary>
		/// Determines the total lengths of this path by summing up
		/// the length of all <see cref="LineSegment"/>s.
		/// </summary>
		/// <returns>the total length of this path.</returns>
		public double GetLength() {
			// Paths with zero or one point have no segments, so their length is 0.
			if(cells.Count > 1) {
				Point2D pre = (Point2D)cells.First;
				double ret = 0.0;
				LinkedNode d = cells.FirstCell.Previous();
				while(d != null) {
					Point2D p = (Point2D)d.Info;
					ret += Point2D.Distance(pre, p);
					pre = p;
					d = d.Previous();
				}
				return ret;
			}
			return 0.0d;
		}

		/// <summary>
		/// Adapts a plain cursor over the path cells to IPointCursor, casting each element to
		/// Point2D on access.
		/// </summary>
		internal class PointCursor : IPointCursor {
			internal ICursor cursor;

			internal PointCursor(ICursor cursor) {
				this.cursor = cursor;
			}

			public virtual bool Ok {
				get {
					return cursor.Ok;
				}
			}

			public virtual void Next() {
				cursor.Next();
			}

			public virtual void Previous2() {
				cursor.Previous2();
			}

			public virtual void Reset2() {
				cursor.Reset2();
			}

			public virtual void SeekToEnd() {
				cursor.SeekToEnd();
			}

			public virtual object Current {
				get {
					return cursor.Current;
				}
			}

			public virtual int Size {
				get {
					return cursor.Size;
				}
			}

			public virtual Point2D Point {
				get {
					return (Point2D)cursor.Current;
				}
			}
		}

		/// <summary>
		/// Walks the segments between consecutive points. lastPoint holds the segment's start and
		/// the underlying cursor sits on its end, so the cursor always stays one point ahead of
		/// lastPoint.
		/// </summary>
		internal class LineSegmentCursor : ILineSegmentCursor {
			internal IPointCursor pointCursor;
			internal Point2D lastPoint;

			internal LineSegmentCursor(IPointCursor pointCursor) {
				lastPoint = null;
				this.pointCursor = pointCursor;
				// Priming with the first point makes the first Current the segment from point 0 to
				// point 1. A single-point path leaves the cursor past its end, so Ok is false at
				// once.
				if(this.pointCursor.Ok) {
					this.lastPoint = this.pointCursor.Point; //init to first point
					this.pointCursor.Next();
				}
			}

			public virtual bool Ok {
				get {
					return this.pointCursor.Ok;
				}
			}

			public virtual void Next() {
				// The start of the next segment is the current end point, so it must be stored
				// before advancing.
				this.lastPoint = this.pointCursor.Point;
				this.pointCursor.Next();
			}

			public virtual void Previous2() {
				// Moving backwards would need the point before lastPoint, which this cursor does
				// not keep.
				throw new System.NotSupportedException();
			}

			public virtual void Reset2() {
				this.pointCursor.Reset2();
				if(this.pointCursor.Ok) {
					this.lastPoint = this.pointCursor.Point;
					this.pointCursor.Next();
				}
			}

			public virtual void SeekToEnd() {
				this.pointCursor.SeekToEnd();
				this.pointCursor.Previous2();
				if(this.pointCursor.Ok) {
					this.lastPoint = this.pointCursor.Point;
					this.pointCursor.Next();
				}
			}

			public virtual object Current {
				get {
					return this.LineSegment;
				}
			}

			public virtual LineSegment LineSegment {
				get {
					Point2D target = this.pointCursor.Point;
					if(this.lastPoint != null && target != null) {
						return new LineSegment(this.lastPoint, target);
					}
					// Reached when there is no current segment, for example after the cursor has
					// run past the last point.
					throw new System.ArgumentNullException();
				}
			}

			public virtual int Size {
				get {
					// Mirrors LineSegmentCount: fewer than two points give no segments.
					return this.pointCursor.Size < 2 ? 0 : this.pointCursor.Size - 1;
				}
			}
		}
	}
}
