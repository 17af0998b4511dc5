// Stand-in for the coverage workspace's function of a snapshot: its assembly's metadata index, its token and its name.
namespace JetBrains.dotCover.Workspace.Contract.InternalToolkit.FunctionInfoExplorer
{
  public sealed class FunctionInfo
  {
    public FunctionInfo(uint metadataIndex, uint token, string presentableName)
    {
      MetadataIndex = metadataIndex;
      Token = token;
      PresentableName = presentableName;
    }

    public uint MetadataIndex { get; }

    public uint Token { get; }

    public string PresentableName { get; }

    public override string ToString() => PresentableName;
  }
}
