using System.Windows.Media;
namespace zxGs
{
  public class HgHW:mx2Q
  {
    private ox6I graph;
    private Fxkm nodeStyle;
    private Fxkm groupNodeStyle;
    private ExDs edgeStyle;
    public HgHW([Fxfb] ox6I graph)
    {
      if(graph == null)
      {
        throw new System.ArgumentNullException("graph");
      }
      this.graph = graph;
      // Default look: gray boxes with black outlines, containers transparent with light gray
      // outlines so their contents stay visible, and black edges.
      NodeStyle = new SimpleNodeStyle(System.Windows.Media.Brushes.Gray, zaldaNia.Controls.Pens.Black);
      XgHV = new SimpleNodeStyle(System.Windows.Media.Brushes.Transparent, zaldaNia.Controls.Pens.LightGray);
      EdgeStyle = new SimpleEdgeStyle(zaldaNia.Controls.Pens.Black);
    }
    [CanBeNull] public Fxkm NodeStyle
    {
      get
      {
        return nodeStyle;
      }
      set
      {
        nodeStyle = value;
      }
    }
    [CanBeNull] public Fxkm XgHV
    {
      get
      {
        return groupNodeStyle;
      }
      set
      {
        groupNodeStyle = value;
      }
    }
    [CanBeNull] public ExDs EdgeStyle
    {
      get
      {
        return edgeStyle;
      }
      set
      {
        edgeStyle = value;
      }
    }
    [Fxfb] internal ox6I Graph
    {
      get
      {
        return graph;
      }
      // Null is rejected so that visual creation and updates can always enumerate the graph.
      set
      {
        if(value == null)
        {
          throw new System.ArgumentNullException("value");
        }
        graph = value;
      }
    }
    private System.Collections.Generic.IEnumerable<zaldaNia.Graph.INode> GetNodes()
    {
      // Only in this case is the parent-before-child order built; otherwise the flat node
      // collection is used as it comes.
      if(zxzq.yxzO(graph).CxzK())
      {
        return GetNodesHierarchically();
      }
      return graph.bS6c;
    }
    /// <summary>
    /// Preorder walk, so every container comes before its contents and contents draw on top of it.
    /// Example: roots A and B, with A holding a1 and a2, gives A, a1, a2, B.
    /// </summary>
    [Fxfb] private System.Collections.Generic.IEnumerable<zaldaNia.Graph.INode> GetNodesHierarchically()
    {
      System.Collections.Generic.List<zaldaNia.Graph.INode> list = new System.Collections.Generic.List<zaldaNia.Graph.INode>();
      System.Collections.Generic.List<zaldaNia.Graph.INode> stack = new System.Collections.Generic.List<zaldaNia.Graph.INode>();
      // Pushed in reverse so the first root is popped first.
      stack.AddRange(System.Linq.Enumerable.Reverse<zaldaNia.Graph.INode>(graph.j0jn(null)));
      while(stack.Count > 0)
      {
        zaldaNia.Graph.INode current = stack[stack.Count - 1];
        stack.RemoveAt(stack.Count - 1);
        list.Add(current);
        if(graph.z0jh(current))
        {
          zaldaNia.Utils.IListEnumerable<zaldaNia.Graph.INode> successors = graph.j0jn(current);
          if(successors.Count > 0)
          {
            // need to reverse here so that we preserve the "original" order as defined in the tree structure
            stack.AddRange(System.Linq.Enumerable.Reverse<zaldaNia.Graph.INode>(successors));
          }
        }
      }
      return list;
    }
    /// <summary>
    /// A null style means no visual and no slot in the node group for this node.
    /// </summary>
    [CanBeNull] protected virtual Fxkm E0ku([Fxfb] zaldaNia.Graph.INode node)
    {
      // void node style, return null to not paint it
      if(node.Style is zaldaNia.Graph.Styles.VoidNodeStyle)
      {
        return null;
      }
      // normal node
      return NodeStyle;
    }
    [CanBeNull] protected virtual Fxkm v0AP([Fxfb] zaldaNia.Graph.INode node)
    {
      // void node style, return null to not paint it
      if(node.Style is zaldaNia.Graph.Styles.VoidNodeStyle)
      {
        return null;
      }
      // normal node
      return XgHV;
    }
    /// <summary>
    /// A null style means no visual and no slot in the edge group for this edge.
    /// </summary>
    [CanBeNull] protected virtual ExDs w0AD([Fxfb] txO9 edge)
    {
      // void edge style, return null to not paint it
      if(edge.Style is zaldaNia.Graph.Styles.VoidEdgeStyle)
      {
        return null;
      }
      // normal edge
      return EdgeStyle;
    }
    System.Windows.Media.Visual mx2Q.CreateVisual(BxAn context)
    {
      GraphVisual visual = new GraphVisual(this);
      visual.CreateChildren(context);
      return visual;
    }
    [CanBeNull] protected virtual mx2Q Y0Am([Fxfb] BxAn context, [Fxfb] zaldaNia.Graph.INode node)
    {
      Fxkm style = E0ku(node);
      return style != null ? style.Renderer.GetVisualCreator(node, style) : null;
    }
    [CanBeNull] protected virtual mx2Q b0As([Fxfb] BxAn context, [Fxfb] zaldaNia.Graph.INode node)
    {
      Fxkm style = v0AP(node);
      return style != null ? style.Renderer.GetVisualCreator(node, style) : null;
    }
    [CanBeNull] protected virtual mx2Q P0An([Fxfb] BxAn context, [Fxfb] txO9 edge)
    {
      ExDs style = w0AD(edge);
      return style != null ? style.Renderer.GetVisualCreator(edge, style) : null;
    }
    System.Windows.Media.Visual mx2Q.UpdateVisual(BxAn context, System.Windows.Media.Visual oldVisual)
    {
      // Any other visual type cannot be updated in place, so a full new one is built.
      GraphVisual visual = oldVisual as GraphVisual;
      if(visual == null)
      {
        // this is not our visual! create a new one
        return ((mx2Q)this).CreateVisual(context);
      }
      visual.UpdateChildren(context);
      return visual;
    }
    /// <summary>
    /// Helper class that defines the style for nodes in this graph.
    /// </summary>
    private class SimpleNodeStyle:Fxkm, System.ICloneable, Nxna, mx2Q, Lx1I
    {
      private System.Windows.Media.Brush fill;
      private System.Windows.Media.Pen outline;
      private zaldaNia.Graph.INode node;
      /// <summary>
      /// Initializes a new instance of the <see cref="SimpleNodeStyle"/> class.
      /// </summary>
      public SimpleNodeStyle(System.Windows.Media.Brush fill, System.Windows.Media.Pen outline)
      {
        this.fill = fill;
        this.outline = outline;
      }
      /// <summary>
      /// Implements the <see cref="System.ICloneable.Clone"/> method by a shallow clone as it doesn't need a deeper
      ///               implementation. 
      /// </summary>
      public object Clone()
      {
        // A shallow copy shares the brush and pen and also copies the stored node.
        return MemberwiseClone();
      }
      /// <summary>
      /// Returns the cached renderer for this style.
      /// </summary>
      /// <remarks>
      /// Since this style instance is only used internally, the style is its own renderer.
      /// </remarks>
      public Nxna Renderer
      {
        get
        {
          return this;
        }
      }
      /// <summary>
      /// Returns the shared style and overwrites the stored node, so the returned creator only
      /// draws this node until the next call.
      /// </summary>
      public mx2Q GetVisualCreator(zaldaNia.Graph.INode node, Fxkm style)
      {
        this.node = node;
        return this;
      }
      public Lx1I GetBoundsProvider(zaldaNia.Graph.INode node, Fxkm style)
      {
        return this;
      }
      public v3CP GetVisibilityTestable(zaldaNia.Graph.INode node, Fxkm style)
      {
        return B375.J374;
      }
      public ix1k GetHitTestable(zaldaNia.Graph.INode node, Fxkm style)
      {
        return Vxka.Yxkf;
      }
      public ixDF GetMarqueeTestable(zaldaNia.Graph.INode node, Fxkm style)
      {
        return i37l.Q37o;
      }
      public VxaX GetContext(zaldaNia.Graph.INode node, Fxkm style)
      {
        return hx8r.Mx8Q(mxDi.XxDH, typeof(DxDI));
      }
      public MxnN a04t(zaldaNia.Graph.INode node, Fxkm style)
      {
        return zaldaNia.Graph.Styles.VoidShapeGeometry.Instance;
      }
      public System.Windows.Media.Visual CreateVisual(BxAn context)
      {
        // The rectangle takes the node's size; its position comes from the node's X and Y through
        // the following call.
        GxoV aRect = node.Layout;
        System.Windows.Shapes.Rectangle o = new System.Windows.Shapes.Rectangle(){Width = aRect.Width, Height = aRect.Height, Fill = fill};
        dxTS.sxT0(o, outline);
        // allow this visual to accept drops
        ((System.Windows.UIElement)o).AllowDrop = true;
        dxTS.NxTe(o, new System.Windows.Rect(aRect.X, aRect.Y, aRect.Width, aRect.Height));
        // return the created visual
        return o;
      }
      public System.Windows.Media.Visual UpdateVisual(BxAn context, System.Windows.Media.Visual oldVisual)
      {
        // get the data with which the visual was created
        GxoV aRect = node.Layout;
        // reuse the visual for the node
        if(oldVisual is System.Windows.Shapes.Rectangle)
        {
          System.Windows.Shapes.Rectangle aRectangle = (System.Windows.Shapes.Rectangle)oldVisual;
          dxTS.NxTe(aRectangle, new System.Windows.Rect(aRect.X, aRect.Y, aRect.Width, aRect.Height));
          System.Windows.Shapes.Rectangle s = aRectangle;
          // Corner radii are reset so a reused rectangle is always drawn square.
          s.RadiusX = s.RadiusY = 0;
          ((System.Windows.Shapes.Shape)aRectangle).Fill = fill;
          dxTS.sxT0(aRectangle, outline);
          ((System.Windows.FrameworkElement)aRectangle).Width = aRect.Width;
          ((System.Windows.FrameworkElement)aRectangle).Height = aRect.Height;
          dxTS.NxTe(aRectangle, new System.Windows.Rect(aRect.X, aRect.Y, aRect.Width, aRect.Height));
          // allow this visual to accept drops
          ((System.Windows.UIElement)aRectangle).AllowDrop = true;
          // return the updated visual
          return aRectangle;
        }
        // visual couldn't be updated - create a new one
        return CreateVisual(context);
      }
      /// <summary>
      /// Gets the bounds of this visual by simply reusing the size of the node as its bounds.
      /// </summary>
      /// <param name="context">The context.</param>
      /// <returns>the bounds of this visual by simply reusing the size of the node as its bounds</returns>
      public zaldaNia.Geometry.RectD GetBounds(rxOl context)
      {
        GxoV aRect = node.Layout;
        return new zaldaNia.Geometry.RectD(aRect.X, aRect.Y, aRect.Width, aRect.Height);
      }
    }
    /// <summary>
    /// Helper class that defines the style used to draw the edges in this graph.
    /// </summary>
    private class SimpleEdgeStyle:ExDs, System.ICloneable, cxDn, mx2Q
    {
      private readonly System.Windows.Media.Pen pen;
      private txO9 edge;
      /// <summary>
      /// Initializes a new instance of the <see cref="SimpleEdgeStyle"/> class.
      /// </summary>
      public SimpleEdgeStyle(System.Windows.Media.Pen pen)
      {
        this.pen = pen;
      }
      /// <summary>
      /// Returns <see langword="this"/>.
      /// </summary>
      /// <returns>
      /// <see langword="this"/>
      /// </returns>
      public cxDn Renderer
      {
        get
        {
          return this;
        }
      }
      /// <summary>
      /// Implements the shallow cloning. The style instance isn't changed after initialization, so there is no need
      ///               for a deeper cloning. 
      /// </summary>
      public object Clone()
      {
        // A shallow copy shares the pen and also copies the stored edge.
        return MemberwiseClone();
      }
      /// <summary>
      /// The returned geometry has no effect on drawing, since the line is built from the edge's
      /// ports and bends directly.
      /// </summary>
      public Rxmh d040(txO9 edge, ExDs style)
      {
        // constant value is irrelevant as the visual determines the actual paint
        return zaldaNia.Graph.Styles.VoidPathGeometry.Instance;
      }
      /// <summary>
      /// Same as the node style: the stored edge is overwritten by every call, so CreateVisual or
      /// UpdateVisual must run right after.
      /// </summary>
      public mx2Q GetVisualCreator(txO9 edge, ExDs style)
      {
        this.edge = edge;
        return this;
      }
      public Lx1I GetBoundsProvider(txO9 edge, ExDs style)
      {
        return kxT5.CxTQ;
      }
      public v3CP GetVisibilityTestable(txO9 edge, ExDs style)
      {
        return B375.J374;
      }
      public ix1k GetHitTestable(txO9 edge, ExDs style)
      {
        return Vxka.Yxkf;
      }
      public ixDF GetMarqueeTestable(txO9 edge, ExDs style)
      {
        return i37l.Q37o;
      }
      public VxaX GetContext(txO9 edge, ExDs style)
      {
        return hx8r.Mx8Q(mxDi.XxDH, typeof(DxDI));
      }
      public System.Windows.Media.Visual CreateVisual(BxAn context)
      {
        PolylineVisual drawingVisual = new PolylineVisual();
        drawingVisual.Update(edge, pen);
        return drawingVisual;
      }
      public System.Windows.Media.Visual UpdateVisual(BxAn context, System.Windows.Media.Visual oldVisual)
      {
        PolylineVisual visual = oldVisual as PolylineVisual;
        if(visual == null)
        {
          // this is not our visual! create a new one
          return CreateVisual(context);
        }
        visual.Update(edge, pen);
        return visual;
      }
      /// <summary>
      /// Inner <see cref="DrawingVisual"/> that actually contains the visuals.
      /// </summary>
      /// <remarks>
      /// This implementation is based on maintaining a list of points that form the line strip.
      /// Supports updating the visual.
      /// </remarks>
      private sealed class PolylineVisual:System.Windows.Media.DrawingVisual
      {
        private System.Windows.Media.Pen pen;
        internal void Update(txO9 edge, System.Windows.Media.Pen pen)
        {
          // only need to re-create the points if the style instance (pen) or the path has changed
          if(pen != this.pen || HasDirtyStyle(edge))
          {
            this.pen = pen;
            UpdatePoints(edge);
          }
          // nothing to do otherwise
        }
        /// <summary>
        /// Determines whether the path of the edge has been changed since the last paint.
        /// </summary>
        /// <returns>
        /// <see langword="true"/> if the path has been changed; <see langword="false"/> if the path is unchanged.
        /// </returns>
        private bool HasDirtyStyle(txO9 edge)
        {
          // update is needed when the start/end point of the edge do not match the visual
          if(points.Count == edge.Bends.Count + 2)
          {
            System.Windows.Point first = points[0];
            zaldaNia.Geometry.PointD sourcePoint = Xx6i.yxvw(edge.SourcePort);
            if(first.X == sourcePoint.X && first.Y == sourcePoint.Y)
            {
              // now check the middle
              bool isChanged = false;
              for(int i = 1; i < points.Count - 1; i++)
              {
                System.Windows.Point p = points[i];
                WxLX b = edge.Bends[i - 1];
                if(p.X == b.Location.X && p.Y == b.Location.Y)
                {
                  // no update required: check other bends next
                  continue;
                }
                // else: an update is required
                isChanged = true;
                break;
              }
              // done here if visual is still in sync with bend list
              if(!isChanged)
              {
                System.Windows.Point last = points[points.Count - 1];
                zaldaNia.Geometry.PointD targetPoint = Xx6i.yxvw(edge.TargetPort);
                if(last.X == targetPoint.X && last.Y == targetPoint.Y)
                {
                  // visual is still up-to-date
                  return false;
                }
              }
            }
          }
          return true;
        }
        /// <summary>
        /// Updates the points to represent a straight line from the source port location to the target port location
        ///               separating any existing bends. 
        /// </summary>
        /// <param name="edge">Edge whose bend points define the path</param>
        private void UpdatePoints(txO9 edge)
        {
          // reset the point array
          points.Clear();
          // The small loop is only used when the loop has fewer than two bends and its owner is a
          // node; other loops are drawn through their bends like any other edge.
          bool hasSelfLoop = edge.SourcePort.Owner == edge.TargetPort.Owner;
          if(hasSelfLoop && edge.Bends.Count < 2 && edge.SourcePort.Owner is zaldaNia.Graph.INode)
          {
            // set up a small orthogonal self-loop when edge is a self-loop
            BuildOrthogonalLoop(edge);
          }
          else
          {
            // ensure enough points for all bend points and the start/end
            if(points.Capacity < edge.Bends.Count + 2)
            {
              // use a capacity of bends + start and end
              points.Capacity = edge.Bends.Count + 2;
            }
            // create points to define the path
            zaldaNia.Geometry.PointD startPort = Xx6i.yxvw(edge.SourcePort);
            points.Add(new System.Windows.Point(startPort.X, startPort.Y));
            foreach(WxLX knob in edge.Bends)
            {
              points.Add(new System.Windows.Point(knob.Location.X, knob.Location.Y));
            }
            zaldaNia.Geometry.PointD endPort = Xx6i.yxvw(edge.TargetPort);
            points.Add(new System.Windows.Point(endPort.X, endPort.Y));
          }
          // render the path
          DrawLine();
        }
        /// <summary>
        /// Sets up a small orthogonal loop to make self-loop edges more visible. 
        /// </summary>
        private void BuildOrthogonalLoop(txO9 edge)
        {
          double height;
          double width;
          zaldaNia.Geometry.PointD location;
          // ensure enough points for all bend points and the start/end
          if(points.Capacity < 5)
          {
            // use a capacity of 5 - start/end and 3 bends
            points.Capacity = 5;
          }
          // special case for nodes: use the port location at the node's center,
          // size the self-loop according to the node's size
          if(edge.SourcePort.Owner is zaldaNia.Graph.INode owningNode)
          {
            location = mxor.qxov(owningNode.Layout);
            height = 20 + owningNode.Layout.Height / 2;
            width = 20 + owningNode.Layout.Width / 2;
          }
          else
          {
            // special case for ports or arbitrary owners
            location = Xx6i.yxvw(edge.SourcePort);
            height = 20;
            width = 20;
          }
          // create points for the orthogonal loop
          points.Add(new System.Windows.Point(location.X, location.Y));
          points.Add(new System.Windows.Point(location.X - width, location.Y));
          points.Add(new System.Windows.Point(location.X - width, location.Y - height));
          points.Add(new System.Windows.Point(location.X, location.Y - height));
          points.Add(new System.Windows.Point(location.X, location.Y));
        }
        private System.Collections.Generic.List<System.Windows.Point> points = new System.Collections.Generic.List<System.Windows.Point>();
        /// <summary>
        /// Draws the lines defined in the point array.
        /// </summary>
        private void DrawLine()
        {
          // render the lines
          using(System.Windows.Media.DrawingContext dc = RenderOpen())
          {
            System.Windows.Media.StreamGeometry geometry = new System.Windows.Media.StreamGeometry();
            using(System.Windows.Media.StreamGeometryContext ctx = geometry.Open())
            {
              // The figure is neither filled nor closed, so only the stroke is drawn. points
              // always holds at least two points here, as both branches of UpdatePoints add a
              // start and an end.
              ctx.BeginFigure(points[0], false, false);
              for(int i = 1; i < points.Count; i++)
              {
                ctx.LineTo(points[i], true, false);
              }
            }
            // A null brush leaves the line unfilled; RenderOpen replaces the previous drawing of
            // this visual.
            dc.DrawGeometry(null, pen, geometry);
          }
        }
      }
    }
    /// <summary>
    /// Renders all items in the graph via their respective <see cref="mx2Q"/>.
    /// </summary>
    private sealed class GraphVisual:lxAF
    {
      private readonly HgHW owner;
      private readonly VisualGroup<txO9> edgeVisuals;
      private readonly VisualGroup<zaldaNia.Graph.INode> nodeVisuals;
      public GraphVisual(HgHW owner)
      {
        this.owner = owner;
        edgeVisuals = new VisualGroup<txO9>(this.owner.P0An);
        nodeVisuals = new VisualGroup<zaldaNia.Graph.INode>(GetNodeVisualCreator);
        // Edges are added before nodes, so all edges are drawn beneath the nodes and containers.
        pxT3.Add(edgeVisuals);
        pxT3.Add(nodeVisuals);
      }
      internal void CreateChildren(BxAn context)
      {
        edgeVisuals.AddVisuals(context, owner.Graph.VSok.GetEnumerator());
        nodeVisuals.AddVisuals(context, owner.GetNodes().GetEnumerator());
      }
      internal void UpdateChildren(BxAn context)
      {
        edgeVisuals.UpdateVisuals(context, owner.Graph.VSok.GetEnumerator());
        nodeVisuals.UpdateVisuals(context, owner.GetNodes().GetEnumerator());
      }
      private mx2Q GetNodeVisualCreator(BxAn context, zaldaNia.Graph.INode node)
      {
        // Containers (z0jh true) get the container style; all other nodes get the plain node
        // style.
        if(!owner.graph.z0jh(node))
        {
          return owner.Y0Am(context, node);
        }
        return owner.b0As(context, node);
      }
    }
    /// <summary>
    /// Keeps one visual per item, with creators[i] always paired with the child at the same index;
    /// items whose creator is null or whose visual is null get no slot, so indexes follow
    /// visualized items only.
    /// </summary>
    private sealed class VisualGroup<T>:lxAF
    {
      private readonly System.Func<BxAn, T, mx2Q> creatorFactory;
      private readonly System.Collections.Generic.List<mx2Q> creators = new System.Collections.Generic.List<mx2Q>();
      public VisualGroup(System.Func<BxAn, T, mx2Q> creatorFactory)
      {
        this.creatorFactory = creatorFactory;
      }
      /// <summary>
      /// The enumerator is consumed from its current position, which lets UpdateVisuals hand over a
      /// partly used one.
      /// </summary>
      internal void AddVisuals(BxAn context, System.Collections.Generic.IEnumerator<T> items)
      {
        while(items.MoveNext())
        {
          // retrieve creator
          T item = items.Current;
          // The shared style creators store the item in GetVisualCreator, so CreateVisual must
          // follow before the factory is called for the next item.
          mx2Q creator = creatorFactory(context, item);
          if(creator != null)
          {
            // create visual using the given context & add it to the children
            System.Windows.Media.Visual visual = creator.CreateVisual(context);
            if(visual != null)
            {
              pxT3.Add(visual);
              creators.Add(creator);
            }
            // else: the given context has been vetoed
          }
        }
      }
      /// <summary>
      /// Reuses existing children by position: the i-th visualized item is matched against the i-th
      /// stored creator. Because the styles hand out one shared creator per style, any item with
      /// the same style as the old slot takes over that slot's visual and updates it in place.
      /// </summary>
      internal void UpdateVisuals(BxAn context, System.Collections.Generic.IEnumerator<T> items)
      {
        // first don't issue any updates, keep track of the appended visuals instead
        int currentCount = 0;
        // tells us whether the iteration has been finished already
        bool hasNext = true;
        // Stops at the smaller of the stored count and the item count; a remaining tail on either
        // side is handled after the loop.
        while(currentCount < creators.Count)
        {
          // retrieve next visualizable item
          hasNext = items.MoveNext();
          if(hasNext == false)
          {
            // done with the iteration
            break;
          }
          T current = items.Current;
          // request visual creator for current item
          mx2Q creator = creatorFactory(context, current);
          if(creator == null)
          {
            // creator is null - veto or no visual necessary - continue with the next item
            continue;
          }
          // see whether the item has already been visualized
          if(ReferenceEquals(creators[currentCount], creator))
          {
            // visual is already present - update it
            var oldVisual = pxT3[currentCount];
            var newVisual = creator.UpdateVisual(context, oldVisual);
            if(ReferenceEquals(oldVisual, newVisual))
            {
              // visual has been updated successfully
              // continue with next item
              currentCount++;
              continue;
            }
            // The slot is not advanced here, so the old visual stays at this index and is offered
            // to the next item.
            if(newVisual == null)
            {
              // no visual for this item
              // continue with next item
              continue;
            }
            // an old visual has been replaced
            pxT3[currentCount] = newVisual;
            creators[currentCount] = creator;
            currentCount++;
            continue;
          }
          // create a new visual and use that one instead
          System.Windows.Media.Visual storage = creator.CreateVisual(context);
          // When no visual is created, the slot keeps its old child and is tried again with the
          // next item.
          if(storage != null)
          {
            // insert the created visual into the hierarchy
            pxT3[currentCount] = storage;
            creators[currentCount] = creator;
            currentCount++;
          }
        }
        // remove the superfluous visuals from the visual parent
        for(int i = pxT3.Count - 1; i >= currentCount; i--)
        {
          pxT3.RemoveAt(i);
        }
        // remove the respective creators as well
        if(creators.Count > currentCount)
        {
          creators.RemoveRange(currentCount, creators.Count - currentCount);
        }
        // add any newly added items
        if(hasNext == true)
        {
          AddVisuals(context, items);
        }
      }
    }
  }
}
