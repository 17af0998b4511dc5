/*
 * Routes and measures edges whose two end nodes sit in the same layer of a hierarchic layout.
 * a(LqyC) picks those edges by comparing the JjgX values of their end nodes, hands each to xjbP
 * and edgeOutput, and appends it to hiddenEdges; b(LqyC) later walks that list and passes each
 * edge back through Ajbj. In between, the counting overload sets each edge's Ojt6 flag from two
 * counts, the profile overloads turn edge paths into zh1E outlines, the overload taking a jqed
 * condition registers a segment per edge with a vertical bound, and the overload without it writes
 * the final bend points from what segmentRouter reports. Settings from a(Bqwq) and the
 * constructor's collaborators are shared by all of them.
 */
namespace qAP9
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Holds the collaborators fixed at construction plus the settings read by a(Bqwq); hiddenEdges
    /// keeps growing across calls of a(LqyC) and a(LqyC, Edge) until b(LqyC) walks it.
    /// </summary>
    internal class wq0J
    {
        /// <summary>
        /// Divisor used by GetCornerOffset; a value of 10 from Rl8D.a becomes a corner offset of
        /// about 7.07.
        /// </summary>
        private static readonly double SquareRootOfTwo = Math.Sqrt(2.0d);

        private readonly Hqjg grid;
        private readonly KqGK labelProvider;
        /// <summary>
        /// Filled in call order by a(LqyC, Edge) and walked cell by cell in b(LqyC), which calls
        /// WqOM on each cell before restoring its edge; a() returns this same object.
        /// </summary>
        private readonly Phhn hiddenEdges = new Phhn();
        private readonly pVhg dataProvider;
        private readonly Iqqv edgeOutput;
        /// <summary>
        /// An edge is left out of side choice and port assignment when a returns true for the edge
        /// Yjgo returns, or for the edge itself when Yjgo is null.
        /// </summary>
        private readonly lqT7 specialEdgeFilter;

        /// <summary>
        /// Fallback of 10 used by the distance overload when an edge has no SjtE descriptor;
        /// replaced through a(double), including when a(Bqwq) finds the matching option.
        /// </summary>
        private double minimumEdgeDistance = 10.0d;
        /// <summary>
        /// Returned by GetThickness when there is no layout data or no data for the edge; it stays
        /// 0 unless a(Bqwq) finds a convertible option value.
        /// </summary>
        private double defaultThickness;
        private bool layerOverlapAllowed;

        /// <summary>
        /// Only stores references and checks none of them. GetLabelOffsets, HasLabels and the
        /// bounding overload skip all label work when labelProvider is null.
        /// </summary>
        public wq0J(
            pVhg dataProvider, Iqqv edgeOutput, Hqjg grid, KqGK labelProvider, lqT7 specialEdgeFilter)
        {
            this.grid = grid;
            this.labelProvider = labelProvider;
            this.dataProvider = dataProvider;
            this.edgeOutput = edgeOutput;
            this.specialEdgeFilter = specialEdgeFilter;
        }

        /// <summary>
        /// Each option is applied only when its value has the expected kind, so a missing or
        /// mistyped entry leaves the current setting in place. The distance goes through the public
        /// setter a(double), while the thickness is written straight to its field.
        /// </summary>
        internal virtual void a(Bqwq options)
        {
            //the minimum distance
            object minimumDistance = options["SameLayerEdgeSupport.minimumEdgeDistance"];
            if (minimumDistance is IConvertible)
            {
                this.a(gqw7.f((IConvertible)minimumDistance));
            }
            //the default thickness
            object thickness = options["SameLayerEdgeSupport.defaultThickness"];
            if (thickness is IConvertible)
            {
                this.defaultThickness = gqw7.f((IConvertible)thickness);
            }
            object layerOverlap = options["y.layout.hierarchic.incremental.HierarchicLayouter.layerOverlapAllowed"];
            // This entry must be a boxed bool; a value that is merely convertible, such as the
            // string "true", is ignored.
            if (layerOverlap is bool)
            {
                this.layerOverlapAllowed = gqw7.Vqwk((IConvertible)layerOverlap);
            }
        }

        /// <summary>
        /// Visits every edge the cursor yields and passes those whose end nodes have equal JjgX
        /// values in dataProvider to a(graph, edge). The cursor is advanced with fj57 only after
        /// the edge has been handled.
        /// </summary>
        public virtual void a(LqyC graph)
        {
            var cursor = graph.Cjbp();
            while (cursor.vj5N())
            {
                var edge = cursor.SjnK;
                int sourceLayer = this.dataProvider.rjgw(edge.Source).JjgX();
                int targetLayer = this.dataProvider.rjgw(edge.Target).JjgX();
                // Example: ends with JjgX 2 and 2 are taken; ends with 2 and 3 are left as they
                // are.
                if (sourceLayer == targetLayer)
                {
                    this.a(graph, edge);
                }
                cursor.fj57();
            }
        }

        /// <summary>
        /// xjbP is called only while SjbO reports true for the edge, so a second call does not
        /// repeat it; the edge still reaches edgeOutput.njtG and is appended to hiddenEdges each
        /// time.
        /// </summary>
        public virtual void a(LqyC graph, zaldaNia.Algorithms.Edge edge)
        {
            if (graph.SjbO(edge))
                graph.xjbP(edge);
            this.edgeOutput.njtG(edge);
            this.hiddenEdges.Add(edge);
        }

        /// <summary>
        /// Counterpart of a(graph, edge): Ajbj runs only when SjbO reports false, so an edge SjbO
        /// already reports is left untouched.
        /// </summary>
        public virtual void b(LqyC graph, zaldaNia.Algorithms.Edge edge)
        {
            if (graph.SjbO(edge))
                return;
            graph.Ajbj(edge);
        }

        /// <summary>
        /// Starts at the first cell kqOD, calls WqOM on the cell, restores its edge with b(graph,
        /// edge), and only then moves to the next cell through ShGg.
        /// </summary>
        public virtual void b(LqyC graph)
        {
            HhGx cell = this.hiddenEdges.kqOD;
            while (cell != null)
            {
                this.hiddenEdges.WqOM(cell);
                this.b(graph, (zaldaNia.Algorithms.Edge)cell.AhGX);
                cell = cell.ShGg();
            }
        }

        /// <summary>
        /// Adds one zY6L entry per edge of nodeData: the span between the rhp3 values of both
        /// ports, at the smaller port LhpO plus offset. Nothing is added when considerEdges is
        /// false or when b(layoutData, edge) is true for the edge. Since an edge is listed at both
        /// its end nodes, the direction test keeps only the call made from its left end.
        /// </summary>
        public virtual void a(
          LqyC graph,
          pVhg layoutData,
          zh1E profile,
          rAp6 node,
          oVhv nodeData,
          double offset,
          bool considerEdges)
        {
            // A count of zero means ljgM is never read.
            if (nodeData.DjgN() > 0)
            {
                for (var cell = nodeData.ljgM();
                     cell != null;
                     cell = cell.ShGg())
                {
                    var edge = (zaldaNia.Algorithms.Edge)cell.AhGX;
                    var sourcePoint = graph.ajbS(edge);
                    var targetPoint = graph.wjaN(edge);
                    if (!considerEdges || this.b(layoutData, edge))
                        continue;
                    // With the source left of the target the edge is used when node is the source,
                    // otherwise when node is the target. Example: source rhp3 50 and target 20
                    // give false on the left, so only the target at 20 uses it; equal rhp3 values
                    // also give false, so only the target does.
                    if (sourcePoint.rhp3 < targetPoint.rhp3 == ((object)edge.Source == (object)node))
                    {
                        profile.zY6L(Math.Min(sourcePoint.rhp3, targetPoint.rhp3), Math.Max(sourcePoint.rhp3, targetPoint.X),
                                     Math.Min(sourcePoint.LhpO, targetPoint.LhpO) + offset);
                    }
                }
            }
        }

        /// <summary>
        /// Adds one outline per edge of layer.Nj5V() to profile, built from its points by
        /// ToProfile. Self loops use source port, shifted bend points and target port with offset
        /// added to each Y; other edges need at least two path points and get label offsets
        /// instead; any other edge adds nothing. In every case points are copied starting from the
        /// end whose X is smaller.
        /// </summary>
        internal virtual void a(LqyC graph, zh1E profile, UVhs layer, double offset, Vqa3 edgeToNode)
        {
            for (var cell = layer.Nj5V().kqOD; cell != null; cell = cell.ShGg())
            {
                var edge = (zaldaNia.Algorithms.Edge)cell.AhGX;
                var edgeData = this.dataProvider.Ajgf(edge);
                var path = graph.Pj2h(edge);
                int length = path.Jjep();
                if (edgeData.Wjg7 == EdgeDataType.SelfLoop)
                {
                    double dx = 0.0;
                    double dy = 0.0;
                    // When edgeToNode.c(edge) holds, the bend points are shifted by how far the
                    // node's box from yj2l lies from the Tqpt and Rqpr values in its layout data;
                    // otherwise dx and dy stay 0. Example: box X 120 with Tqpt 100 moves each bend
                    // point 20 to the right.
                    if (edgeToNode.c(edge))
                    {
                        var node = (rAp6)edgeToNode.b(edge);
                        // The node data is cast straight to lqpO.HqpK, so this branch expects that
                        // type for nodes reached through edgeToNode.
                        var nodeData = (lqpO.HqpK)(object)this.dataProvider.rjgw(node);
                        var box = graph.yj2l(node);
                        dx = box.X - nodeData.Tqpt;
                        dy = box.Y - nodeData.Rqpr;
                    }
                    // Two extra slots hold the ports, which take offset but are never shifted by
                    // dx and dy.
                    var points = new fhpl[length + 2];
                    var sourcePoint = graph.ajbS(edge);
                    var targetPoint = graph.wjaN(edge);
                    if (sourcePoint.X < targetPoint.X)
                    {
                        points[0] = new fhpl(sourcePoint.X, sourcePoint.Y + offset);
                        for (int index = 0; index < length; ++index)
                        {
                            var point = path.kje9(index);
                            points[index + 1] = new fhpl(dx + point.X, dy + point.Y + offset);
                        }
                        points[points.Length - 1] = new fhpl(targetPoint.X, targetPoint.Y + offset);
                    }
                    else
                    {
                        // The target is the left end here, so the bend points are copied backwards
                        // to keep the ports first and last.
                        points[0] = new fhpl(targetPoint.X, targetPoint.Y + offset);
                        int target = 1;
                        for (int index = length - 1; index >= 0; --index)
                        {
                            var point = path.kje9(index);
                            points[target++] = new fhpl(dx + point.X, dy + point.Y + offset);
                        }
                        points[points.Length - 1] = new fhpl(sourcePoint.X, sourcePoint.Y + offset);
                    }
                    profile.KY6z(ToProfile(points));
                }
                else if (length >= 2)
                {
                    // Label offsets are indexed by the original point index, so in the reversed
                    // branch each offset still stays with its own point.
                    var points = new fhpl[length];
                    double firstX = path.kje9(0).X;
                    double lastX = path.kje9(length - 1).X;
                    // firstX and lastX are the X of the first and last path point, not of the
                    // ports, and decide both the copying order and the direction passed to the
                    // label provider.
                    double[] offsets = this.GetLabelOffsets(graph, edge, firstX, lastX);
                    if (firstX < lastX)
                    {
                        for (int index = 0; index < length; ++index)
                        {
                            var point = path.kje9(index);
                            points[index] = new fhpl(point.X, point.Y + offsets[index]);
                        }
                    }
                    else
                    {
                        int target = 0;
                        for (int index = length - 1; index >= 0; --index)
                        {
                            var point = path.kje9(index);
                            points[target++] = new fhpl(point.X, point.Y + offsets[index]);
                        }
                    }
                    profile.KY6z(ToProfile(points));
                }
            }
        }

        /// <summary>
        /// Turns a polyline into straight pieces: each consecutive pair with different X becomes
        /// one piece from minX to maxX, starting at the Y of its left point with slope dy/dx, set
        /// on segment through WY6D and passed to profile.KY6z. Pairs with equal X are skipped, so
        /// vertical runs add nothing. Example: (20,30) then (0,10) gives minX 0, maxX 20, startY 10
        /// and slope 1. The one segment object is reset with TY6a after each piece and reused.
        /// </summary>
        private static zh1E ToProfile(fhpl[] points)
        {
            var profile = new zh1E(double.MinValue);
            var segment = new zh1E(double.MinValue);
            for (int index = 1; index < points.Length; ++index)
            {
                var current = points[index];
                var previous = points[index - 1];
                double minX = Math.Min(previous.X, current.X);
                double maxX = Math.Max(previous.X, current.X);
                if (minX != maxX)
                {
                    double slope = 0.0;
                    double startY;
                    double endY;
                    if (previous.X < current.X)
                    {
                        startY = previous.Y;
                        endY = current.Y;
                    }
                    else
                    {
                        startY = current.Y;
                        endY = previous.Y;
                    }
                    if (endY != startY)
                        slope = (endY - startY) / (maxX - minX);
                    segment.WY6D(minX, maxX, startY, slope);
                    profile.KY6z(segment);
                    segment.TY6a(double.MinValue, double.MaxValue, double.MinValue);
                }
            }
            return profile;
        }

        /// <summary>
        /// Returns one vertical offset per path point, all 0 unless the edge has labels and the
        /// extent filled by labelProvider.a has a positive extent[1]. Then the first pair of
        /// consecutive points whose LhpO values differ by less than 0.99 both get extent[1], and
        /// the search stops. Example: LhpO values 50, 80, 80.5 give offsets 0, h, h.
        /// </summary>
        private double[] GetLabelOffsets(
          LqyC graph,
          zaldaNia.Algorithms.Edge edge,
          double firstX,
          double lastX)
        {
            var path = graph.Pj2h(edge);
            var offsets = new double[path.Jjep()];
            if (this.labelProvider != null)
            {
                var labels = this.labelProvider.a(graph, edge);
                if (labels != null && labels.Length != 0)
                {
                    var extent = new double[2];
                    // firstX < lastX is passed as the direction argument, the same test the caller
                    // uses to order the points.
                    this.labelProvider.a(graph, edge, (sbyte)0, extent, true, (firstX < lastX), this.dataProvider);
                    double height = extent[1];
                    if (height > 0.0)
                    {
                        for (int index = 1; index < path.Jjep(); ++index)
                        {
                            var previous = path.kje9(index - 1);
                            var current = path.kje9(index);
                            // Only the first nearly level pair is marked; later level pairs keep
                            // 0.
                            if (Math.Abs(previous.LhpO - current.LhpO) < 0.99)
                            {
                                offsets[index - 1] = height;
                                offsets[index] = height;
                                break;
                            }
                        }
                    }
                }
            }
            return offsets;
        }

        /// <summary>
        /// For each non-label layer, walks its nodes in list order and handles each edge whose
        /// other end was passed earlier in the same layer, so each such edge is handled once from
        /// its later end. For it, the nodes between the two ends are counted and the edge's Ojt6
        /// flag is set from the two counts. Returns how many edges reached the counting step,
        /// summed over all layers.
        /// </summary>
        public virtual int a(LqyC graph, TVhJ layers, pVhg layoutData, Iqqv output)
        {
            int count = 0;
            // Cleared for each layer; holds in order the cells of the nodes already passed, and
            // the code uses an opposite node's GjgK as its index.
            IList<object> visitedCells = new Lqf3(120);
            for (int layerIndex = 0; layerIndex < layers.Size(); ++layerIndex)
            {
                var layer = layers.Hjgy(layerIndex);
                if (layer.Wjg7 == olD3.Label)
                    continue;
                visitedCells.Clear();
                for (var cell = layer.fj5h.kqOD; cell != null; cell = cell.ShGg())
                {
                    var node = (rAp6)cell.AhGX;
                    var nodeData = layoutData.rjgw(node);
                    if (nodeData.DjgN() > 0)
                    {
                        for (var edgeCell = nodeData.ljgM(); edgeCell != null; edgeCell = edgeCell.ShGg())
                        {
                            var edge = (zaldaNia.Algorithms.Edge)edgeCell.AhGX;
                            var edgeData = layoutData.Ajgf(edge);
                            if (edgeData.Wjg7 == EdgeDataType.SelfLoop)
                                continue;
                            // Edges whose source or target gets a non-null result from
                            // labelProvider.c are skipped.
                            if (this.labelProvider.c(edge.Source) != null || this.labelProvider.c(edge.Target) != null)
                                continue;
                            var opposite = edge.jAye(node);
                            var oppositeType = layoutData.rjgw(opposite).Wjg7;
                            // Only Normal, Proxy, GroupProxy and Box nodes at the other end
                            // qualify.
                            if (oppositeType != HierarchicNodeType.Normal && oppositeType != HierarchicNodeType.Proxy &&
                                oppositeType != HierarchicNodeType.GroupProxy && oppositeType != HierarchicNodeType.Box)
                                continue;
                            int oppositePosition = layoutData.rjgw(opposite).GjgK();
                            // An opposite node whose GjgK is not yet below the number of passed
                            // cells lies at this node or later and is handled when that node is
                            // reached.
                            if (oppositePosition >= visitedCells.Count)
                                continue;
                            // Each end constraint must be null or pass vjIS, WjIf or TjIZ;
                            // otherwise the edge is skipped and the count is not raised.
                            var sourceConstraint = edgeData.yjt7();
                            if (!(sourceConstraint == null || sourceConstraint.vjIS() ||
                                  sourceConstraint.WjIf() || sourceConstraint.TjIZ()))
                                continue;
                            var targetConstraint = edgeData.yjtk();
                            if (!(targetConstraint == null || targetConstraint.vjIS() ||
                                  targetConstraint.WjIf() || targetConstraint.TjIZ()))
                                continue;

                            ++count;
                            var first = (HhGx)visitedCells[oppositePosition];
                            var from = first;
                            var to = cell;
                            // from and to bound the walk. from begins at the opposite node's cell
                            // and moves one step on unless the constraint at that end passes TjIZ;
                            // to moves one step past the current node when the constraint at the
                            // current end passes WjIf. So with TjIZ the opposite node itself is
                            // counted, and with WjIf the current node is.
                            if ((object)edge.Source == (object)opposite)
                            {
                                if (sourceConstraint == null || !sourceConstraint.TjIZ())
                                    from = first.ShGg();
                                if (targetConstraint != null && targetConstraint.WjIf())
                                    to = to.ShGg();
                            }
                            else
                            {
                                if (targetConstraint == null || !targetConstraint.TjIZ())
                                    from = first.ShGg();
                                if (sourceConstraint != null && sourceConstraint.WjIf())
                                    to = to.ShGg();
                            }

                            // Walks from from up to but not including to, adding each node's YAp5
                            // and XApW, plus one per edge of that node whose other end's GjgK is
                            // below oppositePosition or above visitedCells.Count; such an edge
                            // goes to upperCount when its pjtc flag is set, otherwise to
                            // lowerCount.
                            int upperCount = 0;
                            int lowerCount = 0;
                            while ((object)from != (object)to)
                            {
                                var between = (rAp6)from.AhGX;
                                upperCount += between.YAp5();
                                lowerCount += between.XApW();
                                var betweenData = layoutData.rjgw(between);
                                if (betweenData.DjgN() > 0)
                                {
                                    for (var otherCell = betweenData.ljgM(); otherCell != null; otherCell = otherCell.ShGg())
                                    {
                                        var other = (zaldaNia.Algorithms.Edge)otherCell.AhGX;
                                        int position = layoutData.rjgw(other.jAye(between)).GjgK();
                                        if (position < oppositePosition || position > visitedCells.Count)
                                        {
                                            if (layoutData.Ajgf(other).pjtc())
                                                ++upperCount;
                                            else
                                                ++lowerCount;
                                        }
                                    }
                                }
                                from = from.ShGg();
                            }

                            // Equal counts leave the flag as it was. Otherwise Ojt6 gets true when
                            // upperCount is the smaller, e.g. 1 against 3 gives true and 3 against
                            // 1 false.
                            if (upperCount != lowerCount)
                            {
                                var original = edgeData.Yjgo() != null ? edgeData.Yjgo() : edge;
                                // The filter is asked about the Yjgo edge when there is one,
                                // otherwise about the edge itself.
                                if (!this.specialEdgeFilter.a(original))
                                    edgeData.Ojt6(upperCount < lowerCount);
                            }
                        }
                    }
                    // The cell is added after its edges are handled, so edges from this node to
                    // itself or to later nodes wait until the later node is reached.
                    visitedCells.Add((object)cell);
                }
            }
            return count;
        }

        /// <summary>
        /// Registers one segment with segmentRouter per non-self-loop edge that starts at a node of
        /// layer and whose pjtc flag equals upper, then writes one vertical bound: fqmc gets minY
        /// when upper, Hqmk gets maxY otherwise. Each end can set the bound, either from a fixed
        /// East or West path point or, at a Normal or Group node, from its port, minimum segment
        /// length and inset. An end giving neither leaves the double.MaxValue or double.MinValue
        /// starting value.
        /// </summary>
        public virtual void a(LqyC graph, Eq1q segmentRouter, UVhs layer, bool upper, double offset, jqed condition)
        {
            for (var cell = layer.fj5h.kqOD; cell != null; cell = cell.ShGg())
            {
                var node = (rAp6)cell.AhGX;
                var nodeData = this.dataProvider.rjgw(node);
                if (nodeData.DjgN() <= 0)
                    continue;
                for (var edgeCell = nodeData.ljgM();
                     edgeCell != null;
                     edgeCell = edgeCell.ShGg())
                {
                    var edge = (zaldaNia.Algorithms.Edge)edgeCell.AhGX;
                    if ((object)edge.Source != (object)node)
                        continue;
                    if (upper != this.b(this.dataProvider, edge))
                        continue;
                    double minY = double.MaxValue;
                    double maxY = double.MinValue;
                    var edgeData = this.dataProvider.Ajgf(edge);
                    if (edgeData.Wjg7 == EdgeDataType.SelfLoop)
                        continue;

                    fhpl sourcePoint;
                    var sourceConstraint = edgeData.yjt7();
                    if (sourceConstraint != null &&
                        (sourceConstraint.BjIn() == Nqzi.East || sourceConstraint.BjIn() == Nqzi.West))
                    {
                        // With an East or West constraint the first path point stands for the
                        // source, and its LhpO plus offset is the bound.
                        sourcePoint = graph.Pj2h(edge).kje9(0);
                        if (upper)
                            minY = sourcePoint.LhpO + offset;
                        else
                            maxY = sourcePoint.LhpO + offset;
                    }
                    else
                    {
                        // Otherwise the ajbS port is used. For upper the bound is its LhpO plus
                        // offset minus the minimum segment length and the node's ilqY inset; for
                        // lower it is its LhpO plus the length and the Mlq3 inset. Example: LhpO
                        // 100, offset 5, length 10 and ilqY 3 give minY 92.
                        sourcePoint = graph.ajbS(edge);
                        var sourceData = this.dataProvider.rjgw(edge.Source);
                        if (upper)
                        {
                            if (IsNormalOrGroup(sourceData))
                                minY = sourcePoint.LhpO + offset -
                                       this.GetMinimumSegmentLength(this.dataProvider, edge, true) -
                                       GetInsets(sourceData).ilqY;
                        }
                        else if (IsNormalOrGroup(sourceData))
                        {
                            maxY = sourcePoint.LhpO + this.GetMinimumSegmentLength(this.dataProvider, edge, true) +
                                   GetInsets(sourceData).Mlq3;
                        }
                    }

                    fhpl targetPoint;
                    var targetConstraint = edgeData.yjtk();
                    if (targetConstraint != null &&
                        (targetConstraint.BjIn() == Nqzi.East || targetConstraint.BjIn() == Nqzi.West))
                    {
                        var path = graph.Pj2h(edge);
                        targetPoint = path.kje9(path.Jjep() - 1);
                        if (upper)
                            minY = Math.Min(minY, targetPoint.LhpO + offset);
                        else
                            maxY = Math.Max(maxY, targetPoint.LhpO + offset);
                    }
                    else
                    {
                        targetPoint = graph.wjaN(edge);
                        var targetData = this.dataProvider.rjgw(edge.Target);
                        if (upper)
                        {
                            if (IsNormalOrGroup(targetData))
                                minY = Math.Min(minY,
                                                targetPoint.LhpO + offset -
                                                this.GetMinimumSegmentLength(this.dataProvider, edge, false) -
                                                GetInsets(targetData).ilqY);
                        }
                        else if (IsNormalOrGroup(targetData))
                        {
                            maxY = Math.Max(maxY,
                                            targetPoint.LhpO + this.GetMinimumSegmentLength(this.dataProvider, edge, false) +
                                            GetInsets(targetData).Mlq3);
                        }
                    }

                    double distance = this.a(graph, this.dataProvider, edge);
                    var extent = new double[2];
                    bool leftToRight = sourcePoint.rhp3 < targetPoint.rhp3;
                    Bhm5 labelSize = this.labelProvider.a(graph, edge, (sbyte)0, extent, true, leftToRight, this.dataProvider);
                    double thickness = this.GetThickness(edge, this.dataProvider);
                    // Half of how far the label width EhmX exceeds the horizontal distance between
                    // the ports. Example: width 100 with ports 40 apart gives 30; going left to
                    // right from 0 to 40, the segment then spans -30 to 70.
                    double overhang = (labelSize.EhmX - Math.Abs(sourcePoint.rhp3 - targetPoint.rhp3)) * 0.5;
                    Eq1q.oqm3 segment;
                    // The widened call is used only when the label overhangs, condition is
                    // non-null and condition.a accepts the edge; otherwise only the port rhp3
                    // values are passed. Both calls pass !upper for each end, the negated
                    // IsOrthogonal result and Rl8D.a of the edge data the same way.
                    if (overhang > 0.0 && condition != null && condition.a(edge, this.dataProvider))
                    {
                        double start;
                        double end;
                        if (leftToRight)
                        {
                            start = sourcePoint.rhp3 - overhang;
                            end = targetPoint.rhp3 + overhang;
                        }
                        else
                        {
                            start = sourcePoint.rhp3 + overhang;
                            end = targetPoint.rhp3 - overhang;
                        }
                        segment = segmentRouter.a(edge, thickness, distance, distance, extent[0], extent[1],
                                                  start, sourcePoint.rhp3, !upper, end, targetPoint.rhp3, !upper,
                                                  !this.IsOrthogonal(this.dataProvider, edge),
                                                  Rl8D.a(this.dataProvider.Ajgf(edge)));
                    }
                    else
                    {
                        segment = segmentRouter.a(edge, thickness, distance, distance, extent[0], extent[1],
                                                  sourcePoint.rhp3, !upper, targetPoint.rhp3, !upper,
                                                  !this.IsOrthogonal(this.dataProvider, edge),
                                                  Rl8D.a(this.dataProvider.Ajgf(edge)));
                    }
                    // Only the bound for the side being processed is written; the other one keeps
                    // whatever the router set.
                    if (upper)
                        segment.fqmc = minY;
                    else
                        segment.Hqmk = maxY;
                }
            }
        }

        /// <summary>
        /// The data is cast straight to xq33, so this expects that type; callers here only use it
        /// after IsNormalOrGroup holds.
        /// </summary>
        private static Wlql GetInsets(oVhv nodeData)
        {
            return ((xq33)(object)nodeData).p();
        }

        private static bool IsNormalOrGroup(oVhv nodeData)
        {
            return nodeData.Wjg7 == HierarchicNodeType.Normal || nodeData.Wjg7 == HierarchicNodeType.Group;
        }

        /// <summary>
        /// Picks the minimum length of the segment at one end. The njtM flag swaps which value
        /// applies: at the source njtM selects ajN4, or 15 without a descriptor, and otherwise
        /// ljNy, or 10; at the target the choice is reversed. Example: njtM true and no descriptor
        /// gives 15 at the source and 10 at the target.
        /// </summary>
        private double GetMinimumSegmentLength(
          pVhg layoutData,
          zaldaNia.Algorithms.Edge edge,
          bool atSource)
        {
            var edgeData = layoutData.Ajgf(edge);
            var descriptor = edgeData.SjtE();
            if (descriptor != null)
            {
                if (atSource)
                {
                    if (edgeData.njtM())
                        return descriptor.ajN4();
                    return descriptor.ljNy();
                }
                if (edgeData.njtM())
                    return descriptor.ljNy();
                return descriptor.ajN4();
            }
            if (atSource)
            {
                if (edgeData.njtM())
                    return 15.0;
                return 10.0;
            }
            if (edgeData.njtM())
                return 10.0;
            return 15.0;
        }

        /// <summary>
        /// Reads the graph's data provider registered under Rl8D.BlIG and casts its value for the
        /// graph to Bhm5; no provider gives null.
        /// </summary>
        private Bhm5 GetGraphSpacing(zaldaNia.Algorithms.Graph graph)
        {
            IDataProvider provider = graph.ijb7(Rl8D.BlIG);
            if (provider == null)
                return null;
            return (Bhm5)provider.Get(graph);
        }

        /// <summary>
        /// The edge's minimum distance: the SjtE descriptor's bYHC, or minimumEdgeDistance when
        /// there is no descriptor, plus half of the spacing's rhmJ when a spacing exists and either
        /// end node is a Box. Example: rhmJ 20, one Box end and no descriptor give 10 + 10 = 20.
        /// </summary>
        protected virtual double a(
          LqyC graph,
          pVhg layoutData,
          zaldaNia.Algorithms.Edge edge)
        {
            double extra = 0.0;
            var spacing = this.GetGraphSpacing((zaldaNia.Algorithms.Graph)graph);
            if (spacing != null)
            {
                var sourceType = layoutData.rjgw(edge.Source).Wjg7;
                var targetType = layoutData.rjgw(edge.Target).Wjg7;
                if (sourceType == HierarchicNodeType.Box || targetType == HierarchicNodeType.Box)
                    extra = spacing.rhmJ * 0.5;
            }
            var descriptor = layoutData.Ajgf(edge).SjtE();
            double distance;
            if (descriptor != null)
            {
                distance = descriptor.bYHC();
            }
            else
            {
                distance = this.minimumEdgeDistance;
            }
            return extra + distance;
        }

        /// <summary>
        /// Routes all given edges between source and target through a new Eq1q and returns the
        /// rectangle they need, or null for an empty list. A first pass calls tjeT on each path and
        /// registers one segment per edge with its vertical span widened by label extents; LjN3 is
        /// then called once; a second pass reads each segment back with b(edge), writes the bends
        /// and widens the horizontal bounds. minimumDistance only affects those horizontal bounds.
        /// </summary>
        public virtual DqDb a(
          LqyC graph,
          pVhg layoutData,
          rAp6 source,
          rAp6 target,
          IList<object> edges,
          double minimumDistance)
        {
            if (edges.Count <= 0)
                return null;
            var sourceBox = graph.yj2l(source);
            var targetBox = graph.yj2l(target);
            var segmentRouter = new Eq1q(this.grid, khli.shl7(graph));
            double minWidth = 0.0;
            segmentRouter.c(0.0);
            segmentRouter.a(true);
            segmentRouter.d(double.NaN);
            double minY = double.MaxValue;
            double maxY = double.MinValue;
            for (int index = 0; index < edges.Count; ++index)
            {
                var edge = (zaldaNia.Algorithms.Edge)edges[index];
                var path = graph.Pj2h(edge);
                path.tjeT();
                double distance = this.a(graph, layoutData, edge);
                // In the incoming branch sourceY and targetY still mean the edge's own ends, each
                // taken from the other box, and the segment is registered from targetY; so every
                // segment runs from this call's source box to its target box.
                bool outgoing = (object)edge.Source == (object)source;
                double firstLength = this.GetMinimumSegmentLength(layoutData, edge, outgoing);
                double lastLength = this.GetMinimumSegmentLength(layoutData, edge, !outgoing);
                double thickness = this.GetThickness(edge, layoutData);
                var firstExtent = new double[2];
                var firstSize = new Bhm5(0.0, 0.0);
                var secondExtent = new double[2];
                var secondSize = new Bhm5(0.0, 0.0);
                if (outgoing)
                {
                    if (this.labelProvider != null)
                    {
                        firstSize = this.labelProvider.a(graph, edge, (sbyte)0, firstExtent, true, true, (sbyte)2, layoutData);
                        secondSize = this.labelProvider.a(graph, edge, (sbyte)0, secondExtent, true, true, (sbyte)1, layoutData);
                    }
                    // An end's Y is the box Y plus half its Vj2V plus that port's LhpO.
                    double sourceY = sourceBox.Y + sourceBox.Vj2V * 0.5 + path.SourcePoint.LhpO;
                    double targetY = targetBox.Y + targetBox.Vj2V * 0.5 + path.TargetPoint.LhpO;
                    double sourceOffset;
                    double targetOffset;
                    // The end with the larger Y gets extent[1] added, the other end extent[0]
                    // subtracted, each at least enough to hold the other label shifted by the
                    // height difference. Example: sourceY 100, targetY 60, firstExtent[1] 5 and
                    // secondExtent[1] 50 give sourceOffset max(5, 50 - 40) = 10.
                    if (sourceY >= targetY)
                    {
                        sourceOffset = Math.Max(firstExtent[1], secondExtent[1] - sourceY + targetY);
                        targetOffset = -Math.Max(secondExtent[0], firstExtent[0] - sourceY + targetY);
                    }
                    else
                    {
                        sourceOffset = -Math.Max(firstExtent[0], secondExtent[0] - targetY + sourceY);
                        targetOffset = Math.Max(secondExtent[1], firstExtent[1] - targetY + sourceY);
                    }
                    // minY and maxY collect the span of all edges after these offsets and become
                    // the rectangle's top and height.
                    minY = Math.Min(minY, Math.Min(sourceY + sourceOffset, targetY + targetOffset));
                    maxY = Math.Max(maxY, Math.Max(sourceY + sourceOffset, targetY + targetOffset));
                    var edgeData = layoutData.Ajgf(edge);
                    var descriptor = edgeData.SjtE();
                    double cornerOffset = GetCornerOffset(edgeData);
                    // Non-orthogonal edges add the result of grid.a for their corner offset to
                    // both distances; orthogonal ones add nothing.
                    double gridOffset = this.IsOrthogonal(layoutData, edge) ? 0.0 : this.grid.a(cornerOffset);
                    var segment = segmentRouter.a(edge, thickness,
                                                  Math.Max(distance, firstSize.EhmX) + gridOffset,
                                                  Math.Max(distance, secondSize.EhmX) + gridOffset,
                                                  sourceY + sourceOffset, true, targetY + targetOffset,
                                                  false, false, 0.0);
                    segment.Hqmk = firstLength;
                    segment.YqmN = 0.0;
                    // minWidth keeps, over edges with a descriptor, the largest of kjzU minus the
                    // vertical distance, firstLength and lastLength; the returned width is never
                    // below it. Example: kjzU 40 with ends 15 apart and lengths 15 and 10 gives
                    // 25.
                    if (descriptor != null)
                        minWidth = Math.Max(minWidth,
                                            Math.Max(Math.Max(descriptor.kjzU() - Math.Abs(sourceY - targetY), firstLength),
                                                     lastLength));
                }
                else
                {
                    if (this.labelProvider != null)
                    {
                        firstSize = this.labelProvider.a(graph, edge, (sbyte)0, firstExtent, true, false, (sbyte)2, layoutData);
                        secondSize = this.labelProvider.a(graph, edge, (sbyte)0, secondExtent, true, false, (sbyte)1, layoutData);
                    }
                    double targetY = sourceBox.Y + sourceBox.Vj2V * 0.5 + path.TargetPoint.LhpO;
                    double sourceY = targetBox.Y + targetBox.Vj2V * 0.5 + path.SourcePoint.LhpO;
                    double sourceOffset;
                    double targetOffset;
                    if (sourceY < targetY)
                    {
                        sourceOffset = -Math.Max(firstExtent[0], secondExtent[0] - targetY + sourceY);
                        targetOffset = Math.Max(secondExtent[1], firstExtent[1] - targetY + sourceY);
                    }
                    else
                    {
                        sourceOffset = Math.Max(firstExtent[1], secondExtent[1] - sourceY + targetY);
                        targetOffset = -Math.Max(secondExtent[0], firstExtent[0] - sourceY + targetY);
                    }
                    minY = Math.Min(minY, Math.Min(sourceY + sourceOffset, targetY + targetOffset));
                    maxY = Math.Max(maxY, Math.Max(sourceY + sourceOffset, targetY + targetOffset));
                    var edgeData = layoutData.Ajgf(edge);
                    var descriptor = edgeData.SjtE();
                    double cornerOffset = GetCornerOffset(edgeData);
                    double gridOffset = this.IsOrthogonal(layoutData, edge) ? 0.0 : this.grid.a(cornerOffset);
                    var segment = segmentRouter.a(edge, thickness,
                                                  Math.Max(distance, secondSize.EhmX) + gridOffset,
                                                  Math.Max(distance, firstSize.EhmX) + gridOffset,
                                                  targetY + targetOffset, true, sourceY + sourceOffset,
                                                  false, false, 0.0);
                    segment.Hqmk = firstLength;
                    segment.YqmN = 0.0;
                    if (descriptor != null)
                        minWidth = Math.Max(minWidth,
                                            Math.Max(Math.Max(descriptor.kjzU() - Math.Abs(sourceY - targetY), firstLength),
                                                     lastLength));
                }
            }

            // Called once, after every segment is registered and before any is read back.
            segmentRouter.LjN3();
            double minX = double.MaxValue;
            double maxX = double.MinValue;
            for (int index = 0; index < edges.Count; ++index)
            {
                var edge = (zaldaNia.Algorithms.Edge)edges[index];
                var path = graph.Pj2h(edge);
                var segment = segmentRouter.b(edge);
                // Edges without a segment or with a NaN Mqm6 get no new bends and leave the bounds
                // alone.
                if (segment == null || double.IsNaN(segment.Mqm6))
                    continue;
                var sourcePoint = path.SourcePoint;
                var targetPoint = path.TargetPoint;
                bool outgoing = (object)edge.Source == (object)source;
                double startY;
                double endY;
                if (outgoing)
                {
                    startY = sourceBox.Y + sourceBox.Vj2V * 0.5 + sourcePoint.LhpO;
                    endY = targetBox.Y + targetBox.Vj2V * 0.5 + targetPoint.LhpO;
                }
                else
                {
                    startY = targetBox.Y + targetBox.Vj2V * 0.5 + sourcePoint.LhpO;
                    endY = sourceBox.Y + sourceBox.Vj2V * 0.5 + targetPoint.LhpO;
                }
                // A level edge with equal Ys and no labels gets no bends and does not count for
                // minX or maxX.
                if (startY == endY && !this.HasLabels(edge, graph))
                    continue;
                double firstLength = this.GetMinimumSegmentLength(layoutData, edge, outgoing);
                double lastLength = this.GetMinimumSegmentLength(layoutData, edge, !outgoing);
                // The extent reaches from Mqm6 minus the largest of xqme, the first length and
                // minimumDistance to Mqm6 plus the largest of Pqm2, the last length and
                // minimumDistance. Example: Mqm6 50, xqme 5, firstLength 15 and minimumDistance 10
                // give 35 on the left.
                minX = Math.Min(minX, segment.Mqm6 - Math.Max(segment.xqme, Math.Max(firstLength, minimumDistance)));
                maxX = Math.Max(maxX, segment.Mqm6 + Math.Max(segment.Pqm2, Math.Max(lastLength, minimumDistance)));
                double x = segment.Mqm6;
                // Orthogonal edges get two bends at x, one at each end's Y.
                if (this.IsOrthogonal(layoutData, edge))
                {
                    path.ojeF(x, startY);
                    path.ojeF(x, endY);
                    continue;
                }
                var edgeData = layoutData.Ajgf(edge);
                // The other edges use 45-degree corners whose size is grid.a applied to the corner
                // offset.
                double bend = this.grid.a(GetCornerOffset(edgeData));
                if (outgoing)
                {
                    // The branch depends on segment.a() being 2 and on the edge direction, and
                    // each branch uses one signed Y difference. When it is at most 2 * bend only
                    // two points are added, forming one diagonal through x; otherwise four points
                    // cut both corners by bend. Example: startY 0, endY 10 and bend 7.07: 10 <=
                    // 14.14, so the points are (x - 5, 0) and (x + 5, 10).
                    if (segment.a() == 2)
                    {
                        if (endY - startY <= 2.0 * bend)
                        {
                            path.ojeF(x - (endY - startY) * 0.5, startY);
                            path.ojeF(x + (endY - startY) * 0.5, endY);
                        }
                        else
                        {
                            path.ojeF(x - bend, startY);
                            path.ojeF(x, startY + bend);
                            path.ojeF(x, endY - bend);
                            path.ojeF(x + bend, endY);
                        }
                    }
                    else
                    {
                        if (startY - endY <= 2.0 * bend)
                        {
                            path.ojeF(x - (startY - endY) * 0.5, startY);
                            path.ojeF(x + (startY - endY) * 0.5, endY);
                        }
                        else
                        {
                            path.ojeF(x - bend, startY);
                            path.ojeF(x, startY - bend);
                            path.ojeF(x, endY + bend);
                            path.ojeF(x + bend, endY);
                        }
                    }
                }
                else
                {
                    // An incoming edge's path starts at the target box, so the X offsets are
                    // mirrored.
                    if (segment.a() == 2)
                    {
                        if (startY - endY <= 2.0 * bend)
                        {
                            path.ojeF(x + (startY - endY) * 0.5, startY);
                            path.ojeF(x - (startY - endY) * 0.5, endY);
                        }
                        else
                        {
                            path.ojeF(x + bend, startY);
                            path.ojeF(x, startY - bend);
                            path.ojeF(x, endY + bend);
                            path.ojeF(x - bend, endY);
                        }
                    }
                    else
                    {
                        if (endY - startY <= 2.0 * bend)
                        {
                            path.ojeF(x + (endY - startY) * 0.5, startY);
                            path.ojeF(x - (endY - startY) * 0.5, endY);
                        }
                        else
                        {
                            path.ojeF(x + bend, startY);
                            path.ojeF(x, startY + bend);
                            path.ojeF(x, endY - bend);
                            path.ojeF(x - bend, endY);
                        }
                    }
                }
            }

            // When grid.b() holds, minX and maxX go through grid.b and grid.a, and if the width is
            // not a multiple of twice the value grid.a() returns, minX moves left by that value
            // once. Example: value 10, minX 10, maxX 40: 30 % 20 = 10, so minX becomes 0 and the
            // width 40.
            if (this.grid.b())
            {
                double spacing = this.grid.a();
                minX = this.grid.b(minX);
                maxX = this.grid.a(maxX);
                if ((maxX - minX) % (2.0 * spacing) != 0.0)
                    minX -= spacing;
            }
            // minX above maxX means no edge reached the bounds step, so the rectangle starts at x
            // 0 and is minWidth wide.
            if (minX > maxX)
                return new DqDb(0.0, minY, minWidth, maxY - minY);
            return new DqDb(minX, minY, Math.Max(minWidth, maxX - minX), maxY - minY);
        }

        /// <summary>
        /// False when there is no labelProvider or it returns null or an empty array for the edge.
        /// </summary>
        private bool HasLabels(zaldaNia.Algorithms.Edge edge, LqyC graph)
        {
            if (this.labelProvider != null)
            {
                var labels = this.labelProvider.a(graph, edge);
                if (labels != null)
                    return labels.Length != 0;
                return false;
            }
            return false;
        }

        /// <summary>
        /// Falls back to defaultThickness when no layout data is given or it holds no data for the
        /// edge.
        /// </summary>
        private double GetThickness(zaldaNia.Algorithms.Edge edge, pVhg layoutData)
        {
            if (layoutData == null)
                return this.defaultThickness;
            if (layoutData.Ajgf(edge) == null)
                return this.defaultThickness;
            return layoutData.Ajgf(edge).Thickness;
        }

        /// <summary>
        /// Without layout data, edge data or a SjtE descriptor the edge counts as orthogonal.
        /// Otherwise one style value of zj7c is compared with alDJ.Orthogonal, chosen in order:
        /// aYpB when TouchesSpecialNode holds, else PYpk for a same-layer edge, else HYpM. An edge
        /// meeting both tests is judged by aYpB.
        /// </summary>
        private bool IsOrthogonal(pVhg layoutData, zaldaNia.Algorithms.Edge edge)
        {
            if (layoutData != null)
            {
                if (layoutData.Ajgf(edge) != null && layoutData.Ajgf(edge).SjtE() != null)
                {
                    UlwE style = layoutData.Ajgf(edge).SjtE().zj7c;
                    if (TouchesSpecialNode(edge, layoutData))
                        return style.aYpB() == alDJ.Orthogonal;
                    if (IsSameLayer(edge, layoutData))
                        return style.PYpk() == alDJ.Orthogonal;
                    return style.HYpM() == alDJ.Orthogonal;
                }
                return true;
            }
            return true;
        }

        /// <summary>
        /// With a Yjgo edge, any Box among the current or Yjgo end nodes gives false, and otherwise
        /// the Yjgo edge's end nodes decide by their JjgX; without one the edge's own end nodes
        /// decide.
        /// </summary>
        private static bool IsSameLayer(zaldaNia.Algorithms.Edge edge, pVhg layoutData)
        {
            var original = layoutData.Ajgf(edge).Yjgo();
            var sourceData = layoutData.rjgw(edge.Source);
            var targetData = layoutData.rjgw(edge.Target);
            if (original != null)
            {
                var originalSourceData = layoutData.rjgw(original.Source);
                var originalTargetData = layoutData.rjgw(original.Target);
                if (IsBox(sourceData) || IsBox(targetData) || IsBox(originalSourceData) || IsBox(originalTargetData))
                    return false;
                return originalSourceData.JjgX() == originalTargetData.JjgX();
            }
            return sourceData.JjgX() == targetData.JjgX();
        }

        /// <summary>
        /// Null data counts as not a Box, which TouchesSpecialNode relies on for edges without a
        /// Yjgo edge.
        /// </summary>
        private static bool IsBox(oVhv nodeData)
        {
            if (nodeData == null)
                return false;

            return nodeData.Wjg7 == HierarchicNodeType.Box;
        }

        /// <summary>
        /// True when either end node is a SourceGroupNode or TargetGroupNode, or when any of the
        /// current end nodes or, if present, the Yjgo edge's end nodes is a Box.
        /// </summary>
        private static bool TouchesSpecialNode(zaldaNia.Algorithms.Edge edge, pVhg layoutData)
        {
            var sourceData = layoutData.rjgw(edge.Source);
            var targetData = layoutData.rjgw(edge.Target);
            var original = layoutData.Ajgf(edge).Yjgo();
            oVhv originalSourceData;
            if (original != null)
            {
                originalSourceData = layoutData.rjgw(original.Source);
            }
            else
            {
                originalSourceData = null;
            }
            oVhv originalTargetData;
            if (original != null)
            {
                originalTargetData = layoutData.rjgw(original.Target);
            }
            else
            {
                originalTargetData = null;
            }
            if (sourceData.Wjg7 == HierarchicNodeType.SourceGroupNode || sourceData.Wjg7 == HierarchicNodeType.TargetGroupNode)
                return true;
            if (targetData.Wjg7 == HierarchicNodeType.SourceGroupNode || targetData.Wjg7 == HierarchicNodeType.TargetGroupNode)
                return true;
            if (IsBox(sourceData) || IsBox(targetData) || IsBox(originalSourceData))
                return true;
            return IsBox(originalTargetData);
        }

        /// <summary>
        /// For each non-label layer, walks the nodes with a running position and gives facing side
        /// constraints to edges joining a node to an earlier node of the same layer: the current
        /// end gets West and the earlier end East, each keeping its old VjIt value. The edge is
        /// first passed to output.PjtF. Only Normal, Proxy, GroupProxy, Box and Connector nodes are
        /// examined, and edges matched by specialEdgeFilter are skipped.
        /// </summary>
        public virtual void b(
          LqyC graph,
          TVhJ layers,
          pVhg layoutData,
          Iqqv output)
        {
            for (int layerIndex = 0; layerIndex < layers.Size(); ++layerIndex)
            {
                var layer = layers.Hjgy(layerIndex);
                if (layer.Wjg7 != olD3.Label)
                {
                    int position = 0;
                    var nodes = layer.fj5h;
                    // -1 lets edges reach back to any earlier node until a Normal node or a node
                    // whose edges were changed has been passed.
                    int lastPosition = -1;
                    var cell = nodes.kqOD;
                    while (cell != null)
                    {
                        var node = (rAp6)cell.AhGX;
                        var nodeData = layoutData.rjgw(node);
                        var nodeType = nodeData.Wjg7;
                        bool changed = false;
                        switch (nodeType)
                        {
                            case HierarchicNodeType.Normal:
                            case HierarchicNodeType.Proxy:
                            case HierarchicNodeType.GroupProxy:
                            case HierarchicNodeType.Box:
                            case HierarchicNodeType.Connector:
                                for (var edgeCell = nodeData.ljgM();
                                     edgeCell != null;
                                     edgeCell = edgeCell.ShGg())
                                {
                                    var edge = (zaldaNia.Algorithms.Edge)edgeCell.AhGX;
                                    var edgeData = layoutData.Ajgf(edge);
                                    var original = edgeData.Yjgo() != null ? edgeData.Yjgo() : edge;
                                    if (this.specialEdgeFilter.a(original))
                                        continue;
                                    var opposite = edge.jAye(node);
                                    var oppositeData = layoutData.rjgw(opposite);
                                    // The opposite node's GjgK must be below the current position
                                    // and not below lastPosition. Example: with lastPosition 3 at
                                    // position 6, an opposite at 4 qualifies and one at 2 does
                                    // not.
                                    if (oppositeData.GjgK() < position && lastPosition <= oppositeData.GjgK())
                                    {
                                        bool outgoing = (object)edge.Source == (object)node;
                                        Jlly nearConstraint;
                                        Jlly farConstraint;
                                        if (outgoing)
                                        {
                                            nearConstraint = edgeData.yjt7();
                                            farConstraint = edgeData.yjtk();
                                        }
                                        else
                                        {
                                            nearConstraint = edgeData.yjtk();
                                            farConstraint = edgeData.yjt7();
                                        }
                                        // The near end must be unconstrained or pass vjIS or TjIZ,
                                        // the far end unconstrained or pass vjIS or WjIf;
                                        // otherwise the edge keeps its constraints.
                                        if ((nearConstraint == null || nearConstraint.vjIS() || nearConstraint.TjIZ()) &&
                                            (farConstraint == null || farConstraint.vjIS() || farConstraint.WjIf()))
                                        {
                                            output.PjtF(edge);
                                            if (outgoing)
                                            {
                                                // The bool argument is true for the end that is the
                                                // edge's source, so the West constraint always lands
                                                // on the current node's end.
                                                output.jjt3(edge, true,
                                                            Jlly.Create(Nqzi.West,
                                                                        nearConstraint != null &&
                                                                        nearConstraint.VjIt()));
                                                output.jjt3(edge, false,
                                                            Jlly.Create(Nqzi.East,
                                                                        farConstraint != null &&
                                                                        farConstraint.VjIt()));
                                            }
                                            else
                                            {
                                                output.jjt3(edge, false,
                                                            Jlly.Create(Nqzi.West,
                                                                        nearConstraint != null &&
                                                                        nearConstraint.VjIt()));
                                                output.jjt3(edge, true,
                                                            Jlly.Create(Nqzi.East,
                                                                        farConstraint != null &&
                                                                        farConstraint.VjIt()));
                                            }
                                            changed = true;
                                        }
                                    }
                                }
                                break;
                        }
                        // lastPosition moves on every Normal node, even when nothing changed, and
                        // on any other examined node whose edges were changed.
                        if (nodeType == HierarchicNodeType.Normal || changed)
                            lastPosition = position;
                        cell = cell.ShGg();
                        ++position;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the final bends of the edges the registering overload selects with the same layer
        /// and upper flag, from what segmentRouter reports for them. Each edge passes through
        /// graph.Ajbj before its path is read and graph.xjbP afterwards; self loops go straight to
        /// xjbP. Orthogonal edges run level at segmentRouter.e(edge); the others are rebuilt from
        /// their segment, with cut corners at fixed East or West ports.
        /// </summary>
        public virtual void a(
          LqyC graph,
          Eq1q segmentRouter,
          UVhs layer,
          bool upper,
          double offset)
        {
            for (var cell = layer.fj5h.kqOD; cell != null; cell = cell.ShGg())
            {
                var node = (rAp6)cell.AhGX;
                var nodeData = this.dataProvider.rjgw(node);
                if (nodeData.DjgN() > 0)
                {
                    for (var edgeCell = nodeData.ljgM(); edgeCell != null; edgeCell = edgeCell.ShGg())
                    {
                        var edge = (zaldaNia.Algorithms.Edge)edgeCell.AhGX;
                        if ((object)edge.Source == (object)node && upper == this.b(this.dataProvider, edge))
                        {
                            graph.Ajbj(edge);
                            var path = graph.Pj2h(edge);
                            var edgeData = this.dataProvider.Ajgf(edge);
                            if (edgeData.Wjg7 == EdgeDataType.SelfLoop)
                            {
                                graph.xjbP(edge);
                            }
                            else
                            {
                                var sourceConstraint = edgeData.yjt7();
                                bool fixedSource = sourceConstraint != null &&
                                                   (sourceConstraint.BjIn() == Nqzi.East ||
                                                    sourceConstraint.BjIn() == Nqzi.West);
                                var targetConstraint = edgeData.yjtk();
                                bool fixedTarget = targetConstraint != null &&
                                                   (targetConstraint.BjIn() == Nqzi.East ||
                                                    targetConstraint.BjIn() == Nqzi.West);
                                if (this.IsOrthogonal(this.dataProvider, edge))
                                {
                                    double startX;
                                    // A fixed source keeps the first path point's X but moves that
                                    // point to the port's LhpO plus offset; otherwise the port's
                                    // rhp3 is the start X.
                                    if (fixedSource)
                                    {
                                        startX = path.kje9(0).rhp3;
                                        path.YjeU(0, startX, graph.ajbS(edge).LhpO + offset);
                                    }
                                    else
                                    {
                                        startX = graph.ajbS(edge).rhp3;
                                    }
                                    // With a fixed target the last path point becomes the corner
                                    // at startX and e(edge), and two bends lead across to endX and
                                    // then to the port height plus offset; without one, two bends
                                    // at e(edge) span from startX to endX.
                                    if (fixedTarget)
                                    {
                                        double endX = path.kje9(path.Jjep() - 1).rhp3;
                                        path.YjeU(path.Jjep() - 1, startX, segmentRouter.e(edge));
                                        path.ojeF(endX, segmentRouter.e(edge));
                                        path.ojeF(endX, graph.wjaN(edge).LhpO + offset);
                                    }
                                    else
                                    {
                                        double endX = graph.wjaN(edge).rhp3;
                                        path.ojeF(startX, segmentRouter.e(edge));
                                        path.ojeF(endX, segmentRouter.e(edge));
                                    }
                                }
                                else
                                {
                                    double startX = fixedSource ? path.kje9(0).rhp3 : graph.ajbS(edge).rhp3;
                                    double endX = fixedTarget
                                                      ? path.kje9(path.Jjep() - 1).rhp3
                                                      : graph.wjaN(edge).rhp3;
                                    double cornerOffset = GetCornerOffset(this.dataProvider.Ajgf(edge));
                                    var segment = segmentRouter.b(edge);
                                    // Whether segment.a() returns 0 decides on which side of Mqm6
                                    // startY and endY lie; they are Mqm6 shifted by Dqmo - nqmF
                                    // and hqmT - HqmW. Example: Mqm6 200, Dqmo 50 and nqmF 40 give
                                    // startY 190 when a() is 0 and 210 otherwise.
                                    bool towardsTop = segment.a() == 0;
                                    double startY = towardsTop
                                                        ? segment.Mqm6 - (segment.Dqmo - segment.nqmF)
                                                        : segment.Mqm6 + (segment.Dqmo - segment.nqmF);
                                    double endY = towardsTop
                                                      ? segment.Mqm6 - (segment.hqmT - segment.HqmW)
                                                      : segment.Mqm6 + (segment.hqmT - segment.HqmW);
                                    // The fixed port X values are read above, before tjeT is
                                    // called on the path.
                                    path.tjeT();
                                    bool leftToRight = startX < endX;
                                    // firstY belongs to the left end and lastY to the right end,
                                    // swapped for a right-to-left edge.
                                    double firstY = leftToRight ? startY : endY;
                                    double lastY = leftToRight ? endY : startY;
                                    if (fixedSource)
                                    {
                                        double portY = graph.ajbS(edge).LhpO + offset;
                                        bool east = sourceConstraint.BjIn() == Nqzi.East;
                                        double gap = Math.Abs(portY - firstY);
                                        // A port farther than cornerOffset from firstY gets a
                                        // diagonal of cornerOffset and then a vertical run to
                                        // firstY; a closer port gets a diagonal of length gap,
                                        // plus the point at firstY only when the edge direction
                                        // differs from the East flag. Example: cornerOffset 7 with
                                        // gap 20 adds three points, with gap 5 one or two.
                                        if (gap > cornerOffset)
                                        {
                                            path.ojeF(east ? startX - cornerOffset : startX + cornerOffset, portY);
                                            path.ojeF(startX, towardsTop ? portY + cornerOffset : portY - cornerOffset);
                                            path.ojeF(startX, firstY);
                                        }
                                        else
                                        {
                                            path.ojeF(east ? startX - gap : startX + gap, portY);
                                            if (leftToRight != east)
                                                path.ojeF(startX, firstY);
                                        }
                                    }
                                    else
                                    {
                                        path.ojeF(startX, firstY);
                                    }
                                    // The level part at Mqm6 runs from Dqmo to HqmW, in reverse
                                    // for a right-to-left edge.
                                    path.ojeF(leftToRight ? segment.Dqmo : segment.HqmW,
                                              segment.Mqm6);
                                    path.ojeF(leftToRight ? segment.HqmW : segment.Dqmo,
                                              segment.Mqm6);
                                    // Mirrors the source case with the diagonal last; for a short
                                    // gap the point at lastY is dropped when the edge direction
                                    // matches the West flag.
                                    if (fixedTarget)
                                    {
                                        double portY = graph.wjaN(edge).LhpO + offset;
                                        bool west = targetConstraint.BjIn() == Nqzi.West;
                                        double gap = Math.Abs(portY - lastY);
                                        if (gap > cornerOffset)
                                        {
                                            path.ojeF(endX, lastY);
                                            if (towardsTop)
                                                path.ojeF(endX, portY + cornerOffset);
                                            else
                                                path.ojeF(endX, portY - cornerOffset);
                                            path.ojeF(west ? endX + cornerOffset : endX - cornerOffset, portY);
                                        }
                                        else
                                        {
                                            if (leftToRight != west)
                                                path.ojeF(endX, lastY);
                                            path.ojeF(west ? endX + gap : endX - gap, portY);
                                        }
                                    }
                                    else
                                    {
                                        path.ojeF(endX, lastY);
                                    }
                                }
                                graph.xjbP(edge);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the edge data's pjtc flag; the registering and bend-writing overloads compare it
        /// with upper, and the profile overload skips edges for which it is true.
        /// </summary>
        public virtual bool b(pVhg layoutData, zaldaNia.Algorithms.Edge edge)
        {
            return layoutData.Ajgf(edge).pjtc();
        }

        /// <summary>
        /// Returns the field itself, so callers see and change the same collection that b(LqyC)
        /// walks.
        /// </summary>
        public virtual Phhn a()
        {
            return this.hiddenEdges;
        }

        public virtual double b()
        {
            return this.minimumEdgeDistance;
        }

        /// <summary>
        /// Also used by a(Bqwq) for the distance option; any value is accepted.
        /// </summary>
        public virtual void a(double value)
        {
            this.minimumEdgeDistance = value;
        }

        /// <summary>
        /// Divides Rl8D.a(edgeData) by √2, e.g. 10 gives about 7.07; used as the corner size of
        /// diagonal bends and as the input to grid.a.
        /// </summary>
        private static double GetCornerOffset(EqhX edgeData)
        {
            return Rl8D.a(edgeData) / SquareRootOfTwo;
        }
    }
}
