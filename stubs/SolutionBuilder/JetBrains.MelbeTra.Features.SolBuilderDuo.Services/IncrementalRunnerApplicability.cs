// Stand-in for the incremental builder's verdict on whether its runner can build the solution.
namespace JetBrains.MelbeTra.Features.SolBuilderDuo.Services
{
  public class IncrementalRunnerApplicability
  {
    public IncrementalRunnerApplicability(bool isApplicable)
    {
      IsApplicable = isApplicable;
    }

    public bool IsApplicable { get; }
  }
}
