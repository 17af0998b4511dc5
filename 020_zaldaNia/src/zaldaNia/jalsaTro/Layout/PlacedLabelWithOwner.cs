using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout
{
    /// <summary>
    /// A label candidate that belongs to a label layout.
    /// </summary>
    /// <seealso cref="PlacedLabel"/>
    public class PlacedLabelWithOwner : PlacedLabel
    {
        ///<summary>
        /// Initializes a new instance of this class.
        ///</summary>
        ///<param name="pos">Location.</param>
        ///<param name="size">Size.</param>
        ///<param name="param">Parameter.</param>
        /// <param name="owner">The owner.</param>
        public PlacedLabelWithOwner(Point2D pos, Dimension2D size, object param, ILabelLayout owner)
            : base(pos, size, param, (ILayoutItem)owner)
        {
        }


        ///<summary>
        /// Initializes a new instance of this class.
        ///</summary>
        ///<param name="pos">Location.</param>
        ///<param name="size">Size.</param>
        ///<param name="param">Parameter.</param>
        /// <param name="owner">The owner.</param>
        /// <param name="internal">Internal field.</param>
        public PlacedLabelWithOwner(Point2D pos, Dimension2D size, object param, ILabelLayout owner, bool @internal)
            : base(pos, size, param, (ILayoutItem)owner, @internal)
        {
        }

        ///<summary>
        /// Initializes a new instance of this class.
        ///</summary>
        ///<param name="orientedBox">The oriented bounding box.</param>
        ///<param name="param">Parameter.</param>
        /// <param name="owner">The owner.</param>
        /// <param name="internal">Internal.</param>
        public PlacedLabelWithOwner(OrientedRectangle orientedBox, object param, ILabelLayout owner, bool @internal)
            : base(orientedBox, param, (ILayoutItem)owner, @internal)
        {
        }


        ///<summary>
        /// Initializes a new instance of this class.
        ///</summary>
        ///<param name="orientedBox">The oriented bounding box.</param>
        ///<param name="param">Parameter.</param>
        /// <param name="owner">The owner.</param>
        public PlacedLabelWithOwner(OrientedRectangle orientedBox, object param, ILabelLayout owner)
            : base(orientedBox, param, (ILayoutItem)owner)
        {
        }
    }
}
