/*
 * Shell component that holds one observable property listing the available error stripe layouts;
 * the property starts as an empty immutable array.
 */
using System.Collections.Immutable;
using JetBrains.Application;
using JetBrains.Application.Parts;
using JetBrains.DataFlow;
using JetBrains.TextControl.ErrorStripe;

namespace JetBrains.Platform.VisualStudio.Protocol.Common.TextControl.ErrorStripe
{
  [ShellComponent(Instantiation.DemandAnyThreadSafe)]
  public class VsErrorStripeShellTransport
  {
    public readonly IProperty<ImmutableArray<ErrorStripeLayout>> AvailableLayouts =
      new Property<ImmutableArray<ErrorStripeLayout>>("AvailableLayouts", ImmutableArray<ErrorStripeLayout>.Empty);
  }
}
