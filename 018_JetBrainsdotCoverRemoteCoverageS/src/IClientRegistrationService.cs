/*
 * WCF duplex contract where a client registers and unregisters by id. The server can reach the
 * client through the declared callback contract.
 */
using JetBrains.dotCover.RemoteCoverageServer.Api.Callbacks;

using System.ServiceModel;

namespace JetBrains.dotCover.RemoteCoverageServer.Api
{
  [ServiceContract(CallbackContract = typeof(IClientRegistrationServiceCallbackContract))]
  public interface IClientRegistrationService 
  {
    [OperationContract]
    void RegisterClient(string clientId);

    [OperationContract]
    void UnregisterClient(string clientId);
  }
}
