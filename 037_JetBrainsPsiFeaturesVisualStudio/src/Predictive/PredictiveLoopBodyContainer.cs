/*
 * A container for a loop body's results that declares no members of its own. It stores and reports
 * everything through the base container and also implements IPredictiveCodeEvaluationContainer.
 */
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Predictive
{
  internal class PredictiveLoopBodyContainer : PredictiveDebuggerContainer, IPredictiveCodeEvaluationContainer
  {
    internal PredictiveLoopBodyContainer(
      ISignal<VsDebugVisualizerComponent.CalculateAdornmentsMode> updateAdornmentsSignal, PredictiveAdornmentFactory factory,
      CurrentCodeContainer currentCodeContainer, PredictiveDebuggerContainer parent)
      : base(updateAdornmentsSignal, factory, currentCodeContainer, parent)
    {
    }
  }
}
