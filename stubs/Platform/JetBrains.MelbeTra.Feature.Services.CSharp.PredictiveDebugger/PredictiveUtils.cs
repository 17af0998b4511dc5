// Stand-in for the predictive debugger's (an engine, not rebuilt) helpers of the code model.
using System.Threading.Tasks;
using JetBrains.Metadata.Reader.API;
using JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger.Accumulator;
using JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger.Evaluation;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger
{
  public static class PredictiveUtils
  {
    /// <summary>Whether the property's getter only reads a field (and which); here no code is read, so none is
    /// known to.</summary>
    public static bool IsPropertyWithBackingField(IProperty property, out IField field, IModuleReferenceResolveContext resolveContext)
    {
      field = null;
      return false;
    }

    /// <summary>Evaluates this in the frame into the state, for a method that has this; here nothing is kept.</summary>
    public static Task InitThis(ITreeNode method, DebuggerState2 state, IExpressionEvaluator evaluator) => Task.CompletedTask;
  }
}
