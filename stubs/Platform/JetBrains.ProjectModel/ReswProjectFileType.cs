// Stand-in for the platform's kind of a project's file: Windows Store resource files (.resw).
namespace JetBrains.ProjectModel
{
  public sealed class ReswProjectFileType : ProjectFileType
  {
    public static readonly ReswProjectFileType Instance = new ReswProjectFileType();
  }
}
