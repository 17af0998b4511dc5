/*
 * Mirrors the focus tracker's settings and its current focus record onto protocol properties, so
 * the other side of the protocol can read and change them. The constructor first binds the
 * extension to the shell protocol for the component's lifetime. It then links each protocol
 * property to its tracker counterpart, and those links last as long as that lifetime.
 */
using JetBrains.Application;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Parts;
using JetBrains.Application.UI.Components;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Platform.RdFramework.RdVerification;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Platform.Services.Visualizers.Focuses.DataFlow;
using JetBrains.Platform.VisualStudio.Protocol.Zones;
using JetBrains.Rd.Reflection;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.UI
{
  [RdExt]
  [ShellComponent(Instantiation.DemandAnyThreadSafe)]
  [ZoneMarker(typeof(IMelbeTraOOPModeZone), typeof(IRdFrameworkZone))]
  public class FocusMonitorTransport : RdExtReflectionBindableBase
  {
    public UProperty<bool> IsEnabled { get; }
    public UProperty<bool> IsLoggingFullChain { get; }
    public UProperty<bool> IsLoggingAvalon { get; }
    public UProperty<bool> UseAutomationForAvalon { get; }
    public UProperty<bool> IsLoggingStackTraces { get; }

    public UProperty<TrackFocus.FocusRecord> Focused { get; }


    public FocusMonitorTransport(Lifetime lifetime, RdShell rd, TrackFocus trackFocus, ProtocolComponent protocol)
    {
      // InitFlow reads the get-only properties, which this class never assigns itself, so binding
      // has to come first.
      rd.InitBind(this, lifetime);
      InitFlow(lifetime, trackFocus, protocol.IsBackend.Value);
    }

    private void InitFlow(Lifetime lifetime, TrackFocus trackFocus, bool backend)
    {
      // Each link is two-way: a change on either the tracker side or the protocol side is copied
      // to the other until the lifetime ends.
      PropertyBinding.CreateBidirectional(lifetime, trackFocus.IsEnabled, IsEnabled);
      PropertyBinding.CreateBidirectional(lifetime, trackFocus.IsLoggingFullChain, IsLoggingFullChain);
      PropertyBinding.CreateBidirectional(lifetime, trackFocus.IsLoggingAvalon, IsLoggingAvalon);
      PropertyBinding.CreateBidirectional(lifetime, trackFocus.UseAutomationForAvalon, UseAutomationForAvalon);

      PropertyBinding.CreateBidirectional(lifetime, trackFocus.IsLoggingStackTraces, IsLoggingStackTraces);

      PropertyBinding.CreateBidirectional(lifetime, trackFocus.Focused, Focused);
    }
  }
}
