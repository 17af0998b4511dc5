// Stand-in for the platform's extra indicator of an error stripe: its icon, opacity, visibility and clicks.
using JetBrains.Application.Shortcuts;
using JetBrains.DataFlow;
using JetBrains.UI.Icons;

namespace JetBrains.TextControl.ErrorStripe
{
  public interface IErrorStripeAdditionalIndicator
  {
    ISignal<KeyboardModifiers?> IndicatorClicked { get; }

    IProperty<IconId> IndicatorIconId { get; }

    IProperty<double> IndicatorIconOpacity { get; }

    IProperty<bool> ShouldBeVisible { get; }
  }
}
