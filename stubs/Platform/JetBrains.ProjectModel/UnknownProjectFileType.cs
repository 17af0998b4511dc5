// Stand-in for the platform's kind of a file of no kind known to the stand-ins.
namespace JetBrains.ProjectModel
{
  public sealed class UnknownProjectFileType : ProjectFileType
  {
    public static readonly UnknownProjectFileType Instance = new UnknownProjectFileType();
  }
}
