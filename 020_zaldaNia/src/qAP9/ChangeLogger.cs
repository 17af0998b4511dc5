using System;
using zaldaNia.Algorithms;


    namespace qAP9
{
    /// <summary>
    /// Hides nodes and edges of a graph and records them, so that they can be restored later.
    /// </summary>
    public class ChangeLogger
    {
        private Graph graph;

        [NotNull]
        protected Phhn deletedEdges;
        [NotNull]
        protected Cqsf deletedNodes;

        private bool undoMode = true;
        public ChangeLogger([NotNull] Graph g)
        {
            this.graph = g;
            this.deletedEdges = new Phhn();
            this.deletedNodes = new Cqsf();
        }

        public virtual bool Redo { get { return !undoMode; } set { this.undoMode = !value; } }

        /// <summary>
        /// Hides all nodes of the graph.
        /// </summary>
        public virtual void deleteAllNodes()
        {
            gqJh nc = graph.Vjbm();
            while (nc.vj5N())
            {
                delete(nc.qjnJ);
                nc.fj57();
            }
        }

        /// <summary>
        /// Hides all edges of the graph.
        /// </summary>
        public virtual void deleteAllEdges()
        {
            fqJR ec = graph.Cjbp();
            while (ec.vj5N())
            {
                delete(ec.SjnK);
                ec.fj57();
            }
        }

        /// <summary>
        /// Hides all self-loops of the graph.
        /// </summary>
        public virtual void deleteSelfLoops()
        {
            fqJR ec = graph.Cjbp();
            while (ec.vj5N())
            {
                if (ec.SjnK.gAy7())
                {
                    delete(ec.SjnK);
                }
                ec.fj57();
            }
        }

        public virtual void deleteSelfLoopsAndMultiEdges()
        {
            deleteSelfLoops();
            deleteMultiEdges();
        }

        /// <summary>
        /// Hides all but one of the edges that connect the same pair of nodes.
        /// </summary>
        public virtual void deleteMultiEdges()
        {
            NqCc edgeByNeighbor = graph.IjbT();
            gqJh nc = graph.Vjbm();
            while (nc.vj5N())
            {
                rAp6 node = nc.qjnJ;
                fqJR ec = node.QApv();
                while (ec.vj5N())
                {
                    Edge adjEdge = ec.SjnK;
                    rAp6 neighbor = adjEdge.jAye(node);
                    Edge knownEdge = (Edge) edgeByNeighbor.Get(neighbor);
                    if (knownEdge != adjEdge)
                    {
                        if (knownEdge != null)
                        {
                            delete(adjEdge);
                        }
                        else
                        {
                            edgeByNeighbor.Set(neighbor, adjEdge);
                        }
                    }
                    ec.fj57();
                }
                ec = node.QApv();
                while (ec.vj5N())
                {
                    edgeByNeighbor.Set(ec.SjnK.jAye(node), null);
                    ec.fj57();
                }
                nc.fj57();
            }
            graph.Djb6(edgeByNeighbor);
        }

        /// <summary>
        /// Restores all hidden nodes and afterwards all hidden edges.
        /// </summary>
        public virtual void undeleteAll()
        {
            undeleteAllNodes();
            undeleteAllEdges();
        }

        public virtual void undeleteAllNodes()
        {
            while (!deletedNodes.kqOp())
            {
                rAp6 v = deletedNodes.GqsS();
                if (!graph.SjbO(v))
                {
                    reinsert(v);
                }
            }
        }

        public virtual void undeleteAllEdges()
        {
            while (!deletedEdges.kqOp())
            {
                Edge e = deletedEdges.Ohh8();
                if (!graph.SjbO(e))
                {
                    reinsert(e);
                }
            }
        }

        /// <summary>
        /// Hides the specified node together with all its adjacent edges.
        /// </summary>
        /// <param name="v">the node to be hidden.</param>
        public virtual void delete([NotNull] rAp6 v)
        {
            Edge e = v.CApn;
            while (e != null)
            {
                Edge current = e;
                e = e.cAyg;
                deletedEdges.zqOU(current);
                if (undoMode)
                {
                    graph.xjbP(current);
                }
                else
                {
                    graph.kjbl(current);
                }
            }
            e = v.GApt;
            while (e != null)
            {
                Edge current = e;
                e = e.gAyd;
                deletedEdges.zqOU(current);
                if (undoMode)
                {
                    graph.xjbP(current);
                }
                else
                {
                    graph.kjbl(current);
                }
            }
            deletedNodes.zqOU(v);
            if (undoMode)
            {
                graph.xjbP(v);
            }
            else
            {
                graph.ejbq(v);
            }
        }

        /// <summary>
        /// Hides the specified edge.
        /// </summary>
        /// <param name="e">the edge to be hidden.</param>
        public virtual void delete([NotNull] Edge e)
        {
            deletedEdges.zqOU(e);
            if (undoMode)
            {
                graph.xjbP(e);
            }
            else
            {
                graph.kjbl(e);
            }
        }

        /// <summary>
        /// Hides all edges of the given list.
        /// </summary>
        public virtual void delete([NotNull] Phhn edges)
        {
            HhGx cell = edges.kqOD;
            while (cell != null)
            {
                delete((Edge) cell.AhGX);
                cell = cell.ShGg();
            }
        }

        /// <summary>
        /// Hides all nodes of the given list.
        /// </summary>
        public virtual void delete([NotNull] Cqsf nodes)
        {
            HhGx cell = nodes.kqOD;
            while (cell != null)
            {
                delete((rAp6) cell.AhGX);
                cell = cell.ShGg();
            }
        }

        /// <summary>
        /// Hides all edges of the given cursor.
        /// </summary>
        public virtual void delete([NotNull] fqJR ec)
        {
            while (ec.vj5N())
            {
                delete(ec.SjnK);
                ec.fj57();
            }
        }

        /// <summary>
        /// Hides all nodes of the given cursor.
        /// </summary>
        public virtual void delete([NotNull] gqJh nc)
        {
            while (nc.vj5N())
            {
                delete(nc.qjnJ);
                nc.fj57();
            }
        }

        /// <summary>
        /// Hides all nodes and edges of the given cursor.
        /// </summary>
        public virtual void delete([NotNull] WVYw cursor)
        {
            while (cursor.vj5N())
            {
                Object o = cursor.sj55;
                if (o is rAp6)
                {
                    delete((rAp6) o);
                }
                else if (o is Edge)
                {
                    delete((Edge) o);
                }
                else
                {
                    throw new System.ArgumentException("Node or Edge expected");
                }
                cursor.fj57();
            }
        }

        /// <summary>
        /// Reinserts the edges of the given cursor, together with their end nodes, into the given graph.
        /// </summary>
        /// <param name="graph">the graph to which the edges are returned.</param>
        /// <param name="ec">the edges to be returned.</param>
        public static void addEdgesToGraph([NotNull] Graph graph, [NotNull] fqJR ec)
        {
            ec.nj5c();
            while (ec.vj5N())
            {
                Edge e = ec.SjnK;
                if (!graph.SjbO(e.Source))
                {
                    graph.Ajbj(e.Source);
                }
                if (!graph.SjbO(e.Target))
                {
                    graph.Ajbj(e.Target);
                }
                if (!graph.SjbO(e))
                {
                    graph.Ajbj(e);
                }
                ec.fj57();
            }
        }


        /// <summary>
        /// Hides the edges of the given cursor from the given graph, together with end nodes
        /// that have no remaining edges.
        /// </summary>
        /// <param name="graph">holding those edges.</param>
        /// <param name="ec">containing all edges that should be hidden.</param>
        public static void removeEdgesFromGraph([NotNull] Graph graph, [NotNull] fqJR ec)
        {
            ec.nj5c();
            while (ec.vj5N())
            {
                Edge pe = ec.SjnK;
                if (graph.SjbO(pe))
                {
                    graph.xjbP(pe);
                }
                if (graph.SjbO(pe.Source) && pe.Source.EApx() == 0)
                {
                    graph.xjbP(pe.Source);
                }
                if (graph.SjbO(pe.Target) && pe.Target.EApx() == 0)
                {
                    graph.xjbP(pe.Target);
                }
                ec.fj57();
            }
        }

        /// <summary>
        /// The graph whose elements are hidden and restored.
        /// </summary>
        [NotNull]
        public virtual Graph Graph { get { return graph; } }

        /// <summary>
        /// Returns the specified edge to the graph.
        /// </summary>
        protected virtual void reinsert([NotNull] Edge e)
        {
            if (undoMode)
            {
                graph.Ajbj(e);
            }
            else
            {
                graph.hjbR(e);
            }
        }

        /// <summary>
        /// Restores an edge that has been hidden and removes it from the hidden edges.
        /// </summary>
        /// <param name="e">the edge to be restored.</param>
        public virtual void undelete([NotNull] Edge e)
        {
            if (e.Graph == null)
            {
                reinsert(e);
            }
            deletedEdges.Remove(e);
        }

        /// <summary>
        /// Restores the given edges and removes them from the hidden edges.
        /// </summary>
        /// <param name="edges">the edges to be restored.</param>
        public virtual void undelete([NotNull] Phhn edges)
        {
            Phhn restored = new Phhn();
            HEdgeCells:
            ;
            HhGx cell = edges.kqOD;
            while (cell != null)
            {
                Edge e = (Edge) cell.AhGX;
                if (e.Graph == null)
                {
                    reinsert(e);
                    restored.Add(e);
                }
                cell = cell.ShGg();
            }
            XqXT isRestored = uhOT.BhOM(new bool[graph.E]);
            cell = restored.kqOD;
            while (cell != null)
            {
                isRestored.SetBool(cell.AhGX, true);
                cell = cell.ShGg();
            }
            cell = deletedEdges.kqOD;
            while (cell != null)
            {
                Edge e = (Edge) cell.AhGX;
                if (e.Graph == graph && isRestored.GetBool(e))
                {
                    deletedEdges.WqOM(cell);
                }
                cell = cell.ShGg();
            }
        }

        /// <summary>
        /// Restores the given nodes and removes all nodes that are back in the graph from the hidden nodes.
        /// If restoreEdges is set, hidden edges between nodes of the graph that touch a restored node are restored, too.
        /// </summary>
        /// <param name="nodes">the nodes to be restored.</param>
        /// <param name="restoreEdges">whether adjacent hidden edges are restored.</param>
        public virtual void undelete([NotNull] Cqsf nodes, bool restoreEdges)
        {
            Cqsf restored = new Cqsf();
            HhGx cell = nodes.kqOD;
            while (cell != null)
            {
                rAp6 v = (rAp6) cell.AhGX;
                if (v.Graph == null)
                {
                    reinsert(v);
                    restored.Add(v);
                }
                cell = cell.ShGg();
            }
            NqCc isRestored = uhOT.EhOE(new bool[graph.qAm8()]);
            cell = restored.kqOD;
            while (cell != null)
            {
                isRestored.SetBool(cell.AhGX, true);
                cell = cell.ShGg();
            }
            cell = deletedNodes.kqOD;
            while (cell != null)
            {
                if (((rAp6) cell.AhGX).Graph == graph)
                {
                    deletedNodes.WqOM(cell);
                }
                cell = cell.ShGg();
            }
            if (restoreEdges)
            {
                cell = deletedEdges.kqOD;
                while (cell != null)
                {
                    Edge e = (Edge) cell.AhGX;
                    if (e.Source.Graph == graph && e.Target.Graph == graph
                        && (isRestored.GetBool(e.Target) || isRestored.GetBool(e.Source)))
                    {
                        deletedEdges.WqOM(cell);
                        reinsert(e);
                    }
                    cell = cell.ShGg();
                }
            }
        }

        /// <summary>
        /// Restores the given node and removes it from the hidden nodes.
        /// If restoreEdges is set, its hidden edges to nodes of the graph are restored, too.
        /// </summary>
        /// <param name="v">the node to be restored.</param>
        /// <param name="restoreEdges">whether adjacent hidden edges are restored.</param>
        public virtual void undelete([NotNull] rAp6 v, bool restoreEdges)
        {
            if (v.Graph == null)
            {
                reinsert(v);
            }
            deletedNodes.Remove(v);
            if (!restoreEdges)
            {
                return;
            }
            HhGx cell = deletedEdges.kqOD;
            while (cell != null)
            {
                Edge e = (Edge) cell.AhGX;
                if ((e.Source == v && e.Target.Graph == graph) || (e.Target == v && e.Source.Graph == graph))
                {
                    deletedEdges.WqOM(cell);
                    reinsert(e);
                }
                cell = cell.ShGg();
            }
        }

        /// <summary>
        /// Returns the specified node to the graph.
        /// </summary>
        protected virtual void reinsert([NotNull] rAp6 v)
        {
            if (undoMode)
            {
                graph.Ajbj(v);
            }
            else
            {
                graph.Ijbh(v);
            }
        }

        /// <summary>
        /// Returns a cursor over the hidden nodes.
        /// </summary>
        [NotNull]
        public virtual gqJh deletedNodeCursor()
        {
            return this.deletedNodes.iqsw();
        }

        /// <summary>
        /// Returns a cursor over the hidden edges.
        /// </summary>
        [NotNull]
        public virtual fqJR deletedEdgeCursor()
        {
            return this.deletedEdges.thhs();
        }
    }
}
