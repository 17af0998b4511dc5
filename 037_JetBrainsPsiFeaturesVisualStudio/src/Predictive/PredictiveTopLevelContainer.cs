/*
 * The root of the container tree, created by the predictive debugger with no parent. It keeps that
 * debugger so DeclaredElement reflects the debugger's current function, read fresh on each access.
 */
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp.Tree;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Predictive
{
  internal class PredictiveTopLevelContainer : PredictiveDebuggerContainer, IPredictiveCodeEvaluationContainer
  {
    private readonly PredictiveDebugger myPredictiveDebugger;
    /// <summary>
    /// Null when the current function node is not an IDeclaration.
    /// </summary>
    public IDeclaredElement DeclaredElement => myPredictiveDebugger.CurrentDeclaredElement;

    internal PredictiveTopLevelContainer(
      ISignal<VsDebugVisualizerComponent.CalculateAdornmentsMode> updateAdornmentsSignal, PredictiveAdornmentFactory factory,
      CurrentCodeContainer currentCodeContainer,
      PredictiveDebugger predictiveDebugger
    ) : base(updateAdornmentsSignal, factory, currentCodeContainer, null)
    {
      myPredictiveDebugger = predictiveDebugger;
    }
  }
}
