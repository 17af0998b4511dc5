// Stand-in for the IDE integration's result of an evaluation in a frame: whether it threw.
namespace JetBrains.VsIntegration.IDE.Debugger
{
  public interface IDebugEvaluatorResult
  {
    bool IsException { get; }
  }
}
