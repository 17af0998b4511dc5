/*
 * Base view model that mirrors a build request's text into a NodeStateContentViewModel and turns a
 * click into a request to show the errors window.
 */
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Controls.TreeListView;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel.Features.SolutionBuilders.ViewModel;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.ViewModel;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.View
{
  public abstract class RequestAdaptedViewModelBase : ObservableAutomation, IClickCommandExecutor
  {
    private readonly ErrorsWindowShowRequester myErrorsWindowShowRequester;

    public IBuildRequestViewModelBase SourceRequest { get; }
    public IThreading Threading { get; }
    public NodeStateContentViewModel TextViewModel { get; }

    protected RequestAdaptedViewModelBase(Lifetime lifetime, IBuildRequestViewModelBase sourceRequest,
      ErrorsWindowShowRequester errorsWindowShowRequester, IThreading threading)
    {
      myErrorsWindowShowRequester = errorsWindowShowRequester;

      TextViewModel = new NodeStateContentViewModel(lifetime);
      SourceRequest = sourceRequest;
      Threading = threading;
      // The current text is copied first, and the next line carries later changes across for the
      // lifetime.
      TextViewModel.Text.Value = SourceRequest.Text.Value;
      SourceRequest.Text.FlowChangesInto(lifetime, TextViewModel.Text);
    }

    public void ExecuteClickCommand()
    {
      // Fires NeedShow on the requester passed in; showing the window is left to whoever listens
      // to it.
      myErrorsWindowShowRequester.NeedShow.Fire();
    }
  }
}
