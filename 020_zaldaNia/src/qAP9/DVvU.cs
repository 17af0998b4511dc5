/*
 * Prepares per-node values for a layering graph and answers per-node queries from them. gf must
 * run first: it stores the graph, sets each node that passes Vjew to a square size, and records
 * the largest span value those nodes report. The other members read only that stored graph,
 * maxSpan and portCount.
 */
using TQmd = System.Collections.Generic.List<object>;
using nQmX = System.Collections.Generic.Dictionary<object, object>;
using System.Linq;
using pEJZ = System.Collections.IEnumerator;
using JEJV = System.Collections.IEnumerable;
using mmRi = System.Collections.Generic.IEnumerable<object>;
using ymRR = System.Collections.Generic.IEnumerator<object>;
using gppa = System.Collections.Generic.KeyValuePair<object, object>;
using System;

namespace qAP9
{
    internal class DVvU : wVT6
    {

        /// <summary>
        /// Set by gf. Yjo0 and MjoB query it, so they need gf to have run first.
        /// </summary>
        private mV0i graph;

        /// <summary>
        /// Zero until gf finishes, then 2. rjo6 and Yjov return it for every node.
        /// </summary>
        private int portCount;

        private int nodeSize;

        private readonly jVb7 settings;

        /// <summary>
        /// After gf this is at least 1 and is the largest span entry seen. Before gf it is 0.
        /// </summary>
        private int maxSpan;

        public DVvU(int nodeSize, jVb7 settings)
        {
            this.nodeSize = nodeSize;
            this.settings = settings;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual bool gg()
        {
            return false;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual void gf(mV0i layeringGraph)
        {
            graph = layeringGraph;
            // Starting at 1 keeps the result at 1 when no node passes Vjew or every span entry is
            // smaller.
            maxSpan = 1;
            LqyC layoutGraph;
            gqJh nodes;
            layoutGraph = (LqyC)(layeringGraph.a());
            nodes = layeringGraph.a().Vjbm();
            while (nodes.vj5N())
            {
                rAp6 node = nodes.qjnJ;
                if (layeringGraph.Vjew(node))
                {
                    // Each qualifying node gets 1.5 times nodeSize in both dimensions, so a
                    // nodeSize of 20 gives 30 by 30.
                    layoutGraph.Mjem(nodes.qjnJ, 1.5 * nodeSize, 1.5 * nodeSize);
                    int[][] spans;
                    spans = layeringGraph.a(node, settings);
                    // Only columns 0 and 2 of rows 0 to 3 count. If the largest of those eight
                    // entries is 4, maxSpan becomes 4.
                    maxSpan = System.Math.Max(maxSpan, spans[0][0]);
                    maxSpan = System.Math.Max(maxSpan, spans[1][0]);
                    maxSpan = System.Math.Max(maxSpan, spans[2][0]);
                    maxSpan = System.Math.Max(maxSpan, spans[3][0]);
                    maxSpan = System.Math.Max(maxSpan, spans[0][2]);
                    maxSpan = System.Math.Max(maxSpan, spans[1][2]);
                    maxSpan = System.Math.Max(maxSpan, spans[2][2]);
                    maxSpan = System.Math.Max(maxSpan, spans[3][2]);
                }
                // Advancing the cursor is what ends the loop.
                nodes.fj57();
            }
            portCount = 2;
        }

        public virtual bool Yjo0(rAp6 node)
        {
            return graph.Vjew(node);
        }

        public virtual int rjo6(rAp6 node)
        {
            return portCount;
        }

        public virtual int Yjov(rAp6 node)
        {
            return portCount;
        }

        public virtual bool MjoB(rAp6 node)
        {
            return Yjo0(node);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual double gl()
        {
            // A maxSpan of 4 yields 8.0.
            return 2 * maxSpan;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual int gm()
        {
            return 2;
        }

        public virtual bool gjoE()
        {
            return true;
        }

        /// <summary>
        /// Every node gets the same value here.
        /// </summary>
        public virtual int Ljoe(rAp6 node)
        {
            return maxSpan;
        }

        public virtual int Vjo2(rAp6 node)
        {
            return maxSpan;
        }

        public virtual void djob()
        {
        }
    }
}
