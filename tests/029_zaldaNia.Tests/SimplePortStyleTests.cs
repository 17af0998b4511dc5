using System;
using NUnit.Framework;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.jalsaTro.UI.PortLocationModels;

namespace zaldaNia.Tests
{
  /// <summary>
  /// The simple port style draws a small dot at its port: the port is hit on the dot, within the canvas's hit radius
  /// of it, and not beside it.
  /// </summary>
  public class SimplePortStyleTests
  {
    [Test]
    public void APortIsHitOnItsDotWithinTheHitRadius()
    {
      var graph = new DefaultGraph();
      INode node = graph.CreateNode(new RectD(0, 0, 100, 50));
      var style = new SimplePortStyle();
      IPort port = graph.AddPort(node, NodeScaledPortLocationModel.NodeCenterAnchored, style, null);

      IHitTestable hitTest = style.Renderer.GetHitTestable(port, style);
      Assert.That(hitTest.IsHit(new PointD(50, 25), new Context(0)), Is.True);
      Assert.That(hitTest.IsHit(new PointD(52.5, 25), new Context(0)), Is.False);
      Assert.That(hitTest.IsHit(new PointD(52.5, 25), new Context(1)), Is.True);
      Assert.That(hitTest.IsHit(new PointD(60, 25), new Context(1)), Is.False);
    }

    // The canvas as a hit test sees it: its hit radius, nothing else.
    private sealed class Context : ICanvasContext
    {
      private readonly double radius;

      public Context(double radius)
      {
        this.radius = radius;
      }

      public double Zoom { get { return 1; } }
      public double HitTestRadius { get { return radius; } }
      public object Lookup(Type type) { return null; }
    }
  }
}
