// Stand-in for the task runner framework's handler of the packets of one name that come in over the channel.
using System.Collections.Generic;
using System.Xml;

namespace JetBrains.MelbeTra.TaskRunnerFramework
{
  public interface ITaskRunnerPacketHandler
  {
    string PacketName { get; }

    /// <summary>Takes a packet: its attributes, and the reader on its element.</summary>
    void Accept(RemoteTask remoteTask, IDictionary<string, string> attributes, XmlReader reader, IRemoteChannel remoteChannel);
  }
}
