using System;
using System.Linq;
using System.Text;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout
{
    /// <summary>
    /// Represents the bounds of a label together with its preferred placement.
    /// </summary>
    public class LabelLayoutInfo
    {
        /// <summary>
        /// Along-edge flags are single bits so they can be combined; PLACE_ANYWHERE is zero, so it
        /// can't be detected with a mask and is checked separately.
        /// </summary>
        private const sbyte PLACE_ANYWHERE = 0;
        private const sbyte PLACE_AT_SOURCE = 1;
        private const sbyte PLACE_AT_TARGET = 2;
        private const sbyte PLACE_AT_CENTER = 4;

        private OrientedRectangle mBounds;
        private EdgeLabelPlacement mPreferredPlacement;

        /// <summary>
        /// Used for Creation of LabelLayoutInfo objects.
        /// </summary>
        /// <param name="width">width of the label bounds</param>
        /// <param name="height">height of the label bounds</param>
        public LabelLayoutInfo(double width, double height)
            : this(width, height, LabelPlacement.Anywhere)
        {
        }

        /// <summary>
        /// Used for Creation of LabelLayoutInfo objects.
        /// </summary>
        /// <param name="width">width of the label bounds</param>
        /// <param name="height">height of the label bounds</param>
        /// <param name="preferredPlacement">Preferred label placement</param>
        [Obsolete]
        public LabelLayoutInfo(double width, double height, LabelPlacement preferredPlacement)
            : this(new OrientedRectangle(0, 0, width, height), preferredPlacement)
        {
        }

        /// <summary>
        /// Used for Creation of LabelLayoutInfo objects.
        /// </summary>
        /// <param name="bounds">the <see cref="OrientedRectangle"/> representing this label's bounds.</param>
        public LabelLayoutInfo(OrientedRectangle bounds)
            : this(bounds, LabelPlacement.Anywhere)
        {
        }

        /// <summary>
        /// Used for Creation of LabelLayoutInfo objects.
        /// </summary>
        /// <param name="bounds">the <see cref="OrientedRectangle"/> representing this label's bounds.</param>
        /// <param name="preferredPlacement">Preferred label placement</param>
        [Obsolete]
        public LabelLayoutInfo(OrientedRectangle bounds, LabelPlacement preferredPlacement)
            : this(bounds, EdgeLabelPlacement.GetInstance(preferredPlacement))
        {
        }

        /// <summary>
        /// Used for Creation of LabelLayoutInfo objects.
        /// </summary>
        /// <param name="bounds">the <see cref="OrientedRectangle"/> representing this label's bounds.</param>
        /// <param name="preferredPlacement">Preferred label placement</param>
        public LabelLayoutInfo(OrientedRectangle bounds, EdgeLabelPlacement preferredPlacement)
        {
            Bounds = bounds;
            this.mPreferredPlacement = preferredPlacement;
        }

        /// <summary>
        /// This label's bounds.
        /// </summary>
        public virtual OrientedRectangle Bounds
        {
            get { return mBounds; }
            set { this.mBounds = value; }
        }

        /// <summary>
        /// Sets the size of the label bounds to the given values, the orientation is not changed.
        /// </summary>
        public virtual void Resize(double width, double height)
        {
            // Keeps anchor and up vector and replaces only the size, so a rotated label keeps its
            // orientation while being resized.
            this.mBounds = new OrientedRectangle(mBounds.AnchorX, mBounds.AnchorY, width, height, mBounds.UpX,
                                                 mBounds.UpY);
        }

        /// <summary>
        /// The width of this label's bounding box.
        /// </summary>
        public virtual double Width
        {
            // Width and Height come from the axis-aligned bounding box, so for a rotated label
            // they differ from the rectangle's own size.
            get { return mBounds.BoundingBox.Width; }
        }

        /// <summary>
        /// The height of this label's bounding box.
        /// </summary>
        public virtual double Height
        {
            get { return mBounds.BoundingBox.Height; }
        }

      /// <summary>
      /// Moves this label's bounds so that the upper left corner of its bounding box lies at
      /// the specified coordinates <code>x</code>/<code>y</code>.
      /// </summary>
        /// <param name="x">x-coordinate</param>
        /// <param name="y">y-coordinate</param>
        public virtual void MoveTo(double x, double y)
        {
            // Moves by the difference between the target point and the current bounding box
            // corner, so the anchor shifts by the same offset and the orientation is kept.
            Point2D old = mBounds.BoundingBox.Location;
            mBounds.Translate(x - old.XValue, y - old.YValue);
        }

        /// <summary>
        /// The x-coordinate of the upper left corner of this label's bounding box.
        /// </summary>
        public virtual double X
        {
            get { return mBounds.BoundingBox.X; }
        }

        /// <summary>
        /// The y-coordinate of the upper left corner of this label's bounding box.
        /// </summary>
        public virtual double Y
        {
            get { return mBounds.BoundingBox.Y; }
        }

      /// <summary>
      /// Preferred placement of the label, combining its placement along the edge
      /// and its side of the edge.
      /// </summary>
        public virtual LabelPlacement PreferredPlacement
        {
            get
            {
                sbyte a = (sbyte)mPreferredPlacement.PlaceAlongEdge;
                sbyte b = (sbyte)mPreferredPlacement.SideOfEdge;
                // The along-edge bits and the side bits are ORed into one value, so the two groups
                // must not share bits for this combination to round-trip through GetInstance.
                return (LabelPlacement)(a | b);
            }
            set { this.mPreferredPlacement = zaldaNia.jalsaTro.Layout.EdgeLabelPlacement.GetInstance(value); }
        }

        public virtual EdgeLabelPlacement Placement
        {
            get { return mPreferredPlacement; }
            set
            {
                // Null is rejected here, while the constructors accept any value, so a null
                // placement can still get in that way.
                if (value == null)
                {
                    throw new ArgumentException("null");
                }
                this.mPreferredPlacement = value;
            }
        }

        public override string ToString()
        {
            return Bounds + " " + PreferredPlacementToString();
        }

        private string PreferredPlacementToString()
        {
            sbyte ppval = (sbyte)mPreferredPlacement.PlaceAlongEdge;
            // Zero would match no mask in the loop below and yield an empty string, so it gets its
            // own name.
            if (ppval == PLACE_ANYWHERE)
            {
                return placementToString(ppval);
            }

            string sep = string.Empty;
            StringBuilder result = new StringBuilder();
            sbyte[] placements = new sbyte[] { PLACE_AT_SOURCE, PLACE_AT_TARGET, PLACE_AT_CENTER };
            for (int i = 0; i < placements.Length; i++)
            {
                // Each set bit adds its name, so a combined value such as 3 prints as
                // PLACE_AT_SOURCE|PLACE_AT_TARGET.
                if ((ppval & placements[i]) == placements[i])
                {
                    result.Append(sep).Append(placementToString(placements[i]));
                    sep = "|";
                }
            }
            return result.ToString();

        }

        /** converts a placement to a 'readable' description */
        private static string placementToString(sbyte ppval)
        {
            switch (ppval)
            {
                case PLACE_AT_TARGET:
                    return "PLACE_AT_TARGET";
                case PLACE_AT_SOURCE:
                    return "PLACE_AT_SOURCE";

                default:
                    return "ILLEGAL_PLACEMENT: " + ppval;
                case PLACE_AT_CENTER:
                    return "PLACE_AT_CENTER";
                case PLACE_ANYWHERE:
                    return "PLACE_ANYWHERE";
            }
        }
    }
}
