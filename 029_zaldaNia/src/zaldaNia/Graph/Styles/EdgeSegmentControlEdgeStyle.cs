using System;
using System.ComponentModel;

namespace zaldaNia.Graph.Styles {
    /// <summary>
    /// EdgeStyle that displays edges as sequences of control instances.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The edge style <see cref="EdgeSegmentControlEdgeStyle"/> uses instances of <see cref="EdgeSegmentControl"/>
    /// to display the segments of the path given by <see cref="PathStyle"/>.
    /// </para>
    /// <para>
    /// Bounds, visibility, hit and marquee tests are taken from the renderer of the <see cref="PathStyle"/>.
    /// </para>
    /// </remarks>
    /// <seealso cref="PathStyle"/>
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, ApplyToMembers = false, Exclude = true)]
    public class EdgeSegmentControlEdgeStyle : zxGs.sgxl<zxGs.txO9>, zxGs.ExDs, ICloneable {
        private readonly zxGs.Lg31 renderer;

        private string styleKey;

        public EdgeSegmentControlEdgeStyle() : this(null) { }

        ///<summary>
        /// Creates a style that uses <see cref="EdgeSegmentControl"/> instances for the edge segments and the given renderer.
        ///</summary>
        ///<remarks>
        /// Subclasses may override the <see cref="CreateControl"/> method to create other controls.
        ///</remarks>
        ///<param name="styleResourceKey">the resource key for the style that defines the control template,
        /// may be <c>null</c></param>
        ///<param name="renderer">the renderer for this style, must not be <c>null</c></param>
        public EdgeSegmentControlEdgeStyle([zxGs.CanBeNull] string styleResourceKey,
                [zxGs.Fxfb] zxGs.Lg31 renderer) {
            // Set before the null check on renderer, so a PropertyChanged for the key can be
            // raised even when the constructor then throws.
            StyleResourceKey = styleResourceKey;
            if (renderer == null) {
                throw new System.ArgumentNullException("renderer");
            }
            this.renderer = renderer;
        }

        ///<summary>
        /// Creates a style that uses <see cref="EdgeSegmentControl"/> instances for the edge segments.
        ///</summary>
        ///<remarks>
        /// Subclasses may override the <see cref="CreateControl"/> method to create other controls.
        ///</remarks>
        ///<param name="styleResourceKey">the resource key for the style that defines the control template,
        /// may be <c>null</c></param>
        public EdgeSegmentControlEdgeStyle([zxGs.CanBeNull] string styleResourceKey) :
                this(styleResourceKey, new zxGs.Lg31()) {
        }

        /// <summary>
        /// The key used to look up the resource that holds the style.
        /// </summary>
        /// <remarks>
        /// This key will be resolved using <see cref="CreateControl(zxGs.BxAn, zxGs.txO9)"/>.
        /// </remarks>
        /// <seealso cref="zxGs.BxAn.Q0Zo"/>
        [System.ComponentModel.DefaultValue(null)]
        [zxGs.CanBeNull]
        [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public string StyleResourceKey {
            get {
                return styleKey;
            }
            set {
                // Notifies only on a real change, so setting the same key again raises nothing.
                if (!Equals(value, styleKey)) {
                    styleKey = value;
                    OnPropertyChanged(StyleResourceKeyChangedArgs);
                }
            }
        }

        /// <summary>
        /// Defaults to a polyline style, so PathStyle is never null and every use of it can skip a
        /// null check.
        /// </summary>
        private zxGs.ExDs pathStyle = new PolylineEdgeStyle();

        /// <summary>
        /// An edge style used to visualize the path of the edge.
        /// </summary>
        /// <remarks>
        /// <para>
        /// The default is an instance of <see cref="PolylineEdgeStyle"/>.
        /// </para>
        /// <para>
        /// The visualization of the edge segments is based on this style. Its
        /// renderer will be used to query the edge path to position and size
        /// the controls that render the segments.
        /// </para>
        /// </remarks>
        [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        [zxGs.Fxfb]
        public zxGs.ExDs PathStyle {
            get {
                return pathStyle;
            }

            set {
                if (value == null)
                    throw new System.ArgumentNullException();
                // Unlike the other setters this always raises PropertyChanged, even when the same
                // style is set again.
                pathStyle = value;
                OnPropertyChanged(PathStyleChangedArgs);
            }
        }

        private double segmentThickness = 1d;

        /// <summary>
        /// Gets or sets the thickness of the edge segments.
        /// </summary>
        /// <remarks>
        /// This thickness defines the layout bounds of the edge segments.
        /// Note: This value does not necessarily correspond to the actual visual display of the segments because
        /// the segments themselves may be partially transparent and thus show the edge path through the edge segments.
        /// </remarks>
        [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        [System.ComponentModel.DefaultValue(1.0)]
        public double SegmentThickness {
            get {
                return segmentThickness;
            }

            set {
                // Zero is allowed and gives controls with no height; NaN also passes this check.
                if (value < 0)
                    throw new System.ArgumentOutOfRangeException("value", value, "May not be negative!");
                segmentThickness = value;
                OnPropertyChanged(SegmentThicknessChangedArgs);
            }
        }

        private bool autoFlip;

        ///<summary>
        /// Gets or sets a value for the automatic edge segment flipping feature.
        ///</summary>
        /// <value>
        /// Default value is <see langword="false"/>.
        /// </value>
        /// <remarks>
        /// This feature will turn around edge segments for better readability that
        /// would otherwise be displayed upside down.
        /// </remarks>
        [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        [System.ComponentModel.DefaultValue(false)]
        public bool AutoFlip {
            get {
                return autoFlip;
            }

            set {
                if (autoFlip != value) {
                    autoFlip = value;
                    OnPropertyChanged(AutoFlipChangedArgs);
                }
            }
        }

        private static readonly System.ComponentModel.PropertyChangedEventArgs StyleResourceKeyChangedArgs = new PropertyChangedEventArgs("StyleResourceKey");
        private static readonly System.ComponentModel.PropertyChangedEventArgs AutoFlipChangedArgs = new PropertyChangedEventArgs("AutoFlip");
        private static readonly System.ComponentModel.PropertyChangedEventArgs PathStyleChangedArgs = new PropertyChangedEventArgs("PathStyle");
        /// <summary>
        /// The event names the SegmentThickness property.
        /// </summary>
        private static readonly System.ComponentModel.PropertyChangedEventArgs SegmentThicknessChangedArgs = new PropertyChangedEventArgs("SegmentThickness");

        ///<summary>
        /// Resolves the style resource using the context's canvas, if possible.
        ///</summary>
        ///<param name="context">the context that is used to look up the resource.</param>
        ///<param name="edge">the edge associated with the operation</param>
        ///<returns>
        /// If <see cref="StyleResourceKey"/> is not <see langword="null"/>
        /// the method will return either the resource from the context's canvas if it can be found there or
        /// the style resolved for the key otherwise; <see langword="null"/> if no key is set.
        /// </returns>
        /// <seealso cref="StyleResourceKey"/>
        ///<seealso cref="zxGs.BxAn.Q0Zo"/>
        [zxGs.CanBeNull]
        protected internal virtual System.Windows.Style z0U6([zxGs.CanBeNull] zxGs.BxAn context, [zxGs.Fxfb] zxGs.GxZi edge) {
            string styleResourceKey = styleKey;
            if (styleResourceKey != null) {
                System.Windows.Style resource = null;
                System.Windows.FrameworkElement canvasComponent = null;
                if (context != null && context.Q0Zo != null) {
                    canvasComponent = context.Q0Zo;
                    resource = canvasComponent.TryFindResource(styleResourceKey) as System.Windows.Style;
                }
                // The canvas resources come first; Ggxo is asked only when the canvas is missing
                // or does not hold a Style for that key.
                return resource ?? Ggxo(styleResourceKey);
            }
            return null;
        }

        [zxGs.Fxfb]
        public zxGs.Lg31 og3z {
            get {
                return renderer;
            }
        }

        zxGs.cxDn zxGs.ExDs.Renderer => og3z;

        /// <summary>
        /// Creates a new edge segment control.
        /// </summary>
        [zxGs.Fxfb]
        public virtual EdgeSegmentControl CreateControl([zxGs.Fxfb] zxGs.BxAn context, [zxGs.Fxfb] zxGs.txO9 edge) {
            EdgeSegmentControl segmentControl = new EdgeSegmentControl();
            System.Windows.Style style = z0U6(context, edge);
            if (style != null) {
                // A null style leaves the control's default style in place.
                segmentControl.Style = style;
            }
            return segmentControl;
        }
    }
}
