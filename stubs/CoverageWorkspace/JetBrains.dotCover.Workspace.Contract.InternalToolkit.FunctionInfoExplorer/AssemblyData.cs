// Stand-in for the coverage workspace's assembly of a snapshot, by its metadata index and name.
namespace JetBrains.dotCover.Workspace.Contract.InternalToolkit.FunctionInfoExplorer
{
  public sealed class AssemblyData
  {
    public AssemblyData(uint metadataIndex, string presentableName)
    {
      MetadataIndex = metadataIndex;
      PresentableName = presentableName;
    }

    public uint MetadataIndex { get; }

    public string PresentableName { get; }

    public override string ToString() => PresentableName;
  }
}
