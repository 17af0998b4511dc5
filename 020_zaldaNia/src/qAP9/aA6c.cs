/*
 * Resolves an edge into its node by ordering the edge's two target nodes as source and sink,
 * aligning both with the inner node and the edge's node in the first coordinate, then offsetting
 * them in the second by computed distances. The sink is handled before the source. The nodes taken
 * from the graph are changed in place, and the edge's node is returned.
 */
using System;

namespace qAP9
{
    class aA6c : LA6U
    {
       public override DAEp hjMR(rAp6 edge, GABk graph)
           {
               LqyC context = graph.b();
               DAEp node = graph.b(edge);
               DAEp first = graph.b(edge.GApt.Target);
               DAEp second = graph.b(edge.LApa.Target);

               DAEp source;
               DAEp sink;
               // The pair is ordered by matching one node's n() to the other's o(). If first.n()
               // equals second.o(), second becomes the source; if neither link holds, the method
               // throws.
               if (first.n() == second.o())
               {
                   source = second;
                   sink = first;
               }
               else if (second.n() == first.o())
               {
                   source = first;
                   sink = second;
               }
               else
               {
                   throw new System.InvalidOperationException("Sources and Sink don't match");
               }

               rAp6 innerEdge = sink.n();
               DAEp innerNode = graph.a(innerEdge);
               innerNode.a(innerEdge, context);
               node.a(innerEdge, context);
               IA6J constraints = graph.o();
               // The first-coordinate offset is the gap between innerNode's r().e() and the sink's
               // own r().e(), falling back to p() when the sink has no r(). The source is matched
               // to node the same way.
               sink.a(innerNode.r().e() - (sink.r() != null ? sink.r().e() : sink.p()), 0);
               source.a(node.r().e() - (source.r() != null ? source.r().e() : source.p()), 0);

               LA6U.a(innerEdge, source, sink, graph);
               if (graph.m())
               {
                   new IAEV(innerEdge, context, graph.c(), graph.d())
                       .a(innerNode, graph, source.j(), sink.i());
               }

               node.a(innerNode, false);

               double distance = LA6U.a(sink.i(), context, true, graph, innerNode);

               // The raw distance is kept only when c() holds for innerEdge and its XApW() is 2;
               // otherwise b() adjusts it.
               double sinkDistance = constraints.c(innerEdge) && innerEdge.XApW() == 2 ? distance : this.b(sink, distance, graph);

               // Example: with node.d() 50, sinkDistance 10 and sink.b() 20, the second-coordinate
               // offset is 40.
               sink.a(0, (node.d() + sinkDistance) - sink.b());
               node.a(sink, false);
               if (sink.GjMK())
               {
                   LA6U.a(innerNode, sink, node, graph);
               }
               else
               {
                   IIterator cursor = mqf8.c<System.Object>(sink.j());
                   while (cursor.HasNext())
                   {
                       DAEp.UAEg entry = (DAEp.UAEg)cursor.Next();
                       entry.a(context.ajbS(entry.a()));
                   }
               }

               distance = LA6U.a(source.j(), context, false, graph, innerNode);

               double sourceDistance = constraints.d(innerEdge) && innerEdge.YAp5() == 2 ? distance : this.c(source, distance, graph);


               // Mirror of the sink step, measured back from node.b() rather than forward from
               // node.d().
               source.a(0, ((node.b() - sourceDistance) - source.d()));
               node.a(source, false);
               if (source.GjMK())
               {
                   LA6U.b(innerNode, source, node, graph);
               }
               else
               {
                   IIterator cursor = mqf8.c<System.Object>(source.i());
                   while (cursor.HasNext())
                   {
                       DAEp.UAEg entry = (DAEp.UAEg)cursor.Next();
                       entry.a(context.wjaN(entry.a()));
                   }
               }

               if (edge.YAp5() == 0)
               {
                   this.a(node, source.n(), sink.o(), graph);
               }

               return node;
           }

    }
}
