using JetBrains.Application.Threading;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.Lifetimes;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New.ViewModel
{
  /// <summary>
  /// The build results: the tree, filled from the solution's build (a node for each project that has a state, removed with
  /// it, and one for each event of no project that the running request logged, all of them removed for a new request), and
  /// the stacked progress bar.
  /// </summary>
  public class BuildResultsViewModel : AAutomation
  {
    public BuildResultsViewModel(BuildResultsTreeViewModel tree, SolutionBuildViewModel solutionBuildViewModel, IShellLocks locks)
    {
      Tree = tree;
      SmartProgress = solutionBuildViewModel.SmartProgressViewModel;
      var lifetime = tree.Descriptor.SolutionLifetime;
      var model = tree.Descriptor.BuilderTreeModel;

      foreach (var projectNode in solutionBuildViewModel.ViewableStates.Values)
        model.AddProjectViewModel(projectNode);
      solutionBuildViewModel.ViewableStates.AddRemove.Advise(lifetime, args =>
      {
        if (args.IsAdding)
          model.AddProjectViewModel(args.Value.Value);
        else
          model.RemoveProjectViewModel(args.Value.Value);
      });

      solutionBuildViewModel.SolutionEventsRemoved.Advise(lifetime, model.ClearSolutionEvents);
      solutionBuildViewModel.SolutionEvents.ForEachItem(lifetime, (_, buildEvent) =>
      {
        if (buildEvent.ProjectId < 0)
          model.AddSolutionEvent(buildEvent);
      });
    }

    public BuildResultsTreeViewModel Tree { get; }

    public SmartProgressViewModel SmartProgress { get; }
  }
}
