// Stand-in for the platform's view model of the solution's build request.
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.ProjectModel.Features.SolutionBuilders.ViewModel
{
  public class SolutionBuilderRequestViewModel : BuildRequestViewModelBase, ISolutionBuilderRequestViewModel
  {
    public SolutionBuilderRequestViewModel(Lifetime lifetime) : base(lifetime)
    {
      Progress = new Property<double>(lifetime, "SolutionBuilderRequestViewModel.Progress");
      HasErrors = new Property<bool>(lifetime, "SolutionBuilderRequestViewModel.HasErrors");
      State = new Property<BuildRunState>(lifetime, "SolutionBuilderRequestViewModel.State");
      Target = new Property<IBuildSessionTarget>(lifetime, "SolutionBuilderRequestViewModel.Target");
      SilentMode = new Property<SolutionBuilderRequestSilentMode>(lifetime, "SolutionBuilderRequestViewModel.SilentMode");
      Projects = new ListEvents<IProjectBuildRequestViewModel>(lifetime, "SolutionBuilderRequestViewModel.Projects");
    }

    public IProperty<double> Progress { get; }

    public IProperty<bool> HasErrors { get; }

    public IProperty<BuildRunState> State { get; }

    public IProperty<IBuildSessionTarget> Target { get; }

    public IProperty<SolutionBuilderRequestSilentMode> SilentMode { get; }

    public ListEvents<IProjectBuildRequestViewModel> Projects { get; }
  }
}
