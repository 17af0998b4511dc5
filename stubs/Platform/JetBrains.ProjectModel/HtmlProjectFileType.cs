// Stand-in for the platform's kind of a project's file: HTML files.
namespace JetBrains.ProjectModel
{
  public sealed class HtmlProjectFileType : ProjectFileType
  {
    public static readonly HtmlProjectFileType Instance = new HtmlProjectFileType();
  }
}
