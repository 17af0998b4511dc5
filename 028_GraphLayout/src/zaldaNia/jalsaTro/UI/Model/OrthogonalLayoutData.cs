/*
 * Two label-candidate classes, DescribedLabelLayout and DescribedNodeLayout, extend
 * PlacedLabelWithOwner with an optional LabelDescriptor that is stored at construction and from
 * which MinimumSize and MaximumSize are taken. DescriptorWeightComparer, an IProfitModel, later
 * reads that descriptor back from a candidate and uses its EdgeSense as the candidate's profit.
 * The descriptor and the two sizes are all set only in the constructors, so the pieces work
 * together only through what was passed in when a candidate was created.
 */
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Layout;

namespace zaldaNia.jalsaTro.UI.Model
{
    /// <summary>
    /// A label layout that carries a <see cref="LabelDescriptor"/> and takes its size constraints from it.
    /// </summary>
    public class DescribedLabelLayout : PlacedLabelWithOwner
    {
        /// <summary>
        /// Create new label layout information.
        /// </summary>
        public DescribedLabelLayout(
            Point2D pos, Dimension2D size,
            object param,
            ILabelLayout owner,
            LabelDescriptor descriptor)
            : base(pos, size, param, owner)
        {
            Descriptor = descriptor;
            // With a null descriptor, MinimumSize and MaximumSize keep the default value of
            // Dimension2D; they are assigned only in the constructors.
            if (descriptor != null)
            {
                MinimumSize = descriptor.MinimumSize;
                MaximumSize = descriptor.MaximumSize;
            }
        }

        /// <summary>
        /// Create new label layout information.
        /// </summary>
        public DescribedLabelLayout(
            OrientedRectangle orientedBox,
            object param,
            ILabelLayout owner,
            bool @internal,
            LabelDescriptor descriptor)
            : base(orientedBox, param, owner, @internal)
        {
            // Same descriptor and size handling as the first constructor; this overload builds the
            // base from an oriented box and passes the internal flag on.
            Descriptor = descriptor;
            if (descriptor != null)
            {
                MinimumSize = descriptor.MinimumSize;
                MaximumSize = descriptor.MaximumSize;
            }
        }

        /// <summary>
        /// Create new label layout information.
        /// </summary>
        public DescribedLabelLayout(
            Point2D pos,
            Dimension2D size,
            object param,
            ILabelLayout owner,
            bool @internal,
            LabelDescriptor descriptor)
            : base(pos, size, param, owner, @internal)
        {
            // Same descriptor and size handling again; this overload passes position, size and the
            // internal flag to the base.
            Descriptor = descriptor;
            if (descriptor != null)
            {
                MinimumSize = descriptor.MinimumSize;
                MaximumSize = descriptor.MaximumSize;
            }
        }

        /// <summary>
        /// May be null, and DescriptorWeightComparer scores a candidate with a null descriptor as
        /// 0.
        /// </summary>
        [CanBeNull]
        public LabelDescriptor Descriptor { get; private set; }

        public Dimension2D MinimumSize { get; private set; }

        public Dimension2D MaximumSize { get; private set; }
    }

    /// <summary>
    /// Weighs candidates by the weight stored in the descriptor of a
    /// <see cref="DescribedNodeLayout"/> or <see cref="DescribedLabelLayout"/>.
    /// </summary>
    public class DescriptorWeightComparer : IProfitModel
    {
        /// <summary>
        /// Profit is the EdgeSense of the candidate's descriptor. For example, a
        /// DescribedLabelLayout whose descriptor has EdgeSense 2.5 scores 2.5, and the same
        /// candidate with a null descriptor scores 0.
        /// </summary>
        public double CalculateProfit(PlacedLabel candidate)
        {
            // Neither described class derives from the other, so the order of these two type
            // checks does not change the result.
            if (candidate is DescribedNodeLayout)
            {
                var edge = (DescribedNodeLayout) candidate;
                var descriptor = edge.Descriptor;
                return InEdgeSense(descriptor);
            }
            if (candidate is DescribedLabelLayout)
            {
                var edge = (DescribedLabelLayout) candidate;
                var descriptor = edge.Descriptor;
                return InEdgeSense(descriptor);
            }

            // Any other PlacedLabel type gets no profit at all.
            return 0d;
        }

        private static double InEdgeSense(LabelDescriptor descriptor)
        {
            return descriptor == null ? 0d : descriptor.EdgeSense;
        }
    }

    /// <summary>
    /// Mirrors DescribedLabelLayout: the same three constructor shapes and the same descriptor and
    /// size rules, with the descriptor held in an explicit backing field.
    /// </summary>
    public class DescribedNodeLayout : PlacedLabelWithOwner
    {
        private LabelDescriptor _descriptor;

        public DescribedNodeLayout(
            Point2D p, Dimension2D s, object param, ILabelLayout owner,
            LabelDescriptor descriptor)
            : base(p, s, param, owner)
        {
            Descriptor = descriptor;
            if (descriptor != null)
            {
                MinimumSize = descriptor.MinimumSize;
                MaximumSize = descriptor.MaximumSize;
            }
        }

        public DescribedNodeLayout(
            OrientedRectangle orientedBox, object param, ILabelLayout owner, bool @internal,
            LabelDescriptor descriptor)
            : base(orientedBox, param, owner, @internal)
        {
            Descriptor = descriptor;
            if (descriptor != null)
            {
                MinimumSize = descriptor.MinimumSize;
                MaximumSize = descriptor.MaximumSize;
            }
        }

        public DescribedNodeLayout(
            Point2D p, Dimension2D s, object param, ILabelLayout owner, bool @internal,
            LabelDescriptor descriptor)
            : base(p, s, param, owner, @internal)
        {
            Descriptor = descriptor;
            if (descriptor != null)
            {
                MinimumSize = descriptor.MinimumSize;
                MaximumSize = descriptor.MaximumSize;
            }
        }

        /// <summary>
        /// The private setter means the descriptor cannot be replaced after construction, which
        /// keeps it consistent with the sizes taken from it.
        /// </summary>
        [CanBeNull]
        public LabelDescriptor Descriptor
        {
            get { return _descriptor; }
            private set { _descriptor = value; }
        }

        public Dimension2D MinimumSize { get; private set; }

        public Dimension2D MaximumSize { get; private set; }
    }
}
