/*
 * Moves and cuts aAgi segments whose neighbours run into a node, and prepares per-edge end data
 * and a tAdM object. Each segment has a graph node, found through BA77, and wA7k maps a graph node
 * back to its segment. The four-argument a walks a segment's neighbours and pulls their ends
 * (eAgM, OAgN) onto the node's bounds or onto a limit set distance past them. It either edits each
 * neighbour in place or cuts off hAg9 parts, which c turns into new graph nodes with copied
 * adjacencies. a(aAgi, sbyte) and b remove a segment from paired vANU lists on both sides, and
 * gA7P runs rA7G to fill each edge's TAMn end sets before its two per-edge passes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using zaldaNia.Algorithms;
using zaldaNia.Layout;
using zaldaNia.Layout.Hierarchic.Incremental;

namespace qAP9
{
    internal partial class YA7V : nAvr
    {

        /// <summary>
        /// Visits the neighbours of segment's graph node in list order and skips any neighbour
        /// without a segment. The first neighbour for which the passed test holds ends the loop.
        /// Each crossing neighbour is adjusted, and the loop continues. The first neighbour that
        /// neither passes nor crosses is clipped to the limit, and the loop then ends.
        /// </summary>
        private void a(rAp6 node, aAgi segment, NAgQ edges, double distance)
        {
            uAkc.nYq9();
            bool handled;
            bool lower;
            double limit;
            rAp6 segmentNode = (rAp6)BA77.Get(segment);
            edges.a(segmentNode);
            // The list is filled from segmentNode.QApv() and then given edges through iqOg; its
            // resulting order decides which neighbours are reached before the loop stops.
            Phhn edgeList = new Phhn(segmentNode.QApv());
            edgeList.iqOg(edges);
            // In this branch the limit and the passed and crosses tests use LhpO with rjaO and
            // Cjap, while first and second use rhp3 with nja3 and rjam; the else branch swaps the
            // axes.
            if (segment.y())
            {
                // Example: with rjaO 10, Cjap 20 and distance 5, limit is 5 when lower and 10 + 20
                // + 5 = 35 otherwise.
                lower = segment.t() < PA7m.JjK9(node).LhpO;
                if (lower)
                {
                    limit = PA7m.rjaO(node) - distance;
                }
                else
                {
                    limit = PA7m.rjaO(node) + PA7m.Cjap(node) + distance;
                }
                handled = false;
                // Crossing neighbours never set handled, so one call can change several of them.
                fqJR cursor = edgeList.thhs();
                while (cursor.vj5N() && !handled)
                {
                    zaldaNia.Algorithms.Edge edge = cursor.SjnK;
                    aAgi other = (aAgi)wA7k.Get(edge.jAye(segmentNode));
                    if (other != null)
                    {
                        // The break skips the c call at the end of the loop body for this edge.
                        bool passed = lower ? other.v() <= limit : other.u() >= limit;
                        if (passed)
                        {
                            break;
                        }
                        // A neighbour that fails both this test and passed is the one that gets
                        // clipped to the limit.
                        bool crosses = lower ? other.u() >= limit : other.v() <= limit;
                        // Four points run from other's eAgM to its OAgN, with the middle two at
                        // the node's rhp3 bounds. With nja3 40 and rjam 20, xs is eAgM.rhp3, 40,
                        // 60, OAgN.rhp3. ys keeps eAgM's LhpO for the first two points and OAgN's
                        // for the last two.
                        double[] xs = new double[4];
                        double[] ys = new double[4];
                        xs[0] = other.eAgM.rhp3;
                        xs[1] = PA7m.nja3(node);
                        xs[2] = PA7m.nja3(node) + PA7m.rjam(node);
                        xs[3] = other.OAgN.rhp3;
                        ys[0] = other.eAgM.LhpO;
                        ys[1] = other.eAgM.LhpO;
                        ys[2] = other.OAgN.LhpO;
                        ys[3] = other.OAgN.LhpO;
                        // With the node spanning 40 to 60, a neighbour from 0 to 100 sets both
                        // first and second, one from 50 to 100 sets only second, and one from 0 to
                        // 40 sets neither, since the comparisons are strict.
                        bool first = other.eAgM.rhp3 < PA7m.nja3(node) && other.OAgN.rhp3 > PA7m.nja3(node);
                        bool second = other.OAgN.rhp3 > PA7m.nja3(node) + PA7m.rjam(node)
                            && other.eAgM.rhp3 < PA7m.nja3(node) + PA7m.rjam(node);
                        if (crosses)
                        {
                            // hAcq selects in-place editing, which moves other's ends and hands
                            // the point arrays to b or a, over cutting hAg9 parts that c turns
                            // into graph nodes.
                            if (hAcq)
                            {
                                // Both bounds spanned: b gets the arrays, side 8 unlinks other's
                                // XANv and fANB lists, and eAgM moves to nja3 + rjam with its LhpO
                                // kept.
                                if (first & second)
                                {
                                    b(other, xs, ys, other.y());
                                    this.a(other, (sbyte)8);
                                    other.eAgM = new fhpl(PA7m.nja3(node) + PA7m.rjam(node), other.eAgM.LhpO);
                                }
                                else if (first)
                                {
                                    // Only nja3 spanned: OAgN is pulled back to nja3, then side 4
                                    // unlinks other's AANE and RANe lists.
                                    other.OAgN = new fhpl(PA7m.nja3(node), other.OAgN.LhpO);
                                    this.a(other, (sbyte)4);
                                }
                                else if (second)
                                {
                                    other.eAgM = new fhpl(PA7m.nja3(node) + PA7m.rjam(node), other.eAgM.LhpO);
                                    this.a(other, (sbyte)8);
                                }
                                else if (WAcV)
                                {
                                    // Neither bound spanned: both ends go to the node's rhp3
                                    // bounds at eAgM's LhpO; the next line reads eAgM after the
                                    // reassignment, but its LhpO has not changed.
                                    other.eAgM = new fhpl(PA7m.nja3(node), other.eAgM.LhpO);
                                    other.OAgN = new fhpl(PA7m.nja3(node) + PA7m.rjam(node), other.eAgM.LhpO);
                                }
                                else
                                {
                                    other.OAgN = new fhpl(other.OAgN.rhp3, other.eAgM.LhpO);
                                }
                            }
                            else
                            {
                                // With first set, a part runs from eAgM's rhp3 to nja3; with
                                // second set, a part runs from nja3 + rjam to OAgN's rhp3. When
                                // both parts exist, the low part gets side code 8 and the high
                                // part gets 4. Each part then goes to c, which gives it a graph
                                // node and edges.
                                hAg9 part;
                                if (first)
                                {
                                    part = new hAg9(other.eAgM.rhp3, other.eAgM.LhpO, PA7m.nja3(node), other.OAgN.LhpO, other.y());
                                    if (second)
                                    {
                                        this.a(other, (aAgi)part, (sbyte)8);
                                    }
                                    else
                                    {
                                        this.a(other, (aAgi)part);
                                    }
                                    this.a(other, (aAgi)part, other.y(), true);
                                    c(other, (aAgi)part);
                                }
                                if (second)
                                {
                                    part = new hAg9(PA7m.nja3(node) + PA7m.rjam(node), other.eAgM.LhpO, other.OAgN.rhp3, other.OAgN.LhpO, other.y());
                                    if (first)
                                    {
                                        this.a(other, (aAgi)part, (sbyte)4);
                                    }
                                    else
                                    {
                                        this.a(other, (aAgi)part);
                                    }
                                    this.a(other, (aAgi)part, other.y(), false);
                                    c(other, (aAgi)part);
                                }
                                if (WAcV)
                                {
                                    other.eAgM = new fhpl(PA7m.nja3(node), other.eAgM.LhpO);
                                    other.OAgN = new fhpl(PA7m.nja3(node) + PA7m.rjam(node), other.eAgM.LhpO);
                                }
                                else
                                {
                                    other.OAgN = new fhpl(other.OAgN.rhp3, other.eAgM.LhpO);
                                }
                            }
                        }
                        else
                        {
                            // Not crossing: only one range is narrowed. It runs from the limit to
                            // OAgN's LhpO when lower, and from eAgM's LhpO to the limit otherwise.
                            // The in-place path writes it into ys[1] and ys[2], and the cutting
                            // path writes it into low and high.
                            double low = 0d;
                            double high = 0d;
                            if (hAcq)
                            {
                                if (lower)
                                {
                                    ys[1] = limit;
                                    ys[2] = other.OAgN.LhpO;
                                }
                                else
                                {
                                    ys[1] = other.eAgM.LhpO;
                                    ys[2] = limit;
                                }
                            }
                            else
                            {
                                if (lower)
                                {
                                    low = limit;
                                    high = other.OAgN.LhpO;
                                }
                                else
                                {
                                    low = other.eAgM.LhpO;
                                    high = limit;
                                }
                            }
                            // In place, b gets the arrays when first holds and a gets them when
                            // second holds; then the end on the node's side (OAgN when lower, eAgM
                            // otherwise) takes LhpO limit.
                            if (hAcq)
                            {
                                if (first & second)
                                {
                                    b(other, xs, ys, other.y());
                                    this.a(other, xs, ys, other.y());
                                }
                                else if (first)
                                {
                                    b(other, xs, ys, other.y());
                                }
                                else if (second)
                                {
                                    this.a(other, xs, ys, other.y());
                                }
                                if (lower)
                                {
                                    other.OAgN = new fhpl(other.OAgN.rhp3, limit);
                                }
                                else
                                {
                                    other.eAgM = new fhpl(other.eAgM.rhp3, limit);
                                }
                            }
                            else
                            {
                                // Cut parts span low to high in LhpO instead of other's own ends;
                                // the side codes and calls match the crossing case.
                                hAg9 part;
                                if (first)
                                {
                                    part = new hAg9(other.eAgM.rhp3, low, PA7m.nja3(node), high, other.y());
                                    if (second)
                                    {
                                        this.a(other, (aAgi)part, (sbyte)8);
                                    }
                                    else
                                    {
                                        this.a(other, (aAgi)part);
                                    }
                                    this.a(other, (aAgi)part, other.y(), true);
                                    c(other, (aAgi)part);
                                }
                                if (second)
                                {
                                    part = new hAg9(PA7m.nja3(node) + PA7m.rjam(node), low, other.OAgN.rhp3, high, other.y());
                                    if (first)
                                    {
                                        this.a(other, (aAgi)part, (sbyte)4);
                                    }
                                    else
                                    {
                                        this.a(other, (aAgi)part);
                                    }
                                    this.a(other, (aAgi)part, other.y(), false);
                                    c(other, (aAgi)part);
                                }
                                // low equals limit when lower and high equals limit otherwise, so
                                // either way the moved end lands on the limit.
                                if (lower)
                                {
                                    other.OAgN = new fhpl(other.OAgN.rhp3, low);
                                }
                                else
                                {
                                    other.eAgM = new fhpl(other.eAgM.rhp3, high);
                                }
                            }
                            handled = true;
                        }
                    }
                    // Runs for every visited edge, with or without a segment, except the one left
                    // by the break.
                    c(edge.jAye(segmentNode));
                    cursor.fj57();
                }
            }
            else
            {
                // Mirrors the branch above with the axes swapped: lower compares segment.s() with
                // the rhp3 of JjK9(node), the limit uses nja3 and rjam, and side codes 1 and 2
                // take the place of 8 and 4.
                lower = segment.s() < PA7m.JjK9(node).rhp3;
                if (lower)
                {
                    limit = PA7m.nja3(node) - distance;
                }
                else
                {
                    limit = PA7m.nja3(node) + PA7m.rjam(node) + distance;
                }
                handled = false;
                fqJR cursor = edgeList.thhs();
                while (cursor.vj5N() && !handled)
                {
                    zaldaNia.Algorithms.Edge edge = cursor.SjnK;
                    aAgi other = (aAgi)wA7k.Get(edge.jAye(segmentNode));
                    if (other != null)
                    {
                        bool passed = lower ? other.v() <= limit : other.u() >= limit;
                        if (passed)
                        {
                            break;
                        }
                        bool crosses = lower ? other.u() >= limit : other.v() <= limit;
                        // The points keep eAgM's rhp3 for the first two and OAgN's for the last
                        // two; the middle LhpO values are rjaO and rjaO + Cjap.
                        double[] xs = new double[4];
                        double[] ys = new double[4];
                        xs[0] = other.eAgM.rhp3;
                        xs[1] = other.eAgM.rhp3;
                        xs[2] = other.OAgN.rhp3;
                        xs[3] = other.OAgN.rhp3;
                        ys[0] = other.eAgM.LhpO;
                        ys[1] = PA7m.rjaO(node);
                        ys[2] = PA7m.rjaO(node) + PA7m.Cjap(node);
                        ys[3] = other.OAgN.LhpO;
                        bool first = other.eAgM.LhpO < PA7m.rjaO(node) && other.OAgN.LhpO > PA7m.rjaO(node);
                        bool second = other.OAgN.LhpO > PA7m.rjaO(node) + PA7m.Cjap(node)
                            && other.eAgM.LhpO < PA7m.rjaO(node) + PA7m.Cjap(node);
                        if (crosses)
                        {
                            if (hAcq)
                            {
                                // Side 1 unlinks other's dANF and PANT lists, and side 2 unlinks
                                // its uAN0 and PAN6 lists.
                                if (first & second)
                                {
                                    b(other, xs, ys, other.y());
                                    this.a(other, (sbyte)1);
                                    other.eAgM = new fhpl(other.eAgM.rhp3, PA7m.rjaO(node) + PA7m.Cjap(node));
                                }
                                else if (first)
                                {
                                    other.OAgN = new fhpl(other.OAgN.rhp3, PA7m.rjaO(node));
                                    this.a(other, (sbyte)2);
                                }
                                else if (second)
                                {
                                    other.eAgM = new fhpl(other.eAgM.rhp3, PA7m.rjaO(node) + PA7m.Cjap(node));
                                    this.a(other, (sbyte)1);
                                }
                                else if (WAcV)
                                {
                                    other.eAgM = new fhpl(other.eAgM.rhp3, PA7m.rjaO(node));
                                    // OAgN takes eAgM's rhp3, so both ends share one rhp3 and sit
                                    // at the node's two LhpO bounds.
                                    other.OAgN = new fhpl(other.eAgM.rhp3, PA7m.rjaO(node) + PA7m.Cjap(node));
                                }
                                else
                                {
                                    other.OAgN = new fhpl(other.eAgM.rhp3, other.OAgN.LhpO);
                                }
                            }
                            else
                            {
                                // Cuts along LhpO: from eAgM to rjaO, and from rjaO + Cjap to
                                // OAgN; when both parts exist, the low part gets side 1 and the
                                // high part gets side 2.
                                hAg9 part;
                                if (first)
                                {
                                    part = new hAg9(other.eAgM.rhp3, other.eAgM.LhpO, other.OAgN.rhp3, PA7m.rjaO(node), other.y());
                                    if (second)
                                    {
                                        this.a(other, (aAgi)part, (sbyte)1);
                                    }
                                    else
                                    {
                                        this.a(other, (aAgi)part);
                                    }
                                    this.a(other, (aAgi)part, other.y(), true);
                                    c(other, (aAgi)part);
                                }
                                if (second)
                                {
                                    part = new hAg9(other.eAgM.rhp3, PA7m.rjaO(node) + PA7m.Cjap(node), other.OAgN.rhp3, other.OAgN.LhpO, other.y());
                                    if (first)
                                    {
                                        this.a(other, (aAgi)part, (sbyte)2);
                                    }
                                    else
                                    {
                                        this.a(other, (aAgi)part);
                                    }
                                    this.a(other, (aAgi)part, other.y(), false);
                                    c(other, (aAgi)part);
                                }
                                if (WAcV)
                                {
                                    other.eAgM = new fhpl(other.eAgM.rhp3, PA7m.rjaO(node));
                                    other.OAgN = new fhpl(other.eAgM.rhp3, PA7m.rjaO(node) + PA7m.Cjap(node));
                                }
                                else
                                {
                                    other.OAgN = new fhpl(other.eAgM.rhp3, other.OAgN.LhpO);
                                }
                            }
                        }
                        else
                        {
                            // Not crossing: the narrowed range is in rhp3. It runs from the limit
                            // to OAgN's rhp3 when lower, and from eAgM's rhp3 to the limit
                            // otherwise.
                            double low = 0d;
                            double high = 0d;
                            if (hAcq)
                            {
                                if (lower)
                                {
                                    xs[1] = limit;
                                    xs[2] = other.OAgN.rhp3;
                                }
                                else
                                {
                                    xs[1] = other.eAgM.rhp3;
                                    xs[2] = limit;
                                }
                            }
                            else
                            {
                                if (lower)
                                {
                                    low = limit;
                                    high = other.OAgN.rhp3;
                                }
                                else
                                {
                                    low = other.eAgM.rhp3;
                                    high = limit;
                                }
                            }
                            if (hAcq)
                            {
                                if (first & second)
                                {
                                    b(other, xs, ys, other.y());
                                    this.a(other, xs, ys, other.y());
                                }
                                else if (first)
                                {
                                    b(other, xs, ys, other.y());
                                }
                                else if (second)
                                {
                                    this.a(other, xs, ys, other.y());
                                }
                                if (lower)
                                {
                                    other.OAgN = new fhpl(limit, other.OAgN.LhpO);
                                }
                                else
                                {
                                    other.eAgM = new fhpl(limit, other.eAgM.LhpO);
                                }
                            }
                            else
                            {
                                hAg9 part;
                                if (first)
                                {
                                    part = new hAg9(low, other.eAgM.LhpO, high, PA7m.rjaO(node), other.y());
                                    if (second)
                                    {
                                        this.a(other, (aAgi)part, (sbyte)1);
                                    }
                                    else
                                    {
                                        this.a(other, (aAgi)part);
                                    }
                                    this.a(other, (aAgi)part, other.y(), true);
                                    c(other, (aAgi)part);
                                }
                                if (second)
                                {
                                    part = new hAg9(low, PA7m.rjaO(node) + PA7m.Cjap(node), high, other.OAgN.LhpO, other.y());
                                    if (first)
                                    {
                                        this.a(other, (aAgi)part, (sbyte)2);
                                    }
                                    else
                                    {
                                        this.a(other, (aAgi)part);
                                    }
                                    this.a(other, (aAgi)part, other.y(), false);
                                    c(other, (aAgi)part);
                                }
                                // Either branch moves the end on the node's side onto the rhp3
                                // limit.
                                if (lower)
                                {
                                    other.OAgN = new fhpl(low, other.OAgN.LhpO);
                                }
                                else
                                {
                                    other.eAgM = new fhpl(high, other.eAgM.LhpO);
                                }
                            }
                            handled = true;
                        }
                    }
                    c(edge.jAye(segmentNode));
                    cursor.fj57();
                }
            }
        }

        /// <summary>
        /// Removes from the list each entry that refers to segment itself; the cast to object makes
        /// == a reference comparison, so a distinct but equal segment stays.
        /// </summary>
        private void a(qqOh list, aAgi segment)
        {
            for (WVYw Cursor = list.Cursor(); Cursor.vj5N(); Cursor.fj57())
            {
                if (Cursor.sj55 == (object)segment)
                {
                    list.GqON(Cursor);
                }
            }
        }

        /// <summary>
        /// Removes segment from one list on each node in nodes, using the node's vANU from pA7M.
        /// side picks the list: 2 uAN0, 1 dANF, 4 AANE, 8 XANv, 10 PANT, 20 PAN6, 40 RANe, 80 fANB.
        /// The last four codes are decimal and not powers of two, and any other code does nothing.
        /// </summary>
        private void b(qqOh nodes, aAgi segment, sbyte side)
        {
            WVYw cursor;
            for (cursor = nodes.Cursor(); cursor.vj5N(); cursor.fj57())
            {
                // Each entry is cast to rAp6 and its pA7M value to vANU, so an entry of another
                // type makes the cast throw.
                vANU data = (vANU)pA7M.Get((rAp6)cursor.sj55);
                switch (side)
                {
                    case 2:
                        {
                            this.a(data.uAN0, segment);
                            break;
                        }
                    case 1:
                        {
                            this.a(data.dANF, segment);
                            break;
                        }
                    case 40:
                        {
                            this.a(data.RANe, segment);
                            break;
                        }
                    case 20:
                        {
                            this.a(data.PAN6, segment);
                            break;
                        }
                    case 4:
                        {
                            this.a(data.AANE, segment);
                            break;
                        }
                    case 8:
                        {
                            this.a(data.XANv, segment);
                            break;
                        }
                    case 80:
                        {
                            this.a(data.fANB, segment);
                            break;
                        }
                    case 10:
                        {
                            this.a(data.PANT, segment);
                            break;
                        }
                }
            }
        }


        /// <summary>
        /// Unlinks segment for one side in both directions. It walks two of segment's own vANU
        /// lists, removes segment from the paired list on each listed node, and then empties its
        /// own list. Side 2 pairs uAN0 with dANF and PAN6 with PANT, and side 1 is the reverse.
        /// Side 4 pairs AANE with XANv and RANe with fANB, and side 8 is the reverse. Example: side
        /// 8 removes segment from the AANE of each node in its XANv.
        /// </summary>
        private void a(aAgi segment, sbyte side)
        {
            // The vANU here comes from MA7i keyed by segment, not from pA7M; missing data, or a
            // side other than 1, 2, 4 or 8, changes nothing.
            vANU data = (vANU)this.MA7i.Get(segment);
            if (data != null)
            {
                switch (side)
                {
                    case 2:
                        {
                            // Each list is walked before it is cleared; clearing it first would
                            // leave the listed nodes still holding segment.
                            this.b(data.uAN0, segment, 1);
                            data.uAN0.Clear();
                            this.b(data.PAN6, segment, 10);
                            data.PAN6.Clear();
                            return;
                        }
                    case 1:
                        {
                            this.b(data.dANF, segment, 2);
                            data.dANF.Clear();
                            this.b(data.PANT, segment, 20);
                            data.PANT.Clear();
                            return;
                        }
                    case 4:
                        {
                            this.b(data.AANE, segment, 8);
                            data.AANE.Clear();
                            this.b(data.RANe, segment, 80);
                            data.RANe.Clear();
                            return;
                        }
                    case 8:
                        {
                            this.b(data.XANv, segment, 4);
                            data.XANv.Clear();
                            this.b(data.fANB, segment, 40);
                            data.fANB.Clear();
                            return;
                        }
                }
            }
        }


        /// <summary>
        /// Gives part its own graph node and links it to each neighbour of segment's node whose
        /// segment overlaps part's w() to x() span. Example: a part from 10 to 20 links to a
        /// neighbour spanning 15 to 30, but not to one spanning 20 to 30, because the test is
        /// strict.
        /// </summary>
        private void c(aAgi segment, aAgi part)
        {
            double[] range = new double[2];
            double start = part.w();
            double end = part.x();
            rAp6 segmentNode = (rAp6)BA77.Get(segment);
            // partNode is entered in both wA7k and BA77, so lookups in either direction find part
            // like any other segment.
            rAp6 partNode = FA7v.tjbA();
            wA7k.Set(partNode, part);
            BA77.a(part, partNode);
            fqJR cursor = segmentNode.QApv();
            while (cursor.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = cursor.SjnK;
                rAp6 neighbor = edge.jAye(segmentNode);
                aAgi other = (aAgi)wA7k.Get(neighbor);
                if (other != null)
                {
                    // The compared coordinate follows segment.y(): rhp3 when it is false and LhpO
                    // when it is true, with eAgM taken as the low end and OAgN as the high end.
                    if (!segment.y())
                    {
                        range[0] = other.eAgM.rhp3;
                        range[1] = other.OAgN.rhp3;
                    }
                    else
                    {
                        range[0] = other.eAgM.LhpO;
                        range[1] = other.OAgN.LhpO;
                    }
                    if (range[0] < end && range[1] > start)
                    {
                        zaldaNia.Algorithms.Edge created = FA7v.fjbV(partNode, neighbor);
                        // The new edge runs from partNode to the neighbour and copies the original
                        // edge's rA7N value.
                        rA7N.Set(created, rA7N.Get(edge));
                    }
                }
                cursor.fj57();
            }
        }


        /// <summary>
        /// Builds the tAdM from PA7m and a list chosen by bA7p and UAko, then sets its spacing, its
        /// ratio, a true flag and the code 8. yAkl gets a fresh nqat, and yAkl.c() is called once
        /// the list is chosen.
        /// </summary>
        private tAdM PA7R()
        {
            this.yAkl = new nqat();
            tAdM result;
            // With bA7p zero, c() is not called and lA7B keeps whatever it held; otherwise lA7B
            // takes the first list that c() returns.
            if (this.bA7p != 0)
            {
                Phhn[] lists = this.c();
                this.lA7B = lists[0];
                Phhn other = lists[1];
                if (this.UAko)
                {
                    result = new tAdM(this.PA7m, new Phhn());
                }
                else
                {
                    result = new tAdM(this.PA7m, other);
                }
            }
            else
            {
                result = new tAdM(this.PA7m, new Phhn());
            }
            this.yAkl.c();
            int p;
            if (!this.fAkm)
            {
                p = 5;
            }
            else
            {
                p = this.WAkp;
            }
            int count = p;
            double num;
            // Example: with fAkm off the count is 5. With eA79 off and lA70 3, the spacing is 5 *
            // 2 * 3 = 30; with eA79 on and GA7F 4, it is 20. ak() is added when aj() is false.
            if (this.eA79)
            {
                num = count * this.GA7F;
            }
            else
            {
                num = count * 2 * this.lA70;
            }
            double spacing = num;
            if (!this.aj())
            {
                spacing += this.ak();
            }
            result.a(spacing);
            tAdM grid = result;
            double ratio;
            // lA70 serves both as the spacing factor above and as the ratio when eA79 is off.
            if (!this.eA79)
            {
                ratio = this.lA70;
            }
            else
            {
                ratio = 0.5;
            }
            grid.b(ratio);
            result.a(true);
            result.a((sbyte)8);
            return result;
        }

        /// <summary>
        /// Gives each edge's TAMn, from pA7d, an item set for its source end (true) and its target
        /// end (false). Then, for nodes that have a value under eqUe.wqU2, each attached edge end
        /// with no qualifying item takes the set from this.b(node).
        /// </summary>
        private void rA7G()
        {
            zaldaNia.Algorithms.Edge edge;
            ICollection<object> sourceItems, targetItems;
            IDataProvider marker;
            fqJR edges = this.PA7m.Cjbp();
            while (edges.vj5N())
            {
                edge = edges.SjnK;
                TAMn data = (TAMn)this.pA7d.Get(edge);
                // Each end's set comes from two oAxz.a calls, and the second call takes the first
                // result as input.
                sourceItems = oAxz.a((zaldaNia.Algorithms.Graph)this.PA7m, edge, true);
                sourceItems = oAxz.a(this.PA7m, edge, sourceItems, true);
                targetItems = oAxz.a((zaldaNia.Algorithms.Graph)this.PA7m, edge, false);
                targetItems = oAxz.a(this.PA7m, edge, targetItems, false);
                // When gAy7() holds, a null set is replaced by a new Lqf3(1) before the joint
                // oAxz.a call; other edges pass null sets to TAMn unchanged.
                if (edge.gAy7())
                {
                    if (sourceItems == null)
                    {
                        sourceItems = new Lqf3(1);
                    }
                    if (targetItems == null)
                    {
                        targetItems = new Lqf3(1);
                    }
                    oAxz.a(this.PA7m, edge, sourceItems, targetItems);
                }
                data.a(true, sourceItems);
                data.a(false, targetItems);
                edges.fj57();
            }
            marker = this.PA7m.ijb7(eqUe.wqU2);
            if (marker != null)
            {
                gqJh nodes = this.PA7m.Vjbm();
                while (nodes.vj5N())
                {
                    rAp6 node = nodes.qjnJ;
                    if (marker.Get(node) != null)
                    {
                        YA7V.yAcu info = this.b(node);
                        fqJR nodeEdges = node.QApv();
                        while (nodeEdges.vj5N())
                        {
                            edge = nodeEdges.SjnK;
                            TAMn data = (TAMn)pA7d.Get(edge);
                            bool atSource = edge.Source.Equals((object)node);
                            // Ends whose current set already has an item accepted by
                            // a(ICollection) are left alone; others take info.a() and are flagged
                            // through data.a(true, atSource).
                            if (!YA7V.a(data.c(atSource)))
                            {
                                data.a(atSource, (ICollection<object>)info.a());
                                data.a(true, atSource);
                            }
                            nodeEdges.fj57();
                        }
                    }
                    nodes.fj57();
                }
            }
        }
        /// <summary>
        /// Returns true at the first LllN whose XjIk is set or for which WjIM fails for any of
        /// North, East, South or West. It returns false for null, when mqf8.b reports true, or when
        /// no item matches.
        /// </summary>
        private static bool a(ICollection<object> items)
        {
            if (items == null)
            {
                return false;
            }
            if (mqf8.b<object>(items))
            {
                return false;
            }
            IIterator cursor = mqf8.c<object>(items);
            while (cursor.HasNext())
            {
                // Every element is cast to LllN, so an element of another type throws
                // InvalidCastException.
                LllN item = (LllN)cursor.Next();
                if (item.XjIk)
                {
                    return true;
                }
                if (!item.WjIM(lqzF.North))
                {
                    return true;
                }
                if (!item.WjIM(lqzF.East))
                {
                    return true;
                }
                if (!item.WjIM(lqzF.South))
                {
                    return true;
                }
                if (!item.WjIM(lqzF.West))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// rA7G runs first and fills every edge's TAMn end sets. Then b runs for both ends of each
        /// edge in lA7B, and a runs for both ends of each graph edge for which the r() provider's
        /// GetBool is false.
        /// </summary>
        private void gA7P()
        {
            this.rA7G();
            // This provider is used with no null check, so PA7m must supply one for r().
            IDataProvider marker = this.PA7m.ijb7(this.r());
            // lA7B is assigned in PA7R only when bA7p is nonzero.
            fqJR cursor = this.lA7B.thhs();
            while (cursor.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = cursor.SjnK;
                this.b(edge, true);
                this.b(edge, false);
                cursor.fj57();
            }
            fqJR edges = this.PA7m.Cjbp();
            while (edges.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = edges.SjnK;
                if (!marker.GetBool(edge))
                {
                    this.a(edge, true);
                    this.a(edge, false);
                }
                edges.fj57();
            }
        }
    }
}
