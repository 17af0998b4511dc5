/*
 * A project is accepted only if it is not null, is either a regular project or comes from the user
 * view, and passes an extra check. That check rejects project files with the "shproj" extension,
 * compared case-insensitively, and rejects fileless projects that are not regular.
 */
namespace JetBrains.Psi.Features.UI.SolutionTree
{
  using System;
  using JetBrains.Annotations;
  using JetBrains.ProjectModel;

  public class ProjectFilter
  {
    public static bool IsAcceptable([CanBeNull] IProject project)
    {
      if (project == null)
        return false;
      var kind = project.ProjectProperties.ProjectKind;
      if ((kind == ProjectKind.REGULAR || ProjectUtil.IsProjectFromUserView(project)) && PassAdditionalFilter(project))
        return true;
      return false;
    }

    private static bool PassAdditionalFilter(IProject project)
    {
      if (project.ProjectFile == null)
        return project.ProjectProperties.ProjectKind == ProjectKind.REGULAR;
      var extensionWithoutDot = project.ProjectFileLocation.ExtensionNoDot;
      return !String.Equals(extensionWithoutDot, "shproj", StringComparison.OrdinalIgnoreCase);
    }
  }
}
