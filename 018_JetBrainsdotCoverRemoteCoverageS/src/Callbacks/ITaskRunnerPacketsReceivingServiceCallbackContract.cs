/*
 * WCF callback contract that pushes a string packet, tagged with its run id, to the client.
 */
using System.ServiceModel;

namespace JetBrains.dotCover.RemoteCoverageServer.Api.Callbacks
{
  public interface ITaskRunnerPacketsReceivingServiceCallbackContract
  {
    [OperationContract]
    void AcceptPacket(string runId, string packet);
  }
}
