/*
 * Gives each angle between consecutive edges at a node an integer turn and a bound, runs an mVTb
 * instance on these and other per-edge maps, then applies the one of four orientations whose
 * result deviates least from the input edge angles. Oj5u drives the process: ComputeNodeAngles
 * fills the angle maps, MarkEdges sets per-edge flags, mVTb is configured and run, and
 * SelectBestOrientation applies the chosen orientation to representation. eb must be called before
 * Oj5u, because graph and representation are set only there. Oj5u hands back every temporary map
 * it creates, and afterwards ea returns the result taken from mVTb.
 */
using System;
using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Geom;
using zaldaNia.Algorithms.Util;

namespace OrthogonalLayout
{
    class OrthogonalAngleSolver : rVPE, WVYh
    {
        /// <summary>
        /// This static field is not assigned anywhere in this class, so every solver passes false
        /// to mVTb.
        /// </summary>
        private static bool solverFlag = false;
        protected Graph graph;
        protected mV0i representation;
        protected IDataProvider ignoredEdges;
        private int result;
        /// <summary>
        /// Used for angles at nodes that fail representation.sj2T, and for turns other than 0 and 2
        /// at nodes that pass it.
        /// </summary>
        private int defaultBound = 10;
        /// <summary>
        /// Together with edgeSpacing, this sets the per-edge capacity, 2·(5 + 2) = 14 with the
        /// defaults, and the bounds of turn-0 and turn-2 angles.
        /// </summary>
        private int nodeExtent = 5;
        private int edgeSpacing = 2;
        private long timeLimit = long.MaxValue;

        public OrthogonalAngleSolver()
        {
            // The default provider returns false for every key, so no edge is skipped until
            // SetIgnoredEdges replaces it.
            ignoredEdges = new FalseProvider();
        }

        public virtual long GetTimeLimit()
        {
            return timeLimit;
        }

        public virtual void ep(long value)
        {
            timeLimit = value;
        }

        /// <summary>
        /// Must run before Oj5u, because graph is taken from the representation here and nowhere
        /// else.
        /// </summary>
        public virtual void eb(mV0i value)
        {
            representation = value;
            graph = value.a();
        }

        public virtual int ea()
        {
            return result;
        }

        public virtual void SetIgnoredEdges(XqXT value)
        {
            ignoredEdges = value;
        }

        public virtual int GetDefaultBound()
        {
            return defaultBound;
        }

        public virtual void SetDefaultBound(int value)
        {
            defaultBound = value;
        }

        public virtual int GetNodeExtent()
        {
            return nodeExtent;
        }

        public virtual void SetNodeExtent(int value)
        {
            nodeExtent = value;
        }

        public virtual int GetEdgeSpacing()
        {
            return edgeSpacing;
        }

        public virtual void SetEdgeSpacing(int value)
        {
            edgeSpacing = value;
        }

        public virtual void Oj5u()
        {
            // edges is the same object as graph, viewed as LqyC for the layout coordinates and
            // edge-map calls.
            LqyC edges = (LqyC) graph;
            NqCc pathEdges = graph.IjbT();
            XqXT model = graph.Cjb0();
            // model receives each non-skipped edge's angle, and pathEdges receives each node's
            // list of NodeAngle; mVTb reads pathEdges, and SelectBestOrientation reads model.
            ComputeNodeAngles(edges, model, ignoredEdges, pathEdges);
            XqXT dual = graph.Cjb0();
            MarkEdges(dual);
            // Every edge gets the same value, e.g. 2·(5 + 2) = 14 with the default extent and
            // spacing.
            int capacity = 2 * (nodeExtent + edgeSpacing);
            XqXT extendedEdgeLengths = edges.Cjb0();
            fqJR edgeEnumerator = edges.Cjbp();
            while (edgeEnumerator.vj5N())
            {
                extendedEdgeLengths.SetInt(edgeEnumerator.SjnK, capacity);
                edgeEnumerator.fj57();
            }
            // Every input must be set on sDP before its Oj5u call; pathLengths is passed in here
            // and is later given to SelectBestOrientation as results.
            mVTb sDP = new mVTb();
            sDP.eb(representation);
            sDP.a(pathEdges);
            sDP.ep(timeLimit);
            sDP.b(dual);
            sDP.a((IDataProvider) extendedEdgeLengths);
            sDP.a(solverFlag);
            XqXT pathLengths = graph.Cjb0();
            sDP.a(pathLengths);
            sDP.Oj5u();
            SelectBestOrientation(pathLengths, model);
            // The maps are released only after SelectBestOrientation, which still reads
            // pathLengths and model; extendedEdgeLengths came from edges, so it is handed back
            // through edges.
            representation.a((BV6y) null);
            graph.Fjbv(pathLengths);
            graph.Fjbv(model);
            graph.Djb6(pathEdges);
            graph.Fjbv(dual);
            result = sDP.ea();
            edges.Fjbv(extendedEdgeLengths);
        }

        /// <summary>
        /// For each node that passes representation.sj2T, this sets true in marks under
        /// representation.c(edge) for each edge from BApE(null) whose target fails IsMarkedNode;
        /// the key is c(edge), not the edge itself.
        /// </summary>
        private void MarkEdges(XqXT marks)
        {
            gqJh nodeEnumerator = graph.Vjbm();
            fqJR edgeEnumerator;
            while (nodeEnumerator.vj5N())
            {
                rAp6 node = nodeEnumerator.qjnJ;
                if (representation.sj2T(node))
                {
                    edgeEnumerator = node.BApE(null);
                    while (edgeEnumerator.vj5N())
                    {
                        Edge edge = edgeEnumerator.SjnK;
                        if (!IsMarkedNode(edge.Target))
                        {
                            marks.SetBool(representation.c(edge), true);
                        }
                        edgeEnumerator.fj57();
                    }
                }
                nodeEnumerator.fj57();
            }
        }


        /// <summary>
        /// Applies each of the four VVeD orientations in turn. For each one, it sums over every
        /// edge that is not ignored, directly or through representation.c, the gap between the
        /// edge's quarter-turn value (Vjew of Kj26(edge).b(2), times π/2) and its input angle; NaN
        /// input angles add nothing.
        /// </summary>
        private void SelectBestOrientation(XqXT results, XqXT angles)
        {
            VVeD best = null;
            double minimalDeviation = double.MaxValue;
            // The graph's first edge is the reference for every representation.a call, including
            // the final one.
            Edge direction = graph.Cjbp().SjnK;
            for (int orientation = 0; orientation < 4; ++orientation)
            {
                VVeD candidate = VVeD.a(orientation);
                representation.a(results, direction, candidate);
                double deviation = 0.0;
                fqJR edgeEnumerator = graph.Cjbp();
                while (edgeEnumerator.vj5N())
                {
                    Edge edge = edgeEnumerator.SjnK;
                    if (!ignoredEdges.GetBool(edge) && !ignoredEdges.GetBool(representation.c(edge)))
                    {
                        double bendAngle = representation.Kj26(edge).b(2).Vjew() * Math.PI / 2.0;
                        double incomingEdgeAngle = angles.GetDouble(edge);
                        if (!double.IsNaN(incomingEdgeAngle))
                        {
                            double change = nhpx.JhpX(bendAngle, -incomingEdgeAngle);
                            // A change above π is replaced by 2π minus that change, so 3π/2 counts
                            // as π/2.
                            if (change > Math.PI)
                            {
                                change = 2 * Math.PI - change;
                            }
                            deviation += change;
                        }
                    }
                    edgeEnumerator.fj57();
                }
                // The strict comparison keeps the earliest orientation when two deviations tie.
                if (deviation < minimalDeviation)
                {
                    minimalDeviation = deviation;
                    best = candidate;
                }
            }
            // This call is needed because the loop leaves the last candidate, orientation 3,
            // applied.
            representation.a(results, direction, best);
        }

        private bool IsMarkedNode(rAp6 node)
        {
            // MarkEdges uses this test to leave edges unmarked when their target meets either
            // condition.
            return representation.e(node) || representation.sj2T(node);
        }

        private void ComputeNodeAngles(LqyC layoutGraph, XqXT edgeAngles, IDataProvider skippedEdges, NqCc nodeAngles)
        {
            // The array is indexed by each edge's nAyb, so that value must be below vAmy();
            // entries for skipped edges stay 0.
            double[] numArray = new double[layoutGraph.vAmy()];
            var nhpD = new nhpx(0.0, 1.0);
            fqJR edgeEnumerator = layoutGraph.Cjbp();
            while (edgeEnumerator.vj5N())
            {
                zaldaNia.Algorithms.Edge edge1 = edgeEnumerator.SjnK;
                if (!skippedEdges.GetBool(edge1))
                {
                    // Each edge angle is measured against the fixed vector (0, 1) from the pair
                    // wjaN, ajbS, and the same value goes to both the array and edgeAngles.
                    double d = nhpx.Angle(nhpD, new nhpx(layoutGraph.wjaN(edge1), layoutGraph.ajbS(edge1)));
                    numArray[edge1.nAyb()] = d;
                    edgeAngles.SetDouble(edge1, d);
                }
                edgeEnumerator.fj57();
            }
            var nodeEnumerator = layoutGraph.Vjbm();
            while (nodeEnumerator.vj5N())
            {
                rAp6 node = nodeEnumerator.qjnJ;
                var segments = new qqOh();
                int usedEdgeCount = 0;
                fqJR countEnumerator = node.BApE(null);
                while (countEnumerator.vj5N())
                {
                    if (!skippedEdges.GetBool(countEnumerator.SjnK))
                    {
                        usedEdgeCount++;
                    }
                    countEnumerator.fj57();
                }

                // A node with fewer than two usable edges gets an empty list, since it has no pair
                // of edges to bound an angle.
                if (usedEdgeCount >= 2)
                {
                    fqJR edgeEnumerator2 = node.BApE(null);
                    // This loop ends because at least two non-skipped edges exist; it stops on the
                    // first one, which opens the first angle.
                    while (skippedEdges.GetBool(edgeEnumerator2.SjnK))
                    {
                        edgeEnumerator2.fj57();
                    }
                    var angle = new NodeAngle();
                    angle.AddEdge(edgeEnumerator2.SjnK);
                    var ets = new zaldaNia.Algorithms.Edge[2];
                    ets[0] = edgeEnumerator2.SjnK;
                    edgeEnumerator2.fj57();
                    // Runs XApW() times, moving with qjnW. Every edge read is added to the current
                    // angle, but only a non-skipped edge closes it, so skipped edges become inner
                    // edges between two bounding ones.
                    for (var index = 0; index < node.XApW(); ++index)
                    {
                        ets[1] = edgeEnumerator2.SjnK;
                        angle.AddEdge(ets[1]);
                        if (!skippedEdges.GetBool(ets[1]))
                        {
                            int num2;
                            // The turn rounds this difference to quarter turns and subtracts one:
                            // for num3 = π, floor(2 + 0.5) = 2 gives 1, and for π/2, floor(1.5) =
                            // 1 gives 0.
                            var num3 = nhpx.JhpX(numArray[ets[1].nAyb()], -numArray[ets[0].nAyb()]);
                            if (num3 != 0.0)
                            {
                                num2 = gqw7.a(Math.Floor(2.0 * num3 / Math.PI + 0.5)) - 1;
                            }
                            else
                            {
                                // When the two edges have equal angles, Phpg on their Fja2 values
                                // chooses between −1 and 3.
                                var first = new nhpx(layoutGraph.Fja2(ets[0]), (fhpl) null);
                                var second = new nhpx(layoutGraph.Fja2(ets[1]), (fhpl) null);
                                num2 = nhpx.Phpg(first, second) ? -1 : 3;
                            }
                            angle.SetTurn(num2);
                            if (!representation.sj2T(node))
                            {
                                angle.SetBound(defaultBound);
                            }
                            else if (num2 == 0)
                            {
                                // With the defaults this is 2·(5 − 2) = 6; the turn-2 case below
                                // gives 2·(2 − 5) = −6, which is clamped to 0.
                                angle.SetBound(Math.Max(0, 2 * (nodeExtent - edgeSpacing)));
                            }
                            else if (num2 == 2)
                            {
                                angle.SetBound(Math.Max(0, 2 * (edgeSpacing - nodeExtent)));
                            }
                            else
                            {
                                angle.SetBound(defaultBound);
                            }
                            segments.Add(angle);
                            // The closing edge also opens the next angle, so consecutive angles
                            // share one bounding edge.
                            angle = new NodeAngle();
                            angle.AddEdge(ets[1]);
                            ets[0] = ets[1];
                        }
                        edgeEnumerator2.qjnW();
                    }
                }

                nodeAngles.Set(node, segments);
                nodeEnumerator.fj57();
            }
        }

        private sealed class FalseProvider : DataProviderBase
        {
            public override bool GetBool(object key)
            {
                return false;
            }
        }
    }
}
