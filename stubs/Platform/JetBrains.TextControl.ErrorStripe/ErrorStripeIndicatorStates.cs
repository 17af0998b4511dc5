// Stand-in for the platform's states of a text control's error stripe indicator.
namespace JetBrains.TextControl.ErrorStripe
{
  public static class ErrorStripeIndicatorStates
  {
    public static readonly ErrorStripeIndicatorState On = new ErrorStripeIndicatorState("On");
  }
}
