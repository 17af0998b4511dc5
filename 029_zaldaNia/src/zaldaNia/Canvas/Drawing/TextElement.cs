using System;
using System.Windows.Media;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI;

namespace zaldaNia.Canvas.Drawing
{
  /// <summary>
  /// Abstract base class for visual text items.
  /// </summary>
  public abstract class TextElement : IPaintable, IVisualCreator, IHitTestable, IBoundsProvider, IBoxHitTester, IVisibilityTest
  {
    /// <summary>
    /// Incremented on every effective change to text, brush, font or size so cached bounds can
    /// detect they are stale.
    /// </summary>
    internal int version = 1;
    protected double size = 12f;
    protected string text;
    protected System.Windows.Media.Typeface font;
    protected System.Windows.Media.Brush brush;

    /// <summary>
    /// Paints this instance.
    /// </summary>
    public abstract void Paint(DrawingContext g, IPaintContext ctx);

    /// <summary>
    /// Gets the bounds of this instance.
    /// </summary>
    public abstract RectD GetBounds(CanvasContext ctx);

    /// <summary>
    /// Determines whether the given point hits this instance.
    /// </summary>
    public abstract bool IsHit(PointD p, CanvasContext ctx);

    /// <summary>
    /// Determines whether this instance lies in the given box.
    /// </summary>
    public abstract bool IsInBox(RectD box, CanvasContext ctx);

    /// <summary>
    /// Determines whether this instance is visible in the given clip.
    /// </summary>
    public abstract bool IsVisible(RectD clip, CanvasContext ctx);

    protected TextElement(System.Windows.Media.Typeface font, System.Windows.Media.Brush brush)
    {
      this.font = font;
      this.brush = brush;
    }

    /// <summary>
    /// Gets or sets the size.
    /// </summary>
    /// <value>The size.</value>
    public double Size
    {
      get { return size; }
      set
      {
        if(size != value)
        {
          size = value;
          version++;
        }
      }
    }

    /// <summary>
    /// Gets or sets the brush used for painting the text.
    /// </summary>
    /// <remarks>
    /// If this property is set to <code>null</code>, a string will not be
    /// painted; formatted text is painted with its own brush.
    /// </remarks>
    public System.Windows.Media.Brush Brush
    {
      get
      {
        return brush;
      }
      set
      {
        if(brush != value)
        {
          brush = value;
          version++;
        }
      }
    }

    /// <summary>
    /// Gets or sets the string for this instance.
    /// </summary>
    /// <value>The text.</value>
    public string Text
    {
      get
      {
        return text;
      }
      set
      {
        // Reference inequality is checked first, then value equality, so assigning an equal string
        // does not invalidate the cache.
        if((text != value) && ((value == null) || !value.Equals(text)))
        {
          text = value;
          version++;
        }
      }
    }

    /// <summary>
    /// Gets or sets the font.
    /// </summary>
    /// <value>The font.</value>
    public System.Windows.Media.Typeface Font
    {
      get
      {
        return font;
      }
      set
      {
        if(font != value)
        {
          font = value;
          version++;
        }
      }
    }

    /// <summary>
    /// Returns a drawable that paints a string.
    /// </summary>
    /// <param name="s">The string.</param>
    /// <param name="font">The font.</param>
    /// <param name="brush">The brush.</param>
    /// <param name="location">The location.</param>
    /// <returns>A visual object.</returns>
    public static TextElement Create(string s,
        System.Windows.Media.Typeface font, System.Windows.Media.Brush brush, IPoint location)
    {
      TextElement visual =
        new StringTextElement(font, brush, location);
      visual.Text = s;
      return visual;
    }

    /// <summary>
    /// Returns a drawable that paints a formatted text within a box.
    /// </summary>
    /// <param name="text">The formatted text.</param>
    /// <param name="box">The layout box for the string.</param>
    /// <returns>A visual object.</returns>
    public static TextElement Create(FormattedText text, IRectangle box)
    {
      // create directly
      return new FormattedTextElement(text, box);
    }

    /// <summary>
    /// Creates a <see cref="System.Windows.Media.Visual"/> for this instance.
    /// </summary>
    /// <param name="ctx">The context.</param>
    public System.Windows.Media.Visual CreateVisual(IPaintContext ctx)
    {
      DrawingVisual visual = new DrawingVisual();
      using(DrawingContext g = visual.RenderOpen())
      {
        this.Paint(g, ctx);
      }

      return visual;
    }

    /// <summary>
    /// Repaints the given visual for this instance.
    /// </summary>
    /// <param name="ctx">The context.</param>
    /// <param name="oldVisual">The visual to update.</param>
    /// <returns>The updated visual.</returns>
    public System.Windows.Media.Visual UpdateVisual(IPaintContext ctx,
        System.Windows.Media.Visual oldVisual)
    {
      // Assumes the visual was created by CreateVisual; any other Visual type throws an invalid
      // cast.
      DrawingVisual visual = (DrawingVisual)oldVisual;
      using(DrawingContext g = visual.RenderOpen())
      {
        this.Paint(g, ctx);
      }

      return visual;
    }

    #region Inner classes

    private class FormattedTextElement : TextElement
    {
      private readonly FormattedText formattedText;
      private readonly IRectangle layoutBox;

      internal FormattedTextElement(FormattedText formattedText, IRectangle layoutBox) :
        base(null, null)
      {
        this.formattedText = formattedText;
        this.layoutBox = layoutBox;
      }

      public override void Paint(DrawingContext g, IPaintContext ctx)
      {
        float width = (float)layoutBox.Width;
        float height = (float)layoutBox.Height;
        // Nothing is drawn for an empty box; the formatted text carries its own brush.
        if(width > 0 && height > 0)
        {
          // The formatted text is drawn at the box's top-left and is not clipped to the box.
          g.DrawText(formattedText, new System.Windows.Point(layoutBox.X, layoutBox.Y));
        }
      }

      public override RectD GetBounds(CanvasContext ctx)
      {
        return RectD.FromRectangle(layoutBox);
      }

      public override bool IsHit(PointD p, CanvasContext ctx)
      {
        // Hit test tolerates points within the context's hit test radius outside the box.
        return RectangleExtensions.ToRectD(layoutBox).Contains(p, ctx.HitTestRadius);
      }

      public override bool IsInBox(RectD box, CanvasContext ctx)
      {
        return box.Intersects(RectD.FromRectangle(layoutBox));
      }

      public override bool IsVisible(RectD clip, CanvasContext ctx)
      {
        return clip.Intersects(RectD.FromRectangle(layoutBox));
      }
    }

    private class StringTextElement : TextElement
    {
      private readonly IPoint location;
      private int cachedVersion;
      private double cachedX, cachedY, boundsX, boundsY, boundsWidth, boundsHeight;
      private double cachedZoom = -1d;

      public StringTextElement(System.Windows.Media.Typeface font, System.Windows.Media.Brush brush, IPoint location) :
        base(font, brush)
      {
        this.location = location;
      }

      public override void Paint(DrawingContext g, IPaintContext ctx)
      {
        if((text != null) && (brush != null))
        {
          FormattedText text =
            new FormattedText(this.text, System.Globalization.CultureInfo.CurrentCulture, System.Windows.FlowDirection.LeftToRight, font, size, brush);
          g.DrawText(text, new System.Windows.Point(location.X, location.Y));
        }
      }

      public override bool IsHit(PointD p, CanvasContext ctx)
      {
        if((text != null) && (brush != null))
        {
          // The point is made relative to the bounds' top-left before the range check.
          RectD bounds = GetCachedBounds(ctx);
          p.X -= bounds.X;
          p.Y -= bounds.Y;
          if(p.X >= 0 && p.Y >= 0)
          {
            return p.X <= bounds.Width && p.Y <= bounds.Height;
          }
        }
        return false;
      }

      private RectD GetCachedBounds(CanvasContext context)
      {
        // The location is rounded to float precision before comparing, so tiny changes in location
        // below float resolution reuse the cache.
        float xRequested = (float)(location.X), yRequested = (float)(location.Y);
        // The cache is rebuilt when the content version, location or zoom changes.
        if((version != cachedVersion) || (cachedX != xRequested) || (cachedY != yRequested) || (context.Zoom != cachedZoom))
        {
          // An empty string yields bounds of width and height -1 so nothing can be hit or
          // intersect.
          if(text == null || text.Length < 1)
          {
            cachedX = xRequested;
            cachedY = yRequested;
            boundsX = 0;
            boundsY = 0;
            boundsWidth = -1;
            boundsHeight = -1;
            cachedZoom = context.Zoom;
          }
          else
          {
            FormattedText text =
              new FormattedText(this.text, System.Globalization.CultureInfo.CurrentCulture, System.Windows.FlowDirection.LeftToRight, this.font, this.size, this.brush);

            System.Windows.Rect bounds = text.BuildHighlightGeometry(new System.Windows.Point(location.X, location.Y)).Bounds;
            cachedX = xRequested;
            cachedY = yRequested;
            boundsX = xRequested;
            boundsY = yRequested;
            // Width and height are measured from the requested location to the far edge of the
            // highlight geometry, e.g. location x 10 with highlight from 10 to 50 gives width 40.
            boundsWidth = bounds.X + bounds.Width - xRequested;
            boundsHeight = bounds.Y + bounds.Height - yRequested;
            cachedZoom = context.Zoom;
          }
          cachedVersion = version;
        }
        return new RectD(boundsX, boundsY, boundsWidth, boundsHeight);
      }

      public override RectD GetBounds(CanvasContext ctx)
      {
        return GetCachedBounds(ctx);
      }

      public override bool IsInBox(RectD box, CanvasContext ctx)
      {
        return GetBounds(ctx).Intersects(box);
      }

      public override bool IsVisible(RectD clip, CanvasContext ctx)
      {
        // Always reported visible, so clipping never skips painting this element.
        return true;
      }
    }
    #endregion
  }
}
