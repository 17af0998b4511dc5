/*
 * Tests of the wire between the backend and the frontend. The first test listens on a loopback
 * port and composes the backend's environment container with that address and port on its command
 * line. It accepts the backend's socket and builds a frontend RdShell over it. It then watches
 * heartbeats, checks the connection flag, and asks the backend to shut down. The second test
 * builds the wire directly with a localhost endpoint on port 1 and checks that it reports no
 * connection and leaves the product startable.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using JetBrains.Application.Catalogs;
using JetBrains.Application.Components;
using JetBrains.Application.Environment;
using JetBrains.Application.Hosting;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Platform.RdFramework.RdVerification;
using JetBrains.Platform.VisualStudio.Backend.Wire;
using JetBrains.Platform.VisualStudio.Protocol.BuildScript;
using JetBrains.Platform.VisualStudio.Protocol.FrontToBack.Wire;
using JetBrains.Rd.Impl;
using JetBrains.Util;
using JetBrains.Util.Logging;
using NUnit.Framework;

namespace VisualStudioBackend.Tests
{
  [TestFixture]
  public class WireTests
  {
    /// <summary>
    /// The backend process starts with the frontend's address and port on its command line: its environment's container
    /// makes the wire, which connects to the frontend, says it is connected and alive, and stops the product when the
    /// frontend asks it to shut down.
    /// </summary>
    [Test]
    public void BackendConnectsToTheFrontendAndShutsDownOnRequest()
    {
      using (var lifetime = new LifetimeDefinition())
      {
        // Port 0 lets the system pick a free port, which is read back from the local endpoint once
        // the listener has started.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        // The accept is started before the container is composed, so the backend's connection is
        // taken when it comes.
        var accepted = listener.AcceptSocketAsync();
        var port = ((IPEndPoint) listener.LocalEndpoint).Port;
        var commandLine = new HostCommandLine(FileSystemPath.Parse(Path.GetTempPath()), new[] {"-address=" + IPAddress.Loopback, "-port=" + port});
        var container = new ComponentContainer(lifetime.Lifetime, "Environment")
          .RegisterCatalog<EnvironmentComponentAttribute>(new ShellPartCatalogSet(BackendCatalog.Create(typeof(IVisualStudioBackendOutOfProcessEnvZone))))
          .Register(commandLine).Register(new ShellThreading());
        // Composing creates the environment components, the wire among them, and the wire connects
        // during this step.
        container.Compose();
        Assert.That(accepted.Wait(ShellEnds.Timeout), Is.True, "the backend did not connect");
        listener.Stop();

        // The frontend end runs over the accepted socket, with fresh serializers and identities.
        var frontend = new RdShell(new JetBrains.Rd.Protocol(new Serializers(), new Identities(true), new SocketWire(lifetime.Lifetime, accepted.Result)), new IRdConfigurator[0]);
        var wire = frontend.ActivateBindProxy<IFrontToBackWireInterop>(lifetime.Lifetime);
        var beats = 0;
        // Every value of IsAlive that arrives counts as a beat, and at least two are needed to
        // show repeated heartbeats.
        wire.IsAlive.Advise(lifetime.Lifetime, alive => beats++);
        JetBrains.Threading.JetDispatcher.Run(() => beats < 2, ShellEnds.Timeout);
        Assert.That(beats, Is.GreaterThanOrEqualTo(2), "no heartbeats");
        Assert.That(wire.IsBackendConnected.Value, Is.True);

        var backend = container.GetComponents<FrontToBackWireInterop>().Single();
        // A null reason means the product may start. After the shutdown request the verdict
        // carries a reason.
        var verdict = backend.CreateCanBeStarted(lifetime.Lifetime);
        Assert.That(verdict.Value.Reason, Is.Null);
        wire.ShutdownBackendAsync().Wait(ShellEnds.Timeout);
        Assert.That(verdict.Value.Reason, Is.Not.Null);
      }
    }

    /// <summary>Without an endpoint on its command line the wire connects nowhere and leaves the product running.</summary>
    [Test]
    public void WithoutAnEndpointTheWireStaysUnbound()
    {
      using (var lifetime = new LifetimeDefinition())
      {
        var wire = new FrontToBackWireInterop(lifetime.Lifetime, Logger.GetLogger<WireTests>(),
          new HostCommandLine(FileSystemPath.Parse(Path.GetTempPath()), new[] {"-address=localhost", "-port=1"}), new ShellThreading());
        // No wire property was made, because nothing connected.
        Assert.That(wire.IsBackendConnected, Is.Null);
        Assert.That(wire.CreateCanBeStarted(lifetime.Lifetime).Value.Reason, Is.Null);
      }
    }
  }
}
