/*
 * Adapts a project build request for the view; text syncing and the click command come from
 * RequestAdaptedViewModelBase, and the constructor only narrows the request type.
 */
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel.Features.SolutionBuilders.ViewModel;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.View
{
  public class ProjectRequestAdaptedViewModel : RequestAdaptedViewModelBase
  {
    public ProjectRequestAdaptedViewModel(Lifetime lifetime, IProjectBuildRequestViewModel sourceRequest,
      ErrorsWindowShowRequester errorsWindowShowRequester, IThreading threading)
      : base(lifetime, sourceRequest, errorsWindowShowRequester, threading)
    {
    }
  }
}
