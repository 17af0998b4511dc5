// Stand-in for the platform's layouts of the error stripe that the host offers.
using System.Collections.Immutable;

namespace JetBrains.TextControl.ErrorStripe
{
  public abstract class ErrorStripeAvailableLayouts
  {
    public abstract ImmutableArray<ErrorStripeLayout> AvailableLayouts { get; }
  }
}
