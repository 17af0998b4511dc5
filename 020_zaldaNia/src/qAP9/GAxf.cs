/*
 * Lays out a graph through the layouter held in fjMc, and takes a split route only when a router
 * of scope RouteAllEdges is found in the layouter chain and the node count plus E reaches a(). In
 * that route it gives each node a cell id by recursive median splits. It hides every edge inside a
 * cell and every node not at a crossing edge, and stands in dummy nodes for the areas covered by
 * the hidden nodes. It runs the core layouter once on what is left. It then switches the router to
 * RouteAffectedEdges, with the crossing edges as the affected set, and runs the core layouter
 * again for each cell. Router scope and the affected-edges data are restored at the end.
 */
using System;
using System.Collections.Generic;

namespace qAP9
{
    /// <summary>
    /// Applies the core layout algorithm to large graphs: the nodes are split into spatial cells,
    /// the edges between different cells are routed first and then routed again cell by cell.
    /// Smaller graphs are passed to the core layout algorithm unchanged.
    /// </summary>
    internal class GAxf : nAvr
    {
        /// <summary>
        /// Threshold on node count plus edge count above which the split route is used; it also
        /// sets the starting cell size in ApplyLayout (1000 / 4 = 250, capped to 200).
        /// </summary>
        private int maximumSize = 1000;

        /// <summary>
        /// The base is built with null and the given layouter is then stored in fjMc; every layout
        /// run and the router search start from it.
        /// </summary>
        public GAxf(jAYF coreLayouter) : base(null) => fjMc = coreLayouter;


        /// <summary>
        /// Read by a(graph, router) as the split threshold and by ApplyLayout for the first cell
        /// size.
        /// </summary>
        public virtual int a() => maximumSize;


        /// <summary>
        /// Any value is accepted; with a value of 0 or below, every graph whose router routes all
        /// edges takes the split route, and values under 8 make the first cell size 2.
        /// </summary>
        public virtual void a(int value) => maximumSize = value;

        /// <summary>
        /// Hidden nodes and edges, the dummy nodes, the router scope and the affected-edges data
        /// are all put back before return; the three maps from IjbT and Cjb0 are disposed at the
        /// end.
        /// </summary>
        public override void ApplyLayout([NotNull] LqyC graph)
        {
            YA7V router = b();
            if (router == null)
            {
                // Thrown before the graph is touched, so a chain without an YA7V fails even for
                // small graphs.
                throw new InvalidOperationException("No OrthogonalEdgeRouter in coreLayouter");
            }
            // Graphs below the threshold, or routers not set to RouteAllEdges, get a single plain
            // run of the core layouter.
            if (!a(graph, router))
            {
                fjMc.ApplyLayout(graph);
                return;
            }

            NqCc cellIds = graph.IjbT();
            int bestCount = int.MaxValue;
            // With the default 1000 the trials run at 200, 400, 800 and 1600; 3200 passes the
            // bound of 2000, so four trials are made.
            int initialCellSize = Math.Max(2, Math.Min(a()/4, 200));
            int bestCellSize = initialCellSize;
            khli cellMap = khli.shl7(graph);

            // Try growing cell sizes and keep the one that yields the fewest areas.
            for (int cellSize = initialCellSize; cellSize <= Math.Max(initialCellSize, 2000); cellSize = (int) (cellSize*2.0))
            {
                cellMap.nYq9();
                // Overwrites cellIds for every node and returns the number of cells; the count is
                // at least 1, so the division below cannot be by zero.
                int candidateCount = a(graph, cellIds, cellSize);
                int nodesPerCell = graph.qAm8() / candidateCount;
                ISet<object> candidateAreas = a(graph, (IDataProvider) cellIds);
                // A trial wins only when its area count is below the best so far and its average
                // nodes per cell is below that same best count; a null area set never wins.
                if (candidateAreas != null && candidateAreas.Count < bestCount && nodesPerCell < bestCount)
                {
                    bestCount = candidateAreas.Count;
                    bestCellSize = cellSize;
                }
            }

            // The loop leaves the ids of its last trial in cellIds, so the winning size is applied
            // again before the ids are used.
            int cellCount = a(graph, cellIds, bestCellSize);
            ISet<object> areas = a(graph, (IDataProvider) cellIds);
            NqCc nodesAtCrossingEdges = graph.IjbT();
            XqXT crossingEdges = graph.Cjb0();
            Phhn crossingEdgeList = new Phhn();

            // Collect all edges that connect different cells.
            fqJR edges = graph.Cjbp();
            while (edges.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = edges.SjnK;
                if (cellIds.GetInt(edge.Source) != cellIds.GetInt(edge.Target))
                {
                    crossingEdges.SetBool(edge, true);
                    crossingEdgeList.Add(edge);
                    nodesAtCrossingEdges.SetBool(edge.Source, true);
                    nodesAtCrossingEdges.SetBool(edge.Target, true);
                }

                edges.fj57();
            }

            chOO edgeHider = new chOO(graph);
            fqJR allEdges = graph.Cjbp();
            while (allEdges.vj5N())
            {
                // Only crossing edges stay visible, so the first core run lays out just them and
                // their end nodes.
                if (!crossingEdges.GetBool(allEdges.SjnK))
                {
                    edgeHider.xjbP(allEdges.SjnK);
                }

                allEdges.fj57();
            }

            chOO nodeHider = new chOO(graph);
            gqJh nodes = graph.Vjbm();
            while (nodes.vj5N())
            {
                // Nodes with no crossing edge are hidden as well; the areas below take their
                // place.
                if (!nodesAtCrossingEdges.GetBool(nodes.qjnJ))
                {
                    nodeHider.xjbP(nodes.qjnJ);
                }

                nodes.fj57();
            }

            // Represent the areas by dummy nodes.
            IList<object> dummyNodes = null;
            if (areas != null)
            {
                // Each area gets one dummy node with the area's width and height, placed at its X
                // and Y, so the first run keeps the crossing edges out of the space the hidden
                // nodes cover.
                dummyNodes = new Lqf3(areas.Count);
                IIterator areaIterator = mqf8.c<object>(areas);
                while (areaIterator.HasNext())
                {
                    DqDb area = (DqDb) areaIterator.Next();
                    rAp6 dummy = graph.tjbA();
                    dummyNodes.Add(dummy);
                    graph.Mjem(dummy, area.Aj2A, area.Vj2V);
                    graph.Hje1(dummy, area.X, area.Y);
                }
            }

            fjMc.ApplyLayout(graph);

            // The dummies are removed before anything is restored, so they never appear in the
            // final graph.
            if (dummyNodes != null)
            {
                IIterator dummyIterator = mqf8.c<object>(dummyNodes);
                while (dummyIterator.HasNext())
                {
                    graph.ejbq((rAp6) dummyIterator.Next());
                }
            }

            // Nodes are restored before edges, so the hidden edges get their end nodes back first.
            nodeHider.xY6i();
            edgeHider.xY6i();

            // Route the crossing edges again for each cell.
            zaldaNia.Layout.Router.Scope oldScope = router.ae();
            // The router's current scope and its affected-edges data are saved here and put back
            // after the per-cell loop; a null provider means the key is removed instead.
            object affectedEdgesKey = router.r();
            IDataProvider oldAffectedEdges = graph.ijb7(affectedEdgesKey);
            router.a(zaldaNia.Layout.Router.Scope.RouteAffectedEdges);
            // From here on the router treats only the crossing edges as affected, so each per-cell
            // run reroutes those and leaves other edges as they are.
            graph.ujeh(affectedEdgesKey, Jh3E.nh3o(crossingEdges));
            GhOA cellFilter = new GhOA(graph, cellIds);
            cellFilter.bY6B();
            Cqsf reinsertedNodes = new Cqsf();
            Phhn reinsertedEdges = new Phhn();

            for (int cell = 0; cell < cellCount; cell++)
            {
                // Cell ids run from 0 to cellCount - 1, in the order the recursive split gave them
                // out.
                object cellKey = cell;
                cellFilter.dY66(cellKey);
                // Brings in the crossing edges that reach this cell's bounds, together with their
                // hidden end nodes, runs the layout, and hides them again before the cell is
                // closed.
                a(reinsertedEdges, reinsertedNodes, crossingEdgeList, graph);
                fjMc.ApplyLayout(graph);
                a(reinsertedEdges, reinsertedNodes, graph);
                cellFilter.dY60(cellKey);
            }

            cellFilter.xY6i();
            if (oldAffectedEdges == null)
            {
                graph.Ijbk(affectedEdgesKey);
            }
            else
            {
                graph.ujeh(affectedEdgesKey, oldAffectedEdges);
            }

            router.a(oldScope);
            graph.Fjbv(crossingEdges);
            graph.Djb6(nodesAtCrossingEdges);
            graph.Djb6(cellIds);
        }


        /// <summary>
        /// Follows fjMc from layouter to layouter while each one is an mqZr and returns the first
        /// that is an YA7V; a layouter that is not an mqZr ends the walk with null.
        /// </summary>
        internal virtual YA7V b()
        {
            jAYF layouter = fjMc;
            while (layouter is mqZr)
            {
                if (layouter is YA7V router)
                {
                    return router;
                }

                layouter = ((mqZr) layouter).fjMc;
            }

            return null;
        }


        /// <summary>
        /// Hides again, edges first and then nodes, everything the four-argument overload brought
        /// back, and leaves both lists empty.
        /// </summary>
        internal virtual void a(Phhn reinsertedEdges, Cqsf reinsertedNodes, LqyC graph)
        {
            while (!reinsertedEdges.kqOp())
            {
                graph.xjbP(reinsertedEdges.Ohh8());
            }

            while (!reinsertedNodes.kqOp())
            {
                graph.xjbP(reinsertedNodes.GqsS());
            }
        }


        /// <summary>
        /// Clears both lists, then brings back, for the currently visible cell, each crossing edge
        /// with at least one path point inside the cell bounds, plus any still hidden end nodes.
        /// </summary>
        internal virtual void a(Phhn reinsertedEdges, Cqsf reinsertedNodes, Phhn hiddenEdges, LqyC graph)
        {
            DqDb nodeBox = new DqDb();
            reinsertedEdges.Clear();
            reinsertedNodes.Clear();

            // Bounds of the visible nodes, grown by 10 on each side: a box at (100, 50) of 200 by
            // 80 becomes (90, 40) of 220 by 100.
            DqDb originalBounds = VlAI.slVu(graph, graph.Vjbm());
            originalBounds.Mjsp(originalBounds.X - 10, originalBounds.Y - 10, originalBounds.Aj2A + 20,
                originalBounds.Vj2V + 20);
            fqJR restoredEdges = hiddenEdges.thhs();
            while (restoredEdges.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = restoredEdges.SjnK;

                // Reinsert the edge if one of its points lies within the area.
                WVYw points = graph.njav(edge).Cursor();
                while (points.vj5N())
                {
                    fhpl point = (fhpl) points.sj55;
                    // The break stops at the first point inside, so each edge is added at most
                    // once.
                    if (originalBounds.SjbO(point.rhp3, point.LhpO))
                    {
                        reinsertedEdges.Add(edge);
                        if (edge.Source.Graph == null)
                        {
                            graph.Ajbj(edge.Source);
                            reinsertedNodes.Add(edge.Source);
                        }

                        if (edge.Target.Graph == null)
                        {
                            graph.Ajbj(edge.Target);
                            reinsertedNodes.Add(edge.Target);
                        }

                        graph.Ajbj(edge);
                        break;
                    }

                    points.fj57();
                }

                eAYX sourceBox = graph.OjLx(edge.Source);
                nodeBox.Mjsp(sourceBox.X, sourceBox.Y, sourceBox.Aj2A, sourceBox.Vj2V);
                // An end node is brought back on its own, even when its edge is not, if it is
                // still hidden and vjxN holds for its box against the bounds.
                if (edge.Source.Graph == null && originalBounds.vjxN(nodeBox))
                {
                    graph.Ajbj(edge.Source);
                    reinsertedNodes.Add(edge.Source);
                }

                eAYX targetBox = graph.OjLx(edge.Target);
                nodeBox.Mjsp(targetBox.X, targetBox.Y, targetBox.Aj2A, targetBox.Vj2V);
                if (edge.Target.Graph == null && originalBounds.vjxN(nodeBox))
                {
                    graph.Ajbj(edge.Target);
                    reinsertedNodes.Add(edge.Target);
                }

                restoredEdges.fj57();
            }
        }


        /// <summary>
        /// Splits first by the comparer that orders nodes by nja3 then rjaO, then alternates with
        /// the other order; returns the number of cells made.
        /// </summary>
        internal virtual int a(LqyC graph, NqCc cellIds, int maxCellSize)
        {
            rAp6[] nodes = graph.DAmL();
            IComparer<object> comparator1 = new GAxf.jAxS(graph, true);
            IComparer<object> comparator2 = new GAxf.jAxS(graph, false);
            return a(cellIds, maxCellSize, nodes, 0, nodes.Length, comparator1, comparator2, true, 0);
        }

        /// <summary>
        /// Assigns cell ids to the nodes by recursively splitting them alternately along both axes
        /// until a part is smaller than the given size. Returns the next free cell id.
        /// </summary>
        internal virtual int a(NqCc cellIds, int maxCellSize, rAp6[] nodes, int start, int end, IComparer<object> firstComparer,
            IComparer<object> secondComparer, bool useFirst, int cellId)
        {
            // One less than the node count, so a part becomes a cell once it holds at most
            // maxCellSize nodes; an empty range still uses up one id.
            int arrLength = end - start - 1;
            if (arrLength < maxCellSize)
            {
                for (int i = start; i < end; i++)
                {
                    cellIds.SetInt(nodes[i], cellId);
                }

                cellId++;
            }
            else
            {
                IComparer<object> cmp = useFirst ? firstComparer : secondComparer;
                Mqfm.b((Array) nodes, start, end, cmp);
                // The split point is start + arrLength / 2: for 1000 nodes and size 200 the halves
                // hold 499 and 501 nodes, and the splits go on down to cells of 124 or 125.
                cellId = a(cellIds, maxCellSize, nodes, start, start + arrLength/2, firstComparer, secondComparer, !useFirst, cellId);
                cellId = a(cellIds, maxCellSize, nodes, start + arrLength/2, end, firstComparer, secondComparer, !useFirst, cellId);
            }

            return cellId;
        }

        /// <summary>
        /// Returns the mean of the average width and average height: nodes of 30 by 10 and 50 by 30
        /// give 120 / 4 = 30. When fAm4 holds, it returns 0 without dividing by the node count.
        /// </summary>
        internal virtual double a(LqyC graph)
        {
            double res = 0.0;
            if (!graph.fAm4())
            {
                gqJh nodes = graph.Vjbm();
                while (nodes.vj5N())
                {
                    rAp6 n = nodes.qjnJ;
                    res += graph.rjam(n);
                    res += graph.Cjap(n);
                    nodes.fj57();
                }

                return res/(2.0*graph.qAm8());
            }

            return 0.0;
        }

        internal virtual ISet<object> a(LqyC graph, IDataProvider cellIds)
        {
            double avgSize = a(graph);
            NqCc visited = uhOT.EhOE(new bool[graph.qAm8()]); // nodes at edges between different cells
            fqJR edges = graph.Cjbp();
            while (edges.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = edges.SjnK;
                if (cellIds.GetInt(edge.Source) != cellIds.GetInt(edge.Target))
                {
                    visited.SetBool(edge.Source, true);
                    visited.SetBool(edge.Target, true);
                }

                edges.fj57();
            }

            // A null result at the average size means no areas at all, and the search ends at
            // once.
            ISet<object> rr = a(graph, (IDataProvider) visited, avgSize);
            if (rr == null)
            {
                return null;
            }

            double res = avgSize;
            double minSize = rr.Count;
            // Tries smaller squares by halving while above 10, then larger ones by doubling while
            // below 1000; for an average of 30 that is 15, then 60, 120, 240, 480 and 960. Strict
            // comparison keeps the earlier size on ties.
            for (double increment = avgSize/2.0; increment > 10.0; increment /= 2.0)
            {
                rr = a(graph, (IDataProvider) visited, increment);
                if (rr != null && rr.Count < minSize)
                {
                    minSize = rr.Count;
                    res = increment;
                }
            }

            for (double size = avgSize*2.0; size < 1000.0; size *= 2.0)
            {
                rr = a(graph, (IDataProvider) visited, size);
                if (rr != null && rr.Count < minSize)
                {
                    minSize = rr.Count;
                    res = size;
                }
            }

            return a(graph, (IDataProvider) visited, res);
        }


        /// <summary>
        /// Covers the plane with squares of cellSize; squares touched by marked nodes are blocked,
        /// and each unmarked node adds the free squares it touches to the result. A node that hits
        /// a blocked square also adds its own box, and its scan stops there.
        /// </summary>
        internal virtual ISet<object> a(LqyC graph, IDataProvider markedNodes, double cellSize)
        {
            ISet<object> resultVen = new oqwb();
            ISet<object> buffer = new oqwb();
            DqDb groupRect = new DqDb();

            // Mark all cells covered by marked nodes.
            gqJh nodes = graph.Vjbm();
            while (nodes.vj5N())
            {
                rAp6 n = nodes.qjnJ;
                if (markedNodes.GetBool(n))
                {
                    double x = graph.nja3(n);
                    double y = graph.rjaO(n);
                    double width = graph.rjam(n);
                    double height = graph.Cjap(n);
                    for (double posHori = gqw7.a(x/cellSize)*cellSize; posHori < x + width; posHori += cellSize)
                    {
                        for (double posVert = gqw7.a(y/cellSize)*cellSize; posVert < y + height; posVert += cellSize)
                        {
                            groupRect.Mjsp(posHori, posVert, cellSize, cellSize);
                            if (!buffer.Contains(groupRect))
                            {
                                buffer.Add(groupRect.ojsk);
                            }
                        }
                    }
                }

                nodes.fj57();
            }

            // Collect the cells covered by the other nodes.
            gqJh otherNodes = graph.Vjbm();
            while (otherNodes.vj5N())
            {
                rAp6 n = otherNodes.qjnJ;
                if (!markedNodes.GetBool(n))
                {
                    double x = graph.nja3(n);
                    double y = graph.rjaO(n);
                    double width = graph.rjam(n);
                    double height = graph.Cjap(n);
                    bool blocked = false;
                    // The break below only leaves the inner loop; blocked ends the outer one as
                    // well.
                    for (double posHori = gqw7.a(x/cellSize)*cellSize; !blocked && posHori < x + width; posHori += cellSize)
                    {
                        for (double posVert = gqw7.a(y/cellSize)*cellSize; posVert < y + height; posVert += cellSize)
                        {
                            groupRect.Mjsp(posHori, posVert, cellSize, cellSize);
                            if (buffer.Contains(groupRect))
                            {
                                groupRect.Mjsp(x, y, width, height);
                                resultVen.Add(groupRect.ojsk);
                                blocked = true;
                                break;
                            }

                            if (!resultVen.Contains(groupRect))
                            {
                                resultVen.Add(groupRect.ojsk);
                            }
                        }
                    }
                }

                otherNodes.fj57();
            }

            // An empty result gives null, which also keeps merge[0] below from indexing an empty
            // array.
            if (mqf8.b<object>(resultVen))
            {
                return null;
            }

            // Merge horizontally adjacent areas.
            DqDb[] merge = (DqDb[]) mqf8.a<object>(resultVen, new DqDb[resultVen.Count]);
            Mqfm.a((Array) merge, new GAxf.RowComparer());
            DqDb current = merge[0];
            for (int z = 1; z < merge.Length; z++)
            {
                DqDb aR = merge[z];
                if (current.rjse() == aR.Ajs6() && current.ojsB() == aR.ojsB() && current.sjsb() == aR.sjsb())
                {
                    // Both areas leave the set before Mjsp changes current's bounds, and current
                    // is added back afterward, so no element changes bounds while it sits in the
                    // set.
                    resultVen.Remove(current);
                    resultVen.Remove(aR);
                    // current keeps growing by each following neighbour, so a run of adjacent
                    // areas in one row merges into one.
                    current.Mjsp(current.LqDN, current.xqD7, current.oqDk + aR.oqDk, current.DqDc);
                    resultVen.Add(current);
                }
                else
                {
                    current = aR;
                }
            }

            // Merge vertically adjacent areas of equal width.
            DqDb[] aBuffer = (DqDb[]) mqf8.a<object>(resultVen, new DqDb[resultVen.Count]);
            // Sorted by LqDN then xqD7, so areas stacked in one column come next to each other.
            Mqfm.a((Array) aBuffer, new GAxf.ColumnComparer());
            DqDb old = aBuffer[0];
            for (int z = 1; z < aBuffer.Length; z++)
            {
                DqDb aR = aBuffer[z];
                if (old.sjsb() == aR.ojsB() && old.Ajs6() == aR.Ajs6() && old.rjse() == aR.rjse())
                {
                    resultVen.Remove(old);
                    resultVen.Remove(aR);
                    old.Mjsp(old.LqDN, old.xqD7, old.oqDk, old.DqDc + aR.DqDc);
                    resultVen.Add(old);
                }
                else
                {
                    old = aR;
                }
            }

            return resultVen;
        }

        /// <summary>
        /// Compares two nodes by nja3, then rjaO; with yAxQ false the order of the two keys is
        /// swapped.
        /// </summary>
        internal class jAxS : IComparer<object>
        {
            internal LqyC tAx4;
            internal bool yAxQ;

            internal jAxS(LqyC graph, bool xFirst)
            {
                tAx4 = graph;
                yAxQ = xFirst;
            }

            public virtual int Compare(object x, object y)
            {
                int res;
                if (yAxQ)
                {
                    if ((res = aA0I.uA6H(tAx4.nja3((rAp6) x), tAx4.nja3((rAp6) y))) != 0)
                    {
                        return res;
                    }

                    return aA0I.uA6H(tAx4.rjaO((rAp6) x), tAx4.rjaO((rAp6) y));
                }

                if ((res = aA0I.uA6H(tAx4.rjaO((rAp6) x), tAx4.rjaO((rAp6) y))) != 0)
                {
                    return res;
                }

                return aA0I.uA6H(tAx4.nja3((rAp6) x), tAx4.nja3((rAp6) y));
            }
        }

        /// <summary>
        /// Example: 700 nodes plus 300 edges reaches the default 1000 and takes the split route, as
        /// long as the router's scope is RouteAllEdges.
        /// </summary>
        internal virtual bool a(LqyC graph, YA7V router)
        {
            if (router.ae() != zaldaNia.Layout.Router.Scope.RouteAllEdges)
            {
                return false;
            }

            if (graph.qAm8() + graph.E >= a())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Orders areas by xqD7 and then LqDN, so areas in one row follow each other for the row
        /// merge.
        /// </summary>
        private sealed class RowComparer : IComparer<object>
        {
            public int Compare(object x, object y)
            {
                DqDb first = (DqDb) x;
                DqDb second = (DqDb) y;
                int res = aA0I.uA6H(first.xqD7, second.xqD7);
                if (res != 0)
                {
                    return res;
                }

                return aA0I.uA6H(first.LqDN, second.LqDN);
            }
        }

        private sealed class ColumnComparer : IComparer<object>
        {
            public int Compare(object x, object y)
            {
                DqDb first = (DqDb) x;
                DqDb second = (DqDb) y;
                int res = aA0I.uA6H(first.LqDN, second.LqDN);
                if (res != 0)
                {
                    return res;
                }

                return aA0I.uA6H(first.xqD7, second.xqD7);
            }
        }
    }
}
