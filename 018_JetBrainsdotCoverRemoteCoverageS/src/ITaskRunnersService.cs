/*
 * WCF contract for driving task runners by run id. One-way calls send an XML packet or request a
 * stop without waiting for a reply.
 */
using System;
using System.ServiceModel;

namespace JetBrains.dotCover.RemoteCoverageServer.Api
{
  [ServiceContract]
  public interface ITaskRunnersService
  {
    [OperationContract(IsOneWay = true)]
    void SendPacketToTaskRunner(string runId, string xml);

    [OperationContract(IsOneWay = true)]
    void StopTaskRunner(string runId);

    /// <summary>
    /// Asynchronous Begin/End pair for waiting on a runner to stop. The End method has no attribute
    /// because WCF pairs it with Begin.
    /// </summary>
    [OperationContract(AsyncPattern = true)]
    IAsyncResult BeginWaitTaskRunnerToStop(string runId, AsyncCallback callback, object state);

    void EndWaitTaskRunnerToStop(IAsyncResult asyncResult);
  }
}
