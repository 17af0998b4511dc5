namespace zxGs {
    
    
    /// <summary>
    /// Provides the rendering callbacks for nodes, using the default style if one is set
    /// and the node's own style otherwise.
    /// </summary>
    internal sealed class SVKj : TV0D {
        
        private Fxkm style;
        
        /// <summary>
        /// A null style makes every callback use the node's own style.
        /// </summary>
        public SVKj(Fxkm style = null) {
            this.SetStyle(style);
        }
        
        /// <summary>
        /// Gets the sink's default <see cref="T:zxGs.Fxkm" />.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public Fxkm a() {
            return this.style;
        }
        
        /// <summary>
        /// Sets the sink's default <see cref="T:zxGs.Fxkm" />.
        /// </summary>
        private void SetStyle(Fxkm style) {
            this.style = style;
        }

        public mx2Q GetVisualCreator(object item) {
            zaldaNia.Graph.INode node = ((zaldaNia.Graph.INode)(item));
            // The sink's default style overrides the node's own; if both are null the Renderer
            // access throws.
            Fxkm style = (this.a() ?? node.Style);
            return style.Renderer.GetVisualCreator(node, style);
        }

        public bool E06I(rxOl context, DV0m obj) {
            return true;
        }

        public Lx1I GetBoundsProvider(object item) {
            zaldaNia.Graph.INode node = ((zaldaNia.Graph.INode)(item));
            Fxkm style = (this.a() ?? node.Style);
            return style.Renderer.GetBoundsProvider(node, style);
        }

        public v3CP GetVisibilityTestable(object item) {
            zaldaNia.Graph.INode node = ((zaldaNia.Graph.INode)(item));
            Fxkm style = (this.a() ?? node.Style);
            return style.Renderer.GetVisibilityTestable(node, style);
        }
        
        /// <summary>
        /// Gets the hit testable from the renderer of the default style
        /// or, if none is set, of the node's own style.
        /// </summary>
        public ix1k GetHitTestable(object item) {
            zaldaNia.Graph.INode node = ((zaldaNia.Graph.INode)(item));
            Fxkm style = (this.a() ?? node.Style);
            return style.Renderer.GetHitTestable(node, style);
        }
    }
}
