namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// The folding manager's id of a label of a node: its index in the node's state, and that state's key.
  /// </summary>
  public struct NodeLabelDataId
  {
    private readonly int index;
    private readonly NodeKey owner;

    public NodeLabelDataId(int index, NodeKey owner)
    {
      this.index = index;
      this.owner = owner;
    }

    public int Index
    {
      get { return index; }
    }

    public NodeKey Owner
    {
      get { return owner; }
    }
  }
}
