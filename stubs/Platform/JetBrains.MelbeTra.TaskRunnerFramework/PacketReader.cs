// Stand-in for the task runner framework's reader of the packets of one run: the element's name and attributes; a
// packet with an "id" attribute is for the task of that id, the same task for each packet of the run that names it.
using System.Collections.Generic;
using System.Xml;

namespace JetBrains.MelbeTra.TaskRunnerFramework
{
  public class PacketReader
  {
    private readonly Dictionary<string, RemoteTask> myTasks = new Dictionary<string, RemoteTask>();

    /// <summary>Reads the packet's element; the reader is left on it.</summary>
    public PacketData ReadPacket(XmlReader reader)
    {
      reader.MoveToContent();
      var attributes = new Dictionary<string, string>();
      for (var more = reader.MoveToFirstAttribute(); more; more = reader.MoveToNextAttribute())
        attributes[reader.Name] = reader.Value;
      reader.MoveToElement();
      RemoteTask task = null;
      if (attributes.TryGetValue("id", out var id) && !myTasks.TryGetValue(id, out task))
        myTasks[id] = task = new RemoteTask(id, false);
      return new PacketData(reader.Name, attributes, task);
    }
  }
}
