using System.Windows;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas
{
	/// <summary>
	/// A viewport limiter allows to limit the viewport that is shown in a CanvasControl.
	/// </summary>
	/// <remarks>
	/// When an application wants to prevent the user from panning and zooming too far out of view,
	/// it can install an instance of this class via <see cref="CanvasControl.Limiter"/>.  The CanvasControl
	/// will then use the policy defined in this class to determine the largest viewport that should
	/// be allowed.
	/// <para>
	/// Note that the limiter can't "undo" zoom changes completely because of the minimum zoom setting. If the user requests
	/// a zoom factor that is too small for the given content bounds and limiter, then the virtual device will be limited
	/// in a way that it can contain some unbounded space.
	/// </para>
	/// </remarks>
	/// <seealso cref="CanvasControl.Limiter"/>
	public class ViewportLimiter
	{
	    private bool honorBothDimensions;
	    private RectD? bounds;

		/// <summary>
		/// Default constructor for inheriting sub-classes.
		/// </summary>
		public ViewportLimiter()
		{
			// Honoring both dimensions is the default, matching the DefaultValue attribute below.
			HonorBothDimensions = true;
		}

	    /// <summary>
	    /// Limits the viewport to the specified rectangle bounds.
	    /// </summary>
    	/// <param name="canvasControl">The canvas control instance that the suggested viewport should be applied to.</param>
    	/// <param name="suggestedViewport">The viewport that is about to be applied to the given control.</param>
	    public virtual RectD FitViewport([NotNull] CanvasControl canvasControl, RectD suggestedViewport)
        {
			// Subclasses may supply bounds that depend on the suggested viewport; null means no
			// limit, and the suggestion is returned unchanged.
			var bounds = GetBounds(canvasControl, suggestedViewport);
            var result = suggestedViewport;
            if( bounds.HasValue ) {
                var rectDardar = bounds.Value;
                //The viewport is larger than the bounds in at least one dimension
                if( suggestedViewport.Width > rectDardar.Width || suggestedViewport.Height > rectDardar.Height ) {
                    // Ratios below 1 tell how much the viewport must shrink to fit each dimension;
                    // the smaller ratio marks the dimension that overflows most.
                    var scale1 = rectDardar.Width / suggestedViewport.Width;
                    var scale2 = rectDardar.Height / suggestedViewport.Height;
                    // In this mode only the smaller dimension is fitted, and the other side is
                    // derived from the control's aspect ratio, so it may still exceed the bounds.
                    if( !HonorBothDimensions ) {
                        var bez = canvasControl.Size;
                        // Too wide but short enough: keep the height and vertical position within
                        // the bounds, and centre the width horizontally.
                        if( suggestedViewport.Width > rectDardar.Width && suggestedViewport.Height < rectDardar.Height ) {
                            result.Height = suggestedViewport.Height;
                            result.Y = System.Math.Min(rectDardar.MaxY - suggestedViewport.Height, System.Math.Max(rectDardar.Y, suggestedViewport.Y));
                            // Width follows the control aspect ratio; with a control of 400 by 200
                            // and height 50, width becomes 100, capped at the bounds width.
                            result.Width = System.Math.Min(bez.Width * result.Height / bez.Height, rectDardar.Width);
                            result.X = rectDardar.CenterX - result.Width * 0.5;
                            return result;
                        }
                        if( suggestedViewport.Width < rectDardar.Width ) {
                            result.Width = suggestedViewport.Width;
                            result.X = System.Math.Min(rectDardar.MaxX - suggestedViewport.Width, System.Math.Max(rectDardar.X, suggestedViewport.X));
                            result.Height = System.Math.Min(bez.Height * result.Width / bez.Width, rectDardar.Height);
                            result.Y = rectDardar.CenterY - result.Height * 0.5;
                            return result;
                        }
                        // Both dimensions overflow: fill the dimension that makes the control
                        // scale smaller and centre the other.
                        if( bez.Width / rectDardar.Width < bez.Height / rectDardar.Height ) {
                            result.Width = rectDardar.Width;
                            result.X = rectDardar.X;
                            result.Height = bez.Height * result.Width / bez.Width;
                            result.Y = rectDardar.CenterY - result.Height * 0.5;
                        } else {
                            result.Height = rectDardar.Height;
                            result.Y = rectDardar.Y;
                            result.Width = bez.Width * result.Height / bez.Height;
                            result.X = rectDardar.CenterX - result.Width * 0.5;
                        }
                        return result;
                    }
                    // Width overflows more: shrink uniformly so the width matches the bounds
                    // exactly.
                    if( scale1 < scale2 ) {
                        result.Width = rectDardar.Width;
                        result.X = rectDardar.X;
                        result.Height = System.Math.Min(rectDardar.Height, suggestedViewport.Height * scale1);
                        // The suggestion overlaps the bounds on both vertical sides, so the shrunk
                        // viewport is placed around the suggested centre and then pushed back
                        // inside.
                        if( suggestedViewport.Y < rectDardar.Y && suggestedViewport.MaxY > rectDardar.MaxY ) {
                            var viewSizeMax = RectD.FromCenter(suggestedViewport.Center, result.Size);
                            result.Y = viewSizeMax.CenterY - result.Height * 0.5;
                            if( result.Y < rectDardar.Y ) {
                                result.Y = rectDardar.Y;
                            } else if( result.MaxY > rectDardar.MaxY ) {
                                result.Y = rectDardar.MaxY - result.Height;
                            } else {
                                result.Y = rectDardar.CenterY - result.Height * 0.5;
                            }
                        } else if( suggestedViewport.Y < rectDardar.Y ) {
                            result.Y = rectDardar.Y;
                        } else if( suggestedViewport.MaxY > rectDardar.MaxY ) {
                            result.Y = rectDardar.MaxY - result.Height;
                        } else {
                            // Vertically already inside: keep the suggested centre.
                            result.Y = suggestedViewport.CenterY - result.Height * 0.5;
                        }
                    } else {
                        // Height overflows more: the same steps with the axes swapped.
                        result.Y = rectDardar.Y;
                        result.Height = rectDardar.Height;
                        result.Width = System.Math.Min(rectDardar.Width, suggestedViewport.Width * scale2);
                        if( suggestedViewport.X < rectDardar.X && suggestedViewport.MaxX > rectDardar.MaxX ) {
                            var viewSizeMax = RectD.FromCenter(suggestedViewport.Center, result.Size);
                            result.X = viewSizeMax.CenterX - result.Width * 0.5;
                            if( result.X < rectDardar.X ) {
                                result.X = rectDardar.X;
                            } else if( result.MaxX > rectDardar.MaxX ) {
                                result.X = rectDardar.MaxX - result.Width;
                            } else {
                                result.X = rectDardar.CenterX - result.Width * 0.5;
                            }
                        } else if( suggestedViewport.X < rectDardar.X ) {
                            result.X = rectDardar.X;
                        } else if( suggestedViewport.MaxX > rectDardar.MaxX ) {
                            result.X = rectDardar.MaxX - result.Width;
                        } else {
                            result.X = suggestedViewport.CenterX - result.Width * 0.5;
                        }
                    }
                    return result;
                }
                //The viewport fits into the bounds: move it inside
                if( suggestedViewport.X < rectDardar.X ) {
                    result.X = rectDardar.X;
                } else if( suggestedViewport.MaxX > rectDardar.MaxX ) {
                    result.X = rectDardar.MaxX - suggestedViewport.Width;
                }
                if( suggestedViewport.Y < rectDardar.Y ) {
                    result.Y = rectDardar.Y;
                } else if( suggestedViewport.MaxY > rectDardar.MaxY ) {
                    result.Y = rectDardar.MaxY - suggestedViewport.Height;
                }
                return result;
            }
            // With no bounds, the suggestion is always accepted as it is.
            return suggestedViewport;
        }

	    /// <summary>
	    /// An extension point for subclasses that provides the bounds depending on the suggested view port. By default the Bounds property is returned.
	    /// </summary>
	    /// <param name="canvasControl">The canvas control instance that the suggested viewport should be applied to.</param>
	    /// <param name="suggestedViewport">The viewport that is about to be applied to the given control.</param>
	    protected virtual RectD? GetBounds([NotNull] CanvasControl canvasControl, RectD suggestedViewport)
	    {
	        return Bounds;
	    }

		/// <summary>
		/// Gets/Sets whether the <see cref="ViewportLimiter"/> should try to honor the
		/// width and the height of the viewport even if the content size does not match the viewport size in
		/// both dimensions or if only the smaller dimension of the viewport size should be honored.
		/// </summary>
		[System.ComponentModel.DefaultValue(true)]
		public bool HonorBothDimensions
		{
			get { return honorBothDimensions; }
			set { honorBothDimensions = value; }
		}

	    /// <summary>
	    /// Gets or sets the bounds.
	    /// </summary>
	    public RectD? Bounds
	    {
	        get { return bounds; }
	        set { bounds = value; }
	    }
	}
}
