// Stand-in for the incremental builder's tracker of copy tasks' messages that could not be resolved.
using JetBrains.DataFlow;

namespace JetBrains.MelbeTra.Features.SolBuilderDuo.Services
{
  public interface ICopyLocalInvalidationTracker
  {
    ISimpleSignal InvalidCopyLocalDataReceived { get; }
  }
}
