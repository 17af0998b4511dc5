// Stand-in for the options dialog's script of the differences between two settings stores: its steps, run on a layer's
// mount point, make that layer's values change as the second store's differ from the first's.
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Settings;
using JetBrains.Util;

namespace JetBrains.Application.UI.Options.OptionsDialog
{
  public sealed class OptionsSettingsDiffScript
  {
    private readonly Action<SettingsStore, bool> myStep;

    private OptionsSettingsDiffScript(Action<SettingsStore, bool> step)
    {
      myStep = step;
    }

    public static IList<OptionsSettingsDiffScript> Emit(IContextBoundSettingsStore clean, IContextBoundSettingsStore dirty, ILogger logger) =>
      SettingsStore.Diff(clean.SettingsStore, dirty.SettingsStore).Select(step => new OptionsSettingsDiffScript(step)).ToList();

    /// <summary>Writes the step's change into the mount point's store, telling it to the store's followers when notify is
    /// set.</summary>
    public void Execute(SettingsStorageMountPoint mountPoint, bool notify, SettingsMountingPointsTransaction transaction, ILogger logger) =>
      myStep(mountPoint.Store, notify);
  }
}
