// Stand-in for the platform's test of a project whose code the language engine does not model: here the projects that
// hold no code of their own (solution folders, projects that could not be read or are missing).
namespace JetBrains.ProjectModel
{
  public static class ProjectPsiEx
  {
    public static bool IsProjectWithoutPsi(this IProject project)
    {
      var kind = project.ProjectProperties.ProjectKind;
      return kind == ProjectKind.SOLUTION_FOLDER || kind == ProjectKind.INVALID || kind == ProjectKind.MISSING_PROJECT;
    }
  }
}
