using System;
using System.Collections.Generic;
using JetBrains.Common.Util.DataPipes;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.Profiler.ProfilingSessions.RecentSnapshots
{
  /// <summary>
  /// A recent snapshot whose properties follow its stored entry until its lifetime is terminated. Its size and the
  /// existence of its index file are worked out again on each Refresh.
  /// </summary>
  public class LiveRecentSnapshot : RecentSnapshot, ILiveRecentSnapshot
  {
    private readonly SignalController myRefresh;

    public LiveRecentSnapshot(LifetimeDefinition lifetimeDef, Func<IEnumerable<string>> readModules, SignalController refresh, IProperty<bool> isInitialized)
      : base(readModules)
    {
      LifetimeDef = lifetimeDef;
      myRefresh = refresh;
      IsInitialized = isInitialized;
    }

    public LifetimeDefinition LifetimeDef { get; }

    /// <summary>
    /// True once the size has been worked out the first time.
    /// </summary>
    public IProperty<bool> IsInitialized { get; }

    public IProperty<long> Size { get; internal set; }

    public IProperty<bool> IsIndexFileExists { get; internal set; }

    public void Refresh() => myRefresh.Raise();
  }
}
