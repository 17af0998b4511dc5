/*
 * Two graph helpers: one collects the nodes reached from a root by following outgoing edges
 * through a queue, and the other finds the first node that reads true under a data key.
 */
using zaldaNia.Algorithms;
namespace qAP9
{
    internal class hA0t
    {
        private hA0t()
        {
        }
        /// <summary>
        /// Nodes taken from the queue with GqsS are appended to the result, and every edge target
        /// from BApE(null) is added to the queue. Nothing marks a node as seen, so a node reached
        /// along several edges enters the queue once per edge.
        /// </summary>
        internal static Cqsf a(rAp6 root)
        {
            Cqsf queue = new Cqsf(root);
            Cqsf result = new Cqsf();
            while (!queue.kqOp())
            {
                rAp6 node = queue.GqsS();
                result.zqOU(node);
                fqJR cursor = node.BApE(null);
                while (cursor.vj5N())
                {
                    queue.zqOU(cursor.SjnK.Target);
                    cursor.fj57();
                }
            }
            return result;
        }
        /// <summary>
        /// Returns null when no provider is registered under key or when no node reads true.
        /// </summary>
        internal static rAp6 a(Graph graph, object key)
        {
            IDataProvider nodeDataProvider = graph.ijb7(key);
            if (nodeDataProvider != null)
            {
                gqJh cursor = graph.Vjbm();
                while (cursor.vj5N())
                {
                    rAp6 node = cursor.qjnJ;
                    if (nodeDataProvider.GetBool(node))
                    {
                        return node;
                    }
                    cursor.fj57();
                }
            }
            return null;
        }
    }
}
