/*
 * Splits a cell around an axis-aligned segment and keeps the pieces wired into neighbour lists,
 * side lists, owner entries and the graph. a(aAgi, fhpl, fhpl) sends y() cells to the vertical
 * splitter c and other cells to b. Each splitter clips four coordinate ranges around the padded
 * segment, keeps one side in the original cell, may create a new cell for the other, and cuts off
 * pieces beyond the segment's ends. The two part builders create graph nodes for those pieces,
 * copy overlapping edges, and hand over entries and side lists. f trims neighbouring cells the
 * same way, and c(rAp6) then prunes edges.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace qAP9
{
    internal partial class YA7V : nAvr
    {
        /// <summary>
        /// Hands both side-list pairs along one axis to newCell: the 1/10 and 2/20 lists for
        /// vertical, otherwise 4/40 and 8/80. newCell is registered on each listed node under the
        /// paired code. Does nothing when oldCell has no MA7i entry.
        /// </summary>
        private void a(aAgi oldCell, aAgi newCell, bool vertical)
        {
            vANU oldSides = (vANU) MA7i.Get(oldCell);
            if (oldSides == null)
                return;
            vANU newSides = new vANU();
            if (vertical)
            {
                newSides.dANF = oldSides.dANF;
                newSides.PANT = oldSides.PANT;
                this.a(oldSides.dANF, newCell, (sbyte) 2);
                this.a(oldSides.PANT, newCell, (sbyte) 20);
                newSides.uAN0 = oldSides.uAN0;
                newSides.PAN6 = oldSides.PAN6;
                this.a(oldSides.uAN0, newCell, (sbyte) 1);
                this.a(oldSides.PAN6, newCell, (sbyte) 10);
            }
            else
            {
                newSides.XANv = oldSides.XANv;
                newSides.fANB = oldSides.fANB;
                this.a(oldSides.XANv, newCell, (sbyte) 4);
                this.a(oldSides.fANB, newCell, (sbyte) 40);
                newSides.AANE = oldSides.AANE;
                newSides.RANe = oldSides.RANe;
                this.a(oldSides.AANE, newCell, (sbyte) 8);
                this.a(oldSides.RANe, newCell, (sbyte) 80);
            }
            ((rAgZ) MA7i).a(newCell, newSides);
        }

        /// <summary>
        /// When GjMK() holds, moves to newCell every entry of the old cell whose WAgW lies in
        /// [newCell.u(), newCell.v()). For each such entry, both lists of its owner (found through
        /// pA7d) are scanned. Any lANV pointing at oldCell is repointed to newCell, and the entry
        /// is moved from the old cell to the new one.
        /// </summary>
        private void a(aAgi oldCell, aAgi newCell)
        {
            hAg9 cell = (hAg9) oldCell;
            if (!cell.GjMK())
                return;
            WVYw cursor = cell.l().Cursor();
            while (cursor.vj5N())
            {
                hAg9.FAg5 entry = (hAg9.FAg5) cursor.sj55;
                if (entry.WAgW >= newCell.u() && entry.WAgW < newCell.v())
                {
                    TAMn owner = (TAMn) this.pA7d.Get(entry.AAgo);
                    qqOh list = owner.e(true);
                    if (list != null)
                    {
                        for (HhGx item = list.kqOD; item != null; item = list.QqO6(item))
                        {
                            TAMn.lANV info = (TAMn.lANV) item.AhGX;
                            // The object casts force a reference comparison, whatever == the cell
                            // type may define.
                            if ((object) oldCell == (object) info.kANq)
                            {
                                info.kANq = newCell;
                                cell.b(entry);
                                ((hAg9) newCell).a(entry);
                            }
                        }
                    }
                    list = owner.e(false);
                    if (list != null)
                    {
                        for (HhGx item = list.kqOD; item != null; item = list.QqO6(item))
                        {
                            TAMn.lANV info = (TAMn.lANV) item.AhGX;
                            if ((object) oldCell == (object) info.kANq)
                            {
                                info.kANq = newCell;
                                cell.b(entry);
                                ((hAg9) newCell).a(entry);
                            }
                        }
                    }
                }
                cursor.fj57();
            }
        }

        /// <summary>
        /// Same transfer restricted to entries whose TAgX equals side; the part builders call it
        /// with side codes 1, 2, 4 and 8.
        /// </summary>
        private void a(aAgi oldCell, aAgi newCell, sbyte side)
        {
            hAg9 cell = (hAg9) oldCell;
            if (!cell.GjMK())
                return;
            WVYw cursor = cell.l().Cursor();
            while (cursor.vj5N())
            {
                hAg9.FAg5 entry = (hAg9.FAg5) cursor.sj55;
                if (entry.TAgX == side && entry.WAgW >= newCell.u() && entry.WAgW < newCell.v())
                {
                    TAMn owner = (TAMn) this.pA7d.Get(entry.AAgo);
                    qqOh list = owner.e(true);
                    if (list != null)
                    {
                        for (HhGx item = list.kqOD; item != null; item = list.QqO6(item))
                        {
                            TAMn.lANV info = (TAMn.lANV) item.AhGX;
                            if ((object) oldCell == (object) info.kANq)
                            {
                                info.kANq = newCell;
                                cell.b(entry);
                                ((hAg9) newCell).a(entry);
                            }
                        }
                    }
                    list = owner.e(false);
                    if (list != null)
                    {
                        for (HhGx item = list.kqOD; item != null; item = list.QqO6(item))
                        {
                            TAMn.lANV info = (TAMn.lANV) item.AhGX;
                            if ((object) oldCell == (object) info.kANq)
                            {
                                info.kANq = newCell;
                                cell.b(entry);
                                ((hAg9) newCell).a(entry);
                            }
                        }
                    }
                }
                cursor.fj57();
            }
        }

        /// <summary>
        /// Clips the lower range range[0..1]. An empty or inverted range is collapsed onto range[0]
        /// and reported as true. With allowCollapse, a range that is too small also collapses:
        /// under eA79 when a(...) gives less than one, otherwise when it is shorter than 2*kA76.
        /// Example: kA76 2 and range [0, 3] give 3 &lt; 4, so range[1] becomes 0 and true is
        /// returned. False means the range stays as a usable piece.
        /// </summary>
        private bool b(double[] range, bool allowCollapse)
        {
            if (range[1] <= range[0])
            {
                range[1] = range[0];
                return true;
            }
            if (!allowCollapse)
                return false;
            bool collapse;
            if (this.eA79)
                collapse = this.a(range[0], range[1]) < 1;
            else
                collapse = range[1] - range[0] < 2.0 * this.kA76;
            if (collapse)
            {
                range[1] = range[0];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Counterpart for the upper range range[2..3], collapsing onto range[3].
        /// </summary>
        private bool a(double[] range, bool allowCollapse)
        {
            if (range[2] >= range[3])
            {
                range[2] = range[3];
                return true;
            }
            if (!allowCollapse)
                return false;
            bool collapse;
            if (this.eA79)
                collapse = this.a(range[2], range[3]) < 1;
            else
                collapse = range[3] - range[2] < 2.0 * this.kA76;
            if (collapse)
            {
                range[2] = range[3];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Links cell to each candidate whose [w(), x()] overlaps its own, on side for cell and on
        /// the opposite side for the candidate.
        /// </summary>
        private void b(hAg9 cell, qqOh candidates, bool side)
        {
            WVYw cursor = candidates.Cursor();
            while (cursor.vj5N())
            {
                hAg9 other = (hAg9) cursor.sj55;
                if (other.w() < cell.x() && other.x() > cell.w())
                {
                    cell.a(side, other);
                    other.a(!side, cell);
                }
                cursor.fj57();
            }
        }

        /// <summary>
        /// Trims the cells in SAg2 and IAgb by the amount this cell's u() and v() exceed g() and
        /// h(). shrinkEnd pulls back the end of each SAg2 cell, and shrinkStart pushes forward the
        /// start of each IAgb cell. Where a trimmed cell reaches beyond this cell's [i(), j()], the
        /// cut-off strip is kept there as new pieces, so only the strip's part within [i(), j()] is
        /// dropped. Finally the node's stale edges are pruned.
        /// </summary>
        private void f(aAgi cellItem)
        {
            hAg9 cell = (hAg9) cellItem;
            double shrinkEnd = cell.u() - cell.g();
            double shrinkStart = cell.h() - cell.v();
            qqOh neighbours = null;
            double[] xs = new double[4];
            double[] ys = new double[4];
            if (shrinkEnd > 0.0 && cell.SAg2 != null)
            {
                if (cellItem.y())
                {
                    WVYw cursor = cell.SAg2.Cursor();
                    while (cursor.vj5N())
                    {
                        hAg9 other = (hAg9) cursor.sj55;
                        // The after-neighbours are saved before c(false, null) and f(false) detach
                        // them, so the new pieces can be linked to them.
                        neighbours = new qqOh((IEnumerable<object>) other.OAg0);
                        other.c(false, (hAg9) null);
                        other.f(false);
                        // For a y() cell, the end moves back on rhp3. xs[1]..xs[2] is the removed
                        // strip, and ys[1], ys[2] are this cell's i() and j(), which the pieces
                        // skip. xs and ys are filled from the old end before OAgN is replaced.
                        fhpl newEnd = new fhpl(other.OAgN.rhp3 - shrinkEnd, other.OAgN.LhpO);
                        xs[0] = other.eAgM.rhp3;
                        xs[1] = newEnd.rhp3;
                        xs[2] = other.OAgN.rhp3;
                        xs[3] = other.OAgN.rhp3;
                        ys[0] = other.eAgM.LhpO;
                        ys[1] = cell.i();
                        ys[2] = cell.j();
                        ys[3] = other.OAgN.LhpO;
                        // Piece below i(): it sits after the trimmed cell and is linked both ways
                        // to the saved after-neighbours it overlaps.
                        if (other.w() < cell.i())
                        {
                            hAg9 part = (hAg9) this.b(other, xs, ys, true);
                            other.a(false, part);
                            part.a(true, other);
                            this.b(part, neighbours, false);
                        }
                        if (other.x() > cell.j())
                        {
                            hAg9 part = (hAg9) this.a(other, xs, ys, true);
                            other.a(false, part);
                            part.a(true, other);
                            this.b(part, neighbours, false);
                        }
                        // Applied only after both pieces have been built from the old coordinates.
                        other.OAgN = newEnd;
                        cursor.fj57();
                    }
                }
                else
                {
                    WVYw cursor = cell.SAg2.Cursor();
                    while (cursor.vj5N())
                    {
                        hAg9 other = (hAg9) cursor.sj55;
                        neighbours = new qqOh((IEnumerable<object>) other.OAg0);
                        other.c(false, (hAg9) null);
                        other.f(false);
                        // Same trimming for a cell of the other orientation, with the roles of
                        // rhp3 and LhpO swapped.
                        fhpl newEnd = new fhpl(other.OAgN.rhp3, other.OAgN.LhpO - shrinkEnd);
                        ys[0] = other.eAgM.LhpO;
                        ys[1] = newEnd.LhpO;
                        ys[2] = other.OAgN.LhpO;
                        ys[3] = other.OAgN.LhpO;
                        xs[0] = other.eAgM.rhp3;
                        xs[1] = cell.i();
                        xs[2] = cell.j();
                        xs[3] = other.OAgN.rhp3;
                        if (other.w() < cell.i())
                        {
                            hAg9 part = (hAg9) this.b(other, xs, ys, false);
                            other.a(false, part);
                            part.a(true, other);
                            this.b(part, neighbours, false);
                        }
                        if (other.x() > cell.j())
                        {
                            hAg9 part = (hAg9) this.a(other, xs, ys, false);
                            other.a(false, part);
                            part.a(true, other);
                            this.b(part, neighbours, false);
                        }
                        other.OAgN = newEnd;
                        cursor.fj57();
                    }
                }
            }
            // Start side: the saved before-neighbours are detached and the start moves forward by
            // shrinkStart. The pieces of the strip xs[1]..xs[2] (ys for the other orientation) sit
            // before the trimmed cell.
            if (shrinkStart > 0.0 && cell.IAgb != null)
            {
                if (cellItem.y())
                {
                    WVYw cursor = cell.IAgb.Cursor();
                    while (cursor.vj5N())
                    {
                        hAg9 other = (hAg9) cursor.sj55;
                        neighbours = new qqOh((IEnumerable<object>) other.XAgT);
                        other.c(true, (hAg9) null);
                        other.f(true);
                        fhpl newStart = new fhpl(other.eAgM.rhp3 + shrinkStart, other.eAgM.LhpO);
                        xs[0] = other.eAgM.rhp3;
                        xs[1] = other.eAgM.rhp3;
                        xs[2] = newStart.rhp3;
                        xs[3] = other.OAgN.rhp3;
                        ys[0] = other.eAgM.LhpO;
                        ys[1] = cell.i();
                        ys[2] = cell.j();
                        ys[3] = other.OAgN.LhpO;
                        if (other.w() < cell.i())
                        {
                            hAg9 part = (hAg9) this.b(other, xs, ys, true);
                            other.a(true, part);
                            part.a(false, other);
                            this.b(part, neighbours, true);
                        }
                        if (other.x() > cell.j())
                        {
                            hAg9 part = (hAg9) this.a(other, xs, ys, true);
                            other.a(true, part);
                            part.a(false, other);
                            this.b(part, neighbours, true);
                        }
                        other.eAgM = newStart;
                        cursor.fj57();
                    }
                }
                else
                {
                    WVYw cursor = cell.IAgb.Cursor();
                    while (cursor.vj5N())
                    {
                        hAg9 other = (hAg9) cursor.sj55;
                        neighbours = new qqOh((IEnumerable<object>) other.XAgT);
                        other.c(true, (hAg9) null);
                        other.f(true);
                        fhpl newStart = new fhpl(other.eAgM.rhp3, other.eAgM.LhpO + shrinkStart);
                        ys[0] = other.eAgM.LhpO;
                        ys[1] = other.eAgM.LhpO;
                        ys[2] = newStart.LhpO;
                        ys[3] = other.OAgN.LhpO;
                        xs[0] = other.eAgM.rhp3;
                        xs[1] = cell.i();
                        xs[2] = cell.j();
                        xs[3] = other.OAgN.rhp3;
                        if (other.w() < cell.i())
                        {
                            hAg9 part = (hAg9) this.b(other, xs, ys, false);
                            other.a(true, part);
                            part.a(false, other);
                            this.b(part, neighbours, true);
                        }
                        if (other.x() > cell.j())
                        {
                            hAg9 part = (hAg9) this.a(other, xs, ys, false);
                            other.a(true, part);
                            part.a(false, other);
                            this.b(part, neighbours, true);
                        }
                        other.eAgM = newStart;
                        cursor.fj57();
                    }
                }
            }
            this.c((rAp6) this.BA77.Get(cellItem));
        }

        /// <summary>
        /// Splits a cell around a vertical segment padded by d() on every side. ys[0..1] is the
        /// room below the segment and ys[2..3] the room above; these may collapse when small.
        /// xs[0..1] left and xs[2..3] right of the padded segment collapse only when empty. A
        /// usable left side becomes a new full-height cell hag9 while the original keeps the right;
        /// otherwise the original keeps whichever side remains. The rectangle xs[1]..xs[2] by
        /// ys[1]..ys[2] around the segment ends up in no cell.
        /// </summary>
        private void c(aAgi cellItem, fhpl start, fhpl end)
        {
            if (start.rhp3 != end.rhp3)
                throw new ArgumentException("Segment is not vertical.");
            double[] xs = new double[4];
            double[] ys = new double[4];
            double num1 = Math.Min(start.LhpO, end.LhpO);
            double num2 = Math.Max(start.LhpO, end.LhpO);
            // Example: a segment at rhp3 10 from LhpO 4 to 8, with d() 1, in a cell from (0,0) to
            // (20,20) gives xs 0, 9, 11, 20 and ys 0, 3, 9, 20 before clipping.
            double num3 = this.d();
            ys[0] = cellItem.eAgM.LhpO;
            ys[1] = num1 - num3;
            bool flag1 = this.b(ys, true);
            ys[2] = num2 + num3;
            ys[3] = cellItem.OAgN.LhpO;
            bool flag2 = this.a(ys, true);
            xs[0] = cellItem.eAgM.rhp3;
            xs[1] = start.rhp3 - num3;
            bool flag3 = this.b(xs, false);
            xs[2] = start.rhp3 + num3;
            xs[3] = cellItem.OAgN.rhp3;
            bool flag4 = this.a(xs, false);
            hAg9 hag9 = null;
            qqOh neighbours;
            // Both sides usable: the left strip moves into hag9 together with its entries, side
            // lists and graph edges. hag9 takes the cell's place on the before side, and the
            // original cell now starts at xs[2].
            if (!flag3 && !flag4)
            {
                hag9 = new hAg9(xs[0], ys[0], xs[1], ys[3], true);
                this.a(cellItem, hag9);
                this.a(cellItem, hag9, true);
                this.b(cellItem, hag9);
                hAg9 cell = (hAg9) cellItem;
                cell.c(true, hag9);
                hag9.a(true, cell.XAgT);
                fhpl newStart = new fhpl(xs[2], ys[0]);
                cellItem.eAgM = newStart;
                neighbours = null;
            }
            else if (!flag3)
            {
                hAg9 cell = (hAg9) cellItem;
                neighbours = new qqOh((IEnumerable<object>) cell.OAg0);
                cell.c(false, (hAg9) null);
                cell.f(false);
                fhpl newEnd = new fhpl(xs[1], ys[3]);
                cellItem.OAgN = newEnd;
            }
            else
            {
                // Right side only, and also the case where both sides are empty; xs[2] has then
                // been collapsed onto xs[3].
                hAg9 cell = (hAg9) cellItem;
                neighbours = new qqOh((IEnumerable<object>) cell.XAgT);
                cell.c(true, (hAg9) null);
                cell.f(true);
                fhpl newStart = new fhpl(xs[2], ys[0]);
                cellItem.eAgM = newStart;
            }
            // A false flag guarantees a non-empty range, so the part builder returns a piece here.
            // The piece below the segment spans xs[1]..xs[2]. It is linked between hag9 and the
            // cell, or next to the single kept cell and one way to the saved neighbours it
            // overlaps.
            if (!flag1)
            {
                hAg9 part = (hAg9) this.b(cellItem, xs, ys, true);
                if (!flag3 && !flag4)
                {
                    hag9.a(false, part);
                    part.a(true, hag9);
                    part.a(false, (hAg9) cellItem);
                    ((hAg9) cellItem).a(true, part);
                }
                else if (!flag3)
                {
                    ((hAg9) cellItem).a(false, part);
                    part.a(true, (hAg9) cellItem);
                    this.a(part, neighbours, false);
                }
                else
                {
                    ((hAg9) cellItem).a(true, part);
                    part.a(false, (hAg9) cellItem);
                    this.a(part, neighbours, true);
                }
            }
            // Same handling for the piece above the segment.
            if (!flag2)
            {
                hAg9 part = (hAg9) this.a(cellItem, xs, ys, true);
                if (!flag3 && !flag4)
                {
                    hag9.a(false, part);
                    part.a(true, hag9);
                    part.a(false, (hAg9) cellItem);
                    ((hAg9) cellItem).a(true, part);
                }
                else if (!flag3)
                {
                    ((hAg9) cellItem).a(false, part);
                    part.a(true, (hAg9) cellItem);
                    this.a(part, neighbours, false);
                }
                else
                {
                    ((hAg9) cellItem).a(true, part);
                    part.a(false, (hAg9) cellItem);
                    this.a(part, neighbours, true);
                }
            }
            this.c((rAp6) this.BA77.Get(cellItem));
        }

        /// <summary>
        /// One-way variant that adds overlapping candidates on cell's side only.
        /// </summary>
        private void a(hAg9 cell, qqOh candidates, bool side)
        {
            WVYw cursor = candidates.Cursor();
            while (cursor.vj5N())
            {
                hAg9 other = (hAg9) cursor.sj55;
                if (other.w() < cell.x() && other.x() > cell.w())
                    cell.a(side, other);
                cursor.fj57();
            }
        }

        /// <summary>
        /// Horizontal counterpart of the vertical splitter with the axes swapped. The padding is
        /// iA7T/2 under eA79 and kA76 otherwise. When both sides are usable, the new cell hag9
        /// takes the lower strip across the full width and the original starts at ys[2]. Otherwise
        /// the cell keeps the part below, ending at ys[1], or the part above, starting at ys[2].
        /// </summary>
        private void b(aAgi cellItem, fhpl start, fhpl end)
        {
            // Anything else throws, because the two ends differ in LhpO.
            if (start.LhpO == end.LhpO)
            {
                double[] xs = new double[4];
                double[] ys = new double[4];
                double num1 = Math.Min(start.rhp3, end.rhp3);
                double num2 = Math.Max(start.rhp3, end.rhp3);
                double num3 = !this.eA79 ? this.kA76 : this.iA7T / 2.0;
                xs[0] = cellItem.eAgM.rhp3;
                xs[1] = num1 - num3;
                bool flag1 = this.b(xs, true);
                xs[2] = num2 + num3;
                xs[3] = cellItem.OAgN.rhp3;
                bool flag2 = this.a(xs, true);
                ys[0] = cellItem.eAgM.LhpO;
                ys[1] = start.LhpO - num3;
                bool flag3 = this.b(ys, false);
                ys[2] = start.LhpO + num3;
                ys[3] = cellItem.OAgN.LhpO;
                bool flag4 = this.a(ys, false);
                hAg9 hag9 = null;
                qqOh neighbours;
                if (!flag3 && !flag4)
                {
                    hag9 = new hAg9(xs[0], ys[0], xs[3], ys[1], false);
                    this.a(cellItem, hag9);
                    this.a(cellItem, hag9, false);
                    this.b(cellItem, hag9);
                    hAg9 cell = (hAg9) cellItem;
                    cell.c(true, hag9);
                    hag9.a(true, cell.XAgT);
                    fhpl newStart = new fhpl(xs[0], ys[2]);
                    cellItem.eAgM = newStart;
                    neighbours = null;
                }
                else if (!flag3)
                {
                    hAg9 cell = (hAg9) cellItem;
                    neighbours = new qqOh((IEnumerable<object>) cell.OAg0);
                    cell.c(false, (hAg9) null);
                    cell.f(false);
                    fhpl newEnd = new fhpl(xs[3], ys[1]);
                    cellItem.OAgN = newEnd;
                }
                else
                {
                    hAg9 cell = (hAg9) cellItem;
                    neighbours = new qqOh((IEnumerable<object>) cell.XAgT);
                    cell.c(true, (hAg9) null);
                    cell.f(true);
                    fhpl newStart = new fhpl(xs[0], ys[2]);
                    cellItem.eAgM = newStart;
                }
                if (!flag1)
                {
                    hAg9 part = (hAg9) this.b(cellItem, xs, ys, false);
                    if (!flag3 && !flag4)
                    {
                        hag9.a(false, part);
                        part.a(true, hag9);
                        part.a(false, (hAg9) cellItem);
                        ((hAg9) cellItem).a(true, part);
                    }
                    else if (!flag3)
                    {
                        ((hAg9) cellItem).a(false, part);
                        part.a(true, (hAg9) cellItem);
                        this.a(part, neighbours, false);
                    }
                    else
                    {
                        ((hAg9) cellItem).a(true, part);
                        part.a(false, (hAg9) cellItem);
                        this.a(part, neighbours, true);
                    }
                }
                if (!flag2)
                {
                    hAg9 part = (hAg9) this.a(cellItem, xs, ys, false);
                    if (!flag3 && !flag4)
                    {
                        hag9.a(false, part);
                        part.a(true, hag9);
                        part.a(false, (hAg9) cellItem);
                        ((hAg9) cellItem).a(true, part);
                    }
                    else if (!flag3)
                    {
                        ((hAg9) cellItem).a(false, part);
                        part.a(true, (hAg9) cellItem);
                        this.a(part, neighbours, false);
                    }
                    else
                    {
                        ((hAg9) cellItem).a(true, part);
                        part.a(false, (hAg9) cellItem);
                        this.a(part, neighbours, true);
                    }
                }
                this.c((rAp6) this.BA77.Get(cellItem));
            }
            else
                throw new ArgumentException("Segment is not horizontal.");
        }

        /// <summary>
        /// Removes each edge of node whose far cell's rectangle fails the vjxN test against this
        /// cell's rectangle, built as start point plus width and height. Edges to nodes without a
        /// cell stay. Does nothing for a null node or one without a cell.
        /// </summary>
        internal virtual void c(rAp6 node)
        {
            if (node == null)
                return;
            aAgi cell = (aAgi) this.wA7k.Get(node);
            if (cell == null)
                return;
            DqDb bounds = new DqDb(cell.eAgM.rhp3, cell.eAgM.LhpO, cell.OAgN.rhp3 - cell.eAgM.rhp3, cell.OAgN.LhpO - cell.eAgM.LhpO);
            for (fqJR edges = node.QApv(); edges.vj5N(); edges.fj57())
            {
                rAp6 opposite = edges.SjnK.jAye(node);
                aAgi other = (aAgi) this.wA7k.Get(opposite);
                if (other != null && !bounds.vjxN(other.eAgM.rhp3, other.eAgM.LhpO, other.OAgN.rhp3 - other.eAgM.rhp3, other.OAgN.LhpO - other.eAgM.LhpO))
                    node.Graph.kjbl(edges.SjnK);
            }
        }

        /// <summary>
        /// Builds the piece before the cut. For vertical it lies below (x xs[1]..xs[2], y
        /// ys[0]..ys[1], side 1); otherwise it lies to the left (x xs[0]..xs[1], y ys[1]..ys[2],
        /// side 8). Returns null when that range is empty. Otherwise the piece takes over matching
        /// entries and gets its own graph node mapped both ways. It receives copies, with their
        /// rA7N values, of the source's edges whose far cell overlaps the range along the cut axis,
        /// and inherits the side lists for side.
        /// </summary>
        private aAgi b(aAgi source, double[] xs, double[] ys, bool vertical)
        {
            double[] range = new double[4];
            double[] span = new double[2];
            sbyte side;
            aAgi part = null;
            if (vertical)
            {
                range[0] = ys[0];
                range[1] = ys[1];
                side = 1;
            }
            else
            {
                range[0] = xs[0];
                range[1] = xs[1];
                side = 8;
            }
            // A range collapsed by b(double[], bool) has range[1] equal to range[0] and yields no
            // piece.
            if (!(range[1] > range[0]))
                return part;
            if (vertical)
                part = new hAg9(xs[1], ys[0], xs[2], ys[1], true);
            else
                part = new hAg9(xs[0], ys[1], xs[1], ys[2], false);
            this.a(source, part, side);
            rAp6 partNode = this.FA7v.tjbA();
            this.wA7k.Set(partNode, part);
            this.BA77.a(part, partNode);
            rAp6 sourceNode = (rAp6) this.BA77.Get(source);
            for (fqJR edges = sourceNode.QApv(); edges.vj5N(); edges.fj57())
            {
                Edge edge = edges.SjnK;
                rAp6 opposite = edge.jAye(sourceNode);
                aAgi other = (aAgi) this.wA7k.Get(opposite);
                if (other == null)
                    continue;
                if (vertical)
                {
                    span[0] = other.eAgM.LhpO;
                    span[1] = other.OAgN.LhpO;
                }
                else
                {
                    span[0] = other.eAgM.rhp3;
                    span[1] = other.OAgN.rhp3;
                }
                // Open overlap: a far cell that only touches the range at an end gets no edge.
                if (span[0] < range[1] && span[1] > range[0])
                {
                    Edge newEdge = this.FA7v.fjbV(partNode, opposite);
                    this.rA7N.Set(newEdge, this.rA7N.Get(edge));
                }
            }
            this.b(source, part, side);
            return part;
        }

        /// <summary>
        /// Piece after the cut, on range[2..3]: above for vertical (side 2) or to the right (side
        /// 4), otherwise built like the piece before.
        /// </summary>
        private aAgi a(aAgi source, double[] xs, double[] ys, bool vertical)
        {
            double[] range = new double[4];
            double[] span = new double[2];
            sbyte side;
            aAgi part = null;
            if (vertical)
            {
                range[2] = ys[2];
                range[3] = ys[3];
                side = 2;
            }
            else
            {
                range[2] = xs[2];
                range[3] = xs[3];
                side = 4;
            }
            rAp6 sourceNode = (rAp6) this.BA77.Get(source);
            if (!(range[2] < range[3]))
                return part;
            if (vertical)
                part = new hAg9(xs[1], ys[2], xs[2], ys[3], true);
            else
                part = new hAg9(xs[2], ys[1], xs[3], ys[2], false);
            this.a(source, part, side);
            rAp6 partNode = this.FA7v.tjbA();
            this.wA7k.Set(partNode, part);
            this.BA77.a(part, partNode);
            for (fqJR edges = sourceNode.QApv(); edges.vj5N(); edges.fj57())
            {
                Edge edge = edges.SjnK;
                rAp6 opposite = edge.jAye(sourceNode);
                aAgi other = (aAgi) this.wA7k.Get(opposite);
                if (other == null)
                    continue;
                if (vertical)
                {
                    span[0] = other.eAgM.LhpO;
                    span[1] = other.OAgN.LhpO;
                }
                else
                {
                    span[0] = other.eAgM.rhp3;
                    span[1] = other.OAgN.rhp3;
                }
                if (span[0] < range[3] && span[1] > range[2])
                {
                    Edge newEdge = this.FA7v.fjbV(partNode, opposite);
                    this.rA7N.Set(newEdge, this.rA7N.Get(edge));
                }
            }
            this.b(source, part, side);
            return part;
        }

        /// <summary>
        /// y() cells are cut by vertical segments and other cells by horizontal ones; each callee
        /// throws if the segment does not match.
        /// </summary>
        private void a(aAgi cellItem, fhpl start, fhpl end)
        {
            if (cellItem.y())
                this.c(cellItem, start, end);
            else
                this.b(cellItem, start, end);
        }

        /// <summary>
        /// Returns the list first, nearest, first. nearest is the graph neighbour of first's node
        /// whose t() (for a y() first cell) or s() lies closest to first's own value. Neighbours
        /// without a cell are skipped, and ties keep the earlier one. Throws when no such neighbour
        /// exists.
        /// </summary>
        private qqOh a(qqOh sightpatch)
        {
            aAgi first = (aAgi) sightpatch.HqOL;
            bool flag = first.y();
            aAgi nearest = null;
            double position;
            if (flag)
                position = first.t();
            else
                position = first.s();
            rAp6 node = (rAp6) this.BA77.Get(first);
            double bestDistance = double.MaxValue;
            for (gqJh neighbours = node.HApe(); neighbours.vj5N(); neighbours.fj57())
            {
                aAgi candidate = (aAgi) this.wA7k.Get(neighbours.qjnJ);
                if (candidate == null)
                    continue;
                double otherPosition;
                // The candidate is read on the axis chosen by first's y(), not its own.
                if (flag)
                    otherPosition = candidate.t();
                else
                    otherPosition = candidate.s();
                if (Math.Abs(position - otherPosition) < bestDistance)
                {
                    nearest = candidate;
                    bestDistance = Math.Abs(position - otherPosition);
                }
            }
            if (nearest != null)
                return new qqOh { first, nearest, first };
            else
                throw new InvalidOperationException("Sightpatch missing for special case treatment");
        }

        /// <summary>
        /// Forwards to the three-argument overload with the flag set to true.
        /// </summary>
        private void a(Edge edge, qqOh sightpatch)
        {
            this.a(edge, sightpatch, true);
        }
    }
}
