using System;
using NUnit.Framework;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.jalsaTro.UI.Drawing.Common;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.jalsaTro.UI.PortLocationModels;

namespace zaldaNia.Tests
{
  /// <summary>
  /// A port model of given places: of the parameters added to it, the one nearest a wanted location is chosen, and a
  /// port made with it sits where the added parameter puts it; a parameter it did not make is refused.
  /// </summary>
  public class CompositePortLocationModelTests
  {
    [Test]
    public void TheParameterNearestTheLocationIsChosenAndThePortSitsWhereItPutsIt()
    {
      var graph = new DefaultGraph();
      INode node = graph.CreateNode(new RectD(0, 0, 100, 50));
      var model = new CompositePortLocationModel();
      IPortLocationModelParameter top = model.AddParameter2(NodeScaledPortLocationModel.Instance.CreateScaledParameter(new PointD(0, -0.5)));
      IPortLocationModelParameter bottom = model.AddParameter2(NodeScaledPortLocationModel.Instance.CreateScaledParameter(new PointD(0, 0.5)));

      Assert.That(model.CreateParameter(node, new PointD(60, 5)), Is.SameAs(top));
      IPortLocationModelParameter chosen = model.CreateParameter(node, new PointD(60, 45));
      Assert.That(chosen, Is.SameAs(bottom));

      IPort port = graph.AddPort(node, chosen, VoidPortStyle.Instance, null);
      Assert.That(port.Location.X, Is.EqualTo(50).Within(1e-9));
      Assert.That(port.Location.Y, Is.EqualTo(50).Within(1e-9));
    }

    [Test]
    public void AParameterOfAnotherModelIsRefused()
    {
      var graph = new DefaultGraph();
      INode node = graph.CreateNode(new RectD(0, 0, 100, 50));
      IPort port = graph.AddPort(node, NodeScaledPortLocationModel.NodeCenterAnchored, VoidPortStyle.Instance, null);

      Assert.Throws<ArgumentOutOfRangeException>(() => new CompositePortLocationModel().GetLocation(port, NodeScaledPortLocationModel.NodeCenterAnchored));
    }
  }
}
