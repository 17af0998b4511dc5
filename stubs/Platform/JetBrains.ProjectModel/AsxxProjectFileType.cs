// Stand-in for the platform's kind of a project's file: ASP.NET application and handler files (.asax, .ashx).
namespace JetBrains.ProjectModel
{
  public sealed class AsxxProjectFileType : ProjectFileType
  {
    public static readonly AsxxProjectFileType Instance = new AsxxProjectFileType();
  }
}
