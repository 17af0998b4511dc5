namespace zaldaNia.jalsaTro.UI.Drawing
{
    using System.ComponentModel;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Shapes;
    using zaldaNia.jalsaTro.UI.Model;
    using zaldaNia.Canvas.Drawing;
    using zaldaNia.Canvas.Model;
    using zaldaNia.Canvas.Geometry;
    using zaldaNia.Canvas.Geometry.Structs;
    using zaldaNia.Support;
    using zaldaNia.Support.Annotations;

	/// <summary>
	/// An <see cref="INodeStyle"/> implementation
	/// whose visualization is an instance of <see cref="NodeControl"/>.
	/// </summary>
	[Obfuscation(Exclude = true, StripAfterObfuscation = false, ApplyToMembers = false)]
	public class NodeControlNodeStyle : ItemStyleBase<INode>, IControlNodeStyle
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="NodeControlNodeStyle" /> class.
		/// </summary>
		/// <remarks>
		/// The resource key is not assigned. By default the insets for this node style are set to 5.
		/// </remarks>
		public NodeControlNodeStyle()
		{
			// Goes through the setter, so the default raises PropertyChanged, though no one can
			// have subscribed yet.
			Insets = new InsetsD(5);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="NodeControlNodeStyle"/> class.
		/// </summary>
		/// <param name="styleResourceKeyName">Name of the resource key.</param>
		public NodeControlNodeStyle(string styleResourceKeyName)
			: this()
		{
			StyleResourceKey = styleResourceKeyName;
		}

		[CanBeNull]
		private string styleResourceKey;
		/// <summary>
		/// Gets or sets the key of the <see cref="Style"/> resource that is applied to the created
		/// <see cref="NodeControl"/>.
		/// </summary>
		/// <remarks>
		/// The resource is looked up in the resources of the canvas first and then in those of the
		/// <see cref="Application"/>.
		/// </remarks>
		[DefaultValue(null)]
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[CanBeNull]
		public string StyleResourceKey
		{
			get
			{
				return styleResourceKey;
			}
			set
			{
				// String comparison by value, so assigning an equal key raises no event.
				if (value != styleResourceKey)
				{
					styleResourceKey = value;
					OnPropertyChanged(StyleResourceKeyEa);
				}
			}
		}

		private InsetsD insets;

		/// <summary>
		/// Gets or sets the value determining the inner insets of the visuals created by this style.
		/// </summary>
		/// <value>By default the insets are initialized to 5.</value>
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[DefaultValue(typeof(InsetsD), "5")]
		public InsetsD Insets
		{
			get
			{
				return insets;
			}
			set
			{
				if (insets != value)
				{
					insets = value;
					OnPropertyChanged(InsetsEa);
				}
			}
		}

		private SizeD minimumSize = SizeD.Empty;
		
		/// <summary>
		/// Gets or sets a value representing the minimum size of nodes using this style.
		/// </summary>
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[DefaultValue(typeof(SizeD), "Empty")]
		public SizeD MinimumSize
		{
			get
			{
				return minimumSize;
			}
			set
			{
				if (minimumSize != value)
				{
					minimumSize = value;
					OnPropertyChanged(MinimumSizeEa);
				}
			}
		}
		
		[CanBeNull]
		private Shape outlineShape;

		/// <summary>
		/// Gets or sets a <see cref="Shape"/> instance used to determine the outline of the node.
		/// </summary>
		[DefaultValue(null)]
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[CanBeNull]
		public Shape OutlineShape
		{
			get { return outlineShape; }
			set
			{
				// Reference check: a different shape instance with the same geometry still counts
				// as a change.
				if (!ReferenceEquals(value, outlineShape))
				{
					outlineShape = value;
					OnPropertyChanged(OutlineShapeEa);
				}
			}
		}

		/// <summary>
		/// Gets the <see cref="Style"/> from the provided resources.
		/// </summary>
		/// <param name="ctx">the rendering context</param>
		/// <param name="node">for which node the style is to be determined</param>
		/// <returns>the resource requested or <see langword="null"/> if <see cref="StyleResourceKey"/> is <see langword="null"/></returns>
		[CanBeNull]
		protected virtual Style ResolveStyle([CanBeNull] IPaintContext ctx, [NotNull]IModelItem node)
		{
			// The canvas resources win over the application resources; without a context only the
			// application is searched. A null key skips the lookup entirely.
			return StyleResourceKey != null ? (
        		(ctx != null ? ctx.Canvas.TryFindResource(StyleResourceKey) as Style : null)
        		?? FindStyleResource(StyleResourceKey)) : null;
		}

		#region Layout

		/// <summary>
		/// Gets the preferred size for nodes with this <see cref="INodeStyle"/> implementation.
		/// </summary>
		/// <param name="node">For which node the size is requested.</param>
		/// <param name="context">The context the size is requested in.</param>
		/// <returns>the preferred size as determined by the <see cref="Renderer"/></returns>
		public virtual SizeD GetPreferredSize([NotNull] INode node, [CanBeNull] IPaintContext context)
		{
			return Renderer.GetPreferredSize(node, (INodeStyle) this, context);
		}
        #endregion Layout

		/// <summary>
		/// Creates a new renderer instance for this style.
		/// </summary>
		/// <returns>New <see cref="NodeStyleRenderer2"/> instance</returns>
		[NotNull]
		protected virtual NodeStyleRenderer2 CreateRenderer()
		{
			return new NodeStyleRenderer2();
		}

		private NodeStyleRenderer2 renderer;

		/// <summary>
		/// Gets a value of the renderer for this node style.
		/// </summary>
		/// <value>The renderer of this node style.</value>
		[NotNull]
		public NodeStyleRenderer2 Renderer
		{
			// The renderer is created lazily on first access and then cached. Because Clone is
			// memberwise, a clone made after first access shares it.
			get { return renderer ?? (renderer = CreateRenderer()); }
		}
		
		NodeStyleRendererBase INodeStyle.Renderer
		{
			get { return Renderer; }
		}

		NodeControl IControlNodeStyle.CreateNodeControl(IPaintContext ctx, INode node)
		{
			var r = new NodeControl();
			var newTemplate = ResolveStyle(ctx, node);
			if (newTemplate != null)
			{
				// The style is assigned only when found; otherwise the default style keyed by type
				// applies.
				r.Style = newTemplate;
			}
			return r;
		}

		#region IInstaller Members

		void ICanvasObjectInstaller<INode>.Install(ICanvasInstallContext context, INode item)
		{
			// Installation is handed to the renderer, which reads this style through its style
			// field.
			Renderer.Install(context, item);
		}
		#endregion
		private static readonly PropertyChangedEventArgs OutlineShapeEa = new PropertyChangedEventArgs("OutlineShape");
		private static readonly PropertyChangedEventArgs StyleResourceKeyEa = new PropertyChangedEventArgs("StyleResourceKey");
		private static readonly PropertyChangedEventArgs InsetsEa = new PropertyChangedEventArgs("Insets");
		private static readonly PropertyChangedEventArgs MinimumSizeEa = new PropertyChangedEventArgs("MinimumSize");
	}
}
