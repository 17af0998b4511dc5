/*
 * Marks, on a chOO built over the graph, every node whose Oja1 location has a NaN coordinate and
 * every edge whose hja6 points include a NaN. Then it runs Yji9 on the graph and finally calls
 * xY6i on that same chOO.
 */
namespace qAP9
{
    public class FlHx : nAvr
    {
        public FlHx() : base(null)
        {
        }

        public override void ApplyLayout([NotNull] LqyC graph)
        {
            var mal = new chOO(graph);
            // mark nodes without a valid location
            for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
            {
                rAp6 node = nodes.qjnJ;
                fhpl p = graph.Oja1(node);
                if (double.IsNaN(p.X) || double.IsNaN(p.Y))
                    mal.xjbP(node);
            }
            // mark edges with an undefined bend point
            for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
            {
                zaldaNia.Algorithms.Edge e = edges.SjnK;
                for (qhmN line = graph.hja6(e).Points(); line.vj5N(); line.fj57()) 
                {
                    fhpl pt = line.CjDf;
                    if (double.IsNaN(pt.X) || double.IsNaN(pt.Y))
                    {
                        mal.xjbP(e);
                        // One NaN point is enough, and the break stops further checks on that
                        // edge.
                        break;
                    }
                }
            }

            Yji9(graph);

            mal.xY6i();

        }
    }
}
