using System.Windows.Media;
using System.Windows.Media.Effects;

namespace zaldaNia.Canvas.Drawing
{
    /// <summary>
    /// This simple visual container only consists of a single visual.
    /// </summary>
    public class SingleVisualHost : CanvasLayer
    {
        /// <summary>
        /// The visual.
        /// </summary>
        private Visual _visual;

        /// <summary>
        /// Creates this container with the specified visual.
        /// </summary>
        /// <param name="visual">The Visual</param>
        public SingleVisualHost(Visual visual)
        {
            // Goes through the setter so the initial visual is added to the container too.
            Visual = visual;
        }

        /// <summary>
        /// Gets/Sets an arbitrary tag object.
        /// This might be used by clients for caching: A
        /// client may set this tag to a certain kind of visual that is cached for repeated use.
        /// </summary>
        /// <value>an arbitrary tag object.</value>
        public object Tag
        {
            get;
            set;
        }


        /// <summary>
        /// Gets or sets the Visual of this container.
        /// </summary>
        /// <value>the hosted visual</value>
        public Visual Visual
        {
            get { return _visual; }
            set
            {
                // do add only if not up-to-date
                if (_visual != value)
                {
                    // Setting the same visual again does nothing, so no Remove and Add pair
                    // happens for an unchanged value.
                    if (_visual != null)
                    {
                        // remove last
                        Visual vis = _visual;
                        // The field is cleared before Remove so that, during removal, the
                        // container no longer reports the old visual as its content.
                        _visual = null;
                        Remove(vis);
                    }
                    // register new
                    _visual = value;
                    // Null is allowed and leaves the container empty.
                    if (value != null)
                    {
                        Add(_visual);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the bitmap effect of this container.
        /// </summary>
        /// <value>the bitmap effect</value>
        public BitmapEffect BitMapEffect
        {
            // Maps onto VisualBitmapEffect; null removes the effect.
            get
            {
                return VisualBitmapEffect;
            }
            set
            {
                VisualBitmapEffect = value;
            }
        }
    }
}
