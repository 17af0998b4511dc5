/*
 * Receives build requests and sends back build results over a pair of shared-memory regions whose
 * names come from one id, re-raising each incoming request on BuildRequestSignal. The constructor
 * only stores the lifetime and id and creates the signal. Start must run before Send can deliver
 * anything. Start opens the result writer before the request reader, so a subscriber that replies
 * from inside a request handler already finds the writer in place.
 */
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.MsBuildRunner.Protocol.TransmittingData.Common;
using JetBrains.MsBuildRunner.Protocol.TransmittingData.SolutionBuilder;
using JetBrains.Util.Logging;
using JetBrains.Util.Threading.Mmf;

namespace JetBrains.MsBuildRunner.Protocol.Connections
{
  // MelbeTra disable once ClassNeverInstantiated.Global.
  public class ControllerToExecutorTaskConnectionPoint : ConnectionPointBase
  {
    private readonly Lifetime myLifetime;
    private readonly string myID;

    private SharedMemoryMessageReader<IBuildRequest> myBuildRequestReader;
    private SharedMemoryMessageWriter<IBuildResult> myBuildResultWriter;

    public ControllerToExecutorTaskConnectionPoint(Lifetime lifetime, string id)
    {
      myLifetime = lifetime;
      myID = id;
      BuildRequestSignal = new Signal<IBuildRequest>(lifetime, nameof(ControllerToExecutorTaskConnectionPoint) + "::" + "ProjectModelBuildRequest");
    }

    public void Start()
    {
      myBuildResultWriter = CreateSafetyByMemory(() => new SharedMemoryMessageWriter<IBuildResult>(myLifetime, ControllerPointsUtil.GetBuildResultPointName(myID), ControllerPointsUtil.MessageSerializedSizeLimit));
      myBuildRequestReader = CreateSafetyByMemory(() => new SharedMemoryMessageReader<IBuildRequest>(myLifetime, ControllerPointsUtil.GetBuildRequestPointName(myID), ControllerPointsUtil.MessageSerializedSizeLimit, HandleBuildRequest));
    }

    /// <summary>
    /// A null result is dropped. If Start has not run yet, the writer is still null, so the call
    /// only logs an error and the result is lost.
    /// </summary>
    public void Send([CanBeNull] IBuildResult message)
    {
      if (message == null)
        return;

      if (myBuildResultWriter == null)
      {
        Logger.LogError("Connector is not started");
        return;
      }

      myBuildResultWriter.SendMessage(message);
    }

    // MelbeTra disable once UnusedAutoPropertyAccessor.Global
    public Signal<IBuildRequest> BuildRequestSignal { get; set; }

    /// <summary>
    /// The request reader calls this for each request it reads, and it passes the request on to the
    /// subscribers of BuildRequestSignal.
    /// </summary>
    private void HandleBuildRequest(IBuildRequest buildRequest)
    {
      BuildRequestSignal.Fire(buildRequest);
    }
  }
}
