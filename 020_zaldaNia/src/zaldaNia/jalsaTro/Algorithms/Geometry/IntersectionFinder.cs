/*
 * Finds pairs of objects whose bounding boxes may overlap by sweeping a vertical line across x.
 * Each box with non-negative width and height becomes a y-interval, with a start event at its left
 * x and an end event at its right x. At equal x, start events sort before end events. At each
 * start, the interval is tested against the active intervals that the tree visits, and each
 * overlap goes to the callback before the interval is inserted. At each end, the interval is
 * removed, so only boxes whose x ranges meet are ever compared.
 */
using System;
using System.Collections;
using zaldaNia.jalsaTro.Algorithms.Util;

namespace zaldaNia.jalsaTro.Algorithms.Geometry
{
    public class IntersectionFinder
    {
        /// <summary>
        /// Node count of the array-based binary tree: size / 2 = 7 inner nodes (indices 0 to 6) and
        /// 8 leaves (7 to 14).
        /// </summary>
        internal const int TreeSize = 15;

        /// <summary>
        /// A pair is tested when the later of its two boxes starts, with the starting object passed
        /// first and the already active one second.
        /// </summary>
        public static void Intersect(DoublyLinkedList objects, IntersectionCallback iHandler)
        {
            Event[] eventList = GenerateSortedEventList(objects);
            // Both bounds start inverted so that the first qualifying box sets them; if no box
            // qualifies, they stay at MaxValue and MinValue.
            double currentBeachLineStart = double.MaxValue;
            double currentBeachLineEnd = double.MinValue;
            for (LinkedNode cell = objects.FirstCell; cell != null; cell = cell.Previous())
            {
                RectangleD box = ((IBoundingBoxProvider)cell.Info).BoundingBox;
                double height = box.HeightValue;
                // Boxes with negative height are left out of the range here, as they are left out
                // of the event list.
                if (height >= 0d)
                {
                    currentBeachLineStart = Math.Min(currentBeachLineStart, box.originY);
                    currentBeachLineEnd = Math.Max(currentBeachLineEnd, box.originY + height);
                }
            }
            // The tree spans the y range of the boxes, so the intervals it receives lie within its
            // min and max.
            IIntervalStructure intervals = new IntervalTree(currentBeachLineStart, currentBeachLineEnd, TreeSize);
            //Now go through the events
            for (int i = 0; i < eventList.Length; ++i)
            {
                Event event_ = eventList[i];
                switch (event_.type)
                {
                    // Reporting before inserting keeps an interval from being tested against
                    // itself.
                    case EventType.Start:
                        intervals.ReportIntersections(event_.interval, iHandler);
                        intervals.Insert(event_.interval);
                        break;
                    // Ends sort after starts at the same x, so a box ending at x is still active
                    // when a box starting at x is reported, and boxes touching along a vertical
                    // edge are tested.
                    case EventType.End:
                        intervals.Remove(event_.interval);
                        break;
                }
            }
        }

        /// <summary>
        /// Builds the same start and end events as GenerateSortedEventList, but returns them as a
        /// sorted linked list instead of an array.
        /// </summary>
        protected static DoublyLinkedList GetEventList(DoublyLinkedList objects)
        {
            DoublyLinkedList result = new DoublyLinkedList();
            for (ICursor co = objects.Cursor(); co.Ok; co.Next())
            {
                IBoundingBoxProvider o = (IBoundingBoxProvider)co.Current;
                RectangleD bounds = o.BoundingBox;
                double h = bounds.HeightValue;
                double w = bounds.WidthValue;
                // Boxes with a negative width or height get no events and are never reported; a
                // zero-size box still gets both events.
                if (h < 0d || w < 0d)
                {
                    continue;
                }
                // One Interval is shared by the start and end events, so Remove finds the list
                // cell that Insert stored in it.
                Interval interval = new Interval(bounds.originY, bounds.originY + h, o);
                result.Add(new Event(bounds.originX, EventType.Start, interval));
                result.Add(new Event(bounds.originX + w, EventType.End, interval));
            }
            result.Sort(new EventComparer());
            return result;
        }

        /// <summary>
        /// Yields two events per box, sorted by EventComparer. Example: boxes spanning x 0 to 5 and
        /// 5 to 8 give start 0, start 5, end 5, end 8, so the second box starts while the first is
        /// active.
        /// </summary>
        internal static Event[] GenerateSortedEventList(DoublyLinkedList objects)
        {
            DoublyLinkedList events = new DoublyLinkedList();
            for (ICursor co = objects.Cursor(); co.Ok; co.Next())
            {
                IBoundingBoxProvider o = (IBoundingBoxProvider)co.Current;
                RectangleD bounds = o.BoundingBox;
                double h = bounds.HeightValue;
                double w = bounds.WidthValue;
                if (h < 0d || w < 0d)
                {
                    continue;
                }
                Interval interval = new Interval(bounds.originY, bounds.originY + h, o);
                events.Add(new Event(bounds.originX, EventType.Start, interval));
                events.Add(new Event(bounds.originX + w, EventType.End, interval));
            }
            Event[] result = new Event[events.Count];
            events.ToArray(result);
            SortHelper.Sort(result, new EventComparer());
            return result;
        }

        /// <summary>
        /// One sweep event: the x where it occurs, its kind from EventType, and the y-interval of
        /// its box.
        /// </summary>
        internal class Event
        {
            internal readonly double value;
            internal readonly int type;
            internal readonly Interval interval;

            public Event(double value, int type, Interval interval)
            {
                this.interval = interval;
                this.value = value;
                this.type = type;
            }

            public virtual double Value
            {
                get { return this.value; }
            }

            public virtual int Type
            {
                get { return this.type; }
            }

            public virtual Interval Interval
            {
                get { return this.interval; }
            }
        }

        /// <summary>
        /// Orders events by x; at equal x a Start comes before an End, and two events of the same
        /// kind compare equal, leaving their order to the sort.
        /// </summary>
        internal class EventComparer : IComparer
        {
            public virtual int Compare(object o1, object o2)
            {
                Event first = (Event)o1;
                Event second = (Event)o2;
                if (first.value < second.value)
                {
                    return -1;
                }
                if (first.value > second.value)
                {
                    return 1;
                }
                if (first.type == EventType.End && second.type == EventType.Start)
                {
                    return 1;
                }
                if (first.type == EventType.Start && second.type == EventType.End)
                {
                    return -1;
                }
                return 0;
            }

            public override bool Equals(object o)
            {
                return false;
            }
        }

        /// <summary>
        /// Closed y-range with the object it came from; cell is the list node the tree stored it
        /// in, set by Insert and read by Remove.
        /// </summary>
        internal class Interval
        {
            internal readonly double min;
            internal readonly double max;
            internal readonly int id;
            internal object data;
            internal LinkedNode cell;

            public Interval(double min, double max, object data)
            {
                this.min = min;
                this.max = max;
                this.id = 0;
                this.data = data;
            }

            public Interval(double min, double max, object data, int id)
            {
                this.min = min;
                this.max = max;
                this.id = id;
                this.data = data;
            }
        }

        /// <summary>
        /// Keeps intervals in per-node lists of a binary tree stored in an array. Each interval
        /// sits at the first node on its descent path where it lies neither wholly below nor wholly
        /// above the split value, or at a leaf. List cells freed by Remove are kept for reuse by
        /// Insert.
        /// </summary>
        internal class IntervalTree : IIntervalStructure
        {
            /// <summary>
            /// lists[i] holds the intervals of node i, and node i's children are 2i+1 and 2i+2.
            /// </summary>
            internal DoublyLinkedList[] lists;
            /// <summary>
            /// Stack of recycled list nodes chained through their Info fields: each free node's
            /// Info is the next free node, and null ends the chain.
            /// </summary>
            internal LinkedNode freeCells;
            internal readonly double min;
            internal readonly double max;
            internal readonly double extent;
            internal readonly int firstLeaf;

            internal IntervalTree(double min, double max, int size)
            {
                lists = new DoublyLinkedList[size];
                for (int i = 0; i < lists.Length; i++)
                {
                    lists[i] = new DoublyLinkedList();
                }
                this.min = min;
                this.max = max;
                this.extent = max - min + 1d;
                // Nodes at or past firstLeaf have no children; for size 15 that is index 7, and
                // the largest child index, 2*6+2 = 14, stays in range.
                this.firstLeaf = lists.Length / 2;
            }

            /// <summary>
            /// This descent must match the one in Remove, which recomputes the node to find the
            /// list, and the split rule in FindIntersections, which only visits nodes on matching
            /// paths.
            /// </summary>
            public virtual void Insert(Interval interval)
            {
                int index = 0;
                double low = this.min;
                double high = this.max;
                while (index < this.firstLeaf)
                {
                    // The split value is half of high minus low. Example: low 0 and high 8 give 4,
                    // so [1,3] goes left with high 4, [5,6] goes right with low 4, and [3,5] stays
                    // at this node.
                    double mid = 0.5 * (high - low);
                    if (interval.max < mid)
                    {
                        index = (index << 1) + 1;
                        high = mid;
                    }
                    else if (interval.min > mid)
                    {
                        index = (index << 1) + 2;
                        low = mid;
                    }
                    else
                    {
                        break;
                    }
                }
                // With no recycled cell the list allocates a node; otherwise the top free node is
                // popped, its Info is set to the interval, and the node is appended.
                if (freeCells == null)
                {
                    interval.cell = lists[index].AddLast(interval);
                }
                else
                {
                    // The next free link must be read before Info is overwritten with the
                    // interval, or the rest of the free stack would be lost.
                    LinkedNode nextFree = (LinkedNode)freeCells.Info;
                    freeCells.Info = interval;
                    lists[index].AddLastCell(freeCells);
                    interval.cell = freeCells;
                    freeCells = nextFree;
                }
            }

            public virtual void Remove(Interval interval)
            {
                int index = 0;
                double low = this.min;
                double high = this.max;
                while (index < this.firstLeaf)
                {
                    double mid = 0.5 * (high - low);
                    if (interval.max < mid)
                    {
                        index = (index << 1) + 1;
                        high = mid;
                    }
                    else if (interval.min > mid)
                    {
                        index = (index << 1) + 2;
                        low = mid;
                    }
                    else
                    {
                        break;
                    }
                }
                // Uses the cell recorded by Insert; the cell then goes on top of the free stack,
                // with its Info changed from the interval to the previous top.
                lists[index].RemoveCell(interval.cell);
                interval.cell.Info = freeCells;
                freeCells = interval.cell;
            }

            /// <summary>
            /// Tests the interval against every interval stored at this node, then applies Insert's
            /// split rule. It goes into one child when the interval lies wholly on one side, into
            /// both when it straddles the split value, and stops at leaves.
            /// </summary>
            internal virtual void FindIntersections(Interval interval, IntersectionCallback callback, int index, double low, double high)
            {
                double mid = 0.5 * (high - low);
                object data = interval.data;
                for (LinkedNode cell = lists[index].FirstCell; cell != null; cell = cell.Previous())
                {
                    Interval other = (Interval)cell.Info;
                    // Closed-range overlap: [1,3] and [3,5] overlap, since 5 >= 1 and 3 <= 3.
                    if (other.max >= interval.min && other.min <= interval.max)
                    {
                        callback.TestIntersection(data, other.data);
                    }
                }
                if (index >= this.firstLeaf)
                {
                    return;
                }
                if (interval.max < mid)
                {
                    FindIntersections(interval, callback, (index << 1) + 1, low, mid);
                }
                else if (interval.min > mid)
                {
                    FindIntersections(interval, callback, (index << 1) + 2, mid, high);
                }
                else
                {
                    FindIntersections(interval, callback, (index << 1) + 1, low, mid);
                    FindIntersections(interval, callback, (index << 1) + 2, mid, high);
                }
            }

            /// <summary>
            /// Query entry point: starts at the root with the tree's full range.
            /// </summary>
            public virtual void ReportIntersections(Interval interval, IntersectionCallback callback)
            {
                FindIntersections(interval, callback, 0, this.min, this.max);
            }
        }

        /// <summary>
        /// Receives each candidate pair as the data objects of the two intervals, which are the
        /// objects from the input list.
        /// </summary>
        public interface IntersectionCallback
        {
            void TestIntersection(object a, object b);
        }

        internal interface IIntervalStructure
        {
            void Insert(Interval interval);
            void Remove(Interval interval);
            void ReportIntersections(Interval interval, IntersectionCallback callback);
        }

        /// <summary>
        /// Kinds of sweep event; Intersect ignores any other value.
        /// </summary>
        internal static class EventType
        {
            public const int Start = 0;
            public const int End = 1;
        }
    }
}
