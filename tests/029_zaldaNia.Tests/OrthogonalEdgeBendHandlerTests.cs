using System;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using NUnit.Framework;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.jalsaTro.UI.Animation;
using zaldaNia.jalsaTro.UI.Input;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.jalsaTro.UI.PortLocationModels;

namespace zaldaNia.Tests
{
  /// <summary>
  /// Orthogonal edge editing asks the bend handler for each segment's orientation; a segment without length takes it
  /// from the closest segment with length, which may be the first one. A layout's transition animation moves the ends
  /// of an edge to the final places of its ports, even of a port that sits on another edge.
  /// </summary>
  public class OrthogonalEdgeBendHandlerTests
  {
    [Test]
    public void ASegmentWithoutLengthTurnsAgainstTheFirstSegment()
    {
      // Source (0,0), a bend at (100,0), the target a hair beside the bend: segment 1 has no length.
      var edge = new EdgeLabelModelTests.Edge(new PointD(0, 0), new PointD(100.005, 0), new PointD(100, 0));

      SegmentOrientation orientation = new OrthogonalEdgeBendHandler().GetSegmentOrientation(null, edge, 1);

      Assert.That(orientation, Is.EqualTo(SegmentOrientation.Vertical));
    }

    [Test]
    public void ALayoutOfAnEdgeEndingAtAnEdgeThatKeepsItsBendsAnimates()
    {
      // The edge from (50,100) ends in the middle of the edge from (0,0) to (100,0); the layout gives bends to it alone.
      var ab = new FoldedEdge(At(0, 0), At(100, 0));
      var fromC = new FoldedEdge(At(50, 100), new Port(SegmentRatioPortLocationModel.Instance.CreateSegmentParameter(0.5, 0), ab));
      var edges = new DefaultCollectionModel<IEdge>();
      edges.Add(ab);
      edges.Add(fromC);
      var bends = new DefaultKeyMap<IEdge, IPoint[]>();
      bends[fromC] = new IPoint[0];

      var animation = new LayoutTransitionAnimation(new Graph(edges).Get(), null, bends, null, null, null, TimeSpan.FromSeconds(1));

      Assert.DoesNotThrow(animation.Initialize);
    }

    private static Port At(double x, double y)
    {
      return new Port(AnchoredPortLocationModel.Instance.CreateParameter(new PointD(x, y)), null);
    }

    /// <summary>A graph of the given edges that looks nothing up.</summary>
    private sealed class Graph : RealProxy
    {
      private readonly IObservableCollection<IEdge> edges;

      public Graph(IObservableCollection<IEdge> edges) : base(typeof(IGraph))
      {
        this.edges = edges;
      }

      public IGraph Get()
      {
        return (IGraph) GetTransparentProxy();
      }

      public override IMessage Invoke(IMessage message)
      {
        var call = (IMethodCallMessage) message;
        return new ReturnMessage(call.MethodName == "get_Edges" ? edges : null, null, 0, call.LogicalCallContext, call);
      }
    }
  }
}
