/*
 * Runs the core layout fjMc with extra temporary edges when klQi.LlQM(graph) holds. Each node's
 * QlQB value keys a lookup table, and a node whose ilQE value finds another node through that
 * table is joined to it by a new edge. These edges exist only while the core layout runs.
 * Otherwise the core layout runs alone, and nothing happens when there is none.
 */
using System.Collections.Generic;

namespace qAP9
{
    internal class qVKN : nAvr
    {
        public qVKN()
            : base(null)
        {
        }

        public override void ApplyLayout([NotNull] LqyC graph)
        {
            if (!klQi.LlQM(graph))
            {
                jAYF layout = fjMc;
                if (layout != null)
                {
                    layout.ApplyLayout(graph);
                }
                return;
            }
            jAYF coreLayout = fjMc;
            if (coreLayout == null)
            {
                return;
            }
            IDataProvider keyMap = graph.ijb7(LlQv.QlQB);
            IDataProvider linkMap = graph.ijb7(LlQv.ilQE);
            IDictionary<object, object> dictionary = new Bqwq();
            gqJh nodeCursor = graph.Vjbm();
            while (nodeCursor.vj5N())
            {
                // When several nodes share a key, the table keeps the last node the cursor visits.
                dictionary[keyMap.Get(nodeCursor.qjnJ)] = nodeCursor.qjnJ;
                nodeCursor.fj57();
            }
            Lqf3 temporaryEdges = new Lqf3(graph.qAm8());
            for (nodeCursor = graph.Vjbm(); nodeCursor.vj5N(); nodeCursor.fj57())
            {
                rAp6 source = nodeCursor.qjnJ;
                object key = linkMap.Get(source);
                // Nodes without an ilQE value get no edge.
                if (key == null)
                {
                    continue;
                }
                rAp6 target = (rAp6)dictionary[key];
                if (target != null)
                {
                    temporaryEdges.Add(graph.fjbV(source, target));
                }
            }
            coreLayout.ApplyLayout(graph);
            // Exactly the edges added above are removed, so only the graph's own edges remain
            // alongside the new positions.
            for (int index = 0; index < temporaryEdges.Count; ++index)
            {
                graph.kjbl((zaldaNia.Algorithms.Edge)temporaryEdges[index]);
            }
        }
    }
}
