/*
 * Turns one graph edge into an ordered array of orthogonal segments over a grid of cells, answers
 * index queries about those segments, and derives the edge's points and lines from them. Segments
 * come either from given lines, which are cut at cell borders into per-cell parts, or from a
 * routed path, where one route is built per path step and the routes' parts are grouped into
 * segments whose ranges are then clamped around the end nodes. Range changes made through
 * SetSegmentRange are copied to every route whose start or end index equals that segment's index.
 * Once every segment reports XjIk, the source point, the bend points and the target point are
 * joined into the edge's points and lines.
 */
using System;
using System.Collections.Generic;
using qAP9;
using zaldaNia.Algorithms;
using Path = zaldaNia.Layout.Router.Polyline.Path;

namespace qAP9 {
public class ElbN {
    private readonly Edge edge;
    private readonly QlNU context;
    private readonly bool isFixed;
    /// <summary>
    /// Filled by a constructor: by BuildSegments, or directly in the second constructor's fallback
    /// branch, where BuildSegments does not run.
    /// </summary>
    private ql7P[] segments = null;
    /// <summary>
    /// Stays the shared empty array unless the path-based constructor replaces it with one route
    /// per path step.
    /// </summary>
    private readonly ulb3[] routes = NoRoutes;
    /// <summary>
    /// Maps each path step to its route; it is filled only by the path-based constructor through
    /// a(), and kYqD reads it.
    /// </summary>
    private readonly Bqwq routeByStep = new Bqwq();
    internal zaldaNia.Layout.Router.Polyline.Path blbW;
    /// <summary>
    /// One cell per junction between consecutive segments: the first cell of the later segment.
    /// FlbJ and ElbK hold the neighbouring part cells at the same junction, split by the part's
    /// CYV2 flag.
    /// </summary>
    internal wlMu[] LlbX = null;
    internal wlMu[] FlbJ;
    internal wlMu[] ElbK;
    internal System.Collections.Generic.IList<object> rlbC;
    private fhpl sourcePort;
    private fhpl targetPort;
    internal Lqf3 plbL;
    /// <summary>
    /// Only set and read through xYlq and JYll.
    /// </summary>
    private Lqf3 storedSegments;

    /// <summary>
    /// Builds fixed segments from given lines; the data list is kept as rlbC as it is.
    /// </summary>
    internal ElbN(Edge edge, AA4F[] lines, System.Collections.Generic.IList<object> data, QlNU context) {
        this.context = context;
        this.edge = edge;
        isFixed = true;
        rlbC = data;
        this.BuildFromLines(lines, context);
    }

    internal ElbN(Edge edge, QlNU context) {
        this.context = context;
        this.edge = edge;
        isFixed = true;
        LqyC graph = context.XjKM;
        // When bALm.c accepts the edge, lines are taken from bALm.a, which also receives the new
        // rlbC list, and are then built like the given lines of the first constructor.
        if (bALm.c(edge, graph)) {
            rlbC = new Lqf3();
            AA4F[] lines = bALm.a(edge, graph, rlbC);
            this.BuildFromLines(lines, context);
            return;
        }
        // Fallback: one ql7P per line that passes bALm.a and is longer than 1e-06, indexed by its
        // position among the kept lines, so the lines are not split by cells.
        System.Collections.Generic.IList<object> validLines = new Lqf3();
        ohmq cursor = graph.hja6(edge).ShpT();
        while (cursor.vj5N()) {
            AA4F line = cursor.xYv3;
            if (bALm.a(line) && line.bjxM() > 1e-06) {
                validLines.Add(line);
            }
            cursor.fj57();
        }
        segments = new ql7P[validLines.Count];
        for (int index = 0; index < validLines.Count; index++) {
            segments[index] = new ql7P(edge, index, (AA4F)validLines[index]);
        }
    }

    /// <summary>
    /// Path-based construction is not fixed. Routes must exist before parts can be collected, and
    /// segments must exist before the end and node-interior constraints can run, so this order is
    /// required.
    /// </summary>
    public ElbN(Edge edge, zaldaNia.Layout.Router.Polyline.Path path, QlNU context) {
        this.context = context;
        this.edge = edge;
        blbW = path;
        isFixed = false;
        aACe grid = pYqn();
        routes = a(path, grid, context.AjkV(edge), routeByStep);
        plbL = this.CollectSegmentParts(routes);
        this.BuildSegments(plbL);
        this.ConstrainEndSegments(segments);
        this.ConstrainToNodeInterior(segments);
    }

    /// <summary>
    /// For each non-empty line, walks it cell by cell. Each step finds the cell holding the line's
    /// start, cuts off the piece inside that cell, and records it as an sl2H part that shares the
    /// line's segment index. The leftover piece becomes the next line, and the walk stops when
    /// SplitAtCellBorder returns null as the remainder.
    /// </summary>
    private void BuildFromLines(AA4F[] lines, QlNU context) {
        plbL = new Lqf3();
        Plic cells = context.AjcI.ijcp;
        int segmentIndex = 0;
        for (int h = 0; h < lines.Length; h++) {
            wlMu cell = null;
            AA4F line = lines[h];
            // Zero-length lines are skipped before GetDirection, which would throw for them, and
            // they do not advance segmentIndex.
            if (line.bjxM() == 0) {
                continue;
            }
            hqSe direction = GetDirection(line);
            while (line != null) {
                bool first = cell == null;
                cell = FindNextCell(line, cells, cell, direction);
                AA4F[] parts = SplitAtCellBorder(line, cell, direction, first);
                double location;
                vliw range;
                // When bALm.b holds, the part's location is the start Y and its range spans the
                // piece's X values. Otherwise the location is X and the range spans Y.
                if (bALm.b(line)) {
                    location = line.mjxT.Y;
                    range = new vliw(parts[0].mjxT.X, parts[0].djx6.X);
                } else {
                    location = line.mjxT.X;
                    range = new vliw(parts[0].mjxT.Y, parts[0].djx6.Y);
                }
                // Pieces whose range has lj5o not above zero are dropped, except the first piece
                // of a line, so every kept line yields at least one part and therefore a segment.
                if (range.lj5o > 0 || first) {
                    sl2H part = new sl2H(edge, segmentIndex, direction, new vliw(location, location), range, range, cell);
                    part.NjDB = location;
                    plbL.Add(part);
                }
                line = parts[1];
            }
            segmentIndex++;
        }
        this.BuildSegments(plbL);
        // Each segment takes the location of its first part, and MYVe(true) is then called on it.
        for (int q = 0; q < SegmentCount(); q++) {
            sl2H firstPart = segments[q].oYRq(0);
            segments[q].NjDB = firstPart.NjDB;
            segments[q].MYVe(true);
        }
        blbW = new zaldaNia.Layout.Router.Polyline.Path(edge, plbL);
    }

    /// <summary>
    /// Collapses every segment's range to its single NjDB location, pushing it to the matching
    /// routes. A partner from LYVk receives the same range only when handled.Add(partner) returns
    /// true, and its DYhQ segment is set too. Each route is then told about this object through
    /// NYqB.
    /// </summary>
    internal virtual void tYqL() {
        oqwb handled = new oqwb();

        for (int g = 0; g < segments.Length; g++) {
            ql7P segment = segments[g];
            double location = segment.NjDB;
            vliw range = new vliw(location, location);
            this.SetSegmentRange(segment, range);
            Ul7q partner = segment.LYVk();
            if (partner != null) {
                if (handled.Add(partner)) {
                    partner.dYhZ(range);
                    this.SetSegmentRange(partner.DYhQ(), range);
                }
            }
        }

        for (int l = 0; l < routes.Length; l++) {
            routes[l].NYqB(this);
        }
    }

    internal virtual aACe pYqn() {
        return context.Hjkq().a(edge, context.AjcI.ijcp);
    }

    /// <summary>
    /// Finds the cell a line currently starts in. A probe point is placed 2e-06 from the start
    /// along the line: backwards when there is no current cell, forwards otherwise. For example, a
    /// line from (0,0) to (10,0) probes (-2e-06,0) first and (2e-06,0) afterwards. Lines of length
    /// 3e-06 or less probe their end point instead.
    /// </summary>
    private static wlMu FindNextCell(AA4F line, Plic cells, wlMu current, hqSe direction) {
        double x;
        double y;
        double length = GetLength(line);
        int step = current != null ? 1 : -1;
        if (length > 3e-06) {
            x = line.mjxT.X + step * ((line.djx6.X - line.mjxT.X) / length) * 1e-06 * 2d;
            y = line.mjxT.Y + step * ((line.djx6.Y - line.mjxT.Y) / length) * 1e-06 * 2d;
        } else {
            x = line.djx6.X;
            y = line.djx6.Y;
        }

        // A current cell that still contains the probe, with a 1e-06 margin on each side, is kept.
        if (current != null) {
            vAxE bounds = current.hj80();
            if (vAxE.fAxe(bounds.X - 1e-06, bounds.Y - 1e-06, bounds.Width + 2e-06, bounds.Height + 2e-06, x, y, true)) {
                return current;
            }
        }

        System.Collections.Generic.IList<object> candidates;
        if (current != null) {
            // Only neighbours of the current cell that contain the probe are candidates.
            // Neighbours whose relation to the current cell (vlMK.a) equals the line direction are
            // added with bqOR, all others with Add. The first entry of the resulting list is
            // returned.
            System.Collections.Generic.IList<object> neighbors = cells.tYqu(current);
            qqOh found = new qqOh();

            IIterator cursor = mqf8.c<object>(neighbors);

            while (cursor.HasNext()) {
                wlMu neighbor = (wlMu) cursor.Next();
                vAxE bounds = neighbor.hj80();
                if (vAxE.fAxe(bounds.X - 1e-06, bounds.Y - 1e-06, bounds.Width + 2e-06, bounds.Height + 2e-06, x, y, true)) {
                    if (direction.Equals(vlMK.a(current, neighbor))) {
                        found.bqOR(neighbor);
                    } else {
                        found.Add(neighbor);
                    }
                }
            }

            candidates = found;
        } else {
            // Without a current cell, the cells overlapping a 2e-06 square around the probe are
            // the candidates.
            vAxE probe = new vAxE(x - 1e-06, y - 1e-06, 2e-06, 2e-06);
            candidates = cells.kYqO(probe);
        }

        if (mqf8.b<object>(candidates)) {
            throw new System.InvalidOperationException("Did not find a next cell for the line segment");
        }

        return (wlMu) candidates[0];
    }

    /// <summary>
    /// Picks the length measure from the line kind: the absolute value of zjxd when bALm.b holds,
    /// of Wjxg when bALm.c holds, and bjxM otherwise.
    /// </summary>
    private static double GetLength(AA4F line) {
        if (bALm.b(line)) {
            return System.Math.Abs(line.zjxd());
        } else if (bALm.c(line)) {
            return System.Math.Abs(line.Wjxg());
        } else {
            return line.bjxM();
        }
    }

    /// <summary>
    /// Classifies a line by which coordinate grows, treating the other coordinate as equal within
    /// 1e-06. A line with no change along either axis matches no case and throws, as does a
    /// diagonal line.
    /// </summary>
    private static hqSe GetDirection(AA4F line) {
        fhpl start = line.mjxT;
        fhpl end = line.djx6;
        if (start.X < end.X && System.Math.Abs(start.Y - end.Y) < 1e-06) {
            return hqSe.Right;
        } else if (start.Y < end.Y && System.Math.Abs(start.X - end.X) < 1e-06) {
            return hqSe.nqSg;
        } else if (end.X < start.X && System.Math.Abs(start.Y - end.Y) < 1e-06) {
            return hqSe.Left;
        } else if (end.Y < start.Y && System.Math.Abs(start.X - end.X) < 1e-06) {
            return hqSe.cqSx;
        } else {
            throw new System.ArgumentException("Segment isn't orthogonal");
        }
    }

    /// <summary>
    /// Returns the part of the line inside the cell and the remainder. The start must lie in the
    /// cell, using the same probe rule as FindNextCell with first matching a null current cell. If
    /// the end also lies within the cell's extent along the direction, the remainder is null.
    /// Otherwise the line is cut at the cell side the direction leaves through, for example at
    /// rjse() for Right.
    /// </summary>
    private static AA4F[] SplitAtCellBorder(AA4F line, wlMu cell, hqSe direction, bool first) {
        vAxE bounds = cell.hj80();
        fhpl start = line.mjxT;
        fhpl end = line.djx6;
        double x;
        double y;
        double length = GetLength(line);
        int step = first ? -1 : 1;
        if (length > 3e-06) {
            x = start.X + step * ((end.X - start.X) / length) * 1e-06 * 2d;
            y = start.Y + step * ((end.Y - start.Y) / length) * 1e-06 * 2d;
        } else {
            x = end.X;
            y = end.Y;
        }

        double left = bounds.X;
        double width = bounds.Width;
        double top = bounds.Y;
        double height = bounds.Height;
        if (!vAxE.fAxe(left - 1e-06, top - 1e-06, width + 2e-06, height + 2e-06, x, y, true)) {
            throw new System.ArgumentException("LineSegment doesn't start in passed cell");
        }

        if (direction.Horizontal) {
            if (IsWithin(left, left + width, end.X)) {
                return new AA4F[] {line, null};
            }
        } else if (IsWithin(top, top + height, end.Y)) {
            return new AA4F[] {line, null};
        }

        fhpl split;
        if (hqSe.Right.Equals(direction)) {
            split = new fhpl(cell.rjse(), start.Y);
        } else if (hqSe.Left.Equals(direction)) {
            split = new fhpl(cell.Ajs6(), start.Y);
        } else if (hqSe.nqSg.Equals(direction)) {
            split = new fhpl(start.X, cell.sjsb());
        } else {
            split = new fhpl(start.X, cell.ojsB());
        }

        return new AA4F[] {new AA4F(start, split), new AA4F(split, end)};
    }

    /// <summary>
    /// Inclusive range test with 1e-06 slack at both ends: for min 0 and max 10, the value
    /// 10.0000005 counts as within.
    /// </summary>
    private static bool IsWithin(double min, double max, double value) {
        return value + 1e-06 >= min && value - 1e-06 <= max;
    }

    /// <summary>
    /// True for both line-based constructors, false for the path-based one.
    /// </summary>
    public virtual bool XjIk => isFixed;

    /// <summary>
    /// Uses the node of the first grid entry whose Bjk3 is not null. If there is none, nothing
    /// changes. Each non-fixed segment's range is clipped to that node's bounds shrunk by a margin
    /// of at least 5, along X when CYV2 holds and along Y otherwise.
    /// </summary>
    private void ConstrainToNodeInterior(ql7P[] segmentsToCheck) {
        WAXI endInfo = null;
        IIterator cursor = mqf8.c<object>(pYqn().b());
        while (cursor.HasNext()) {
            endInfo = ((iACM) cursor.Next()).Bjk3();
            if (endInfo != null) {
                break;
            }
        }

        if (endInfo == null) {
            return;
        }

        double margin = System.Math.Max(5d, context.AjcI.Ojky());
        rAp6 node = endInfo.a();
        vAxE bounds = context.XjKM.QjaU(node);
        double minX = bounds.X + margin;
        double maxX = bounds.X + bounds.Width - margin;
        double minY = bounds.Y + margin;
        double maxY = bounds.Y + bounds.Height - margin;
        for (int o = 0; o < segmentsToCheck.Length; o++) {
            ql7P segment = segmentsToCheck[o];
            if (segment.XjIk) {
                continue;
            }

            vliw range = segment.dYVT();
            double lower = range.fYlu();
            double upper = range.BYlO();
            bool changed = false;
            if (segment.CYV2) {
                // A side is clipped only when the range reaches across the limit. With bounds X
                // 100, width 50 and margin 5, the limits are 105 and 145, so [90,120] becomes
                // [105,120], while [80,100] stays unchanged because its upper end is below 105.
                if (range.fYlu() < minX + 1e-06 && range.BYlO() >= minX) {
                    lower = minX;
                    changed = true;
                }
                if (range.BYlO() > maxX - 1e-06 && range.fYlu() <= maxX) {
                    upper = maxX;
                    changed = true;
                }
            } else {
                if (range.fYlu() < minY + 1e-06 && range.BYlO() >= minY) {
                    lower = minY;
                    changed = true;
                }
                if (range.BYlO() > maxY - 1e-06 && range.fYlu() <= maxY) {
                    upper = maxY;
                    changed = true;
                }
            }

            if (changed) {
                // bYV0 is called directly here, so unlike SetSegmentRange this does not update the
                // routes' ranges.
                segment.bYV0(new vliw(lower, upper));
            }
        }
    }

    /// <summary>
    /// Constrains the second segment against the source node and the second-to-last segment against
    /// the target node, using the distances from Ljk0. With exactly two segments these are segment
    /// 1 and segment 0.
    /// </summary>
    private void ConstrainEndSegments(ql7P[] segmentsToCheck) {
        if (segmentsToCheck.Length > 1) {
            qAKz f = context.AjcI.Ljk0(edge);
            WAXI[] g = GetEndInfos();
            ql7P h = segmentsToCheck[1];
            this.ConstrainToNode(h, edge.Source, g[0], f.ljNy());
            ql7P i = segmentsToCheck[segmentsToCheck.Length - 2];
            this.ConstrainToNode(i, edge.Target, g[1], f.ajN4());
        }
    }

    /// <summary>
    /// When the node is the grid's end node, the range is clamped inside the node's side shortened
    /// by distance at both ends. Otherwise the range is kept out of a blocked band: the node's side
    /// widened by distance plus the node's insets.
    /// </summary>
    private void ConstrainToNode(ql7P segment, rAp6 node, WAXI endInfo, double distance) {
        vAxE bounds = context.XjKM.QjaU(node);
        Wlql insets = Wlql.xlqR(context.XjKM, node);
        bool u;
        if (endInfo != null) {
            u = node == endInfo.a();
        } else {
            u = false;
        }

        // Same clipping rule as ConstrainToNodeInterior, but applied through SetSegmentRange so
        // matching routes follow.
        if (u) {
            double m, n;
            if (segment.CYV2) {
                m = bounds.X;
                n = bounds.X + bounds.Width;
            } else {
                m = bounds.Y;
                n = bounds.Y + bounds.Height;
            }

            vliw allowed = new vliw(m + distance, n - distance);

            vliw range = segment.dYVT();
            double lower = range.fYlu();
            double upper = range.BYlO();
            bool changed = false;
            double allowedLower = allowed.fYlu();
            if (range.fYlu() < allowedLower + 1e-06 && range.BYlO() >= allowedLower) {
                lower = allowedLower;
                changed = true;
            }

            double allowedUpper = allowed.BYlO();
            if (range.BYlO() > allowedUpper - 1e-06 && range.fYlu() <= allowedUpper) {
                upper = allowedUpper;
                changed = true;
            }

            if (changed) {
                this.SetSegmentRange(segment, new vliw(lower, upper));
            }
            return;
        }

        vliw side;
        vliw blocked;
        if (segment.CYV2) {
            side = new vliw(bounds.X, bounds.X + bounds.Width);
            blocked = new vliw(side.fYlu() - distance - insets.plqu, side.BYlO() + distance + insets.ilqO);
        } else {
            side = new vliw(bounds.Y, bounds.Y + bounds.Height);
            blocked = new vliw(side.fYlu() - distance - insets.ilqY, side.BYlO() + distance + insets.Mlq3);
        }

        vliw current = segment.dYVT();
        // Nothing changes when blocked.vjxN(current, 1e-06) is false.
        if (!blocked.vjxN(current, 1e-06)) {
            return;
        }

        // A range starting before the node's side keeps its lower end and is cut at the blocked
        // band's lower end; any other range keeps its upper end and starts at the band's upper
        // end. With side [100,150], distance 10 and zero insets, the band is [90,160], so [80,120]
        // becomes [80,90] and [120,200] becomes [160,200].
        if (current.fYlu() < side.fYlu() + 1e-06) {
            double p = System.Math.Max(current.fYlu(), blocked.fYlu());
            this.SetSegmentRange(segment, new vliw(current.fYlu(), p));
            return;
        } else {
            double l = System.Math.Min(blocked.BYlO(), current.BYlO());
            this.SetSegmentRange(segment, new vliw(l, current.BYlO()));
            return;
        }
    }

    /// <summary>
    /// Routes are matched by segment index: a route whose KYqi equals it gets GYqE, and one whose
    /// LYq7 equals it gets tYqe, so both can apply to the same route.
    /// </summary>
    private void SetSegmentRange(ql7P segment, vliw range) {
        segment.bYV0(range);
        if (routes != null) {
            int f = segment.lYVM();
            for (int g = 0; g < routes.Length; g++) {
                ulb3 h = routes[g];
                if (h.KYqi() == f) {
                    h.GYqE(range);
                }
                if (h.LYq7() == f) {
                    h.tYqe(range);
                }
            }
        }
    }

    /// <summary>
    /// Reads the Bjk3 info of the first and last grid entries, either of which may be null. The
    /// grid list must not be empty.
    /// </summary>
    private WAXI[] GetEndInfos() {
        System.Collections.Generic.IList<object> h = pYqn().b();
        iACM f = (iACM) h[0];
        iACM g = (iACM) h[h.Count - 1];
        return new WAXI[] {f.Bjk3(), g.Bjk3()};
    }

    /// <summary>
    /// Walks the path from its last step to its first, so each route is built knowing the following
    /// step's range and direction. Each route copies the step's EleD into xlbi, is stored at the
    /// step's index, and is added to routeMap when one is given.
    /// </summary>
    internal static ulb3[] a(zaldaNia.Layout.Router.Polyline.Path path, object owner, FAwc provider, Bqwq routeMap) {
        if (path.bjxM() == 0) {
            return NoRoutes;
        }

        ulb3[] result = new ulb3[path.bjxM()];
        JleK next = null;
        QlMh nextRange = null;
        int i = path.bjxM() - 1;
        while (i >= 0) {
            JleK step = path.nYlK(i);
            wlMu cell = step.HYAt;
            QlMh range = step.PYA8();
            ulb3 route;
            // A first step without its own range gets a route with only the following range and
            // the following direction.
            if (i == 0 && range == null) {
                route = new ulb3(owner, cell, null, nextRange, null, next != null ? next.VYAw() : null, 0);
            } else if (next == null) {
                // For the last step, the first port the provider reports replaces the range with a
                // single coordinate: the port's Y, or its X when the step direction is Vertical.
                // NjDB still comes from the original range, and the flag is !vertical.
                if (provider != null) {
                    System.Collections.Generic.IList<object> ports = provider.b(provider.a(path, false));
                    if (!mqf8.b<object>(ports)) {
                        bool vertical = step.VYAw().Vertical;
                        LllN port = (LllN) ports[0];
                        fhpl location = provider.a(port, false);
                        double y = location.Y;
                        if (vertical) {
                            y = location.X;
                        }
                        double x = range.NjDB;
                        range = new QlMh(y, y, x, !vertical);
                    }
                }

                route = new ulb3(owner, cell, range, null, step.VYAw(), null, 0);
            } else {
                QlMh followingRange = nextRange;
                hqSe direction = step.VYAw();
                hqSe nextDirection = next.VYAw();
                // When both steps share the same direction instance and the ranges pass vjxN with
                // tolerance 0, the range becomes tlMR of the following range and the step's own
                // range.
                if (ReferenceEquals(direction, nextDirection)) {
                    if (range.vjxN(followingRange, 0)) {
                        range = QlMh.tlMR(nextRange, step.PYA8());
                    }
                }

                route = new ulb3(owner, cell, range, followingRange, direction, nextDirection, 0);
            }

            route.xlbi = step.EleD;
            result[i] = route;
            if (routeMap != null) {
                routeMap.set_Item(step, route);
            }

            // The possibly changed range is what the previous step sees as its following range.
            nextRange = range;
            next = step;
            i--;
        }

        return result;
    }

    /// <summary>
    /// Chains route indices: each route receives the running index through RYqM, and the index then
    /// becomes that route's LYq7, so a route starts where the previous one ended. Parts are
    /// appended in route order and stamped with their route's xlbi.
    /// </summary>
    private Lqf3 CollectSegmentParts(ulb3[] routeList) {
        int f = 0;
        Lqf3 g = new Lqf3();
        for (int h = 0; h < routeList.Length; h++) {
            ulb3 i = routeList[h];
            i.RYqM(f);
            f = i.LYq7();
            sl2H[] j = i.OYqt();
            for (int k = 0; k < j.Length; k++) {
                sl2H l = j[k];
                g.Add(l);
                l.wl2V = i.xlbi;
            }
        }

        return g;
    }

    /// <summary>
    /// Groups consecutive parts with equal lYVM into segments. The segment count comes from the
    /// last part's index plus one, while segments are numbered by a running counter that rises on
    /// each index change, so parts must be ordered by index. An empty part list gives no segments
    /// and leaves LlbX, FlbJ and ElbK unchanged.
    /// </summary>
    private void BuildSegments(Lqf3 parts) {
        if (parts.rr()) {
            segments = new ql7P[0];
            return;
        }

        ql7P[] f = new ql7P[((sl2H) parts.get_Item(parts.get_Count() - 1)).lYVM() + 1];
        LlbX = new wlMu[f.Length - 1];
        FlbJ = new wlMu[f.Length - 1];
        ElbK = new wlMu[f.Length - 1];
        hqSe g = null;
        int h = -1;
        sl2H i = null;
        vliw j = null;
        vliw k = null;
        Lqf3 l = new Lqf3();
        for (int m = 0; m < parts.get_Count(); m++) {
            sl2H n = (sl2H) parts.get_Item(m);
            // A new index closes the previous group. Its segment is built from the group's first
            // part (direction and dYVT), the merged jYVm and tYVU ranges, and the collected parts.
            if (h != n.lYVM()) {
                if (i != null) {
                    hqSe o = n.WjI7();
                    ql7P p = new ql7P(edge, h, i.WjI7(), i.dYVT(), j, k, l);
                    l = new Lqf3();
                    f[h] = p;
                    // When the direction before this segment equals HqSk of the direction after
                    // it, the segment gets Negative if the earlier direction is nqSg or Right, and
                    // Positive otherwise. The last segment is built below and never gets this
                    // mark.
                    if (g != null && o.HqSk == g) {
                        if (hqSe.nqSg == g || hqSe.Right == g) {
                            p.AYVB(rli6.Negative);
                        } else {
                            p.AYVB(rli6.Positive);
                        }
                    }

                    g = i.WjI7();
                }

                i = n;
                k = n.tYVU();
                j = n.jYVm();
                h++;
            } else {
                // Within a group, jYVm ranges are merged with xliy and null ones are ignored. tYVU
                // ranges are always merged.
                if (n.jYVm() == null) {
                    j = j;
                } else if (j == null) {
                    j = n.jYVm();
                } else {
                    j = vliw.xliy(j, n.jYVm());
                }

                k = vliw.xliy(k, n.tYVU());
            }

            l.Add(n);
        }

        if (i != null) {
            f[f.Length - 1] = new ql7P(edge, f.Length - 1, i.WjI7(), i.dYVT(), j, k, l);
        }

        // For each junction q, the slot chosen by a part's CYV2 flag first takes the cell of
        // segment q's second-to-last part, then the cell of segment q+1's second part, which
        // overwrites the first when both use the same slot.
        for (int q = 0; q < f.Length - 1; q++) {
            ql7P r = f[q];
            ql7P s = f[q + 1];
            wlMu t = s.oYRq(0).HYAt;
            LlbX[q] = t;
            if (r.EYRV() > 1) {
                sl2H u = r.oYRq(r.EYRV() - 2);
                if (u.CYV2) {
                    ElbK[q] = u.HYAt;
                } else {
                    FlbJ[q] = u.HYAt;
                }
            }

            if (s.EYRV() > 1) {
                sl2H v = s.oYRq(1);
                if (v.CYV2) {
                    ElbK[q] = v.HYAt;
                } else {
                    FlbJ[q] = v.HYAt;
                }
            }
        }

        segments = f;
    }

    public virtual Edge SjnK => edge;

    [System.Runtime.CompilerServices.SpecialName]
    public virtual ulb3[] SYqa() {
        return routes;
    }

    /// <summary>
    /// Lookup by path step; only the path-based constructor fills this map.
    /// </summary>
    public virtual ulb3 kYqD(JleK f) {
        return (ulb3) routeByStep.get_Item(f);
    }

    /// <summary>
    /// Returns null for an index past the end.
    /// </summary>
    public virtual ql7P VYq8(int f) {
        if (f >= segments.Length) {
            return null;
        } else {
            return segments[f];
        }
    }

    /// <summary>
    /// Returns the previous segment, or null for the first one.
    /// </summary>
    public virtual ql7P nYqI(ql7P f) {
        if (f.lYVM() <= 0) {
            return null;
        } else {
            return VYq8(f.lYVM() - 1);
        }
    }

    /// <summary>
    /// Returns the next segment, or null after the last one.
    /// </summary>
    public virtual ql7P fYqf(ql7P f) {
        return VYq8(f.lYVM() + 1);
    }

    public virtual int SegmentCount() {
        return segments.Length;
    }

    /// <summary>
    /// The concatenated direction strings of all segments in order.
    /// </summary>
    public override string ToString() {
        System.Text.StringBuilder f = new System.Text.StringBuilder();
        for (int g = 0; g < segments.Length; g++) {
            f.Append(segments[g].WjI7().ToString());
        }

        return f.ToString();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual fhpl NYqZ() {
        return sourcePort;
    }

    /// <summary>
    /// Marks the first segment and pins it to the port. A non-fixed segment takes the port's rhp3
    /// when CYV2 holds and LhpO otherwise. A fixed segment must already match that coordinate
    /// within 1e-06, or an ArgumentException is thrown. At least one segment is required.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public virtual void IYqy(fhpl f) {
        sourcePort = f;
        ql7P g = segments[0];
        g.DYRP(true);
        if (!g.XjIk) {
            ql7P p = g;
            double q;
            if (g.CYV2) {
                q = f.rhp3;
            } else {
                q = f.LhpO;
            }

            p.NjDB = q;
        } else if (g.CYV2) {
            if (System.Math.Abs(g.NjDB - f.rhp3) > 1e-06) {
                throw new System.ArgumentException("Port location (" + f.X + ", " + f.Y + ") contradict the fixed location " + g.NjDB + " of the first segment");
            }
        } else if (System.Math.Abs(g.NjDB - f.LhpO) > 1e-06) {
            throw new System.ArgumentException("Port location (" + f.X + ", " + f.Y + ") contradict the fixed location " + g.NjDB + " of the first segment");
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual fhpl mYq4() {
        return targetPort;
    }

    /// <summary>
    /// Same rule as IYqy, applied to the last segment with the target port.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public virtual void uYqQ(fhpl f) {
        targetPort = f;
        ql7P g = segments[SegmentCount() - 1];
        g.DYRP(true);
        if (!g.XjIk) {
            ql7P p = g;
            double q;
            if (g.CYV2) {
                q = f.rhp3;
            } else {
                q = f.LhpO;
            }

            p.NjDB = q;
        } else if (g.CYV2) {
            if (System.Math.Abs(g.NjDB - f.rhp3) > 1e-06) {
                throw new System.ArgumentException("Port location (" + f.X + ", " + f.Y + ") contradict the fixed location " + g.NjDB + " of the first segment");
            }
        } else if (System.Math.Abs(g.NjDB - f.LhpO) > 1e-06) {
            throw new System.ArgumentException("Port location (" + f.X + ", " + f.Y + ") contradict the fixed location " + g.NjDB + " of the first segment");
        }
    }

    /// <summary>
    /// An explicitly set port wins. Otherwise the point lies on a side of the source node's bounds
    /// at the first segment's location, and the side is chosen by the segment direction, flipped
    /// when the grid's first end node is the source. For example, nqSg with no flip gives (NjDB, Y
    /// + Height).
    /// </summary>
    private fhpl GetSourcePoint() {
        if (sourcePort != null) {
            return sourcePort;
        }
        vAxE f = context.XjKM.QjaU(edge.Source);
        ql7P g = segments[0];
        WAXI h = GetEndInfos()[0];
        bool k;
        if (h != null) {
            k = h.a() == edge.Source;
        } else {
            k = false;
        }

        bool i = k;
        hqSe j = g.WjI7();
        if (hqSe.nqSg == j && !i || hqSe.cqSx == j && i) {
            return new fhpl(g.NjDB, f.Y + f.Height);
        } else if (hqSe.cqSx == j && !i || hqSe.nqSg == j && i) {
            return new fhpl(g.NjDB, f.Y);
        } else if (hqSe.Left == j && !i || hqSe.Right == j && i) {
            return new fhpl(f.X, g.NjDB);
        } else {
            return new fhpl(f.X + f.Width, g.NjDB);
        }
    }

    /// <summary>
    /// Mirror of GetSourcePoint for the last segment and the target node: each direction picks the
    /// opposite side from the one chosen for the source.
    /// </summary>
    private fhpl GetTargetPoint() {
        if (targetPort != null) {
            return targetPort;
        }
        vAxE f = context.XjKM.QjaU(edge.Target);
        ql7P g = segments[segments.Length - 1];
        WAXI h = GetEndInfos()[1];
        bool k;
        if (h != null) {
            k = h.a() == edge.Target;
        } else {
            k = false;
        }

        bool i = k;
        hqSe j = g.WjI7();
        if (hqSe.nqSg == j && !i || hqSe.cqSx == j && i) {
            return new fhpl(g.NjDB, f.Y);
        } else if (hqSe.cqSx == j && !i || hqSe.nqSg == j && i) {
            return new fhpl(g.NjDB, f.Y + f.Height);
        } else if (hqSe.Left == j && !i || hqSe.Right == j && i) {
            return new fhpl(f.X + f.Width, g.NjDB);
        } else {
            return new fhpl(f.X, g.NjDB);
        }
    }

    /// <summary>
    /// Joins consecutive points into lines. There are segment count plus one points, so the array
    /// is filled exactly: one segment gives source and target and a single line.
    /// </summary>
    public virtual AA4F[] CYqz() {
        AA4F[] f = new AA4F[SegmentCount()];
        fhpl g = null;
        int h = 0;
        IIterator i = aYlH().b();
        while (i.HasNext()) {
            fhpl j = (fhpl) i.Next();
            if (g != null) {
                f[h++] = new AA4F(g, j);
            }

            g = j;
        }

        return f;
    }

    public virtual qqOh aYlH() {
        qqOh f = new qqOh();
        f.Add(GetSourcePoint());
        f.sqOo(this.GetBendPoints());
        f.Add(GetTargetPoint());
        return f;
    }

    /// <summary>
    /// Needs every segment to report XjIk and throws otherwise. Starting from the first segment's
    /// location for both coordinates, each later segment updates Y when CYV2 is false and X when it
    /// is true, and adds one bend. For example, locations 10, 40 (CYV2 false) and 70 (CYV2 true)
    /// give (10,40) and then (70,40).
    /// </summary>
    private qqOh GetBendPoints() {
        qqOh f = new qqOh();
        if (segments.Length <= 1) {
            return f;
        }

        double g;
        double h;
        int i;
        ql7P j;
        if (this.AllSegmentsFixed()) {
            ql7P k = segments[0];
            g = k.NjDB;
            h = k.NjDB;
            i = 1;
        } else {
            throw new System.Exception("found segments without fixed locations!");
        }

        while (i < segments.Length) {
            j = segments[i];
            if (!j.CYV2) {
                h = j.NjDB;
            } else {
                g = j.NjDB;
            }

            f.Add(new fhpl(g, h));
            i++;
        }

        return f;
    }

    /// <summary>
    /// Returns true for an empty array.
    /// </summary>
    private bool AllSegmentsFixed() {
        for (int f = 0; f < segments.Length; f++) {
            if (segments[f].XjIk == false) {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Inserts two segments in index order at the lower of their indices and renumbers every
    /// segment from that position on by two. With four segments and indices 2 and 5, the result is
    /// s0, s1, f, g, s2, s3, with s2 renumbered to 4 and s3 to 5. The two inserted segments keep
    /// their own indices.
    /// </summary>
    internal virtual void qYlA(ql7P f, ql7P g) {
        bool h = f.lYVM() < g.lYVM();
        int i;
        if (h) {
            i = f.lYVM();
        } else {
            i = g.lYVM();
        }

        ql7P[] j = new ql7P[segments.Length + 2];
        for (int k = 0; k < i; k++) {
            j[k] = segments[k];
        }

        if (h) {
            j[i] = f;
            j[i + 1] = g;
        } else {
            j[i] = g;
            j[i + 1] = f;
        }

        for (int l = i; l < segments.Length; l++) {
            ql7P m = segments[l];
            m.KYVN(l + 2);
            j[l + 2] = m;
        }

        segments = j;
    }

    /// <summary>
    /// Reads Ej75 from the entry that context.Hjkq().b returns for this edge.
    /// </summary>
    internal virtual IList<object> rYlV() {
        return context.Hjkq().b(edge).Ej75;
    }

    internal virtual void xYlq(Lqf3 f) {
        storedSegments = f;
    }

    internal virtual Lqf3 JYll() {
        return storedSegments;
    }

    /// <summary>
    /// Shared empty route array used when there is no path or the path has no steps.
    /// </summary>
    private static readonly ulb3[] NoRoutes = new ulb3[0];
} 
} 
