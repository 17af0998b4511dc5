/*
 * Maps a diagram graph element to its project. It returns null unless the element is an
 * architecture project node whose project-model element, resolved against the solution, is an
 * IProject.
 */
using JetBrains.Annotations;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams;
using JetBrains.UI.Diagramming.API;

namespace JetBrains.MelbeTra.Features.Diagramming.Architecture.Util
{
    public static class ArchtiectureElementExtensions
    {
        [CanBeNull]
        public static IProject TryGetModuleFromElement(this IDiagramGraphElement element, ISolution solution)
        {
            var moduleNode = element as IArchitectureProjectNode;
            if (moduleNode == null)
            {
                return null;
            }
            return moduleNode.GetProjectModelElement(solution) as IProject;
        }
    }
}
