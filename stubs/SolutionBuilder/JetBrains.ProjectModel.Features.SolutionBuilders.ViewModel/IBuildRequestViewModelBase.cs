// Stand-in for the platform's view model of a build request, of the solution or of a project: its text.
using JetBrains.DataFlow;

namespace JetBrains.ProjectModel.Features.SolutionBuilders.ViewModel
{
  public interface IBuildRequestViewModelBase
  {
    IProperty<string> Text { get; }
  }
}
