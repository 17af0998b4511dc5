/*
 * Draws a 16×16 image at the adorned element's top-right corner.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using JetBrains.Annotations;

namespace JetBrains.PsiFeatures.UIInteractive.Core.Controls
{
  public class ImageAdorner: Adorner
  {
    private readonly ImageSource myImageSource;

    public ImageAdorner(
      [NotNull] UIElement adornedElement,
      ImageSource imageSource)
      : base(adornedElement)
    {
      myImageSource = imageSource;
    }

    protected override void OnRender(DrawingContext drawingContext)
    {
      var size = AdornedElement.RenderSize;
      // For an element 100 wide, the image covers x 88–104 and y −4–12. It overhangs the right and
      // top edges by 4.
      drawingContext.DrawImage(myImageSource, new Rect(new Point(size.Width - 12, -4), new Size(16, 16)));
    }
  }
}
