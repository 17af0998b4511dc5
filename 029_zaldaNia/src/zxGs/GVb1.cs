/*
 * Routes WPF touch events to bVMy gesture objects kept in activeGestures under their
 * TouchDevice.Id. A new contact near a recently released gesture, within the canvas DoubleTapSize
 * and DoubleTapTime, revives that gesture. Otherwise it gets a new oVMn numbered with the lowest
 * value no active gesture uses. Move events are coalesced: rVbX keeps only the latest args and
 * queues one dispatcher flush. Every other touch handler flushes that pending move first, so moves
 * are applied before the event that follows them.
 */
using System.Collections.Generic;

namespace zxGs
{
  using zaldaNia.Controls;
  using zaldaNia.Geometry;
  using zaldaNia.Utils;

  using System;
  using System.Windows.Input;
  using System.Windows.Threading;

  internal class GVb1
  {
    readonly IDictionary<int, bVMy> activeGestures = new SortedDictionary<int, bVMy>();
    /// <summary>
    /// Gestures whose contact ended, kept as candidates for revival. The list is cleared whenever a
    /// fresh gesture is created, so only releases since the last fresh gesture can be revived.
    /// </summary>
    readonly List<bVMy> releasedGestures = new List<bVMy>();
    private bool flushScheduled;
    private TouchEventArgs pendingMoveArgs;

    [CanBeNull]
    private bVMy FindGesture(int id)
    {
      return activeGestures.ContainsKey(id) ? activeGestures[id] : null;
    }

    [Fxfb]
    private bVMy GetOrCreateGesture(System.Nullable<PointD> location, TouchDevice device, CanvasControl canvas)
    {
      var id = device.Id;
      var gesture = FindGesture(id);
      if (gesture != null)
      {
        return gesture;
      }

      // Only callers that pass a location can revive a gesture, and mVbp passes null. Each test is
      // strict: with DoubleTapSize 4x4 and a last location of (10,10), a touch at (13,12) matches
      // but one at (14,10) does not, and the elapsed time must be below DoubleTapTime.
      if (location.HasValue)
      {
        foreach (var candidate in releasedGestures)
        {
          var lastLocation = candidate.d();
          var lastTime = candidate.c().pVB3();
          var now = JVBj.b();
          if (Math.Abs(location.Value.X - lastLocation.X) < canvas.DoubleTapSize.Width
              && Math.Abs(location.Value.Y - lastLocation.Y) < canvas.DoubleTapSize.Height
              && now.Subtract(lastTime) < canvas.DoubleTapTime)
          {
            gesture = candidate;
            break;
          }
        }
      }

      if (gesture != null)
      {
        gesture.c().zVMu = device;
        activeGestures.Add(id, gesture);
        releasedGestures.Remove(gesture);
        return gesture;
      }

      releasedGestures.Clear();
      // Finds the smallest non-negative number that no active gesture's kVMz() returns; with
      // active numbers 0, 1 and 3 the loop stops at 2.
      var num = -1;
      bool flag;
      do
      {
        num++;
        flag = false;
        foreach (var pair in activeGestures)
        {
          if (pair.Value.c().kVMz() == num)
          {
            flag = true;
            break;
          }
        }
      }
      while (flag);

      gesture = new bVMy(canvas, new oVMn(num, device));
      activeGestures.Add(id, gesture);
      return gesture;
    }

    private void ReleaseGesture(bVMy gesture)
    {
      activeGestures.Remove(gesture.c().zVMu.Id);
      releasedGestures.Add(gesture);
    }

    public void mVbp(TouchEventArgs args, CanvasControl canvas)
    {
      FlushPendingMove(canvas);
      GetOrCreateGesture(null, args.TouchDevice, canvas).GVMZ(args);
    }

    /// <summary>
    /// Stores only the newest args, replacing any that are unprocessed, and queues FlushPendingMove
    /// at Input priority only when no flush is already queued.
    /// </summary>
    public void rVbX(TouchEventArgs args, CanvasControl canvas)
    {
      pendingMoveArgs = args;
      if (flushScheduled) return;
      flushScheduled = true;
      Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Input, new CanvasCallback(FlushPendingMove), canvas);
    }

    public void tVbD(TouchEventArgs args, CanvasControl canvas)
    {
      FlushPendingMove(canvas);
      var gesture = FindGesture(args.TouchDevice.Id);
      gesture?.wVMo(args);
    }

    /// <summary>
    /// Ends the contact: YVB0(false) is applied before d(args), and the gesture then moves to
    /// releasedGestures, where a quick nearby touch can revive it.
    /// </summary>
    public void d(TouchEventArgs args, CanvasControl canvas)
    {
      FlushPendingMove(canvas);
      var gesture = FindGesture(args.TouchDevice.Id);
      if (gesture != null)
      {
        gesture.c().YVB0(false);
        gesture.d(args);
        ReleaseGesture(gesture);
      }
    }

    public void e(TouchEventArgs args, CanvasControl canvas)
    {
      FlushPendingMove(canvas);
      var position = args.GetTouchPoint(canvas.SxI3()).Position;
      var gesture = GetOrCreateGesture(new PointD(position), args.TouchDevice, canvas);
      gesture.c().YVB0(true);
      gesture.yVM5(args);
    }

    public void fVbm()
    {
      foreach (var pair in activeGestures)
      {
        pair.Value.e();
      }
    }

    public IListEnumerable<oVMn> uVbs()
    {
      var list = new List<oVMn>();
      foreach (var gesture in activeGestures.Values)
      {
        list.Add(gesture.c());
      }

      return new zxAp<oVMn>(list);
    }

    public void aVbn(TouchEventArgs args, CanvasControl canvas)
    {
      FlushPendingMove(canvas);
      var position = args.GetTouchPoint(canvas.SxI3()).Position;
      var gesture = GetOrCreateGesture(new PointD(position), args.TouchDevice, canvas);
      gesture.e(args);
      ReleaseGesture(gesture);
    }

    void FlushPendingMove(CanvasControl canvas)
    {
      if (pendingMoveArgs != null)
      {
        ProcessPendingMove();
      }
    }

    void ProcessPendingMove()
    {
      // Clears the pending args before updating gestures. Only gestures whose wVBS() is true get
      // xVMl with their bound device. The args are then marked Handled and flushScheduled is
      // reset, so the next move queues a new callback.
      var touchEventArgs = pendingMoveArgs;
      pendingMoveArgs = null;
      foreach (var item in activeGestures)
      {
        var gesture = item.Value;
        if (gesture != null && gesture.c().wVBS())
        {
          gesture.xVMl(gesture.c().zVMu);
        }
      }

      touchEventArgs.Handled = true;
      flushScheduled = false;
    }

    private delegate void CanvasCallback(CanvasControl canvas);
  }
}
