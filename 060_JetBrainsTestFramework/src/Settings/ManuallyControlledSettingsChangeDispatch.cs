/*
 * Provides a settings change dispatch for tests. While IsManualGroupingMode is true, which is the
 * default, the grouping dispatch request is swallowed. The test then triggers commits itself
 * through CommitPendingChanges, which calls the base CommitPendingChangesCore. Setting the field
 * to false restores the base grouping dispatch.
 */
using JetBrains.Annotations;
using JetBrains.Application.Settings.Implementation;
using JetBrains.Application.Settings.Logging;
using JetBrains.Application.Threading;
using JetBrains.Util.Threading;

namespace JetBrains.TestFramework.Settings
{
  public class ManuallyControlledSettingsChangeDispatch : SettingsChangeDispatch
  {
    [PublicAPI]
    public bool IsManualGroupingMode = true;

    public ManuallyControlledSettingsChangeDispatch([NotNull] SynchronizedLifetime lifetime, [NotNull] ISettingsLogger settingsLogger, IThreading threading, bool? isAsyncProhibited = null) :
      base(lifetime, settingsLogger, threading, isAsyncProhibited)
    {
    }

    public void CommitPendingChanges()
    {
      CommitPendingChangesCore();
    }

    protected override void GroupingEventRequestDispatch()
    {
      // Only when manual mode is off does the base grouping dispatch run.
      if (!IsManualGroupingMode)
        base.GroupingEventRequestDispatch();
    }
  }
}
