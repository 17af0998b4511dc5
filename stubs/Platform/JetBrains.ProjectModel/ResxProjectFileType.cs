// Stand-in for the platform's kind of a project's file: resource files (.resx).
namespace JetBrains.ProjectModel
{
  public sealed class ResxProjectFileType : ProjectFileType
  {
    public static readonly ResxProjectFileType Instance = new ResxProjectFileType();
  }
}
