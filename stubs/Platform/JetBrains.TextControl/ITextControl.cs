// Stand-in for the platform's text control, an editor of a document in a window, with its error stripe's indicator.
namespace JetBrains.TextControl
{
  public interface ITextControl
  {
    ITextControlWindow Window { get; }

    /// <summary>The state of the text control's error stripe indicator.</summary>
    JetBrains.DataFlow.IProperty<ErrorStripe.ErrorStripeIndicatorState> ErrorStripeIndicatorState { get; }
  }
}
