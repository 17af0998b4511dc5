#pragma warning disable 109
using System.Windows.Media;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Model;
namespace zaldaNia.Canvas.Drawing
{
    /// <summary>
    /// A <see cref="CanvasItemModel"/> that installs a point indicator.
    /// </summary>
    /// <remarks>
    /// By default it will create a small black dot with a white outline.
    /// </remarks>
    public class PointIndicator : CanvasItemModel {
        readonly IPoint lastPoint;
        readonly PointIndicatorStyle pointIndicatorStyle = new PointIndicatorStyle();

        /// <summary>
        /// One shared mutable point serves every request, so each Get method must copy the user
        /// object's position before returning the shape.
        /// </summary>
        private class PointIndicatorStyle : ICanvasObjectDescriptor {
            internal readonly DrawableShape VisualCreator;
            private readonly Point point;

            public PointIndicatorStyle() {
                point = Point.Create();
                // Draws a 5 by 5 marker centered on the shared point.
                VisualCreator = DrawableShape.CreateMarker(point, 5, 5);
                VisualCreator.Brush = new SolidColorBrush(Colors.Black);
                VisualCreator.Pen = new Pen(Brushes.White, 1);
            }

            public IVisualCreator GetVisualCreator(object forUserObject) {
                // The user object must be an IPoint; another type makes this cast throw.
                point.Set((IPoint)forUserObject);
                return VisualCreator;
            }

            public bool Accepts(ICanvasObject canvasObject, ICanvasContext context) {
                return true;
            }

            public IBoundsProvider GetBoundsProvider(object forUserObject) {
                point.Set((IPoint)forUserObject);
                return VisualCreator;
            }

            public IVisibilityTest GetVisibilityTest(object forUserObject) {
                point.Set((IPoint)forUserObject);
                return VisualCreator;
            }

            public IHitTestable GetHitTestable(object forUserObject) {
                point.Set((IPoint)forUserObject);
                return VisualCreator;
            }
        }

        /// <summary>
        /// Creates a new <see cref="PointIndicator"/>.
        /// </summary>
        /// <param name="point">Provides the position of the indicator visualization.</param>
        public PointIndicator(IPoint point) {
            lastPoint = point;
        }

        /// <summary>
        /// Gets or sets the pen used to render the visualization.
        /// </summary>
        public Pen Pen {
            get { return pointIndicatorStyle.VisualCreator.Pen; }
            set { pointIndicatorStyle.VisualCreator.Pen = value; }
        }

        /// <summary>
        /// Gets or sets the brush used to render the visualization.
        /// </summary>
        public Brush Brush {
            get { return pointIndicatorStyle.VisualCreator.Brush; }
            set { pointIndicatorStyle.VisualCreator.Brush = value; }
        }

        /// <summary>
        /// Returns the position of the indicator.
        /// </summary>
        /// <param name="userObject">User data associated with this instance.</param>
        /// <returns>The <see cref="IPoint"/> to visualize.</returns>
        protected virtual IPoint GetPoint(object userObject) {
            // Ignores userObject and returns the point given to the constructor; subclasses can
            // override this to use the item.
            return lastPoint;
        }

        /// <summary>
        /// Installs the indicator visualization. 
        /// </summary>
        /// <param name="context">Provides access to several objects like the canvas and allows modification to it.</param>
        /// <param name="item">User data associated with this instance.</param>
        public void Install(ICanvasInstallContext context, object item) {
            IPoint location = this.GetPoint(item);
            // A null point installs nothing, so the indicator simply does not appear.
            if (location != null) {
                context.RegisterCanvasObject(context.Canvas.Add(location, this.pointIndicatorStyle, context.CanvasObjectGroup));
            }
        }
    }
}
