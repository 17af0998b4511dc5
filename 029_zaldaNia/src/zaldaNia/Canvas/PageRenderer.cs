using System;
using System.Windows;
using System.Windows.Media;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas {
  /// <summary>
  /// Contains configuration for export and print settings.
  /// This class stores information about the boundaries and dimensions
  /// of the area to be exported or printed.
  /// </summary>
  public class PageRenderer {

    /// <summary>
    /// Initializes a new instance of the <see cref="PageRenderer"/> class.
    ///</summary>
    ///
    /// <param name="worldBounds">the world bounds of the area to export.</param>
    public PageRenderer( RectD worldBounds ) : this( worldBounds, 1 ) {}

    /// <summary>
    /// Initializes a new instance of the <see cref="PageRenderer"/> class.
    ///</summary>
    ///
    /// <param name="worldBounds">the world bounds of the area to export.</param>
    /// <param name="scale">the scale for the exported area</param>
    public PageRenderer( RectD worldBounds, double scale ) {
      this.worldBounds = worldBounds;
      this.scale = scale;
    }

    /// <summary>
    /// Gets or sets the bounds of the exported world area.
    /// </summary>
    public virtual RectD WorldBounds {
      get { return worldBounds; }
      set { worldBounds = value; }
    }

    /// <summary>
    /// Gets or sets the scale of the exported area.
    /// </summary>
    ///
    /// <exception cref="System.ArgumentOutOfRangeException"> is thrown if the value is smaller or equal to zero</exception>
    public double Scale {
      get { return scale; }
      set {
        if (value > 0) {
          scale = value;
        } else {
          throw new ArgumentOutOfRangeException("value", "value needs to be greater than 0");
        }
      }
    }

    /// <summary>
    /// Gets or sets the margins of exported area.
    /// </summary>
    public InsetsD Margin {
      get { return margin; }
      set { margin = value; }
    }

    /// <summary>
    /// Gets the width of the exported area including any insets and scaling.
    /// </summary>
    /// <seealso cref="WorldBounds"/>
    /// <seealso cref="Margin"/>
    /// <seealso cref="Scale"/>
    ///
    /// <value>The width of view in pixel.</value>
    public int ViewWidth {
      // Truncating cast: with Scale 2, WorldBounds.Width 100.35 and margins 10 + 10, the width is
      // 220.7, which becomes 220 pixels.
      get { return (int)( Scale * WorldBounds.Width + Margin.Left + Margin.Right ); }
    }

    /// <summary>
    /// Gets the height of the exported area including any insets and scaling.
    /// </summary>
    /// <seealso cref="WorldBounds"/>
    /// <seealso cref="Margin"/>
    /// <seealso cref="Scale"/>
    ///
    /// <value>The height of view in pixel.</value>
    public int ViewHeight {
      get { return (int)( Scale * WorldBounds.Height + Margin.Top + Margin.Bottom ); }
    }

    /// <summary>
    /// Calculates the scale factor needed for zooming the exported area such
    /// that it will fit into an image with a desired
    /// width.
    /// </summary>
    ///
    /// <param name="width">the desired width of the exported image</param>
    public double ScaleForWidth( double width ) {
      // The result maps world units to pixels. A desired width of 500 over a world width of 250
      // gives scale 2. A zero-width WorldBounds makes the double division yield infinity or NaN
      // instead of throwing.
      return width / WorldBounds.Width;
    }

    /// <summary>
    /// Calculates the scale factor needed for zooming the exported area such
    /// that it will fit into an image with a desired
    /// height.
    /// </summary>
    ///
    /// <param name="height">the desired height of the exported image</param>
    public double ScaleForHeight( double height ) {
      return height / WorldBounds.Height;
    }

    /// <summary>
    /// Updates the scale of this instance so that the view will fit the
    /// desired width.
    ///  The view insets are disregarded.
    ///</summary>
    ///
    /// <param name="width">the desired width of the exported image</param>
    public void FitWidth( double width ) {
      // Margins are not subtracted, so ViewWidth comes out wider than width by Margin.Left +
      // Margin.Right.
      Scale = ScaleForWidth( width );
    }

    /// <summary>
    /// Updates the scale of this instance so that the view will fit the
    /// desired height.
    ///  The view insets are disregarded.
    ///</summary>
    ///
    /// <param name="height">the desired height of the exported image</param>
    public void FitHeight( double height ) {
      Scale = ScaleForHeight( height );
    }

    /// <summary>
    /// Called before rendering has begun.
    /// Based on the current configuration, this method will setup a
    /// canvas rendering context that transforms the World Bounds to
    /// the image area as configured.
    ///</summary>
    ///
    /// <param name="canvas">The source canvas that is being exported.</param>
    /// <param name="transform">The output transform that can be used for initial transformation of a drawing visual.</param>
    /// <param name="clip">The output geometry that can be used for initial clipping of a drawing visual.</param>
    /// <returns>A new canvas rendering context that maps the draw commands to the configured drawing visual</returns>
    /// 
    [NotNull]
    public virtual IPaintContext CreateRenderContext( [NotNull] CanvasControl canvas, [NotNull] out Transform transform, [NotNull] out System.Windows.Media.Geometry clip ) {
      TransformGroup transformGroup = new TransformGroup();
      // TransformGroup applies its children in order: margin shift, then world origin shift, then
      // scale. The margin is divided by scale so that it lands at exactly Margin pixels after
      // scaling; with margin 10 and scale 2, the shift is 5 and becomes 10.
      transformGroup.Children.Add( new TranslateTransform( Margin.Left / scale, Margin.Top / scale ) );
      transformGroup.Children.Add( new TranslateTransform( -WorldBounds.X, -WorldBounds.Y ) );
      transformGroup.Children.Add( new ScaleTransform( scale, scale ) );
      // Frozen transforms and geometries are immutable and can be shared with the render pass
      // without change tracking.
      transformGroup.Freeze();
      transform = transformGroup;

      // The clip is in world coordinates because it sits on the same visual as the transform and
      // is applied before that transform.
      RectangleGeometry rectangleGeometry = new RectangleGeometry( worldBounds.ToWpfRect() );
      rectangleGeometry.Freeze();
      clip = rectangleGeometry;

      // The context reports identity transforms and zoom 1, so drawing happens in world units. All
      // mapping to pixels comes from the transform returned above.
      return new ExportRenderContext( canvas, worldBounds );
    }

    /// <summary>
    /// Minimal paint context for export: no view mapping of its own, with Clip limited to the
    /// exported world area.
    /// </summary>
    private class ExportRenderContext : IPaintContext {

      public ExportRenderContext( CanvasControl canvas, RectD clip ) {
        this.canvas = canvas;
        this.clip = clip;
      }

      public CanvasControl Canvas {
        get { return canvas; }
      }

      public RectD Clip {
        get { return clip; }
      }

      public Transform ViewTransform {
        get { return viewTransform; }
      }

      public Transform WorldTransform {
        get { return worldTransform; }
      }

      public Transform Transform {
        get { return transform; }
      }

      /// <summary>
      /// This is the identity, matching the identity transforms; the visual transform does the real
      /// world-to-pixel mapping.
      /// </summary>
      public PointD WorldToView( PointD world ) {
        return world;
      }

      public double Zoom {
        get { return 1; }
      }

      public double HitTestRadius {
        get { return 3; }
      }

      /// <summary>
      /// Only CanvasControl is resolved; every other type yields null.
      /// </summary>
      public object Lookup( Type type ) {
        if (type == typeof( CanvasControl )) {
          return canvas;
        }
        return null;
      }

      private readonly CanvasControl canvas;
      private readonly RectD clip = RectD.Infinite;
      private readonly Transform viewTransform = Transform.Identity;
      private readonly Transform worldTransform = Transform.Identity;
      private readonly Transform transform = Transform.Identity;

      /// <summary>
      /// These constants match the literals returned by Zoom and HitTestRadius.
      /// </summary>
      private const double DefaultZoom = 1;

      private const double DefaultHitTestRadius = 3;
    }

    private RectD worldBounds;

    private double scale = 1;

    private InsetsD margin = new InsetsD( 0, 0, 0, 0 );

  }
}
