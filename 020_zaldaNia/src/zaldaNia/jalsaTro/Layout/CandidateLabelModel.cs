using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout
{
    /// <summary>
    /// A node label model that provides a discrete set of label candidates
    /// around and inside a node.
    /// A type of candidate is selected by setting the according bit in
    /// the candidate mask.
    /// </summary>
    public class CandidateLabelModel : INodeLabelModel
    {
        private double inset;
        private readonly int candidateMask;

        /// <summary>
        /// Creates a new model with a mask of <see cref="CompassSides.InternalMask"/>
        /// and an inset of 4.
        /// </summary>
        public CandidateLabelModel() : this(CompassSides.InternalMask, 4) { }

        /// <summary>
        /// Creates a new model with the specified candidate mask and an inset of 4.
        /// </summary>
        public CandidateLabelModel(CompassSides candidateMask) : this(candidateMask, 4) { }

        /// <summary>
        /// Creates a new model with the specified candidate mask and inset.
        /// </summary>
        public CandidateLabelModel(CompassSides candidateMask, double inset)
        {
            this.inset = inset;
            this.candidateMask = (int)candidateMask;
        }

        /// <summary>
        /// Gets the mask that selects the candidates of this model.
        /// </summary>
        public virtual CompassSides CandidateMask
        {
            get { return (CompassSides)candidateMask; }
        }

        /// <summary>
        /// Gets or Sets the inset from the node.
        /// </summary>
        public virtual double Inset
        {
            get { return inset; }
            set { inset = value; }
        }

        /// <summary>
        /// Gets the default parameter for the current candidate mask.
        /// </summary>
        public virtual object DefaultParameter
        {
            get {
                // Candidates are checked in the order center, NE, N, E; the first bit present in
                // the mask wins. If none of these bits is set, center is still returned even
                // though the mask does not select it.
                if ((candidateMask & 256) != 0)
                    return CenterParameter;
                else if ((candidateMask & 4) != 0)
                    return NorthEastParameter;
                else if ((candidateMask & 1) != 0)
                    return NorthParameter;
                else if ((candidateMask & 8) != 0)
                    return EastParameter;
                return CenterParameter;
            }
        }

        /// <summary>
        /// Indicates whether this instance is able to create a label candidate for the specified
        /// parameter.
        /// </summary>
        public virtual bool MatchesCandidate(object parameter)
        {
            // Only boxed ints are accepted; any other parameter type, including null, yields
            // false. A value with several bits set matches if any one of them is in the mask.
            if (parameter is int?) {
                int param = MathUtils.ToInt32((int?)parameter);
                return (candidateMask & param) != 0;
            }
            else return false;
        }

        /// <summary>
        /// Creates a label candidate for the specified node.
        /// </summary>
        /// <param name="labelSize">The size of the the oriented bounding box of the label.</param>
        /// <param name="nodeLayout">The node to create the candidate for</param>
        /// <param name="param">The candidate to create.</param>
        public virtual OrientedRectangle CalculateLabelBox(Dimension2D labelSize, INodeLayout nodeLayout, object param)
        {
            // The parameter is expected to hold a single candidate bit. A value that matches no
            // single position leaves both coordinates NaN, and the returned box has NaN
            // coordinates.
            return ComputeLabelBounds(labelSize, nodeLayout, (CompassSides)MathUtils.ToInt32((int?)param));
        }

        /// <summary>
        /// Gets all candidates that are selected by the candidate mask.
        /// </summary>
        public virtual DoublyLinkedList CalculateLabelPlacement(INodeLabelLayout label, INodeLayout nodeLayout)
        {
            // Candidates are added in the order of DefaultCandidateMasks, from 1 up to 65536. A
            // mask with no known bits yields an empty list.
            DoublyLinkedList list = new DoublyLinkedList();
            Dimension2D size = label.Box;
            for (int i = 0; i < DefaultCandidateMasks.Length; i++)
            {
                int param = MathUtils.ToInt32(DefaultCandidateMasks[i]);
                if ((candidateMask & param) == 0)
                {
                    continue;
                }
                // The bits from 256 through 65536 are positions inside the node, including center.
                // The bits from 1 through 128 lie outside the node.
                bool isInternal;
                switch (param)
                {
                    case 256:
                    case 512:
                    case 1024:
                    case 2048:
                    case 4096:
                    case 8192:
                    case 16384:
                    case 32768:
                    case 65536:
                        isInternal = true;
                        break;
                    default:
                        isInternal = false;
                        break;
                }
                OrientedRectangle cbox = ComputeLabelBounds(size, nodeLayout, (CompassSides)param);
                // The boxed value from DefaultCandidateMasks becomes the candidate's parameter, so
                // later matching can return it unchanged.
                list.Add(new PlacedLabel2(cbox, DefaultCandidateMasks[i], label, isInternal));
            }
            return list;
        }

        /// <summary>
        /// Creates a label candidate for the specified node and position.
        /// </summary>
        /// <param name="labelSize">The size of the the oriented bounding box of the label.</param>
        /// <param name="nodeLayout">The node to create the candidate for</param>
        /// <param name="pos">The candidate position.</param>
        protected virtual OrientedRectangle ComputeLabelBounds(Dimension2D labelSize, INodeLayout nodeLayout, CompassSides pos)
        {
            // Coordinates stay NaN for any position that is not a single known bit.
            double xcoord = Double.NaN;
            double ycoord = Double.NaN;

            switch ((int)pos)
            {
                case 1:
                    { // N
                        xcoord = nodeLayout.X + (nodeLayout.Width - labelSize.Width) / 2;
                        // This is the top-left corner. For example, with a node at Y=100, a label
                        // height of 20 and an inset of 4, the label top is at 76, so its bottom
                        // sits 4 above the node.
                        ycoord = nodeLayout.Y - labelSize.Height - Inset;
                        break;
                    }
                case 2:
                    { // NW
                        xcoord = nodeLayout.X - labelSize.Width - Inset;
                        // The diagonal outside corners apply the inset only horizontally. The
                        // label's bottom edge lines up with the node's top edge.
                        ycoord = nodeLayout.Y - labelSize.Height;
                        break;
                    }
                case 4:
                    { // NE
                        xcoord = nodeLayout.X + nodeLayout.Width + Inset;
                        ycoord = nodeLayout.Y - labelSize.Height;
                        break;
                    }
                case 8:
                    { // E
                        xcoord = nodeLayout.X + nodeLayout.Width + Inset;
                        ycoord = nodeLayout.Y + (nodeLayout.Height - labelSize.Height) / 2;
                        break;
                    }
                case 16:
                    { // W
                        xcoord = nodeLayout.X - labelSize.Width - Inset;
                        ycoord = nodeLayout.Y + (nodeLayout.Height - labelSize.Height) / 2;
                        break;
                    }
                case 32:
                    { // S
                        xcoord = nodeLayout.X + (nodeLayout.Width - labelSize.Width) / 2;
                        ycoord = nodeLayout.Y + nodeLayout.Height + Inset;
                        break;
                    }
                case 64:
                    { // SW
                        xcoord = nodeLayout.X - labelSize.Width - Inset;
                        ycoord = nodeLayout.Y + nodeLayout.Height;
                        break;
                    }
                case 128:
                    { // SE
                        xcoord = nodeLayout.X + nodeLayout.Width + Inset;
                        ycoord = nodeLayout.Y + nodeLayout.Height;
                        break;
                    }
                case 256:
                    { // center
                        xcoord = nodeLayout.X + (nodeLayout.Width - labelSize.Width) / 2;
                        ycoord = nodeLayout.Y + (nodeLayout.Height - labelSize.Height) / 2;
                        break;
                    }
                case 512:
                    { // inside S
                        xcoord = nodeLayout.X + (nodeLayout.Width - labelSize.Width) / 2;
                        // For example, with a node at Y=100, a height of 60, a label height of 20
                        // and an inset of 4, ycoord is 136, so the label bottom sits 4 above the
                        // node bottom.
                        ycoord = nodeLayout.Y + (nodeLayout.Height - labelSize.Height) - Inset;
                        break;
                    }
                case 1024:
                    { // inside N
                        xcoord = nodeLayout.X + (nodeLayout.Width - labelSize.Width) / 2;
                        ycoord = nodeLayout.Y + Inset;
                        break;
                    }
                case 2048:
                    { // inside W
                        xcoord = nodeLayout.X + Inset;
                        ycoord = nodeLayout.Y + (nodeLayout.Height - labelSize.Height) / 2;
                        break;
                    }
                case 4096:
                    { // inside E
                        xcoord = nodeLayout.X + (nodeLayout.Width - labelSize.Width) - Inset;
                        ycoord = nodeLayout.Y + (nodeLayout.Height - labelSize.Height) / 2;
                        break;
                    }
                case 8192:
                    { // inside NW
                        xcoord = nodeLayout.X + Inset;
                        ycoord = nodeLayout.Y + Inset;
                        break;
                    }
                case 16384:
                    { // inside NE
                        xcoord = nodeLayout.X + (nodeLayout.Width - labelSize.Width) - Inset;
                        ycoord = nodeLayout.Y + Inset;
                        break;
                    }
                case 32768:
                    { // inside SW
                        xcoord = nodeLayout.X + Inset;
                        ycoord = nodeLayout.Y + (nodeLayout.Height - labelSize.Height) - Inset;
                        break;
                    }
                case 65536:
                    { // inside SE
                        xcoord = nodeLayout.X + (nodeLayout.Width - labelSize.Width) - Inset;
                        ycoord = nodeLayout.Y + (nodeLayout.Height - labelSize.Height) - Inset;
                        break;
                    }
                default:
                    { break; }
            }
            // The anchor is the box's lower-left corner, so the label height is added to the
            // top-left y.
            return new OrientedRectangle(new Point2D(xcoord, ycoord + labelSize.Height), labelSize);
        }

        /// <summary>
        /// Gets the parameter, that is the candidate type, that most
        /// likely describes the position of the specified node label candidate.
        /// </summary>
        /// 
        /// <param name="labelBounds">The oriented box of the label candidate.</param>
        /// <param name="nodeLayout">The node to get the candidate type for.</param>
        public virtual object CreateParameter(OrientedRectangle labelBounds,
                                                         INodeLayout nodeLayout)
        {
            // Invalid bounds are rejected before any candidate is built from them.
            if (LayoutHelper.HasNaNValues(labelBounds))
                throw new ArgumentException("Invalid label bounds: " + labelBounds);

            LabelModelHolder holder = new LabelModelHolder();
            holder.OrientedBox = labelBounds;
            // Candidates are built with the given box's size, so each one is compared with a label
            // of the same dimensions.
            DoublyLinkedList candidates = CalculateLabelPlacement(holder, nodeLayout);
            // This happens when the mask selects no known position.
            if (candidates.Empty)
                return DefaultParameter;
            Point2D center = labelBounds.Center;
            // The candidate nearest the center of the given box wins, and its boxed mask bit is
            // returned as the parameter.
            return CandidateSelector.FindBest(candidates, center).UserData;
        }

        /// <summary>
        /// One entry for each single-bit position, in ascending order; CreatePlacements iterates in
        /// this order.
        /// </summary>
        internal static readonly int?[] DefaultCandidateMasks = new int?[]
        {
            1, 2, 4, 8, 16, 32, 64, 128, 256, 512, 1024, 2048, 4096, 8192, 16384, 32768, 65536
        };

        private static readonly object CenterParameter = 256;
        private static readonly object NorthEastParameter = 4;
        private static readonly object NorthParameter = 1;
        private static readonly object EastParameter = 8;
    }
}
