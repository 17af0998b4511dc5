// Stand-in for the incremental builder's view model of its runner.
namespace JetBrains.MelbeTra.Features.SolBuilderDuo.Services
{
  public interface IIncrementalRunnerViewModel
  {
  }
}
