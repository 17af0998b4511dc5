// Stand-in for the platform's kind of a project's file: ASP.NET pages.
namespace JetBrains.ProjectModel
{
  public sealed class AspProjectFileType : ProjectFileType
  {
    public static readonly AspProjectFileType Instance = new AspProjectFileType();
  }
}
