/*
 * Replaces the corners of orthogonal edge paths with 45-degree diagonal cut-offs and sizes every
 * cut-off jointly across all edges. The public a method walks each graph edge that has a path and
 * lets CAf8 split the path into single corners (vAwj) or merged pairs of adjacent corners (pAw9).
 * It then sorts these segments by e() into two groups. For each group, AssignLengths builds a
 * constraint graph of level nodes, segment nodes and pairwise spacing edges, passes it to
 * ohYl.JhYh, and turns the resulting node values into clamped lengths. Only the edges passed in as
 * routed receive new point lists, built from each segment's da(). layoutContext is set only for
 * the duration of that call, and the helpers that read it work only inside it.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace qAP9
{
    internal class tAfM
    {
        /// <summary>
        /// Passed unchanged as the last argument of ohYl.JhYh in AssignLengths.
        /// </summary>
        internal long QAfJ = long.MaxValue;

        private static readonly double Sqrt2 = Math.Sqrt(2.0);

        /// <summary>
        /// Minimum leg length a single-corner cut-off may keep. da() offsets both legs by the same
        /// length L, so the diagonal is L times Sqrt2, and this leg length gives a diagonal of
        /// exactly 4.0. AssignLengths zeroes shorter results for vAwj segments.
        /// </summary>
        private static readonly double MinDiagonalLength = 4.0 / Sqrt2;

        /// <summary>
        /// Set at the start of the public a method and cleared at its end. a(Edge), b(Edge),
        /// GetSpacing and CAf8 dereference it, so they only work inside that call.
        /// </summary>
        private QlNU layoutContext;

        /// <summary>
        /// Scratch point reused by every Project call, which overwrites it each time.
        /// </summary>
        private fl0g projectionPoint;

        /// <summary>
        /// Keys under which BuildConstraintGraph registers the min-length and weight maps on the
        /// constraint graph. AssignLengths and ChainNodes read those maps back through the same
        /// keys.
        /// </summary>
        private static readonly phhg<int> MinEdgeLengthKey = new phhg<int>(typeof(tAfM), "Polyliner", "MinEdgeLengthDpKey");

        private static readonly phhg<int> EdgeWeightKey = new phhg<int>(typeof(tAfM), "Polyliner", "EdgeWeightDpKey");

        /// <summary>
        /// Per-edge factor that FormsPair and LimitLength multiply with adjacent piece lengths to
        /// cap a cut-off, read from the context's per-edge descriptor.
        /// </summary>
        internal double a(Edge edge)
        {
            return layoutContext.Hjkq().b(edge).Uj7j();
        }

        /// <summary>
        /// Per-edge value that CAf8 halves and scales by Sqrt2 to get the preferred length, and
        /// that FormsPair uses as the largest shared piece two corners may merge across.
        /// </summary>
        internal double b(Edge edge)
        {
            return layoutContext.Hjkq().b(edge).Sj7G();
        }

        /// <summary>
        /// Every graph edge with a path gets segment info, including edges not in the routed set.
        /// Those non-routed edges become fixed segments that still constrain the others, but only
        /// the routed edges are written back in the last loop.
        /// </summary>
        public virtual void a(Phhn edges, NlNJ paths, QlNU context, Bqwq groupInfos)
        {
            layoutContext = context;
            LqyC graph = context.XjKM;
            XqXT segmentInfos = uhOT.ahOd();
            qqOh risingSegments = new qqOh();
            qqOh fallingSegments = new qqOh();
            // Copied into a collection so the Contains test below can classify each graph edge as
            // routed or fixed.
            oqwb routedEdges = new oqwb((ICollection<object>)edges);
            fqJR edgeCursor = graph.Cjbp();
            while (edgeCursor.vj5N())
            {
                Edge edge = edgeCursor.SjnK;
                ElbN path = paths.wYhr(edge);
                if (path != null)
                {
                    AddGroupObstacles(path, groupInfos);
                    // An edge outside the routed collection keeps its existing cut-off lengths,
                    // which CAf8 reads from path.rlbC.
                    bool isFixed = !routedEdges.Contains(edge);
                    // Edges whose path still has a zero-length piece get no segment info. The
                    // final loop then skips them, and graph.hjaE is never called for them.
                    if (EnsureValidSegments(path, graph))
                    {
                        CAf8 segmentInfo = new CAf8(this, path, isFixed);
                        segmentInfos.Set(edge, segmentInfo);
                        IIterator segmentCursor = mqf8.c<object>(segmentInfo.a());
                        while (segmentCursor.HasNext())
                        {
                            xAfw segment = (xAfw)segmentCursor.Next();
                            // e() holds when both legs run toward decreasing or both toward
                            // increasing coordinates, so all diagonals in one group are parallel.
                            // Each group is solved separately with its own transform.
                            if (segment.e())
                            {
                                risingSegments.Add(segment);
                            }
                            else
                            {
                                fallingSegments.Add(segment);
                            }
                        }
                    }
                }
                edgeCursor.fj57();
            }
            // The two groups are projected through transforms built with e(1.0, 0.0) and e(-1.0,
            // 0.0). Project keeps only the transformed X.
            yqDp positiveTransform = new yqDp();
            positiveTransform.e(1.0, 0.0);
            AssignLengths(risingSegments, positiveTransform);
            yqDp negativeTransform = new yqDp();
            negativeTransform.e(-1.0, 0.0);
            AssignLengths(fallingSegments, negativeTransform);
            fqJR routedCursor = edges.thhs();
            while (routedCursor.vj5N())
            {
                Edge edge = routedCursor.SjnK;
                CAf8 segmentInfo = (CAf8)segmentInfos.Get(edge);
                if (segmentInfo != null)
                {
                    // segmentInfo.b() concatenates the point lists of all segments in path order.
                    graph.hjaE(edge, segmentInfo.b());
                }
                routedCursor.fj57();
            }
            // Cleared so that helpers reading layoutContext fail outside a run instead of using a
            // stale context.
            layoutContext = null;
        }

        /// <summary>
        /// Returns true at once if all pieces have nonzero length. Otherwise it applies the graph's
        /// values for the edge through IYqy and uYqQ, then tests again.
        /// </summary>
        private static bool EnsureValidSegments(ElbN path, LqyC graph)
        {
            if (HasNoEmptySegments(path))
            {
                return true;
            }
            Edge edge = path.SjnK;
            path.IYqy(graph.ajbS(edge));
            path.uYqQ(graph.wjaN(edge));
            return HasNoEmptySegments(path);
        }

        /// <summary>
        /// Fails on the first piece whose bjxM() is below 1E-06. An empty piece array passes.
        /// </summary>
        private static bool HasNoEmptySegments(ElbN path)
        {
            AA4F[] segments = path.CYqz();
            int index = 0;
            while (index < segments.Length)
            {
                if (segments[index].bjxM() < 1E-06)
                {
                    return false;
                }
                index++;
            }
            return true;
        }

        /// <summary>
        /// Collects one point per qualifying group, namely the first entry of the group shape's
        /// b(true) converted by shape.a, and hands the list to path.xYlq. It returns early when
        /// there is no group info for the edge or at most one group.
        /// </summary>
        private void AddGroupObstacles(ElbN path, Bqwq groupInfos)
        {
            aACe groupInfo = null;
            if (groupInfos != null)
            {
                groupInfo = (aACe)groupInfos[path.SjnK];
            }
            if (groupInfo == null)
            {
                return;
            }
            IList<object> groups = groupInfo.b();
            if (groups == null)
            {
                return;
            }
            // One group or none adds no points.
            if (groups.Count <= 1)
            {
                return;
            }
            Lqf3 points = null;
            IIterator cursor = mqf8.c<object>(groups);
            while (cursor.HasNext())
            {
                iACM group = (iACM)cursor.Next();
                // Only groups whose Xj78.tYlv() is a VAKp.gAKv contribute. A shape with a null or
                // empty point list is skipped.
                if (group.Xj78.tYlv() is VAKp.gAKv)
                {
                    FAwc shape = group.AjkV();
                    IList<object> shapePoints = shape.b(true);
                    if (shapePoints != null && !mqf8.b<object>(shapePoints))
                    {
                        fhpl point = shape.a((LllN)shapePoints[0], true);
                        if (points == null)
                        {
                            points = new Lqf3();
                        }
                        points.Add(point);
                    }
                }
            }
            if (points != null)
            {
                path.xYlq(points);
            }
        }

        /// <summary>
        /// Solves one group. Each unfixed segment's length is the distance of its solved node value
        /// from the origin's value, minus its projected corner aAwq, taken as an absolute value and
        /// clamped. For example, origin value 3, node value 20 and aAwq 12.5 give 4.5.
        /// </summary>
        private void AssignLengths(qqOh segments, yqDp transform)
        {
            if (segments == null || segments.kqOp())
            {
                return;
            }
            Graph constraintGraph = new Graph();
            rAp6 origin = BuildConstraintGraph(constraintGraph, segments, transform);
            NqCc nodeValues = uhOT.chOk();
            XqXT minLengths = (XqXT)constraintGraph.ijb7(MinEdgeLengthKey);
            XqXT weights = (XqXT)constraintGraph.ijb7(EdgeWeightKey);
            // The layout graph and the constraint graph are passed to khli.Hhlk before the solve.
            // Afterwards nodeValues holds an integer value for each constraint node read below.
            khli.Hhlk(layoutContext.XjKM, constraintGraph);
            ohYl.JhYh(constraintGraph, nodeValues, weights, minLengths, QAfJ);
            int originValue = nodeValues.GetInt(origin);
            WVYw cursor = segments.Cursor();
            while (cursor.vj5N())
            {
                xAfw segment = (xAfw)cursor.sj55;
                if (!segment.q())
                {
                    // The origin node's value is subtracted so that results do not depend on where
                    // the solver places the whole chain.
                    double length = nodeValues.GetInt(segment.IAwl) - originValue - segment.aAwq;
                    if (length < 0.0)
                    {
                        length = -length;
                    }
                    // A pAw9 may legitimately be short because it removes a whole shared piece.
                    // Only single corners under MinDiagonalLength collapse back to a sharp corner.
                    if (!(segment is pAw9) && length < MinDiagonalLength)
                    {
                        length = 0.0;
                    }
                    // Clamping to [m(), n()] keeps the result within the lengths CAf8 and the pair
                    // constructor allowed, even when rounding to integer levels overshoots.
                    length = Math.Max(length, segment.m());
                    length = Math.Min(length, segment.n());
                    segment.c(length);
                }
                cursor.fj57();
            }
        }

        /// <summary>
        /// Builds the constraint graph. Level nodes are shared by all segments with the same
        /// integer projected level, and ChainNodes links them in level order. Each segment gets its
        /// own node whose edges tie it between its minimum-length level and maximum-length level,
        /// and AddPairConstraints adds spacing between segment nodes. Returns the origin level
        /// node, which AssignLengths uses as the zero reference.
        /// </summary>
        private rAp6 BuildConstraintGraph(Graph graph, qqOh segments, yqDp transform)
        {
            XqXT minLengths = uhOT.ahOd();
            graph.ujeh(MinEdgeLengthKey, minLengths);
            XqXT weights = uhOT.ahOd();
            graph.ujeh(EdgeWeightKey, weights);
            Cqsf levelNodes = new Cqsf();
            NqCc levelValues = uhOT.chOk();
            Bqwq nodesByLevel = new Bqwq();
            rAp6 origin = graph.tjbA();
            levelNodes.Add(origin);
            // The origin sits at the projected level of (0,0), rounded up, and is registered in
            // nodesByLevel so that later segments at that level reuse it.
            int originLevel = gqw7.a(Math.Ceiling(Project(0.0, 0.0, transform)));
            levelValues.SetInt(origin, originLevel);
            nodesByLevel[originLevel] = origin;
            NqCc segmentLevels = uhOT.chOk();
            WVYw cursor = segments.Cursor();
            while (cursor.vj5N())
            {
                xAfw segment = (xAfw)cursor.sj55;
                double x = segment.g();
                double y = segment.h();
                // Projected corner position. AssignLengths subtracts it again from the solved
                // value.
                segment.aAwq = Project(x, y, transform);
                double minEndX = segment.i();
                double minEndY = segment.j();
                // (i(), j()) is the corner moved by WAwh along both legs, so the midpoint is the
                // middle of the diagonal at minimum length. The min level rounds up exactly when
                // c() is false, the opposite of the max level below.
                int? minLevel = new int?(ProjectRounded((x + minEndX) / 2.0, (y + minEndY) / 2.0, transform, !segment.c()));
                rAp6 minNode = null;
                if (!segment.q())
                {
                    minNode = (rAp6)nodesByLevel[minLevel];
                    if (minNode == null)
                    {
                        minNode = graph.tjbA();
                        nodesByLevel[minLevel] = minNode;
                        levelValues.SetInt(minNode, gqw7.b(minLevel));
                        levelNodes.Add(minNode);
                    }
                }
                double maxEndX = segment.k();
                double maxEndY = segment.l();
                // Same midpoint construction with maxLength, giving the level of the diagonal's
                // middle at its longest.
                int? maxLevel = new int?(ProjectRounded((x + maxEndX) / 2.0, (y + maxEndY) / 2.0, transform, segment.c()));
                rAp6 maxNode = (rAp6)nodesByLevel[maxLevel];
                if (maxNode == null)
                {
                    maxNode = graph.tjbA();
                    nodesByLevel[maxLevel] = maxNode;
                    levelValues.SetInt(maxNode, gqw7.b(maxLevel));
                    levelNodes.Add(maxNode);
                }
                // A segment node records its max level in segmentLevels. SegmentPairHandler
                // compares these values to decide which segment comes first.
                rAp6 segmentNode = graph.tjbA();
                segmentLevels.SetInt(segmentNode, gqw7.b(maxLevel));
                segment.IAwl = segmentNode;
                // A fixed segment has no min node. A single weight-100000 edge binds its node to
                // the level of its known length, because for fixed segments maxLength equals
                // length.
                if (segment.q())
                {
                    Edge fixedEdge = graph.fjbV(maxNode, segmentNode);
                    weights.SetInt(fixedEdge, 100000);
                }
                else if (gqw7.b(minLevel) - gqw7.b(maxLevel) == 0)
                {
                    Edge sameLevelEdge = graph.fjbV(minNode, segmentNode);
                    weights.SetInt(sameLevelEdge, 100000);
                }
                else
                {
                    // Levels differ. The edge directions depend on the sign so that the segment
                    // node lies between the min and max level nodes. The helper node carries the
                    // two weight-1 edges, and the min length on minEdge encodes how far the
                    // preferred length sits from the minimum.
                    rAp6 helperNode = graph.tjbA();
                    int levelDifference = gqw7.b(minLevel) - gqw7.b(maxLevel);
                    Edge segmentEdge;
                    Edge minEdge;
                    if (levelDifference > 0)
                    {
                        graph.fjbV(segmentNode, minNode);
                        graph.fjbV(maxNode, helperNode);
                        segmentEdge = graph.fjbV(helperNode, segmentNode);
                        minEdge = graph.fjbV(helperNode, minNode);
                    }
                    else
                    {
                        graph.fjbV(minNode, segmentNode);
                        graph.fjbV(helperNode, maxNode);
                        segmentEdge = graph.fjbV(segmentNode, helperNode);
                        minEdge = graph.fjbV(minNode, helperNode);
                    }
                    weights.SetInt(segmentEdge, 1);
                    // The preferred extra length beyond WAwh, projected and rounded up, is capped
                    // by the level gap. For example, a preferred length 12 with WAwh 4 projecting
                    // to 8 and a gap of 5 gives 5.
                    int minLength = Math.Min(ProjectRounded(segment.p() - segment.WAwh, 0.0, transform, true), Math.Abs(levelDifference));
                    minLengths.SetInt(minEdge, minLength);
                    weights.SetInt(minEdge, 1);
                }
                cursor.fj57();
            }
            // Runs after all level nodes exist so that the chain covers every level, including the
            // origin.
            ChainNodes(graph, levelNodes, levelValues);
            AddPairConstraints(segments, graph, minLengths, weights, (IDataProvider)segmentLevels);
            return origin;
        }

        /// <summary>
        /// Project followed by floor or ceiling, converted to int by gqw7.a.
        /// </summary>
        private int ProjectRounded(double x, double y, yqDp transform, bool roundUp)
        {
            double value = Project(x, y, transform);
            if (!roundUp)
            {
                return gqw7.a(Math.Floor(value));
            }
            return gqw7.a(Math.Ceiling(value));
        }

        /// <summary>
        /// Loads (x, y) into projectionPoint, transforms it in place and returns its X coordinate.
        /// </summary>
        private double Project(double x, double y, yqDp transform)
        {
            projectionPoint.Hje1(x, y);
            transform.a(projectionPoint, projectionPoint);
            return projectionPoint.X;
        }

        /// <summary>
        /// Sorts the level nodes by level and links each to the next with weight 100000 and a min
        /// length equal to their level gap. For example, levels 3, 5 and 9 give edges with min
        /// lengths 2 and 4. nodesByLevel deduplicates levels, so consecutive gaps are positive.
        /// </summary>
        private void ChainNodes(Graph graph, Cqsf nodes, NqCc levels)
        {
            nodes.iqOg(new NodeLevelComparer(levels));
            XqXT minLengths = (XqXT)graph.ijb7(MinEdgeLengthKey);
            XqXT weights = (XqXT)graph.ijb7(EdgeWeightKey);
            rAp6 previous = null;
            gqJh cursor = nodes.iqsw();
            while (cursor.vj5N())
            {
                rAp6 current = cursor.qjnJ;
                if (previous != null)
                {
                    Edge edge = graph.fjbV(previous, current);
                    weights.SetInt(edge, 100000);
                    int currentLevel = levels.GetInt(current);
                    int previousLevel = levels.GetInt(previous);
                    int difference = currentLevel - previousLevel;
                    minLengths.SetInt(edge, difference);
                }
                previous = current;
                cursor.fj57();
            }
        }

        /// <summary>
        /// Passes the segments and a handler bound to this graph's maps to lAu0.MAu6. The handler's
        /// Ej2q takes two segments and adds separation constraints between their nodes.
        /// </summary>
        private void AddPairConstraints(qqOh segments, Graph graph, XqXT minLengths, XqXT weights, IDataProvider levels)
        {
            lAu0.MAu6(segments, new SegmentPairHandler(this, graph, minLengths, weights, levels));
        }

        /// <summary>
        /// Uses the larger of the two edges' KjNz() values, so the wider requirement wins when
        /// different edges meet.
        /// </summary>
        private double GetSpacing(xAfw first, xAfw second)
        {
            qAKz firstDescriptor = layoutContext.AjcI.Ljk0(first.f());
            qAKz secondDescriptor = layoutContext.AjcI.Ljk0(second.f());
            return Math.Max(firstDescriptor.KjNz(), secondDescriptor.KjNz());
        }

        public tAfM()
        {
            projectionPoint = new fl0g();
        }

        /// <summary>
        /// Orders constraint nodes by the integer level stored for them, ascending.
        /// </summary>
        private sealed class NodeLevelComparer : IComparer<object>
        {
            private readonly NqCc levels;

            public NodeLevelComparer(NqCc levels)
            {
                this.levels = levels;
            }

            public int Compare(object first, object second)
            {
                int firstLevel = levels.GetInt(first);
                int secondLevel = levels.GetInt(second);
                if (firstLevel < secondLevel)
                {
                    return -1;
                }
                if (firstLevel > secondLevel)
                {
                    return 1;
                }
                return 0;
            }
        }

        /// <summary>
        /// Adds the separation constraints between two segments of one group, using the shared
        /// graph and maps of BuildConstraintGraph.
        /// </summary>
        private sealed class SegmentPairHandler : lAu0.wAuB
        {
            private readonly Graph graph;

            private readonly XqXT minLengths;

            private readonly XqXT weights;

            private readonly IDataProvider levels;

            private readonly tAfM owner;

            public SegmentPairHandler(tAfM owner, Graph graph, XqXT minLengths, XqXT weights, IDataProvider levels)
            {
                this.owner = owner;
                this.graph = graph;
                this.minLengths = minLengths;
                this.weights = weights;
                this.levels = levels;
            }

            /// <summary>
            /// Weight is 10 when one segment is fixed and 100 when neither is. Segments sharing a
            /// non-null c8() are only pulled toward a common joint node with min length 0. All
            /// other pairs get a forward and a backward node, where the segment found first
            /// receives min length spacing on its forward edge.
            /// </summary>
            public void Ej2q(object first, object second)
            {
                xAfw firstSegment = (xAfw)first;
                xAfw secondSegment = (xAfw)second;
                if (firstSegment.q() && secondSegment.q())
                {
                    return;
                }
                rAp6 firstNode = firstSegment.IAwl;
                rAp6 secondNode = secondSegment.IAwl;
                // When one side is fixed, the constraints pull more weakly, because only the
                // unfixed segment can move.
                int weight = (firstSegment.q() || secondSegment.q()) ? 10 : 100;
                // A shared next obstacle means both corners turn at the same obstacle, so they are
                // pulled together rather than kept apart.
                if (firstSegment.c8() != null && firstSegment.c8() == secondSegment.c8())
                {
                    rAp6 jointNode = graph.tjbA();
                    Edge firstJoint = graph.fjbV(firstNode, jointNode);
                    Edge secondJoint = graph.fjbV(secondNode, jointNode);
                    minLengths.SetInt(firstJoint, 0);
                    weights.SetInt(firstJoint, weight);
                    minLengths.SetInt(secondJoint, 0);
                    weights.SetInt(secondJoint, weight);
                    return;
                }
                rAp6 forwardNode = graph.tjbA();
                Edge firstForward = graph.fjbV(firstNode, forwardNode);
                Edge secondForward = graph.fjbV(secondNode, forwardNode);
                rAp6 backwardNode = graph.tjbA();
                Edge firstBackward = graph.fjbV(firstNode, backwardNode);
                Edge secondBackward = graph.fjbV(secondNode, backwardNode);
                // Rounded up so that the integer constraint never falls short of the real spacing.
                int spacing = gqw7.a(Math.Ceiling(owner.GetSpacing(firstSegment, secondSegment)));
                if (firstSegment.b() == secondSegment.b())
                {
                    double dx = secondSegment.g() - firstSegment.g();
                    double dy = secondSegment.h() - firstSegment.h();
                    // For e() segments the diagonal runs along (1,-1), so dx+dy measures the
                    // offset across it. Otherwise it runs along (1,1), and dx-dy is used.
                    bool firstBefore = firstSegment.e() ? dx + dy > 0.0 : dx - dy > 0.0;
                    if (firstBefore)
                    {
                        minLengths.SetInt(firstForward, spacing);
                        minLengths.SetInt(secondForward, 0);
                        weights.SetInt(secondForward, 10);
                        weights.SetInt(secondBackward, weight);
                    }
                    else
                    {
                        minLengths.SetInt(secondForward, spacing);
                        minLengths.SetInt(firstForward, 0);
                        weights.SetInt(firstForward, 10);
                        weights.SetInt(firstBackward, weight);
                    }
                    return;
                }
                // Segments with different orientation that share any obstacle return here with no
                // min length or weight set on the forward and backward edges.
                IList<object> firstObstacles = firstSegment.c9();
                IList<object> secondObstacles = secondSegment.c9();
                if (!mqf8.b<object>(firstObstacles) && !mqf8.b<object>(secondObstacles))
                {
                    IIterator cursor = mqf8.c<object>(firstObstacles);
                    while (cursor.HasNext())
                    {
                        if (secondObstacles.Contains(cursor.Next()))
                        {
                            return;
                        }
                    }
                }
                // With different orientations, the order comes from the max levels recorded in
                // segmentLevels rather than from corner coordinates.
                bool firstLower = levels.GetInt(firstNode) < levels.GetInt(secondNode);
                if (firstLower)
                {
                    minLengths.SetInt(firstForward, spacing);
                    minLengths.SetInt(secondForward, 0);
                    weights.SetInt(secondForward, 10);
                    weights.SetInt(secondBackward, 100);
                }
                else
                {
                    minLengths.SetInt(secondForward, spacing);
                    minLengths.SetInt(firstForward, 0);
                    weights.SetInt(firstForward, 10);
                    weights.SetInt(firstBackward, 100);
                }
            }
        }

        /// <summary>
        /// Per-edge list of segments cut from one path, in path order, with each corner kept alone
        /// or merged with its neighbour into a pAw9.
        /// </summary>
        internal class CAf8
        {
            private readonly IList<object> segments;

            private readonly tAfM owner;

            /// <summary>
            /// Walks consecutive piece pairs, creates a segment at each bend where bALm.b differs,
            /// and holds one segment in pending so that it can merge with the next. Unfixed
            /// segments prefer diagonalLength and have their max length cut by LimitLength, while
            /// fixed segments take successive values from path.rlbC, or 0 when that runs out.
            /// </summary>
            internal CAf8(tAfM owner, ElbN path, bool isFixed)
            {
                this.owner = owner;
                AA4F[] pathSegments = path.CYqz();
                Lqf3 result = new Lqf3();
                // For example, b(edge) = 20 gives a preferred leg length of 20 / 2 × Sqrt2 ≈
                // 14.14.
                double diagonalLength = owner.b(path.SjnK) / 2.0 * Sqrt2;
                vAwj pending = null;
                IIterator fixedLengths = (isFixed && path.rlbC != null) ? mqf8.c<object>(path.rlbC) : mqf8.c<object>(Eqfc.sqfd);
                int index = 0;
                while (index < pathSegments.Length - 1)
                {
                    AA4F current = pathSegments[index];
                    AA4F next = pathSegments[index + 1];
                    if (bALm.b(current) != bALm.b(next))
                    {
                        vAwj segment;
                        if (isFixed)
                        {
                            // Fixed lengths are consumed in bend order, one per created segment,
                            // before any pairing.
                            double length = fixedLengths.HasNext() ? gqw7.f((IConvertible)(double?)fixedLengths.Next()) : 0.0;
                            segment = vAwj.a(current, next, path, index, length);
                        }
                        else
                        {
                            segment = vAwj.a(current, next, path, index, pathSegments.Length - 1, owner.layoutContext);
                            segment.d(diagonalLength);
                        }
                        // A merged pair is capped only by the outer pieces: pending by its start
                        // piece, and the new segment by its end piece. The shared piece between
                        // them disappears.
                        if (FormsPair(pending, segment))
                        {
                            if (!isFixed)
                            {
                                LimitLength(pending, true, false);
                                LimitLength(segment, false, true);
                            }
                            result.Add(new pAw9(pending, segment, isFixed));
                            pending = null;
                        }
                        else if (pending == null)
                        {
                            pending = segment;
                        }
                        else
                        {
                            if (!isFixed)
                            {
                                LimitLength(pending, true, true);
                            }
                            result.Add(pending);
                            pending = segment;
                        }
                    }
                    index++;
                }
                // The last unmerged corner is capped by both of its pieces, like any other single
                // corner.
                if (pending != null)
                {
                    if (!isFixed)
                    {
                        LimitLength(pending, true, true);
                    }
                    result.Add(pending);
                }
                segments = result;
            }

            /// <summary>
            /// Two consecutive corners merge only when they share the same piece object and that
            /// piece is no longer than b(edge). Their capped reaches must together cover the shared
            /// piece, and they must differ in both d() and c(). For example, with shared 10 and
            /// factor 0.5, a 30-long start piece (15, if n() allows) and an 8-long end piece (4)
            /// give 19 ≥ 10.
            /// </summary>
            private bool FormsPair(vAwj first, vAwj second)
            {
                if (first == null)
                {
                    return false;
                }
                if (!ReferenceEquals(first.eAw3, second.qAwu))
                {
                    return false;
                }
                double sharedLength = first.eAw3.bjxM();
                double factor = owner.a(first.f());
                double firstLength = Math.Min(first.n(), first.qAwu.bjxM() * factor);
                double secondLength = Math.Min(second.n(), second.eAw3.bjxM() * factor);
                if (sharedLength > owner.b(first.f()))
                {
                    return false;
                }
                if (firstLength + secondLength < sharedLength)
                {
                    return false;
                }
                if (first.d() == second.d())
                {
                    return false;
                }
                return first.c() != second.c();
            }

            /// <summary>
            /// Caps the max length at a(edge) times the shorter chosen piece, without raising it.
            /// For example, factor 0.5, start 30 and end 12 with both chosen give min(n(), 6).
            /// </summary>
            private void LimitLength(vAwj segment, bool useStart, bool useEnd)
            {
                double limit = double.MaxValue;
                if (useStart)
                {
                    limit = segment.qAwu.bjxM();
                }
                if (useEnd)
                {
                    limit = Math.Min(limit, segment.eAw3.bjxM());
                }
                double maxLength = owner.a(segment.f()) * limit;
                segment.b(Math.Min(maxLength, segment.n()));
            }

            public virtual IList<object> a()
            {
                return segments;
            }

            /// <summary>
            /// Returns an empty point list when there are no segments.
            /// </summary>
            public virtual qqOh b()
            {
                qqOh points = new qqOh();
                if (segments != null && !mqf8.b<object>(segments))
                {
                    IIterator cursor = mqf8.c<object>(segments);
                    while (cursor.HasNext())
                    {
                        points.sqOo(((xAfw)cursor.Next()).da());
                    }
                }
                return points;
            }
        }

        /// <summary>
        /// Base of all cut-off segments. It holds the corner (x, y), an orientation code 0 to 3,
        /// fixed status, and the length range [WAwh, maxLength] with a preferred and a final
        /// length. c() means the horizontal leg runs toward smaller x, and d() means the vertical
        /// leg runs toward smaller y.
        /// </summary>
        public abstract class xAfw : pAuO
        {
            private readonly sbyte orientation;

            private readonly Edge edge;

            private readonly double x;

            private readonly double y;

            private bool isFixed;

            /// <summary>
            /// Corner projected by BuildConstraintGraph and subtracted from the solved value in
            /// AssignLengths.
            /// </summary>
            internal double aAwq;

            /// <summary>
            /// Constraint-graph node of this segment, set by BuildConstraintGraph.
            /// </summary>
            internal rAp6 IAwl;

            /// <summary>
            /// Minimum length. It stays 0 for vAwj unless the fixed factory sets it, and pAw9
            /// derives it from the shared piece.
            /// </summary>
            internal double WAwh;

            private double maxLength;

            private double length;

            private double preferredLength;

            public abstract qqOh da();

            public abstract vAxE sjev();

            protected xAfw(Edge edge, double x, double y, sbyte orientation)
            {
                this.edge = edge;
                this.x = x;
                this.y = y;
                this.orientation = orientation;
            }

            public virtual sbyte b()
            {
                return orientation;
            }

            public virtual bool c()
            {
                return orientation == 1 || orientation == 3;
            }

            public virtual bool d()
            {
                return orientation == 0 || orientation == 1;
            }

            /// <summary>
            /// True for codes 1 and 2, which are exactly the cases where c() equals d().
            /// </summary>
            public virtual bool e()
            {
                return orientation == 1 || orientation == 2;
            }

            public virtual Edge f()
            {
                return edge;
            }

            public virtual double g()
            {
                return x;
            }

            public virtual double h()
            {
                return y;
            }

            /// <summary>
            /// i() and j() together give the corner moved by WAwh along both legs. k() and l() do
            /// the same with maxLength.
            /// </summary>
            public virtual double i()
            {
                if (c())
                {
                    return x - WAwh;
                }
                return x + WAwh;
            }

            public virtual double j()
            {
                if (d())
                {
                    return y - WAwh;
                }
                return y + WAwh;
            }

            public virtual double k()
            {
                if (c())
                {
                    return x - maxLength;
                }
                return x + maxLength;
            }

            public virtual double l()
            {
                if (d())
                {
                    return y - maxLength;
                }
                return y + maxLength;
            }

            protected internal virtual double m()
            {
                return WAwh;
            }

            protected virtual void a(double value)
            {
                WAwh = value;
            }

            protected internal virtual double n()
            {
                return maxLength;
            }

            protected internal virtual void b(double value)
            {
                maxLength = value;
            }

            public virtual double o()
            {
                return length;
            }

            public virtual void c(double value)
            {
                length = value;
            }

            public virtual double p()
            {
                return preferredLength;
            }

            public virtual void d(double value)
            {
                preferredLength = value;
            }

            public virtual object c8()
            {
                return null;
            }

            public virtual IList<object> c9()
            {
                return Eqfc.sqfd;
            }

            public virtual bool q()
            {
                return isFixed;
            }

            protected virtual void a(bool value)
            {
                isFixed = value;
            }

            /// <summary>
            /// Expects the horizontal piece first and the vertical piece second. shiftedX tests
            /// whether the vertical piece reaches below the horizontal one's LhpO, and shiftedY
            /// tests whether the horizontal piece reaches below the vertical one's rhp3. (true,
            /// true) gives 1, (true, false) gives 0, (false, true) gives 3 and (false, false) gives
            /// 2, so d() matches shiftedX and c() matches shiftedY.
            /// </summary>
            public static sbyte a(AA4F first, AA4F second)
            {
                // The 1E-06 margin keeps touching endpoints from counting as a shift.
                bool shiftedX = Math.Min(second.mjxT.LhpO, second.djx6.LhpO) + 1E-06 < first.mjxT.LhpO;
                bool shiftedY = Math.Min(first.mjxT.rhp3, first.djx6.rhp3) + 1E-06 < second.mjxT.rhp3;
                if (shiftedX)
                {
                    if (shiftedY)
                    {
                        return 1;
                    }
                    return 0;
                }
                if (shiftedY)
                {
                    return 3;
                }
                return 2;
            }
        }

        /// <summary>
        /// Cut-off of a single corner between the start piece qAwu and the end piece eAw3 of a
        /// path.
        /// </summary>
        public class vAwj : xAfw
        {
            private ElbN path;

            internal readonly AA4F qAwu;

            internal readonly AA4F eAw3;

            private int segmentIndex;

            /// <summary>
            /// Obstacle of the piece after the corner. Corners sharing it are joined instead of
            /// spaced apart in SegmentPairHandler.
            /// </summary>
            private object nextObstacle;

            private IList<object> obstacles;

            private vAxE bounds;

            /// <summary>
            /// Unfixed factory. The length range is [0, ComputeMaxLength]. CAf8 then sets the
            /// preferred length and may lower the max further.
            /// </summary>
            public static vAwj a(AA4F start, AA4F end, ElbN path, int index, int segmentCount, QlNU context)
            {
                vAwj segment = Create(start, end, path, index, false);
                segment.b(segment.ComputeMaxLength(segmentCount, context));
                return segment;
            }

            /// <summary>
            /// Fixed factory. Length, minimum and maximum all equal the given value, so the cut-off
            /// cannot move.
            /// </summary>
            public static vAwj a(AA4F start, AA4F end, ElbN path, int index, double length)
            {
                vAwj segment = Create(start, end, path, index, true);
                segment.c(length);
                segment.a(length);
                segment.b(length);
                return segment;
            }

            /// <summary>
            /// The corner takes its x from the vertical piece and its y from the horizontal piece,
            /// whichever of start and end they are.
            /// </summary>
            private static vAwj Create(AA4F start, AA4F end, ElbN path, int index, bool isFixed)
            {
                AA4F horizontal = (bALm.b(start) ? start : end);
                AA4F vertical = (bALm.c(start) ? start : end);
                double x = vertical.mjxT.rhp3;
                double y = horizontal.mjxT.LhpO;
                sbyte orientation = xAfw.a(horizontal, vertical);
                return new vAwj(start, end, path, index, x, y, orientation, isFixed);
            }

            internal vAwj(AA4F start, AA4F end, ElbN path, int index, double x, double y, sbyte orientation, bool isFixed)
                : base(path.SjnK, x, y, orientation)
            {
                this.path = path;
                qAwu = start;
                eAw3 = end;
                segmentIndex = index;
                a(isFixed);
                // Obstacles of both adjoining pieces, skipping null ones. With none, it is the
                // shared empty list Eqfc.sqfd.
                Ul7q previousObstacle = path.VYq8(index).LYVk();
                Ul7q followingObstacle = path.VYq8(index + 1).LYVk();
                nextObstacle = followingObstacle;
                if (previousObstacle != null)
                {
                    obstacles = new Lqf3();
                    obstacles.Add(previousObstacle);
                    if (followingObstacle != null)
                    {
                        obstacles.Add(followingObstacle);
                    }
                }
                else if (followingObstacle != null)
                {
                    obstacles = new Lqf3();
                    obstacles.Add(followingObstacle);
                }
                else
                {
                    obstacles = Eqfc.sqfd;
                }
            }

            public override object c8()
            {
                return nextObstacle;
            }

            public override IList<object> c9()
            {
                return obstacles;
            }

            private vAxE CreateBounds()
            {
                double size = n();
                return new vAxE(g() - (c() ? size : 0.0), h() - (d() ? size : 0.0), size, size);
            }

            /// <summary>
            /// Bounds are a maxLength-sized square from the corner toward the legs, computed on
            /// first call and reused afterwards.
            /// </summary>
            public override vAxE sjev()
            {
                if (bounds == null)
                {
                    bounds = CreateBounds();
                }
                return bounds;
            }

            /// <summary>
            /// Caps the cut-off so that neither leg passes the end of its piece. On the first and
            /// last pieces, the edge's distance value plus the node inset on the side the piece
            /// leaves from or enters is subtracted first, clamped at 0. Points lying on a piece
            /// limit it further, and so do the boxes ElbK and FlbJ stored at this index.
            /// </summary>
            private double ComputeMaxLength(int segmentCount, QlNU context)
            {
                double startLength = qAwu.bjxM();
                if (segmentIndex == 0)
                {
                    // The inset side is chosen by the sign of zjxd(), then Wjxg(), with a 1E-06
                    // dead zone. The target side below uses the mirrored choice.
                    Wlql sourceInsets = Wlql.xlqR(context.XjKM, f().Source);
                    double sourceDistance = Math.Max(context.AjcI.Ljk0(f()).ljNy(), context.AjcI.Ojky());
                    if (qAwu.zjxd() > 1E-06)
                    {
                        sourceDistance += sourceInsets.ilqO;
                    }
                    else if (qAwu.zjxd() < -1E-06)
                    {
                        sourceDistance += sourceInsets.plqu;
                    }
                    else if (qAwu.Wjxg() > 1E-06)
                    {
                        sourceDistance += sourceInsets.Mlq3;
                    }
                    else
                    {
                        sourceDistance += sourceInsets.ilqY;
                    }
                    startLength = Math.Max(0.0, startLength - sourceDistance);
                }
                double endLength = eAw3.bjxM();
                if (segmentIndex == segmentCount - 1)
                {
                    Wlql targetInsets = Wlql.xlqR(context.XjKM, f().Target);
                    double targetDistance = Math.Max(context.AjcI.Ljk0(f()).ajN4(), context.AjcI.Ojky());
                    if (eAw3.zjxd() > 1E-06)
                    {
                        targetDistance += targetInsets.plqu;
                    }
                    else if (eAw3.zjxd() < -1E-06)
                    {
                        targetDistance += targetInsets.ilqO;
                    }
                    else if (eAw3.Wjxg() > 1E-06)
                    {
                        targetDistance += targetInsets.ilqY;
                    }
                    else
                    {
                        targetDistance += targetInsets.Mlq3;
                    }
                    endLength = Math.Max(0.0, endLength - targetDistance);
                }
                // Distances are measured from the corner end of each piece: djx6 of the start
                // piece and mjxT of the end piece.
                IList<object> obstaclePoints = GetObstaclePoints(path);
                if (obstaclePoints != null)
                {
                    IIterator cursor = mqf8.c<object>(obstaclePoints);
                    while (cursor.HasNext())
                    {
                        fhpl point = (fhpl)cursor.Next();
                        if (qAwu.SjbO(point))
                        {
                            double distance = qAwu.djx6.XhpR(point);
                            startLength = Math.Min(startLength, distance);
                        }
                        if (eAw3.SjbO(point))
                        {
                            double distance = eAw3.mjxT.XhpR(point);
                            endLength = Math.Min(endLength, distance);
                        }
                    }
                }
                // Both legs get the same length, so the shorter limit applies.
                double maxLength = Math.Min(startLength, endLength);
                // For example, with the corner at y=50, a previous box spanning 40..70 and d()
                // true, the limit becomes 10, and the horizontal distance plus 20 caps it again.
                wlMu previous = path.ElbK[segmentIndex];
                wlMu following = path.FlbJ[segmentIndex];
                if (previous != null)
                {
                    double topDistance = Math.Abs(h() - previous.ojsB());
                    double bottomDistance = Math.Abs(h() - previous.sjsb());
                    double otherVertical;
                    if (d())
                    {
                        maxLength = Math.Min(maxLength, topDistance);
                        otherVertical = bottomDistance;
                    }
                    else
                    {
                        maxLength = Math.Min(maxLength, bottomDistance);
                        otherVertical = topDistance;
                    }
                    double horizontal = c() ? Math.Abs(g() - previous.Ajs6()) : Math.Abs(g() - previous.rjse());
                    maxLength = Math.Min(maxLength, horizontal + otherVertical);
                }
                if (following != null)
                {
                    double leftDistance = Math.Abs(g() - following.Ajs6());
                    double rightDistance = Math.Abs(g() - following.rjse());
                    double otherHorizontal;
                    if (c())
                    {
                        maxLength = Math.Min(maxLength, leftDistance);
                        otherHorizontal = rightDistance;
                    }
                    else
                    {
                        maxLength = Math.Min(maxLength, rightDistance);
                        otherHorizontal = leftDistance;
                    }
                    double vertical = d() ? Math.Abs(h() - following.ojsB()) : Math.Abs(h() - following.sjsb());
                    maxLength = Math.Min(maxLength, vertical + otherHorizontal);
                }
                return maxLength;
            }

            /// <summary>
            /// Returns the bends, the extra points, or a new combined list when both exist, so the
            /// bends list itself is not modified.
            /// </summary>
            private IList<object> GetObstaclePoints(ElbN route)
            {
                IList<object> bends = route.rYlV();
                Lqf3 extraPoints = route.JYll();
                if (bends != null)
                {
                    if (extraPoints == null)
                    {
                        return bends;
                    }
                    Lqf3 combined = new Lqf3((ICollection<object>)bends);
                    combined.ro(extraPoints);
                    return combined;
                }
                return extraPoints;
            }

            public override qqOh da()
            {
                qqOh points = new qqOh();
                double x = g();
                double y = h();
                double length = o();
                // A length near zero keeps the sharp corner as its single point.
                if (length < 1E-06)
                {
                    points.Add(new fhpl(x, y));
                    return points;
                }
                double verticalX = x;
                double verticalY = (d() ? (y - length) : (y + length));
                double horizontalX = (c() ? (x - length) : (x + length));
                double horizontalY = y;
                // The point on the start piece's leg comes first so that the path keeps its
                // direction. For example, corner (10,10), length 3 with c() and d() false, and a
                // non-vertical start piece give (13,10) then (10,13).
                if (!bALm.c(qAwu))
                {
                    points.Add(new fhpl(horizontalX, horizontalY));
                    points.Add(new fhpl(verticalX, verticalY));
                }
                else
                {
                    points.Add(new fhpl(verticalX, verticalY));
                    points.Add(new fhpl(horizontalX, horizontalY));
                }
                return points;
            }
        }

        /// <summary>
        /// Merges two opposite-turning corners into one diagonal that removes their shared piece.
        /// Its length is measured along the first corner's incoming leg.
        /// </summary>
        public class pAw9 : xAfw
        {
            private vAwj first;

            private vAwj second;

            private vAxE bounds;

            /// <summary>
            /// Minimum is shared minus second.n(), and maximum is first.n(). The preferred length
            /// is half the shared piece, clamped into that range. For example, shared 10,
            /// second.n() 4 and first.n() 8 give the range [6, 8] with preferred 6.
            /// </summary>
            public pAw9(vAwj first, vAwj second, bool isFixed)
                : base(first.f(), first.g(), first.h(), first.b())
            {
                this.first = first;
                this.second = second;
                a(isFixed);
                AA4F shared = first.eAw3;
                double sharedLength = shared.bjxM();
                double minLength = sharedLength - second.n();
                a(minLength);
                double maxLength = first.n();
                b(maxLength);
                double range = maxLength - minLength;
                double half = sharedLength / 2.0;
                d(Math.Max(minLength, Math.Min(maxLength, half)));
                // Bounds span the shared piece and stretch across it by shared plus range, on the
                // side d() or c() selects.
                if (bALm.b(shared))
                {
                    double left = Math.Min(shared.mjxT.X, shared.djx6.X);
                    if (d())
                    {
                        bounds = new vAxE(left, h() - maxLength, sharedLength, sharedLength + range);
                    }
                    else
                    {
                        bounds = new vAxE(left, h() - sharedLength + minLength, sharedLength, sharedLength + range);
                    }
                }
                else
                {
                    double top = Math.Min(shared.mjxT.Y, shared.djx6.Y);
                    if (c())
                    {
                        bounds = new vAxE(g() - maxLength, top, sharedLength + range, sharedLength);
                    }
                    else
                    {
                        bounds = new vAxE(g() - sharedLength + minLength, top, sharedLength + range, sharedLength);
                    }
                }
            }

            public override vAxE sjev()
            {
                return bounds;
            }

            public override object c8()
            {
                return first.c8();
            }

            /// <summary>
            /// Returns one side directly when the other is empty, and otherwise a new list holding
            /// both sides' obstacles.
            /// </summary>
            public override IList<object> c9()
            {
                IList<object> firstObstacles = first.c9();
                IList<object> secondObstacles = second.c9();
                if (mqf8.b<object>(firstObstacles))
                {
                    return secondObstacles;
                }
                if (mqf8.b<object>(secondObstacles))
                {
                    return firstObstacles;
                }
                Lqf3 combined = new Lqf3(firstObstacles.Count + secondObstacles.Count);
                combined.ro(firstObstacles);
                combined.ro(secondObstacles);
                return combined;
            }

            /// <summary>
            /// With length L, the first point is L along the first corner's leg and the second is L
            /// minus shared along the second corner's leg, which may be negative. For example,
            /// shared horizontal 10, L = 6, y = 0 and d() false give (x, 6) and (second.x, -4), a
            /// 45-degree line.
            /// </summary>
            public override qqOh da()
            {
                qqOh points = new qqOh();
                double length = o();
                double x = g();
                double y = h();
                AA4F shared = first.eAw3;
                double remainder = length - shared.bjxM();
                if (bALm.b(shared))
                {
                    points.Add(new fhpl(x, y + (d() ? (0.0 - length) : length)));
                    points.Add(new fhpl(second.g(), y + (d() ? (0.0 - remainder) : remainder)));
                }
                else
                {
                    points.Add(new fhpl(x + (c() ? (0.0 - length) : length), y));
                    points.Add(new fhpl(x + (c() ? (0.0 - remainder) : remainder), second.h()));
                }
                return points;
            }
        }
    }
}
