/*
 * Context-menu action that narrows a diagram to the selected leaf elements plus what they
 * reference. Update enables it only when the data context has a diagram descriptor and the
 * selected model items include at least one INode. Execute hands the leaf elements under the
 * selection to ShowOnlyThisAndReferenced.
 */
using System.Linq;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions;
using JetBrains.Diagramming.DefaultImpl;
using zaldaNia.Canvas.Model;
using zaldaNia.jalsaTro.UI.Model;

namespace JetBrains.Diagramming.Actions
{
  [Action("ShowOnlyThisAndReferenced", "Show Only This And Referenced Items", Id=7606)]
  public class ShowOnlyThisAndReferencedAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var diagramDescriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor);
      if (diagramDescriptor == null)
        return false;
      var items = context.GetData(DiagramDescriptorBase.JalsaTroModelItems);
      if (items != null)
      {
        if (items.Any(item => item is INode))
          return true;
      }
      return false;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var diagramDescriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor);
      if (diagramDescriptor == null)
        return;
      // The nodes come from the descriptor's selection, not from the model items checked in
      // Update.
      var nodes = diagramDescriptor.GetAllLeafElementsUnderSelection();
      diagramDescriptor.ShowOnlyThisAndReferenced(nodes);
    }
  }
}
