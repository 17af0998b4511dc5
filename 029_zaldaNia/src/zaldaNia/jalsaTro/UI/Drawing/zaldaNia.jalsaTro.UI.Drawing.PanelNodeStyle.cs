/*
 * Draws a node as a rectangle with a gradient fill, a gradient outline and a blurred drop shadow
 * along its right and bottom edges, optionally framing the interior with colored bands sized by
 * the insets of the node's labels. PanelNodeStyle only holds the colors and insets and forwards
 * Install to its PanelNodeStyleRenderer, which reads them back through the IColoredNodeStyle
 * members. The renderer combines the label insets and passes colors, layout, insets and the shadow
 * flag to PanelVisual.UpdateContent. UpdateContent rebuilds its child shapes only when something
 * other than position has changed. The shadow pieces are cropped once from a shared blurred bitmap
 * kept in static fields, and every shadowed visual reuses them.
 */
namespace zaldaNia.jalsaTro.UI.Drawing
{
  using System;
  using System.Reflection;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Media;
  using System.Windows.Media.Effects;
  using System.Windows.Media.Imaging;
  using System.Windows.Shapes;
  using zaldaNia.Canvas;
  using zaldaNia.Canvas.Drawing;
  using zaldaNia.Canvas.Geometry;
  using zaldaNia.Canvas.Model;
  using zaldaNia.Canvas.Geometry.Structs;
  using zaldaNia.Support.Extensions;
  using zaldaNia.Support.Windows;
  using zaldaNia.jalsaTro.UI.Model;
  using ColorConverter = zaldaNia.Canvas.Drawing.ColorConverter;
  using IRectangle = zaldaNia.Canvas.Geometry.IRectangle;

  /// <summary>
  /// Node style that draws a rectangle with a drop shadow to make it appear as if it is floating above the
  /// background. The renderer of this node style provides the <see cref="Insets"/> as an
  /// <see cref="IInsetsProvider{T}"/> for the node.
  /// </summary>
  /// <seealso cref="IInsetsProvider{T}"/>
  [Obfuscation(ApplyToMembers = true, Exclude = true, StripAfterObfuscation = false)]
  public class PanelNodeStyle :IColoredNodeStyle
  {
    /// <summary>
    /// Fill color; the renderer's gradient fill and outline are both derived from it.
    /// </summary>
    private Color color;
    /// <summary>
    /// Color of the bands drawn inside the node along the label insets; Transparent switches the
    /// bands off entirely.
    /// </summary>
    private Color labelInsetsColor;
    /// <summary>
    /// Returned to callers of the renderer's Lookup for IInsetsProvider&lt;INode&gt;, through
    /// StyleInsetsProvider.
    /// </summary>
    private InsetsD insets;
    /// <summary>
    /// Shared with every clone, because Clone copies the reference rather than the renderer.
    /// </summary>
    private readonly PanelNodeStyleRenderer renderer;

      #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="PanelNodeStyle"/> class.
    /// </summary>
    public PanelNodeStyle() : this(new PanelNodeStyleRenderer(), Colors.Black, Colors.LightGray,
                                   new InsetsD(5,5,5,5)) {}

    /// <summary>
    /// Initializes a new instance of the <see cref="PanelNodeStyle"/> class.
    /// </summary>
      ///<exception cref="ArgumentNullException">If <paramref name="renderer"/> is null.</exception>
    /// <param name="renderer">The renderer.</param>
    public PanelNodeStyle(PanelNodeStyleRenderer renderer)
      : this(renderer, Colors.Black, Colors.LightGray, new InsetsD(5,5,5,5))
    {
      // The chained constructor has already null-checked and stored the renderer, so this
      // assignment only stores the same value again.
      this.renderer = renderer;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PanelNodeStyle"/> class.
    /// </summary>
    /// <param name="color">The background color.</param>
    public PanelNodeStyle(Color color) : this(new PanelNodeStyleRenderer(), color, Colors.LightGray, new InsetsD(5,5,5,5)) {}

    /// <summary>
    /// Initializes a new instance of the <see cref="PanelNodeStyle"/> class.
    /// </summary>
    /// <param name="color">The background color.</param>
    /// <param name="labelInsetsColor">The label insets color.</param>
    public PanelNodeStyle(Color color, Color labelInsetsColor)
      :this(new PanelNodeStyleRenderer(), color, labelInsetsColor, new InsetsD(5,5,5,5)) {}

    /// <summary>
    /// Initializes a new instance of the <see cref="PanelNodeStyle"/> class.
    /// </summary>
      ///<exception cref="ArgumentNullException">If <paramref name="renderer"/> is null.</exception>
    /// <param name="renderer">The renderer.</param>
    /// <param name="color">The background color.</param>
    /// <param name="labelInsetsColor">The label insets color.</param>
    /// <param name="insets">The insets.</param>
    public PanelNodeStyle(PanelNodeStyleRenderer renderer, Color color, Color labelInsetsColor, InsetsD insets)
    {
      // The null check runs here because every other constructor chains into this one.
      if(renderer == null) 
      {
        throw new ArgumentNullException("renderer", "renderer cannot be null!");
      }
      this.labelInsetsColor = labelInsetsColor;
      this.insets = insets;
      this.renderer = renderer;
      this.color = color;
    }
    #endregion// Constructors

      #region Properties

    /// <summary>
    /// Gets or sets the color.
    /// </summary>
    /// <value>The fill color for this node style.</value>
    [System.ComponentModel.DefaultValue( typeof( Color ), "Black" )]
    public Color Color
    {
      get { return color; }
      set { color = value; }
    }
      /// <summary>
        /// Gets or sets the color of the label insets.
        /// </summary>
        /// <value>The label insets color.</value>
      [System.ComponentModel.DefaultValue( typeof( Color ), "LightGray" )]
        public Color LabelInsetsColor
        {
            get { return labelInsetsColor; }
            set { labelInsetsColor = value; }
        }
      /// <summary>
        /// Gets or sets the label insets.
        /// </summary>
        /// <value>The label insets.</value>
      [System.ComponentModel.DefaultValue( typeof( InsetsD ), "5, 5, 5, 5" )]
        public InsetsD Insets
        {
            get { return insets; }
            set { insets = value; }
        }
        /// <summary>
        /// Gets the renderer.
        /// </summary>
        /// <value>The renderer.</value>
        public NodeStyleRenderer Renderer
        {
            get { return renderer; }
        }

    #endregion

    /// <summary>
      /// Registers this node style implementation for the specified node.
      /// </summary>
      /// <param name="context">The context.</param>
      /// <param name="item">The node to register this style for.</param>
      public virtual void Install(ICanvasInstallContext context, INode item)
      {
          // Install is handled entirely by the renderer; the style keeps no per-node state of its
          // own.
          renderer.Install(context, item);
      }

      /// <summary>
        /// Creates a shallow copy of this instance.
      /// </summary>
        /// <returns>A shallow copy of this instance.</returns>
        public object Clone()
        {
            // MemberwiseClone copies the colors and insets by value but keeps the same renderer
            // instance, so clones render through one shared renderer.
            return MemberwiseClone();
        }
    }

    /// <summary>
      /// Renderer implementation to be used by <see cref="PanelNodeStyle"/>. 
      /// </summary>
    public class PanelNodeStyleRenderer :AbstractNodeStyleRenderer<IColoredNodeStyle>
    {
        /// <summary>
        /// The five cropped shadow pieces are static, so all renderers share them, and they are
        /// built by whichever renderer is constructed first.
        /// </summary>
        private static CroppedBitmap shadowTopLeftCorner;
        private static CroppedBitmap shadowBottomLeftCorner;
        private static CroppedBitmap shadowBottomLeftCurve;
        private static CroppedBitmap shadowBottomRightCurve;
        private static CroppedBitmap shadowBottomRightCorner;
        public PanelNodeStyleRenderer()
        {
            // Checking only the first field works because the block below always assigns all five
            // fields together.
            if (shadowTopLeftCorner == null)
            {
                // The shadow source is 48 by 48 pixels at 96 DPI, so one pixel equals one
                // device-independent unit.
                RenderTargetBitmap shadow = new RenderTargetBitmap(48, 48, 96, 96, PixelFormats.Default);
                // The layer exists only so the blur effect can be applied while rendering; it is
                // never shown.
                CanvasLayer target = new CanvasLayer();

                DrawingVisual v = new DrawingVisual();
                using (DrawingContext ctx = v.RenderOpen())
                {
                    // Guidelines on the square's edges keep it pixel-aligned, so the blur starts
                    // from crisp edges rather than from anti-aliased ones.
                    ctx.PushGuidelineSet(new GuidelineSet(new[] {19.0, 34.0}, new[] {19.0, 34.0}));
                    // A 15 by 15 black square at (19,19) covers pixels 19 to 34 in both
                    // directions, which leaves room around it for the blur to spread inside the
                    // 48-pixel bitmap.
                    ctx.DrawRectangle(Brushes.Black, null, new Rect(19, 19, 15, 15));
                    ctx.Pop();
                }

                // A Gaussian blur with radius 3 is applied to the whole layer, softening the
                // square's edges into the shadow falloff.
                BlurEffect blur = new BlurEffect();
                blur.KernelType = KernelType.Gaussian;
                blur.Radius = 3;
                // Frozen freezables cannot be modified and can be shared across threads, which
                // matters because the resulting bitmaps live in static fields.
                blur.Freeze();
                target.Effect = blur;
                target.Add(v);
                // Opacity 0.375 lightens the solid black square into a translucent shadow before
                // it is rendered.
                v.Opacity = 0.375;

                // Rendering bakes the blur and opacity into pixels, so the effect is not
                // recomputed each time a node is drawn.
                shadow.Render(target);
                shadow.Freeze();

                // Each crop is a window into the 48-pixel bitmap given as x, y, width, height; for
                // example (32, 8, 16, 16) takes columns 32 to 47 and rows 8 to 23.
                shadowTopLeftCorner = new CroppedBitmap(shadow, new Int32Rect(32, 8, 16, 16));
                shadowBottomLeftCorner = new CroppedBitmap(shadow, new Int32Rect(32, 24, 16, 16));
                shadowBottomRightCorner = new CroppedBitmap(shadow, new Int32Rect(8, 32, 16, 16));
                // The two 8-pixel-wide or 8-pixel-tall crops are stretched later with Stretch.Fill
                // to cover edges of any length.
                shadowBottomRightCurve = new CroppedBitmap(shadow, new Int32Rect(22, 32, 8, 16));
              shadowBottomLeftCurve = new CroppedBitmap(shadow, new Int32Rect(32, 22, 16, 8));
                


                // Freezing the crops lets one Image source be used by many visuals at once.
                shadowTopLeftCorner.Freeze();
                shadowBottomLeftCorner.Freeze();
                shadowBottomRightCorner.Freeze();
                shadowBottomLeftCurve.Freeze();
                shadowBottomRightCurve.Freeze();

            }
        }
        /// <summary>
        /// Builds a frozen two-stop brush that runs from c1 at p1 to c2 at p2; the default relative
        /// mapping places the points on the unit square of the painted shape.
        /// </summary>
        private static LinearGradientBrush CreateGradient(Color c1, Color c2, Point p1, Point p2)
        {
            GradientStop stop1 = new GradientStop(c1, 0);
            stop1.Freeze();
            GradientStop stop2 = new GradientStop(c2, 1);
            stop2.Freeze();
            GradientStopCollection col = new GradientStopCollection(2);
            col.Add(stop1);
            col.Add(stop2);
            col.Freeze();
            LinearGradientBrush ret = new LinearGradientBrush(col, p1, p2);
            ret.Freeze();
            return ret;
        }
        /// <seealso cref="IsVisible(RectD, ICanvasContext)"/>
        protected virtual bool IsShadowEnabled()
        {
            // Subclasses can return false to leave out all shadow images and snapping guidelines;
            // the result is passed to every create and update call.
            return true;
        }

      /// <summary>
        /// Gets the background color of the node style.
        /// </summary>
        /// <value>The fill color for this node style.</value>
        protected virtual Color Color
        {
            // Virtual so a subclass can supply a fill color other than the style's; CreateVisual
            // and UpdateVisual both read this property rather than the style directly.
            get { return style.Color; }
        }

        /// <summary>
        /// Determines whether the node including its shadow intersects the given clip.
        /// </summary>
        /// <returns>Whether the node is visible in the clip.</returns>
        public override bool IsVisible(RectD clip, ICanvasContext ctx)
        {
            // The test rectangle reaches 5 units beyond the right and bottom edges. For layout
            // (10,10,100,50) it is (10,10,105,55), which is narrower than the area GetBounds
            // reports.
            return clip.Intersects(new RectD(Layout.X, Layout.Y, Layout.Width + 5, Layout.Height + 5));
        }
        /// <summary>
        /// Implements the visual creation logic for this style.
        /// </summary>
        /// <param name="ctx">The context that wants to create the visual.</param>
        /// <returns> The visual that will be shown for the node.
        ///	This instance is used as the <see cref="T:System.Windows.Media.Visual"/> parameter in subsequent
        ///	 calls to <see cref="UpdateVisual"/>.</returns>
        public override Visual CreateVisual(IPaintContext ctx)
        {
            // A zero or negative size yields no visual, so such nodes are not drawn at all.
            if (Layout.Width <= 0)
            {
                return null;
            }
            if (Layout.Height <= 0)
            {
                return null;
            }

            // The label insets are gathered only when there are labels and the band color is
            // visible; otherwise the panel draws no bands.
            InsetsD insets;
            if (item.Labels.Count > 0 && style.LabelInsetsColor != Colors.Transparent)
            {
              insets = InsetsD.Empty;
              foreach (ILabel label in item.Labels)
              {
                // Labels whose model offers no IInsetsProvider<INode> are skipped, so they add
                // nothing to the combined insets.
                IInsetsProvider<INode> model = label.LabelModelParameter.Model.Lookup(typeof(IInsetsProvider<INode>)) as IInsetsProvider<INode>;
                if(model == null)
                {
                  continue;
                }
                InsetsD insets2 = model.GetInsets(item);
                // The insets of all labels are combined with Union, starting from Empty, so a
                // label wanting a top band and another wanting a left band both get theirs.
                insets = insets.Union(insets2);
              }
            } else
            {
                insets = InsetsD.Empty;
            }

            // A new PanelVisual has default fields, so UpdateContent's change check fails and it
            // always builds the shapes on this first call.
            return new PanelVisual().UpdateContent(Color, style.LabelInsetsColor, Layout, insets, IsShadowEnabled());
        }

        /// <summary>
        /// Implements the visual update logic for this style.
        /// </summary>
        /// <param name="ctx">The context that wants to update the visual.</param>
        /// <param name="oldVisual">The visual instance that has been created in the call to <see cref="CreateVisual"/>.
        ///	 If it cannot be reused, a new visual is created.
        ///	</param>
        /// <returns> The visual that will be shown.
        ///	If it is not the given <paramref name="oldVisual"/> instance, then the old instance is removed from the visual tree and the returned instance is used.</returns>
        public override Visual UpdateVisual(IPaintContext ctx, Visual oldVisual)
        {
            // The same size checks as in CreateVisual apply, so a node that shrinks to zero size
            // loses its visual.
            if (Layout.Width <= 0)
            {
                return null;
            }
            if (Layout.Height <= 0)
            {
                return null;
            }

            // If the old visual is not a PanelVisual it cannot be updated in place, so a fresh one
            // is built.
            PanelVisual visual = oldVisual as PanelVisual;
            if (visual == null)
            {
                return CreateVisual(ctx);
            }
            

            // This insets computation repeats the one in CreateVisual, so changing one without the
            // other makes updated panels differ from newly created ones.
            InsetsD insets;
            if (item.Labels.Count > 0 && style.LabelInsetsColor != Colors.Transparent)
            {
              insets = InsetsD.Empty;
              foreach (ILabel label in item.Labels)
              {
                IInsetsProvider<INode> model = label.LabelModelParameter.Model.Lookup(typeof(IInsetsProvider<INode>)) as IInsetsProvider<INode>;
                if (model == null)
                {
                  continue;
                }
                InsetsD insets2 = model.GetInsets(item);
                insets = insets.Union(insets2);
              }
            } else
            {
                insets = InsetsD.Empty;
            }

            // The existing visual is reused, and UpdateContent decides whether its children must
            // be rebuilt or only moved.
            return visual.UpdateContent(Color, style.LabelInsetsColor, Layout, insets, IsShadowEnabled());
        }

        /// <summary>
        /// Returns an <see cref="IInsetsProvider{T}"/> that provides the insets of the style if that type is requested,
        /// otherwise delegates to the base implementation.
        /// </summary>
        /// <param name="type">The requested type.</param>
        /// <returns>
        /// An implementation of the requested type or <c>null</c>.
        /// </returns>
        public override object Lookup(Type type)
        {
            // Only the exact type IInsetsProvider<INode> is answered here; every other request
            // goes to the base class.
            if (type == typeof(IInsetsProvider<INode>))
            {
                // A new provider wraps the style, so later changes to the style's Insets are seen
                // by callers that keep the provider.
                return new StyleInsetsProvider(style);
            }
            return base.Lookup(type);
        }

      /// <summary>
      /// Calculates the bounds of the node including the shadow under the node.
      /// </summary>
      /// <returns>The bounds for the node style.</returns>
      public override RectD GetBounds(ICanvasContext ctx)
      {
          // The reported bounds extend 1 unit above and to the left and 19 beyond the right and
          // bottom. For layout (10,10,100,50) this gives (9,9,120,70), which covers the shadow
          // images reaching 16 units past the right and bottom edges.
          IRectangle layout = Layout;
          return new RectD(layout.X - 1, layout.Y - 1, layout.Width + 20, layout.Height + 20);
      }

        /// <summary>
        /// Reports the same style insets for any node passed in, because the item argument is
        /// ignored.
        /// </summary>
        private class StyleInsetsProvider : IInsetsProvider<INode>
        {
            private readonly IColoredNodeStyle style;

            internal StyleInsetsProvider(IColoredNodeStyle style)
            {
                this.style = style;
            }

            public InsetsD GetInsets(INode item)
            {
                return style.Insets;
            }
        }


        /// <summary>
        /// A layer holding the panel's shapes, and caching the last inputs so an unchanged panel is
        /// only moved rather than rebuilt.
        /// </summary>
        internal sealed class PanelVisual : CanvasLayer
        {
            /// <summary>
            /// The cached inputs of the last rebuild, compared on each update; rect is compared
            /// only by width and height.
            /// </summary>
            private Color color;
            private RectD rect;
            private bool hasShadow;
            private InsetsD insets;
            private Color insetsOutlineColor;

            public PanelVisual()
            {
                // Fixing the flow direction keeps the shapes, which are placed in left-to-right
                // local coordinates, from being mirrored under a right-to-left parent.
                FrameworkElement.SetFlowDirection(this, FlowDirection.LeftToRight);
            }

            internal PanelVisual UpdateContent(Color c, Color ioc, IRectangle r, InsetsD insets, bool shadow)
            {
                // A Transparent band color discards the insets before comparing, so insets that
                // change while the bands are hidden do not trigger a rebuild.
                if (ioc == Colors.Transparent)
                {
                    insets = InsetsD.Empty;
                }
                // Position is deliberately left out of this check. For example, dragging a node
                // with unchanged size and colors takes this branch and only moves the layer.
                if ((c == color) && shadow == hasShadow && (ioc == insetsOutlineColor) && (r.Width == rect.Width) && (r.Height == rect.Height) && insets == this.insets)
                {
                    WindowsExtensions.SetBounds(this, RectangleExtensions.ToRectD(r).ToWpfRect());
                    return this;
                }
                
                // The inputs are cached before rebuilding so the next call can compare against
                // them.
                this.color = c;
                this.insetsOutlineColor = ioc;
                rect = RectangleExtensions.ToRectD(r);
                this.insets = insets;
                hasShadow = shadow;

                // All shapes are removed and recreated from scratch; nothing is patched in place.
                Children.Clear();
                this.SetupVisual(r, c, ioc, shadow, this.insets);
                WindowsExtensions.SetPressAndHoldEnabled(this, false);

                return this;
            }

            /// <summary>
            /// Builds all child shapes in local coordinates with the panel's top-left at (0,0); the
            /// final SetBounds call then places the layer at the node's actual position.
            /// </summary>
            private void SetupVisual(IRectangle layout, Color c, Color colorForHeader, bool hasShadow, InsetsD insets)
            {
                if (hasShadow)
                {
                    // The guideline collections are created once per visual and cleared on each
                    // rebuild, so old values do not pile up.
                    if (this.VisualXSnappingGuidelines == null)
                    {
                        this.VisualXSnappingGuidelines = new DoubleCollection();
                        this.VisualYSnappingGuidelines = new DoubleCollection();
                    }
                    this.VisualXSnappingGuidelines.Clear();
                    // The guidelines sit on the shadow pieces' edges, 8 on both axes, the panel
                    // width on x and height minus 8 on y, so the pieces snap to whole pixels and
                    // show no seams.
                    this.VisualXSnappingGuidelines.Add(8.0);
                    this.VisualXSnappingGuidelines.Add(layout.Width);
                    this.VisualYSnappingGuidelines.Clear();
                    this.VisualYSnappingGuidelines.Add(8);
                    this.VisualYSnappingGuidelines.Add(layout.Height - 8.0);
                    Image image = new Image()
                                      {
                                          Source = shadowTopLeftCorner,
                                          Stretch = Stretch.None,
                                      };
                    // This 16 by 16 piece sits just right of the panel, 8 units above its top; for
                    // a width of 100 it covers x 100 to 116 and y -8 to 8, and it is added for any
                    // size.
                    WindowsExtensions.SetBounds(image, new Rect(layout.Width, -8.0, 16.0, 16.0));
                    this.Add(image);
                    //right and bottom shadow curve
                    if (layout.Height > 16)
                    {
                      // The vertical strip is stretched to fill the right edge from y 8 to height
                      // minus 8; for a height of 50 it is 34 tall, and it is left out when the
                      // height is 16 or less because its length would not be positive.
                      Image rightShadowCurve = new Image()
                                                   {
                                                       Source = shadowBottomLeftCurve,
                                                       Stretch = Stretch.Fill,
                                                       IsHitTestVisible = false,
                                                   };
                        WindowsExtensions.SetBounds(rightShadowCurve,
                                                    new Rect(layout.Width, 8, 16, layout.Height - 16));
                        this.Add(rightShadowCurve);
                    }
                    if (layout.Width > 8)
                    {
                        // The horizontal strip runs below the panel from x 8 to the full width;
                        // for a width of 100 it is 92 wide, and it is left out when the width is 8
                        // or less.
                        Image leftShadowCurve = new Image()
                                                    {
                                                        Source = shadowBottomRightCurve,
                                                        Stretch = Stretch.Fill,
                                                        IsHitTestVisible = false,
                                                    };
                        WindowsExtensions.SetBounds(leftShadowCurve,
                                                    new Rect(8, layout.Height, layout.Width - 8, 16));
                        this.Add(leftShadowCurve);
                    }

                    // corners
                    if (layout.Height > 8)
                    {
                        // This 16 by 16 corner piece sits right of the panel starting 8 above its
                        // bottom edge, and it is added only when the height exceeds 8.
                        Image bottomLeftCorner = new Image()
                                                     {
                                                         Source = shadowBottomLeftCorner,
                                                         Stretch = Stretch.None,
                                                         IsHitTestVisible = false,
                                                     };
                        WindowsExtensions.SetBounds(bottomLeftCorner,
                                                    new Rect(layout.Width, layout.Height - 8, 16, 16));
                        this.Add(bottomLeftCorner);
                    }

                  // This 16 by 16 corner piece sits below the panel starting 8 left of its left
                  // edge, and it is added whenever there is a shadow.
                  Image bottomRightCorner = new Image()
                                                {
                                                    Source = shadowBottomRightCorner,
                                                    Stretch = Stretch.None,
                                                    IsHitTestVisible = false,
                                                };
                    WindowsExtensions.SetBounds(bottomRightCorner,
                                                new Rect(-8, layout.Height, 16, 16));

                    this.Add(bottomRightCorner);
                }
                // The fill runs vertically from a Mix of white and c at the top to pure c at the
                // bottom, and the outline runs diagonally from a Mix of c and black to c.
                LinearGradientBrush brush = CreateGradient(ColorConverter.Mix(Colors.White, c, 0.75), c, new Point(0.0, 0.0), new Point(0.0, 1.0));
                LinearGradientBrush pen = CreateGradient(ColorConverter.Mix(c, Colors.Black, 0.8f), c, new Point(0.0, 0.0), new Point(1.0, 1.0));
                Pen pen1 = new Pen(pen, 1.0);
                pen1.Freeze();
                // The fill rectangle carries the gradient brush and no stroke; the outline is
                // drawn separately as a path.
                Rectangle rectangle2 = new Rectangle()
                                           {
                                               Width = layout.Width,
                                               Height = layout.Height,
                                               Fill = brush,
                                               AllowDrop = true,
                                           };
                WindowsExtensions.SetBounds(rectangle2, new Rect(0.0, 0.0, layout.Width, layout.Height));
                // The outline path traces the panel's four edges clockwise from the origin and
                // closes back to the start.
                GeometryPath closePath = new GeometryPath();
                closePath.MoveTo(0.0, 0.0);
                closePath.LineTo(0 + layout.Width, 0);
                closePath.LineTo(0 + layout.Width, 0 + layout.Height);
                closePath.LineTo(0, 0 + layout.Height);
                closePath.Close();
                // The outline path is created here but added only at the very end, after the fill
                // and any bands.
                Path rectangle3 = closePath.CreatePath(null, pen1, null, ClosedFigureFillMode.Never);
                
                this.Add(rectangle2);
                
                

                // Bands are drawn only when the insets are not empty and the band color is
                // visible; this repeats the renderer's and UpdateContent's checks.
                if (!insets.IsEmpty && colorForHeader != Colors.Transparent)
                {
                    // startY and endY mark the vertical range between the top and bottom bands;
                    // the side bands and separator lines use this range so they do not overlap
                    // those bands.
                    double startY = 0;
                    double endY = 0 + layout.Height;
         
                    Brush color2 = new SolidColorBrush(colorForHeader);
                    if (insets.Top > 0)
                    {
                        // For a height of 50 with insets top 20, bottom 5 and left 10, startY
                        // becomes 20, endY becomes 45, and the left band covers (0,20,10,25).
                        startY = 0 + insets.Top;
                        Rectangle topRect = new Rectangle()
                                                {
                                                    Width = layout.Width,
                                                    Height = insets.Top,
                                                    Fill = color2,
                                                    AllowDrop = true,
                                                };
                        WindowsExtensions.SetBounds(topRect,
                                                    new Rect(0, 0, layout.Width, insets.Top));
                        this.Add(topRect);
                    }
                    if (insets.Bottom > 0)
                    {
                        Rectangle rect3 = new Rectangle()
                                              {
                                                  Width = layout.Width,
                                                  Height = insets.Bottom,
                                                  Fill = color2,
                                                  AllowDrop = true,
                                              };
                        endY = 0 + layout.Height - insets.Bottom;
                        WindowsExtensions.SetBounds(rect3,
                                                    new Rect(0, endY,
                                                             layout.Width, insets.Bottom));
                        this.Add(rect3);
                    }
                    // When the top and bottom insets together fill the height or more, endY minus
                    // startY is not positive, so the side bands are skipped.
                    if (insets.Left > 0 && endY - startY > 0)
                    {
                        Rectangle rect = new Rectangle()
                                             {
                                                 Width = insets.Left,
                                                 Height = endY - startY,
                                                 Fill = color2,
                                                 AllowDrop = true,
                                             };
                        WindowsExtensions.SetBounds(rect,
                                                    new Rect(0, startY, insets.Left, endY - startY));
                        this.Add(rect);
                    }
                    if (insets.Right > 0 && endY - startY > 0)
                    {
                        Rectangle rect2 = new Rectangle()
                                              {
                                                  Width = insets.Right,
                                                  Height = endY - startY,
                                                  Fill = color2,
                                                  AllowDrop = true,
                                              };
                        WindowsExtensions.SetBounds(rect2,
                                                    new Rect(0 + layout.Width - insets.Right, startY,
                                                             insets.Right, endY - startY));
                        this.Add(rect2);
                    }
                    // Each separator line is drawn with the outline pen along the inner edge of
                    // its band; the top and bottom lines span the full width.
                    if (insets.Top > 0)
                    {
                        GeometryPath topLine = new GeometryPath();
                        topLine.MoveTo(0, startY);
                        topLine.LineTo(0 + layout.Width, startY);
                        this.Add(topLine.CreatePath(null, pen1, null, ClosedFigureFillMode.Never));
                    }
                    if (insets.Bottom > 0)
                    {
                        GeometryPath bottomLine = new GeometryPath();
                        bottomLine.MoveTo(0, endY);
                        bottomLine.LineTo(0 + layout.Width, endY);
                        this.Add(bottomLine.CreatePath(null, pen1, null, ClosedFigureFillMode.Never));
                    }
                    // Unlike the side bands, the side separator lines do not check whether endY
                    // exceeds startY.
                    if (insets.Left > 0)
                    {
                        GeometryPath leftLine = new GeometryPath();
                        leftLine.MoveTo(0 + insets.Left, startY);
                        leftLine.LineTo(0 + insets.Left, endY);
                        this.Add(leftLine.CreatePath(null, pen1, null, ClosedFigureFillMode.Never));
                    }
                    if (insets.Right > 0)
                    {
                        GeometryPath rightLine = new GeometryPath();
                        rightLine.MoveTo(0 + layout.Width - insets.Right, startY);
                        rightLine.LineTo(0 + layout.Width - insets.Right, endY);
                        this.Add(rightLine.CreatePath(null, pen1, null, ClosedFigureFillMode.Never));
                    }
                }

                // The outline is added after every other shape, following the fill, the bands and
                // the separator lines.
                this.Add(rectangle3);
                // The layer is placed at the node's position and size; the shadow children extend
                // outside these bounds, which is why GetBounds enlarges them.
                WindowsExtensions.SetBounds(this, RectangleExtensions.ToRectD(layout).ToWpfRect());
            }
        }
    }
}
