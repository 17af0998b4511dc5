// Stand-in for the predictive debugger's record of where a prediction stopped at a call that may change state: the
// frame of the walk and the state then.
using JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger.Accumulator;

namespace JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger
{
  public class ImpureWarnInfo
  {
    public ImpureWarnInfo(PredictiveStackFrames.Frame frame, DebuggerState2.Snapshot snapshot)
    {
      Frame = frame;
      Snapshot = snapshot;
    }

    public PredictiveStackFrames.Frame Frame { get; }
    public DebuggerState2.Snapshot Snapshot { get; }
  }
}
