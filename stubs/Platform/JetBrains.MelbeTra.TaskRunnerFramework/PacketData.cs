// Stand-in for the task runner framework's packet as read: its element's name, its attributes and the task it is for.
using System.Collections.Generic;

namespace JetBrains.MelbeTra.TaskRunnerFramework
{
  public class PacketData
  {
    public PacketData(string packetName, IDictionary<string, string> attributes, RemoteTask remoteTask)
    {
      PacketName = packetName;
      Attributes = attributes;
      RemoteTask = remoteTask;
    }

    public string PacketName { get; }

    public IDictionary<string, string> Attributes { get; }

    /// <summary>Null for a packet that is for no task.</summary>
    public RemoteTask RemoteTask { get; }
  }
}
