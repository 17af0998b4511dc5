/*
 * WCF contract with one operation that returns a System.Version from the server.
 */
using System;
using System.ServiceModel;

namespace JetBrains.dotCover.RemoteCoverageServer.Api
{
  [ServiceContract]
  public interface IVersionService
  {
    [OperationContract]
    Version GetVersion();
  }
}
