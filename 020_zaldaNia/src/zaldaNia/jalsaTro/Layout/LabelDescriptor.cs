using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout
{
    ///<summary>
    ///     Holds the oriented box, its bounding box and the user data of a label.
    ///</summary>
    public class LabelDescriptor : ILayoutItem
    {
        private OrientedRectangle orientedBox;
        private RectangleD box;
        private object userData;

        /// <summary>
        /// Gets or sets the oriented box; setting it also updates the bounding box.
        /// </summary>
        public virtual OrientedRectangle OrientedBox
        {
            get { return orientedBox; }
            set
            {
                orientedBox = value;
                // Both boxes are kept in step. A null value throws when the bounding box is read.
                box = value.BoundingBox;
            }
        }

        /// <summary>
        /// Gets or sets the bounding box; setting it also updates the oriented box.
        /// </summary>
        public virtual RectangleD Box
        {
            get { return box; }
            set
            {
                box = value;
                // The oriented box built here is axis-parallel and unrotated, so any earlier
                // rotation is lost.
                orientedBox = new OrientedRectangle(value);
            }
        }

        /// <summary>
        /// Gets or sets the user data.
        /// </summary>
        public virtual object UserData
        {
            get { return userData; }
            set { userData = value; }
        }

        /// <summary>
        /// Initializes a new instance of this class.
        /// </summary>
        public LabelDescriptor()
        {
        }
    }
}
