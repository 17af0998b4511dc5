namespace qAP9
{
  /// <summary>
  /// Computes the node bounds from the edge points and assigns the combined paths to the edges.
  /// </summary>
  internal class IV7q
  {
    private uVcl graphInfo;
    private LqyC graph;
    private QV7c tree;
    private Phhn edges;

    public IV7q(uVcl graphInfo, Phhn edges)
    {
      this.graphInfo = graphInfo;
      graph = (LqyC)(object) this.graphInfo.e();
      tree = this.graphInfo.d();
      this.edges = edges;
    }

    public static void a(uVcl graphInfo, Phhn edges)
    {
      new IV7q(graphInfo, edges).c();
    }

    /// <summary>
    /// Computes the node bounds, then assigns the edge paths.
    /// </summary>
    public virtual void c()
    {
      ComputeNodeBounds();
      AssignEdgePaths();
    }
    
    private void AssignEdgePaths()
    {
      fqJR edgeSegmentsEnum = edges.thhs();
      while (edgeSegmentsEnum.vj5N())
      {
        zaldaNia.Algorithms.Edge drei = edgeSegmentsEnum.SjnK;
        if (!graph.SjbO(drei))
        {
          graph.Ajbj(drei);
        }

        qqOh path;
        Phhn replacements = graphInfo.Cjof(drei);
        if (replacements == null)
        {
          path = BuildPath(drei);
        }
        else
        {
          path = BuildPath(replacements.Vhha());
          path.WqOY(BuildPath(replacements.RhhD()));
        }

        graph.Ija7(drei, (fhpl) path.HqOL);
        graph.djak(drei, (fhpl) path.AqOs);
        path.WqOM(path.kqOD);
        path.WqOM(path.TqOI);
        graph.hjaE(drei, path);
        edgeSegmentsEnum.fj57();
      }
    }

    /// <summary>
    /// Collects the source point, the bend points and the target point of the segments that form the given edge.
    /// </summary>
    private qqOh BuildPath(zaldaNia.Algorithms.Edge edge)
    {
      qqOh points = new qqOh();
      Phhn segments = null;

      zaldaNia.Algorithms.Edge original = graphInfo.sjo8(edge);
      if (original != null) 
      {
        segments = graphInfo.e(original);
        fqJR segmentEnum = segments.thhs();
        while (segmentEnum.vj5N())
        {
          zaldaNia.Algorithms.Edge segment = segmentEnum.SjnK;
          if (graphInfo.NjeW(segment))
          {
            segments.Remove(segment);
          }
          segmentEnum.fj57();
        }
      } 
      else 
      {
        segments = graphInfo.e(edge);
      }

      if (segments == null) 
      {
        segments = new Phhn(edge);
      }

      fqJR edgeSegmentsEnum = segments.thhs();
      edgeSegmentsEnum.nj5c();
      points.Add(graph.ajbS(edgeSegmentsEnum.SjnK));
      while (edgeSegmentsEnum.vj5N())
      {
        zaldaNia.Algorithms.Edge drei = edgeSegmentsEnum.SjnK;
        points.WqOY(graph.tja0(drei));
        edgeSegmentsEnum.fj57();
      }

      edgeSegmentsEnum.wj5d();
      points.XqOG(graph.wjaN(edgeSegmentsEnum.SjnK));
      return points;
    }

    /// <summary>
    /// Determines the bounds of each visited node from the points of its edges.
    /// </summary>
    private void ComputeNodeBounds()
    {
      cVkA.c((IVNK) new NodeBoundsVisitor(this), (FV7t) tree);
    }

    /// <summary>
    /// Sets the size and location of each visited node to the bounding box of its edges' points.
    /// </summary>
    private class NodeBoundsVisitor : IVNK
    {
      private readonly IV7q owner;

      public virtual void ejoa(lV7L treeNode)
      {
        if (treeNode.hl())
        {
          return;
        }
        if (treeNode.hk())
        {
          return;
        }
        rAp6 node = ((nV7W) treeNode).a();
        owner.graph.Ajbj(node);

        double minX = double.MaxValue;
        double maxX = double.MinValue;
        double minY = double.MaxValue;
        double maxY = double.MinValue;

        fqJR nodeEdgesEnum = owner.graphInfo.sj2T(node).thhs();
        while (nodeEdgesEnum.vj5N()) 
        {
          zaldaNia.Algorithms.Edge nodeEdge = nodeEdgesEnum.SjnK;
          qhmN pointEnum = owner.graph.VjaT(nodeEdge).Points();
          while (pointEnum.vj5N())
          {
            double x = pointEnum.CjDf.X;
            double y = pointEnum.CjDf.Y;
            if (x < minX) 
            {
              minX = x;
            }
            if (x > maxX) 
            {
              maxX = x;
            }
            if (y < minY) 
            {
              minY = y;
            }
            if (y > maxY) 
            {
              maxY = y;
            }
            pointEnum.fj57();
          }
          nodeEdgesEnum.fj57();
        }
        owner.graph.Mjem(node, maxX - minX, maxY - minY);
        owner.graph.Hje1(node, minX, minY);
      }

      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="owner">The given <see cref="IV7q"/> instance</param>
      internal NodeBoundsVisitor(IV7q owner)
      {
        this.owner = owner;
      }
    }
  }
}
