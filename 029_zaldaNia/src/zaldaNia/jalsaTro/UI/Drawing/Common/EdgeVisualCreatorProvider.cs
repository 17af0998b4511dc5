namespace zaldaNia.jalsaTro.UI.Drawing.Common{
    /// <summary>
    /// A style that neither draws nor installs anything.
    /// </summary>
    /// <typeparam name="TModelItem">The type of the model item this style can work for.</typeparam>
    public class NoOpStyle<TModelItem> : 
                IStyle<TModelItem>
                    where TModelItem : zaldaNia.Canvas.Model.IModelItem{
        /// <seealso cref="global::zaldaNia.jalsaTro.UI.Drawing.IStyle{TModelItem}.Clone"/>
        /// <filterpriority>1</filterpriority>
        public new object Clone(){
            // Holds no state, so every clone is the same instance.
            return this;
        }
        /// <seealso cref="global::zaldaNia.jalsaTro.UI.Drawing.IStyle{TModelItem}.Install"/>
        /// <filterpriority>1</filterpriority>
        public void Install(zaldaNia.Canvas.Model.ICanvasInstallContext context, TModelItem item){
        }
        /// <summary>
        /// Singleton instance
        /// </summary>
        public static readonly zaldaNia.jalsaTro.UI.Drawing.Common.NoOpStyle<TModelItem> Instance = new zaldaNia.jalsaTro.UI.Drawing.Common.NoOpStyle<TModelItem>();
    }

    /// <summary>
    /// A simple <see cref="IEdgeStyleRenderer"/> implementation that
    /// draws nothing and provides an empty edge path.
    /// </summary>
    [zaldaNia.jalsaTro.GraphML.Writer.SingletonSerialization]
    public sealed class EdgeVisualCreatorProvider : 
                    zaldaNia.jalsaTro.UI.Drawing.Common.StyleRendererBase<zaldaNia.jalsaTro.UI.Model.IEdge,IEdgeStyle>,
                    IEdgeStyleRenderer{
        /// <summary>
        /// The constructor is private, so Instance is the only renderer.
        /// </summary>
        private EdgeVisualCreatorProvider(){}
        /// <summary>
        /// Returns the shared empty edge path.
        /// </summary>
        /// <returns>The shared instance of <see cref="EmptyEdgePath"/>.</returns>
        public zaldaNia.jalsaTro.UI.Drawing.IPathMeasure CreateVisualCreator(
            zaldaNia.jalsaTro.UI.Model.IEdge edge,
            zaldaNia.jalsaTro.UI.Drawing.IEdgeStyle style)
        {
            // Every edge gets the same shared empty path, whatever the style.
            return zaldaNia.jalsaTro.UI.Drawing.Common.EmptyEdgePath.Instance;
        }

        zaldaNia.jalsaTro.UI.Drawing.IPathMeasure IEdgeStyleRenderer.CreatePathMeasure(
            zaldaNia.jalsaTro.UI.Model.IEdge edge,
            zaldaNia.jalsaTro.UI.Drawing.IEdgeStyle style)
        {
            return CreateVisualCreator(edge, style);
        }
        /// <summary>
        /// Singleton instance
        /// </summary>
        public static readonly zaldaNia.jalsaTro.UI.Drawing.IEdgeStyleRenderer Instance = new zaldaNia.jalsaTro.UI.Drawing.Common.EdgeVisualCreatorProvider();
    }

    /// <summary>
    /// A base class with very limited behavior that implements the methods of the <see cref="global::zaldaNia.jalsaTro.UI.Drawing.IStyleRenderer{TModelItem,TStyle}"/> interface.
    /// </summary>
    /// <typeparam name="TModelItem">The type of model item this style can work for.</typeparam>
    /// <typeparam name="TStyle">The type of style this can render.</typeparam>
    public class StyleRendererBase<TModelItem, TStyle> :
                    zaldaNia.jalsaTro.UI.Drawing.IStyleRenderer<TModelItem, TStyle>
                    where TModelItem : zaldaNia.Canvas.Model.IModelItem
                    where TStyle : zaldaNia.jalsaTro.UI.Drawing.IStyle<TModelItem>{
        /// <seealso cref="global::zaldaNia.jalsaTro.UI.Drawing.IStyleRenderer{TModelItem,TStyle}.GetVisualCreator"/>
        [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
        public zaldaNia.Canvas.Drawing.IVisualCreator GetVisualCreator(TModelItem item, TStyle style)
        {
            // Items using these renderers produce no visual, empty bounds, and never pass a
            // visibility, hit or marquee test.
            return zaldaNia.Canvas.Drawing.NullVisualProvider.Instance;
        }

        /// <seealso cref="global::zaldaNia.jalsaTro.UI.Drawing.IStyleRenderer{TModelItem,TStyle}.GetBoundsProvider"/>
        [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
        public zaldaNia.Canvas.Drawing.IBoundsProvider GetBoundsProvider(TModelItem item, TStyle style)
        {
            return zaldaNia.Canvas.Drawing.RectBounds.Empty;
        }

        /// <seealso cref="global::zaldaNia.jalsaTro.UI.Drawing.IStyleRenderer{TModelItem,TStyle}.GetVisibilityTest"/>
        [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
        public zaldaNia.Canvas.Drawing.IVisibilityTest GetVisibilityTest(TModelItem item, TStyle style)
        {
            return zaldaNia.Canvas.Drawing.VisibilityTests.Never;
        }

        /// <seealso cref="global::zaldaNia.jalsaTro.UI.Drawing.IStyleRenderer{TModelItem,TStyle}.GetHitTestable"/>
        [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
        public zaldaNia.Canvas.Drawing.IHitTestable GetHitTestable(TModelItem item, TStyle style)
        {
            return zaldaNia.Canvas.Drawing.HitTests.Never;
        }

        /// <seealso cref="global::zaldaNia.jalsaTro.UI.Drawing.IStyleRenderer{TModelItem,TStyle}.GetMarqueeTestable"/>
        [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
        public zaldaNia.Canvas.Drawing.IBoxHitTester GetMarqueeTestable(TModelItem item, TStyle style)
        {
            return zaldaNia.Canvas.Drawing.ConstantInBoxTest.Never;
        }

        /// <seealso cref="global::zaldaNia.jalsaTro.UI.Drawing.IStyleRenderer{TModelItem,TStyle}.GetContext"/>
        [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
        public zaldaNia.Support.ILookupSource GetContext(TModelItem item, TStyle style)
        {
            return zaldaNia.Support.Lookups.Empty;
        }
    }

    /// <summary>
    /// A simple <see cref="ILabelStyleRenderer"/> implementation that
    /// draws nothing and reports an empty preferred size.
    /// </summary>
    [zaldaNia.jalsaTro.GraphML.Writer.SingletonSerialization]
    public sealed class LabelPreferredSizeProvider : 
        zaldaNia.jalsaTro.UI.Drawing.Common.StyleRendererBase<zaldaNia.jalsaTro.UI.Model.ILabel,ILabelStyle>,
        ILabelStyleRenderer{
        /// <summary>
        /// The constructor is private, so Instance is the only renderer.
        /// </summary>
        private LabelPreferredSizeProvider(){}
        /// <summary>
        /// Returns an empty size as the label's preferred size.
        /// </summary>
        /// <filterpriority>1</filterpriority>
        public global::zaldaNia.Canvas.Geometry.Structs.SizeD GetPreferredSize(
            zaldaNia.jalsaTro.UI.Model.ILabel label,
            zaldaNia.jalsaTro.UI.Drawing.ILabelStyle style)
        {
            // Every label reports an empty preferred size.
            return global::zaldaNia.Canvas.Geometry.Structs.SizeD.Empty;
        }
        /// <summary>
        /// Singleton instance
        /// </summary>
        public static readonly zaldaNia.jalsaTro.UI.Drawing.ILabelStyleRenderer Instance = new zaldaNia.jalsaTro.UI.Drawing.Common.LabelPreferredSizeProvider();
    }

    /// <summary>
    /// A simple <see cref="INodeStyleRenderer"/> implementation that draws nothing and gives a node
    /// an empty shape.
    /// </summary>
    [zaldaNia.jalsaTro.GraphML.Writer.SingletonSerialization]
    public sealed class VoidRenderer :
        zaldaNia.jalsaTro.UI.Drawing.Common.StyleRendererBase<zaldaNia.jalsaTro.UI.Model.INode,INodeStyle>,
        INodeStyleRenderer{
        private VoidRenderer(){}
        /// <summary>
        /// Returns the shared empty shape.
        /// </summary>
        public IShapeGeometry GetShapeGeometry(zaldaNia.jalsaTro.UI.Model.INode node, INodeStyle style)
        {
            return EmptyShapeGeometry.Instance;
        }
        /// <summary>
        /// Singleton instance
        /// </summary>
        public static readonly INodeStyleRenderer Instance = new VoidRenderer();
    }

    /// <summary>
    /// A simple <see cref="IPortStyleRenderer"/> implementation that draws nothing.
    /// </summary>
    [zaldaNia.jalsaTro.GraphML.Writer.SingletonSerialization]
    public sealed class hjgilamsconjgbsigblem :
        zaldaNia.jalsaTro.UI.Drawing.Common.StyleRendererBase<zaldaNia.jalsaTro.UI.Model.IPort,IPortStyle>,
        IPortStyleRenderer{
        private hjgilamsconjgbsigblem(){}
        /// <summary>
        /// Singleton instance
        /// </summary>
        public static readonly IPortStyleRenderer Instance = new hjgilamsconjgbsigblem();
    }
}
