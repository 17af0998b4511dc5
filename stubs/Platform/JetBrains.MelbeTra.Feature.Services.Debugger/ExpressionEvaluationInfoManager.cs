// Stand-in for the product's finder of the expressions of a range of code that the debugger may evaluate without side
// effects: it reads the code model, an engine not rebuilt, whose stand-in trees hold no expressions, so it finds none.
using System.Collections.Generic;
using JetBrains.DocumentModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.Debugger
{
  [SolutionComponent]
  public class ExpressionEvaluationInfoManager : IExpressionEvaluationInfoManager
  {
    public IEnumerable<EvaluationExpressionInfo> FindTrivialExpressionsWithoutSideEffects(IPsiSourceFile sourceFile, DocumentRange range) => null;
  }
}
