using System.Diagnostics.CodeAnalysis;
using System.Windows;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using IPoint=zaldaNia.Canvas.Geometry.IPoint;

namespace zaldaNia.jalsaTro.UI.Drawing
{
	/// <summary>
	/// An <see cref="IPositionHandle"/> instance that moves a point or the location of a rectangle.
	/// </summary>
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "This implements IDragHandle")]
	public class PointHandle
		: IPositionHandle
	{
		private readonly IPoint point;
		private readonly IPositionSettable pointSetter;
		/// <summary>
		/// Only one setting path is used per instance: either pointSetter is set, or pointSetter is
		/// null and reshapeable is set by the rectangle constructor.
		/// </summary>
		private readonly IRectangleSetter reshapeable;

		/// <summary>
		/// Creates a new instance that moves the given point.
		/// </summary>
		/// <param name="point">The point to move.</param>
		public PointHandle(IMutablePoint point)
			: this(point, point)
		{
		}

		/// <summary>
		/// Creates a new instance that moves the x- and y-coordinates of the given rectangle.
		/// </summary>
		/// <param name="rectangle">The rectangle to move.</param>
		public PointHandle(GeometryBase rectangle)
			: this((IPoint)rectangle, (IPositionSettable)rectangle)
		{
		}

		/// <summary>
		/// Creates a new instance with the given property getter and setter.
		/// </summary>
		/// <param name="pointGetter">The point the position of which to retrieve.</param>
		/// <param name="pointSetter">The point the position of which to change.</param>
		public PointHandle(IPoint pointGetter, IPositionSettable pointSetter)
		{
			point = pointGetter;
			this.pointSetter = pointSetter;
		}

		/// <summary>
		/// Creates a new instance with the rectangle to move and a setter
		/// that is invoked whenever the x- or y-coordinate changes.
		/// </summary>
		/// <param name="rectangle">The rectangle to move.</param>
		/// <param name="reshapeable">The setter for the bounds of the rectangle.</param>
		public PointHandle(IRectangle rectangle, IRectangleSetter reshapeable)
		{
			point = rectangle;
			// A null pointSetter is what TrySetLocation uses to choose the SetBounds path, which
			// needs point to be an IRectangle.
			pointSetter = null;
			this.reshapeable = reshapeable;
		}

		/// <summary>
		/// Tries to set the position.
		/// </summary>
		/// <returns>Whether the position changed.</returns>
		/// <param name="location">The location to set the position to.</param>
		public virtual bool TrySetLocation(PointD location)
		{
			// With no position setter the point must be the rectangle passed to the constructor;
			// the cast below would fail for any other kind of point.
			if (pointSetter == null)
			{
				// Exact double comparison means that any change, however small, is written and
				// reported as true, while an identical location writes nothing and returns false.
				if (point.X != location.X ||
					point.Y != location.Y)
				{
					// Width and height are read from the current rectangle and passed back
					// unchanged, so this handle only moves the rectangle and never resizes it.
					reshapeable.SetBounds(location.X, location.Y,
						((IRectangle)point).Width, ((IRectangle)point).Height);
					return true;
				}
			}
			else if (point.X != location.X ||
					 point.Y != location.Y)
			{
				// X and Y are set one after the other, so a listener on the point can briefly see
				// the new X together with the old Y.
				pointSetter.X = location.X;
				pointSetter.Y = location.Y;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Gets the x-coordinate of the location of this handle.
		/// </summary>
		/// 
		/// <returns>The x-coordinate of this handle's location.</returns>
		public double X
		{
			get
			{
				return point.X;
			}
		}

		/// <summary>
		/// Gets the y-coordinate of the location of this handle.
		/// </summary>
		/// 
		/// <returns>The y-coordinate of this handle's location.</returns>
		public double Y
		{
			get
			{
				return point.Y;
			}
		}

		/// <summary>
		/// Gets the location of this handle in the world coordinate system.
		/// </summary>
		/// 
		/// <returns>The coordinates of this handle in the world coordinate system.</returns>
		public IPoint Location
		{
			get
			{
				return point;
			}
		}

		/// <summary>
		/// Sets the new position of this handle.
		/// </summary>
		/// 
		/// <param name="location">The new position of this handle.</param>
		public virtual void SetPosition(PointD location)
		{
			TrySetLocation(location);
		}

		/// <summary>
		/// Called when a drag operation is initialized.
		/// </summary>
		/// 
		/// <remarks>
		/// This method does nothing by default.
		/// </remarks>
		/// 
		/// <param name="inputModeContext">The context.</param>
		public virtual void InitializeDrag(IInputModeContext inputModeContext)
		{
		}

		/// <summary>
		/// Moves the point with this handle so the given location and returns
		/// whether the position actually changed.
		/// </summary>
		/// <remarks>
		/// This implementation sets the absolute position given and returns
		/// whether it differed from the current position.
		/// </remarks>
		/// 
		/// <param name="inputModeContext">The context.</param>
		/// <param name="originalLocation">
		/// The original position of this handle.
		/// </param>
		/// <param name="newLocation">The location this handle is supposed to be moved to.</param>
		/// 
		/// <returns>
		/// Whether this handle or the underlying object has been changed.
		/// </returns>
		public virtual bool HandleMove(IInputModeContext inputModeContext, PointD originalLocation,
			PointD newLocation)
		{
			// The original location is ignored; the new location is absolute, not an offset. For
			// example, original (10,10) and new (15,12) moves the point to (15,12).
			return TrySetLocation(newLocation);
		}

		/// <summary>
		/// Called when a drag operation was canceled.
		/// </summary>
		/// <param name="inputModeContext">The context.</param>
		/// <param name="originalLocation">The original location of this handle, that is, the location
		/// this handle had when the drag operation was initiated.
		/// </param>
		public virtual void CancelDrag(IInputModeContext inputModeContext, PointD originalLocation)
		{
			// Cancelling writes the starting location back, which reverts every intermediate move
			// made during the drag.
			SetPosition(originalLocation);
		}

		/// <summary>
		/// Called when a drag operation finished.
		/// </summary>
		/// <remarks>
		/// This method does nothing by default.
		/// </remarks>
		/// <param name="inputModeContext">The context.</param>
		/// <param name="originalLocation">The original location of this handle, that is, the location
		/// this handle had when the drag operation was initiated.
		/// </param>
		/// <param name="newLocation">The new location of this handle, that is, the location
		/// this handle had when the drag operation was finished.
		/// </param>
		public virtual void DragFinished(IInputModeContext inputModeContext, PointD originalLocation, PointD newLocation)
		{
		}
	}
}
