/*
 * Assigns an integer to every class node of a BVMF matrix graph by building a flow problem on that
 * graph and handing it to phGr.dhGt; ijos does this for the first matrix and then the second. For
 * each edge it takes a length and a flow and turns them into node supplies. It then adds one
 * reverse edge for each class path. Afterwards it writes the results back to the classes and
 * removes the added edges.
 */
using qAP9.fqAc;
using qAP9.mqaX;
using zaldaNia.Algorithms;

namespace qAP9
{
    class gVMK : mVMC
    {
        public virtual void ijos(mV0i scheme, BVMF first, BVMF second)
        {
            this.a(first);
            this.a(second);
        }

        public virtual void a(BVMF matrix)
        {
            zaldaNia.Algorithms.Graph localG = matrix.h();
            int[] supply = new int[localG.yAmf()];
            XqXT lengthMap = localG.Cjb0();
            Phhn addedEdges = new Phhn();
            int totalFlow = 0;

            int capacity;

            fqJR edges = localG.Cjbp();
            while (edges.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = edges.SjnK;
                lengthMap.SetInt(edge, gqw7.a(matrix.b(edge)));
                int flow = matrix.c(edge);
                // Flow leaves the source and enters the target: edges A to B with flow 2 and B to
                // C with flow 3 give supplies A -2, B -1, C +3 and a total of 5.
                supply[edge.Source.mApJ()] -= flow;
                supply[edge.Target.mApJ()] += flow;
                totalFlow += flow;
                edges.fj57();
            }
            // This is one more than all flow together, so 6 in that example, and it is also the
            // capacity of every edge.
            capacity = totalFlow + 1;

            gqJh nodes = localG.Vjbm();
            while (nodes.vj5N())
            {
                rAp6 node = nodes.qjnJ;
                supply[node.mApJ()] += capacity * node.XApW() - capacity * node.YAp5();
                nodes.fj57();
            }

            gqJh classNodes = localG.Vjbm();
            while (classNodes.vj5N())
            {
                CVN3 nodeClass = matrix.b(classNodes.qjnJ);
                JVMo path = matrix.a(nodeClass);
                // pathMap holds each path under both of its classes, so this check adds the edge
                // only once, when the node's class is the path's first class.
                if ((path != null) && (path.a() == nodeClass))
                {
                    zaldaNia.Algorithms.Edge newE = localG.fjbV(path.b().b(), path.a().b());
                    lengthMap.SetInt(newE, gqw7.a(path.c()));
                    addedEdges.Add(newE);
                }
                classNodes.fj57();
            }

            XqXT capacityMap = new ConstantMap(capacity); //Capacity one greater than the total flow
            XqXT zeroMap = new ZeroMap();

            NqCc supplyMap = uhOT.lhOB(supply);
            XqXT flowMap = localG.Cjb0();
            NqCc resultMap = localG.IjbT();

            phGr.dhGt(localG, zeroMap, capacityMap, lengthMap, supplyMap, flowMap, resultMap);

            gqJh matrixNodes = localG.Vjbm();
            while (matrixNodes.vj5N())
            {
                matrix.b(matrixNodes.qjnJ).a(resultMap.GetInt(matrixNodes.qjnJ));
                matrixNodes.fj57();
            }

            // Removing the added path edges leaves the matrix graph with the edges it had on
            // entry.
            fqJR tempEdges = addedEdges.thhs();
            while (tempEdges.vj5N())
            {
                localG.kjbl(tempEdges.SjnK);
                tempEdges.fj57();
            }
            localG.Fjbv(lengthMap);
            localG.Fjbv(flowMap);
            localG.Djb6(resultMap);
        }

        private sealed class ConstantMap : BVub
        {
            private readonly int value;
            public ConstantMap(int value) : base()
            {
                this.value = value;
            }
            public override int GetInt(object key)
            {
                return this.value;
            }
        }

        private sealed class ZeroMap : BVub
        {
            public ZeroMap()
            {
            }
            public override int GetInt(object key)
            {
                return 0;
            }
        }
    }
}
