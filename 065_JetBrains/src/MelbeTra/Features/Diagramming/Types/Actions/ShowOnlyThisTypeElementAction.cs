/*
 * Offers a diagram command that narrows a type-dependency diagram to the selected items. Update
 * enables it when the data context holds a solution, such a diagram, and at least one selected
 * declared element or project-model element. Execute takes every leaf under the diagram selection
 * and keeps the type element nodes whose element still resolves. It then asks the descriptor to
 * show only those types.
 */
using System.Linq;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Diagramming.DefaultImpl;
using JetBrains.ProjectModel.DataContext;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.DataContext;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.Actions
{
  [Action("ShowOnlyThisTypeElementNode", "Show Only Selected Items", Id = 239002)]
  public class ShowOnlyThisTypeElementAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      if (solution == null)
        return false;

      var descriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as TypeDependenciesDiagramDescriptor;
      if (descriptor == null)
        return false;

      var elements = context.GetData(ProjectModelDataConstants.PROJECT_MODEL_ELEMENTS);
      var declaredElements = context.GetData(PsiDataConstants.DECLARED_ELEMENTS);
      // Either kind of selection is enough; only when both are null or empty is the command
      // disabled.
      var isSomethingReasonable = declaredElements != null && declaredElements.Any();
      var somethingReasonable = elements != null && elements.Any();
      return isSomethingReasonable || somethingReasonable;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      if (solution == null)
        return;

      var descriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as TypeDependenciesDiagramDescriptor;
      if (descriptor == null)
        return;

      var selected = descriptor.GetAllLeafElementsUnderSelection().OfType<ITypeElementNode>();
      // SelectNotNull drops nodes whose TypeElement is null, which happens once their declared
      // element no longer resolves to a valid type.
      descriptor.ShowOnlyTheseTypeElements
        (selected.SelectNotNull(node => node.TypeElement).ToList());
    }
  }
}
