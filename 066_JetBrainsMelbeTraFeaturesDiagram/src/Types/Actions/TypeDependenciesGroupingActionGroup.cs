/*
 * Lets the user choose and cycle how a type-dependencies diagram is grouped. Update and Execute
 * both fetch the diagram descriptor from the data context and do nothing useful without one.
 * Update shows an icon for the current grouping. Execute advances the grouping through GetNext and
 * then redraws the diagram.
 */
using JetBrains.Application.DataContext;
using JetBrains.Diagramming.DefaultImpl;
using JetBrains.Diagramming.DiagramsAPI.GraphGrouping;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Loading;
using JetBrains.MelbeTra.Features.Diagramming.Resources;
using static JetBrains.Application.UI.Icons.Special.ThemedIcons.SpecialThemedIcons;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.Actions
{
  [ActionGroup(ActionGroupId, ActionGroupInsertStyles.Submenu, Icon = typeof(Placeholder), Text = GroupingText, Id = 1124)]
  public class TypeDependenciesGroupingActionGroup : ICheckableAction
  {
    private const string ActionGroupId = "TypeDependenciesGrouping";
    private const string GroupingText = "Grouping...";

    public TypeDependenciesGroupingActionGroup(TypeDependenciesNoGroupingAction noGrouping, TypeDependenciesProjectStructureGroupingAction projectStructureGrouping, TypeDependenciesNamespaceGroupingAction nsGroupingAction) { }

    /// <summary>
    /// The group is made visible before the descriptor check, so it stays visible but is reported
    /// as unavailable and unchecked when no type-dependencies diagram is in context.
    /// </summary>
    public bool Update(IDataContext context, CheckedActionPresentation presentation)
    {
      presentation.Visible = true;
      var groupingReceiver = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as TypeDependenciesDiagramDescriptor;
      if (groupingReceiver == null)
      {
        presentation.Checked = false;
        return false;
      }

      // Any grouping id other than the three known ones falls through to the placeholder icon.
      if (groupingReceiver.GroupingId == ArchitectureGroupings.None)
      {
        presentation.Image = FeaturesDiagrammingThemedIcons.GroupingNone.Id;
      }
      else if (groupingReceiver.GroupingId == ArchitectureGroupings.ProjectStructure)
      {
        presentation.Image = FeaturesDiagrammingThemedIcons.GroupingFolder.Id;
      }
      else if (groupingReceiver.GroupingId == ArchitectureGroupings.Namespaces)
      {
        presentation.Image = FeaturesDiagrammingThemedIcons.GroupingNamespace.Id;
      }
      else
      {
        presentation.Image = Placeholder.Id;
      }
      return true;
    }

    public void Execute(IDataContext context)
    {
      var groupingReceiver = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as TypeDependenciesDiagramDescriptor;

      if (groupingReceiver == null) return;

      // The new grouping must be set before FullRefresh so the refresh rebuilds the diagram with
      // it.
      var currentGrouping = groupingReceiver.GroupingId;
      groupingReceiver.GroupingId = GetNext(currentGrouping);
      groupingReceiver.FullRefresh();
    }

    /// <summary>
    /// The cycle is None, then ProjectStructure, then Namespaces, then back to None. For example,
    /// ProjectStructure yields Namespaces. An unknown id restarts the cycle at None.
    /// </summary>
    private GroupingId GetNext(GroupingId currentGrouping)
    {
      if (currentGrouping == ArchitectureGroupings.None)
        return ArchitectureGroupings.ProjectStructure;

      if (currentGrouping == ArchitectureGroupings.ProjectStructure)
        return ArchitectureGroupings.Namespaces;

      if (currentGrouping == ArchitectureGroupings.Namespaces)
        return ArchitectureGroupings.None;

      return ArchitectureGroupings.None;
    }
  }
}
