/*
 * Convenience extensions over graph elements. GetElement forwards to GetProjectModelElement, and
 * GetName returns that element's name, or an empty string when it does not resolve.
 */
using JetBrains.ProjectModel;
using JetBrains.UI.Diagramming;

namespace JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams
{
    public static class ArchitectureGraphElementExtentions
    {
        public static IProjectModelElement GetElement(this IProjectModelGraphElement graphElement, ISolution solution)
        {
            return graphElement.GetProjectModelElement(solution);
        }

        public static string GetName(this IProjectModelGraphElement graphElement, ISolution solution)
        {
            var element = graphElement.GetElement(solution);
            return element == null ? "" : element.Name;
        }
    }
}
