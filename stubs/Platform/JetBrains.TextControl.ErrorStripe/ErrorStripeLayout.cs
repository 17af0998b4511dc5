// Stand-in for the platform's layout of a text control's error stripe.

namespace JetBrains.TextControl.ErrorStripe
{
  public class ErrorStripeLayout
  {
  }
}
