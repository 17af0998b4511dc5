/*
 * Routes the part of an edge that runs inside a group node, either because the edge joins the
 * group to one of its descendants or because a fixed port sits strictly inside the group.
 * FindGroupEndpoints maps each such edge to its group-node end, and InsertInnerPortSegments then
 * reads that map. For mapped edges it picks a port candidate and attaches a shared EndPortInfo to
 * the matching segments. For other edges it may split off a short inner segment that ends at a
 * small port obstacle. Later, for each segment request, PreProcess reads the attached EndPortInfo
 * to choose the allowed start or end cells. GetCost then penalizes cells outside the end node
 * until PostProcess drops that state.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Geometry;
using zaldaNia.Layout;

namespace zaldaNia.Layout.Router.Polyline
{
    internal class CombinatorialEdgeRouter : EdgeRouterStageBase
    {
        /// <summary>
        /// Sentinel that GetRelativeDirection returns when the other rectangle is not clearly on
        /// any one side. FindInnerCandidate compares against it to decide whether to retry with a
        /// smaller tolerance.
        /// </summary>
        private const PortDirections NoDirection = (PortDirections) (-1);

        /// <summary>
        /// Holds the IsRestricted result of the current segment request. It is set on every
        /// PreProcess call and checked by GetCost and both PostProcess overloads.
        /// </summary>
        private bool enabled;
        /// <summary>
        /// Cells that cover the restricted end node, built in PreProcess. GetCost treats them as
        /// free, and PostProcess sets this back to null.
        /// </summary>
        private ObjectSet iList;

        /// <summary>
        /// For a restricted request, replaces the source or target cells of the search with cells
        /// chosen from the request's EndPortInfo. A fixed port that is not on the border yields the
        /// cells at its exact point. Otherwise it yields the neighbors of the node's cells,
        /// filtered by the candidate's allowed directions.
        /// </summary>
        protected internal override void PreProcess(IRoutingProcessData data)
        {
            base.PreProcess(data);
            SegmentRequest request = Context.GetCurrentRequest();
            enabled = request.IsRestricted();
            if (enabled)
            {
                bool atSource = request.IsAtSource();
                EndPortInfo endInfo = request.GetEndInfo();
                // These node cells become the cost-free area that GetCost uses, so the path may
                // move freely inside the end node.
                IList<object> nodeCells = GetConfiguration().RoutingData.Partition.GetCells(endInfo.Node);
                iList = new ObjectSet(nodeCells);

                // The existing cells on the restricted end are cleared first, so only the cells
                // added below can start or end the path.
                if (atSource)
                {
                    data.ClearSourceCells();
                }
                else
                {
                    data.ClearTargetCells();
                }

                Partition partition = GetConfiguration().RoutingData.Partition;
                PortCandidate candidate = endInfo.PortCandidate;
                if (candidate != null && candidate.IsFixed && !endInfo.IsOnBorder)
                {
                    // only the cells at the fixed port location are valid
                    Obstacle obstacle = atSource ? request.Source : request.Target;
                    YRectangle bounds = obstacle.GetBounds();
                    // The port point is the obstacle center plus the candidate offsets. For
                    // example, bounds (0,0,100,50) with offsets (10,-5) give the point (60,20).
                    // The 2e-06 square around that point picks the cells that touch it.
                    var location = new YPoint(bounds.X + bounds.Width / 2d + candidate.GetXOffset(),
                                              bounds.Y + bounds.Height / 2d + candidate.GetYOffset());
                    var area = new YRectangle(location.X - 1e-06, location.Y - 1e-06, 2e-06, 2e-06);
                    IIterator cells = CollectionUtil.Iterator<object>(partition.GetCells(area));
                    while (cells.HasNext())
                    {
                        var cell = (PartitionCell) cells.Next();
                        if (atSource)
                        {
                            data.AddSourceCell(cell);
                        }
                        else
                        {
                            data.AddTargetCell(cell);
                        }
                    }
                    // Returning here skips the neighbor expansion below, so a fixed inner port is
                    // reached only at its own point.
                    return;
                }

                // the neighbors of the node's cells are valid if they lie in an allowed direction
                var visited = new ObjectSet(nodeCells);
                // The visited set starts with the node's own cells. As a result those cells are
                // never added as neighbors, and a neighbor shared by several node cells is added
                // only once.
                for (int k = 0; k < nodeCells.Count; k++)
                {
                    var nodeCell = (PartitionCell) nodeCells[k];
                    IIterator neighbors = CollectionUtil.Iterator<object>(partition.GetNeighbors(nodeCell));
                    while (neighbors.HasNext())
                    {
                        var neighbor = (PartitionCell) neighbors.Next();
                        // Add returning false means this cell was already seen, whether as a node
                        // cell or as an earlier neighbor.
                        if (!visited.Add(neighbor))
                        {
                            continue;
                        }
                        // With a candidate, a neighbor is kept only if the step from the node cell
                        // to it matches an allowed port direction. Without a candidate, every
                        // neighbor is kept.
                        if (candidate != null && !candidate.IsInDirection(GetDirection(nodeCell, neighbor)))
                        {
                            continue;
                        }
                        if (atSource)
                        {
                            data.AddSourceCell(neighbor);
                        }
                        else
                        {
                            data.AddTargetCell(neighbor);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// While restricted, any cell that is neither an end cell nor one of the end node's cells
        /// costs a flat 10000. This pushes the path to stay inside the node until it reaches its
        /// end. In every other case the cost is 0.
        /// </summary>
        protected override double GetCost(PathSearch search, PartitionCell cell, CellEntrance entrance, PathSearchContext context, double currentCost)
        {
            if (enabled)
            {
                if (!Context.IsEndCell(cell) && !iList.Contains(cell))
                {
                    return 10000d;
                }
            }
            return 0d;
        }

        /// <see cref="EdgeRouterStageBase.PostProcess(IRoutingProcessData)" />
        protected internal override void PostProcess(IRoutingProcessData data)
        {
            // Drops the node-cell set once the restricted request has been processed.
            if (enabled)
            {
                iList = null;
            }
        }

        protected internal override void PostProcess(zaldaNia.Layout.Router.Polyline.Path path)
        {
            // Also drops the set after a path is post-processed, and only when it has not already
            // been cleared.
            if (enabled && iList != null)
            {
                iList = null;
            }
        }

        /// <summary>
        /// Maps a grid step between two cells to a port side: Up to North, Down to South, Left to
        /// West and Right to East. Any other value throws.
        /// </summary>
        private PortDirections GetDirection(PartitionCell from, PartitionCell to)
        {
            Direction direction = CellUtil.GetDirection(from, to);
            if (direction == Direction.Up)
            {
                return PortDirections.North;
            }
            if (direction == Direction.Down)
            {
                return PortDirections.South;
            }
            if (direction == Direction.Left)
            {
                return PortDirections.West;
            }
            if (direction == Direction.Right)
            {
                return PortDirections.East;
            }
            throw new InvalidOperationException("Illegal direction");
        }

        /// <summary>
        ///     Returns the edges that connect a group node with one of its descendants, mapped to the group node end.
        /// </summary>
        internal static IEdgeMap FindGroupEndpoints(LayoutGraph graph, RoutingData routingData, EdgeInfoProvider edgeInfos)
        {
            // Returns null when port relaxation is off and the default settings are inactive.
            // InsertInnerPortSegments accepts a null map and then only takes its second branch.
            EdgeSettings defaultSettings = routingData.DefaultEdgeSettings;
            if (!edgeInfos.IsPortRelaxationEnabled() && !defaultSettings.IsActive())
            {
                return null;
            }

            // Caches the descendant set of each group node, so the set is built at most once per
            // group even when many edges touch it.
            var descendantsByNode = new ObjectMap();
            IEdgeMap endpoints = Maps.CreateHashedEdgeMap();
            var grouping = new GroupingHelper(graph);
            for (EdgeCursor cursor = graph.GetEdgeCursor(); cursor.IsOk(); cursor.Next())
            {
                Edge edge = cursor.Edge;
                EdgeSettings settings = routingData.GetEdgeSettings(edge);
                if (!settings.IsActive())
                {
                    continue;
                }

                Node source = edge.Source;
                Node target = edge.Target;
                PortCandidateInfo candidateInfo = edgeInfos.GetPortCandidateInfo(edge);

                // The source end qualifies when it is a group node, none of its initial candidates
                // lie outside it, and none of the edge's setting points lie outside its rectangle.
                if (grouping.IsGroupNode(source)
                    && !HasOutsideCandidate(graph, candidateInfo, edge, true)
                    && !HasPointOutside(graph, source, settings))
                {
                    var sourceDescendants = (ObjectSet) descendantsByNode[source];
                    if (sourceDescendants == null)
                    {
                        sourceDescendants = new ObjectSet(grouping.GetDescendants(source));
                        descendantsByNode[source] = sourceDescendants;
                    }
                    if (sourceDescendants.Contains(target))
                    {
                        endpoints.Set(edge, new EndPortInfo(source));
                        // The continue means each edge is mapped to at most one end. The source is
                        // tried first.
                        continue;
                    }
                }

                if (grouping.IsGroupNode(target)
                    && !HasOutsideCandidate(graph, candidateInfo, edge, false)
                    && !HasPointOutside(graph, target, settings))
                {
                    var targetDescendants = (ObjectSet) descendantsByNode[target];
                    if (targetDescendants == null)
                    {
                        targetDescendants = new ObjectSet(grouping.GetDescendants(target));
                        descendantsByNode[target] = targetDescendants;
                    }
                    if (targetDescendants.Contains(source))
                    {
                        endpoints.Set(edge, new EndPortInfo(target));
                    }
                }
            }
            // The grouping helper is disposed only after the loop, because every edge may need it.
            grouping.Dispose();
            return endpoints;
        }

        /// <summary>
        /// Returns true as soon as one of the settings points lies outside the node's rectangle.
        /// Null or empty points give false.
        /// </summary>
        private static bool HasPointOutside(LayoutGraph graph, Node node, EdgeSettings settings)
        {
            IList<object> points = settings.Points;
            if (points != null && !CollectionUtil.IsEmpty<object>(points))
            {
                YRectangle bounds = graph.GetRectangle(node);
                IIterator it = CollectionUtil.Iterator<object>(points);
                while (it.HasNext())
                {
                    var point = (YPoint) it.Next();
                    if (!bounds.Contains(point))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Builds a one-element list that keeps the candidate's cost, and its offsets if fixed, but
        /// allows any direction. This lets the path leave an inner port on any side.
        /// </summary>
        private static CandidateList CreateUnrestrictedCandidates(PortCandidate candidate)
        {
            var candidates = new CandidateList();
            PortCandidate unrestricted;
            if (candidate.IsFixed)
            {
                unrestricted = PortCandidate.CreateCandidate(candidate.GetXOffset(), candidate.GetYOffset(),
                                                             PortDirections.Any, candidate.GetCost());
            }
            else
            {
                unrestricted = PortCandidate.CreateCandidate(PortDirections.Any, candidate.GetCost());
            }
            candidates.Add(unrestricted);
            return candidates;
        }

        /// <summary>
        /// Builds a candidate at offset (0,0) with cost 0 that keeps the original direction. It is
        /// used on the port-obstacle end, whose center is the port point.
        /// </summary>
        private static CandidateList CreateCenterCandidates(PortCandidate candidate)
        {
            return new CandidateList
                {
                    PortCandidate.CreateCandidate(0d, 0d, candidate.GetDirection(), 0d)
                };
        }

        /// <summary>
        ///     Moves the candidate onto the side of the obstacle that matches its direction.
        /// </summary>
        private static PortCandidate CreateBorderCandidate(Obstacle obstacle, PortCandidate candidate)
        {
            // North and South keep the x offset and move y to half the height above or below the
            // center. For example, a 100x50 obstacle with direction North and x offset 10 gives
            // (10,-25). Any direction other than North, South or West lands on the east side, at
            // half the width.
            PortDirections direction = candidate.GetDirection();
            YRectangle bounds = obstacle.GetBounds();
            double x;
            double y;
            if (direction == PortDirections.North || direction == PortDirections.South)
            {
                x = candidate.GetXOffset();
                y = direction == PortDirections.North ? -bounds.Height * 0.5 : bounds.Height * 0.5;
            }
            else
            {
                x = direction == PortDirections.West ? -bounds.Width * 0.5 : bounds.Width * 0.5;
                y = candidate.GetYOffset();
            }
            return PortCandidate.CreateCandidate(x, y, direction, 0d);
        }

        /// <summary>
        /// Leaves endInfo unchanged when there are no candidates. Otherwise it takes the only
        /// candidate or the cheapest one; because of the &lt;= test, a tie goes to the candidate
        /// that comes later.
        /// </summary>
        private static void ChooseCandidate(LayoutGraph graph, EndPortInfo endInfo, PortCandidateInfo candidateInfo, bool source)
        {
            IList<object> candidates = candidateInfo.GetCandidates(source);
            if (CollectionUtil.IsEmpty<object>(candidates))
            {
                return;
            }

            PortCandidate best = null;
            if (candidates.Count == 1)
            {
                best = (PortCandidate) candidates[0];
            }
            else
            {
                double minCost = double.MaxValue;
                IIterator it = CollectionUtil.Iterator<object>(candidates);
                while (it.HasNext())
                {
                    var candidate = (PortCandidate) it.Next();
                    if (candidate.GetCost() <= minCost)
                    {
                        minCost = candidate.GetCost();
                        best = candidate;
                    }
                }
            }

            if (best == null)
            {
                throw new InvalidOperationException("Did not find PortCandidate");
            }
            // A fixed candidate lying on the node border is flagged. PreProcess then uses neighbor
            // expansion instead of the exact-point cells.
            if (best.IsFixed && IsOnBorder(graph.GetRectangle(endInfo.Node), candidateInfo, best, source))
            {
                endInfo.IsOnBorder = true;
            }
            endInfo.PortCandidate = best;
        }

        /// <summary>
        /// A location counts as on the border when it is within 1e-06 of the left or right edge and
        /// inside the vertical span, or within 1e-06 of the top or bottom edge and inside the
        /// horizontal span. For example, bounds (0,0,100,50) and location (100,20) give true.
        /// </summary>
        private static bool IsOnBorder(YRectangle bounds, PortCandidateInfo candidateInfo, PortCandidate candidate, bool source)
        {
            YPoint location = candidateInfo.GetLocation(candidate, source);
            if (Math.Abs(bounds.X - location.X) < 1e-06
                || Math.Abs(bounds.X + bounds.Width - location.X) < 1e-06)
            {
                return location.Y >= bounds.Y && location.Y <= bounds.Y + bounds.Height;
            }
            if (Math.Abs(bounds.Y - location.Y) < 1e-06
                || Math.Abs(bounds.Y + bounds.Height - location.Y) < 1e-06)
            {
                return location.X >= bounds.X && location.X <= bounds.X + bounds.Width;
            }
            return false;
        }

        /// <summary>
        /// Returns true if any initial candidate of the chosen end lies outside that end's node.
        /// </summary>
        private static bool HasOutsideCandidate(LayoutGraph graph, PortCandidateInfo candidateInfo, Edge edge, bool source)
        {
            IIterator it = CollectionUtil.Iterator<object>(candidateInfo.GetInitialCandidates(source));
            while (it.HasNext())
            {
                var candidate = (PortCandidate) it.Next();
                Node node = source ? edge.Source : edge.Target;
                if (PortCandidateUtil.IsOutside(graph, node, candidate))
                {
                    return true;
                }
            }
            return false;
        }

        internal static void InsertInnerPortSegments(LayoutGraph graph, GroupingHelper grouping, RoutingData routingData,
                                                     EdgeInfoProvider edgeInfos, IEdgeMap groupEndpoints, bool insertObstacles)
        {
            Partition partition = routingData.Partition;
            // When the decomposition is not dynamic this is null, and no port obstacles or inner
            // segments are inserted.
            DynamicDecomposition decomposition = partition.GetDecomposition() as DynamicDecomposition;

            for (EdgeCursor cursor = graph.GetEdgeCursor(); cursor.IsOk(); cursor.Next())
            {
                Edge edge = cursor.Edge;
                if (!edgeInfos.IsRoutable(edge))
                {
                    continue;
                }

                EdgeRequest request = edgeInfos.GetRequest(edge, partition);
                EndPortInfo endInfo = groupEndpoints != null ? (EndPortInfo) groupEndpoints.Get(edge) : null;
                if (endInfo != null)
                {
                    // The edge's minimum distance is copied onto each port obstacle created below.
                    double minimumDistance = edgeInfos.GetEdgeData(edge).Settings.GetMinimumDistance();
                    IIterator segments = CollectionUtil.Iterator<object>(request.GetSegments());
                    while (segments.HasNext())
                    {
                        var segment = (SegmentRequest) segments.Next();
                        // A segment qualifies here when it leaves the group node and the node's
                        // bounds contain the obstacle at the segment's other end. The chosen
                        // candidate is then set again in an unrestricted form, so it may be left
                        // in any direction.
                        if (segment.Source.GetData() == endInfo.Node
                            && segment.Source.GetBounds().Contains(segment.Target.GetBounds()))
                        {
                            ChooseCandidate(graph, endInfo, segment.GetPortCandidateInfo(), true);
                            PortCandidate sourceCandidate = endInfo.PortCandidate;
                            if (sourceCandidate != null)
                            {
                                SetCandidates(segment, request, CreateUnrestrictedCandidates(sourceCandidate), true);
                            }
                        }
                        else if (segment.Target.GetData() == endInfo.Node
                                 && segment.Target.GetBounds().Contains(segment.Source.GetBounds()))
                        {
                            ChooseCandidate(graph, endInfo, segment.GetPortCandidateInfo(), false);
                            PortCandidate targetCandidate = endInfo.PortCandidate;
                            if (targetCandidate != null)
                            {
                                SetCandidates(segment, request, CreateUnrestrictedCandidates(targetCandidate), false);
                            }
                        }
                        else
                        {
                            // Segments that do not touch the group end from inside keep their
                            // candidates and get no EndPortInfo.
                            continue;
                        }

                        // The same EndPortInfo instance is attached to every qualifying segment of
                        // the edge. Each ChooseCandidate call overwrites its PortCandidate.
                        segment.SetEndInfo(endInfo);
                        PortCandidate candidate = endInfo.PortCandidate;
                        // A fixed inner port gets a 1x1 obstacle at its point, inserted into the
                        // decomposition from the root cell. This gives the partition cells at that
                        // point, which PreProcess then queries.
                        if (insertObstacles && candidate != null && candidate.IsFixed && !endInfo.IsOnBorder
                            && decomposition != null)
                        {
                            Obstacle nodeObstacle = segment.Source.GetData() == endInfo.Node ? segment.Source : segment.Target;
                            YPoint location = GetLocation(nodeObstacle, candidate);
                            var area = new YRectangle(location.X - 0.5, location.Y - 0.5, 1d, 1d);
                            Obstacle portObstacle = partition.CreateObstacle(area, new PortObstacleTag());
                            portObstacle.SetMinimumDistance(minimumDistance);
                            decomposition.Insert(portObstacle, partition.GetRootCell());
                        }
                    }
                }
                else if (insertObstacles && decomposition != null)
                {
                    // All inner candidates are found first and inserted afterward, because
                    // inserting segments shifts the list positions used by the first loop.
                    var sourceCandidates = new ObjectMap();
                    var targetCandidates = new ObjectMap();
                    IList<object> segments = request.GetSegments();
                    for (int u = 0; u < segments.Count; u++)
                    {
                        var segment = (SegmentRequest) segments[u];
                        PortCandidate sourceCandidate = FindInnerCandidate(request, segment, grouping, true);
                        if (sourceCandidate != null)
                        {
                            sourceCandidates[segment] = sourceCandidate;
                        }
                        PortCandidate targetCandidate = FindInnerCandidate(request, segment, grouping, false);
                        if (targetCandidate != null)
                        {
                            targetCandidates[segment] = targetCandidate;
                        }
                    }

                    // A source inner segment is inserted before the current one, and y++ moves
                    // back onto the current segment. A target inner segment goes right after it,
                    // and y++ skips over it. For example, [A] with both becomes [S,A,T] with y=2,
                    // so the loop ends.
                    for (int y = 0; y < segments.Count; y++)
                    {
                        var segment = (SegmentRequest) segments[y];
                        var sourceCandidate = (PortCandidate) sourceCandidates[segment];
                        if (sourceCandidate != null)
                        {
                            SegmentRequest innerSegment = CreateInnerSegment(segment, partition, decomposition, edgeInfos,
                                                                             sourceCandidate, edge, true);
                            request.Insert(y, innerSegment);
                            y++;
                        }
                        var targetCandidate = (PortCandidate) targetCandidates[segment];
                        if (targetCandidate != null)
                        {
                            SegmentRequest innerSegment = CreateInnerSegment(segment, partition, decomposition, edgeInfos,
                                                                             targetCandidate, edge, false);
                            request.Insert(y + 1, innerSegment);
                            y++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When the segment's end is also the edge's end, the candidates are set on the whole
        /// request. Otherwise they are set on the segment alone.
        /// </summary>
        private static void SetCandidates(SegmentRequest segment, EdgeRequest request, ICollection<object> candidates, bool source)
        {
            if (source)
            {
                if (request.Source != segment.Source)
                {
                    segment.SetSourceCandidates(candidates);
                }
                else
                {
                    request.SetSourceCandidates(candidates);
                }
            }
            else
            {
                if (request.Target != segment.Target)
                {
                    segment.SetTargetCandidates(candidates);
                }
                else
                {
                    request.SetTargetCandidates(candidates);
                }
            }
        }

        private static SegmentRequest CreateInnerSegment(SegmentRequest segment, Partition partition, DynamicDecomposition decomposition,
                                                         EdgeInfoProvider edgeInfos, PortCandidate candidate, Edge edge, bool source)
        {
            // The port obstacle is a 1x1 square centered at the candidate point. It is inserted
            // into the decomposition, so the partition is refined around it before the new segment
            // is built.
            Obstacle nodeObstacle = source ? segment.Source : segment.Target;
            YPoint location = GetLocation(nodeObstacle, candidate);
            Obstacle portObstacle = partition.CreateObstacle(new YRectangle(location.X - 0.5, location.Y - 0.5, 1d, 1d),
                                                             new PortObstacleTag());
            double minimumDistance = edgeInfos.GetEdgeData(edge).Settings.GetMinimumDistance();
            portObstacle.SetMinimumDistance(minimumDistance);
            decomposition.Insert(portObstacle, partition.GetRootCell());

            SegmentRequest innerSegment;
            // For the source end, the inner segment runs from the port obstacle to the node
            // obstacle. For the target end it runs the other way. The port side gets the center
            // candidate and the node side an unrestricted one.
            if (source)
            {
                innerSegment = new SegmentRequest(edge, portObstacle, nodeObstacle, edgeInfos,
                                                  segment.GetDescriptor().CreateCopy(),
                                                  CreateCenterCandidates(candidate),
                                                  CreateUnrestrictedCandidates(candidate));
            }
            else
            {
                innerSegment = new SegmentRequest(edge, nodeObstacle, portObstacle, edgeInfos,
                                                  segment.GetDescriptor().CreateCopy(),
                                                  CreateUnrestrictedCandidates(candidate),
                                                  CreateCenterCandidates(candidate));
            }

            // The inner segment's end is the node itself, reached through the border candidate. It
            // is flagged as on the border, so PreProcess expands neighbors rather than a point.
            var endInfo = new EndPortInfo(source ? edge.Source : edge.Target);
            PortCandidate borderCandidate = CreateBorderCandidate(nodeObstacle, candidate);
            endInfo.PortCandidate = borderCandidate;
            endInfo.IsOnBorder = true;
            innerSegment.SetEndInfo(endInfo);

            // The original segment must now attach at that same border point, which joins it to
            // the inner segment.
            if (source)
            {
                segment.SetSourceCandidates(new CandidateList { borderCandidate });
            }
            else
            {
                segment.SetTargetCandidates(new CandidateList { borderCandidate });
            }
            return innerSegment;
        }

        /// <summary>
        ///     Returns the cheapest fixed port candidate inside a group node end of the segment if there are only such
        ///     candidates, otherwise <c>null</c>.
        /// </summary>
        private static PortCandidate FindInnerCandidate(EdgeRequest request, SegmentRequest segment, GroupingHelper grouping, bool source)
        {
            // Returns null without changing anything when the end cannot be adjusted, is not a
            // group node, or has no initial candidates. It also returns null when the node
            // contains the opposite obstacle, a case handled through the group endpoint map.
            if (source ? !segment.CanAdjustSource() : !segment.CanAdjustTarget())
            {
                return null;
            }

            Obstacle nodeObstacle = source ? segment.Source : segment.Target;
            if (!grouping.IsGroupNode((Node) nodeObstacle.GetData()))
            {
                return null;
            }

            PortCandidateInfo candidateInfo = segment.GetPortCandidateInfo();
            if (CollectionUtil.IsEmpty<object>(candidateInfo.GetInitialCandidates(source)))
            {
                return null;
            }

            YRectangle nodeBounds = nodeObstacle.GetBounds();
            Obstacle oppositeObstacle = source ? segment.Target : segment.Source;
            YRectangle oppositeBounds = oppositeObstacle.GetBounds();
            if (nodeBounds.Contains(oppositeBounds))
            {
                return null;
            }

            // Candidates are split into fixed ones strictly inside the node, away from its border,
            // and all others.
            var innerCandidates = new CandidateList();
            var otherCandidates = new CandidateList();
            IIterator it = CollectionUtil.Iterator<object>(candidateInfo.GetCandidates(source));
            while (it.HasNext())
            {
                var candidate = (PortCandidate) it.Next();
                if (IsInnerCandidate(nodeBounds, candidateInfo, candidate, source))
                {
                    innerCandidates.Add(candidate);
                }
                else
                {
                    otherCandidates.Add(candidate);
                }
            }

            if (innerCandidates.IsEmpty())
            {
                return null;
            }
            // When both kinds exist, only the non-inner candidates are kept and no inner segment
            // is made.
            if (!otherCandidates.IsEmpty())
            {
                SetCandidates(segment, request, otherCandidates, source);
                return null;
            }

            // Picks the cheapest inner candidate. On a tie the first one is kept.
            var best = (PortCandidate) innerCandidates[0];
            for (int m = 1; m < innerCandidates.Count; m++)
            {
                var next = (PortCandidate) innerCandidates[m];
                if (best.GetCost() > next.GetCost())
                {
                    best = next;
                }
            }

            if (best.GetDirection() == PortDirections.Any)
            {
                // An undirected candidate is pointed toward the opposite obstacle, trying
                // tolerances 10, 5 and then 0. For example, node (0,0,100,100) and other
                // (105,0,10,10) fail at 10 and 5 but give East at 0.
                PortDirections direction = GetRelativeDirection(nodeBounds, oppositeBounds, 10);
                if (direction == NoDirection)
                {
                    direction = GetRelativeDirection(nodeBounds, oppositeBounds, 5);
                }
                if (direction == NoDirection)
                {
                    direction = GetRelativeDirection(nodeBounds, oppositeBounds, 0);
                }
                best = PortCandidate.CreateCandidate(best.GetXOffset(), best.GetYOffset(), direction, best.GetCost());
            }

            // The end is reduced to this single candidate. The same point is later used for the
            // port obstacle.
            SetCandidates(segment, request, new CandidateList { best }, source);
            return best;
        }

        /// <summary>
        /// True only for a fixed candidate that is inside the bounds and not on the border.
        /// </summary>
        internal static bool IsInnerCandidate(YRectangle bounds, PortCandidateInfo candidateInfo, PortCandidate candidate, bool source)
        {
            if (candidate.IsFixed && !PortCandidateUtil.IsOutside(bounds, candidate))
            {
                return !IsOnBorder(bounds, candidateInfo, candidate, source);
            }
            return false;
        }

        private static YPoint GetLocation(Obstacle obstacle, PortCandidate candidate)
        {
            // Returns the obstacle center plus the candidate offsets. For example, bounds
            // (10,20,40,60) with offsets (5,-5) give (35,45).
            YRectangle bounds = obstacle.GetBounds();
            double centerX = bounds.X + bounds.Width * 0.5;
            double centerY = bounds.Y + bounds.Height * 0.5;
            return new YPoint(centerX + candidate.GetXOffset(), centerY + candidate.GetYOffset());
        }

        /// <summary>
        /// Checks North, East, South and West in that order, and the first match wins. The gap
        /// between the rectangles must exceed the tolerance.
        /// </summary>
        private static PortDirections GetRelativeDirection(YRectangle bounds, YRectangle other, int tolerance)
        {
            if (other.Y + other.Height < bounds.Y - tolerance)
            {
                return PortDirections.North;
            }
            if (other.X > bounds.X + bounds.Width + tolerance)
            {
                return PortDirections.East;
            }
            if (other.Y > bounds.Y + bounds.Height + tolerance)
            {
                return PortDirections.South;
            }
            if (other.X + other.Width < bounds.X - tolerance)
            {
                return PortDirections.West;
            }
            return NoDirection;
        }

        /// <summary>
        /// Marker object attached to the port obstacles created by this class.
        /// </summary>
        internal class PortObstacleTag
        {
        }
    }
}
