// Stand-in for the platform's kind of a project's file: style sheets.
namespace JetBrains.ProjectModel
{
  public sealed class CssProjectFileType : ProjectFileType
  {
    public static readonly CssProjectFileType Instance = new CssProjectFileType();
  }
}
