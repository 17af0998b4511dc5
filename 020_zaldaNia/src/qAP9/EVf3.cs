/*
 * Arranges a graph's nodes so that a chosen subset forms an outer ring and the rest sit inside it,
 * and returns the ring's radius. vjKb and NjKi are the two entry points. Each picks the ring
 * either by a circular pass (LayoutCircular) or by a force run with a growing radial force
 * (LayoutWithRadialForces, SelectCycleNodes), then RefineLayout reruns the force layouter and
 * re-places the ring. The cycleNodes map holds ring membership and LjKx() holds the ring's order,
 * while radialForceMap carries the forces RecordingRadialForce records to RadiusAdjuster.
 */
using qAP9;

namespace qAP9
{
    using System;
    using System.Collections.Generic;
    using zaldaNia.Algorithms;

    /// <summary>
    /// Relies on the base class for the final ring placement: AjKW sets a start angle, then base
    /// vjKb or NjKi places the sequence passed in, and AjKg and LjKx set and read the current ring.
    /// </summary>
    internal class EVf3 : cVfv
    {
        /// <summary>
        /// Reports whether the circular pass, rather than the radial-force pass, picks the ring.
        /// </summary>
        public virtual bool f()
        {
            return circularMode;
        }

        /// <summary>
        /// Both entry points read this flag on each run, so setting it between runs switches the
        /// path taken.
        /// </summary>
        public virtual void a(bool A_0)
        {
            circularMode = A_0;
        }

        /// <summary>
        /// Nodes given here are marked as ring members in SelectCycleNodes and FindPeripheralNodes,
        /// and their count is a floor on the ring size in vjKb. vjKb replaces null with an empty
        /// set.
        /// </summary>
        public virtual void a(Cqsf A_0)
        {
            presetCycleNodes = A_0;
        }

        /// <summary>
        /// Sets the iteration count on the layouter's al() value, which is cast to tVa2. This
        /// throws InvalidCastException unless that value is a tVa2, such as the schedule vjKb
        /// installs.
        /// </summary>
        public virtual void a(SVDe A_0, long A_1)
        {
            ((tVa2) A_0.al()).a(A_1);
        }

        /// <summary>
        /// True for each node on the ring. vjKb and NjKi create it fresh via IjbT and hand it to
        /// Djb6 at their end, so the helpers below rely on it only during those calls.
        /// </summary>
        private NqCc cycleNodes;
        /// <summary>
        /// Per-node radial force values, written by RecordingRadialForce during
        /// LayoutWithRadialForces and averaged over interior nodes by RadiusAdjuster.
        /// </summary>
        private NqCc radialForceMap;
        private Cqsf presetCycleNodes;
        /// <summary>
        /// The radial force in the current layouter run. RadiusAdjuster moves its radius through b
        /// as the ring grows, and RefineLayout replaces it.
        /// </summary>
        private rVsZ radialForce;
        /// <summary>
        /// Node count at the start of a run; InsertBridgingNodes stops once the ring holds this
        /// many nodes.
        /// </summary>
        private int nodeCount;
        /// <summary>
        /// Lower bound on the returned radius, set in vjKb. RefineLayout shrinks the drawing to it
        /// when mjKw() is true.
        /// </summary>
        private double minRadius;
        /// <summary>
        /// The input nodes in their given order. SelectCycleNodes uses this order to measure how
        /// far apart neighbours lie, and FindPeripheralNodes replaces it with the order from BjW4.
        /// </summary>
        private Cqsf candidateNodes;
        private bool circularMode;

        /// <summary>
        /// Computes the ring and places all nodes, returning the ring radius. Small graphs go
        /// straight to the base class on a single circle.
        /// </summary>
        internal override double vjKb(gqJh nodes, double minimumRadius)
        {
            vjCV(nodes);
            // SjKd()/2π is the radius of a circle whose circumference is SjKd(). For SjKd() =
            // 628.3 and minimumRadius 50 this gives 100.
            minRadius = Math.Max(SjKd()/6.283185307179586, minimumRadius);
            if (presetCycleNodes == null)
            {
                presetCycleNodes = new Cqsf();
            }
            LqyC graph = XjKM;
            // For 25 nodes the formula is 4·(5−1)+1 = 17, which is passed to gqw7.a. Preset ring
            // nodes can only raise this size.
            int cycleSize = Math.Max(presetCycleNodes.Count, gqw7.a(4d*(Math.Sqrt(graph.qAm8()) - 1d) + 1d));
            nodeCount = graph.qAm8();
            candidateNodes = new Cqsf(nodes);
            // Both tests must hold: more than 8 nodes and at least cycleSize nodes. Otherwise
            // every candidate goes on one circle below.
            if (graph.qAm8() > 8 && graph.qAm8() > cycleSize - 1)
            {
                cycleNodes = graph.IjbT();
                SVDe layouter = new SVDe(false);
                cVa9 forces = new cVa9();
                layouter.a(forces);
                layouter.e(true);
                // The iteration budget grows with the number of nodes off the ring, raised to the
                // power 0.75, with a floor of 500. For example, 16 interior nodes give 1000·8 =
                // 8000.
                long iterations = Math.Max(gqw7.c(1000d*Math.Pow(graph.qAm8() - LjKx().Count, 0.75)), 500L);
                tVa2 schedule = new tVa2();
                schedule.a(iterations);
                schedule.a(0.05);
                schedule.b(0.03);
                layouter.a(schedule);
                // Both handlers run on each step: one feeds node sizes to the layouter state, the
                // other sets a value on each current ring node.
                layouter.a(new NodeSizeHandler());
                layouter.a(new CycleNodeHandler(this));
                double radius;
                if (circularMode)
                {
                    radius = LayoutCircular(layouter, forces);
                }
                else
                {
                    radius = LayoutWithRadialForces(layouter, minimumRadius, cycleSize, forces);
                }
                // Both paths end here, so ring and interior are refined with the same spacing
                // ojcJ(). The sequence is then published before cycleNodes is handed to Djb6.
                radius = RefineLayout(layouter, radius, forces, ojcJ());
                PublishSequence();
                graph.Djb6(cycleNodes);
                return radius;
            }
            // With π/n as the start angle, every candidate becomes a ring node in input order
            // through AjKg before base.vjKb places them.
            double angle = 3.141592653589793/graph.qAm8();
            AjKW(angle);
            AjKg(candidateNodes);
            return base.vjKb(candidateNodes.iqsw(), minimumRadius);
        }

        /// <summary>
        /// Runs an organic layout when VjKC() is false, centres the drawing on the origin and lets
        /// QVs2 pick and place the ring. QVs2's node set becomes the ring sequence, and its e()
        /// value is returned as the radius.
        /// </summary>
        private double LayoutCircular(SVDe layouter, cVa9 forces)
        {
            LqyC graph = XjKM;
            if (!VjKC())
            {
                AjKg(new Cqsf());
                Phhn addedEdges = new Phhn();
                // When ihRE.nhRi rejects the graph, AhRC.UhRL supplies extra edges for the organic
                // run, and each of them is passed to graph.kjbl after that run.
                if (!ihRE.nhRi(graph))
                {
                    addedEdges = AhRC.UhRL(graph);
                }
                wl5v organic = new wl5v();
                organic.RjJL(0.3);
                organic.aYGQ(true);
                organic.NYPO(true);
                organic.kjK6(0.5);
                organic.IjKh(ojcJ());
                organic.bjcK(ojcJ());
                organic.qjMh();
                organic.ApplyLayout(graph);
                if (addedEdges.Count > 0)
                {
                    fqJR edges = addedEdges.thhs();
                    while (edges.vj5N())
                    {
                        zaldaNia.Algorithms.Edge edge = edges.SjnK;
                        graph.kjbl(edge);
                        edges.fj57();
                    }
                }
                // Scales so the node farthest from the origin lands at yjKs(). A farthest distance
                // of 200 and a yjKs() of 100 give factor 0.5.
                if (!mjKw())
                {
                    double maxRadius = MaxRadius();
                    LlUU scaler = new LlUU();
                    scaler.djQt(yjKs()/maxRadius);
                    scaler.Yji9(graph);
                }
            }
            QVs2 circular = new QVs2();
            circular.a(cycleNodes);
            circular.a(mjKw());
            // The box is measured before the shift, so its width and height still apply to the
            // half-diagonal below.
            DqDb bounds = VlAI.slVu(graph, graph.Vjbm());
            fhpl center = new fhpl(bounds.djsi, bounds.pjsN);
            double centerX = center.X;
            double centerY = center.Y;
            gqJh nodes = graph.Vjbm();
            while (nodes.vj5N())
            {
                rAp6 node = nodes.qjnJ;
                // Shifting every node by the box centre puts that centre at the origin, which
                // MaxRadius, AngleComparer and the later angle computations measure from.
                graph.MjaF(node, -centerX, -centerY);
                nodes.fj57();
            }
            if (VjKC())
            {
                // With VjKC() the ring must reach the box corners. A 300 by 400 box gives
                // half-sides 150 and 200 and a half-diagonal of 250.
                double halfWidth = bounds.Vj2V/2d;
                double halfHeight = bounds.Aj2A/2d;
                double halfDiagonal = Math.Sqrt(halfWidth*halfWidth + halfHeight*halfHeight);
                circular.a(halfDiagonal);
                circular.b(false);
            }
            else
            {
                circular.a(vjKk());
                circular.b(false);
            }
            if (!mjKw())
            {
                circular.b(yjKs());
            }
            circular.ApplyLayout(graph);
            AjKg(circular.d());
            return circular.e();
        }

        /// <summary>
        /// Picks an initial ring, collapses the interior to the origin and runs the force layouter
        /// with a radial force whose radius RadiusAdjuster grows. The ring is then re-read from the
        /// nodes near the outer radius and placed again.
        /// </summary>
        private double LayoutWithRadialForces(SVDe layouter, double minimumRadius, int cycleSize, cVa9 forces)
        {
            LqyC graph = XjKM;
            radialForceMap = graph.IjbT();
            double radius;
            OVrF cycleLayout = zjKy;
            // With VjKC() and a KhlU cycle layout, the ring comes from the current positions. The
            // start angle is that of the first ring node around the KhlU centre, so the ring keeps
            // its orientation.
            if (VjKC() && cycleLayout is cVfv.KhlU)
            {
                FindPeripheralNodes();
                rAp6 first = LjKx().CqsZ();
                double centerX = ((cVfv.KhlU) cycleLayout).a().X;
                double centerY = ((cVfv.KhlU) cycleLayout).a().Y;
                double startAngle = Math.Atan2(graph.EjKF(first) - centerY, graph.ajKU(first) - centerX);
                AjKW(startAngle);
                radius = base.vjKb(LjKx().iqsw(), minimumRadius);
            }
            else
            {
                // Otherwise the ring is chosen from the graph structure, and the start angle is π
                // divided by the ring size (lj5o of its cursor).
                SelectCycleNodes(cycleSize, graph.qAm8());
                double angle = 3.141592653589793/LjKx().iqsw().lj5o;
                AjKW(angle);
                radius = base.vjKb(LjKx().iqsw(), minimumRadius);
            }
            // Interior nodes start at the origin, so the force run spreads them from the centre.
            ResetInteriorNodes();
            radialForce = new RecordingRadialForce(this);
            radialForce.b(radius);
            // The radial force and the adjuster share the same radius and a threshold of 0.2 times
            // it, so a ring radius of 100 gives 20.
            radialForce.a(0.2*radius);
            nVyo radialStage = new nVyo(radialForce, nVyo.zVyK, 0d, 1d);
            radialStage.c(1d);
            radialStage.a(nVyo.bVyJ);
            layouter.a(radialStage);
            RadiusAdjuster adjuster = new RadiusAdjuster(this);
            layouter.e(adjuster);
            adjuster.b(radius);
            adjuster.a(0.2*radius);
            layouter.c(ojcJ());
            layouter.b(ojcJ());
            forces.b(2d);
            layouter.Yji9(graph);
            layouter.f(adjuster);
            layouter.b(radialStage);
            // radialForceMap is read by RecordingRadialForce and RadiusAdjuster only during the
            // run, so it is handed to Djb6 right after.
            graph.Djb6(radialForceMap);
            radius = MaxRadius();
            // Nodes within the tolerance of the outermost distance join the ring. Radius 200 with
            // vjKk() 20 and ojcJ() 15 gives tolerance 15, so nodes at 185 or more count.
            double tolerance = Math.Max(vjKk()/2d, ojcJ());
            AssignOuterNodes(radius, tolerance);
            InsertBridgingNodes();
            rAp6 firstNode = LjKx().CqsZ();
            // The start angle is the first ring node's angle about the origin, so the re-placed
            // ring starts in that node's direction.
            double firstAngle = Math.Atan2(graph.EjKF(firstNode), graph.ajKU(firstNode));
            AjKW(firstAngle);
            // The radius just measured is the minimum the base placement may use.
            radius = base.vjKb(LjKx().iqsw(), radius);
            return radius;
        }

        /// <summary>
        /// Shrinks the drawing to minRadius when mjKw() is true, then reruns the force layouter
        /// with a distance stage and a radial band near the ring radius. It re-reads and re-places
        /// the ring and pushes the interior out if the ring grew. With mjKw(), it also enlarges the
        /// drawing until overlaps end or five tries pass.
        /// </summary>
        private double RefineLayout(SVDe layouter, double radius, cVa9 forces, double spacing)
        {
            if (mjKw() && VjKC())
            {
                radius = Math.Max(radius, SjKd()/6.283185307179586);
            }
            LqyC graph = XjKM;
            if (mjKw() && radius > minRadius)
            {
                // The factor here is below 1: radius 150 with minRadius 100 scales all positions
                // by 2/3.
                double shrink = minRadius/radius;
                LlUU scaler = new LlUU();
                scaler.djQt(shrink);
                scaler.CjQC(false);
                scaler.Yji9(graph);
                radius = minRadius;
            }
            forces.f(3d);
            layouter.b(spacing);
            layouter.c(spacing);
            nVyo distanceStage = new nVyo(new MVaI(), nVyo.aVyW, 0d, Math.Max(spacing, vjKk()));
            ((MVaI) distanceStage.f()).a(spacing);
            distanceStage.c(0.25);
            distanceStage.a(nVyo.GVys);
            layouter.a(distanceStage);
            radialForce = new rVsZ();
            // The radial force keeps nodes within a band under the radius. Radius 100, spacing 10
            // and vjKk() 30 give a band of 15 and an inner value of 85.
            double band = Math.Max(spacing/2d, vjKk()/2d);
            radialForce.b(radius - band);
            radialForce.a(band);
            nVyo radialStage = new nVyo(radialForce, nVyo.zVyK, 0d, 1d);
            layouter.a(radialStage);
            radialStage.c(1d);
            long iterations;
            // With mjKw() outside circular mode, the count is the one already held by the
            // layouter's v(). Either way at least 200 iterations run, set through a(SVDe, long).
            if (!mjKw() || circularMode)
            {
                iterations = gqw7.c(1000d*Math.Pow(graph.qAm8() - LjKx().Count, 0.75));
            }
            else
            {
                iterations = layouter.v().nj();
            }
            a(layouter, Math.Max(200L, iterations));
            layouter.Yji9(graph);
            if (mjKw())
            {
                new llXU(new hqDO(42L), spacing).ApplyLayout(graph);
            }
            // previousRadius is the ring radius the run started from; it decides how far the
            // interior is pushed outward.
            double previousRadius = radius;
            radius = MaxRadius();
            // The tolerance here is only vjKk()/2, narrower than in LayoutWithRadialForces.
            AssignOuterNodes(radius, vjKk()/2d);
            rAp6 first = LjKx().CqsZ();
            double startAngle = Math.Atan2(graph.EjKF(first), graph.ajKU(first));
            AjKW(startAngle);
            if (mjKw())
            {
                radius = base.vjKb(LjKx().iqsw(), radius);
            }
            else
            {
                base.NjKi(LjKx().iqsw(), 0d);
            }
            // maxSize is the largest width or height among ring nodes, so the interior is kept one
            // node size inside the ring.
            double maxSize = 0d;
            gqJh cycle = LjKx().iqsw();
            while (cycle.vj5N())
            {
                Bhm5 size = graph.QjaU(cycle.qjnJ);
                maxSize = Math.Max(maxSize, size.Height);
                maxSize = Math.Max(maxSize, size.Width);
                cycle.fj57();
            }
            // A ring that grew during re-placement pulls the interior along. Radius 150, maxSize
            // 30 and previous radius 100 give 1.2, scaling interior nodes by 20%. A factor of 1 or
            // less leaves them where they are.
            double factor = (radius - maxSize)/previousRadius;
            if (factor > 1d)
            {
                ScaleInterior(factor);
            }
            if (mjKw())
            {
                // Pairs whose boxes, each grown by half the spacing, intersect are candidates.
                // Those that fail Overlaps(spacing) are dropped first.
                qqOh overlaps = FindOverlaps(graph.Vjbm(), spacing);
                RemoveNonOverlapping(overlaps, spacing);
                // Each round grows the radius by a fifth of the largest ring node size, never less
                // than 5. Radius 100 and maxSize 20 give a step of 5 and a scale of 1.05. The loop
                // ends when kqOp() is true or after five rounds.
                double step = Math.Max(maxSize/5d, 5d);
                int attempts = 0;
                while (!overlaps.kqOp() && attempts++ < 5)
                {
                    double enlarged = radius + step;
                    ScaleAll(enlarged/radius);
                    RemoveNonOverlapping(overlaps, spacing);
                    radius = enlarged;
                }
            }
            return radius;
        }

        /// <summary>
        /// Scales every node's coordinates about the origin, which also scales each node's distance
        /// from it by factor.
        /// </summary>
        private void ScaleAll(double factor)
        {
            LqyC graph = XjKM;
            gqJh nodes = graph.Vjbm();
            while (nodes.vj5N())
            {
                rAp6 node = nodes.qjnJ;
                double x = graph.ajKU(node);
                double y = graph.EjKF(node);
                graph.djKu(node, x*factor, y*factor);
                nodes.fj57();
            }
        }

        /// <summary>
        /// Grows a rectangle by margin on all sides: (0,0,10,10) with margin 2 becomes
        /// (-2,-2,14,14).
        /// </summary>
        private static vAxE Enlarge(vAxE bounds, double margin)
        {
            return new vAxE(bounds.X - margin, bounds.Y - margin, bounds.Width + 2.0*margin, bounds.Height + 2.0*margin);
        }

        /// <summary>
        /// Keeps only pairs whose nodes still pass the spacing test in NodePair.Overlaps, removing
        /// the rest through the cursor as it walks the list.
        /// </summary>
        private void RemoveNonOverlapping(qqOh pairs, double spacing)
        {
            WVYw cursor = pairs.Cursor();
            while (cursor.vj5N())
            {
                if (!((NodePair) cursor.sj55).Overlaps(spacing))
                {
                    pairs.GqON(cursor);
                }
                cursor.fj57();
            }
        }

        /// <summary>
        /// Each node's rectangle is grown by half the spacing, so two rectangles meet when their
        /// gap is under the spacing. lAu0.MAu6 reports meeting boxes to the collector, whose list
        /// of NodePair values is returned.
        /// </summary>
        private qqOh FindOverlaps(gqJh nodes, double spacing)
        {
            qqOh boxes = new qqOh();
            double margin = spacing*0.5;
            while (nodes.vj5N())
            {
                rAp6 node = nodes.qjnJ;
                boxes.Add(new NodeBox(node, Enlarge(XjKM.QjaU(node), margin)));
                nodes.fj57();
            }
            OverlapCollector collector = new OverlapCollector(this);
            lAu0.MAu6(boxes, collector);
            return collector.a();
        }

        /// <summary>
        /// Scores each candidate. Preset nodes score -1, and nodes whose EApx() is 1 score 0 when
        /// ahuU.vhuB holds. Other nodes score the summed cyclic gaps to their neighbours in
        /// candidate order. After sorting by score through Mqfm.a, the first minimumCount of the
        /// first limit entries are marked, plus any others there scoring 0 or less. The ring is
        /// then set in input order.
        /// </summary>
        private void SelectCycleNodes(int minimumCount, int limit)
        {
            LqyC graph = XjKM;
            NqCc spread = graph.IjbT();
            int count = graph.qAm8();
            if (presetCycleNodes != null)
            {
                IIterator preset = presetCycleNodes.b();
                while (preset.HasNext())
                {
                    rAp6 presetNode = (rAp6) preset.Next();
                    cycleNodes.SetBool(presetNode, true);
                }
            }
            rAp6[] order = candidateNodes.Mqs4();
            NqCc indices = graph.IjbT();
            // indices maps each candidate to its position in input order, the coordinate the gap
            // scores below use.
            int index = 0;
            gqJh candidates = candidateNodes.iqsw();
            while (candidates.vj5N())
            {
                rAp6 candidate = candidates.qjnJ;
                indices.SetInt(candidate, index);
                candidates.fj57();
                index++;
            }
            bool leafRule = ahuU.vhuB(graph);
            for (int position = 0; position < order.Length; position++)
            {
                rAp6 node = order[position];
                if (cycleNodes.GetBool(node))
                {
                    spread.SetInt(node, -1);
                }
                else if (leafRule && node.EApx() == 1)
                {
                    spread.SetInt(node, 0);
                }
                else
                {
                    int total = 0;
                    fqJR edges = node.QApv();
                    while (edges.vj5N())
                    {
                        zaldaNia.Algorithms.Edge edge = edges.SjnK;
                        // The gap is the shorter way around a cycle of count positions, less one
                        // so adjacent neighbours score 0. With count 10, position 1 and neighbour
                        // 8, it is min(7, 3) - 1 = 2.
                        int other = indices.GetInt(edge.jAye(node));
                        int distance;
                        if (position <= other)
                        {
                            distance = Math.Min(other - position, count + position - other) - 1;
                        }
                        else
                        {
                            distance = Math.Min(position - other, other + count - position) - 1;
                        }
                        total += distance;
                        edges.fj57();
                    }
                    spread.SetInt(node, total);
                }
            }
            Mqfm.a(order, aA0I.IA0S(spread));
            int marked = 0;
            for (int position = 0; position < limit; position++)
            {
                rAp6 node = order[position];
                // marked also counts preset nodes met here, so they use up part of minimumCount.
                if (marked < minimumCount || spread.GetInt(node) <= 0)
                {
                    cycleNodes.SetBool(node, true);
                    marked++;
                }
            }
            Cqsf selected = new Cqsf();
            gqJh remaining = candidateNodes.iqsw();
            while (remaining.vj5N())
            {
                rAp6 node = remaining.qjnJ;
                if (cycleNodes.GetBool(node))
                {
                    selected.Add(node);
                }
                remaining.fj57();
            }
            AjKg(selected);
            // Bridging runs only while the ring has at most limit nodes.
            if (LjKx().Count <= limit)
            {
                InsertBridgingNodes();
            }
            graph.Djb6(spread);
            graph.Djb6(indices);
        }

        /// <summary>
        /// Repeatedly moves interior nodes onto the ring when exactly two of their neighbours are
        /// ring nodes that sit next to each other as eqOB reports. Passes repeat until one changes
        /// nothing, and the method returns early once the ring holds nodeCount nodes.
        /// </summary>
        private void InsertBridgingNodes()
        {
            Cqsf cycle = LjKx();
            if (cycle.Count >= nodeCount)
            {
                return;
            }
            Cqsf interior = new Cqsf();
            gqJh nodes = XjKM.Vjbm();
            while (nodes.vj5N())
            {
                rAp6 node = nodes.qjnJ;
                if (!cycleNodes.GetBool(node))
                {
                    interior.Add(node);
                }
                nodes.fj57();
            }
            bool changed;
            do
            {
                changed = false;
                gqJh interiorCursor = interior.iqsw();
                while (interiorCursor.vj5N())
                {
                    rAp6 node = interiorCursor.qjnJ;
                    Cqsf cycleNeighbors = new Cqsf();
                    gqJh neighbors = node.HApe();
                    while (neighbors.vj5N())
                    {
                        rAp6 neighbor = neighbors.qjnJ;
                        if (cycleNodes.GetBool(neighbor))
                        {
                            cycleNeighbors.Add(neighbor);
                        }
                        neighbors.fj57();
                    }
                    // For ring neighbours A and B where eqOB of A's cell is B's cell, the node is
                    // inserted at A's cell via WqOm and leaves the interior. The same holds with
                    // the roles swapped.
                    if (cycleNeighbors.Count == 2)
                    {
                        rAp6 first = cycleNeighbors.CqsZ();
                        rAp6 second = cycleNeighbors.mqsy();
                        HhGx firstCell = cycle.uqOk(first);
                        HhGx secondCell = cycle.uqOk(second);
                        if (cycle.eqOB(firstCell) == secondCell)
                        {
                            cycle.WqOm(node, firstCell);
                            cycleNodes.SetBool(node, true);
                            interior.Remove(node);
                            changed = true;
                        }
                        else if (cycle.eqOB(secondCell) == firstCell)
                        {
                            cycle.WqOm(node, secondCell);
                            cycleNodes.SetBool(node, true);
                            interior.Remove(node);
                            changed = true;
                        }
                    }
                    if (cycle.Count >= nodeCount)
                    {
                        return;
                    }
                    interiorCursor.fj57();
                }
            } while (changed);
        }

        /// <summary>
        /// Scales only interior nodes about the origin; ring nodes keep their positions.
        /// </summary>
        private void ScaleInterior(double factor)
        {
            LqyC graph = XjKM;
            gqJh nodes = graph.Vjbm();
            while (nodes.vj5N())
            {
                rAp6 node = nodes.qjnJ;
                if (!cycleNodes.GetBool(node))
                {
                    double x = graph.ajKU(node);
                    double y = graph.EjKF(node);
                    graph.djKu(node, x*factor, y*factor);
                }
                nodes.fj57();
            }
        }

        /// <summary>
        /// Largest distance of any node's ajKU/EjKF coordinates from the origin; 0 for a graph
        /// without nodes.
        /// </summary>
        private double MaxRadius()
        {
            double maxRadius = 0d;
            LqyC graph = XjKM;
            gqJh nodes = graph.Vjbm();
            while (nodes.vj5N())
            {
                rAp6 node = nodes.qjnJ;
                double x = graph.ajKU(node);
                double y = graph.EjKF(node);
                maxRadius = Math.Max(maxRadius, Math.Sqrt(x*x + y*y));
                nodes.fj57();
            }
            return maxRadius;
        }

        /// <summary>
        /// Marks nodes at distance radius - tolerance or more as ring nodes. It then takes all
        /// marked nodes, including ones marked earlier, sorted by their Math.Atan2 angle from -π to
        /// π, as the new ring sequence.
        /// </summary>
        private void AssignOuterNodes(double radius, double tolerance)
        {
            Cqsf cycle = new Cqsf();
            LqyC graph = XjKM;
            gqJh nodes = graph.Vjbm();
            while (nodes.vj5N())
            {
                rAp6 node = nodes.qjnJ;
                double x = graph.ajKU(node);
                double y = graph.EjKF(node);
                if (Math.Sqrt(x*x + y*y) >= radius - tolerance)
                {
                    cycleNodes.SetBool(node, true);
                }
                if (cycleNodes.GetBool(node))
                {
                    cycle.Add(node);
                }
                nodes.fj57();
            }
            Eqfc.a(cycle, new AngleComparer(graph));
            AjKg(cycle);
        }

        /// <summary>
        /// Places the graph without a minimum radius. In circular mode the ring radius and spacing
        /// come from yjKs(): yjKs() 100 and 25 nodes give spacing 100/5 = 20.
        /// </summary>
        internal override void NjKi(gqJh nodes, double radius)
        {
            LqyC graph = XjKM;
            cycleNodes = graph.IjbT();
            candidateNodes = new Cqsf(nodes);
            SVDe layouter = new SVDe(false);
            cVa9 forces = new cVa9();
            layouter.a(forces);
            layouter.e(true);
            layouter.a(new NodeSizeHandler());
            layouter.a(new CycleNodeHandler(this));
            nodeCount = graph.qAm8();
            if (circularMode)
            {
                LayoutCircular(layouter, forces);
                RefineLayout(layouter, yjKs(), forces, yjKs()/Math.Sqrt(graph.qAm8()));
            }
            else
            {
                // At least 8 ring nodes are requested. When that leaves no interior, or the graph
                // has 8 nodes or fewer, all candidates go on one circle in input order.
                SelectCycleNodes(8, nodeCount);
                if (graph.qAm8() <= 8 || graph.qAm8() <= LjKx().Count)
                {
                    double angle = 3.141592653589793/graph.qAm8();
                    AjKW(angle);
                    base.NjKi(candidateNodes.iqsw(), 0d);
                    AjKg(candidateNodes);
                }
                else
                {
                    double cycleAngle = 3.141592653589793/LjKx().Count;
                    AjKW(cycleAngle);
                    base.NjKi(LjKx().iqsw(), 0d);
                    ResetInteriorNodes();
                    RefineLayout(layouter, yjKs(), forces, yjKs()/Math.Sqrt(graph.qAm8()));
                }
            }
            // Here cycleNodes is handed to Djb6 before publishing, which reads only LjKx().
            graph.Djb6(cycleNodes);
            PublishSequence();
        }

        /// <summary>
        /// Stores a copy of the ring sequence on the graph under PeripheralSequenceKey, but only
        /// when the registered provider also accepts data; otherwise nothing is written.
        /// </summary>
        private void PublishSequence()
        {
            LqyC graph = XjKM;
            IDataProvider provider = graph.ijb7(PeripheralSequenceKey);
            if (provider is IDataAcceptor)
            {
                ((IDataAcceptor) provider).Set(graph, new Cqsf(LjKx().iqsw()));
            }
        }

        /// <summary>
        /// Moves each non-ring node to (0,0) via djKu; ring nodes stay put.
        /// </summary>
        internal virtual void ResetInteriorNodes()
        {
            LqyC graph = XjKM;
            gqJh nodes = graph.Vjbm();
            while (nodes.vj5N())
            {
                rAp6 node = nodes.qjnJ;
                if (!cycleNodes.GetBool(node))
                {
                    graph.djKu(node, 0d, 0d);
                }
                nodes.fj57();
            }
        }

        /// <summary>
        /// Finds ring nodes from current positions. Nodes more than two standard deviations from
        /// the mean distance to the centroid are hidden, and QVs2 places the rest around the
        /// centroid at the mean distance. Nodes no closer than vjKk() inside the new mean distance
        /// then become ring nodes, sequenced in BjW4's order after KhlU's centre is set.
        /// </summary>
        private void FindPeripheralNodes()
        {
            LqyC graph = XjKM;
            fhpl center = Centroid(graph.Vjbm());
            double sum = 0d;
            double sumOfSquares = 0d;
            double count = graph.qAm8();
            gqJh nodes = graph.Vjbm();
            while (nodes.vj5N())
            {
                rAp6 node = nodes.qjnJ;
                double distance = center.XhpR(graph.JjK9(node));
                sum += distance;
                sumOfSquares += distance*distance;
                nodes.fj57();
            }
            double mean = sum/count;
            // Sample variance from running sums. Distances 2, 4 and 6 give (3·56 − 144)/(3·2) = 4,
            // a deviation of 2 and a mean of 4, so no node lies outside 0..8. Rounding can make
            // the result slightly negative, hence the clamp.
            double variance = (count*sumOfSquares - sum*sum)/(count*(count - 1.0));
            if (variance < 0d)
            {
                variance = 0d;
            }
            double deviation = Math.Sqrt(variance);
            Cqsf outliers = new Cqsf();
            // A deviation of 0.1 or less means nodes are about equally far from the centre, so no
            // outliers are taken.
            if (deviation > 0.1)
            {
                gqJh all = graph.Vjbm();
                while (all.vj5N())
                {
                    rAp6 node = all.qjnJ;
                    double distance = center.XhpR(graph.JjK9(node));
                    if (distance < mean - 2.0*deviation || distance > mean + 2.0*deviation)
                    {
                        outliers.Add(node);
                    }
                    all.fj57();
                }
            }
            // Outliers are hidden only for the QVs2 run and are restored by xY6i before distances
            // are measured again.
            chOO hider = new chOO(graph);
            hider.xjbP(outliers);
            QVs2 circular = new QVs2();
            circular.b(true);
            circular.a(center);
            circular.a(cycleNodes);
            circular.a(false);
            circular.b(mean);
            circular.a(mean);
            circular.b(true);
            circular.ApplyLayout(graph);
            Cqsf placed = circular.d();
            hider.xY6i();
            // The centre and mean distance are recomputed from the nodes QVs2 returned, so the
            // threshold follows the placed ring rather than the input positions.
            center = Centroid(placed.iqsw());
            sum = 0d;
            count = placed.Count;
            gqJh placedCursor = placed.iqsw();
            while (placedCursor.vj5N())
            {
                rAp6 node = placedCursor.qjnJ;
                double distance = center.XhpR(graph.JjK9(node));
                sum += distance;
                placedCursor.fj57();
            }
            mean = sum/count;
            gqJh remaining = graph.Vjbm();
            while (remaining.vj5N())
            {
                rAp6 node = remaining.qjnJ;
                if (center.XhpR(graph.JjK9(node)) >= mean - vjKk())
                {
                    cycleNodes.SetBool(node, true);
                }
                remaining.fj57();
            }
            if (presetCycleNodes != null)
            {
                IIterator preset = presetCycleNodes.b();
                while (preset.HasNext())
                {
                    rAp6 presetNode = (rAp6) preset.Next();
                    cycleNodes.SetBool(presetNode, true);
                }
            }
            // The ring is cleared, then filled via XqOG with ring nodes in the order of BjW4's
            // sequence.
            AjKg(new Cqsf());
            OVrF cycleLayout = zjKy;
            if (cycleLayout is cVfv.KhlU)
            {
                ((cVfv.KhlU) cycleLayout).a(new fhpl(center.X, center.Y));
            }
            candidateNodes = new Cqsf(cycleLayout.BjW4(graph));
            gqJh sequence = candidateNodes.iqsw();
            while (sequence.vj5N())
            {
                rAp6 node = sequence.qjnJ;
                if (cycleNodes.GetBool(node))
                {
                    LjKx().XqOG(node);
                }
                sequence.fj57();
            }
        }

        /// <summary>
        /// The centre of the bounding box of all nodes, the same point LayoutCircular builds
        /// inline.
        /// </summary>
        private fhpl BoundingCenter()
        {
            LqyC graph = XjKM;
            DqDb bounds = VlAI.slVu(graph, graph.Vjbm());
            return new fhpl(bounds.djsi, bounds.pjsN);
        }

        /// <summary>
        /// Averages node coordinates after nj5c rewinds the cursor, so a cursor that was already
        /// advanced still counts every node. If lj5o is 0, the double division yields NaN.
        /// </summary>
        private fhpl Centroid(gqJh nodes)
        {
            LqyC graph = XjKM;
            double x = 0d;
            double y = 0d;
            nodes.nj5c();
            while (nodes.vj5N())
            {
                rAp6 node = nodes.qjnJ;
                x += graph.ajKU(node);
                y += graph.EjKF(node);
                nodes.fj57();
            }
            x /= nodes.lj5o;
            y /= nodes.lj5o;
            return new fhpl(x, y);
        }

        /// <summary>
        /// Key PublishSequence uses to find the graph's data provider for the ring sequence.
        /// </summary>
        private static readonly mhh5<Cqsf> PeripheralSequenceKey = new mhh5<Cqsf>(typeof (EVf3),
            "OrganicCycleLayout", "PeripheralSequenceDpKey");

        /// <summary>
        /// Receives each intersecting pair of NodeBox values that lAu0.MAu6 reports through Ej2q
        /// and keeps them as NodePair objects for FindOverlaps to return.
        /// </summary>
        internal class OverlapCollector : lAu0.wAuB
        {
            private qqOh pairs;

            public virtual qqOh a()
            {
                return pairs;
            }

            public virtual void Ej2q(object first, object second)
            {
                NodeBox firstBox = (NodeBox) first;
                NodeBox secondBox = (NodeBox) second;
                pairs.Add(new NodePair(owner, firstBox.a(), secondBox.a()));
            }

            private readonly EVf3 owner;

            public OverlapCollector(EVf3 owner)
            {
                this.owner = owner;
                pairs = new qqOh();
            }
        }

        internal class NodePair
        {
            internal rAp6 First;
            internal rAp6 Second;

            /// <summary>
            /// With positive spacing, the pair overlaps when GjNp for the two node rectangles is
            /// below spacing. With zero or negative spacing, vAxE.jAx2 decides on the unenlarged
            /// rectangles.
            /// </summary>
            internal virtual bool Overlaps(double spacing)
            {
                LqyC graph = owner.XjKM;
                if (spacing > 0d)
                {
                    return graph.QjaU(First).GjNp(graph.QjaU(Second)) < spacing;
                }
                return vAxE.jAx2(graph.QjaU(First), graph.QjaU(Second));
            }

            internal NodePair(EVf3 owner, rAp6 first, rAp6 second)
            {
                this.owner = owner;
                First = first;
                Second = second;
            }

            private readonly EVf3 owner;
        }

        /// <summary>
        /// Pairs a node with its enlarged rectangle: sjev supplies that rectangle to the
        /// intersection search, and a() gives back the node.
        /// </summary>
        internal class NodeBox : pAuO
        {
            internal NodeBox(rAp6 node, vAxE bounds)
            {
                this.node = node;
                this.bounds = bounds;
            }

            private rAp6 node;
            private vAxE bounds;

            public virtual rAp6 a()
            {
                return node;
            }

            public virtual vAxE sjev()
            {
                return bounds;
            }
        }

        /// <summary>
        /// Orders nodes by Math.Atan2(y, x) about the origin, ascending from -π; equal angles
        /// compare as 0.
        /// </summary>
        private sealed class AngleComparer : IComparer<object>
        {
            public AngleComparer(LqyC graph)
            {
                this.graph = graph;
            }

            public int Compare(object first, object second)
            {
                rAp6 firstNode = (rAp6) first;
                rAp6 secondNode = (rAp6) second;
                double firstAngle = Math.Atan2(graph.EjKF(firstNode), graph.ajKU(firstNode));
                double secondAngle = Math.Atan2(graph.EjKF(secondNode), graph.ajKU(secondNode));
                if (firstAngle < secondAngle)
                {
                    return -1;
                }
                if (firstAngle > secondAngle)
                {
                    return 1;
                }
                return 0;
            }

            private readonly LqyC graph;
        }

        /// <summary>
        /// On each layouter step, sets each node's state f() to the larger of rjam and Cjap for
        /// that node.
        /// </summary>
        internal class NodeSizeHandler : BVse
        {
            public virtual void kjJh(fVsQ step, iVD8 state)
            {
                LqyC graph = state.k5();
                gqJh nodes = graph.Vjbm();
                while (nodes.vj5N())
                {
                    rAp6 node = nodes.qjnJ;
                    state.b(node).f(Math.Max(graph.rjam(node), graph.Cjap(node)));
                    nodes.fj57();
                }
            }
        }

        /// <summary>
        /// On each step, calls e(1) on the state of every node in the owner's ring, read fresh from
        /// LjKx().
        /// </summary>
        internal class CycleNodeHandler : BVse
        {
            private readonly EVf3 owner;

            public virtual void kjJh(fVsQ step, iVD8 state)
            {
                gqJh cycle = owner.LjKx().iqsw();
                while (cycle.vj5N())
                {
                    rAp6 node = cycle.qjnJ;
                    state.b(node).e(1d);
                    cycle.fj57();
                }
            }

            internal CycleNodeHandler(EVf3 owner)
            {
                this.owner = owner;
            }
        }

        /// <summary>
        /// After the base force is computed, stores its GjJo() value for the node in the owner's
        /// radialForceMap, so that field must be set before a run uses this force.
        /// </summary>
        internal class RecordingRadialForce : rVsZ
        {
            private readonly EVf3 owner;

            public override iVIq cjJl(XV8d node, fVsQ step, DVIV force)
            {
                base.cjJl(node, step, force);
                owner.radialForceMap.SetDouble(node.lr(), force.GjJo());
                return force;
            }

            internal RecordingRadialForce(EVf3 owner)
            {
                this.owner = owner;
            }
        }

        /// <summary>
        /// Grows the ring during a run. When the weighted average radial force on interior nodes,
        /// damped by 1 - step.nc(), is large enough, it raises the radius and scales ring nodes
        /// outward to match. threshold serves as both the gain and the minimum step.
        /// </summary>
        internal class RadiusAdjuster : BVse
        {
            public virtual double a()
            {
                return threshold;
            }

            public virtual void a(double A_0)
            {
                threshold = A_0;
            }

            public virtual double b()
            {
                return radius;
            }

            public virtual void b(double A_0)
            {
                radius = A_0;
            }

            private double threshold;
            private double radius;

            public virtual void kjJh(fVsQ step, iVD8 state)
            {
                zaldaNia.Algorithms.Graph graph = state.k5();
                Cqsf cycle = owner.LjKx();
                // With no interior nodes there is no force to average, and the step does nothing.
                if (graph.qAm8() - cycle.Count > 0)
                {
                    double average = 0d;
                    double scale = 1d/state.k6();
                    gqJh nodes = graph.Vjbm();
                    while (nodes.vj5N())
                    {
                        rAp6 node = nodes.qjnJ;
                        if (!owner.cycleNodes.GetBool(node))
                        {
                            // Each interior node's recorded force is weighted by lp() of its GjJE
                            // state divided by state.k6().
                            double weight = state.GjJE(node).lp()*scale;
                            average += owner.radialForceMap.GetDouble(node)*weight;
                        }
                        nodes.fj57();
                    }
                    average /= graph.qAm8() - cycle.Count;
                    double limit = threshold;
                    double damping = 1d - step.nc();
                    double growth = threshold*average*damping;
                    // For a positive threshold, growth >= threshold means average·damping is at
                    // least 1. Threshold 20, average 1.5 and nc() 0.2 give growth 24, so radius
                    // 100 becomes 124 and ring nodes scale by 1.24.
                    if (average != 0d && growth >= limit)
                    {
                        double oldRadius = radius;
                        radius += growth;
                        // The radial force takes the new radius, so later steps use the enlarged
                        // ring.
                        owner.radialForce.b(radius);
                        double factor = radius/oldRadius;
                        gqJh cycleCursor = cycle.iqsw();
                        while (cycleCursor.vj5N())
                        {
                            rAp6 node = cycleCursor.qjnJ;
                            iVD8.DV8p data = state.b(node);
                            double x = data.lk()*factor;
                            double y = data.ll()*factor;
                            // Only x and y are scaled; z is set to 0.
                            data.a(x, y, 0d);
                            cycleCursor.fj57();
                        }
                    }
                }
            }

            internal RadiusAdjuster(EVf3 owner)
            {
                this.owner = owner;
            }

            private readonly EVf3 owner;
        }
    }
}
