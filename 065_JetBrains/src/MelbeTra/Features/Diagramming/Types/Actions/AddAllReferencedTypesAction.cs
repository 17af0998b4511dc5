/*
 * Offers a diagram command that adds the types referenced by the current selection to an open
 * type-dependency diagram. Update and Execute both read the solution and the diagram descriptor
 * from the data context, and both stop when either one is missing. Update also needs either a
 * project folder among the selected project-model elements or a selected canvas node tagged as a
 * type element node. Execute hands the work to the descriptor's
 * AddReferencedTypeElementsFromSelection.
 */
using System.Linq;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph;
using zaldaNia.Canvas.Model;
using zaldaNia.jalsaTro.UI.Model;
using JetBrains.Diagramming.DefaultImpl;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Grouping;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.Actions
{
  [ZoneMarker(typeof(IUIInteractiveEnvZone))]
  [Action("Add All Referenced Types", Id = 239001)]
  public class AddAllReferencedTypesAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      if (solution == null)
        return false;

      var descriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as TypeDependenciesDiagramDescriptor;
      if (descriptor == null)
        return false;

      // A selected project folder is enough to enable the command, even when nothing is chosen on
      // the canvas.
      var elements = context.GetData(ProjectModelDataConstants.PROJECT_MODEL_ELEMENTS);
      if (elements != null)
      {
        var projectFolders = elements.OfType<IProjectFolder>().ToList();
        if (projectFolders.Any())
          return true;
      }

      // Otherwise at least one canvas node must carry a type element node as its tag, so an empty
      // selection disables the command.
      var selection = descriptor.JalsaTroWrapper.Selection.SelectedNodes;
      return selection.Any(node => node.Tag is ITypeElementNode);
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      if (solution == null)
        return;

      var descriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as TypeDependenciesDiagramDescriptor;
      if (descriptor == null)
        return;

      descriptor.AddReferencedTypeElementsFromSelection();
    }
  }
}
