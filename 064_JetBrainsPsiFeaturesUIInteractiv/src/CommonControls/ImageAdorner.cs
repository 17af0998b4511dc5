/*
 * Draws a fixed image as a badge over the top-right corner of the adorned element.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using JetBrains.Annotations;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.CommonControls
{
  internal class ImageAdorner : Adorner
  {
    private readonly ImageSource myImageSource;

    public ImageAdorner([NotNull]UIElement adornedElement, ImageSource imageSource) : base(adornedElement)
    {
      this.myImageSource = imageSource;
    }

    protected override void OnRender(DrawingContext drawingContext)
    {
      var renderSize = AdornedElement.RenderSize;
      // The 16x16 box starts 12 units left of the right edge and 4 above the top, so on an element
      // 100 wide it spans x 88 to 104 and y -4 to 12, overhanging both edges.
      drawingContext.DrawImage(myImageSource, new Rect(new Point(renderSize.Width - 12, -4), new Size(16, 16)));
    }
  }
}
