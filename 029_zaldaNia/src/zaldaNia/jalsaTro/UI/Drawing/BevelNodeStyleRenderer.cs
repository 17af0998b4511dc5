/*
 * Draws a node as a rounded panel with a two-tone vertical gradient, two thin inset rings and,
 * when the style is highlighted, a blurred drop shadow built from pre-rendered bitmap tiles.
 * CreateVisual and UpdateVisual pass the style's color, inset, radius and highlight flag together
 * with the node layout to BevelFrameVisual.Refresh, which rebuilds its children only when one of
 * these or the size changes. The shadow tiles come from a static BevelImageCache that holds each
 * BevelImageSet weakly under a whole-number radius key from 0 to 16. Hit testing, intersection and
 * outline use the same corner radius, and Lookup hands out insets, size limits and an optional
 * radius-dragging handle that edits the style.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.ComponentModel;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.Support.Windows;
using System.Windows;
using zaldaNia.Canvas.Input;
using zaldaNia.Support.Extensions;

using Cursors = System.Windows.Input.Cursors;
using Rectangle = System.Windows.Shapes.Rectangle;
using Image = System.Windows.Controls.Image;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  public class BevelNodeStyleRenderer : AbstractNodeStyleRenderer<IGlowNodeStyle>
  {
    /// <summary>
    /// Backing field for ProvideRadiusHandle; Lookup reads it on every IHandleSource request, so a
    /// change takes effect on the next lookup.
    /// </summary>
    private bool provideRadiusHandle;
    /// <summary>
    ///<para>Gets or sets whether the renderer shall <see cref="Lookup"/> an <see cref="IHandleSource"/> that provides a resize 
    /// handle.</para>
    /// <para>If you want to modify the radii of many <see cref="BevelNodeStyle"/>s interactively without using Undo, you can give the 
    /// nodes an individual <see cref="BevelNodeStyle"/> instance and set this property to <see lang="true"/>. However, if you want 
    /// the resize handle to behave in an Undoable way you have to modify the <see cref="BevelNodeStyle.Radius"/> property of the 
    /// same <see cref="BevelNodeStyle"/> instance instead.</para>
    /// </summary>
    [DefaultValue(false)]
    public bool ProvideRadiusHandle
    {
      get { return provideRadiusHandle; }
      set { provideRadiusHandle = value; }
    }

    #region Overrides of AbstractNodeStyleRenderer

    ///<summary>
    ///Gets the outer most color of the panel using the <see cref="IGlowNodeStyle.Color">style's color</see>.
    ///</summary>
    protected virtual Color Color
    {
      get
      {
        return style.Color;
      }
    }

    ///<summary>
    ///Gets the inset to be used to compute the offset of the handles from the panel.
    ///</summary>
    protected virtual double Inset
    {
      get
      {
        return style.Inset;
      }
    }


    ///<summary>
    ///Creates a <see cref="BevelFrameVisual"/>.
    ///</summary>
    ///<returns>A <see cref="BevelFrameVisual"/> instance.</returns>
    public override Visual CreateVisual(IPaintContext ctx)
    {
      // A fresh visual has default field values, so the first Refresh always finds a difference
      // and builds all children.
      return new BevelFrameVisual().Refresh(Color, Inset, Layout, style.Radius, style.IsHighlighted);
    }

    /// <summary>
    /// Updates the visual created in <see cref="CreateVisual"/>.
    /// </summary>
    /// <remarks>
    /// If <paramref name="oldVisual"/> is not compatible with this renderer's visual creation, 
    /// a new visual is created using <see cref="CreateVisual"/> and returned.
    /// </remarks>
    public override Visual UpdateVisual(IPaintContext ctx, Visual oldVisual)
    {
      // A visual of another type, or null, cannot be refreshed in place and is replaced by a newly
      // created one.
      var visual = oldVisual as BevelFrameVisual;
      return visual == null
               ? CreateVisual(ctx)
               : visual.Refresh(Color, Inset, Layout, style.Radius, style.IsHighlighted);
    }

    /// <summary>
    /// Builds a closed path with square top corners and quadratic-curve bottom corners; each
    /// curve's control point is the rectangle's own corner. The path passed in is cleared and
    /// refilled, not copied.
    /// </summary>
    internal static GeometryPath BuildBottomRoundedPath (GeometryPath outline, double x, double y, double width, double height, double radius)
    {
      outline.Clear();
      // The horizontal radius is capped at half the width so the two bottom curves never overlap,
      // while the vertical radius may use the full height. For example, width 10, height 6 and
      // radius 8 give xRadius 5 and yRadius 6.
      double xRadius = Math.Min(width * 0.5, radius);
      double yRadius = Math.Min(height, radius);

      outline.MoveTo(x, y);
      outline.LineTo(x + width, y);
      outline.LineTo(x + width, y + height - yRadius);
      outline.QuadTo(x + width, y + height, x + width - xRadius, y + height);
      outline.LineTo(x + xRadius, y + height);
      outline.QuadTo(x, y + height, x, y + height - yRadius);
      outline.Close();
      return outline;
    }

    /// <summary>
    /// Mirror of BuildBottomRoundedPath: the top corners are curved and the bottom corners square,
    /// with the same caps on both radii.
    /// </summary>
    internal static GeometryPath BuildTopRoundedPath (GeometryPath outline, double x, double y, double width, double height, double radius)
    {
      outline.Clear();
      double xRadius = Math.Min(width * 0.5, radius);
      double yRadius = Math.Min(height, radius);

      // Starting below the top-left corner lets the first curve bend up to the top edge, and the
      // last segment runs back down the left side before Close joins the start.
      outline.MoveTo(x, y + yRadius);
      outline.QuadTo(x, y, x + xRadius, y);
      outline.LineTo(x + width - xRadius, y);
      outline.QuadTo(x + width, y, x + width, y + yRadius);
      outline.LineTo(x + width, y + height);
      outline.LineTo(x, y + height);
      outline.Close();
      return outline;
    }

    /// <summary>
    /// Resets the outline cached by <see cref="GetOutline"/>.
    /// </summary>
    protected override void Configure()
    {
      base.Configure();
      // With the cache cleared, the next GetOutline builds a fresh path from the layout and Radius
      // in effect after this configuration.
      outline = null;
    }

    ///<summary>
    ///Gets the radius of the corners using the <see cref="IGlowNodeStyle.Radius">style's radius</see>.
    ///</summary>
    protected virtual double Radius
    {
      get
      {
        return style.Radius;
      }
    }

    ///<summary>
    ///Computes the intersection of the line from <paramref name="inner"/> to <paramref name="outer"/> with the outline.
    ///<p>This implementation uses the style's radius</p>
    ///</summary>
    public override PointD? GetIntersection(PointD inner, PointD outer)
    {
      // Uses the virtual Radius rather than the style directly, so a subclass that overrides
      // Radius changes intersection, containment, hit testing and outline together.
      return RoundedRect.GetIntersection(inner, outer, Layout, Radius);
    }

    ///<summary>
    ///Determines whether the given point lies inside the rounded rectangle.
    ///<p>This implementation uses the style's corner radius.</p>
    ///</summary>
    public override bool IsInside(PointD point)
    {
      return RoundedRect.IsPointInRoundRect(point, Layout, Radius);
    }

    ///<summary>
    ///Determines whether the given point hits the rounded rectangle.
    ///<p>This implementation uses the style's corner radius.</p>
    ///</summary>
    public override bool IsHit(PointD p, ICanvasContext ctx)
    {
      // The context's hit-test radius is passed on as a tolerance, so points slightly outside the
      // rounded shape can still count as hits.
      return RoundedRect.IsHit(p, Layout, Radius, ctx.HitTestRadius);
    }

    /// <summary>
    /// Holds the path returned by GetOutline between calls; Configure sets it to null to force a
    /// rebuild.
    /// </summary>
    private GeometryPath outline = new GeometryPath(10);

    ///<summary>
    ///Returns the outline of the rounded rectangle.<p>This implementation uses the style's radius.</p>
    ///</summary>
    public override GeometryPath GetOutline()
    {
      // A cached path is handed back as the same instance, so callers share it and should not
      // change it.
      if (outline != null) return outline;
      var layout = Layout;
      // Only the layout's position and size plus Radius go into the path; the inset plays no part
      // in the outline.
      return outline = RoundedRect.CreateRoundedRectPath(layout.X,layout.Y,layout.Width,layout.Height,Radius);
    }

    ///<summary>
    ///Provides handles, size constraints and insets for this renderer.
    ///</summary>
    public override object Lookup(Type type)
    {
      // The insets and size providers are created anew for each request and read the style's
      // radius at call time.
      if (type == typeof(IInsetsProvider<INode>))
      {
        return new BevelInsetsProvider(style);
      }
      if (type == typeof(IItemSizeProvider<INode>))
      {
        return new BevelSizeConstraints(style);
      }
      // The handle is offered only when the flag is set and the style is the concrete
      // BevelNodeStyle, because dragging writes BevelNodeStyle.Radius; otherwise the request falls
      // through to the base lookup.
      if (type == typeof(IHandleSource) && ProvideRadiusHandle && style is BevelNodeStyle)
      {
        return new BevelRadiusHandle((BevelNodeStyle)style, item);
      }
      return base.Lookup(type);
    }
    #endregion

    #region BevelRadiusHandle class

    /// <summary>
    /// Acts as both the handle source and the handle's location: HandleFactory.Create receives this
    /// object twice, once to read the position and once to set it.
    /// </summary>
    private class BevelRadiusHandle : IHandleSource, zaldaNia.Canvas.Geometry.IPoint, IPositionSettable
    {
      private readonly BevelNodeStyle style;
      private readonly INode item;

      internal BevelRadiusHandle(BevelNodeStyle style, INode item)
      {
        this.style = style;
        this.item = item;
      }

      /// <summary>
      /// The handle sits on the node's top edge, one radius to the right of its left side, so its
      /// horizontal distance from that side shows the current radius.
      /// </summary>
      double zaldaNia.Canvas.Geometry.IPoint.X
      {
        get { return item.Layout.X + style.Radius; }
      }

      double zaldaNia.Canvas.Geometry.IPoint.Y
      {
        get { return item.Layout.Y; }
      }

      /// <summary>
      /// Public setter used for IPositionSettable while the explicit IPoint properties supply the
      /// getters.
      /// </summary>
      public double X
      {
        set
        {
          // Turns the dragged x position back into a radius, never smaller than the style's inset.
          // With layout X 100 and inset 4, dragging to 112 gives radius 12, while dragging to 101
          // gives 1, which is raised to 4.
          double radius = value - item.Layout.X;
          if (radius < style.Inset)
          {
            radius = style.Inset;
          }
          style.Radius = radius;
        }
      }

      /// <summary>
      /// Vertical movement is ignored, so the handle can only move along the top edge.
      /// </summary>
      public double Y
      {
        set
        {
        }
      }

      /// <summary>
      /// Returns a single warp-type handle with a hand cursor.
      /// </summary>
      public ICollection<IHandle> GetHandles(IInputModeContext inputModeContext)
      {
        return new List<IHandle>
               {
                 (IHandle) HandleFactory.Create(this, this, Cursors.Hand, HandleType.Warp)
               };
      }
    }
    #endregion

    #region Shadow caching helpers

    /// <summary>
    /// Shared by all renderers and visuals, so shadow tiles for one radius are rendered once while
    /// anything still references them.
    /// </summary>
    static readonly BevelImageCache imageCache = new BevelImageCache();

    /// <summary>
    /// Maps a rounded radius to a weakly held BevelImageSet and occasionally drops entries whose
    /// sets have been collected, adjusting how often that sweep runs.
    /// </summary>
    internal class BevelImageCache
    {
      /// <summary>
      /// Above this many entries, a sweep removes dead references; with keys limited to 0 to 16,
      /// the dictionary can hold at most 17 entries.
      /// </summary>
      private const int capacity = 16;
      private readonly IDictionary<int, WeakReference> cache = new Dictionary<int, WeakReference>();

      private int requestCount;
      /// <summary>
      /// Number of requests between sweeps; it starts at 32, is doubled or halved after each sweep
      /// and never goes below 32.
      /// </summary>
      private int cleanupQueue = 2 * capacity;

      internal BevelImageSet GetImageSet(double radius)
      {
        BevelImageSet result; 
        // Radii above 16 share key 16, and smaller radii are rounded, so 3.6 uses key 4. Larger
        // shadows are then scaled from the 16 set in AddShadowImages.
        var key = radius > 16d ? 16 : (int) Math.Round(radius);
        WeakReference entry;
        // An entry whose target has been collected yields null, just like a missing key, and a new
        // set is rendered and stored under the same key.
        result = cache.TryGetValue(key, out entry) ? entry.Target as BevelImageSet : null;
        if (result == null)
        {
          result = new BevelImageSet(key);
          cache[key] = new WeakReference(result);
        }
        // Every request counts toward the next sweep, whether it hit the cache or not.
        requestCount++;
        CleanupCache();
        return result;
      }

      private void CleanupCache()
      {
        // Nothing happens until the request count passes cleanupQueue; afterwards the counter is
        // reset to zero.
        if (requestCount > cleanupQueue)
        {
          var number = 0;
          // Dead entries are removed only when the cache holds more than 16 entries; otherwise
          // number stays 0.
          if (cache.Count > capacity)
          {
            var del = new List<KeyValuePair<int, WeakReference>>();
            foreach (var pair in cache)
            {
              if (!pair.Value.IsAlive)
              {
                del.Add(pair);
              }
            }
            number = del.Count;
            foreach (var item in del)
            {
              cache.Remove(item);
            }
          }
          // Compares removed entries with the remaining count. If a sweep removes nothing from 17
          // entries, 0 < 0.85 doubles the interval from 32 to 64, capped near int.MaxValue / 2.5.
          // If it removes 12 and leaves 5, 12 > 2.5 halves the interval, but not below 32.
          if (number < cache.Count * 0.05)
          {
            cleanupQueue = (int) Math.Min(cleanupQueue * 2, int.MaxValue / 2.5);
          }
          else if (number > cache.Count * 0.5)
          {
            cleanupQueue = Math.Max(cleanupQueue / 2, 2 * capacity);
          }
          requestCount = 0;
        }
      }
    }

    /// <summary>
    /// Holds the shadow tiles for one corner radius: a 3x3 grid for ordinary nodes, vertical and
    /// horizontal strips for narrow or flat nodes, and one whole image for nodes that are small
    /// both ways.
    /// </summary>
    internal class BevelImageSet
    {
      /// <summary>
      /// Nine tiles from the 96x96 render; each is 32 pixels square and holds a 16-pixel strip
      /// outside and inside the shadow's edge.
      /// </summary>
      internal BitmapSource topLeft;
      internal BitmapSource topCenter;
      internal BitmapSource topRight;
      internal BitmapSource middleLeft;
      internal BitmapSource middleRight;
      internal BitmapSource bottomLeft;
      internal BitmapSource bottomCenter;
      internal BitmapSource center;
      internal BitmapSource bottomRight;

      /// <summary>
      /// The side tiles are 32 wide and 64 high, the wide tiles 64 wide and 32 high, and
      /// centerShadow is the uncut 64x64 render of a 32x32 shape.
      /// </summary>
      internal BitmapSource sideTopLeft;
      internal BitmapSource sideTopCenter;
      internal BitmapSource sideTopRight;
      internal BitmapSource leftTopWide;
      internal BitmapSource leftMiddleWide;
      internal BitmapSource leftBottomWide;
      internal RenderTargetBitmap centerShadow;

      internal int Radius { get; set; }

      public BevelImageSet(int radius)
      {
        Radius = radius;
        GenerateShadowImages(radius);
      }

      /// <summary>
      /// Rounds the given radius the same way the cache key is formed, so DrawCornerImages passes a
      /// value already capped at 16.
      /// </summary>
      public bool MatchesRadius(double r)
      {
        var i = (int) Math.Round(r);
        return i == Radius;
      }

      /// <summary>
      /// Each render places a black rounded rectangle at alpha 92 with a blur of 4 at offset 16,
      /// leaving a 16-pixel margin for the blur, then cuts the result into 32-pixel pieces with
      /// CropBitmap.
      /// </summary>
      private void GenerateShadowImages(int radius)
      {
        // A 96-pixel canvas fits the 64-pixel shape plus the 16-pixel margin on each side.
        var rtb = new RenderTargetBitmap(96, 96, 96, 96, PixelFormats.Default);
           
        var sh = new Rectangle
        {
          Fill = new SolidColorBrush(Color.FromArgb(92, 0, 0, 0)),
          Width = 64,
          Height = 64,
          Effect = new System.Windows.Media.Effects.BlurEffect {Radius = 4},
          RadiusX = radius,
          RadiusY = radius
        };
        sh.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
        // Measure and Arrange must run before Render, or the unattached rectangle has no layout
        // size and renders nothing.
        sh.Arrange(new Rect(16, 16, 64, 64));
        rtb.Render(sh);
        rtb.Freeze();
        // The crop offsets 0, 32 and 64 split the 96-pixel render into the three columns and rows
        // of the grid.
        topLeft = BevelNodeStyleRenderer2.CropBitmap(rtb, 0, 0, 32, 32);
        topCenter = BevelNodeStyleRenderer2.CropBitmap(rtb, 32, 0, 32, 32);
        topRight = BevelNodeStyleRenderer2.CropBitmap(rtb, 64, 0, 32, 32);
        middleLeft = BevelNodeStyleRenderer2.CropBitmap(rtb, 0, 32, 32, 32);
        middleRight = BevelNodeStyleRenderer2.CropBitmap(rtb, 64, 32, 32, 32);
        bottomLeft = BevelNodeStyleRenderer2.CropBitmap(rtb, 0, 64, 32, 32);
        bottomCenter = BevelNodeStyleRenderer2.CropBitmap(rtb, 32, 64, 32, 32);
        center = BevelNodeStyleRenderer2.CropBitmap(rtb, 32, 32, 32, 32);
        bottomRight = BevelNodeStyleRenderer2.CropBitmap(rtb, 64, 64, 32, 32);

        // A shape only 32 wide is rendered for nodes narrower than the minimum, giving 64x32
        // strips that are stretched only horizontally.
        rtb = new RenderTargetBitmap(64, 96, 96, 96, PixelFormats.Default);
        sh = new Rectangle
        {
          Fill = new SolidColorBrush(Color.FromArgb(92, 0, 0, 0)),
          Width = 32,
          Height = 64,
          Effect = new System.Windows.Media.Effects.BlurEffect { Radius = 4 },
          RadiusX = radius,
          RadiusY = radius,
        };
        sh.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
        sh.Arrange(new Rect(16, 16, 32, 64));
        rtb.Render(sh);
        rtb.Freeze();
        leftTopWide = BevelNodeStyleRenderer2.CropBitmap(rtb, 0, 0, 64, 32);
        leftMiddleWide = BevelNodeStyleRenderer2.CropBitmap(rtb, 0, 32, 64, 32);
        leftBottomWide = BevelNodeStyleRenderer2.CropBitmap(rtb, 0, 64, 64, 32);

        // A shape only 32 high is rendered for nodes lower than the minimum, giving 32x64 strips
        // that are stretched only vertically.
        rtb = new RenderTargetBitmap(96, 64, 96, 96, PixelFormats.Default);
        sh = new Rectangle
        {
          Fill = new SolidColorBrush(Color.FromArgb(92, 0, 0, 0)),
          Width = 64,
          Height = 32,
          Effect = new System.Windows.Media.Effects.BlurEffect { Radius = 4 },
          RadiusX = radius,
          RadiusY = radius,
        };
        sh.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
        sh.Arrange(new Rect(16, 16, 64, 32));
        rtb.Render(sh);
        rtb.Freeze();

        sideTopLeft = BevelNodeStyleRenderer2.CropBitmap(rtb, 0, 0, 32, 64);
        sideTopCenter = BevelNodeStyleRenderer2.CropBitmap(rtb, 32, 0, 32, 64);
        sideTopRight = BevelNodeStyleRenderer2.CropBitmap(rtb, 64, 0, 32, 64);

        // Used whole, with no cropping, for nodes that are below the minimum in both width and
        // height.
        centerShadow = new RenderTargetBitmap(64, 64, 96, 96, PixelFormats.Default);
        sh = new Rectangle
        {
          Fill = new SolidColorBrush(Color.FromArgb(92, 0, 0, 0)),
          Width = 32,
          Height = 32,
          Effect = new System.Windows.Media.Effects.BlurEffect { Radius = 4 },
          RadiusX = radius,
          RadiusY = radius,
        };
        sh.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
        sh.Arrange(new Rect(16, 16, 32, 32));
        centerShadow.Render(sh);
        centerShadow.Freeze();
      }

#region Image setup methods

      /// <summary>
      /// Chooses one of four layouts based on width and height against a minimum and adds
      /// non-hit-testable images to the container. Each tile reaches i_off outside the node,
      /// because the shape was drawn 16 pixels inside each 32-pixel tile.
      /// </summary>
      public void AddShadowImages(CanvasLayer container, double xo, double yo, double width, double height, double radius)
      {
        int i_div = 32;
        int i_off = 16;
        // Radii above 16 scale the tiles up. For radius 24, scale is 1.5, tiles become 48 pixels,
        // offsets 24, and the minimum size becomes 48.
        double scale = radius / 16d;
        var doBitmapScaling = scale > 1;
        int scaledDiv = (int) (i_div * scale);
        int scaledOff = (int) (i_off * scale);
        // Moves the whole shadow 3 pixels right and down from the node.
        const double translateX = 3;
        const double translateY = 3;
        int minimum = doBitmapScaling ? scaledDiv : i_div;

        if (width < minimum)
        {
          // only one image:
          if (height < minimum)
          {
            // The whole image covers the node plus a margin in proportion to its size. For width
            // 20 and height 10, sx is 0.625 and sy 0.3125, so the image spans 40 by 20 starting 10
            // left of and 5 above the shifted origin.
            var sx = width/i_div;
            var sy = height/i_div;
            var cimg = new Image {Source = centerShadow, Stretch = Stretch.Fill, IsHitTestVisible = false};
            WindowsExtensions.SetBounds(cimg, new Rect(translateX + xo - i_off*sx, translateY + yo - i_off*sy, i_div*2*sx, i_div*2*sy));
            container.Add(cimg);
            return;
          }

          // This branch applies only when height reaches the minimum, so the vertical tile sizes
          // may use the scaled values.
          if (doBitmapScaling)
          {
            i_div = scaledDiv;
            i_off = scaledOff;
          }
          // The horizontal scale fits the 64-pixel-wide strip to the node's width plus the margin
          // on both sides.
          var scaleX = width/i_div;

          var cimg0 = new Image {Source = leftTopWide, Stretch = Stretch.Fill, IsHitTestVisible = false};
          WindowsExtensions.SetBounds(cimg0, new Rect(translateX + xo - i_off*scaleX, translateY + yo - i_off, i_div*2*scaleX, i_div));
          container.Add(cimg0);

          var cimg1 = new Image {Source = leftMiddleWide, Stretch = Stretch.Fill, IsHitTestVisible = false};
          // The middle strip starts i_off below the top and spans height minus i_div, meeting the
          // top and bottom strips exactly.
          WindowsExtensions.SetBounds(cimg1, new Rect(translateX + xo - i_off*scaleX, translateY + yo + i_off, i_div*2*scaleX, height - i_div));
          container.Add(cimg1);

          var cimg2 = new Image {Source = leftBottomWide, Stretch = Stretch.Fill, IsHitTestVisible = false};
          WindowsExtensions.SetBounds(cimg2, new Rect(translateX + xo - i_off*scaleX, translateY + yo + height - i_off, i_div*2*scaleX, i_div));
          container.Add(cimg2);

          return;
        }
        // Here width is at least the minimum and only height is too small, so three side tiles are
        // laid out across the width.
        if (height < minimum)
        {
          if (doBitmapScaling)
          {
            i_div = scaledDiv;
            i_off = scaledOff;
          }
          // The vertical scale fits the 64-pixel-high strip to the node's height plus margins.
          var sy = height/i_div;

          var cimg0 = new Image {Source = sideTopLeft, Stretch = Stretch.Fill, IsHitTestVisible = false};
          WindowsExtensions.SetBounds(cimg0, new Rect(translateX + xo - i_off, translateY + yo - i_off*sy, i_div, i_div*2*sy));
          container.Add(cimg0);

          var cimg1 = new Image {Source = sideTopCenter, Stretch = Stretch.Fill, IsHitTestVisible = false};
          // The center strip fills the width between the two end tiles and is stretched
          // horizontally.
          WindowsExtensions.SetBounds(cimg1, new Rect(translateX + xo + i_off, translateY + yo - i_off*sy, width - i_div, i_div*2*sy));
          container.Add(cimg1);

          var cimg2 = new Image {Source = sideTopRight, Stretch = Stretch.Fill, IsHitTestVisible = false};
          WindowsExtensions.SetBounds(cimg2, new Rect(translateX + xo + width - i_off, translateY + yo - i_off*sy, i_div, i_div*2*sy));
          container.Add(cimg2);

          return;
        }
        // otherwise: all fine
        if (doBitmapScaling)
        {
          i_div = scaledDiv;
          i_off = scaledOff;
        }
        // Corner tiles are drawn at their native 32 pixels unless the radius forces scaling; edges
        // and center are always stretched.
        var cornerStretch = doBitmapScaling ? Stretch.Fill : Stretch.None;

        // left top corner:
        var img = new Image {Source = topLeft, Stretch = cornerStretch, IsHitTestVisible = false};
        // Each corner starts i_off before the node's edge and spans i_div, so its inner half
        // overlaps the node.
        WindowsExtensions.SetBounds(img, new Rect(translateX + xo - i_off, translateY + yo - i_off, i_div, i_div));
        container.Add(img);

        // top edge:
        if (width - i_div > 0)
        {
          img = new Image {Source = topCenter, Stretch = Stretch.Fill, IsHitTestVisible = false};
          WindowsExtensions.SetBounds(img, new Rect(translateX + xo + i_off, translateY + yo - i_off, width - i_div, i_div));
          container.Add(img);
        }

        // right top corner:
        img = new Image {Source = topRight, Stretch = cornerStretch, IsHitTestVisible = false};
        WindowsExtensions.SetBounds(img, new Rect(translateX + xo + width - i_off, translateY + yo - i_off, i_div, i_div));
        container.Add(img);

        // Side edges are skipped when the node's height equals i_div, since their height would be
        // zero.
        if (height - i_div > 0)
        {
          // left edge:
          img = new Image {Source = middleLeft, Stretch = Stretch.Fill, IsHitTestVisible = false};
          WindowsExtensions.SetBounds(img, new Rect(translateX + xo - i_off, translateY + yo + i_off, i_div, height - i_div));
          container.Add(img);

          // right edge:
          img = new Image {Source = middleRight, Stretch = Stretch.Fill, IsHitTestVisible = false};
          WindowsExtensions.SetBounds(img, new Rect(translateX + xo + width - i_off, translateY + yo + i_off, i_div, height - i_div));
          container.Add(img);
        }

        // left bottom corner:
        img = new Image {Source = bottomLeft, Stretch = cornerStretch, IsHitTestVisible = false};
        WindowsExtensions.SetBounds(img, new Rect(translateX + xo - i_off, translateY + yo + height - i_off, i_div, i_div));
        container.Add(img);

        // bottom edge:
        if (width - i_div > 0)
        {
          img = new Image {Source = bottomCenter, Stretch = Stretch.Fill, IsHitTestVisible = false};
          WindowsExtensions.SetBounds(img, new Rect(translateX + xo + i_off, translateY + yo + height - i_off, width - i_div, i_div));
          container.Add(img);
        }

        // center:
        if (width - i_div > 0 && height - i_div > 0)
        {
          img = new Image {Source = center, Stretch = Stretch.Fill, IsHitTestVisible = false};
          WindowsExtensions.SetBounds(img, new Rect(translateX + xo + i_off, translateY + yo + i_off, width - i_div, height - i_div));
          container.Add(img);
        }

        // right bottom corner:
        img = new Image {Source = bottomRight, Stretch = cornerStretch, IsHitTestVisible = false};
        WindowsExtensions.SetBounds(img, new Rect(translateX + xo + width - i_off, translateY + yo + height - i_off, i_div, i_div));
        container.Add(img);
      }
#endregion
    }

#endregion

    #region BevelFrameVisual class

    /// <summary>
    /// Layer holding the children of one node's panel in local coordinates; Refresh places the
    /// layer itself at the node's bounds.
    /// </summary>
    internal sealed class BevelFrameVisual : CanvasLayer
    {
      private Color color;
      private double radius;
      private double inset;
      /// <summary>
      /// Kept between refreshes so the shadow tiles are looked up only when the radius changes.
      /// </summary>
      private BevelImageSet imageSet;
      private bool raised;
      /// <summary>
      /// Private copy of the last size; Set copies the values in, so later changes to the node's
      /// layout object are not seen here.
      /// </summary>
      private readonly zaldaNia.Canvas.Geometry.Rectangle bounds = new zaldaNia.Canvas.Geometry.Rectangle();

      public BevelFrameVisual()
      {
        FrameworkElement.SetFlowDirection(this, FlowDirection.LeftToRight);
      }

      internal BevelFrameVisual Refresh(Color c, double inset, zaldaNia.Canvas.Geometry.IRectangle bounds, double radius, bool raised)
      {
        // Position is not compared, so moving a node only updates the bounds below, while a change
        // in size, color, radius, inset or highlight rebuilds all children.
        if (color != c ||
            this.radius != radius ||
            this.inset != inset ||
            this.raised != raised ||
            this.bounds.Width != bounds.Width ||
            this.bounds.Height != bounds.Height)
        {
          color = c;
          this.radius = radius;
          this.raised = raised;
          this.inset = inset;
          this.bounds.Set(bounds);
          Children.Clear();
          Setup(bounds, c, inset, radius, raised);
          // Turns off press-and-hold on this layer after each rebuild.
          WindowsExtensions.SetPressAndHoldEnabled(this, false);
        }
        // Runs on every refresh so the layer follows the node's position even when nothing is
        // rebuilt.
        WindowsExtensions.SetBounds(this, RectangleExtensions.ToRectD(bounds).ToWpfRect());
        return this;
      }

      private void Setup(zaldaNia.Canvas.Geometry.IRectangle bounds, Color c, double inset, double radius, bool raised)
      {
        // Children use local coordinates starting at the origin, since the layer is already placed
        // at the node's bounds.
        double x = 0, y = 0;
        double width = bounds.Width, height = bounds.Height;

        // The shadow is added before the fill and rings, so it comes first in the list of
        // children.
        if (raised)
        {
          DrawCornerImages(this, 0, 0, width, height);
        }

        var gs = new GradientStopCollection();
        gs.Add(new GradientStop {Color = zaldaNia.Canvas.Drawing.ColorConverter.Mix(Colors.White, c, 0.75), Offset = 0.0});
        gs.Add(new GradientStop {Color = zaldaNia.Canvas.Drawing.ColorConverter.Mix(Colors.White, c, 0.2f), Offset = 0.5});
        // Two stops at offset 0.5 make a hard edge: the top half shades between two blends of
        // white and the color, and the bottom half is the flat color.
        gs.Add(new GradientStop {Color = c, Offset = 0.5});
        gs.Add(new GradientStop {Color = c, Offset = 1.0});

        var lgb = new LinearGradientBrush {GradientStops = gs, StartPoint = new Point(0, 0), EndPoint = new Point(0, 1)};

        lgb.Freeze();

        // The filled rectangle has the node's full size and the style radius; the two rings below
        // sit inside it.
        var inner = new Rectangle {Width = width, Height = height, RadiusX = radius, RadiusY = radius, Fill = lgb, AllowDrop = true};
        WindowsExtensions.SetBounds(inner, new Rect(x, y, width, height));
        Add(inner);

        Brush b1 = new SolidColorBrush(zaldaNia.Canvas.Drawing.ColorConverter.Mix(c, Colors.White, 0.15f));
        var gap = new Rectangle
        {
          Width = Math.Max(0, width - inset - inset + 2),
          Height = Math.Max(0, height - inset - inset + 2),
          RadiusX = Math.Max(0, radius - inset),
          RadiusY = Math.Max(0, radius - inset),
          Stroke = b1,
          StrokeThickness = 2,
          AllowDrop = true
        };
        // The ring starts 1 pixel before the inset and is 2 pixels wider than the inset area. For
        // width 100 and inset 4, it spans 94 pixels starting at x 3. Width and radii are clamped
        // at 0 for small nodes or large insets.
        WindowsExtensions.SetBounds(gap, new Rect(x + inset - 1, y + inset - 1, gap.Width, gap.Height));
        Add(gap);

        Brush b = new SolidColorBrush(c);
        Rectangle border = new Rectangle
        {
          Width = Math.Max(0, width - inset - inset + 1),
          Height = Math.Max(0, height - inset - inset + 1),
          RadiusX = Math.Max(0, radius - inset),
          RadiusY = Math.Max(0, radius - inset),
          Stroke = b,
          StrokeThickness = 1,
          AllowDrop = true
        };
        // Offsetting by half a pixel with a 1-pixel stroke puts this darker line inside the
        // 2-pixel ring around the inset edge.
        WindowsExtensions.SetBounds(border, new Rect(x + inset - .5, y + inset - .5, border.Width, border.Height));
        Add(border);
      }

      internal void DrawCornerImages(CanvasLayer container, double x, double y, double width, double height)
      {
        // Capping at 16 matches the cache keys, so radii 20 and 30 both keep the same key-16 set
        // without a new lookup.
        if (imageSet == null || !imageSet.MatchesRadius(Math.Min(radius, 16d)))
        {
          // The image set is fetched once per visual and radius and then held strongly, which keeps
          // its cache entry alive.
          imageSet = imageCache.GetImageSet(radius);
        }
        // The uncapped radius is passed on, so AddShadowImages can scale the key-16 tiles up for
        // larger radii.
        imageSet.AddShadowImages(container, x, y, width, height, radius);
      }
    }


#endregion

    /// <summary>
    /// Keeps nodes large enough to fit both corner radii on each side plus 2 pixels, with no
    /// maximum and no required enclosed area.
    /// </summary>
    private class BevelSizeConstraints : IItemSizeProvider<INode>
    {
      private readonly IGlowNodeStyle style;

      internal BevelSizeConstraints(IGlowNodeStyle style)
      {
        this.style = style;
      }
      #region Implementation of IItemSizeProvider<INode>

      ///<summary>
      ///Gets the minimum size of the given <see cref="INode">item</see>.
      ///</summary>
      public SizeD GetMinimumSize(INode item)
      {
        // For radius 10, the minimum size is 22 by 22.
        double minSize = style.Radius*2 + 2;
        return new SizeD(minSize, minSize);
      }

      ///<summary>
      ///Gets the <see cref="SizeD">maximum size</see> of the given <see cref="INode">item</see>.
      ///</summary>
      public SizeD GetMaximumSize(INode item)
      {
        return SizeD.Infinite;
      }

      ///<summary>
      ///Gets the <see cref="RectD">minimum enclosed area</see> of the given <see cref="INode">item</see>.
      ///</summary>
      public RectD GetMinimumEnclosedArea(INode item)
      {
        return RectD.Empty;
      }
      #endregion
    }

    /// <summary>
    /// Provides the insets of this node style renderer.
    /// </summary>
    private class BevelInsetsProvider : IInsetsProvider<INode>
    {
      private readonly IGlowNodeStyle style;

      internal BevelInsetsProvider(IGlowNodeStyle style)
      {
        this.style = style;
      }

      /// <summary>
      /// Returns radius + 1 on every side.
      /// </summary>
      public InsetsD GetInsets(INode item)
      {
        // Uses the same inset on all four sides; radius 10 gives 11 each way.
        double inset = style.Radius + 1;
        return new InsetsD(inset);
      }
    }
  }
}
