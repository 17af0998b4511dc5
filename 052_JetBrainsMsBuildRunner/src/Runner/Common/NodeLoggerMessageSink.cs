/*
 * Write-only end of a per-node logger channel. The constructor opens a shared-memory writer whose
 * name is built from the id and the node number, and Send writes each non-null build event into
 * it.
 */
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.MsBuildRunner.Protocol.Connections;
using JetBrains.MsBuildRunner.Runner.SolutionBuilder.BuildEvents;
using JetBrains.Util.Threading.Mmf;

namespace JetBrains.MsBuildRunner.Runner.Common
{
  // MelbeTra disable once UnusedMember.Global
  public class NodeLoggerMessageSink
  {
    private readonly SharedMemoryMessageWriter<IBuildEventArgsInfo> mySharedMemoryMessageWriter;

    public NodeLoggerMessageSink(Lifetime lifetime, string id, int nodeId)
    {
      // Unlike the connection points, this does not go through the out-of-memory retry, so an
      // allocation failure propagates out of the constructor.
      mySharedMemoryMessageWriter =
        new SharedMemoryMessageWriter<IBuildEventArgsInfo>(lifetime,
          ControllerPointsUtil.GetLoggerToControllerTaskPointName(id, nodeId),
          ControllerPointsUtil.MessageSerializedSizeLimit);
    }

    public void Send([CanBeNull] IBuildEventArgsInfo message)
    {
      if (message == null)
        return;

      mySharedMemoryMessageWriter.SendMessage(message);
    }
  }
}
