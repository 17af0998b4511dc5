/*
 * Pans a canvas while the pointer stays in a margin band along the host's edges. UpdateDragPoint
 * stores the latest pointer position and starts or stops a 100 ms dispatcher timer, depending on
 * whether that point lies inside the canvas's auto-drag insets. On each tick, the step is worked
 * out from how far the point reaches into the band, clamped, scaled by the zoom, and applied to
 * the view. The stored drag point is the state shared between updates and ticks.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas;

namespace zaldaNia.Canvas {
  /// <summary>
  /// Implements the auto-drag routines. 
  /// </summary>
  internal sealed class AutoDragScroller {
    /// <summary>
    /// Created lazily by Start and set to null by Stop, so the next Start builds a fresh timer.
    /// </summary>
    private DispatcherTimer timer;
    private readonly CanvasContentHost host;
    private PointD dragPoint;

    public AutoDragScroller(CanvasContentHost host) {
      this.host = host;
    }

    //starts auto drag-to-pan timer
    internal void Start() {
      if(this.timer == null) {
        this.timer = new DispatcherTimer();
        this.timer.Interval = TimeSpan.FromMilliseconds(100);
        this.timer.Tick += OnTimerTick;
      }
      this.timer.IsEnabled = true;
    }

    //cancels auto drag-to-pan timer
    internal void Stop() {
      if(this.timer != null) {
        this.timer.IsEnabled = false;
        this.timer = null;
      }
    }

    private CanvasControl CanvasControl {
      get { return this.host.CanvasControl; }
    }

    internal bool IsRunning() {
      return this.timer != null && this.timer.IsEnabled;
    }

    private double ActualWidth {
      get { return this.host.ActualWidth; }
    }

    private double ActualHeight {
      get { return this.host.ActualHeight; }
    }

    private void OnTimerTick(Object sender, EventArgs e) {
      CanvasControl canvas = CanvasControl;
      // If the host no longer has a canvas, ticking ends.
      if(canvas == null) {
        Stop();
        return;
      }
      InsetsD i = canvas.AutoDragInsets;
      double dx;
      double dy;
      // The step is signed pixel depth into the band; for example, with Left inset 20 and X = 8,
      // dx = -12, and with width 500, Right inset 20 and X = 495, dx = 15.
      if(this.dragPoint.X < i.Left)
        dx = this.dragPoint.X - i.Left;
      else if(this.dragPoint.X >= ActualWidth - i.Right)
        dx = this.dragPoint.X - ActualWidth + i.Right;
      else
        dx = 0;
      if(this.dragPoint.Y < i.Top)
        dy = this.dragPoint.Y - i.Top;
      else if(this.dragPoint.Y >= ActualHeight - i.Bottom)
        dy = this.dragPoint.Y - ActualHeight + i.Bottom;
      else dy = 0;
      // Each non-zero step is clamped to 5–60 pixels, so dx = -2 becomes -5 and dx = 90 becomes
      // 60; zero stays zero.
      if(Math.Abs(dx) > 60)
        dx = dx > 0 ? 60 : -60;
      if(Math.Abs(dx) < 5 && Math.Abs(dx) > 0)
        dx = dx > 0 ? 5 : -5;
      if(Math.Abs(dy) > 60)
        dy = dy > 0 ? 60 : -60;
      if(Math.Abs(dy) < 5 && Math.Abs(dy) > 0)
        dy = dy > 0 ? 5 : -5;
      double zoom = canvas.Zoom;
      // Dividing by zoom turns pixels into view units, so at zoom 2 a 60-pixel step moves 30
      // units.
      double dX = dx / zoom;
      double dY = dy / zoom;
      if(dX != 0 || dY != 0) {
        RectD r = new RectD(canvas.GetViewOffset() + new PointD(dX, dY),
                            canvas.Size / canvas.Zoom);
        RectD ar = canvas.Limiter.FitViewport(canvas, r);
        // When the limiter adjusts the shifted viewport, that adjusted rectangle is applied
        // instead of the raw shift.
        if(ar != r) {
          canvas.ZoomToRectangle(ar);
          return;
        }
        canvas.ViewPoint += new PointD(dX, dY);
      }
    }

    /// <summary>
    /// Starts or stops the drag to pan timer depending on the current mouse position.
    /// </summary>
    /// <param name="location">The current mouse position.</param>
    /// <returns>Whether a drag-to-pan timer is active or not.</returns>
    public bool UpdateDragPoint(PointD location) {
      this.dragPoint = location;

      CanvasControl canvas = CanvasControl;
      InsetsD i = canvas.AutoDragInsets;
      if(canvas.IsEnabled && canvas.AutoDrag) {
        // Left and top edges are tested with strict less-than, while right and bottom edges
        // include the boundary.
        if(location.X < i.Left || location.X >= ActualWidth - i.Right || location.Y < i.Top ||
           location.Y >= ActualHeight - i.Bottom) {
          if(!IsRunning())
            Start();
          return true;
        }
        if(IsRunning())
          Stop();
      } else if(IsRunning()) {
        Stop();
        return false;
      }
      return false;
    }    
  }
}
