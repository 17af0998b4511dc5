using System;

namespace JetBrains.MelbeTra.Feature.Services.Tree.NewGroupingTree.Prototype
{
  /// <summary>
  /// The id of a node of the stored tree model; the root's is the empty one. Ids are equal when their kinds and values are.
  /// </summary>
  public class NodeId
  {
    public static readonly NodeId Root = new NodeId(Guid.Empty);

    public NodeId(Guid id)
    {
      Id = id;
    }

    public Guid Id { get; }

    public override bool Equals(object obj) => obj is NodeId other && other.GetType() == GetType() && other.Id == Id;

    public override int GetHashCode() => Id.GetHashCode();

    public static bool operator ==(NodeId left, NodeId right) => Equals(left, right);

    public static bool operator !=(NodeId left, NodeId right) => !Equals(left, right);

    public override string ToString() => Id.ToString();
  }
}
