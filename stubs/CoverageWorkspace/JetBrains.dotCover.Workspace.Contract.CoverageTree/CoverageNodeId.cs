// Stand-in for the coverage workspace's id of a node of the coverage tree; equal by its value.
namespace JetBrains.dotCover.Workspace.Contract.CoverageTree
{
  public sealed class CoverageNodeId
  {
    public CoverageNodeId(int id)
    {
      Id = id;
    }

    public int Id { get; }

    public override bool Equals(object obj) => obj is CoverageNodeId other && other.Id == Id;
    public override int GetHashCode() => Id;
  }
}
