/*
 * Animates the round progress indicator: each frame converts the owner's ProgressFraction into a
 * chunk index and hands drawing back to the owner.
 */
using System.Drawing;
using JetBrains.Lifetimes;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.Indicator
{
  internal class RoundProgressAnimator : AbstractAnimator
  {
    public RoundProgressAnimator(Lifetime lifetime, ProgressStatusControl owner)
      : base(lifetime, owner, 8, 125)
    {
    }

    protected override void Paint(Graphics g, Rectangle bounds, int phase)
    {
      var chunkCount = myOwner.CalcProgressChunkCount(g, bounds);
      // Truncation: with 8 chunks, a fraction of 0.49 gives 3 and 1.0 gives 8.
      var nProgress = (int) (myOwner.ProgressFraction * chunkCount);
      myOwner.DrawRoundProgress(g, bounds, nProgress, phase);
    }
  }
}
