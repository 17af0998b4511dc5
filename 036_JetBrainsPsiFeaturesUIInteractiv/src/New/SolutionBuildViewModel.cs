using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Platform.BuildEvents;
using JetBrains.ProjectModel;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New.ViewModel;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New
{
  /// <summary>
  /// The build of the solution as both build windows show it: the node of each project, the events of the running
  /// request, the stacked progress bar, and the signal that the projects' states were refreshed.
  /// </summary>
  public class SolutionBuildViewModel
  {
    public SolutionBuildViewModel(Lifetime lifetime, DictionaryEvents<IProject, ProjectBuildNodeValue> viewableStates,
      IProperty<decimal> progress, IProperty<SmartProgress> smartProgress, ISimpleSignal onRefresh,
      BuilderFolderIconsManager builderFolderIconsManager, IShellLocks locks)
    {
      ViewableStates = viewableStates;
      OnRefresh = onRefresh;
      SolutionEvents = new ListEvents<BuildEventReference>(lifetime, "SolutionBuildViewModel::SolutionEvents");
      SolutionEventsRemoved = new SimpleSignal(lifetime, "SolutionBuildViewModel::SolutionEventsRemoved");
      SmartProgressViewModel = new SmartProgressViewModel(smartProgress, progress);
    }

    /// <summary>The node of each project that has a state.</summary>
    public DictionaryEvents<IProject, ProjectBuildNodeValue> ViewableStates { get; }

    /// <summary>The events that the running request logged; emptied for each new request.</summary>
    public ListEvents<BuildEventReference> SolutionEvents { get; }

    /// <summary>Fires when the events are emptied.</summary>
    public ISimpleSignal SolutionEventsRemoved { get; }

    public ISimpleSignal OnRefresh { get; }

    public SmartProgressViewModel SmartProgressViewModel { get; }
  }
}
