/*
 * Adapts a whole-solution build request for the view; like the project variant, it adds nothing to
 * RequestAdaptedViewModelBase beyond narrowing the request type to
 * ISolutionBuilderRequestViewModel.
 */
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel.Features.SolutionBuilders.ViewModel;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.View
{
  public class SolutionRequestAdaptedViewModel : RequestAdaptedViewModelBase
  {
    public SolutionRequestAdaptedViewModel(Lifetime lifetime, ISolutionBuilderRequestViewModel sourceRequest,
      ErrorsWindowShowRequester errorsWindowShowRequester, IThreading threading)
      : base(lifetime, sourceRequest, errorsWindowShowRequester, threading)
    {
    }
  }
}
