/*
 * Renders graph ports as WPF PortControl instances. PortControlPortStyle holds the settings: a
 * resource key that picks the control's Style, a render size, an offset and an optional outline
 * shape. The ngLi renderer turns these settings into a rectangle centered on the port, then uses
 * it for creating, arranging, hit-testing, marquee-testing and visibility checks. Each Get* call
 * on ngLi stores the style and port it was given and returns the renderer itself, so every later
 * query works on the most recent binding. The generic vgLX base gives a style a RendererAdapter
 * that forwards each query to the owning style's abstract CreateVisual and GetBounds.
 */
using System.Xml.XPath;
using System;
using System.Linq;
using System.Reflection;
using System.ComponentModel;
using zaldaNia.Geometry;
using zaldaNia.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Controls;
using zxGs;
namespace zaldaNia.Graph.Styles
{
    /// <summary>
    /// The StyleResourceKey chooses the WPF Style given to each created PortControl, while
    /// RenderSize, Offset and OutlineShape feed the ngLi renderer's bounds and hit test; changes to
    /// the key, size and outline raise OnPropertyChanged with cached argument objects.
    /// </summary>
    [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, ApplyToMembers = false, Exclude = true)]
    public class PortControlPortStyle : sgxl<YxZ2>, uxZs, global::System.ICloneable
    {
        /// <summary>
        /// Assigned once in the constructor, which rejects null, so PgL9 and uxZs.Renderer never
        /// return null.
        /// </summary>
        private readonly ngLi renderer;
        /// <summary>
        /// Each change-argument object is created once and reused for every notification of its
        /// property.
        /// </summary>
        private static readonly global::System.ComponentModel.PropertyChangedEventArgs OutlineShapeChangedArgs = new global::System.ComponentModel.PropertyChangedEventArgs("OutlineShape");
        private Shape outlineShape;
        private static readonly global::System.ComponentModel.PropertyChangedEventArgs StyleResourceKeyChangedArgs = new global::System.ComponentModel.PropertyChangedEventArgs("StyleResourceKey");
        private string styleResourceKey;
        private static readonly global::System.ComponentModel.PropertyChangedEventArgs RenderSizeChangedArgs = new global::System.ComponentModel.PropertyChangedEventArgs("RenderSize");
        /// <summary>
        /// Default 5 by 5, so a style with no size set still yields a 5 by 5 box centered on the
        /// port.
        /// </summary>
        private SizeD renderSize = new SizeD(5, 5);
        /// <summary>
        /// Left at the default PointD, matching the "0,0" DefaultValue below.
        /// </summary>
        private PointD offset;
        public PortControlPortStyle() : this((String)null) { }
        /// <summary>
        /// The renderer is checked before any field is set, so a null renderer throws before the
        /// key is stored.
        /// </summary>
        public PortControlPortStyle([CanBeNull] global::System.String styleResourceKey, [Fxfb] ngLi renderer)
        {
            if (renderer == null)
                throw new global::System.ArgumentNullException("renderer");
            // Goes through the property setter, so a non-null key raises a StyleResourceKey change
            // during construction, while null does not because the field already holds null.
            this.StyleResourceKey = styleResourceKey;
            this.renderer = renderer;
        }
        /// <summary>
        /// Each style built through this overload gets its own new ngLi renderer.
        /// </summary>
        public PortControlPortStyle([CanBeNull] global::System.String styleResourceKey) : this(styleResourceKey, new ngLi()) { }
        [CanBeNull]
        [global::System.ComponentModel.DefaultValueAttribute(null)]
        [global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public global::System.String StyleResourceKey
        {
            get { return styleResourceKey; }
            set
            {
                // String != compares contents, so assigning an equal string raises no
                // notification.
                if (value != styleResourceKey)
                {
                    styleResourceKey = value;
                    this.OnPropertyChanged(StyleResourceKeyChangedArgs);
                }
            }
        }
        [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public SizeD RenderSize
        {
            get { return renderSize; }
            set
            {
                // An equal size is ignored, so reassigning the same value does not notify
                // listeners.
                if (renderSize != value)
                {
                    renderSize = value;
                    this.OnPropertyChanged(RenderSizeChangedArgs);
                }
            }
        }
        [global::System.ComponentModel.DefaultValueAttribute(typeof(PointD), "0,0")]
        [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public PointD Offset
        {
            get { return offset; }
            // The value is stored without a change notification; the renderer picks it up the next
            // time Update runs.
            set { offset = value; }
        }
        [global::System.ComponentModel.DefaultValueAttribute(null)]
        [CanBeNull]
        [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public Shape OutlineShape
        {
            get { return outlineShape; }
            set
            {
                // Uses reference identity, so assigning a different Shape instance always
                // notifies, even if it looks the same.
                if (!Object.ReferenceEquals(value, outlineShape))
                {
                    outlineShape = value;
                    this.OnPropertyChanged(OutlineShapeChangedArgs);
                }
            }
        }
        /// <summary>
        /// Resolves the Style for a port's control. A null key gives null. Otherwise the key is
        /// first looked up with TryFindResource on context.Q0Zo, which must be a FrameworkElement
        /// or the cast throws. If that gives nothing, the result of Ggxo for the same key is used.
        /// </summary>
        [CanBeNull]
        protected internal virtual Style z0U6([CanBeNull] BxAn context, [Fxfb] GxZi port)
        {
            if (styleResourceKey != null)
            {
                Style style = null;
                if (context != null && context.Q0Zo != null)
                {
                    style = ((FrameworkElement)context.Q0Zo).TryFindResource(styleResourceKey) as Style;
                }
                // Both a missing resource and a resource that is not a Style give null here, and
                // either case falls back to Ggxo.
                return style ?? Ggxo(styleResourceKey);
            }
            return null;
        }
        [Fxfb]
        public ngLi PgL9
        {
            get { return renderer; }
        }
        /// <summary>
        /// The renderer's three-argument overload rebinds its own port and style to these arguments
        /// before measuring.
        /// </summary>
        public virtual SizeD GetPreferredSize([CanBeNull] BxAn context, [Fxfb] YxZ2 port)
        {
            return PgL9.GetPreferredSize(context, port, this);
        }
        hxhd uxZs.Renderer
        {
            get { return PgL9; }
        }
        /// <summary>
        /// A new PortControl is created on each call, and its Style is set only when z0U6 resolves
        /// one; GetPreferredSize relies on a null Style to detect that no style was found.
        /// </summary>
        [Fxfb]
        public virtual PortControl CreateControl([CanBeNull] BxAn context, [Fxfb] YxZ2 port)
        {
            PortControl portControl = new PortControl();
            var style = z0U6(context, port);
            if (style != null)
            {
                portControl.Style = style;
            }
            return portControl;
        }
    }
}
namespace zxGs
{
    /// <summary>
    /// One object serves as visual creator, bounds provider and every tester. Each Get* call binds
    /// a style and port and returns this same instance, so an object obtained earlier answers for
    /// whichever port was bound last. A style that is not a PortControlPortStyle gets back a fixed
    /// object taken from another type instead.
    /// </summary>
    public class ngLi : hxhd, Lx1I, v3CP, ixDF, DxDI, ix1k, VxaX, mx2Q
    {
        /// <summary>
        /// center and bounds hold the result of the last Update and are not recomputed by
        /// GetBounds, IsHit, IsInBox or IsInPath.
        /// </summary>
        private PointD center;
        private RectD bounds;
        private zaldaNia.Graph.Styles.PortControlPortStyle portStyle;
        private YxZ2 currentPort;
        protected PointD Center
        {
            get { return center; }
        }
        [Fxfb]
        protected zaldaNia.Graph.Styles.PortControlPortStyle Style
        {
            get { return portStyle; }
            set { portStyle = value; }
        }
        [Fxfb]
        protected YxZ2 Port
        {
            get { return currentPort; }
            set { currentPort = value; }
        }
        /// <summary>
        /// Update runs here so that CreateVisual and UpdateVisual can arrange the control at bounds
        /// that are already current.
        /// </summary>
        [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public virtual mx2Q GetVisualCreator(YxZ2 port, uxZs style)
        {
            zaldaNia.Graph.Styles.PortControlPortStyle portControlPortStyle = style as zaldaNia.Graph.Styles.PortControlPortStyle;
            if (portControlPortStyle != null)
            {
                this.Style = portControlPortStyle;
                this.Port = port;
                this.Update();
                return this;
            }
            else
                return fx2C.Ex2q;
        }
        [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public virtual Lx1I GetBoundsProvider(YxZ2 port, uxZs style)
        {
            zaldaNia.Graph.Styles.PortControlPortStyle portControlPortStyle = style as zaldaNia.Graph.Styles.PortControlPortStyle;
            if (portControlPortStyle != null)
            {
                this.Style = portControlPortStyle;
                this.Port = port;
                this.Update();
                return this;
            }
            else
                return kxT5.QxT9;
        }
        [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public virtual ix1k GetHitTestable(YxZ2 port, uxZs style)
        {
            zaldaNia.Graph.Styles.PortControlPortStyle portControlPortStyle = style as zaldaNia.Graph.Styles.PortControlPortStyle;
            if (portControlPortStyle != null)
            {
                this.Style = portControlPortStyle;
                this.Port = port;
                this.Update();
                return this;
            }
            else
                return Vxka.Yxkf;
        }
        [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public virtual ixDF GetMarqueeTestable(YxZ2 port, uxZs style)
        {
            zaldaNia.Graph.Styles.PortControlPortStyle portControlPortStyle = style as zaldaNia.Graph.Styles.PortControlPortStyle;
            if (portControlPortStyle != null)
            {
                this.Style = portControlPortStyle;
                this.Port = port;
                this.Update();
                return this;
            }
            else
                return i37l.Q37o;
        }
        /// <summary>
        /// No Update here, because IsVisible calls Update itself before it reads the bounds.
        /// </summary>
        [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public virtual v3CP GetVisibilityTestable(YxZ2 port, uxZs style)
        {
            zaldaNia.Graph.Styles.PortControlPortStyle portControlPortStyle = style as zaldaNia.Graph.Styles.PortControlPortStyle;
            if (portControlPortStyle != null)
            {
                this.Style = portControlPortStyle;
                this.Port = port;
                return this;
            }
            else
                return B375.p379;
        }
        /// <summary>
        /// No Update here either, because Lookup refreshes the bounds whenever it returns this
        /// instance.
        /// </summary>
        [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public virtual VxaX GetContext(YxZ2 port, uxZs style)
        {
            zaldaNia.Graph.Styles.PortControlPortStyle portControlPortStyle = style as zaldaNia.Graph.Styles.PortControlPortStyle;
            if (portControlPortStyle != null)
            {
                this.Style = portControlPortStyle;
                this.Port = port;
                return this;
            }
            else
                return hx8r.ix82;
        }
        /// <summary>
        /// Returns this renderer, after refreshing its bounds, whenever it implements the requested
        /// type; any other type gives null.
        /// </summary>
        public virtual object Lookup(Type type)
        {
            if (type.IsInstanceOfType(this))
            {
                Update();
                return this;
            }
            else
                return null;
        }
        [global::System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public virtual bool IsVisible(rxOl context, RectD rectangle)
        {
            this.Update();
            return rectangle.Pxrv(this.GetBounds(context));
        }
        /// <summary>
        /// The steps run in order: create the styled control, initialize it from the port and
        /// style, place it at the current bounds, then pass it to dxTS.axTM together with the
        /// resolved Style.
        /// </summary>
        public virtual global::System.Windows.Media.Visual CreateVisual(BxAn context)
        {
            var control = this.Style.CreateControl(context, this.Port);
            control.InitializeFrom(context, this.Port, this.Style);
            this.Arrange(control);
            dxTS.axTM(control, this.Style.z0U6(context, this.Port));
            return control;
        }
        /// <summary>
        /// Converts the cached RectD to a WPF Rect and hands it to dxTS.NxTe for this control.
        /// </summary>
        protected virtual void Arrange([Fxfb] zaldaNia.Graph.Styles.PortControl portControl)
        {
            dxTS.NxTe(portControl, (Rect)bounds);
        }
        /// <summary>
        /// The bounds test uses context.R0Zr as its tolerance. Without an outline shape, any point
        /// inside the bounds counts as a hit. With one, n37Q.S37U fits the shape to the bounds; a
        /// null geometry or a true Nxds result counts as a hit, and otherwise nxLV decides.
        /// </summary>
        public virtual bool IsHit(ex9E context, PointD point)
        {
            if (bounds.ExrU(point, context.R0Zr))
            {
                var outlineShape = GetOutlineShape(portStyle);
                if (outlineShape == null)
                    return true;

                var geo = n37Q.S37U(outlineShape, (GxoV)bounds);
                if (geo == null || geo.Nxds(point, context.R0Zr))
                    return true;
                return geo.nxLV(point, context.R0Zr);
            }
            return false;
        }
        /// <summary>
        /// Only the rectangular bounds are tested here; the outline shape and the context are
        /// ignored.
        /// </summary>
        public virtual bool IsInBox(ex9E context, RectD rect)
        {
            return bounds.Pxrv(rect);
        }
        public bool IsInPath(ex9E context, dxfu path)
        {
            return path.DxLx((GxoV)bounds, context.R0Zr);
        }
        public virtual RectD GetBounds(rxOl context)
        {
            return bounds;
        }
        /// <summary>
        /// Worked example: with the center at (100,50), RenderSize 5x5 and Offset (0,0), the bounds
        /// are (97.5, 47.5, 5, 5). Changing Offset to (10,0) moves X to 107.5. A style must already
        /// be bound, or GetRenderSize dereferences null.
        /// </summary>
        protected virtual void Update()
        {
            center = Xx6i.yxvw(currentPort);
            var renderSize = GetRenderSize();
            var offset = GetOffset();
            bounds = new RectD(
                center.X - renderSize.Width * 0.5 + offset.X,
                center.Y - renderSize.Height * 0.5 + offset.Y,
                renderSize.Width, renderSize.Height);
        }
        protected virtual SizeD GetRenderSize()
        {
            return portStyle.RenderSize;
        }
        protected virtual PointD GetOffset()
        {
            return portStyle.Offset;
        }
        /// <summary>
        /// An existing PortControl is reused only if the Style read by dxTS.RxTB equals the newly
        /// resolved one. Object.Equals treats two nulls as equal. Any other old visual, including
        /// null, is replaced by a new one.
        /// </summary>
        public virtual global::System.Windows.Media.Visual UpdateVisual([CanBeNull] BxAn context, [Fxfb] global::System.Windows.Media.Visual oldVisual)
        {
            var control = oldVisual as zaldaNia.Graph.Styles.PortControl;
            if (control == null || !global::System.Object.Equals(dxTS.RxTB<Style>(control), this.Style.z0U6(context, this.Port)))
            {
                return this.CreateVisual(context);
            }
            control.UpdateFor(context, this.Port, this.Style);
            this.Arrange(control);
            return control;
        }
        [CanBeNull]
        protected virtual object LookupContext([Fxfb] zaldaNia.Graph.Styles.PortControlPortStyle style, [Fxfb] YxZ2 port, [Fxfb] Type type)
        {
            return style.ContextLookup.Lookup(port, type);
        }
        [CanBeNull]
        protected virtual Shape GetOutlineShape([Fxfb] zaldaNia.Graph.Styles.PortControlPortStyle style)
        {
            return style.OutlineShape;
        }
        /// <summary>
        /// Binds the port, the style and the bounds first, so the protected overload measures this
        /// port.
        /// </summary>
        public virtual SizeD GetPreferredSize([CanBeNull] BxAn context, [Fxfb] YxZ2 port, [Fxfb] zaldaNia.Graph.Styles.PortControlPortStyle style)
        {
            this.Port = port;
            this.Style = style;
            this.Update();
            return GetPreferredSize(context);
        }
        /// <summary>
        /// A null context is replaced with rVMV(null). If no Style resolved and the key is null,
        /// Tgx5 supplies one. A non-null key that failed to resolve leaves the control unstyled.
        /// </summary>
        protected virtual SizeD GetPreferredSize([CanBeNull] BxAn context)
        {
            if (context == null)
            {
                context = new rVMV(null);
            }
            var control = portStyle.CreateControl(context, this.currentPort);
            if (control.Style == null)
            {
                if (this.Style.StyleResourceKey == null)
                {
                    control.Style = this.Style.Tgx5(context, control);
                }
            }
            // The width and height are saved before InitializeFrom and restored after it, so any
            // size that call assigns is discarded before measuring.
            var w = control.Width;
            var h = control.Height;
            control.InitializeFrom(context, this.currentPort, this.portStyle);
            control.Width = w;
            control.Height = h;
            // Measuring against an infinite size lets the control report its natural size; the
            // result is then passed to gxTG.JxTj and converted to SizeD.
            var size = CanvasControl.WxUw(context, control, new Size(double.PositiveInfinity, double.PositiveInfinity));
            gxTG.JxTj(context, control);
            return (SizeD)size;
        }
    }
}
namespace zxGs
{
    /// <summary>
    /// Subclasses supply only CreateVisual and GetBounds; visibility, hit, box and path tests are
    /// all derived from GetBounds. The adapter is created once per instance, and Clone's shallow
    /// copy shares it with the clone, which works because every Get* call rebinds its owner.
    /// </summary>
    public abstract class vgLX<ce4C> : uxZs, global::System.ICloneable where ce4C : global::System.Windows.Media.Visual
    {
        [CanBeNull]
        protected abstract ce4C CreateVisual([Fxfb] BxAn context, [Fxfb] YxZ2 port);
        protected abstract RectD GetBounds([Fxfb] rxOl context, [Fxfb] YxZ2 port);
        private readonly RendererAdapter renderer = new RendererAdapter();
        public hxhd Renderer
        {
            get { return this.renderer; }
        }
        /// <summary>
        /// By default the old visual is discarded and a new one is built for each update.
        /// </summary>
        [CanBeNull]
        protected virtual ce4C UpdateVisual([Fxfb] BxAn context, [Fxfb] ce4C oldVisual, [Fxfb] YxZ2 port)
        {
            return CreateVisual(context, port);
        }
        protected virtual bool IsVisible([Fxfb] rxOl context, RectD rectangle, [Fxfb] YxZ2 port)
        {
            return GetBounds(context, port).Pxrv(rectangle);
        }
        /// <summary>
        /// Unlike ngLi, the tolerance is applied to the bounds through Hxri, and ExrU is then
        /// called with 0.0.
        /// </summary>
        protected virtual bool IsHit([Fxfb] ex9E context, PointD location, [Fxfb] YxZ2 port)
        {
            RectD bounds = GetBounds(context, port).Hxri(context.R0Zr);
            return bounds.ExrU(location, 0.0);
        }
        protected virtual bool IsInBox([Fxfb] ex9E context, RectD box, [Fxfb] YxZ2 port)
        {
            return GetBounds(context, port).Pxrv(box);
        }
        protected virtual bool IsInPath([Fxfb] ex9E context, [Fxfb] dxfu path, [Fxfb] YxZ2 port)
        {
            RectD bounds = GetBounds(context, port);
            return path.DxLx((GxoV)bounds, context.R0Zr);
        }
        /// <summary>
        /// Hands out the adapter for any type it implements, and null otherwise.
        /// </summary>
        [CanBeNull]
        protected virtual object Lookup([Fxfb] YxZ2 port, [Fxfb] global::System.Type type)
        {
            if (type.IsInstanceOfType(this.renderer))
            {
                return this.renderer;
            }
            return null;
        }
        public virtual object Clone()
        {
            return MemberwiseClone();
        }
        /// <summary>
        /// Each Get* call stores the port and casts the style to vgLX&lt;ce4C&gt;, which throws for
        /// any other style type, and later calls overwrite both.
        /// </summary>
        private sealed class RendererAdapter : hxhd, mx2Q, Lx1I, v3CP, ix1k, ixDF, DxDI, VxaX
        {
            private YxZ2 port;
            private vgLX<ce4C> owner;
            public mx2Q GetVisualCreator(YxZ2 port, uxZs style)
            {
                this.port = port;
                this.owner = (vgLX<ce4C>)style;
                return this;
            }
            public Lx1I GetBoundsProvider(YxZ2 port, uxZs style)
            {
                this.port = port;
                this.owner = (vgLX<ce4C>)style;
                return this;
            }
            public v3CP GetVisibilityTestable(YxZ2 port, uxZs style)
            {
                this.port = port;
                this.owner = (vgLX<ce4C>)style;
                return this;
            }
            public ix1k GetHitTestable(YxZ2 port, uxZs style)
            {
                this.port = port;
                this.owner = (vgLX<ce4C>)style;
                return this;
            }
            public ixDF GetMarqueeTestable(YxZ2 port, uxZs style)
            {
                this.port = port;
                this.owner = (vgLX<ce4C>)style;
                return this;
            }
            public VxaX GetContext(YxZ2 port, uxZs style)
            {
                this.port = port;
                this.owner = (vgLX<ce4C>)style;
                return this;
            }
            global::System.Windows.Media.Visual mx2Q.CreateVisual(BxAn context)
            {
                return this.owner.CreateVisual(context, this.port);
            }
            /// <summary>
            /// A null or differently typed old visual fails the is test, so a new visual is built
            /// instead.
            /// </summary>
            global::System.Windows.Media.Visual mx2Q.UpdateVisual(BxAn context, global::System.Windows.Media.Visual oldVisual)
            {
                if (oldVisual is ce4C)
                {
                    return this.owner.UpdateVisual(context, (ce4C)oldVisual, this.port);
                }
                return this.owner.CreateVisual(context, this.port);
            }
            RectD Lx1I.GetBounds(rxOl context)
            {
                return this.owner.GetBounds(context, this.port);
            }
            bool v3CP.IsVisible(rxOl context, RectD rectangle)
            {
                return this.owner.IsVisible(context, rectangle, this.port);
            }
            bool ix1k.IsHit(ex9E context, PointD location)
            {
                return this.owner.IsHit(context, location, this.port);
            }
            bool ixDF.IsInBox(ex9E context, RectD box)
            {
                return this.owner.IsInBox(context, box, this.port);
            }
            bool DxDI.IsInPath(ex9E context, dxfu path)
            {
                return this.owner.IsInPath(context, path, this.port);
            }
            /// <summary>
            /// Because the adapter implements DxDI, the base Lookup already returns it for DxDI;
            /// this fallback only matters when an overriding Lookup returns null for that type.
            /// </summary>
            object VxaX.Lookup(global::System.Type type)
            {
                var lookup = this.owner.Lookup(this.port, type);
                if (lookup == null)
                {
                    if (type == typeof(DxDI))
                    {
                        return this;
                    }
                }
                return lookup;
            }
        }
    }
}
