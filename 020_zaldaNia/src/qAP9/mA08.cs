/*
 * Orders edges by the ajKU values their target nodes have in the target's graph, passing 100 times
 * the difference through gqw7.a.
 */
using System.Collections.Generic;
using zaldaNia.Algorithms;
namespace qAP9
{
    internal class mA08 : IComparer<object>, aA0I.pA6A
    {
        public int Compare(object x, object y)
        {
            rAp6 target = ((Edge)x).Target;
            rAp6 target2 = ((Edge)y).Target;
            LqyC graph = (LqyC)(object)target.Graph;
            return gqw7.a(100.0 * (graph.ajKU(target) - graph.ajKU(target2)));
        }
    }
}
