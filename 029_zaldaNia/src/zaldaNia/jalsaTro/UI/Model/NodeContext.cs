using System.Collections.Generic;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// The hit tester of a node's ports, as the node's lookup hands it out: a port is hit where its
  /// style's renderer hits it, and lies in a box where that renderer's marquee test says so.
  /// </summary>
  public class NodeContext : IHitTester
  {
    private readonly INode node;

    public NodeContext(INode node)
    {
      this.node = node;
    }

    /// <summary>The last of the node's ports that is hit at <paramref name="location"/>: the one drawn on top.</summary>
    public IPort GetPortAt(PointD location, ICanvasContext ctx)
    {
      IPort hit = null;
      foreach (IPort port in node.Ports)
      {
        if (port.Style.Renderer.GetHitTestable(port, port.Style).IsHit(location, ctx))
        {
          hit = port;
        }
      }
      return hit;
    }

    /// <summary>The node's ports that lie in <paramref name="box"/>.</summary>
    public IEnumerable<IPort> GetPortsInBox(RectD box, ICanvasContext ctx)
    {
      var ports = new List<IPort>();
      foreach (IPort port in node.Ports)
      {
        if (port.Style.Renderer.GetMarqueeTestable(port, port.Style).IsInBox(box, ctx))
        {
          ports.Add(port);
        }
      }
      return ports;
    }
  }
}
