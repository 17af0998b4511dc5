// The settings of the protocol's emulation within the single process, which the out-of-process options page edits (no
// file holds them).
using JetBrains.Application.Settings;

namespace JetBrains.Platform.VisualStudio.Backend.Shell.Options
{
  [SettingsKey(typeof(WellKnownRootKeys.EnvironmentSettings), "Out of process protocol emulation")]
  public sealed class OutOfProcessProtocolEmulationSettingsKey
  {
    [SettingsEntry(false, "In-process protocol emulation mode")]
    public bool IsInEmulationMode;

    [SettingsEntry(false, "Delays in the emulated wire")]
    public bool IsEmulatingDelays;
  }
}
