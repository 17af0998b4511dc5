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
    /// <summary>The IDE's tracker of the open solution: none is open.</summary>
    private class NoSolution : ISolutionStateTracker
    {
      public ISolution Solution => null;
    }

    [Test]
    public void ServerThatDoesNotAnswerLeavesConnectionDisconnectedUntilRemoteCoverageIsTurnedOff()
    {
      using var lifetime = new LifetimeDefinition();
      var settings = new SettingsStore();
      settings.SetValue((RemoteCoverageSettings key) => key.Enabled, true);
      settings.SetValue((RemoteCoverageSettings key) => key.IpAddressOrHostName, "127.0.0.1");
      settings.SetValue((RemoteCoverageSettings key) => key.Port, ClosedPort());

      var catalog = ComponentCatalog.Create(FileSystemPath.Parse(TestContext.CurrentContext.TestDirectory), null, typeof(ICoverageUnitTestingIdeZone));
      var shell = new ComponentContainer(lifetime.Lifetime, catalog);
      shell.Register(settings);
      shell.Register(new NoSolution());
      shell.Register(new HostInfo("dotCover", "dotCoverTests", 1, false));
      shell.ComposeAll();

      var status = shell.GetComponent<IRemoteCoverageServerConnectionStatusProvider>().ConnectionStatus;
      Assert.That(status.Value, Is.EqualTo(RemoteCoverageServerConnectionStatus.Connecting));
      JetDispatcher.Run(() => status.Value == RemoteCoverageServerConnectionStatus.Connecting, TimeSpan.FromSeconds(30));
      Assert.That(status.Value, Is.EqualTo(RemoteCoverageServerConnectionStatus.Disconnected));
      Assert.That(shell.GetComponent<IRemoteCoverageServerAccessManager>().IsServerAvailable, Is.False);

      settings.SetValue((RemoteCoverageSettings key) => key.Enabled, false);
      JetDispatcher.Run(() => status.Value != RemoteCoverageServerConnectionStatus.None, TimeSpan.FromSeconds(10));
      Assert.That(status.Value, Is.EqualTo(RemoteCoverageServerConnectionStatus.None));
    }

    [Test]
    public void ServerAddressFollowsHostAndPortAndIsEmptyWithoutEither()
    {
      using var lifetime = new LifetimeDefinition();
      var settings = new SettingsStore();
      var address = RemoteCoverageSettingsHelper.GetRemoteCoverageServerAddressProperty(lifetime.Lifetime, settings);
      Assert.That(address.Value, Is.Empty);

      settings.SetValue((RemoteCoverageSettings key) => key.IpAddressOrHostName, "build-agent");
      Assert.That(address.Value, Is.Empty);
      settings.SetValue((RemoteCoverageSettings key) => key.Port, 8888);
      Assert.That(address.Value, Is.EqualTo("net.tcp://build-agent:8888"));
    }

    [Test]
    public void DeploymentItemsAreStoredAsTextAndReadBackWithAnEmptyRemoteFolderAsNone()
    {
      var settings = new SettingsStore();
      var items = new System.Collections.Generic.Dictionary<int, RemoteCoverageServerDeploymentItem>
      {
        [0] = RemoteCoverageServerDeploymentItem.Parse("/data/fixtures;fixtures"),
        [1] = RemoteCoverageServerDeploymentItem.Parse("/data/tools;")
      };
      RemoteCoverageSettingsHelper.UpdateDeploymentItems(settings, items);
      var stored = RemoteCoverageSettingsHelper.GetDeploymentItems(settings);

      Assert.That(stored, Is.EquivalentTo(items));
      Assert.That(stored[1].RemoteStorageDirectoryPath, Is.Null);
      Assert.That(stored[0].ToString(), Is.EqualTo("/data/fixtures;fixtures"));
      Assert.That(RemoteCoverageServerDeploymentItem.Parse(stored[1].ToString()), Is.EqualTo(stored[1]));

      items.Remove(0);
      RemoteCoverageSettingsHelper.UpdateDeploymentItems(settings, items);
      Assert.That(RemoteCoverageSettingsHelper.GetDeploymentItems(settings).Keys, Is.EquivalentTo(new[] {1}));
    }

    private static int ClosedPort()
    {
      var listener = new TcpListener(IPAddress.Loopback, 0);
      listener.Start();
      var port = ((IPEndPoint) listener.LocalEndpoint).Port;
      listener.Stop();
      return port;
    }
  }
}
