namespace zaldaNia.Markup.Common
{
	///#beginproperties
	/// <summary>
	/// Markup Extension that constructs a <see cref="zaldaNia.Graph.Port" />.
	/// </summary>
	/// <remarks>
	/// All properties and property default values displayed in the GraphML/Properties tab of this class also apply to the underlying <see cref="zaldaNia.Graph.IPort" />, this extension creates.
	/// </remarks>
	///#endproperties
	[System.Windows.Markup.MarkupExtensionReturnType(typeof(zaldaNia.Graph.IPort))]
	[System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
	[zaldaNia.GraphML.GraphML(Name = "Port")]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
	public sealed class PortExtension : System.Windows.Markup.MarkupExtension
	{
		#region private fields

		private zaldaNia.Graph.IPortStyle style;
		private zaldaNia.Graph.IPortLocationModelParameter locationParameter;
		/// <summary>
		/// Starts as the NotSet marker rather than null and is copied to the port as is, so an
		/// omitted Tag reaches the port as NotSet while an explicit null stays null.
		/// </summary>
		private object tag = zaldaNia.Markup.NotSetValue.Instance;
		/// <summary>
		/// Readonly and exposed only through a getter, so markup fills it by adding items.
		/// ProvideValue hands the port a new collection built from this list, not the list itself.
		/// </summary>
		private readonly System.Collections.Generic.List<zaldaNia.Graph.ILabel> labels = new System.Collections.Generic.List<zaldaNia.Graph.ILabel>();

		#endregion

		///#beginproperties
		/// <summary>
		///	Initializes a new instance of the <see cref="PortExtension"/> class.
		/// </summary>
		///#endproperties
		public PortExtension()
		{
		}

		///#beginproperties
		/// <summary>
		///	Initializes a new instance of the <see cref="PortExtension"/> class based on the given location parameter.
		/// </summary>
		/// <param name="locationParameter">The location parameter for the port.</param>
		///#endproperties
		public PortExtension(zaldaNia.Graph.IPortLocationModelParameter locationParameter) :
			this()
		{
			this.locationParameter = locationParameter;
		}

		///#beginproperties
		/// <summary>
		/// Gets or sets the user data object. By default, this property is set to <c>NotSet</c>.
		/// </summary>
		///#endproperties
		[zaldaNia.GraphML.GraphML(Name = "Tag")]
		[System.ComponentModel.DefaultValue(typeof(zaldaNia.Markup.NotSetValue), "NotSet")]
		[System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public object Tag
		{
			get { return tag; }
			set { tag = value; }
		}

		///#beginproperties
		/// <summary>
		/// Gets or sets the style of the <see cref="zaldaNia.Graph.IPort" /> this extension constructs.
		/// </summary>
		///#endproperties
		[System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		[zaldaNia.GraphML.GraphML(Name = "Style")]
		[System.ComponentModel.DefaultValue(null)]
		public zaldaNia.Graph.IPortStyle Style
		{
			get { return style; }
			set { style = value; }
		}

		///#beginproperties
		/// <summary>
		/// Gets or sets the <see cref="zaldaNia.Graph.IPortLocationModelParameter" /> for the <see cref="zaldaNia.Graph.IPort" /> this extension constructs.
		/// </summary>
		///#endproperties
		[zaldaNia.GraphML.GraphML(Name = "LocationParameter")]
		[System.ComponentModel.DefaultValue(null)]
		[System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public zaldaNia.Graph.IPortLocationModelParameter LocationParameter
		{
			get { return locationParameter; }
			set { locationParameter = value; }
		}

		///#beginproperties
		/// <summary>
		/// Gets the <see cref="zaldaNia.Graph.ILabel" />s for the underlying <see cref="zaldaNia.Graph.IPort" />.
		/// </summary>
		///#endproperties
		[System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
		[zaldaNia.GraphML.GraphML(Name = "Labels")]
		[System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		[System.ComponentModel.DefaultValue(null)]
		public System.Collections.Generic.IList<zaldaNia.Graph.ILabel> Labels
		{
			get { return labels; }
		}

		/// <summary>
		/// Returns an object that is set as the value of the target property for this markup extension.
		/// </summary>
		/// <param name="serviceProvider">Object that can provide services for the markup extension.</param>
		/// <returns>The object value to set on the property where the extension is applied.</returns>
		public override object ProvideValue(System.IServiceProvider serviceProvider)
		{
			// Each flag is set when the convert helper reports that this port property is provided
			// elsewhere. The extension then ignores its own value for that property.
			bool providesNewTag = false;
			bool providesNewStyle = false;
			bool providesNewLocationParameter = false;
			bool providesNewLabelCollection = false;
			zaldaNia.Markup.IMarkupExtensionConvertHelper helper = serviceProvider.GetService(typeof(zaldaNia.Markup.IMarkupExtensionConvertHelper)) as zaldaNia.Markup.IMarkupExtensionConvertHelper;
			// Without a helper every flag stays false and all values given in markup are applied.
			if (helper != null)
			{
				providesNewStyle = (helper.GetValue<zaldaNia.Graph.GraphItemTypes>(zaldaNia.Markup.ConvertHelperKey.StyleItemTypes) & zaldaNia.Graph.GraphItemTypes.Port) == zaldaNia.Graph.GraphItemTypes.Port;
				providesNewTag = (helper.GetValue<zaldaNia.Graph.GraphItemTypes>(zaldaNia.Markup.ConvertHelperKey.TagItemTypes) & zaldaNia.Graph.GraphItemTypes.Port) == zaldaNia.Graph.GraphItemTypes.Port;
				providesNewLocationParameter = (helper.GetValue<zaldaNia.Graph.GraphItemTypes>(zaldaNia.Markup.ConvertHelperKey.LocationParameterItemTypes) & zaldaNia.Graph.GraphItemTypes.Port) == zaldaNia.Graph.GraphItemTypes.Port;
				// Labels test the PortLabel bit, while the other three keys test the Port bit.
				providesNewLabelCollection = (helper.GetValue<zaldaNia.Graph.GraphItemTypes>(zaldaNia.Markup.ConvertHelperKey.LabelItemTypes) & zaldaNia.Graph.GraphItemTypes.PortLabel) == zaldaNia.Graph.GraphItemTypes.PortLabel;
			}

			// A null location parameter, or one provided elsewhere, falls back to the shared fixed
			// parameter, so the port never gets a null parameter.
			zaldaNia.Graph.Port result = new zaldaNia.Graph.Port(new zaldaNia.Graph.Model.FreeNodePortLocationModel(), !providesNewLocationParameter && locationParameter != null ? locationParameter : zaldaNia.Graph.Model.FixedPortLocationModelParameter.Instance);
			if (!providesNewTag)
			{
				// When tags are provided elsewhere the port's Tag is left untouched, not set to
				// NotSet.
				result.Tag = tag;
			}
			// Same fallback rule for the style: a null or externally provided style becomes the
			// shared VoidPortStyle, so the port's Style is never null.
			result.Style = !providesNewStyle && style != null ? style : zaldaNia.Graph.Styles.VoidPortStyle.Instance;
			if (!providesNewLabelCollection)
			{
				// When labels are provided elsewhere, Labels is not assigned at all and any labels
				// written in markup are dropped.
				result.Labels = new zaldaNia.Collections.ObservableCollection<zaldaNia.Graph.ILabel>(labels);
			}
			return result;
		}
	}
}
