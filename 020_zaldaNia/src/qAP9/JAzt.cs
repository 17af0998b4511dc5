/*
 * Picks one of two LAzs implementations from how the graph's edges look and forwards work to it.
 * tjxX must run first. It builds a filter from the graph's wAnP.xAnp and wAnP.HAnU providers,
 * chooses PVha or dVRt, records a code through info.a and passes the same info on to the chosen
 * implementation. njxJ only forwards to it.
 */
using System;

using zaldaNia.Algorithms;

namespace qAP9 {
    internal class JAzt : LAzs {
        private LAzs inner;

        public virtual void tjxX(QVAM info) {
            inner = ujxK(info.h(), info);
            inner.tjxX(info);
        }

        public virtual void njxJ(QVAM info, IDataProvider filter) {
            inner.njxJ(info, filter);
        }

        internal virtual LAzs a() {
            return inner;
        }

        /// <summary>
        /// Codes: 0 when VlAI.qlAZ accepts the graph, 4 when only the edge count in a accepts it,
        /// and 1 otherwise, with dVRt. a is evaluated only when the first check fails.
        /// </summary>
        protected virtual LAzs ujxK(LqyC graph, QVAM info) {
            IDataProvider nodeFilter = graph.ijb7(wAnP.xAnp);
            IDataProvider edgeFilter = graph.ijb7(wAnP.HAnU);
            IDataProvider filter = new JAzt.EdgeFilter(nodeFilter, edgeFilter);
            bool firstCheck = b(graph, filter);
            if (firstCheck || a(graph, filter)) {
                info.a(firstCheck ? (sbyte)0 : (sbyte)4);
                return new PVha();
            }
            info.a((sbyte)1);
            return new dVRt();
        }

        internal static bool b(LqyC graph, IDataProvider filter) {
            return VlAI.qlAZ(graph, filter);
        }

        /// <summary>
        /// Every edge is counted, but only edges that pass the filter, or all edges when it is
        /// null, are classified. An edge whose EhpF is not 2 counts as other. With 2, leading
        /// segments whose zjxd is within 0.001 of zero or within 0.001 of Wjxg are skipped, and the
        /// edge matches unless the first remaining segment has a Wjxg above 0.001. For example, 10
        /// edges with 3 matching and 2 other return true; 3 other return false.
        /// </summary>
        internal static bool a(LqyC graph, IDataProvider filter) {
            var edgeCount = 0;
            var matchingCount = 0;
            var otherCount = 0;
            var edges = graph.Cjbp();
            while (edges.vj5N()) {
                edgeCount++;
                var edge = edges.SjnK;
                if (filter == null || filter.GetBool(edge)) {
                    var path = graph.hja6(edge);
                    if (path.EhpF() != 2) {
                        otherCount++;
                    } else {
                        var matches = true;
                        var segments = path.ShpT();
                        while (segments.vj5N()) {
                            var segment = segments.xYv3;
                            var first = Math.Abs(segment.zjxd());
                            var second = Math.Abs(segment.Wjxg());
                            if (first <= 0.001) {
                                segments.fj57();
                            } else {
                                if (Math.Abs(first - second) <= 0.001) {
                                    segments.fj57();
                                } else {
                                    if (second > 0.001) {
                                        matches = false;
                                    }
                                    break;
                                }
                            }
                        }
                        if (matches) {
                            matchingCount++;
                        }
                    }
                }
                edges.fj57();
            }
            return otherCount <= matchingCount || (matchingCount > 0.5 * edgeCount && edgeCount == matchingCount);
        }

        public virtual jAYF bjxC() {
            return null;
        }

        private sealed class EdgeFilter : DataProviderBase {
            private readonly IDataProvider nodeFilter;

            private readonly IDataProvider edgeFilter;

            public EdgeFilter(IDataProvider nodeFilter, IDataProvider edgeFilter) {
                this.nodeFilter = nodeFilter;
                this.edgeFilter = edgeFilter;
            }

            /// <summary>
            /// Rejects the edge if nodeFilter flags either end, otherwise accepts it unless
            /// edgeFilter flags it; a null provider rejects nothing.
            /// </summary>
            public override bool GetBool(object item) {
                var edge = (Edge)item;
                if (nodeFilter != null && (nodeFilter.GetBool(edge.Source) || nodeFilter.GetBool(edge.Target))) {
                    return false;
                }
                return edgeFilter == null || !edgeFilter.GetBool(edge);
            }
        }
    }
}
