/*
 * Extends mV0i so that each edge info it creates carries a settable mark, and lets a node be
 * flagged by passing the constant 3 to a.
 */
using zaldaNia.Algorithms;

namespace OrthogonalLayout
{
    class MarkableRepresentation : mV0i
    {
        public MarkableRepresentation(Graph graph) : base(graph)
        {
        }

        /// <summary>
        /// The cast works only for infos of type MarkableEdgeInfo, the type fjo7 creates; any other
        /// VV0K returned by v throws InvalidCastException.
        /// </summary>
        public virtual bool IsEdgeMarked(Edge edge)
        {
            return ((MarkableEdgeInfo)v(edge)).IsMarked();
        }

        public virtual void MarkEdge(Edge edge)
        {
            ((MarkableEdgeInfo)v(edge)).SetMarked(true);
        }

        protected override VV0K fjo7()
        {
            return new MarkableEdgeInfo(this);
        }

        /// <summary>
        /// Pairs with SetSpecialNode, which writes the same constant 3, so changing the value in
        /// one place means changing it in the other.
        /// </summary>
        public virtual bool IsSpecialNode(rAp6 node)
        {
            return d(node) == 3;
        }

        public virtual void SetSpecialNode(rAp6 node)
        {
            a(node, 3);
        }

        public class MarkableEdgeInfo : VV0K
        {
            private bool marked;
            private readonly MarkableRepresentation owner;

            public virtual bool IsMarked()
            {
                return marked;
            }

            public virtual void SetMarked(bool value)
            {
                marked = value;
            }

            internal MarkableEdgeInfo(MarkableRepresentation representation) : base(representation)
            {
                owner = representation;
            }
        }
    }
}
