/*
 * Checks that the workspace host options provider's DebugModeEnabled follows the general setting
 * EnableWorkspaceHostDebugInternal: false by default, and true once the application-wide value is
 * set. Both providers are made by reflection from their type names, and the options provider is
 * given the settings provider built over the store.
 */
using System;
using JetBrains.Application.Settings;
using JetBrains.dotCover.Core.Workspaces.Model.Interface.External.Satellite;
using JetBrains.dotCover.Interactive.Core.Settings.Model.Interface;
using NUnit.Framework;

namespace JetBrains.dotCover.Interactive.Core.Workspaces.Model.External.Satellite.Tests
{
  [TestFixture]
  public class WorkspaceHostOptionsProviderTests
  {
    [Test]
    public void DebugModeFollowsGeneralSetting()
    {
      var settingsStore = new SettingsStore();
      // Made as the component container makes the shell components.
      var assembly = typeof(IGlobalSettingsProvider).Assembly;
      var settings = Activator.CreateInstance(assembly.GetType("JetBrains.dotCover.Interactive.Core.Settings.Model.GlobalSettingsProvider"), settingsStore);
      var options = (IWorkspaceHostOptionsProvider) Activator.CreateInstance(assembly.GetType("JetBrains.dotCover.Interactive.Core.Workspaces.Model.External.Satellite.WorkspaceHostOptionsProvider"), settings);

      Assert.That(options.DebugModeEnabled, Is.False);

      // The value is set after the provider is made, so the next assertion holds only if
      // DebugModeEnabled reads the setting on each access.
      settingsStore.BindToContextTransient(ContextRange.ApplicationWide).SetValue((GeneralSettingsKey key) => key.EnableWorkspaceHostDebugInternal, true);

      Assert.That(options.DebugModeEnabled, Is.True);
    }
  }
}
