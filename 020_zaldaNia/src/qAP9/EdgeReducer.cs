/*
 * Reduces edges held in a uVcl representation: ReduceEdges orders the given edges with
 * WeightComparer and, for each edge that passes the dj5b and Wjoy checks and that aVca.a accepts,
 * removes the list representation.e returns for it. RemoveEdge deletes an edge and its paired edge
 * from the graph, updates the representation for both endpoints according to how their tree nodes
 * relate, and hands flagged endpoints to ContractNode. ContractNode replaces a node with XApW() of
 * 2 by one merged edge pair, then drops the node from the tree and the graph. currentEdge links
 * the reduction loop to the contraction step.
 */
namespace qAP9
{
    internal class EdgeReducer
    {
        private uVcl representation;
        private zaldaNia.Algorithms.Graph graph;
        private QV7c tree;
        /// <summary>
        /// Set by ReduceEdges before each removal and read by ContractNode; it starts null, so
        /// RemoveEdges called directly contracts with whatever edge was last set.
        /// </summary>
        private zaldaNia.Algorithms.Edge currentEdge;

        public EdgeReducer(uVcl representation)
        {
            currentEdge = null;
            this.representation = representation;
            graph = this.representation.e();
            tree = this.representation.d();
        }
        
        public virtual void ReduceEdges(Phhn edges)
        {
            SortByWeight(edges);
            fqJR cursor = edges.thhs();
            while (cursor.vj5N())
            {
                currentEdge = cursor.SjnK;
                // Edges for which dj5b is true, or whose Wjoy is below 1, are passed over without
                // change.
                if (!representation.dj5b(currentEdge) && representation.Wjoy(currentEdge) >= 1)
                {
                    Phhn removable = representation.e(currentEdge);
                    // Nothing is removed when representation.e gives null or aVca.a refuses;
                    // aVca.b runs only after the whole list is removed.
                    if (removable != null && aVca.a(representation, currentEdge))
                    {
                        RemoveEdges(removable);
                        aVca.b(representation, currentEdge);
                    }
                }
                cursor.fj57();
            }
        }
        
        public virtual void RemoveEdges(Phhn edges)
        {
            fqJR cursor = edges.thhs();
            while (cursor.vj5N())
            {
                RemoveEdge(cursor.SjnK);
                cursor.fj57();
            }
        }
        
        public virtual void RemoveEdge(zaldaNia.Algorithms.Edge edge)
        {
            // The paired edge is read while edge is still untouched; both edges leave the graph in
            // every branch below.
            zaldaNia.Algorithms.Edge reverse = representation.d(edge);
            representation.BjeZ(edge);
            representation.i(edge);
            rAp6 source = edge.Source;
            rAp6 target = edge.Target;
            WV7J sourceTreeNode = tree.a(source), targetTreeNode = tree.a(target);
            // Three cases by tree position: if the source's tree node is the target's hj(), the
            // source goes to representation.b and only the target can be contracted; the mirrored
            // case swaps roles; otherwise both endpoints go to representation.a and each may be
            // contracted.
            if (sourceTreeNode == targetTreeNode.hj())
            {
                representation.b(source, edge);
                representation.a(target, reverse);
                graph.kjbl(edge);
                graph.kjbl(reverse);
                if (representation.e(target))
                    ContractNode(target);
            }
            else if (targetTreeNode == sourceTreeNode.hj())
            {
                representation.b(target, reverse);
                representation.a(source, edge);
                graph.kjbl(edge);
                graph.kjbl(reverse);
                if (representation.e(source))
                    ContractNode(source);
            }
            else
            {
                representation.a(target, reverse);
                representation.a(source, edge);
                graph.kjbl(edge);
                graph.kjbl(reverse);
                if (representation.e(source))
                    ContractNode(source);
                if (representation.e(target))
                    ContractNode(target);
            }
        }
        
        /// <summary>
        /// Returns at once unless node.XApW() is 2; otherwise the two edges at the node are joined
        /// into mergedEdge and mergedReverse.
        /// </summary>
        private void ContractNode(rAp6 node)
        {
            if (node.XApW() != 2)
                return ;
            zaldaNia.Algorithms.Edge firstEdge;
            zaldaNia.Algorithms.Edge secondEdge = representation.b(node).Vhha();
            zaldaNia.Algorithms.Edge secondReverse;
            // Which edge counts as first and which as second depends on
            // representation.b(secondEdge); in both branches secondReverse ends as the edge
            // representation.d pairs with the final secondEdge.
            if (!representation.b(secondEdge))
            {
                secondReverse = representation.d(secondEdge);
                firstEdge = representation.BjeZ(secondEdge);
                representation.d(firstEdge);
            }
            else
            {
                firstEdge = representation.d(secondEdge);
                secondEdge = representation.i(firstEdge);
                secondReverse = representation.d(secondEdge);
            }
            zaldaNia.Algorithms.Edge linkedEdge = representation.f(firstEdge);
            Phhn edgeList = representation.Vjew(firstEdge);
            representation.HjoZ(linkedEdge);
            zaldaNia.Algorithms.Edge mergedEdge;
            zaldaNia.Algorithms.Edge mergedReverse;
            // With exactly two entries in edgeList, linkedEdge itself becomes mergedEdge and is
            // put back with Ajbj, and fjbI supplies a reverse only when representation.d has none;
            // otherwise a new edge from firstEdge.Source to secondEdge.Target takes the place of
            // the two old edges in edgeList.
            if (edgeList.Count == 2)
            {
                mergedEdge = linkedEdge;
                mergedReverse = representation.d(mergedEdge);
                graph.Ajbj(mergedEdge);
                if (mergedReverse != null)
                    graph.Ajbj(mergedReverse);
                else
                    mergedReverse = representation.fjbI(mergedEdge);
                representation.b(mergedEdge, false);
            }
            else
            {
                zaldaNia.Algorithms.Edge firstNext = representation.BjeZ(firstEdge);
                zaldaNia.Algorithms.Edge secondNext = representation.i(secondEdge);
                mergedEdge = graph.fjbV(firstEdge.Source, secondEdge.Target);
                mergedReverse = representation.fjbI(mergedEdge);
                HhGx item = edgeList.qqO3(mergedEdge, representation.Kj26(firstEdge));
                representation.a(mergedEdge, item);
                edgeList.Remove(firstEdge);
                edgeList.Remove(secondEdge);
                // Each direction in which sj2T pairs firstEdge with firstNext, or secondEdge with
                // secondNext, is passed to representation.c with mergedEdge standing for the old
                // edge.
                if (firstNext != null)
                {
                    if (representation.sj2T(firstEdge) == firstNext)
                        representation.c(mergedEdge, firstNext);
                    if (representation.sj2T(firstNext) == firstEdge)
                        representation.c(firstNext, mergedEdge);
                }
                if (secondNext != null)
                {
                    if (representation.sj2T(secondEdge) == secondNext)
                        representation.c(mergedEdge, secondNext);
                    if (representation.sj2T(secondNext) == secondEdge)
                        representation.c(secondNext, mergedEdge);
                }
                representation.b(mergedEdge, linkedEdge);
            }
            rAp6 mergedSource = mergedEdge.Source, mergedTarget = mergedEdge.Target;
            WV7J sourceTreeNode = tree.a(mergedSource), targetTreeNode = tree.a(mergedTarget);
            // Same three-way tree test as RemoveEdge, applied to the merged edge's endpoints to
            // choose c or f for each end.
            if (targetTreeNode == sourceTreeNode.hj())
            {
                representation.c(mergedSource, firstEdge, mergedEdge);
                representation.f(mergedTarget, secondReverse, mergedReverse);
            }
            else if (sourceTreeNode == targetTreeNode.hj())
            {
                representation.f(mergedSource, firstEdge, mergedEdge);
                representation.c(mergedTarget, secondReverse, mergedReverse);
            }
            else
            {
                representation.c(mergedSource, firstEdge, mergedEdge);
                representation.c(mergedTarget, secondReverse, mergedReverse);
            }
            // currentEdge from ReduceEdges is handed to HjoZ here; the node's tree node is removed
            // before the node leaves the graph.
            representation.HjoZ(currentEdge);
            nV7W treeNode = tree.a(node);
            tree.b(treeNode);
            graph.ejbq(node);
        }
        
        private void SortByWeight(Phhn edges)
        {
            edges.iqOg(new EdgeReducer.WeightComparer(this));
        }
        
        internal class WeightComparer : System.Collections.Generic.IComparer<object>
        {
            private readonly EdgeReducer owner;

            public virtual int Compare(object x, object y)
            {
                zaldaNia.Algorithms.Edge first = (zaldaNia.Algorithms.Edge)x;
                zaldaNia.Algorithms.Edge second = (zaldaNia.Algorithms.Edge)y;
                // The operands of aA0I.a are swapped, y's weight before x's, which reverses
                // whatever order it gives for Wjoy.
                return aA0I.a(owner.representation.Wjoy(second), owner.representation.Wjoy(first));
            }
            
            internal WeightComparer(EdgeReducer owner)
            {
                this.owner = owner;
            }
        }
    }
}
