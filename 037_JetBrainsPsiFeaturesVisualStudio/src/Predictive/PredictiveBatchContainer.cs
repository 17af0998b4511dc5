/*
 * A nested container created by AddBatch that adds nothing to its base class, so its adornments
 * and highlightings are stored, reported and cleared as part of its parent.
 */
using JetBrains.Annotations;
using JetBrains.DataFlow;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Predictive
{
  internal class PredictiveBatchContainer : PredictiveDebuggerContainer
  {
    public PredictiveBatchContainer(ISignal<VsDebugVisualizerComponent.CalculateAdornmentsMode> updateAdornmentsSignal,
      PredictiveAdornmentFactory factory, CurrentCodeContainer currentCodeContainer, [CanBeNull] PredictiveDebuggerContainer parent)
      : base(updateAdornmentsSignal, factory, currentCodeContainer, parent)
    {
    }
  }
}
