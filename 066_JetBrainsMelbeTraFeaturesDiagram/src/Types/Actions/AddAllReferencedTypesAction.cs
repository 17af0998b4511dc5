/*
 * Action for a type dependencies diagram that adds the types referenced by the current selection.
 * Update needs a solution and a TypeDependenciesDiagramDescriptor in the context. It then enables
 * the action when the selected project-model elements include a project folder, or when a selected
 * diagram node is tagged with an ITypeElementNode. Execute repeats the two context checks and
 * delegates all the work to AddReferencedTypeElementsFromSelection.
 */
using JetBrains.Application.DataContext;
using JetBrains.Diagramming.DefaultImpl;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph;
using System.Linq;
using zaldaNia.jalsaTro.UI.Model;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.Actions
{
  [ActionAttribute("Add All Referenced Types", Id = 239001)]
  public class AddAllReferencedTypesAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      if (solution == null)
        return false;

      var diagramDescriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as TypeDependenciesDiagramDescriptor;
      if (diagramDescriptor == null)
        return false;

      var projectModelElements = context.GetData(ProjectModelDataConstants.PROJECT_MODEL_ELEMENTS);
      if (projectModelElements != null)
      {
        var projectFolders = projectModelElements.OfType<IProjectFolder>().ToList();
        // A selected folder is enough to enable the action even when no diagram node is selected.
        if (projectFolders.Any())
          return true;
      }

      // Checks the jalsaTro selection itself, since its node tags hold the diagram nodes.
      var selection = diagramDescriptor.JalsaTroWrapper.Selection.SelectedNodes;
      // An empty selection yields false.
      return selection.Any(node => node.Tag is ITypeElementNode);
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      if (solution == null)
        return;

      var diagramDescriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as TypeDependenciesDiagramDescriptor;
      if (diagramDescriptor == null)
        return;

      diagramDescriptor.AddReferencedTypeElementsFromSelection();
    }
  }
}
