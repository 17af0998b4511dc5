/*
 * A checkable toggle that lets the user allow or forbid drag-and-drop moves on a type-dependency
 * diagram. Update always keeps the item visible and shows the descriptor's DragNDropAllowed flag
 * as its check state. It enables the item only for diagrams grouped by project structure, and
 * Execute flips that flag.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Diagramming.DefaultImpl;
using JetBrains.MelbeTra.Feature.Services.Resources;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Loading;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.Actions
{
  [ZoneMarker(typeof(IUIInteractiveEnvZone))]
  [Action("AllowDragNDropRefactoring", "Allow 'Move to Folder' on drag-n-drop", Id = 1632, Icon = typeof(FeaturesEnvironmentThemedIcons.MoveLiveTemplate))]
  public class AllowDragNDropRefactoringAction : ICheckableAction
  {
    public bool Update(IDataContext context, CheckedActionPresentation presentation)
    {
      presentation.Visible = true;
      var descriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as TypeDependenciesDiagramDescriptor;
      if (descriptor == null)
      {
        presentation.Checked = false;
        return false;
      }

      // For any other grouping the command is disabled, and Checked is left as it was rather than
      // reset.
      if (descriptor.GroupingId != ArchitectureGroupings.ProjectStructure)
        return false;

      presentation.Checked = descriptor.DragNDropAllowed;
      return true;
    }


    public void Execute(IDataContext context)
    {
      var descriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as TypeDependenciesDiagramDescriptor;
      if (descriptor == null)
        return;
      descriptor.DragNDropAllowed = !descriptor.DragNDropAllowed;
    }
  }
}
