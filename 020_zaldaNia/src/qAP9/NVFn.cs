/*
 * Routes one edge through an expanded copy of the graph, then maps the result back to original
 * edges. BVFi builds the expanded graph from graphMapping and routeModel. New start and end nodes
 * are joined to the level copies of the edges next to the edge's source and target, and JhYG.FhYU
 * finds a start-to-end path. The mapped path edges are returned. A completed path built by sVYn is
 * used to update routeModel for sourceNode or targetNode when the path went through their recorded
 * start or end edge.
 */
using System.Collections.Generic;
using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Util;

namespace qAP9
{
    internal class NVFn
    {
        /// <summary>
        /// Builds a fresh BVFi on every call and ends with expansion.Yj5E(). The data maps set
        /// through a and b are passed on as they are, and are null if those setters never ran.
        /// </summary>
        protected internal virtual Phhn a(Edge edge, Phhn path, Phhn alternativePath)
        {
            Edge sourceBranchEdge = null;
            Edge targetBranchEdge = null;
            BVFi expansion = new BVFi(this.graphMapping, this.routeModel);
            expansion.a(this.capacityDataMap);
            expansion.b(this.additionalDataMap);
            expansion.a(edge, path);
            Graph graph = expansion.j();
            int sourceLevel = expansion.b(edge.Source);
            // The end node attaches one level below the target's level, so with b(edge.Target) = 6
            // the edges into end leave level-5 copies.
            int targetLevel = expansion.b(edge.Target) - 1;
            rAp6 start = graph.tjbA();
            expansion.a(start, "S" + sourceLevel);
            rAp6 end = graph.tjbA();
            expansion.a(end, "E" + targetLevel);
            // Maps each new start or end edge back to the adjacent original edge it was made for;
            // both lookups after the search depend on it.
            XqXT originalEdges = graph.Cjb0();
            fqJR cursor = edge.Source.BApE(null);
            while (cursor.vj5N())
            {
                VVY4 item = this.graphMapping.cjdR(cursor.SjnK);
                IList<object> nodes = expansion.c(cursor.SjnK);
                // An adjacent edge's copies cover levels c(item) through c(item)+nodes.Count-1,
                // and only edges whose range holds sourceLevel get a start edge. Example:
                // c(item)=3 with four copies covers levels 3 to 6, so sourceLevel 5 picks index 2.
                if (expansion.c(item) <= sourceLevel && expansion.c(item) + nodes.Count > sourceLevel)
                {
                    int index = sourceLevel - expansion.c(item);
                    Edge startEdge = graph.fjbV(start, (rAp6)nodes[index]);
                    expansion.a(startEdge, 0.0);
                    originalEdges.Set(startEdge, cursor.SjnK);
                    // When the edge starts at sourceNode and expansion.a(nodes) holds, start also
                    // reaches the same index in the parallel list expansion.b(nodes).
                    // sourceBranchEdge keeps the primary start edge, not branchEdge, and the last
                    // such adjacent edge wins.
                    if (edge.Source == this.sourceNode && expansion.a(nodes))
                    {
                        sourceBranchEdge = startEdge;
                        Edge branchEdge = graph.fjbV(start, (rAp6)expansion.b(nodes)[index]);
                        expansion.a(branchEdge, 0.0);
                        originalEdges.Set(branchEdge, cursor.SjnK);
                    }
                }
                cursor.fj57();
            }
            cursor = edge.Target.BApE(null);
            while (cursor.vj5N())
            {
                VVY4 item2 = this.graphMapping.cjdR(cursor.SjnK);
                IList<object> nodes2 = expansion.c(cursor.SjnK);
                // Same level test as on the source side, now against targetLevel, with edges
                // running into end instead of out of start.
                if (expansion.c(item2) <= targetLevel && expansion.c(item2) + nodes2.Count > targetLevel)
                {
                    int index2 = targetLevel - expansion.c(item2);
                    Edge endEdge = graph.fjbV((rAp6)nodes2[index2], end);
                    expansion.a(endEdge, 0.0);
                    originalEdges.Set(endEdge, cursor.SjnK);
                    if (edge.Target == this.targetNode && expansion.a(nodes2))
                    {
                        targetBranchEdge = endEdge;
                        Edge branchEdge2 = graph.fjbV((rAp6)expansion.b(nodes2)[index2], end);
                        expansion.a(branchEdge2, 0.0);
                        originalEdges.Set(branchEdge2, cursor.SjnK);
                    }
                }
                cursor.fj57();
            }
            Phhn shortestPath = JhYG.FhYU(graph, start, end, true, expansion.a());
            Phhn result = new Phhn();
            fqJR pathCursor = shortestPath.thhs();
            while (pathCursor.vj5N())
            {
                // Edges for which expansion.a returns null are left out of result.
                Edge originalEdge = expansion.a(pathCursor.SjnK);
                if (originalEdge != null)
                {
                    result.Add(originalEdge);
                }
                pathCursor.fj57();
            }
            sVYn pathBuilder = new sVYn(this.graphMapping);
            // The path's first edge is a start edge, so originalEdges yields the original edge
            // beside edge.Source it was made for. The cursor starts from that edge, and
            // graphMapping.n turns the edge it holds after RjnX into firstEdge; lastEdge is found
            // the same way from the end.
            Edge mappedEdge = (Edge)originalEdges.Get(shortestPath.Vhha());
            fqJR adjacentCursor = edge.Source.BApE(mappedEdge);
            adjacentCursor.RjnX();
            Edge firstEdge = this.graphMapping.n(adjacentCursor.SjnK);
            mappedEdge = (Edge)originalEdges.Get(shortestPath.RhhD());
            adjacentCursor = edge.Target.BApE(mappedEdge);
            adjacentCursor.RjnX();
            Edge lastEdge = this.graphMapping.n(adjacentCursor.SjnK);
            Phhn completePath = pathBuilder.a(result, firstEdge, lastEdge, edge);
            // Both originalEdges lookups have to run before this call, which receives the map.
            graph.Fjbv(originalEdges);
            // Matches only when the path left start through the recorded primary edge of
            // sourceNode. If completePath's first edge does not begin at sourceNode, its
            // graphMapping.n counterpart is stored instead; the target side below mirrors this.
            if (shortestPath.Vhha() == sourceBranchEdge)
            {
                Edge pathStart = completePath.Vhha();
                if (pathStart.Source == this.sourceNode)
                {
                    this.routeModel.b(this.sourceNode, pathStart);
                }
                else
                {
                    this.routeModel.b(this.sourceNode, this.graphMapping.n(pathStart));
                }
            }
            if (shortestPath.RhhD() == targetBranchEdge)
            {
                Edge pathEnd = completePath.RhhD();
                if (pathEnd.Target == this.targetNode)
                {
                    this.routeModel.a(this.targetNode, pathEnd);
                }
                else
                {
                    this.routeModel.a(this.targetNode, this.graphMapping.n(pathEnd));
                }
            }
            this.graphMapping.n();
            this.graphMapping.d(this.graphMapping.cjdR(this.routeModel.b(this.sourceNode)));
            expansion.Yj5E();
            // Returns result, the mapped path edges, not completePath, which only feeds the
            // routeModel updates.
            return result;
        }

        public NVFn(XV3n graphMapping, kVFp routeModel, rAp6 sourceNode, rAp6 targetNode)
        {
            // Both data maps stay null until a or b stores one.
            this.capacityDataMap = null;
            this.additionalDataMap = null;
            this.graphMapping = graphMapping;
            this.routeModel = routeModel;
            this.sourceNode = sourceNode;
            this.targetNode = targetNode;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual void a(XqXT dataMap)
        {
            this.capacityDataMap = dataMap;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual void b(XqXT dataMap)
        {
            this.additionalDataMap = dataMap;
        }

        private XV3n graphMapping;

        private kVFp routeModel;

        private rAp6 sourceNode;

        private rAp6 targetNode;

        private XqXT capacityDataMap;

        private XqXT additionalDataMap;
    }
}
