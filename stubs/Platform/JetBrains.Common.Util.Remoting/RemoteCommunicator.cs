// Stand-in for the profilers' channel to the external storage process, which makes objects there. The stand-in
// external storage runs in this process: the objects are made here and the references hold them.
using System;

namespace JetBrains.Common.Util.Remoting
{
  public sealed class RemoteCommunicator : IRemoteComm
  {
    public IRemotableReference<T> Build<T>(Func<T> create) => new Reference<T>(create(), this);

    private sealed class Reference<T> : IRemotableReference<T>
    {
      private readonly RemoteCommunicator myComm;

      public Reference(T value, RemoteCommunicator comm)
      {
        Value = value;
        myComm = comm;
      }

      public T Value { get; }

      public IRemoteComm GetComm() => myComm;
    }
  }
}
