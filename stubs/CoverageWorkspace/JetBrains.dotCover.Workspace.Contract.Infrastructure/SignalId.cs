// Stand-in for the coverage workspace's id of a signal that it fires to its clients; equal by its name.
namespace JetBrains.dotCover.Workspace.Contract.Infrastructure
{
  public sealed class SignalId
  {
    public SignalId(string name)
    {
      Name = name;
    }

    public string Name { get; }

    public override bool Equals(object obj) => obj is SignalId other && other.Name == Name;
    public override int GetHashCode() => Name.GetHashCode();
    public override string ToString() => Name;
  }
}
