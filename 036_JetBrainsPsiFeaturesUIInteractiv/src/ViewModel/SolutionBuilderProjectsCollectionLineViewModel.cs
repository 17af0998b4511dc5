using JetBrains.Application.Threading;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel.Features.SolutionBuilders.ViewModel;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.ViewModel
{
  /// <summary>
  /// The dashboard's line of the solution's request, its progress and its projects' requests.
  /// </summary>
  public class SolutionBuilderProjectsCollectionLineViewModel : AAutomation
  {
    public SolutionBuilderProjectsCollectionLineViewModel(Lifetime lifetime, IProperty<ISolutionBuilderRequestViewModel> request,
      ErrorsWindowShowRequester errorsWindowShowRequester, IThreading threading)
    {
      Lifetime = lifetime;
      Request = request;
      ErrorsWindowShowRequester = errorsWindowShowRequester;
      Threading = threading;
    }

    public Lifetime Lifetime { get; }

    /// <summary>The request shown; null between builds.</summary>
    public IProperty<ISolutionBuilderRequestViewModel> Request { get; }

    public ErrorsWindowShowRequester ErrorsWindowShowRequester { get; }

    public IThreading Threading { get; }
  }
}
