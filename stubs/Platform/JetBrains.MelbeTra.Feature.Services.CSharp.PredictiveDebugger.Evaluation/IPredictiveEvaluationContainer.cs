// Stand-in for the predictive debugger's (an engine, not rebuilt) container that collects the values, warnings and
// highlights that a prediction finds.
using JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger.Accumulator;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp.Tree;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger.Evaluation
{
  /// <summary>
  /// Results attach to a tree node or TreeRange; AddBatch and PredictInto return further
  /// containers, AddLoop an iterations container.
  /// </summary>
  public interface IPredictiveEvaluationContainer
  {
    void Add(ITreeNode treeNode, IPredictiveEvaluation evaluation);
    void Add(ITreeNode treeNode, SavedEdge edge, DebuggerState2.Snapshot snapshot);
    void AddWarn(ITreeNode node, string message);
    void SetStopWarn(ITreeNode node, string message);
    void AddHalt(ITreeNode node, string message = null);
    void ImpureWarn(ITreeNode treeNode, Key key, ImpureWarnInfo info, PredictiveStackFrames frames, DebuggerState2 state);
    void AddConditionHighlight(ITreeNode node, bool condition);
    void AddWarnHighlight(TreeRange range);
    void AddHaltHighlight(TreeRange range);
    void AddDeadCodeHighlight(TreeRange node);
    IPredictiveEvaluationContainer AddBatch();
    IPredictiveIterationsContainer AddLoop(ILoopStatement loopStatement);
    IPredictiveEvaluationContainer PredictInto(ITreeNode node, IDeclaredElement element);
  }
}
