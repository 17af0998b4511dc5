/*
 * Registers the platform event records provider as a shell component and marks it available as
 * soon as it is constructed. The namespace zone marker requires the internal visibility zone.
 */
using JetBrains.Application;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Parts;
using JetBrains.Application.PerformanceTracking;
using JetBrains.Application.Settings;
using JetBrains.Application.UI.Components;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Backend.Shell.PerformanceTracking
{
  [ShellComponent(Instantiation.ContainerAsyncAnyThreadSafe)]
  public class VsEventRecordsProvider : EventRecordsProvider
  {
    public VsEventRecordsProvider(Lifetime lifetime, EventRecords eventRecords, ISettingsStore settingsStore,
      ILogger logger, IThreading threading, IIsApplicationActiveState isApplicationActiveState)
      : base(lifetime, eventRecords, settingsStore, logger, threading, isApplicationActiveState)
    {
      // The base behaviour is otherwise unchanged; only availability is turned on here.
      IsAvailable.SetValue(true);
    }
  }

  [ZoneMarker]
  public class ZoneMarker : IRequire<IInternalVisibilityZone>
  {
  }
}
