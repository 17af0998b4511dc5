// Stand-in for the language engine's substitution of a source folder named in symbol files by a local one (an engine,
// not rebuilt): the two folders and whether it is used.
namespace JetBrains.MelbeTra.Feature.Services.ExternalSources.Pdb
{
  public sealed class FolderSubstitution
  {
    public FolderSubstitution(string sourceFolder, string targetFolder, bool enabled)
    {
      SourceFolder = sourceFolder;
      TargetFolder = targetFolder;
      Enabled = enabled;
    }

    public string SourceFolder { get; }

    public string TargetFolder { get; }

    public bool Enabled { get; }
  }
}
