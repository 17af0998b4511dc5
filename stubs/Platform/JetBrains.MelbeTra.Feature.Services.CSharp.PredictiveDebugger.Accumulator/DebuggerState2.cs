// Stand-in for the predictive debugger's state of the values it has predicted, which it can take a snapshot of and go
// back to.
namespace JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger.Accumulator
{
  public class DebuggerState2
  {
    /// <summary>The state at one moment.</summary>
    public sealed class Snapshot
    {
    }

    public Snapshot TakeSnapshot() => new Snapshot();

    public void RestoreSnapshot(Snapshot snapshot)
    {
    }
  }
}
