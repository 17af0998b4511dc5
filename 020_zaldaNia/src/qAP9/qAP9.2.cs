/*
 * Groups nodes, edges and copies of source and target port positions with four side outlines and
 * an optional box around the nodes, and keeps per-edge routing state in an abstract base class.
 * Outlines are built up by SetBounds, AddShape and AddSegment, or taken over from another
 * component by Merge. The min, max, center and size getters read extents back from the four sides.
 * Translate moves the outlines, the node layouts, the edge points, the port copies and the node
 * box by one shared offset. EdgeRoutingInfo accepts a path only for edges marked affected at
 * construction, and its per-segment arrays exist only after SetSegments has been given a list.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;
namespace qAP9
{
    internal class RoutingComponent
    {
        private readonly Cqsf nodes;
        private readonly Phhn edges;
        private readonly IList<object> sourcePorts;
        private readonly IList<object> targetPorts;
        /// <summary>
        /// Side indices follow SetBounds: sides 0 and 2 span x and sit at the top y and the bottom
        /// y + height, while sides 1 and 3 span y and sit at the right x + width and the left x.
        /// </summary>
        private readonly zh1E[] sides;
        /// <summary>
        /// Set by a SetBounds with positive size, by AddSegment (and so by AddShape), or by Merge
        /// from a bounded component. While it is false, the placeholder sides are replaced rather
        /// than merged, and Translate does nothing.
        /// </summary>
        private bool hasBounds;
        private double firstSpacing;
        private double secondSpacing;
        /// <summary>
        /// Box around the layouts of added nodes. It is null until the first AddNode, or until a
        /// Merge from a component that has one.
        /// </summary>
        private NodeBounds nodeBounds;
        private bool marked;

        /// <summary>
        /// Builds a one-edge component with one port entry at each end, taking the positions from
        /// graph.wjaN and graph.ajbS. The sides stay placeholders until bounds are added.
        /// </summary>
        public RoutingComponent(LqyC graph, Edge edge) : this()
        {
            sourcePorts.Add(new PortLocation(edge, graph.wjaN(edge)));
            targetPorts.Add(new PortLocation(edge, graph.ajbS(edge)));
        }

        public RoutingComponent()
        {
            nodes = new Cqsf();
            edges = new Phhn();
            sourcePorts = new Lqf3();
            targetPorts = new Lqf3();
            firstSpacing = 0;
            secondSpacing = 0;
            // Placeholder sides give the extent getters something to read before any bounds exist.
            // The first bounding call overwrites them because hasBounds is still false.
            sides = new zh1E[4];
            sides[0] = new zh1E(0, 1.0d, 0);
            sides[2] = new zh1E(0, 1.0d, 1.0d);
            sides[1] = new zh1E(0, 1.0d, 1.0d);
            sides[3] = new zh1E(0, 1.0d, 0);
            hasBounds = false;
        }

        public virtual void Merge(RoutingComponent other, bool appendPorts)
        {
            // Bounds from an unbounded component are ignored, and only its ports are taken into
            // account.
            if (other.hasBounds)
            {
                if (!hasBounds)
                {
                    // With no bounds of its own, this component takes over the other's four sides
                    // through YjbH. It also takes a new NodeBounds instance, so later Include or
                    // Translate calls on this box leave the other component's box unchanged.
                    sides[0] = other.sides[0].YjbH(false, false);
                    sides[1] = other.sides[1].YjbH(false, false);
                    sides[2] = other.sides[2].YjbH(false, false);
                    sides[3] = other.sides[3].YjbH(false, false);
                    NodeBounds otherBounds = other.nodeBounds;
                    if (otherBounds != null)
                    {
                        nodeBounds = new NodeBounds(otherBounds.GetMinX(), otherBounds.GetMaxX(), otherBounds.GetMinY(), otherBounds.GetMaxY());
                    }
                    hasBounds = true;
                }
                else
                {
                    // When both components are bounded, sides 0 and 3 are folded in with dYvH and
                    // sides 1 and 2 with KY6z. AddSegment uses the same pairing for sloped
                    // segments.
                    sides[0].dYvH(other.sides[0]);
                    sides[1].KY6z(other.sides[1]);
                    sides[2].KY6z(other.sides[2]);
                    sides[3].dYvH(other.sides[3]);
                    if (other.nodeBounds != null)
                    {
                        nodeBounds.Include(other.nodeBounds);
                    }
                }
            }
            // Port lists are concatenated when appendPorts is set, or when the mqf8.b check holds
            // for both port lists of either component. Otherwise only one of this component's
            // lists is replaced.
            if (appendPorts
                || (mqf8.b(sourcePorts) && mqf8.b(targetPorts))
                || (mqf8.b(other.sourcePorts) && mqf8.b(other.targetPorts)))
            {
                mqf8.b(sourcePorts, other.GetSourcePorts());
                mqf8.b(targetPorts, other.targetPorts);
                return;
            }
            // If this component's source node is the same object as the other's target node, the
            // other lies before it, so its source ports take the place of this component's source
            // ports. In every other case the other's target ports replace this component's target
            // ports.
            if (ReferenceEquals(GetSourceNode(), other.GetTargetNode()))
            {
                sourcePorts.Clear();
                mqf8.b(sourcePorts, other.GetSourcePorts());
                return;
            }
            targetPorts.Clear();
            mqf8.b(targetPorts, other.GetTargetPorts());
        }
        
        public virtual void SetBounds(vAxE rect)
        {
            SetBounds(rect.X, rect.Y, rect.Width, rect.Height);
        }
        
        /// <summary>
        /// Rectangles with zero or negative width or height are ignored entirely. Example with
        /// x=10, y=20, width=30, height=40: side 0 gets (10, 40, 20), side 2 gets (10, 40, 60),
        /// side 1 gets (20, 60, 40) and side 3 gets (20, 60, 10), each listed as its constructor
        /// arguments.
        /// </summary>
        public virtual void SetBounds(double x, double y, double width, double height)
        {
            if (width > 0 && height > 0)
            {
                if (hasBounds)
                {
                    // Once bounds exist, the rectangle is folded into the current sides rather
                    // than overwriting them. zY6L is used on sides 0 and 3 and QY6n on sides 1 and
                    // 2.
                    GetSide(0).zY6L(x, x + width, y);
                    GetSide(2).QY6n(x, x + width, y + height);
                    GetSide(1).QY6n(y, y + height, x + width);
                    GetSide(3).zY6L(y, y + height, x);
                    return;
                }
                sides[0] = new zh1E(x, x + width, y);
                sides[2] = new zh1E(x, x + width, y + height);
                sides[1] = new zh1E(y, y + height, x + width);
                sides[3] = new zh1E(y, y + height, x);
                hasBounds = true;
            }
        }

        /// <summary>
        /// A shape whose BYvb or lYvM is within 0.0001 of zero is added as its Oje4 rectangle. Any
        /// other shape is added as the closed outline of its corners, one edge at a time.
        /// </summary>
        internal virtual void AddShape(nhmK shape)
        {
            if (IsAxisParallel(shape))
            {
                vAxE bounds = shape.Oje4;
                SetBounds(bounds.X, bounds.Y, bounds.Width, bounds.Height);
                return;
            }
            fhpl[] corners = nhmK.uhmC(shape);
            for (int i = 0; i < corners.Length; i++)
            {
                fhpl start = corners[i];
                // The modulo closes the polygon: with four corners, i = 3 pairs corners[3] with
                // corners[0].
                fhpl end = corners[(i + 1) % corners.Length];
                AddSegment(start.rhp3, start.LhpO, end.rhp3, end.LhpO);
            }
        }

        private static bool IsAxisParallel(nhmK shape)
        {
            return Math.Abs(shape.BYvb()) < 0.0001d || Math.Abs(shape.lYvM()) < 0.0001d;
        }

        /// <summary>
        /// Orders the endpoints by x and by y and keeps the other coordinate attached to each. For
        /// example, (0, 10)-(4, 2) gives minX 0 at y 10, maxX 4 at y 2, minY 2 at x 4 and maxY 10
        /// at x 0.
        /// </summary>
        public virtual void AddSegment(double x1, double y1, double x2, double y2)
        {
            double minX = x1 < x2 ? x1 : x2;
            double maxX = x1 < x2 ? x2 : x1;
            double yAtMinX = x1 < x2 ? y1 : y2;
            double yAtMaxX = x1 < x2 ? y2 : y1;
            double minY = y1 < y2 ? y1 : y2;
            double maxY = y1 < y2 ? y2 : y1;
            double xAtMinY = y1 < y2 ? x1 : x2;
            double xAtMaxY = y1 < y2 ? x2 : x1;
            // A difference of 0.0001 or less counts as zero extent, and that chooses the
            // horizontal, vertical or point case below.
            bool hasWidth = Math.Abs(x1 - x2) > 0.0001d;
            bool hasHeight = Math.Abs(y1 - y2) > 0.0001d;
            // On first bounds, a sloped segment seeds every side with the four-argument zh1E. A
            // zero-extent direction is padded by 0.5 on each side, so for (0, 0)-(10, 0) sides 1
            // and 3 span -0.5 to 0.5 at x 10 and at x 0. Control then carries on and folds the
            // same segment in again.
            if (!hasBounds)
            {
                sides[0] = hasWidth && hasHeight ? new zh1E(minX, maxX, yAtMinX, yAtMaxX) : new zh1E(hasWidth ? minX : minX - 0.5d, hasWidth ? maxX : maxX + 0.5d, minY);
                sides[1] = hasWidth && hasHeight ? new zh1E(minY, maxY, xAtMinY, xAtMaxY) : new zh1E(hasHeight ? minY : minY - 0.5d, hasHeight ? maxY : maxY + 0.5d, maxX);
                sides[2] = hasWidth && hasHeight ? new zh1E(minX, maxX, yAtMinX, yAtMaxX) : new zh1E(hasWidth ? minX : minX - 0.5d, hasWidth ? maxX : maxX + 0.5d, maxY);
                sides[3] = hasWidth && hasHeight ? new zh1E(minY, maxY, xAtMinY, xAtMaxY) : new zh1E(hasHeight ? minY : minY - 0.5d, hasHeight ? maxY : maxY + 0.5d, minX);
                hasBounds = true;
            }
            if (hasWidth && hasHeight)
            {
                sides[0].dYvH(new zh1E(minX, maxX, yAtMinX, yAtMaxX));
                sides[1].KY6z(new zh1E(minY, maxY, xAtMinY, xAtMaxY));
                sides[2].KY6z(new zh1E(minX, maxX, yAtMinX, yAtMaxX));
                sides[3].dYvH(new zh1E(minY, maxY, xAtMinY, xAtMaxY));
            }
            else if (hasWidth)
            {
                // Horizontal segment: only the y-spanning sides 1 and 3 get the 0.5 padding,
                // because the segment has no height.
                sides[0].zY6L(minX, maxX, minY);
                sides[1].QY6n(minY - 0.5d, maxY + 0.5d, maxX);
                sides[2].QY6n(minX, maxX, maxY);
                sides[3].zY6L(minY - 0.5d, maxY + 0.5d, minX);
            }
            else if (hasHeight)
            {
                // Vertical segment: the x-spanning sides 0 and 2 are padded instead.
                sides[0].zY6L(minX - 0.5d, maxX + 0.5d, minY);
                sides[1].QY6n(minY, maxY, maxX);
                sides[2].QY6n(minX - 0.5d, maxX + 0.5d, maxY);
                sides[3].zY6L(minY, maxY, minX);
            }
            else
            {
                // A single point pads all four sides by 0.5 in both directions.
                sides[0].zY6L(minX - 0.5d, maxX + 0.5d, minY);
                sides[1].QY6n(minY - 0.5d, maxY + 0.5d, maxX);
                sides[2].QY6n(minX - 0.5d, maxX + 0.5d, maxY);
                sides[3].zY6L(minY - 0.5d, maxY + 0.5d, minX);
            }
        }

        /// <summary>
        /// Takes the smallest of fYlu on the x-spanning sides 0 and 2 and NY6w on side 3, which
        /// SetBounds places at the left x. GetMinY, GetMaxX and GetMaxY follow the same pattern
        /// with their own three sides, and without bounds they read the placeholder sides.
        /// </summary>
        public virtual double GetMinX()
        {
            return Math.Min(sides[0].fYlu(), Math.Min(sides[2].fYlu(), sides[3].NY6w()));
        }

        public virtual double GetMinY()
        {
            return Math.Min(sides[0].NY6w(), Math.Min(sides[1].fYlu(), sides[3].fYlu()));
        }

        public virtual double GetMaxX()
        {
            return Math.Max(sides[0].BYlO(), Math.Max(sides[2].BYlO(), sides[1].BY6y()));
        }

        public virtual double GetMaxY()
        {
            return Math.Max(sides[1].BYlO(), Math.Max(sides[2].BY6y(), sides[3].BYlO()));
        }

        public virtual double GetFirstSpacing()
        {
            return firstSpacing;
        }

        public virtual void SetFirstSpacing(double value)
        {
            firstSpacing = value;
        }

        public virtual double GetSecondSpacing()
        {
            return secondSpacing;
        }

        public virtual void SetSecondSpacing(double value)
        {
            secondSpacing = value;
        }

        public virtual gqJh GetNodes()
        {
            return nodes.iqsw();
        }

        /// <summary>
        /// The first node sets the box from the layout given by graph.yj2l. Each later node widens
        /// it with the rectangle from Wlql.hlqG.
        /// </summary>
        public virtual void AddNode(rAp6 node, LqyC graph)
        {
            nodes.Add(node);
            if (nodeBounds == null)
            {
                nodeBounds = new NodeBounds(graph.yj2l(node));
                return;
            }
            var bounds = Wlql.hlqG(graph, node);
            nodeBounds.Include(bounds.X, bounds.X + bounds.Width, bounds.Y, bounds.Y + bounds.Height);
        }

        public virtual fqJR GetEdges()
        {
            return edges.thhs();
        }

        public virtual void AddEdge(Edge edge)
        {
            edges.Add(edge);
        }

        public virtual IList<object> GetSourcePorts()
        {
            return sourcePorts;
        }

        public virtual IList<object> GetTargetPorts()
        {
            return targetPorts;
        }

        public virtual zh1E GetSide(int index)
        {
            return sides[index];
        }

        /// <summary>
        /// GetX and GetY return the minimum extents computed from the sides, not a stored position.
        /// </summary>
        public virtual double GetX()
        {
            return GetMinX();
        }

        public virtual double GetY()
        {
            return GetMinY();
        }

        public virtual bool HasBounds()
        {
            return hasBounds;
        }

        /// <summary>
        /// Does nothing until bounds exist. Sides 1 and 3 span y, so they take dy through oY6I and
        /// dx through pY68, the reverse of sides 0 and 2.
        /// </summary>
        public virtual void Translate(double dx, double dy)
        {
            if (!hasBounds)
            {
                return;
            }
            sides[0].oY6I(dx);
            sides[0].pY68(dy);
            sides[1].oY6I(dy);
            sides[1].pY68(dx);
            sides[2].oY6I(dx);
            sides[2].pY68(dy);
            sides[3].oY6I(dy);
            sides[3].pY68(dx);
            // Node layouts and edge points are moved in their own graphs, reached by casting each
            // item's Graph to LqyC, so the component's contents move together with its outlines.
            gqJh nodeCursor = GetNodes();
            while (nodeCursor.vj5N())
            {
                rAp6 node = nodeCursor.qjnJ;
                eAYX layout = ((LqyC)(object)node.Graph).yj2l(node);
                layout.Hje1(layout.X + dx, layout.Y + dy);
                nodeCursor.fj57();
            }
            fqJR edgeCursor = GetEdges();
            while (edgeCursor.vj5N())
            {
                Edge edge = edgeCursor.SjnK;
                RAY7 edgeLayout = ((LqyC)(object)edge.Graph).Pj2h(edge);
                // Every point index from 0 to Jjep() - 1 is shifted by the same offset.
                for (int i = 0; i < edgeLayout.Jjep(); i++)
                {
                    fhpl point = edgeLayout.kje9(i);
                    edgeLayout.YjeU(i, point.X + dx, point.Y + dy);
                }
                edgeCursor.fj57();
            }
            // Port entries hold their own coordinates, so they are shifted here separately from
            // the edge points.
            IIterator sourceCursor = mqf8.c<object>(sourcePorts);
            while (sourceCursor.HasNext())
            {
                PortLocation port = (PortLocation)sourceCursor.Next();
                port.SetX(port.GetX() + dx);
                port.SetY(port.GetY() + dy);
            }
            IIterator targetCursor = mqf8.c<object>(targetPorts);
            while (targetCursor.HasNext())
            {
                PortLocation port = (PortLocation)targetCursor.Next();
                port.SetX(port.GetX() + dx);
                port.SetY(port.GetY() + dy);
            }
            nodeBounds.Translate(dx, dy);
        }

        /// <summary>
        /// Only the first source port's edge is read. Returns null when the mqf8.b check on the
        /// source list holds.
        /// </summary>
        public virtual rAp6 GetSourceNode()
        {
            if (mqf8.b(sourcePorts))
            {
                return null;
            }
            return ((PortLocation)sourcePorts[0]).GetEdge().Source;
        }

        /// <summary>
        /// Mirrors GetSourceNode, using the first target port and that edge's Target.
        /// </summary>
        public virtual rAp6 GetTargetNode()
        {
            if (mqf8.b(targetPorts))
            {
                return null;
            }
            return ((PortLocation)targetPorts[0]).GetEdge().Target;
        }

        /// <summary>
        /// Midpoint of the extents: for example, min 10 and max 40 give 25.
        /// </summary>
        public virtual double GetCenterX()
        {
            return (GetMinX() + GetMaxX()) * 0.5d;
        }

        public virtual double GetCenterY()
        {
            return (GetMinY() + GetMaxY()) * 0.5d;
        }

        public virtual NodeBounds GetNodeBounds()
        {
            return nodeBounds;
        }

        public virtual double GetWidth()
        {
            return GetMaxX() - GetMinX();
        }

        public virtual double GetHeight()
        {
            return GetMaxY() - GetMinY();
        }

        public virtual bool IsMarked()
        {
            return marked;
        }

        public virtual void SetMarked(bool value)
        {
            marked = value;
        }

        /// <summary>
        /// Axis-aligned box with no check that each min stays at or below its max. Include only
        /// widens it and Translate only moves it.
        /// </summary>
        internal class NodeBounds
        {
            private double minX;
            private double maxX;
            private double minY;
            private double maxY;
            
            /// <summary>
            /// Takes the layout's X and Y as the minimums, and X + Aj2A and Y + Vj2V as the
            /// maximums.
            /// </summary>
            internal NodeBounds(eAYX layout) : this(layout.X, layout.X + layout.Aj2A, layout.Y, layout.Y + layout.Vj2V)
            {
            }

            internal NodeBounds(double minX, double maxX, double minY, double maxY)
            {
                this.minX = minX;
                this.maxX = maxX;
                this.minY = minY;
                this.maxY = maxY;
            }

            internal virtual double GetMinX()
            {
                return minX;
            }

            internal virtual double GetMaxX()
            {
                return maxX;
            }

            internal virtual double GetMinY()
            {
                return minY;
            }

            internal virtual double GetMaxY()
            {
                return maxY;
            }

            internal virtual double GetCenterX()
            {
                return (minX + maxX) * 0.5d;
            }

            internal virtual double GetCenterY()
            {
                return (minY + maxY) * 0.5d;
            }

            public virtual double GetWidth()
            {
                return maxX - minX;
            }

            public virtual double GetHeight()
            {
                return maxY - minY;
            }
            
            internal virtual void Translate(double dx, double dy)
            {
                minX += dx;
                maxX += dx;
                minY += dy;
                maxY += dy;
            }

            internal virtual void Include(NodeBounds other)
            {
                Include(other.GetMinX(), other.GetMaxX(), other.GetMinY(), other.GetMaxY());
            }

            /// <summary>
            /// Example: the box (0, 10, 0, 10) including (5, 20, -3, 4) becomes (0, 20, -3, 10).
            /// </summary>
            internal virtual void Include(double otherMinX, double otherMaxX, double otherMinY, double otherMaxY)
            {
                minX = Math.Min(minX, otherMinX);
                maxX = Math.Max(maxX, otherMaxX);
                minY = Math.Min(minY, otherMinY);
                maxY = Math.Max(maxY, otherMaxY);
            }
        }

        /// <summary>
        /// Edge end position stored apart from the edge, so Translate can move it without touching
        /// the graph.
        /// </summary>
        internal class PortLocation
        {
            private readonly Edge edge;

            private double x;
            private double y;

            public PortLocation(Edge edge, fhpl location)
            {
                this.edge = edge;
                x = location.X;
                y = location.Y;
            }

            public virtual Edge GetEdge()
            {
                return edge;
            }

            public virtual double GetX()
            {
                return x;
            }

            public virtual void SetX(double value)
            {
                x = value;
            }

            public virtual double GetY()
            {
                return y;
            }

            public virtual void SetY(double value)
            {
                y = value;
            }

            /// <summary>
            /// Returns a new fhpl on each call built from the stored doubles, so changing the
            /// result leaves the port as it is.
            /// </summary>
            public virtual fhpl GetLocation()
            {
                return new fhpl(x, y);
            }

            public virtual void SetLocation(fhpl location)
            {
                x = location.X;
                y = location.Y;
            }
        }
    }

    /// <summary>
    /// Subclasses supply IsEnabled, GetOption and the fifteen numeric values. The affected flag,
    /// fixed at construction, decides whether a path may ever be set.
    /// </summary>
    internal abstract class EdgeRoutingInfo
    {
        private readonly bool affected;
        private bool rerouteRequested;
        private Lqf3 path;
        private Lqf3 segments;
        private mhpm routingData;
        private Bqwq segmentItems;
        /// <summary>
        /// Per-segment arrays, created by SetSegments with one entry per segment. Their getters and
        /// setters index into them directly, so they throw before the first non-null SetSegments or
        /// for an index outside the list.
        /// </summary>
        private int[] segmentGroups;
        private bool[] segmentLocked;
        private bool[] segmentFlagged;
        public abstract bool IsEnabled();
        protected internal abstract double GetValue1();
        protected internal abstract double GetValue2();
        protected internal abstract double GetValue3();
        protected internal abstract double GetValue4();
        protected internal abstract double GetValue5();
        protected internal abstract double GetValue6();
        protected abstract double GetValue7();
        protected internal abstract double GetValue8();
        protected internal abstract double GetValue9();
        protected internal abstract double GetValue10();
        protected internal abstract double GetValue11();
        protected internal abstract double GetValue12();
        protected internal abstract double GetValue13();
        protected internal abstract double GetValue14();
        protected internal abstract double GetValue15();
        protected internal abstract bool GetOption();

        protected EdgeRoutingInfo(bool affected)
        {
            this.affected = affected;
        }

        public virtual bool IsAffected()
        {
            return affected;
        }

        public virtual bool IsRerouteRequested()
        {
            return rerouteRequested;
        }

        /// <summary>
        /// Requesting a reroute of a non-affected edge throws. A request also drops the current
        /// path through SetPath(null), which every edge allows, while clearing the request keeps
        /// the path.
        /// </summary>
        public virtual void SetRerouteRequested(bool value)
        {
            if (!affected & value)
            {
                throw new InvalidOperationException("May not route an originally non-affected edge!");
            }
            rerouteRequested = value;
            if (value)
            {
                SetPath(null);
            }
        }

        public virtual Lqf3 GetPath()
        {
            return path;
        }

        protected internal virtual void SetPath(Lqf3 value)
        {
            // Only non-null paths are rejected for non-affected edges, so a path can be cleared on
            // any edge.
            if (!affected && value != null)
            {
                throw new InvalidOperationException("May not route an originally non-affected edge!");
            }
            path = value;
        }

        internal virtual Lqf3 GetSegments()
        {
            return segments;
        }

        /// <summary>
        /// A non-null list replaces all three per-segment arrays with new ones sized to its Count,
        /// so groups reset to 0 and flags to false. A null list leaves the previous arrays in
        /// place.
        /// </summary>
        internal virtual void SetSegments(Lqf3 value)
        {
            segments = value;
            if (value == null)
            {
                return;
            }
            segmentGroups = new int[value.Count];
            segmentFlagged = new bool[value.Count];
            segmentLocked = new bool[value.Count];
        }

        public virtual mhpm GetRoutingData()
        {
            return routingData;
        }

        internal virtual void SetRoutingData(mhpm value)
        {
            routingData = value;
        }

        /// <summary>
        /// The item store is created on the first write. GetSegmentItem returns null until that
        /// happens.
        /// </summary>
        internal virtual void SetSegmentItem(int index, hqSe item)
        {
            if (segmentItems == null)
            {
                segmentItems = new Bqwq();
            }
            segmentItems[index] = item;
        }

        public virtual hqSe GetSegmentItem(int index)
        {
            if (segmentItems != null)
            {
                return (hqSe)segmentItems[index];
            }
            return null;
        }

        public virtual bool IsSegmentLocked(int index)
        {
            return segmentLocked[index];
        }

        internal virtual void SetSegmentLocked(int index, bool value)
        {
            segmentLocked[index] = value;
        }

        public virtual int GetSegmentGroup(int index)
        {
            return segmentGroups[index];
        }

        internal virtual void SetSegmentGroup(int index, int value)
        {
            segmentGroups[index] = value;
        }

        public virtual bool IsSegmentFlagged(int index)
        {
            return segmentFlagged[index];
        }

        internal virtual void SetSegmentFlagged(int index, bool value)
        {
            segmentFlagged[index] = value;
        }
    }
}
