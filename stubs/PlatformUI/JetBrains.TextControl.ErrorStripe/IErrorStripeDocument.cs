// Stand-in for the platform's model of a text control's error stripe: the state of its indicator and the marks of the
// document.
using System.Collections.Generic;
using JetBrains.DataFlow;

namespace JetBrains.TextControl.ErrorStripe
{
  public interface IErrorStripeDocument
  {
    IProperty<ErrorStripeIndicatorState> IndicatorState { get; }

    /// <summary>The marks, in the order of their positions.</summary>
    IProperty<IList<ErrorStripeMarker>> DocumentMarkers { get; }
  }
}
