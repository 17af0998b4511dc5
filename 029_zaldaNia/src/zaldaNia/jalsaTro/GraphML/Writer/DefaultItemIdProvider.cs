using System.Collections.Generic;
using System.Globalization;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.GraphML.Writer
{
  /// <summary>
  /// Gives the GraphML ids of one write: <c>G</c> for the graph, <c>n0</c>, <c>n1</c>, … for the
  /// nodes and <c>e0</c>, … for the edges in the order they are asked for, and <c>p0</c>, … for
  /// the ports, numbered within their owner.
  /// </summary>
  public class DefaultItemIdProvider : IIdGenerator
  {
    private readonly Dictionary<object, string> ids = new Dictionary<object, string>();
    private int nodeCount;
    private int edgeCount;

    public string GetGraphId(IGraph graph, IWriteContext context)
    {
      return "G";
    }

    public string GetNodeId(INode node, IWriteContext context)
    {
      return Get(node, "n", ref nodeCount);
    }

    public string GetEdgeId(IEdge edge, IWriteContext context)
    {
      return Get(edge, "e", ref edgeCount);
    }

    public string GetPortId(IPort port, IWriteContext context)
    {
      string id;
      if (!ids.TryGetValue(port, out id))
      {
        int index = 0;
        foreach (IPort other in port.Owner.Ports)
        {
          if (other == port) break;
          index++;
        }
        id = "p" + index.ToString(CultureInfo.InvariantCulture);
        ids[port] = id;
      }
      return id;
    }

    private string Get(object item, string prefix, ref int count)
    {
      string id;
      if (!ids.TryGetValue(item, out id))
      {
        id = prefix + (count++).ToString(CultureInfo.InvariantCulture);
        ids[item] = id;
      }
      return id;
    }
  }
}
