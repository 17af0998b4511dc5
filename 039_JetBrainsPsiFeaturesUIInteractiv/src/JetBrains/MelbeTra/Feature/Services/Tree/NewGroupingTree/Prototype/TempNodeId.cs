namespace JetBrains.MelbeTra.Feature.Services.Tree.NewGroupingTree.Prototype
{
  /// <summary>
  /// The id of the temporary child that stands for a parent's children while they are being sorted ("Analyzing..."):
  /// one for each parent, equal to another of the same parent.
  /// </summary>
  public class TempNodeId : NodeId
  {
    public TempNodeId(NodeId parentId) : base(parentId.Id)
    {
      ParentId = parentId;
    }

    public NodeId ParentId { get; }

    public override string ToString() => "temp " + ParentId;
  }
}
