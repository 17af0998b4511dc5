// Stand-in for the platform's description of an expression of the code that the debugger evaluates (made from the code
// model's expressions, which are not in the repository); the debugger's values only carry it.
namespace JetBrains.MelbeTra.Feature.Services.Debugger
{
  public class EvaluationExpressionInfo
  {
  }
}
