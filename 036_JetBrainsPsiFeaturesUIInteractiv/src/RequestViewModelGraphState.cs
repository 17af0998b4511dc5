using JetBrains.DataFlow;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Model;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder
{
  public partial class RequestViewModelForIncrementalRunnerHolder
  {
    /// <summary>A new graph of projects brings the request's projects in line with it.</summary>
    private void HandleNewGraphState(PropertyChangedEventArgs<ProjectsGraphState> args)
    {
      SyncProjectCollections(myLifetime, myRequestViewModel, mySolutioBuilder.RunningRequest.Value, args.New);
    }
  }
}
