// Stand-in for the build host's properties of a copy task.
namespace JetBrains.Platform.MsBuildHost.Models
{
  public class RdCopyTaskGlobalProperties
  {
    public RdCopyTaskGlobalProperties(bool? skipCopyUnchangedFiles)
    {
      SkipCopyUnchangedFiles = skipCopyUnchangedFiles;
    }

    public bool? SkipCopyUnchangedFiles { get; }

    public override string ToString() => $"SkipUnchangedFiles={SkipCopyUnchangedFiles}";
  }
}
