using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Util.Geom;
using zaldaNia.jalsaTro.Layout;

namespace zaldaNia.jalsaTro.Layout.Grouping
{
    /// <summary>
    /// A group bounds calculator that calculates a group node's
    /// bounds as the bounds of the graph enlarged by the group node's insets.
    /// </summary>
    public class InsetsGroupBoundsCalculator : IGroupBoundsCalculator
    {
        /// <summary>
        /// May be null; then only the default insets are used.
        /// </summary>
        private object defaultInsetsDpKey;
        private double insetsTop;
        private double insetsBottom;
        private double insetsLeft;
        private double insetsRight;
        private bool considerNodeLabels;

        /// <summary>
        /// Creates a new instance that will use a group node's
        /// <see cref="GroupingKeys.GroupNodeInsetsDpKey"/> data provider instance to get
        /// the group node insets to use.
        /// </summary>
        public InsetsGroupBoundsCalculator() : this(GroupingKeys.GroupNodeInsetsDpKey)
        {
        }

        /// <summary>
        /// Creates a new instance that will use a group node's
        /// <see cref="GroupingKeys.GroupNodeInsetsDpKey"/> data provider instance to get
        /// the group node insets to use. These insets will be used for all group nodes for
        /// that the <code>insetsDataProviderKey</code> returns <c>null</c>.
        /// </summary>
        /// <param name="insets">the insets to use if no specific group insets are registered for
        /// a node</param>
        public InsetsGroupBoundsCalculator(Insets insets) : this(GroupingKeys.GroupNodeInsetsDpKey, insets)
        {
        }

        /// <summary>
        /// Creates a new instance that will use the given data provider instance to get
        /// the group node insets to use.
        /// </summary>
        /// <param name="insetsDataProviderKey">the key to use for the data provider accessed for group node insets</param>
        public InsetsGroupBoundsCalculator(object insetsDataProviderKey) 
        {
            this.defaultInsetsDpKey = insetsDataProviderKey;
            // Default insets are 15 on every side.
            this.insetsRight = this.insetsLeft = this.insetsBottom = this.insetsTop = 15;
        }

        /// <summary>
        /// Creates a new instance that will use the given data provider instance to get
        /// the group node insets to use.
        /// </summary>
        /// <param name="insetsDataProviderKey">the key to use for the data provider accessed for group node insets</param>
        /// <param name="defaultInsets">the default insets</param>
        public InsetsGroupBoundsCalculator(object insetsDataProviderKey, Insets defaultInsets) 
        {
            this.defaultInsetsDpKey = insetsDataProviderKey;
            this.insetsTop = defaultInsets.top;
            this.insetsBottom = defaultInsets.bottom;
            this.insetsLeft = defaultInsets.left;
            this.insetsRight = defaultInsets.right;
        }

        /// <summary>
        /// Determines whether or not label bounds should be taken into account during group bounds
        /// calculation.
        /// </summary>
        /// <remarks>
        /// The default is to ignore node labels.
        /// </remarks>
        public virtual bool ConsiderNodeLabelsEnabled
        {
            get
            {
                return this.considerNodeLabels;
            }
            set
            {
                this.considerNodeLabels = value;
            }
        }
 
        /// <summary>
        /// Calculates the bounds of a group node as the bounding box of the graph's elements plus the
        /// insets of the group node.
        /// </summary>
        /// <param name="graph">provides the objects the group nodes are in</param>
        /// <param name="groupNode">the node that represents a groupNode whose bounds should
        /// be calculated.
        /// </param>
        /// <param name="children">a list of <see cref="Node"/> instances that must be laid out
        /// as children of the group node, this may be the emtpy list</param>
        /// <returns>the bounds to use for the group</returns>
        public virtual RectangleBase CalculateBounds(LayoutGraph graph, Node groupNode, NodeList children)
        {
            // The bounds cover every node and edge in the graph, not just the given children.
            RectangleBase originalBounds = LayoutHelper.GetBoundingBox(graph, graph.CreateNodeCursor(), graph.CreateEdgeCursor(), ConsiderNodeLabelsEnabled);
            return ApplyInsets(graph, groupNode, children, originalBounds);
        }

        /// <summary>
        /// Adapts the bounds of a group node to its insets.
        /// </summary>
        /// <param name="graph">the graph on which operations are carried out</param>
        /// <param name="groupNode">the group node to adapt to</param>
        /// <param name="children">the children of the group node</param>
        /// <param name="bounds">the original bounds</param>
        /// <returns>the adapted bounds</returns>
        protected virtual RectangleBase ApplyInsets(LayoutGraph graph, Node groupNode, NodeList children, RectangleBase bounds)
        {
            double top = this.insetsTop;
            double bottom = this.insetsBottom;
            double right = this.insetsRight;
            double left = this.insetsLeft;

            if (this.defaultInsetsDpKey != null)
            {
                IDataAccessor insets = graph.GetDataProvider(this.defaultInsetsDpKey);
                if (insets != null)
                {
                    // A per-node value replaces all four default sides together; a null value
                    // keeps the defaults.
                    Insets value = MathUtils.AsInsets(insets.Get(groupNode));
                    if (value != null)
                    {
                        top = value.top;
                        bottom = value.bottom;
                        left = value.left;
                        right = value.right;
                    }
                }
            }
            RectangleBase.Double double2 = new RectangleBase.Double();
            // Grows the box by the insets on each side. Example: bounds at (100, 50), size 200 by
            // 80, with all insets 15 give (85, 35), size 230 by 110.
            double2.SetFrame(bounds.X - left, bounds.Y - top, bounds.Width + left + right, bounds.Height + top + bottom);
            return double2;
        }
 
        /// <summary>
        /// Union of the node boxes only, without labels or edges; an empty list yields an all-zero
        /// rectangle at the origin.
        /// </summary>
        protected virtual RectangleBase CalculateNodesBounds(LayoutGraph graph, NodeList nodes)
        {
            if (nodes.Empty)
            {
                return new RectangleBase.Double(0.0, 0.0, 0.0, 0.0);
            }
            INodeCursor cursor = nodes.Nodes();
            Node node = nodes.FirstNode();
            RectangleBase.Double nodeBounds = new RectangleBase.Double(graph.GetX(node), graph.GetY(node), graph.GetWidth(node), graph.GetHeight(node));
            // Copied so that reusing nodeBounds for the following nodes does not alter the result.
            RectangleBase.Double bounds = new RectangleBase.Double(nodeBounds.x, nodeBounds.y, nodeBounds.width, nodeBounds.height);
            for (cursor.Next(); cursor.Ok; cursor.Next())
            {
                node = cursor.Node;
                nodeBounds.x = graph.GetX(node);
                nodeBounds.y = graph.GetY(node);
                nodeBounds.width = graph.GetWidth(node);
                nodeBounds.height = graph.GetHeight(node);
                bounds.Add(nodeBounds);
            }
            return bounds;
        }

        /// <summary>
        /// Gets or sets the default group node insets.
        /// </summary>
        public virtual Insets DefaultInsets
        {
            get
            {
                // Returns a new Insets each time, so changing it does not affect this calculator;
                // assign the property to change the defaults.
                return new Insets(insetsTop, insetsLeft, insetsBottom, insetsRight);
            }
            set
            {
                insetsTop = value.top;
                insetsLeft = value.left;
                insetsBottom = value.bottom;
                insetsRight = value.right;
            }
        }

        /// <summary>
        /// Gets the data provider key to use for obtaining the group node insets of a group node.
        /// </summary>
        /// <remarks>
        /// If the data provider stored under this key returns <code>null</code> for a
        /// given node then the insets given by (<see cref="DefaultInsets"/>) are used for that node.
        /// </remarks>
        public virtual object GroupNodeInsetsDpKey
        {
            get
            {
                return defaultInsetsDpKey;
            }
            set
            {
                defaultInsetsDpKey = value;
            }
        }
    }
}
