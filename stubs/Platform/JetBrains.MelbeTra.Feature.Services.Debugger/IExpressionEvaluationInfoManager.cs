// Stand-in for the product's finder of the expressions of a range of code that the debugger may evaluate without side
// effects (it reads the code model, an engine not rebuilt).
using System.Collections.Generic;
using JetBrains.DocumentModel;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Feature.Services.Debugger
{
  public interface IExpressionEvaluationInfoManager
  {
    /// <summary>The expressions of the range; null when the file's code has none to give.</summary>
    IEnumerable<EvaluationExpressionInfo> FindTrivialExpressionsWithoutSideEffects(IPsiSourceFile sourceFile, DocumentRange range);
  }
}
