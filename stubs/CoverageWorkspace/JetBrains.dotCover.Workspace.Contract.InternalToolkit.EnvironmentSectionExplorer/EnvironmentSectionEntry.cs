// Stand-in for the coverage workspace's entry of a snapshot's environment section: a name and its value.
namespace JetBrains.dotCover.Workspace.Contract.InternalToolkit.EnvironmentSectionExplorer
{
  public sealed class EnvironmentSectionEntry
  {
    public EnvironmentSectionEntry(string name, string value)
    {
      Name = name;
      Value = value;
    }

    public string Name { get; }

    public string Value { get; }
  }
}
