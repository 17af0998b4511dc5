/*
 * Action that hides everything in a diagram except the leaf elements under the current selection.
 * Update uses the same gate as the show-this-and-referenced action: a diagram descriptor must be
 * present and the selected model items must hold at least one INode, so a null or node-free
 * selection disables it.
 */
using System;
using System.Linq;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions;
using JetBrains.Diagramming.DefaultImpl;
using zaldaNia.Canvas.Model;
using zaldaNia.jalsaTro.UI.Model;

namespace JetBrains.Diagramming.Actions
{
  [Action("ShowOnlyThisNode", "Show Only Selected Items", Id = 6736)]
  public class ShowOnlyThisNodeAction : IExecutableAction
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
      // A missing descriptor makes Execute a silent no-op.
      if (diagramDescriptor == null)
        return;
      var elements = diagramDescriptor.GetAllLeafElementsUnderSelection();
      diagramDescriptor.ShowOnlyThese(elements);
    }
  }
}
