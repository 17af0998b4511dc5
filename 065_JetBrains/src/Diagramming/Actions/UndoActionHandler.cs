using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.Icons.CommonThemedIcons;
using JetBrains.Diagramming.DefaultImpl;
using JetBrains.MelbeTra.Feature.Services.resources;

namespace JetBrains.Diagramming.Actions
{
  /// <summary>
  /// Undoes the last graph edit; enabled only while a diagram is in context and its undo helper
  /// reports something to undo.
  /// </summary>
  [Action("UndoGraph", "Undo (Ctrl+Z)", Id= 2555, Icon = typeof(CommonThemedIcons.Undo))]
  [ZoneMarker(typeof(IUIInteractiveEnvZone))]
  public class UndoActionHandler : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var diagramDescriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor);
      return diagramDescriptor != null && diagramDescriptor.UndoHelper.CanUndo;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var diagramDescriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor);
      if (diagramDescriptor == null)
        return;
      // Undo is raised as an incoming event on the jalsaTro wrapper rather than called directly, so
      // whoever listens to that event performs the undo.
      diagramDescriptor.JalsaTroWrapper.UndoEvent.FireIncoming();
    }
  }
}
