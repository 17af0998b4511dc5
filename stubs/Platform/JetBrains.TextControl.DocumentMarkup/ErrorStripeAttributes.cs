// Stand-in for the platform's attributes of a highlighter's mark on the editor's error stripe.
namespace JetBrains.TextControl.DocumentMarkup
{
  public sealed class ErrorStripeAttributes
  {
    /// <summary>No mark on the error stripe.</summary>
    public static readonly ErrorStripeAttributes DoNotShow = new ErrorStripeAttributes();
  }
}
