/*
 * Supplies the error stripe's available layouts on the backend. Each request reads them from
 * VsErrorStripeShellTransport, so no copy is kept here.
 */
using System;
using System.Collections.Immutable;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Parts;
using JetBrains.Platform.VisualStudio.Protocol.Common.TextControl.ErrorStripe;
using JetBrains.Platform.VisualStudio.Util;
using JetBrains.TextControl.ErrorStripe;

namespace JetBrains.Platform.VisualStudio.Backend.TextControl.ErrorStripe
{
  [ShellComponent(Instantiation.DemandAnyThreadSafe)]
  public class VsErrorStripeAvailableLayoutsBackendPublisher : ErrorStripeAvailableLayouts
  {
    [NotNull] 
    private readonly VsErrorStripeShellTransport myTransport;

    public VsErrorStripeAvailableLayoutsBackendPublisher([NotNull] VsErrorStripeShellTransport transport)
    {
      // A null transport fails at construction, so AvailableLayouts can read it without a check.
      myTransport = transport ?? throw new ArgumentNullException(nameof(transport));
    }

    public override ImmutableArray<ErrorStripeLayout> AvailableLayouts => myTransport.AvailableLayouts.Value;
  }
}
