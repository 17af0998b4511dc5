/*
 * Compares two nodes by the center of their eAYX layout along one axis: Y plus half Vj2V when
 * vertical, otherwise X plus half Aj2A. glVo hands it to iqOg before it distributes nodes.
 */
namespace qAP9
{
    internal sealed class NodeCenterComparer : System.Collections.Generic.IComparer<object>
    {
        private readonly LqyC graph;
        private readonly bool vertical;

        public NodeCenterComparer(LqyC graph, bool vertical)
        {
            this.graph = graph;
            this.vertical = vertical;
        }

        public int Compare(object d, object e)
        {
            eAYX first = graph.yj2l(d);
            eAYX second = graph.yj2l(e);
            if (vertical)
            {
                return aA0I.uA6H(first.Y + first.Vj2V * 0.5, second.Y + second.Vj2V * 0.5);
            }
            return aA0I.uA6H(first.X + first.Aj2A * 0.5, second.X + second.Aj2A * 0.5);
        }
    }
}
