/*
 * Chooses a point near the node of an nAJd group, rating small cells around it by what they
 * overlap. Method b first routes each edge of the group and collects the cells its path crosses.
 * It then builds a search rectangle, either around the node or, when every edge stays inside the
 * group node, within it. Next it gathers obstacles and margins from nearby nodes, edge segments
 * and labels. Finally it rates 15-unit candidate cells by their overlaps, clamps the best cell
 * toward a target and optionally snaps it to the configured grid. Nodes passed to a(rAp6, ...) are
 * recorded in a node map taken from the layout in the constructor, and the hierarchy helpers then
 * treat them as plain nodes.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;
namespace qAP9 {
    internal class cAJL {
        private bALm configuration;

        private klQi hierarchy;

        /// <summary>
        /// Nodes registered through a(rAp6, LqyC, El27). GetParent, IsGroup and GetChildren treat
        /// them as having no parent, no children and no group role. IsInsideGroup tests them by
        /// geometry instead of by hierarchy.
        /// </summary>
        private NqCc markedNodes;

        internal cAJL(LqyC layout, klQi hierarchy, bALm configuration) {
            this.configuration = configuration;
            this.hierarchy = hierarchy;
            markedNodes = layout.IjbT();
        }

        /// <summary>
        /// Passes the node map created in the constructor back to the layout through Djb6. The
        /// other methods read that map, so this call belongs after the last of them.
        /// </summary>
        internal virtual void a(LqyC layout) {
            layout.Djb6(markedNodes);
        }

        /// <summary>
        /// Returns the chosen point for group.c(). Each edge in group.d() is routed first so its
        /// path cells are known, with one slot per edge in iteration order. Next comes the search
        /// area, then the obstacles, which are filtered by that area. ChooseLocation then rates
        /// cells against both.
        /// </summary>
        internal virtual fhpl b(nAJd group, LqyC layout, eAsJ routing, double spacing) {
            IList<object>[] pathCells = new IList<object>[group.d().Count];
            int j = 0;
            var i = group.d().thhs();
            while (i.vj5N()) {
                var edge = i.SjnK;
                pathCells[j++] = RouteCells(edge);
                i.fj57();
            }
            SearchArea area = CreateSearchArea(group, layout, routing, spacing);
            IList<object> obstacles = CreateObstacles(group, layout, routing, spacing, area);
            var node = group.c();
            return ChooseLocation(node, pathCells, layout, obstacles, area);
        }

        /// <summary>
        /// Turns the node's current bounds into an obstacle through configuration.ijcp and
        /// registers it when a registry is given; a null registry only skips that step. The node is
        /// then marked so later hierarchy queries treat it as a plain node.
        /// </summary>
        internal virtual void a(rAp6 node, LqyC layout, El27 registry) {
            var bounds = layout.QjaU(node);
            var obstacle = configuration.ijcp.uYlP(bounds, node);
            registry?.MYq1(obstacle, 0d);
            markedNodes.SetBool(node, true);
        }

        /// <summary>
        /// Routes one edge with the configured router and returns the cells of the found path. The
        /// search's boolean setting is switched on only while AjcI.Sjcu() exceeds 100. The previous
        /// value is restored afterwards, so the router's search is left as it was.
        /// </summary>
        private IList<object> RouteCells(Edge edge) {
            var router = configuration.ljcT();
            var request = new DlNB(router, router.llMf);
            request.OYhm(edge);
            var pathSearch = router.uYlt();
            var previous = pathSearch.i();
            pathSearch.b((router.llMf.AjcI.Sjcu() > 100L));
            var path = pathSearch.a(request);
            pathSearch.b(previous);
            return CollectCells(path);
        }

        /// <summary>
        /// A null path yields an empty list. Otherwise the HYAt of every path entry is collected in
        /// path order.
        /// </summary>
        private static Lqf3 CollectCells(zaldaNia.Layout.Router.Polyline.Path path) {
            if (path == null) {
                return new Lqf3(0);
            }
            lqaY entries = path.uYlJ();
            Lqf3 cells = new Lqf3(entries.a());
            for (int i = 0; i < entries.a(); i++) {
                var entry = (JleK)entries.b(i);
                cells.Add(entry.HYAt);
            }
            return cells;
        }

        /// <summary>
        /// Puts obstacles and margins, the path cells inside the area (kind 0) and one candidate
        /// per area cell (kind 1) into one collection. lAu0.MAu6 then reports pairs to
        /// OverlapCounter, so each candidate gets its overlap counts. The candidate with the
        /// highest Rate is kept.
        /// </summary>
        private fhpl ChooseLocation(rAp6 node, IList<object>[] pathCells, LqyC layout, IList<object> obstacles, SearchArea area) {
            qqOh entries = new qqOh();
            entries.WqOY(obstacles);
            // A cell shared by several edge paths is added only once, so pathOverlaps counts
            // distinct cells rather than edges.
            var seenCells = new oqwb();
            foreach (var cells in pathCells) {
                foreach (var item in cells) {
                    var cell = (wlMu)item;
                    // Path cells failing the jAx2 test against the area are left out.
                    if (vAxE.jAx2(cell.hj80(), area)) {
                        if (seenCells.Add(cell)) {
                            entries.Add(new AreaEntry(cell));
                        }
                    }
                }
            }
            AreaEntry[] candidates;
            IList<object> areaCells = area.CreateCells();
            candidates = new AreaEntry[areaCells.Count];
            int l = 0;
            foreach (var item in areaCells) {
                var cell = (vAxE)item;
                var cost = area.Cost(cell);
                candidates[l] = new AreaEntry(cell, cost);
                entries.Add(candidates[l]);
                l++;
            }
            lAu0.MAu6(entries, new OverlapCounter());
            AreaEntry best = null;
            double bestRating = double.MinValue;
            // The strict comparison keeps the earliest candidate on ties, and CreateCells orders
            // cells column by column from the left. Every Rate result is above double.MinValue, so
            // best stays null only when the area produced no cells.
            for (int j = 0; j < candidates.Length; j++) {
                var candidate = candidates[j];
                var rating = Rate(candidate);
                if (rating > bestRating) {
                    best = candidate;
                    bestRating = rating;
                }
            }
            var center = layout.JjK9(node);
            // With no cells, the point is taken from the whole area instead.
            if (best == null) {
                return a(area, area.GetTarget(), center);
            }
            var bestBounds = best.sjev();
            return a(bestBounds, area.GetTarget(), center);
        }

        /// <summary>
        /// Ranks candidates in three tiers. Any obstacle overlap gives a negative value (-1 for
        /// one, -2 for two). Otherwise any margin overlap gives 10 minus the count, floored at 0.
        /// Otherwise the value is at least 11, so a free cell always beats one touching a margin.
        /// Lower cost raises the value, and each overlapped path cell adds 40. Example: cost 35
        /// with no path overlap gives 965, capped at 1000; cost 35 with two path overlaps gives
        /// 1045, so cells on routed paths outrank otherwise equal free cells.
        /// </summary>
        private static double Rate(AreaEntry entry) {
            int j = 10;
            int k = 1000;
            int i = 40;
            if (entry.obstacleOverlaps > 0) {
                return -entry.obstacleOverlaps;
            }
            if (entry.marginOverlaps > 0) {
                return System.Math.Max(0, j - entry.marginOverlaps);
            }
            double d = System.Math.Max(j + 1, k - entry.cost + (entry.pathOverlaps * i));
            if (entry.pathOverlaps == 0) {
                return System.Math.Min((double)k, d);
            }
            return d;
        }

        /// <summary>
        /// Picks a point inside bounds one axis at a time. If the bounds span contains the center
        /// coordinate, that coordinate is kept; otherwise the target coordinate is clamped into the
        /// span. Example: span x 100..115, center.X 50 and target.X 120 give x 115. With a grid
        /// configured the point is then snapped inside bounds, and if no grid value fits, the
        /// unsnapped point is returned.
        /// </summary>
        internal fhpl a(vAxE bounds, fhpl target, fhpl center) {
            double y;
            double x;
            if (bounds.Y <= center.Y && (bounds.Y + bounds.Height) >= center.Y) {
                y = center.Y;
            }
            else {
                if (target.Y < bounds.Y) {
                    y = bounds.Y;
                }
                else {
                    if (target.Y > (bounds.Y + bounds.Height)) {
                        y = bounds.Y + bounds.Height;
                    }
                    else {
                        y = target.Y;
                    }
                }
            }
            if (bounds.X <= center.X && (bounds.X + bounds.Width) >= center.X) {
                x = center.X;
            }
            else {
                if (target.X < bounds.X) {
                    x = bounds.X;
                }
                else {
                    if (target.X > bounds.X + bounds.Width) {
                        x = bounds.X + bounds.Width;
                    }
                    else {
                        x = target.X;
                    }
                }
            }
            var location = new fhpl(x, y);
            if (configuration.mjkI == null) {
                return location;
            }
            var snapped = this.a(location, bounds);
            if (snapped != null) {
                return snapped;
            }
            return location;
        }

        /// <summary>
        /// Averages edge end points. With inGroup false, the node's own end of the Vhha edge is
        /// added first. Every edge then adds its end at the opposite node through GetEndPoint,
        /// which prefers the bend point at the group node's end. With inGroup true, that average
        /// serves as a reference for one extra point on the node's border. That point is added
        /// before averaging again, which pulls the result toward the node outline.
        /// </summary>
        private fhpl CalculateCenter(nAJd group, LqyC layout, eAsJ routing, bool inGroup) {
            var node = group.c();
            var edges = group.d();
            double sumX = 0d;
            double sumY = 0d;
            int i = 0;
            if (!inGroup) {
                var first = GetEndPoint(node, edges.Vhha(), layout, routing, true);
                sumX += first.X;
                sumY += first.Y;
                i++;
            }
            var cursor = edges.thhs();
            while (cursor.vj5N()) {
                var edge = cursor.SjnK;
                var end = GetEndPoint(edge.jAye(node), edge, layout, routing, false);
                sumX += end.X;
                sumY += end.Y;
                i++;
                cursor.fj57();
            }
            var center = new fhpl(sumX / i, sumY / i);
            if (!inGroup) {
                return center;
            }
            // Without a usable port, the border point is derived from the node bounds.
            var location = GetPortLocation(node, edges.Vhha(), layout, routing, center);
            if (location == null) {
                var bounds = layout.QjaU(node);
                if (!bounds.SjbO(center)) {
                    location = a(bounds, center, layout.JjK9(node));
                }
                else {
                    // When the center lies inside the bounds, one candidate is the nearer of the
                    // top and bottom borders straight above or below it. The other is the nearer
                    // of the left and right borders beside it. The closer candidate wins, and ties
                    // go to the horizontal one. Example: bounds (0,0,100,50) and center (20,40)
                    // give (20,50) at distance 10 versus (0,40) at distance 20, so (20,50).
                    fhpl vertical;
                    fhpl horizontal;
                    if ((center.Y - bounds.Y) < bounds.Height * 0.5) {
                        vertical = new fhpl(center.X, bounds.Y);
                    }
                    else {
                        vertical = new fhpl(center.X, bounds.Y + bounds.Height);
                    }
                    if ((center.X - bounds.X) < bounds.Width * 0.5) {
                        horizontal = new fhpl(bounds.X, center.Y);
                    }
                    else {
                        horizontal = new fhpl(bounds.X + bounds.Width, center.Y);
                    }
                    if (fhpl.Distance(center, vertical) < fhpl.Distance(center, horizontal)) {
                        location = vertical;
                    }
                    else {
                        location = horizontal;
                    }
                }
            }
            sumX += location.X;
            sumY += location.Y;
            i++;
            return new fhpl(sumX / i, sumY / i);
        }

        /// <summary>
        /// Returns the first direction other than 255 among the group's edges, each checked at the
        /// group node's end. Later edges are not compared, and 255 means no edge has a known
        /// direction.
        /// </summary>
        private static int GetCommonDirection(nAJd group, eAsJ routing) {
            const int c = 255;
            fqJR cursor = group.d().thhs();
            while (cursor.vj5N()) {
                var edge = cursor.SjnK;
                var atSource = edge.Source == group.c();
                var i = GetDirection(edge, atSource, routing);
                if (i != c) {
                    return i;
                }
                cursor.fj57();
            }
            return c;
        }

        /// <summary>
        /// A fixed port gives its BjIn value directly, cast through sbyte. Otherwise the candidate
        /// ports must all agree and their common WjI7 value is returned. A null list, an empty list
        /// or two differing values give 255.
        /// </summary>
        private static int GetDirection(Edge edge, bool atSource, eAsJ routing) {
            const int c = 255;
            var port = routing.b(edge, atSource);
            if (port != null) {
                return (sbyte)port.BjIn();
            }
            var candidates = routing.a(edge, atSource);
            if (candidates == null) {
                return c;
            }
            int j = c;
            foreach (var item in candidates) {
                var i = (int)((LllN)item).WjI7();
                if (j == c || j == i) {
                    j = i;
                }
                else {
                    return c;
                }
            }
            return j;
        }

        /// <summary>
        /// Shrinks the node bounds by the insets the TlQ2 provider returns for the node. Without a
        /// provider or insets, the bounds are returned unchanged.
        /// </summary>
        private static vAxE GetInnerBounds(LqyC layout, rAp6 node) {
            var bounds = layout.QjaU(node);
            IDataProvider insetsProvider = layout.ijb7(LlQv.TlQ2);
            Insets nodeInsets;
            if (insetsProvider != null) {
                nodeInsets = (Insets)insetsProvider.Get(node);
            }
            else {
                nodeInsets = null;
            }
            Insets insets = nodeInsets;
            if (insets == null) {
                return bounds;
            }
            return new vAxE(bounds.X + insets.Left, bounds.Y + insets.Top, bounds.Width - insets.Left - insets.Right, bounds.Height - insets.Top - insets.Bottom);
        }

        /// <summary>
        /// Inside a group, the area is the node's inner bounds and the target is the averaged end
        /// point. Otherwise the area is the hlqG bounds grown on each side by distance plus 30.
        /// Here distance is the larger of spacing and GetMinimumDistance. Example: bounds
        /// (0,0,40,20) with distance 20 give left -50, top -50, right 90 and bottom 70.
        /// </summary>
        private SearchArea CreateSearchArea(nAJd group, LqyC layout, eAsJ routing, double spacing) {
            var node = group.c();
            var nodeBounds = layout.QjaU(node);
            double left;
            double top;
            double right;
            double bottom;
            if (IsInsideGroup(group, routing, layout)) {
                var groupCenter = CalculateCenter(group, layout, routing, true);
                return new SearchArea(this, GetInnerBounds(layout, node), groupCenter, nodeBounds);
            }
            var center = CalculateCenter(group, layout, routing, false);
            var bounds = Wlql.hlqG(layout, node);
            double distance = Math.Max(spacing, GetMinimumDistance(group, layout, routing));
            left = bounds.X - distance - 30d;
            right = bounds.X + bounds.Width + distance + 30d;
            top = bounds.Y - distance - 30d;
            bottom = bounds.Y + bounds.Height + distance + 30d;
            // When group.b() is false, the area is widened to include the averaged center of the
            // edge ends.
            if (!group.b()) {
                left = Math.Min(left, center.X);
                right = Math.Max(right, center.X);
                top = Math.Min(top, center.Y);
                bottom = Math.Max(bottom, center.Y);
            }
            // A common direction cuts the area off at one side of the node. For 1 the area ends at
            // the node's top Y, for 2 it starts at the bottom Y, for 8 it ends at the left X and
            // for 4 it starts at the right X.
            var direction = GetCommonDirection(group, routing);
            if (direction == 1) {
                bottom = bounds.Y;
            }
            else {
                if (direction == 2) {
                    top = bounds.Y + bounds.Height;
                }
                else {
                    if (direction == 8) {
                        right = bounds.X;
                    }
                    else {
                        if (direction == 4) {
                            left = bounds.X + bounds.Width;
                        }
                    }
                }
            }
            // When the parent's inner bounds pass jAx2 with the node bounds, the area is clipped
            // to them so candidates stay inside the parent.
            rAp6 parent = GetParent(node);
            if (parent != null) {
                var parentBounds = GetInnerBounds(layout, parent);
                if (vAxE.jAx2(parentBounds, nodeBounds)) {
                    left = Math.Max(left, parentBounds.X);
                    top = Math.Max(top, parentBounds.Y);
                    right = Math.Min(right, parentBounds.X + parentBounds.Width);
                    bottom = Math.Min(bottom, parentBounds.Y + parentBounds.Height);
                }
            }
            // The target starts from a vector between the averaged center and the node center. The
            // vector goes through tYvc and then EjfS, with reach plus distance, and the result is
            // added to the node center. Reach is the node center's distance to the bounds corner.
            var nodeCenter = layout.JjK9(node);
            var reach = fhpl.Distance(nodeCenter, nodeBounds.Location);
            nhpx direction2 = new nhpx(center, nodeCenter);
            direction2.tYvc();
            direction2.EjfS(reach + distance);
            var target = nhpx.Add(nodeCenter, direction2);
            return new SearchArea(this, left, top, right - left, bottom - top, target, nodeBounds);
        }

        /// <summary>
        /// Marked nodes report no parent, which also ends the ancestor walk in GetAncestors at
        /// them.
        /// </summary>
        private rAp6 GetParent(rAp6 node) {
            if (markedNodes.GetBool(node)) {
                return null;
            }
            return hierarchy.MYUt(node);
        }

        private bool IsGroup(rAp6 node) {
            if (markedNodes.GetBool(node)) {
                return false;
            }
            return hierarchy.vYUD(node);
        }

        private Cqsf GetChildren(rAp6 node) {
            if (markedNodes.GetBool(node)) {
                return new Cqsf();
            }
            return hierarchy.wYUa(node);
        }

        /// <summary>
        /// Snaps each coordinate to a multiple of the grid spacing Vlin. The ceiling is taken only
        /// when strictly nearer and inside area; otherwise the floor if inside, else the ceiling if
        /// inside. If neither fits on an axis, the result is null, while a null area accepts any
        /// value. Example: spacing 10 and x 23 give 20 for area 20..30; for area 22..28 both 20 and
        /// 30 fall outside, so the result is null.
        /// </summary>
        internal fhpl a(fhpl location, vAxE area) {
            var grid = configuration.mjkI;
            if (grid == null) {
                return null;
            }
            var d = grid.Vlin();
            var ceilX = Math.Ceiling(location.X / d) * d;
            var floorX = Math.Floor(location.X / d) * d;
            double snappedX;
            if (Math.Abs(ceilX - location.X) < Math.Abs(floorX - location.X) && (area == null || (ceilX >= area.X && ceilX <= area.X + area.Width))) {
                snappedX = ceilX;
            }
            else if (area == null || (floorX >= area.X && floorX <= area.X + area.Width)) {
                snappedX = floorX;
            }
            else if (ceilX >= area.X && ceilX <= area.X + area.Width) {
                snappedX = ceilX;
            }
            else {
                return null;
            }
            var ceilY = Math.Ceiling(location.Y / d) * d;
            var floorY = Math.Floor(location.Y / d) * d;
            double snappedY;
            if (Math.Abs(ceilY - location.Y) < Math.Abs(floorY - location.Y) && (area == null || (ceilY >= area.Y && ceilY <= area.Y + area.Height))) {
                snappedY = ceilY;
            }
            else if (area == null || (floorY >= area.Y && floorY <= area.Y + area.Height)) {
                snappedY = floorY;
            }
            else if (ceilY >= area.Y && ceilY <= area.Y + area.Height) {
                snappedY = ceilY;
            }
            else {
                return null;
            }
            return new fhpl(snappedX, snappedY);
        }

        /// <summary>
        /// With usePort false and a routed path that has points, returns the point at the path end
        /// away from node. That is the first point when node is not the source, else the last.
        /// Otherwise it returns the port location on node, or the node center when there is no
        /// port.
        /// </summary>
        private static fhpl GetEndPoint(rAp6 node, Edge edge, LqyC layout, eAsJ routing, bool usePort) {
            var center = layout.JjK9(node);
            if (!usePort) {
                var points = routing.b(edge).Ej75;
                if (points != null && !mqf8.b<object>((ICollection<object>)points)) {
                    if (edge.Source != node) {
                        return (fhpl)(points[0]);
                    }
                    return (fhpl)(points[points.Count - 1]);
                }
            }
            var port = GetPortLocation(node, edge, layout, routing, center);
            if (port == null) {
                return center;
            }
            return port;
        }

        /// <summary>
        /// Uses the port at node's end of the edge. When that port is missing or vjIS() holds, the
        /// candidate with the smallest EjIW is taken, the first one on ties. Returns null when
        /// there are no candidates or the chosen port still has vjIS(). For a chosen port with
        /// VjIt(), its point is written into the layout as the edge's source or target point, then
        /// read back. Other ports give a point on the top, bottom, left or right border, aligned
        /// with reference on the other axis.
        /// </summary>
        private static fhpl GetPortLocation(rAp6 node, Edge edge, LqyC layout, eAsJ routing, fhpl reference) {
            var atSource = edge.Source == node;
            var port = routing.b(edge, atSource);
            if (port == null || port.vjIS()) {
                var candidates = routing.a(edge, atSource);
                if (candidates == null || candidates.Count == 0) {
                    return null;
                }
                LllN cheapest = null;
                foreach (var item in candidates) {
                    var candidate = (LllN)item;
                    if (cheapest == null || cheapest.EjIW() > candidate.EjIW()) {
                        cheapest = candidate;
                    }
                }
                port = cheapest.ijIg();
                if (port.vjIS()) {
                    return null;
                }
                if (port.VjIt()) {
                    if (!atSource) {
                        layout.PjaM(edge, new fhpl(cheapest.Qjx2(), cheapest.VjIx()));
                    }
                    else {
                        layout.sjai(edge, new fhpl(cheapest.Qjx2(), cheapest.VjIx()));
                    }
                }
            }
            if (port.VjIt()) {
                if (atSource) {
                    return layout.ajbS(edge);
                }
                return layout.wjaN(edge);
            }
            var bounds = layout.QjaU(node);
            if (port.JjIa()) {
                return new fhpl(reference.X, bounds.Y);
            }
            if (port.XjI8()) {
                return new fhpl(reference.X, bounds.Y + bounds.Height);
            }
            if (port.TjIZ()) {
                return new fhpl(bounds.X, reference.Y);
            }
            return new fhpl(bounds.X + bounds.Width, reference.Y);
        }

        /// <summary>
        /// A group node gets a fixed 5 or 30, depending on group.b(). Any other node starts at 5 or
        /// 50. That value is lowered to the gap to each edge's bend point at this node, or to the
        /// opposite node's bounds when the edge has no points. Example: bounds (0,0,40,20) and a
        /// bend at (70,10) give a gap of 30, so 50 becomes 30.
        /// </summary>
        private double GetMinimumDistance(nAJd group, LqyC layout, eAsJ routing) {
            var node = group.c();
            double d;
            if (IsGroup(node)) {
                if (group.b()) {
                    return 5;
                }
                return 30;
            }
            if (group.b()) {
                d = 5;
            }
            else {
                d = 50;
            }
            var bounds = layout.QjaU(node);
            var cursor = group.d().thhs();
            while (cursor.vj5N()) {
                var edge = cursor.SjnK;
                var points = routing.b(edge).Ej75;
                if (points == null || mqf8.b<object>((ICollection<object>)points)) {
                    var oppositeBounds = layout.QjaU(edge.jAye(node));
                    d = Math.Min(d, GetGap(bounds, oppositeBounds));
                    cursor.fj57();
                    continue;
                }
                fhpl end;
                if (edge.Source == node) {
                    end = (fhpl)(points[0]);
                }
                else {
                    end = (fhpl)(points[points.Count - 1]);
                }
                d = Math.Min(d, GetGapToPoint(bounds, end));
                cursor.fj57();
            }
            return d;
        }

        /// <summary>
        /// Measures two rectangles' separation as the larger of the horizontal and vertical gaps,
        /// each 0 where the spans overlap; this is not a Euclidean distance. Example: (0,0,10,10)
        /// and (30,5,10,10) give 20 and 0, so 20.
        /// </summary>
        private static double GetGap(vAxE first, vAxE second) {
            var left = first.X;
            var top = first.Y;
            var right = first.X + first.Width;
            var bottom = first.Y + first.Height;
            var otherLeft = second.X;
            var otherTop = second.Y;
            var otherRight = second.X + second.Width;
            var otherBottom = second.Y + second.Height;
            var horizontal = 0d;
            if (right < otherLeft) {
                horizontal += Math.Abs(otherLeft - right);
            }
            else {
                if (left > otherRight) {
                    horizontal += Math.Abs(otherRight - left);
                }
            }
            var vertical = 0d;
            if (bottom < otherTop) {
                vertical += Math.Abs(otherTop - bottom);
            }
            else {
                if (top > otherBottom) {
                    vertical += Math.Abs(otherBottom - top);
                }
            }
            return Math.Max(horizontal, vertical);
        }

        /// <summary>
        /// Same measure between a rectangle and a point; it is 0 when the point lies inside the
        /// rectangle or on its border.
        /// </summary>
        private static double GetGapToPoint(vAxE bounds, fhpl point) {
            double d;
            if (bounds.X > point.X) {
                d = bounds.X - point.X;
            }
            else {
                if (bounds.X + bounds.Width < point.X) {
                    d = point.X - bounds.X - bounds.Width;
                } else {
                    d = 0d;
                }
            }
            double vertical;
            if (bounds.Y > point.Y) {
                vertical = bounds.Y - point.Y;
            }
            else {
                if (bounds.Y + bounds.Height < point.Y) {
                    vertical = point.Y - bounds.Y - bounds.Height;
                } else {
                    vertical = 0d;
                }
            }
            return Math.Max(d, vertical);
        }

        /// <summary>
        /// Closed-interval test, so rectangles that only touch at an edge or corner count as
        /// intersecting.
        /// </summary>
        private static bool Intersects(vAxE first, vAxE second) {
            if (first.Y > (second.Y + second.Height) || 
                (first.Y + first.Height) < second.Y || 
                first.X + first.Width < second.X || 
                first.X > second.X + second.Width) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Grows the rectangle by amount on every side, so width and height each grow by twice
        /// amount.
        /// </summary>
        private static vAxE Enlarge(vAxE bounds, double amount) {
            var location = bounds.Location;
            return new vAxE(location.X - amount, location.Y - amount, bounds.Width + (2d * amount), bounds.Height + (2d * amount));
        }

        /// <summary>
        /// Collects kind 3 obstacles and kind 2 margins. Outside a group, the node adds its bounds
        /// grown by 1 as an obstacle, plus its hlqG bounds and those bounds grown by the search
        /// distance as margins. Cells next to the node are therefore penalized but not excluded.
        /// Other nodes whose hlqG bounds meet the area add three layers too, with 10 as the outer
        /// margin. Edge segments accepted by bALm.a become margins grown by 1.
        /// </summary>
        private IList<object> CreateObstacles(nAJd group, LqyC layout, eAsJ routing, double spacing, vAxE area) {
            const double d = 1d;
            var node = group.c();
            IList<object> obstacles = new Lqf3();
            if (!IsInsideGroup(group, routing, layout)) {
                var bounds = Wlql.hlqG(layout, node);
                var distance = Math.Max(spacing, GetMinimumDistance(group, layout, routing));
                var margin = new vAxE(bounds.X - distance, bounds.Y - distance, bounds.Width + 2 * distance, bounds.Height + 2 * distance);
                var nodeBounds = layout.QjaU(node);
                obstacles.Add(new AreaEntry(Enlarge(nodeBounds, d), true));
                obstacles.Add(new AreaEntry(bounds, false));
                obstacles.Add(new AreaEntry(margin, false));
            }
            const double d_77 = 10d;
            // Ancestors are skipped so that an enclosing group isn't counted against candidates
            // inside it.
            var ancestors = GetAncestors(node);
            var nodes = layout.Vjbm();
            while (nodes.vj5N()) {
                var other = nodes.qjnJ;
                if (other == node || ancestors.Contains(other)) {
                    nodes.fj57(); continue;
                }
                var otherBounds = Wlql.hlqG(layout, other);
                if (!Intersects(otherBounds, area)) {
                    nodes.fj57(); continue;
                }
                obstacles.Add(new AreaEntry(Enlarge(layout.QjaU(other), d), true));
                obstacles.Add(new AreaEntry(otherBounds, false));
                obstacles.Add(new AreaEntry(Enlarge(otherBounds, d_77), false));
                nodes.fj57();
            }
            var edges = layout.Cjbp();
            while (edges.vj5N()) {
                var edge = edges.SjnK;
                // Edges for which fjbI holds add nothing.
                if (routing.fjbI(edge)) {
                    edges.fj57();
                    continue;
                }
                var segments = layout.hja6(edge).ShpT();
                while (segments.vj5N()) {
                    var segment = segments.xYv3;
                    if (!bALm.a(segment)) {
                        segments.fj57();
                        continue;
                    }
                    var start = segment.mjxT;
                    var end = segment.djx6;
                    var minX = Math.Min(start.X, end.X);
                    var maxX = Math.Max(start.X, end.X);
                    var minY = Math.Min(start.Y, end.Y);
                    var maxY = Math.Max(start.Y, end.Y);
                    obstacles.Add(new AreaEntry(new vAxE(minX - d, minY - d, maxX - minX + 2d * d, maxY - minY + 2d * d), false));
                    segments.fj57();
                }
                // Label bounds are added as obstacles only when njM3 or Ejkv is set.
                if (configuration.njM3() || configuration.Ejkv()) {
                    var labels = layout.tj2G(edge);
                    if (labels != null) {
                        var edgeLayout = layout.Pj2h(edge);
                        var sourceLayout = layout.yj2l(edge.Source);
                        var targetLayout = layout.yj2l(edge.Target);
                        int i = 0;
                        while (i < labels.Length) {
                            var label = labels[i];
                            var labelBounds = VAKp.a(label, edgeLayout, sourceLayout, targetLayout, d);
                            obstacles.Add(new AreaEntry(labelBounds, true));
                            i++;
                        }
                    }
                }
                edges.fj57();
            }
            return obstacles;
        }

        /// <summary>
        /// True only when klQi.LlQM holds for the layout and the node is a group. Each edge must
        /// also end at a node inside it and satisfy xj7F on its routing entry. An unmarked opposite
        /// must be a direct child. A marked one has no hierarchy here, so it must lie within the
        /// node's bounds instead. A group with no edges qualifies.
        /// </summary>
        private bool IsInsideGroup(nAJd group, eAsJ routing, LqyC layout) {
            if (!klQi.LlQM(layout)) {
                return false;
            }
            var node = group.c();
            if (!IsGroup(node)) {
                return false;
            }
            var children = new oqwb(GetChildren(node));
            var cursor = group.d().thhs();
            while (cursor.vj5N()) {
                var edge = cursor.SjnK;
                var opposite = edge.jAye(node);
                bool outside;
                if (!markedNodes.GetBool(opposite)) {
                    outside = !children.Contains(opposite);
                }
                else {
                    outside = !layout.QjaU(node).SjbO(layout.QjaU(opposite));
                }
                if (outside) {
                    return false;
                }
                if (!routing.b(edge).xj7F()) {
                    return false;
                }
                cursor.fj57();
            }
            return true;
        }

        /// <summary>
        /// Walks GetParent upward; the walk stops at the root or at a marked node.
        /// </summary>
        private ISet<object> GetAncestors(rAp6 node) {
            var ancestors = new oqwb();
            var parent = GetParent(node);
            while (parent != null) {
                ancestors.Add(parent);
                parent = GetParent(parent);
            }
            return ancestors;
        }

        /// <summary>
        /// Pair callback for lAu0.MAu6. Only pairs made of one candidate and one non-candidate
        /// count. The other entry's kind decides whether the candidate's obstacle, margin or path
        /// counter rises. Pairs of two candidates, or with no candidate, are ignored.
        /// </summary>
        private class OverlapCounter : lAu0.wAuB {
            public virtual void Ej2q(object first, object second) {
                var left = (AreaEntry)first;
                var right = (AreaEntry)second;
                if (IsCandidate(left) != IsCandidate(right)) {
                    AreaEntry candidate;
                    if (IsCandidate(left)) {
                        candidate = left;
                    }
                    else {
                        candidate = right;
                    }
                    AreaEntry other;
                    if (IsCandidate(left)) {
                        other = right;
                    }
                    else {
                        other = left;
                    }
                    if (IsObstacle(other)) {
                        candidate.obstacleOverlaps++;
                    }
                    else {
                        if (IsMargin(other)) {
                            candidate.marginOverlaps++;
                        }
                        else {
                            candidate.pathOverlaps++;
                        }
                    }
                }
            }

            private static bool IsObstacle(AreaEntry entry) {
                return entry.a() == 3;
            }

            private static bool IsMargin(AreaEntry entry) {
                return entry.a() == 2;
            }

            private static bool IsCandidate(AreaEntry entry) {
                return entry.a() == 1;
            }
        }

        /// <summary>
        /// Rectangle tagged with a kind: 0 path cell, 1 candidate, 2 margin, 3 obstacle. The
        /// counters and cost are only used on candidates.
        /// </summary>
        private class AreaEntry : pAuO {

            private readonly int kind;

            private readonly vAxE bounds;

            internal int pathOverlaps;

            internal int obstacleOverlaps;

            internal int marginOverlaps;

            internal double cost;

            internal AreaEntry(wlMu cell) {
                kind = 0;
                bounds = cell.hj80();
            }

            internal AreaEntry(vAxE bounds, bool obstacle) {
                int entryKind;
                if (obstacle) {
                    entryKind = 3;
                } else {
                    entryKind = 2;
                }
                kind = entryKind;
                this.bounds = bounds;
            }

            internal AreaEntry(vAxE bounds, double cost) {
                kind = 1;
                this.bounds = bounds;
                this.cost = cost;
            }

            [System.Runtime.CompilerServices.SpecialName]
            public virtual vAxE sjev() {
                return bounds;
            }

            [System.Runtime.CompilerServices.SpecialName]
            public virtual int a() {
                return kind;
            }
        }

        /// <summary>
        /// Search rectangle that also holds the target point and the node bounds. It cuts itself
        /// into candidate cells and prices them.
        /// </summary>
        private class SearchArea : vAxE {
            private readonly fhpl target;

            private readonly vAxE nodeBounds;

            private readonly fhpl nodeCenter;

            private readonly cAJL owner;

            internal SearchArea(cAJL owner, vAxE bounds, fhpl target, vAxE nodeBounds)
                : base(bounds.Location, (Bhm5)bounds) {
                this.owner = owner;
                this.target = target;
                this.nodeBounds = nodeBounds;
                nodeCenter = new fhpl(nodeBounds.X + nodeBounds.Width * 0.5, nodeBounds.Y + nodeBounds.Height * 0.5);
            }

            internal SearchArea(cAJL owner, double x, double y, double width, double height, fhpl target, vAxE nodeBounds)
                : base(x, y, width, height) {
                this.owner = owner;
                this.target = target;
                this.nodeBounds = nodeBounds;
                nodeCenter = new fhpl(nodeBounds.X + nodeBounds.Width * 0.5, nodeBounds.Y + nodeBounds.Height * 0.5);
            }

            /// <summary>
            /// Sums penalties for one cell. It adds 100 when the grid spacing exceeds 15 and no
            /// grid point fits in the cell. It adds 25 per axis when the target lies beyond a node
            /// side but the cell starts short of that side. It adds 10 when neither the cell's
            /// column nor its row contains the node center, plus 500 when neither span lies within
            /// the node. Finally it adds 5 minus up to 5 for lying within 1000 of the target, so a
            /// distance of 200 adds 5 − 800·5/1000 = 1.
            /// </summary>
            internal virtual double Cost(vAxE cell) {
                double cost = 0d;
                var grid = owner.configuration.mjkI;
                if (grid != null && grid.Vlin() > 15d) {
                    if (owner.a(cell.Location, cell) == null) {
                        cost += 100d;
                    }
                }
                if (target.X > nodeBounds.X + nodeBounds.Width && cell.X < nodeBounds.X + nodeBounds.Width) {
                    cost += 25d;
                }
                else if (target.X < nodeBounds.X && cell.X > nodeBounds.X) {
                    cost += 25d;
                }
                if (target.Y > nodeBounds.Y + nodeBounds.Height && cell.Y < nodeBounds.Y + nodeBounds.Height) {
                    cost += 25d;
                }
                else if (target.Y < nodeBounds.Y && cell.Y > nodeBounds.Y) {
                    cost += 25d;
                }
                if (!CrossesCenter(cell)) {
                    cost += 10d;
                    if (!IsWithinNode(cell)) {
                        cost += 500d;
                    }
                }
                fhpl closest = owner.a(cell, target, nodeCenter);
                var distance = fhpl.Distance(target, closest);
                cost += 5d;
                if (distance < 1000d) {
                    cost -= (1000d - distance) * 5d / 1000d;
                }
                return cost;
            }

            /// <summary>
            /// True when the cell's horizontal span contains the node center's X, or its vertical
            /// span contains the center's Y, edges included.
            /// </summary>
            private bool CrossesCenter(vAxE cell) {
                if (cell.X <= nodeCenter.X && cell.X + cell.Width >= nodeCenter.X) {
                    return true;
                }
                if (cell.Y <= nodeCenter.Y) {
                    return cell.Y + cell.Height >= nodeCenter.Y;
                }
                return false;
            }

            /// <summary>
            /// True when the cell's horizontal span lies within the node's, or its vertical span
            /// does.
            /// </summary>
            private bool IsWithinNode(vAxE cell) {
                if (cell.X >= nodeBounds.X && cell.X + cell.Width <= nodeBounds.X + nodeBounds.Width) {
                    return true;
                }
                if (cell.Y >= nodeBounds.Y) {
                    return cell.Y + cell.Height <= nodeBounds.Y + nodeBounds.Height;
                }
                return false;
            }

            internal virtual fhpl GetTarget() {
                return target;
            }

            /// <summary>
            /// Cuts the area into 15-unit cells, column by column and top to bottom within each
            /// column. The last column and row are clipped to the area. Example: a width of 40
            /// gives three columns of widths 15, 15 and 10.
            /// </summary>
            internal virtual IList<object> CreateCells() {
                const double cellSize = 15d;
                var right = X + Width;
                var bottom = Y + Height;
                Lqf3 cells = new Lqf3();
                int columns = gqw7.a(Math.Ceiling(Width / cellSize));
                int rows = gqw7.a(Math.Ceiling(Height / cellSize));
                var x = X;
                for (int k = 0; k < columns; k++) {
                    var y = Y;
                    for (int l = 0; l < rows; l++) {
                        var width = Math.Min(cellSize, right - x);
                        var height = Math.Min(cellSize, bottom - y);
                        cells.Add(new vAxE(x, y, width, height));
                        y += cellSize;
                    }
                    x += cellSize;
                }
                return cells;
            }
        }
    }
}
