#pragma warning disable
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Shapes;
using zaldaNia.Annotations;
using zaldaNia.Controls;
using zaldaNia.Geometry;
    

namespace zaldaNia.Graph.Styles
{
	/// <summary>
	/// A style that allows to add arbitrary UI elements to the nodes.
	/// </summary>
	/// <seealso cref="NodeControl"/>
	/// <seealso cref="CreateControl"/>
	[Obfuscation(StripAfterObfuscation = false, ApplyToMembers = false, Exclude = true)]
	public class NodeControlNodeStyle : NodeStyleBase<INode>, INodeStyle, ICloneable
	{
		/// <summary>
		/// The renderer is fixed at construction. The typed Renderer property and the
		/// INodeStyle.Renderer property both return it.
		/// </summary>
		private readonly NodeControlNodeStyleRenderer renderer;
		private string styleResourceKey;
		private Shape outlineShape;
		private InsetsD insets = new InsetsD(5);
		/// <summary>
		/// Empty is the default. This must match the DefaultValue "Empty" attribute on MinimumSize.
		/// </summary>
		private SizeD minimumSize = SizeD.Empty;

		/// <summary>
		/// Initializes a new instance of the <see cref="NodeControlNodeStyle"/> class.
		/// </summary>
		public NodeControlNodeStyle([CanBeNull] string styleResourceKey,[NotNull] NodeControlNodeStyleRenderer renderer) {
			// The renderer is checked before StyleResourceKey is assigned. A call with a null
			// renderer therefore fails before any change notification can be raised.
			if (renderer == null) throw new ArgumentNullException("renderer");
			// The key goes through the setter. A null key equals the initial null and raises no
			// event, but a non-null key raises PropertyChanged during construction.
			StyleResourceKey = styleResourceKey;
			this.renderer = renderer;
		}  

		/// <summary>
		/// Initializes a new instance of the <see cref="NodeControlNodeStyle"/> class.
		/// </summary>
		public NodeControlNodeStyle() : this(null) {
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="NodeControlNodeStyle"/> class.
		/// </summary>
		public NodeControlNodeStyle([CanBeNull] string styleResourceKey) : this(styleResourceKey, new NodeControlNodeStyleRenderer()) {
		}

		/// <summary>
		/// Gets or sets a style resource key containing the visual appearance definition of the
		/// <see cref="NodeControl"/>.
		/// </summary>
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[CanBeNull]
		[DefaultValue(null)]
		public string StyleResourceKey
		{
			get { return styleResourceKey; }
			set
			{
				// Equals compares strings by value, so assigning an equal key raises no
				// notification.
				if (! Equals(value, styleResourceKey))
				{
					styleResourceKey = value;
					OnPropertyChanged(StylePropertyChangedEventArgs);
				}
			}
		}

		/// <summary>
		/// Gets or sets the insets of this style.
		/// </summary>
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[DefaultValue(typeof(InsetsD), "5")]
		public InsetsD Insets
		{
			get { return insets; }
			set
			{
				// A notification is raised only when the insets actually change.
				if (insets != value)
				{
					insets = value;
					OnPropertyChanged(InsetsPropertyChangedEventArgs);
				}
			}
		}

		/// <summary>
		/// Gets or sets the minimum size of this style.
		/// </summary>
		/// <remarks>
		/// The default is <see cref="SizeD.Empty"/>.
		/// </remarks>
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[DefaultValue(typeof(SizeD), "Empty")]
		public SizeD MinimumSize
		{
			get { return minimumSize; }
			set
			{
				// A notification is raised only when the minimum size actually changes.
				if (minimumSize != value)
				{
					minimumSize = value;
					OnPropertyChanged(MinimumSizePropertyChangedEventArgs);
				}
			}
		}

		/// <summary>
		/// Gets or sets the outline shape.
		/// </summary>
		[DefaultValue(null)]
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		[CanBeNull]
		public Shape OutlineShape
		{
			get { return outlineShape; }
			set
			{
				// This is a reference comparison. Assigning the same Shape instance again does
				// nothing.
				if (value != outlineShape)
				{
					outlineShape = value;
					OnPropertyChanged(OutlineShapePropertyChangedEventArgs);
				}
			}
		}

		/// <summary>
		/// Gets the <see cref="Style"/> resource with the <see cref="StyleResourceKey"/> from the given context if there is such a style.
		/// </summary>
		/// <remarks>
		/// If <em>context</em> is <code>null</code> or there is no style resource with the key
		/// in the canvas control this method falls back to the default resources.
		/// </remarks>
		/// <param name="context">The context with the control to ask for resources.</param>
		/// <param name="node">The node this style is used for.</param>
		/// <returns>The node's style or <code>null</code>.</returns>
		[CanBeNull]
		protected internal virtual Style GetStyle([CanBeNull] IRenderContext context, [NotNull] IModelItem node) {
			// With no key there is no lookup, and CreateControl leaves the control with its own
			// default style.
			if (styleResourceKey != null) {
				Style style = null;
				// The canvas resources are searched first, so a Style defined for the canvas
				// overrides the default resources.
				if (context != null && context.CanvasControl != null) {
					style = context.CanvasControl.TryFindResource(styleResourceKey) as Style;
				}
				// The "as" cast yields null when the resource is missing or is not a Style. Both
				// cases fall back to the default resources.
				if (style != null) {
					return style;
				}
				return FindDefaultResource(styleResourceKey);
			}
			return null;
		}

		/// <summary>
		/// Gets the preferred size of this style.
		/// </summary>
		/// <remarks>
		/// The size is determined by the <see cref="Renderer"/>.
		/// </remarks>
		/// <param name="context">The render context to use.</param>
		/// <param name="node">The node this style is used for.</param>
		/// <returns>The preferred size of this style.</returns>
		public virtual SizeD GetPreferredSize([CanBeNull] IRenderContext context, [NotNull] INode node)
		{
			// The renderer computes the preferred size and receives this style along with the
			// node.
			return Renderer.GetPreferredSize(context, node, this);
		}

		/// <summary>
		/// Gets the underlying renderer of this style.
		/// </summary>
		[NotNull]
		public NodeControlNodeStyleRenderer Renderer {
			get {
				return renderer;
			}
		}

		/// <summary>
		/// The interface is implemented explicitly so the public Renderer property can return the
		/// concrete renderer type.
		/// </summary>
		INodeStyleRenderer INodeStyle.Renderer {
			get {
				return Renderer;
			}
		}

		/// <summary>
		/// These event args are cached and reused for every notification. Their names must match
		/// the property names exactly, or bindings will not update.
		/// </summary>
		private static readonly PropertyChangedEventArgs OutlineShapePropertyChangedEventArgs = new PropertyChangedEventArgs("OutlineShape");
		private static readonly PropertyChangedEventArgs StylePropertyChangedEventArgs = new PropertyChangedEventArgs("StyleResourceKey");
		private static readonly PropertyChangedEventArgs InsetsPropertyChangedEventArgs = new PropertyChangedEventArgs("Insets");
		private static readonly PropertyChangedEventArgs MinimumSizePropertyChangedEventArgs = new PropertyChangedEventArgs("MinimumSize");

		/// <summary>
		/// Creates the control for the given node.
		/// </summary>
		/// <param name="context">The context for which this method is called.</param>
		/// <param name="node">The node that is about to be displayed.</param>
		[NotNull]
		public virtual NodeControl CreateControl([NotNull] IRenderContext context, [NotNull] INode node)
		{
			// Each call creates a new control. Controls are never shared between nodes.
			var nodeControl = new NodeControl();
			var style = GetStyle(context, node);
			// The style is assigned only when one is found. Otherwise the control keeps its
			// default look.
			if (style != null) {
				nodeControl.Style = style;
			}
			return nodeControl;
		}
	}
}
