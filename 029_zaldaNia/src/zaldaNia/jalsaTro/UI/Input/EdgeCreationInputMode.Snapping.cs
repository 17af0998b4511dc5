/*
 * Handles snapping and orientation while a new edge is dragged out from its source. When a drag
 * starts, the dummy edge is reset and moved to the pointer, and then EdgeCreationStarted is
 * raised. BuildSnapLines fills the pointsX and pointsY fields with the locations of valid port
 * candidates, sorted by X and by Y. AddSnapLines relies on that sorting: it searches both lists by
 * bisection and aligns the pointer with the nearest candidate on each axis. ComputeBendSnap aligns
 * the next point with the last bend or the source port, and GetDragDirection picks the side of the
 * source node the edge should leave from.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input {
    public partial class EdgeCreationInputMode : StateMachineInputMode {
        /// <summary>
        /// Returns the snap context's fixed segment and additional snap lines, followed by lines
        /// derived from the dummy edge's segments up to its last bend.
        /// </summary>
        [zaldaNia.Support.Annotations.NotNull]
        protected virtual IEnumerable<SnapLine> CreateDummyEdgeSnapLines([zaldaNia.Support.Annotations.NotNull] SnapController graphSnapContext, [zaldaNia.Support.Annotations.NotNull] IItemHandler dummyEdgeSegmentSnapLineProvider) {
            IEnumerable<SnapLine> snapLines = new ConcatenatedEnumerable<SnapLine, SnapLine, SnapLine>(graphSnapContext.FixedSegmentSnapLines, graphSnapContext.AdditionalSnapLines);
            // Stays empty when the dummy edge has no bends, so the result is then only the
            // context's own lines.
            List<SnapLine> segmentSnapLines = new List<SnapLine>((DummyEdge.Bends.Count + 1) * 3);
            if (DummyEdge.Bends.Count > 0) {
                zaldaNia.Canvas.Geometry.IPoint lastLocation = DummyEdge.Bends.Count > 0
                    ? DummyEdge.Bends[DummyEdge.Bends.Count - 1].Location
                    : DummyEdge.SourcePort.Location;
                // The copy ends at a new port placed on the last bend, so the provider sees only
                // the segments already fixed by bends and not the one still following the pointer.
                FoldedEdge edge = new FoldedEdge((ILookupSource)DummyEdge, DummyEdge.Labels, DummyEdge.SourcePort, new Port(null, lastLocation, DummyEdge.TargetPort.Owner), DummyEdge.Bends);
                List<SnapLine> ignoredSnapLines = new List<SnapLine>();
                // Only the second list handed to the collector is kept; every other category of
                // snap line goes into a list that is discarded.
                FixedSnapLineInputMode collector = new FixedSnapLineInputMode(GetInputContext(), ignoredSnapLines, segmentSnapLines, ignoredSnapLines, ignoredSnapLines);
                dummyEdgeSegmentSnapLineProvider.ProcessItem(graphSnapContext, collector, edge);
            }
            snapLines = new ConcatenatedEnumerable<SnapLine, SnapLine, SnapLine>(snapLines, segmentSnapLines);
            return snapLines;
        }

        /// <summary>
        /// Decides which side of the source node the new edge leaves from: port position on the
        /// node border first, then a free direction, then a direction across the drag axis.
        /// </summary>
        protected virtual CompassDirection GetDragDirection(PointD dragVector) {
            // The vector actually used is always the pointer's last location minus StartPoint,
            // whatever value the caller passed in.
            dragVector = LastPrimaryLocation - PointExtensions.ToPointD(StartPoint);
            PointD sourceLocation = PointExtensions.ToPointD(DummyEdge.SourcePort.Location);
            INode sourceNode = DummyEdge.SourcePort.Owner as INode;
            CompassDirection direction;
            // Ties and a zero vector fall to the vertical branch; a zero vector yields North
            // because Y is not greater than zero.
            if (Math.Abs(dragVector.X) > Math.Abs(dragVector.Y)) {
                direction = dragVector.X > 0d ? CompassDirection.East : CompassDirection.West;
            } else {
                direction = dragVector.Y > 0d ? CompassDirection.South : CompassDirection.North;
            }
            if (sourceNode != null) {
                // Example: for a 100 by 40 node at (0,0) with a ratio of 0.2, the bands are 20
                // wide and 8 high, so a port at (50,0) misses every corner but lies in the top
                // band and gives North.
                double halfBorderWidth = sourceNode.Layout.Width / 2d * NodeBorderWidthRatio;
                double halfBorderHeight = sourceNode.Layout.Height / 2d * NodeBorderWidthRatio;
                SizeD borderSize = new SizeD(halfBorderWidth * 2d, halfBorderHeight * 2d);
                if (borderSize.Area > 0d) {
                    RectD[] corners = new RectD[] {
                        RectD.FromCenter(RectangleExtensions.GetLocation(sourceNode.Layout), borderSize),
                        RectD.FromCenter(RectangleExtensions.GetTopRight(sourceNode.Layout), borderSize),
                        RectD.FromCenter(RectangleExtensions.GetBottomRight(sourceNode.Layout), borderSize),
                        RectD.FromCenter(RectangleExtensions.GetBottomLeft(sourceNode.Layout), borderSize)
                    };
                    // In a corner the port may leave on either adjacent side; the drag direction
                    // chooses which one.
                    if (corners[0].Contains(sourceLocation)) {
                        return direction == CompassDirection.North || direction == CompassDirection.East ? CompassDirection.North : CompassDirection.West;
                    }
                    if (corners[1].Contains(sourceLocation)) {
                        return direction == CompassDirection.North || direction == CompassDirection.West ? CompassDirection.North : CompassDirection.East;
                    }
                    if (corners[2].Contains(sourceLocation)) {
                        return direction == CompassDirection.North || direction == CompassDirection.East ? CompassDirection.East : CompassDirection.South;
                    }
                    if (corners[3].Contains(sourceLocation)) {
                        return direction == CompassDirection.North || direction == CompassDirection.West ? CompassDirection.West : CompassDirection.South;
                    }
                    RectD[] sides = new RectD[] {
                        RectD.FromCenter(new PointD(RectangleExtensions.GetCenterPoint(sourceNode.Layout).X, sourceNode.Layout.Y), new SizeD(sourceNode.Layout.Width, halfBorderHeight * 2d)),
                        RectD.FromCenter(new PointD(RectangleExtensions.GetRight(sourceNode.Layout), RectangleExtensions.GetCenterPoint(sourceNode.Layout).Y), new SizeD(halfBorderWidth * 2d, sourceNode.Layout.Height)),
                        RectD.FromCenter(new PointD(RectangleExtensions.GetCenterPoint(sourceNode.Layout).X, RectangleExtensions.GetBottom(sourceNode.Layout)), new SizeD(sourceNode.Layout.Width, halfBorderHeight * 2d)),
                        RectD.FromCenter(new PointD(sourceNode.Layout.X, RectangleExtensions.GetCenterPoint(sourceNode.Layout).Y), new SizeD(halfBorderWidth * 2d, sourceNode.Layout.Height))
                    };
                    // The cast needs the enum's integer values to follow the band order: 0
                    // top/North, 1 right/East, 2 bottom/South, 3 left/West.
                    for (int i = 0; i < 4; i++) {
                        if (sides[i].Contains(sourceLocation)) {
                            return (CompassDirection)i;
                        }
                    }
                }
                // Reached when there are no bands or the port lies inside them; tries the drag
                // direction first, then each following direction in integer order, wrapping after
                // 3.
                if (Graph.Contains(sourceNode)) {
                    bool found = false;
                    int candidate = (int)direction;
                    // Decremented so that the first increment inside the loop tests the drag
                    // direction itself; -1 becomes 0 again through the modulo.
                    candidate--;
                    int attempts = 0;
                    while (attempts < 4 && !found) {
                        candidate = (candidate + 1) % 4;
                        found = HasClearPath(sourceNode, sourceLocation, candidate);
                        attempts++;
                    }
                    if (found) {
                        return (CompassDirection)candidate;
                    }
                }
            }
            // When no direction is free, the result is perpendicular to the dominant drag axis,
            // signed by the other component.
            if (direction == CompassDirection.North || direction == CompassDirection.South) {
                return dragVector.X > 0d ? CompassDirection.East : CompassDirection.West;
            }
            return dragVector.Y > 0d ? CompassDirection.South : CompassDirection.North;
        }

        /// <summary>
        /// Returns false when another edge leaves the node in the same direction from a port closer
        /// than PreferredMinimalEdgeDistance across that direction.
        /// </summary>
        private bool HasClearPath(INode node, PointD location, int direction) {
            List<PointD> blockingPoints = new List<PointD>();
            foreach (IEdge edge in GraphExtensions.GetIncomingEdges(Graph, node)) {
                PointD portLocation = PointExtensions.ToPointD(edge.TargetPort.Location);
                PointD neighbor = edge.Bends.Count > 0
                    ? PointExtensions.ToPointD(edge.Bends[edge.Bends.Count - 1].Location)
                    : PointExtensions.ToPointD(edge.SourcePort.Location);
                PointD delta = neighbor - portLocation;
                // Stays -1 for a first segment that is not axis-aligned within Epsilon, so such an
                // edge never blocks; a segment of zero length counts as going down (2).
                int edgeDirection = -1;
                if (Math.Abs(delta.X) < Epsilon) {
                    edgeDirection = delta.Y < 0d ? 0 : 2;
                } else if (Math.Abs(delta.Y) < Epsilon) {
                    edgeDirection = delta.X > 0d ? 1 : 3;
                }
                if (edgeDirection == direction) {
                    blockingPoints.Add(portLocation);
                }
            }
            // Outgoing edges are judged by their first segment, from the source port to the first
            // bend or the target port.
            foreach (IEdge edge in GraphExtensions.GetOutgoingEdges(Graph, node)) {
                PointD portLocation = PointExtensions.ToPointD(edge.SourcePort.Location);
                PointD neighbor = edge.Bends.Count > 0
                    ? PointExtensions.ToPointD(edge.Bends[0].Location)
                    : PointExtensions.ToPointD(edge.TargetPort.Location);
                PointD delta = neighbor - portLocation;
                int edgeDirection = -1;
                if (Math.Abs(delta.X) < Epsilon) {
                    edgeDirection = delta.Y < 0d ? 0 : 2;
                } else if (Math.Abs(delta.Y) < Epsilon) {
                    edgeDirection = delta.X > 0d ? 1 : 3;
                }
                if (edgeDirection == direction) {
                    blockingPoints.Add(portLocation);
                }
            }
            // Vertical directions compare X and horizontal ones compare Y. Example: heading north
            // from (50,0) with another upward edge at (55,0) and a minimum of 10, the distance 5
            // blocks the path.
            foreach (PointD point in blockingPoints) {
                double distance = direction % 2 == 0
                    ? Math.Abs(point.X - location.X)
                    : Math.Abs(point.Y - location.Y);
                if (distance < PreferredMinimalEdgeDistance) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The event is raised last, after ownership is taken and the dummy edge has been cleared
        /// and moved to the current pointer location.
        /// </summary>
        private void OnDragInitialized(Transition transition) {
            RequestOwnership();
            ClearBends();
            UpdateSourcePortCandidates();
            UpdateDragLocation(LastPrimaryLocation);
            OnEdgeCreationStarted(new ItemEventArgs<IEdge>(DummyEdge));
        }

        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        protected virtual void OnEdgeCreationStarted(ItemEventArgs<IEdge> args) {
            if (edgeCreationStartedHandler != null) {
                edgeCreationStartedHandler.Invoke(this, args);
            }
        }

        /// <summary>
        /// Both accessors use a lock-free compare-and-swap loop: combine or remove against the
        /// value last read, and retry if another thread replaced the field in the meantime.
        /// </summary>
        public event EventHandler<ItemEventArgs<IEdge>> EdgeCreationStarted {
            add {
                EventHandler<ItemEventArgs<IEdge>> current = edgeCreationStartedHandler;
                EventHandler<ItemEventArgs<IEdge>> previous;
                do {
                    previous = current;
                    EventHandler<ItemEventArgs<IEdge>> combined = (EventHandler<ItemEventArgs<IEdge>>)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref edgeCreationStartedHandler, combined, previous);
                } while (current != previous);
            }
            remove {
                EventHandler<ItemEventArgs<IEdge>> current = edgeCreationStartedHandler;
                EventHandler<ItemEventArgs<IEdge>> previous;
                do {
                    previous = current;
                    // Removing a handler that was never added leaves the list unchanged; removing
                    // the last one sets the field to null.
                    EventHandler<ItemEventArgs<IEdge>> reduced = (EventHandler<ItemEventArgs<IEdge>>)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref edgeCreationStartedHandler, reduced, previous);
                } while (current != previous);
            }
        }

        /// <summary>
        /// Requires the dummy edge's bend list to be a Bends instance; any other type makes the
        /// cast throw InvalidCastException.
        /// </summary>
        protected virtual void ClearBends() {
            ((Bends)DummyEdge.Bends).Clear();
        }

        /// <summary>
        /// The same event args object is passed to OnMoving and to OnMoved, with the snap refresh
        /// between them.
        /// </summary>
        private void OnDragFinished(Transition transition) {
            InputContextEventArgs args = CreateEventArgs();
            OnMoving(args);
            RefreshSnapLines();
            OnMoved(args);
        }

        /// <summary>
        /// Re-applies the last pointer location so snapping is recomputed, then invalidates the
        /// canvas so the result is repainted.
        /// </summary>
        private void RefreshSnapLines() {
            PointD location = LastPrimaryLocation;
            UpdateDragLocation(location);
            canvas.Invalidate();
        }

        /// <summary>
        /// Rebuilds both point lists from scratch; only candidates marked Valid contribute, and
        /// each location goes into both lists.
        /// </summary>
        private void BuildSnapLines() {
            pointsX = new List<PointD>();
            pointsY = new List<PointD>();
            IFilteredCandidateProvider provider = CollectPortCandidates(default(PointD), null);
            IEnumerable<IPortCandidate> candidates = provider.GetOutgoingCandidates(GetInputContext());
            foreach (IPortCandidate candidate in candidates) {
                if (candidate.Validity == CandidateValidity.Valid) {
                    IPortLocationModelParameter parameter = candidate.LocationModelParameter;
                    // A temporary port carrying the candidate's parameter and owner lets the
                    // location model resolve the absolute position.
                    PointD location = parameter.Model.GetLocation(new Port(parameter, candidate.Owner), parameter);
                    pointsX.Add(location);
                    pointsY.Add(location);
                }
            }
            // The comparisons are created once and cached, so later rebuilds reuse them.
            if (sortByX == null) {
                sortByX = new Comparison<PointD>(CompareX);
            }
            pointsX.Sort(sortByX);
            if (sortByY == null) {
                sortByY = new Comparison<PointD>(CompareY);
            }
            pointsY.Sort(sortByY);
        }

        /// <summary>
        /// Snaps the pointer to the nearest candidate X and then the nearest candidate Y, each only
        /// when strictly closer than orthogonalSnapDistance.
        /// </summary>
        private void AddSnapLines(PointD location, SnapSearchEventArgs args) {
            PointD? nearestX = FindNearestPointByX(location.X, pointsX);
            if (nearestX.HasValue) {
                double deltaX = nearestX.Value.X - location.X;
                if (Math.Abs(deltaX) < orthogonalSnapDistance) {
                    // The Y step below works on this X-snapped copy. Example: pointer (103,48),
                    // candidates (100,10) and (200,50), distance 5: X snaps to 100, then Y snaps
                    // to 50, giving (100,50) and a horizontal line from x 200 to 100.
                    location.X = nearestX.Value.X;
                    SnapLine verticalLine = new SnapLine(Orientation2.Vertical, Alignment.Center, SnapLine.SnapLineFixedLineKey, nearestX.Value, nearestX.Value.Y, location.Y, this, 100d);
                    args.AddSnapResult(new SnapLineSnapResult(100d, deltaX, verticalLine, verticalLine, location, this));
                }
            }
            PointD? nearestY = FindNearestPointByY(location.Y, pointsY);
            if (nearestY.HasValue) {
                double deltaY = nearestY.Value.Y - location.Y;
                if (Math.Abs(deltaY) < orthogonalSnapDistance) {
                    location.Y = nearestY.Value.Y;
                    SnapLine horizontalLine = new SnapLine(Orientation2.Horizontal, Alignment.Center, SnapLine.SnapLineFixedLineKey, nearestY.Value, nearestY.Value.X, location.X, this, 100d);
                    args.AddSnapResult(new SnapLineSnapResult(100d, deltaY, horizontalLine, horizontalLine, location, this));
                }
            }
        }

        /// <summary>
        /// Needs the list sorted ascending by X; values outside the range return the first or last
        /// point.
        /// </summary>
        private PointD? FindNearestPointByX(double x, List<PointD> points) {
            if (points == null || points.Count <= 0) {
                return null;
            }
            int low = 0;
            int high = points.Count - 1;
            if (points[low].X > x) {
                return points[low];
            }
            if (points[high].X < x) {
                return points[high];
            }
            // Bisection keeps points[low].X <= x <= points[high].X until the two indices are
            // adjacent. Example: Xs 0,10,20,30 and x=14 end at indices 1 and 2, and 10 wins as 4 <
            // 6.
            while (low < high - 1) {
                int middle = (low + high) / 2;
                PointD candidate = points[middle];
                if (candidate.X == x) {
                    return candidate;
                }
                if (candidate.X < x) {
                    low = middle;
                } else {
                    high = middle;
                }
            }
            double lowDistance = Math.Abs(points[low].X - x);
            double highDistance = Math.Abs(points[high].X - x);
            // On equal distances the higher point is returned.
            return lowDistance < highDistance ? points[low] : points[high];
        }

        /// <summary>
        /// Same search as FindNearestPointByX, on Y and the Y-sorted list.
        /// </summary>
        private PointD? FindNearestPointByY(double y, List<PointD> points) {
            if (points == null || points.Count <= 0) {
                return null;
            }
            int low = 0;
            int high = points.Count - 1;
            if (points[low].Y > y) {
                return points[low];
            }
            if (points[high].Y < y) {
                return points[high];
            }
            while (low < high - 1) {
                int middle = (low + high) / 2;
                PointD candidate = points[middle];
                if (candidate.Y == y) {
                    return candidate;
                }
                if (candidate.Y < y) {
                    low = middle;
                } else {
                    high = middle;
                }
            }
            double lowDistance = Math.Abs(points[low].Y - y);
            double highDistance = Math.Abs(points[high].Y - y);
            return lowDistance < highDistance ? points[low] : points[high];
        }

        /// <summary>
        /// Aligns the pointer with the previous point, the last bend or else the source port, on at
        /// most one axis: the one where the pointer is already closer.
        /// </summary>
        private SnapResult ComputeBendSnap(PointD location) {
            bool snappedX = false;
            bool snappedY = false;
            zaldaNia.Canvas.Geometry.IPoint previous;
            if (DummyEdge.Bends.Count > 0) {
                IBend lastBend = DummyEdge.Bends[DummyEdge.Bends.Count - 1];
                previous = lastBend.Location;
            } else {
                previous = DummyEdge.SourcePort.Location;
            }
            double deltaX = Math.Abs(location.X - previous.X);
            double deltaY = Math.Abs(location.Y - previous.Y);
            // Example: previous (0,0), pointer (3,40), distance 5: 3 < 40 and 3 < 5, so the result
            // is (0,40) with SnappedX. Equal deltas try Y instead.
            if (deltaX < deltaY) {
                if (deltaX < orthogonalSnapDistance) {
                    snappedX = true;
                    location = new PointD(previous.X, location.Y);
                }
            } else if (deltaY < orthogonalSnapDistance) {
                snappedY = true;
                location = new PointD(location.X, previous.Y);
            }
            SnapTypes snapType;
            if (snappedX) {
                snapType = SnapTypes.SnappedX;
            } else if (snappedY) {
                snapType = SnapTypes.SnappedY;
            } else {
                snapType = SnapTypes.NotSnapped;
            }
            // Weight 90 is below the 100 used for the port alignment results in AddSnapLines, and
            // the result draws no visual.
            return SnapResult.Create(location, 90d, this, NullVisualProvider.Instance, snapType);
        }
    }
}
