using System;
namespace qAP9
{
    using System.Collections.Generic;

    using Edge = zaldaNia.Algorithms.Edge;
    using Graph = zaldaNia.Algorithms.Graph;
    using Node = rAp6;

    /// <summary>
    /// Utility class for managing temporary group nodes.
    /// Edges at a node that share a port constraint are bundled at a dummy group node
    /// during the hierarchical layout process, and are restored afterwards.
    /// </summary>
    class zVpf
    {

        /// <summary>
        /// Key to associate instances of <see cref="zV9j"/>
        /// with the nodes in a layout graph that represent
        /// the port constraint groups.
        /// </summary>
        public static readonly ThhK<zVpf.zV9j> wVpw =
                new ThhK<zVpf.zV9j>(typeof(zVpf), "GroupingManager", "DummyNodeGroupDpKey");

        protected static readonly Bhm5 fVpy = new Bhm5(2d, 2d);

        /// <summary>
        /// Describes a group of edges at a node that share a port constraint.
        /// </summary>
        public class zV9j
        {
            /// <summary>
            /// Stores the edges of this group that end in the original node.
            /// </summary>
            internal Phhn iV9Y;

            /// <summary>
            /// Stores the edges of this group that start in the original node.
            /// </summary>
            internal Phhn TV9u;

            private readonly zVpf owner;

            /// <summary>
            /// The port constraint shared by the edges of the group.
            /// </summary>
            internal iVpx yV93;

            /// <summary>
            /// The original node for which the group was created.
            /// </summary>
            internal Node kV9O;


            /// <summary>
            /// Creates a new group for the specified node and port constraint.
            /// </summary>
            /// <param name="owner">the manager that creates the group</param>
            /// <param name="node">the original node of the group</param>
            /// <param name="constraint">the port constraint shared by the group</param>
            public zV9j(zVpf owner, Node node, iVpx constraint)
            {
                this.owner = owner;
                iV9Y = new Phhn();
                TV9u = new Phhn();
                yV93 = constraint;
                kV9O = node;
            }

            /// <returns>Returns the port constraint of the group.</returns>
            public virtual iVpx a()
            {
                return yV93;
            }

            /// <returns>Returns a new list of this group's incoming and outgoing edges.</returns>
            public virtual Phhn b()
            {
                Phhn result = new Phhn();
                result.LqOu( e() );
                result.LqOu( f() );
                return result;
            }

            /// <returns>Returns the original node of the group.</returns>
            public virtual Node c()
            {
                return kV9O;
            }


            /// <summary>
            /// Returns a cursor for all edges of the group.
            /// </summary>
            public virtual fqJR d()
            {
                return b().thhs();
            }

            /// <summary>
            /// Returns a cursor for the edges of the group that end in the original node.
            /// </summary>
            public virtual fqJR e()
            {
                return iV9Y.thhs();
            }

            /// <summary>
            /// Returns a cursor for the edges of the group that start in the original node.
            /// </summary>
            public virtual fqJR f()
            {
                return TV9u.thhs();
            }

            /// <summary>
            /// Returns the number of edges of the group.
            /// </summary>
            public virtual int Vjew()
            {
                return BjeZ() + i();
            }

            /// <summary>
            /// Returns the number of edges of the group that end in the original node.
            /// </summary>
            public virtual int BjeZ()
            {
                return iV9Y.Count;
            }

            /// <summary>
            /// Returns the number of edges of the group that start in the original node.
            /// </summary>
            public virtual int i()
            {
                return TV9u.Count;
            }

            /// <summary>
            /// Adds an edge that ends in the original node.
            /// </summary>
            /// <param name="edge">the edge that should be added.</param>
            public virtual void a(Edge edge)
            {
                iV9Y.Add(edge);
            }

            /// <summary>
            /// Adds an edge that starts in the original node.
            /// </summary>
            /// <param name="edge">the edge that should be added.</param>
            public virtual void b(Edge edge)
            {
                TV9u.Add(edge);
            }
        }

        internal class qV9m
        {
            internal Edge HV9p;
            internal Edge bV99;
            internal Edge HV9U;

            internal virtual Edge[] a()
            {
                Phhn al = new Phhn();
                if (HV9p != null)
                {
                    al.Add(HV9p);
                }
                if (HV9U != null)
                {
                    al.Add(HV9U);
                }
                if (bV99 != null)
                {
                    al.Add(bV99);
                }
                return al.QhhI();
            }

            /// <returns>Returns the source trace edge.</returns>
            public virtual Edge b()
            {
                return HV9p;
            }

            /// <param name="edge">The source trace edge to set.</param>
            public virtual void a(Edge edge)
            {
                HV9p = edge;
            }

            /// <returns>Returns the target trace edge.</returns>
            public virtual Edge c()
            {
                return bV99;
            }

            /// <param name="edge">The target trace edge to set.</param>
            public virtual void b(Edge edge)
            {
                bV99 = edge;
            }

            /// <returns>Returns the original trace edge.</returns>
            public virtual Edge d()
            {
                return HV9U;
            }

            /// <param name="edge">The original trace edge to set.</param>
            public virtual void c(Edge edge)
            {
                HV9U = edge;
            }

            public override System.String ToString()
            {
                return
                    "\nedge contains:\n" +
                    "  source trace: " +
                    HV9p?.ToString() +
                    "\n  original trace: " +
                    HV9U?.ToString() +
                    "\n  target trace: " +
                    bV99?.ToString() +
                    "\n";
            }
        }


        /// <summary>
        /// Stores whether this instance operates in port propagation mode.
        /// </summary>
        private bool doPortPropagation;

        /// <summary>
        /// The source port constraints of the edges.
        /// </summary>
        private XqXT sourceConstraints;

        /// <summary>
        /// The target port constraints of the edges.
        /// </summary>
        private XqXT targetConstraints;

        /// <summary>
        /// The original edges that were replaced by edges to group nodes.
        /// </summary>
        private Phhn normalizedEdges;

        /// <summary>
        /// The edges that connect the group nodes with their original nodes.
        /// </summary>
        private Phhn dummyEdges;

        /// <summary>
        /// Edge map that connects the original edges with their trace edges.
        /// </summary>
        private XqXT edgeTraces;

        /// <summary>
        /// Edge map that returns <code>true</code> for
        /// any edge that was created by this instance.
        /// </summary>
        private XqXT dummyEdgeMap;

        /// <summary>
        /// Node map that connects the group nodes with their group information.
        /// </summary>
        private NqCc groupInfoMap;

        /// <summary>
        /// The listeners that receive events when edges are replaced or restored.
        /// </summary>
        private Lqf3 listeners;

        public zVpf()
        {
            sourceConstraints = null;
            targetConstraints = null;
            normalizedEdges = null;
            dummyEdges = null;
            edgeTraces = null;
            dummyEdgeMap = null;
            groupInfoMap = null;
            listeners = new Lqf3();
        }

        /// <summary>
        /// Returns the edge map that marks the edges created by this instance.
        /// </summary>
        public virtual XqXT a()
        {
            return dummyEdgeMap;
        }

        /// <returns>Returns whether this instance operates in port propagation mode.</returns>
        public virtual bool b()
        {
            return doPortPropagation;
        }

        /// <summary>
        /// Stores whether this instance should operate in port propagation mode.
        /// <param name="value">the behavior mode of this instance</param>
        /// </summary>
        public virtual void a(bool value)
        {
            doPortPropagation = value;
        }

        /// <summary>
        /// Adds a listener that receives events when edges are replaced or restored.
        /// </summary>
        public virtual void a(QVjJ listener)
        {
            listeners.Add(listener);
        }

        /// <summary>
        /// Removes the specified listener.
        /// </summary>
        public virtual void b(QVjJ listener)
        {
            int i = listeners.IndexOf(listener);
            if (i >= 0)
            {
                listeners.rm(i);
            }
        }

        /// <summary>
        /// Notifies the listeners that an edge was replaced by the specified edges.
        /// </summary>
        protected virtual void a(Edge edge, Edge[] replacements)
        {
            int index;
            for (index = 0; index < listeners.get_Count(); index++)
            {
                ((QVjJ) listeners.get_Item(index)).lj5O(edge, replacements);
            }
        }

        /// <summary>
        /// Notifies the listeners that an edge was restored from the specified edges.
        /// </summary>
        protected virtual void a(Edge[] replacements, Edge edge)
        {
            int index;
            for (index = 0; index < listeners.get_Count(); index++)
            {
                ((QVjJ) listeners.get_Item(index)).lj51(replacements, edge);
            }
        }

        /// <summary>
        /// Creates group nodes for the edges at each node that share a port constraint
        /// and reroutes these edges to the group nodes.
        /// </summary>
        public virtual void a(LqyC graph, NqCc groupNodeMap, IDataProvider sourceConstraintProvider, IDataProvider targetConstraintProvider, NqCc nodeTypeMap)
        {
            groupInfoMap = graph.IjbT();
            graph.ujeh(wVpw, groupInfoMap);

            sourceConstraints = graph.Cjb0();
            if (sourceConstraintProvider != null)
            {
                fqJR sourceCursor = graph.Cjbp();
                while (sourceCursor.vj5N())
                {
                    Edge edge = sourceCursor.SjnK;
                    sourceConstraints.Set(edge, sourceConstraintProvider.Get(edge));
                    sourceCursor.fj57();
                }
            }

            targetConstraints = graph.Cjb0();
            if (targetConstraintProvider != null)
            {
                fqJR targetCursor = graph.Cjbp();
                while (targetCursor.vj5N())
                {
                    Edge edge = targetCursor.SjnK;
                    targetConstraints.Set(edge, targetConstraintProvider.Get(edge));
                    targetCursor.fj57();
                }
            }

            Node[] nodes = graph.DAmL();
            Edge[] edges = graph.yAmn();
            dummyEdges = new Phhn();
            Bqwq groups = new Bqwq();
            XqXT sourceGroupNodes = graph.Cjb0();
            XqXT targetGroupNodes = graph.Cjb0();
            dummyEdgeMap = graph.Cjb0();
            edgeTraces = graph.Cjb0();

            fqJR traceCursor = graph.Cjbp();
            while (traceCursor.vj5N())
            {
                edgeTraces.Set(traceCursor.SjnK, new qV9m());
                traceCursor.fj57();
            }

            // collect the groups of each node and create the group nodes
            for (int n = 0; n < nodes.Length; n++)
            {
                Node node = nodes[n];
                groups.Clear();
                qqOh constraints = new qqOh();
                fqJR nodeEdges = node.QApv();
                while (nodeEdges.vj5N())
                {
                    Edge edge = nodeEdges.SjnK;
                    iVpx constraint;
                    if (edge.Source == node)
                    {
                        constraint = (iVpx) sourceConstraints.Get(edge);
                    }
                    else
                    {
                        constraint = (iVpx) targetConstraints.Get(edge);
                    }

                    zV9j group;
                    if (!groups.ContainsKey(constraint))
                    {
                        group = new zV9j(this, node, constraint);
                        groups.set_Item(constraint, group);
                        constraints.Add(constraint);
                    }
                    else
                    {
                        group = (zV9j) groups.get_Item(constraint);
                    }

                    if (edge.Target == node)
                    {
                        group.a(edge);
                    }
                    else
                    {
                        group.b(edge);
                    }
                    nodeEdges.fj57();
                }

                WVYw constraintCursor = constraints.Cursor();
                while (constraintCursor.vj5N())
                {
                    zV9j group = (zV9j) groups.get_Item(constraintCursor.sj55);
                    iVpx constraint = group.a();
                    fhpl position = fhpl.qhp1;
                    if (constraint != null && constraint.f())
                    {
                        if (constraint.Vjew())
                        {
                            // separate group nodes for incoming and outgoing edges
                            if (group.BjeZ() > 1)
                            {
                                Phhn incomingEdges = new Phhn();
                                if (doPortPropagation)
                                {
                                    position = a(graph, group, incomingEdges, false);
                                    a(graph, group);
                                }
                                else
                                {
                                    incomingEdges = group.iV9Y;
                                }

                                if (incomingEdges.Count > 1)
                                {
                                    Node groupNode = graph.tjbA();
                                    graph.Mjem(groupNode, fVpy);
                                    nodeTypeMap.SetInt(groupNode, 1);
                                    graph.djKu(groupNode, position);
                                    groupNodeMap.SetBool(groupNode, true);
                                    groupInfoMap.Set(groupNode, group);
                                    Edge groupEdge = graph.fjbV(groupNode, node);
                                    dummyEdges.Add(groupEdge);
                                    dummyEdgeMap.SetBool(groupEdge, true);
                                    targetConstraints.Set(groupEdge, constraint);
                                    fqJR incomingCursor = incomingEdges.thhs();
                                    while (incomingCursor.vj5N())
                                    {
                                        Edge edge = incomingCursor.SjnK;
                                        qV9m trace = (qV9m) edgeTraces.Get(edge);
                                        targetGroupNodes.Set(edge, groupNode);
                                        trace.b(groupEdge);
                                        incomingCursor.fj57();
                                    }
                                }
                            }

                            if (group.i() > 1)
                            {
                                Phhn outgoingEdges = new Phhn();
                                if (doPortPropagation)
                                {
                                    position = a(graph, group, outgoingEdges, true);
                                    a(graph, group);
                                }
                                else
                                {
                                    outgoingEdges = group.TV9u;
                                }

                                if (outgoingEdges.Count > 1)
                                {
                                    Node groupNode = graph.tjbA();
                                    groupNodeMap.SetBool(groupNode, true);
                                    groupInfoMap.Set(groupNode, group);
                                    graph.Mjem(groupNode, fVpy);
                                    nodeTypeMap.SetInt(groupNode, 1);
                                    graph.djKu(groupNode, position);
                                    Edge groupEdge = graph.fjbV(node, groupNode);
                                    dummyEdges.Add(groupEdge);
                                    dummyEdgeMap.SetBool(groupEdge, true);
                                    sourceConstraints.Set(groupEdge, constraint);
                                    fqJR outgoingCursor = outgoingEdges.thhs();
                                    while (outgoingCursor.vj5N())
                                    {
                                        Edge edge = outgoingCursor.SjnK;
                                        qV9m trace = (qV9m) edgeTraces.Get(edge);
                                        sourceGroupNodes.Set(edge, groupNode);
                                        trace.a(groupEdge);
                                        outgoingCursor.fj57();
                                    }
                                }
                            }
                        }
                        else if (group.Vjew() > 1)
                        {
                            // one shared group node for incoming and outgoing edges
                            Phhn groupEdges = group.b();
                            if (groupEdges.Count > 1)
                            {
                                Node groupNode = graph.tjbA();
                                graph.Mjem(groupNode, fVpy);
                                nodeTypeMap.SetInt(groupNode, 1);
                                graph.djKu(groupNode, position);
                                groupNodeMap.SetBool(groupNode, true);
                                groupInfoMap.Set(groupNode, group);
                                Edge groupEdge = graph.fjbV(groupNode, node);
                                dummyEdges.Add(groupEdge);
                                dummyEdgeMap.SetBool(groupEdge, true);
                                targetConstraints.Set(groupEdge, constraint);
                                fqJR sharedCursor = groupEdges.thhs();
                                while (sharedCursor.vj5N())
                                {
                                    Edge edge = sharedCursor.SjnK;
                                    qV9m trace = (qV9m) edgeTraces.Get(edge);
                                    if (edge.Target == node)
                                    {
                                        targetGroupNodes.Set(edge, groupNode);
                                        trace.b(groupEdge);
                                    }
                                    else
                                    {
                                        sourceGroupNodes.Set(edge, groupNode);
                                        trace.a(groupEdge);
                                    }
                                    sharedCursor.fj57();
                                }
                            }
                        }
                    }
                    constraintCursor.fj57();
                }
            }

            // replace the grouped edges by edges that end at the group nodes
            normalizedEdges = new Phhn();
            XqXT edgeIds = (XqXT) graph.ijb7(DlAc.flAd);
            for (int index = 0; index < edges.Length; index++)
            {
                Edge edge = edges[index];
                iVpx sourceConstraint = (iVpx) sourceConstraints.Get(edge);
                iVpx targetConstraint = (iVpx) targetConstraints.Get(edge);
                Node sourceGroupNode = (Node) sourceGroupNodes.Get(edge);
                Node targetGroupNode = (Node) targetGroupNodes.Get(edge);
                if (sourceGroupNode == null && targetGroupNode == null)
                {
                    continue;
                }

                Edge replacement = null;
                if (sourceGroupNode != null && targetGroupNode != null)
                {
                    replacement = graph.fjbV(sourceGroupNode, targetGroupNode);
                    sourceConstraints.Set(replacement, sourceConstraint);
                    targetConstraints.Set(replacement, targetConstraint);
                }
                else if (sourceGroupNode != null)
                {
                    replacement = graph.fjbV(sourceGroupNode, edge.Target);
                    sourceConstraints.Set(replacement, sourceConstraint);
                    if (doPortPropagation)
                    {
                        RAY7 path = graph.Pj2h(edge);
                        Lqf3 points = new Lqf3();
                        fhpl last = graph.wjaN(edge);
                        int count = path.Jjep();
                        for (int k = 1; k < count; k++)
                        {
                            fhpl point = path.kje9(count - k);
                            if (!point.Equals(last))
                            {
                                points.Add(point);
                                last = point;
                            }
                        }
                        graph.djak(replacement, graph.wjaN(edge));
                        graph.sjai(replacement, fhpl.qhp1);
                        mhpm bends = new mhpm((IList<object>) points);
                        graph.hjaE(replacement, bends.AhpU());
                        VlAI.UlVE(graph, replacement);
                    }
                }
                else
                {
                    replacement = graph.fjbV(edge.Source, targetGroupNode);
                    targetConstraints.Set(replacement, targetConstraint);
                    if (doPortPropagation)
                    {
                        RAY7 path = graph.Pj2h(edge);
                        Lqf3 points = new Lqf3();
                        fhpl last = graph.ajbS(edge);
                        for (int k = 0; k < path.Jjep() - 1; k++)
                        {
                            fhpl point = path.kje9(k);
                            if (!point.Equals(last))
                            {
                                points.Add(point);
                                last = point;
                            }
                        }
                        graph.Ija7(replacement, graph.ajbS(edge));
                        graph.PjaM(replacement, fhpl.qhp1);
                        graph.hjaE(replacement, new mhpm((IList<object>) points));
                        VlAI.UlVE(graph, replacement);
                    }
                }

                qV9m edgeTrace = (qV9m) edgeTraces.Get(edge);
                edgeTrace.c(replacement);
                if (edgeIds != null)
                {
                    edgeIds.Set(replacement, edgeIds.Get(edge));
                }
                dummyEdgeMap.SetBool(replacement, true);
                a(edge, edgeTrace.a());
                graph.xjbP(edge);
                normalizedEdges.Add(edge);
            }

            graph.Fjbv(sourceGroupNodes);
            graph.Fjbv(targetGroupNodes);
        }

        /// <summary>
        /// Connects the sources of the incoming edges of the group whose node boxes overlap,
        /// first horizontally and then vertically.
        /// </summary>
        internal virtual void a(LqyC graph, zVpf.zV9j group)
        {
            if (group.a().d())
            {
                if (group.BjeZ() > 1)
                {
                    Phhn sorted = new Phhn(group.e());
                    sorted.iqOg(new XComparer(graph));
                    fqJR cursor = sorted.thhs();
                    Edge previous = cursor.SjnK;
                    vAxE previousBox = graph.QjaU(previous.Source);
                    cursor.fj57();
                    while (cursor.vj5N())
                    {
                        Edge current = cursor.SjnK;
                        vAxE currentBox = graph.QjaU(current.Source);
                        if (previousBox.cAx7 < currentBox.cAx7 + currentBox.rhmJ
                            && currentBox.cAx7 < previousBox.cAx7 + previousBox.rhmJ
                            && previous.Source.MApN(current.Source) == null)
                        {
                            graph.fjbV(previous.Source, current.Source);
                        }
                        previous = current;
                        previousBox = currentBox;
                        cursor.fj57();
                    }

                    sorted.iqOg(new YComparer(graph));
                    cursor = sorted.thhs();
                    previous = cursor.SjnK;
                    previousBox = graph.QjaU(previous.Source);
                    cursor.fj57();
                    while (cursor.vj5N())
                    {
                        Edge current = cursor.SjnK;
                        vAxE currentBox = graph.QjaU(current.Source);
                        if (previousBox.BAxN < currentBox.BAxN + currentBox.EhmX
                            && currentBox.BAxN < previousBox.BAxN + previousBox.EhmX
                            && previous.Source.MApN(current.Source) == null)
                        {
                            graph.fjbV(previous.Source, current.Source);
                        }
                        previous = current;
                        previousBox = currentBox;
                        cursor.fj57();
                    }
                }
            }
        }

        /// <summary>
        /// Groups the incoming or outgoing edges of the group by the end point of their paths
        /// at the original node and returns the point shared by the most edges.
        /// </summary>
        internal virtual fhpl a(LqyC graph, zVpf.zV9j group, Phhn result, bool outgoing)
        {
            fhpl position = fhpl.qhp1;

            qqOh points = new qqOh();
            Bqwq edgesByPoint = new Bqwq();
            fqJR edgeCursor = outgoing ? group.f() : group.e();
            while (edgeCursor.vj5N())
            {
                Edge edge = edgeCursor.SjnK;
                RAY7 path = graph.Pj2h(edge);
                if (path.Jjep() > 0)
                {
                    fhpl point = outgoing ? path.kje9(0) : path.kje9(path.Jjep() - 1);
                    Lqf3 list = (Lqf3) edgesByPoint.get_Item(point);
                    if (list != null)
                    {
                        list.Add(edge);
                    }
                    else
                    {
                        list = new Lqf3();
                        list.Add(edge);
                        edgesByPoint.set_Item(point, list);
                        points.Add(point);
                    }
                }
                edgeCursor.fj57();
            }

            int maxCount = 0;
            WVYw pointCursor = points.Cursor();
            while (pointCursor.vj5N())
            {
                fhpl point = (fhpl) pointCursor.sj55;
                Lqf3 list = (Lqf3) edgesByPoint.get_Item(point);
                int count = list.get_Count();
                if (count > maxCount)
                {
                    position = point;
                    maxCount = count;
                    result.WqOY(list);
                }
                pointCursor.fj57();
            }
            return position;
        }

        /// <summary>
        /// Disposes the maps created by this instance.
        /// </summary>
        /// <param name="graph">the graph the maps were created for</param>
        public virtual void a(Graph graph)
        {
            graph.Fjbv(edgeTraces);
            graph.Fjbv(dummyEdgeMap);
            graph.Fjbv(sourceConstraints);
            graph.Fjbv(targetConstraints);
        }

        /// <summary>
        /// Restores the original edges with their paths and removes the group nodes.
        /// </summary>
        public virtual void a(LqyC graph, NqCc groupNodeMap)
        {
            if (normalizedEdges == null)
            {
                return;
            }

            fqJR edgeCursor = normalizedEdges.thhs();
            while (edgeCursor.vj5N())
            {
                Edge edge = edgeCursor.SjnK;
                graph.Ajbj(edge);
                qV9m edgeGroup = (qV9m) edgeTraces.Get(edge);
                a(edgeGroup.a(), edge);
                edgeCursor.fj57();
            }

            RestoreEdgePaths(graph);

            gqJh nodeCursor = graph.Vjbm();
            while (nodeCursor.vj5N())
            {
                Node node = nodeCursor.qjnJ;
                if (groupNodeMap.GetBool(node))
                {
                    graph.ejbq(node);
                }
                nodeCursor.fj57();
            }

            // free registered DataProvider objects
            graph.Ijbk(wVpw);
            graph.Djb6(groupInfoMap);
        }

        /// <summary>
        /// Appends the path of the trace edge to the path of the original edge.
        /// </summary>
        private void AppendTrace(LqyC graph, Edge edge, Edge trace)
        {
            if (trace != null)
            {
                mhpm traceBends = graph.VjaT(trace);
                RAY7 currentLine = graph.Pj2h(edge);
                if (trace.Source == edge.Source)
                {
                    fhpl[] sourceBends = traceBends.Fhp9();
                    currentLine.SourcePoint = graph.Pj2h(trace).SourcePoint;
                    for (int i = 0; i < sourceBends.Length; i++)
                    {
                        currentLine.ojeF(sourceBends[i].X, sourceBends[i].Y);
                    }
                    currentLine.ojeF(graph.ajKU(trace.Target), graph.EjKF(trace.Target));
                    return;
                }

                if (trace.Target == edge.Target)
                {
                    fhpl[] targetBends = traceBends.Fhp9();
                    if (!currentLine.kje9(currentLine.Jjep() - 1).Equals(graph.JjK9(trace.Source)))
                    {
                        currentLine.ojeF(graph.ajKU(trace.Source), graph.EjKF(trace.Source));
                    }
                    for (int i = 0; i < targetBends.Length; i++)
                    {
                        currentLine.ojeF(targetBends[i].X, targetBends[i].Y);
                    }
                    currentLine.TargetPoint = graph.Pj2h(trace).TargetPoint;
                    return;
                }

                if (trace.Source == edge.Target)
                {
                    fhpl[] targetBends = traceBends.AhpU().Fhp9();
                    if (!currentLine.kje9(currentLine.Jjep() - 1).Equals(graph.JjK9(trace.Target)))
                    {
                        currentLine.ojeF(graph.ajKU(trace.Target), graph.EjKF(trace.Target));
                    }
                    for (int i = 0; i < targetBends.Length; i++)
                    {
                        currentLine.ojeF(targetBends[i].X, targetBends[i].Y);
                    }
                    currentLine.TargetPoint = graph.Pj2h(trace).SourcePoint;
                    return;
                }

                if (trace.Target == edge.Source)
                {
                    fhpl[] sourceBends = traceBends.AhpU().Fhp9();
                    currentLine.SourcePoint = graph.Pj2h(trace).TargetPoint;
                    for (int i = 0; i < sourceBends.Length; i++)
                    {
                        currentLine.ojeF(sourceBends[i].X, sourceBends[i].Y);
                    }
                    currentLine.ojeF(graph.ajKU(trace.Source), graph.EjKF(trace.Source));
                    return;
                }

                currentLine.ojeF(graph.ajKU(trace.Source), graph.EjKF(trace.Source));
                fhpl[] centerBends = traceBends.Fhp9();
                for (int i = 0; i < centerBends.Length; i++)
                {
                    currentLine.ojeF(centerBends[i].X, centerBends[i].Y);
                }
                currentLine.ojeF(graph.ajKU(trace.Target), graph.EjKF(trace.Target));
            }
        }

        /// <summary>
        /// Rebuilds the paths of the restored edges from their trace edges.
        /// </summary>
        private void RestoreEdgePaths(LqyC graph)
        {
            fqJR edgeCursor = normalizedEdges.thhs();

            while (edgeCursor.vj5N())
            {
                Edge edge = edgeCursor.SjnK;
                graph.Pj2h(edge).tjeT();
                qV9m edgeGroup =
                        (qV9m) edgeTraces.Get(edge);

                AppendTrace(
                    graph,
                    edge,
                    edgeGroup.b()
                );
                AppendTrace(
                    graph,
                    edge,
                    edgeGroup.d()
                );
                AppendTrace(
                    graph,
                    edge,
                    edgeGroup.c()
                );
                edgeCursor.fj57();
            }
        }

        /// <summary>
        /// Classifies the edges by their port constraints and marks the edges that
        /// connect constrained edges.
        /// </summary>
        /// <param name="graph">the layout graph to operate on</param>
        /// <param name="edgeClasses">receives the class of each edge</param>
        /// <param name="targetFlags">receives whether the target constraint of an edge is set</param>
        /// <param name="groupNodeMap">marks the group nodes</param>
        /// <param name="markedEdges">receives the edges at group nodes that were reclassified</param>
        public virtual void a(LqyC graph, kVFp edgeClasses, XqXT targetFlags, NqCc groupNodeMap, XqXT markedEdges)
        {
            XqXT edgeCosts = graph.Cjb0();

            fqJR edgeCursor = graph.Cjbp();
            while (edgeCursor.vj5N())
            {
                Edge indicatedEdge = edgeCursor.SjnK;
                edgeCosts.SetDouble(indicatedEdge, 5d);
                iVpx sourceConstraint =
                        (iVpx) sourceConstraints.Get(indicatedEdge);
                iVpx targetConstraint =
                        (iVpx) targetConstraints.Get(indicatedEdge);

                bool sourceStrong = sourceConstraint != null ? sourceConstraint.h() : false;
                bool targetStrong = targetConstraint != null ? targetConstraint.h() : false;
                if (sourceStrong | targetStrong)
                {
                    edgeClasses.a(indicatedEdge, 1);
                    edgeCosts.SetDouble(indicatedEdge, 0d);
                }
                else
                {
                    edgeClasses.a(indicatedEdge, 0);
                }


                if ((targetConstraint != null) && targetConstraint.d())
                {
                    targetFlags.SetBool(indicatedEdge, true);
                }
                else
                {
                    targetFlags.SetBool(indicatedEdge, false);
                }


                edgeCursor.fj57();
            }

            Phhn allList = ohYo.Minimum(graph, edgeCosts);
            graph.Fjbv(edgeCosts);

            bool[] onList = new bool[graph.vAmy()];
            {
                fqJR listCursor = allList.thhs();
                while (listCursor.vj5N())
                {
                    onList[listCursor.SjnK.nAyb()] = true;
                    listCursor.fj57();
                }
            }

            bool[] visited = new bool[graph.vAmy()];

            if (allList.Count > 0)
            {
                fqJR listCursor = allList.thhs();
                while (listCursor.vj5N())
                {
                    Edge trunkCandidate = listCursor.SjnK;
                    if (!visited[trunkCandidate.nAyb()] && edgeClasses.a(trunkCandidate) != 0)
                    {
                        MarkReachable(trunkCandidate.Source, onList, visited, edgeClasses);
                    }
                    listCursor.fj57();
                }

                fqJR edgeVisitor = allList.thhs();
                while (edgeVisitor.vj5N())
                {
                    Edge edge = edgeVisitor.SjnK;
                    if (visited[edge.nAyb()] && onList[edge.nAyb()] && edgeClasses.a(edge) == 0)
                    {
                        edgeClasses.a(edge, 1);
                    }
                    edgeVisitor.fj57();
                }
            }

            // reclassify the edges at group nodes with strong constraints
            {
                gqJh nodeCursor = graph.Vjbm();
                while (nodeCursor.vj5N())
                {
                    Node node = nodeCursor.qjnJ;
                    if (groupNodeMap.GetBool(node))
                    {
                        fqJR nodeEdges = node.QApv();

                        Edge edge = nodeEdges.SjnK;
                        if (((zV9j) groupInfoMap.Get(node)).a().h())
                        {
                            while (nodeEdges.vj5N())
                            {
                                edge = nodeEdges.SjnK;
                                if (edgeClasses.a(edge) == 0)
                                {
                                    edgeClasses.a(edge, 1);
                                    markedEdges.SetBool(edge, true);
                                }
                                nodeEdges.fj57();
                            }
                        }
                    }

                    nodeCursor.fj57();
                }
            }
        }

        /// <summary>
        /// Recursively visits the candidate edges at the node and returns whether an edge
        /// of a non-zero class is reachable. If none is, the zero-class edges at the node
        /// are no longer candidates.
        /// </summary>
        /// <param name="node">the node to start at</param>
        /// <param name="candidates">the edges that may be visited</param>
        /// <param name="visited">the edges already visited</param>
        /// <param name="edgeClasses">the class of each edge</param>
        /// <returns>whether an edge of a non-zero class was reached</returns>
        private bool MarkReachable(Node node, bool[] candidates, bool[] visited, kVFp edgeClasses)
        {
            bool reachable = false;

            fqJR edgeCursor = node.QApv();
            while (edgeCursor.vj5N())
            {
                Edge targetEdge = edgeCursor.SjnK;
                if (candidates[targetEdge.nAyb()] && !visited[targetEdge.nAyb()])
                {
                    visited[targetEdge.nAyb()] = true;
                    reachable = MarkReachable(targetEdge.jAye(node), candidates, visited, edgeClasses) | reachable;
                    if (edgeClasses.a(targetEdge) != 0)
                    {
                        reachable = true;
                    }
                }
                edgeCursor.fj57();
            }

            if (!reachable)
            {
                fqJR resetCursor = node.QApv();
                while (resetCursor.vj5N())
                {
                    Edge targetEdge = resetCursor.SjnK;
                    if (edgeClasses.a(targetEdge) == 0)
                    {
                        candidates[targetEdge.nAyb()] = false;
                    }
                    resetCursor.fj57();
                }
            }

            return reachable;
        }

        /// <summary>
        /// Moves the target port of the edge slightly to the side of its last path point.
        /// </summary>
        /// <param name="graph">the layout graph</param>
        /// <param name="edge">the edge to adjust</param>
        private static void ShiftTargetPort(LqyC graph, Edge edge)
        {
            RAY7 line = graph.Pj2h(edge);
            if (line.Jjep() > 0)
            {
                if (line.kje9(line.Jjep() - 1).X < graph.ajKU(edge.Target))
                {
                    graph.PjaM(edge, new fhpl(-1d, 0d));
                }
                else
                {
                    graph.PjaM(edge, new fhpl(1d, 0d));
                }
            }
        }

        /// <summary>
        /// Compares edges by the x-coordinate of their source nodes.
        /// </summary>
        private sealed class XComparer : System.Collections.Generic.IComparer<object>
        {
            public XComparer(LqyC graph)
            {
                this.graph = graph;
            }

            public int Compare(object first, object second)
            {
                Node firstSource = ((Edge) first).Source;
                Node secondSource = ((Edge) second).Source;

                return aA0I.uA6H(graph.ajKU(firstSource), graph.ajKU(secondSource));
            }

            private readonly LqyC graph;
        }

        /// <summary>
        /// Compares edges by the y-coordinate of their source nodes.
        /// </summary>
        private sealed class YComparer : System.Collections.Generic.IComparer<object>
        {
            public YComparer(LqyC graph)
            {
                this.graph = graph;
            }

            public int Compare(object first, object second)
            {
                Node firstSource = ((Edge) first).Source;
                Node secondSource = ((Edge) second).Source;

                return aA0I.uA6H(graph.EjKF(firstSource), graph.EjKF(secondSource));
            }

            private readonly LqyC graph;
        }
    }
}
