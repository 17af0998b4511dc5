/*
 * Wraps an IndicatorState property and exposes tests for the error, warning and interrupted flags,
 * plus the main state with the other bits masked off.
 */
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.Indicator;
using JetBrains.UI.RichText;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.Indicator
{
  public class IndicatorBase
  {
    public readonly IProperty<IndicatorState> State;

    public IndicatorBase(Lifetime lifetime)
    {
      State = new Property<IndicatorState>(lifetime, "State");
    }

    protected bool HasErrors => (State.Value & IndicatorState.HasErrors) != 0;
    protected bool HasWarnings => (State.Value & IndicatorState.HasWarnings) != 0;
    protected bool Interrupted => (State.Value & IndicatorState.Interrupted) != 0;

    /// <summary>
    /// Only the bits inside Mask remain, so the result can be compared with the plain states.
    /// </summary>
    protected IndicatorState MainState => State.Value & IndicatorState.Mask;
  }
}
