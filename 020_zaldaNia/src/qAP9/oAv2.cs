/*
 * Wraps another layout provider, grows the layout it returns to fit a fixed group node, and writes
 * the resulting size and position back onto that node. Insets come from the graph's LlQv.TlQ2
 * provider for the group node, whichever node is passed in.
 */
namespace qAP9
{
  using zaldaNia.Algorithms;


  internal class oAv2 : MA6T
  {
    private readonly MA6T innerProvider;
    
    private readonly rAp6 groupNode;
    
    public oAv2(MA6T inner, rAp6 node) : 
        base()
    {
      innerProvider = inner;
      groupNode = node;
    }
    
    public virtual DAEp hjMR(rAp6 node, GABk configuration)
    {
      DAEp layout = innerProvider.hjMR(node, configuration);
      LqyC graph = configuration.b();
      Wlql nodeInsets = Wlql.xlqR(graph, groupNode);
      Insets insets = GetInsets(graph, groupNode);
      // Layout a() and c() bound x, while b() and d() bound y: a() 0 and c() 100 with insets of 15
      // give left -15 and width 130.
      double left = (layout.a() - insets.Left);
      double right = (layout.c() + insets.Right);
      double top = (layout.b() - insets.Top);
      double bottom = (layout.d() + insets.Bottom);
      DqDb bounds = IA6J.a(graph, groupNode, left, top, (right - left), (bottom - top));
      bounds.Mjsp((bounds.X - nodeInsets.plqu), (bounds.Y - nodeInsets.ilqY), (bounds.Aj2A + (nodeInsets.plqu + nodeInsets.ilqO)), (bounds.Vj2V + (nodeInsets.ilqY + nodeInsets.Mlq3)));
      layout.a(bounds.X, bounds.Y, bounds.Aj2A, bounds.Vj2V);
      graph.Mjem(groupNode, bounds.Aj2A, bounds.Vj2V);
      graph.Hje1(groupNode, (bounds.X - layout.k()), (bounds.Y - layout.l()));
      return layout;
    }
    
    private static Insets GetInsets(LqyC graph, rAp6 node)
    {
      Insets insets;
      IDataProvider provider = graph.ijb7(LlQv.TlQ2);
      if (provider != null && null != provider.Get(node))
      {
        insets = gqw7.a(provider.Get(node));
      }
      else
      {
        // Used when there is no provider or the provider returns null for the node.
        insets = DefaultInsets;
      }
      return insets;
    }
    
    private static readonly Insets DefaultInsets = new Insets(15d,15d,15d,15d);
  }
}
