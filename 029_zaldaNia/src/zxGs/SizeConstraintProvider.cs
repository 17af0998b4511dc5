using zaldaNia.Geometry;
using zaldaNia.Graph;

namespace zxGs
{
    /// <summary>
    /// Provides fixed size constraints for nodes.
    /// </summary>
    public class SizeConstraintProvider : LxsH
    {
        private fxog minimumSize;
        private fxog maximumSize;
        private GxoV minimumEnclosedArea;

        /// <summary>
        /// Initializes a new instance of the <see cref="SizeConstraintProvider"/> class.
        /// </summary>
        public SizeConstraintProvider([Fxfb] fxog minimumSize, [Fxfb] fxog maximumSize,
          [CanBeNull] GxoV minimumEnclosedArea = null)
        {
            this.minimumSize = minimumSize;
            this.maximumSize = maximumSize;
            // A missing enclosed area becomes an empty rectangle, so the getter and K04D never
            // deal with null.
            this.minimumEnclosedArea = minimumEnclosedArea ?? (GxoV)RectD.Empty;
        }

        /// <summary>
        /// Gets or sets the maximum size.
        /// </summary>
        /// <value>The maximum size.</value>
        [Fxfb]
        public fxog MaximumSize
        {
            get
            {
                return this.maximumSize;
            }
            set
            {
                this.maximumSize = value;
            }
        }

        /// <summary>
        /// Gets or sets the minimum enclosed area.
        /// </summary>
        /// <value>The minimum enclosed area.</value>
        [Fxfb]
        public GxoV MinimumEnclosedArea
        {
            get
            {
                return this.minimumEnclosedArea;
            }
            set
            {
                this.minimumEnclosedArea = value;
            }
        }

        /// <summary>
        /// Gets or sets the minimum size.
        /// </summary>
        /// <value>The minimum size.</value>
        [Fxfb]
        public fxog MinimumSize
        {
            get
            {
                return this.minimumSize;
            }
            set
            {
                this.minimumSize = value;
            }
        }

        /// <summary>
        /// Queries the minimum size.
        /// </summary>
        /// <seealso cref="MinimumSize"/>
        /// <param name="node">The node.</param>
        /// <returns>The minimum size.</returns>
        public virtual SizeD Q04p(INode node)
        {
            return D3EN.w3EI(this.minimumSize);
        }

        /// <summary>
        /// Queries the maximum size.
        /// </summary>
        /// <seealso cref="MaximumSize"/>
        /// <param name="node">The node.</param>
        /// <returns>The maximum size.</returns>
        public virtual SizeD L04X(INode node)
        {
            return D3EN.w3EI(this.maximumSize);
        }

        /// <summary>
        /// Queries the minimum enclosed area.
        /// </summary>
        /// <seealso cref="MinimumEnclosedArea"/>
        /// <param name="node">The node.</param>
        /// <returns>The minimum enclosed area.</returns>
        public virtual RectD K04D(INode node)
        {
            return mxor.cxoI(this.minimumEnclosedArea);
        }
    }
}
