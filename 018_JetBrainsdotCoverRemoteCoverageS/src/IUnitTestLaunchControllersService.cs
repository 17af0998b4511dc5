/*
 * WCF duplex contract for unit test launches, which also inherits the packet-receiving operations.
 * A client creates a launch controller with its session, workspace, and coverage and attribute
 * filters. It then asks the controller to cover runs, abort them and finish the launch, and the
 * server replies through the callback contract.
 */
using System.ServiceModel;
using System.Threading.Tasks;

using JetBrains.dotCover.RemoteCoverageServer.Api.Callbacks;
using JetBrains.dotCover.Workspace.Contract;
using JetBrains.dotCover.Workspace.Contract.Filtering;

namespace JetBrains.dotCover.RemoteCoverageServer.Api
{
  [ServiceContract(CallbackContract = typeof(IUnitTestLaunchControllersServiceCallbackContract))]
  [ServiceKnownType(typeof(CustomEnumerable<CoverageFilter>))]
  [ServiceKnownType(typeof(CustomEnumerable<AttributeFilter>))]
  public interface IUnitTestLaunchControllersService : ITaskRunnerPacketsReceivingService
  {
    [OperationContract]
    void CreateUnitTestLaunchController(string clientId, string sessionId, string launchId,
      string workspaceIdString, CoverageFilterSet coverageFilters, AttributeFilterSet attributeFilters);

    /// <summary>
    /// Returning Task makes this a task-based asynchronous WCF operation.
    /// </summary>
    [OperationContract]
    Task CoverTaskRunner(string launchId, string runId, string runnerName);

    [OperationContract]
    void AbortRun(string launchId, string runId);

    [OperationContract]
    Task BeforeLaunchFinished(string launchId);
  }
}
