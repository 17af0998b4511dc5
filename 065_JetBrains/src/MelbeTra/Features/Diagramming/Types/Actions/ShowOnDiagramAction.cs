/*
 * Action that takes the type elements offered by the current tree browser's descriptor and opens
 * them on a type dependency diagram. Update enables it only when the descriptor implements
 * ICanShowOnDiagramDescriptor and reports having type elements. Execute collects those elements
 * and returns early on an empty list. Otherwise it hands the elements, with the descriptor's
 * diagramming options, to the solution's TypesRelationsViewerInteractive component.
 */
using System.Linq;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.Controls.TreeView;
using JetBrains.Application.UI.TreeBrowser;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.MelbeTra.Feature.Services.Navigation.Descriptors;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams;
using JetBrains.MelbeTra.Feature.Services.Resources;
using JetBrains.MelbeTra.Psi;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.Actions
{
  [ActionAttribute("ShowOnDiagram", "Show on Diagram", Id = 29561, 
    Icon = typeof(FeaturesEnvironmentThemedIcons.TypeLayoutAlt))]
  public class ShowOnDiagramAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var descriptor = context.GetData(TreeModelBrowser.TREE_MODEL_DESCRIPTOR) as ICanShowOnDiagramDescriptor;
      if (descriptor == null)
        return false;

      return descriptor.HasTypeElementsForDiagram();
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var descriptor = context.GetData(TreeModelBrowser.TREE_MODEL_DESCRIPTOR) as ICanShowOnDiagramDescriptor;
      if (descriptor == null)
        return;

      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      // The sequence is materialized once, so the emptiness check and the viewer see the same
      // elements.
      var enumableDeclaredElements = descriptor.GetTypeElementsForDiagram().ToList();
      if (enumableDeclaredElements.IsEmpty())
        return;

      var diagrammingOptions = descriptor.DiagrammingOptions;
      solution.GetComponent<TypesRelationsViewerInteractive>().ShowTypesDependencies(enumableDeclaredElements, diagrammingOptions);
    }
  }
}
