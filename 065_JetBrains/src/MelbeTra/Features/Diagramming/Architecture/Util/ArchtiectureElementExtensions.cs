/*
 * Resolves a diagram element to the IProject it stands for in a given solution, or null when it
 * stands for none.
 */
using JetBrains.Annotations;
using JetBrains.Application.UI.Diagramming.API;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams;

namespace JetBrains.MelbeTra.Features.Diagramming.Architecture.Util
{
  public static class ArchtiectureElementExtensions
  {
    [CanBeNull]
    public static IProject TryGetModuleFromElement([NotNull] this IDiagramGraphElement element,
      [NotNull] ISolution solution)
    {
      // Null is returned both for elements that are not project nodes and for project nodes whose
      // model element is not an IProject.
      var projectElement = element as IArchitectureProjectNode;
      if (projectElement == null)
      {
        return null;
      }

      var project = projectElement.GetProjectModelElement(solution) as IProject;

      return project;
    }
  }
}
