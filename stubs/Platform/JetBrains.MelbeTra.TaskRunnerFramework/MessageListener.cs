// Stand-in for the task runner framework's listener of a channel: each packet that comes in goes to the handlers
// registered for its element's name, with its attributes and a reader on the element.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace JetBrains.MelbeTra.TaskRunnerFramework
{
  public class MessageListener
  {
    private readonly List<ITaskRunnerPacketHandler> myHandlers = new List<ITaskRunnerPacketHandler>();

    public void RegisterPacketHandler(ITaskRunnerPacketHandler handler)
    {
      lock (myHandlers)
        myHandlers.Add(handler);
    }

    /// <summary>Hands a packet that came in over the channel, for the task given if any, to the handlers of its name.</summary>
    public void Receive(IRemoteChannel channel, string packet, RemoteTask remoteTask = null)
    {
      using (var reader = XmlReader.Create(new StringReader(packet)))
      {
        reader.MoveToContent();
        var attributes = new Dictionary<string, string>();
        for (var more = reader.MoveToFirstAttribute(); more; more = reader.MoveToNextAttribute())
          attributes[reader.Name] = reader.Value;
        reader.MoveToElement();
        ITaskRunnerPacketHandler[] handlers;
        lock (myHandlers)
          handlers = myHandlers.Where(h => h.PacketName == reader.LocalName).ToArray();
        foreach (var handler in handlers)
          handler.Accept(remoteTask, attributes, reader, channel);
      }
    }
  }
}
