using System;
using System.Windows.Input;
using zaldaNia.Support.Annotations;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Support.Extensions;
using IPoint = zaldaNia.Canvas.Geometry.IPoint;
using IRectangle = zaldaNia.Canvas.Geometry.IRectangle;

namespace zaldaNia.Canvas.Input
{
  /// <summary>
  /// EventArgs implementation containing the <see cref="IInputModeContext"/>.
  /// </summary>
  public class InputContextEventArgs : EventArgs
  {
    private readonly IInputModeContext _context;

    /// <summary>
    /// Only stores the context. Nothing is checked here, so a null passed in comes back out of
    /// Context.
    /// </summary>
    public InputContextEventArgs([NotNull] IInputModeContext context)
    {
      _context = context;
    }
    ///<summary>
    ///The current input mode context.
    ///</summary>
    [NotNull]
    public IInputModeContext Context { get { return _context; } }
  }

  /// <summary>
  /// Represents the handle which is used to handle an interactive reshaping gesture.
  /// </summary>
  public class ResizeHandle3 : IHandle, IPoint
  {
    private readonly byte _ordinalPosition;
    private readonly IResizeGesture _reshapeHandler;
    private ISize _minimumSize;
    private ISize _maximumSize;
    private RectD _originalBounds;
    private RectD _oldBounds;

    [NotNull]
    IRectangle _minimumEnclosedArea = ImmutableRectangle.Empty;

    [NotNull]
    protected IResizeGesture ReshapeHandler { get { return _reshapeHandler; } }


    ///<summary>
    /// Creates a new instance for the <see cref="HandlePositions"/> that should be used.
    ///</summary>
    /// <param name="position">The position of the handle.</param>
    /// <param name="handler">The target object to be reshaped</param>
    public ResizeHandle3(HandlePositions position, [NotNull] IResizeGesture handler)
      : this(position, handler, (ISize)null, (ISize)null)
    {
    }

    /// <summary>
    /// Creates a new instance for the <see cref="HandlePositions"/> that should be used.
    /// </summary>
    /// <param name="position">The position of the handle.</param>
    /// <param name="reshapeHandler">The handler to be reshaped.</param>
    /// <param name="minimumSize">The minimum size of the reshaped model.</param>
    /// <param name="maximumSize">The maximum size of the reshaped model.</param>
    public ResizeHandle3(HandlePositions position, [NotNull] IResizeGesture reshapeHandler, [CanBeNull] ISize minimumSize, [CanBeNull] ISize maximumSize)
    {
      // Positions are handled as ordinals 0 to 8 in a 3x3 grid, row by row from the top left. 0 to
      // 2 are the top row, 3 to 5 the middle row with 4 at the center, and 6 to 8 the bottom row.
      // The cursor, X, Y and HandleMove all rely on this layout.
      _ordinalPosition = ResizeHandle2.PositionToIndex(position);
      _reshapeHandler = reshapeHandler;
      // A null minimum becomes zero and a null maximum becomes unbound, so the properties stay
      // non-null.
      MinimumSize = minimumSize ?? ImmutableSize.Zero;
      MaximumSize = maximumSize ?? ImmutableSize.Unbound;

      Type = ResizeHandle2.GetHandleType(_ordinalPosition, HandleType.Resize);
      // Opposite corners share a diagonal cursor, for example 0 and 8 both use NW-SE. Any ordinal
      // outside 0 to 8 falls back to the move-all cursor, the same as the center.
      switch (_ordinalPosition)
      {
        case 0:
          Cursor = System.Windows.Input.Cursors.SizeNWSE;
          break;
        case 1:
          Cursor = System.Windows.Input.Cursors.SizeNS;
          break;
        case 2:
          Cursor = System.Windows.Input.Cursors.SizeNESW;
          break;
        case 3:
          Cursor = System.Windows.Input.Cursors.SizeWE;
          break;
        case 4:
        default:
          Cursor = System.Windows.Input.Cursors.SizeAll;
          break;
        case 5:
          Cursor = System.Windows.Input.Cursors.SizeWE;
          break;
        case 6:
          Cursor = System.Windows.Input.Cursors.SizeNESW;
          break;
        case 7:
          Cursor = System.Windows.Input.Cursors.SizeNS;
          break;
        case 8:
          Cursor = System.Windows.Input.Cursors.SizeNWSE;
          break;
      }
    }
    /// <summary>
    /// Gets or sets the minimum size of the target object. Default is zero.
    /// </summary>
    [NotNull]
    public ISize MinimumSize
    {
      get { return _minimumSize; }
      set
      {
        if (value == null)
        {
          // Null is rejected because the move methods read Width and Height without checking.
          throw new ArgumentNullException();
        }
        _minimumSize = value;
      }
    }
    /// <summary>
    /// Gets or sets the minimum enclosed area of the target object. Default is <c>ImmutableRectangle.Empty</c>.
    /// </summary>
    [NotNull]
    public IRectangle MinimumEnclosedArea
    {
      get { return _minimumEnclosedArea; }
      set
      {
        if (value == null)
        {
          throw new ArgumentNullException();
        }
        _minimumEnclosedArea = value;
      }
    }
    /// <summary>
    /// Gets or sets the maximum size of the target object. Default is unbound.
    /// </summary>
    [NotNull]
    public ISize MaximumSize
    {
      get { return _maximumSize; }
      set
      {
        if (value == null)
        {
          throw new ArgumentNullException();
        }
        _maximumSize = value;
      }
    }

    /// <summary>
    /// The location of the handle.
    /// </summary>
    public IPoint Location
    {
      get { return this; }
    }
    /// <summary>
    /// Gets or sets the handle type.
    /// </summary>
    public HandleType Type { get; set; }

    /// <summary>
    /// Gets or sets the cursor for the handle. May be null.
    /// </summary>
    public Cursor Cursor { get; set; }

    /// <summary>
    /// This method is called when the gesture has started.
    /// </summary>
    /// <param name="inputModeContext">The input mode context related to the reshaping gesture.</param>
    public virtual void InitializeDrag(IInputModeContext inputModeContext)
    {
      _reshapeHandler.InitializeResize(inputModeContext);
      // Both bounds start as the bounds taken after InitializeResize, so the first HandleMove that
      // produces no change is skipped. Every move is then computed against this snapshot rather
      // than the bounds from the previous step.
      this._originalBounds = this._oldBounds = _reshapeHandler.Bounds.ToRectD();
    }

    double IPoint.X
    {
      get
      {
        // The handle's location is computed from the target's live bounds on every read: the left
        // edge, center or right edge by column.
        switch (_ordinalPosition)
        {
          case 1:
          case 4:
          case 7:
            return _reshapeHandler.Bounds.X + _reshapeHandler.Bounds.Width * 0.5;
          case 0:
          case 3:
          case 6:
            return _reshapeHandler.Bounds.X;
          case 2:
          case 5:
          case 8:
            return _reshapeHandler.Bounds.X + _reshapeHandler.Bounds.Width;
          default:
            return _reshapeHandler.Bounds.X + _reshapeHandler.Bounds.Width * 0.5;
        }
      }
    }

    double IPoint.Y
    {
      get
      {
        // The top edge, middle or bottom edge by row.
        switch (_ordinalPosition)
        {
          case 3:
          case 4:
          case 5:
            return _reshapeHandler.Bounds.Y + _reshapeHandler.Bounds.Height * 0.5;
          case 0:
          case 1:
          case 2:
            return _reshapeHandler.Bounds.Y;
          case 6:
          case 7:
          case 8:
            return _reshapeHandler.Bounds.Y + _reshapeHandler.Bounds.Height;
          default:
            return _reshapeHandler.Bounds.Y + _reshapeHandler.Bounds.Height * 0.5;
        }
      }
    }

    /// <summary>
    /// This method is called while the user is handling a reshape handle of the object to be reshaped.
    /// </summary>
    /// <param name="inputModeContext">The reshape input mode context related to the reshaping gesture.</param>
    /// <param name="originalLocation">The original location of this handle.</param>
    /// <param name="newLocation">The current location of this handle.</param>
    /// <returns>True if the object has applied the new bounds, false otherwise.</returns>
    public virtual bool HandleMove(IInputModeContext inputModeContext, PointD originalLocation, PointD newLocation)
    {
      // A handle with no gesture target reports that nothing was applied.
      if (_reshapeHandler == null)
      {
        return false;
      }
      // current move vector
      PointD moveVector = newLocation - originalLocation;
      // The vector is the total offset since the drag started, applied to the starting bounds, not
      // an increment on the last result. This keeps clamping from building up error.
      RectD originalBounds = this._originalBounds;

      // A side that the handle does not move keeps a zero delta, so that edge stays in place.
      double width = 0;
      double height = 0;
      double dx = 0;
      double dy = 0;

      switch (_ordinalPosition)
      {
        case 0: //Northwest
          MoveLeftSide(originalBounds, moveVector.X, out width, out dx);
          MoveTopSide(originalBounds, moveVector.Y, out height, out dy);
          break;
        case 1: // North
          MoveTopSide(originalBounds, moveVector.Y, out height, out dy);
          break;
        case 2: //Northeast
          MoveTopSide(originalBounds, moveVector.Y, out height, out dy);
          MoveRightSide(originalBounds, moveVector.X, out width);
          break;
        case 3://West
          MoveLeftSide(originalBounds, moveVector.X, out width, out dx);
          break;
        case 4://Center
          // The center handle never resizes, and the gesture is not told about this move.
          return false;
        case 5://East
          MoveRightSide(originalBounds, moveVector.X, out width);
          break;
        case 6://Southwest
          MoveBottomSide(originalBounds, moveVector.Y, out height);
          MoveLeftSide(originalBounds, moveVector.X, out width, out dx);
          break;
        case 7: //South
          MoveBottomSide(originalBounds, moveVector.Y, out height);
          break;
        case 8://Southeast
          MoveRightSide(originalBounds, moveVector.X, out width);
          MoveBottomSide(originalBounds, moveVector.Y, out height);
          break;
      }
      // dx and dy shift the origin, while width and height are added to the size. Left and top
      // moves set both, so the opposite edge stays fixed.
      RectD newBounds = new RectD(originalBounds.X + dx, originalBounds.Y + dy, originalBounds.Width + width, originalBounds.Height + height);
      // The gesture is only called when the clamped result differs from the last bounds sent. A
      // drag held against a limit therefore produces no repeated calls.
      if (newBounds != this._oldBounds)
      {
        // _oldBounds is updated before the call, whatever the gesture returns. DragFinished later
        // reports these bounds.
        return ReshapeHandler.HandleResize(inputModeContext, this._originalBounds, this._oldBounds = newBounds);
      }

      return false;
    }

    /// <summary>
    /// Clamps are applied in order: minimum width, then maximum width, then the enclosed area. A
    /// later clamp overrides an earlier one, so the enclosed area wins over the size limits.
    /// Example: width 100, move +80, minimum 40. width becomes 40 - 100 = -60 and dx becomes 60, so
    /// the left edge moves 60 and the right edge stays.
    /// </summary>
    private void MoveLeftSide(RectD originalBounds, double moveVectorX, out double width, out double dx)
    {
      dx = moveVectorX;
      width = -moveVectorX;
      double minwidth = _minimumSize.Width;
      double maxWidth = _maximumSize.Width;
      // A negative minimum width turns off this clamp.
      if (minwidth >= 0 && originalBounds.Width - moveVectorX < minwidth)
      {
        width = minwidth - originalBounds.Width;
        dx = -width;
      }
      // double.MaxValue, or anything above it, counts as unbounded and skips this clamp.
      if (maxWidth < double.MaxValue && originalBounds.Width - moveVectorX > maxWidth)
      {
        width = maxWidth - originalBounds.Width;
        dx = -width;
      }
      // The left edge may not pass to the right of the area's left edge. An area with negative
      // width turns off this clamp.
      if (_minimumEnclosedArea.Width >= 0 && originalBounds.X + dx > _minimumEnclosedArea.X)
      {
        dx = _minimumEnclosedArea.X - originalBounds.X;
        width = -dx;
      }
    }

    /// <summary>
    /// Only the width changes, since the origin stays put. The order of clamps is the same as for
    /// the left side: minimum, then maximum, then the enclosed area, with the area last.
    /// </summary>
    private void MoveRightSide(RectD originalBounds, double moveVectorX, out double width)
    {
      width = moveVectorX;
      double minwidth = _minimumSize.Width;
      double maxWidth = _maximumSize.Width;
      if (minwidth >= 0 && originalBounds.Width + moveVectorX < minwidth)
      {
        width = minwidth - originalBounds.Width;
      }
      if (maxWidth < double.MaxValue && originalBounds.Width + moveVectorX > maxWidth)
      {
        width = maxWidth - originalBounds.Width;
      }
      // The right edge may not end left of the area's right edge. The width is widened just enough
      // to reach it.
      if (_minimumEnclosedArea.Width >= 0 && originalBounds.X + originalBounds.Width + width < (_minimumEnclosedArea.X + _minimumEnclosedArea.Width))
      {
        width = _minimumEnclosedArea.X + _minimumEnclosedArea.Width - (originalBounds.X + originalBounds.Width);
      }
    }

    /// <summary>
    /// Mirrors MoveLeftSide for the vertical axis. Here, though, the maximum check comes after the
    /// enclosed-area check, so the maximum height overrides the area.
    /// </summary>
    private void MoveTopSide(RectD originalBounds, double moveVectorY, out double height, out double dy)
    {
      dy = moveVectorY;
      height = -moveVectorY;
      double minHeight = _minimumSize.Height;
      double maxHeight = _maximumSize.Height;
      if (minHeight >= 0 && originalBounds.Height - moveVectorY < minHeight)
      {
        height = minHeight - originalBounds.Height;
        dy = -height;
      }
      // The top edge may not move below the area's top edge. This check only applies when the area
      // has a non-negative height.
      if (_minimumEnclosedArea.Height >= 0 && originalBounds.Y + dy > _minimumEnclosedArea.Y)
      {
        dy = _minimumEnclosedArea.Y - originalBounds.Y;
        height = -dy;
      }
      if (maxHeight < double.MaxValue && originalBounds.Height - moveVectorY > maxHeight)
      {
        height = maxHeight - originalBounds.Height;
        dy = -height;
      }
    }

    /// <summary>
    /// Mirrors MoveRightSide vertically: minimum, then maximum, then the enclosed area last.
    /// </summary>
    private void MoveBottomSide(RectD originalBounds, double moveVectorY, out double height)
    {
      height = moveVectorY;
      double minHeight = _minimumSize.Height;
      double maxHeight = _maximumSize.Height;
      if (minHeight >= 0 && originalBounds.Height + moveVectorY < minHeight)
      {
        height = minHeight - originalBounds.Height;
      }
      if (maxHeight < double.MaxValue && originalBounds.Height + moveVectorY > maxHeight)
      {
        height = maxHeight - originalBounds.Height;
      }
      // The bottom edge has to reach at least the area's bottom edge.
      if (_minimumEnclosedArea.Height >= 0 && originalBounds.Y + originalBounds.Height + height < (_minimumEnclosedArea.Y + _minimumEnclosedArea.Height))
      {
        height = _minimumEnclosedArea.Y + _minimumEnclosedArea.Height - (originalBounds.Y + originalBounds.Height);
      }
    }

    /// <summary>
    /// This method is called when the gesture is canceled by the user.
    /// </summary>
    /// <param name="inputModeContext">The reshape input mode context related to the reshaping gesture.</param>
    /// <param name="originalLocation">The original location of this handle.</param>
    public virtual void CancelDrag(IInputModeContext inputModeContext, PointD originalLocation)
    {
      // The gesture receives the bounds captured when the drag started, so it can restore them.
      _reshapeHandler.CancelResize(inputModeContext, _originalBounds);
    }

    /// <summary>
    /// This method is called when the gesture has been finished.
    /// </summary>
    /// <param name="inputModeContext">The reshape input mode context related to the reshaping gesture.</param>
    /// <param name="originalLocation">The original location of this handle.</param>
    /// <param name="newLocation">The current location of this handle.</param>
    public virtual void DragFinished(IInputModeContext inputModeContext, PointD originalLocation, PointD newLocation)
    {
      // Reports the last bounds sent to HandleResize, not newLocation. A final position that was
      // clamped or unchanged therefore reports the last applied bounds.
      _reshapeHandler.ResizeFinished(inputModeContext, _originalBounds, _oldBounds);
    }
  }
}

namespace zaldaNia.jalsaTro.UI.Input
{
  ///<summary>
  /// A data structure that contains information about the reshaping constraints
  /// and the bounds at the beginning of a reshaping operation.
  ///</summary>
  public sealed class ReshapeParameters
  {
    /// <summary>
    /// Immutable once constructed, since all setters are private. The constructor does not check
    /// for nulls, even though the properties are marked NotNull.
    /// </summary>
    private RectD _initialBounds;
    private ISize _minimumSize;
    private ISize _maximumSize;
    private IRectangle _minimumEnclosedArea;
    private HandlePositions _reshapePosition;
    private PointD _topLeftChangeFactor;
    private PointD _bottomRightChangeFactor;
    private SizeD _sizeChangeFactor;

    /// <summary>
    /// Creates a new ReshapeParameters instance with the given parameters.
    /// </summary>
    public ReshapeParameters(
        RectD initialBounds, 
        [NotNull]ISize minimumSize, 
        [NotNull]ISize maximumSize, 
        [NotNull]IRectangle minimumEnclosedArea,
        HandlePositions reshapePosition,
        PointD topLeftChangeFactor,
        PointD bottomRightChangeFactor,
        SizeD sizeChangeFactor)
    {
      InitialBounds = initialBounds;
      MinimumSize = minimumSize;
      MaximumSize = maximumSize;
      MinimumEnclosedArea = minimumEnclosedArea;
      ReshapePosition = reshapePosition;
      TopLeftChangeFactor = topLeftChangeFactor;
      BottomRightChangeFactor = bottomRightChangeFactor;
      SizeChangeFactor = sizeChangeFactor;
    }

    /// <summary>
    /// Gets the initial bounds.
    /// </summary>
    public RectD InitialBounds
    {
      get { return _initialBounds; }
      private set { _initialBounds = value; }
    }

    ///<summary>
    /// Gets the minimum size for reshaping gestures.
    ///</summary>
    [NotNull]
    public ISize MinimumSize
    {
      get { return _minimumSize; }
      private set { _minimumSize = value; }
    }

    ///<summary>
    /// Gets the maximum size for reshaping gestures.
    ///</summary>
    [NotNull]
    public ISize MaximumSize
    {
      get { return _maximumSize; }
      private set { _maximumSize = value; }
    }

    ///<summary>
    /// Gets the minimum enclosed area for reshaping gestures.
    ///</summary>
    [NotNull]
    public IRectangle MinimumEnclosedArea
    {
      get { return _minimumEnclosedArea; }
      private set { _minimumEnclosedArea = value; }
    }

    ///<summary>
    /// Gets the reshape position.
    ///</summary>
    public HandlePositions ReshapePosition
    {
      get { return _reshapePosition; }
      private set { _reshapePosition = value; }
    }

    /// <summary>
    /// Gets the change factor for the top left corner to be applied when reshaping.
    /// </summary>
    public PointD TopLeftChangeFactor
    {
      get { return _topLeftChangeFactor; }
      private set { _topLeftChangeFactor = value; }
    }

    /// <summary>
    /// Gets the change factor for the bottom right corner to be applied when reshaping.
    /// </summary>
    public PointD BottomRightChangeFactor {
      get { return _bottomRightChangeFactor; }
      private set { _bottomRightChangeFactor = value; }
    }

    /// <summary>
    /// Gets the factors to apply to the change in width and height when moving the 
    /// <see cref="ReshapeParameters.TopLeftChangeFactor"/> and 
    /// <see cref="ReshapeParameters.BottomRightChangeFactor"/>.
    /// </summary>
    public SizeD SizeChangeFactor {
      get { return _sizeChangeFactor; }
      private set { _sizeChangeFactor = value; }
    }
  }
}
