/*
 * The mirror of the request-receiving endpoint: it writes build requests into the region named for
 * requests and reads build results from the region named for results. Each result is raised on
 * BuildResultSignal. Both regions are opened in the constructor, so Send works right after
 * construction. Each region goes through CreateSafetyByMemory, which means an out-of-memory
 * failure gets one retry after a full collection.
 */
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.MsBuildRunner.Protocol.TransmittingData.Common;
using JetBrains.MsBuildRunner.Protocol.TransmittingData.SolutionBuilder;
using JetBrains.Util.Threading.Mmf;

namespace JetBrains.MsBuildRunner.Protocol.Connections
{
  // MelbeTra disable once ClassNeverInstantiated.Global
  public class ExecutorToControllerTaskConnectionPoint : ConnectionPointBase
  {
    private readonly SharedMemoryMessageWriter<IBuildRequest> myBuildRequestWriter;
    private readonly SharedMemoryMessageReader<IBuildResult> myBuildResultReader;

    // MelbeTra disable once UnusedAutoPropertyAccessor.Global
    public Signal<IBuildResult> BuildResultSignal { get; set; }

    public ExecutorToControllerTaskConnectionPoint(Lifetime lifetime, string id)
    {
      BuildResultSignal = new Signal<IBuildResult>(lifetime, nameof(ExecutorToControllerTaskConnectionPoint) + "::" + nameof(BuildResultSignal));

      myBuildRequestWriter = CreateSafetyByMemory(() => new SharedMemoryMessageWriter<IBuildRequest>(lifetime, ControllerPointsUtil.GetBuildRequestPointName(id), ControllerPointsUtil.MessageSerializedSizeLimit));
      myBuildResultReader = CreateSafetyByMemory(() => new SharedMemoryMessageReader<IBuildResult>(lifetime, ControllerPointsUtil.GetBuildResultPointName(id), ControllerPointsUtil.MessageSerializedSizeLimit, HandleBuildRequest));
    }

    /// <summary>
    /// A null request is ignored, and nothing is written.
    /// </summary>
    public void Send([CanBeNull] IBuildRequest message)
    {
      if (message == null)
        return;

      myBuildRequestWriter.SendMessage(message);
    }

    /// <summary>
    /// The result reader calls this for each IBuildResult it reads, and it re-raises the value on
    /// BuildResultSignal.
    /// </summary>
    private void HandleBuildRequest(IBuildResult buildRequest)
    {
      BuildResultSignal.Fire(buildRequest);
    }
  }
}
