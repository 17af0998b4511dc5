namespace zaldaNia.jalsaTro.Layout.Grouping
{
    public class MinimumNodeSizeBoundsCalculator : InsetsGroupBoundsCalculator
    {
        private object minSizeDataProviderKey;
        private double width;
        private double height;

        /// <summary>
        /// Creates a new <code>GroupBoundsCalculator</code> that uses a <code>Default</code>
        /// <see cref="zaldaNia.jalsaTro.Algorithms.IDataAccessor">DataProvider</see> registered under the key
        /// <see cref="GroupingKeys.MinimumNodeSizeDpKey">GroupingKeys.MinimumNodeSizeDpKey</see>
        /// to determine the minimum dimension of the group node.
        /// <p>
        /// If such a <code>DataProvider</code> is not available the <code>DefaultMinimumNodeSize</code>
        /// will be used.
        /// </p>
        /// </summary>
        public MinimumNodeSizeBoundsCalculator() : this(GroupingKeys.MinimumNodeSizeDpKey)
        {
        }

        // x alignment of the content of this group node
        private double xAlignment = 0.5d;

        // y alignment of the content of this group node
        private double yAlignment = 0.5d;

        /// <summary>
        /// Creates a new <code>GroupBoundsCalculator</code> that uses a <code>DataProvider</code>
        /// registered under the specified key to determine the minimum dimension of the group node.
        /// </summary>
        /// <param name="minSizeDataProviderKey">
        /// The key used for access to a <code>DataProvider</code> in order to get the
        /// minimum dimension of the group nodes. If <code>null</code>, the <code>DefaultMinimumNodeSize</code>
        /// will be used.
        /// </param>
        public MinimumNodeSizeBoundsCalculator(object minSizeDataProviderKey)
        {
            this.minSizeDataProviderKey = minSizeDataProviderKey;
        }

        public override zaldaNia.jalsaTro.Util.Geom.RectangleBase CalculateBounds(
            LayoutGraph graph,
            zaldaNia.jalsaTro.Algorithms.Node groupNode,
            zaldaNia.jalsaTro.Algorithms.NodeList children)
        {
            // Local copies are used so that a per-node minimum read from the data provider does
            // not overwrite the default minimum size stored in the fields.
            double width = this.width;
            double height = this.height;

            if (minSizeDataProviderKey != null)
            {
                zaldaNia.jalsaTro.Algorithms.IDataAccessor minSizeDP = graph.GetDataProvider(minSizeDataProviderKey);
                if (minSizeDP != null)
                {
                    zaldaNia.jalsaTro.Algorithms.Geometry.Dimension2D minimumSize =
                        (zaldaNia.jalsaTro.Algorithms.Geometry.Dimension2D)minSizeDP
                                                                          .Get(groupNode);
                    // If there is no provider, or it holds no entry for this node, the default
                    // minimum size is used.
                    if (minimumSize != null)
                    {
                        width = minimumSize.WidthValue;
                        height = minimumSize.HeightValue;
                    }
                }
            }
            zaldaNia.jalsaTro.Util.Geom.RectangleBase bounds = base.CalculateBounds(graph, groupNode, children);

            double childrenX = bounds.X;
            double childrenY = bounds.Y;
            double childrenWidth = bounds.Width;
            double childrenHeight = bounds.Height;

            // The content box grows to the minimum width. The extra width is split by xAlignment:
            // for example, if the content is 40 wide and the minimum is 100, an alignment of 0.5
            // moves X left by 30, which centres the content.
            if (childrenWidth < width)
            {
                double dw = width - childrenWidth;
                double l = xAlignment*dw;

                childrenX -= l;
                childrenWidth = width;
            }

            // This works the same way as the width case: yAlignment decides how much of the extra
            // height goes above the content.
            if (childrenHeight < height)
            {
                double dh = height - childrenHeight;
                double a = this.yAlignment*dh;

                childrenY -= a;
                childrenHeight = height;
            }
            bounds.SetFrame(childrenX, childrenY, childrenWidth, childrenHeight);
            return bounds;
        }

        /// <summary> 
        /// Specifies the alignment of the group content in the x-direction.
        /// </summary>
        /// <remarks>
        /// This value should be between 0.0d (left) and 1.0d (right), 0.5d represents the center alignment.
        /// Values lower than 0 and higher than 1 are invalid.
        /// <para>
        /// The default value is 0.5d.
        /// </para>
        /// </remarks>
        /// <throws>
        /// ArgumentException If the given alignment value is invalid.
        /// </throws>
        public virtual double XAlignment
        {
            get { return xAlignment; }
            set
            {
                // The range check keeps the share of extra width added on the left between none
                // and all of it.
                if (value < 0 || value > 1)
                {
                    throw new System.ArgumentException("xAlignment must be between 0 and 1. Given alignment is: " +
                                                       value);
                }

                xAlignment = value;
            }
        }

        /// <summary>
        /// Specifies the alignment of group content in the y-direction.
        /// </summary>
        /// <remarks>
        /// This value should be between 0.0d (above) and 1.0d (below), 0.5d represents center alignment of group content.
        /// Values lower than 0 and higher than 1 are invalid.
        /// <para>
        /// The default value is 0.5d.
        /// </para>
        /// </remarks>
        /// <throws>
        /// ArgumentException If the given alignment value is invalid.
        /// </throws>
        public virtual double YAlignment
        {
            get { return this.yAlignment; }
            set
            {
                // The range check keeps the share of extra height added above between none and all
                // of it.
                if (value < 0 || value > 1)
                {
                    throw new System.ArgumentException(
                        "yAlignment must be between 0 and 1. Given alignment is: " + value);
                }

                this.yAlignment = value;
            }
        }

        /// <summary>
        /// Specifies the <see cref="zaldaNia.jalsaTro.Algorithms.IDataAccessor">DataProvider</see> key that is used to access the
        /// DataProvider in order to determine the minimum dimension for group nodes.
        /// </summary>
        /// <remarks>
        /// If this value is <code>null</code> the <code>DefaultMinimumNodeSize</code> will be used.
        /// </remarks>
        public virtual object MinimumNodeSizeDpKey
        {
            get { return this.minSizeDataProviderKey; }

            set { this.minSizeDataProviderKey = value; }
        }

        /// <summary>
        /// Specifies the default group node size.
        /// This value will only be used, if a DataProvider was not found under the
        /// <see cref="MinimumNodeSizeDpKey">key</see>.
        /// </summary>
        public virtual zaldaNia.jalsaTro.Algorithms.Geometry.Dimension2D DefaultMinimumNodeSize
        {
            // This returns a new Dimension2D each time, so changing the returned value does not
            // change the stored default.
            get { return new zaldaNia.jalsaTro.Algorithms.Geometry.Dimension2D(this.width, this.height); }

            set
            {
                // A null value here would throw, and the existing default would stay unchanged.
                this.width = value.WidthValue;
                this.height = value.HeightValue;
            }
        }
    }
}
