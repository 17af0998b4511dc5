namespace qAP9
{
  using zaldaNia.Algorithms;

  /// <summary>
  /// Decorates a core algorithm. After the core has run, nodes whose data is referenced by
  /// another node's chain are marked and given new data wrapping the marked data.
  /// </summary>
  internal class uqrP : UqJ3
  {
    private readonly UqJ3 core;

    /// <summary>Creates a new Instance that decorates the given core stage.</summary>
    internal uqrP(UqJ3 core)
    {
      this.core = core;
    }

    public virtual bool Gjns(RqtS settings)
    {
      return core.Gjns(settings);
    }

    public virtual bool Bjna(zaldaNia.Algorithms.Graph graph, NqCc nodeData, RqtS settings)
    {
      if (settings.e())
      {
        return core.Bjna(graph, nodeData, settings);
      }

      int num = settings.Vjew();
      if (num < graph.yAmf() && num > settings.f())
      {
        settings.b(num - 1);
      }

      bool flag = core.Bjna(graph, nodeData, settings);
      settings.b(num);

      if (flag)
      {
        oqwb linked = new oqwb();

        for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
        {
          rAp6 node = nodes.qjnJ;
          BqXD item = ((BqXD) nodeData.Get(node)).gjnb;
          while (item != null && linked.Add(item))
          {
            item = item.gjnb;
          }
        }

        for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
        {
          rAp6 node = nodes.qjnJ;
          BqXD item = (BqXD) nodeData.Get(node);
          if (linked.Contains(item))
          {
            item.qqXI = true;
            BqXD wrapper = new BqXD(item);
            nodeData.Set(node, wrapper);
          }
        }

        return true;
      }

      return false;
    }

    public override string /*!*/ ToString()
    {
      return "ReplaceInnerOrigNodes{core=" + core + "}";
    }
  }
}
