/*
 * Applies CheckTheseAndReferenced to the projects covered by the current project-model selection
 * on the architecture diagram. Update enables the entry when a solution, an
 * ArchitectureGraphDescriptor and at least one selected IProject are present, and it adjusts the
 * menu text to the number of selected projects. Execute expands the whole selection through
 * GetAllProjectsInside before calling CheckTheseAndReferenced.
 */
using JetBrains.Application.DataContext;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.Graph;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.Util;
using System.Linq;
using JetBrains.Diagramming.DefaultImpl;

namespace JetBrains.MelbeTra.Features.Diagramming.Architecture.Actions
{
  [Action("Show This And Referenced", Id = 2550)]
  public class ShowThisAndReferencedProjectsAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      if (solution == null)
        return false;
      var graphDescriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as ArchitectureGraphDescriptor;
      if (graphDescriptor == null) return false;
      var selectedElements = context.GetData(ProjectModelDataConstants.PROJECT_MODEL_ELEMENTS);
      if (selectedElements == null) return false;

      // Only IProject items are counted. For example, three projects and a folder give a count of
      // 3 and the plural text, and one project gives the singular text. No project leaves the text
      // unchanged and disables the entry.
      var projects = selectedElements.OfType<IProject>().ToList();
      if (projects.Count > 1)
        presentation.Text = "Show These And Referenced";
      if (projects.Count == 1)
        presentation.Text = "Show This And Referenced";

      return projects.Any();
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      if (solution == null)
        return;
      var graphDescriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as ArchitectureGraphDescriptor;
      if (graphDescriptor == null) return;
      var selectedElements = context.GetData(ProjectModelDataConstants.PROJECT_MODEL_ELEMENTS);
      if (selectedElements == null) return;

      var projects = graphDescriptor.GetAllProjectsInside(
          solution,
          selectedElements);
      graphDescriptor.CheckTheseAndReferenced(projects);
    }
  }
}
