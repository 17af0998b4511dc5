// Stand-in for the predictive debugger's walker of a function's control flow from the statement where the debugger
// stands: here no engine predicts, so a walk finds nothing.
using System.Threading.Tasks;
using JetBrains.MelbeTra.Psi.ControlFlow;
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger
{
  public class ControlFlowWalker
  {
    public ControlFlowWalker(IControlFlowElement begin)
    {
      BeginControlFlowElement = begin;
    }

    public IControlFlowElement BeginControlFlowElement { get; private set; }

    /// <summary>Whether a walk stopped and can go on.</summary>
    public bool HasContinuation { get; private set; }

    public void SkipTo(ITreeNode node, ITreeNode function)
    {
      var element = BeginControlFlowElement?.FindByNode(node);
      if (element != null)
        BeginControlFlowElement = element;
    }

    public void ContinueAt(IControlFlowElement element)
    {
      BeginControlFlowElement = element;
      HasContinuation = true;
    }

    public Task PredictAsync()
    {
      HasContinuation = false;
      return Task.CompletedTask;
    }

    public Task ContinueAsync()
    {
      HasContinuation = false;
      return Task.CompletedTask;
    }
  }
}
