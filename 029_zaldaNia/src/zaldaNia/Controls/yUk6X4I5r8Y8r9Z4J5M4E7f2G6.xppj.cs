using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Controls.Primitives;
using System.Windows.Automation.Peers;
using System.Windows.Threading;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Resources;
using System.Reflection;
using System.Security.Permissions;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Xaml;
using JetBrains.Annotations;
using zaldaNia.Geometry;
namespace zaldaNia.Controls
{
  /// <summary>
  /// Represents a canvas control that displays a graph (represented by an <see cref="CanvasContext"/>).
  /// </summary>
  public partial class CanvasControl : Control, ICanvasObjectHost
  {
    /// <summary>
    /// Fits the given content rectangle, collapsing the scroll bars first where the policy allows it.
    /// </summary>
    internal Task FitContentInternalAsync(RectD contentRect, Func<RectD, SizeD, bool, Task> fitContentAction, bool animated)
    {
      // Scroll bars are collapsed only while at least one is shown; the fit then runs against the
      // size they free up, and the returned task waits for the layout pass as well as the fit.
      if (ComputedHorizontalScrollBarVisibility != Visibility.Collapsed || ComputedVerticalScrollBarVisibility != Visibility.Collapsed)
      {
        // A policy of Visible keeps that bar shown, so its space stays out of the fit.
        if (HorizontalScrollBarPolicy != ScrollBarVisibility.Visible)
        {
          ComputedHorizontalScrollBarVisibility = Visibility.Collapsed;
        }
        if (VerticalScrollBarPolicy != ScrollBarVisibility.Visible)
        {
          ComputedVerticalScrollBarVisibility = Visibility.Collapsed;
        }
        
        var task = new TaskCompletionSource<object>();
        
        // we have to wait until the layout pass is done
        bool done = false;
        // Two-party latch: the Render-priority dispatcher callback and the fit continuation each
        // run this once, and whichever runs second completes the task. The flag is guarded by a
        // lock because the continuation may run on another thread.
        Action<Task> just = delegate { lock (task) { if (done) task.TrySetResult(null); else done = true; } };
        // Render priority runs after the layout pass that the visibility change triggers, so the
        // new InnerSize is in effect by then.
        Dispatcher.BeginInvoke(DispatcherPriority.Render, new EventHandler<EventArgs>(delegate { just(null); }), this, EventArgs.Empty);
        
        // InnerSize is read before layout has run, so the fit uses the size from before the scroll
        // bars collapse; the layout wait only delays the result. The continuation also completes
        // the task when the fit task faults.
        fitContentAction(contentRect, this.InnerSize, animated).ContinueWith(just);
        return task.Task;
      }

      // With both bars already collapsed no layout change is pending, so the fit task is returned
      // directly.
      return fitContentAction(contentRect, this.InnerSize, animated);
    }

    /// <summary>
    /// Fits the given content rectangle into a viewport of the given size.
    /// </summary>
    /// <remarks>
    /// The zoom factor and scroll position are adjusted accordingly. 
    /// </remarks>
    [NotNull]
    private Task FitContent(RectD contentRect, SizeD viewportSize, bool animated)
    {
      // A floor of 0.1 world units keeps empty or degenerate content from giving a zero divisor.
      // For example, a single point fits as a 0.1 x 0.1 rectangle, which gives a very large zoom
      // unless it is limited below.
      var normalizedSize = new SizeD(
        Math.Max(contentRect.Width, 0.1),
        Math.Max(contentRect.Height, 0.1));
  
      var fitRect = RectD.FromCenter(contentRect.Center, normalizedSize);
  
      // determine the zoom value for the fit rect
      var fitZoom = GetZoomToFitContentRect(normalizedSize, viewportSize, this.ContentMargins);
      // Empty content is always capped at zoom 1, whatever LimitFitContentZoom says, so fitting
      // nothing never zooms in. For example, fitZoom 4 becomes 1, while fitZoom 0.5 stays 0.5.
      var zoom = LimitFitContentZoom || contentRect.IsEmpty ? Math.Min(1, fitZoom) : fitZoom;
  
      // Under a projection the viewport is not an axis-aligned world rectangle, so the fit is
      // expressed as a view point plus zoom rather than a rect.
      if (Enabled3dSupport)
      {
        // in the projected/rotated viewport we a different approach:
        // we have to consider that e.g. the left inset in a rotated coordinate system visually
        // means to select an already rotated world coordinate system => extract the new scroll offsets
        // (in unrotated world coordinates) from the provided insets
        
        // there is no direct mapping of the basis vectors of the coordinate systems but we can query the rotation values
        var xWorldBasisVector = (this.ToViewCoordinates(new PointD(1,0)) - this.ToViewCoordinates(new PointD(0,0))) / zoom;
        // The basis vectors are divided by the zoom, which turns view-space inset differences into
        // world offsets along each rotated axis.
        var yWorldBasisVector = (this.ToViewCoordinates(new PointD(0,1)) - this.ToViewCoordinates(new PointD(0,0))) / zoom;
        var insets = this.ContentMargins;
        var widthDiff = insets.Left - insets.Right;
        var heightDiff = insets.Top - insets.Bottom;
        var center = contentRect.Center;
        
        // The center moves by half the inset imbalance. For example, Left 40 and Right 0 at zoom 2
        // shifts the view point 10 world units against the x basis, so the content sits right of
        // the view center.
        center -= xWorldBasisVector * widthDiff * 0.5 + yWorldBasisVector * heightDiff * 0.5;
  
        return this.AnimateViewPointAndZoom(center, zoom, animated);
      }
      else
      {
        // fit rect concerning the content margins
        var paddedFitRect = GetPaddedFitRect(fitRect, viewportSize, ContentMargins, zoom);
          
        // patch to viewport to ensure that the whole area is shown
        var normalizedFitRectToViewport = oxIf.Q06p(this, paddedFitRect, true);
        
        // The normalizer may move or grow the rect to respect the control's viewport limits, so
        // its output can differ from the input.
        if (!normalizedFitRectToViewport.Equals(paddedFitRect))
        {
          // Normalizing can enlarge the rect, and a larger rect means a lower zoom, so re-check
          // that the zoom still respects the limit of 1.
          if (LimitFitContentZoom)
          {
            // maintain the zoom value limit after adjusting the fit rect
            var newZoom = GetZoomToFitContentRect(normalizedFitRectToViewport.Size, viewportSize, default(InsetsD));
            // newZoom > 1 would zoom in past 1:1. Scaling the rect size by newZoom brings the
            // effective zoom back to 1.
            if (newZoom > 1)
            {
              normalizedFitRectToViewport = RectD.FromCenter(normalizedFitRectToViewport.Center, normalizedFitRectToViewport.Size * newZoom);
            }
          }
          
          return AnimateViewportChange(normalizedFitRectToViewport, animated);
        }
        
        return AnimateViewportChange(paddedFitRect, animated);
      }
    }

    /// <summary>
    /// Animates the viewport change.
    /// </summary>
    [NotNull]
    private Task AnimateViewportChange(RectD rect, bool animate)
    {
      // The non-animated path still returns a completed task, so callers can await both paths the
      // same way.
      if (animate)
      {
        return this.AnimateToViewport(rect);
      }
      this.SetViewport(rect);
      return Task.FromResult<object>(null);
    }

    /// <summary>
    /// Animates the view point and zoom changes.
    /// </summary>
    /// <param name="viewPoint">The new view point.</param>
    /// <param name="zoomLevel">The new zoom level.</param>
    /// <param name="animate">Whether the update is animated.</param>
    [NotNull]
    private Task AnimateViewPointAndZoom(PointD viewPoint, double zoomLevel, bool animate)
    {
      // Calls the public two-argument overload, which can be overridden. It is not a recursive
      // call.
      if (animate)
      {
        return this.AnimateViewPointAndZoom(viewPoint, zoomLevel);
      }
      this.SetViewPoint(viewPoint, zoomLevel);
      return Task.FromResult<object>(null);
    }
    
    /// <summary>
    /// Returns the rectangle that represents the interior of the viewport
    /// of this control scaled and transformed so that all given world coordinate rectangles with
    /// the given margins will fit inside them.
    /// </summary>
    internal static RectD GetPaddedFitRect(RectD rect, SizeD viewportSize, InsetsD insets, double newZoom)
    {
      // Width never drops below what the viewport minus insets shows at newZoom, so small content
      // gets centered instead of stretched.
      var width = Math.Max(rect.Width, (viewportSize.Width - insets.HorizontalInsets)/newZoom);
      var height = Math.Max(rect.Height, (viewportSize.Height - insets.VerticalInsets)/newZoom);
      // The origin is shifted left and up by the insets in world units. The size is always the
      // full viewport at newZoom, so the insets end up outside the content.
      return new RectD(
        rect.CenterX - (width*0.5) - insets.Left/newZoom,
        rect.CenterY - (height*0.5) - insets.Top/newZoom,
        viewportSize.Width/newZoom, viewportSize.Height/newZoom);
    }

    /// <summary>
    /// Gets the zoom value to fit the given rect into the viewport.
    /// </summary>
    internal double GetZoomToFitContentRect(SizeD contentSize, SizeD viewportSize, InsetsD viewportInsets)
    {
      // Any non-positive size falls back to zoom 1, which avoids division by zero and negative
      // zooms.
      if (viewportSize.Height > 0 && viewportSize.Width > 0 && contentSize.Width > 0 && contentSize.Height > 0)
      {
        var insets = viewportInsets;
        // The available space is floored at 1 pixel, so insets larger than the control still give
        // a small positive zoom.
        double availableWidth = Math.Max(1, viewportSize.Width - insets.HorizontalInsets);
        double availableHeight = Math.Max(1, viewportSize.Height - insets.VerticalInsets);
        // Projected size of the content, so rotation is taken into account when comparing against
        // the viewport.
        var size = uxIG(new RectD(PointD.Origin, contentSize));
        // The smaller ratio wins, so both dimensions fit. For example, with 800x600 available and
        // 400x100 content, the zoom is min(2, 6) = 2.
        return Math.Min(availableWidth / size.Width, availableHeight / size.Height);
      }
      return 1;
    }
    
    /// <summary>
    /// Sets the view point and zoom directly.
    /// </summary>
    public virtual void SetViewPoint(PointD viewPoint, double zoomLevel)
    {
      bool viewportDirty;
      try
      {
        // cxic is set around the two property writes and cleared in the finally block, even if a
        // setter throws.
        cxic = true;
        // The zoom is clamped into [MinimumZoom, MaximumZoom] before the dirty check, so a request
        // beyond the limits that clamps to the current zoom does not count as a change.
        double newZoom = Math.Max(MinimumZoom, Math.Min(MaximumZoom, zoomLevel));
        viewportDirty = viewPoint != Center || newZoom != Zoom;
        Center = viewPoint;
        Zoom = newZoom;
      } finally
      {
        cxic = false;
      }

      // Notification and the y0l9 call happen only on an actual change, after the flag is cleared.
      if (viewportDirty)
      {
        OnPropertyChanged(fx6Z);
        y0l9();
      }
    }

    /// <summary>
    /// Animates the updates of the coordinate mapping values to the given value.
    /// </summary>
    [NotNull]
    public virtual Task AnimateViewPointAndZoom(PointD viewPoint, double zoomLevel)
    {
      // The view point is the viewport center, while MVSb takes another reference point. The
      // offset is half the control size mapped back at the target zoom.
      var offset = sxNL(QxNr(new PointD(nxUF() * 0.5, HxUh() * 0.5)), PointD.Origin, (double)gxUi(this, zoomLevel));
      return this.JxiE.MVSb(viewPoint - offset, zoomLevel, AnimateViewport.None);
    }


    /// <summary>
    /// Adjusts the viewport so that the given rectangle becomes visible, zooming out if needed.
    /// </summary>
    /// <returns>A task that represents the animation</returns>
    [NotNull]
    public virtual Task EnsureVisible(RectD rect, InsetsD? viewportInsets = null)
    {
      // Under a projection the rect is not axis-aligned on screen, so its four corners are checked
      // as points.
      if (Enabled3dSupport)
      {
        var topLeft = new PointD(rect.MinX, rect.MinY);
        var topRight = new PointD(rect.MaxX, rect.MinY);
        var bottomLeft = new PointD(rect.MinX, rect.MaxY);
        var bottomRight = new PointD(rect.MaxX, rect.MaxY);

        // A null viewportInsets falls back to ContentMargins.
        return EnsurePointsVisible(new []{topLeft,topRight,bottomLeft,bottomRight}, viewportInsets ?? ContentMargins);
      }
      else
      {
        return EnsureRectVisible(rect, viewportInsets ?? ContentMargins);
      }
    }

    /// <summary>
    /// Adjusts the viewport so that the given points become visible, zooming out if needed.
    /// </summary>
    /// <returns>A task that represents the animation</returns>
    [NotNull]
    public virtual Task EnsureVisible([NotNull] IEnumerable<PointD> points, InsetsD? viewportInsets = null)
    {
      // Only the points argument is checked here; the insets fall back to ContentMargins when
      // null.
      if (points == null) {
        throw new ArgumentNullException("points");
      }

      if (this.Enabled3dSupport)
      {
        return EnsurePointsVisible(points, viewportInsets ?? ContentMargins);
      }

      // Points are unioned into a bounding rectangle. An empty sequence leaves the rectangle empty
      // and nothing happens.
      var rect = RectD.Empty;
      foreach (var p in points)
      {
        rect += p;
      }
      if (!rect.IsEmpty)
      {
        return EnsureRectVisible(rect, viewportInsets ?? ContentMargins);
      }
      
      return Task.FromResult<object>(null);
    }

    [NotNull]
    private Task EnsurePointsVisible([NotNull] IEnumerable<PointD> points, InsetsD viewportInsets)
    {

      // currentNormalizedRectangle holds the points at the current zoom, used for containment and
      // shifting. normalizedToFit holds their rxIj projection, used to compute the zoom.
      var currentNormalizedRectangle = RectD.Empty;
      var normalizedToFit = RectD.Empty;
      
      foreach (var p in points)
      {
        currentNormalizedRectangle += ExNo(p);
        normalizedToFit += rxIj(p);
      }
     
      // No points means no change, returned as a completed task.
      if (currentNormalizedRectangle.IsEmpty)
      {
        return Task.FromResult<object>(null);
      }
      var normalizedViewportCenter = ExNo(this.ViewPoint);
      var currentViewport = new RectD(0,0,nxUF(), HxUh());
      
      var adjustedViewport = currentViewport.Deflated(viewportInsets);
      
      // test whether we have to adjust
      if (!adjustedViewport.Contains(currentNormalizedRectangle.TopLeft, 1e-5) ||
          !adjustedViewport.Contains(currentNormalizedRectangle.BottomRight, 1e-5))
      {
        // compute the new zoom
        double dest = Math.Min(Zoom, Math.Min(adjustedViewport.Width / normalizedToFit.Width, adjustedViewport.Height / normalizedToFit.Height));

        // NaN comes from 0/0 with a zero-size extent, and a non-positive value comes from insets
        // wider than the view. Both keep the current zoom.
        if (double.IsNaN(dest) || dest <= 0)
        {
          dest = Zoom;
        }
        else if (dest < Zoom) // the new zoom level is smaller => the distances between given normalized bounds will be smaller  
        {
          // Zooming out pulls screen positions toward the view center by this ratio, so the bounds
          // are rescaled before the shift is measured.
          var zoomRatio = dest / Zoom; // is smaller than 1
              
          // scale the bounds around the normalized view center by the zoom ratio
          currentNormalizedRectangle = new RectD(
            (currentNormalizedRectangle.TopLeft - normalizedViewportCenter) * zoomRatio + normalizedViewportCenter,
            (currentNormalizedRectangle.BottomRight - normalizedViewportCenter) * zoomRatio + normalizedViewportCenter);
        }
        
        // adjust the clip rect to be inside the viewport, otherwise move it to the center of the drawn coordinates
        double deltaX = 0, deltaY = 0;
        // Where bounds exceed the viewport on both sides, the Max check runs second and wins, so
        // the far edge is aligned.
        if (adjustedViewport.MinX < currentNormalizedRectangle.MinX)
        {
          deltaX = currentNormalizedRectangle.MinX - adjustedViewport.MinX;
        }

        if (adjustedViewport.MaxX > currentNormalizedRectangle.MaxX)
        {
          deltaX = currentNormalizedRectangle.MaxX - adjustedViewport.MaxX;
        }
              
        if (adjustedViewport.MinY < currentNormalizedRectangle.MinY)
        {
          deltaY = currentNormalizedRectangle.MinY - adjustedViewport.MinY;
        }

        if (adjustedViewport.MaxY > currentNormalizedRectangle.MaxY)
        {
          deltaY = currentNormalizedRectangle.MaxY - adjustedViewport.MaxY;
        }
        
        var delta = new PointD(deltaX, deltaY);
        
        var newLookPoint = normalizedViewportCenter + delta;
        // The shifted look point is mapped back to world coordinates at the target zoom.
        var adjustedViewpoint = sxNL(QxNr(newLookPoint), ViewPoint, dest);
         
        // Animates only when the ViewportLimiter flag is set in AnimatedViewportChanges.
        if ((AnimatedViewportChanges & AnimateViewport.ViewportLimiter) != 0)
        {
          return this.JxiE.MVSb(adjustedViewpoint, dest, AnimateViewport.ViewportLimiter);
        }
        // The immediate path shifts the viewport center rather than the view point, because
        // SetViewPoint expects a center.
        this.SetViewPoint(sxNL(QxNr(currentViewport.Center + delta), ViewPoint, dest), dest);
      }

      return Task.FromResult<object>(null);
    }
    
    /// <summary>
    /// The insets are view pixels, so they are divided by Zoom to become world units.
    /// </summary>
    [NotNull]
    private Task EnsureRectVisible(RectD rect, InsetsD viewportInsets)
    {
      // assemble a clipping area that is shrinked on all four sides by the corresponding inset 
      var clip = Viewport.Deflated(viewportInsets / Zoom);

      // test whether we have to adjust
      if (!clip.Contains(rect.TopLeft, 1e-5) || !clip.Contains(rect.BottomRight, 1e-5)) 
      {
        // compute the new zoom
        double dest = Math.Min(Zoom, Math.Min(
          (nxUF() - viewportInsets.HorizontalInsets) / rect.Width, (HxUh() - viewportInsets.VerticalInsets) / rect.Height
        ));

        // Same fallback as the point variant: a degenerate rect or oversized insets keep the
        // current zoom.
        if (double.IsNaN(dest) || dest <= 0)
        {
          dest = Zoom;
        }
        else if (dest < Zoom)
        {
          // The clip is scaled up to cover the rect while keeping its aspect ratio. For example, a
          // 100x50 clip around a 200-wide rect becomes 200x100.
          if (clip.Width < rect.Width)
          {
            clip = new RectD(clip.X, clip.Y, rect.Width, clip.Height * (rect.Width/clip.Width));
          }
          if (clip.Height < rect.Height)
          {
            clip = new RectD(clip.X, clip.Y, clip.Width * (rect.Height / clip.Height), rect.Height);
          }
        }

        // adjust the clip rect to be inside the viewport, otherwise move it to the center of the drawn coordinates
        double deltaX = 0, deltaY = 0;
        // As with points, when the rect is wider than the clip the Max edge decides.
        if (clip.MinX < rect.MinX)
        {
          deltaX = rect.MinX - clip.MinX;
        }
        if (clip.MaxX > rect.MaxX)
        {
          deltaX = rect.MaxX - clip.MaxX;
        }
        
        if (clip.MinY < rect.MinY)
        {
          deltaY = rect.MinY - clip.MinY;
        }
        if (clip.MaxY > rect.MaxY)
        {
          deltaY = rect.MaxY - clip.MaxY;
        }

        clip = clip.WithLocationDelta(new PointD(deltaX, deltaY));
        
        // The insets are added back at the new zoom, so the margins stay the same pixel size after
        // zooming out.
        var newViewport = clip.Buffered(viewportInsets / dest);
        // Normalized like the fit path, so the viewport limits still apply.
        newViewport = oxIf.Q06p(this, newViewport, true);

        if ((AnimatedViewportChanges & AnimateViewport.ViewportLimiter) != 0)
        {
          return this.AnimateToViewport(newViewport);
        }
        this.SetViewport(newViewport);
      }
      
      return Task.FromResult<object>(null);
    }

    /// <summary>
    /// Sets the view point and zoom so that the given rectangle is displayed.
    /// </summary>
    [NotNull]
    public virtual void SetViewport(RectD rect)
    {
      PointD viewPoint;
      double zoomLevel;
      // No insets here, so the rect maps to the full control.
      GetViewPointAndZoom(rect, InsetsD.EMPTY, out viewPoint, out zoomLevel);

      this.SetViewPoint(viewPoint, zoomLevel);
    }

    internal void GetViewPointAndZoom(RectD rect, InsetsD insets, out PointD viewPoint, out double zoomLevel)
    {
      // Adjust the argument 'rect' to preserve the aspect ratio of the current (projected) viewport
      SizeD size = this.uxIG(rect);

      // A zero extent on one axis lets the other axis alone decide the zoom. If both are zero the
      // current zoom is kept.
      bool widthEmpty = size.Width <= 0;
      bool heightEmpty = size.Height <= 0;
      
      viewPoint = rect.Center;
      zoomLevel = this.Zoom;

      // A rect that already has the viewport's size keeps the current zoom and is centered only;
      // the inset shift below is skipped.
      if (size == Viewport.Size)
      {
        return;
      }
      
      if (widthEmpty)
      {
        if (!heightEmpty)
        {
          zoomLevel = (HxUh() - insets.VerticalInsets)/size.Height;
        }
      }
      else if (heightEmpty)
      {
        zoomLevel = (nxUF() - insets.HorizontalInsets)/size.Width;
      }
      else
      {
        zoomLevel = Math.Min((nxUF() - insets.HorizontalInsets)/size.Width, (HxUh() - insets.VerticalInsets)/size.Height);
      }
      
      // Zero happens when insets exactly use up the space; MinimumZoom is used instead and the
      // inset shift is skipped.
      if (zoomLevel == 0)
      {
        zoomLevel = MinimumZoom;
        return;
      }
      
      var xWorldBasisVector = (this.ToViewCoordinates(new PointD(1,0)) - this.ToViewCoordinates(new PointD(0,0))) / zoomLevel;
      var yWorldBasisVector = (this.ToViewCoordinates(new PointD(0,1)) - this.ToViewCoordinates(new PointD(0,0))) / zoomLevel;
      var widthDiff = insets.Left - insets.Right;
      var heightDiff = insets.Top - insets.Bottom;
      
      viewPoint -= xWorldBasisVector * widthDiff * 0.5 + yWorldBasisVector * heightDiff * 0.5;
    }

    /// <summary>
    /// Changes the view point and zoom to fit the given rectangle.
    /// </summary>
    /// <param name="rect">The rectangle to fit in the viewport.</param>
    /// <param name="size">The viewport size that will be used to compute the new zoom level.</param>
    /// <param name="animated">Whether the change is animated.</param>
    [NotNull]
    internal Task FitRectIntoView(RectD rect, SizeD size, bool animated = false)
    {
      var padding = ContentMargins;

      // Floored at 1 pixel so the zoom stays positive. A zero-size rect gives an infinite zoom,
      // and the limit below caps it only when LimitFitContentZoom is set.
      var width = Math.Max(1, size.Width - padding.HorizontalInsets); 
      var height = Math.Max(1, size.Height - padding.VerticalInsets);

      double availWidth = rect.Width;
      double availHeight = rect.Height;
      
      // determine the zoom to have a minimum size content show up in the control
      var zoom = Math.Min(width / availWidth, height / availHeight);
      if (LimitFitContentZoom && zoom > 1)
      {
        zoom = 1;
      }
      
      // The look point is in world coordinates and is shifted by the insets below.
      var newLookPoint = rect.Center;
      var xWorldBasisVector = (this.ToViewCoordinates(new PointD(1,0)) - this.ToViewCoordinates(new PointD(0,0))) / zoom;
      var yWorldBasisVector = (this.ToViewCoordinates(new PointD(0,1)) - this.ToViewCoordinates(new PointD(0,0))) / zoom;
      var widthDiff = padding.Left - padding.Right;
      var heightDiff = padding.Top - padding.Bottom;
      
      newLookPoint -= xWorldBasisVector * widthDiff * 0.5 + yWorldBasisVector * heightDiff * 0.5;
      return AnimateViewPointAndZoom(newLookPoint, zoom, animated);
    }

    /// <summary>
    /// Animates the view point and zoom to fit the given rectangle.
    /// </summary>
    /// <param name="rect">The rectangle to fit in the viewport.</param>
    [NotNull]
    public virtual Task AnimateToViewport(RectD rect)
    {
      PointD viewPoint;
      double zoomLevel;
      GetViewPointAndZoom(rect, InsetsD.EMPTY, out viewPoint, out zoomLevel);

      return AnimateViewPointAndZoom(viewPoint, zoomLevel);
    }
    
    /// <summary>
    /// Installs the given input mode on this instance.
    /// </summary>
    internal void InstallInputMode([NotNull] InputMode inputMode)
    {
      // The tracker is replaced without unsubscribing a previous one; UninstallInputMode is the
      // counterpart that detaches it.
      this.Gx6a = new InputModeTracker(inputMode);
      inputMode.Install(this.InputModeContext, this.Gx6a);
      // Subscribe before the first cursor update so later changes are not missed.
      this.Gx6a.JVaJ(OnInputModeTrackerChanged);
      this.UpdateCursor(this.Gx6a);
    }

    private void OnInputModeTrackerChanged(object sender, EventArgs args)
    {
      this.UpdateCursor(sender as InputModeTracker);
    }
    
    private void UpdateCursor(InputModeTracker tracker)
    {
      if (tracker != null)
      {
        // Direction flip first, then rotation compensation, so the angle is measured from the
        // unmirrored cursor.
        var cursor = this.FlipCursorForFlowDirection(tracker.JVaO);
        
        cursor = CompensateCursorForProjection(cursor);
        
        // A null cursor clears the local value, so the inherited or styled cursor is shown.
        if (cursor != null)
        {
          this.Cursor = cursor;
        } else
        {
          //#reset to the parent value (from caller)
          ClearValue(CursorProperty);
        }
      }
    }

    /// <summary>
    /// Provides support for flipping the scroll cursors shown when using a right-to-left flowing UI.
    /// </summary>
    /// <remarks>
    /// Since the underlying Cursors can't be changed (they're COM objects), we need to find the correct cursor in case
    /// of a flipped FlowDirection. Thus, we map the commonly known cursors to their flipped counterparts. 
    /// </remarks>
    /// <param name="cursor">An input mode's requested cursor</param>
    /// <returns>An input mode's requested cursor, but flipped, if required by the <see cref="FlowDirection"/>.</returns>
    [CanBeNull]
    protected virtual Cursor FlipCursorForFlowDirection([CanBeNull] Cursor cursor)
    {
      // Cursors are compared by reference to the shared Cursors instances, so custom cursor
      // objects pass through unchanged.
      if (FlowDirection == FlowDirection.RightToLeft)
      {
        if(cursor == Cursors.ScrollNE)
        {
          cursor = Cursors.ScrollNW;
        }
        else if(cursor == Cursors.ScrollNW)
        {
          cursor = Cursors.ScrollNE;
        }
        else if(cursor == Cursors.ScrollSE)
        {
          cursor = Cursors.ScrollSW;
        }
        else if(cursor == Cursors.ScrollSW)
        {
          cursor = Cursors.ScrollSE;
        }
        else if(cursor == Cursors.ScrollE)
        {
          cursor = Cursors.ScrollW;
        }
        else if(cursor == Cursors.ScrollW)
        {
          cursor = Cursors.ScrollE;
        }
        else if(cursor == Cursors.SizeNESW)
        {
          cursor = Cursors.SizeNWSE;
        }
        else if(cursor == Cursors.SizeNWSE)
        {
          cursor = Cursors.SizeNESW;
        }
      }
      return cursor;
    }

    /// <summary>
    /// Rotates a given cursor by an angle inferred from the applied projection, if required.
    /// </summary>
    /// <remarks>
    /// This method supports the correct cursors for any (allowed) rotation
    /// of the underlying canvas.
    /// </remarks>
    [CanBeNull]
    protected virtual Cursor CompensateCursorForProjection([CanBeNull] Cursor cursor)
    {
      if (this.Enabled3dSupport)
      {
        // Cursors not in the table default to north, but only scroll and size cursors are
        // replaced.
        var towards = GetCursorAngle(cursor);

        if (IsScrollCursor(cursor))
        {
          cursor = GetScrollCursor(towards);
        }
        else if (IsSizeCursor(cursor))
        {
          cursor = GetSizeCursor(towards);
        }
      }
      return cursor;
    }

    private double GetCursorAngle(Cursor cursor)
    {
      // Directions use a y-down screen convention, so north is (0, -1).
      var towards = new PointD(0, -1);
      if (cursor == Cursors.ScrollN || cursor == Cursors.SizeNS)
      {
        towards = new PointD(0, -1);
      }
      else if (cursor == Cursors.ScrollS)
      {
        towards = new PointD(0, 1);
      }
      else if (cursor == Cursors.ScrollE)
      {
        towards = new PointD(1, 0);
      }
      else if (cursor == Cursors.ScrollW || cursor == Cursors.SizeWE)
      {
        towards = new PointD(-1, 0);
      }
      else if (cursor == Cursors.SizeNESW || cursor == Cursors.ScrollNE)
      {
        towards = new PointD(1, -1);
      }
      else if (cursor == Cursors.SizeNWSE || cursor == Cursors.ScrollNW)
      {
        towards = new PointD(-1, -1);
      }
      else if (cursor == Cursors.ScrollSE)
      {
        towards = new PointD(1, 1);
      }
      else if (cursor == Cursors.ScrollSW)
      {
        towards = new PointD(-1, 1);
      }

      // The direction is mapped and the mapped origin subtracted, which leaves only the rotation
      // of the vector, with no translation.
      return GetAngle(rxIj(towards) - rxIj(PointD.Origin), new PointD(1, 0));
    }

    private static double GetAngle(PointD first, PointD second)
    {
      // Signed angle in degrees within (-180, 180], from atan2 of the cross and dot products.
      return Math.Atan2(first.X * second.Y - second.X * first.Y, first.X * second.X + first.Y * second.Y)* 180 / Math.PI;
    }
    
    private static bool IsScrollCursor(Cursor cursor)
    {
      return cursor == Cursors.ScrollNW ||
        cursor == Cursors.ScrollN ||
             cursor == Cursors.ScrollNE ||
             cursor == Cursors.ScrollW ||
             cursor == Cursors.ScrollE ||
             cursor == Cursors.ScrollSW ||
             cursor == Cursors.ScrollS ||
             cursor == Cursors.ScrollSE;
    }

    private static bool IsSizeCursor(Cursor cursor)
    {
      return cursor == Cursors.SizeNS ||
             cursor == Cursors.SizeWE ||
             cursor == Cursors.SizeNESW ||
             cursor == Cursors.SizeNWSE;
    }
    
    // n, nw, w, sw, s, se, e, ne
    private static Cursor GetSizeCursor(double angle) {
      // 45-degree sectors centered on the eight directions. Both ends of the axis map to the same
      // two-headed size cursor.
      if (angle > -22.5 && angle <= +22.5)
      {
        return Cursors.SizeWE;
      }
      if (angle > 22.5 && angle <= 67.5)
      {
        return Cursors.SizeNESW;
      }
      if (angle > 67.5 && angle <= 112.5)
      {
        return Cursors.SizeNS;
      }
      if (angle > 112.5 && angle <= 157.5)
      {
        return Cursors.SizeNWSE;
      }
      if (angle > -67.5 && angle <= -22.5)
      {
        return Cursors.SizeNWSE;
      }
      if (angle > -112.5 && angle <= -67.5)
      {
        return Cursors.SizeNS;
      }
      if (angle > -157.5 && angle <= -112.5)
      {
        return Cursors.SizeNESW;
      }
      if (angle > 157.5 || angle <= -157.5)
      {
        return Cursors.SizeWE;
      }
      // Reached only for NaN, because every real angle falls into one of the sectors.
      return Cursors.None;
    }

    // n, nw, w, sw, s, se, e, ne
    private static Cursor GetScrollCursor(double angle)
    {
      // The scroll cursor is chosen by direction, so opposite angles give opposite cursors.
      if (angle > -22.5 && angle <= 22.5)
      {
        return Cursors.ScrollE;
      }
      if (angle > 22.5 && angle <= 67.5)
      {
        return Cursors.ScrollNE;
      }
      if (angle > 67.5 && angle <= 112.5)
      {
        return Cursors.ScrollN;
      }
      if (angle > 112.5 && angle <= 157.5)
      {
        return Cursors.ScrollNW;
      }
      if (angle > -67.5 && angle <= -22.5)
      {
        return Cursors.ScrollSE;
      }
      if (angle > -112.5 && angle <= -67.5)
      {
        return Cursors.ScrollS;
      }
      if (angle > -157.5 && angle <= -112.5)
      {
        return Cursors.ScrollSW;
      }
      if (angle > 157.5 || angle <= -157.5)
      {
        return Cursors.ScrollW;
      }
      return Cursors.None;
    }

    internal void UninstallInputMode(InputMode inputMode)
    {
      // The input mode is stopped before uninstalling unless g0l2 reports otherwise.
      if (!inputMode.g0l2())
        inputMode.NS9s();
      inputMode.Uninstall(this.InputModeContext);
      // Unsubscribe before dropping the tracker so its events no longer update the cursor.
      this.Gx6a.pVa1(OnInputModeTrackerChanged);
      this.Gx6a = null;
    }
    
    /// <summary>
    /// Gets an <see cref="InputModeContext"/> that can be used to serve as
    /// a context argument for <see cref="InputMode"/> methods.
    /// </summary>
    /// <remarks>
    /// This <see cref="InputModeContext"/> will find and return services for 
    /// <see cref="InputMode"/> classes as it is configured by the implementation.
    /// </remarks>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [JetBrains.Annotations.NotNull]
    public InputModeContext InputModeContext {
      get {
        // The context is created lazily, and the change event fires with a null old value on first
        // access.
        if (Gx6f == null)
        {
          this.OnInputModeContextChanged(null, Gx6f = this.CreateInputModeContext());
        }
        return Gx6f;
      }
      set {
        // Reference inequality only: setting the same instance raises no event. A null value is
        // stored, and the next get creates a new context.
        if (Gx6f != value)
        {
          this.OnInputModeContextChanged(Gx6f, Gx6f = value);
        }
      }
    }

    private static void OnFitContentExecuted([CanBeNull] object sender, ExecutedRoutedEventArgs e) {
      if (sender is CanvasControl)
      {
        var canvasControl = (CanvasControl)sender;
        // Animated only when the FitContentCommand flag is fully set.
        canvasControl.FitContent((canvasControl.AnimatedViewportChanges & AnimateViewport.FitContentCommand) == AnimateViewport.FitContentCommand);
        e.Handled = true;
      }
    }

    private static void OnUpdateContentRectExecuted([CanBeNull] object sender, ExecutedRoutedEventArgs e) {
      if (sender is CanvasControl)
      {
        var canvasControl = (CanvasControl)sender;
        // InsetsD is checked before IConvertible. A number becomes uniform insets, parsed with
        // invariant culture; anything else gives empty insets.
        if (e.Parameter is InsetsD)
        {
          canvasControl.UpdateContentRect((InsetsD)e.Parameter, null);
        }
        else if (e.Parameter is IConvertible)
        {
          canvasControl.UpdateContentRect(new InsetsD(((IConvertible)e.Parameter).ToDouble(System.Globalization.CultureInfo.InvariantCulture.NumberFormat)), null);
        }
        else
        {
          canvasControl.UpdateContentRect(default(InsetsD), null);
        }
        e.Handled = true;
      }
    }

    /// <summary>
    /// Occurs when the <see cref="InputModeContext"/> property changes.
    /// </summary>    
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public event PropertyChangedEventHandler InputModeContextChanged
    {
      add { Ix6l += value; }
      remove { Ix6l -= value; }
    }

    /// <summary>
    /// Raises the <see cref="InputModeContextChanged"/> event.
    /// </summary>    
    protected virtual void OnInputModeContextChanged([CanBeNull] InputModeContext oldContext, [NotNull] InputModeContext newContext)
    {
      if (Ix6l != null)
      {
        Ix6l(this, new PropertyChangedEventArgs("InputModeContext"));
      }
    }

    /// <summary>
    /// Returns a new instance of an <see cref="InputModeContext"/>
    /// that serves as base context for installed <see cref="InputMode">InputModes</see>.
    /// The returned instance is configured to work with this <see cref="CanvasControl"/>.
    /// </summary>
    /// <returns></returns>
    [NotNull]
    protected virtual InputModeContext CreateInputModeContext() {
      return InputModeContext.Create(this, null, CreateLookup(ContextLookup));
    }

    private object ContextLookup(object context, Type type)
    {
      return this.LookupContextService(type);
    }
    
    /// <summary>
    /// Looks up a <see cref="InputModeContext"/> service instance.
    /// </summary>
    /// <returns>
    /// An instance of the service or <see langword="null"/> for the 
    /// current event.
    /// </returns>
    /// <param name="type">the service type to lookup.</param>
    /// <remarks>
    /// This method is called from the onwed <see cref="InputModeContext"/>'s lookup.
    /// </remarks>
    [CanBeNull]
    protected virtual object LookupContextService([NotNull] Type type) {
      // look up in owned lookup
      return Ox6d.Lookup(this, type);
    }

    /// <summary>
    /// Gets the <c>Visual</c> associated with the given <see cref="DisplayElement"/> object.
    /// </summary>
    /// <param name="canvasObject">The object to query.</param>
    /// <returns>The <c>Visual</c> associated with the given <see cref="DisplayElement"/> object.</returns>
    [CanBeNull]
    public Visual GetVisual([NotNull]DisplayElement canvasObject)
    {
      return DxiW.FVb5(canvasObject);
    }
   
    
    /// <summary>
    /// Gets the bounds for the given element.
    /// </summary>
    /// <param name="canvasObject">The object to test.</param>
    /// <returns>The object's bounds within the given <see cref="CanvasContext"/>.</returns>
    public RectD GetBounds([NotNull] DisplayElement canvasObject)
    {
      return canvasObject.Descriptor.GetBoundsProvider(canvasObject.UserObject).GetBounds(this.CanvasContext);
    }

    /// <summary>
    /// Checks whether the given element is hit.
    /// </summary>
    /// <param name="canvasObject">The object to test.</param>
    /// <param name="location">The location of the mouse inside the <see cref="CanvasControl"/>.</param>
    /// <returns>Whether the object is hit at the given location.</returns>
    public bool IsHit([NotNull] DisplayElement canvasObject, PointD location)
    {
      return canvasObject.Descriptor.GetHitTestable(canvasObject.UserObject).IsHit(this.InputModeContext, location);
    }

    /// <summary>
    /// Prints the graph using the standard Windows print dialog (with the default print settings) and creates the
    /// printout of the <paramref name="worldRect"/>.
    /// </summary>
    /// <param name="worldRect">The world coordinates of the area to print.</param>
    /// <param name="showPrintDialog">whether to show the print dialog.</param>
    /// <param name="showPreview">whether to show the preview dialog.</param>
    /// <param name="pageMargins">The margins that will be added to all sides of page.</param>
    /// <returns><c>true</c> if printing was successful.</returns>
    [System.Security.SecurityCritical]
    public virtual bool Print(RectD worldRect, bool showPrintDialog, bool showPreview, InsetsD? pageMargins)
    {
      // The rectangle is passed as its four corners, so the point overload handles rotated views
      // as well.
      return Print(new PointD[]{
        worldRect.TopLeft, worldRect.TopRight, worldRect.BottomLeft, worldRect.BottomRight}, showPrintDialog, showPreview, pageMargins);
    }
  }
}
