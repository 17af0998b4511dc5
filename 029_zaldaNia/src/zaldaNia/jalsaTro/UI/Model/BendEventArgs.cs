namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Event arguments for a bend of an edge.
  /// </summary>
  public sealed class BendEventArgs : zaldaNia.Canvas.Model.ItemEventArgs<IBend>
  {
    /// <summary>
    /// Owner and index are stored exactly as given, with no check against the edge's actual bends.
    /// </summary>
    private readonly IEdge owner;

    private readonly int index;

    /// <summary>
    /// Creates a new instance for the given bend, its owning edge and its index.
    /// </summary>
    public BendEventArgs(IBend bend, IEdge owner, int index) : base(bend)
    {
      this.owner = owner;
      this.index = index;
    }

    /// <summary>
    /// Gets the edge that owns the bend.
    /// </summary>
    public IEdge Owner
    {
      get
      {
        return owner;
      }
    }

    /// <summary>
    /// Gets the index of this bend in the set of bends of an edge.
    /// </summary>
    public int Index
    {
      get
      {
        return index;
      }
    }
  }
}
