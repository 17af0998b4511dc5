/*
 * Composes the actions of the dependency diagrams into menus and toolbars. Each group's
 * constructor body is empty, so its contents are given only by its constructor parameter types,
 * and Separator parameters split the entries. Changing a menu therefore means changing a parameter
 * list. Groups that implement IInsertFirst or IInsertLast add themselves to an existing menu
 * instead of standing alone. The undo and redo handlers are shared by three toolbars.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Diagramming;
using JetBrains.Diagramming.Actions;
using JetBrains.MelbeTra.Feature.Services;
using JetBrains.MelbeTra.Feature.Services.Menu;
using JetBrains.MelbeTra.Feature.Services.resources;
using JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.Resources.Shell;

namespace JetBrains.MelbeTra.Features.Diagramming
{
  /// <summary>
  /// Lists the same ten actions in the same order as ArchitectureGraphToolbar but under its own Id,
  /// so a change to one is not carried over to the other.
  /// </summary>
  [ActionGroup("GraphToolbar", ActionGroupInsertStyles.Embedded, Id = 3075)]
  [ZoneMarker(typeof(IUIInteractiveEnvZone))]
  public class GraphToolbarActionGroup : IAction
  {
    public GraphToolbarActionGroup(UndoActionHandler undoActionHandler, RedoActionHandler redoActionHandler,
      Architecture.Actions.CouplingCalculationEnabledAction couplingCalculationEnabledAction,
      Architecture.Actions.HideTransitiveClosure hideTransitiveClosure,
      Architecture.Actions.SaveArchitectureGraphAction saveArchitectureGraphAction,
      Architecture.Actions.ShowAdvancedAction showAdvancedAction,
      Architecture.Actions.ShowPossiblePathsAction showPossiblePathsAction,
      Architecture.Actions.CollapseGraphAction collapseGraphAction,
      Architecture.Actions.ExpandGraphAction expandGraphAction,
      ExportToPictureAction exportToPictureAction)
    {
    }
  }

    /// <summary>
    /// Appends the project dependency graph, architecture graph and type dependencies actions to
    /// the end of ArchitectureMenu as a separated block.
    /// </summary>
    [ActionGroup(ActionGroupInsertStyles.Separated)]
    [ZoneMarker(typeof(IUIInteractiveEnvZone))]
    public class IntoArchitectureMenu : IAction, IInsertLast<ArchitectureMenu>
    {
      public IntoArchitectureMenu(
        Architecture.Actions.ShowProjectDependencyGraphAction showProjectDependencyGraphAction,
        Architecture.Actions.OpenArchitectureGraphAction openArchitectureGraphAction,
        Types.Actions.ShowTypeDependenciesGraphAction openTypeDependencies
        )
      {
      }
    }

    /// <summary>
    /// Appends the assembly and type dependencies actions to the end of
    /// EmbeddedArchitectureActionGroup. The type dependencies action is also listed in
    /// IntoArchitectureMenu and in the graph context menu.
    /// </summary>
    [ActionGroup(ActionGroupInsertStyles.Separated)]
    [ZoneMarker(typeof(IUIInteractiveEnvZone))]
    public class IntoEmbeddedArchitectureMenu : IAction, IInsertLast<EmbeddedArchitectureActionGroup>
    {
      public IntoEmbeddedArchitectureMenu(
        Assemblies.ShowAssemblyDependenciesGraphAction showAssemblyDependenciesGraphAction,
        Types.Actions.ShowTypeDependenciesGraphAction openTypeDependencies
        )
      {
      }
    }

  /// <summary>
  /// Holds the selection commands under the text Selection. It reaches the graph context menu only
  /// because it is a parameter of the anchored context menu group below.
  /// </summary>
  [ActionGroup("GraphNodesActions", ActionGroupInsertStyles.Embedded, Id = 3076, Text="Selection")]
  [ZoneMarker(typeof(IUIInteractiveEnvZone))]
  public class GraphNodesActionsActionGroup : IAction
  {
    public GraphNodesActionsActionGroup( 
      Architecture.Actions.ShowOnlySelectedItemsAction showOnlySelectedItemsAction,
      Architecture.Actions.AddDependentAction addDependentAction,
      Architecture.Actions.AddReferencedAction addReferencedAction,
      Architecture.Actions.ShowThisAndReferencedProjectsAction showThisAndReferencedProjectsAction,
      Architecture.Actions.ShowThisAndDependentProjectsAction showThisAndDependentProjectsAction,
      Architecture.Actions.ShowOnlyTargetAndSourceAction showOnlyTargetAndSourceAction
      )
    {
    }
  }

    /// <summary>
    /// Goes first in GraphContextMenuActionGroup, as a submenu.
    /// </summary>
    [ActionGroup("InsertInto.GraphContextMenu.Anchored.", ActionGroupInsertStyles.Submenu)]
    [ZoneMarker(typeof(IUIInteractiveEnvZone))]
    public class InsertIntoGraphContextMenuAnchoredActionGroup : IAction, IInsertFirst<GraphContextMenuActionGroup>
  {
      /// <summary>
      /// The two Separator parameters split the entries into three blocks. The first holds the
      /// selection commands and type dependencies, the second the path action, and the third safe
      /// delete and the code entity features.
      /// </summary>
      public InsertIntoGraphContextMenuAnchoredActionGroup(
      GraphNodesActionsActionGroup graphNodesActionsActionGroup,
      Types.Actions.ShowTypeDependenciesGraphAction showTypeDependenciesGraphAction,
      Separator sep,
      Architecture.Actions.ShowPathAction showPathAction,
      Separator sep1,
      Architecture.CodeMetrics.SafeDeleteReferenceFromGraphAction safeDeleteReferenceFromGraphAction,
      CodeEntityFeaturesActionGroup codeEntityFeaturesActionGroup)
    {
    }
  }

  /// <summary>
  /// Goes last in the same context menu. Its zone marker is ICodeEditingZone rather than the
  /// interactive UI zone, so it appears only where code editing is available.
  /// </summary>
  [ActionGroup("InsertInto.GraphContextMenu.Editing.Anchored.", ActionGroupInsertStyles.Submenu)]
  [ZoneMarker(typeof(ICodeEditingZone))]
  public class InsertIntoGraphContextMenuEditingAnchoredActionGroup : IAction, IInsertLast<GraphContextMenuActionGroup>
  {
    public InsertIntoGraphContextMenuEditingAnchoredActionGroup(
      Inspections.AnalyzeReferences.OptimizeReferencesAction optimizeReferencesAction
    )
    {
    }
  }

  /// <summary>
  /// Context menu for type dependency diagrams. Like the graph context menu, it ends with
  /// CodeEntityFeaturesActionGroup after a separator.
  /// </summary>
  [ActionGroup("TypeDependenciesGraphContextMenu", ActionGroupInsertStyles.Submenu)]
  [ZoneMarker(typeof(IUIInteractiveEnvZone))]
  public class TypeDependenciesGraphContextMenuActionGroup : IAction
  {
    public TypeDependenciesGraphContextMenuActionGroup(
      Types.Actions.ShowOnlyThisTypeElementAction showOnlyTheseAction,
      Types.Actions.AddAllReferencedTypesAction addAllReferencedTypesAction,
      Separator sep,
      CodeEntityFeaturesActionGroup codeEntityFeatures)
    {
    }
  }

  /// <summary>
  /// Shares the undo, redo and export actions with the architecture toolbars, and adds refresh,
  /// drag-and-drop refactoring, filtering and grouping.
  /// </summary>
  [ActionGroup("TypesDependenciesGraphToolbar", ActionGroupInsertStyles.Embedded, Id = 4076, Text="TypesDependenciesGraphToolbar")]
  [ZoneMarker(typeof(IUIInteractiveEnvZone))]
  public class TypesDependenciesGraphToolbar : IAction
  {
    public TypesDependenciesGraphToolbar(
      Types.Actions.RefreshAction refresh,
      Types.Actions.AllowDragNDropRefactoringAction dragNDrop,
      UndoActionHandler undo,
      RedoActionHandler redo,
      ExportToPictureAction exportToPictureAction,
      Types.Actions.TypeDependenciesFilterActionGroup filter,
      Types.Actions.TypeDependenciesGroupingActionGroup grouping)
    {
    }
  }

  /// <summary>
  /// Has the same action list as GraphToolbarActionGroup under a different Id and Text.
  /// </summary>
  [ActionGroup("ArchitectureGraphToolbar", ActionGroupInsertStyles.Embedded, Id = 4077, Text="ArchitectureGraphToolbar")]
  [ZoneMarker(typeof(IUIInteractiveEnvZone))]
  public class ArchitectureGraphToolbar : IAction
  {
    public ArchitectureGraphToolbar(
      UndoActionHandler undo,
      RedoActionHandler redo,
      Architecture.Actions.CouplingCalculationEnabledAction coupling,
      Architecture.Actions.HideTransitiveClosure hideTransitiveClosure,
      Architecture.Actions.SaveArchitectureGraphAction save,
      Architecture.Actions.ShowAdvancedAction advanced,
      Architecture.Actions.ShowPossiblePathsAction possiblePathsAction,
      Architecture.Actions.CollapseGraphAction collapse,
      Architecture.Actions.ExpandGraphAction expandGraph,
      ExportToPictureAction exportToPicture)
    {
    }
  }

  /// <summary>
  /// Has no constructor and no interactive UI zone marker, so this group declares no actions of its
  /// own.
  /// </summary>
  [ActionGroup("ArchitectureToolbar", ActionGroupInsertStyles.Embedded, Id = 4078, Text="ArchitectureToolbar")]
  public class ArchitectureToolbar : IAction
  {
  }
}
