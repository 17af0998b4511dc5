/*
 * Renders group nodes with an optional tab on one side, a content area, shadow, outline and an
 * expand/collapse icon button, and answers hit, marquee, lasso, visibility, intersection,
 * minimum-size, insets and label-placement queries. Lookups store the node and style in shared
 * fields and mostly call t0Sm, which derives radii, tab size and a normalized frame where the tab
 * lies on the top edge's trailing end; outline builders draw there and a transform maps them onto
 * the real side. CreateVisual tags its layered container with a RenderState so UpdateVisual
 * rebuilds only changed layers. Every query must follow the lookup binding its node.
 */
#region Using directives
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

using zaldaNia.Controls.Input;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Graph.LabelModels;
using zaldaNia.Graph.Styles;
#endregion
namespace zxGs{

/// <summary>
/// Implements every query interface itself, and each lookup returns this after binding. The object
/// therefore answers only for the most recently bound node and style. The bound pair lives in sgSI
/// and ngSv, and the derived geometry lives in the fields below.
/// </summary>
public class mggU:Nxna, MxnN,
    Lx1I, v3CP, ixDF, ix1k, DxDI, VxaX, mx2Q{
    /// <summary>
    /// Clamped outer corner radius set by t0Sm; it also drives the node rectangle, the shadow and
    /// the hit tests.
    /// </summary>
    private double cornerRadius;
    /// <summary>
    /// Radius for the bends of a sloped tab, at most half the tab height.
    /// </summary>
    private double tabCornerRadius;
    /// <summary>
    /// Node width and height with the axes swapped for left and right tabs, so the tab math can
    /// always treat the tab as lying on the top edge.
    /// </summary>
    private double normalizedWidth;
    private double normalizedHeight;
    /// <summary>
    /// Tab thickness across its side; zero when the position is None, and never more than the
    /// normalized height.
    /// </summary>
    private double tabHeight;
    /// <summary>
    /// Tab extent along its side; it equals the normalized width for None and full-side positions
    /// and stays zero when tabSpansFullWidth is set.
    /// </summary>
    private double tabWidth;
    /// <summary>
    /// The fields from here to upperArcEndY are written by CalculateTabPoints and describe the
    /// sloped side of the tab in the normalized frame, offset by the x and y passed to it.
    /// </summary>
    private double tabTopX;
    private double tabBaseX;
    private double tabBaseY;
    private double lowerArcStartX;
    private double lowerArcStartY;
    private double lowerArcEndX;
    private double lowerArcEndY;
    private double upperArcStartX;
    private double upperArcStartY;
    private double upperArcEndX;
    private double upperArcEndY;
    /// <summary>
    /// True when both the measured tab width and the style's tab width are zero; the tab then
    /// becomes a band across the whole side, and with rounded corners the outline uses the flat or
    /// arc builders.
    /// </summary>
    private bool tabSpansFullWidth;
    /// <summary>
    /// Position copied from the style by t0Sm; HitsIcon also refreshes it.
    /// </summary>
    private GroupNodeStyleTabPosition tabPosition;
    private GroupNodeStyle currentStyle;
    private INode currentNode;

    /// <summary>
    /// Style and node bound by the last lookup; every style accessor near the end of the class
    /// reads sgSI, so these must be set before any of them runs.
    /// </summary>
    [Fxfb] protected GroupNodeStyle sgSI { get{return currentStyle;} set
    {currentStyle=value;}}
    [Fxfb] protected INode ngSv { get{return currentNode;} set{currentNode=value;}}
    /// <summary>
    /// Reads the bound node's layout on every access; the size-derived fields, by contrast, change
    /// only when t0Sm runs.
    /// </summary>
    [Fxfb] public GxoV Layout { get{return ngSv.Layout;}}

    /// <summary>
    /// Container that keeps its layers in a fixed order from bottom to top: shadow, tab background,
    /// tab, content area, outline, icon. Each setter removes the old child from pxT3 and inserts
    /// the new one at an index equal to the number of lower layers currently present, so layers can
    /// be added or dropped in any order. Example: with only a shadow and a tab set, a new content
    /// area goes to index 2.
    /// </summary>
    private sealed class GroupNodeVisual: lxAF{
        private r34n shadow;
        private Shape tabBackground;
        private Shape tab;
        private Shape contentArea;
        private Path outline;
        private Visual icon;
        private S34r shadowRenderer;

        public r34n Shadow
        {
            get { return shadow; }
            set
            {
                // Assigning the same object again does nothing, so it is not removed and re-added.
                if (ReferenceEquals(shadow, value)) return;
                if (shadow != null) pxT3.Remove(shadow);
                shadow = value;
                // The shadow is always the lowest child.
                if (shadow != null) pxT3.Insert(0, shadow);
            }
        }

        public Shape TabBackground
        {
            get { return tabBackground; }
            set
            {
                if (ReferenceEquals(tabBackground, value)) return;
                if (tabBackground != null) pxT3.Remove(tabBackground);
                tabBackground = value;
                if (tabBackground != null)
                {
                    // Skip over the shadow slot when one is present.
                    int index = shadow != null ? 1 : 0;
                    pxT3.Insert(index, tabBackground);
                }
            }
        }

        public Shape Tab
        {
            get { return tab; }
            set
            {
                if (ReferenceEquals(tab, value)) return;
                if (tab != null) pxT3.Remove(tab);
                tab = value;
                if (tab != null)
                {
                    int index = 0;
                    if (shadow != null) index++;
                    if (tabBackground != null) index++;
                    pxT3.Insert(index, tab);
                }
            }
        }

        public Shape ContentArea
        {
            get { return contentArea; }
            set
            {
                if (ReferenceEquals(contentArea, value)) return;
                if (contentArea != null) pxT3.Remove(contentArea);
                contentArea = value;
                if (contentArea != null)
                {
                    int index = 0;
                    if (shadow != null) index++;
                    if (tabBackground != null) index++;
                    if (tab != null) index++;
                    pxT3.Insert(index, contentArea);
                }
            }
        }

        public Path Outline
        {
            get { return outline; }
            set
            {
                if (ReferenceEquals(outline, value)) return;
                if (outline != null) pxT3.Remove(outline);
                outline = value;
                if (outline != null)
                {
                    int index = 0;
                    if (shadow != null) index++;
                    if (tabBackground != null) index++;
                    if (tab != null) index++;
                    if (contentArea != null) index++;
                    pxT3.Insert(index, outline);
                }
            }
        }

        public Visual Icon
        {
            get { return icon; }
            set
            {
                if (ReferenceEquals(icon, value)) return;
                if (icon != null) pxT3.Remove(icon);
                icon = value;
                if (icon != null)
                {
                    int index = 0;
                    if (shadow != null) index++;
                    if (tabBackground != null) index++;
                    if (tab != null) index++;
                    if (contentArea != null) index++;
                    if (outline != null) index++;
                    pxT3.Insert(index, icon);
                }
            }
        }

        /// <summary>
        /// Keeps the current shadow renderer while its H34o check accepts the radius. Otherwise it
        /// fetches a new renderer from the shared factory and first clears the shadow visual's
        /// children, so output from the old renderer does not stay under the new one.
        /// </summary>
        public void UpdateShadow(r34n shadowVisual, double x, double y, double width, double height, double radius)
        {
            if (shadowRenderer == null || !shadowRenderer.H34o(radius))
            {
                shadowRenderer = mggU.shadowRendererFactory.K34f(radius);
                shadowVisual.pxT3.Clear();
            }
            shadowRenderer.N349(shadowVisual, x, y, width, height);
        }
    }

    /// <summary>
    /// Shared path buffer reused by GetOutlinePath, CreateTabGeometry and the content-area
    /// builders. Each build overwrites it, so a path returned by GetOutlinePath is valid only until
    /// the next geometry is built.
    /// </summary>
    private readonly dxfu outlinePath = new dxfu(16);
    /// <summary>
    /// Placeholder label used only by CalculateTabWidth to measure each label's text; its owner is
    /// set for the measurement and cleared afterwards.
    /// </summary>
    private readonly YxkF measureLabel = new YxkF(null, "", new FreeNodeLabelModel().V0LJ());

    /// <summary>
    /// Builds the expand/collapse button for the icon rectangle. Background and glyph are created
    /// in a local rectangle of the icon's size starting at 0,0. If both exist they are stacked in a
    /// Grid, background first, and Q01r depends on that child order. Returns null when
    /// bounds.vxrX() holds, or when neither shape can be drawn because the relevant shape type or
    /// brush is missing.
    /// </summary>
    [CanBeNull]
    protected virtual Visual w01l([Fxfb]BxAn context,
       bool expanded, RectD bounds)
    {
        if (bounds.vxrX()) return null;
        var icon = GetIconType(expanded);
        var iconBounds = new RectD(0,0, bounds.Width, bounds.Height);
        var background = CreateIconBackground(iconBounds);
        var iconPath = CreateIcon(icon, iconBounds);
        object content = null;
        if (background != null && iconPath != null)
        {
            var grid = new Grid{Width = bounds.Width, Height = bounds.Height};
            grid.Children.Add(background);
            grid.Children.Add(iconPath);
            content = grid;
        }
        else if (background != null)
        {
            content = background;
        }
        else if (iconPath != null)
        {
            content = iconPath;
        }
        if (content == null)
        {
            return null;
        }
        // The button runs the toggle-expansion command for the bound node against context.Q0Zo;
        // ButtonStyle strips the default chrome so only the content shows.
        var button = new Button{Style = ButtonStyle, CommandTarget = (IInputElement)context.Q0Zo, CommandParameter = ngSv,
            Command = (ICommand)GraphCommands.ToggleExpansionState, Content = content};
        dxTS.NxTe(button, (Rect)bounds);
        // Records the inputs the button was built from and attaches them with dxTS.axTM, so Q01r
        // can decide whether to reuse the button.
        var state = new IconState();
        state.Update(icon, l012(), bounds, E016(), v01v());
        dxTS.axTM(button, state);
        return button;
    }

    /// <summary>
    /// Expanded nodes show the style's group icon, collapsed ones the folder icon.
    /// </summary>
    private GroupNodeStyleIconType GetIconType(bool expanded)
    {return expanded ?U01H():E01J();}


    /// <summary>
    /// Snapshot of the values that shape an icon button. Brushes are stored only as set or not set:
    /// a changed brush is applied by refilling the existing shapes, while a brush that appears or
    /// disappears changes which shapes exist.
    /// </summary>
    private sealed class IconState{
        internal GroupNodeStyleIconType iconType; internal GroupNodeStyleIconBackgroundShape backgroundShape;
        internal double width; internal double height; internal bool hasBackgroundBrush; internal bool hasForegroundBrush;
        internal void Update(GroupNodeStyleIconType icon, GroupNodeStyleIconBackgroundShape shape, RectD bounds,
            Brush backgroundBrush, Brush iconBrush){iconType = icon;backgroundShape = shape;width = 
                bounds.Width;height = bounds.Height;hasBackgroundBrush = IsSet(backgroundBrush);hasForegroundBrush = IsSet(iconBrush);}
        internal bool HasChanged(GroupNodeStyleIconType icon, GroupNodeStyleIconBackgroundShape shape,
            RectD bounds, Brush backgroundBrush, Brush iconBrush)
        {
            // When the new icon is None nothing else matters: the button is stale only if it was
            // built for a real icon.
            if (icon == GroupNodeStyleIconType.None)
                return iconType != GroupNodeStyleIconType.None;
            return iconType != icon || backgroundShape != shape ||
                width != bounds.Width || height != bounds.Height || hasBackgroundBrush != IsSet(backgroundBrush) || hasForegroundBrush != IsSet(iconBrush);
        }

        private static bool IsSet(Brush brush)
        {return brush != null;}
    }

    /// <summary>
    /// Icon geometry from g3Q8.w3Qa is defined around the point 10,10 in a 20-unit design box. The
    /// matrix moves that point to the origin, scales by width/20, rotates, then moves the point to
    /// the centre of bounds. Example: bounds 0,0,16,16 give scale 0.8, and the design point 20,10
    /// with zero rotation lands at 16,8. Width is used for both axes, so bounds are expected to be
    /// square, as GetIconBounds produces.
    /// </summary>
    private Shape CreateIcon(GroupNodeStyleIconType iconType, RectD bounds)
    {
        var iconForegroundBrush = v01v();
        // No glyph is drawn without a type and a foreground brush.
        if(iconType == GroupNodeStyleIconType.None || iconForegroundBrush == null)
            return null;

        var data = g3Q8.w3Qa(iconType);
        var offset = new PointD(10, 10);
        var sizeRatio = bounds.Width / 20;
        var rotationAngle = GetIconRotation(iconType);
        var matrix = new HxlH();
        matrix.SxlJ(-offset,J3op.Append);
        matrix.JxlT(sizeRatio, sizeRatio,J3op.Append);
        matrix.Vxlm(rotationAngle,J3op.Append);
        matrix.SxlJ(bounds.Center ,J3op.Append);
        return new Path{Data = data, LayoutTransform = new MatrixTransform((Matrix)matrix), Fill = iconForegroundBrush};
    }

    /// <summary>
    /// Maps each directional variant to a rotation of the shared base glyph: left variants by pi,
    /// down by pi/2, up by -pi/2, and all others stay unrotated.
    /// </summary>
    private static double GetIconRotation(GroupNodeStyleIconType iconType)
    {
        switch (iconType)
        {
            case GroupNodeStyleIconType.ChevronLeft:
            case GroupNodeStyleIconType.TriangleLeft:
                return Math.PI;
            case GroupNodeStyleIconType.ChevronDown:
            case GroupNodeStyleIconType.TriangleDown:
                return Math.PI * 0.5;
            case GroupNodeStyleIconType.ChevronUp:
            case GroupNodeStyleIconType.TriangleUp:
                return -Math.PI * 0.5;
            default:
                return 0;
        }
    }

    /// <summary>
    /// The background shape from g3Q8.o3Qf uses the same 20-unit design size, so the factor 0.05
    /// equals width/20. It is only scaled, not translated; for example, width 16 gives 0.8. Returns
    /// null when the shape type is None or the brush is missing.
    /// </summary>
    private Shape CreateIconBackground(RectD bounds)
    {
        var type = l012();
        var brush = E016();
        if(type == GroupNodeStyleIconBackgroundShape.None || brush == null)
            return null;
        var sizeRatio = bounds.Width * 0.05;
        return new Path{Data = g3Q8.o3Qf(type), LayoutTransform = new ScaleTransform(sizeRatio, sizeRatio),
            Fill = brush};
    }

    /// <summary>
    /// Returns the icon square in node-local coordinates, or RectD.Empty when there is no icon type
    /// or the style size is not positive. It reads the tabPosition field, so t0Sm or HitsIcon must
    /// have refreshed it. The icon sits inset plus offset from the corner selected by the tab and
    /// icon positions. Example: a top tab on a 100-wide node with inset 4, offset 2, size 12 and a
    /// trailing icon gives x = 100 - 4 - 2 - 12 = 82 and y = 6.
    /// </summary>
    private RectD GetIconBounds(GroupNodeStyleIconType iconType, GroupNodeStyleIconPosition iconPosition)
    {
        if (iconType == GroupNodeStyleIconType.None)
            return RectD.Empty;
        double size = W010();
        if (size <= 0)
            return RectD.Empty;
        double offsetX = R01k();
        // The same offset applies on both axes.
        double offsetY = offsetX;
        bool leading = iconPosition == GroupNodeStyleIconPosition.Leading;
        GxoV layout = Layout;
        double width = layout.Width;
        double height = layout.Height;
        double inset = l019();
        double x, y;
        switch (tabPosition)
        {
            case GroupNodeStyleTabPosition.BottomLeading:
            case GroupNodeStyleTabPosition.BottomTrailing:
            case GroupNodeStyleTabPosition.Bottom:
                x = leading ? inset + offsetX : width - inset - offsetX - size;
                y = height - inset - offsetY - size;
                break;
            case GroupNodeStyleTabPosition.RightLeading:
            case GroupNodeStyleTabPosition.RightTrailing:
            case GroupNodeStyleTabPosition.Right:
                x = width - inset - offsetX - size;
                y = leading ? inset + offsetY : height - inset - offsetY - size;
                break;
            case GroupNodeStyleTabPosition.LeftLeading:
            case GroupNodeStyleTabPosition.LeftTrailing:
            case GroupNodeStyleTabPosition.Left:
                x = inset + offsetX;
                y = leading ? inset + offsetY : height - inset - offsetY - size;
                break;
            // Top positions and None share this placement along the top edge.
            default:
                x = leading ? inset + offsetX : width - inset - offsetX - size;
                y = inset + offsetY;
                break;
        }
        return new RectD(x, y, size, size);
    }

    /// <summary>
    /// Content area in node-local coordinates: the layout shrunk by inset on every side, minus the
    /// cached tab height on the tab's axis, with the origin pushed past the tab for top and left
    /// positions. Example: a 100 by 80 node with inset 4 and a top tab 20 high gives 4, 24, 92, 52.
    /// The range checks rely on each side's three positions being declared next to each other.
    /// </summary>
    private RectD GetContentAreaBounds(double inset)
    {
        GxoV layout = Layout;
        double currentTabHeight = tabHeight;
        double x = inset;
        double y = inset;
        double width = layout.Width - 2 * inset;
        double height = layout.Height - 2 * inset;
        var position = tabPosition;
        if (position != GroupNodeStyleTabPosition.None)
        {
            if (IsLeftOrRight(position))
                width -= currentTabHeight;
            else
                height -= currentTabHeight;
        }
        if (position >= GroupNodeStyleTabPosition.TopLeading && position <= GroupNodeStyleTabPosition.Top)
            y += currentTabHeight;
        else if (position >= GroupNodeStyleTabPosition.LeftLeading && position <= GroupNodeStyleTabPosition.Left)
            x += currentTabHeight;
        return new RectD(x, y, width, height);
    }

    /// <summary>
    /// Reuses the previous button when it carries an IconState and nothing that decides its shapes
    /// has changed. In that case it only passes the new bounds to dxTS.NxTe and refills the shapes;
    /// otherwise w01l builds a new button.
    /// </summary>
    [CanBeNull]
    protected virtual Visual Q01r(
        [Fxfb]BxAn context, bool expanded, RectD bounds,[CanBeNull]Visual oldVisual)
    {
        var button = oldVisual as Button;
        if (button != null)
        {
            var state = dxTS.RxTB<IconState>(button);
            if (state != null)
            {
                var icon = GetIconType(expanded);

                var bShape = l012();
                var bBrush = E016();
                var iBrush = v01v();
                if (!state.HasChanged(icon, bShape, bounds, bBrush, iBrush))
                {
                    dxTS.NxTe(button, (Rect)bounds);
                    var iconContent = button.Content;
                    // A Grid means both shapes exist, background at child 0 and glyph at child 1,
                    // as w01l added them. A single shape is the background when a background shape
                    // and brush are present, and the glyph otherwise.
                    if (iconContent is Grid grid)
                    {
                        ((Shape)grid.Children[0]).Fill = bBrush;
                        ((Shape)grid.Children[1]).Fill = iBrush;
                    }
                    else
                    {
                        ((Shape)iconContent).Fill = bShape != GroupNodeStyleIconBackgroundShape.None && bBrush != null ? bBrush : iBrush;
                    }
                    return oldVisual;
                }
            }
        }
        return w01l(context, expanded, bounds);
    }

    #region Lookups

    /// <summary>
    /// Each lookup below binds node and style only when the style is a GroupNodeStyle, recomputes
    /// the cached geometry with t0Sm and returns this. Any other style gets a fixed fallback object
    /// instead.
    /// </summary>
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public virtual mx2Q GetVisualCreator(INode node, Fxkm style)
    {
        if (style is zaldaNia.Graph.Styles.GroupNodeStyle p)
        {
            sgSI = p;
            ngSv = node;
            t0Sm();
            return this;
        }
        return fx2C.Ex2q;
    }
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public virtual Lx1I GetBoundsProvider(INode node, Fxkm style)
    {
        if (style is zaldaNia.Graph.Styles.GroupNodeStyle i)
        {
            sgSI = i;
            ngSv = node;
            t0Sm();
            return this;
        }
        return kxT5.QxT9;
    }
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public virtual ix1k GetHitTestable(INode node, Fxkm style)
    {
        if (style is zaldaNia.Graph.Styles.GroupNodeStyle l)
        {
            sgSI = l;
            ngSv = node;
            t0Sm();
            return this;
        }
        return Vxka.Yxkf;
    }
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public virtual ixDF GetMarqueeTestable(INode node, Fxkm style)
    {
        if (style is zaldaNia.Graph.Styles.GroupNodeStyle z)
        {
            sgSI = z;
            ngSv = node;
            t0Sm();
            return this;
        }
        return i37l.Q37o;
    }
    /// <summary>
    /// Visibility needs only the layout and the shadow flag, which CalculateBounds reads directly,
    /// so this lookup binds without calling t0Sm.
    /// </summary>
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public virtual v3CP GetVisibilityTestable(INode node, Fxkm style)
    {
        if (style is zaldaNia.Graph.Styles.GroupNodeStyle u){
            sgSI = u;
            ngSv = node;
            return this;
        }
        return B375.p379;
    }

		/// <summary>
		/// Shape-geometry lookup with the same binding; other styles get
		/// VoidShapeGeometry.Instance.
		/// </summary>
		public virtual MxnN a04t(INode node,Fxkm style){if (style is zaldaNia.Graph.Styles.GroupNodeStyle f) {sgSI = f; ngSv = node;
			t0Sm();return this;} return VoidShapeGeometry.Instance;}

    /// <summary>
    /// Binds like the others but skips t0Sm; Lookup recomputes the geometry whenever it returns
    /// this.
    /// </summary>
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public virtual VxaX GetContext(INode node, Fxkm style)
    {
        if (style is zaldaNia.Graph.Styles.GroupNodeStyle t)
        {
            sgSI = t;
            ngSv = node;
            return this;
        }
        return hx8r.ix82;
    }



    /// <summary>
    /// Serves LxsH and P3Gr through small provider objects that hold the current style, and returns
    /// the bound style for GroupNodeStyle. For any type this class implements, it refreshes the
    /// geometry and returns this; anything else gets null.
    /// </summary>
    public virtual Object Lookup(Type type)
    {
        if (type == typeof(LxsH))
            return new SizeConstraintProvider(sgSI,this);
        if (type == typeof(zaldaNia.Graph.Styles.GroupNodeStyle))
            return sgSI;
        if (type == typeof(P3Gr))
            return new InsetsProvider(sgSI,this);
        if (type.IsInstanceOfType(this))
        {
            t0Sm();
            return this;
        }
        return null;
    }

    /// <summary>
    /// Captures the style at creation. Each call rebinds the renderer to the queried node through
    /// GetMinimumSize, so the answer does not depend on what the renderer was bound to in the
    /// meantime. The maximum is unbounded, and K04D returns RectD.Empty.
    /// </summary>
    private sealed class SizeConstraintProvider: LxsH{
        private readonly zaldaNia.Graph.Styles.GroupNodeStyle style;private readonly mggU renderer;
        public SizeConstraintProvider(zaldaNia.Graph.Styles.GroupNodeStyle style, mggU renderer){this.style=style;this.renderer=renderer;}
        public SizeD Q04p(INode node){return renderer.GetMinimumSize(node, style);}
        public SizeD L04X(INode node){return SizeD.Infinite;}
        public RectD K04D(INode node){return RectD.Empty;}
    }
    /// <summary>
    /// Same capture-and-rebind approach for the content insets, via GetInsets.
    /// </summary>
    private sealed class InsetsProvider: P3Gr{
        private readonly zaldaNia.Graph.Styles.GroupNodeStyle style;private readonly mggU renderer;
        internal InsetsProvider(zaldaNia.Graph.Styles.GroupNodeStyle style, mggU renderer){this.style=style;this.renderer=renderer;}
        public InsetsD b0e4(INode node){return renderer.GetInsets(node,style);}
    }

    #endregion

    /// <summary>
    /// Builds a new container translated to the layout's position, so all layers draw in node-local
    /// coordinates; returns null for a non-positive width or height. Layers are added bottom to
    /// top, and the values used are saved in a RenderState attached to the container for
    /// UpdateVisual.
    /// </summary>
    public virtual Visual CreateVisual(BxAn context)
    {
        GxoV layout = Layout;
        double x = layout.X;
        double y = layout.Y;
        double width = layout.Width;
        double height = layout.Height;
        if (width <= 0 || height <= 0) return null;
        double radius = cornerRadius;
        var position = tabPosition;
        double currentTabHeight = tabHeight;
        bool expanded = IsExpanded(ngSv);
        var container = new GroupNodeVisual{Transform = new TranslateTransform(x, y)};
        bool hasShadow = T01i();
        if (hasShadow)
        {
            var shadow = new r34n();
            ArrangeShadow(container, shadow, width, height, radius);
            container.Shadow = shadow;
        }
        bool transparent = IsContentAreaTransparent(expanded);
        Brush tabBackgroundBrush = O01U();
        bool hasTabBackground = tabBackgroundBrush != null;
        if (hasTabBackground)
            container.TabBackground = CreateTabBackground(width, height, radius, tabBackgroundBrush, transparent);
        bool hasTab = IsTabVisible(position, currentTabHeight);
        // The tab layer needs both a visible tab and a tab brush.
        if (hasTab && k01I() != null)
            container.Tab = CreateTab(transparent);
        Brush contentAreaBrush = U01N();
        // A collapsed node shows its content area only when the style asks for it.
        bool hasContentArea = contentAreaBrush != null && (I01T() | expanded);
        if (hasContentArea)
            container.ContentArea = CreateContentArea(contentAreaBrush);
        Pen pen = GetPen();
        // CreateOutline only strokes the tab geometry and the tab-background rectangle, so at
        // least one of them must be present.
        if (pen != null && (hasTab | hasTabBackground))
            container.Outline = CreateOutline(pen, width, height, radius, hasTab, hasTabBackground);
        // Icon bounds depend on the cached tabPosition and are relative to the container.
        RectD iconBounds = GetIconBounds(GetIconType(expanded), o011());
        container.Icon = w01l(context, expanded, iconBounds);
        var state = new RenderState();
        state.Update(layout, radius, position, tabWidth, currentTabHeight, s01q(), l019(), tabSpansFullWidth, HasRectangularOutline(), hasContentArea, hasShadow, transparent);
        dxTS.axTM(container, state);
        return container;
    }

    /// <summary>
    /// Reuses a container built by CreateVisual when it carries a RenderState; anything else is
    /// replaced by a fresh CreateVisual. Each layer is rebuilt only when the snapshot says its
    /// geometry changed. Otherwise only its brush or pen is reapplied, and the snapshot is updated
    /// at the end.
    /// </summary>
    public virtual Visual UpdateVisual(BxAn context, Visual oldVisual)
    {
        var container = oldVisual as GroupNodeVisual;
        if (container != null)
        {
            var state = dxTS.RxTB<RenderState>(container);
            if (state != null)
            {
                GxoV layout = Layout;
                double width = layout.Width;
                double height = layout.Height;
                bool expanded = IsExpanded(ngSv);
                // Moves the existing translation instead of replacing it.
                var translate = (TranslateTransform)container.RenderTransform;
                translate.X = layout.X;
                translate.Y = layout.Y;
                double radius = cornerRadius;
                // Reads the position from the style; after a lookup's t0Sm this equals the cached
                // tabPosition.
                var position = F01O();
                double currentTabWidth = tabWidth;
                double currentTabHeight = tabHeight;
                bool spansFullWidth = tabSpansFullWidth;
                bool rectangularOutline = HasRectangularOutline();
                bool hasShadow = T01i();
                // On a shadow change the existing shadow visual is reused and rearranged, or
                // removed when shadows are off.
                if (state.ShadowChanged(layout, radius, position, currentTabHeight, rectangularOutline, hasShadow))
                {
                    if (hasShadow)
                    {
                        var shadow = container.Shadow ?? new r34n();
                        ArrangeShadow(container, shadow, width, height, radius);
                        container.Shadow = shadow;
                    }
                    else
                    {
                        container.Shadow = null;
                    }
                }

                double inset = l019();
                bool transparent = IsContentAreaTransparent(expanded);
                Brush tabBackgroundBrush = O01U();
                bool hasTabBackground = tabBackgroundBrush != null;
                bool tabBackgroundChanged = false;
                if (hasTabBackground)
                {
                    Shape tabBackground = container.TabBackground;
                    // A missing tab background or a geometry change forces a rebuild, which is
                    // remembered for the outline decision below.
                    if (tabBackground == null || state.TabBackgroundChanged(layout, radius, position, inset, transparent))
                    {
                        tabBackgroundChanged = true;
                        container.TabBackground = CreateTabBackground(width, height, radius, tabBackgroundBrush, transparent);
                    }
                    else
                    {
                        tabBackground.Fill = tabBackgroundBrush;
                    }
                }
                else if (container.TabBackground != null)
                {
                    tabBackgroundChanged = true;
                    container.TabBackground = null;
                }

                double slope = s01q();
                bool hasTab = IsTabVisible(position, currentTabHeight);
                Brush tabBrush = k01I();
                bool tabChecked = false;
                bool tabChanged = false;
                // Without a tab brush the tab layer is dropped and tabChecked stays false, so the
                // outline step runs TabChanged itself.
                if (tabBrush != null)
                {
                    tabChecked = true;
                    // Rebuilds when a visible tab has no layer yet or when its geometry changed;
                    // for a tab that is no longer visible, the rebuild simply removes the layer.
                    if (container.Tab == null && hasTab || state.TabChanged(layout, radius, position, currentTabWidth, currentTabHeight, slope, inset, transparent))
                    {
                        tabChanged = true;
                        container.Tab = hasTab ? CreateTab(transparent) : null;
                    }
                    else if (container.Tab != null)
                    {
                        container.Tab.Fill = tabBrush;
                    }
                }
                else
                {
                    container.Tab = null;
                }

                Brush contentAreaBrush = U01N();
                bool hasContentArea = contentAreaBrush != null && (I01T() | expanded);
                // ContentAreaChanged also reports a content area that appeared or vanished, so
                // this branch both creates and removes the layer.
                if (state.ContentAreaChanged(layout, radius, position, currentTabHeight, inset, spansFullWidth, hasContentArea))
                {
                    container.ContentArea = hasContentArea ? CreateContentArea(contentAreaBrush) : null;
                }
                else if (container.ContentArea != null)
                {
                    container.ContentArea.Fill = contentAreaBrush;
                }

                Pen pen = GetPen();
                if (pen != null && (hasTab | hasTabBackground))
                {
                    Path outline = container.Outline;
                    // The outline contains the tab and tab-background geometry, so it is rebuilt
                    // when it is missing or when either of those layers was rebuilt. If the
                    // missing tab brush skipped the tab check above, a tab geometry change also
                    // triggers a rebuild. Otherwise only the pen is reapplied.
                    if (outline == null | tabBackgroundChanged | tabChanged ||
                        !tabChecked && state.TabChanged(layout, radius, position, currentTabWidth, currentTabHeight, slope, inset, transparent))
                    {
                        container.Outline = CreateOutline(pen, width, height, radius, hasTab, hasTabBackground);
                    }
                    else
                    {
                        dxTS.sxT0(outline, pen);
                    }
                }
                else
                {
                    container.Outline = null;
                }

                RectD iconBounds = GetIconBounds(GetIconType(expanded), o011());
                // Q01r reuses or replaces the icon button, and the Icon setter keeps it on top.
                container.Icon = Q01r(context, expanded, iconBounds, container.Icon);
                // The snapshot is refreshed here on the reuse path; CreateVisual writes its own.
                state.Update(layout, radius, position, currentTabWidth, currentTabHeight, slope, inset, spansFullWidth, rectangularOutline, hasContentArea, hasShadow, transparent);
                return container;
            }
        }
        return CreateVisual(context);
    }

    /// <summary>
    /// Places the shadow under the node's body. For a non-rectangular outline with a leading or
    /// trailing tab on the left or top, the shadow starts after the tab and is shortened by the tab
    /// height. Example: a 100 by 80 node with a TopLeading tab 20 high gets a shadow at 0, 20, 100,
    /// 60. Bottom and right tabs, and rectangular outlines, keep the full rectangle.
    /// </summary>
    private void ArrangeShadow(GroupNodeVisual container, r34n shadow, double width, double height, double radius){var x = 0d; var y = 0d; var shadowWidth=width;var shadowHeight=height; if(!HasRectangularOutline()){var currentTabHeight = tabHeight;
     var position=tabPosition;if(position==GroupNodeStyleTabPosition.LeftLeading|| position==GroupNodeStyleTabPosition.LeftTrailing){x=currentTabHeight;shadowWidth=width-currentTabHeight;}
        else if(position==GroupNodeStyleTabPosition.TopLeading|| position==GroupNodeStyleTabPosition.TopTrailing){y=currentTabHeight;shadowHeight=height-currentTabHeight;}}
        container.UpdateShadow(shadow, x, y, shadowWidth, shadowHeight, radius);}
    /// <summary>
    /// The tab background is the node's rounded rectangle, with the content area cut out when that
    /// area is drawn transparent.
    /// </summary>
    private Shape CreateTabBackground(double width, double height, double radius, Brush brush, bool cutOutContentArea){return CreatePath(CreateTabBackgroundGeometry(width,height,radius,cutOutContentArea),brush);}
    /// <summary>
    /// When no cut-out is wanted, the excluded geometry is null.
    /// </summary>
    private Geometry CreateTabBackgroundGeometry(double width, double height, double radius, bool cutOutContentArea){const GeometryCombineMode mode=GeometryCombineMode.Exclude;
        var rectangle=CreateRectangleGeometry(width, height, radius);Geometry contentArea;if(!cutOutContentArea) contentArea=null;else contentArea=CreateContentAreaGeometry();return new CombinedGeometry(mode, rectangle, contentArea);}
    private Shape CreateContentArea(Brush brush){return CreatePath(CreateContentAreaGeometry(),brush);}
    /// <summary>
    /// Returns null when insets or the tab leave no positive content area. A plain rounded
    /// rectangle is used unless the tab spans the full side and the outer corners are rounded. In
    /// that case the top follows the outer corner arc if that arc reaches below the tab band and
    /// the inset; otherwise the top stays flat and only the opposite corners are rounded.
    /// </summary>
    private Geometry CreateContentAreaGeometry()
    {
        var inset = Math.Max(l019(), 0.0);
        var bounds = GetContentAreaBounds(inset);
        if (bounds.Width > 0.0 && bounds.Height > 0.0)
        {
            var radius = GetContentAreaCornerRadius(inset);
            var outerRadius = cornerRadius;
            if (!tabSpansFullWidth || tabPosition == GroupNodeStyleTabPosition.None || !(outerRadius > 0))
                return CreateRectangleGeometry(bounds, radius);
            if (outerRadius > tabHeight + inset && radius > 0)
                return CreateArcTopContentAreaGeometry(outlinePath, bounds, radius);
            return CreateFlatTopContentAreaGeometry(outlinePath, bounds, radius);
        }
        return null;
    }

    /// <summary>
    /// The inner radius is the outer radius minus the inset. It never drops below 2 when the outer
    /// radius exceeds 2, and never below half the outer radius otherwise. Examples: radius 10 with
    /// inset 4 gives 6; radius 10 with inset 9 gives 2; radius 1.5 with inset 4 gives 0.75.
    /// </summary>
    private double GetContentAreaCornerRadius(double inset)
    {
        var radius = cornerRadius;
        double result = Math.Max(radius - inset, 0);
        if (radius > 2.0)
            result = Math.Max(result, 2);
        else
            result = Math.Max(result, radius * .5);
        return result;
    }

    /// <summary>
    /// Draws the arc-topped content area for a top tab and maps it onto the other sides. Left and
    /// right tabs draw into bounds rotated by GetRotatedBounds and are rotated back; bottom tabs
    /// are mirrored by CreateRotation.
    /// </summary>
    private Geometry CreateArcTopContentAreaGeometry(dxfu path, RectD bounds, double radius)
    {
        var position = tabPosition; var outerRadius = cornerRadius; var currentTabHeight = tabHeight;
        if (position != GroupNodeStyleTabPosition.None)
        {
            if (IsLeftOrRight(position))
            {
                var boundsRotated = GetRotatedBounds(position, bounds);
                AppendArcTopContentArea(path, outerRadius, currentTabHeight, boundsRotated, radius);
                path.Transform(CreateRotation(position, bounds));
            }
            else
            {
                AppendArcTopContentArea(path, outerRadius, currentTabHeight, bounds, radius);
                if (position >= GroupNodeStyleTabPosition.BottomLeading)
                    path.Transform(CreateRotation(position, bounds));
            }
        }
        return path.dxdx(null, PV10.Nonzero);
    }

    /// <summary>
    /// The tabWidth parameter receives the outer corner radius from its callers, and tabHeight
    /// receives the cached tab height. The outline starts at the bottom centre, rounds the
    /// bottom-left corner, and runs up the left side to offsetY. It then follows an arc onto the
    /// top edge, crosses it, comes down a matching arc on the right, and rounds the bottom-right
    /// corner.
    /// </summary>
    private void AppendArcTopContentArea(dxfu path, double tabWidth, double tabHeight,
        RectD bounds, double radius)
    {
        var left = bounds.X;
        var top = bounds.Y;
        var right = left + bounds.Width;
        var bottom = top + bounds.Height;
        var inset = l019();
        var a = tabWidth - tabHeight - inset;
        var hd = Math.Sqrt((radius * radius) - (a * a));
        var cx = tabWidth - hd;
        var x1 = left - inset + cx;
        var m = (left - x1) / a;
        var topEnd = cx - inset;

        var yIntersect = bounds.Y - m * hd;
        // For a top tab, bounds.Y equals inset plus tab height, so offsetY equals the outer corner
        // radius: the height where the node's own corner arc ends.
        var offsetY = bounds.Y - tabHeight - inset + tabWidth;

        path.gxd7();
        path.Ixd0((left + right) * 0.5, bottom);
        path.LineTo(left + radius, bottom);
        AppendQuarterArc(path, left + radius, bottom, left, bottom - radius);
        path.LineTo(left, offsetY);
        G39l.E39r(path, radius, left, offsetY, left,yIntersect, left+topEnd, top);
        path.LineTo(right-topEnd, top);
        G39l.E39r(path, radius, right - topEnd, top, right, yIntersect, right, offsetY);
        path.LineTo(right, bottom - radius);
        AppendQuarterArc(path, right, bottom - radius, right - radius, bottom);
        path.Close();
    }

    /// <summary>
    /// Content area whose edge facing the full-width tab has square corners and whose other two
    /// corners are rounded. The radius is capped at the area's height; for example, a 3-high area
    /// with radius 6 uses 3. It is drawn top-oriented in rotated bounds and transformed for every
    /// position after Top.
    /// </summary>
    private Geometry CreateFlatTopContentAreaGeometry(dxfu path, RectD bounds,double radius)
    {
        var p = tabPosition;
        var bounds2 = GetRotatedBounds(p, bounds);

        var left = bounds2.X;
        var top = bounds2.Y;
        var right = left + bounds2.Width;
        var bottom = top + bounds2.Height;
        var rem = Math.Min(bottom - top, radius);
        path.gxd7();
        path.Ixd0(left, top);
        path.LineTo(right, top);
        path.LineTo(right, bottom - rem);
        AppendQuarterArc(path, right, bottom - rem, right - rem, bottom);
        path.LineTo(left + rem, bottom);
        AppendQuarterArc(path, left + rem, bottom, left, bottom - rem);
        path.Close();
        if (p > GroupNodeStyleTabPosition.Top)
            path.Transform(CreateRotation(p, bounds2));
        return path.dxdx(null, PV10.Nonzero);
    }

    /// <summary>
    /// Transform about the centre of bounds: translate to the origin, mirror vertically for bottom
    /// positions, rotate by 1.5 pi for left or 0.5 pi for right positions, then translate back.
    /// Appending applies the steps in exactly that sequence.
    /// </summary>
    private static HxlH CreateRotation(GroupNodeStyleTabPosition position, RectD bounds)
    {
        bool mirror = position > GroupNodeStyleTabPosition.Top && position < GroupNodeStyleTabPosition.LeftLeading;
        bool rotate = IsLeftOrRight(position);
        var x = bounds.CenterX;
        var y = bounds.CenterY;
        var matrix = new HxlH();
        matrix.SxlJ(new PointD(-x, -y), J3op.Append);
        if (mirror)
            matrix.JxlT(1, -1, J3op.Append);
        if (rotate)
        {
            // Positions declared after Left are the right-hand ones.
            var angleFactor = position > GroupNodeStyleTabPosition.Left ? 0.5 : 1.5;
            matrix.Vxlm(Math.PI * angleFactor, J3op.Append);
        }
        matrix.SxlJ(new PointD(x, y), J3op.Append);
        return matrix;
    }

    /// <summary>
    /// Swaps width and height around the same centre for left and right tabs. Example: 10, 20, 40,
    /// 100 has centre 30, 70 and becomes -20, 50, 100, 40.
    /// </summary>
    private static RectD GetRotatedBounds(GroupNodeStyleTabPosition position, RectD bounds)
    {
        return IsLeftOrRight(position) ?
            new RectD(bounds.X + (bounds.Width*0.5)- (bounds.Height * 0.5),
            bounds.Y + (bounds.Height * 0.5) - (bounds.Width * 0.5), bounds.Height , bounds.Width)
            : bounds;
    }

    /// <summary>
    /// Stroke-only path with a null fill, grouping the tab geometry and, when a tab background is
    /// drawn, the full rounded rectangle.
    /// </summary>
    private Path CreateOutline(Pen pen,double width, double height, double radius, bool includeTab, bool includeRectangle)
    {
        var path = new GeometryGroup();
        if (includeTab)
            path.Children.Add(CreateTabGeometry());
        if (includeRectangle)
            path.Children.Add(CreateRectangleGeometry(width, height, radius));
        return CreatePath(path, null, pen);
    }
    private RectangleGeometry CreateRectangleGeometry(double width, double height, double radius)
    {return CreateRectangleGeometry(new RectD(0, 0, width, height), radius);}

    private static RectangleGeometry CreateRectangleGeometry(RectD bounds, double radius)
    {return new RectangleGeometry((Rect)bounds, radius, radius);}

    /// <summary>
    /// Stretch None keeps the geometry's own coordinates. The pen is applied through dxTS.sxT0,
    /// dxTS.NxTe receives a rectangle of maximal size, and the minimum size of 1 keeps the path
    /// from being zero-sized.
    /// </summary>
    private Path CreatePath(Geometry geometry, Brush brush, Pen pen=null)
    {var result = new Path{Stretch = Stretch.None, Data = geometry, ClipToBounds = false, Fill = brush};
        dxTS.sxT0(result, pen); dxTS.NxTe(result, new Rect(0, 0, double.MaxValue, double.MaxValue));
        result.MinWidth = result.MinHeight = 1;
        return result;
    }

    /// <summary>
    /// When the style makes the content area click-through and the node is expanded, a point inside
    /// the content area is a miss. The exception is an input mode that passes IsActiveMode or
    /// IsDraggingMode or is an Rg0F. All other points go to the outline test.
    /// </summary>
    public virtual bool IsHit(ex9E context, PointD location)
    {
        if (c01A() && IsExpanded(ngSv))
        {
            var mode = context.C0yJ;
            if (!IsActiveMode(mode) && !IsDraggingMode(mode) && !(mode is Rg0F) && IsInContentArea(location, context.R0Zr))
                return false;
        }
        return IsHitCore(location, context.R0Zr);
    }

    private static bool IsActiveMode(qx6N mode)
    {
        var candidate = mode as ygMP;
        return candidate != null && candidate.R0kG();
    }

    private static bool IsDraggingMode(qx6N mode)
    {
        var candidate = mode as Bg8w;
        return candidate != null && candidate.IsDragging;
    }

    /// <summary>
    /// Content bounds are node-local, so the location is first shifted by mxor.Rxoi of the layout.
    /// The tolerance is passed negated, the opposite sign from IsHitCore.
    /// </summary>
    private bool IsInContentArea(PointD location, double epsilon)
    {
        double inset = Math.Max(l019(), 0);
        RectD bounds = GetContentAreaBounds(inset);
        double radius = GetContentAreaCornerRadius(inset);
        return ContainsPoint(bounds, radius, location - mxor.Rxoi(Layout), -epsilon);
    }

    /// <summary>
    /// Intersects the segment from inner to outer with the node's outline. Rectangular outlines use
    /// the rounded or plain rectangle helpers. Otherwise the path's mxdg gives a factor along the
    /// segment, with infinity meaning no intersection. Example: factor 0.25 from 0,0 to 8,4 gives
    /// 2,1.
    /// </summary>
    public virtual PointD? v09M(PointD inner, PointD outer)
    {
        if (HasRectangularOutline())
        {
            if (cornerRadius > 0)
                return Oxrf.Lxr5(inner, outer, Layout, cornerRadius);
            RectD bounds = mxor.cxoI(Layout);
            return bounds.Oxrk(inner, outer);
        }
        double factor = GetOutlinePath().mxdg(inner, outer, 0);
        if (double.IsInfinity(factor))
            return null;
        return inner + (outer - inner) * factor;
    }

    /// <summary>
    /// Containment with zero tolerance, using the same rectangle-then-outline test as hit testing.
    /// </summary>
    public virtual bool V09B(PointD location)
    {
        return IsHitCore(location, 0);
    }

    /// <summary>
    /// In click-through mode the marquee must contain both mxor.Rxoi and mxor.bxoA of the layout
    /// rather than touch the outline. Otherwise the usual bounding-box and outline test applies.
    /// </summary>
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public virtual bool IsInBox(ex9E context, RectD rectangle)
    {
        if (c01A() && IsExpanded(ngSv))
        {
            GxoV layout = Layout;
            return rectangle.ExrU(mxor.Rxoi(layout), 0) && rectangle.ExrU(mxor.bxoA(layout), 0);
        }
        return IsInBoxCore(rectangle, context.R0Zr);
    }

    /// <summary>
    /// Cheap bounding-box rejection comes first; only tabbed outlines need the path test.
    /// </summary>
    private bool IsInBoxCore(RectD rectangle, double epsilon)
    {
        if (!IntersectsBox(Layout, rectangle, epsilon))
            return false;
        if (HasRectangularOutline())
            return true;
        return IsOutlineInBox(rectangle, epsilon);
    }

    private bool IsOutlineInBox(RectD rectangle, double epsilon)
    {
        return GetOutlinePath().DxLx((GxoV)rectangle, epsilon);
    }

    /// <summary>
    /// Lasso selection mirrors IsInBox. In click-through mode it tests the layout points with a
    /// fixed 0.5 tolerance instead of the context's; otherwise it falls back to the layout and
    /// outline tests.
    /// </summary>
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public bool IsInPath(ex9E context, dxfu lassoPath)
    {
        if (c01A() && IsExpanded(ngSv))
        {
            GxoV layout = Layout;
            double epsilon = 0.5;
            return lassoPath.Nxds(mxor.Rxoi(layout), epsilon) && !lassoPath.QxLK(mxor.cxoI(layout), epsilon);
        }
        return IsInPathCore(lassoPath, context.R0Zr);
    }

    private bool IsInPathCore(dxfu lassoPath, double epsilon)
    {
        if (!lassoPath.DxLx(Layout, epsilon))
            return false;
        if (HasRectangularOutline())
            return true;
        return IsOutlineInPath(lassoPath, epsilon);
    }

    private bool IsOutlineInPath(dxfu lassoPath, double epsilon)
    {
        return GetOutlinePath().vxdF(lassoPath, epsilon);
    }

    /// <summary>
    /// Rebuilds the shared path at the layout's absolute position; callers must use it before
    /// another geometry build.
    /// </summary>
    private dxfu GetOutlinePath()
    {
        GxoV layout = Layout;
        UpdateOutlinePath(outlinePath, layout.X, layout.Y);
        return outlinePath;
    }

    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public virtual bool IsVisible(rxOl context, RectD rectangle)
    {
        return IntersectsBox((GxoV)CalculateBounds(), rectangle, 0);
    }

    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public virtual RectD GetBounds(rxOl context)
    {
        return CalculateBounds();
    }

    /// <summary>
    /// The shadow adds 16 to width and height only, extending the bounds right and down. Example: a
    /// 100 by 80 node at 10, 10 with a shadow gives 10, 10, 116, 96.
    /// </summary>
    private RectD CalculateBounds()
    {
        double shadowExtent = T01i() ? 16 : 0;
        GxoV layout = Layout;
        return new RectD(layout.X, layout.Y, layout.Width + shadowExtent, layout.Height + shadowExtent);
    }

    /// <summary>
    /// Unlike GetOutlinePath this returns a new path, so callers may keep it. Rectangular outlines
    /// become a rounded or plain rectangle path, and tabbed ones the full outline.
    /// </summary>
    public virtual dxfu D09b()
    {
        GxoV layout = Layout;
        if (HasRectangularOutline())
        {
            if (cornerRadius > 0)
                return dxfu.mxLl(layout.X, layout.Y, layout.Width, layout.Height, cornerRadius);
            var rectanglePath = new dxfu(4);
            rectanglePath.VxdB(layout, false);
            return rectanglePath;
        }
        var path = new dxfu(16);
        UpdateOutlinePath(path, layout.X, layout.Y);
        return path;
    }

    /// <summary>
    /// Derives the cached geometry from the bound style and node layout. Width and height are
    /// swapped for left and right tabs, so everything after treats the tab as lying on the top
    /// edge. Tab height is clamped between 0 and the normalized height, and forced to 0 for None.
    /// The radius limit depends on the tab kind, and the tab radius is at most half the tab height.
    /// A partial tab's width is clamped so both of its corners fit. Must run after sgSI and ngSv
    /// are set and before any geometry is built.
    /// </summary>
    protected virtual void t0Sm()
    {
        GxoV layout = Layout;
        double width = layout.Width;
        double height = layout.Height;
        var position = F01O();
        if (IsLeftOrRight(position))
        {
            double swap = width;
            width = height;
            height = swap;
        }
        bool noTab = position == GroupNodeStyleTabPosition.None;
        bool fullSide = IsFullSideTab(position);
        double currentTabWidth = Math.Max(CalculateTabWidth(), 0);
        double currentTabHeight = noTab ? 0 : Math.Max(Math.Min(N01C(), height), 0);
        // Compares the measured width, not the clamped one, and compares the style width exactly
        // against zero.
        tabSpansFullWidth = currentTabWidth == 0 && y01Q() == 0;
        double radius = n014();
        if (tabSpansFullWidth)
        {
            // A full-width band leaves two corners beside the body, so the radius must fit half of
            // the height left below the tab and half the width.
            radius = Math.Min(radius, (height - currentTabHeight) * 0.5);
            radius = Math.Min(radius, width * 0.5);
            radius = Math.Max(radius, 0);
        }
        else if (fullSide)
        {
            // Full-side tabs cover the whole rectangle, so only the smaller dimension limits the
            // radius.
            radius = Math.Min(radius, Math.Min(width, height) * 0.5);
            radius = Math.Max(radius, 0);
        }
        else
        {
            // A partial tab needs room for its own corners: the radius is at most a quarter of the
            // width and half the tab width. Example: width 200, height 100, tab height 24, style
            // radius 10 and tab width 60 keep radius 10 and tab radius 10. The tab width stays at
            // 60, inside the range 20 to 180.
            radius = Math.Min(radius, (height - currentTabHeight) * 0.5);
            radius = Math.Min(radius, width * 0.25);
            radius = Math.Min(radius, currentTabWidth * 0.5);
            radius = Math.Max(radius, 0);
        }
        double tabRadius = radius;
        if (currentTabHeight > 0)
            tabRadius = Math.Min(radius, currentTabHeight * 0.5);
        if (!tabSpansFullWidth)
        {
            // None and full-side tabs take the whole normalized width; with tabSpansFullWidth the
            // width stays zero.
            if (noTab | fullSide)
                currentTabWidth = width;
            else
                currentTabWidth = Math.Min(Math.Max(currentTabWidth, radius + tabRadius), width - radius - tabRadius);
        }
        cornerRadius = radius;
        tabCornerRadius = tabRadius;
        tabHeight = currentTabHeight;
        tabWidth = currentTabWidth;
        tabPosition = position;
        normalizedWidth = width;
        normalizedHeight = height;
    }

    /// <summary>
    /// A fixed size policy or no tab uses the style's tab width. Otherwise each label with an m3TU
    /// layout parameter is measured with the placeholder label, widened by twice the inset when its
    /// model sets ConsiderTabInset, and grouped by parameter.a(). The first group yields a width of
    /// at least the style width. The second group is used only when the first is empty and yields a
    /// width of at most the style width.
    /// </summary>
    private double CalculateTabWidth()
    {
        if (O017() == GroupNodeStyleTabSizePolicy.Fixed)
            return y01Q();
        var position = F01O();
        if (position == GroupNodeStyleTabPosition.None)
            return y01Q();
        INode groupNode = ngSv;
        YxkF dummyLabel = measureLabel;
        dummyLabel.Owner = groupNode;
        bool hasTabLabels = false;
        double tabLabelWidth = 0;
        bool hasBackgroundLabels = false;
        double backgroundLabelWidth = 0;
        double insets = 2 * l019();
        foreach (sxyv label in groupNode.Labels)
        {
            var parameter = label.LayoutParameter as m3TU;
            if (parameter == null)
                continue;
            // Only the text is copied; the label's own style renderer does the measuring.
            dummyLabel.Text = label.Text;
            SizeD preferredSize = label.Style.Renderer.GetPreferredSize(dummyLabel, label.Style);
            double labelWidth = preferredSize.Width;
            if (((GroupNodeLabelModel)parameter.G0Lv()).ConsiderTabInset)
                labelWidth += insets;
            if (parameter.a())
            {
                hasTabLabels = true;
                tabLabelWidth = Math.Max(tabLabelWidth, labelWidth);
            }
            else
            {
                hasBackgroundLabels = true;
                backgroundLabelWidth = Math.Max(backgroundLabelWidth, labelWidth);
            }
        }
        // Clears the placeholder's owner so it no longer refers to the node.
        dummyLabel.Owner = null;
        double result = 0;
        if (hasTabLabels)
            result = GetTabWidthForLabels(groupNode, position, tabLabelWidth, true);
        else if (hasBackgroundLabels)
            result = GetTabWidthForLabels(groupNode, position, backgroundLabelWidth, false);
        if (hasTabLabels)
            return Math.Max(result, y01Q());
        if (hasBackgroundLabels)
            return Math.Min(result, y01Q());
        return y01Q();
    }

    /// <summary>
    /// slopeExtent is the run of the sloped tab edge, tab height times slope; iconExtent covers
    /// icon size, offset and two insets. For the first label group the tab holds the label, plus
    /// the icon when the icon is at the tab's end, or is capped by the room left when it is not.
    /// For the second group the tab gets what remains of the side after the label, slope and icon
    /// or corner radius. Example without an icon: side 200, tab height 20, slope 0.5, label 80,
    /// radius 8 give 102.
    /// </summary>
    private double GetTabWidthForLabels(INode groupNode, GroupNodeStyleTabPosition position, double labelWidth, bool inTab)
    {
        double side = IsLeftOrRight(position) ? groupNode.Layout.Height : groupNode.Layout.Width;
        double slopeExtent = N01C() * s01q();
        double iconSize = W010();
        if (GetIconType(IsExpanded(groupNode)) != GroupNodeStyleIconType.None && iconSize > 0)
        {
            double iconExtent = Math.Max(iconSize + R01k() + 2 * l019(), 0);
            // True when the icon is at the end of the side opposite the tab.
            bool iconOnOtherSide = IsLeading(position) != (o011() == GroupNodeStyleIconPosition.Leading);
            if (inTab)
            {
                if (iconOnOtherSide)
                    return Math.Min(labelWidth, side - slopeExtent - iconExtent);
                return labelWidth + iconExtent;
            }
            if (iconOnOtherSide)
                return side - labelWidth - iconExtent - slopeExtent;
            return Math.Max(iconExtent, side - labelWidth - slopeExtent);
        }
        if (inTab)
            return labelWidth;
        return side - labelWidth - slopeExtent - n014();
    }

    /// <summary>
    /// Computes the placement rectangle for one of the node's labels. It rebinds to the label's
    /// owner and computes geometry and tab points at 0,0, so tabBaseX is node-local. It then finds
    /// the label's start and end along the tab side, pushed past an icon at either end and by the
    /// inset when considerInset is set. Example: a TopTrailing tab 60 wide on a 200-wide node with
    /// inset 4 and no icon places a first-group label between 144 and 196, a length of 52.
    /// </summary>
    internal qxot ygSx(GroupNodeStyle groupStyle, sxyv label, m3TU parameter, bool considerInset)
    {
        sgSI = groupStyle;
        ngSv = (INode)label.Owner;
        t0Sm();
        CalculateTabPoints(0, 0);
        GxoV layout = Layout;
        double inset = considerInset ? l019() : 0;
        double currentTabWidth = tabWidth;
        double currentTabHeight = tabHeight;
        double tabBase = tabBaseX;
        var iconPosition = o011();
        bool leadingIcon = iconPosition == GroupNodeStyleIconPosition.Leading;
        bool trailingIcon = GroupNodeStyleIconPosition.Trailing == iconPosition;
        var iconType = IsExpanded(ngSv) ? U01H() : E01J();
        RectD iconBounds = GetIconBounds(iconType, iconPosition);
        bool hasIcon = !iconBounds.vxrX();
        // Icon flags only count when the icon rectangle is not empty.
        leadingIcon &= hasIcon;
        trailingIcon &= hasIcon;
        // Label height is the tab height minus the inset, or the full tab height when
        // considerInset is false.
        double labelHeight = currentTabHeight - inset;
        bool inTab = parameter.a();
        var position = tabPosition;
        bool vertical = IsLeftOrRight(position);
        double side = vertical ? layout.Height : layout.Width;
        double iconEnd = vertical ? iconBounds.kxrY : iconBounds.QxrF;
        double iconStart = vertical ? iconBounds.Y : iconBounds.X;
        bool trailingTab = position == GroupNodeStyleTabPosition.TopTrailing || position == GroupNodeStyleTabPosition.BottomTrailing
            || position == GroupNodeStyleTabPosition.LeftTrailing || position == GroupNodeStyleTabPosition.RightTrailing;
        double start, end;
        // Outlines are built with the tab at the trailing end and mirrored for leading positions,
        // so a leading tab's sloped edge lies at side minus tabBaseX.
        if (IsLeading(position))
        {
            if (inTab)
            {
                start = (leadingIcon ? iconEnd : 0) + inset;
                end = (trailingIcon ? Math.Min(iconStart, currentTabWidth) : currentTabWidth) - inset;
            }
            else
            {
                start = (leadingIcon ? Math.Max(iconEnd, side - tabBase) : side - tabBase) + inset;
                end = (trailingIcon ? iconStart : side) - inset;
            }
        }
        else if (trailingTab)
        {
            if (inTab)
            {
                start = (leadingIcon ? Math.Max(iconEnd, side - currentTabWidth) : side - currentTabWidth) + inset;
                end = (trailingIcon ? iconStart : side) - inset;
            }
            else
            {
                start = (leadingIcon ? iconEnd : 0) + inset;
                end = (trailingIcon ? Math.Min(iconStart, tabBase) : tabBase) - inset;
            }
        }
        else
        {
            // Full-side tabs and None use the whole side between any icons.
            start = (leadingIcon ? iconEnd : 0) + inset;
            end = (trailingIcon ? iconStart : side) - inset;
        }
        // A negative span collapses to zero length.
        double length = Math.Max(end - start, 0);
        // The final two arguments are 0,-1 for top and bottom sides, -1,0 for left and 1,0 for
        // right. Left positions anchor at layout.Y plus end rather than plus start.
        switch (position)
        {
            case GroupNodeStyleTabPosition.TopLeading:
            case GroupNodeStyleTabPosition.TopTrailing:
            case GroupNodeStyleTabPosition.Top:
                return new m3lT(layout.X + start, layout.Y + currentTabHeight, length, labelHeight, 0, -1);
            case GroupNodeStyleTabPosition.BottomLeading:
            case GroupNodeStyleTabPosition.BottomTrailing:
            case GroupNodeStyleTabPosition.Bottom:
                return new m3lT(layout.X + start, layout.Y + layout.Height - inset, length, labelHeight, 0, -1);
            case GroupNodeStyleTabPosition.LeftLeading:
            case GroupNodeStyleTabPosition.LeftTrailing:
            case GroupNodeStyleTabPosition.Left:
                return new m3lT(layout.X + currentTabHeight, layout.Y + end, length, labelHeight, -1, 0);
            case GroupNodeStyleTabPosition.RightLeading:
            case GroupNodeStyleTabPosition.RightTrailing:
            case GroupNodeStyleTabPosition.Right:
                return new m3lT(layout.X + layout.Width - currentTabHeight, layout.Y + start, length, labelHeight, 1, 0);
            default:
                // Without a tab the rectangle's height is the node height minus two insets.
                return new m3lT(layout.X + start, layout.Y + layout.Height - inset, length, layout.Height - inset * 2, 0, -1);
        }
    }

    /// <summary>
    /// Rebinds to the node, refreshes geometry and takes the larger of the content-area minimum and
    /// the tab minimum on each axis. With no tab, only the icon is considered.
    /// </summary>
    private SizeD GetMinimumSize(INode groupNode, GroupNodeStyle groupStyle)
    {
        sgSI = groupStyle;
        ngSv = groupNode;
        t0Sm();
        var position = tabPosition;
        SizeD contentAreaSize = GetMinimumContentAreaSize(position);
        SizeD tabSize = position == GroupNodeStyleTabPosition.None ? GetMinimumIconSize(groupNode) : GetMinimumTabSize(groupNode, position);
        return new SizeD(Math.Max(contentAreaSize.Width, tabSize.Width), Math.Max(contentAreaSize.Height, tabSize.Height));
    }

    /// <summary>
    /// The style's minimum content size, clamped at zero, plus the inset on both sides and the
    /// style tab height on the tab's axis. Example: minimum 50 by 30, inset 4 and a top tab 20 high
    /// give 58 by 58.
    /// </summary>
    private SizeD GetMinimumContentAreaSize(GroupNodeStyleTabPosition position)
    {
        SizeD minimum = N015();
        double inset = Math.Max(l019(), 0);
        double currentTabHeight = Math.Max(N01C(), 0);
        double width = Math.Max(minimum.Width, 0) + inset + inset;
        double height = Math.Max(minimum.Height, 0) + inset + inset;
        if (IsLeftOrRight(position))
            width += currentTabHeight;
        else if (position != GroupNodeStyleTabPosition.None)
            height += currentTabHeight;
        return new SizeD(width, height);
    }

    /// <summary>
    /// Icon size plus offset, clamped at zero, plus an inset on each side; zero when no icon is
    /// shown.
    /// </summary>
    private SizeD GetMinimumIconSize(INode groupNode)
    {
        double iconSize = Math.Max(W010(), 0);
        if (GetIconType(IsExpanded(groupNode)) != GroupNodeStyleIconType.None && iconSize > 0)
        {
            double inset = Math.Max(l019(), 0);
            double offset = R01k();
            double size = Math.Max(iconSize + offset, 0) + 2 * inset;
            return new SizeD(size, size);
        }
        return new SizeD(0, 0);
    }

    /// <summary>
    /// Length runs along the tab's side and thickness across it. A partial tab needs its fixed
    /// width (only under the fixed policy) or at least the inset, plus the slope run, plus room for
    /// the corners or an icon. Thickness is the tab height plus two insets, or the icon's space if
    /// larger. Example: a full-side tab with no icon, inset 4, radius 10 and tab height 20 gives
    /// length 8 + 20 = 28 and thickness 28.
    /// </summary>
    private SizeD GetMinimumTabSize(INode groupNode, GroupNodeStyleTabPosition position)
    {
        double slope = Math.Max(s01q(), 0);
        double inset = Math.Max(l019(), 0);
        double fixedWidth = O017() == GroupNodeStyleTabSizePolicy.Fixed ? tabWidth : 0;
        double currentTabHeight = tabHeight;
        double radius = Math.Max(n014(), 0);
        double tabRadius = Math.Min(radius, currentTabHeight * 0.5);
        double cornerExtent = Math.Max(inset, radius + tabRadius);
        bool fullSide = IsFullSideTab(position);
        double length = fullSide ? 2 * inset : Math.Max(fixedWidth, inset) + slope * currentTabHeight;
        double thickness = currentTabHeight + inset * 2;
        double iconSize = W010();
        if (GetIconType(IsExpanded(groupNode)) == GroupNodeStyleIconType.None || !(iconSize > 0))
        {
            length += cornerExtent;
        }
        else
        {
            // When the icon shares the corner's end, both must fit one after the other. Otherwise
            // only the larger of icon extent and corner extent is added.
            bool iconBesideCorner = fullSide || IsLeading(position) == (o011() == GroupNodeStyleIconPosition.Leading);
            double offset = R01k();
            double iconExtent = Math.Max(iconSize + offset, 0);
            double iconSpace = iconExtent + 2 * inset;
            if (iconBesideCorner)
                length = Math.Max(length, iconSpace) + cornerExtent;
            else
                length = Math.Max(length, 2 * inset) + Math.Max(iconExtent, cornerExtent);
            thickness = Math.Max(thickness, iconSpace);
        }
        if (IsLeftOrRight(position))
            return new SizeD(thickness, length);
        return new SizeD(length, thickness);
    }

    /// <summary>
    /// Adds the tab inset on all sides, and the tab height on the tab's side, to the style's
    /// content insets. It reads the style directly without t0Sm, so the tab height is only clamped
    /// at zero, not to the node size. Example: insets of 5, tab inset 4 and a top tab 20 high give
    /// 9, 29, 9, 9.
    /// </summary>
    private InsetsD GetInsets(INode groupNode, GroupNodeStyle groupStyle)
    {
        sgSI = groupStyle;
        ngSv = groupNode;
        InsetsD insets = n01o();
        double inset = l019();
        var position = F01O();
        double currentTabHeight = position == GroupNodeStyleTabPosition.None ? 0 : Math.Max(N01C(), 0);
        switch (position)
        {
            case GroupNodeStyleTabPosition.TopLeading:
            case GroupNodeStyleTabPosition.TopTrailing:
            case GroupNodeStyleTabPosition.Top:
                return new InsetsD(insets.Left + inset, insets.Top + inset + currentTabHeight, insets.Right + inset, insets.Bottom + inset);
            case GroupNodeStyleTabPosition.BottomLeading:
            case GroupNodeStyleTabPosition.BottomTrailing:
            case GroupNodeStyleTabPosition.Bottom:
                return new InsetsD(insets.Left + inset, insets.Top + inset, insets.Right + inset, insets.Bottom + inset + currentTabHeight);
            case GroupNodeStyleTabPosition.LeftLeading:
            case GroupNodeStyleTabPosition.LeftTrailing:
            case GroupNodeStyleTabPosition.Left:
                return new InsetsD(insets.Left + inset + currentTabHeight, insets.Top + inset, insets.Right + inset, insets.Bottom + inset);
            case GroupNodeStyleTabPosition.RightLeading:
            case GroupNodeStyleTabPosition.RightTrailing:
            case GroupNodeStyleTabPosition.Right:
                return new InsetsD(insets.Left + inset, insets.Top + inset, insets.Right + inset + currentTabHeight, insets.Bottom + inset);
            default:
                return new InsetsD(insets.Left + inset, insets.Top + inset, insets.Right + inset, insets.Bottom + inset);
        }
    }

    /// <summary>
    /// GetIconBounds reads the cached position, so it is refreshed from the style before the test.
    /// </summary>
    private bool HitsIcon([Fxfb] ex9E context, PointD location)
    {
        tabPosition = F01O();
        return IsOnIcon(location, context.R0Zr);
    }

    /// <summary>
    /// An icon counts only when one of its brushes is set. The location is made node-local, as in
    /// IsInContentArea.
    /// </summary>
    private bool IsOnIcon(PointD location, double epsilon)
    {
        bool hasIcon = E016() != null || v01v() != null;
        if (!hasIcon)
            return false;
        return GetIconBounds(GetIconType(IsExpanded(ngSv)), o011()).ExrU(location - mxor.Rxoi(Layout), epsilon);
    }

    /// <summary>
    /// Runs the toggle command for the bound node against context.Q0Zo, as the icon button does.
    /// </summary>
    private void ToggleExpansion([Fxfb] ex9E context, PointD location)
    {
        ((RoutedCommand)GraphCommands.ToggleExpansionState).Execute(ngSv, (IInputElement)context.Q0Zo);
    }

    /// <summary>
    /// Overridable accessors for the bound style's settings. Everything above reads the style
    /// through them, so a subclass can vary the values per node.
    /// </summary>
    protected virtual InsetsD n01o() { return sgSI.ContentAreaInsets; }
    protected virtual SizeD N015() { return sgSI.MinimumContentAreaSize; }
    protected virtual double n014() { return sgSI.CornerRadius; }
    protected virtual double l019() { return sgSI.TabInset; }
    protected virtual double y01Q() { return sgSI.TabWidth; }
    protected virtual double N01C() { return sgSI.TabHeight; }
    protected virtual double s01q() { return sgSI.TabSlope; }
    protected virtual GroupNodeStyleTabPosition F01O() { return sgSI.TabPosition; }
    protected virtual GroupNodeStyleTabSizePolicy O017() { return sgSI.TabSizePolicy; }
    [CanBeNull] protected virtual Brush O01U() { return sgSI.TabBackgroundBrush; }
    [CanBeNull] protected virtual Brush U01N() { return sgSI.ContentAreaBrush; }
    [CanBeNull] protected virtual Brush k01I() { return sgSI.TabBrush; }
    [CanBeNull] protected virtual Pen GetPen() { return sgSI.Pen; }
    protected virtual bool T01i() { return sgSI.DrawShadow; }
    [CanBeNull] protected virtual Brush E016() { return sgSI.IconBackgroundBrush; }
    [CanBeNull] protected virtual Brush v01v() { return sgSI.IconForegroundBrush; }
    protected virtual GroupNodeStyleIconBackgroundShape l012() { return sgSI.IconBackgroundShape; }
    protected virtual GroupNodeStyleIconType U01H() { return sgSI.GroupIcon; }
    protected virtual GroupNodeStyleIconType E01J() { return sgSI.FolderIcon; }
    protected virtual GroupNodeStyleIconPosition o011() { return sgSI.IconPosition; }
    protected virtual double W010() { return sgSI.IconSize; }
    protected virtual double R01k() { return sgSI.IconOffset; }
    protected virtual bool c01A() { return sgSI.HitTransparentContentArea; }
    protected virtual bool I01T() { return sgSI.ShowFolderContentArea; }

    /// <summary>
    /// Full-side tabs count as visible even with zero height.
    /// </summary>
    private static bool IsTabVisible(GroupNodeStyleTabPosition position, double height)
    {
        return IsFullSideTab(position) || height > 0;
    }

    protected virtual bool m01p() { return sgSI.RenderTransparentContentArea; }

    /// <summary>
    /// Transparency requires the style flag; collapsed nodes are transparent only when their
    /// content area is shown.
    /// </summary>
    private bool IsContentAreaTransparent(bool expanded)
    {
        if (!m01p())
            return false;
        if (expanded)
            return true;
        return I01T();
    }

    /// <summary>
    /// Tests the rounded layout rectangle first; tabbed outlines also need the path test, so points
    /// in the empty corner beside a tab miss.
    /// </summary>
    private bool IsHitCore(PointD location, double epsilon)
    {
        if (!ContainsPoint(Layout, cornerRadius, location, epsilon))
            return false;
        if (HasRectangularOutline())
            return true;
        return IsOnOutline(location, epsilon);
    }

    /// <summary>
    /// Rounded rectangles use Oxrf.Nxr9, sharp ones mxor.sxoX.
    /// </summary>
    private static bool ContainsPoint(GxoV rectangle, double radius, PointD location, double epsilon)
    {
        if (radius > 0)
            return Oxrf.Nxr9(location, rectangle, radius, epsilon);
        return mxor.sxoX(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height, location.X, location.Y, epsilon);
    }

    /// <summary>
    /// Tests treat the node as its layout rectangle unless a tab background brush is set and the
    /// tab is a partial one. None and full-side positions always count as rectangular.
    /// </summary>
    private bool HasRectangularOutline()
    {
        if (O01U() == null)
            return true;
        var position = tabPosition;
        return position == GroupNodeStyleTabPosition.None || position == GroupNodeStyleTabPosition.Top
            || position == GroupNodeStyleTabPosition.Bottom || position == GroupNodeStyleTabPosition.Left
            || position == GroupNodeStyleTabPosition.Right;
    }

    /// <summary>
    /// A point counts when either of the path's two tests succeeds, each using the tolerance.
    /// </summary>
    private bool IsOnOutline(PointD location, double epsilon)
    {
        dxfu path = GetOutlinePath();
        return path.Nxds(location, epsilon) || path.nxLV(location, epsilon);
    }

    /// <summary>
    /// Grows the box by epsilon on every side. Example: epsilon 2 turns 10, 10, 5, 5 into 8, 8, 9,
    /// 9.
    /// </summary>
    private static bool IntersectsBox(GxoV bounds, RectD box, double epsilon)
    {
        return mxor.Kxom(bounds.X, bounds.Y, bounds.Width, bounds.Height, box.X - epsilon, box.Y - epsilon, box.Width + 2 * epsilon, box.Height + 2 * epsilon);
    }

    /// <summary>
    /// The tab layer is filled with the tab brush and has the content area cut out when that area
    /// is drawn transparent.
    /// </summary>
    private Shape CreateTab(bool cutOutContentArea)
    {
        Geometry outline = CreateTabGeometry();
        Geometry contentArea = cutOutContentArea ? CreateContentAreaGeometry() : null;
        return CreatePath(new CombinedGeometry(GeometryCombineMode.Exclude, outline, contentArea), k01I());
    }

    /// <summary>
    /// For partial tabs the tab geometry is the whole stepped outline, body included, built at 0,0
    /// because the container is already translated. The content-area layer above it covers the
    /// body. Full-side tabs use the rounded rectangle.
    /// </summary>
    private Geometry CreateTabGeometry()
    {
        if (IsFullSideTab(tabPosition))
        {
            GxoV layout = Layout;
            return CreateRectangleGeometry(layout.Width, layout.Height, cornerRadius);
        }
        UpdateOutlinePath(outlinePath, 0, 0);
        return outlinePath.dxdx(null, PV10.Nonzero);
    }

    /// <summary>
    /// Builds the outline in the normalized frame at x, y, choosing the builder by corner radius
    /// and tab kind, then maps it onto the real tab position.
    /// </summary>
    private void UpdateOutlinePath(dxfu path, double x, double y)
    {
        double width = normalizedWidth;
        double height = normalizedHeight;
        double radius = cornerRadius;
        CalculateTabPoints(x, y);
        if (radius > 0)
        {
            if (!tabSpansFullWidth)
                AppendRoundedOutline(path, x, y, width, height);
            else if (radius > tabHeight)
                AppendArcTabOutline(path, x, y, width, height);
            else
                AppendFlatTabOutline(path, x, y, width, height);
        }
        else
        {
            AppendSharpOutline(path, x, y, width, height);
        }
        HxlH transform = CreateOutlineTransform(tabPosition, x, y);
        if (transform != null)
            path.Transform(transform);
    }

    /// <summary>
    /// Returns null for TopTrailing and Top, which already match the normalized frame. In the
    /// normalized frame, leading positions mirror horizontally and bottom and left positions mirror
    /// vertically. Left and right positions are also rotated by a quarter turn. For those, the
    /// normalized shape is layout.Height wide, so its centre is moved to the origin with the halves
    /// swapped and then placed at the layout centre.
    /// </summary>
    private HxlH CreateOutlineTransform(GroupNodeStyleTabPosition position, double x, double y)
    {
        if (position == GroupNodeStyleTabPosition.TopTrailing || position == GroupNodeStyleTabPosition.Top)
            return null;
        double scaleX = IsLeading(position) ? -1 : 1;
        double scaleY = IsBottomOrLeft(position) ? -1 : 1;
        GxoV layout = Layout;
        double halfWidth = layout.Width * 0.5;
        double halfHeight = layout.Height * 0.5;
        var matrix = new HxlH();
        if (IsLeftOrRight(position))
        {
            matrix.SxlJ(new PointD(-x - halfHeight, -y - halfWidth), J3op.Append);
            matrix.JxlT(scaleX, scaleY, J3op.Append);
            matrix.Vxlm(Math.PI * 0.5, J3op.Append);
        }
        else
        {
            matrix.SxlJ(new PointD(-x - halfWidth, -y - halfHeight), J3op.Append);
            matrix.JxlT(scaleX, scaleY, J3op.Append);
        }
        matrix.SxlJ(new PointD(x + halfWidth, y + halfHeight), J3op.Append);
        return matrix;
    }

    /// <summary>
    /// Corner-free outline. A full-width band outlines only the part below tabBaseY. A partial tab
    /// steps up from the base line at tabBaseX, along the slope to tabTopX on the top edge, so the
    /// tab occupies the right end.
    /// </summary>
    private void AppendSharpOutline(dxfu path, double x, double y, double width, double height)
    {
        double right = x + width;
        double bottom = y + height;
        path.gxd7();
        if (tabSpansFullWidth)
        {
            path.Ixd0(x, bottom);
            path.LineTo(x, tabBaseY);
            path.LineTo(right, tabBaseY);
            path.LineTo(right, bottom);
        }
        else
        {
            path.Ixd0(x, bottom);
            path.LineTo(x, tabBaseY);
            path.LineTo(tabBaseX, tabBaseY);
            path.LineTo(tabTopX, y);
            path.LineTo(right, y);
            path.LineTo(right, bottom);
        }
        path.Close();
    }

    /// <summary>
    /// The same stepped shape with rounded corners: quarter arcs at the node's own corners, and
    /// tabRadius bends at both ends of the sloped edge. Each bend is passed to G39l.E39r as a start
    /// point, the sharp outline's corner and an end point, all computed by
    /// CalculateRoundedTabPoints.
    /// </summary>
    private void AppendRoundedOutline(dxfu path, double x, double y, double width, double height)
    {
        double radius = cornerRadius;
        double right = x + width;
        double bottom = y + height;
        double tabRadius = tabCornerRadius;
        path.gxd7();
        path.Ixd0(x + width * 0.5, bottom);
        path.LineTo(x + radius, bottom);
        AppendQuarterArc(path, x + radius, bottom, x, bottom - radius);
        path.LineTo(x, tabBaseY + radius);
        AppendQuarterArc(path, x, tabBaseY + radius, x + radius, tabBaseY);
        path.LineTo(lowerArcStartX, lowerArcStartY);
        G39l.E39r(path, tabRadius, lowerArcStartX, lowerArcStartY, tabBaseX, tabBaseY, lowerArcEndX, lowerArcEndY);
        path.LineTo(upperArcStartX, upperArcStartY);
        G39l.E39r(path, tabRadius, upperArcStartX, upperArcStartY, tabTopX, y, upperArcEndX, upperArcEndY);
        path.LineTo(right - radius, y);
        AppendQuarterArc(path, right - radius, y, right, y + radius);
        path.LineTo(right, bottom - radius);
        AppendQuarterArc(path, right, bottom - radius, right - radius, bottom);
        path.Close();
    }

    /// <summary>
    /// Full-width band whose corner radius exceeds the tab height. The sides rise to y plus radius,
    /// and arcs of the outer radius join them to the tab base line at the points from
    /// CalculateArcTabPoints.
    /// </summary>
    private void AppendArcTabOutline(dxfu path, double x, double y, double width, double height)
    {
        double radius = cornerRadius;
        double right = x + width;
        double bottom = y + height;
        path.gxd7();
        path.Ixd0(x + width * 0.5, bottom);
        path.LineTo(x + radius, bottom);
        AppendQuarterArc(path, x + radius, bottom, x, bottom - radius);
        path.LineTo(x, y + radius);
        G39l.E39r(path, radius, x, y + radius, x, upperArcEndY, upperArcEndX, tabBaseY);
        path.LineTo(upperArcStartX, tabBaseY);
        G39l.E39r(path, radius, upperArcStartX, tabBaseY, right, upperArcStartY, right, y + radius);
        path.LineTo(right, bottom - radius);
        AppendQuarterArc(path, right, bottom - radius, right - radius, bottom);
        path.Close();
    }

    /// <summary>
    /// Full-width band with a corner radius no larger than the tab height: square corners at the
    /// tab base line and rounded bottom corners.
    /// </summary>
    private void AppendFlatTabOutline(dxfu path, double x, double y, double width, double height)
    {
        double radius = cornerRadius;
        double right = x + width;
        double bottom = y + height;
        path.gxd7();
        path.Ixd0(x + width * 0.5, bottom);
        path.LineTo(x + radius, bottom);
        AppendQuarterArc(path, x + radius, bottom, x, bottom - radius);
        path.LineTo(x, tabBaseY);
        path.LineTo(right, tabBaseY);
        path.LineTo(right, bottom - radius);
        AppendQuarterArc(path, right, bottom - radius, right - radius, bottom);
        path.Close();
    }

    /// <summary>
    /// Chooses how the tab points are computed. With a tab height of zero or less, the fields keep
    /// the values from the previous call.
    /// </summary>
    private void CalculateTabPoints(double x, double y)
    {
        double currentTabHeight = tabHeight;
        if (currentTabHeight > 0)
        {
            double radius = cornerRadius;
            if (!(radius > 0))
                CalculateSharpTabPoints(x, y);
            else if (!tabSpansFullWidth)
                CalculateRoundedTabPoints(x, y);
            else if (!(radius > currentTabHeight))
                CalculateFlatTabPoints(x, y);
            else
                CalculateArcTabPoints(x, y);
        }
    }

    /// <summary>
    /// The slope is capped so the sloped edge cannot run past the left side, and floored at zero.
    /// Example: width 200, tab width 60, height 20 and slope 1 give topX 140, baseX 120 and baseY
    /// 20. The arc fields are zeroed because the sharp outline does not use them.
    /// </summary>
    private void CalculateSharpTabPoints(double x, double y)
    {
        double width = normalizedWidth;
        double currentTabWidth = tabWidth;
        double currentTabHeight = tabHeight;
        double slope = Math.Max(Math.Min((width - currentTabWidth) / currentTabHeight, s01q()), 0);
        double tabOffset = width - currentTabWidth;
        double topX = x + tabOffset;
        double baseOffset = tabOffset - currentTabHeight * slope;
        double baseX = x + baseOffset;
        double baseY = y + currentTabHeight;
        tabTopX = topX;
        tabBaseX = baseX;
        tabBaseY = baseY;
        lowerArcStartX = 0;
        lowerArcStartY = 0;
        lowerArcEndX = 0;
        lowerArcEndY = 0;
        upperArcStartX = 0;
        upperArcStartY = 0;
        upperArcEndX = 0;
        upperArcEndY = 0;
    }

    private void CalculateRoundedTabPoints(double x, double y)
    {
        double radius = cornerRadius;
        double width = normalizedWidth;
        double right = x + width;
        double tabRadius = tabCornerRadius;
        double currentTabWidth = tabWidth;
        double currentTabHeight = tabHeight;
        // Caps the slope so the node corner and both tab bends still fit beside the tab.
        double slope = Math.Max(Math.Min((width - radius - tabRadius - Math.Max(radius + tabRadius, currentTabWidth)) / currentTabHeight, s01q()), 0);
        double tabOffset = width - currentTabWidth;
        double topX = x + tabOffset;
        double baseOffset = tabOffset - currentTabHeight * slope;
        double baseX = x + baseOffset;
        double baseY = y + currentTabHeight;
        double arcCenterY = y + tabRadius;
        // Perpendicular to the sloped edge; scaled to tabRadius, it offsets that edge by the bend
        // radius.
        double normalX = baseY - y;
        double normalY = topX - baseX;
        double offsetFactor = tabRadius / Length(normalX, normalY);
        double offsetTopX = topX + offsetFactor * normalX;
        double offsetTopY = y + offsetFactor * normalY;
        double offsetBaseX = baseX + offsetFactor * normalX;
        double offsetBaseY = baseY + offsetFactor * normalY;
        // The upper bend's centre lies one tab radius below the top edge and one tab radius from
        // the sloped edge. The tangent points are the feet of that centre on the slope and on the
        // top edge.
        PointD center = IntersectLines(x, arcCenterY, right, arcCenterY, offsetTopX, offsetTopY, offsetBaseX, offsetBaseY);
        double centerX = center.X;
        double centerY = center.Y;
        PointD slopeTangent = IntersectLines(topX, y, baseX, baseY, centerX, centerY, centerX + normalX, centerY + normalY);
        double slopeTangentX = slopeTangent.X;
        double slopeTangentY = slopeTangent.Y;
        PointD topTangent = IntersectLines(x, y, x + width, y, centerX, centerY, centerX, centerY + 1);
        double topTangentX = topTangent.X;
        double topTangentY = topTangent.Y;
        // The lower bend is the upper one reflected through the midpoint of the sloped edge.
        // Example with slope 0: the centre is topX + r, y + r and the tangents are topX, y + r and
        // topX + r, y. The lower arc then runs from baseX - r, baseY to baseX, baseY - r.
        double lowerStartX = baseX - topTangentX + topX;
        double lowerStartY = baseY;
        double lowerEndX = baseX + topX - slopeTangentX;
        double lowerEndY = baseY + y - slopeTangentY;
        // Shifts the whole tab right when the lower bend would start before the node's own corner
        // arc ends at x plus radius.
        double shift = Math.Max(x + radius - lowerStartX, 0);
        tabTopX = topX + shift;
        tabBaseX = baseX + shift;
        tabBaseY = baseY;
        lowerArcStartX = lowerStartX + shift;
        lowerArcStartY = lowerStartY;
        lowerArcEndX = lowerEndX + shift;
        lowerArcEndY = lowerEndY;
        upperArcStartX = slopeTangentX + shift;
        upperArcStartY = slopeTangentY;
        upperArcEndX = topTangentX + shift;
        upperArcEndY = topTangentY;
    }

    /// <summary>
    /// For a full-width band with a radius above the tab height. depth is how far the corner
    /// circle's centre sits below the base line, and halfChord is where that circle crosses the
    /// line. Example: radius 10 and tab height 4 give depth 6, halfChord 8, indent 2 and arcY = y +
    /// 4 + 8/3.
    /// </summary>
    private void CalculateArcTabPoints(double x, double y)
    {
        double width = normalizedWidth;
        double right = x + width;
        double radius = cornerRadius;
        double currentTabHeight = tabHeight;
        double baseY = y + currentTabHeight;
        double depth = radius - currentTabHeight;
        double halfChord = Math.Sqrt(radius * radius - depth * depth);
        double indent = radius - halfChord;
        double indentX = right - indent;
        double lineY = y + currentTabHeight;
        double factor = (right - indentX) / depth;
        double arcY = lineY + factor * halfChord;
        tabTopX = right;
        tabBaseX = right;
        tabBaseY = baseY;
        lowerArcStartX = right;
        lowerArcStartY = baseY;
        lowerArcEndX = right;
        lowerArcEndY = baseY;
        upperArcStartX = right - indent;
        upperArcStartY = arcY;
        upperArcEndX = x + indent;
        upperArcEndY = arcY;
    }

    /// <summary>
    /// All tab fields collapse onto the right edge at the base height; AppendFlatTabOutline only
    /// reads tabBaseY.
    /// </summary>
    private void CalculateFlatTabPoints(double x, double y)
    {
        double width = normalizedWidth;
        double right = x + width;
        double baseY = y + tabHeight;
        tabTopX = right;
        tabBaseX = right;
        tabBaseY = baseY;
        lowerArcStartX = right;
        lowerArcStartY = baseY;
        lowerArcEndX = right;
        lowerArcEndY = baseY;
        upperArcStartX = right;
        upperArcStartX = baseY;
        upperArcEndX = right;
        upperArcEndX = baseY;
    }

    /// <summary>
    /// Quarter-circle corner from start to end via G39l.z39o.
    /// </summary>
    private static void AppendQuarterArc(dxfu path, double startX, double startY, double endX, double endY)
    {
        G39l.z39o(path, startX, startY, endX, endY);
    }

    /// <summary>
    /// Oxrf.Fxro gives the parameter along the second line, from x3,y3 to x4,y4, at which it meets
    /// the first line; the point is evaluated on that second line.
    /// </summary>
    private static PointD IntersectLines(double x1, double y1, double x2, double y2, double x3, double y3, double x4, double y4)
    {
        double factor = Oxrf.Fxro(x1, y1, x2, y2, x3, y3, x4, y4);
        return new PointD(x3 + factor * (x4 - x3), y3 + factor * (y4 - y3));
    }

    private static double Length(double x, double y)
    {
        return Math.Sqrt(x * x + y * y);
    }

    /// <summary>
    /// A node counts as expanded unless a folding view found through PxaH.TxaJ handles it
    /// (bS27.BSo8) and reports it collapsed.
    /// </summary>
    private static bool IsExpanded(INode groupNode)
    {
        o3Ps foldingView = PxaH.TxaJ<o3Ps>(groupNode);
        if (foldingView != null && foldingView.bS27.BSo8(groupNode))
            return foldingView.IsExpanded(groupNode);
        return true;
    }

    /// <summary>
    /// Relies on the left and right positions being declared after Bottom.
    /// </summary>
    private static bool IsLeftOrRight(GroupNodeStyleTabPosition position)
    {
        return position > GroupNodeStyleTabPosition.Bottom;
    }

    private static bool IsLeading(GroupNodeStyleTabPosition position)
    {
        return position == GroupNodeStyleTabPosition.TopLeading || position == GroupNodeStyleTabPosition.BottomLeading
            || position == GroupNodeStyleTabPosition.LeftLeading || position == GroupNodeStyleTabPosition.RightLeading;
    }

    /// <summary>
    /// The range from BottomLeading through Left covers the bottom and left positions, which
    /// CreateOutlineTransform mirrors vertically.
    /// </summary>
    private static bool IsBottomOrLeft(GroupNodeStyleTabPosition position)
    {
        return position >= GroupNodeStyleTabPosition.BottomLeading && position <= GroupNodeStyleTabPosition.Left;
    }

    /// <summary>
    /// Positions without Leading or Trailing make the tab cover the whole side.
    /// </summary>
    private static bool IsFullSideTab(GroupNodeStyleTabPosition position)
    {
        return position == GroupNodeStyleTabPosition.Top || position == GroupNodeStyleTabPosition.Bottom
            || position == GroupNodeStyleTabPosition.Left || position == GroupNodeStyleTabPosition.Right;
    }

    /// <summary>
    /// Replaces the button template with a transparent Border around a ContentPresenter, so only
    /// the icon content is shown. In WPF a transparent background, unlike a null one, keeps the
    /// whole button area hit-testable.
    /// </summary>
    private static Style CreateButtonStyle()
    {
        // Create the ControlTemplate          
        FrameworkElementFactory borderFactory =
            new FrameworkElementFactory(typeof(Border));

        borderFactory.SetValue(Control.BackgroundProperty, Brushes.Transparent);

        FrameworkElementFactory contentPresenterFactory =
            new FrameworkElementFactory(typeof(ContentPresenter));

        contentPresenterFactory.SetValue(ContentPresenter.ContentProperty,
            new TemplateBindingExtension(ContentControl.ContentProperty));

        borderFactory.AppendChild(contentPresenterFactory);

        ControlTemplate template = new ControlTemplate();
        template.VisualTree = borderFactory;

        // Create the Style
        Style buttonStyle = new Style(typeof(Button));

        buttonStyle.Setters.Add(new Setter(Control.TemplateProperty, template));
        return buttonStyle;
    }

    /// <summary>
    /// Built once and shared by every icon button.
    /// </summary>
    private static readonly Style ButtonStyle=CreateButtonStyle();
    /// <summary>
    /// Shared by all containers; UpdateShadow asks it for a renderer whenever the radius no longer
    /// fits the current one.
    /// </summary>
    private static Y34a shadowRendererFactory = new Y34a();

    /// <summary>
    /// Snapshot of the values a container was built from. Each check compares only what shapes one
    /// layer, so UpdateVisual can keep unchanged layers and just refill them.
    /// </summary>
    private sealed class RenderState
    {
        private double width;
        private double height;
        private double cornerRadius;
        private GroupNodeStyleTabPosition tabPosition;
        private double tabWidth;
        private double tabHeight;
        private double tabSlope;
        private double tabInset;
        private bool tabSpansFullWidth;
        private bool rectangularOutline;
        private bool hasContentArea;
        private bool hasShadow;
        private bool transparentContentArea;

        internal void Update(GxoV layout, double radius, GroupNodeStyleTabPosition position, double currentTabWidth, double currentTabHeight,
            double slope, double inset, bool spansFullWidth, bool isRectangular, bool contentArea, bool shadow, bool transparent)
        {
            width = layout.Width;
            height = layout.Height;
            cornerRadius = radius;
            tabPosition = position;
            tabWidth = currentTabWidth;
            tabHeight = currentTabHeight;
            tabSlope = slope;
            tabInset = inset;
            tabSpansFullWidth = spansFullWidth;
            rectangularOutline = isRectangular;
            hasContentArea = contentArea;
            hasShadow = shadow;
            transparentContentArea = transparent;
        }

        /// <summary>
        /// The inset matters only when the content area is cut out, which happens only in
        /// transparent mode.
        /// </summary>
        internal bool TabBackgroundChanged(GxoV layout, double radius, GroupNodeStyleTabPosition position, double inset, bool transparent)
        {
            return width != layout.Width || height != layout.Height || cornerRadius != radius || tabPosition != position
                || transparentContentArea != transparent || transparent && tabInset != inset;
        }

        internal bool ContentAreaChanged(GxoV layout, double radius, GroupNodeStyleTabPosition position, double currentTabHeight,
            double inset, bool spansFullWidth, bool contentArea)
        {
            // With no content area now, it counts as changed only if one existed before.
            if (!contentArea)
                return hasContentArea;
            // Leading, trailing and full-side positions on the same side give the same content
            // area, so only the side is compared.
            if (!hasContentArea || width != layout.Width || height != layout.Height || cornerRadius != radius
                || tabInset != inset || tabSpansFullWidth != spansFullWidth || !IsSameSide(tabPosition, position))
                return true;
            // Without a tab, the tab height does not matter; otherwise a changed tab height moves
            // the area's edge.
            if (IsNone(position))
                return false;
            return tabHeight != currentTabHeight;
        }

        internal bool ShadowChanged(GxoV layout, double radius, GroupNodeStyleTabPosition position, double currentTabHeight,
            bool isRectangular, bool shadow)
        {
            // With shadows off, it counts as changed only if a shadow was drawn before.
            if (!shadow)
                return hasShadow;
            if (!hasShadow || width != layout.Width || height != layout.Height || cornerRadius != radius || tabPosition != position)
                return true;
            // None and full-side positions always give a full-rectangle shadow, so tab height and
            // outline shape are compared only for partial tabs.
            if (IsNoneOrFullSide(position))
                return false;
            return tabHeight != currentTabHeight || rectangularOutline != isRectangular;
        }

        internal bool TabChanged(GxoV layout, double radius, GroupNodeStyleTabPosition position, double currentTabWidth,
            double currentTabHeight, double slope, double inset, bool transparent)
        {
            // Switching to None changes the tab only if one existed before.
            if (position == GroupNodeStyleTabPosition.None)
                return tabPosition != GroupNodeStyleTabPosition.None;
            if (tabPosition != position || width != layout.Width || height != layout.Height || cornerRadius != radius)
                return true;
            // Width, height and slope of a full-side tab are not compared, because it covers the
            // whole rectangle.
            if (!mggU.IsFullSideTab(position) && (tabWidth != currentTabWidth || tabHeight != currentTabHeight || tabSlope != slope))
                return true;
            if (transparentContentArea != transparent)
                return true;
            return transparent && tabInset != inset;
        }

        private static bool IsNone(GroupNodeStyleTabPosition position)
        {
            return position == GroupNodeStyleTabPosition.None;
        }

        private static bool IsNoneOrFullSide(GroupNodeStyleTabPosition position)
        {
            return IsNone(position) || mggU.IsFullSideTab(position);
        }

        /// <summary>
        /// Groups positions by side using the declared ranges; two None values also match.
        /// </summary>
        private static bool IsSameSide(GroupNodeStyleTabPosition first, GroupNodeStyleTabPosition second)
        {
            if (IsNone(first) && IsNone(second))
                return true;
            if (IsTop(first) && IsTop(second))
                return true;
            if (IsBottom(first) && IsBottom(second))
                return true;
            if (IsLeft(first) && IsLeft(second))
                return true;
            if (IsRight(first))
                return IsRight(second);
            return false;
        }

        private static bool IsTop(GroupNodeStyleTabPosition position)
        {
            return position >= GroupNodeStyleTabPosition.TopLeading && position <= GroupNodeStyleTabPosition.Top;
        }

        private static bool IsBottom(GroupNodeStyleTabPosition position)
        {
            return position >= GroupNodeStyleTabPosition.BottomLeading && position <= GroupNodeStyleTabPosition.Bottom;
        }

        private static bool IsLeft(GroupNodeStyleTabPosition position)
        {
            return position >= GroupNodeStyleTabPosition.LeftLeading && position <= GroupNodeStyleTabPosition.Left;
        }

        private static bool IsRight(GroupNodeStyleTabPosition position)
        {
            return position >= GroupNodeStyleTabPosition.RightLeading && position <= GroupNodeStyleTabPosition.Right;
        }
    }
}
}
