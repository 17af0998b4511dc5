// Stand-in for the predictive debugger's builder of a prediction over a function's control flow (an engine, not
// rebuilt): it gives the graph back with a walker that starts at the element where the debugger stands.
using System.Threading.Tasks;
using JetBrains.Diagnostics;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger.Accumulator;
using JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger.Evaluation;
using JetBrains.MelbeTra.Psi.CodeAnnotations;
using JetBrains.MelbeTra.Psi.ControlFlow;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger
{
  public class PredictiveBuilder
  {
    public PredictiveBuilder(Lifetime lifetime, ISolution solution, IExpressionEvaluator evaluator, IPredictiveEvaluationContainer container,
      DebuggerState2 state, PredictiveImpureValidator validator, CodeAnnotationsCache codeAnnotations, TaskScheduler scheduler, ILog log)
    {
    }

    public (IControlFlowGraph Graph, ControlFlowWalker Walker) Build(IControlFlowGraph graph, IControlFlowElement begin) =>
      (graph, new ControlFlowWalker(begin));
  }
}
