// Stand-in for the platform's test of a kind of file that tells nothing: none, or the unknown kind.
namespace JetBrains.ProjectModel
{
  public static class ProjectFileTypeEx
  {
    public static bool IsNullOrUnknown(this ProjectFileType projectFileType) => projectFileType == null || projectFileType is UnknownProjectFileType;
  }
}
