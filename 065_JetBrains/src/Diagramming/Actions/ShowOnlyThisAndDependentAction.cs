/*
 * Reduces the diagram to the selected nodes plus the nodes that depend on them. Update enables the
 * action only when a descriptor exists and the JalsaTroModelItems data contains at least one
 * INode. The descriptor fills that data from the graph selection. Execute expands the selection to
 * its non-group nested nodes and passes them to the descriptor's ShowOnlyThisAndDependent.
 */
using JetBrains.Annotations;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Diagramming.DefaultImpl;
using zaldaNia.Canvas.Model;
using System.Linq;
using zaldaNia.jalsaTro.UI;
using zaldaNia.jalsaTro.UI.Model;

namespace JetBrains.Diagramming.Actions
{
  [Action("ShowOnlyThisAndDependent", "Show Only This And Dependent Items", Id = 7140)]
  public class ShowOnlyThisAndDependentAction : IExecutableAction
  {
    public bool Update(IDataContext context, [NotNull] ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var descriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor);
      if (descriptor == null)
        return false;

      var jalsaTroModelItems = context.GetData(DiagramDescriptorBase.JalsaTroModelItems);
      if (jalsaTroModelItems != null)
      {
        // A selection made only of edges leaves the action disabled; at least one selected item
        // must be a node.
        if (jalsaTroModelItems.Any(item => item is INode))
          return true;
      }

      return false;
    }

    public void Execute(IDataContext context, [NotNull] DelegateExecute nextExecute)
    {
      var descriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor);
      if (descriptor == null)
        return;

      var selectedGraph = descriptor.GetAllLeafElementsUnderSelection();

      descriptor.ShowOnlyThisAndDependent(selectedGraph);
    }
  }
}
