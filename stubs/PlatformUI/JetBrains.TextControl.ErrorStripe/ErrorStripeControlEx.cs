// Stand-in for the platform's binding of an error stripe to its model: the stripe shows the model's marks, now and as
// they change, while the lifetime lasts.
using JetBrains.Lifetimes;

namespace JetBrains.TextControl.ErrorStripe
{
  public static class ErrorStripeControlEx
  {
    public static void BindToDocument(ErrorStripeControlBase control, Lifetime lifetime, IErrorStripeDocument document)
    {
      control.MarkersToShow.Value = document.DocumentMarkers.Value;
      document.DocumentMarkers.Change.Advise(lifetime, markers => control.MarkersToShow.Value = markers);
    }
  }
}
