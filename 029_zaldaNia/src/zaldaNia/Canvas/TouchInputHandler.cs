/*
 * Tracks touch devices as TouchPointer objects keyed by device id and hands each touch event to
 * the pointer for its device. Down, up, end, move and cancel handlers first flush any queued
 * event, so it is handled before the new one. Ended or cancelled pointers go to a recent list, and
 * a new device touching near one of them soon afterwards takes over that pointer, which is what
 * allows double taps. Each new pointer gets the lowest device index not held by an active pointer.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Threading;
using zaldaNia.Canvas.Model;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;

namespace zaldaNia.Canvas
{
  /// <summary>
  /// Internal helper class managing touch input events and converting them into value objects
  /// of type <see cref="TouchContact"/>.
  /// </summary>
  internal class TouchInputHandler
  {
    // the currently active touch devices
    readonly Dictionary<int, TouchPointer> activePointers = new Dictionary<int, TouchPointer>();

    // double-tap detection requires us to save the recently used touch devices
    List<TouchPointer> recentPointers = new List<TouchPointer>();

    /// <summary>
    /// True while a flush is scheduled, so that several queued events lead to only one BeginInvoke
    /// call.
    /// </summary>
    private bool flushPending = false;
    /// <summary>
    /// Holds only the newest queued event: a later call to QueueTouchEvent overwrites it before the
    /// flush runs.
    /// </summary>
    private TouchEventArgs pendingEvent;

    private delegate void FlushDelegate(CanvasControl control);

    private void FlushPendingTouch(CanvasControl control)
    {
      // check whether there are pending touch events
      if (pendingEvent != null)
      {
        ProcessPendingTouch(control);
      }
    }

    private void ProcessPendingTouch(CanvasControl control)
    {
      TouchEventArgs args = pendingEvent;
      // Cleared before the event is handled, so a following FlushPendingTouch finds nothing left
      // to process.
      pendingEvent = null;

      // A null location skips the double-tap search and only looks up or creates a pointer.
      TouchPointer pointer = GetPointer(null, args.TouchDevice, control);
      pointer.HandleQueuedTouch(args);

      flushPending = false;
    }

    // finds or creates a pointer for the given touch device
    private TouchPointer GetPointer(PointD? location, System.Windows.Input.TouchDevice device, CanvasControl control)
    {
      int id = device.Id;

      // look for an active pointer for the given device first
      TouchPointer pointer = null;
      // Only an unknown device id is matched or assigned; a known id returns its existing pointer.
      if (!activePointers.ContainsKey(id))
      {
        if (location.HasValue)
        {
          // search the recently used devices for a double-tap match
          foreach (var candidate in recentPointers)
          {
            System.Windows.Point lastPosition = candidate.GetLastPosition();
            DateTime lastTime = candidate.GetContact().LastEventTime;
            DateTime now = DateTime.Now;

            PointD currentX = location.Value;
            // A candidate must be within DoubleTapSize on both axes and its last event within
            // DoubleTapTime. For example, with a width of 10 and a last X of 100, a new X of 108
            // passes and 112 is skipped.
            if (!(Math.Abs(currentX.X - lastPosition.X) < control.DoubleTapSize.Width))
            {
              continue;
            }

            PointD currentY = location.Value;
            if (Math.Abs(currentY.Y - lastPosition.Y) < control.DoubleTapSize.Height)
            {
              if (now.Subtract(lastTime) < control.DoubleTapTime)
              {
                pointer = candidate;
                break;
              }
            }
          }

          if (pointer != null)
          {
            // The reused pointer takes the new device so that RetirePointer later removes the
            // right id.
            pointer.GetContact().OriginalDevice = device;
            activePointers.Add(id, pointer);
            recentPointers.Remove(pointer);
            return pointer;
          }
        }

        // With no match, the recent pointers are dropped, so none of them can be matched after a
        // fresh pointer is created.
        recentPointers.Clear();

        // find the lowest device index that is not used by an active device
        int index = -1;
        // For example, active indexes 0 and 2 give index 1, and no active pointers give index 0.
        while (true)
        {
          index++;

          bool used = false;
          foreach (var entry in activePointers)
          {
            if (entry.Value.GetContact().DeviceIndex == index)
            {
              used = true;
              break;
            }
          }

          if (!used)
          {
            break;
          }
        }

        pointer = new TouchPointer(control, new TouchContact(index, device));
        activePointers.Add(id, pointer);
        return pointer;
      }
      return activePointers[id];
    }

    void RetirePointer(TouchPointer pointer)
    {
      // Removal uses OriginalDevice, which for a reused pointer is the device set when it was
      // matched.
      activePointers.Remove(pointer.GetContact().OriginalDevice.Id);
      recentPointers.Add(pointer);
    }

    public void OnTouchDown(System.Windows.Input.TouchEventArgs args, CanvasControl control)
    {
      FlushPendingTouch(control);
      // Touch down passes no location, so double-tap matching here only happens through the move
      // and cancel handlers.
      TouchPointer existingDevice = GetPointer(default(PointD?), args.TouchDevice, control);
      existingDevice.HandleTouchDown(args);
    }

    public void QueueTouchEvent(System.Windows.Input.TouchEventArgs args, CanvasControl control)
    {
      pendingEvent = args;

      if (!flushPending)
      {
        // start a new update, make sure it will be processed
        flushPending = true;
        System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Input, new FlushDelegate(FlushPendingTouch), control);
      }
    }

    public void OnTouchUp(System.Windows.Input.TouchEventArgs args, CanvasControl control)
    {
      FlushPendingTouch(control);
      TouchPointer pointer = GetPointer(default(PointD?), args.TouchDevice, control);
      // IsDown is cleared before HandleTouchUp runs, so the handler already sees the contact as
      // released.
      pointer.GetContact().IsDown = false;
      pointer.HandleTouchUp(args);
    }

    public void OnTouchEnd(System.Windows.Input.TouchEventArgs args, CanvasControl control)
    {
      FlushPendingTouch(control);
      TouchPointer existingDevice = GetPointer(default(PointD?), args.TouchDevice, control);
      existingDevice.HandleTouchEnd(args);
      this.RetirePointer(existingDevice);
    }

    public void OnTouchMove(System.Windows.Input.TouchEventArgs args, CanvasControl control)
    {
      FlushPendingTouch(control);
      // The position relative to the content host is passed, so a device first seen on a move can
      // take over a recent pointer.
      TouchPointer existingDevice = GetPointer(PointD.From(args.GetTouchPoint(control.GetContentHost()).Position), args.TouchDevice, control);
      existingDevice.HandleTouchMove(args);
    }

    public void CancelAllTouches()
    {
      foreach (var entry in activePointers)
      {
        entry.Value.Cancel();
      }
    }

    public IListEnumerable<TouchContact> GetActiveTouches()
    {
      // A new list is built on every call from the current active pointers.
      List<TouchContact> contacts = new List<TouchContact>();
      foreach (TouchPointer pointer in activePointers.Values)
      {
        contacts.Add(pointer.GetContact());
      }

      return new WrappedListEnumerable<TouchContact>(contacts);
    }

    public void OnTouchCancel(System.Windows.Input.TouchEventArgs args, CanvasControl control)
    {
      FlushPendingTouch(control);
      TouchPointer existingDevice = GetPointer(PointD.From(args.GetTouchPoint(control.GetContentHost()).Position), args.TouchDevice, control);
      existingDevice.HandleTouchCancel(args);
      this.RetirePointer(existingDevice);
    }
  }
}
