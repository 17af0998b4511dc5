/*
 * Decides how much room each segment gets and turns the result into edge costs on a graph whose
 * nodes stand for cells. The placement routine a(qqOh, Double, Int32) takes a coordinate range
 * from a segment's list neighbours. It asks the collector which cells before and after the segment
 * cover that range, then widens the segment's u()/v() bounds by the shortfall. b(qqOh) and f()
 * write a penalty cost of 100 into rA7N for cells without room and may mark their nodes in BA7x;
 * e() clears marks whose cells now pass. The later helpers set per-group edge costs and copy a
 * cell's side lists and graph edges onto a copy.
 */
using System;
using zaldaNia.Algorithms;

namespace qAP9 {
    internal partial class YA7V : nAvr {

        /// <summary>
        /// Returns false after e(false) when the cells before and after the segment together cannot
        /// supply the shortfall width - q(). Otherwise it calls e(true), stores the covered range
        /// with c and d, and widens the bounds u() and v() by the shortfall.
        /// </summary>
        private Boolean a(qqOh segments, Double width, Int32 index) {
            Double low;
            Double high;
            Boolean startFree = false;
            Boolean endFree = false;
            hAg9 previous = null;
            hAg9 next = null;
            hAg9 current = (hAg9)segments.nqO0(index);
            // At the first segment there is no previous one. startFree then records whether the
            // coordinate PA7m gives for vA7E lies below the segment's t() or s(); EjKF is used for
            // y() segments and ajKU otherwise.
            if (index > 0) {
                previous = (hAg9)segments.nqO0(index - 1);
            } else if (current.y()) {
                startFree = PA7m.EjKF(vA7E) < current.t();
            } else {
                startFree = PA7m.ajKU(vA7E) < current.s();
            }
            // Same test at the last segment, against rA7e, stored in endFree.
            if (index < segments.Count - 1) {
                next = (hAg9)segments.nqO0(index + 1);
            } else if (current.y()) {
                endFree = PA7m.EjKF(rA7e) < current.t();
            } else {
                endFree = PA7m.ajKU(rA7e) < current.s();
            }
            // With neighbours on both sides, the range runs from the smaller start to the larger
            // end of the two. Both are measured on LhpO for a y() segment and on rhp3 otherwise.
            if (previous != null && next != null) {
                if (current.y()) {
                    low = Math.Min(previous.eAgM.LhpO, next.eAgM.LhpO);
                    high = Math.Max(previous.OAgN.LhpO, next.OAgN.LhpO);
                } else {
                    low = Math.Min(previous.eAgM.rhp3, next.eAgM.rhp3);
                    high = Math.Max(previous.OAgN.rhp3, next.OAgN.rhp3);
                }
            } else if (previous != null) {
                // Only a previous segment exists. If the end is free, the range starts at this
                // segment's own start and runs to the previous segment's larger coordinate;
                // otherwise it ends at this segment's own end and starts at the previous one's
                // smaller coordinate. The previous segment is read on rhp3 when it is y() and on
                // LhpO when not.
                if (endFree) {
                    low = current.y() ? current.eAgM.LhpO : current.eAgM.rhp3;
                    if (previous.y()) {
                        high = Math.Max(previous.eAgM.rhp3, previous.OAgN.rhp3);
                    } else {
                        high = Math.Max(previous.eAgM.LhpO, previous.OAgN.LhpO);
                    }
                } else {
                    high = current.y() ? current.OAgN.LhpO : current.OAgN.rhp3;
                    if (previous.y()) {
                        low = Math.Min(previous.eAgM.rhp3, previous.OAgN.rhp3);
                    } else {
                        low = Math.Min(previous.eAgM.LhpO, previous.OAgN.LhpO);
                    }
                }
            } else if (next != null) {
                // Mirror of the branch above for a first segment that has a following one, steered
                // by startFree.
                if (startFree) {
                    low = current.y() ? current.eAgM.LhpO : current.eAgM.rhp3;
                    if (next.y()) {
                        high = Math.Max(next.eAgM.rhp3, next.OAgN.rhp3);
                    } else {
                        high = Math.Max(next.eAgM.LhpO, next.OAgN.LhpO);
                    }
                } else {
                    high = current.y() ? current.OAgN.LhpO : current.OAgN.rhp3;
                    if (next.y()) {
                        low = Math.Min(next.eAgM.rhp3, next.OAgN.rhp3);
                    } else {
                        low = Math.Min(next.eAgM.LhpO, next.OAgN.LhpO);
                    }
                }
            } else if (current.y()) {
                low = current.eAgM.LhpO;
                high = current.OAgN.LhpO;
            } else {
                low = current.eAgM.rhp3;
                high = current.OAgN.rhp3;
            }
            // Shortfall to be taken from the cells on either side; for example, width 12 and q() 7
            // give 5.
            Double missing = width - current.q();
            // The collector widens range in place, so range is rebuilt from low and high before
            // the second call. After that call, range holds the after-side result, which is what
            // gets stored below.
            Double[] range = new Double[2] { low, high };
            qqOh before = new qqOh();
            // before is filled with every overlapping cell even when the call returns false. It is
            // still recorded on the segment in the short-supply branches below.
            Boolean beforeFits = this.a(current, true, range, before);
            Double beforeSpace = 0.0;
            // A side that does not cover the range contributes 0. Otherwise its usable space is
            // the smallest q() among the cells it found.
            if (beforeFits) {
                beforeSpace = this.c(before);
            }
            range[0] = low;
            range[1] = high;
            qqOh after = new qqOh();
            Boolean afterFits = this.a(current, false, range, after);
            Double afterSpace = 0.0;
            if (afterFits) {
                afterSpace = this.c(after);
            }
            // Example: missing 5 with beforeSpace 2 and afterSpace 2 sums to 4, so the segment is
            // marked as not placed.
            if (beforeSpace + afterSpace < missing) {
                current.e(false);
                return false;
            }
            current.e(true);
            // If the second collector call stopped at a bound check, these values are still low
            // and high.
            current.c(range[0]);
            current.d(range[1]);
            // The shortfall is always split so that the two widenings sum to missing. When both
            // sides are short, the side with less space gives all it has and the other side gives
            // the rest. For example, missing 10, beforeSpace 4 and afterSpace 8 lower u() by 4 and
            // raise v() by 6. Both cell lists are then recorded.
            if (beforeSpace < missing && afterSpace < missing) {
                if (beforeSpace < afterSpace) {
                    current.a(current.u() - beforeSpace);
                    current.b(current.v() + (missing - beforeSpace));
                } else {
                    current.a(current.u() - (missing - afterSpace));
                    current.b(current.v() + afterSpace);
                }
                current.a(before);
                current.b(after);
            } else if (beforeSpace < missing) {
                current.a(current.u() - beforeSpace);
                current.b(current.v() + (missing - beforeSpace));
                current.a(before);
                current.b(after);
            } else if (afterSpace < missing) {
                current.a(current.u() - (missing - afterSpace));
                current.b(current.v() + afterSpace);
                current.a(before);
                current.b(after);
            } else if (beforeSpace < afterSpace) {
                current.a(current.u() - missing);
                current.b(current.v());
                current.a(before);
            } else {
                current.a(current.u());
                current.b(current.v() + missing);
                current.b(after);
            }
            return true;
        }
        /// <summary>
        /// Collects into found the neighbours on one side (XAgT before, OAg0 after) whose [w(),
        /// x()] interval overlaps the open range, and tests whether they cover it. low and high
        /// start swapped as range[1], range[0] so the first overlapping neighbour replaces both.
        /// The method fails without touching range when the neighbours start after range[0] or end
        /// before range[1]. Otherwise range grows to their joint extent, and the result is whether
        /// their summed lengths reach it. Example: range [0,10] with neighbours [-2,4] and [4,12]
        /// gives range [-2,12] and covered 14 &gt;= 14, so true.
        /// </summary>
        private Boolean a(hAg9 segment, Boolean before, Double[] range, qqOh found) {
            qqOh neighbours;
            if (before) {
                neighbours = segment.XAgT;
            } else {
                neighbours = segment.OAg0;
            }
            Double covered = 0.0;
            Double low = range[1];
            Double high = range[0];
            WVYw cursor = neighbours.Cursor();
            while (cursor.vj5N()) {
                hAg9 neighbour = (hAg9)cursor.sj55;
                Double start = neighbour.w();
                Double end = neighbour.x();
                if (end > range[0] && start < range[1]) {
                    found.Add(neighbour);
                    if (start < low) {
                        low = start;
                    }
                    if (end > high) {
                        high = end;
                    }
                    covered += end - start;
                }
                cursor.fj57();
            }
            // With no overlapping neighbour, low stays at range[1], so any non-empty range fails
            // here.
            if (low > range[0]) {
                return false;
            }
            if (high < range[1]) {
                return false;
            }
            range[0] = low;
            range[1] = high;
            // Lengths are summed per neighbour, so neighbours that overlap each other count their
            // shared part twice.
            return !(covered < Math.Abs(high - low));
        }
        /// <summary>
        /// Smallest q() over the list, or 0.0 for an empty list. Starting at infinity lets the
        /// first value always win.
        /// </summary>
        private Double c(qqOh segments) {
            if (segments.kqOp()) {
                return 0.0;
            }
            Double smallest = Double.PositiveInfinity;
            WVYw cursor = segments.Cursor();
            while (cursor.vj5N()) {
                Double space = ((hAg9)cursor.sj55).q();
                if (space < smallest) {
                    smallest = space;
                }
                cursor.fj57();
            }
            return smallest;
        }
        /// <summary>
        /// Recursive variant that reports whether the neighbours on one side leave a gap. A
        /// neighbour with q() above space counts when it overlaps range. A smaller neighbour counts
        /// only if its own same-side neighbours leave a gap, checked recursively over its own
        /// interval with the budget reduced by its q(). low and high start as the segment's x() and
        /// w(), so with no counting neighbour the result is false whenever w() does not exceed x().
        /// </summary>
        private Boolean a(hAg9 segment, Boolean before, Double[] range, Double space) {
            qqOh neighbours;
            if (before) {
                neighbours = segment.XAgT;
            } else {
                neighbours = segment.OAg0;
            }
            Double covered = 0.0;
            Double low = segment.x();
            Double high = segment.w();
            WVYw cursor = neighbours.Cursor();
            while (cursor.vj5N()) {
                hAg9 neighbour = (hAg9)cursor.sj55;
                Double start = neighbour.w();
                Double end = neighbour.x();
                Boolean counts;
                if (neighbour.q() > space) {
                    counts = end > range[0] && start < range[1];
                } else {
                    Double[] neighbourRange = new Double[2] { start, end };
                    Double remaining = space - neighbour.q();
                    counts = this.a(neighbour, before, neighbourRange, remaining);
                }
                if (counts) {
                    if (start < low) {
                        low = start;
                    }
                    if (end > high) {
                        high = end;
                    }
                    covered += end - start;
                }
                cursor.fj57();
            }
            // True when the counted neighbours' total length is less than the span from their
            // lowest start to their highest end.
            return covered < high - low;
        }
        /// <summary>
        /// Checks every cell of a list for room and penalizes those without it. Each edge of a
        /// failing cell's node gets cost 100, and with uAku set the node is marked in BA7x. Returns
        /// false for an empty list or when any cell failed; null entries are skipped.
        /// </summary>
        private Boolean b(qqOh cells) {
            if (cells.kqOp()) {
                return false;
            }
            Boolean result = true;
            // With eA79 set, a cell fails when a(u(), v()) yields less than one.
            if (eA79) {
                WVYw cursor = cells.Cursor();
                while (cursor.vj5N()) {
                    aAgi cell = (aAgi)cursor.sj55;
                    if (cell != null) {
                        rAp6 node = (rAp6)BA77.Get(cell);
                        if (this.a(cell.u(), cell.v()) < 1) {
                            fqJR edges = node.QApv();
                            while (edges.vj5N()) {
                                rA7N.SetDouble(edges.SjnK, 100.0);
                                edges.fj57();
                            }
                            if (uAku) {
                                BA7x.SetBool(node, true);
                            }
                            result = false;
                        }
                    }
                    cursor.fj57();
                }
            } else {
                // Otherwise only cells narrower than 2*kA76 are examined. Those under kA76+1 fail
                // at once. The rest fail only if the placement routine cannot widen them to that
                // limit, and that routine changes their bounds when it succeeds. Example: kA76 3
                // gives limit 6; q() 3.5 fails directly, while q() 5 is widened by 1 if its
                // neighbours allow.
                Double limit = 2 * kA76;
                for (Int32 i = 0; i < cells.Count; i++) {
                    aAgi cell = (aAgi)cells.nqO0(i);
                    if (cell == null) {
                        continue;
                    }
                    rAp6 node = (rAp6)BA77.Get(cell);
                    if (cell.q() < limit) {
                        if (cell.q() < kA76 + 1 || !this.a(cells, limit, i)) {
                            fqJR edges = node.QApv();
                            while (edges.vj5N()) {
                                rA7N.SetDouble(edges.SjnK, 100.0);
                                edges.fj57();
                            }
                            if (uAku) {
                                BA7x.SetBool(node, true);
                            }
                            result = false;
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Resets costs through rA7N.a(1.0), then penalizes every edge touching a cell that lacks
        /// room. The source is checked first and the target only when the source passes, so at most
        /// one endpoint per edge is marked.
        /// </summary>
        private void f() {
            rA7N.a(1.0);
            if (eA79) {
                fqJR edges = FA7v.Cjbp();
                while (edges.vj5N()) {
                    Edge edge = edges.SjnK;
                    aAgi source = (aAgi)wA7k.Get(edge.Source);
                    aAgi target = (aAgi)wA7k.Get(edge.Target);
                    Int32 sourceCapacity = this.a(source.u(), source.v());
                    Int32 targetCapacity = this.a(target.u(), target.v());
                    if (sourceCapacity < 1) {
                        rA7N.SetDouble(edge, 100.0);
                        if (uAku) {
                            BA7x.SetBool(edge.Source, true);
                        }
                    } else if (targetCapacity < 1) {
                        rA7N.SetDouble(edge, 100.0);
                        if (uAku) {
                            BA7x.SetBool(edge.Target, true);
                        }
                    }
                    edges.fj57();
                }
            } else {
                // Here a cell lacks room when q() is below kA76+1 and TAgd is not set.
                Double limit = kA76 + 1.0;
                fqJR edges = FA7v.Cjbp();
                while (edges.vj5N()) {
                    Edge edge = edges.SjnK;
                    aAgi source = (aAgi)wA7k.Get(edge.Source);
                    aAgi target = (aAgi)wA7k.Get(edge.Target);
                    if (source.q() < limit && !source.TAgd) {
                        rA7N.SetDouble(edge, 100.0);
                        if (uAku) {
                            BA7x.SetBool(edge.Source, true);
                        }
                    } else if (target.q() < limit && !target.TAgd) {
                        rA7N.SetDouble(edge, 100.0);
                        if (uAku) {
                            BA7x.SetBool(edge.Target, true);
                        }
                    }
                    edges.fj57();
                }
            }
        }
        /// <summary>
        /// Undoes the penalty for marked nodes whose cells now pass: all their edges go back to
        /// cost 1.0 and the mark is cleared. It repeats the room test of f(), so a change there
        /// needs the same change here.
        /// </summary>
        private void e() {
            if (eA79) {
                gqJh nodes = FA7v.Vjbm();
                while (nodes.vj5N()) {
                    rAp6 node = nodes.qjnJ;
                    if (BA7x.GetBool(node)) {
                        aAgi cell = (aAgi)wA7k.Get(node);
                        if (this.a(cell.u(), cell.v()) >= 1) {
                            fqJR edges = node.QApv();
                            while (edges.vj5N()) {
                                Edge edge = edges.SjnK;
                                rA7N.SetDouble(edge, 1.0);
                                edges.fj57();
                            }
                            BA7x.SetBool(node, false);
                        }
                    }
                    nodes.fj57();
                }
            } else {
                Double limit = kA76 + 1.0;
                gqJh nodes = FA7v.Vjbm();
                while (nodes.vj5N()) {
                    rAp6 node = nodes.qjnJ;
                    if (BA7x.GetBool(node)) {
                        aAgi cell = (aAgi)wA7k.Get(node);
                        if (!(cell.q() < limit && !cell.TAgd)) {
                            fqJR edges = node.QApv();
                            while (edges.vj5N()) {
                                Edge edge = edges.SjnK;
                                rA7N.SetDouble(edge, 1.0);
                                edges.fj57();
                            }
                            BA7x.SetBool(node, false);
                        }
                    }
                    nodes.fj57();
                }
            }
        }
        /// <summary>
        /// Sets direction-dependent costs on a node's edges. Each edge is grouped by the cell at
        /// its end away from reference: y() cells by whether t() lies below the node's LhpO (groups
        /// 0 and 1), others by whether s() lies below its rhp3 (groups 2 and 3). In each group, the
        /// edge to the cell nearest the node gets baseCost and the rest get baseCost+extraCost. If
        /// d(node) holds, edges to TAgd cells are then set to 0.0 or 0.5, depending on which end of
        /// edgeOfNode the node is. Extra costs are added last.
        /// </summary>
        private void a(Phhn edgeList, rAp6 node, rAp6 reference, Edge edgeOfNode, Double baseCost, Double extraCost) {
            fhpl bounds = PA7m.JjK9(node);
            Phhn[] groups = new Phhn[4];
            Edge[] closest;
            Int32 index = 0;
            while (index < 4) {
                groups[index] = new Phhn();
                index++;
            }
            fqJR edges = edgeList.thhs();
            while (edges.vj5N()) {
                Edge edge = edges.SjnK;
                aAgi cell = (aAgi)wA7k.Get(edge.jAye(reference));
                if (cell.y()) {
                    if (cell.t() < bounds.LhpO) {
                        groups[0].Add(edge);
                    } else {
                        groups[1].Add(edge);
                    }
                } else {
                    if (cell.s() < bounds.rhp3) {
                        groups[2].Add(edge);
                    } else {
                        groups[3].Add(edge);
                    }
                }
                edges.fj57();
            }
            closest = new Edge[4];
            for (Int32 group = 0; group < 4; group++) {
                Double best = Double.PositiveInfinity;
                fqJR candidates = groups[group].thhs();
                while (candidates.vj5N()) {
                    Edge candidate = candidates.SjnK;
                    aAgi other = (aAgi)wA7k.Get(candidate.jAye(reference));
                    // A cell whose span contains the node's coordinate is taken at once and ends
                    // the search. Otherwise the nearer of its two ends is compared, and on a tie
                    // the earlier candidate stays.
                    if (other.y()) {
                        if (bounds.rhp3 >= other.eAgM.rhp3 && bounds.rhp3 <= other.OAgN.rhp3) {
                            closest[group] = candidate;
                            break;
                        }
                        Double toStart = Math.Abs(bounds.rhp3 - other.eAgM.rhp3);
                        Double toEnd = Math.Abs(bounds.rhp3 - other.OAgN.rhp3);
                        if (toStart < best) {
                            closest[group] = candidate;
                            best = toStart;
                        }
                        if (toEnd < best) {
                            closest[group] = candidate;
                            best = toEnd;
                        }
                    } else {
                        if (bounds.LhpO >= other.eAgM.LhpO && bounds.LhpO <= other.OAgN.LhpO) {
                            closest[group] = candidate;
                            break;
                        }
                        Double toStart = Math.Abs(bounds.LhpO - other.eAgM.LhpO);
                        Double toEnd = Math.Abs(bounds.LhpO - other.OAgN.LhpO);
                        if (toStart < best) {
                            closest[group] = candidate;
                            best = toStart;
                        }
                        if (toEnd < best) {
                            closest[group] = candidate;
                            best = toEnd;
                        }
                    }
                    candidates.fj57();
                }
                // An empty group leaves closest null and sets nothing.
                fqJR members = groups[group].thhs();
                while (members.vj5N()) {
                    Edge member = members.SjnK;
                    if (member == closest[group]) {
                        rA7N.SetDouble(member, baseCost);
                    } else {
                        rA7N.SetDouble(member, baseCost + extraCost);
                    }
                    members.fj57();
                }
            }
            // When edgeOfNode touches node at neither end, these edges keep their group cost.
            if (this.d(node)) {
                fqJR all = edgeList.thhs();
                while (all.vj5N()) {
                    Edge edge = all.SjnK;
                    if (((aAgi)wA7k.Get(edge.jAye(reference))).TAgd) {
                        if (edgeOfNode.Target == node) {
                            rA7N.SetDouble(edge, 0.0);
                        } else if (edgeOfNode.Source == node) {
                            rA7N.SetDouble(edge, 0.5);
                        }
                    }
                    all.fj57();
                }
            }
            // Must run last, because it adds to the costs just written.
            this.a(edgeList);
        }
        /// <summary>
        /// Gives every edge in the list the same cost, then adds the per-edge extras.
        /// </summary>
        private void a(Phhn edgeList, Double cost) {
            fqJR edges = edgeList.thhs();
            while (edges.vj5N()) {
                Edge edge = edges.SjnK;
                rA7N.SetDouble(edge, cost);
                edges.fj57();
            }
            this.a(edgeList);
        }
        /// <summary>
        /// Adds the value from each edge's LllN entry in JAki to its current cost; edges without an
        /// entry keep their cost. Running this twice on the same list adds the extra twice.
        /// </summary>
        private void a(Phhn edgeList) {
            fqJR edges = edgeList.thhs();
            while (edges.vj5N()) {
                Edge edge = edges.SjnK;
                LllN extra = (LllN)JAki[edge];
                if (extra != null) {
                    rA7N.SetDouble(edge, rA7N.GetDouble(edge) + extra.EjIW());
                }
                edges.fj57();
            }
        }
        /// <summary>
        /// Adds cell to one of eight lists on each node's pA7M entry, chosen by side. A side code
        /// outside 1, 2, 4, 8, 10, 20, 40 and 80 adds nothing.
        /// </summary>
        private void a(qqOh nodes, aAgi cell, sbyte side) {
            WVYw cursor = nodes.Cursor();
            while (cursor.vj5N()) {
                rAp6 node = (rAp6)cursor.sj55;
                vANU info = (vANU)pA7M.Get(node);
                if (side == 1) {
                    info.dANF.Add(cell);
                } else if (side == 2) {
                    info.uAN0.Add(cell);
                } else if (side == 4) {
                    info.AANE.Add(cell);
                } else if (side == 8) {
                    info.XANv.Add(cell);
                } else if (side == 10) {
                    info.PANT.Add(cell);
                } else if (side == 20) {
                    info.PAN6.Add(cell);
                } else if (side == 40) {
                    info.RANe.Add(cell);
                } else if (side == 80) {
                    info.fANB.Add(cell);
                }
                cursor.fj57();
            }
        }
        /// <summary>
        /// Gives copy the side lists of original for one side and registers copy with the nodes in
        /// them. Codes are paired 1 with 2, 4 with 8, 10 with 20 and 40 with 80. For example, side
        /// 1 hands over dANF and PANT and files copy on those nodes under 2 and 20. Nothing happens
        /// if original has no MA7i entry; for any other side value, copy gets an empty entry.
        /// </summary>
        private void b(aAgi original, aAgi copy, sbyte side) {
            vANU source = (vANU)MA7i.Get(original);
            if (source == null) {
                return;
            }
            vANU target = new vANU();
            if (side == 1) {
                target.dANF = source.dANF;
                target.PANT = source.PANT;
                this.a(source.dANF, copy, 2);
                this.a(source.PANT, copy, 20);
            } else if (side == 2) {
                target.uAN0 = source.uAN0;
                target.PAN6 = source.PAN6;
                this.a(source.uAN0, copy, 1);
                this.a(source.PAN6, copy, 10);
            } else if (side == 4) {
                target.AANE = source.AANE;
                target.RANe = source.RANe;
                this.a(source.AANE, copy, 8);
                this.a(source.RANe, copy, 80);
            } else if (side == 8) {
                target.XANv = source.XANv;
                target.fANB = source.fANB;
                this.a(source.XANv, copy, 4);
                this.a(source.fANB, copy, 40);
            }
            ((rAgZ)MA7i).a(copy, target);
        }
        /// <summary>
        /// Creates a graph node for copy and links it both ways through wA7k and BA77. It then
        /// repeats each edge of the original's node whose far cell is missing or whose [w(), x()]
        /// overlaps copy's [u(), v()], carrying over the rA7N value.
        /// </summary>
        private void b(aAgi original, aAgi copy) {
            rAp6 originalNode = (rAp6)BA77.Get(original);
            rAp6 copyNode = FA7v.tjbA();
            wA7k.Set(copyNode, copy);
            BA77.a(copy, copyNode);
            Double start = copy.u();
            Double end = copy.v();
            fqJR edges = originalNode.QApv();
            while (edges.vj5N()) {
                Edge edge = edges.SjnK;
                rAp6 opposite = edge.jAye(originalNode);
                aAgi oppositeCell = (aAgi)wA7k.Get(opposite);
                if (oppositeCell == null || (oppositeCell.w() < end && oppositeCell.x() > start)) {
                    Edge created = FA7v.fjbV(copyNode, opposite);
                    rA7N.Set(created, rA7N.Get(edge));
                }
                edges.fj57();
            }
        }
        /// <summary>
        /// Same hand-over as the side-coded overload, with the side taken from two flags: true/true
        /// is side 1, true/false is 2, false/true is 8 and false/false is 4.
        /// </summary>
        private void a(aAgi original, aAgi copy, Boolean first, Boolean second) {
            vANU source = (vANU)MA7i.Get(original);
            if (source == null) {
                return;
            }
            vANU target = new vANU();
            if (first) {
                if (second) {
                    target.dANF = source.dANF;
                    target.PANT = source.PANT;
                    this.a(source.dANF, copy, 2);
                    this.a(source.PANT, copy, 20);
                } else {
                    target.uAN0 = source.uAN0;
                    target.PAN6 = source.PAN6;
                    this.a(source.uAN0, copy, 1);
                    this.a(source.PAN6, copy, 10);
                }
            } else {
                if (second) {
                    target.XANv = source.XANv;
                    target.fANB = source.fANB;
                    this.a(source.XANv, copy, 4);
                    this.a(source.fANB, copy, 40);
                } else {
                    target.AANE = source.AANE;
                    target.RANe = source.RANe;
                    this.a(source.AANE, copy, 8);
                    this.a(source.RANe, copy, 80);
                }
            }
            ((rAgZ)MA7i).a(copy, target);
        }
    }
}
