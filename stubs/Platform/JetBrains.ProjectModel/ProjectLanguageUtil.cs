// Stand-in for the platform's mapping of language names onto project languages.
namespace JetBrains.ProjectModel
{
  public static class ProjectLanguageUtil
  {
    /// <summary>The language of a web site, as the solution file names it ("Visual C#", "Visual Basic").</summary>
    public static ProjectLanguage GetLanguageTypeForWebSite(string name)
    {
      switch (name)
      {
        case "Visual C#":
          return ProjectLanguage.CSHARP;
        case "Visual Basic":
          return ProjectLanguage.VBASIC;
        default:
          return ProjectLanguage.UNKNOWN;
      }
    }
  }
}
