// Stand-in for the task runner framework's channel between the test process and the runner's host: packets (XML elements)
// go out through it, and those that come in are handed to the handlers of its message listener.
namespace JetBrains.MelbeTra.TaskRunnerFramework
{
  public interface IRemoteChannel
  {
    MessageListener MessageListener { get; }

    void SendPacket(string packet);
  }
}
