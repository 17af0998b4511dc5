/*
 * Lays out a tree together with an in-tree and an out-tree attached to it, and routes the edges
 * that join them. The abstract hjMR builds the central tree in subclasses. The virtual a(tree,
 * inRoot, outRoot, layout) then builds each side tree and prepares its end node with the static
 * a(node, …). It measures the vertical gap with b or c, merges the side tree into tree, and
 * finally routes both edge bundles through a and b. Routing style comes from layout.q(): 1 selects
 * RouteOctilinear, 2 selects RouteCurved, and every other value selects RouteOrthogonal. The
 * branch and order maps obtained from layout are shared and written to along the way.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace qAP9
{
    internal abstract class LA6U : MA6T
    {
        public abstract DAEp hjMR(rAp6 rootNode, GABk layout);

        /// <summary>
        /// Prepares one end node. It collects the node's edges whose edgeMap entry is a VlF2.MlFz
        /// tuple and reorders the node's edges by branch X. It runs the ledge data's njip on the
        /// graph and finally treats the collected edges using their tuples. A null inTree or
        /// outTree is dereferenced only when the node has edges on that side.
        /// </summary>
        public static void a(rAp6 node, DAEp inTree, DAEp outTree, GABk layout)
        {
            LqyC graph = layout.b();
            XqXT edgeMap = layout.d();
            XqXT edgeOrderMap = layout.i();
            chOO hiddenEdges = new chOO(graph);
            IA6J filter;
            mlF1 ledgeData;


            // The tuples recognised here are the ones qA6M.InsertDummyNode stores for an edge
            // split through a dummy node.
            for (fqJR it = node.QApv(); it.vj5N(); it.fj57()) {
                zaldaNia.Algorithms.Edge e = it.SjnK;
                if (edgeMap.Get(e) is VlF2.MlFz) {
                    hiddenEdges.xjbP(e);
                }
            }

            if (node.YAp5() > 0) {
                // The comparer writes each branch's d() value into edgeOrderMap before it is used,
                // so the order follows branch positions of the given tree.
                node.sAp7(a(inTree.j(), edgeOrderMap));
            }
            if (node.XApW() > 0) {
                node.RApk(a(outTree.i(), edgeOrderMap));
            }

            filter = layout.o();
            // When the filter's d or c holds for the node, the layout's own data is not used. A
            // fresh vlFP with a default SlFF and 0.5 takes its place.
            if (filter.d(node) || filter.c(node)) {
                ledgeData = new vlFP(default(SlFF), 0.5);
            }
            else {
                ledgeData = layout.c(node);
            }

            // The branch lists are handed to the data only for the duration of njip and are reset
            // to null right after. Both steps use the same YAp5/XApW tests, so only the lists that
            // were set get cleared.
            bool adjustData = ledgeData is vlFP && layout.a((vlFP)ledgeData);
            if (adjustData) {
                vlFP data = (vlFP)ledgeData;
                if (node.YAp5() > 0) {
                    data.Xjz1(inTree.j());
                }
                if (node.XApW() > 0) {
                    data.ujzp(outTree.i());
                }
            }
            ledgeData.njip(graph, node);
            if (adjustData) {
                vlFP data = (vlFP)ledgeData;
                if (node.YAp5() > 0) {
                    data.Xjz1(null);
                }
                if (node.XApW() > 0) {
                    data.ujzp(null);
                }
            }


            // Each collected edge goes through kY6d first. If it still maps to a tuple, it takes
            // the Fja2 value of tuple.a(true) through sjai and the Wjab value of tuple.a(false)
            // through PjaM.
            for (fqJR it = hiddenEdges.DY65(); it.vj5N(); it.fj57()) {
                zaldaNia.Algorithms.Edge e = it.SjnK;
                hiddenEdges.kY6d(e);
                object value = edgeMap.Get(e);
                if (value is VlF2.MlFz) {
                    VlF2.MlFz tuple = (VlF2.MlFz)value;
                    graph.sjai(e, graph.Fja2(tuple.a(true)));
                    graph.PjaM(e, graph.Wjab(tuple.a(false)));
                }
            }
        }



        /// <summary>
        /// The in side is fully handled before the out side, and the out side reads tree values
        /// after the in-tree has been merged. Routing runs last, once both side trees are part of
        /// tree, with tree serving as both tree and outline.
        /// </summary>
        public virtual void a(DAEp tree, rAp6 inRoot, rAp6 outRoot, GABk layout)
        {
            LqyC graph = layout.b();
            bool equalLayerNodes = layout.m();
            DAEp inTree = layout.a(inRoot);
            inTree.a(inRoot, graph);

            // The first argument is the difference of the two r().e() values. For example, 40 for
            // tree and 25 for inTree give 15.
            inTree.a(tree.r().e() - inTree.r().e(), 0.0);
            a(inRoot, null, tree, layout);
            if (equalLayerNodes) {
                new IAEV(inRoot, graph, layout.c(), layout.d()).a(inTree, layout, null, tree.i());
            }
            double ledges = a(tree.i(), graph, true, layout, inTree);
            double inDistance = this.b(tree, ledges, layout);
            // The second argument makes inTree.d() plus the argument equal tree.b() minus
            // inDistance. For example, b()=100, inDistance=30 and inTree.d()=20 give 50.
            inTree.a(0.0, tree.b() - inDistance - inTree.d());
            tree.a(inRoot, graph);
            tree.a(inTree, false);
            DAEp outTree = layout.a(outRoot);
            outTree.a(outRoot, graph);

            outTree.a(tree.r().e() - outTree.r().e(), 0.0);
            a(outRoot, tree, null, layout);
            if (equalLayerNodes) {
                new IAEV(outRoot, graph, layout.c(), layout.d()).a(outTree, layout, tree.j(), null);
            }
            ledges = a(tree.j(), graph, false, layout, outTree);
            double outDistance = this.c(tree, ledges, layout);

            // Mirror of the in side: the argument makes outTree.b() plus the argument equal
            // tree.d() plus outDistance.
            outTree.a(0.0, tree.d() + outDistance - outTree.b());
            tree.a(outRoot, graph);
            tree.a(outTree, false);

            a(inTree, tree, tree, layout);
            b(outTree, tree, tree, layout);
        }

        /// <summary>
        /// Computes the gap above the tree for its in-branches and expects at least one branch.
        /// With several branches, or one whose b() differs from the graph's ajbS X, it takes
        /// per-edge minimums reduced by room already available. Otherwise it returns the largest
        /// single requirement minus the profile distance, floored at 0.
        /// </summary>
        public virtual double b(DAEp tree, double ledges, GABk layout)
        {
            IList<object> branches = tree.i();
            DAEp.UAEg firstBranch = (DAEp.UAEg)branches[0];
            if (branches.Count > 1 || layout.b().ajbS(firstBranch.a()).X != firstBranch.b()) {
                LqyC graph = layout.b();
                double firstSegment = 0.0;
                double lastSegment = 0.0;
                double bendLength = 0.0;
                for (IIterator enumerator = mqf8.c<object>(branches); enumerator.HasNext(); ) {
                    DAEp.UAEg branch = (DAEp.UAEg)enumerator.Next();
                    zaldaNia.Algorithms.Edge curEdge = branch.a();
                    EdgeLayoutDescriptor edgeData = layout.b(curEdge);
                    firstSegment = Math.Max(firstSegment, edgeData.ljNy());
                    // offset is the horizontal run the edge must cover. distance is the vertical
                    // room between the branch's c() and the port Y (half of Cjap of the target
                    // plus the Wjab Y) measured past tree.b().
                    double offset = Math.Abs(branch.b() - graph.ajbS(curEdge).X);
                    double portY = graph.Cjap(curEdge.Target) * 0.5 + graph.Wjab(curEdge).Y;
                    double distance = branch.c() - portY - tree.b();
                    // bendLength is the part of kjzU not already covered by offset plus distance.
                    // For example, kjzU=30, offset=8 and distance=10 give 12.
                    bendLength = Math.Max(bendLength, Math.Max(0.0, edgeData.kjzU() - offset - distance));
                    lastSegment = Math.Max(lastSegment, Math.Max(0.0, edgeData.ajN4() - distance));
                }
                // Example: j=20, k=10, ledges=5, firstSegment=15, lastSegment=0 and bendLength=12
                // give max(20, max(12, 15+5+10)) = 30.
                return Math.Max(layout.j(), Math.Max(bendLength, Math.Max(firstSegment, layout.k()) + ledges + Math.Max(lastSegment, layout.k())));
            }

            EdgeLayoutDescriptor firstEdgeData = layout.b(firstBranch.a());
            DAEp.oAE7 profile = tree.r();
            double profileDistance = profile != null ? profile.c() - tree.b() : 0.0;
            // With j=20, the largest descriptor value at 25 and profileDistance=10, the result is
            // 15. A null profile counts as distance 0.
            return Math.Max(0.0, Math.Max(layout.j(), Math.Max(firstEdgeData.kjzU(), Math.Max(firstEdgeData.ljNy(), firstEdgeData.ajN4()))) - profileDistance);
        }

        /// <summary>
        /// Mirror of b for out-branches. It uses wjaN and the edge source, subtracts the Fja2 Y,
        /// and measures distance from tree.d(). Here lastSegment takes ajN4 in full, while
        /// firstSegment is reduced by the available distance.
        /// </summary>
        public virtual double c(DAEp tree, double ledges, GABk layout)
        {
            IList<object> branches = tree.j();
            DAEp.UAEg firstBranch = (DAEp.UAEg)branches[0];
            if (branches.Count > 1 || layout.b().wjaN(firstBranch.a()).X != firstBranch.b()) {
                double lastSegment = 0.0;
                double firstSegment = 0.0;
                double bendLength = 0.0;
                for (IIterator enumerator = mqf8.c<object>(branches); enumerator.HasNext(); ) {
                    DAEp.UAEg branch = (DAEp.UAEg)enumerator.Next();
                    zaldaNia.Algorithms.Edge curEdge = branch.a();
                    rAp6 source = curEdge.Source;
                    EdgeLayoutDescriptor edgeData = layout.b(curEdge);
                    lastSegment = Math.Max(lastSegment, edgeData.ajN4());
                    double offset = Math.Abs(layout.b().wjaN(curEdge).X - branch.b());
                    double portY = layout.b().Cjap(source) * 0.5 - layout.b().Fja2(curEdge).Y;
                    double distance = tree.d() - (branch.c() + portY);
                    bendLength = Math.Max(bendLength, Math.Max(0.0, edgeData.kjzU() - offset - distance));
                    firstSegment = Math.Max(firstSegment, Math.Max(0.0, edgeData.ljNy() - distance));
                }
                return Math.Max(layout.j(), Math.Max(bendLength, Math.Max(firstSegment, layout.k()) + ledges + Math.Max(lastSegment, layout.k())));
            }

            EdgeLayoutDescriptor firstEdgeData = layout.b(firstBranch.a());
            DAEp.oAE7 profile = tree.r();
            double profileDistance = profile != null ? tree.d() - profile.d() : 0.0;
            return Math.Max(0.0, Math.Max(layout.j(), Math.Max(firstEdgeData.kjzU(), Math.Max(firstEdgeData.ljNy(), firstEdgeData.ajN4()))) - profileDistance);
        }


        /// <summary>
        /// Routes the out-branches of tree using an AAvc router. Case 2 sits after default, so
        /// values other than 1 and 2 fall to orthogonal routing.
        /// </summary>
        public static void b(DAEp subTree, DAEp tree, DAEp outline, GABk layout)
        {
            AAvc router = new AAvc(tree.j(), subTree, layout);
            switch (layout.q()) {
                case 1:
                    RouteOctilinear(tree, outline, router, layout);
                    break;
                case 0:
                default:
                    RouteOrthogonal(tree, outline, router, layout);
                    break;
                case 2:
                    RouteCurved(tree, outline, router, layout);
                    break;
            }
        }

        /// <summary>
        /// Routes the in-branches of tree using an RAvL router, with the same style dispatch as b.
        /// </summary>
        public static void a(DAEp subTree, DAEp tree, DAEp outline, GABk layout)
        {
            RAvL router = new RAvL(tree.i(), subTree, layout);
            switch (layout.q()) {
                case 1:
                    RouteOctilinear(tree, outline, router, layout);
                    break;
                case 0:
                default:
                    RouteOrthogonal(tree, outline, router, layout);
                    break;
                case 2:
                    RouteCurved(tree, outline, router, layout);
                    break;
            }
        }





        /// <summary>
        /// For each branch, the first matching case decides the bends. When the bound node fails
        /// layout.f, there are two bends at busY if the X values differ by more than 0.01.
        /// Otherwise, if the filter allows and JjM7 holds, the bends come from hjMN, else from BjMM
        /// if the X values differ. When no case applies, nothing is appended, but tree.a(edge)
        /// still runs.
        /// </summary>
        private static void RouteOrthogonal(DAEp tree, DAEp outline, AAvN router, GABk layout)
        {
            LqyC graph = layout.b();
            IA6J filter = layout.o();
            IIterator enumerator = mqf8.c<object>(router.ujMe());
            while (enumerator.HasNext()) {
                DAEp.UAEg src = (DAEp.UAEg)enumerator.Next();
                zaldaNia.Algorithms.Edge edge = src.a();
                RAY7 path = graph.Pj2h(edge);
                fhpl start = router.kjMb(graph, src);
                fhpl end = router.fjMi(graph, src);
                double startX = start.X;
                double endX = end.X;
                double busY = router.AjME(start, end, edge);
                EdgeLayoutDescriptor edgeData = layout.b(edge);
                rAp6 boundNode = router.XjM2(edge);

                if (!layout.f(boundNode)) {
                    Lqf3 bends = new Lqf3();
                    if (Math.Abs(start.X - end.X) > 0.01) {
                        bends.Add(new fhpl(start.X, busY));
                        bends.Add(new fhpl(end.X, busY));
                    }
                    AppendPath(outline, start, end, path, bends);
                }
                else if (!filter.c(boundNode) && !filter.d(boundNode) && router.JjM7(startX, endX, edgeData)) {
                    IList<object> list = router.hjMN(startX, endX, busY, edgeData);
                    AppendPath(outline, start, end, path, list);
                }
                else if (Math.Abs(endX - startX) > 0.01) {
                    IList<object> list = router.BjMM(startX, endX, busY);
                    AppendPath(outline, start, end, path, list);
                }

                tree.a(edge);
            }
        }





        private static void RouteOctilinear(DAEp tree, DAEp outline, AAvN router, GABk layout)
        {
            LqyC graph = layout.b();
            IList<object> list = router.ujMe();
            double offset = layout.s();
            IA6J filter = layout.o();
            IIterator enumerator = mqf8.c<object>(list);
            while (enumerator.HasNext()) {
                DAEp.UAEg src = (DAEp.UAEg)enumerator.Next();
                zaldaNia.Algorithms.Edge edge = src.a();
                RAY7 path = graph.Pj2h(edge);
                fhpl start = router.kjMb(graph, src);
                fhpl end = router.fjMi(graph, src);
                double x = start.X;
                double y = start.Y;
                double x2 = end.X;
                double y2 = end.Y;
                double busY = router.AjME(start, end, edge);
                double dx = Math.Abs(x - x2);
                // Ends that are vertically aligned get a single outline segment and no bends added
                // to path.
                if (dx < 0.01) {
                    outline.b(x, y, x2, y2);
                }
                else if (!layout.f(router.XjM2(edge))) {
                    Lqf3 bends = new Lqf3();
                    if (dx < offset * 2.0 + 1.0) {
                        // Narrow case. With offset=10 and dx=15, 15 is below 21, so shift=7.5 and
                        // the bends are (x, busY-7.5) and (x2, busY+7.5).
                        double shift = Math.Min(offset, dx * 0.5);
                        bends.Add(new fhpl(x, busY - shift));
                        bends.Add(new fhpl(x2, busY + shift));
                    }
                    else {
                        // Wide case. With x=0, x2=50 and offset=10, the bends are (0,busY-10),
                        // (10,busY), (40,busY) and (50,busY+10). Each first and last leg moves
                        // equally in X and Y, giving 45-degree diagonals.
                        bends.Add(new fhpl(x, busY - offset));
                        if (x < x2) {
                            bends.Add(new fhpl(x + offset, busY));
                            bends.Add(new fhpl(x2 - offset, busY));
                        }
                        else {
                            bends.Add(new fhpl(x - offset, busY));
                            bends.Add(new fhpl(x2 + offset, busY));
                        }
                        bends.Add(new fhpl(x2, busY + offset));
                    }
                    AppendPath(outline, start, end, path, bends);
                }
                else {
                    rAp6 boundNode = router.XjM2(edge);
                    EdgeLayoutDescriptor edgeData = layout.b(edge);
                    if (!filter.c(boundNode) && !filter.d(boundNode) && router.JjM7(x, x2, edgeData))
                    {
                        IList<object> list2 = router.hjMN(x, x2, busY, edgeData);
                        AppendPath(outline, start, end, path, list2);
                    }
                    else if (Math.Abs(x2 - x) > 0.01)
                    {
                        IList<object> list3 = router.BjMM(x, x2, busY);
                        AppendPath(outline, start, end, path, list3);
                    }
                }
                tree.a(edge);
            }
        }
        /// <summary>
        /// The bends come entirely from the router's OjMk for each edge, and no layout style checks
        /// apply.
        /// </summary>
        private static void RouteCurved(DAEp tree, DAEp outline, AAvN router, GABk layout)
        {
            LqyC graph = layout.b();

            for (IIterator enumerator = mqf8.c<object>(router.ujMe()); enumerator.HasNext(); )
            {
                DAEp.UAEg src = (DAEp.UAEg)enumerator.Next();
                zaldaNia.Algorithms.Edge edge = src.a();
                fhpl start = router.kjMb(graph, src);
                fhpl end = router.fjMi(graph, src);
                IList<object> bends = router.OjMk(edge, start.X, end.X);
                AppendPath(outline, start, end, graph.Pj2h(edge), bends);
                tree.a(edge);
            }
        }
        /// <summary>
        /// Adds every bend to path and chains outline segments start→bend→…→end. An empty bend list
        /// yields one segment from start to end.
        /// </summary>
        private static void AppendPath(DAEp outline, fhpl start, fhpl end, RAY7 path, IList<object> bends)
        {
            fhpl previous = start;

            for (IIterator enumerator = mqf8.c<object>(bends); enumerator.HasNext(); )
            {
                fhpl bend = (fhpl)enumerator.Next();
                path.ojeF(bend.X, bend.Y);
                outline.b(previous.X, previous.Y, bend.X, bend.Y);
                previous = bend;
            }
            outline.b(previous.X, previous.Y, end.X, end.Y);
        }

        /// <summary>
        /// Largest ljNy over the branches' edge descriptors, or 0 for an empty list. a(branches,
        /// layout) below does the same for ajN4.
        /// </summary>
        internal static double b(IList<object> branches, GABk layout)
        {
            double max = 0.0;

            for (IIterator enumerator = mqf8.c<object>(branches); enumerator.HasNext(); )
            {
                zaldaNia.Algorithms.Edge edge = ((DAEp.UAEg)enumerator.Next()).a();
                EdgeLayoutDescriptor edgeData = layout.b(edge);
                max = Math.Max(max, edgeData.ljNy());
            }
            return max;
        }

        internal static double a(IList<object> branches, GABk layout)
        {
            double max = 0.0;

            for (IIterator enumerator = mqf8.c<object>(branches); enumerator.HasNext(); )
            {
                zaldaNia.Algorithms.Edge edge = ((DAEp.UAEg)enumerator.Next()).a();
                EdgeLayoutDescriptor edgeData = layout.b(edge);
                max = Math.Max(max, edgeData.ajN4());
            }
            return max;
        }

        /// <summary>
        /// Gap needed for curved routing. For each branch, height is the rise of a circle of radius
        /// r() at horizontal distance dx, or 0 when dx ≥ r, and is compared with t()*dx. For
        /// example, r=20 and dx=12 give height 16; with t=0.5, t*dx=6, so 16 is kept.
        /// </summary>
        internal static double a(IList<object> branches, bool inEdges, GABk layout)
        {
            LqyC graph = layout.b();
            double max = 0.0;

            for (IIterator enumerator = mqf8.c<object>(branches); enumerator.HasNext(); )
            {
                DAEp.UAEg src = (DAEp.UAEg)enumerator.Next();
                zaldaNia.Algorithms.Edge edge = src.a();
                double sourceX = inEdges ? graph.ajbS(edge).X : src.b();
                double targetX = inEdges ? src.b() : graph.wjaN(edge).X;
                double dx = Math.Abs(sourceX - targetX);
                double radius = layout.r();
                double height = (dx < radius) ? Math.Sqrt(Math.Pow(radius, 2.0) - Math.Pow(dx, 2.0)) : 0.0;
                max = Math.Max(max, Math.Max(height, layout.t() * dx));
            }
            return max;
        }

        /// <summary>
        /// Extra vertical distance needed by the edge bundle; curved style is delegated. The bound
        /// and spread flags come from the first branch's end node: the Source for in-edges, the
        /// Target for out-edges. They apply to every branch, and tree.r() is read for each branch.
        /// </summary>
        public static double a(IList<object> branches, LqyC graph, bool inEdges, GABk layout, DAEp tree)
        {
            sbyte style = layout.q();
            if (style == 2)
            {
                return a(branches, inEdges, layout);
            }
            zaldaNia.Algorithms.Edge edge = ((DAEp.UAEg)branches[0]).a();
            rAp6 endPointNode = inEdges ? edge.Source : edge.Target;
            double offset = layout.s();
            double styleOffset = (style == 1) ? offset : 0.0;
            bool isBound = layout.f(endPointNode);
            bool isSpread = layout.e(endPointNode);
            double distance = 0.0;
            double leftCount = 0.0;
            double rightCount = 0.0;
            DAEp.oAE7 boundingLine = tree.r();

            for (IIterator enumerator = mqf8.c<object>(branches); enumerator.HasNext(); )
            {
                DAEp.UAEg src = (DAEp.UAEg)enumerator.Next();
                zaldaNia.Algorithms.Edge edge2 = src.a();
                double sourceX = inEdges ? graph.ajbS(edge2).X : src.b();
                double targetX = inEdges ? src.b() : graph.wjaN(edge2).X;
                EdgeLayoutDescriptor edgeData = layout.b(src.a());
                double x = boundingLine.a();
                double y = boundingLine.b();
                bool overlaps;
                // A branch with ends within 0.01 in X never overlaps. Otherwise it overlaps when
                // its end X lies strictly between the bounding line's a() and b(), or lies closer
                // than the segment minimum plus styleOffset to the bound on the side it heads
                // toward.
                if (Math.Abs(sourceX - targetX) > 0.01)
                {
                    if (inEdges && ((x < targetX && y > targetX) || (Math.Abs(targetX - ((targetX > sourceX) ? y : x)) < edgeData.ljNy() + styleOffset)))
                    {
                        overlaps = true;
                    }
                    else if (!inEdges && (((x < sourceX && y > sourceX) || (Math.Abs(sourceX - ((targetX > sourceX) ? x : y)) < edgeData.ajN4() + styleOffset))))
                    {
                        overlaps = true;
                    }
                    else
                    {
                        overlaps = false;
                    }
                }
                else
                {
                    overlaps = false;
                }
                // Only non-bound spread ends count branches heading right or left. Equal X counts
                // toward neither.
                if (isSpread && !isBound)
                {
                    if (sourceX < targetX)
                    {
                        rightCount += 1.0;
                    }
                    else if (sourceX > targetX)
                    {
                        leftCount += 1.0;
                    }
                }
                // Style 0 adds k() only for bound, overlapping branches. Style 1 needs 3, 1 or 2
                // offsets, or for narrow unbound branches the larger of dx and one offset.
                if (style == 0)
                {
                    if (isBound && overlaps)
                    {
                        distance = Math.Max(distance, layout.k());
                    }
                }
                else if (style == 1)
                {
                    if (isBound)
                    {
                        if (overlaps)
                        {
                            distance = Math.Max(distance, 3.0 * styleOffset);
                        }
                        else
                        {
                            distance = Math.Max(distance, styleOffset);
                        }
                    }
                    else if (Math.Abs(targetX - sourceX) > 2.0 * styleOffset + 1.0)
                    {
                        distance = Math.Max(distance, 2.0 * styleOffset);
                    }
                    else
                    {
                        distance = Math.Max(distance, Math.Max(Math.Abs(targetX - sourceX), styleOffset));
                    }
                }
            }
            if (isSpread && !isBound)
            {
                double spacing = layout.l();
                // Spread ends add room for extra branches on the busier side. For example, 3
                // right, 1 left and spacing 5 add max(0, 10) = 10.
                return distance + Math.Max(0.0, Math.Max((leftCount - 1.0) * spacing, (rightCount - 1.0) * spacing));
            }
            return distance;
        }



        public static IComparer<object> a(IList<object> branches, XqXT edgeOrderMap)
        {
            return new LA6U.BranchPositionComparer(branches, edgeOrderMap);
        }

        protected LA6U()
        {
        }
        /// <summary>
        /// Orders edges by the X of the positions recorded for them. Construction writes every
        /// branch's d() into the supplied map under its edge, so the shared map is changed by
        /// creating the comparer.
        /// </summary>
        private class BranchPositionComparer : IComparer<object>
        {
            public BranchPositionComparer(IList<object> branches, XqXT edgeOrderMap)
            {
                IIterator enumerator = mqf8.c<object>(branches);
                while (enumerator.HasNext()) {
                    DAEp.UAEg src = (DAEp.UAEg)enumerator.Next();
                    edgeOrderMap.Set(src.a(), src.d());
                }
                this.positionMap = edgeOrderMap;
            }

            public virtual int Compare(object l, object m)
            {
                zaldaNia.Algorithms.Edge e = (zaldaNia.Algorithms.Edge)l;
                zaldaNia.Algorithms.Edge e2 = (zaldaNia.Algorithms.Edge)m;
                // If either edge has no recorded position, the pair compares as equal (0).
                if (this.positionMap.Get(e) != null) {
                    if (this.positionMap.Get(e2) != null) {
                        double x = ((fhpl)this.positionMap.Get(e)).X;
                        double x2 = ((fhpl)this.positionMap.Get(e2)).X;
                        return aA0I.uA6H(x, x2);
                    }
                }
                return 0;
            }

            private readonly XqXT positionMap;
        }
    }
}
