using System;
using System.Windows.Input;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using IPoint = zaldaNia.Canvas.Geometry.IPoint;

namespace zaldaNia.Canvas.Input
{
    /// <summary>
    /// A handle that can change a point.
    /// </summary>
    public class PointHandle : IHandle
    {
        /// <summary>
        /// The getter and setter may be different objects. Set reads from location and writes to
        /// pointSetter.
        /// </summary>
        private readonly IPoint location;
        private readonly IPositionSettable pointSetter;
        private Cursor cursor;
        private HandleType type;

        /// <summary>
        /// Factory method for handles based on a <see cref="IMutablePoint"/>.
        /// </summary>
        /// <param name="point">The point to change.</param>
        /// <returns>An <see cref="PointHandle"/>.</returns>
        public static PointHandle Create(IMutablePoint point)
        {
            return new PointHandle(Cursors.Arrow, point, point, HandleType.Move);
        }

        /// <summary>
        /// Factory method for handles based on a <see cref="IMutablePoint"/> with a custom cursor
        /// and handle type.
        /// </summary>
        /// <param name="point">The point to change.</param>
        /// <param name="cursor">The cursor of the handle.</param>
        /// <param name="handleType">The type of the handle.</param>
        /// <returns>An <see cref="PointHandle"/>.</returns>
        public static PointHandle Create(IMutablePoint point, Cursor cursor, HandleType handleType)
        {
            return new PointHandle(cursor, point, point, handleType);
        }      

        /// <summary>
        /// Factory method for handles based on separate point provider and setter
        /// and with a custom cursor and handle type.
        /// </summary>
        /// <param name="point">The point that provides the location.</param>
        /// <param name="pointSetter">The setter that changes the location.</param>
        /// <param name="cursor">The cursor of the handle.</param>
        /// <param name="handleType">The type of the handle.</param>
        /// <returns>An <see cref="PointHandle"/>.</returns>
        public static PointHandle Create(IPoint point, IPositionSettable pointSetter, Cursor cursor, HandleType handleType)
        {
            return new PointHandle(cursor, point, pointSetter, handleType);
        }

        /// <summary>
        /// Instantiates a new <see cref="PointHandle"/>.
        /// </summary>
        protected PointHandle(Cursor cursor, IPoint getter, IPositionSettable setter, HandleType type)
        {
            this.pointSetter = setter;
            this.location = getter;
            this.cursor = cursor;
            this.type = type;
        }

        /// <summary>
        /// Gets the position of the handle as a <see cref="IPoint"/>.
        /// </summary>
        public virtual IPoint Location
        {
            get
            {
                return location;
            }
        }

        /// <summary>
        /// Gets/sets the custom <see cref="Cursor"/> for the handle.
        /// </summary>
        public virtual Cursor Cursor
        {
            get
            {
                return cursor;
            }
            set
            {
                this.cursor = value;
            }
        }

        /// <summary>
        /// Called when a <see cref="IHandle"/> got activated.
        /// </summary>
        /// <param name="inputModeContext">The input mode context.</param>
        public virtual void InitializeDrag(IInputModeContext inputModeContext)
        {
        }

        /// <summary>
        /// Gets the point of this handle with its current position.
        /// </summary>
        public virtual IMutablePoint Point
        {
            // A new point is built on each call from the current accessors, so it reflects later
            // moves.
            get { return zaldaNia.Canvas.Geometry.Point.CreateFromAccessors(location, pointSetter); }
        }

        /// <summary>
        /// Sets the new position of the handle.
        /// </summary>
        /// <param name="newLocation">The new position.</param>
        /// <returns><c>true</c> if the position changed.</returns>
        protected virtual bool Set(PointD newLocation)
        {
            double newx = newLocation.X;
            double newy = newLocation.Y;
          
            // Writing only on a real change avoids needless updates and gives HandleMove its
            // return value. Comparison is exact on doubles.
            if (location.X != newx || location.Y != newy)
            {
                // X and Y are written separately, so a listener on the setter may see the new X
                // with the old Y.
                pointSetter.X = newx;
                pointSetter.Y = newy;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Called when a <see cref="IHandle"/> is moved.
        /// </summary>
        /// <param name="inputModeContext">The input mode context.</param>
        /// <param name="originalLocation">The original location of the handle.</param>
        /// <param name="newLocation">The new location.</param>
        /// <returns>
        /// <c>true</c> if the position changed, <c>false</c> otherwise.
        /// </returns>
        public virtual bool HandleMove(IInputModeContext inputModeContext, PointD originalLocation, PointD newLocation)
        {
            return Set(newLocation);
        }

        /// <summary>
        /// Called before a drag is canceled.
        /// </summary>
        /// <param name="inputModeContext">The input mode context.</param>
        /// <param name="originalLocation">The original location of the handle.</param>
        public virtual void CancelDrag(IInputModeContext inputModeContext, PointD originalLocation)
        {
            // Restores the position recorded when the drag started. If that is already the current
            // position, nothing is written.
            Set(originalLocation);
        }

        /// <summary>
        /// Called after the <see cref="IHandle"/> was dropped.
        /// </summary>
        /// <param name="inputModeContext">The input mode context.</param>
        /// <param name="originalLocation">The original location of the handle.</param>
        /// <param name="newLocation">The new location.</param>
        public virtual void DragFinished(IInputModeContext inputModeContext, PointD originalLocation, PointD newLocation) { }

        /// <summary>
        /// Gets/sets a value of the <see cref="HandleType">HandleType enumeration</see> that reflects
        /// the style of the handle.
        /// </summary>
        public virtual HandleType Type
        {
            get { return this.type; }
            set { this.type = value; }
        }
    }
}
