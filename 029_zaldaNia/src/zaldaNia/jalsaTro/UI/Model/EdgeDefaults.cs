namespace zaldaNia.jalsaTro.UI.Model
{
	/// <summary>
	/// Specifies the defaults for edges of a graph.
	/// </summary>
	[global::System.Reflection.Obfuscation(
		StripAfterObfuscation = false, Exclude = true, ApplyToMembers = true)]
	public class EdgeDefaults : IEdgeDefaults
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="EdgeDefaults"/> class.
		/// </summary>
		/// <remarks>
		/// Uses label defaults with a label model of type <see cref="zaldaNia.jalsaTro.UI.LabelModels.RotatingEdgeLabelModel"/>,
		/// a <see cref="zaldaNia.jalsaTro.UI.PortLocationModels.BendAnchoredPortLocationModel.FirstBend">first-bend anchored</see>
		/// port location model and the default edge style.
		/// </remarks>
		public EdgeDefaults() : this(ServiceRegistry.h().GetPolylineEdgeStyleFactory().Invoke(), 
			new LabelDefaults(new zaldaNia.jalsaTro.UI.LabelModels.RotatingEdgeLabelModel().CreateParameter2()),
			new PortDefaults(zaldaNia.jalsaTro.UI.PortLocationModels.BendAnchoredPortLocationModel.FirstBend))
		{
		}

		ILabelDefaults labels;
		IPortDefaults ports;
		zaldaNia.jalsaTro.UI.Drawing.IEdgeStyle style;
		bool shareStyleInstance = true;

		/// <summary>
		/// Initializes a new instance of the <see cref="EdgeDefaults"/> class.
		/// </summary>
		/// <param name="style">The style to use as the default.
		/// Not <see langword="null"/>.</param>
		/// <param name="labelDefaults">The label defaults to use as the default.
		/// Not <see langword="null"/>.</param>
		/// <param name="portDefaults">The port defaults to use as the default.
		/// Not <see langword="null"/>.</param>
		// MelbeTra disable ParameterHidesMember
		public EdgeDefaults(
			[global::zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Drawing.IEdgeStyle style,
			[global::zaldaNia.Support.Annotations.NotNull] ILabelDefaults labelDefaults,
			[global::zaldaNia.Support.Annotations.NotNull] IPortDefaults portDefaults)
		{
			this.style = style;
			labels = labelDefaults;
			ports = portDefaults;
		}

		/// <summary>
		/// Gets or sets the default <see cref="ILabelDefaults"/> instance.
		/// </summary>
		/// <value>The label defaults.</value>
		/// <exception cref="System.ArgumentNullException">If an attempt is made to set the value to <see langword="null"/>.</exception>
		[global::zaldaNia.Support.Annotations.NotNull]
		public ILabelDefaults Labels
		{
			get { return labels; }
			set
			{
				if (value == null)
				{
					throw new global::System.ArgumentNullException();
				}
				labels = value;
			}
		}

		/// <summary>
		/// Gets or sets the default <see cref="IPortDefaults"/> instance.
		/// </summary>
		/// <value>The port defaults.</value>
		/// <exception cref="System.ArgumentNullException">If an attempt is made to set the value to <see langword="null"/>.</exception>
		[global::zaldaNia.Support.Annotations.NotNull]
		public IPortDefaults Ports
		{
			get { return ports; }
			set
			{
				if (value == null)
				{
					throw new global::System.ArgumentNullException();
				}
				ports = value;
			}
		}

		/// <summary>
		/// Gets or sets the default <see cref="zaldaNia.jalsaTro.UI.Drawing.IEdgeStyle"/> instance.
		/// </summary>
		/// <value>The style.</value>
		[global::zaldaNia.Support.Annotations.NotNull]
		public zaldaNia.jalsaTro.UI.Drawing.IEdgeStyle Style
		{
			get { return style; }
			set
			{
				if (value == null)
				{
					throw new global::System.ArgumentNullException();
				}
				style = value;
			}
		}

		/// <summary>
		/// Determines whether all edges share a single <see cref="Style"/> instance by reference.
		/// </summary>
		/// <remarks>
		/// The default is <see langword="true"/>.
		/// </remarks>
		public bool ShareStyleInstance
		{
			get { return shareStyleInstance; }
			set { shareStyleInstance = value; }
		}

		/// <summary>
		/// Gets the style instance based on the <see cref="ShareStyleInstance"/> property.
		/// </summary>
		[global::zaldaNia.Support.Annotations.NotNull]
		public virtual zaldaNia.jalsaTro.UI.Drawing.IEdgeStyle CloneStyle()
		{
			return ShareStyleInstance ? Style : (zaldaNia.jalsaTro.UI.Drawing.IEdgeStyle)Style.Clone();
		}
	}
}
