/*
 * Records one angle at a node: the ordered edges that bound it, an integer turn, and an optional
 * bound that starts at 10.
 */
using zaldaNia.Algorithms;

namespace OrthogonalLayout
{
    class NodeAngle
    {
        private System.Nullable<int> bound;
        private Phhn edges;
        private int turn;

        public NodeAngle()
        {
            bound = 10;
            edges = new Phhn();
        }

        public virtual System.Nullable<int> GetBound()
        {
            return bound;
        }

        public virtual void SetBound(System.Nullable<int> value)
        {
            bound = value;
        }

        public virtual int GetTurn()
        {
            return turn;
        }

        public virtual void SetTurn(int value)
        {
            turn = value;
        }

        public virtual void AddEdge(Edge edge)
        {
            edges.Add(edge);
        }

        public virtual fqJR Edges()
        {
            return edges.thhs();
        }

        /// <summary>
        /// OrthogonalAngleSolver adds both bounding edges to each angle, so subtracting 2 leaves
        /// the edges between them; with fewer than two edges the result is negative, e.g. −1 for
        /// one.
        /// </summary>
        public virtual int GetInnerEdgeCount()
        {
            return edges.Count - 2;
        }

        public override string ToString()
        {
            // Builds each edge's string form followed by a space, then "=turn[bound]", e.g. "a b
            // =1[10]"; a null bound leaves the brackets empty.
            var str = string.Empty;
            var edgeEnumerator = Edges();
            while (edgeEnumerator.vj5N())
            {
                str = str + edgeEnumerator.SjnK + " ";
                edgeEnumerator.fj57();
            }

            return str + "=" + turn + "[" + bound + "]";
        }
    }
}
