// Stand-in for the predictive debugger's container that keeps nothing of what a prediction finds.
using JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger.Accumulator;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp.Tree;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger.Evaluation
{
  /// <summary>
  /// Discards every value, warning and highlight, and returns itself from each batch, loop,
  /// PredictInto or iteration request, so nothing nested is kept; Count stays 0.
  /// </summary>
  public sealed class EmptyContainer : IPredictiveEvaluationContainer, IPredictiveIterationsContainer
  {
    public static readonly EmptyContainer Instance = new EmptyContainer();

    public void Add(ITreeNode treeNode, IPredictiveEvaluation evaluation) { }
    public void Add(ITreeNode treeNode, SavedEdge edge, DebuggerState2.Snapshot snapshot) { }
    public void AddWarn(ITreeNode node, string message) { }
    public void SetStopWarn(ITreeNode node, string message) { }
    public void AddHalt(ITreeNode node, string message = null) { }
    public void ImpureWarn(ITreeNode treeNode, Key key, ImpureWarnInfo info, PredictiveStackFrames frames, DebuggerState2 state) { }
    public void AddConditionHighlight(ITreeNode node, bool condition) { }
    public void AddWarnHighlight(TreeRange range) { }
    public void AddHaltHighlight(TreeRange range) { }
    public void AddDeadCodeHighlight(TreeRange node) { }
    public IPredictiveEvaluationContainer AddBatch() => this;
    public IPredictiveIterationsContainer AddLoop(ILoopStatement loopStatement) => this;
    public IPredictiveEvaluationContainer PredictInto(ITreeNode node, IDeclaredElement element) => this;
    public int Count => 0;
    public IPredictiveEvaluationContainer AddIteration() => this;
    public IPredictiveEvaluationContainer Last() => this;
  }
}
