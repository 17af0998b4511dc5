// Stand-in for the common WCF library's pool of service clients of one server: each registered contract gets a channel
// over net.tcp to <server address>/<relative address>, closed when its lifetime ends; a call's fault or communication
// failure goes to the pool's exception handler.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.ServiceModel;
using System.ServiceModel.Channels;
using JetBrains.Lifetimes;

namespace JetBrains.Common.WCF.Client
{
  public class ClientsPool
  {
    private readonly string myServerAddress;
    private readonly ICommunicationExceptionHandler myExceptionHandler;
    private readonly Dictionary<Type, object> myServices = new Dictionary<Type, object>();

    /// <summary>The service name tells the server's services apart in the logs.</summary>
    public ClientsPool(string serverAddress, string serviceName, ICommunicationExceptionHandler exceptionHandler)
    {
      myServerAddress = serverAddress.TrimEnd('/');
      ServiceName = serviceName;
      myExceptionHandler = exceptionHandler;
    }

    public string ServiceName { get; }

    public void RegisterService(Lifetime lifetime, ServiceClientEntry entry)
    {
      var binding = new NetTcpBinding(SecurityMode.None, entry.UseReliableSession)
      {
        TransferMode = entry.TransferMode,
        OpenTimeout = entry.OpenTimeout,
        CloseTimeout = entry.CloseTimeout,
        SendTimeout = entry.OperationTimeout,
        ReceiveTimeout = entry.OperationTimeout,
        MaxReceivedMessageSize = int.MaxValue
      };
      var address = new EndpointAddress(myServerAddress + "/" + entry.RelativeServiceAddress);
      var factoryType = entry.CallbackService == null ? typeof(ChannelFactory<>) : typeof(DuplexChannelFactory<>);
      var factory = (ChannelFactory) (entry.CallbackService == null
        ? Activator.CreateInstance(factoryType.MakeGenericType(entry.ContractType), binding, address)
        : Activator.CreateInstance(factoryType.MakeGenericType(entry.ContractType), entry.CallbackService, binding, address));
      var channel = factoryType.MakeGenericType(entry.ContractType).GetMethod("CreateChannel", Type.EmptyTypes).Invoke(factory, null);
      lock (myServices)
        myServices[entry.ContractType] = new HandlingProxy(entry.ContractType, channel, myExceptionHandler).GetTransparentProxy();
      lifetime.OnTermination(() =>
      {
        lock (myServices)
          myServices.Remove(entry.ContractType);
        try
        {
          ((ICommunicationObject) channel).Close();
        }
        catch (Exception)
        {
          ((ICommunicationObject) channel).Abort();
        }
      });
    }

    public TService GetService<TService>()
    {
      lock (myServices)
        return (TService) myServices[typeof(TService)];
    }

    private class HandlingProxy : RealProxy
    {
      private readonly object myChannel;
      private readonly ICommunicationExceptionHandler myHandler;

      public HandlingProxy(Type contractType, object channel, ICommunicationExceptionHandler handler) : base(contractType)
      {
        myChannel = channel;
        myHandler = handler;
      }

      public override IMessage Invoke(IMessage message)
      {
        var call = (IMethodCallMessage) message;
        try
        {
          var arguments = call.Args;
          var result = ((MethodInfo) call.MethodBase).Invoke(myChannel, arguments);
          return new ReturnMessage(result, arguments, arguments.Length, call.LogicalCallContext, call);
        }
        catch (Exception e)
        {
          var cause = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
          try
          {
            if (cause is FaultException fault)
              myHandler.HandleFaultException(fault);
            else if (cause is CommunicationException || cause is TimeoutException || cause is ObjectDisposedException)
              myHandler.HandleException(cause);
            throw cause;
          }
          catch (Exception handled)
          {
            return new ReturnMessage(handled, call);
          }
        }
      }
    }
  }
}
