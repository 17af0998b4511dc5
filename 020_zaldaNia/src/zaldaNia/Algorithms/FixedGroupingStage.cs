/*
 * Keeps the contents of fixed group nodes inside their group and other nodes outside it. Execute
 * does nothing for flat graphs. Otherwise, for each fixed group it builds a containment force on
 * the group's inner area and a blocking repulsion force around its border. It then gives every
 * other node the force list of its nearest fixed ancestor, or the top-level list, sets preferred
 * lengths for edges that cross fixed-group borders, and registers a ForceMapProvider with the
 * core. Cleanup must run after the layout to dispose the node map and remove that provider.
 */
namespace zaldaNia.Algorithms
{
    using System;

    internal class FixedGroupingStage : ILayoutStage
    {
        private readonly OrganicLayoutCore core;
        /// <summary>
        /// Maps each node that is not a fixed group to the ItemList of forces acting on it; it
        /// outlives Execute and is disposed only in Cleanup.
        /// </summary>
        private INodeMap forceMap;
        private FixedGroupingStage.ForceMapProvider forceProvider;

        internal FixedGroupingStage(OrganicLayoutCore core)
        {
            this.core = core;
        }

        private IDataProvider GetFixedGroupProvider(LayoutGraph graph)
        {
            // Without a registered provider a constant true provider is used, so every group node
            // is treated as fixed.
            IDataProvider provider = graph.GetDataProvider(FixedGroupingFeature.FIXED_GROUP_NODE_DP_KEY);
            if (provider == null)
            {
                provider = DataProviders.CreateConstantDataProvider(true);
            }
            return provider;
        }

        public virtual void Execute(OrganicLayouter layouter, LayoutContext context)
        {
            LayoutGraph graph = context.Graph;
            if (GroupingSupport.IsFlat(graph))
            {
                return;
            }
            IDataProvider insetsProvider = graph.GetDataProvider(GroupingKeys.GroupNodeInsetsDpKey);
            this.forceMap = graph.CreateNodeMap();
            GroupingSupport grouping = new GroupingSupport(graph);
            INodeMap innerForces = graph.CreateNodeMap();
            INodeMap outerForces = graph.CreateNodeMap();
            ItemList topLevelForces = new ItemList();
            // Used when there is no insets provider or when it yields null for a node.
            Insets defaultInsets = new Insets(5.0, 5.0, 5.0, 5.0);
            IDataProvider fixedGroups = this.GetFixedGroupProvider(graph);
            int fixedGroupCount = 0;
            // First pass: only group nodes that the provider marks as fixed get forces.
            for (INodeCursor nodes = graph.GetNodeCursor(); nodes.Ok; nodes.Next())
            {
                Node node = nodes.Node;
                if (!grouping.IsGroupNode(node) || !fixedGroups.GetBool(node))
                {
                    continue;
                }
                fixedGroupCount++;
                Insets insets = defaultInsets;
                if (insetsProvider != null)
                {
                    // Each group's own insets, when present, replace the 5-unit default on all
                    // four sides.
                    Insets nodeInsets = InsetsConverter.ToInsets(insetsProvider.Get(node));
                    if (nodeInsets != null)
                    {
                        insets = nodeInsets;
                    }
                }
                // The inner area is the group's bounds minus the insets: a 100×80 group at (0,0)
                // with the default insets gives a 90×70 area at (5,5).
                double innerX = graph.GetX(node) + insets.Left;
                double innerY = graph.GetY(node) + insets.Top;
                double innerWidth = graph.GetWidth(node) - insets.Left - insets.Right;
                double innerHeight = graph.GetHeight(node) - insets.Top - insets.Bottom;
                // The band width is one tenth of the inner area's smaller side, 7 for the 90×70
                // example. It sets both the containment margin and how far the repulsion rectangle
                // reaches beyond the group.
                double distance = Math.Min(innerWidth, innerHeight) / 10.0;
                ForceEntry innerForce = new ForceEntry(new RectangleContainmentForce(innerX, innerY, innerWidth, innerHeight, distance), ForceEntry.Inside, 0.0, 1.0);
                innerForce.Factor = 10.0;
                // This per-group list starts with the containment force; the outer forces of
                // nested fixed groups are appended to it in the second pass.
                ItemList groupForces = new ItemList(1);
                groupForces.Add(innerForce);
                innerForces.Set(node, groupForces);
                // The repulsion rectangle is the group's bounds grown by distance on every side.
                // Its core is then the group itself, where nodes get a full push outward, and the
                // push fades to zero at the grown edge.
                ForceEntry outerForce = new ForceEntry(new FixedGroupingStage.RectangleRepulsionForce(graph.GetX(node) - distance, graph.GetY(node) - distance, graph.GetWidth(node) + 2.0 * distance, graph.GetHeight(node) + 2.0 * distance, distance), ForceEntry.Outside, 0.0, 1.0);
                outerForce.Mode = ForceEntry.Blocking;
                outerForce.Factor = 10.0;
                // Only top-level fixed groups repel nodes that have no fixed ancestor.
                if (grouping.GetParent(node) == grouping.Root)
                {
                    topLevelForces.Add(outerForce);
                }
                outerForces.Set(node, outerForce);
                // Inertia 1 is the value the other stages here treat as fixed; for example,
                // OscillationStressProvider gives such nodes stress 0.
                context.GetData(node).Inertia = 1.0;
                context.GetData(node).IsFixedGroup = true;
            }
            // With no fixed group, no map entries are filled and no force is registered, but
            // forceMap stays allocated until Cleanup.
            if (fixedGroupCount > 0)
            {
                for (INodeCursor nodes = graph.GetNodeCursor(); nodes.Ok; nodes.Next())
                {
                    Node node = nodes.Node;
                    if (!grouping.IsGroupNode(node) || !fixedGroups.GetBool(node))
                    {
                        continue;
                    }
                    // Second pass: a fixed group nested inside another fixed group, possibly
                    // through non-fixed groups, adds its repulsion to that ancestor's list, so the
                    // ancestor's other contents keep away from it.
                    Node parent = grouping.GetParent(node);
                    while (parent != grouping.Root && !fixedGroups.GetBool(parent))
                    {
                        parent = grouping.GetParent(parent);
                    }
                    // A fixed group without a fixed ancestor is already in topLevelForces from the
                    // first pass.
                    if (parent != grouping.Root)
                    {
                        ((ItemList) innerForces.Get(parent)).Add(outerForces.Get(node));
                    }
                }
                for (INodeCursor nodes = graph.GetNodeCursor(); nodes.Ok; nodes.Next())
                {
                    Node node = nodes.Node;
                    // Third pass: every other node, including non-fixed groups, gets the list of
                    // its nearest fixed ancestor, or topLevelForces if there is none. The lists
                    // are shared, so many nodes point at the same ItemList.
                    if (context.GetData(node).IsFixedGroup && fixedGroups.GetBool(node))
                    {
                        continue;
                    }
                    Node parent = grouping.GetParent(node);
                    while (parent != grouping.Root && !fixedGroups.GetBool(parent))
                    {
                        parent = grouping.GetParent(parent);
                    }
                    if (parent == grouping.Root)
                    {
                        this.forceMap.Set(node, topLevelForces);
                    }
                    else
                    {
                        this.forceMap.Set(node, innerForces.Get(parent));
                    }
                }
                // Fourth pass: sets preferred lengths only for edges that cross fixed-group
                // borders and skips group-node edges. Only the direct parents of the two ends are
                // checked here, not further ancestors.
                for (IEdgeCursor edges = graph.GetEdgeCursor(); edges.Ok; edges.Next())
                {
                    Edge edge = edges.Edge;
                    if (grouping.IsGroupNodeEdge(edge))
                    {
                        continue;
                    }
                    Node sourceParent = grouping.GetParent(edge.Source);
                    Node targetParent = grouping.GetParent(edge.Target);
                    bool sourceGroupFixed = sourceParent != grouping.Root && fixedGroups.GetBool(sourceParent);
                    bool targetGroupFixed = targetParent != grouping.Root && fixedGroups.GetBool(targetParent);
                    // An edge between two different fixed groups gets the current distance between
                    // the group centers: centers (0,0) and (300,400) give 500.
                    if (sourceGroupFixed && targetGroupFixed && targetParent != sourceParent)
                    {
                        double sourceCenterX = graph.GetCenterX(sourceParent);
                        double sourceCenterY = graph.GetCenterY(sourceParent);
                        double targetCenterX = graph.GetCenterX(targetParent);
                        double targetCenterY = graph.GetCenterY(targetParent);
                        double centerDistance = Math.Sqrt((targetCenterX - sourceCenterX) * (targetCenterX - sourceCenterX) + (targetCenterY - sourceCenterY) * (targetCenterY - sourceCenterY));
                        context.GetData(edge).PreferredLength = centerDistance;
                    }
                    else if (targetGroupFixed && sourceParent == grouping.Root)
                    {
                        double halfWidth = graph.GetWidth(targetParent) / 2.0;
                        double halfHeight = graph.GetHeight(targetParent) / 2.0;
                        double halfDiagonal = Math.Sqrt(halfWidth * halfWidth + halfHeight * halfHeight);
                        context.GetData(edge).PreferredLength = halfDiagonal * 0.3;
                    }
                    else if (targetParent == grouping.Root && sourceGroupFixed)
                    {
                        double halfWidth = graph.GetWidth(sourceParent) / 2.0;
                        double halfHeight = graph.GetHeight(sourceParent) / 2.0;
                        double halfDiagonal = Math.Sqrt(halfWidth * halfWidth + halfHeight * halfHeight);
                        context.GetData(edge).PreferredLength = halfDiagonal * 0.3;
                    }
                }
                // The provider is kept in a field so Cleanup can remove exactly this instance from
                // the core.
                this.forceProvider = new FixedGroupingStage.ForceMapProvider(this.forceMap);
                this.core.AddForce(this.forceProvider);
            }
            // The temporary maps are disposed here, but the ItemLists they held stay reachable
            // through forceMap.
            graph.DisposeNodeMap(innerForces);
            graph.DisposeNodeMap(outerForces);
            grouping.Dispose();
        }

        /// <summary>
        /// Each part is set to null after it is released, so a second call does nothing; it also
        /// works after Execute returned early for a flat graph.
        /// </summary>
        internal virtual void Cleanup(LayoutContext context)
        {
            if (this.forceMap != null)
            {
                context.Graph.DisposeNodeMap(this.forceMap);
                this.forceMap = null;
            }
            if (this.forceProvider != null)
            {
                this.core.RemoveForce(this.forceProvider);
                this.forceProvider = null;
            }
        }

        /// <summary>
        /// Hands out forceMap as the per-node force source, the same provider for any graph passed
        /// in.
        /// </summary>
        internal class ForceMapProvider : DataProviderForce
        {
            private IDataProvider forces;

            internal ForceMapProvider(IDataProvider forces)
            {
                this.forces = forces;
            }

            protected override IDataProvider GetForceProvider(LayoutGraph graph)
            {
                return this.forces;
            }
        }

        /// <summary>
        /// Repels nodes from a rectangle. The force is zero outside it, a unit push away from the
        /// center in the core (the rectangle shrunk by distance on each side), and in the border
        /// band a push toward the nearest outer edge that fades from 1 to 0.
        /// </summary>
        internal class RectangleRepulsionForce : IForce
        {
            private double width;
            private double height;
            private double x;
            private double y;
            private double centerX;
            private double centerY;

            /// <summary>
            /// Keeps centerX and centerY in step with the bounds; the single-value setters below
            /// update the matching center coordinate as well.
            /// </summary>
            public virtual void SetBounds(double x, double y, double width, double height)
            {
                this.x = x;
                this.y = y;
                this.width = width;
                this.height = height;
                this.centerX = this.x + this.width / 2.0;
                this.centerY = this.y + this.height / 2.0;
            }

            public virtual double Distance
            {
                get
                {
                    return this.distance;
                }
                set
                {
                    this.distance = value;
                }
            }

            public virtual double Height
            {
                get
                {
                    return this.height;
                }
                set
                {
                    this.height = value;
                    this.centerY = this.y + value / 2.0;
                }
            }

            public virtual double Width
            {
                get
                {
                    return this.width;
                }
                set
                {
                    this.width = value;
                    this.centerX = this.x + value / 2.0;
                }
            }

            public virtual double X
            {
                get
                {
                    return this.x;
                }
                set
                {
                    this.x = value;
                    this.centerX = value + this.width / 2.0;
                }
            }

            public virtual double Y
            {
                get
                {
                    return this.y;
                }
                set
                {
                    this.y = value;
                    this.centerY = value + this.height / 2.0;
                }
            }

            private double distance = 50.0;

            public RectangleRepulsionForce()
            {
                this.centerX = this.x + this.width / 2.0;
                this.centerY = this.y + this.height / 2.0;
            }

            public RectangleRepulsionForce(double x, double y, double width, double height, double distance)
            {
                this.centerX = this.x + this.width / 2.0;
                this.centerY = this.y + this.height / 2.0;
                this.SetBounds(x, y, width, height);
                this.distance = distance;
            }

            public virtual IVector3D GetForce(INodeInfo node, OrganicLayouter layouter, IMutableVector3D result)
            {
                IVector3D position = node.Position;
                if (this.width <= 0.0 || this.height <= 0.0)
                {
                    return result;
                }
                // The core is the rectangle shrunk by distance on each side.
                double innerWidth = this.width - 2.0 * this.distance;
                double innerHeight = this.height - 2.0 * this.distance;
                double dx = position.X - this.centerX;
                double dy = position.Y - this.centerY;
                // Moves the offset toward the center by the node radius without flipping its sign,
                // so a node counts as inside as soon as its edge, not its center, enters.
                dx -= Math.Sign(dx) * Math.Min(Math.Abs(dx), node.Radius);
                dy -= Math.Sign(dy) * Math.Min(Math.Abs(dy), node.Radius);
                // Outside the rectangle the result is reset to zero instead of being returned as
                // it was passed in.
                if (Math.Abs(dx) > this.width / 2.0 || Math.Abs(dy) > this.height / 2.0)
                {
                    result.Reset();
                    return result;
                }
                // In the core the result is only the unit direction away from the center, with no
                // falloff.
                if (Math.Abs(dx) <= innerWidth / 2.0 && Math.Abs(dy) <= innerHeight / 2.0)
                {
                    result.Set(dx, dy, 0.0);
                    result.Normalize();
                    return result;
                }
                double toBorderX = 0.0;
                double toBorderY = 0.0;
                // Side bands: toBorderX is the signed gap to the outer edge. With width 100,
                // distance 10 and dx 45 it is 5, giving a force of 0.5 toward the right edge.
                if (dx > innerWidth / 2.0)
                {
                    toBorderX = this.width / 2.0 - dx;
                    if (Math.Abs(dy) <= innerHeight / 2.0)
                    {
                        result.Set(toBorderX / this.distance, 0.0, 0.0);
                        return result;
                    }
                }
                else if (dx < -innerWidth / 2.0)
                {
                    toBorderX = -this.width / 2.0 - dx;
                    if (Math.Abs(dy) <= innerHeight / 2.0)
                    {
                        result.Set(toBorderX / this.distance, 0.0, 0.0);
                        return result;
                    }
                }
                if (dy > innerHeight / 2.0)
                {
                    toBorderY = this.height / 2.0 - dy;
                    if (Math.Abs(dx) <= innerWidth / 2.0)
                    {
                        result.Set(0.0, toBorderY / this.distance, 0.0);
                        return result;
                    }
                }
                else if (dy < -innerHeight / 2.0)
                {
                    toBorderY = -this.height / 2.0 - dy;
                    if (Math.Abs(dx) <= innerWidth / 2.0)
                    {
                        result.Set(0.0, toBorderY / this.distance, 0.0);
                        return result;
                    }
                }
                // Corner band: both gaps are set, and cornerX and cornerY say how far into the
                // band the node is along each axis. Beyond a quarter circle of radius distance the
                // force is zero.
                double cornerX = this.distance - Math.Abs(toBorderX);
                double cornerY = this.distance - Math.Abs(toBorderY);
                double cornerDistance = Math.Sqrt(cornerX * cornerX + cornerY * cornerY);
                if (cornerDistance > this.distance)
                {
                    result.Reset();
                    return result;
                }
                // The magnitude falls from 1 at the core's corner to 0 on that quarter circle:
                // gaps of 4 and 4 with distance 10 give depths of 6 and 6, about 8.49, so the
                // factor is about 0.15.
                double factor = 1.0 - cornerDistance / this.distance;
                result.Set(toBorderX, toBorderY, 0.0);
                result.Normalize();
                result.Scale(factor);
                return result;
            }
        }
    }
}
