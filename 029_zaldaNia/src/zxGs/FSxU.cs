/*
 * Implements a resize handle bound to one side or corner of a rectangle, which moves only the
 * edges that meet at that position. Every move request (the X or Y setters, Set, HandleMove or
 * CancelDrag) becomes a delta from the handle's current point and goes to KSpZ. KSpZ sends each
 * axis to an edge helper that clamps the change against the minimum and maximum size, the minimum
 * enclosed area and the maximum bounds. The result is written back through mxor.Vxo5 in one call.
 * The constructor picks the cursor and nxHS type from the handle position.
 */
using System;
using System.Windows.Input;
using zaldaNia.Controls;
using zaldaNia.Controls.Input;
using zaldaNia.Geometry;

namespace zxGs
{
	public class FSxU : jxOa, jxy3, sxO6, Gx5F
	{
		/// <summary>
		/// Chosen once in the constructor from the handle position and exposed through V0Z5, which
		/// can replace it later.
		/// </summary>
		private System.Windows.Input.Cursor cursor;

		private HandlePositions position;
		protected HandlePositions Position
		{
			get
			{
				return position;
			}
			private set
			{
				position = value;
			}
		}

		/// <summary>
		/// Computed in the constructor by mxor.QxoO from the rectangle and position; X and Y read
		/// from it, and the setters measure their deltas against it.
		/// </summary>
		private jxy3 handleLocation;

		private cxkp rectangle;
		[Fxfb]
		protected cxkp Rectangle
		{
			get
			{
				return this.rectangle;
			}
			private set
			{
				this.rectangle = value;
			}
		}

		/// <summary>
		/// Lower size limit per axis; a negative width or height turns that axis's minimum check
		/// off.
		/// </summary>
		[Fxfb]
		private fxog minimumSize = SizeD.Zero;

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
		/// Upper size limit per axis; the check applies only while the limit is below
		/// double.MaxValue, so the infinite default never clamps.
		/// </summary>
		[Fxfb]
		private fxog maximumSize = SizeD.Infinite;

		[Fxfb]
		public fxog QSxF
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
		/// Region the rectangle must keep covering while it shrinks: a moving edge may not cross
		/// this area's matching edge. A negative width or height disables the check on that axis.
		/// </summary>
		[Fxfb]
		private GxoV minimumEnclosedArea = RectD.Empty;

		[Fxfb]
		public GxoV jSxp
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
		/// Outer region the growing rectangle may not pass; a width or height of positive infinity
		/// disables the check on that axis.
		/// </summary>
		[Fxfb]
		private GxoV maximumBounds = RectD.Infinite;

		[Fxfb]
		public GxoV KSxm
		{
			get
			{
				return this.maximumBounds;
			}
			set
			{
				// The resize helpers read this field without a null test, so null is refused here.
				if (value == null)
				{
					throw new System.ArgumentNullException();
				}
				this.maximumBounds = value;
			}
		}

		private nxHS type;

		/// <summary>
		/// handleLocation is derived from the rectangle argument before the property is set.
		/// Diagonal positions share a diagonal cursor, and opposite edges share one straight
		/// cursor. Center and any unlisted position fall to SizeAll.
		/// </summary>
		public FSxU(HandlePositions position, [Fxfb] cxkp rectangle)
		{
			this.Position = position;
			this.handleLocation = mxor.QxoO(rectangle, position);
			this.Rectangle = rectangle;
			this.type = rVjr.LVjo(position, nxHS.Resize);
			switch (position)
			{
				case HandlePositions.NorthWest:
				case HandlePositions.SouthEast:
					this.cursor = Cursors.SizeNWSE;
					break;
				case HandlePositions.North:
				case HandlePositions.South:
					this.cursor = Cursors.SizeNS;
					break;
				case HandlePositions.NorthEast:
				case HandlePositions.SouthWest:
					this.cursor = Cursors.SizeNESW;
					break;
				case HandlePositions.West:
				case HandlePositions.East:
					this.cursor = Cursors.SizeWE;
					break;
				default:
					this.cursor = Cursors.SizeAll;
					break;
			}
		}

		/// <summary>
		/// Returns the handle itself, so writes to the location go through the X and Y setters and
		/// resize the rectangle.
		/// </summary>
		public jxy3 Location
		{
			get
			{
				return this;
			}
		}

		public nxHS mSUN
		{
			get
			{
				return this.type;
			}
			set
			{
				this.type = value;
			}
		}

		public Cursor V0Z5
		{
			get
			{
				return this.cursor;
			}
			set
			{
				this.cursor = value;
			}
		}

		public virtual void e0Z9(f3bg args)
		{
		}

		public virtual void InitializeDrag(ex9E context)
		{
		}

		public double X
		{
			get
			{
				return this.handleLocation.X;
			}
			set
			{
				// Sends a horizontal-only delta: a handle at X = 10 set to 25 produces (15, 0).
				this.KSpZ(new PointD(value - this.handleLocation.X, 0.0));
			}
		}

		public double Y
		{
			get
			{
				return this.handleLocation.Y;
			}
			set
			{
				this.KSpZ(new PointD(0.0, value - this.handleLocation.Y));
			}
		}

		/// <summary>
		/// Works in four accumulators: dx and dy move the origin, and width and height change the
		/// size. Each case calls only the helpers for the edges its position touches. A null
		/// rectangle and the Center position leave the rectangle unchanged.
		/// </summary>
		public virtual void KSpZ(PointD delta)
		{
			if (this.Rectangle == null)
				return;
			double dx = 0.0;
			double dy = 0.0;
			double width = 0.0;
			double height = 0.0;
			switch (this.Position)
			{
				case HandlePositions.NorthWest:
					this.ResizeLeft(delta.X, ref dx, ref width);
					this.ResizeTop(delta.Y, ref dy, ref height);
					break;
				case HandlePositions.North:
					this.ResizeTop(delta.Y, ref dy, ref height);
					break;
				case HandlePositions.NorthEast:
					this.ResizeTop(delta.Y, ref dy, ref height);
					this.ResizeRight(delta.X, ref width);
					break;
				case HandlePositions.West:
					this.ResizeLeft(delta.X, ref dx, ref width);
					break;
				case HandlePositions.Center:
					return;
				case HandlePositions.East:
					this.ResizeRight(delta.X, ref width);
					break;
				case HandlePositions.SouthWest:
					this.ResizeLeft(delta.X, ref dx, ref width);
					this.ResizeBottom(delta.Y, ref height);
					break;
				case HandlePositions.South:
					this.ResizeBottom(delta.Y, ref height);
					break;
				case HandlePositions.SouthEast:
					this.ResizeRight(delta.X, ref width);
					this.ResizeBottom(delta.Y, ref height);
					break;
			}
			// A zero delta, or one clamped fully away, leaves all four at zero and skips the
			// write.
			if (width != 0.0 || height != 0.0 || dx != 0.0 || dy != 0.0)
			{
				mxor.Vxo5(this.Rectangle, this.Rectangle.X + dx, this.Rectangle.Y + dy, this.Rectangle.Width + width, this.Rectangle.Height + height);
			}
		}

		/// <summary>
		/// Moves only the bottom edge through height. Example: height 50, minimum 30, delta -30
		/// gives 20, below 30, so height becomes 30 - 50 = -20. The enclosed-area and bounds checks
		/// run after the size clamp, so they take precedence.
		/// </summary>
		private void ResizeBottom(double delta, ref double height)
		{
			if (delta < 0.0)
			{
				double minimumHeight = this.minimumSize.Height;
				if (minimumHeight >= 0.0 && this.Rectangle.Height + delta < minimumHeight)
				{
					height = minimumHeight - this.Rectangle.Height;
				}
				else
				{
					height = delta;
				}
				// Keeps the new bottom (Y + Height + height) from rising above the enclosed area's
				// bottom.
				if (this.minimumEnclosedArea.Height >= 0.0 && this.Rectangle.Y + this.Rectangle.Height + height < this.minimumEnclosedArea.Y + this.minimumEnclosedArea.Height)
				{
					height = this.minimumEnclosedArea.Y + this.minimumEnclosedArea.Height - (this.Rectangle.Y + this.Rectangle.Height);
				}
			}
			else if (delta > 0.0)
			{
				double maximumHeight = this.maximumSize.Height;
				if (maximumHeight < double.MaxValue && this.Rectangle.Height + delta > maximumHeight)
				{
					height = maximumHeight - this.Rectangle.Height;
				}
				else
				{
					height = delta;
				}
				// Keeps the new bottom from passing the bottom of the maximum bounds.
				if (this.maximumBounds.Height < double.PositiveInfinity && this.Rectangle.Y + this.Rectangle.Height + height > this.maximumBounds.Y + this.maximumBounds.Height)
				{
					height = this.maximumBounds.Y + this.maximumBounds.Height - (this.Rectangle.Y + this.Rectangle.Height);
				}
			}
		}

		/// <summary>
		/// Horizontal mirror of ResizeBottom: only the right edge moves, through width alone.
		/// </summary>
		private void ResizeRight(double delta, ref double width)
		{
			if (delta < 0.0)
			{
				double minimumWidth = this.minimumSize.Width;
				if (minimumWidth >= 0.0 && this.Rectangle.Width + delta < minimumWidth)
				{
					width = minimumWidth - this.Rectangle.Width;
				}
				else
				{
					width = delta;
				}
				if (this.minimumEnclosedArea.Width >= 0.0 && this.Rectangle.X + this.Rectangle.Width + width < this.minimumEnclosedArea.X + this.minimumEnclosedArea.Width)
				{
					width = this.minimumEnclosedArea.X + this.minimumEnclosedArea.Width - (this.Rectangle.X + this.Rectangle.Width);
				}
			}
			else if (delta > 0.0)
			{
				double maximumWidth = this.maximumSize.Width;
				if (maximumWidth < double.MaxValue && this.Rectangle.Width + delta > maximumWidth)
				{
					width = maximumWidth - this.Rectangle.Width;
				}
				else
				{
					width = delta;
				}
				if (this.maximumBounds.Width < double.PositiveInfinity && this.Rectangle.X + this.Rectangle.Width + width > this.maximumBounds.X + this.maximumBounds.Width)
				{
					width = this.maximumBounds.X + this.maximumBounds.Width - (this.Rectangle.X + this.Rectangle.Width);
				}
			}
		}

		/// <summary>
		/// Moves the left edge, so dx and width always end as opposites and the right edge stays
		/// fixed. Example: width 100, minimum 40, delta 80 gives 20, below 40, so width = -60 and
		/// dx = 60.
		/// </summary>
		private void ResizeLeft(double delta, ref double dx, ref double width)
		{
			if (delta > 0.0)
			{
				double minimumWidth = this.minimumSize.Width;
				if (minimumWidth >= 0.0 && this.Rectangle.Width - delta < minimumWidth)
				{
					width = minimumWidth - this.Rectangle.Width;
					dx = -width;
				}
				else
				{
					width = -delta;
					dx = delta;
				}
				// The left edge may not move right past the enclosed area's left side; dx is cut
				// back to reach it exactly.
				if (this.minimumEnclosedArea.Width >= 0.0 && this.Rectangle.X + dx > this.minimumEnclosedArea.X)
				{
					dx = this.minimumEnclosedArea.X - this.Rectangle.X;
					width = -dx;
				}
			}
			else if (delta < 0.0)
			{
				double maximumWidth = this.maximumSize.Width;
				if (maximumWidth < double.MaxValue && this.Rectangle.Width - delta > maximumWidth)
				{
					width = maximumWidth - this.Rectangle.Width;
					dx = -width;
				}
				else
				{
					dx = delta;
					width = -delta;
				}
				// The left edge may not move left past the maximum bounds' left side.
				if (this.maximumBounds.Width < double.PositiveInfinity && this.Rectangle.X + dx < this.maximumBounds.X)
				{
					dx = this.maximumBounds.X - this.Rectangle.X;
					width = -dx;
				}
			}
		}

		/// <summary>
		/// Vertical counterpart of ResizeLeft: dy and height stay opposites, so the bottom edge
		/// does not move.
		/// </summary>
		private void ResizeTop(double delta, ref double dy, ref double height)
		{
			if (delta > 0.0)
			{
				double minimumHeight = this.minimumSize.Height;
				if (minimumHeight >= 0.0 && this.Rectangle.Height - delta < minimumHeight)
				{
					height = minimumHeight - this.Rectangle.Height;
					dy = -height;
				}
				else
				{
					height = -delta;
					dy = delta;
				}
				if (this.minimumEnclosedArea.Height >= 0.0 && this.Rectangle.Y + dy > this.minimumEnclosedArea.Y)
				{
					dy = this.minimumEnclosedArea.Y - this.Rectangle.Y;
					height = -dy;
				}
			}
			else if (delta < 0.0)
			{
				double maximumHeight = this.maximumSize.Height;
				if (maximumHeight < double.MaxValue && this.Rectangle.Height - delta > maximumHeight)
				{
					height = maximumHeight - this.Rectangle.Height;
					dy = -height;
				}
				else
				{
					dy = delta;
					height = -delta;
				}
				if (this.maximumBounds.Height < double.PositiveInfinity && this.Rectangle.Y + dy < this.maximumBounds.Y)
				{
					dy = this.maximumBounds.Y - this.Rectangle.Y;
					height = -dy;
				}
			}
		}

		/// <summary>
		/// Turns an absolute target into a delta from the current handle point, so the same
		/// clamping path applies.
		/// </summary>
		public virtual void Set(double x, double y)
		{
			this.KSpZ(new PointD(x - this.X, y - this.Y));
		}

		/// <summary>
		/// Uses only newLocation, because Set measures from the current point rather than from the
		/// drag start.
		/// </summary>
		public virtual void HandleMove(ex9E context, PointD originalLocation, PointD newLocation)
		{
			this.Set(newLocation.X, newLocation.Y);
		}

		/// <summary>
		/// Restores the rectangle by replaying a move to the original location through KSpZ.
		/// </summary>
		public virtual void CancelDrag(ex9E context, PointD originalLocation)
		{
			this.Set(originalLocation.X, originalLocation.Y);
		}

		public virtual void DragFinished(ex9E context, PointD originalLocation, PointD newLocation)
		{
		}
	}
}
