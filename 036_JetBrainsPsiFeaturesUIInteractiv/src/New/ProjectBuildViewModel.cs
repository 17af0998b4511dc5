using System.Collections.ObjectModel;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Model;
using JetBrains.Platform.BuildEvents;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Features.SolutionBuilders;
using JetBrains.UI.RichText;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New
{
  /// <summary>
  /// A project's build as the build results show it: the data of its presentation, recomputed from the project's build
  /// and change states, and the build events of the request that builds it, as they are logged.
  /// </summary>
  public class ProjectBuildViewModel
  {
    private readonly Lifetime myLifetime;
    private readonly ProjectStateViewModel myState;
    private readonly IShellLocks myLocks;
    private readonly ISimpleSignal myOnRefresh;
    private readonly bool myIsIdle;
    private readonly SequentialLifetimes myRequestLifetimes;
    private bool myHasErrors;
    private bool myHasWarnings;

    /// <param name="isIdle">No request runs: a build state left running by an earlier request is not shown.</param>
    public ProjectBuildViewModel(Lifetime lifetime, IProject project, ProjectStateViewModel state, IShellLocks locks,
      ISimpleSignal onRefresh, bool isIdle)
    {
      myLifetime = lifetime;
      myState = state;
      myLocks = locks;
      myOnRefresh = onRefresh;
      myIsIdle = isIdle;
      myRequestLifetimes = new SequentialLifetimes(lifetime);
      Project = project;
      ViewModelData = new Property<ProjectBuildViewModelData>(lifetime, "ProjectBuildViewModel::ViewModelData");
      state.BuildingState.Change.Advise(lifetime, _ => Update());
      state.ChangingState.Change.Advise(lifetime, _ => Update());
      Update();
    }

    public IProject Project { get; }

    public IProperty<ProjectBuildViewModelData> ViewModelData { get; }

    /// <summary>The events of the project's request, in the order logged; only added to.</summary>
    public ObservableCollection<BuildEvent> BuildEvents { get; } = new ObservableCollection<BuildEvent>();

    /// <summary>Follows the build events of the project in a new request.</summary>
    public void SetNewRequest(SolutionBuilderRequestProject requestProject)
    {
      var requestLifetime = myRequestLifetimes.Next();
      myHasErrors = false;
      myHasWarnings = false;
      requestProject.BuildEvents.ForEachItem(requestLifetime, (_, buildEvent) =>
        myLocks.ExecuteOrQueue(requestLifetime, "ProjectBuildViewModel::AddBuildEvent", () =>
        {
          BuildEvents.Add(buildEvent);
          myHasErrors |= buildEvent.Kind == BuildEventKind.Error;
          myHasWarnings |= buildEvent.Kind == BuildEventKind.Warning;
          Update();
        }));
    }

    private void Update()
    {
      if (myLifetime.IsTerminated)
        return;
      var buildingState = myState.BuildingState.Value;
      var changingState = myState.ChangingState.Value;
      var running = !myIsIdle && buildingState == ProjectBuildingState.Running;
      var iconForColor = running ? BuildIcon.Running : GetIcon(buildingState, changingState);
      var icon = !running ? iconForColor
        : myHasErrors ? BuildIcon.RunningWithErrors
        : myHasWarnings ? BuildIcon.RunningWithWarnings
        : BuildIcon.Running;
      var data = new ProjectBuildViewModelData(icon, TextStyle.Default, iconForColor, GetFilterState(buildingState, changingState),
        ViewModelData.Value?.Dirty ?? false);
      var old = ViewModelData.Value;
      if (old != null && old.Icon == data.Icon && old.IconForColor == data.IconForColor && old.FilterState == data.FilterState)
        return;
      ViewModelData.Value = data;
      myOnRefresh.Fire();
    }

    /// <summary>
    /// A finished build gives the icon of its result; otherwise the change state tells whether the project is to be
    /// rebuilt. A project that is never built, or that the configuration leaves out, is a disabled skip either way.
    /// </summary>
    private static BuildIcon GetIcon(ProjectBuildingState buildingState, ProjectChangingState changingState)
    {
      var disabled = changingState == ProjectChangingState.UnknownBuildSelectedDisabled ||
                     changingState == ProjectChangingState.Unchanged_ExcludedByConfigurationManager;
      if (buildingState.IsFinishedState())
      {
        switch (buildingState)
        {
          case ProjectBuildingState.Skipped:
            return disabled ? BuildIcon.SkippedDisabled : BuildIcon.Skipped;
          case ProjectBuildingState.Succeeded_BuildOK:
            return BuildIcon.Green;
          case ProjectBuildingState.Succeeded_BuildWithWarnings:
            return BuildIcon.Warnings;
          default:
            return BuildIcon.Failed;
        }
      }
      if (disabled)
        return BuildIcon.SkippedDisabled;
      switch (changingState)
      {
        case ProjectChangingState.Unchanged_Excluded:
          return BuildIcon.White;
        case ProjectChangingState.PossiblyChanged_ByReferencingWithChanges:
          return BuildIcon.Gray;
        case ProjectChangingState.Unchanged_ByReferencingWithoutPublicChanges:
          return BuildIcon.GrayToSkip;
        case ProjectChangingState.Changed_ByReferencingWithChanges:
          return BuildIcon.GrayToBuild;
        default:
          return BuildIcon.Black;
      }
    }

    /// <summary>
    /// The filter group of the build results: a project built with warnings, one built cleanly, one skipped, one left out
    /// of the build; any other project is always shown.
    /// </summary>
    private static ProjectNodeFilterState GetFilterState(ProjectBuildingState buildingState, ProjectChangingState changingState)
    {
      if (changingState == ProjectChangingState.UnknownBuildSelectedDisabled ||
          changingState == ProjectChangingState.Unchanged_ExcludedByConfigurationManager ||
          changingState == ProjectChangingState.Unchanged_Excluded)
        return ProjectNodeFilterState.Excluded;
      switch (buildingState)
      {
        case ProjectBuildingState.Succeeded_BuildWithWarnings:
          return ProjectNodeFilterState.WithWarnings;
        case ProjectBuildingState.Succeeded_BuildOK:
          return ProjectNodeFilterState.Succeded;
        case ProjectBuildingState.Skipped:
          return ProjectNodeFilterState.Skipped;
        default:
          return ProjectNodeFilterState.None;
      }
    }
  }
}
