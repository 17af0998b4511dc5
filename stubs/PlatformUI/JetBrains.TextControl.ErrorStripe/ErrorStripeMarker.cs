// Stand-in for the platform's mark on a text control's error stripe: where in the document (0 to 1) and in which
// colours (a second colour paints the right half).
using JetBrains.Application.UI.Components.Theming;

namespace JetBrains.TextControl.ErrorStripe
{
  public readonly struct ErrorStripeMarker
  {
    public ErrorStripeMarker(double position, EitherColor color, EitherColor secondColor)
    {
      Position = position;
      Color = color;
      SecondColor = secondColor;
    }

    public double Position { get; }

    public EitherColor Color { get; }

    public EitherColor SecondColor { get; }
  }
}
