/*
 * Subclass of AlterSettings that keeps the same Delay binding but reports IsEnabled as true; its
 * zone marker registers it only where IVisualStudioAlterZone is active.
 */
using JetBrains.Application;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Parts;
using JetBrains.Application.Settings;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Protocol.Zones;

namespace JetBrains.Platform.VisualStudio.Protocol.Common
{
  [ShellComponent(Instantiation.DemandAnyThreadSafe)]
  [ZoneMarker(typeof(IVisualStudioAlterZone))]
  public class AlterSettingsEnabled : AlterSettings
  {
    public AlterSettingsEnabled(ISettingsStore settingsStore, Lifetime lifetime) : base(settingsStore, lifetime)
    {
    }

    /// <summary>
    /// Only this override differs from the base component.
    /// </summary>
    public override bool IsEnabled => true;
  }
}
