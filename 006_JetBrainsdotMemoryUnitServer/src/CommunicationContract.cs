/*
 * Holds the shared named-pipe settings: an address built from the service type's name and the
 * instance name, and a binding with no timeouts and the largest message size.
 */
using System;
using System.ServiceModel;

namespace JetBrains.dotMemoryUnit.Server
{
  public static class CommunicationContract
  {
    private const string AddressTemplate = @"net.pipe://localhost/dotMemoryUnit/{0}/{1}";

    public static string CreateAddress<TService>(string instanceName)
    {
      return string.Format(AddressTemplate, typeof(TService).Name, instanceName);
    }

    public static readonly NetNamedPipeBinding Binding = new NetNamedPipeBinding
    {
      OpenTimeout = TimeSpan.MaxValue,
      CloseTimeout = TimeSpan.MaxValue,
      SendTimeout = TimeSpan.MaxValue,
      ReceiveTimeout = TimeSpan.MaxValue,
      MaxReceivedMessageSize = int.MaxValue
    };
  }
}
