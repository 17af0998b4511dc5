// Stand-in for the task runner framework's executor helpers: a line of the run's log, sent to the runner's host as a
// "log" packet over the channel.
using System.Xml.Linq;

namespace JetBrains.MelbeTra.TaskRunnerFramework
{
  public static class TaskExecutor
  {
    public static void Log(IRemoteChannel remoteChannel, string message, bool isError)
    {
      remoteChannel.SendPacket(new XElement("log", new XAttribute("error", isError), message).ToString(SaveOptions.DisableFormatting));
    }
  }
}
