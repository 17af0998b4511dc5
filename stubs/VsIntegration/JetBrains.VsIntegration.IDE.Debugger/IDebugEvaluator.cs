// Stand-in for the IDE integration's evaluator of statements in a frame of Visual Studio's debugger that may change the
// debuggee (the concord engine's evaluation), where the Visual Studio version has one.
using System.Threading.Tasks;
using JetBrains.Lifetimes;
using Microsoft.VisualStudio.Debugger.Interop;

namespace JetBrains.VsIntegration.IDE.Debugger
{
  public interface IDebugEvaluator
  {
    Task<IDebugEvaluatorResult> EvaluateExpression(Lifetime lifetime, IDebugStackFrame2 frame, string text);
  }
}
