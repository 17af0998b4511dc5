namespace zxGs {
    
    
    /// <summary>
    /// Provides the rendering callbacks for ports, using the default style if one is set
    /// and the port's own style otherwise.
    /// </summary>
    internal sealed class kVKa : TV0D {
        
        private uxZs style;
        
        /// <summary>
        /// A null style makes every callback use the port's own style.
        /// </summary>
        public kVKa(uxZs style = null) {
            this.SetStyle(style);
        }
        
        /// <summary>
        /// Gets the sink's default <see cref="T:zxGs.uxZs" />.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public uxZs a() {
            return this.style;
        }
        
        /// <summary>
        /// Sets the sink's default <see cref="T:zxGs.uxZs" />.
        /// </summary>
        private void SetStyle(uxZs style) {
            this.style = style;
        }

        public mx2Q GetVisualCreator(object item) {
            YxZ2 port = ((YxZ2)(item));
            // The sink's default style overrides the port's own; if both are null the Renderer
            // access throws.
            uxZs style = (this.a() ?? port.Style);
            return style.Renderer.GetVisualCreator(port, style);
        }

        public bool E06I(rxOl context, DV0m obj) {
            return true;
        }

        public Lx1I GetBoundsProvider(object item) {
            YxZ2 port = ((YxZ2)(item));
            uxZs style = (this.a() ?? port.Style);
            return style.Renderer.GetBoundsProvider(port, style);
        }

        public v3CP GetVisibilityTestable(object item) {
            YxZ2 port = ((YxZ2)(item));
            uxZs style = (this.a() ?? port.Style);
            return style.Renderer.GetVisibilityTestable(port, style);
        }
        
        /// <summary>
        /// Gets the hit testable from the renderer of the default style
        /// or, if none is set, of the port's own style.
        /// </summary>
        public ix1k GetHitTestable(object item) {
            YxZ2 port = ((YxZ2)(item));
            uxZs style = (this.a() ?? port.Style);
            return style.Renderer.GetHitTestable(port, style);
        }
    }
}
