// Stand-in for the platform's provider of the shell's event records: available once a derived provider says so.
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Util;

namespace JetBrains.Application.PerformanceTracking
{
  public abstract class EventRecordsProvider
  {
    /// <summary>The records, settings, logger, threading and the application's active state are for reading only.</summary>
    protected EventRecordsProvider(Lifetime lifetime, EventRecords eventRecords, ISettingsStore settingsStore, ILogger logger, IThreading threading,
      IIsApplicationActiveState isApplicationActiveState)
    {
      IsAvailable = new Property<bool>(lifetime, "EventRecordsProvider.IsAvailable", false);
    }

    public Property<bool> IsAvailable { get; }
  }
}
