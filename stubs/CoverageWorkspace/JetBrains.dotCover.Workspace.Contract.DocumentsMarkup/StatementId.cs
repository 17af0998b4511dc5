// Stand-in for the coverage workspace's id of a statement of a snapshot; equal by its value.
using System;

namespace JetBrains.dotCover.Workspace.Contract.DocumentsMarkup
{
  public readonly struct StatementId : IEquatable<StatementId>
  {
    public StatementId(int id)
    {
      Id = id;
    }

    public int Id { get; }

    public bool Equals(StatementId other) => other.Id == Id;
    public override bool Equals(object obj) => obj is StatementId other && Equals(other);
    public override int GetHashCode() => Id;
    public override string ToString() => Id.ToString();
  }
}
