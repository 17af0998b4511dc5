// Stand-in for the platform's languages of projects.
namespace JetBrains.ProjectModel
{
  public enum ProjectLanguage
  {
    UNKNOWN,
    CSHARP,
    VBASIC,
    CPP
  }
}
