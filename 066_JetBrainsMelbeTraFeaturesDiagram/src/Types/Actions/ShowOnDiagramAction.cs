/*
 * Opens a type dependency diagram for the type elements offered by the descriptor of a tree-model
 * browser. Update and Execute both read the descriptor from the data context and require it to
 * implement ICanShowOnDiagramDescriptor. Update defers to HasTypeElementsForDiagram. Execute
 * materializes the elements and stops when there are none. Otherwise it passes them, with the
 * descriptor's own diagramming options, to the solution's TypesRelationsViewer.
 */
using System.Linq;
using JetBrains.Application.DataContext;
using JetBrains.IDE.TreeBrowser;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.MelbeTra.Feature.Services.Diagrams;
using JetBrains.MelbeTra.Feature.Services.Navigation.Descriptors;
using JetBrains.MelbeTra.Feature.Services.Resources;
using JetBrains.MelbeTra.Psi;
using JetBrains.UI.TreeView;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.Actions
{
  [Action("ShowOnDiagram", "Show on Diagram", Id = 29561, Icon = typeof (FeaturesEnvironmentThemedIcons.TypeLayoutAlt))]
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
      // ToList enumerates the descriptor's elements once, so the emptiness check and the viewer
      // see the same list.
      var elements = descriptor.GetTypeElementsForDiagram().ToList();

      if (elements.IsEmpty())
        return;

      var diagrammingOptions = descriptor.DiagrammingOptions;
      var viewer = TypesRelationsViewer.GetInstance(solution);
      viewer.ShowTypesDependencies(elements, diagrammingOptions);
    }
  }
}
