/*
 * WCF callback contract through which the server calls back into a connected client.
 */
using System.ServiceModel;

namespace JetBrains.dotCover.RemoteCoverageServer.Api.Callbacks
{
  public interface IClientRegistrationServiceCallbackContract
  {
    [OperationContract]
    void CheckClientAvailability();
  }
}
