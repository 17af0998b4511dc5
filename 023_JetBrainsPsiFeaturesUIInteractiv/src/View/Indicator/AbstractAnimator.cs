using System.Drawing;
using JetBrains.Application.UI.Controls;
using JetBrains.Lifetimes;
using JetBrains.UI.Options.Helpers.Controls;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.Indicator
{
  /// <summary>
  /// Animation of the progress control: while it runs, its phase moves on every interval, round the number of phases,
  /// and the control is painted again.
  /// </summary>
  internal abstract class AbstractAnimator
  {
    protected readonly ProgressStatusControl myOwner;
    private readonly int myPhaseCount;
    private int myPhase;

    protected AbstractAnimator(Lifetime lifetime, ProgressStatusControl owner, int phaseCount, int interval)
    {
      myOwner = owner;
      myPhaseCount = phaseCount;
      new Timer(lifetime, System.TimeSpan.FromMilliseconds(interval), true, () =>
      {
        if (!Running)
          return;
        myPhase = (myPhase + 1) % myPhaseCount;
        ((IWindowlessControl) myOwner).GottenDirty.Fire();
      });
    }

    public bool Running { get; set; }

    public void Paint(Graphics g, Rectangle bounds) => Paint(g, bounds, myPhase);

    protected abstract void Paint(Graphics g, Rectangle bounds, int phase);
  }
}
