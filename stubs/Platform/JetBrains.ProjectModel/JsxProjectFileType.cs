// Stand-in for the platform's kind of a project's file: JavaScript XML files (.jsx).
namespace JetBrains.ProjectModel
{
  public sealed class JsxProjectFileType : ProjectFileType
  {
    public static readonly JsxProjectFileType Instance = new JsxProjectFileType();
  }
}
