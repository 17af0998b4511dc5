using System.ServiceModel;
using JetBrains.dotCover.RemoteCoverageServer.Api.Callbacks;

namespace JetBrains.dotCover.RemoteCoverageServer.Api
{
  /// <summary>
  /// A service whose clients receive task runner packets through its callback contract.
  /// </summary>
  [ServiceContract(CallbackContract = typeof(ITaskRunnerPacketsReceivingServiceCallbackContract))]
  public interface ITaskRunnerPacketsReceivingService
  {
  }
}
