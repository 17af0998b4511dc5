/*
 * WCF contract that obtains a workspace host as a string asynchronously and releases a workspace
 * by id.
 */
using System.ServiceModel;
using System.Threading.Tasks;

namespace JetBrains.dotCover.RemoteCoverageServer.Api
{
  [ServiceContract]
  public interface IWorkspaceHostsService
  {
    [OperationContract]
    Task<string> GetWorkspaceHostAsync();

    [OperationContract]
    void ReleaseWorkspaceHost(string workspaceId);
  }
}
