namespace zaldaNia.Graph.Styles {
    using global::System;
    using global::System.Collections.Generic;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.Diagnostics.CodeAnalysis;
    using global::System.Reflection;
    using global::System.Resources;
    using global::System.Windows;
    using global::System.Windows.Controls;
    using global::System.Windows.Input;
    using global::System.Windows.Markup;
    using global::System.Windows.Media;
    using global::System.Windows.Media.Animation;
    using global::System.Windows.Shapes;
    using global::zaldaNia.Geometry;
    using global::zaldaNia.GraphML;

    /// <summary>
    /// Decorates an <see cref="T:zaldaNia.Graph.IEdgeStyle"/> that is wrapped by this decorator and renders it according to <see cref="P:zaldaNia.Graph.Styles.IndicatorEdgeStyleDecorator.ZoomPolicy"/>.
    /// If <see cref="P:zaldaNia.Graph.Styles.IndicatorEdgeStyleDecorator.Wrapped"/> is <c>null</c>, the <see cref="T:zaldaNia.Graph.Styles.PolylineEdgeStyle"/> is used within this edge style decorator.
    /// </summary>
    [ContentProperty("Wrapped")]
    [System.Reflection.Obfuscation(StripAfterObfuscation=false,Exclude=true,ApplyToMembers=false)]
    public class IndicatorEdgeStyleDecorator : zxGs.ExDs, global::System.ICloneable {

        zxGs.ExDs wrapped;
        [zxGs.CanBeNull]
        [System.Reflection.Obfuscation(Exclude=true,StripAfterObfuscation=false)]
        [DefaultValue(null)]
        public zxGs.ExDs Wrapped {
            get {
                return wrapped;
            }
            private set {
                wrapped = value;
            }
        }

        zaldaNia.Controls.StyleDecorationZoomPolicy zoomPolicy;
        [zxGs.Fxfb]
        [System.Reflection.Obfuscation(Exclude=true,StripAfterObfuscation=false)]
        [DefaultValue(typeof(zaldaNia.Controls.StyleDecorationZoomPolicy), "ViewCoordinates")]
        public zaldaNia.Controls.StyleDecorationZoomPolicy ZoomPolicy {
            get {
                return zoomPolicy;
            }
            set {
                zoomPolicy = value;
            }
        }

        public IndicatorEdgeStyleDecorator([zxGs.CanBeNull] zxGs.ExDs wrapped = null) {
            Wrapped = wrapped;
            ZoomPolicy = zaldaNia.Controls.StyleDecorationZoomPolicy.ViewCoordinates;
        }

        public object Clone() {
            return MemberwiseClone();
        }

        public zxGs.cxDn Renderer {
            get {
                return zxGs.IndicatorEdgeStyleRenderer.Instance;
            }
        }

    }
}
