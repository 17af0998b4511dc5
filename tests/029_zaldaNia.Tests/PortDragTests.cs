using NUnit.Framework;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Support;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.jalsaTro.UI.PortLocationModels;

namespace zaldaNia.Tests
{
  /// <summary>
  /// A port dragged by the handle its lookup gives (the registry's port drag handler): it follows the drag, ends in its own
  /// model at the drop point, and the drag is one undo step; a cancelled drag leaves the port with the parameter it had.
  /// </summary>
  public class PortDragTests
  {
    private DefaultGraph myGraph;
    private IPort myPort;
    private IInputModeContext myContext;

    [SetUp]
    public void CreatePort()
    {
      myGraph = new DefaultGraph { UndoEngineEnabled = true };
      INode node = myGraph.CreateNode(new RectD(0, 0, 100, 100));
      myPort = myGraph.CreatePort(node, NodeScaledPortLocationModel.NodeCenterAnchored);
      myContext = new InputModeContext2(null, null, Lookups.Single(myGraph, typeof(IGraph)));
      // The diagram as it is shown: its undo history starts after the port was made.
      myGraph.Get<UndoEngine>().Clear();
    }

    [Test]
    public void ADraggedPortMovesInOneUndoStep()
    {
      IHandle handle = myPort.Get<IHandle>();
      handle.InitializeDrag(myContext);
      handle.HandleMove(myContext, new PointD(50, 50), new PointD(70, 55));
      AssertAt(70, 55, "the port follows the drag");
      handle.HandleMove(myContext, new PointD(50, 50), new PointD(80, 60));
      handle.DragFinished(myContext, new PointD(50, 50), new PointD(80, 60));

      AssertAt(80, 60, "the port ends at the drop point");
      Assert.That(myPort.LocationModelParameter.Model, Is.SameAs(NodeScaledPortLocationModel.Instance), "dropped in its own model");
      myGraph.Get<UndoEngine>().Undo();
      AssertAt(50, 50, "one undo puts the port back");
    }

    [Test]
    public void ACancelledDragLeavesThePortWithItsParameter()
    {
      IPortLocationModelParameter original = myPort.LocationModelParameter;
      IHandle handle = myPort.Get<IHandle>();
      handle.InitializeDrag(myContext);
      handle.HandleMove(myContext, new PointD(50, 50), new PointD(80, 60));
      handle.CancelDrag(myContext, new PointD(50, 50));

      Assert.That(myPort.LocationModelParameter, Is.SameAs(original));
    }

    private void AssertAt(double x, double y, string message)
    {
      Assert.That(new[] { myPort.Location.X, myPort.Location.Y }, Is.EqualTo(new[] { x, y }).Within(1e-9), message);
    }
  }
}
