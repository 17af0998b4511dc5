/*
 * Animates by drawing one image per phase: the base animator gets the image count as its number of
 * phases, and Paint looks up the themed icon for the current phase and draws it into the bounds.
 */
using System.Drawing;
using JetBrains.Application.Icons;
using JetBrains.Lifetimes;
using JetBrains.UI.Icons;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.Indicator
{
  internal class ImageAnimator : AbstractAnimator
  {
    private readonly IconId[] myImages;

    private readonly IThemedIconManager myThemedIconManager;

    public ImageAnimator(Lifetime lifetime, ProgressStatusControl owner, IconId[] images, int interval,
      IThemedIconManager themedIconManager) : base(lifetime, owner, images.Length, interval)
    {
      myImages = images;
      myThemedIconManager = themedIconManager;
    }

    protected override void Paint(Graphics g, Rectangle bounds, int phase)
    {
      // phase indexes myImages directly, so it must lie between zero and the image count minus
      // one.
      g.DrawImage(myThemedIconManager.Icons[myImages[phase]].CurrentGdipBitmapNotSure(), bounds);
    }
  }
}
