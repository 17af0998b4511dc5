namespace zxGs {
    using zaldaNia.Geometry;
    
    
    /// <summary>
    /// Provides the rendering callbacks for edges, using the default style if one is set
    /// and the edge's own style otherwise.
    /// </summary>
    internal sealed class fVK0 : TV0D {

        /// <summary>
        /// One shared instance; it holds no state, so all sinks can return it.
        /// </summary>
        private static readonly EmptyBoundsProvider EmptyProvider = new EmptyBoundsProvider();

        /// <summary>
        /// When set, edges without both a source and a target port get empty bounds and are never
        /// visible; hit testing and visual creation ignore this flag.
        /// </summary>
        private readonly bool requirePorts;
        
        private ExDs style;
        
        public fVK0(ExDs style = null, bool requirePorts = false) {
            this.SetStyle(style);
            this.requirePorts = requirePorts;
        }
        
        /// <summary>
        /// Gets the sink's default <see cref="T:zxGs.ExDs" />.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public ExDs a() {
            return this.style;
        }
        
        /// <summary>
        /// Sets the sink's default <see cref="T:zxGs.ExDs" />.
        /// </summary>
        private void SetStyle(ExDs style) {
            this.style = style;
        }

        public mx2Q GetVisualCreator(object item) {
            txO9 edge = ((txO9)(item));
            // A default style set on the sink overrides the edge's own; if both are null the
            // Renderer access throws.
            ExDs style = (this.a() ?? edge.Style);
            return style.Renderer.GetVisualCreator(edge, style);
        }

        public bool E06I(rxOl context, DV0m obj) {
            return true;
        }

        public Lx1I GetBoundsProvider(object item) {
            txO9 edge = ((txO9)(item));
            ExDs style = (this.a() ?? edge.Style);
            // Checked after the style is chosen, so the style is resolved even for edges that end
            // up with the empty provider.
            if (this.IsRenderable(edge)) {
                return style.Renderer.GetBoundsProvider(edge, style);
            }
            return fVK0.EmptyProvider;
        }

        public v3CP GetVisibilityTestable(object item) {
            txO9 edge = ((txO9)(item));
            ExDs style = (this.a() ?? edge.Style);
            if (this.IsRenderable(edge)) {
                return style.Renderer.GetVisibilityTestable(edge, style);
            }
            return fVK0.EmptyProvider;
        }
        
        /// <summary>
        /// Gets the hit testable from the renderer of the default style
        /// or, if none is set, of the edge's own style.
        /// </summary>
        public ix1k GetHitTestable(object item) {
            txO9 edge = ((txO9)(item));
            ExDs style = (this.a() ?? edge.Style);
            return style.Renderer.GetHitTestable(edge, style);
        }
        
        /// <summary>
        /// Without requirePorts every edge counts as renderable, null included.
        /// </summary>
        private bool IsRenderable(txO9 edge) {
            if (this.requirePorts) {
                return ((edge != null) 
                            && ((edge.SourcePort != null) 
                            && (edge.TargetPort != null)));
            }
            return true;
        }
        
        private sealed class EmptyBoundsProvider : Lx1I, v3CP {

            public zaldaNia.Geometry.RectD GetBounds(rxOl context) {
                // Empty bounds together with IsVisible returning false keep skipped edges out of
                // both bounds and visibility tests.
                return zaldaNia.Geometry.RectD.Empty;
            }

            public bool IsVisible(rxOl context, RectD rectangle) {
                return false;
            }
        }
    }
}
