/*
 * Checks three parts of remote coverage: the server connection status, the server address built
 * from settings, and the storage of deployment items. The first test builds a full shell through
 * CoverageIde with remote coverage on and no server behind it. It then pumps the dispatcher until
 * the status leaves Connecting, and again after the setting is turned off. The other two tests
 * work on a bare SettingsStore. They write values through RemoteCoverageSettingsHelper and check
 * what the helper reads back.
 */
using System;
using System.Net;
using System.Net.Sockets;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Components;
using JetBrains.Application.Settings;
using JetBrains.dotCover.Ide.Core;
using JetBrains.dotCover.Ide.Core.SolutionInfrastructure.Model.Interface;
using JetBrains.dotCover.Vs.Core;
using JetBrains.dotCover.Vs.Core.UnitTesting.Model.Interface.RemoteCoverage;
using JetBrains.dotCover.Vs.Core.UnitTesting.Model.RemoteCoverage;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.Threading;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.dotCover.Vs.Core.UnitTesting.Tests
{
  /// <summary>Visual Studio with the coverage tool's unit testing.</summary>
  public interface ICoverageUnitTestingIdeZone : IDotCoverVisualStudioCoreZone, IDotCoverUnitTestingZone
  {
  }

  [TestFixture]
  public class RemoteCoverageTests
  {
    [Test]
    public void ServerThatDoesNotAnswerLeavesConnectionDisconnectedUntilRemoteCoverageIsTurnedOff()
    {
      // Disposing the definition at the end of the test ends the lifetime given to the shell and
      // to everything it built.
      using var lifetime = new LifetimeDefinition();
      var ide = new CoverageIde(lifetime.Lifetime);
      // No server answers, so the connection attempt cannot succeed.
      ide.TurnRemoteCoverageOnWithoutServer();
      var settings = ide.Settings;
      var shell = ide.Shell;

      var status = shell.GetComponent<IRemoteCoverageServerConnectionStatusProvider>().ConnectionStatus;
      // Right after remote coverage is turned on, the status is already Connecting.
      Assert.That(status.Value, Is.EqualTo(RemoteCoverageServerConnectionStatus.Connecting));
      // Pumps the dispatcher while the status stays Connecting, for up to 30 seconds; if time runs
      // out, the next assert fails on Connecting.
      JetDispatcher.Run(() => status.Value == RemoteCoverageServerConnectionStatus.Connecting, TimeSpan.FromSeconds(30));
      Assert.That(status.Value, Is.EqualTo(RemoteCoverageServerConnectionStatus.Disconnected));
      // A failed connection also leaves the server reported as not available.
      Assert.That(shell.GetComponent<IRemoteCoverageServerAccessManager>().IsServerAvailable, Is.False);

      // Turning the setting off takes the status back to None, not just Disconnected.
      settings.SetValue((RemoteCoverageSettings key) => key.Enabled, false);
      JetDispatcher.Run(() => status.Value != RemoteCoverageServerConnectionStatus.None, TimeSpan.FromSeconds(10));
      Assert.That(status.Value, Is.EqualTo(RemoteCoverageServerConnectionStatus.None));
    }

    [Test]
    public void ServerAddressFollowsHostAndPortAndIsEmptyWithoutEither()
    {
      using var lifetime = new LifetimeDefinition();
      var settings = new SettingsStore();
      // The property is live: it follows later settings changes for as long as the lifetime lasts.
      var address = RemoteCoverageSettingsHelper.GetRemoteCoverageServerAddressProperty(lifetime.Lifetime, settings);
      Assert.That(address.Value, Is.Empty);

      settings.SetValue((RemoteCoverageSettings key) => key.IpAddressOrHostName, "build-agent");
      // A host alone is not enough, and the address stays empty until a port is also set.
      Assert.That(address.Value, Is.Empty);
      settings.SetValue((RemoteCoverageSettings key) => key.Port, 8888);
      Assert.That(address.Value, Is.EqualTo("net.tcp://build-agent:8888"));
    }

    [Test]
    public void DeploymentItemsAreStoredAsTextAndReadBackWithAnEmptyRemoteFolderAsNone()
    {
      var settings = new SettingsStore();
      // The text form is "local path;remote folder", and the keys are the items' indexes.
      var items = new System.Collections.Generic.Dictionary<int, RemoteCoverageServerDeploymentItem>
      {
        [0] = RemoteCoverageServerDeploymentItem.Parse("/data/fixtures;fixtures"),
        [1] = RemoteCoverageServerDeploymentItem.Parse("/data/tools;")
      };
      RemoteCoverageSettingsHelper.UpdateDeploymentItems(settings, items);
      var stored = RemoteCoverageSettingsHelper.GetDeploymentItems(settings);

      Assert.That(stored, Is.EquivalentTo(items));
      // Nothing after the semicolon reads back as a null remote folder, not as an empty string.
      Assert.That(stored[1].RemoteStorageDirectoryPath, Is.Null);
      Assert.That(stored[0].ToString(), Is.EqualTo("/data/fixtures;fixtures"));
      // Round trip: the text of an item with a null folder parses back to an equal item.
      Assert.That(RemoteCoverageServerDeploymentItem.Parse(stored[1].ToString()), Is.EqualTo(stored[1]));

      items.Remove(0);
      // Writing a smaller dictionary removes the dropped key from storage, so only key 1 is left.
      RemoteCoverageSettingsHelper.UpdateDeploymentItems(settings, items);
      Assert.That(RemoteCoverageSettingsHelper.GetDeploymentItems(settings).Keys, Is.EquivalentTo(new[] {1}));
    }
  }
}
