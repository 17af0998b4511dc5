using qAP9.fqAc;
using qAP9.mqaX;
using System;
using System.Linq;
using zaldaNia.Algorithms;

namespace qAP9
{
    class BVMF
    {
        private int direction;

        private mV0i layoutScheme;
        private zaldaNia.Algorithms.Graph matrixGraph;
        private XqXT distanceMap;
        private XqXT flowMap;
        private NqCc matrixNodeClasses;
        private NqCc pathMap;
        private NqCc nodeClasses;
        private int classCount;
        private qqOh classList;
        private CVN3[] classArray;

        public BVMF(int direction, mV0i scheme)
        {
            this.direction = direction;
            layoutScheme = scheme;
            BuildClasses(direction, scheme);

            a();
        }

        /// <summary>
        ///(Re)calculates the distances and the flows of this matrix as well as the paths
        ///between its classes. </summary>
        public virtual void a()
        {
            ComputeDistancesAndFlows(direction, layoutScheme);
            ComputePaths(direction, layoutScheme);
        }

        /// <summary>
        ///(Re)calculates the distances and the flows of this matrix. The paths are kept. </summary>
        public virtual void b()
        {
            ComputeDistancesAndFlows(direction, layoutScheme);
        }

        /// <summary>
        ///This method should give GC a chance for cleaning up unused data </summary>

        public virtual void c()
        {
            layoutScheme.a().Djb6(nodeClasses);
            matrixGraph = null;
            classList = null;
            classArray = null;
        }

        internal virtual IIterator d()
        {
            return classList.b();
        }

        public virtual WVYw e()
        {
            return classList.Cursor();
        }

        /// <summary>
        ///Returns the current number of classes </summary>
        /// <returns> the number of classes </returns>
        public virtual int f()
        {
            return this.classCount;
        }

        /// <summary>
        ///Returns the class <code>CVN3</code> for a given node of the source graph. </summary>
        /// <param name="node"> the node to find the class for </param>
        /// <returns> the class of the node or <code>null</code> if not found </returns>
        public virtual CVN3 a(rAp6 node)
        {
            return (CVN3)this.nodeClasses.Get(node);
        }

        public virtual CVN3 a(zaldaNia.Algorithms.Edge edge)
        {
            return a(edge.Source);
        }

        public virtual fqJR Vjew()
        {
            return matrixGraph.Cjbp();
        }

        /// <summary>
        ///Returns the distance stored for an edge of the matrix graph</summary>
        /// <param name="edge">  the edge to get the distance of </param>
        /// <returns>      the distance between the two classes connected by the edge </returns>
        public virtual double b(zaldaNia.Algorithms.Edge edge)
        {
            return this.distanceMap.GetDouble(edge);
        }

        /// <summary>
        ///Returns the distance between two nodes of the matrix graph. </summary>
        /// <param name="first">  a first node </param>
        /// <param name="second">  a second node  </param>
        /// <returns> the distance, or 2147483647 if the nodes are not connected </returns>
        public virtual double a(rAp6 first, rAp6 second)
        {
            zaldaNia.Algorithms.Edge localEdge = first.aApi(second);
            double distance;
            if (localEdge == null)
            {
                distance = 2147483647.0D;
            }
            else
            {
                distance = this.distanceMap.GetDouble(localEdge);
            }
            return distance;
        }

        /// <summary>
        ///getMinDist() for the non-matrix version </summary>
        public virtual int a(CVN3 first, CVN3 second)
        {
            throw new Exception("getMinDist not permitted in nonmatrix mode");
        }

        /// <summary>
        ///Returns the class <code>CVN3</code> for a given node of the matrix graph. </summary>
        /// <param name="matrixNode">  the node of the matrix graph </param>
        /// <returns> the class for the given node </returns>
        public virtual CVN3 b(rAp6 matrixNode)
        {
            return (CVN3)this.matrixNodeClasses.Get(matrixNode);
        }

        /// <summary>
        ///Sets the minimum distance between two classes</summary>
        ///<param name="first"> first class </param>
        ///<param name="second">  second class </param>
        ///<param name="distance">  the distance to set for first => second </param>
        ///<returns> the edge representing the connection </returns>
        public virtual zaldaNia.Algorithms.Edge a(CVN3 first, CVN3 second, int distance)
        {
            if ((first.d() == this.direction) && (second.d() == this.direction))
            {
                rAp6 sourceNode = first.b();
                rAp6 targetNode = second.b();
                distance += first.n() + second.m();
                zaldaNia.Algorithms.Edge localEdge = sourceNode.aApi(targetNode);
                if (localEdge != null)
                {
                    if (this.distanceMap.GetDouble(localEdge) < distance)
                    {
                        this.distanceMap.SetDouble(localEdge, distance);
                    }


                }
                else
                {
                    localEdge = this.matrixGraph.fjbV(sourceNode, targetNode);
                    this.distanceMap.SetDouble(localEdge, distance);
                    this.a(localEdge, 0);
                }
                return localEdge;
            }
            throw new Exception("Invalid call to set min-dist !");
        }

        /// <summary>
        ///Returns the path for a class</summary>
        /// <param name="nodeClass"> the class </param>
        /// <returns> the path </returns>
        public virtual JVMo a(CVN3 nodeClass)
        {
            rAp6 n = nodeClass.b();

            return (JVMo)this.pathMap.Get(n);
        }

        /// <summary>
        ///Sets the flow for an edge of the matrix graph</summary>
        /// <param name="edge">  the edge of the matrix graph</param>
        /// <param name="flow">  the value for the flow to be set </param>
        public virtual void a(zaldaNia.Algorithms.Edge edge, int flow)
        {
            this.flowMap.SetInt(edge, flow);
        }

        /// <summary>
        ///Returns the flow for an edge of the matrix graph. </summary>
        /// <param name="edge">  the edge to get the flow for </param>
        /// <returns>      the flow, or 0 if none is set </returns>
        public virtual int c(zaldaNia.Algorithms.Edge edge)
        {
            return this.flowMap.Get(edge) == null ? 0 : this.flowMap.GetInt(edge);
        }

        /// <summary>
        ///Separating classes is not supported in non-matrix mode. </summary>
        public virtual void b(CVN3 first, CVN3 second)
        {
            throw new Exception("separate in non-matrix mode");
        }

        private void BuildClasses(int kind, mV0i scheme)
        {
            zaldaNia.Algorithms.Graph graph = scheme.a();
            VVeD forward;
            VVeD backward;
            short classKind;

            if (kind == 0)
            {
                forward = VVeD.QVef;
                backward = VVeD.rVe8;
                classKind = 0;
            }
            else if (kind == 1)
            {
                forward = VVeD.pVeI;
                backward = VVeD.SVew;
                classKind = 1;
            }
            else
            {
                return;
            }

            matrixGraph = new zaldaNia.Algorithms.Graph();
            khli.Hhlk(graph, matrixGraph);
            matrixNodeClasses = matrixGraph.IjbT();
            nodeClasses = graph.IjbT();
            classList = new qqOh();
            classCount = 0;

            gqJh nodes = graph.Vjbm();
            while (nodes.vj5N())
            {
                rAp6 node = nodes.qjnJ;
                if (FindEdge(node, backward, scheme) == null)
                {
                    rAp6 matrixNode = matrixGraph.tjbA();
                    CVN3 nodeClass = new CVN3(matrixNode, classCount, classKind);
                    classList.Add(nodeClass);
                    classCount++;
                    matrixNodeClasses.Set(matrixNode, nodeClass);
                    nodeClasses.Set(node, nodeClass);
                    nodeClass.a(node);
                    zaldaNia.Algorithms.Edge edge = FindEdge(node, forward, scheme);
                    while (edge != null)
                    {
                        rAp6 current = edge.Target;
                        nodeClass.a(current);
                        nodeClasses.Set(current, nodeClass);
                        nodeClass.b(System.Math.Max(scheme.NjeW(edge), nodeClass.m()));
                        nodeClass.c(System.Math.Max(scheme.DjeX(edge), nodeClass.n()));
                        nodeClass.d(System.Math.Max(nodeClass.o(), scheme.cjdR(edge)));
                        nodeClass.e(System.Math.Max(nodeClass.p(), scheme.p(edge)));
                        edge = FindEdge(current, forward, scheme);
                    }
                }
                nodes.fj57();
            }

            classArray = new CVN3[classCount];
            IIterator classCursor = classList.b();
            while (classCursor.HasNext())
            {
                CVN3 nodeClass = (CVN3)classCursor.Next();
                classArray[nodeClass.c()] = nodeClass;
            }
            distanceMap = matrixGraph.Cjb0();
            flowMap = matrixGraph.Cjb0();
        }

        private void ComputeDistancesAndFlows(int kind, mV0i scheme)
        {
            zaldaNia.Algorithms.Graph graph = scheme.a();

            fqJR oldEdges = matrixGraph.Cjbp();
            while (oldEdges.vj5N())
            {
                matrixGraph.kjbl(oldEdges.SjnK);
                oldEdges.fj57();
            }
            VVeD forward;
            VVeD backward;
            if (kind == 0)
            {
                forward = VVeD.pVeI;
                backward = VVeD.SVew;
            }
            else
            {
                if (kind == 1)
                {
                    forward = VVeD.QVef;
                    backward = VVeD.rVe8;
                }
                else
                {
                    return;
                }
            }
            fqJR edges = graph.Cjbp();
            while (edges.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = edges.SjnK;
                if (scheme.GjMK(edge))
                {
                    CVN3 sourceClass = null;
                    CVN3 targetClass = null;
                    if (scheme.Kj26(edge).b(forward))
                    {
                        sourceClass = a(edge.Source);
                        targetClass = a(edge.Target);
                    }
                    if (scheme.Kj26(edge).b(backward))
                    {
                        sourceClass = a(edge.Target);
                        targetClass = a(edge.Source);
                    }
                    if ((sourceClass != null) && (targetClass != null))
                    {
                        zaldaNia.Algorithms.Edge newE = a(sourceClass, targetClass, scheme.l(edge));

                        int flow = gqw7.a(scheme.n(edge));
                        if (c(newE) < flow)
                        {
                            a(newE, flow);
                        }
                    }
                }
                edges.fj57();
            }

            WVYw constraints = scheme.l();
            while (constraints.vj5N())
            {
                uVez constraint = (uVez)constraints.sj55;
                if (constraint.d() != 2)
                {
                    CVN3 first = null;
                    CVN3 second = null;
                    if (constraint.e().b(forward))
                    {
                        first = a(constraint.a());
                        second = a(constraint.b());
                    }
                    if (constraint.e().b(backward))
                    {
                        first = a(constraint.b());
                        second = a(constraint.a());
                    }
                    if ((first != null) && (second != null))
                    {
                        a(first, second, constraint.c());
                    }
                }
                constraints.fj57();
            }

        }

        private void ComputePaths(int kind, mV0i scheme)
        {
            pathMap = matrixGraph.IjbT();

            VVeD forward;
            VVeD backward;
            if (kind == 0)
            {
                forward = VVeD.pVeI;
                backward = VVeD.SVew;
            }
            else if (kind == 1)
            {
                forward = VVeD.QVef;
                backward = VVeD.rVe8;
            }
            else
            {
                return;
            }

            WVYw constraints = scheme.l();
            while (constraints.vj5N())
            {
                uVez constraint = (uVez)constraints.sj55;
                if (constraint.d() != 1)
                {
                    CVN3 first = null;
                    CVN3 second = null;
                    if (constraint.e().b(forward))
                    {
                        first = a(constraint.a());
                        second = a(constraint.b());
                    }
                    if (constraint.e().b(backward))
                    {
                        first = a(constraint.b());
                        second = a(constraint.a());
                    }
                    if ((first != null) && (second != null))
                    {
                        JVMo path = new JVMo(first, second, constraint.c());
                        pathMap.Set(first.b(), path);
                        pathMap.Set(second.b(), path);
                    }
                }
                constraints.fj57();
            }
        }

        private zaldaNia.Algorithms.Edge FindEdge(rAp6 node, VVeD kind, mV0i scheme)
        {
            fqJR edges = node.BApE(null);
            while (edges.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = edges.SjnK;
                if (scheme.Kj26(edge).b(kind))
                {
                    return edge;
                }
                edges.fj57();
            }
            return null;
        }

        /// <summary>
        ///Returns the graph of this matrix</summary>
        /// <returns>the graph for this matrix</returns>
        public virtual zaldaNia.Algorithms.Graph h()
        {
            return this.matrixGraph;
        }

    }

    class JVMo
    {
        protected internal CVN3 UVMW;
        protected internal CVN3 aVMX;
        protected double xVMJ;

        public JVMo(CVN3 first, CVN3 second, double length)
        {
            UVMW = first;
            aVMX = second;
            xVMJ = length;
        }

        public virtual CVN3 a()
        {
            return UVMW;
        }

        public virtual CVN3 b()
        {
            return aVMX;
        }

        public virtual double c()
        {
            return xVMJ;
        }
    }
}
