// Stand-in for the platform's holder of the view model of the solution's build request.
using JetBrains.DataFlow;

namespace JetBrains.ProjectModel.Features.SolutionBuilders.ViewModel
{
  public interface ISolutionBuilderRequestViewModelHolder
  {
    IProperty<ISolutionBuilderRequestViewModel> Request { get; }
  }
}
