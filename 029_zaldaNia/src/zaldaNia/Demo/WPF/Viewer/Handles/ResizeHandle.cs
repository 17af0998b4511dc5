/*
 * Turns a drag on a handle at one position around an item into new bounds, which it hands to an
 * IReshapeHandler. InitializeDrag reads the handler's original bounds once and keeps them as the
 * fixed reference. Each HandleMove rebuilds the rectangle from that reference plus the total mouse
 * offset, not from the previous step. DragFinished then commits the result, while CancelDrag
 * restores the reference. Per-position coefficients turn the mouse offsets into location and size
 * changes, optionally symmetric around the center or with the aspect ratio kept.
 * DeterminePossibleMaximumSize first clamps each offset against an enclosed area, outer bounds and
 * size limits.
 */
using System;
using System.Windows.Input;
using zaldaNia.Canvas;
using zaldaNia.Controls;
using zaldaNia.Controls.Input;
using zaldaNia.Geometry;
using zaldaNia.Graph;

namespace zaldaNia.Demo.WPF.Viewer.Handles
{
  /// <summary>
  /// A handle that resizes an item through an <see cref="IReshapeHandler"/>.
  /// </summary>
  public class ResizeHandle : IHandle, IDragHandler
  {
    private readonly HandlePositions position;    //Contains information about the position of the handle.
    [NotNull]
    private readonly IReshapeHandler reshapeHandler;
    /// <summary>
    /// Checked per axis in DeterminePossibleMaximumSize. The constructor turns null into SizeD.Zero
    /// and the setter rejects null, so the field is never null after construction.
    /// </summary>
    [NotNull]
    private ISize minimumSize;
    [NotNull]
    private ISize maximumSize;
    /// <summary>
    /// Only on an axis whose extent is zero or more, the item's edges are kept outside this
    /// rectangle, so the item keeps covering it.
    /// </summary>
    [NotNull]
    private IRectangle minimumEnclosedArea = (IRectangle) RectD.Empty;
    /// <summary>
    /// On each axis whose extent is finite, the item's edges are kept inside this rectangle.
    /// </summary>
    [NotNull]
    private IRectangle maximumBounds = (IRectangle) RectD.Infinite;
    /// <summary>
    /// Both recognizers are evaluated against the canvas's last input event on every move. Pressing
    /// or releasing the key mid-drag therefore switches the mode at once.
    /// </summary>
    [NotNull]
    private EventRecognizer ratioReshapeRecognizer = EventRecognizers.ShiftPressed;
    [NotNull]
    private EventRecognizer centerReshapeRecognizer = EventRecognizers.AltPressed;
    /// <summary>
    /// None turns aspect keeping off even when the ratio recognizer fires. Projection projects the
    /// mouse offset onto the item's diagonal, and Horizontal, Vertical, Minimum and Maximum choose
    /// which mouse axis drives the other.
    /// </summary>
    private ReshapePolicy reshapePolicy = ReshapePolicy.Projection;

    /// <summary>
    /// The reshape handler that applies the new bounds.
    /// </summary>
    [NotNull]
    public IReshapeHandler ReshapeHandler
    {
      get { return reshapeHandler; }
    }

    /// <summary>
    /// The position of this handle.
    /// </summary>
    public HandlePositions Position
    {
      get { return position; }
    }

    /// <summary>
    /// The minimum size the item may be resized to.
    /// </summary>
    [NotNull]
    public virtual ISize MinimumSize
    {
      get { return minimumSize; }
      set
      {
        if (value == null)
        {
          throw new ArgumentNullException();
        }
        minimumSize = value;
      }
    }

    /// <summary>
    /// The area the item must always enclose.
    /// </summary>
    [NotNull]
    public virtual IRectangle MinimumEnclosedArea
    {
      get { return minimumEnclosedArea; }
      set
      {
        if (value == null)
        {
          throw new ArgumentNullException();
        }
        minimumEnclosedArea = value;
      }
    }

    /// <summary>
    /// The bounds the item must stay within.
    /// </summary>
    [NotNull]
    public IRectangle MaximumBounds
    {
      get { return maximumBounds; }
      set
      {
        if (value == null)
        {
          throw new ArgumentNullException();
        }
        maximumBounds = value;
      }
    }

    /// <summary>
    /// The maximum size the item may be resized to.
    /// </summary>
    [NotNull]
    public virtual ISize MaximumSize
    {
      get { return maximumSize; }
      set
      {
        if (value == null)
        {
          throw new ArgumentNullException();
        }
        maximumSize = value;
      }
    }

    /// <summary>
    /// Decides whether the aspect ratio is kept while resizing.
    /// </summary>
    [NotNull]
    public EventRecognizer RatioReshapeRecognizer
    {
      get { return ratioReshapeRecognizer; }
      set
      {
        if (value == null)
        {
          throw new ArgumentNullException();
        }
        ratioReshapeRecognizer = value;
      }
    }

    /// <summary>
    /// Decides whether the item is resized symmetrically around its center.
    /// </summary>
    [NotNull]
    public EventRecognizer CenterReshapeRecognizer
    {
      get { return centerReshapeRecognizer; }
      set
      {
        if (value == null)
        {
          throw new ArgumentNullException();
        }
        centerReshapeRecognizer = value;
      }
    }

    /// <summary>
    /// The way the aspect ratio is kept.
    /// </summary>
    public ReshapePolicy ReshapePolicy
    {
      get { return reshapePolicy; }
      set { reshapePolicy = value; }
    }

    public ResizeHandle(HandlePositions position, 
      [NotNull] IReshapeHandler reshapeHandler,
      [CanBeNull] ISize minimumSize = null,
      [CanBeNull] ISize maximumSize = null)
    {
      this.position = position;
      this.reshapeHandler = reshapeHandler;
      this.minimumSize = minimumSize ?? (ISize) SizeD.Zero;
      this.maximumSize = maximumSize ?? (ISize) SizeD.Infinite;
      Type = HandleTypeUtil.ForPosition(this.position, HandleTypes.Resize);
      // The positions not listed here, such as Center, fall back to the all-directions cursor.
      switch (position)
      {
        case HandlePositions.NorthWest:
          Cursor = Cursors.SizeNWSE;          //Let mouse cursor appear as diagonal resize arrows.
          break;
        case HandlePositions.NorthEast:
          Cursor = Cursors.SizeNESW;              //Let mouse cursor appear as different diagonal resize arrows.
          break;
        case HandlePositions.West:
        case HandlePositions.East:
          Cursor = Cursors.SizeWE;              //Let mouse cursor appear as horizontal resize arrows.
          break;
        case HandlePositions.North:
        case HandlePositions.South:
          Cursor = Cursors.SizeNS;              //Let mouse cursor appear as vertical resize arrows.
          break;
        case HandlePositions.SouthEast:
          Cursor = Cursors.SizeNWSE;              //Cursors.SizeNWSE
          break;
        case HandlePositions.SouthWest:
          Cursor = Cursors.SizeNESW;              //Cursors.SizeNESW
          break;
        default:
          Cursor = Cursors.SizeAll;               //Let mouse cursor appear as crossed directional arrows.
          break;
      }
    }

    /// <summary>
    /// Created on first use and then reused. Because it reads the handler's OriginalBounds on every
    /// access, the handle location follows the item without being recomputed here.
    /// </summary>
    private IPoint locationHandleInstance;

    /// <summary>
    /// Returns the position of this handle.
    /// </summary>
    public IPoint Location { get { return locationHandleInstance ?? (locationHandleInstance = new LocationHandle(this)); } }

    /// <summary>
    /// The type of this handle.
    /// </summary>
    public HandleTypes Type { get; set; }

    /// <summary>
    /// The cursor shown for this handle.
    /// </summary>
    public Cursor Cursor { get; set; }

    /// <summary>
    /// Adds initializing the currently reshaped element box.
    /// </summary>
    public virtual void InitializeDrag(IInputModeContext context)
    {
      // The handler is initialized before its OriginalBounds are read. Both boxes start equal, so
      // finishing a drag without any move commits unchanged bounds.
      reshapeHandler.Initialize(context);
      initialResizedElementsBox = resizedElementsBox = reshapeHandler.OriginalBounds.ToRectD();
    }

    /// <summary>
    /// The reference for every move, for cancel and for commit; it does not change during a drag.
    /// </summary>
    private RectD initialResizedElementsBox;
    /// <summary>
    /// The last bounds passed to SetBounds. It is used to skip repeated identical updates and is
    /// the value committed in DragFinished.
    /// </summary>
    private RectD resizedElementsBox;

    /// <summary>
    /// Scales the reshape rectangle according to the current mouse position
    /// and keeps the aspect ratio, if enabled.
    /// </summary>
    public virtual void HandleMove(IInputModeContext context, PointD originalLocation, PointD newLocation)
    {
      // The mode is re-read from the last input event each time, so it can differ between moves of
      // one drag.
      if (reshapeHandler == null) return;
      var symmetric = CenterReshapeRecognizer.Invoke(this, context.CanvasComponent.LastInputEvent);
      var keepAspectRatio = ReshapePolicy != ReshapePolicy.None && RatioReshapeRecognizer.Invoke(this, context.CanvasComponent.LastInputEvent);

      // dx0/dy0 give the location change and dx/dy the size change per unit of mouse X/Y. dw and
      // dh carry mouse Y into x-location and width, and dw0 and dh0 carry mouse X into y-location
      // and height.
      double dx = 0, dy = 0, dx0 = 0, dy0 = 0;
      double dw = 0, dh = 0, dw0 = 0, dh0 = 0;

      var rect = initialResizedElementsBox;
      // Fixed for the whole drag because it comes from the initial box, so the kept ratio is the
      // one at drag start.
      var ratio = rect.Width / rect.Height;

      double eps0 = 1, eps1 = 1;
      // The weights split a diagonal move between the two axes. For a 200×100 box the ratio is 2,
      // which gives eps0 = 4/5 = 0.8 and eps1 = 1/5 = 0.2.
      if (keepAspectRatio && ReshapePolicy == ReshapePolicy.Projection)
      {
        eps0 = ratio * ratio / (ratio * ratio + 1);
        eps1 = 1 / (ratio * ratio + 1);
      }

      // In symmetric mode the location moves against the size by half, and the size change
      // doubles. For example, East sets dx0 = -1 and dx = 2, so a 10 px drag moves x by -10 and
      // widens by 20, and the center stays put.
      switch (position)
      {
        case HandlePositions.NorthWest:
          dx0 = eps0;
          dy0 = eps1;
          dx = eps0 * (symmetric ? -2 : -1);
          dy = eps1 * (symmetric ? -2 : -1);
          dw0 = eps0 * (1 / ratio);
          dh0 = eps0 * ((symmetric ? -2 : -1) / ratio);
          dw = eps1 * (1 * ratio);
          dh = eps1 * ((symmetric ? -2 : -1) * ratio);
          break;
        // Edge handles get cross terms from their own axis only. For North, the width changes by
        // ratio per unit of height, and x shifts by half of that so the item stays horizontally
        // centered.
        case HandlePositions.North:
          dx0 = 0;
          dy0 = 1;
          dx = 0;
          dy = symmetric ? -2 : -1;
          dw = (symmetric ? 1 : 0.5) * ratio;
          dh = (symmetric ? -2 : -1) * ratio;
          break;
        case HandlePositions.NorthEast:
          dx0 = eps0 * (symmetric ? -1 : 0);
          dy0 = eps1 * (1);
          dx = eps0 * (symmetric ? 2 : 1);
          dy = eps1 * (symmetric ? -2 : -1);
          dw0 = eps0 * (-1 / ratio);
          dh0 = eps0 * ((symmetric ? 2 : 1) / ratio);
          dw = eps1 * ((symmetric ? 1 : 0) * ratio);
          dh = eps1 * ((symmetric ? -2 : -1) * ratio);
          break;
        case HandlePositions.West:
          dx0 = 1;
          dy0 = 0;
          dx = symmetric ? -2 : -1;
          dy = 0;
          dw0 = (symmetric ? 1 : 0.5) / ratio;
          dh0 = (symmetric ? -2 : -1) / ratio;
          break;
        case HandlePositions.Center:
          return; //Resizing should not be triggered for the ResizeHandle in the center
        case HandlePositions.East:
          dx0 = symmetric ? -1 : 0;
          dy0 = 0;
          dx = symmetric ? 2 : 1;
          dy = 0;
          dw0 = (symmetric ? -1 : -0.5) / ratio;
          dh0 = (symmetric ? 2 : 1) / ratio;
          break;
        case HandlePositions.SouthWest:
          dx0 = eps0 * 1;
          dy0 = eps1 * (symmetric ? -1 : 0);
          dx = eps0 * (symmetric ? -2 : -1);
          dy = eps1 * (symmetric ? 2 : 1);
          dw0 = eps0 * ((symmetric ? 1 : 0) / ratio);
          dh0 = eps0 * ((symmetric ? -2 : -1) / ratio);
          dw = eps1 * (-1 * ratio);
          dh = eps1 * ((symmetric ? 2 : 1) * ratio);
          break;
        case HandlePositions.South:
          dx0 = 0;
          dy0 = (symmetric ? -1 : 0);
          dx = 0;
          dy = (symmetric ? 2 : 1);
          dw = (symmetric ? -1 : -0.5) * ratio;
          dh = (symmetric ? 2 : 1) * ratio;
          break;
        // With ratio 2 under Projection, dragging (10, 0) gives width +10·0.8 = 8 and height
        // +10·0.4 = 4. Dragging (0, 10) gives width +4 and height +2, so both keep 2:1, which is
        // the projection onto the (2, 1) diagonal.
        case HandlePositions.SouthEast:
          dx0 = eps0 * (symmetric ? -1 : 0);
          dy0 = eps1 * (symmetric ? -1 : 0);
          dx = eps0 * (symmetric ? 2 : 1);
          dy = eps1 * (symmetric ? 2 : 1);
          dw0 = eps0 * (symmetric ? -1 : 0) / ratio;
          dh0 = eps0 * (symmetric ? 2 : 1) / ratio;
          dw = eps1 * (symmetric ? -1 : 0) * ratio;
          dh = eps1 * (symmetric ? 2 : 1) * ratio;
          break;
      }

      // These are the total offsets since the drag started, applied to the initial box rather than
      // added to the previous result.
      var mouseOffsetX = newLocation.X - originalLocation.X;
      var mouseOffsetY = newLocation.Y - originalLocation.Y;
      double dSizeX = 0, dSizeY = 0, dLocationX = 0, dLocationY = 0;
      if (keepAspectRatio)
      {
        //try to keep the aspect ratio
        if (ReshapePolicy == ReshapePolicy.Horizontal)
        {
          // Only handles that move horizontally react. With this policy and the ratio key pressed,
          // North and South leave the bounds unchanged.
          if (dx != 0)
          {
            // The x offset is clamped twice: first against the horizontal limits, then against the
            // vertical limits that it drives through dw0 and dh0.
            mouseOffsetX = DeterminePossibleMaximumSize(mouseOffsetX, dx0, dx, 0, 0, true);
            mouseOffsetX = DeterminePossibleMaximumSize(mouseOffsetX, dw0, dh0, 0, 0, false);
            dLocationX = mouseOffsetX * dx0;
            dLocationY = mouseOffsetX * dw0;
            dSizeX = mouseOffsetX * dx;
            dSizeY = mouseOffsetX * dh0;
          }
        }
        else if (ReshapePolicy == ReshapePolicy.Vertical)
        {
          if (dy != 0)
          {
            // Mirrors the Horizontal branch with the roles of the axes swapped. Here the y offset
            // is clamped against the horizontal limits it drives through dw and dh.
            mouseOffsetY = DeterminePossibleMaximumSize(mouseOffsetY, dw, dh, 0, 0, true);
            mouseOffsetY = DeterminePossibleMaximumSize(mouseOffsetY, dy0, dy, 0, 0, false);
            dLocationX = mouseOffsetY * dw;
            dLocationY = mouseOffsetY * dy0;
            dSizeX = mouseOffsetY * dh;
            dSizeY = mouseOffsetY * dy;
          }
        }
        else if (ReshapePolicy == ReshapePolicy.Minimum || ReshapePolicy == ReshapePolicy.Maximum)
        {
          // Only corner handles have both dx and dy set, so edge handles do nothing under these
          // two policies.
          if (dx != 0 && dy != 0)
          {
            // For SouthEast with ratio 2, restriction is 2. Dragging (10, 3) under Minimum gives
            // min(10, 6) = 6, then Y = 3, so the size changes by (6, 3). Maximum gives max(10, 6)
            // = 10 and Y = 5.
            var restriction = dy / dx * ratio;
            if (ReshapePolicy == ReshapePolicy.Minimum)
            {
              mouseOffsetX = dx > 0 ? Math.Min(mouseOffsetX, mouseOffsetY * restriction) : Math.Max(mouseOffsetX, mouseOffsetY * restriction);
            }
            else
            {
              mouseOffsetX = dx > 0 ? Math.Max(mouseOffsetX, mouseOffsetY * restriction) : Math.Min(mouseOffsetX, mouseOffsetY * restriction);
            }
            // Clamping alternates with converting through restriction. Whichever axis hits a limit
            // then governs both, and the offsets stay proportional.
            mouseOffsetX = DeterminePossibleMaximumSize(mouseOffsetX, dx0, dx, 0, 0, true);
            mouseOffsetY = mouseOffsetX / restriction;
            mouseOffsetY = DeterminePossibleMaximumSize(mouseOffsetY, dy0, dy, 0, 0, false);
            mouseOffsetX = mouseOffsetY * restriction;
            dLocationX = mouseOffsetX * dx0;
            dLocationY = mouseOffsetY * dy0;
            dSizeX = mouseOffsetX * dx;
            dSizeY = mouseOffsetY * dy;
          }
        }
        else if (ReshapePolicy == ReshapePolicy.Projection)
        {
          // The x clamp sees the cross contribution of the still unclamped y offset. The y clamp
          // then uses the already clamped x.
          mouseOffsetX = DeterminePossibleMaximumSize(mouseOffsetX, dx0, dx, mouseOffsetY * dw, mouseOffsetY * dh, true);
          mouseOffsetY = DeterminePossibleMaximumSize(mouseOffsetY, dy0, dy, mouseOffsetX * dw0, mouseOffsetX * dh0, false);
          dLocationX = mouseOffsetX * dx0 + mouseOffsetY * dw;
          dLocationY = mouseOffsetY * dy0 + mouseOffsetX * dw0;
          dSizeX = mouseOffsetX * dx + mouseOffsetY * dh;
          dSizeY = mouseOffsetY * dy + mouseOffsetX * dh0;
        }
      }
      else
      {
        // Without aspect keeping, each axis is clamped on its own and moves only its own location
        // and size.
        mouseOffsetX = DeterminePossibleMaximumSize(mouseOffsetX, dx0, dx, 0, 0, true);
        mouseOffsetY = DeterminePossibleMaximumSize(mouseOffsetY, dy0, dy, 0, 0, false);
        dLocationX = mouseOffsetX * dx0;
        dLocationY = mouseOffsetY * dy0;
        dSizeX = mouseOffsetX * dx;
        dSizeY = mouseOffsetY * dy;
      }

      var newBounds = new RectD(
          rect.X + dLocationX,
          rect.Y + dLocationY,
          rect.Width + dSizeX,
          rect.Height + dSizeY
      );
      // SetBounds runs only when the rectangle actually changed, and the stored box is updated in
      // the same step.
      if (newBounds != resizedElementsBox)
      {
        ReshapeHandler.SetBounds(context, initialResizedElementsBox, resizedElementsBox = newBounds);
      }
    }

    /// <summary>
    /// Determines the mouse offset a resized rectangle can follow
    /// given the enclosed area, the maximum bounds and the size limits.
    /// </summary>
    /// <param name="mouseOffset">The current mouse offset.</param>
    /// <param name="deltaLocation">The location change per unit of mouse offset.</param>
    /// <param name="deltaSize">The size change per unit of mouse offset.</param>
    /// <param name="locationOffset">An additional location change.</param>
    /// <param name="sizeOffset">An additional size change.</param>
    /// <param name="isHorizontal">Whether the horizontal dimension is restricted.</param>
    /// <returns>The restricted mouse offset.</returns>
    private double DeterminePossibleMaximumSize(double mouseOffset, double deltaLocation, double deltaSize, double locationOffset, double sizeOffset, bool isHorizontal)
    {
      // For offset m, the new left edge is initial + locationOffset + m·deltaLocation. The new
      // right edge also adds sizeOffset + m·deltaSize. Each check below solves one such inequality
      // for m.
      var activeSize = isHorizontal
              ? MinimumEnclosedArea.Width
              : MinimumEnclosedArea.Height;
      // The new left or top edge must not pass the enclosed area's edge. With a positive
      // deltaLocation, that caps m at left / deltaLocation.
      if (activeSize >= 0)
      {
        if (deltaLocation != 0)
        {
          var left = isHorizontal ? MinimumEnclosedArea.X - (initialResizedElementsBox.X + locationOffset) : MinimumEnclosedArea.Y - (initialResizedElementsBox.Y + locationOffset);
          mouseOffset = deltaLocation > 0 ? Math.Min(left / deltaLocation, mouseOffset) : Math.Max(left / deltaLocation, mouseOffset);
        }
      }
      // The new right or bottom edge must reach the enclosed area's far edge. That bound moves
      // with deltaSize alone, or with the sum of deltaSize and deltaLocation when the location
      // also moves.
      if (activeSize >= 0)
      {
        if (deltaLocation != 0 || deltaSize != 0)
        {
          var right = isHorizontal ? MinimumEnclosedArea.GetMaxX() - (initialResizedElementsBox.MaxX + locationOffset + sizeOffset) : MinimumEnclosedArea.GetMaxY() - (initialResizedElementsBox.MaxY + locationOffset + sizeOffset);
          if (deltaLocation == 0)
          {
            mouseOffset = deltaSize > 0 ? Math.Max(right / deltaSize, mouseOffset) : Math.Min(right / deltaSize, mouseOffset);
          }
          else
          {
            var sum = deltaSize + deltaLocation;
            if (sum != 0)
            {
              mouseOffset = sum > 0 ? Math.Max(right / sum, mouseOffset) : Math.Min(right / sum, mouseOffset);
            }
          }
        }
      }
      var maximumSize = isHorizontal
              ? MaximumBounds.Width
              : MaximumBounds.Height;
      // Same two edge checks as above, with the inequalities reversed so the edges stay inside the
      // maximum bounds.
      if (maximumSize < double.PositiveInfinity)
      {
        if (deltaLocation != 0)
        {
          var left = isHorizontal ? MaximumBounds.X - (initialResizedElementsBox.X + locationOffset) : MaximumBounds.Y - (initialResizedElementsBox.Y + locationOffset);
          mouseOffset = deltaLocation > 0 ? Math.Max(left / deltaLocation, mouseOffset) : Math.Min(left / deltaLocation, mouseOffset);
        }
      }
      if (maximumSize < double.PositiveInfinity)
      {
        if (deltaLocation != 0 || deltaSize != 0)
        {
          var right = isHorizontal ? MaximumBounds.GetMaxX() - (initialResizedElementsBox.MaxX + locationOffset + sizeOffset) : MaximumBounds.GetMaxY() - (initialResizedElementsBox.MaxY + locationOffset + sizeOffset);
          if (deltaLocation == 0)
          {
            mouseOffset = deltaSize > 0 ? Math.Min(right / deltaSize, mouseOffset) : Math.Max(right / deltaSize, mouseOffset);
          }
          else
          {
            var sum = deltaSize + deltaLocation;
            if (sum != 0)
            {
              mouseOffset = sum > 0 ? Math.Min(right / sum, mouseOffset) : Math.Max(right / sum, mouseOffset);
            }
          }
        }
      }
      // The floor of one millionth keeps the size positive even when no minimum is set. Example:
      // width 100, minimum 20, deltaSize 1 and offset -90 give dist = -80, so m becomes max(-80,
      // -90) = -80 and the width ends at 20.
      var minimumGroupSize = isHorizontal
              ? MinimumSize.Width : MinimumSize.Height;
      minimumGroupSize = Math.Max(minimumGroupSize, 0.000001);
      if (minimumGroupSize >= 0 && deltaSize != 0)
      {
        var dist = minimumGroupSize - ((isHorizontal
                  ? initialResizedElementsBox.Width : initialResizedElementsBox.Height) + sizeOffset);
        mouseOffset = deltaSize > 0 ? Math.Max(dist / deltaSize, mouseOffset) : Math.Min(dist / deltaSize, mouseOffset);
      }
      // A maximum of double.MaxValue or more skips this check.
      var maximumGroupSize = isHorizontal
              ? MaximumSize.Width : MaximumSize.Height;
      if (maximumGroupSize < double.MaxValue && deltaSize != 0)
      {
        var dist = maximumGroupSize - ((isHorizontal
                  ? initialResizedElementsBox.Width : initialResizedElementsBox.Height) + sizeOffset);
        mouseOffset = deltaSize > 0 ? Math.Min(dist / deltaSize, mouseOffset) : Math.Max(dist / deltaSize, mouseOffset);
      }
      // The checks run in order, and each may override the previous one. When limits conflict, the
      // size limits, applied last, win.
      return mouseOffset;
    }

    /// <summary>
    /// Restores the original bounds of the item.
    /// </summary>
    public virtual void CancelDrag(IInputModeContext context, PointD originalLocation)
    {
      // Hands the initial box back so the handler can restore the item, whatever bounds were set
      // during the drag.
      ReshapeHandler.CancelSetBounds(context, initialResizedElementsBox);
    }

    /// <summary>
    /// Resizes the item to the new size.
    /// </summary>
    public virtual void DragFinished(IInputModeContext context, PointD originalLocation, PointD newLocation)
    {
      // Commits the last applied box, which stays the initial box if no move changed anything.
      ReshapeHandler.CommitSetBounds(context, initialResizedElementsBox, resizedElementsBox);
    }

    /// <summary>
    /// Does nothing.
    /// </summary>
    public virtual void HandleClick(ClickEventArgs evt)
    {
    }

    /// <summary>
    /// Provides the location of the handle on the bounds of the reshaped item.
    /// </summary>
    private class LocationHandle : IPoint
    {
      /// <summary>
      /// Gives access to the owner's position and reshape handler, so coordinates are computed on
      /// demand.
      /// </summary>
      private readonly ResizeHandle host;

      public LocationHandle(ResizeHandle host)
      {
        this.host = host;
      }

      /// <summary>
      /// @inheritDoc
      /// </summary>
      public double X
      {
        get
        {
          // Positions not matched here fall through to the horizontal center.
          var b = host.reshapeHandler.OriginalBounds;
          switch (host.position)
          {
            case HandlePositions.West:
            case HandlePositions.NorthWest:
            case HandlePositions.SouthWest:
              return b.X;
            case HandlePositions.Center:
            case HandlePositions.North:
            case HandlePositions.South:
              return b.X + b.Width * 0.5;
            case HandlePositions.SouthEast:
            case HandlePositions.NorthEast:
            case HandlePositions.East:
              return b.X + b.Width;
          }
          return b.X + b.Width * 0.5;
        }
      }

      /// <summary>
      /// @inheritDoc
      /// </summary>
      public double Y
      {
        get
        {
          // Uses the same bounds source as X, and unmatched positions fall back to the vertical
          // center.
          var b = host.reshapeHandler.OriginalBounds;
          switch (host.position)
          {
            case HandlePositions.NorthWest:
            case HandlePositions.North:
            case HandlePositions.NorthEast:
              return b.Y;
            case HandlePositions.East:
            case HandlePositions.Center:
            case HandlePositions.West:
              return b.Y + b.Height * 0.5;
            case HandlePositions.SouthEast:
            case HandlePositions.South:
            case HandlePositions.SouthWest:
              return b.Y + b.Height;
          }
          return b.Y + b.Height * 0.5;
        }
      }

    }
  }

}
