/*
 * Runs path queries on pVcK, whose nodes stand for faces through a(...): two terminal nodes made
 * in the constructor are linked, per query, to the faces around the source and target and to face
 * pairs around nodes on their tree paths, and JhYG then searches between the terminals. Each edge
 * added for a query goes into temporaryEdges and is deleted at the start of the next query, so
 * terminal links do not pile up across calls. EdgeData entries in edgeDataMap hold a type code and
 * crossed node per edge and are created on first access. SplitFace rebuilds face nodes and their
 * edges when a face is divided.
 */
namespace qAP9
{
    internal class RoutingGraph : jVcW
    {
        /// <summary>
        /// Terminal nodes are created once and reused by every query; only their edges change.
        /// </summary>
        private rAp6 sourceTerminal;
        private rAp6 targetTerminal;
        /// <summary>
        /// Edges added for the current query; RemoveTemporaryEdges deletes them before the next
        /// one.
        /// </summary>
        private Phhn temporaryEdges;
        private XqXT edgeDataMap;
        
        public RoutingGraph(uVcl representation) : base(representation)
        {
            edgeDataMap = pVcK.Cjb0();
            c();
            sourceTerminal = pVcK.tjbA();
            targetTerminal = pVcK.tjbA();
            temporaryEdges = new Phhn();
        }
        
        /// <summary>
        /// Query edges, terminals and edgeDataMap are cleared before base.AjoS runs.
        /// </summary>
        public override void AjoS()
        {
            RemoveTemporaryEdges();
            pVcK.ejbq(sourceTerminal);
            pVcK.ejbq(targetTerminal);
            pVcK.Fjbv(edgeDataMap);
            base.AjoS();
        }
        
        /// <summary>
        /// GetEdgeCosts is computed after ConnectTerminals, so the array also covers the new
        /// terminal edges.
        /// </summary>
        public virtual Phhn FindPath(rAp6 source, rAp6 target)
        {
            RemoveTemporaryEdges();
            ConnectTerminals(source, target);
            return JhYG.uhY9(pVcK, sourceTerminal, targetTerminal, true, GetEdgeCosts(pVcK));
        }
        
        /// <summary>
        /// Costs come from JhYG.JhYb instead of BjeZ, and every edge in freeEdges has the cost of
        /// its Vjew edge set to zero so the search can use it at no cost; MhYN's result goes to
        /// path.WqOY and ShYp's length is returned.
        /// </summary>
        public virtual double FindShortestPath(rAp6 source, rAp6 target, Phhn freeEdges, Phhn path)
        {
            RemoveTemporaryEdges();
            ConnectTerminals(source, target);
            double[] costs = JhYG.JhYb(pVcK);
            fqJR cursor = freeEdges.thhs();
            while (cursor.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = cursor.SjnK;
                zaldaNia.Algorithms.Edge dualEdge = Vjew(edge);
                costs[dualEdge.nAyb()] = 0d;
                cursor.fj57();
            }
            zaldaNia.Algorithms.Edge[] predecessors = new zaldaNia.Algorithms.Edge[pVcK.qAm8()];
            double length = JhYG.ShYp(pVcK, sourceTerminal, targetTerminal, true, costs, predecessors);
            path.WqOY(JhYG.MhYN(sourceTerminal, targetTerminal, predecessors));
            return length;
        }
        
        /// <summary>
        /// Like FindShortestPath, but with BjeZ costs, free edges taken from sVcX.e(edge), and the
        /// edge's own endpoints as source and target.
        /// </summary>
        public virtual double FindReroutingPath(zaldaNia.Algorithms.Edge edge, Phhn path)
        {
            Phhn freeEdges = sVcX.e(edge);
            RemoveTemporaryEdges();
            ConnectTerminals(edge.Source, edge.Target);
            double[] costs = GetEdgeCosts(pVcK);
            fqJR cursor = freeEdges.thhs();
            while (cursor.vj5N())
            {
                zaldaNia.Algorithms.Edge freeEdge = cursor.SjnK;
                zaldaNia.Algorithms.Edge dualEdge = Vjew(freeEdge);
                costs[dualEdge.nAyb()] = 0d;
                cursor.fj57();
            }
            zaldaNia.Algorithms.Edge[] predecessors = new zaldaNia.Algorithms.Edge[pVcK.qAm8()];
            double length = JhYG.ShYp(pVcK, sourceTerminal, targetTerminal, true, costs, predecessors);
            path.WqOY(JhYG.MhYN(sourceTerminal, targetTerminal, predecessors));
            return length;
        }
        
        /// <summary>
        /// Cost array indexed by nAyb() with length graph.E; BjeZ gives an int per edge, stored as
        /// a double.
        /// </summary>
        private double[] GetEdgeCosts(zaldaNia.Algorithms.Graph graph)
        {
            double[] costs = new double[graph.E];
            fqJR cursor = graph.Cjbp();
            while (cursor.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = cursor.SjnK;
                int cost = BjeZ(edge);
                costs[edge.nAyb()] = cost;
                cursor.fj57();
            }
            return costs;
        }
        
        /// <summary>
        /// Edges leave sourceTerminal and enter targetTerminal, so the terminals can only start or
        /// end a path. Crossing edges are added for tree nodes strictly between each endpoint's
        /// tree node and their common ancestor: with source tree node s, parent p and grandparent A
        /// as ancestor, only p's faces get type 3 edges, and neither s nor A gets any.
        /// </summary>
        private void ConnectTerminals(rAp6 source, rAp6 target)
        {
            fqJR sourceCursor = sVcX.b(source).thhs();
            while (sourceCursor.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = sourceCursor.SjnK;
                rAp6 faceNode = a(sVcX.c(edge));
                zaldaNia.Algorithms.Edge terminalEdge = pVcK.fjbV(sourceTerminal, faceNode);
                SetEdgeType(terminalEdge, 0);
                AddTemporaryEdge(terminalEdge);
                sourceCursor.fj57();
            }
            fqJR targetCursor = sVcX.b(target).thhs();
            while (targetCursor.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = targetCursor.SjnK;
                rAp6 faceNode = a(sVcX.c(edge));
                zaldaNia.Algorithms.Edge terminalEdge = pVcK.fjbV(faceNode, targetTerminal);
                SetEdgeType(terminalEdge, 1);
                AddTemporaryEdge(terminalEdge);
                targetCursor.fj57();
            }
            lV7L sourceTreeNode = PVcC.a(source);
            lV7L targetTreeNode = PVcC.a(target);
            lV7L commonAncestor = uV7n.b(sourceTreeNode, targetTreeNode);
            for (lV7L current = sourceTreeNode.hj(); current != commonAncestor; current = current.hj())
            {
                // The cast requires each tree node on the path to be an nV7W.
                rAp6 node = ((nV7W)current).a();
                ConnectFaces(node, 3);
            }
            for (lV7L current = targetTreeNode.hj(); current != commonAncestor; current = current.hj())
            {
                rAp6 node = ((nV7W)current).a();
                ConnectFaces(node, 4);
            }
        }
        
        /// <summary>
        /// For each edge at node, the face beside it is joined to the face beside the edge sj2T
        /// returns, taking the paired edge when that one starts at node. Type 3 links first face to
        /// second; any other value links second to first and is stored as 4.
        /// </summary>
        public virtual void ConnectFaces(rAp6 node, int type)
        {
            fqJR cursor = sVcX.c(node).thhs();
            while (cursor.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = cursor.SjnK;
                VVY4 firstFace = sVcX.c(edge);
                rAp6 firstFaceNode = a(firstFace);
                zaldaNia.Algorithms.Edge other = sVcX.sj2T(edge);
                if (other.Source == node)
                    other = sVcX.d(other);
                VVY4 secondFace = sVcX.c(other);
                rAp6 secondFaceNode = a(secondFace);
                zaldaNia.Algorithms.Edge connection;
                if (type == 3)
                {
                    connection = pVcK.fjbV(firstFaceNode, secondFaceNode);
                    SetCrossedNode(connection, node);
                    SetEdgeType(connection, 3);
                    AddTemporaryEdge(connection);
                }
                else
                {
                    connection = pVcK.fjbV(secondFaceNode, firstFaceNode);
                    SetCrossedNode(connection, node);
                    SetEdgeType(connection, 4);
                    AddTemporaryEdge(connection);
                }
                cursor.fj57();
            }
        }
        
        /// <summary>
        /// Edges SjbO no longer finds in pVcK are skipped rather than deleted twice; the list is
        /// cleared either way.
        /// </summary>
        private void RemoveTemporaryEdges()
        {
            fqJR cursor = temporaryEdges.thhs();
            while (cursor.vj5N())
            {
                if (pVcK.SjbO(cursor.SjnK))
                    pVcK.kjbl(cursor.SjnK);
                cursor.fj57();
            }
            temporaryEdges.Clear();
        }
        
        private void AddTemporaryEdge(zaldaNia.Algorithms.Edge edge)
        {
            temporaryEdges.Add(edge);
        }
        
        /// <summary>
        /// Deletes the Vjew edges of every edge on face and of its pair, removes the face node,
        /// gives each part a new node, then adds one edge pair per edge pair along the parts.
        /// </summary>
        public virtual void SplitFace(VVY4 face, VVY4[] parts)
        {
            rAp6 faceNode = a(face);
            fqJR cursor = face.b();
            bool[] handled;
            while (cursor.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = cursor.SjnK;
                zaldaNia.Algorithms.Edge reverse = sVcX.d(edge);
                zaldaNia.Algorithms.Edge dualEdge = Vjew(edge);
                zaldaNia.Algorithms.Edge reverseDualEdge = Vjew(reverse);
                if (pVcK.SjbO(dualEdge))
                    pVcK.kjbl(dualEdge);
                if (pVcK.SjbO(reverseDualEdge))
                    pVcK.kjbl(reverseDualEdge);
                cursor.fj57();
            }
            pVcK.ejbq(faceNode);
            for (int i = 0;i < parts.Length;i++)
            {
                VVY4 part = parts[i];
                rAp6 partNode = pVcK.tjbA();
                a(part, partNode);
            }
            // Indexed by nAyb() and sized by YVcJ.E, handled marks both edges of a pair, so a pair
            // shared by two parts gets edges once: if part A holds e and part B holds its pair r,
            // visiting e adds A-to-B for e and B-to-A for r, and r is skipped later.
            handled = new bool[YVcJ.E];
            for (int i = 0;i < parts.Length;i++)
            {
                VVY4 part = parts[i];
                rAp6 partNode = a(part);
                fqJR partCursor = part.b();
                while (partCursor.vj5N())
                {
                    zaldaNia.Algorithms.Edge edge = partCursor.SjnK;
                    zaldaNia.Algorithms.Edge reverse = sVcX.d(edge);
                    VVY4 neighbourFace = sVcX.c(reverse);
                    rAp6 neighbourNode = a(neighbourFace);
                    if (handled[edge.nAyb()] == false)
                    {
                        zaldaNia.Algorithms.Edge dualEdge = pVcK.fjbV(partNode, neighbourNode);
                        a(edge, dualEdge);
                        handled[edge.nAyb()] = true;
                        zaldaNia.Algorithms.Edge reverseDualEdge = pVcK.fjbV(neighbourNode, partNode);
                        a(reverse, reverseDualEdge);
                        handled[reverse.nAyb()] = true;
                    }
                    partCursor.fj57();
                }
            }
        }
        
        public virtual void SetEdgeType(zaldaNia.Algorithms.Edge edge, int type)
        {
            GetData(edge).Type = type;
        }
        
        /// <summary>
        /// Any edge with an f mapping reports 2 whatever is stored; others report the stored Type,
        /// which is 0 for edges never given one, the same code as source terminal edges.
        /// </summary>
        public virtual int GetEdgeType(zaldaNia.Algorithms.Edge edge)
        {
            if (f(edge) != null)
                return 2;
            else
                return GetData(edge).Type;
        }
        
        public virtual void SetCrossedNode(zaldaNia.Algorithms.Edge edge, rAp6 node)
        {
            GetData(edge).CrossedNode = node;
        }
        
        public virtual rAp6 GetCrossedNode(zaldaNia.Algorithms.Edge edge)
        {
            return GetData(edge).CrossedNode;
        }
        
        public virtual zaldaNia.Algorithms.Edge GetMappedEdge(zaldaNia.Algorithms.Edge edge)
        {
            return f(edge);
        }
        
        /// <summary>
        /// Creates and stores an entry on first access, so even reads of unseen edges grow
        /// edgeDataMap.
        /// </summary>
        private EdgeData GetData(zaldaNia.Algorithms.Edge edge)
        {
            EdgeData data = (EdgeData)edgeDataMap.Get(edge);
            if (data == null)
            {
                data = CreateData();
                edgeDataMap.Set(edge, data);
            }
            return data;
        }
        
        private EdgeData CreateData()
        {
            return new EdgeData();
        }
        
        /// <summary>
        /// Type codes set in this class: 0 source terminal, 1 target terminal, 3 and 4 for crossing
        /// edges on the source and target side.
        /// </summary>
        private class EdgeData
        {
            internal int Type;
            internal rAp6 CrossedNode;
        }
    }
}
