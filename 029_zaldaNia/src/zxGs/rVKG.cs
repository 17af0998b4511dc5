namespace zxGs {
    
    
    /// <summary>
    /// Provides the rendering callbacks for labels, using the default style if one is set
    /// and the label's own style otherwise.
    /// </summary>
    internal sealed class rVKG : TV0D {
        
        private WxZ6 style;
        
        /// <summary>
        /// A null style makes every callback use the label's own style.
        /// </summary>
        public rVKG(WxZ6 style = null) {
            this.SetStyle(style);
        }
        
        /// <summary>
        /// Gets the sink's default <see cref="T:zxGs.WxZ6" />.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public WxZ6 a() {
            return this.style;
        }
        
        /// <summary>
        /// Sets the sink's default <see cref="T:zxGs.WxZ6" />.
        /// </summary>
        private void SetStyle(WxZ6 style) {
            this.style = style;
        }

        public mx2Q GetVisualCreator(object item) {
            sxyv label = ((sxyv)(item));
            // The sink's default style wins over the label's; with both null the Renderer access
            // throws.
            WxZ6 style = (this.a() ?? label.Style);
            return style.Renderer.GetVisualCreator(label, style);
        }

        public bool E06I(rxOl context, DV0m obj) {
            return true;
        }

        public Lx1I GetBoundsProvider(object item) {
            sxyv label = ((sxyv)(item));
            WxZ6 style = (this.a() ?? label.Style);
            return style.Renderer.GetBoundsProvider(label, style);
        }

        public v3CP GetVisibilityTestable(object item) {
            sxyv label = ((sxyv)(item));
            WxZ6 style = (this.a() ?? label.Style);
            return style.Renderer.GetVisibilityTestable(label, style);
        }
        
        /// <summary>
        /// Gets the hit testable from the renderer of the default style
        /// or, if none is set, of the label's own style.
        /// </summary>
        public ix1k GetHitTestable(object item) {
            sxyv label = ((sxyv)(item));
            WxZ6 style = (this.a() ?? label.Style);
            return style.Renderer.GetHitTestable(label, style);
        }
    }
}
