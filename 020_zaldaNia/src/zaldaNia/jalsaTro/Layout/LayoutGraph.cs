/*
 * Adds geometry to a graph. Subclasses supply storage through the abstract GetLayout and
 * label-layout members, and every other method is built on them. A node is stored as its top-left
 * corner and size, and the center methods convert to and from that form. An edge keeps absolute
 * bend points, plus source and target ports stored relative to the centers of its end nodes. The
 * absolute-point methods convert these ports, and a full path runs from the source port through
 * the bends to the target port. The object-typed methods cast their argument to the node or edge
 * overloads. The bounding methods round outward to whole numbers.
 */
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
namespace zaldaNia.jalsaTro.Layout
{
    public abstract class LayoutGraph : Graph, ILayoutDataProvider
    {
        /// <summary>
        /// The base returns null. DefaultLayoutGraph overrides it to return a layout data-provider
        /// adapter.
        /// </summary>
        protected virtual Algorithms.Util.DataProviderAdapters.AdapterBase CreateAdapter()
        {
            return null;
        }
        public abstract INodeLayout GetLayout(Node node);
        public abstract IEdgeLayout GetLayout(Edge edge);
        public abstract INodeLabelLayout[] GetNodeLabelLayouts(Node node);
        public abstract IEdgeLabelLayout[] GetEdgeLabelLayouts(Edge edge);
        public abstract Node GetNodeForLabelLayout(INodeLabelLayout labelLayout);
        public abstract Edge GetEdgeForLabelLayout(IEdgeLabelLayout labelLayout);
        public LayoutGraph()
        {
        }

        /// <summary>
        /// The smallest rectangle of whole numbers that holds the nodes and the bends of the graph.
        /// </summary>
        public virtual zaldaNia.jalsaTro.Util.Geom.Rectangle GetBoundingBox()
        {
            // The origin is rounded down and the far sides are rounded up, so the integer
            // rectangle contains the box. Example: X=1.5 and Width=2.2 give x=1, right side
            // Ceiling(3.7)=4, so width 3.
            zaldaNia.jalsaTro.Util.Geom.RectangleBase box = LayoutHelper.GetBoundingBox(this, CreateNodeCursor(), CreateEdgeCursor());
            int x = (int)System.Math.Floor(box.X);
            int y = (int)System.Math.Floor(box.Y);
            return new zaldaNia.jalsaTro.Util.Geom.Rectangle(x, y, (int)System.Math.Ceiling(box.X + box.Width) - x, (int)System.Math.Ceiling(box.Y + box.Height) - y);
        }
        public LayoutGraph(LayoutGraph argGraph)
            : this(argGraph, argGraph.CreateNodeCursor())
        {
        }
        public LayoutGraph(LayoutGraph graph, ICursor nodeSubset)
            : base(graph, nodeSubset)
        {
        }
        /// <summary>
        /// Casts to Node, so an argument of any other type throws InvalidCastException.
        /// </summary>
        public virtual INodeLayout GetNodeLayout(object node)
        {
            return GetLayout((Node)node);
        }
        public virtual IEdgeLayout GetEdgeLayout(object edge)
        {
            return GetLayout((Edge)edge);
        }
        public virtual INodeLabelLayout[] GetNodeLabelLayouts(object node)
        {
            return GetNodeLabelLayouts((Node)node);
        }
        public virtual IEdgeLabelLayout[] GetEdgeLabelLayouts(object edge)
        {
            return GetEdgeLabelLayouts((Edge)edge);
        }
        /// <summary>
        /// The center lies half the width to the right of the stored left side. Example: X=10 and
        /// Width=20 give 20.
        /// </summary>
        public virtual double GetCenterX(Node v)
        {
            INodeLayout layout = GetLayout(v);
            return layout.X + layout.Width / 2.0d;
        }
        public virtual double GetCenterY(Node v)
        {
            INodeLayout layout = GetLayout(v);
            return layout.Y + layout.Height / 2.0d;
        }
        public virtual Point2D GetCenter(Node node)
        {
            return new Point2D(GetCenterX(node), GetCenterY(node));
        }
        public virtual double GetX(Node v)
        {
            return GetLayout(v).X;
        }
        public virtual double GetY(Node v)
        {
            return GetLayout(v).Y;
        }
        public virtual Point2D GetLocation(Node node)
        {
            INodeLayout layout = GetLayout(node);
            return new Point2D(layout.X, layout.Y);
        }
        public virtual double GetWidth(Node v)
        {
            return GetLayout(v).Width;
        }
        public virtual double GetHeight(Node v)
        {
            return GetLayout(v).Height;
        }
        public virtual Dimension2D GetSize(Node node)
        {
            return new Dimension2D(GetWidth(node), GetHeight(node));
        }
        public virtual RectangleD GetBounds(Node node)
        {
            return new RectangleD(GetLocation(node), GetSize(node));
        }
        public virtual void SetCenter(Node node, Point2D position)
        {
            SetCenter(node, position.X, position.Y);
        }
        /// <summary>
        /// The layout's SetLocation is handed the top-left corner, worked out from the node's current
        /// size. Example: center (50,30) with size 20x10 passes (40,25).
        /// </summary>
        public virtual void SetCenter(Node v, double x, double y)
        {
            INodeLayout layout = GetLayout(v);
            layout.SetLocation(x - layout.Width / 2.0d, y - layout.Height / 2.0d);
        }
        public virtual void SetSize(Node v, double w, double h)
        {
            GetLayout(v).SetSize(w, h);
        }
        public virtual void SetSize(Node node, Dimension2D size)
        {
            SetSize(node, size.Width, size.Height);
        }
        /// <summary>
        /// Passes x and y unchanged to the layout's SetLocation, the same call that SetCenter(v, x,
        /// y) makes with a top-left corner.
        /// </summary>
        public virtual void SetTopLeft(Node v, double x, double y)
        {
            GetLayout(v).SetLocation(x, y);
        }
        public virtual void SetTopLeft(Node node, Point2D position)
        {
            SetTopLeft(node, position.X, position.Y);
        }
        /// <summary>
        /// Only the node box moves. Bends are absolute and stay where they are, while ports are
        /// relative to the node's center and so follow it.
        /// </summary>
        public virtual void MoveNode(Node node, double dx, double dy)
        {
            INodeLayout nodeLayout = GetLayout(node);
            nodeLayout.SetLocation(nodeLayout.X + dx, nodeLayout.Y + dy);
        }
        /// <summary>
        /// Holds only the bend points. The ports are left out, unlike GetPath.
        /// </summary>
        public virtual PointPath GetEdgePath(Edge edge)
        {
            IEdgeLayout edgeLayout = GetLayout(edge);
            var path = new DoublyLinkedList();
            for (int pointCount = 0; pointCount < edgeLayout.GetPointCount(); pointCount++)
            {
                path.Add(edgeLayout.GetPoint(pointCount));
            }
            return new PointPath(path);
        }
        public virtual DoublyLinkedList GetEdgePathPoints(Edge edge)
        {
            IEdgeLayout edgeLayout = GetLayout(edge);
            var path = new DoublyLinkedList();
            for (int pointCount = 0; pointCount < edgeLayout.GetPointCount(); pointCount++)
            {
                path.Add(edgeLayout.GetPoint(pointCount));
            }
            return path;
        }
        /// <summary>
        /// A path with n bends has n+2 points: the absolute source port, the bends, then the
        /// absolute target port.
        /// </summary>
        public virtual PointPath GetPath(Edge edge)
        {
            var path = new DoublyLinkedList();
            path.Add(GetAbsoluteSourcePoint(edge));
            ICursor cs = GetEdgePath(edge).Points();
            while (cs.Ok)
            {
                path.Add(cs.Current);
                cs.Next();
            }
            path.Add(GetAbsoluteTargetPoint(edge));
            return new PointPath(path);
        }
        public virtual DoublyLinkedList GetFullPathPoints(Edge edge)
        {
            var path = new DoublyLinkedList();
            path.Add(GetAbsoluteSourcePoint(edge));
            ICursor cs = GetEdgePath(edge).Points();
            while (cs.Ok)
            {
                path.Add(cs.Current);
                cs.Next();
            }
            path.Add(GetAbsoluteTargetPoint(edge));
            return path;
        }
        /// <summary>
        /// The first entry becomes the source port, the last becomes the target port, and the
        /// entries between them become bends. Ports are stored relative to the end nodes' current
        /// centers, so the nodes should be placed before this call. The loop stops when it reaches
        /// the same object as path.Last.
        /// </summary>
        public virtual void SetPath(Edge edge, PointPath path)
        {
            IEdgeLayout edgeLayout = GetLayout(edge);
            edgeLayout.ClearPoints();
            IPointCursor Cursor = path.Points();
            Point2D sp = Cursor.Point;
            SetAbsoluteSourcePoint(edge, sp);
            Point2D tp = path.Last;
            Cursor.Next();
            while (Cursor.Current != tp)
            {
                sp = Cursor.Point;
                edgeLayout.AddPoint(sp.X, sp.Y);
                Cursor.Next();
            }
            SetAbsoluteTargetPoint(edge, tp);
        }
        /// <summary>
        /// Same split as the PointPath overload, reading entries as Point2D and stopping at the
        /// object that is path.Last.
        /// </summary>
        public virtual void SetPath(Edge edge, DoublyLinkedList path)
        {
            IEdgeLayout edgeLayout = GetLayout(edge);
            edgeLayout.ClearPoints();
            ICursor cur = path.Cursor();
            Point2D sp = (Point2D)cur.Current;
            SetAbsoluteSourcePoint(edge, sp);
            Point2D tp = (Point2D)path.Last;
            cur.Next();
            while (cur.Current != tp)
            {
                sp = (Point2D)cur.Current;
                edgeLayout.AddPoint(sp.X, sp.Y);
                cur.Next();
            }
            SetAbsoluteTargetPoint(edge, tp);
        }
        /// <summary>
        /// Replaces only the bends. The ports are untouched.
        /// </summary>
        public virtual void SetEdgeBends(Edge edge, PointPath points)
        {
            IEdgeLayout layout = GetLayout(edge);
            layout.ClearPoints();
            IPointCursor cur = points.Points();
            while (cur.Ok)
            {
                var p = cur.Point;
                layout.AddPoint(p.X, p.Y);
                cur.Next();
            }
        }
        public virtual void SetEdgeBends(Edge edge, DoublyLinkedList points)
        {
            IEdgeLayout layout = GetLayout(edge);
            layout.ClearPoints();
            LinkedNode cell = points.FirstCell;
            while (cell != null)
            {
                Point2D p = (Point2D)cell.Info;
                layout.AddPoint(p.X, p.Y);
                cell = cell.Next();
            }
        }
        public virtual void SetEdgeEndpoints(Edge edge, Point2D source, Point2D target)
        {
            SetAbsoluteSourcePoint(edge, source);
            SetAbsoluteTargetPoint(edge, target);
        }
        public virtual Point2D GetSourcePoint(Edge edge)
        {
            return GetLayout(edge).SourcePoint;
        }
        public virtual Point2D GetTargetPoint(Edge edge)
        {
            return GetLayout(edge).TargetPoint;
        }
        public virtual void SetSourcePoint(Edge edge, Point2D point)
        {
            GetLayout(edge).SourcePoint = point;
        }
        public virtual void SetTargetPoint(Edge edge, Point2D point)
        {
            GetLayout(edge).TargetPoint = point;
        }
        /// <summary>
        /// A null port means the node's center. Otherwise the offset is added to the center.
        /// Example: center (50,30) and port (5,-10) give (55,20).
        /// </summary>
        public virtual Point2D GetAbsoluteSourcePoint(Edge edge)
        {
            Point2D p = GetLayout(edge).SourcePoint;
            if (p == null)
            {
                return GetCenter(edge.Source);
            }
            else
            {
                return new Point2D(GetCenterX(edge.Source) + p.X, GetCenterY(edge.Source) + p.Y);
            }
        }
        public virtual Point2D GetAbsoluteTargetPoint(Edge edge)
        {
            Point2D p = GetLayout(edge).TargetPoint;
            if (p == null)
            {
                return GetCenter(edge.Target);
            }
            else
            {
                return new Point2D(GetCenterX(edge.Target) + p.X, GetCenterY(edge.Target) + p.Y);
            }
        }
        /// <summary>
        /// The inverse of GetAbsoluteSourcePoint: it stores the offset from the source node's
        /// current center.
        /// </summary>
        public virtual void SetAbsoluteSourcePoint(Edge edge, Point2D point)
        {
            var p = new Point2D(point.X - GetCenterX(edge.Source), point.Y - GetCenterY(edge.Source));
            GetLayout(edge).SourcePoint = p;
        }
        public virtual void SetAbsoluteTargetPoint(Edge edge, Point2D point)
        {
            var p = new Point2D(point.X - GetCenterX(edge.Target), point.Y - GetCenterY(edge.Target));
            GetLayout(edge).TargetPoint = p;
        }
        /// <summary>
        /// Builds a new list from a fresh edge cursor on each access.
        /// </summary>
        public virtual EdgeList EdgeList
        {
            get
            {
                return new EdgeList(CreateEdgeCursor());
            }
        }
        /// <summary>
        /// Unlike GetBoundingBox, this works directly from the node boxes and the bend points. The
        /// ports are not included.
        /// </summary>
        public virtual zaldaNia.jalsaTro.Util.Geom.Rectangle GetBounds()
        {
            double minx, miny;
            // Starting at the extreme values lets the first coordinate seen replace them.
            minx = miny = double.MaxValue;
            double maxx, maxy;
            maxx = maxy = double.MinValue;
            var nc = CreateNodeCursor();
            while (nc.Ok)
            {
                var nodeLoc = GetLocation(nc.Node);
                var size = GetSize(nc.Node);
                minx = System.Math.Min(nodeLoc.X, minx);
                miny = System.Math.Min(nodeLoc.Y, miny);
                maxx = System.Math.Max(nodeLoc.X + size.Width, maxx);
                maxy = System.Math.Max(nodeLoc.Y + size.Height, maxy);
                nc.Next();
            }
            var ec = CreateEdgeCursor();
            while (ec.Ok)
            {
                var points = GetEdgePath(ec.Edge).Cursor();
                while (points.Ok)
                {
                    var p = (Point2D)points.Current;
                    minx = System.Math.Min(p.X, minx);
                    miny = System.Math.Min(p.Y, miny);
                    maxx = System.Math.Max(p.X, maxx);
                    maxy = System.Math.Max(p.Y, maxy);
                    points.Next();
                }
                ec.Next();
            }
            // If no point was seen, this returns a rectangle with negative size at the origin.
            if (minx == double.MaxValue && miny == double.MaxValue)
            {
                //no nodes in this graph!
                return new Util.Geom.Rectangle(0, 0, -1, -1);
            }
            // Rounds outward, as GetBoundingBox does. Example: min 1.5 and max 3.7 become 1 and 4,
            // giving width 3.
            minx = System.Math.Floor(minx);
            miny = System.Math.Floor(miny);
            maxx = System.Math.Ceiling(maxx);
            maxy = System.Math.Ceiling(maxy);
            return new Util.Geom.Rectangle(zaldaNia.jalsaTro.Util.ArrayFactory.ToInt(minx), zaldaNia.jalsaTro.Util.ArrayFactory.ToInt(miny), zaldaNia.jalsaTro.Util.ArrayFactory.ToInt(maxx - minx), zaldaNia.jalsaTro.Util.ArrayFactory.ToInt(maxy - miny));
        }
    }
}
