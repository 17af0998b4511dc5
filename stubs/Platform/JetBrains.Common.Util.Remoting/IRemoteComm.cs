// Stand-in for the profilers' channel to a process that holds remote objects.
namespace JetBrains.Common.Util.Remoting
{
  public interface IRemoteComm
  {
  }
}
