// Stand-in for the common WCF library's handler of what a service call throws: a fault the service sent, or a failure
// of the communication.
using System;
using System.ServiceModel;

namespace JetBrains.Common.WCF
{
  public interface ICommunicationExceptionHandler
  {
    void HandleFaultException(FaultException e);

    void HandleException(Exception e);
  }
}
