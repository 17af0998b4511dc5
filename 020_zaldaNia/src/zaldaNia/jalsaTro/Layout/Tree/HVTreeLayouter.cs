namespace zaldaNia.jalsaTro.Layout.Tree
{
    using System.Collections;
    using zaldaNia.jalsaTro.Layout.Grouping;
    using zaldaNia.jalsaTro.Algorithms;
    using zaldaNia.jalsaTro.Algorithms.Util;
    using zaldaNia.jalsaTro.Layout;

    /// <summary>
    /// A <see cref="zaldaNia.jalsaTro.Layout.ILayouter" /> that arranges 
    /// a tree into a HV layout.
    /// </summary>
    public class HVTreeLayouter : TreeLayouterBase
    {
        ///<summary>Key to find out about end node subtree orientations.</summary>
        public static readonly object SubtreeOrientationDpKey = "y.layout.tree.HVTreeLayouter.SUBTREE_ORIENTATION";
        ///<summary>Constant specifying horizontal subtree orientation.</summary>
        public static readonly object HorizontalSubtree = "y.layout.tree.HVTreeLayouter.HORIZONTAL_SUBTREE";
        ///<summary>Constant specifying vertical subtree orientation.</summary>
        public static readonly object VerticalSubtree = "y.layout.tree.HVTreeLayouter.VERTICAL_SUBTREE";

        private INodeMap subtreeData;

        private double horizontalSpace = 10;
        private double verticalSpace = 10;

        private RootFinder rootFinder;

        /// <summary>
        /// Set by LayoutTree and read by the orientation checks; those checks fail if they are
        /// called before a layout has started.
        /// </summary>
        protected LayoutGraph graph;

        private IComparer comparer;

        /// <summary>
        /// Creates a new instance of HVTreeLayouter.
        /// </summary>
        public HVTreeLayouter()
        {
            // Empty group nodes are kept visible, so group nodes are laid out like any other node
            // of the tree.
            object groupingStage = this.GroupingStage;
            if (groupingStage is GroupingLayouter)
            {
                ((GroupingLayouter) groupingStage).HidingEmptyGroupNodes = false;
            }
        }

        /// <summary>
        /// Gets or sets the horizontal space to be used by this instance.
        /// </summary>
        /// <value> The horizontal space between two nodes. </value>
        public virtual double HorizontalSpace
        {
            get { return this.horizontalSpace; }
            set { this.horizontalSpace = value; }
        }

        /// <summary>
        /// Gets or sets the vertical space to be used by this instance.
        /// </summary>
        /// <value> The vertical space between two nodes. </value>
        public virtual double VerticalSpace
        {
            get { return this.verticalSpace; }
            set { this.verticalSpace = value; }
        }


        /// <summary> Arranges the nodes of the whole tree.
        /// 
        /// </summary>
        public override void LayoutTree(LayoutGraph graph)
        {
            EdgeList ci;
            // The graph only has to be a tree when edge direction is ignored; edges recorded as
            // DFS tree edges are reversed again after the layout.
            if (TreeAlgorithms.IsUndirectedTree(graph))
            {
                tfbdsorste.seiqaroddn(graph);
                this.graph = graph;

                ci = TreeAlgorithms.GetDfsTreeEdges(graph);
                rootFinder = new RootFinder(graph);

                Node root = this.rootFinder.b();
                this.subtreeData = graph.ekaggqcndrslh();

                CalculateExtents(root);
                ArrangeSubtree(root);

                graph.olrqiaqbmqbflh(subtreeData);
            }
            else
            {
                // This exception is thrown for any graph that is not a tree, even though CanLayout
                // gives callers a way to check first.
                throw new ClusteringArgumentException("Graph is not a tree");
            }

            // Each edge path in the recorded list is reversed once, which restores the original
            // edge directions after the layout.
            while (!ci.Empty)
            {
                tfbdsorste.ReverseEdgePath(graph.crtmisllq(ci.eplnqhp()));
            }
        }

        public override bool CanLayout(LayoutGraph graph)
        {
            return TreeAlgorithms.IsUndirectedTree(graph);
        }

        /// <summary>
        /// Gets a value indicating whether the subtree with the given root should be layouted
        /// vertical or not.
        /// </summary>
        /// <param name="v">Node</param>
        protected virtual bool IsVerticalSubtree(Node v)
        {
            IDataAccessor dp = graph.ibgjntbabpkspnk(SubtreeOrientationDpKey);
            // With no orientation data, no subtree counts as vertical.
            if (dp == null)
                return false;
            return dp.Get(v) == VerticalSubtree; //true if VERTICAL
        }

        /// <summary>
        /// Gets a value indicating whether the subtree with the given root should be layouted
        /// horizontal or not.
        /// </summary>
        /// <param name="v">Node</param>
        protected virtual bool IsHorizontalSubtree(Node v)
        {
            IDataAccessor dp = graph.ibgjntbabpkspnk(SubtreeOrientationDpKey);
            // With no orientation data, every subtree counts as horizontal, so the default layout
            // is horizontal.
            if (dp == null)
                return true;
            return dp.Get(v) == HorizontalSubtree; //true if HORIZONTAL
        }

        /// <summary>
        /// Places the children of the subtree with the given root.
        /// </summary>
        /// <param name="root">Node</param>
        internal virtual void ArrangeSubtree(Node root)
        {
            // A node marked neither vertical nor horizontal while orientation data exists gets no
            // placement of its children.
            if (IsVerticalSubtree(root))
            {
                PlaceVerticalChildren(root);
            }
            else if (IsHorizontalSubtree(root))
            {
                PlaceHorizontalChildren(root);
            }
        }

        /// <summary>
        /// Calculates the size of the subtree and stores the results in a NodeData instance.
        /// </summary>
        /// <param name="root">Node</param>
        internal virtual void CalculateExtents(Node root)
        {
            // The extent must use the same orientation test as ArrangeSubtree, otherwise children
            // are placed using sizes measured for the other orientation.
            if (IsVerticalSubtree(root))
            {
                CalculateHorizontalExtent(root);
            }
            else if (IsHorizontalSubtree(root))
            {
                CalculateVerticalExtent(root);
            }
            else
            {
                SubtreeBounds data = new SubtreeBounds();
                data.width = this.graph.gbgmjmil(root);
                data.height = this.graph.mojdeinfh(root);
                this.subtreeData.Set(root, data);
            }
        }


        /// <summary>
        /// Measures a horizontal subtree: children sit side by side, so their widths plus
        /// horizontalSpace are summed, and only the tallest child adds to the height. For example,
        /// a root 30 wide with children 20 and 40 wide and 10 spacing gives 30+30+50 = 110.
        /// </summary>
        internal virtual void CalculateVerticalExtent(Node root)
        {
            SubtreeBounds data = new SubtreeBounds();
            data.width = this.graph.gbgmjmil(root);
            data.height = this.graph.mojdeinfh(root);
            this.subtreeData.Set(root, data);

            // When rootFinder.d is true the children are never measured, so the subtree keeps the
            // root's own size.
            if (!this.rootFinder.d(root))
            {
                double maxHBorderWidth = 0;
                double borderwidthsum = 0;
                var children = this.GetOutEdgeCursor(root);
                while (children.Ok)
                {
                    Node child = children.Node;
                    this.CalculateExtents(child);
                    var childData = (SubtreeBounds) this.subtreeData.Get(child);
                    maxHBorderWidth = System.Math.Max(maxHBorderWidth, childData.height);
                    borderwidthsum += childData.width + this.horizontalSpace;
                    children.Next();
                }
                data.height = data.height + this.verticalSpace + maxHBorderWidth;
                data.width = data.width + borderwidthsum;
            }
        }


        /// <summary>
        /// Measures a vertical subtree: children are stacked, so their heights plus verticalSpace
        /// are summed, and only the widest child adds to the width.
        /// </summary>
        internal virtual void CalculateHorizontalExtent(Node root)
        {
            SubtreeBounds data = new SubtreeBounds();
            data.width = this.graph.gbgmjmil(root);
            data.height = this.graph.mojdeinfh(root);
            this.subtreeData.Set(root, data);

            if (!this.rootFinder.d(root))
            {
                double maxVBorderWidth = 0;
                double borderheightsum = 0;
                var children = this.GetOutEdgeCursor(root);
                while (children.Ok)
                {
                    Node child = children.Node;
                    this.CalculateExtents(child);
                    var childData = (SubtreeBounds) this.subtreeData.Get(child);
                    maxVBorderWidth = System.Math.Max(maxVBorderWidth, childData.width);
                    borderheightsum += childData.height + this.verticalSpace;
                    children.Next();
                }
                data.width = data.width + this.horizontalSpace + maxVBorderWidth;
                data.height = data.height + borderheightsum;
            }
        }

        protected virtual INodeCursor GetOutEdgeCursor(Node localParent)
        {
            // Sorting in place also fixes the order used later by the placement loops, which read
            // the out-edges without sorting again.
            if (comparer != null)
                localParent.thldelaitnet(comparer);
            return localParent.CreateSuccessorCursor();
        }

        /// <summary>
        /// Gets or sets a comparer used to sort the children of a node.
        /// </summary>
        /// <value> the comparer (default is null). </value>
        public virtual IComparer Comparator
        {
            set { this.comparer = value; }
            get { return this.comparer; }
        }

        /// <summary>
        /// Children are stacked below the root and indented by the root's width plus spacing; each
        /// child is moved before its own subtree is arranged, so the subtree is built from the
        /// child's new position.
        /// </summary>
        internal virtual void PlaceVerticalChildren(Node root)
        {
            SubtreeBounds rootData = (SubtreeBounds) this.subtreeData.Get(root);
            double yCoord = this.graph.mtpk(root) + this.graph.mojdeinfh(root) + this.verticalSpace;
            double xCoord = this.graph.tmkp(root) + this.graph.gbgmjmil(root) + this.horizontalSpace;

            catmolopqhi outEdges = root.CreateOutEdgeCursor();
            while (outEdges.Ok)
            {
                Edge edge = outEdges.Edge;
                Node child = edge.Target;
                SubtreeBounds childData = (SubtreeBounds) this.subtreeData.Get(child);
                this.graph.nanmlshktbm(child, xCoord, yCoord);

                // Adding the child's full subtree height keeps the next sibling clear of this
                // whole subtree.
                yCoord += childData.height + this.verticalSpace;

                ArrangeSubtree(child);
                dlnsbikeset ep = this.graph.crtmisllq(edge);
                ep.ClearPoints();
                // Each edge gets a single bend point that joins the root and the child with one
                // right angle.
                ep.AddPoint(this.graph.rpfjjhppok(root), this.graph.bbqcgsllfo(child));
                outEdges.Next();
            }
        }

        /// <summary>
        /// Children are placed in one row below the root, starting past the root's right side.
        /// </summary>
        internal virtual void PlaceHorizontalChildren(Node root)
        {
            SubtreeBounds rootData = (SubtreeBounds) this.subtreeData.Get(root);
            double yCoord = this.graph.mtpk(root) + this.graph.mojdeinfh(root) + this.verticalSpace;
            double xCoord = this.graph.tmkp(root) + this.graph.gbgmjmil(root) + this.horizontalSpace;

            catmolopqhi outEdges = root.CreateOutEdgeCursor();
            while (outEdges.Ok)
            {
                Edge edge = outEdges.Edge;
                Node child = edge.Target;
                SubtreeBounds childData = (SubtreeBounds) this.subtreeData.Get(child);
                this.graph.nanmlshktbm(child, xCoord, yCoord);
                xCoord += childData.width + this.horizontalSpace;

                ArrangeSubtree(child);
                dlnsbikeset ep = this.graph.crtmisllq(edge);
                ep.ClearPoints();
                // The bend point's arguments are taken the other way round from the vertical case,
                // because here the edge bends toward the child from the side.
                ep.AddPoint(this.graph.rpfjjhppok(child), this.graph.bbqcgsllfo(root));
                outEdges.Next();
            }
        }

        internal class SubtreeBounds
        {
            internal double width, height, offset, gap;
        }
    }
}
