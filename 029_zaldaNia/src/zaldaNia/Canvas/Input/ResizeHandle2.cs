#pragma warning disable 109
using System.Windows.Input;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;
namespace zaldaNia.Canvas.Input
{
    /// <summary>
    /// A <see cref="IHandle"/> that supports resizing of an associated item via a
    /// <see cref="IRectangleSetter"/> together with an <see cref="IPoint"/> and <see cref="ISize"/> implementation.
    /// </summary>
    public class ResizeHandle2 : IMutablePoint, IMovable, IHandle {
        /// <summary>
        /// A combination of <see cref="HandlePositions"/> values that can be used to determine which handle positions are offered.
        /// </summary>
        /// <remarks>
        /// Specifies a combination of all available <see cref="HandlePositions"/> values.
        /// </remarks>
        public static readonly HandlePositions All = HandlePositions.NorthWest |HandlePositions.North| HandlePositions.NorthEast| HandlePositions.West| HandlePositions.Center |HandlePositions.East|HandlePositions.SouthWest|HandlePositions.South|HandlePositions.SouthEast;
        /// <summary>
        /// A combination of <see cref="HandlePositions"/> values that can be used to determine which handle positions are offered.
        /// </summary>
        /// <remarks>
        /// Specifies a combination of the <see cref="HandlePositions"/> values that 
        /// determine the border of the associated item. That is, 
        /// <see cref="HandlePositions.NorthWest"/>, 
        /// <see cref="HandlePositions.North"/>, 
        /// <see cref="HandlePositions.NorthEast"/>, 
        /// <see cref="HandlePositions.West"/>, 
        /// and all others but not <see cref="HandlePositions.Center"/>. 
        /// </remarks>
        public static readonly HandlePositions Border = HandlePositions.NorthWest | HandlePositions.North | HandlePositions.NorthEast | HandlePositions.West | HandlePositions.East | HandlePositions.SouthWest | HandlePositions.South | HandlePositions.SouthEast;
        /// <summary>
        /// A combination of <see cref="HandlePositions"/> values that can be used to determine which handle positions are offered.
        /// </summary>
        /// <remarks>
        /// Specifies no combination of <see cref="HandlePositions"/> values, that is, no handles.
        /// </remarks>
        public static readonly HandlePositions None = HandlePositions.None;
        /// <summary>
        /// A combination of <see cref="HandlePositions"/> values that can be used to determine which handle positions are offered.
        /// </summary>
        /// <remarks>
        /// Specifies a combination of the <see cref="HandlePositions"/> values 
        /// that denote the four corner edge points, that is, <see cref="HandlePositions.NorthWest"/>, 
        /// <see cref="HandlePositions.NorthEast"/>, <see cref="HandlePositions.SouthWest"/>, 
        /// and <see cref="HandlePositions.SouthEast"/>.
        /// </remarks>
        public static readonly HandlePositions Corners = HandlePositions.NorthWest | HandlePositions.NorthEast | HandlePositions.SouthWest | HandlePositions.SouthEast;
        /// <summary>
        /// A combination of <see cref="HandlePositions"/> values that can be used to determine which handle positions are offered.
        /// </summary>
        /// <remarks>
        /// Specifies a combination of the <see cref="HandlePositions"/> values
        /// that determine the east and the west edges of the item's boundaries,
        /// that is, the middle of the left and right edges.
        /// </remarks>
        public static readonly HandlePositions Horizontal = HandlePositions.West | HandlePositions.East;
        /// <summary>
        /// A combination of <see cref="HandlePositions"/> values that can be used to determine which handle positions are offered.
        /// </summary>
        /// <remarks>
        /// Specifies a combination of the <see cref="HandlePositions"/> values 
        /// that determine the north and the south edges of the item's boundaries,
        /// that is, the middle of the top and bottom edges.
        /// </remarks>
        public static readonly HandlePositions Vertical = HandlePositions.North | HandlePositions.South;

        /// <summary>
        /// Creates an instance of <see cref="ResizeHandle2"/>.
        /// </summary>
        /// <param name="position">The handle position to create an instance for.</param>
        /// <param name="rect">The initial bounds to set as the state of the handle.</param>
        /// <returns>The new instance.</returns>
        public static ResizeHandle2 Create(HandlePositions position, GeometryBase rect) {
            // The rectangle serves at once as location, size and setter, so reading and reshaping
            // always act on the same bounds.
            return new ResizeHandle2(PositionToIndex(position), rect);
        }

        /// <summary>
        /// Creates an instance of <see cref="ResizeHandle2"/>.
        /// </summary>
        /// <param name="position">The handle position to create an instance for.</param>
        /// <param name="location">A object describing the x- and y-coordinate of the resize handle.</param>
        /// <param name="size">A object describing the width and height of the resize handle.</param>
        /// <param name="reshapeable">An optional object that supports resizing operations through <see cref="IRectangleSetter"/>.</param>
        /// <returns>The new instance.</returns>
        public static ResizeHandle2 Create(HandlePositions position, IPoint location, ISize size, IRectangleSetter reshapeable) {
            return new ResizeHandle2(PositionToIndex(position), location, size, reshapeable);
        }

        /// <summary>
        /// Maps the nine positions row by row to 0..8, so index mod 3 gives the column (0 west, 1
        /// middle, 2 east) and index div 3 the row (0 north, 1 middle, 2 south); the switches below
        /// rely on this layout.
        /// </summary>
        internal static byte PositionToIndex(HandlePositions position) {
            switch (position) {
                case HandlePositions.NorthWest:
                    return 0;
                case HandlePositions.North:
                    return 1;
                case HandlePositions.NorthEast:
                    return 2;
                case HandlePositions.West:
                    return 3;
                case HandlePositions.Center:
                    return 4;
                case HandlePositions.East:
                    return 5;
                case HandlePositions.SouthWest:
                    return 6;
                case HandlePositions.South:
                    return 7;
                case HandlePositions.SouthEast:
                    return 8;
            }
            // Combined flags such as Corners or All are not single positions and end up here, so
            // Create accepts exactly one position.
            throw new System.ArgumentException("position");
        }

        private readonly byte index;
        private readonly IPoint location;
        private readonly ISize size;
        private readonly IRectangleSetter reshapeable;
        private readonly HandleType type;
        private PointD oldLocation;

        /// <summary>
        /// Creates an instance of <see cref="ResizeHandle2"/>.
        /// </summary>
        /// <param name="index">A unique identifier describing a handle position.</param>
        /// <param name="rect">The initial bounds to set as the state of the handle.</param>
        private ResizeHandle2(byte index, GeometryBase rect) : this(index, (IPoint) rect, (ISize) rect, (IRectangleSetter) rect) {
        }

        /// <summary>
        /// Creates an instance of <see cref="ResizeHandle2"/>.
        /// </summary>
        /// <param name="index">A unique identifier describing a handle position.</param>
        /// <param name="location">A object describing the x- and y-coordinate of the resize handle.</param>
        /// <param name="size">A object describing the width and height of the resize handle.</param>
        /// <param name="reshapeable">An optional object that supports resizing operations through <see cref="IRectangleSetter"/>.</param>
        protected ResizeHandle2(byte index, IPoint location, ISize size, IRectangleSetter reshapeable)
        {
            this.index = index;
            this.location = location;
            this.size = size;
            this.reshapeable = reshapeable;
            type = GetHandleType(index, HandleType.Resize);
        }

        /// <summary>
        /// West or east column and north or south row each add one offset flag; the middle row and
        /// column add none, so index 4 keeps only the base type.
        /// </summary>
        internal static HandleType GetHandleType(byte index, HandleType baseType) {
            switch (index) {
                case 0:
                case 3:
                case 6:
                    baseType |= HandleType.OffsetWest;
                    break;
                case 2:
                case 5:
                case 8:
                    baseType |= HandleType.OffsetEast;
                    break;
            }
            // Kept separate from the switch above so a corner gets both a horizontal and a
            // vertical flag, for example index 0 gets OffsetWest and OffsetNorth.
            switch (index) {
                case 0:
                case 1:
                case 2:
                    baseType |= HandleType.OffsetNorth;
                    break;
                case 6:
                case 7:
                case 8:
                    baseType |= HandleType.OffsetSouth;
                    break;
            }
            return baseType;
        }

        /// <summary>
        /// Retrieves the mouse pointer Cursor if the mouse is over the handle.
        /// </summary>
        /// <value>A Cursor for resizing.</value>
        public virtual Cursor Cursor {
            get {
                // Diagonal pairs share a cursor: 0 and 8 lie on the NW-SE diagonal, 2 and 6 on the
                // NE-SW diagonal.
                switch (index) {
                    case 2:
                    case 6:
                        return Cursors.SizeNESW;
                    case 1:
                    case 7:
                        return Cursors.SizeNS;
                    case 3:
                    case 5:
                        return Cursors.SizeWE;
                    case 0:
                    case 8:
                        return Cursors.SizeNWSE;
                    case 4:
                        return Cursors.SizeAll;
                    default:
                        return Cursors.SizeAll;
                }
            }
        }

        /// <summary>
        /// Retrieves the location of this object.
        /// </summary>
        public IPoint Location {
            get { return this; }
        }

        /// <summary>
        /// Retrieves the type of this handle.
        /// </summary>
        public HandleType Type {
            get { return type; }
        }

        /// <summary>
        /// Initialize a move operation.
        /// </summary>
        /// <param name="inputModeContext">Additional context information about the move.</param>
        public virtual void InitializeDrag(IInputModeContext inputModeContext) {
            // Records the start point that HandleMove subtracts from; without it the first delta
            // would be measured from a stale or default location.
            oldLocation.X = X;
            oldLocation.Y = Y;
        }

        /// <summary>
        /// Gets or sets the <see cref="IPoint.X">x-coordinate</see> of this handle.
        /// </summary>
        /// <remarks>
        /// Moving the x-coordinate triggers a <see cref="IRectangleSetter.SetBounds(double, double, double, double)"/> operation.
        /// </remarks>
        public double X {
            get {
                // The middle column reports the horizontal center, for example X 10 and width 40
                // gives 30; the default branch keeps any other index at the center too.
                switch (index) {
                    case 1:
                    case 4:
                    case 7:
                    default:
                        return location.X + size.Width * 0.5;
                    case 0:
                    case 3:
                    case 6:
                        return location.X;
                    case 2:
                    case 5:
                    case 8:
                        return location.X + size.Width;
                }
            }
            // Only the horizontal delta is applied, so a vertical edge handle keeps its row while
            // Move decides which bounds change.
            set { Move(new PointD(value - X, 0)); }
        }

        /// <summary>
        /// Gets or sets the <see cref="IPoint.Y">y-coordinate</see> of this handle.
        /// </summary>
        /// <remarks>
        /// Moving the y-coordinate triggers a <see cref="IRectangleSetter.SetBounds(double, double, double, double)"/> operation.
        /// </remarks>
        public double Y {
            get {
                // Rows follow the same layout as columns: 0..2 top edge, 3..5 vertical center,
                // 6..8 bottom edge.
                switch (index) {
                    case 3:
                    case 4:
                    case 5:
                    default:
                        return location.Y + size.Height * 0.5;
                    case 0:
                    case 1:
                    case 2:
                        return location.Y;
                    case 6:
                    case 7:
                    case 8:
                        return location.Y + size.Height;
                }
            }
            set { Move(new PointD(0, value - Y)); }
        }

        /// <summary>
        /// Moves this handle by the given delta and reshapes the associated item accordingly.
        /// </summary>
        /// <param name="delta">The offset to move by.</param>
        /// <returns>Whether the associated item has been reshaped.</returns>
        public bool Move(PointD delta) {
            // Without a setter the handle is read-only: moves report false and leave the bounds
            // untouched.
            if (reshapeable == null) {
                return false;
            }
            // West handles shift X and shrink the width by the same delta so the east edge stays
            // put; north handles do the same with Y and height. For example, X 10, width 40 and
            // delta.X 5 give X 15 and width 35, so the right edge stays at 50.
            switch (index) {
                case 6:
                    reshapeable.SetBounds(location.X + delta.X, location.Y, size.Width - delta.X, size.Height + delta.Y);
                    break;
                case 3:
                    reshapeable.SetBounds(location.X + delta.X, location.Y, size.Width - delta.X, size.Height);
                    break;
                case 8:
                    reshapeable.SetBounds(location.X, location.Y, size.Width + delta.X, size.Height + delta.Y);
                    break;
                case 5:
                    reshapeable.SetBounds(location.X, location.Y, size.Width + delta.X, size.Height);
                    break;
                case 2:
                    reshapeable.SetBounds(location.X, location.Y + delta.Y, size.Width + delta.X, size.Height - delta.Y);
                    break;
                case 0:
                    reshapeable.SetBounds(location.X + delta.X, location.Y + delta.Y, size.Width - delta.X, size.Height - delta.Y);
                    break;
                case 7:
                    reshapeable.SetBounds(location.X, location.Y, size.Width, size.Height + delta.Y);
                    break;
                case 4:
                    // The center handle translates the item and keeps its size.
                    reshapeable.SetBounds(location.X + delta.X, location.Y + delta.Y, size.Width, size.Height);
                    break;
                case 1:
                    reshapeable.SetBounds(location.X, location.Y + delta.Y, size.Width, size.Height - delta.Y);
                    break;
                // An index outside 0..8 reshapes nothing and reports false.
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Returns this instance.
        /// </summary>
        public IMutablePoint Clone() {
            // Returns the live handle, not a copy, so a caller changing the returned point
            // reshapes the item.
            return this;
        }

        /// <summary>
        /// Handles moving of the handle.
        /// </summary>
        /// <param name="inputModeContext">The input node editor context.</param>
        /// <param name="originalLocation">The location where the handle originally was.</param>
        /// <param name="newLocation">The new location to move the handle to.</param>
        public virtual bool HandleMove(IInputModeContext inputModeContext, PointD originalLocation, PointD newLocation)
        {
            // The delta is taken from the last applied location rather than the original one,
            // because each call has already reshaped the item by the earlier deltas.
            PointD delta = newLocation - oldLocation;
            bool success = Move(delta);
            // Updated even when Move fails, so a later successful call does not replay the refused
            // delta.
            oldLocation = newLocation;
            return success;
        }

        /// <summary>
        /// Cancels the drag gesture.
        /// </summary>
        /// <param name="inputModeContext">The input node editor context.</param>
        /// <param name="originalLocation">The original location of the handle at the beginning of the drag gesture.</param>
        public virtual void CancelDrag(IInputModeContext inputModeContext, PointD originalLocation)
        {
            // Goes through Set, which computes the delta from the current position, so the item
            // returns to the bounds implied by the original handle location.
            Set(originalLocation.X, originalLocation.Y);
        }

        /// <summary>
        /// This method is called when the drag gesture is finished.
        /// </summary>
        /// <remarks>
        /// Default implementation does nothing.
        /// </remarks>
        /// <param name="inputModeContext">The input node editor context.</param>
        /// <param name="originalLocation">The original location of the handle at the beginning of the drag gesture.</param>
        /// <param name="newLocation">The new location of the handle at the end of the drag gesture.</param>
        public virtual void DragFinished(IInputModeContext inputModeContext, PointD originalLocation, PointD newLocation)
        {
        }

        /// <summary>
        /// Sets the position of this handle.
        /// </summary>
        /// <remarks>
        /// Sets the current x- and y-coordinate of this handle and delegates this 
        /// to a reshape operation of the associated object. Which exact coordinates are 
        /// modified depends on the values of this handle at the time of the call.
        /// </remarks>
        /// <param name="x">The new x-coordinate of this handle.</param>
        /// <param name="y">The new y-coordinate of this handle.</param>
        public bool Set(double x, double y) {
            // Because X and Y are read before the single Move call, both axes are adjusted in one
            // SetBounds call.
            return Move(new PointD(x - X, y - Y));
        }
    }
}
