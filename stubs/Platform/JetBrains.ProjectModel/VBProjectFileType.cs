// Stand-in for the platform's kind of a project's file: Visual Basic source files.
namespace JetBrains.ProjectModel
{
  public sealed class VBProjectFileType : ProjectFileType
  {
    public static readonly VBProjectFileType Instance = new VBProjectFileType();
  }
}
