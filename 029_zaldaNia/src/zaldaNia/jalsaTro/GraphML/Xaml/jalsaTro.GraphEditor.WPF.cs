namespace zaldaNia.jalsaTro.GraphML.Xaml
{
    #region IXamlNamespaceResolver
    /// <summary>
    /// Resolves XAML type names and namespace prefixes when writing.
    /// </summary>
    public interface IXamlNamespaceResolver
    {
        /// <summary>
        /// Gets the name of the type as written to the XML.
        /// </summary>
        /// <param name="context">The serialization context.</param>
        /// <param name="t">The type that is to be serialized.</param>
        [Support.Annotations.NotNull]
        string GetXamlTypeName(
            [Support.Annotations.NotNull] Writer.IWriteContext context,
            [Support.Annotations.NotNull] System.Type t);

        /// <summary>
        /// Gets the prefix for the specified namespace URI.
        /// </summary>
        /// <param name="context">The serialization context.</param>
        /// <param name="nsUri">The namespace URI.</param>
        [Support.Annotations.CanBeNull]
        string GetPrefixForNsUri(
            [Support.Annotations.NotNull] Writer.IWriteContext context,
            [Support.Annotations.NotNull] string nsUri);

        /// <summary>
        /// Registers the XML namespace ns for the single CLR type given. The overloads below cover
        /// a whole CLR namespace inside an assembly instead.
        /// </summary>
        void RegisterNamespace(string ns, System.Type type);
        /// <summary>
        /// Maps every type of the CLR namespace clrNS in the given assembly to the XML namespace
        /// xmlNs. No prefix is passed here, so the prefix used for xmlNs is left to the resolver.
        /// </summary>
        void RegisterNamespace(string xmlNs, string clrNS, System.Reflection.Assembly assembly);
        /// <summary>
        /// Same mapping as the overload above, but with an explicit prefix for xmlNs. This is the
        /// overload to use when the written markup should carry a specific prefix rather than one
        /// chosen by the resolver.
        /// </summary>
        void RegisterNamespace(string xmlNs, string prefix, string clrNS, System.Reflection.Assembly assembly);
    }
    #endregion
    #region IMarkupExtensionParser
    /// <summary>
    /// Parses markup extension strings.
    /// </summary>
    public interface IMarkupExtensionParser
    {
        /// <summary>
        /// Parses the markup extension string.
        /// </summary>
        /// <param name="extensionString">The markup extension string.</param>
        /// <param name="context">The parse context.</param>
        [Support.Annotations.NotNull]
        System.Windows.Markup.MarkupExtension ParseMarkupExtension(
            [Support.Annotations.NotNull] string extensionString,
            [Support.Annotations.NotNull] Parser.IParseContext context);

        /// <summary>
        /// Returns <see langword="true"/> iff this parser will be able to parse the markup extension string.
        /// </summary>
        /// <param name="extensionString">The markup extension string.</param>
        /// <param name="context">The parse context.</param>
        bool CanParseMarkupExtension(
            [Support.Annotations.NotNull] string extensionString,
            [Support.Annotations.NotNull] Parser.IParseContext context);
    }
    #endregion
    #region IXamlTypeResolver
    /// <summary>
    /// A repository to resolve XML tags to CLR types.
    /// </summary>
    public interface IXamlTypeResolver
    {
        /// <summary>
        /// Gets the CLR type for the specified XML namespace and tag name.
        /// </summary>
        /// <param name="xmlNamespace">The XML namespace.</param>
        /// <param name="tagName">The name of the XML tag.</param>
        /// <returns>The CLR type that corresponds to the XML tag, or <see langword="null"/> if no type is registered.</returns>
        [zaldaNia.Support.Annotations.CanBeNull]
        System.Type GetType(string xmlNamespace, string tagName);

        /// <summary>
        /// Registers a complete namespace.
        /// </summary>
        /// <param name="xmlNamespace">The XML namespace to register.</param>
        /// <param name="clrNamespace">The CLR namespace for which tags should be resolvable.</param>
        /// <param name="assembly">The assembly that contains the CLR namespace.</param>
        void MapXmlNamespace(string xmlNamespace, string clrNamespace, System.Reflection.Assembly assembly);

        /// <summary>
        /// Registers or maps a single XML tag to a CLR type.
        /// </summary>
        /// <param name="xamlNamespace">The XML namespace.</param>
        /// <param name="xamlTagName">The name of the XML tag to register.</param>
        /// <param name="t">The type to which the XML tag is mapped.</param>
        void MapXmlNamespace(string xamlNamespace, string xamlTagName, System.Type t);
    }
    #endregion
    #region IXmlPrefixMapper
    /// <summary>
    /// Resolver for prefixes.
    /// </summary>
    public interface IXmlPrefixMapper
    {
        /// <summary>
        /// Returns the (first-registered) prefix for a namespace.
        /// </summary>
        /// <param name="ns">The namespace.</param>
        string GetPrefixOfNamespace(string ns);

        /// <summary>
        /// Returns the namespace for a prefix.
        /// </summary>
        /// <param name="prefix">The prefix.</param>
        string GetNamespaceOfPrefix(string prefix);
    }
    #endregion
    #region IMarkupExtensionSerializer
    /// <summary>
    /// Serializes MarkupExtensions
    /// </summary>
    public interface IMarkupExtensionSerializer
    {
        /// <summary>
        /// Serializes a markup extension
        /// </summary>
        /// <param name="context">The serialization context.</param>
        /// <param name="extension">The markup extension to serialize.</param>
        [Support.Annotations.NotNull]
        string SerializeMarkupExtension(
            [Support.Annotations.NotNull] Writer.IWriteContext context,
            [Support.Annotations.NotNull] System.Windows.Markup.MarkupExtension extension);

        /// <summary>
        /// Decides if this instance can serialize the specified markup extension.
        /// </summary>
        bool CanSerializeMarkupExtension(
            [Support.Annotations.NotNull] Writer.IWriteContext context,
            [Support.Annotations.NotNull] System.Windows.Markup.MarkupExtension extension);
    }
    #endregion
}
namespace zaldaNia.jalsaTro.UI.Drawing
{
    #region ISimpleLabelStyle
    /// <summary>
    /// Describes the visual appearance of an <see cref="zaldaNia.jalsaTro.UI.Model.ILabel"/> instance that is rendered as text.
    /// </summary>
    public interface ISimpleLabelStyle : ILabelStyle
    {
        /// <summary>
        /// Gets the typeface to write the labels' text in.
        /// </summary>
        System.Windows.Media.Typeface Typeface { get; }

        /// <summary>
        /// Gets the <see cref="System.Windows.Media.Brush"/> to use to paint the labels' text.
        /// </summary>
        System.Windows.Media.Brush TextBrush { get; }

        /// <summary>
        /// Gets a value indicating whether the label should automatically flip so that it is readable from
        /// left-to-right or bottom-to-top.
        /// </summary>
        bool AutoFlip { get; }

        /// <summary>
        /// Gets the <see cref="System.Windows.Media.Pen"/> that is used to paint a border around the label or 
        /// <see langword="null"/>, if no such pen should be used.
        /// </summary>
        System.Windows.Media.Pen BackgroundPen { get; }

        /// <summary>
        /// Gets the <see cref="System.Windows.Media.Brush"/> that is used to paint a background for the label (or
        /// <see langword="null"/>, if no such brush should be used.
        /// </summary>
        System.Windows.Media.Brush BackgroundBrush { get; }

        /// <summary>
        /// Gets the vertical alignment of the label's text within the label.
        /// </summary>
        System.Windows.VerticalAlignment VerticalTextAlignment { get; }

        /// <summary>
        /// Gets the <see cref="TypefaceFormat"/> that determines how the font is calculated that should paint
        /// the text.
        /// </summary>
        TypefaceFormat TypefaceFormat { get; }

        /// <summary>
        /// Gets a value indicating whether the text needs to be clipped.
        /// </summary>
        bool ClipText { get; }

    }
    #endregion
    #region ILabelControlStyle
    /// <summary>
    /// A label style that displays labels using a <see cref="LabelControl"/>.
    /// </summary>
    public interface ILabelControlStyle : IItemStyle<zaldaNia.jalsaTro.UI.Model.ILabel>, ILabelStyle
    {
        /// <summary>
        /// Instantiates a new <see cref="LabelControl"/> which paints the label as configured by this style.
        /// </summary>
        /// <param name="ctx">The drawing context.</param>
        /// <param name="label">The <see cref="zaldaNia.jalsaTro.UI.Model.ILabel"/> to create the control for.</param>
        [Support.Annotations.NotNull]
        LabelControl CreateControl([Support.Annotations.CanBeNull] Canvas.Drawing.IDrawingContext ctx, [Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Model.ILabel label);

        /// <summary>
        /// Gets the <see cref="System.Windows.Shapes.Shape"/> that may be returned by the various controls for the purpose
        /// of hit testing, outlining, marquee selection testing and in animations. If available, a shared instance shared by
        /// all controls is returned.
        /// </summary>
        [Support.Annotations.CanBeNull]
        System.Windows.Shapes.Shape OutlineShape { get; }
      
        /// <summary>
        /// Gets a value of <see langword="true"/>, if the label is automatically flipped or <see langword="false"/>,
        /// if it is rendered as configured.
        /// </summary>
        [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        bool AutoFlip { get; }
    }
    #endregion
    #region IPortControlStyle
    /// <summary>
    /// A port style that displays ports using a <see cref="PortControl"/>.
    /// </summary>
    public interface IPortControlStyle : IItemStyle<zaldaNia.jalsaTro.UI.Model.IPort>, IPortStyle
    {
        /// <summary>
        /// Instantiates a new <see cref="PortControl"/> which paints the port as configured by this style.
        /// </summary>
        /// <param name="ctx">The drawing context.</param>
        /// <param name="port">The port to create the control for.</param>
        [Support.Annotations.NotNull]
        PortControl CreateControl([Support.Annotations.CanBeNull] Canvas.Drawing.IDrawingContext ctx, [Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Model.IPort port);

        /// <summary>
        /// Returns a complete outline shape.
        /// </summary>
        /// <remarks>
        /// Please see the remarks of <see cref="LabelControl.OutlineShape"/> for more information about reusing this shape across multiple 
        /// controls.
        /// </remarks>
        /// <seealso cref="LabelControl.OutlineShape"/>
        [Support.Annotations.CanBeNull]
        System.Windows.Shapes.Shape OutlineShape { get; }
      
        /// <summary>
        /// Gets or sets the render size of the port.
        /// </summary>
        [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        zaldaNia.Canvas.Geometry.Structs.SizeD RenderSize { get; set; }
    }
    #endregion
    #region ILabelStyleRenderer
    /// <summary>
    /// Renderer for label styles.
    /// </summary>
    public interface ILabelStyleRenderer : IStyleRenderer<zaldaNia.jalsaTro.UI.Model.ILabel, ILabelStyle>
    {
        /// <summary>
        /// Calculates the preferred size of the label for the given style.
        /// </summary>
        /// <param name="label">The label.</param>
        /// <param name="style">The style that formats the label.</param>
        zaldaNia.Canvas.Geometry.Structs.SizeD GetPreferredSize(zaldaNia.jalsaTro.UI.Model.ILabel label, ILabelStyle style);
    }
    #endregion
    #region INodeImageStyle
    /// <summary>
    /// Represents a node style supporting an image.
    /// </summary>
    public interface INodeImageStyle : INodeStyle
    {
        /// <summary>
        /// Gets the image source.
        /// </summary>
        System.Windows.Media.ImageSource Image { get; }

        /// <summary>
        /// Gets the <see cref="System.Windows.Shapes.Shape"/>.
        /// </summary>
        System.Windows.Shapes.Shape OutlineShape { get; }

    }
    #endregion
    #region INodePathStyle
    /// <summary>
    /// Represents a node style that paints a <see cref="zaldaNia.Canvas.Drawing.IDrawingPath"/>.
    /// </summary>
    public interface INodePathStyle : INodeStyle
    {
        /// <summary>
        /// Gets the <see cref="zaldaNia.Canvas.Drawing.IDrawingPath"/> instance that contains the shape geometry.
        /// </summary>
        zaldaNia.Canvas.Drawing.IDrawingPath Path { get; }

        /// <summary>
        /// Gets the <see cref="System.Windows.Media.Brush"/> used to paint the drawing's interior.
        /// </summary>
        System.Windows.Media.Brush Brush { get; }

        /// <summary>
        /// Gets the <see cref="System.Windows.Media.Pen"/> used to paint the edges of the drawing.
        /// </summary>
        System.Windows.Media.Pen Pen { get; }
    }
    #endregion
    #region IEdgeSegmentControlStyle
    /// <summary>
    /// An edge style that displays edges using an <see cref="EdgeSegmentControl"/>.
    /// </summary>
    public interface IEdgeSegmentControlStyle : IItemStyle<zaldaNia.jalsaTro.UI.Model.IEdge>, IEdgeStyle
    {
        /// <summary>
        /// Instantiates a new <see cref="EdgeSegmentControl"/> which paints the edge as configured by this style.
        /// </summary>
        /// <param name="ctx">The drawing context.</param>
        /// <param name="edge">The edge to create the control for.</param>
        [Support.Annotations.NotNull]
        EdgeSegmentControl CreateControl([Support.Annotations.CanBeNull] Canvas.Drawing.IDrawingContext ctx, [Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Model.IEdge edge);

        /// <summary>
        /// Gets the style that is used to visualize the edge path.
        /// </summary>
        [Support.Annotations.NotNull]
        IEdgeStyle PathStyle { get; }

        /// <summary>
        /// Gets the thickness of the segments of the edge.
        /// </summary>
        double SegmentThickness { get; }

        /// <summary>
        /// Gets a value indicating whether the segment controls are automatically flipped.
        /// </summary>
        [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        bool AutoFlip { get; }
    }
    #endregion
    #region IEdgeStyleRenderer
    /// <summary>
    /// Declares no members of its own. Its whole contract comes from IStyleRendererPlaceholder, and
    /// it exists to give edge style renderers a distinct type.
    /// </summary>
    public interface IEdgeStyleRenderer : Canvas.Drawing.IStyleRendererPlaceholder
    {
    }
    #endregion
}
