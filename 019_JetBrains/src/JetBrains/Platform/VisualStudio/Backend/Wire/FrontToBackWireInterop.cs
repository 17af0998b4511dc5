/*
 * Connects the backend to the front end over an Rd socket protocol, using an address and port read
 * from the command line. It also holds the verdict on whether the product may keep running. If the
 * endpoint is missing or cannot be parsed, the constructor logs and returns, leaving no connection
 * and an affirmative verdict. Otherwise it builds a client wire and a reflection-based protocol on
 * one scheduler and binds this instance into it. Each time the connection comes up, it raises the
 * connected flag and fires a heartbeat until that connection ends. ShutdownBackendAsync turns the
 * shared verdict negative, and CreateCanBeStarted hands out that same verdict property.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Application.Environment;
using JetBrains.Application.Hosting;
using JetBrains.Application.Threading;
using JetBrains.Collections.Viewable;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Platform.VisualStudio.Protocol.FrontToBack.Wire;
using JetBrains.Rd;
using JetBrains.Rd.Base;
using JetBrains.Rd.Impl;
using static JetBrains.Rd.Impl.SocketWire;
using JetBrains.Rd.Reflection;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Backend.Wire
{
  [EnvironmentComponent, RdExt]
  public class FrontToBackWireInterop : RdExtReflectionBindableBase, IFrontToBackWireInterop, IProductCanBeStarted
  {
    private readonly ILogger myLogger;
    /// <summary>
    /// Created affirmative and never replaced, so every holder of the property returned by
    /// CreateCanBeStarted sees the later change made by ShutdownBackendAsync.
    /// </summary>
    private IProperty<ProductCanBeStartedVerdict> myProductCanBeStartedVerdict;

    [CanBeNull]
    public IViewableProperty<bool> IsBackendConnected { get; private set; }

    [CanBeNull]
    public JetBrains.Collections.Viewable.ISignal<bool> IsAlive { get; private set; }

    public FrontToBackWireInterop(Lifetime lifetime, ILogger logger, IProductCommandLine commandLine, IThreading threading)
    {
      myLogger = logger;
      myProductCanBeStartedVerdict = new Property<ProductCanBeStartedVerdict>(lifetime, GetType().Name + "::ProductCanBeStartedVerdict", ProductCanBeStartedVerdict.Affirmative());

      lifetime.OnTermination(() => myLogger.Info("Terminated"));

      var addressAsString = commandLine.TryGetKeyValue("address");
      var portAsString = commandLine.TryGetKeyValue("port");

      if (addressAsString.IsNullOrEmpty() || portAsString.IsNullOrEmpty())
      {
        logger.Info("No endpoint specified. Closing.");
        return;
      }

      // Both values must parse. IPAddress.TryParse accepts only literal addresses, so a host name
      // such as "localhost" fails here, as does a port like "abc".
      if (!IPAddress.TryParse(addressAsString, out var address) || !int.TryParse(portAsString, out var port))
      {
        logger.Info("Failed to parse endpoint. Closing.");
        return;
      }

      var endpoint = new IPEndPoint(address, port);
      logger.Info("Connecting to frontend at {0}", endpoint);

      // The wire and the protocol share this scheduler, so protocol callbacks run through the
      // application's threading.
      var synchronizeWith = new SchedulerOverThreading(lifetime, threading);
      var wire = new Client(lifetime, synchronizeWith, endpoint);

      var serializersFacade = new ReflectionSerializersFacade();
      var serializers = new Serializers(serializersFacade.Registrar);
      var protocol = new Rd.Protocol("Backend", serializers, new Identities(IdKind.Client), synchronizeWith, wire, lifetime);

      // The returned bound instance is the one whose Connected and IsAlive members drive the
      // connection handling below.
      var frontToBackWireInteropRdExt = serializersFacade.InitBind<FrontToBackWireInterop>(this, lifetime, protocol);

      logger.Info("Backend is running.");

      // The body runs each time Connected becomes true, with a lifetime that ends when it turns
      // false. A reconnect therefore sets the flag again and starts a fresh heartbeat.
      frontToBackWireInteropRdExt.Connected.WhenTrue(lifetime, connectedLifetime =>
      {
        logger.Info("Protocol connected");

        IsBackendConnected.Value = true;
        connectedLifetime.OnTermination(() =>
        {
          logger.Info("Protocol diconnected");
          IsBackendConnected.Value = false;
        });

        // The recurring job is tied to connectedLifetime, so the 200 ms heartbeat stops as soon as
        // that connection drops.
        threading.ExecuteOrQueueEx(connectedLifetime, "QueueRecurring", 
          () => threading.QueueRecurring(connectedLifetime, "IsAlive", 
            TimeSpan.FromMilliseconds(200), () =>
      {
        logger.Info("IsAlive");
        frontToBackWireInteropRdExt.IsAlive.Fire(true);
      }));
      });
    }

    public Task ShutdownBackendAsync()
    {
      myLogger.Info("ShutdownBackendAsync requested");
      // The verdict is permanent, so it is not expected to turn affirmative again. The returned
      // task is already complete and does not wait for the backend to stop.
      myProductCanBeStartedVerdict.Value = ProductCanBeStartedVerdict.NegativePermanentGraceful("Requested by frontend");

      return Task.CompletedTask;
    }

    public double Priority => 0.0;

    public IProperty<ProductCanBeStartedVerdict> CreateCanBeStarted(Lifetime lifetime)
    {
      return myProductCanBeStartedVerdict;
    }
  }
}
