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
      Xhml insets = GetInsets(graph, groupNode);
      double left = (layout.a() - insets.AhmR);
      double right = (layout.c() + insets.EhmP);
      double top = (layout.b() - insets.Qhmh);
      double bottom = (layout.d() + insets.GhmG);
      DqDb bounds = IA6J.a(graph, groupNode, left, top, (right - left), (bottom - top));
      bounds.Mjsp((bounds.X - nodeInsets.plqu), (bounds.Y - nodeInsets.ilqY), (bounds.Aj2A + (nodeInsets.plqu + nodeInsets.ilqO)), (bounds.Vj2V + (nodeInsets.ilqY + nodeInsets.Mlq3)));
      layout.a(bounds.X, bounds.Y, bounds.Aj2A, bounds.Vj2V);
      graph.Mjem(groupNode, bounds.Aj2A, bounds.Vj2V);
      graph.Hje1(groupNode, (bounds.X - layout.k()), (bounds.Y - layout.l()));
      return layout;
    }
    
    private static Xhml GetInsets(LqyC graph, rAp6 node)
    {
      Xhml insets;
      IDataProvider provider = graph.ijb7(LlQv.TlQ2);
      if (provider != null && null != provider.Get(node))
      {
        insets = gqw7.a(provider.Get(node));
      }
      else
      {
        insets = DefaultInsets;
      }
      return insets;
    }
    
    private static readonly Xhml DefaultInsets = new Xhml(15d,15d,15d,15d);
  }
}
