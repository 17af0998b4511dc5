using System;
using System.Windows;
using System.Windows.Input;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;

namespace zaldaNia.Canvas
{
  /// <summary>
  /// Follows one touch device for the <see cref="TouchInputHandler"/>: it keeps the device's
  /// <see cref="TouchContact"/> up to date and raises the canvas's touch events for it. A pointer
  /// that ends is kept for a while, so that a tap close to it in space and time counts as its
  /// next tap.
  /// </summary>
  internal class TouchPointer
  {
    private readonly CanvasControl control;
    private readonly TouchContact contact;
    private Point lastPosition;
    private Point downPosition;
    private int tapCount;

    public TouchPointer(CanvasControl control, TouchContact contact)
    {
      this.control = control;
      this.contact = contact;
    }

    public TouchContact GetContact()
    {
      return contact;
    }

    /// <summary>
    /// The last position of the device, in view coordinates.
    /// </summary>
    public Point GetLastPosition()
    {
      return lastPosition;
    }

    public void HandleTouchDown(TouchEventArgs args)
    {
      PointD location = Update(args);
      downPosition = lastPosition;
      contact.IsDown = true;
      contact.CaptureDevice(control);
      control.OnTouch2DPressed(new Touch2DEventArgs(PointerEventKind.Down, location, contact));
    }

    public void HandleQueuedTouch(TouchEventArgs args)
    {
      HandleTouchMove(args);
    }

    public void HandleTouchMove(TouchEventArgs args)
    {
      PointD location = Update(args);
      control.OnTouch2DMoved(new Touch2DEventArgs(PointerEventKind.Moved, location, contact));
    }

    /// <summary>
    /// Raises the release; a release that has not left the double tap area of its press is a tap,
    /// and counts on from the taps of the pointer it continues.
    /// </summary>
    public void HandleTouchUp(TouchEventArgs args)
    {
      PointD location = Update(args);
      contact.ReleaseCapture(control);
      control.OnTouch2DReleased(new Touch2DEventArgs(PointerEventKind.Up, location, contact));
      if (Math.Abs(lastPosition.X - downPosition.X) < control.DoubleTapSize.Width &&
          Math.Abs(lastPosition.Y - downPosition.Y) < control.DoubleTapSize.Height)
      {
        tapCount++;
        control.OnTouch2DTapped(new Touch2DEventArgs(PointerEventKind.Tapped, location, contact, tapCount));
      }
      else
      {
        tapCount = 0;
      }
    }

    public void HandleTouchEnd(TouchEventArgs args)
    {
      Update(args);
      if (contact.IsDown)
      {
        contact.IsDown = false;
        contact.ReleaseCapture(control);
      }
    }

    public void HandleTouchCancel(TouchEventArgs args)
    {
      Update(args);
      Cancel();
    }

    /// <summary>
    /// Ends the touch without a release: the canvas gets the canceled event at the last position.
    /// </summary>
    public void Cancel()
    {
      contact.IsDown = false;
      contact.ReleaseCapture(control);
      control.OnTouch2DCanceled(new Touch2DEventArgs(PointerEventKind.LostCapture, control.ViewToWorld(PointD.From(lastPosition)), contact));
    }

    private PointD Update(TouchEventArgs args)
    {
      lastPosition = args.GetTouchPoint(control.GetContentHost()).Position;
      PointD viewLocation = PointD.From(lastPosition);
      contact.LastViewCoordinate = viewLocation;
      contact.LastEventTime = DateTime.Now;
      return control.ViewToWorld(viewLocation);
    }
  }
}
