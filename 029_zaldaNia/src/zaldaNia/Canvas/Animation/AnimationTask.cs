using System;
using System.Windows.Controls;
using zaldaNia.Canvas.Geometry.Structs;

namespace zaldaNia.Canvas.Animation
{
  /// <summary>
  /// Moves a canvas's view from where it is to the given view point and zoom over the given time;
  /// the canvas's view state runs it and can stop it when another one starts.
  /// </summary>
  public class AnimationTask : IAnimation
  {
    private readonly CanvasControl canvas;
    private readonly PointD targetViewPoint;
    private readonly double targetZoom;
    private readonly TimeSpan preferredDuration;
    private PointD startViewPoint;
    private double startZoom;
    private ScrollBarVisibility scrollBarPolicy = ScrollBarVisibility.Auto;
    private bool stopped;

    public AnimationTask(CanvasControl canvas, PointD viewPoint, double zoom, TimeSpan preferredDuration)
    {
      this.canvas = canvas;
      targetViewPoint = viewPoint;
      targetZoom = zoom;
      this.preferredDuration = preferredDuration;
    }

    /// <summary>
    /// The horizontal scroll bar policy that the canvas gets back when the animation finishes.
    /// </summary>
    public void SetScrollBarPolicy(ScrollBarVisibility policy)
    {
      scrollBarPolicy = policy;
    }

    /// <summary>
    /// Stops the animation where it is: later steps leave the view alone.
    /// </summary>
    public void Stop()
    {
      stopped = true;
    }

    public TimeSpan PreferredDuration
    {
      get { return preferredDuration; }
    }

    public void Initialize()
    {
      startViewPoint = canvas.ViewPoint;
      startZoom = canvas.Zoom;
    }

    public void Update(double time)
    {
      if (stopped)
      {
        return;
      }
      canvas.Zoom = startZoom + (targetZoom - startZoom) * time;
      canvas.ViewPoint = new PointD(startViewPoint.X + (targetViewPoint.X - startViewPoint.X) * time,
                                    startViewPoint.Y + (targetViewPoint.Y - startViewPoint.Y) * time);
    }

    public void Finish()
    {
      if (!stopped)
      {
        Update(1);
        canvas.HorizontalScrollBarPolicy = scrollBarPolicy;
      }
    }
  }
}
