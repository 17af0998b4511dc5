/*
 * Hides bends that lie on a straight line through their neighbours before the wrapped core
 * layouter runs, then puts them back afterwards. PerformLayout walks each chosen edge's full path,
 * drops collinear middle points and records each dropped group as an EdgeBendRun. Each run stores
 * its edge, a step count along the path and each dropped point's fraction of the run's length.
 * After the core layout, each run is found again by that step count, and its points are rebuilt by
 * interpolating between the run's new end points.
 */
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Router
{
    public class CollinearBendHider : CoreDelegatingLayouter
    {
        public CollinearBendHider(ILayoutStage coreLayouter) : base(coreLayouter)
        {
        }

        /// <summary>
        /// Accepts every graph, whatever the core layouter would say.
        /// </summary>
        public override bool CanLayout(LayoutGraph graph)
        {
            return true;
        }

        public override void PerformLayout(LayoutGraph graph)
        {
            IList list = new ObjectList();
            // When no provider is registered under this key, every edge is processed.
            IDataAccessor selectedEdges = graph.GetDataProvider(SelectedEdgesDpKey);
            IEdgeCursor edgeCursor = graph.GetEdgeCursor();
            while (edgeCursor.Ok)
            {
                Edge edge = edgeCursor.Edge;
                if (selectedEdges == null || selectedEdges.GetBool(edge))
                {
                    // The cursor walks the cells through Previous(). firstBend is the start of the
                    // current straight run and prev is its latest point.
                    DoublyLinkedList points = graph.GetFullPathPoints(edge);
                    LinkedNode bendCursor = points.FirstCell;
                    Point2D firstBend = (Point2D)bendCursor.Info;
                    bendCursor = bendCursor.Previous();
                    Point2D prev = (Point2D)bendCursor.Info;
                    int index = 1;
                    int originalCount = points.Count;
                    EdgeBendRun currentSegment = new EdgeBendRun(edge, index);
                    bendCursor = bendCursor.Previous();
                    while (bendCursor != null)
                    {
                        Point2D bend = (Point2D)bendCursor.Info;
                        // When bend is collinear with the run, prev lies inside it. Its distance
                        // from the run start is stored and its cell, the one after the cursor, is
                        // removed.
                        if (AngleConverter.AreCollinear(firstBend, bend, prev))
                        {
                            currentSegment.Ratios.Add(firstBend.DistanceTo(prev));
                            points.RemoveCell(bendCursor.Next());
                            prev = bend;
                        }
                        else
                        {
                            // The run ends at prev, and prev becomes the start of the next run.
                            AddSegment(firstBend, prev, currentSegment, list);
                            currentSegment = new EdgeBendRun(edge, index + 1);
                            firstBend = prev;
                            prev = bend;
                        }
                        bendCursor = bendCursor.Previous();
                        index++;
                    }
                    if (!currentSegment.Ratios.Empty)
                    {
                        AddSegment(firstBend, prev, currentSegment, list);
                    }
                    // The path is written back only when at least one point was removed.
                    if (points.Count < originalCount)
                    {
                        graph.SetPath(edge, points);
                    }
                }
                edgeCursor.Next();
            }

            // The core layouter sees only the simplified paths, so it lays out fewer bends. The
            // run list must be filled before this call and read after it.
            CoreLayouter.PerformLayout(graph);

            IIterator items = list.GetIterator();
            while (items.HasNext)
            {
                EdgeBendRun segment = (EdgeBendRun)items.Next();
                DoublyLinkedList points = graph.GetFullPathPoints(segment.Edge);
                Point2D firstBend = (Point2D)points.First;
                LinkedNode cursor = points.FirstCell;
                int i = segment.Position;
                // Moves Position steps from the first cell. The point one step before the end
                // becomes the run's start.
                while (cursor != null && i > 0)
                {
                    if (i == 1)
                    {
                        firstBend = (Point2D)cursor.Info;
                    }
                    cursor = cursor.Previous();
                    i--;
                }
                if (cursor != null)
                {
                    Point2D position = (Point2D)cursor.Info;
                    IIterator it = segment.Ratios.GetIterator();
                    while (it.HasNext)
                    {
                        double relPos = (double)it.Next();
                        // A ratio r places the point at fraction r from firstBend to position. For
                        // example, with ratios 0.2 and 0.5 and run ends (0,0) and (0,20), the
                        // points become (0,4) and (0,10).
                        Point2D newPos = new Point2D(firstBend.XValue + relPos * (position.XValue - firstBend.XValue), firstBend.YValue + relPos * (position.YValue - firstBend.YValue));
                        // Each point goes straight before the run's end, so the points keep the
                        // order of their ratios.
                        points.InsertBefore(newPos, cursor);
                    }
                    graph.SetPath(segment.Edge, points);
                }
            }
        }

        /// <summary>
        /// Runs with no removed points are dropped. Otherwise their distances become fractions of
        /// the start–end length before the run is kept.
        /// </summary>
        private void AddSegment(Point2D start, Point2D end, EdgeBendRun segment, IList list)
        {
            if (segment.IsEmpty)
            {
                return;
            }
            segment.ComputeRatios(start, end);
            list.Add(segment);
        }

        public static readonly object SelectedEdgesDpKey = "CollinearBendHider#SELECTED_EDGES";

        private class EdgeBendRun
        {
            internal Edge Edge;
            internal int Position;
            internal IList Ratios;

            public EdgeBendRun(Edge edge, int position)
            {
                this.Ratios = new ObjectList();
                Edge = edge;
                this.Position = position;
            }

            public virtual bool IsEmpty
            {
                get { return this.Ratios.Empty; }
            }

            /// <summary>
            /// Divides each stored distance by the start–end length, so a distance of 2 on a run of
            /// length 10 becomes 0.2. The list is replaced only when that length is positive.
            /// </summary>
            public virtual void ComputeRatios(Point2D start, Point2D end)
            {
                double d = start.DistanceTo(end);
                if (d > 0)
                {
                    IList list = new ObjectList();
                    IIterator cit = this.Ratios.GetIterator();
                    while (cit.HasNext)
                    {
                        double length = (double)cit.Next();
                        list.Add(length / d);
                    }
                    this.Ratios = list;
                }
            }
        }
    }
}
