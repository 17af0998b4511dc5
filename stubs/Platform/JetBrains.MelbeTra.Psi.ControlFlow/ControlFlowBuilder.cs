// Stand-in for the product's builder of control flow graphs (an analysis of the code model, not rebuilt): the stand-ins'
// code model holds no bodies, so a function has no graph.
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.MelbeTra.Psi.ControlFlow
{
  public static class ControlFlowBuilder
  {
    /// <summary>The graph of the function's body; null where there is none.</summary>
    public static IControlFlowGraph GetGraph(ITreeNode function) => null;
  }
}
