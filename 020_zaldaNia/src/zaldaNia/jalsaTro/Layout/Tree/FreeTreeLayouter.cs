/*
 * Gives every descendant of a subtree this same placer and lays out each node's children without
 * moving them relative to the parent. CreateRootShape creates a subtree shape for each child in
 * out-edge order, attaches it to the root shape and builds its edge routing. ConfigurePorts then
 * sets port sides from the parent connector direction and the parent port constraint's side.
 * CreateLayoutStrategy returns a DescendantDataSetter whose Configure call walks the tree below
 * the current root.
 */
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout.Tree
{
  public class FreeTreeLayouter : NodePlacerBase
  {
    public FreeTreeLayouter()
      : base(Matrix.Default)
    {
    }

    /// <summary>
    /// Every child is given ConnectorSide.None.
    /// </summary>
    protected override ConnectorSide GetChildConnectorDirection(Node child)
    {
      return ConnectorSide.None;
    }

    protected override TransformableShape CreateRootShape(Node localRoot, ConnectorSide parentConnectorDirection)
    {
      TransformableShape result = CreateNodeShape(localRoot);
      if (localRoot.OutDegree != 0)
      {
        // The cursor visits the out-edges in order; each child's shape is attached to result
        // before its edge routing is built, and no placement call moves it.
        var edges = localRoot.CreateOutEdgeCursor();
        while (edges.Ok)
        {
          var eh = edges.Edge;
          var alternateChild = eh.Target;
          TransformableShape alternateChildSubTree = CreateSubtreeShape(alternateChild);
          result.AddChild(alternateChildSubTree);
          my.EdgeRouting edgeLayout = CreateEdgeLayout(eh, alternateChildSubTree);
          edgeLayout.d(0);
          alternateChildSubTree.UpdateShape();
          edgeLayout.b();
          edges.Next();
        }

        ConfigurePorts(localRoot, (sbyte) parentConnectorDirection, result);
        return result;
      }

      ConfigurePorts(localRoot, (sbyte) parentConnectorDirection, result);
      return result;
    }

    private void ConfigurePorts(Node localRoot, sbyte parentConnectorDirection, TransformableShape shape)
    {
      // A node with no incoming edge returns before the port setter is created, so the root of the
      // whole tree gets neither a CreateSubtreeLayout call nor an UpdateShape from here.
      if (localRoot.FirstInEdge == null)
      {
        return;
      }

      var portConstraint = GetParentPortConstraint(localRoot);
      var portSides = CreateSubtreeLayout(localRoot, shape);
      var side = (sbyte) portConstraint.Side;
      // parentConnectorDirection picks a case from 0 to 3 and the branches compare the side value;
      // a side that matches no branch gets only the closing call with argument 1.
      switch (parentConnectorDirection)
      {
        case 0:
          if (side == 4)
          {
            portSides.e(0, true);
          }
          else if (side == 2)
          {
            portSides.b(0, true);
            portSides.d(0, true);
          }
          else if (side == 8)
          {
            portSides.d(0, true);
          }

          portSides.d(1);
          break;
        case 1:
          if (side == 1)
          {
            portSides.c(1, true);
          }
          else if (side == 2)
          {
            portSides.b(0, true);
          }
          else if (side == 8)
          {
            portSides.d(0, true);
            portSides.c(1, true);
          }

          portSides.g(1);
          break;
        case 2:
          if (side == 4)
          {
            portSides.e(0, true);
          }
          else if (side == 1)
          {
            portSides.c(0, true);
            portSides.d(1, true);
          }
          else if (side == 8)
          {
            portSides.d(1, true);
          }

          portSides.b(1);
          break;
        case 3:
          if (side == 4)
          {
            portSides.e(0, true);
            portSides.c(1, true);
          }
          else if (side == 1)
          {
            portSides.c(0, true);
          }
          else if (side == 2)
          {
            portSides.b(0, true);
          }

          portSides.e(1);
          break;
      }

      shape.UpdateShape();
    }

    /// <summary>
    /// The strategy keeps only this placer and currentRoot; layouter and graph are not passed on.
    /// </summary>
    public override ISubtreeLayoutStrategy CreateLayoutStrategy(GenericTreeLayouter layouter, LayoutGraph graph, Node currentRoot)
    {
      return new DescendantDataSetter(this, currentRoot);
    }

    private sealed class DescendantDataSetter : ISubtreeLayoutStrategy
    {
      private readonly Node root;
      private readonly FreeTreeLayouter placer;

      public DescendantDataSetter(FreeTreeLayouter placer, Node root)
      {
        this.placer = placer;
        this.root = root;
      }

      public void Configure(DoubleDataProvider nodePlacerDataProvider, DoubleDataProvider portAssignmentDataProvider, DoubleDataProvider childComparatorProvider)
      {
        SetDescendantData(root, nodePlacerDataProvider);
      }

      /// <summary>
      /// Depth-first: each child of node is set to this placer in the provider before its own
      /// children are visited, so node itself is never set, and recursion goes as deep as the
      /// subtree is tall.
      /// </summary>
      internal void SetDescendantData(Node node, DoubleDataProvider nodePlacerDataProvider)
      {
        var edge = node.FirstOutEdge;
        while (edge != null)
        {
          nodePlacerDataProvider.Set(edge.Target, placer);
          SetDescendantData(edge.Target, nodePlacerDataProvider);
          edge = edge.NextOutEdge;
        }
      }

      public void trrobokcodo()
      {
      }
    }
  }
}
