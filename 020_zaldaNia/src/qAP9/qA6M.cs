/*
 * Builds the central tree by stacking the subtrees of the root's out-edges side by side. It first
 * orders the root's edges by an index taken from the first subtree's n() node. It then walks the
 * edges from GApt through gAyd, checks that every subtree shares the tree's n() and o(), and gives
 * subtrees failing GjMK a dummy node. Each subtree is positioned against borders built from the
 * extreme branch points before being merged. When the root has no in-edges, the inherited a then
 * places the in-tree and out-tree.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace qAP9
{
    internal class qA6M : LA6U
    {
        public override DAEp hjMR(rAp6 rootNode, GABk layout)
        {
            SortEdges(rootNode, layout);
            DAEp tree = layout.b(rootNode);
            zaldaNia.Algorithms.Edge edge = rootNode.GApt;

            while (edge != null)
            {
                DAEp tree2 = layout.b(edge.Target);
                if (tree.n() != null && tree.n() != tree2.n()) {
                    throw new InvalidOperationException("Sources and Sinks don't match");
                }
                if (tree.o() != null && tree.o() != tree2.o()) {
                    throw new InvalidOperationException("Sources and Sinks don't match");
                }

                bool inserted = false;
                if (!tree2.GjMK()) {
                    InsertDummyNode(tree2, layout);
                    inserted = true;
                }

                double factor = layout.n();
                DAEp.oAE7 profile2 = tree2.r();
                DAEp.oAE7 curProfile = tree.r();
                // The second argument is -c() - h()*factor. For example, c=30, h=10 and factor=0.5
                // give -35.
                tree2.a(0.0, -profile2.c() - profile2.h() * factor);
                double newTranslation = 0.0;
                double simpleTranslation = GetSpacing(layout, tree.u(), inserted);
                if (curProfile != null) {
                    zh1E rightBorder = CreateRightBorder(tree, simpleTranslation, layout);
                    zh1E leftBorder = CreateLeftBorder(tree2, inserted, simpleTranslation, layout);
                    // The spacing comes from the two borders. It is applied only when the
                    // accumulated tree already has a profile, so the first subtree gets just
                    // simpleTranslation.
                    newTranslation = -rightBorder.UYvP(leftBorder);
                }
                tree2.a(newTranslation + simpleTranslation, 0.0);
                tree.a(tree2, true);
                tree.a(inserted);

                edge = edge.gAyd;
            }

            if (rootNode.YAp5() == 0) {
                this.a(tree, tree.n(), tree.o(), layout);
            }
            return tree;
        }

        /// <summary>
        /// Builds the border from the rightmost in-branch point, used for all Y up to its Y, and
        /// the rightmost out-branch point, used from its Y down. Both branch lists must be
        /// non-empty, because a null point would be dereferenced. The bounding line from a(1) is
        /// shifted by the translation before joining.
        /// </summary>
        private zh1E CreateRightBorder(DAEp tree, double translation, GABk layout)
        {
            fhpl upper = GetRightmostPoint(tree, true);
            fhpl lower = GetRightmostPoint(tree, false);
            zh1E border = new zh1E(double.MinValue, double.MaxValue, tree.a());
            border.TY6a(double.MinValue, upper.Y, upper.X);
            border.TY6a(lower.Y, double.MaxValue, lower.X);
            if (!tree.u() || layout.m())
            {
                zh1E boundingLine = tree.a(1).YjbH(false, false);
                boundingLine.CYvj(translation, translation, true);
                border.KY6z(boundingLine);
            }
            return border;
        }

        /// <summary>
        /// Mirror of CreateRightBorder using leftmost points and a(3). Its bounding line is joined
        /// without the translation shift.
        /// </summary>
        private zh1E CreateLeftBorder(DAEp tree, bool inserted, double translation, GABk layout)
        {
            fhpl upper = GetLeftmostPoint(tree, true);
            fhpl lower = GetLeftmostPoint(tree, false);
            zh1E border = new zh1E(double.MinValue, double.MaxValue, tree.c());
            border.TY6a(double.MinValue, upper.Y, upper.X);
            border.TY6a(lower.Y, double.MaxValue, lower.X);
            if (!inserted || layout.m())
            {
                zh1E boundingLine = tree.a(3).YjbH(false, false);
                border.dYvH(boundingLine);
            }
            return border;
        }

        /// <summary>
        /// Keeps the branch with the smallest b(); ties keep the earliest. Returns null for an
        /// empty list.
        /// </summary>
        private static fhpl GetLeftmostPoint(DAEp tree, bool inEdges)
        {
            IList<object> collection = inEdges ? tree.i() : tree.j();
            DAEp.UAEg best = null;
            IIterator enumerator = mqf8.c<object>(collection);
            while (enumerator.HasNext())
            {
                DAEp.UAEg src = (DAEp.UAEg)enumerator.Next();
                if (best == null || best.b() > src.b()) {
                    best = src;
                }
            }
            return (best == null) ? null : best.d();
        }

        private static fhpl GetRightmostPoint(DAEp tree, bool inEdges)
        {
            IList<object> collection = inEdges ? tree.i() : tree.j();
            DAEp.UAEg best = null;
            IIterator enumerator = mqf8.c<object>(collection);
            while (enumerator.HasNext()) {
                DAEp.UAEg src = (DAEp.UAEg)enumerator.Next();
                if (best == null || best.b() < src.b()) {
                    best = src;
                }
            }
            return (best == null) ? null : best.d();
        }



        /// <summary>
        /// Example with j=20, k=10 and l=5: both flags give 5, one flag gives 10, and neither gives
        /// 20.
        /// </summary>
        private static double GetSpacing(GABk layout, bool first, bool second)
        {
            if (first & second) {
                return layout.l();
            }
            if (first | second) {
                return Math.Max(layout.k(), layout.l());
            }
            return Math.Max(layout.j(), Math.Max(layout.k(), layout.l()));
        }

        /// <summary>
        /// Numbers the edges of firstRoot.BApE(null) 0, 1, 2… in iteration order and hands
        /// rootNode.RApk a comparer over those numbers. The root must have a GApt edge.
        /// </summary>
        private static void SortEdges(rAp6 rootNode, GABk layout)
        {
            rAp6 firstRoot = layout.b(rootNode.GApt.Target).n();
            XqXT edgeOrder = uhOT.ahOd();
            int num = 0;

            for (fqJR cols = firstRoot.BApE(null); cols.vj5N(); cols.fj57())
            {
                zaldaNia.Algorithms.Edge key = cols.SjnK;
                edgeOrder.SetInt(key, num++);
            }
            rootNode.RApk(new qA6M.TreeOrderComparer(layout, edgeOrder));
        }

        /// <summary>
        /// Replaces the subtree's single through-edge by a dummy node with new in and out edges.
        /// Original edge values are copied onto them. The MlFz tuple stored under the original edge
        /// links it to both new edges for later lookup.
        /// </summary>
        private void InsertDummyNode(DAEp tree, GABk layout)
        {
            LqyC graph = layout.b();
            NqCc nodeMap = layout.c();
            XqXT edgesToOriginalEdges = layout.d();
            // The edge and source are read before the branch lists are cleared. Afterwards each
            // list holds only the branch for the new edge.
            zaldaNia.Algorithms.Edge edge = ((DAEp.UAEg)tree.j()[0]).a();
            rAp6 dummy = graph.tjbA();
            ((NqCc)layout.o().f(graph).d()).Set(dummy, dummy);
            graph.Mjem(dummy, 1.0, 1.0);
            nodeMap.Set(dummy, new VlF2.SlF4(edge));
            tree.a(dummy, graph);
            layout.o().a(dummy, edge);
            rAp6 source = tree.n();
            tree.i().Clear();
            zaldaNia.Algorithms.Edge inEdge = graph.fjbV(source, edge, dummy, null, default(WhRH), default(WhRH));
            graph.Ija7(inEdge, graph.ajbS(edge));
            IDataAcceptor dpsMap = layout.g();
            if (dpsMap != null) {
                dpsMap.Set(inEdge, Jlly.zllz(graph, edge));
            }
            tree.i().Add(new DAEp.UAEg(inEdge, graph.JjK9(dummy)));
            rAp6 target = edge.Target;
            tree.j().Clear();
            zaldaNia.Algorithms.Edge outEdge = graph.fjbV(dummy, target);
            graph.djak(outEdge, graph.wjaN(edge));
            IDataAcceptor dpsMap2 = layout.h();
            if (dpsMap2 != null) {
                dpsMap2.Set(outEdge, Jlly.QlhH(graph, edge));
            }
            tree.j().Add(new DAEp.UAEg(outEdge, graph.JjK9(dummy)));
            edgesToOriginalEdges.Set(edge, new VlF2.MlFz(true, inEdge, outEdge));
            DAEp outTrees = layout.a(dummy);
            if (layout.m()) {
                new IAEV(dummy, graph, nodeMap, edgesToOriginalEdges).a(outTrees, layout, null, null);
            }
            tree.a(outTrees, true);
            layout.a(edge, layout.b(edge), inEdge);
            layout.a(edge, layout.b(edge), outEdge);
        }

        private sealed class TreeOrderComparer : IComparer<object>
        {
            public TreeOrderComparer(GABk layout, XqXT orderMap)
            {
                this.layout = layout;
                this.orderMap = orderMap;
            }


            /// <summary>
            /// Compares the numbers of the first in-branch edge of each target's tree, as assigned
            /// in SortEdges.
            /// </summary>
            public int Compare(object l, object m)
            {
                zaldaNia.Algorithms.Edge e = (zaldaNia.Algorithms.Edge)l;
                zaldaNia.Algorithms.Edge e2 = (zaldaNia.Algorithms.Edge)m;
                DAEp tree = this.layout.b(e.Target);
                DAEp tree2 = this.layout.b(e2.Target);
                zaldaNia.Algorithms.Edge edge = ((DAEp.UAEg)tree.i()[0]).a();
                zaldaNia.Algorithms.Edge edge2 = ((DAEp.UAEg)tree2.i()[0]).a();
                return aA0I.a(
                    this.orderMap.GetInt(edge), 
                    this.orderMap.GetInt(edge2));
            }

            private readonly GABk layout;
            private readonly XqXT orderMap;
        }
    }
}
