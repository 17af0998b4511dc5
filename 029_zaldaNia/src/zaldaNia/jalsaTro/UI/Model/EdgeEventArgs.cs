namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Event arguments for an <see cref="IEdge"/> together with its ports.
  /// </summary>
  public sealed class EdgeEventArgs : zaldaNia.Canvas.Model.ItemEventArgs<IEdge>
  {
    /// <summary>
    /// Both ports are kept as passed at construction and do not follow later changes to the edge.
    /// </summary>
    private readonly IPort sourcePort;

    private readonly IPort targetPort;

    /// <summary>
    /// Creates a new instance for the given edge and ports.
    /// </summary>
    /// <param name="edge">The edge.</param>
    /// <param name="sourcePort">The source port.</param>
    /// <param name="targetPort">The target port.</param>
    public EdgeEventArgs(IEdge edge, IPort sourcePort, IPort targetPort) : base(edge)
    {
      this.sourcePort = sourcePort;
      this.targetPort = targetPort;
    }

    /// <summary>
    /// Gets the source port of the <see cref="IEdge"/>.
    /// </summary>
    public IPort SourcePort
    {
      get
      {
        return sourcePort;
      }
    }

    /// <summary>
    /// Gets the target port of this <see cref="IEdge"/>.
    /// </summary>
    public IPort TargetPort
    {
      get
      {
        return targetPort;
      }
    }
  }
}
