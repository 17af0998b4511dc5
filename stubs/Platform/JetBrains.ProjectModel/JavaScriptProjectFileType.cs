// Stand-in for the platform's kind of a project's file: JavaScript files.
namespace JetBrains.ProjectModel
{
  public sealed class JavaScriptProjectFileType : ProjectFileType
  {
    public static readonly JavaScriptProjectFileType Instance = new JavaScriptProjectFileType();
  }
}
