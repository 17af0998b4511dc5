using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace qAP9
{
    /// <summary>
    /// Layout algorithm that arranges the elements of tree-component structures.
    /// </summary>
    public class El1s : mqZr, jAYF
    {
        /// <summary>
        /// Data provider key that marks the dummy nodes which represent the arranged tree
        /// components.
        /// </summary>
        /// <remarks>
        /// The data provider is registered only while the dummy node layout stage runs.
        /// </remarks>
        [NotNull]
        public static readonly ThhK<bool> Wl1a = new ThhK<bool>(typeof(El1s), "TreeComponentLayout", "DummyNodeDpKey");

        // the layout stage that arranges the dummy nodes, if present
        private jAYF dummyNodeStage;
        private jAYF coreLayout; // the core tree layout algorithm

        private bool mirrorInvertedDrawing; // whether to mirror the drawing if most components were inverted
        private bool autoDetectRoots; // whether to automatically detect the tree's root



        /// <summary>
        /// Constructs a layout instance with the given core layout algorithm for (spanning)
        /// trees.
        /// </summary>
        /// <param name="treeCoreLayouter">the core layout algorithm that positions the spanning
        ///  trees.</param>
        /// <exception cref="ArgumentException">If the specified core layout algorithm for the
        /// trees is <code>null</code>.</exception>
        public El1s([NotNull] jAYF treeCoreLayouter)
        {
            if (treeCoreLayouter == null)
            {
                throw new ArgumentException("Tree component core layout algorithm must not be null!");
            }
            coreLayout = treeCoreLayouter;
        }


        public virtual void ApplyLayout([NotNull] LqyC graph)
        {
            // handle self-loops
            chOO selfLoops = null;
            fqJR edges = graph.Cjbp();
            while (edges.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = edges.SjnK;
                if (edge.gAy7())
                {
                    if (selfLoops == null)
                    {
                        selfLoops = new chOO(graph);
                    }
                    selfLoops.xjbP(edge);
                }
                edges.fj57();
            }
            if (autoDetectRoots ? ahuU.vhuB(graph) : ahuU.Rhuv(graph))
            {
                if (selfLoops == null)
                {
                    coreLayout.ApplyLayout(graph);
                }
                else
                {
                    selfLoops.xY6i();
                    new KlRg(coreLayout).ApplyLayout(graph); // just handle the self-loops
                }
                return;
            }

            if (selfLoops != null)
            {
                selfLoops.xY6i();
            }

            // determine the tree components
            NqCc nodeMarks = null;
            Cqsf[] components;
            if (autoDetectRoots)
            {
                components = ahuU.Mhu0(graph);
                if (graph.ijb7(IlmA.slmG) == null)
                {
                    nodeMarks = graph.IjbT();
                    graph.ujeh(IlmA.slmG, nodeMarks);
                }
            }
            else
            {
                components = ahuU.hhuT(graph);
            }

            chOO hider = new chOO(graph);

            // store all dummy nodes for removal
            ISet<object> dummyNodes = new oqwb();

            Phhn[] componentEdges = ahuU.IhuF(graph, components);

            IList<object> infos = new Lqf3(); // information on each processed component
            hider.bY6B();
            for (int count = 0; count < components.Length; count++)
            {
                Cqsf component = components[count];

                // only components with more than two nodes are processed
                if (component.Count <= 2)
                {
                    continue;
                }

                // detach part of the tree graph
                chOO.HhO1(graph, componentEdges[count].thhs());

                // remember the original location of the whole component
                CqDv graphBounds = graph.Njax();

                // mark the root node of the component
                if (nodeMarks != null)
                {
                    nodeMarks.SetBool(component.CqsZ(), true);
                }

                // layout the tree
                coreLayout.ApplyLayout(graph);

                // calculate transform of dummy node and component nodes
                double minX = double.MaxValue;
                double minY = double.MaxValue;
                double maxX = double.MinValue;
                double maxY = double.MinValue;
                gqJh nodeCursor = component.iqsw();
                nodeCursor.fj57();
                while (nodeCursor.vj5N())
                {
                    eAYX layout = graph.yj2l(nodeCursor.qjnJ);
                    minX = System.Math.Min(minX, layout.X);
                    minY = System.Math.Min(minY, layout.Y);
                    maxX = System.Math.Max(maxX, layout.X + layout.Aj2A);
                    maxY = System.Math.Max(maxY, layout.Y + layout.Vj2V);
                    nodeCursor.fj57();
                }
                fqJR edgeCursor = componentEdges[count].thhs();
                while (edgeCursor.vj5N())
                {
                    RAY7 path = graph.Pj2h(edgeCursor.SjnK);
                    for (int i = 0; i < path.Jjep(); i++)
                    {
                        fhpl bend = path.kje9(i);
                        minX = System.Math.Min(minX, bend.rhp3);
                        minY = System.Math.Min(minY, bend.LhpO);
                        maxX = System.Math.Max(maxX, bend.rhp3);
                        maxY = System.Math.Max(maxY, bend.LhpO);
                    }
                    edgeCursor.fj57();
                }

                // store transform and move dummy node
                rAp6 dummy = graph.tjbA();
                dummyNodes.Add(dummy);
                eAYX dummyLayout = graph.yj2l(dummy);
                dummyLayout.Mjem(maxX - minX, maxY - minY); // set dummy node size to bounding box
                dummyLayout.Hje1(graphBounds.hqDB, graphBounds.RqDE);

                zaldaNia.Algorithms.Edge rootEdge = graph.fjbV(component.CqsZ(), dummy);

                // prepare detaching edges to current subtree from unprocessed component
                hider.xjbP(component);
                hider.bY6B();

                // remember further information required to restore layout above
                ComponentInfo info = new ComponentInfo();
                info.RootEdge = rootEdge;
                info.DummyNode = dummy;
                info.Bounds = new DqDb(minX, minY, maxX - minX, maxY - minY);
                info.Nodes = component;
                info.Edges = componentEdges[count];
                infos.Add(info);
            }
            hider.xY6i();
            // allow layout of subcomponents
            for (int count = 0; count < infos.Count; count++)
            {
                gqJh nodeCursor = ((ComponentInfo) infos[count]).Nodes.iqsw();
                nodeCursor.fj57();
                while (nodeCursor.vj5N())
                {
                    hider.xjbP(nodeCursor.qjnJ);
                    nodeCursor.fj57();
                }
            }
            IDataProvider dummyProvider = new DummyNodeProvider(dummyNodes);
            tj4l(graph, dummyProvider);

            hider.xY6i();
            // restore shape of trees as determined by core layout algorithm
            int horizontalBalance = 0;
            int verticalBalance = 0;
            for (int count = 0; count < infos.Count; count++)
            {
                ComponentInfo info = (ComponentInfo) infos[count];

                // determine the port at the root
                fhpl rootPort = graph.Pj2h(info.RootEdge).SourcePoint;

                // determine where layers were inserted
                RAY7 rootPath = graph.Pj2h(info.RootEdge);
                bool horizontalRootEdge;
                if (rootPath.Jjep() > 0)
                {
                    fhpl start = graph.ajbS(info.RootEdge);
                    fhpl firstBend = rootPath.kje9(0);
                    horizontalRootEdge = System.Math.Abs(start.rhp3 - firstBend.rhp3) > System.Math.Abs(start.LhpO - firstBend.LhpO);
                }
                else
                {
                    fhpl start = graph.ajbS(info.RootEdge);
                    fhpl end = graph.wjaN(info.RootEdge);
                    horizontalRootEdge = System.Math.Abs(start.rhp3 - end.rhp3) > System.Math.Abs(start.LhpO - end.LhpO);
                }

                // get the transform
                eAYX dummyLayout = graph.yj2l(info.DummyNode);
                double oldX = info.Bounds.djsi;
                double oldY = info.Bounds.pjsN;
                double centerX = dummyLayout.X + dummyLayout.Aj2A/2;
                double centerY = dummyLayout.Y + dummyLayout.Vj2V/2;

                // was the tree inverted?
                bool invertX = graph.wjaN(info.RootEdge).rhp3 < graph.ajbS(info.RootEdge).rhp3;
                bool invertY = graph.wjaN(info.RootEdge).LhpO < graph.ajbS(info.RootEdge).LhpO;


                // remove edge to be processed
                graph.kjbl(info.RootEdge);

                horizontalBalance += invertX ? -info.Nodes.Count : info.Nodes.Count;
                verticalBalance += invertY ? -info.Nodes.Count : info.Nodes.Count;

                // process component nodes
                gqJh nodeCursor = info.Nodes.iqsw();
                nodeCursor.fj57();
                while (nodeCursor.vj5N())
                {
                    eAYX layout = graph.yj2l(nodeCursor.qjnJ);
                    double x = layout.X + layout.Aj2A/2;
                    double y = layout.Y + layout.Vj2V/2;
                    if (invertX)
                    {
                        x = centerX - (x - oldX);
                    }
                    else
                    {
                        x = centerX + (x - oldX);
                    }

                    if (invertY)
                    {
                        y = centerY - (y - oldY);
                    }
                    else
                    {
                        y = centerY + (y - oldY);
                    }
                    layout.Hje1(x - layout.Aj2A/2, y - layout.Vj2V/2);
                    nodeCursor.fj57();
                }

                IList<object> points = new Lqf3(6); // buffer for temporary bendIterator iteration

                fqJR edgeCursor = info.Edges.thhs();
                while (edgeCursor.vj5N())
                {
                    points.Clear();
                    zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
                    RAY7 path = graph.Pj2h(edge);
                    for (int i = 0; i < path.Jjep(); i++)
                    {
                        fhpl bend = path.kje9(i);
                        double x = bend.rhp3;
                        double y = bend.LhpO;
                        if (invertX)
                        {
                            x = centerX - (x - oldX);
                        }
                        else
                        {
                            x = centerX + (x - oldX);
                        }

                        if (invertY)
                        {
                            y = centerY - (y - oldY);
                        }
                        else
                        {
                            y = centerY + (y - oldY);
                        }

                        points.Add(new fhpl(x, y));
                    }

                    path.tjeT();
                    for (int count2 = 0; count2 < points.Count; count2++)
                    {
                        fhpl point = (fhpl) points[count2];
                        path.ojeF(point.rhp3, point.LhpO);
                    }
                    if (edge.Source == info.Nodes.CqsZ())
                    {
                        fhpl targetPoint = path.TargetPoint;
                        path.TargetPoint = new fhpl(invertX ? -targetPoint.rhp3 : targetPoint.rhp3,
                            invertY ? -targetPoint.LhpO : targetPoint.LhpO);
                        path.SourcePoint = rootPort;
                        fhpl source = graph.ajbS(edge);
                        fhpl next = (path.Jjep() > 0) ? path.kje9(0) : graph.wjaN(edge);
                        qqOh bends = graph.tja0(edge);
                        if (horizontalRootEdge)
                        {
                            bends.bqOR(new fhpl(next.rhp3, source.LhpO));
                        }
                        else
                        {
                            bends.bqOR(new fhpl(source.rhp3, next.LhpO));
                        }
                        graph.hjaE(edge, bends);
                    }
                    else if (edge.Target == info.Nodes.CqsZ())
                    {
                        fhpl sourcePoint = path.SourcePoint;
                        path.SourcePoint = new fhpl(invertX ? -sourcePoint.rhp3 : sourcePoint.rhp3,
                            invertY ? -sourcePoint.LhpO : sourcePoint.LhpO);
                        path.TargetPoint = rootPort;
                        fhpl target = graph.wjaN(edge);
                        fhpl previous = (path.Jjep() > 0)
                            ? path.kje9(path.Jjep() - 1)
                            : graph.ajbS(edge);
                        qqOh bends = graph.tja0(edge);
                        if (horizontalRootEdge)
                        {
                            bends.XqOG(new fhpl(previous.rhp3, target.LhpO));
                        }
                        else
                        {
                            bends.XqOG(new fhpl(target.rhp3, previous.LhpO));
                        }
                        graph.hjaE(edge, bends);
                    }
                    else
                    {
                        fhpl sourcePoint = path.SourcePoint;
                        path.SourcePoint = new fhpl(invertX ? -sourcePoint.rhp3 : sourcePoint.rhp3,
                            invertY ? -sourcePoint.LhpO : sourcePoint.LhpO);
                        fhpl targetPoint = path.TargetPoint;
                        path.TargetPoint = new fhpl(invertX ? -targetPoint.rhp3 : targetPoint.rhp3,
                            invertY ? -targetPoint.LhpO : targetPoint.LhpO);
                    }
                    edgeCursor.fj57();
                }

                // remove dummy node
                graph.ejbq(info.DummyNode);
            }

            if (PjcD())
            {
                if (horizontalBalance < 0 || verticalBalance < 0)
                {
                    gqJh nodeCursor = graph.Vjbm();
                    while (nodeCursor.vj5N())
                    {
                        rAp6 node = nodeCursor.qjnJ;
                        eAYX layout = graph.yj2l(node);
                        if (horizontalBalance < 0)
                        {
                            layout.Hje1(-layout.X - layout.Aj2A, layout.Y);
                        }

                        if (verticalBalance < 0)
                        {
                            layout.Hje1(layout.X, -layout.Y - layout.Vj2V);
                        }

                        fqJR edgeCursor = node.BApE(null);
                        while (edgeCursor.vj5N())
                        {
                            zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
                            RAY7 path = graph.Pj2h(edge);
                            qqOh bends;
                            fhpl port = path.SourcePoint;
                            path.SourcePoint = new fhpl(horizontalBalance < 0 ? -port.rhp3 : port.rhp3,
                                verticalBalance < 0 ? -port.LhpO : port.LhpO);
                            port = path.TargetPoint;
                            path.TargetPoint = new fhpl(horizontalBalance < 0 ? -port.rhp3 : port.rhp3,
                                verticalBalance < 0 ? -port.LhpO : port.LhpO);
                            bends = graph.tja0(edge);
                            for (HhGx cell = bends.kqOD; cell != null; cell = cell.ShGg())
                            {
                                fhpl bend = (fhpl) cell.AhGX;
                                cell.AhGX = new fhpl(horizontalBalance < 0 ? -bend.rhp3 : bend.rhp3,
                                    verticalBalance < 0 ? -bend.LhpO : bend.LhpO);
                            }
                            graph.hjaE(edge, bends);
                            edgeCursor.fj57();
                        }
                        nodeCursor.fj57();
                    }
                }
            }

            // restore graph structure and node information
            if (nodeMarks != null)
            {
                graph.Ijbk(IlmA.slmG);
                graph.Djb6(nodeMarks);
            }
            infos.Clear();
        }


        /// <summary>
        /// Hook for subclasses to configure the layout stage that arranges the dummy nodes
        /// which represent the tree components.
        /// </summary>
        /// <param name="graph">the graph to be layouted</param>
        /// <param name="dummyDp">the data provider that marks the dummy nodes which represent
        /// the (whole) tree components.</param>
        protected virtual void tj4l([NotNull] LqyC graph, [NotNull] IDataProvider dummyDp)
        {
            jAYF stage = jjMd();
            if (stage != null)
            {
                graph.ujeh(Wl1a, dummyDp);
                stage.ApplyLayout(graph);
                graph.Ijbk(Wl1a);
            }
        }



        /// <summary>
        /// Returns the layout stage that arranges the dummy nodes.
        /// </summary>
        /// <remarks>
        /// By default this stage is switched off.
        /// </remarks>
        /// <returns>Returns the layout stage that arranges the dummy nodes.</returns>
        public virtual jAYF jjMd()
        {
            return dummyNodeStage;
        }

        /// <summary>
        /// Sets the layout stage that arranges the dummy nodes.
        /// </summary>
        /// <remarks>
        /// By default this stage is switched off. The given <paramref name="stage"/> arranges
        /// the temporary dummy nodes that are inserted for each tree component during layout.
        /// </remarks>
        /// <param name="stage">the layout stage.</param>
        public virtual void cjMx(jAYF stage)
        {
            dummyNodeStage = stage;
        }

        /// <summary>
        /// Gets the layout algorithm instance that arranges the spanning trees.
        /// </summary>
        /// <remarks>
        /// The core layout algorithm is applied to each of the spanning trees.
        /// </remarks>
        /// <returns>Returns the layout algorithm for the spanning trees.</returns>
        [NotNull]
        public virtual jAYF Mj4h
        {
            get { return coreLayout; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentException("Tree component core layout must not be null!");
                }
                coreLayout = value;
            }
        }

        /// <summary>
        /// Determines whether the whole drawing is mirrored if most tree components were
        /// inverted during layout.
        /// </summary>
        /// <returns>Returns whether the drawing is mirrored.</returns>
        public virtual bool PjcD()
        {
            return mirrorInvertedDrawing;
        }

        /// <summary>
        /// Determines whether the whole drawing is mirrored if most tree components were
        /// inverted during layout.
        /// </summary>
        /// <param name="doIt">whether the drawing is mirrored</param>
        public virtual void cjc8(bool doIt)
        {
            mirrorInvertedDrawing = doIt;
        }

        /// <summary>
        /// Determines whether the root nodes for the spanning trees are determined
        /// automatically.
        /// </summary>
        /// <returns> Returns whether the automatic detection for the spanning tree roots is
        /// turned on.</returns>
        public virtual bool Yj4j()
        {
            return autoDetectRoots;
        }

        /// <summary>
        /// Determines whether the root nodes for the spanning trees are determined
        /// automatically.
        /// </summary>
        /// <param name="doIt">whether the automatic detection for the spanning tree roots is to
        /// be turned on.</param>
        public virtual void lj4Y(bool doIt)
        {
            autoDetectRoots = doIt;
        }

        /// <summary>
        /// A small POD helper class that holds the data of a processed tree component.
        /// </summary>
        internal sealed class ComponentInfo
        {
            public rAp6 DummyNode; // the dummy node
            public zaldaNia.Algorithms.Edge RootEdge; // edge from tree root to the dummy node
            public DqDb Bounds; // bounding box of tree's layout prior to dummy node layout
            public Cqsf Nodes; // tree component
            public Phhn Edges;
        }


        /// <summary>
        /// An implementation of the node data provider that is used to determine
        /// whether nodes are dummy nodes.
        /// </summary>
        internal sealed class DummyNodeProvider : IDataProvider
        {
            // the dummy nodes
            private ISet<object> dummyNodes;

            internal DummyNodeProvider(ISet<object> dummyNodes)
            {
                this.dummyNodes = dummyNodes;
            }

            public object Get(object dataHolder)
            {
                throw new NotSupportedException("Objects not supported!");
            }

            public bool GetBool(object dataHolder)
            {
                return dummyNodes.Contains(dataHolder);
            }

            public double GetDouble(object dataHolder)
            {
                throw new NotSupportedException("doubles not supported!");
            }

            public int GetInt(object dataHolder)
            {
                throw new NotSupportedException("ints not supported!");
            }
        }
    }
}
