/*
 * Runs the core layout, then reroutes only the edges that the configuration's marker provider
 * flags, and only when the configuration allows it. The selected items are published to the graph
 * under the marker key for the duration of the router call. Afterwards, whatever provider held
 * that key before is put back. The router built in the constructor reads the same key, and the key
 * setter keeps the two in step.
 */
namespace qAP9
{
  using zaldaNia.Algorithms;
  
  
  internal class iAvX : nAvr
  {
    
    private object markerKey;
    
    private jAYF edgeRouter;
    
    private GABk configuration;
    
    public iAvX() : 
        base(null)
    {
      markerKey = VlF2.MlF7;
      IlCw router = new IlCw();
      router.aYGQ(true);
      router.JYuX(false);
      router.uYuC(true);
      router.yjCc(true);
      router.CYur = markerKey;
      edgeRouter = router;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public virtual GABk a()
    {
      return configuration;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public virtual void a(GABk value)
    {
      configuration = value;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public virtual object b()
    {
      return markerKey;
    }

    /// <summary>
    /// Also updates the router's key, but only while the router is an IlCw; a router set through
    /// a(jAYF) keeps its own key.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName()]
    public virtual void a(object value)
    {
      markerKey = value;
      IlCw router = edgeRouter as IlCw;
      if ((null != router))
      {
        router.CYur = value;
      }
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public virtual jAYF c()
    {
      return edgeRouter;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public virtual void a(jAYF value)
    {
      edgeRouter = value;
    }
    
    /// <summary>
    /// The base is constructed with no core layout, so Yji9 does nothing until fjMc is set.
    /// Rerouting also requires m() to be true and v() to be non-null.
    /// </summary>
    public override void ApplyLayout(LqyC graph)
    {
      Yji9(graph);
      if ((null != configuration))
      {
        if (configuration.m())
        {
          IDataProvider edgeMarks = configuration.v();
          if ((null != edgeMarks))
          {
            RouteMarkedEdges(graph, edgeMarks);
          }
        }
      }
    }
    
    private void RouteMarkedEdges(LqyC graph, IDataProvider edgeMarks)
    {
      if ((null == edgeRouter))
      {
        return;
      }
      CAMh selection = uhOT.ehOg();
      // Stays false when no flagged edge yields any items, and in that case the graph is left
      // untouched.
      bool anySelected = false;
      fqJR edgeCursor = graph.Cjbp();
      while (edgeCursor.vj5N())
      {
        zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
        if (edgeMarks.GetBool(edge))
        {
          PAYe[] items = graph.tj2G(edge);
          for (int i = 0; (i < items.Length); i = (i + 1))
          {
            selection.SetBool(items[i], true);
            anySelected = true;
          }
        }
        edgeCursor.fj57();
      }
      if (anySelected)
      {
        // The previous provider is saved before the selection replaces it, so it can be registered
        // again after routing.
        IDataProvider previous = null;
        if ((null != markerKey))
        {
          previous = graph.ijb7(markerKey);
          graph.ujeh(markerKey, selection);
        }
        edgeRouter.ApplyLayout(graph);
        graph.Ijbk(markerKey);
        if ((previous != null))
        {
          graph.ujeh(markerKey, previous);
        }
      }
    }
  }
}
