// Stand-in for the common WCF library's description of one service client of a pool: its contract, its address below
// the pool's, the object that takes its callbacks (for a duplex contract) and its binding's settings.
using System;
using System.ServiceModel;

namespace JetBrains.Common.WCF.Client
{
  public class ServiceClientEntry
  {
    public Type ContractType { get; set; }

    public string RelativeServiceAddress { get; set; }

    public object CallbackService { get; set; }

    public TimeSpan OpenTimeout { get; set; }

    public TimeSpan CloseTimeout { get; set; }

    public TimeSpan OperationTimeout { get; set; }

    public TransferMode TransferMode { get; set; }

    public bool UseReliableSession { get; set; }
  }
}
