/*
 * Checkable toggle for DragNDropAllowed on a type dependencies diagram. Update always makes it
 * visible; without a descriptor it is unchecked and disabled. It is also disabled when the
 * grouping is not ProjectStructure, and otherwise the check mark mirrors the flag. Execute inverts
 * the flag.
 */
using JetBrains.Application.DataContext;
using JetBrains.Diagramming.DefaultImpl;
using JetBrains.MelbeTra.Feature.Services.Resources;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.Actions
{
  [ActionAttribute("AllowDragNDropRefactoring",
    "Allow 'Move to Folder' on drag-n-drop",
    Icon = typeof(FeaturesEnvironmentThemedIcons.MoveLiveTemplate),
    Id = 1632)]
  public class AllowDragNDropRefactoringAction : ICheckableAction
  {
    public bool Update(IDataContext context, CheckedActionPresentation presentation)
    {
      presentation.Visible = true;
      var diagramDescriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as TypeDependenciesDiagramDescriptor;
      if (diagramDescriptor == null)
      {
        presentation.Checked = false;
        return false;
      }
      // In this branch Checked is left unchanged, so it keeps whatever value the presentation
      // already had.
      if (diagramDescriptor.GroupingId != Core.ArchitectureDiagrams.Loading.ArchitectureGroupings.ProjectStructure)
        return false;

      presentation.Checked = diagramDescriptor.DragNDropAllowed;
      return true;
    }

    public void Execute(IDataContext context)
    {
      var diagramDescriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as TypeDependenciesDiagramDescriptor;
      if (diagramDescriptor == null)
        return;

      diagramDescriptor.DragNDropAllowed = !diagramDescriptor.DragNDropAllowed;
    }
  }
}
