// Stand-in for the incremental builder's modes of reading the solution's changes: whether reading resets them.
namespace JetBrains.MelbeTra.Features.SolBuilderDuo.Services.ChangingTracking.Inputs
{
  public enum SolutionDirtyStateResetMode
  {
    DontReset
  }
}
