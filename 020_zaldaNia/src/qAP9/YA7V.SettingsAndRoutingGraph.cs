/*
 * Holds the settings of an orthogonal edge router and builds the graph it works on from the
 * results of a sweepline pass. b() runs the sweepline and turns each kept segment whose u()
 * differs from v() into a node of FA7v, recorded both ways in BA77 and wA7k. It then links
 * neighbouring segments and allocates the node and edge maps used later. Under a non-zero Scope, a
 * segment is kept only if a selected edge's port lands on it. The private a overloads join a node
 * to the segment nodes around it, pick a point on a segment next to a node, and map a path back to
 * its segments, reading the settings stored here (eA79, kA76, the orientation flags).
 */
using System;
using System.Collections;
using zaldaNia.Algorithms;
using zaldaNia.Layout;
using zaldaNia.Layout.Router;
using uhOT;

namespace qAP9
{
    internal partial class YA7V : nAvr
    {
        /// <summary>
        /// Scope is kept as a raw sbyte code in bA7p, and b() filters segments through c() whenever
        /// that code is not 0.
        /// </summary>
        public virtual zaldaNia.Layout.Router.Scope Scope
        {
            get
            {
                return (zaldaNia.Layout.Router.Scope)bA7p;
            }
            set
            {
                // Only codes 0, 1 and 4 are accepted, the same three that a() prints by name. Code
                // 2 or 3, for example, throws ArgumentException with the code in its message and
                // leaves bA7p unchanged.
                sbyte code = (sbyte)value;
                if ((code >= 0 && code <= 1) || code == 4)
                {
                    bA7p = (sbyte)value;
                }
                else
                {
                    throw new System.ArgumentException("Argument '" + ((sbyte)value).ToString() + "' not allowed.");
                }
            }
        }

        /// <summary>
        /// eA79 switches between grid-based and distance-based behaviour in the point choice, in
        /// the segment test of a(qqOh, ...) and in the report built by a().
        /// </summary>
        public virtual bool Fixedgridmode
        {
            get
            {
                return eA79;
            }
            set
            {
                eA79 = value;
            }
        }

        /// <summary>
        /// The origin is stored as a new fhpl built from the two ints converted to double.
        /// </summary>
        public virtual void SetGridOrigin(int x, int y)
        {
            LA7U = new fhpl((double)x, (double)y);
        }

        public virtual fhpl GridOrigin
        {
            get
            {
                return LA7U;
            }
        }

        public virtual int GridWidth
        {
            get
            {
                return GA7F;
            }
            set
            {
                // Values whose absolute value is below 2 are ignored without error, and negatives
                // are stored as positive. For example, -10 stores 10 in both GA7F and iA7T, while
                // 1 or -1 keeps the previous width. int.MinValue makes Math.Abs throw
                // OverflowException.
                if (System.Math.Abs(value) >= 2)
                {
                    GA7F = System.Math.Abs(value);
                    iA7T = GA7F;
                }
            }
        }

        public virtual int MinimumDistance
        {
            get
            {
                // Only half the distance is stored, so the getter doubles lA70 before passing it
                // to gqw7.a.
                return gqw7.a(lA70 * 2d);
            }
            set
            {
                // Values with absolute value below 4 are ignored. The half is stored in lA70 and
                // copied to kA76, the clearance used around segment ends. Setting 10 stores 5, so
                // the point choice keeps 5 units from each end, and a(qqOh, ...) outside grid mode
                // asks for q() of at least 6.
                if (System.Math.Abs(value) >= 4)
                {
                    lA70 = System.Math.Abs(0.5 * value);
                    kA76 = lA70;
                }
            }
        }

        /// <summary>
        /// Chooses a point on a segment next to a node. When segment.y() holds, x comes from the
        /// segment's rhp3 range and y from the node's geometry in PA7m; otherwise the roles of rhp3
        /// and LhpO are swapped. In grid mode the coordinate along the segment comes from the other
        /// a overloads or d(). Outside grid mode it is computed here from kA76, the Orientation
        /// flags and NAkv, and reference only decides which segment end is preferred.
        /// </summary>
        private fhpl a(rAp6 node, aAgi segment, fhpl reference)
        {
            double x = 0d;
            double y = 0d;
            if (segment.y())
            {
                if (eA79)
                {
                    // Orientation code 1 (OAkE): with NAkv, the node's own ajKU value drives the
                    // choice. Otherwise the end whose rhp3 is nearer to reference's is taken, and
                    // ties favour eAgM.
                    if (OAkE)
                    {
                        if (NAkv)
                        {
                            x = this.a(segment, PA7m.ajKU(node));
                        }
                        else if (System.Math.Abs(segment.eAgM.rhp3 - reference.rhp3) <= System.Math.Abs(segment.OAgN.rhp3 - reference.rhp3))
                        {
                            x = this.a(segment, true, true);
                        }
                        else
                        {
                            x = this.a(segment, true, false);
                        }
                    }
                    else if (kAkB || EAk6)
                    {
                        if (NAkv)
                        {
                            x = this.a(segment, PA7m.ajKU(node));
                        }
                        else
                        {
                            x = d(segment);
                        }
                    }
                    else
                    {
                        x = this.a(segment, true, true);
                    }
                }
                else
                {
                    if (OAkE)
                    {
                        if (NAkv)
                        {
                            // Keeps the node centre if a kA76 gap fits on both sides within the
                            // segment; otherwise it moves inward from the end that is too close.
                            // With ends 0 and 20 and kA76 of 5, centre 18 gives 15, centre 2 gives
                            // 5, and centre 10 stays 10.
                            double center = PA7m.ajKU(node);
                            double leftGap = center - kA76;
                            double rightGap = center + kA76;
                            if (leftGap >= segment.eAgM.rhp3 && rightGap <= segment.OAgN.rhp3)
                            {
                                x = center;
                            }
                            else if (leftGap >= segment.eAgM.rhp3)
                            {
                                x = segment.OAgN.rhp3 - kA76;
                            }
                            else
                            {
                                x = segment.eAgM.rhp3 + kA76;
                            }
                            // When the segment is shorter than twice kA76, the clamped value can
                            // fall outside it. Ends 0 and 4 with kA76 of 5 give 5, so segment.s()
                            // is used instead.
                            if (x < segment.eAgM.rhp3 || x > segment.OAgN.rhp3)
                            {
                                x = segment.s();
                            }
                        }
                        else if (System.Math.Abs(segment.eAgM.rhp3 - reference.rhp3) <= System.Math.Abs(segment.OAgN.rhp3 - reference.rhp3))
                        {
                            // Without NAkv, the end nearer to reference is taken and moved kA76
                            // inward, toward the other end.
                            x = segment.eAgM.rhp3 + kA76;
                        }
                        else
                        {
                            x = segment.OAgN.rhp3 - kA76;
                        }
                    }
                    else if (kAkB || EAk6)
                    {
                        // Orientation codes 2 and 3 use the same clamping, centred on the node
                        // when NAkv is set and on segment.s() otherwise.
                        double center = NAkv ? PA7m.ajKU(node) : segment.s();
                        double leftGap = center - kA76;
                        double rightGap = center + kA76;
                        if (leftGap >= segment.eAgM.rhp3 && rightGap <= segment.OAgN.rhp3)
                        {
                            x = center;
                        }
                        else if (leftGap >= segment.eAgM.rhp3)
                        {
                            x = segment.OAgN.rhp3 - kA76;
                        }
                        else
                        {
                            x = segment.eAgM.rhp3 + kA76;
                        }
                        if (x < segment.eAgM.rhp3 || x > segment.OAgN.rhp3)
                        {
                            x = segment.s();
                        }
                    }
                    else
                    {
                        // Any other orientation code clears all three flags in the Orientation
                        // setter, so the point sits kA76 in from eAgM.
                        x = segment.eAgM.rhp3 + kA76;
                    }
                }
                // The other coordinate comes from the node, not the segment. With bAkz it is
                // EjKF(node); otherwise it is rjaO(node) when the segment's eAgM.LhpO is less than
                // that value, and rjaO plus Cjap when it is not. With rjaO 100 and Cjap 40, a
                // segment at LhpO 80 gives 100 and one at 150 gives 140.
                if (bAkz)
                {
                    y = PA7m.EjKF(node);
                }
                else if (segment.eAgM.LhpO < PA7m.rjaO(node))
                {
                    y = PA7m.rjaO(node);
                }
                else
                {
                    y = PA7m.rjaO(node) + PA7m.Cjap(node);
                }
            }
            else
            {
                // The same choice is made along LhpO for the other kind of segment. In grid mode
                // with OAkE and NAkv, this branch calls d(segment), where the rhp3 branch passes
                // the node's ajKU value.
                if (eA79)
                {
                    if (OAkE)
                    {
                        if (NAkv)
                        {
                            y = d(segment);
                        }
                        else if (System.Math.Abs(segment.eAgM.LhpO - reference.LhpO) <= System.Math.Abs(segment.OAgN.LhpO - reference.LhpO))
                        {
                            y = this.a(segment, false, true);
                        }
                        else
                        {
                            y = this.a(segment, false, false);
                        }
                    }
                    else if (kAkB || EAk6)
                    {
                        if (NAkv)
                        {
                            y = this.a(segment, PA7m.EjKF(node));
                        }
                        else
                        {
                            y = d(segment);
                        }
                    }
                    else
                    {
                        y = this.a(segment, false, true);
                    }
                }
                else
                {
                    if (OAkE)
                    {
                        if (NAkv)
                        {
                            double center = PA7m.EjKF(node);
                            double lowerGap = center - kA76;
                            double upperGap = center + kA76;
                            if (lowerGap >= segment.eAgM.LhpO && upperGap <= segment.OAgN.LhpO)
                            {
                                y = center;
                            }
                            else if (lowerGap >= segment.eAgM.LhpO)
                            {
                                y = segment.OAgN.LhpO - kA76;
                            }
                            else
                            {
                                y = segment.eAgM.LhpO + kA76;
                            }
                            if (y < segment.eAgM.LhpO || y > segment.OAgN.LhpO)
                            {
                                y = segment.t();
                            }
                        }
                        else if (System.Math.Abs(segment.eAgM.LhpO - reference.LhpO) <= System.Math.Abs(segment.OAgN.LhpO - reference.LhpO))
                        {
                            y = segment.eAgM.LhpO + kA76;
                        }
                        else
                        {
                            y = segment.OAgN.LhpO - kA76;
                        }
                    }
                    else if (kAkB || EAk6)
                    {
                        double center = NAkv ? PA7m.EjKF(node) : segment.t();
                        double lowerGap = center - kA76;
                        double upperGap = center + kA76;
                        if (lowerGap >= segment.eAgM.LhpO && upperGap <= segment.OAgN.LhpO)
                        {
                            y = center;
                        }
                        else if (lowerGap >= segment.eAgM.LhpO)
                        {
                            y = segment.OAgN.LhpO - kA76;
                        }
                        else
                        {
                            y = segment.eAgM.LhpO + kA76;
                        }
                        if (y < segment.eAgM.LhpO || y > segment.OAgN.LhpO)
                        {
                            y = segment.t();
                        }
                    }
                    else
                    {
                        y = segment.eAgM.LhpO + kA76;
                    }
                }
                // The rhp3 coordinate is taken from the node's nja3 and rjam values, mirroring the
                // LhpO choice of the first branch.
                if (bAkz)
                {
                    x = PA7m.ajKU(node);
                }
                else if (segment.eAgM.rhp3 < PA7m.nja3(node))
                {
                    x = PA7m.nja3(node);
                }
                else
                {
                    x = PA7m.nja3(node) + PA7m.rjam(node);
                }
            }
            return new fhpl(x, y);
        }

        /// <summary>
        /// Passes every edge in edges to FA7v.kjbl, then, if node.EApx() is positive, every edge
        /// from node.QApv(). The given list is handled before the node's own edges.
        /// </summary>
        private void a(rAp6 node, Phhn edges)
        {
            fqJR cursor = edges.thhs();
            while (cursor.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = cursor.SjnK;
                FA7v.kjbl(edge);
                cursor.fj57();
            }
            if (node.EApx() > 0)
            {
                fqJR adjacent = node.QApv();
                while (adjacent.vj5N())
                {
                    zaldaNia.Algorithms.Edge edge = adjacent.SjnK;
                    FA7v.kjbl(edge);
                    adjacent.fj57();
                }
            }
        }

        /// <summary>
        /// Joins A_1 to the segment nodes that pA7M lists for A_0, over the four lists dANF, uAN0,
        /// XANv and AANE, and appends each new edge to A_2 without a constraint. pA7M is assigned
        /// in b(), so that has to have run first.
        /// </summary>
        private void a(rAp6 A_0, rAp6 A_1, Phhn A_2)
        {
            vANU sides = (vANU)pA7M.Get(A_0);
            this.a(sides.dANF, A_1, A_2, null);
            this.a(sides.uAN0, A_1, A_2, null);
            this.a(sides.XANv, A_1, A_2, null);
            this.a(sides.AANE, A_1, A_2, null);
        }

        /// <summary>
        /// Adds one FA7v edge from source to the node of each qualifying segment and appends it to
        /// edges. When a constraint is given, it is recorded in JAki under that edge. An empty list
        /// returns at once, and null entries are skipped.
        /// </summary>
        private void a(qqOh segments, rAp6 source, Phhn edges, LllN constraint)
        {
            if (segments.Count == 0)
            {
                return;
            }
            // In grid mode a segment qualifies when a(u(), v()) is positive. Otherwise it needs
            // q() of at least kA76 + 1, or TAgd set; with kA76 of 5, a q() of 5.5 is skipped
            // unless TAgd holds.
            if (eA79)
            {
                WVYw cursor = segments.Cursor();
                while (cursor.vj5N())
                {
                    aAgi segment = (aAgi)cursor.sj55;
                    if (segment != null && this.a(segment.u(), segment.v()) > 0)
                    {
                        // The target node is the one b() stored in BA77 when the segment was added
                        // to the graph.
                        rAp6 target = (rAp6)BA77.Get(segment);
                        zaldaNia.Algorithms.Edge edge = FA7v.fjbV(source, target);
                        edges.Add(edge);
                        if (constraint != null)
                        {
                            JAki.set_Item(edge, constraint);
                        }
                    }
                    cursor.fj57();
                }
            }
            else
            {
                double minimumLength = kA76 + 1d;
                WVYw cursor = segments.Cursor();
                while (cursor.vj5N())
                {
                    aAgi segment = (aAgi)cursor.sj55;
                    if (segment != null && (segment.q() >= minimumLength || segment.TAgd))
                    {
                        rAp6 target = (rAp6)BA77.Get(segment);
                        zaldaNia.Algorithms.Edge edge = FA7v.fjbV(source, target);
                        edges.Add(edge);
                        if (constraint != null)
                        {
                            JAki.set_Item(edge, constraint);
                        }
                    }
                    cursor.fj57();
                }
            }
        }

        /// <summary>
        /// Walks path from start, stepping across each edge with jAye from the current node and
        /// collecting the segment that wA7k stores for the node reached. start's own segment is not
        /// included. The walk stops at the first node with no segment and returns what was gathered
        /// so far; an empty path gives an empty list.
        /// </summary>
        private qqOh a(Phhn path, rAp6 start)
        {
            qqOh segments = new qqOh();
            rAp6 current = start;
            fqJR cursor = path.thhs();
            while (cursor.vj5N())
            {
                rAp6 next = cursor.SjnK.jAye(current);
                aAgi segment = (aAgi)wA7k.Get(next);
                if (segment == null)
                {
                    break;
                }
                segments.Add(segment);
                current = next;
                cursor.fj57();
            }
            return segments;
        }

        /// <summary>
        /// Splits the edges listed by PA7m.Cjbp() into two new lists using the boolean provider
        /// from PA7m.ijb7(r()). Index 0 holds the edges it marks true and index 1 the rest, so each
        /// edge lands in exactly one list.
        /// </summary>
        private Phhn[] c()
        {
            IDataProvider selection = PA7m.ijb7(r());
            Phhn[] groups = new Phhn[2];
            groups[0] = new Phhn();
            groups[1] = new Phhn();
            fqJR cursor = PA7m.Cjbp();
            while (cursor.vj5N())
            {
                if (selection.GetBool(cursor.SjnK))
                {
                    groups[0].Add(cursor.SjnK);
                }
                else
                {
                    groups[1].Add(cursor.SjnK);
                }
                cursor.fj57();
            }
            return groups;
        }

        /// <summary>
        /// Rebuilds the graph from scratch. The sweepline runs first, and its results are stored.
        /// Nodes are then created for the segments of aa() and for those of z(), the latter also
        /// linked to neighbours. Finally the counts and later maps are set up. The nqat fields
        /// NAkh, gAkA and sAkV are what a() reports as the sweepline, preparation and building
        /// times.
        /// </summary>
        private void b()
        {
            tAdM sweepline = PA7R();
            NAkh = new nqat();
            sweepline.TjNO();
            NAkh.c();

            qqOh allSegments = sweepline.z();
            qqOh segments = sweepline.aa();
            IDataProvider neighbours = sweepline.ad();
            // MA7i and pA7M are read by b(aAgi), a(aAgi) and a(rAp6, rAp6, Phhn), so they are
            // assigned before the segment loops below call the first two.
            MA7i = sweepline.ab();
            pA7M = sweepline.ac();
            if (qA7f)
            {
                Console.Out.Write(sweepline.ae());
            }
            gAkA = new nqat();
            // The previous graph, if any, gets its node map wA7k back through Djb6 before FA7v and
            // wA7k are replaced.
            if (wA7k != null && FA7v != null)
            {
                FA7v.Djb6(wA7k);
            }
            FA7v = new zaldaNia.Algorithms.Graph();
            wA7k = FA7v.IjbT();
            // BA77 maps segment to node and wA7k maps node to segment. Both are written together
            // for each node, so lookups work in either direction.
            BA77 = new rAgZ();
            gAkA.c();
            sAkV = new nqat();
            WVYw cursor = segments.Cursor();
            while (cursor.vj5N())
            {
                aAgi segment = (aAgi)cursor.sj55;
                // Under a non-zero Scope, a segment that fails c() becomes no node and is handed
                // to a(aAgi). Otherwise a segment becomes a node only when u() differs from v().
                if (bA7p != 0 && !c(segment))
                {
                    this.a(segment);
                }
                else if (segment.u() != segment.v())
                {
                    rAp6 node = FA7v.tjbA();
                    BA77.a(segment, node);
                    wA7k.Set(node, segment);
                }
                cursor.fj57();
            }
            WVYw outer = allSegments.Cursor();
            while (outer.vj5N())
            {
                aAgi segment = (aAgi)outer.sj55;
                // The same filter applies to the full list, and nodes made here are also linked to
                // their neighbours.
                if (bA7p != 0 && !c(segment))
                {
                    this.a(segment);
                }
                else if (segment.u() != segment.v())
                {
                    rAp6 node = FA7v.tjbA();
                    BA77.a(segment, node);
                    wA7k.Set(node, segment);
                    DqDb bounds = new DqDb(segment.eAgM.rhp3, segment.eAgM.LhpO, segment.OAgN.rhp3
                        - segment.eAgM.rhp3, segment.OAgN.LhpO - segment.eAgM.LhpO);
                    WVYw inner = ((qqOh)neighbours.Get(segment)).Cursor();
                    while (inner.vj5N())
                    {
                        aAgi other = (aAgi)inner.sj55;
                        if (other.u() != other.v())
                        {
                            DqDb otherBounds = new DqDb(other.eAgM.rhp3, other.eAgM.LhpO, other.OAgN.rhp3
                                - other.eAgM.rhp3, other.OAgN.LhpO - other.eAgM.LhpO);
                            // The check reads BA77 as it stands at this moment, so a neighbour
                            // gets an edge only if it already has a node, from the first loop or
                            // an earlier step of this one, and its DqDb rectangle passes vjxN
                            // against this segment's.
                            if ((rAp6)BA77.Get(other) != null && bounds.vjxN(otherBounds))
                            {
                                FA7v.fjbV(node, (rAp6)BA77.Get(other));
                            }
                        }
                        inner.fj57();
                    }
                }
                outer.fj57();
            }
            sAkV.c();
            // LA7S and jA74 are taken right after building and are printed by a() as the initial
            // node and edge counts.
            LA7S = FA7v.yAmf();
            jA74 = FA7v.vAmy();
            // The maps built on IjbT start at 0 or 0.0, and CAkS and rA7N are built on Cjb0 maps
            // starting at 0.0.
            bAkw = new uhOT.Yh1Y((CAMh)FA7v.IjbT(), 0);
            wAkf = FA7v.IjbT();
            mAkI = FA7v.IjbT();
            hAky = new uhOT.th1A((CAMh)FA7v.IjbT(), 0d);
            oAkZ = new uhOT.th1A((CAMh)FA7v.IjbT(), 0d);
            CAkS = new uhOT.th1A((CAMh)FA7v.Cjb0(), 0d);
            rA7N = new uhOT.th1A((CAMh)FA7v.Cjb0(), 0d);

            // VAk8 and rAkD are created only when ab() is true at this point.
            if (ab())
            {
                VAk8 = FA7v.IjbT();
                rAkD = new sAN7(FA7v);
            }
        }

        /// <summary>
        /// A segment for which z() is false is always kept; only one with z() set goes through
        /// b(aAgi).
        /// </summary>
        private bool c(aAgi A_0)
        {
            bool result = true;
            if (A_0.z())
            {
                result = b(A_0);
            }
            return result;
        }

        /// <summary>
        /// Checks the nodes MA7i lists for the segment: dANF, uAN0, PANT and PAN6 when y() holds,
        /// and XANv, AANE, fANB and RANe otherwise. Results are OR-ed, so every list is scanned
        /// even after a match, and the segment is kept if any node answers true.
        /// </summary>
        private bool b(aAgi A_0)
        {
            bool result = false;
            vANU sides = (vANU)MA7i.Get(A_0);
            if (A_0.y())
            {
                WVYw first = sides.dANF.Cursor();
                while (first.vj5N())
                {
                    result |= this.a((rAp6)first.sj55, A_0);
                    first.fj57();
                }
                WVYw second = sides.uAN0.Cursor();
                while (second.vj5N())
                {
                    result |= this.a((rAp6)second.sj55, A_0);
                    second.fj57();
                }
                WVYw third = sides.PANT.Cursor();
                while (third.vj5N())
                {
                    result |= this.a((rAp6)third.sj55, A_0);
                    third.fj57();
                }
                WVYw fourth = sides.PAN6.Cursor();
                while (fourth.vj5N())
                {
                    result |= this.a((rAp6)fourth.sj55, A_0);
                    fourth.fj57();
                }
            }
            else
            {
                WVYw first = sides.XANv.Cursor();
                while (first.vj5N())
                {
                    result |= this.a((rAp6)first.sj55, A_0);
                    first.fj57();
                }
                WVYw second = sides.AANE.Cursor();
                while (second.vj5N())
                {
                    result |= this.a((rAp6)second.sj55, A_0);
                    second.fj57();
                }
                WVYw third = sides.fANB.Cursor();
                while (third.vj5N())
                {
                    result |= this.a((rAp6)third.sj55, A_0);
                    third.fj57();
                }
                WVYw fourth = sides.RANe.Cursor();
                while (fourth.vj5N())
                {
                    result |= this.a((rAp6)fourth.sj55, A_0);
                    fourth.fj57();
                }
            }
            return result;
        }

        /// <summary>
        /// Tells whether node A_0 has a selected edge whose end lies on segment A_1 from the
        /// matching side, within the range from u() to v(). Outgoing edges use wjaN positions and
        /// QlhH constraints; incoming ones use ajbS positions and zllz constraints.
        /// </summary>
        private bool a(rAp6 A_0, aAgi A_1)
        {
            bool result = false;
            sbyte side;
            double low = A_1.u();
            double high = A_1.v();
            IDataProvider selection = PA7m.ijb7(r());
            if (A_1.y())
            {
                // Side codes are 1 or 2 for y() segments, found by comparing t() with the node's
                // EjKF value, and 8 or 4 otherwise, comparing s() with ajKU. For example, t() of
                // 50 and EjKF of 80 give side 1.
                side = A_1.t() < PA7m.EjKF(A_0) ? (sbyte)1 : (sbyte)2;
            }
            else
            {
                side = A_1.s() < PA7m.ajKU(A_0) ? (sbyte)8 : (sbyte)4;
            }

            fqJR outEdges = A_0.mApB(null);
            while (outEdges.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = outEdges.SjnK;
                if (selection.GetBool(edge))
                {
                    Jlly portConstraint = Jlly.QlhH(PA7m, edge);
                    if (portConstraint != null)
                    {
                        // A port constraint counts only if VjIt() holds and its BjIn() code equals
                        // side. The edge end's rhp3 (or LhpO) must then lie within low and high,
                        // ends included.
                        if ((portConstraint.VjIt()) &&
                            ((sbyte)portConstraint.BjIn() == side))
                        {
                            double position = A_1.y()
                                ? PA7m.wjaN(edge).rhp3
                                : PA7m.wjaN(edge).LhpO;
                            result |= low <= position && high >= position;
                        }
                    }
                    // Without a port constraint, the LllN that a(IEnumerable) picks from
                    // oAxz.b(..., false) is used, and only when its XjIk is set. side & 15 leaves
                    // the codes 1, 2, 4 and 8 unchanged.
                    if (portConstraint == null)
                    {
                        LllN candidate = this.a(oAxz.b((zaldaNia.Algorithms.Graph)PA7m, edge, false));
                        if (candidate != null)
                        {
                            if (candidate.XjIk)
                            {
                                if ((int)candidate.WjI7() == (side & 15))
                                {
                                    double position = A_1.y()
                                        ? PA7m.wjaN(edge).rhp3
                                        : PA7m.wjaN(edge).LhpO;
                                    result |= low <= position && high >= position;
                                }
                            }
                        }
                    }
                }
                outEdges.fj57();
            }
            fqJR inEdges = A_0.BApE(null);
            while (inEdges.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = inEdges.SjnK;
                if (selection.GetBool(edge))
                {
                    Jlly portConstraint = Jlly.zllz(PA7m, edge);
                    if (portConstraint != null)
                    {
                        if (portConstraint.VjIt())
                        {
                            if ((sbyte)portConstraint.BjIn() == side)
                            {
                                double position = A_1.y()
                                    ? PA7m.ajbS(edge).rhp3
                                    : PA7m.ajbS(edge).LhpO;
                                result |= low <= position && high >= position;
                            }
                        }
                    }
                    if (portConstraint == null)
                    {
                        // Incoming edges query oAxz.b with true instead of false, with the rest of
                        // the test matching the outgoing case.
                        LllN candidate = this.a(oAxz.b((zaldaNia.Algorithms.Graph)PA7m, edge, true));
                        if (candidate != null)
                        {
                            if (candidate.XjIk)
                            {
                                if (((int)candidate.WjI7() == (side & 15)))
                                {
                                    double position = A_1.y()
                                        ? PA7m.ajbS(edge).rhp3
                                        : PA7m.ajbS(edge).LhpO;
                                    result |= low <= position && high >= position;
                                }
                            }
                        }
                    }
                }
                inEdges.fj57();
            }
            return result;
        }

        /// <summary>
        /// Returns the first LllN whose XjIk is false, or the first one if all have XjIk set. Null
        /// input or an empty sequence gives null. For flags true, false, true, the second item is
        /// returned.
        /// </summary>
        private LllN a(System.Collections.IEnumerable A_0)
        {
            if (A_0 == null)
            {
                return null;
            }
            LllN result = null;
            IIterator cursor = mqf8.b(A_0);
            while (cursor.HasNext())
            {
                LllN candidate = (LllN)cursor.Next();
                if (result == null)
                {
                    result = candidate;
                }
                if (!candidate.XjIk)
                {
                    result = candidate;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Handles a segment that fails the Scope filter. Each of its four MA7i lists is passed to
        /// b(...) with a code: 2, 20, 1 and 10 for y() segments, and 4, 40, 8 and 80 otherwise.
        /// Then each hAg9 in XAgT gets b(false, segment) and each in OAg0 gets b(true, segment).
        /// The segment has to be an hAg9, or the cast throws InvalidCastException.
        /// </summary>
        private void a(aAgi A_0)
        {
            vANU sides = (vANU)MA7i.Get(A_0);
            if (A_0.y())
            {
                b(sides.dANF, A_0, (sbyte)2);
                b(sides.PANT, A_0, (sbyte)20);
                b(sides.uAN0, A_0, (sbyte)1);
                b(sides.PAN6, A_0, (sbyte)10);
            }
            else
            {
                b(sides.XANv, A_0, (sbyte)4);
                b(sides.fANB, A_0, (sbyte)40);
                b(sides.AANE, A_0, (sbyte)8);
                b(sides.RANe, A_0, (sbyte)80);
            }
            hAg9 segment = (hAg9)((object)A_0);
            WVYw before = segment.XAgT.Cursor();
            while (before.vj5N())
            {
                ((hAg9)before.sj55).b(false, segment);
                before.fj57();
            }
            WVYw after = segment.OAg0.Cursor();
            while (after.vj5N())
            {
                ((hAg9)after.sj55).b(true, segment);
                after.fj57();
            }
        }

        /// <summary>
        /// The value is stored inverted, so setting true clears SAkO.
        /// </summary>
        public virtual bool NeedsGridMode
        {
            get
            {
                return !SAkO;
            }
            set
            {
                SAkO = !value;
            }
        }

        public virtual int MinimumNodePortDistance
        {
            get
            {
                return pAk1;
            }
            set
            {
                // As with GridWidth, magnitudes below 2 are ignored and negatives become positive.
                if (System.Math.Abs(value) >= 2)
                {
                    this.pAk1 = System.Math.Abs(value);
                }
            }
        }

        public virtual bool UsesAligmentEdges
        {
            get
            {
                return qAkQ;
            }
            set
            {
                qAkQ = value;
            }
        }

        /// <summary>
        /// The value is clamped to the range 0 to 1, so 1.5 stores 1 and -0.2 stores 0.
        /// </summary>
        public virtual double EndSegmentLength
        {
            get
            {
                return JAkT;
            }
            set
            {
                if (value < 0)
                {
                    value = 0;
                }
                if (value > 1)
                {
                    value = 1;
                }
                JAkT = value;
            }
        }

        /// <summary>
        /// The raw code goes to oAk0 and sets the three flags read by the point choice. Codes 1, 2
        /// and 3 each set exactly one flag; any other code clears all of them.
        /// </summary>
        public virtual nAN2 Orientation
        {
            get
            {
                return (nAN2)oAk0;
            }
            set
            {
                oAk0 = (sbyte)value;
                EAk6 = ((nAN2)3 == value);
                kAkB = ((nAN2)2 == value);
                OAkE = ((nAN2)1 == value);
            }
        }

        public virtual bool Extendedportconstraints
        {
            get
            {
                return uAk3;
            }
            set
            {
                uAk3 = value;
            }
        }

        public virtual bool AutomaticCleanupModel
        {
            get
            {
                return fAkm;
            }
            set
            {
                fAkm = value;
            }
        }

        /// <summary>
        /// Stores the absolute value with no lower bound, so 0 is accepted and -3 stores 3.
        /// </summary>
        public virtual int AutomaticCleanupShadowLength
        {
            get
            {
                return WAkp;
            }
            set
            {
                WAkp = System.Math.Abs(value);
            }
        }

        /// <summary>
        /// Builds a multi-line report of the chosen settings, edge counts, graph sizes and timings.
        /// </summary>
        private string a()
        {
            string text = string.Empty;
            text = text + "\n===Orthogonal Edge Router===\n";
            text = text + "Chosen style is ";
            switch (bA7p)
            {
               case 0: text = text + "ROUTE_ALL_EDGES"; break;
               case 1: text = text + "ROUTE_SELECTED_EDGES"; break;
               case 4: text = text + "ROUTE_EDGES_AT_SELECTED_NODES"; break;
            }
            // In distance mode lA70 is printed, which is half the value given to MinimumDistance:
            // setting 10 prints 5.
            if (eA79)
            {
                text = text + "; Grid Width = " + GA7F.ToString() + "\n";
            }
            else
            {
                text = text + "; Minimum Distance = " + lA70.ToString() + "\n";
            }
            text = text + "Number of edges routed = " + tA7Z.ToString() + "\n";
            text = text + "Number of bad edges = " + LA7y.ToString() + "\n";
            // Timers not yet created print as empty text, since ?. yields null and string
            // concatenation treats null as empty.
            text = text + "Total routing time = " + nAkH?.ToString() + "\n";
            text = text + "Time for all edges = " + OAkR?.ToString() + "\n";
            text = text + "Number of Dijkstra runs = " + LA7w.ToString() + "\n";
            text = text + "Time for Dijkstra runs = " + xAkG?.ToString() + "\n";
            // The initial counts are the ones b() stored, while iA7Q and xA7z supply the final
            // counts.
            text = text + "RIG initially = " + LA7S.ToString();
            text = text + " nodes, " + jA74.ToString() + " edges\n";
            text = text + "RIG finally = " + iA7Q.ToString();
            text = text + " nodes, " + xA7z.ToString() + " edges\n";
            text = text + "Time for preparing the RIG = " + gAkA?.ToString() + "\n";
            text = text + "Time for building the RIG = " + sAkV?.ToString() + "\n";
            text = text + "Time for decorating the RIG = " + hAkq?.ToString() + "\n";
            text = text + "Time for instantiating the sweepline ";
            text = text + "= " + yAkl?.ToString() + "\n";
            text = text + "Time for running the sweepline = " + NAkh?.ToString() + "\n";
            text = text + "===Orthogonal Edge Router===\n";
            return text;
        }
    }
}
