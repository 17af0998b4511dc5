/*
 * Action that narrows a type dependencies diagram to the selected types. Update needs a solution
 * and a TypeDependenciesDiagramDescriptor, then enables the action when the context has any
 * declared elements or any project-model elements. Execute takes every leaf element under the
 * diagram selection, keeps the type-element nodes that have a type element, and passes those types
 * to ShowOnlyTheseTypeElements.
 */
using JetBrains.Application.DataContext;
using JetBrains.Diagramming.DefaultImpl;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.DataContext;
using System.Linq;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.Actions
{
  [ActionAttribute("ShowOnlyThisTypeElementNode", "Show Only Selected Items", Id = 239002)]
  public class ShowOnlyThisTypeElementAction : IExecutableAction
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
      var declaredElements = context.GetData(PsiDataConstants.DECLARED_ELEMENTS);
      var hasDeclaredElements = declaredElements != null && declaredElements.Any();
      var hasProjectModelElement = projectModelElements != null && projectModelElements.Any();
      // Equivalent to hasDeclaredElements || hasProjectModelElement: when both are null or empty
      // the action is disabled.
      if (!hasDeclaredElements)
        return hasProjectModelElement;

      return true;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      if (solution == null)
        return;

      var diagramDescriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as TypeDependenciesDiagramDescriptor;
      if (diagramDescriptor == null)
        return;

      // OfType drops leaves that are not type-element nodes.
      var typeElementNodes = diagramDescriptor.GetAllLeafElementsUnderSelection().OfType<ITypeElementNode>();
      diagramDescriptor.ShowOnlyTheseTypeElements(
        typeElementNodes
          .SelectNotNull(node => node.TypeElement)
          .ToList());
    }
  }
}
