// Stand-in for the coverage workspace's id of one open workspace (one snapshot or session view); equal by its value, also
// with == and !=.
using System;

namespace JetBrains.dotCover.Workspace
{
  public sealed class WorkspaceId : IEquatable<WorkspaceId>
  {
    public WorkspaceId(Guid id)
    {
      Id = id;
    }

    /// <summary>The id that a workspace's host gives as text.</summary>
    public WorkspaceId(string id) : this(Guid.Parse(id))
    {
    }

    public Guid Id { get; }

    public bool Equals(WorkspaceId other) => other != null && other.Id == Id;
    public override bool Equals(object obj) => Equals(obj as WorkspaceId);
    public override int GetHashCode() => Id.GetHashCode();
    public override string ToString() => Id.ToString();

    public static bool operator ==(WorkspaceId left, WorkspaceId right) => left?.Equals(right) ?? ReferenceEquals(right, null);
    public static bool operator !=(WorkspaceId left, WorkspaceId right) => !(left == right);
  }
}
