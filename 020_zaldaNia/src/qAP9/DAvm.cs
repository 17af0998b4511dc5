namespace qAP9
{
  using zaldaNia.Algorithms;
  
  
  /// <summary>
  /// Computes the bounds of group nodes from the bounds of their content, enlarged by insets.
  /// The insets are obtained from a data provider registered at the graph or fall back to default insets.
  /// </summary>
  public class DAvm : Hlxf
  {
    
    private object insetsKey;
    
    private double topInset;
    
    private double bottomInset;
    
    private double leftInset;
    
    private double rightInset;
    
    private bool considerNodeLabels;
    
    private bool considerEdgeLabels;
    
    private bool considerPorts = true;
    
    /// <summary>
    /// Creates an instance of this class.
    /// </summary>
    /// <param name="insetsDataProviderKey">
    /// The data provider key under which the insets of group nodes are obtained from the graph.
    /// </param>
    /// <param name="defaultInsets">These insets will be used if either no provider is set or the provider returns no insets.</param>
    public DAvm([CanBeNull] object insetsDataProviderKey = null, [CanBeNull] Insets defaultInsets = null)
      :
        base()
    {
      if (insetsDataProviderKey != null)
      {
        insetsKey = insetsDataProviderKey;
      }
      else
      {
        insetsKey = LlQv.TlQ2;
      }
      if (defaultInsets != null)
      {
        topInset = defaultInsets.Top;
        bottomInset = defaultInsets.Bottom;
        leftInset = defaultInsets.Left;
        rightInset = defaultInsets.Right;
      }
      else
      {
        topInset = (bottomInset = (leftInset = (rightInset = 15d)));
      }
    }
    
    /// <summary>
    /// Returns whether the node labels should be taken as obstacles into account during computation.
    /// </summary>
    /// <returns><b>true</b> if node labels should be taken into account.</returns>
    [System.Runtime.CompilerServices.SpecialName()]
    public virtual bool CjMj()
    {
      return considerNodeLabels;
    }
    
    /// <summary>
    /// Sets whether the node labels should be taken as obstacles into account during computation.
    /// </summary>
    /// <param name="consider"><b>true</b> if node labels should be taken into account.</param>
    [System.Runtime.CompilerServices.SpecialName()]
    public virtual void HjMY(bool consider)
    {
      considerNodeLabels = consider;
    }
    
    /// <summary>
    /// Returns whether the edge labels should be taken as obstacles into account during computation.
    /// </summary>
    /// <returns>``true`` if edge labels should be taken into account. Otherwise, ``false``.</returns>
    [System.Runtime.CompilerServices.SpecialName()]
    public virtual bool njM3()
    {
      return considerEdgeLabels;
    }
    
    /// <summary>
    /// Sets whether the edge labels should be taken as obstacles into account during computation.
    /// </summary>
    /// <param name="consider">If set to ``true``, edge labels will be taken into account.</param>
    [System.Runtime.CompilerServices.SpecialName()]
    public virtual void sjMO(bool consider)
    {
      considerEdgeLabels = consider;
    }
    
    /// <summary>
    /// Specifies whether or not the ports should be considered as obstacles during the node insets calculation.
    /// </summary>
    /// <returns>``true`` if node ports should be taken into account during the insets calculation.
    /// Otherwise, ``false``.</returns>
    [System.Runtime.CompilerServices.SpecialName()]
    public virtual bool hjMm()
    {
      return considerPorts;
    }
    
    /// <summary>
    /// Specifies whether or not the ports should be considered as obstacles during the node insets calculation.
    /// </summary>
    /// <param name="consider">If set to ``true``, node ports will be taken into account.</param>
    [System.Runtime.CompilerServices.SpecialName()]
    public virtual void vjMp(bool consider)
    {
      considerPorts = consider;
    }
    
    /// <summary>
    /// Calculates the bounds of the given group node from the bounds of the graph's items and the insets.
    /// </summary>
    /// <param name="graph">The current graph.</param>
    /// <param name="groupNode">The node the bounds will be calculated for.</param>
    /// <param name="children">The children of the group node.</param>
    /// <returns>A rectangle representing the bounds of the given group node.</returns>
    public virtual DqDb mjMG(LqyC graph, rAp6 groupNode, Cqsf children)
    {
      DqDb bounds = VlAI.tlVm(graph, graph.Vjbm(), graph.Cjbp(), CjMj(), njM3(), hjMm());
      return QjM9(graph, groupNode, children, bounds);
    }
    
    /// <summary>
    /// Enlarges the given bounds by the insets of the given group node.
    /// </summary>
    /// <param name="graph">The current graph.</param>
    /// <param name="groupNode">The node the bounds will be calculated for.</param>
    /// <param name="children">The children of the group node.</param>
    /// <param name="bounds">
    /// The rectangle containing the graph items that are to be enclosed by the group node.
    /// </param>
    /// <returns>A rectangle representing the bounds of the given group node.</returns>
    [NotNull()]
    protected internal virtual DqDb QjM9([NotNull] LqyC graph, [NotNull] rAp6 groupNode, [NotNull] Cqsf children, [NotNull] DqDb bounds)
    {
      double top = topInset;
      double bottom = bottomInset;
      double right = rightInset;
      double left = leftInset;
      if (insetsKey != null)
      {
        IDataProvider provider = graph.ijb7(insetsKey);
        if (provider != null)
        {
          Insets insets = gqw7.a(provider.Get(groupNode));
          if (insets != null)
          {
            top = insets.Top;
            bottom = insets.Bottom;
            left = insets.Left;
            right = insets.Right;
          }
        }
      }
      DqDb result = new DqDb();
      result.Mjsp((bounds.X - left), (bounds.Y - top), (bounds.Aj2A + (left + right)), (bounds.Vj2V + (top + bottom)));
      return result;
    }
    
    /// <summary>
    /// Returns the union of the bounds of the given children.
    /// </summary>
    /// <param name="graph">The current graph.</param>
    /// <param name="children">The children of the group node.</param>
    /// <returns>The bounds of the children, or an empty rectangle if there are no children.</returns>
    internal virtual DqDb wjMU(LqyC graph, Cqsf children)
    {
      if (children.kqOp())
      {
        return new DqDb(0d, 0d, 0d, 0d);
      }
      gqJh nodes = children.iqsw();
      rAp6 node = children.CqsZ();
      DqDb nodeBounds = new DqDb(graph.nja3(node), graph.rjaO(node), graph.rjam(node), graph.Cjap(node));
      DqDb result = new DqDb(nodeBounds.LqDN, nodeBounds.xqD7, nodeBounds.oqDk, nodeBounds.DqDc);
      nodes.fj57();
      while (nodes.vj5N())
      {
        node = nodes.qjnJ;
        nodeBounds.LqDN = graph.nja3(node);
        nodeBounds.xqD7 = graph.rjaO(node);
        nodeBounds.oqDk = graph.rjam(node);
        nodeBounds.DqDc = graph.Cjap(node);
        result.Add(nodeBounds);
        nodes.fj57();
      }
      return result;
    }
    
    /// <summary>
    /// Property designating the insets to use for those group nodes
    /// for which the configured provider returns no insets.
    /// </summary>
    [NotNull()]
    public virtual Insets ajMF
    {
      get
      {
        return new Insets(topInset, leftInset, bottomInset, rightInset);
      }
      set
      {
        topInset = value.Top;
        leftInset = value.Left;
        bottomInset = value.Bottom;
        rightInset = value.Right;
      }
    }
    
    /// <summary>
    /// The data provider key under which the insets of group nodes are obtained from the graph.
    /// </summary>
    [CanBeNull()]
    public virtual object CjM6
    {
      get
      {
        return insetsKey;
      }
      set
      {
        insetsKey = value;
      }
    }
  }
}
