// Stand-in for the platform's state of a text control's error stripe indicator (on, off, …), by its name.
namespace JetBrains.TextControl.ErrorStripe
{
  public sealed class ErrorStripeIndicatorState
  {
    public ErrorStripeIndicatorState(string name)
    {
      Name = name;
    }

    public string Name { get; }

    public override string ToString() => Name;
  }
}
