// Stand-in for the platform's base of a text control's error stripe: what it shows (marks, indicator icon,
// visibility, the range in view) and what it reports (clicks on the indicator, a mark or the bar, the bar's height).
using System.Collections.Generic;
using JetBrains.Application.Shortcuts;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.UI.Icons;

namespace JetBrains.TextControl.ErrorStripe
{
  public abstract class ErrorStripeControlBase
  {
    protected ErrorStripeControlBase(Lifetime parentLifetime)
    {
      Lifetime = parentLifetime.CreateSubLifetime("ErrorStripeControl");
      IndicatorClicked = new Signal<KeyboardModifiers?>(Lifetime, "ErrorStripe.IndicatorClicked");
      MarkerClicked = new Signal<ErrorStripeMarker>(Lifetime, "ErrorStripe.MarkerClicked");
      MarkerBarClicked = new Signal<double>(Lifetime, "ErrorStripe.MarkerBarClicked");
      MarkerBarHeight = new Property<int>(Lifetime, "ErrorStripe.MarkerBarHeight");
      IndicatorIconId = new Property<IconId>(Lifetime, "ErrorStripe.IndicatorIconId");
      MarkersToShow = new Property<IList<ErrorStripeMarker>>(Lifetime, "ErrorStripe.MarkersToShow");
      ShouldBeVisible = new Property<bool>(Lifetime, "ErrorStripe.ShouldBeVisible");
      ViewportRange = new Property<(double Start, double End)>(Lifetime, "ErrorStripe.ViewportRange");
    }

    public Lifetime Lifetime { get; }

    public ISignal<KeyboardModifiers?> IndicatorClicked { get; }

    public ISignal<ErrorStripeMarker> MarkerClicked { get; }

    /// <summary>A click on the bar off the marks, with the document position (0 to 1).</summary>
    public ISignal<double> MarkerBarClicked { get; }

    public IProperty<int> MarkerBarHeight { get; }

    public IProperty<IconId> IndicatorIconId { get; }

    /// <summary>The marks, in the order of their positions.</summary>
    public IProperty<IList<ErrorStripeMarker>> MarkersToShow { get; }

    public IProperty<bool> ShouldBeVisible { get; }

    /// <summary>The part of the document in view, from start to end (0 to 1).</summary>
    public IProperty<(double Start, double End)> ViewportRange { get; }

    public abstract void InvalidateErrorStripe();
  }
}
