using System;
using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout
{
    /// <summary>
    /// A label candidate with its box, parameter and owner.
    /// </summary>
    public class PlacedLabel : IBoundingBoxProvider
    {
        private OrientedRectangle box;
        private object parameter;
        private ILayoutItem owner;
        private bool propagated;
        private double nodeOverlapPenalty;
        private double edgeOverlapPenalty;
        private double customProfit;
        private bool isInternal;
        
        
        /// <summary>
        /// Initializes a new instance of this class.
        /// </summary>
        /// <param name="pos">The position of the top left corner of the label.</param>
        /// <param name="size">The size of the label.</param>
        /// <param name="param">The candidate parameter this instance encodes.</param>
        /// <param name="owner">The label this candidate instance belongs to.</param>
        public PlacedLabel(Point2D pos, Dimension2D size, object param, ILayoutItem owner)
                : this(pos, size, param, owner, false)
        {
        }

        ///<summary>
        /// Initializes a new instance of this class.
        ///</summary>
        /// <param name="pos">The position of the top left corner of the label.</param>
        /// <param name="size">The size of the label.</param>
        /// <param name="param">The candidate parameter this instance encodes.</param>
        ///<param name="owner">The label this candidate instance belongs to.</param>
        /// <param name="internal">Internal flag.</param>
        public PlacedLabel(Point2D pos, Dimension2D size, object param, ILayoutItem owner, bool @internal)
        {
            // The anchor is the lower-left corner, so the top-left position is moved down by the
            // height.
            box = new OrientedRectangle(pos.XValue, pos.YValue + size.HeightValue, size.WidthValue, size.HeightValue);
            this.parameter = param;
            this.owner = owner;
            isInternal = @internal;
        }


        /// <summary>
        /// Initializes a new instance of this class.
        /// </summary>
        /// <param name="labelBox">The oriented bounding box encodes position and size.</param>
        /// <param name="param">The candidate parameter this instance encodes.</param>
        /// <param name="owner">The label this candidate instance belongs to.</param>
        /// <param name="internal">Internal flag.</param>
        public PlacedLabel(OrientedRectangle labelBox, object param, ILayoutItem owner, bool @internal)
        {
            box = labelBox;
            this.parameter = param;
            this.owner = owner;
            isInternal = @internal;
        }

        public PlacedLabel(OrientedRectangle labelBox, object param, ILayoutItem owner)
                : this(labelBox, param, owner, false)
        {
        }

        /// <summary>
        /// Get/Sets the custom profit and is not used internally.
        /// </summary>
        /// <value>
        /// Single value from the interval [0,1].
        /// </value>
        /// <exception cref="ArgumentException"> 
        /// If the value doesn't lie in the interval [0,1].
        /// </exception>
        public virtual double CustomProfit
        {
            get { return customProfit; }
            set
            {
                // Values outside [0,1] are rejected and leave the old value unchanged.
                if (value < 0 || value > 1)
                    throw new ArgumentException("Value does not lie in interval [0,1]");
                customProfit = value;
            }
        }

        /// <summary>
        /// Gets the parameter for this candidate.
        /// </summary>
        /// <remarks>This parameter describes the position and
        /// orientation of this candidate.</remarks>
        public virtual object UserData
        {
            get { return parameter; }
        }

        /// <summary>
        /// Gets the location of the upper, left corner to draw this candidate.
        /// </summary>
        public virtual Point2D Location
        {
            get
            {
                RectangleD result = OrientOrthogonallyRectangle(box);
                // Rotated boxes that are not at a right angle fall back to the general
                // axis-parallel bounding box.
                return result != null ? result.Location : box.BoundingBox.Location;
            }
        }

        /// <summary>
        /// Gets the size of the bounding box needed for this candidate.
        /// </summary>
        public virtual Dimension2D Size
        {
            get { return BoundingBox; }
        }

        /// <summary>
        /// Gets the location of the upper, left corner to draw this candidate.
        /// </summary>
        public virtual double X
        {
            get { return Location.X; }
        }

        /// <summary>
        /// Gets the location of the upper, left corner to draw this candidate.
        /// </summary>
        public virtual double Y
        {
            get { return Location.Y; }
        }

        /// <summary>
        /// Gets the width of the bounding box needed for this candidate.
        /// </summary>
        public virtual double Width
        {
            get { return Size.Width; }
        }

        /// <summary>
        /// Gets the height of the bounding box needed for this candidate.
        /// </summary>
        public virtual double Height
        {
            get { return Size.Height; }
        }

        /// <summary>
        /// Gets the bounding box of the (possibly rotated) label box.
        /// </summary>
        /// <remarks>
        /// The bounding box is always parallel to the coordinate axes.
        /// </remarks>
        public virtual RectangleD BoundingBox
        {
            get
            {
                RectangleD u = OrientOrthogonallyRectangle(box);
                return u != null ? u : box.BoundingBox;
            }
        }

        /// <summary>
        /// Gets the (possibly rotated) label box.
        /// </summary>
        public virtual OrientedRectangle Box
        {
            get { return box; }
        }

        private static RectangleD OrientOrthogonallyRectangle(OrientedRectangle orientedBox)
        {
            double m;
            double q;
            double t;
            double w;
            // This handles the four axis-aligned up vectors. Boxes turned by a quarter swap width
            // and height. Any other up vector returns null.
            if (orientedBox.UpX == 0d && orientedBox.UpY == -1)
            {
                m = orientedBox.AnchorX;
                q = orientedBox.AnchorY - orientedBox.Height;
                t = orientedBox.Height;
                w = orientedBox.Width;
            }
            else if (orientedBox.UpX == 0d && orientedBox.UpY == 1)
            {
                m = orientedBox.AnchorX - orientedBox.Width;
                q = orientedBox.AnchorY;
                t = orientedBox.Height;
                w = orientedBox.Width;
            }
            else if (orientedBox.UpX == 1 && orientedBox.UpY == 0d)
            {
                m = orientedBox.AnchorX;
                q = orientedBox.AnchorY;
                t = orientedBox.Width;
                w = orientedBox.Height;
            }
            else if (orientedBox.UpX == -1 && orientedBox.UpY == 0d)
            {
                m = orientedBox.AnchorX - orientedBox.Height;
                q = orientedBox.AnchorY - orientedBox.Width;
                t = orientedBox.Width;
                w = orientedBox.Height;
            }
            else
            {
                return null;
            }
            // The constructor receives width w and height t, which hold the swapped extents for
            // the sideways cases.
            return new RectangleD(m, q, w, t);
        }

        ///<summary>
        /// Gets the label this candidate belongs to.
        ///</summary>
        public virtual ILayoutItem Owner
        {
            get { return owner; }
        }

        ///<summary>
        /// Internal flag.
        ///</summary>
        public virtual bool Internal
        {
            get { return isInternal; }
        }

        /// <summary>
        /// Assigns the parameter of this candidate to its owner and marks it as propagated.
        /// </summary>
        public virtual void Propagate()
        {
            // This writes the candidate's parameter into the owner's user data, so the owner must
            // not be null.
            owner.UserData = parameter;
            propagated = true;
        }

        /// <summary>
        /// The candidates overlap penalty caused by node obstacles only.
        /// </summary>
        public virtual double NodeOverlapPenalty
        {
            get { return nodeOverlapPenalty; }
            set { nodeOverlapPenalty = value; }
        }

        /// <summary>
        /// The candidates overlap penalty caused by edge obstacles only.
        /// </summary>
        public virtual double EdgeOverlapPenalty
        {
            get { return edgeOverlapPenalty; }
            set { edgeOverlapPenalty = value; }
        }

        /// <summary>
        /// Gets the overlap penalty.
        /// </summary>
        public virtual double OverlapPenalty
        {
            // The total penalty is the sum of the node and edge penalties, with no weighting.
            get { return nodeOverlapPenalty + edgeOverlapPenalty; }
        }

        /// <summary>
        /// Gets the parameter of the label candidate encoding its position.
        /// </summary>
        public virtual object Parameter
        {
            get { return parameter; }
        }

        /// <summary>
        /// Indicates whether this candidate has already been propagated.
        /// </summary>
        public virtual bool Propagated
        {
            get { return propagated; }
        }

        public override string ToString()
        {
            return "Label: " + owner.ToString() + " Location: " + Location.ToString();
        }
    }
}
