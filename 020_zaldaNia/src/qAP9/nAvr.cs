namespace qAP9
{
  
  
  public abstract class nAvr : mqZr, jAYF
  {
    
    private jAYF coreLayout;

    public abstract void ApplyLayout(LqyC p0);
        
    /// <summary>
    /// Creates a new instance of this class.
    /// </summary>
    /// <param name="coreLayouter">the core layout for this layout</param>
    public nAvr([CanBeNull()] jAYF coreLayouter = null)
      :
        base()
    {
      coreLayout = coreLayouter;
    }
    
    /// <summary>
    /// Property designating the core layout.
    /// </summary>
    [CanBeNull()]
    public virtual jAYF fjMc
    {
      get
      {
        return coreLayout;
      }
      set
      {
        coreLayout = value;
      }
    }
    
    /// <summary>
    /// Applies the core layout on the given graph, if one is set.
    /// </summary>
    /// <param name="graph">the graph on which to apply the core layout.</param>
    protected virtual void Yji9([NotNull()] LqyC graph)
    {
      if ((coreLayout != null))
      {
        coreLayout.ApplyLayout(graph);
      }
    }
  }
}
