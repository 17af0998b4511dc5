namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// The folding manager's id of a bend of a folded edge: its index in the edge's state, and that state's key.
  /// </summary>
  public struct BendDataId
  {
    private readonly int index;
    private readonly MasterEdgeState owner;

    public BendDataId(int index, MasterEdgeState owner)
    {
      this.index = index;
      this.owner = owner;
    }

    public int Index
    {
      get { return index; }
    }

    public MasterEdgeState Owner
    {
      get { return owner; }
    }
  }
}
