// Stand-in for the platform's holder of a request's view model for the requests of one type of runner.
using System;

namespace JetBrains.ProjectModel.Features.SolutionBuilders.ViewModel
{
  public interface IRequestViewModelWithApplicableRunnerHolder : ISolutionBuilderRequestViewModelHolder
  {
    Type ApplicableRunnerType { get; }
  }
}
