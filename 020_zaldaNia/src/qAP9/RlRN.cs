/*
 * Runs a wrapped layout on a graph whose edges are temporarily turned around, then turns them
 * back. ApplyLayout reverses either every edge or only the edges the hlRk provider flags. It swaps
 * the four per-edge providers under the Ulh1 keys so their values follow the swapped ends, runs
 * Yji9 between two cjwV passes, and finally registers the original providers again. ReverseEdge
 * keeps each label's CjeS across the flip by recomputing its djeQ. blR7 is a separate helper: it
 * numbers nodes in depth-first order from a root and flags edges that run from a higher number to
 * a lower one.
 */
using System.Collections.Generic;

namespace qAP9
{
    public class RlRN : nAvr
    {
        /// <summary>
        /// Key for an edge provider read by ApplyLayout and cjwV. Edges for which it returns true
        /// are reversed, and when no provider is registered under it, every edge is reversed.
        /// </summary>
        [NotNull]
        public static readonly phhg<bool> hlRk = new phhg<bool>(typeof(RlRN), "ReverseEdgesStage", "AffectedEdgesDpKey");

        /// <summary>
        /// coreLayouter is handed to the base class unchanged and may be null.
        /// </summary>
        public RlRN([CanBeNull] jAYF coreLayouter = null) : base(coreLayouter)
        {
        }

        public override void ApplyLayout([NotNull] LqyC graph)
        {
            // The four providers are captured in locals before Ijbk is called on their keys. The
            // end of the method registers these locals again, so the reads must come first.
            IDataProvider sourcePorts = graph.ijb7(Ulh1.Wlhm);
            IDataProvider targetPorts = graph.ijb7(Ulh1.Rlhp);
            IDataProvider sourceGroups = graph.ijb7(Ulh1.ylh9);
            IDataProvider targetGroups = graph.ijb7(Ulh1.qlhU);
            graph.Ijbk(Ulh1.Wlhm);
            graph.Ijbk(Ulh1.Rlhp);
            graph.Ijbk(Ulh1.ylh9);
            graph.Ijbk(Ulh1.qlhU);
            IDataProvider affectedEdgesDpKey = graph.ijb7(hlRk);
            if (affectedEdgesDpKey != null)
            {
                // Each edge's value from one provider lands in the opposite map when the edge is
                // flagged. Example: a flagged edge with a value in sourcePorts gets it stored in
                // targetPortMap, so after the edge is turned around the value still refers to the
                // same node end.
                var sourcePortMap = new Bqwq();
                var targetPortMap = new Bqwq();
                var sourceGroupMap = new Bqwq();
                var targetGroupMap = new Bqwq();
                fqJR edges = graph.Cjbp();
                while (edges.vj5N())
                {
                    zaldaNia.Algorithms.Edge edge = edges.SjnK;
                    if (affectedEdgesDpKey.GetBool(edge))
                    {
                        Store(edge, sourcePorts, targetPortMap);
                        Store(edge, targetPorts, sourcePortMap);
                        Store(edge, sourceGroups, targetGroupMap);
                        Store(edge, targetGroups, sourceGroupMap);
                    }
                    else
                    {
                        // Unflagged edges keep their values under the same key, so the rebuilt
                        // providers also cover edges that are not reversed.
                        Store(edge, sourcePorts, sourcePortMap);
                        Store(edge, targetPorts, targetPortMap);
                        Store(edge, sourceGroups, sourceGroupMap);
                        Store(edge, targetGroups, targetGroupMap);
                    }

                    edges.fj57();
                }

                // Each map is wrapped by uhOT.XhOx and registered under its key only when r1() is
                // false for it.
                if (!sourcePortMap.r1())
                {
                    graph.ujeh(Ulh1.Wlhm, uhOT.XhOx(sourcePortMap));
                }

                if (!targetPortMap.r1())
                {
                    graph.ujeh(Ulh1.Rlhp, uhOT.XhOx(targetPortMap));
                }

                if (!sourceGroupMap.r1())
                {
                    graph.ujeh(Ulh1.ylh9, uhOT.XhOx(sourceGroupMap));
                }

                if (!targetGroupMap.r1())
                {
                    graph.ujeh(Ulh1.qlhU, uhOT.XhOx(targetGroupMap));
                }
            }
            else
            {
                // Without the hlRk provider every edge is reversed, so whole providers are swapped
                // between the paired keys instead of being copied edge by edge.
                if (sourcePorts != null)
                {
                    graph.ujeh(Ulh1.Rlhp, sourcePorts);
                }

                if (targetPorts != null)
                {
                    graph.ujeh(Ulh1.Wlhm, targetPorts);
                }

                if (sourceGroups != null)
                {
                    graph.ujeh(Ulh1.qlhU, sourceGroups);
                }

                if (targetGroups != null)
                {
                    graph.ujeh(Ulh1.ylh9, targetGroups);
                }
            }

            // The first cjwV turns the selected edges around, Yji9 runs on that reversed graph,
            // and the second cjwV turns the same edges back, because reversing an edge twice
            // restores its direction. The hlRk provider must therefore give the same answers on
            // both passes.
            cjwV(graph);
            Yji9(graph);
            cjwV(graph);
            // Ijbk runs on all four keys before the locals are registered again, so the swapped
            // providers set above do not stay. A key whose original provider was null is left
            // without one.
            graph.Ijbk(Ulh1.Wlhm);
            graph.Ijbk(Ulh1.Rlhp);
            graph.Ijbk(Ulh1.ylh9);
            graph.Ijbk(Ulh1.qlhU);
            if (sourcePorts != null)
            {
                graph.ujeh(Ulh1.Wlhm, sourcePorts);
            }

            if (targetPorts != null)
            {
                graph.ujeh(Ulh1.Rlhp, targetPorts);
            }

            if (sourceGroups != null)
            {
                graph.ujeh(Ulh1.ylh9, sourceGroups);
            }

            if (targetGroups != null)
            {
                graph.ujeh(Ulh1.qlhU, targetGroups);
            }
        }

        /// <summary>
        /// Walks every edge with the cursor. It passes to ReverseEdge either the flagged edges or,
        /// when there is no hlRk provider, all of them.
        /// </summary>
        public virtual void cjwV([NotNull] LqyC graph)
        {
            IDataProvider affectedEdgesDpKey = graph.ijb7(hlRk);
            if (affectedEdgesDpKey != null)
            {
                fqJR edges = graph.Cjbp();
                while (edges.vj5N())
                {
                    zaldaNia.Algorithms.Edge edge = edges.SjnK;
                    if (affectedEdgesDpKey.GetBool(edge))
                    {
                        ReverseEdge(graph, edge);
                    }

                    edges.fj57();
                }
            } else
            {
                fqJR edges = graph.Cjbp();
                while (edges.vj5N())
                {
                    ReverseEdge(graph, edges.SjnK);
                    edges.fj57();
                }
            }
        }

        public virtual void ReverseEdge([NotNull] LqyC graph, [NotNull] zaldaNia.Algorithms.Edge edge)
        {
            // Each label's CjeS is read before graph.ReverseEdge is called, so the saved values
            // describe the label as it sat on the unreversed edge.
            PAYe[] eventsources = graph.tj2G(edge);
            nhmK[] labeltextsizes = new nhmK[eventsources.Length];
            int i = 0;
            while (i < eventsources.Length)
            {
                labeltextsizes[i] = eventsources[i].CjeS;
                i++;
            }

            graph.ReverseEdge(edge);
            VlAI.klAQ(graph.OjLx(edge));
            i = 0;
            while (i < eventsources.Length)
            {
                // After the reversal, edge.Source and edge.Target are the new ends. They are
                // passed to GjEb together with the edge layout, so each label's djeQ is recomputed
                // from its saved CjeS against the new end order.
                eventsources[i].djeQ = eventsources[i].hjez.GjEb(labeltextsizes[i], graph.Pj2h(edge), graph.yj2l(edge.Source), graph.yj2l(edge.Target));
                i++;
            }
        }

        public static void blR7([NotNull] LqyC graph, [NotNull] rAp6 root, [NotNull] IDataAcceptor reversedEdges)
        {
            // A null root, or one from another graph, raises ArgumentException before any
            // numbering is done.
            if (root == null || root.Graph != graph)
            {
                throw new System.ArgumentException("Root node does not belong to graph");
            }

            // Holds one int slot per node, sized by graph.yAmf(). hhlL.Fhl8 fills it starting from
            // root, and BackEdgeCollector then reads it.
            NqCc dfsNumber = uhOT.lhOB(new int[graph.yAmf()]);
            hhlL.Fhl8(graph, new Cqsf(root), false, dfsNumber, 0);
            BackEdgeCollector dfs = new BackEdgeCollector(dfsNumber, reversedEdges);
            dfs.CjNK(false);
            dfs.AjNr(false);
            dfs.Start(graph, root);
        }

        /// <summary>
        /// Copies the provider's value for the edge into the map. A null provider or a null value
        /// leaves the map untouched, and a later call for the same edge and map overwrites the
        /// entry.
        /// </summary>
        private static void Store(zaldaNia.Algorithms.Edge edge, IDataProvider provider, System.Collections.Generic.IDictionary<object, object> map)
        {
            if (provider != null)
            {
                var lobj = provider.Get(edge);
                if (lobj != null)
                {
                    map[edge] = lobj;
                }
            }
        }

        private sealed class BackEdgeCollector : VAWB
        {
            private readonly NqCc dfsNumbers;
            private readonly IDataAcceptor reversedEdges;

            public BackEdgeCollector(NqCc dfsNumbers, IDataAcceptor reversedEdges)
            {
                this.dfsNumbers = dfsNumbers;
                this.reversedEdges = reversedEdges;
            }

            /// <summary>
            /// Marks the edge in reversedEdges only when its source's number is greater than its
            /// target's. Example: a source numbered 5 and a target numbered 2 gives true, while a
            /// self-loop has equal numbers and is not marked. Nothing is ever set to false.
            /// </summary>
            protected override void ajNt(zaldaNia.Algorithms.Edge b, rAp6 c, bool d)
            {
                if (dfsNumbers.GetInt(b.Source) <= dfsNumbers.GetInt(b.Target))
                {
                    return;
                }

                reversedEdges.SetBool(b, true);
            }
        }
    }
}
