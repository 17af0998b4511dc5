namespace qAP9
{
  /// <seealso cref="qAP9.mqZr"/>
  public class UqZZ : nAvr
  {
    /// <param name="coreLayouter">the layouter that is applied by this stage</param>
    public UqZZ([CanBeNull] jAYF coreLayouter = null) : base(null)
    {
      fjMc = coreLayouter;
    }

    /// <param name="graph">the graph to layout</param>
    public override void ApplyLayout([NotNull] LqyC graph)
    {
      ApplyLayout((ti)graph, (hAuk)graph);
    }

    internal virtual void ApplyLayout(ti a, hAuk b)
    {
      if (fjMc != null)
      {
        rqyb c = new rqyb(a, b);
        Yji9(c);
        c.cjaV();
      }
    }
  }
}
