/*
 * Finds a route for one edge through the routing graph with a two-sided Dijkstra search from a
 * start node and an end node. Edge costs carry extra terms for distance compaction, channel width
 * and dummy penalties. Both sides share the node states in bAkw, the distances in oAkZ and hAky,
 * the extra edge costs in CAkS and the predecessor edges in mAkI and wAkf, all reset when a search
 * begins. A meeting of the two sides counts only when both partial paths fit the port and corridor
 * bounds of the edge's channel group. With a positive split cost BAkn, nodes are split into copies
 * when first reached and merged back afterwards, and copy-to-copy edges are dropped from the
 * result.
 */
namespace qAP9
{
    using System;
    using System.Collections.Generic;

    internal partial class YA7V : nAvr
    {
        /// <summary>
        /// Bit values 1, 2, 4 and 8 passed to WjIM to test which sides a port allows.
        /// </summary>
        private static readonly lqzF DIR_LEFT = (lqzF) 1;
        private static readonly lqzF DIR_RIGHT = (lqzF) 2;
        private static readonly lqzF DIR_TREE_EDGE_LEFT = (lqzF) 4;
        private static readonly lqzF DIR_TREE_EDGE_RIGHT = (lqzF) 8;

        /// <summary>Search states of the nodes during the two-sided path search.</summary>
        private const int UNVISITED = 0;
        /// <summary>
        /// Node states stored in bAkw. The search tests them by equality, and 0 matches both the
        /// reset value and the state given to new node copies.
        /// </summary>
        private const int BACKWARD_QUEUED = 16;
        private const int FORWARD_QUEUED = 64;
        private const int BACKWARD_DONE = 144;
        private const int FORWARD_DONE = 192;

        /// <summary> Stores the extent of the channel descriptors of the graph's nodes
        /// in GAkC, eAkr, cAkt and lAkL.
        /// </summary>
        private void aA7Y()
        {
            // Only descriptors with y() false count, and every node of FA7v needs a descriptor.
            // With none counted, GAkC stays Double.MaxValue while eAkr, cAkt and lAkL stay 0.
            // Maxima below 0 also stay 0.
            double inf = System.Double.MaxValue;
            double sup = 0;

            double minty = System.Double.MaxValue, maxty = 0;

            for (gqJh it = FA7v.Vjbm(); it.vj5N(); it.fj57())
            {
                aAgi ti = (aAgi) wA7k.Get(it.qjnJ);
                if (ti.y())
                    continue;
                if (ti.eAgM.rhp3 < inf)
                    inf = ti.eAgM.rhp3;

                if (ti.eAgM.LhpO < minty)
                    minty = ti.eAgM.LhpO;

                if (ti.OAgN.rhp3 > sup)
                    sup = ti.OAgN.rhp3;

                if (ti.OAgN.LhpO > maxty)
                    maxty = ti.OAgN.LhpO;
            }

            GAkC = inf;
            eAkr = sup;
            cAkt = minty;
            lAkL = maxty;
        }

        /// <summary> Resets the dummy penalties and assigns new ones along the paths that start
        /// at the outermost descriptors around the source and the target.
        /// </summary>
        private void SA7u()
        {

            rAp6 lowerLeftNode, upperLeftNode, upperRightNode, lowerRightNode;

            NAgQ svd, tvd;
            // Compares the two end nodes vA7E and rA7e on each of four sides; on a tie, vA7E is
            // chosen.
            double srcLeft = PA7m.nja3(vA7E);
            double trgtLeft = PA7m.nja3(rA7e);
            double left = System.Math.Min(srcLeft, trgtLeft);
            if (left == srcLeft)
                lowerLeftNode = vA7E;
            else
                lowerLeftNode = rA7e;

            // srcLeft and trgtLeft are reused for the right edges (left plus rjam), and below for
            // the top (rjaO) and the bottom (rjaO plus Cjap).
            srcLeft += PA7m.rjam(vA7E);
            trgtLeft += PA7m.rjam(rA7e);

            double right = System.Math.Max(srcLeft, trgtLeft);

            if (right == srcLeft)
                upperRightNode = vA7E;
            else
                upperRightNode = rA7e;

            srcLeft = PA7m.rjaO(vA7E);
            trgtLeft = PA7m.rjaO(rA7e);

            double upper = System.Math.Min(srcLeft, trgtLeft);
            if (upper == srcLeft)
                upperLeftNode = vA7E;
            else
                upperLeftNode = rA7e;

            srcLeft += PA7m.Cjap(vA7E);
            trgtLeft += PA7m.Cjap(rA7e);

            double lower = System.Math.Max(srcLeft, trgtLeft);

            if (lower == srcLeft)
                lowerRightNode = vA7E;
            else
                lowerRightNode = rA7e;

            // svd and tvd sort edges relative to the outer corners (left, upper) and (right,
            // lower) of the box around both nodes.
            svd = new NAgQ(new fhpl(left, upper), wA7k);
            tvd = new NAgQ(new fhpl(right, lower), wA7k);
            vANU li;
            aAgi cd;
            /* Reset all dummy penalties first */
            for (gqJh it = FA7v.Vjbm(); it.vj5N(); it.fj57())
            {
                // Every penalty goes back to 0 first, so the new assignment does not build on an
                // earlier one.
                hAg9 d2 = (hAg9) wA7k.Get(it.qjnJ);
                if (d2 != null)
                    d2.a(0);
            }

            // For each chosen node, the widest descriptor on one of its side lists gets its
            // neighbours penalised. The two left-hand nodes are ordered by svd and the two
            // right-hand nodes by tvd.
            cd = null;
            li = (vANU) pA7M.Get(lowerLeftNode);
            cd = d(li.XANv);
            if (cd != null)
                this.a(cd, svd);

            li = (vANU) pA7M.Get(upperLeftNode);
            cd = null;
            cd = d(li.dANF);
            if (cd != null)
                this.a(cd, svd);

            li = (vANU) pA7M.Get(upperRightNode);
            cd = null;
            cd = d(li.AANE);
            if (cd != null)
                this.a(cd, tvd);

            li = (vANU) pA7M.Get(lowerRightNode);
            cd = null;
            cd = d(li.uAN0);
            if (cd != null)
                this.a(cd, tvd);
        }

        /// <summary>
        /// Picks the descriptor with the largest r(); the first one wins ties. Returns null for an
        /// empty list or when no r() exceeds 0.
        /// </summary>
        private aAgi d(qqOh descriptors)
        {
            double dist = 0;
            aAgi result = null;
            for (WVYw it = descriptors.Cursor(); it.vj5N(); it.fj57())
            {
                double dist2;
                aAgi d1 = ((aAgi) it.sj55);
                dist2 = d1.r();
                if (dist2 > dist)
                {
                    result = d1;
                    dist = dist2;
                }
            }
            return result;
        }

        /// <summary>
        /// Sets the comparer's reference to the descriptor's node and sorts that node's edges with
        /// it. Each neighbour's penalty is then raised to at least 0, 2, 4 and so on in that order,
        /// and a higher existing penalty is kept. Neighbours without an hAg9 are skipped and use up
        /// no step, so k() values of 0, 5 and 0 become 0, 5 and 4.
        /// </summary>
        private void a(aAgi descriptor, NAgQ comparer)
        {
            rAp6 source = (rAp6) BA77.Get(descriptor);
            comparer.a(source);
            Phhn p = new Phhn(source.QApv());
            p.iqOg(comparer);
            int dd = 0;
            for (fqJR it = p.thhs(); it.vj5N(); it.fj57())
            {
                zaldaNia.Algorithms.Edge e = it.SjnK;
                hAg9 hg = (hAg9) wA7k.Get(e.jAye(source));
                if (hg == null)
                    continue;
                int v;
                hg.a(v = System.Math.Max(dd, hg.k()));
                dd += 2;
            }
        }

        /// <summary>
        /// Returns the shared buffer MAk4. When it is too small it grows to max(size + 20, its
        /// current length), with 500 as the length on first use. A first call with size 10 gives
        /// 500, and a later call with size 600 gives 620. Old entries remain, so callers fill it
        /// before reading and cannot keep it across another call.
        /// </summary>
        internal virtual zaldaNia.Algorithms.Edge[] a(int size)
        {
            if (MAk4 == null || MAk4.Length < size)
                MAk4 = new zaldaNia.Algorithms.Edge[System.Math.Max(size + 20, MAk4 != null?MAk4.Length:500)];
            return MAk4;
        }

        /// <summary> Helper method for the optimum search. It checks the channel occupation of the
        /// descriptors of the source or the target side of the channel group.
        /// </summary>
        /// <param name="group">the channel group to check</param>
        /// <param name="sourceSide">whether the descriptors of the source side are queried</param>
        /// <param name="ports">whether the port direction or the corridor direction is checked</param>
        /// <param name="flipped">whether the direction is flipped</param>
        private bool a(TAMn group, bool sourceSide, bool ports, bool flipped)
        {
            // True when the group has no port entries on that side, or when every entry allows the
            // needed direction. With ports set, an entry needs flag 1 when sourceSide equals
            // flipped and flag 2 otherwise, or else 4 or 8. Without ports, it needs 8 when they
            // are equal and 4 otherwise, or else 1 or 2.
            ICollection<object> list = group.c(sourceSide);
            if (list == null || mqf8.b(list))
                return true;

            bool result = true;
            bool sameSide = sourceSide == flipped;

            for (IIterator j = mqf8.c(list); j.HasNext();)
            {
                LllN st = (LllN) j.Next();
                if (ports)
                    result &= st.WjIM(sameSide ? DIR_LEFT : DIR_RIGHT) || st.WjIM(DIR_TREE_EDGE_LEFT) || st.WjIM(DIR_TREE_EDGE_RIGHT);
                else
                    result &= st.WjIM(sameSide ? DIR_TREE_EDGE_RIGHT : DIR_TREE_EDGE_LEFT) || st.WjIM(DIR_LEFT) || st.WjIM(DIR_RIGHT);
            }
            return result;
        }

        /// <summary>
        /// A two-sided variation of the Dijkstra algorithm that uses additional weight criteria.
        /// </summary>
        /// <param name="graph">the graph to search in</param>
        /// <param name="start">the node the forward search starts at</param>
        /// <param name="end">the node the backward search starts at</param>
        /// <param name="directed">whether the graph is directed (not supported)</param>
        /// <param name="edgeCosts">the basic edge costs</param>
        /// <param name="group">the channel group of the routed edge</param>
        private Phhn a(zaldaNia.Algorithms.Graph graph, rAp6 start, rAp6 end, bool directed, XqXT edgeCosts, TAMn group)
        {
            /* i.e calculate the lower and the upper bound for the ports */
            zaldaNia.Algorithms.Edge e = group.a();
            // reversed holds when the source's rjaO is larger than the target's, and rightPort is
            // the same test on nja3. Together they decide which bound limits each end.
            bool reversed = PA7m.rjaO(e.Source) > PA7m.rjaO(e.Target);
            bool rightPort = PA7m.nja3(e.Source) > PA7m.nja3(e.Target);
            // A bound that applies is the node's own side; otherwise it opens to MinValue or
            // MaxValue. For example, when not reversed and the check fails, entryPort is MinValue
            // and exitPort is the source's rjaO plus Cjap.
            double entryPort = reversed || this.a(group, true, true, reversed) ? PA7m.rjaO(e.Source) : double.MinValue;
            double exitPort = !reversed || this.a(group, true, true, reversed) ? PA7m.rjaO(e.Source) + PA7m.Cjap(e.Source) : double.MaxValue;
            double trgtEntryPort = !reversed || this.a(group, false, true, reversed) ? PA7m.rjaO(e.Target) : double.MinValue;
            double trgtExitPort = reversed || this.a(group, false, true, reversed) ? PA7m.rjaO(e.Target) + PA7m.Cjap(e.Target) : double.MaxValue;

            /* Same for the corridor */
            double srcCorridorStart = rightPort || this.a(group, true, false, rightPort) ? PA7m.nja3(e.Source) : double.MinValue;
            double srcCorridorEnd = !rightPort || this.a(group, true, false, rightPort) ? PA7m.nja3(e.Source) + PA7m.rjam(e.Source) : double.MaxValue;
            double trgtCorridorStart = !rightPort || this.a(group, false, false, rightPort) ? PA7m.nja3(e.Target) : double.MinValue;
            double trgtCorridorEnd = rightPort || this.a(group, false, false, rightPort) ? PA7m.nja3(e.Target) + PA7m.rjam(e.Target) : double.MaxValue;

            Lqs0 forwardQueue, backwardQueue;

            rAp6 source, target;
            Phhn result = null;

            // Resets the node states, the forward and backward distances, and the extra costs
            // before the search.
            bAkw.a(0);

            oAkZ.a(double.PositiveInfinity);
            hAky.a(System.Double.PositiveInfinity);
            CAkS.a(0);
            double forwardDist, backwardDist;
            double factorDistCompaction = 1;
            double factorChannelC = 1;
            // When both options are set, the two cost terms split the weight as JAkT and 1 - JAkT;
            // otherwise each term has weight 1.
            if (PAkU && aAkF)
            {
                factorDistCompaction = JAkT;
                factorChannelC = 1.0 - factorDistCompaction;
            }
            bool gotResult = false;
            bool cont = false;
            bool forwardStep, backwardStep;
            double bestCost = System.Double.PositiveInfinity;

            if (directed)
            {
                throw new System.InvalidOperationException("No logic for directed graphs.");
            }

            NqCc forwardPriorities = uhOT.chOk();
            forwardQueue = new Lqs0(graph.yAmf(), forwardPriorities, forwardPriorities);
            NqCc backwardPriorities = uhOT.chOk();
            backwardQueue = new Lqs0(graph.yAmf(), backwardPriorities, backwardPriorities);

            // Each side starts at its own end with distance 0.
            forwardQueue.a(start, 0);
            bAkw.SetInt(start, FORWARD_QUEUED);
            backwardQueue.a(end, 0);
            bAkw.SetInt(end, BACKWARD_QUEUED);

            backwardDist = 0;
            forwardDist = 0;
            if (VAcA)
            {
                SA7u();
            }
            // centerOfTrgt anchors the compaction term. maxDistX and maxDistY, its largest
            // distances to the extents stored by aA7Y, scale that term.
            fhpl centerOfTrgt = this.a(YA72);
            double maxDistX = System.Math.Max(System.Math.Abs(centerOfTrgt.rhp3 - GAkC), System.Math.Abs(centerOfTrgt.rhp3 - eAkr));
            double maxDistY = System.Math.Max(System.Math.Abs(centerOfTrgt.LhpO - cAkt), System.Math.Abs(centerOfTrgt.LhpO - lAkL));
            double distNorm = 0;
            // Each round pops at most one node from each queue. The search ends when both queues
            // are empty, or when one side's smallest queued distance plus the other side's last
            // distance exceeds the best meeting cost, since no cheaper meeting can follow.
            while (! gotResult)
            {
                forwardStep = false;
                while (! forwardQueue.d() && ! forwardStep)
                {
                    forwardStep = true;
                    forwardDist = forwardQueue.c();
                    if (forwardDist + backwardDist > bestCost)
                    {
                        cont = true;
                        break;
                    }
                    source = (rAp6) forwardQueue.a();
                    bAkw.SetInt(source, FORWARD_DONE);
                    aAgi ti = (aAgi) wA7k.Get(source);
                    // endOfPort starts at the source port bound. When port checks apply and the
                    // node's descriptor has y(), the mAkI predecessors are followed back over y()
                    // descriptors. The u or v of the first other descriptor reached becomes the
                    // bound reached so far.
                    double endOfPort = reversed ? exitPort : entryPort;
                    if (LA7q() && ti != null && ti.y())
                    {
                        aAgi cont4prop = ti;
                        rAp6 contPropNode = source;
                        for (;cont4prop != null && cont4prop.y();)
                        {
                            contPropNode = ((zaldaNia.Algorithms.Edge) mAkI.Get(contPropNode)).jAye(contPropNode);
                            cont4prop = contPropNode == null?null:(aAgi)wA7k.Get(contPropNode);
                        }
                        if (cont4prop != null)
                            endOfPort = reversed ? cont4prop.u() : cont4prop.v();
                    }
                    // The same walk sets the corridor bound, using descriptors whose y() is false.
                    double endOfCor = rightPort ? srcCorridorEnd : srcCorridorStart;
                    if (CA7l() && ti != null && !ti.y())
                    {
                        aAgi cont4prop = ti;
                        rAp6 contPropNode = source;
                        for (;cont4prop != null && ! cont4prop.y();)
                        {
                            contPropNode = ((zaldaNia.Algorithms.Edge) mAkI.Get(contPropNode)).jAye(contPropNode);
                            cont4prop = contPropNode == null?null:(aAgi)wA7k.Get(contPropNode);
                        }
                        if (cont4prop != null)
                            endOfCor = rightPort ? cont4prop.u() : cont4prop.v();
                    }

                    if (PAkU && ti != null)
                        distNorm = ti.y()?maxDistY:maxDistX;

                    double channelWidth = 0;
                    // channelWidth is the widest neighbouring channel and serves as the reference
                    // for the width term below.
                    if (aAkF && ti != null)
                        channelWidth = this.a(source);

                    bool first = true;
                    // Walks the GApt chain through gAyd, then the CApn chain through cAyg when
                    // YAp5() is positive; first tells which link to follow.
                    for (zaldaNia.Algorithms.Edge actEdge = source.GApt; ;)
                    {
                        if (actEdge == null)
                        {
                            if (first && source.YAp5() > 0)
                            {
                                first = false;
                                actEdge = source.CApn;
                                continue;
                            }
                            break;
                        }
                        target = actEdge.jAye(source);

                        int state = bAkw.GetInt(target);
                        /* Check if this is a chain node/ edge */
                        aAgi et1 = (aAgi) wA7k.Get(target);
                        /* here it is to check wether an edge may perform a 180 degree turn at a port */
                        bool ignore180TurnCheck = !n() || et1 == null;

                        // ignore180TurnCheck true means the edge may be relaxed, and it is always
                        // true when n() is false or the target has no descriptor. Otherwise, a
                        // target descriptor across the port axis must lie between the bound
                        // reached and the target port bound. Example when not reversed, with
                        // endOfPort 20 and trgtExitPort 80: a target with u 30 and v 50 passes,
                        // while u 10 fails.
                        if (!ignore180TurnCheck && LA7q())
                            ignore180TurnCheck = et1.y() && !CA7l() || !et1.y() && (!reversed && et1.u() >= endOfPort && et1.v() <= trgtExitPort || reversed && et1.v() <= endOfPort && et1.u() >= trgtEntryPort);

                        if (!ignore180TurnCheck && CA7l())
                            ignore180TurnCheck = !et1.y() && !LA7q() || et1.y() && (!rightPort && et1.u() >= endOfCor && et1.v() <= trgtCorridorEnd || rightPort && et1.v() <= endOfCor && et1.u() >= trgtCorridorStart);
                        // The single & evaluates both operands; neither operand has side effects.
                        if (state != FORWARD_DONE & ignore180TurnCheck)
                        {
                            double edgeC = 0;
                            hAg9 dmyOftarget = null;
                            double pathCostOfActEdge = edgeCosts.GetDouble(actEdge);
                            edgeC = forwardDist + pathCostOfActEdge;
                            // Starts from the extra cost stored on this edge, which the terms
                            // below replace or add to.
                            double extraCost = CAkS.GetDouble(actEdge);
                            if (PAkU && ti != null && et1 != null)
                            {
                                bool vertical = ti.y();
                                double centerSource = vertical ? centerOfTrgt.LhpO : centerOfTrgt.rhp3;
                                double curT = vertical ? et1.t() : et1.s();
                                // Distance compaction example: centre 100, t() 40, distNorm 50 and
                                // factor 1 give 60 / 101, about 0.59.
                                extraCost = factorDistCompaction * (System.Math.Abs(centerSource - curT) / (2 * distNorm + 1));
                            }
                            if (aAkF && ti != null && et1 != null)
                            {
                                double targetWidth = ti.y() ? et1.OAgN.LhpO - et1.eAgM.LhpO : et1.OAgN.rhp3 - et1.eAgM.rhp3;
                                // Width term example: channelWidth 20 and target width 10 give 10
                                // / 41, about 0.24. A target wider than channelWidth makes the
                                // term negative.
                                double addto = factorChannelC * ((channelWidth - targetWidth) / (2 * channelWidth + 1));

                                extraCost += addto;
                            }

                            // Adds the penalty that SA7u put on the target's channel.
                            if (VAcA)
                            {
                                dmyOftarget = (hAg9) wA7k.Get(target);
                                if (dmyOftarget != null)
                                    extraCost += dmyOftarget.k();
                            }

                            edgeC += extraCost;

                            // Stored on the edge; either side starts from this value the next time
                            // it relaxes the edge.
                            CAkS.SetDouble(actEdge, extraCost);

                            switch (state)
                            {
                                case UNVISITED:
                                    // With splitting on, the target is split before it is queued,
                                    // so its edges are regrouped onto the copies first.
                                    if (ab())
                                        this.a(target, source, VAk8, start, end, edgeCosts);

                                    forwardQueue.a(target, edgeC);
                                    oAkZ.SetDouble(target, edgeC);
                                    bAkw.SetInt(target, FORWARD_QUEUED);

                                    mAkI.Set(target, actEdge);

                                    break;

                                // A decrease-key that happens only when the new cost is strictly
                                // cheaper.
                                case FORWARD_QUEUED:
                                    /* Otherwise do not expand */
                                    if (edgeC < forwardQueue.b(target))
                                    {
                                        forwardQueue.b(target, edgeC);
                                        oAkZ.SetDouble(target, edgeC);
                                        mAkI.Set(target, actEdge);
                                    }
                                    break;

                                case BACKWARD_QUEUED:
                                case BACKWARD_DONE:
                                    // The forward side meets the backward search here. Once a(...)
                                    // accepts the join, the total is this side's cost plus the
                                    // target's backward distance hAky. A cheaper total rebuilds
                                    // result from start through target to end.
                                    if (this.a(source, ti, target, et1, true, reversed, rightPort))
                                    {
                                        // mAkI is set before a(start, target, end) because the
                                        // path is read from it.
                                        mAkI.Set(target, actEdge);
                                        double overallPathCost = edgeC + hAky.GetDouble(target);
                                        if (overallPathCost < bestCost)
                                        {
                                            result = this.a(start, target, end);

                                            bestCost = overallPathCost;
                                        }
                                    }
                                    break;
                            }
                        }
                        actEdge = first ? actEdge.gAyd : actEdge.cAyg;
                    }
                }

                // When the forward side has already reached the stop condition, the backward round
                // is skipped.
                backwardStep = cont;
                while (! backwardQueue.d() && ! backwardStep)
                {
                    backwardStep = true;
                    backwardDist = backwardQueue.c();
                    if (backwardDist + forwardDist > bestCost)
                    {
                        cont = true;
                        break;
                    }

                    source = (rAp6) backwardQueue.a();
                    bAkw.SetInt(source, BACKWARD_DONE);
                    aAgi ti = (aAgi) wA7k.Get(source);
                    // Mirrors the forward side: the bounds come from the target end, and the chain
                    // followed is wAkf.
                    double endOfPort = reversed ? trgtEntryPort : trgtExitPort;
                    if (LA7q() && ti != null && ti.y())
                    {
                        aAgi cont4prop = ti;
                        rAp6 contPropNode = source;
                        for (;cont4prop != null && cont4prop.y();)
                        {
                            contPropNode = ((zaldaNia.Algorithms.Edge) wAkf.Get(contPropNode)).jAye(contPropNode);
                            cont4prop = contPropNode == null?null:(aAgi)wA7k.Get(contPropNode);
                        }
                        if (cont4prop != null)
                            endOfPort = reversed ? cont4prop.v() : cont4prop.u();
                    }
                    double endOfCor = rightPort ? trgtCorridorStart : trgtCorridorEnd;
                    if (CA7l() && ti != null && ! ti.y())
                    {
                        aAgi cont4prop = ti;
                        rAp6 contPropNode = source;
                        for (;cont4prop != null && ! cont4prop.y();)
                        {
                            contPropNode = ((zaldaNia.Algorithms.Edge) wAkf.Get(contPropNode)).jAye(contPropNode);
                            cont4prop = contPropNode == null?null:(aAgi)wA7k.Get(contPropNode);
                        }
                        if (cont4prop != null)
                            endOfCor = rightPort ? cont4prop.v() : cont4prop.u();
                    }
                    if (PAkU && ti != null)
                        distNorm = ti.y()?maxDistY:maxDistX;
                    double channelWidth = 0;
                    if (aAkF && ti != null)
                        channelWidth = this.a(source);
                    bool first = true;
                    for (zaldaNia.Algorithms.Edge actEdge = source.GApt; ;)
                    {
                        if (actEdge == null)
                        {
                            if (first && source.YAp5() > 0)
                            {
                                first = false;
                                actEdge = source.CApn;
                                continue;
                            }
                            break;
                        }
                        target = actEdge.jAye(source);

                        int state = bAkw.GetInt(target);
                        /* Check if this is a chain node/ edge */
                        aAgi et1 = (aAgi) wA7k.Get(target);
                        /* here it is to check wether an edge may perform a 180 degree turn at a port */
                        bool ignore180TurnCheck = !n() || et1 == null;
                        // The same rule as on the forward side, with the roles of the two port
                        // bounds swapped.
                        if (! ignore180TurnCheck && LA7q())
                            ignore180TurnCheck = et1.y() && ! CA7l() || ! et1.y() && (!reversed && et1.v() <= endOfPort && et1.u() >= entryPort || reversed && et1.u() >= endOfPort && et1.v() <= exitPort);
                        if (! ignore180TurnCheck && CA7l())
                            ignore180TurnCheck = ! et1.y() && ! LA7q() || et1.y() && (!rightPort && et1.v() <= endOfCor && et1.u() >= srcCorridorStart || rightPort && et1.u() >= endOfCor && et1.v() <= srcCorridorEnd);
                        if (state != BACKWARD_DONE & ignore180TurnCheck)
                        {
                            double edgeC = 0;
                            hAg9 dmyOftarget = null;
                            edgeC = backwardDist + edgeCosts.GetDouble(actEdge);
                            double extraCost = CAkS.GetDouble(actEdge);
                            if (PAkU && ti != null && et1 != null)
                            {
                                bool vertical = ti.y();
                                double centerSource = vertical ? centerOfTrgt.LhpO : centerOfTrgt.rhp3;
                                double curT = vertical ? et1.t() : et1.s();
                                extraCost = factorDistCompaction * (System.Math.Abs(centerSource - curT) / (2 * distNorm + 1));
                            }
                            if (aAkF && ti != null && et1 != null)
                            {
                                double targetWidth = ti.y() ? et1.OAgN.LhpO - et1.eAgM.LhpO : et1.OAgN.rhp3 - et1.eAgM.rhp3;
                                double addto = factorChannelC * ((channelWidth - targetWidth) / (2 * channelWidth + 1));

                                extraCost += addto;
                            }

                            if (VAcA)
                            {
                                dmyOftarget = (hAg9) wA7k.Get(target);
                                if (dmyOftarget != null)
                                    extraCost += dmyOftarget.k();
                            }

                            edgeC += extraCost;
                            CAkS.SetDouble(actEdge, extraCost);

                            switch (state)
                            {
                                case UNVISITED:
                                    if (ab())
                                        this.a(target, source, VAk8, start, end, edgeCosts);

                                    backwardQueue.a(target, edgeC);
                                    hAky.SetDouble(target, edgeC);
                                    bAkw.SetInt(target, BACKWARD_QUEUED);
                                    wAkf.Set(target, actEdge);

                                    break;

                                case BACKWARD_QUEUED:
                                    if (edgeC < backwardQueue.b(target))
                                    {
                                        backwardQueue.b(target, edgeC);
                                        hAky.SetDouble(target, edgeC);
                                        wAkf.Set(target, actEdge);
                                    }
                                    break;

                                case FORWARD_QUEUED:
                                case FORWARD_DONE:
                                    if (this.a(source, ti, target, et1, false, reversed, rightPort))
                                    {
                                        wAkf.Set(target, actEdge);
                                        // The total is the backward cost plus the target's forward
                                        // distance oAkZ.
                                        double overallPathCost = edgeC + oAkZ.GetDouble(target);
                                        if (overallPathCost < bestCost)
                                        {
                                            result = this.a(start, target, end);

                                            bestCost = overallPathCost;
                                        }
                                    }
                                    break;
                            }
                        }
                        actEdge = first ? actEdge.gAyd : actEdge.cAyg;
                    }
                }
                // The non-short-circuit | runs both queue checks.
                gotResult = (forwardQueue.d() && backwardQueue.d()) | cont;
            }

            // When the two sides never meet, the result is an empty path rather than null.
            if (result == null)
                result = new Phhn();

            // Edges between copies of one node leave the path first, and only then are the copies
            // merged into their nodes and VAk8 cleared. In the other order, dummyMap would already
            // be empty.
            if (ab())
            {
                this.a(result, VAk8);
                this.a(graph, VAk8);
            }
            return result;
        }

        /// <summary> Method that checks whether a found shortest path is a valid route for an edge,
        /// i.e. whether the parts found by the forward and the backward search fit together
        /// with respect to the port and the corridor bounds.
        /// </summary>
        private bool a(rAp6 sourceNode, aAgi sourceDescriptor, rAp6 targetNode, aAgi targetDescriptor, bool forward, bool reversed, bool rightPort)
        {

            // Checks a meeting at targetNode reached from sourceNode. The join passes when n() is
            // false or either descriptor is missing.
            if (!n() || targetDescriptor == null || sourceDescriptor == null)
                return true;

            if (LA7q())
            {
                double lowEnd = System.Double.MaxValue;

                // Follows mAkI back from the forward-side node over descriptors with y() to the
                // last other descriptor. That descriptor's v, or u when reversed, is how far the
                // forward part reached.
                aAgi curNode = forward ? sourceDescriptor : targetDescriptor;
                rAp6 curPNode = forward ? sourceNode : targetNode;

                for (; curNode != null && curNode.y();)
                {
                    zaldaNia.Algorithms.Edge actEdge = (zaldaNia.Algorithms.Edge) mAkI.Get(curPNode);
                    curPNode = actEdge == null?null:actEdge.jAye(curPNode);
                    curNode = curPNode == null?null:(aAgi)wA7k.Get(curPNode);
                }

                if (curNode != null)
                    lowEnd = reversed ? curNode.u() : curNode.v();

                if (lowEnd != System.Double.MaxValue)
                {
                    // Makes the same walk over wAkf on the backward side. If it stops at a
                    // different descriptor, that descriptor's u (v when reversed) must lie
                    // strictly beyond lowEnd: v 40 with u 45 passes, and with u 35 fails. A join
                    // where either walk finds no descriptor passes.
                    aAgi current = forward ? targetDescriptor : sourceDescriptor;

                    rAp6 curP = forward ? targetNode : sourceNode;

                    for (; current != null && current.y();)
                    {
                        zaldaNia.Algorithms.Edge actEdge = (zaldaNia.Algorithms.Edge) wAkf.Get(curP);
                        curP = actEdge == null?null:actEdge.jAye(curP);
                        current = curP == null?null:(aAgi)wA7k.Get(curP);
                    }
                    if (current != null && !ReferenceEquals(current, curNode))
                    {
                        double ping = reversed ? current.v() : current.u();

                        if (!(reversed ? ping < lowEnd : ping > lowEnd))
                            return false;
                    }
                }
            }

            // The same check for corridors, using descriptors whose y() is false and ordering by
            // rightPort.
            if (CA7l())
            {
                double lowEnd = System.Double.MaxValue;

                aAgi curNode = forward ? sourceDescriptor : targetDescriptor;
                rAp6 curPNode = forward ? sourceNode : targetNode;

                for (; curNode != null && ! curNode.y();)
                {
                    zaldaNia.Algorithms.Edge actEdge = (zaldaNia.Algorithms.Edge) mAkI.Get(curPNode);
                    curPNode = actEdge == null?null:actEdge.jAye(curPNode);
                    curNode = curPNode == null?null:(aAgi)wA7k.Get(curPNode);
                }

                if (curNode != null)
                    lowEnd = rightPort ? curNode.u() : curNode.v();

                if (lowEnd != System.Double.MaxValue)
                {
                    aAgi current = forward ? targetDescriptor : sourceDescriptor;

                    rAp6 curP = forward ? targetNode : sourceNode;

                    for (; current != null && ! current.y();)
                    {
                        zaldaNia.Algorithms.Edge actEdge = (zaldaNia.Algorithms.Edge) wAkf.Get(curP);
                        curP = actEdge == null?null:actEdge.jAye(curP);
                        current = curP == null?null:(aAgi)wA7k.Get(curP);
                    }
                    if (current != null && !ReferenceEquals(current, curNode))
                    {
                        double ping = rightPort ? current.v() : current.u();
                        if (!(rightPort ? ping < lowEnd : ping > lowEnd))
                            return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// z and b read and set BAkn, the cost of the links between node copies. b rejects negative
        /// values with ArgumentException, and a value of 0 turns splitting off through ab().
        /// </summary>
        public virtual double z()
        {
            return BAkn;
        }

        public virtual void b(double cost)
        {
            if (cost < 0)
                throw new System.ArgumentException("Negative Cost Value: " + cost);
            BAkn = cost;
        }

        public virtual bool aa()
        {
            return bAka;
        }

        public virtual void c(bool value)
        {
            bAka = value;
        }

        internal virtual bool ab()
        {
            return BAkn > 0;
        }

        /// <summary>
        /// True when both ends map to the same non-null object by reference, i.e. the edge joins
        /// two nodes merged into one.
        /// </summary>
        internal virtual bool a(zaldaNia.Algorithms.Edge edge, IDataProvider map)
        {
            object sourceValue = map.Get(edge.Source);
            object targetValue = map.Get(edge.Target);
            return sourceValue != null && sourceValue == targetValue;
        }

        /// <summary> Moves the edges of every node that is mapped to another node in the given map
        /// to that node, hides the node and finally clears the map for all nodes of the graph.
        /// </summary>
        /// <param name="graph">the graph to change
        /// </param>
        /// <param name="dummyMap">
        /// map containing the mapping between the nodes and the nodes that replace them
        /// </param>
        internal virtual void a(zaldaNia.Algorithms.Graph graph, NqCc dummyMap)
        {
            /* Buffer the edges of our graph first */
            zaldaNia.Algorithms.Edge[] edges = this.a(2 * PA7m.E);
            // Each node's edges are copied into the buffer before any are moved, because xjbG
            // changes the lists being walked.
            for (gqJh j = graph.Vjbm(); j.vj5N(); j.fj57())
            {
                rAp6 pg = j.qjnJ;
                rAp6 dmy_target = (rAp6) dummyMap.Get(pg);
                if (dmy_target == null)
                    continue;
                // Nodes that map to nothing or to themselves stay as they are.
                if (ReferenceEquals(dmy_target, pg))
                    continue;
                int count = 0;
                for (zaldaNia.Algorithms.Edge ie = pg.CApn; ie != null; ie = ie.cAyg)
                {
                    edges[count++] = ie;
                }
                for (zaldaNia.Algorithms.Edge ie = pg.GApt; ie != null; ie = ie.gAyd)
                {
                    edges[count++] = ie;
                }

                for (int i = 0; i < count; i++)
                {
                    zaldaNia.Algorithms.Edge test = edges[i];
                    // Edges between two nodes mapped to the same node are left where they are.
                    if (this.a(test, dummyMap))
                        continue;

                    if (ReferenceEquals(test.Source, pg))
                        graph.xjbG(test, dmy_target, test.Target);
                    else
                        graph.xjbG(test, test.Source, dmy_target);
                }
                // The node goes to rAkD.a only after all its edges have moved.
                rAkD.a(pg);
            }

            // Clears the map entry of every node, so the next split starts from an empty map.
            for (gqJh it = graph.Vjbm(); it.vj5N(); it.fj57())
            {
                dummyMap.Set(it.qjnJ, null);
            }
        }

        /// <summary> Removes all cells from the given path whose edge connects two nodes
        /// that are mapped to the same node.
        /// </summary>
        /// <param name="path">the path to change
        /// </param>
        /// <param name="dummyMap">map containing the mapping between the nodes and the nodes that replace them
        /// </param>
        internal virtual void a(Phhn path, NqCc dummyMap)
        {
            // Removes the path cells whose edge joins two nodes mapped to the same non-null node;
            // cells whose source is unmapped stay.
            for (HhGx ptr = path.kqOD; ptr != null; ptr = ptr.ShGg())
            {
                zaldaNia.Algorithms.Edge acedges = (zaldaNia.Algorithms.Edge) ptr.AhGX;

                /* First Get the source and target dummy nodes of the current edge */
                rAp6 dmysrc = (rAp6) dummyMap.Get(acedges.Source);
                rAp6 dmytrgt = (rAp6) dummyMap.Get(acedges.Target);

                if (dmysrc == null)
                    continue;

                if (!ReferenceEquals(dmysrc, dmytrgt))
                    continue;

                path.WqOM(ptr);
            }
        }
    }
}
