/*
 * Declares an empty shell component that implements IHideImplementation for GlobalSettingsUpgrade.
 */
using JetBrains.Application;
using JetBrains.Application.Components;
using JetBrains.Application.Configuration.Upgrade;

namespace JetBrains.TestFramework.Settings
{
  [ShellComponent]
  public class GlobalSettingsUpgradeTests : IHideImplementation<GlobalSettingsUpgrade>
  {
  }
}
