// Stand-in for the platform's provider of an extra indicator of a text control's error stripe.
using JetBrains.Lifetimes;

namespace JetBrains.TextControl.ErrorStripe
{
  public interface IErrorStripeAdditionalIndicatorProvider
  {
    /// <summary>The indicator of the text control, living as long as the lifetime; null for none.</summary>
    IErrorStripeAdditionalIndicator TryGetAdditionalIndicator(Lifetime lifetime, ITextControl textControl);
  }
}
