// Stand-in for the profilers' reference to an object that lives in another process, and the channel to it.
namespace JetBrains.Common.Util.Remoting
{
  public interface IRemotableReference<out T>
  {
    T Value { get; }

    IRemoteComm GetComm();
  }
}
