namespace zxGs
{
    using System;
    using System.Linq;
    using zaldaNia.Geometry;

    /// <summary>
    /// Class that establish a Size structure using the Height and Width.
    /// </summary>
    public sealed class Size : IMutableSize, ISize, System.IEquatable<Size>, ICloneable
    {
        // Properties.

        private Double width;

        /// <summary>
        /// Width and height have no range check. Negative, NaN and infinite values are stored as
        /// given.
        /// </summary>
        private Double height;

        // Self constructors.

        /// <summary>
        /// Self constructor establish a Size using the Height and Width from another size.
        /// </summary>
        public Size([NotNull] ISize size)
            : this(size.Width, size.Height)
        {
        }

        /// <summary>
        /// Self constructor.
        /// </summary>
        public Size()
            : this(0.0, 0.0)
        {
        }

        /// <summary>
        /// Self constructor establish a Size using the Height and Width from other variables.
        /// </summary>
        public Size(Double width, Double height)
        {
            this.width = width;
            this.height = height;
        }

        #region width and height

        /// <summary>
        /// Gets or sets the Width.
        /// </summary>
        public Double Width
        {
            get { return width; }
            set { width = value; }
        }

        /// <summary>
        /// Gets or sets the Height.
        /// </summary>
        public Double Height
        {
            get { return height; }
            set { height = value; }
        }

        #endregion

        /// <summary>
        /// Clones the Size
        /// </summary>
        object ICloneable.Clone()
        {
            // A memberwise copy is enough, because the only fields are two doubles.
            return this.MemberwiseClone();
        }

        // Methods.
        #region methods

        /// <summary>
        /// Clones the Size.
        /// </summary>
        [NotNull]
        public Size Clone()
        {
            return (Size)this.MemberwiseClone();
        }

        /// <summary>
        /// Converts a <see cref="System.Windows.Size"/> to a <see cref="Size"/>.
        /// </summary>
        public static explicit operator Size(System.Windows.Size size)
        {
            Double width = size.Width;
            Double height = size.Height;
            return new Size(width, height);
        }

        /// <summary>
        /// Converts a <see cref="Size"/> to a <see cref="System.Windows.Size"/>.
        /// </summary>
        public static explicit operator System.Windows.Size([NotNull] Size size)
        {
            return new System.Windows.Size(size.Width, size.Height);
        }

        /// <summary>
        /// Determines whether the specified <see cref="Size"/> is equal to another <see cref="Size"/>.
        /// </summary>
        public bool Equals(Size other)
        {
            // The comparison uses ==, so a size with a NaN component never equals anything, not
            // even itself.
            return (other != null) && this.width == other.Width && this.height == other.Height;
        }

        /// <summary>
        /// Determines whether the specified <see cref="Size"/> is equal to another <see cref="Size"/>.
        /// </summary>
        public override bool Equals(Object other)
        {
            return this.Equals(other as Size);
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        public override int GetHashCode()
        {
            // Multiplying by 397 before the XOR keeps (a, b) and (b, a) from always hashing the
            // same.
            return this.width.GetHashCode() * 397 ^ this.height.GetHashCode();
        }

        #endregion
    }
}
