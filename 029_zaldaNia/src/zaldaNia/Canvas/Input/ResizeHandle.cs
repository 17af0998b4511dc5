using System.Windows.Input;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Extensions;

namespace zaldaNia.Canvas.Input {

  /// <summary>
  /// A handle that handles the resizing of bounded objects.
  /// </summary>
  public class ResizeHandle : IMutablePoint, IMovable, IHandle {
    private Cursor cursor;

    /// <summary>
    /// The position at which this handle appears.
    /// </summary>
    protected readonly HandlePositions position;

    /// <summary>
    /// The location of this handle.
    /// </summary>
    protected readonly IPoint location;

    /// <summary>
    /// The bounds of the object.
    /// </summary>
    protected readonly IRectangle rect;

    /// <summary>
    /// The instance that actually resizes the object.
    /// </summary>
    protected readonly IRectangleSetter reshapeable;

    private HandleType type;

    /// <summary>
    /// Creates an instance of an <see cref="ResizeHandle"/> for the given handle <paramref name="position"/>
    /// where the given object provides the bounds and performs the resize operation.
    /// </summary>
    /// <param name="position">The position at which the resize handle should appear.</param>
    /// <param name="rect">The changeable bounds of the object.</param>
    /// <returns>An <see cref="ResizeHandle"/> at the given position.</returns>
    public static ResizeHandle Create(HandlePositions position, GeometryBase rect) {
      return Create(position, (IRectangle) rect, (IRectangleSetter) rect);
    }

    private ISize minimumSize;
    
    /// <summary>
    /// Gets or sets the minimum size for the object being resized.
    /// </summary>
    /// <remarks>
    /// If <see cref="MinimumEnclosedArea"/> is set as well the minimum size is only as small as necessary to avoid the restrictions of <see cref="MinimumEnclosedArea"/>.
    /// </remarks>
    public ISize MinimumSize {
      get { return minimumSize; }
      set { minimumSize = value; }
    }

    private IRectangle minimumEnclosedArea = ImmutableRectangle.Empty;

    /// <summary>
    /// Gets or sets the bounds that need to be enclosed by the object being resized at all times.
    /// </summary>
    public IRectangle MinimumEnclosedArea {
      get { return minimumEnclosedArea; }
      set { minimumEnclosedArea = value; }
    }

    private ISize maximumSize;

    /// <summary>
    /// Gets or sets the maximum size for the object being resized.
    /// </summary>
    public ISize MaximumSize {
      get { return maximumSize; }
      set { maximumSize = value; }
    }

    /// <summary>
    /// Creates an instance of an <see cref="ResizeHandle"/> for the given handle <paramref name="position"/>
    /// with the given <paramref name="reshapeable"/> <paramref name="rect">rectangle</paramref>.
    /// </summary>
    /// <param name="position">The position at which the resize handle should appear.</param>
    /// <param name="rect">The bounds of the object.</param>
    /// <param name="reshapeable">The <see cref="IRectangleSetter"/> that actually resizes the object.</param>
    /// <returns>An <see cref="ResizeHandle"/> at the given position.</returns>
    public static ResizeHandle Create(HandlePositions position, IRectangle rect, IRectangleSetter reshapeable) {
      return new ResizeHandle(position, rect.GetHandle(position), rect, reshapeable, ImmutableSize.Empty, ImmutableSize.Unbound);
    }

    /// <summary>
    /// Creates an instance of an <see cref="ResizeHandle"/> for the given handle <paramref name="position"/>
    /// at the given <paramref name="location"/>
    /// with the given <paramref name="reshapeable"/> <paramref name="rect">rectangle</paramref>.
    /// </summary>
    /// <param name="position">The position at which the resize handle should appear.</param>
    /// <param name="location">The location</param>
    /// <param name="rect">The bounds of the object.</param>
    /// <param name="reshapeable">The <see cref="IRectangleSetter"/> that actually resizes the object.</param>
    /// <returns>A <see cref="ResizeHandle"/> at the given position.</returns>
    public static ResizeHandle Create(HandlePositions position, IPoint location, IRectangle rect, IRectangleSetter reshapeable) {
      return new ResizeHandle(position, location, rect, reshapeable, ImmutableSize.Empty, ImmutableSize.Unbound);
    }
    
    /// <summary>
    /// Creates an instance of an <see cref="ResizeHandle"/> for the given handle <paramref name="position"/>
    /// at the given <paramref name="location"/>
    /// with the given <paramref name="reshapeable"/> <paramref name="rect">rectangle</paramref>.
    /// </summary>
    /// <param name="position">The position at which the resize handle should appear.</param>
    /// <param name="location">The location</param>
    /// <param name="rect">The bounds of the object.</param>
    /// <param name="reshapeable">The <see cref="IRectangleSetter"/> that actually resizes the object.</param>
    /// <param name="minimumSize">The minimum size of the object being resized.</param>
    /// <param name="maximumSize">The maximum size of the object being resized.</param>
    /// <returns>A <see cref="ResizeHandle"/> at the given position.</returns>
    public static ResizeHandle Create(HandlePositions position, IPoint location, IRectangle rect, IRectangleSetter reshapeable, ISize minimumSize, ISize maximumSize) {
      return new ResizeHandle(position, location, rect, reshapeable, minimumSize, maximumSize);
    }

    /// <summary>
    /// Initializes an instance of the <see cref="ResizeHandle"/> class.
    /// </summary>
    /// <param name="position">The position at which the resize handle should appear.</param>
    /// <param name="location">The location</param>
    /// <param name="rect">The bounds of the object.</param>
    /// <param name="reshapeable">The <see cref="IRectangleSetter"/> that actually resizes the object.</param>
    /// <param name="minimumSize">The minimum size of the object being resized.</param>
    /// <param name="maximumSize">The maximum size of the object being resized.</param>
    protected ResizeHandle(HandlePositions position, IPoint location, IRectangle rect,
                             IRectangleSetter reshapeable, ISize minimumSize, ISize maximumSize) {
      // The index from ResizeHandle2.PositionToIndex drives both the handle type and the cursor,
      // so the cursor table below and the switch in Move depend on the same numbering.
      byte index = ResizeHandle2.PositionToIndex(position);
      this.position = position;
      this.location = location;
      this.rect = rect;
      this.reshapeable = reshapeable;
      MinimumSize = minimumSize;
      MaximumSize = maximumSize;
      type = ResizeHandle2.GetHandleType(index, HandleType.Resize);
      InitCursor(index);
    }

    /// <summary>
    /// Handles on the same diagonal or axis share a cursor: 0 and 8 one diagonal, 2 and 6 the
    /// other, 1 and 7 vertical, 3 and 5 horizontal. Any other index, including 4, gets the move
    /// cursor.
    /// </summary>
    private void InitCursor(byte index) {
      switch (index) {
        case 2:
        case 6:
          cursor = Cursors.SizeNESW;
          break;
        case 1:
        case 7:
          cursor = Cursors.SizeNS;
          break;
        case 3:
        case 5:
          cursor = Cursors.SizeWE;
          break;
        case 0:
        case 8:
          cursor = Cursors.SizeNWSE;
          break;
        default:
          cursor = Cursors.SizeAll;
          break;
      }
    }
    /// <summary>
    /// Gets the location of this instance.
    /// </summary>
    /// <value>The location.</value>
    public IPoint Location {
      // The handle is its own point, so reading X or Y goes through this instance and writing
      // either one resizes the object through Move.
      get { return this; }
    }


    /// <summary>
    /// Gets a value which indicates the type of the handle.
    /// </summary>
    /// <seealso cref="Type"/>
    /// <seealso cref="IHandle"/>
    public HandleType Type {
      get { return type; }
      set { type = value; }
    }

    /// <summary>
    /// Gets or sets the current mouse cursor for the handle.
    /// </summary>
    /// <value>The cursor.</value>
    /// <seealso cref="Cursor"/>
    public Cursor Cursor {
      get { return cursor; }
      set { cursor = value; }
    }

    /// <summary>
    /// Prepares a move operation.
    /// </summary>
    /// <param name="inputModeContext">The current input mode context.</param>
    public virtual void InitializeDrag(IInputModeContext inputModeContext) {}

    /// <summary>
    /// Gets or sets the X-ordinate of this location.
    /// </summary>
    /// <value>The X-coordinate.</value>
    public double X {
      get { return location.X; }
      // Setting X turns the absolute value into a delta against the current location. For example,
      // with location.X 50, setting 70 moves by (20, 0).
      set { Move(new PointD(value - location.X, 0.0d)); }
    }

    /// <summary>
    /// Gets or sets the Y-ordinate of this location.
    /// </summary>
    /// <value>The Y-coordinate.</value>
    public double Y {
      get { return location.Y; }
      set { Move(new PointD(0.0d, value - location.Y)); }
    }

    /// <summary>
    /// Increases or decreases the x and y coordinates by the
    /// values specified by the delta parameter and informs the <see cref="IRectangleSetter"/>
    /// of the changed bounds.
    /// </summary>
    /// <param name="delta">The values by which the coordinates will be changed.</param>
    /// <returns>
    /// A <see langword="bool"/> that indicates whether a resize operation has been reported to the <see cref="IRectangleSetter"/> instance. 
    /// </returns>
    public virtual bool Move(PointD delta) {
      if (reshapeable != null) {
        // Deltas start at zero, so an axis the handle does not drive, or a zero delta, leaves that
        // side unchanged.
        double newX = 0, newY = 0, newWidth = 0, newHeight = 0;

        // Each index selects the sides it drives. Increase helpers move the right or bottom edge,
        // and decrease helpers move the left or top edge, shifting the origin as well. Corner
        // indices combine one horizontal and one vertical helper.
        switch (ResizeHandle2.PositionToIndex(position)) {
          case 8:
            DetectExcessWidthIncrease(delta.X, ref newWidth);
            DetectExcessHeightIncrease(delta.Y, ref newHeight);
            break;
          case 6:
            DetectExcessWidthDecrease(delta.X, ref newX, ref newWidth);
            DetectExcessHeightIncrease(delta.Y, ref newHeight);
            break;
          case 0:
            DetectExcessWidthDecrease(delta.X, ref newX, ref newWidth);
            DetectExcessHeightDecrease(delta.Y, ref newY, ref newHeight);
            break;
          case 4:
            // center handles only support moving, not resizing
            return false;
          case 1:
            DetectExcessHeightDecrease(delta.Y, ref newY, ref newHeight);
            break;
          case 2:
            DetectExcessHeightDecrease(delta.Y, ref newY, ref newHeight);
            DetectExcessWidthIncrease(delta.X, ref newWidth);
            break;
          case 3:
            DetectExcessWidthDecrease(delta.X, ref newX, ref newWidth);
            break;
          case 5:
            DetectExcessWidthIncrease(delta.X, ref newWidth);
            break;
          case 7:
            DetectExcessHeightIncrease(delta.Y, ref newHeight);
            break;
        }

        // SetBounds is only called when some delta is non-zero, so a clamped move that changes
        // nothing reports false and triggers no update.
        if (newWidth != 0 ||
            newHeight != 0 ||
            newX != 0 ||
            newY != 0) {
          // The deltas are added to the bounds as they are now, so each call is relative to the
          // current rectangle rather than to the drag start.
          reshapeable.SetBounds(rect.X + newX, rect.Y + newY, rect.Width + newWidth, rect.Height + newHeight);
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Changes the height at the bottom side depending on the constraints
    /// (minimum and maximum size as well as the enclosed area are taken into account).
    /// </summary>
    /// <param name="increase">The increase.</param>
    /// <param name="newHeight">The new height.</param>
    private void DetectExcessHeightIncrease(double increase, ref double newHeight) {
      // When shrinking from the bottom, the minimum height is applied first and the enclosed area
      // second, so the enclosed area wins when the two conflict. For example, with Y 0, height
      // 100, minimum height 20 and an enclosed area ending at 90, a delta of -50 first gives -50
      // and is then raised to -10.
      if (increase < 0) {
        double minHeight = minimumSize.Height;
        // A negative minimum height disables that limit.
        if (minHeight >= 0d && (rect.Height + increase) < minHeight) {
          newHeight = minHeight - rect.Height;
        } else {
          newHeight = increase;
        }
        // A negative enclosed-area height disables the enclosure check on this axis.
        if (minimumEnclosedArea.Height >= 0d) {
          if (rect.Y + rect.Height + newHeight < minimumEnclosedArea.Y + minimumEnclosedArea.Height) {
            newHeight = (minimumEnclosedArea.Y + minimumEnclosedArea.Height) - (rect.Y + rect.Height);
          }
        }
      } else if (increase > 0) {
        double maxHeight = maximumSize.Height;
        // A maximum of double.MaxValue counts as unbounded. Growing is clamped only by the maximum
        // size, because growing cannot uncover the enclosed area.
        if (maxHeight < double.MaxValue && (rect.Height + increase) > maxHeight) {
          newHeight = maxHeight - rect.Height;
        } else {
          newHeight = increase;
        }
      }
    }

    /// <summary>
    /// Changes the width at the right side depending on the constraints
    /// (minimum and maximum size as well as the enclosed area are taken into account).
    /// </summary>
    /// <param name="increase">The increase.</param>
    /// <param name="newWidth">The new width.</param>
    private void DetectExcessWidthIncrease(double increase, ref double newWidth) {
      // Same rule as the bottom edge, applied to the right edge: first the minimum width, then
      // keep the right edge at or past the enclosed area's right side.
      if (increase < 0) {
        double minWidth = minimumSize.Width;
        if (minWidth >= 0d && (rect.Width + increase) < minWidth) {
          newWidth = minWidth - rect.Width;
        } else {
          newWidth = increase;
        }
        if (minimumEnclosedArea.Width >= 0d) {
          if (rect.X + rect.Width + newWidth < minimumEnclosedArea.X + minimumEnclosedArea.Width) {
            newWidth = (minimumEnclosedArea.X + minimumEnclosedArea.Width) - (rect.X + rect.Width);
          }
        }
      } else if (increase > 0) {
        double maxWidth = maximumSize.Width;
        if (maxWidth < double.MaxValue && (rect.Width + increase) > maxWidth) {
          newWidth = maxWidth - rect.Width;
        } else {
          newWidth = increase;
        }
      }
    }

    /// <summary>
    /// Changes the x-coordinate and the width at the left side depending on the constraints
    /// (minimum and maximum size as well as the enclosed area are taken into account).
    /// </summary>
    /// <param name="increase">The increase.</param>
    /// <param name="newX">The new x.</param>
    /// <param name="newWidth">The new width.</param>
    private void DetectExcessWidthDecrease(double increase, ref double newX, ref double newWidth) {
      // A positive delta moves the left edge right, which shrinks the width. newX and newWidth
      // always stay opposite, so the right edge does not move.
      if (increase > 0) {
        double minWidth = minimumSize.Width;
        // For example, with width 100, minimum width 30 and a delta of 90, the width delta becomes
        // -70 and X moves by 70.
        if (minWidth >= 0d && (rect.Width - increase) < minWidth) {
          newWidth = minWidth - rect.Width;
          newX = - newWidth;
        } else {
          newWidth = - increase;
          newX = increase;
        }
        if (minimumEnclosedArea.Width >= 0d) {
          // The left edge may not pass the enclosed area's left side. For example, with rect.X 0,
          // an enclosed area starting at 40 and a proposed newX of 60, newX becomes 40 and the
          // width delta -40.
          if (rect.X + newX > minimumEnclosedArea.X) {
            newX = minimumEnclosedArea.X - rect.X;
            newWidth = - newX;
          }
        }
      } else if (increase < 0) {
        // A negative delta moves the left edge outward and grows the width, capped by the maximum
        // width.
        double maxWidth = maximumSize.Width;
        if (maxWidth < double.MaxValue && (rect.Width - increase) > maxWidth) {
          newWidth = maxWidth - rect.Width;
          newX = - newWidth;
        } else {
          newX = increase;
          newWidth = - increase;
        }
      }
    }

    /// <summary>
    /// Changes the y-coordinate and the height at the top side depending on the constraints
    /// (minimum and maximum size as well as the enclosed area are taken into account).
    /// </summary>
    /// <param name="increase">The increase.</param>
    /// <param name="newY">The new y.</param>
    /// <param name="newHeight">The new height.</param>
    private void DetectExcessHeightDecrease(double increase, ref double newY, ref double newHeight) {
      // This mirrors the left-edge logic for the top edge. newY and newHeight stay opposite so the
      // bottom edge stays fixed.
      if (increase > 0) {
        double minHeight = minimumSize.Height;
        if (minHeight >= 0d && (rect.Height - increase) < minHeight) {
          newHeight = minHeight - rect.Height;
          newY = - newHeight;
        } else {
          newHeight = - increase;
          newY = increase;
        }
        if (minimumEnclosedArea.Height >= 0d) {
          // The top edge may not move below the enclosed area's top.
          if (rect.Y + newY > minimumEnclosedArea.Y) {
            newY = minimumEnclosedArea.Y - rect.Y;
            newHeight = - newY;
          }
        }
      } else if (increase < 0) {
        double maxHeight = maximumSize.Height;
        if (maxHeight < double.MaxValue && (rect.Height - increase) > maxHeight) {
          newHeight = maxHeight - rect.Height;
          newY = - newHeight;
        } else {
          newY = increase;
          newHeight = - increase;
        }
      }
    }

    /// <summary>
    /// Tries to set the handle to the desired <paramref name="x">x position</paramref> and
    /// <paramref name="y">y position</paramref>.
    /// </summary>
    /// <param name="x">The x position to set.</param>
    /// <param name="y">The y position to set.</param>
    /// <returns>
    /// A boolean that indicates whether the operation was successful.
    /// </returns>
    public virtual bool Set(double x, double y) {
      // Converts the absolute target into a delta against the current location before delegating
      // to Move.
      return Move(new PointD(x - X, y - Y));
    }

    /// <summary>
    /// Handles a move operation.
    /// </summary>
    /// <param name="inputModeContext">The current input mode context.</param>
    /// <param name="originalLocation">The original location.</param>
    /// <param name="newLocation">The location to move to.</param>
    /// <returns>True, if setting the new location was successful.</returns>
    public virtual bool HandleMove(IInputModeContext inputModeContext, PointD originalLocation, PointD newLocation) {
      return Set(newLocation.X, newLocation.Y);
    }

    /// <summary>
    /// Cancels the move/resize operation.
    /// </summary>
    /// <param name="inputModeContext">The current input mode context.</param>
    /// <param name="originalLocation">The original location.</param>
    public virtual void CancelDrag(IInputModeContext inputModeContext, PointD originalLocation) {
      // Cancelling sets the handle back to the drag's start point, so the restore goes through the
      // same constraints as any other move.
      Set(originalLocation.X, originalLocation.Y);
    }

    /// <summary>
    /// Handles a finished move operation.
    /// </summary>
    /// <param name="inputModeContext">The current input mode context.</param>
    /// <param name="originalLocation">The original location.</param>
    /// <param name="newLocation">The new location.</param>
    public virtual void DragFinished(IInputModeContext inputModeContext, PointD originalLocation, PointD newLocation) {}
  }
}
