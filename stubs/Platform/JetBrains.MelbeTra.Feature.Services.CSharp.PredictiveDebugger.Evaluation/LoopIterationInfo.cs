// Stand-in for the predictive debugger's iteration of a loop that is shown, kept on the loop statement.
using JetBrains.Util;

namespace JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger.Evaluation
{
  public class LoopIterationInfo
  {
    public static readonly Key<LoopIterationInfo> Key = new Key<LoopIterationInfo>("LoopIterationInfo");

    public int CurrentIteration { get; set; }
    public int VisibleIteration { get; set; }
  }
}
