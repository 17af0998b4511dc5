using zaldaNia.Collections;
using zaldaNia.Geometry;
using zaldaNia.Graph.Styles;
using zaldaNia.GraphML;

namespace zaldaNia.Graph
{
	///#beginproperties
	/// <summary>
	/// Provides representative default values for the properties of a stripe when it is used as the default prototype. 
	/// </summary>
	///#endproperties
	[GraphML(Name="StripeDefaults")]
	[MarkupExtensionConverter(typeof(Markup.StripeDefaultsExtensionConverter))]	
	[System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
	public class StripeDefaults : MutableLookupBase
	{
		#region constructor

		/// <summary>
		/// These values must match the DefaultValue attributes on the properties below (insets "0",
		/// 100, 10, true). Change both together.
		/// </summary>
		public StripeDefaults()
		{
			Insets = InsetsD.Empty;
			ShareStyleInstance = true;
			// Size and MinimumSize are independent: neither setter checks the other value or its
			// sign.
			Size = 100;
			MinimumSize = 10;
			// Labels and Style carry no DefaultValue attribute. They start as a new LabelDefaults
			// and the shared VoidStripeStyle.
			labels = new LabelDefaults();
			style = VoidStripeStyle.Instance;
		}

		#endregion

		#region Properties

		private InsetsD insets;

		///#beginproperties
		/// <summary>
		/// Gets or sets the insets that will be applied to the stripe's layout.
		/// </summary>
		///#endproperties
		[GraphML(Name = "Insets")]
		[System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[System.ComponentModel.DefaultValue(typeof(InsetsD),"0")]
		public InsetsD Insets
		{
			get { return insets; }
			set { insets = value; }
		}

		private double size;

		///#beginproperties
		/// <summary>
		/// Gets or sets the size of the stripe. 
		/// </summary>
		///#endproperties
		[GraphML(Name = "Size")]
		[System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		[System.ComponentModel.DefaultValue(100d)]
		public double Size
		{
			get { return size; }
			set { size = value; }
		}

		private double minimumSize;

		///#beginproperties
		/// <summary>
		/// Gets or sets the minimum size of a stripe.
		/// </summary>
		///#endproperties
		[System.ComponentModel.DefaultValue(10d)]
		[GraphML(Name = "MinimumSize")]
		[System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public double MinimumSize
		{
			get { return minimumSize; }
			set { minimumSize = value; }
		}

		private ILabelDefaults labels;

		///#beginproperties
		/// <summary>
		/// Gets or sets the label defaults.
		/// </summary>
		///#endproperties
		[GraphML(Name = "Labels")]
		[System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public ILabelDefaults Labels
		{
			get { return labels; }
			set
			{
				// Null is rejected, so Labels is never null after construction.
				if(value == null)
				{
					throw new System.ArgumentNullException();
				}
				labels = value;
			}
		}

		private IStripeStyle style;

		///#beginproperties
		/// <summary>
		/// Gets or sets the default style for stripes. 
		/// </summary>
		///#endproperties
		[GraphML(Name = "Style")]
		[System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public IStripeStyle Style
		{
			get { return style; }
			set
			{
				// Null is rejected, so Style is never null. GetDefaultStyle relies on this when it
				// calls Clone.
				if(value == null)
				{
					throw new System.ArgumentNullException();
				}
				style = value;
			}
		}

		private bool shareStyleInstance;

		///#beginprop/view
		/// <summary>
		/// Allows for controlling the way the <see cref="Style"/> property is returned by the <see cref="GetDefaultStyle"/> method.
		/// </summary>
		/// <remarks>
		/// <see cref="GetDefaultStyle"/> will return the <see cref="Style"/> instance itself if this property is <see langword="true"/>.
		/// Otherwise, the method will return an unshared copy of the style for each request.
		/// </remarks>
		///#endprop/view
		[GraphML(Name = "ShareStyleInstance")]
		[System.ComponentModel.DefaultValue(true)]
		[System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public bool ShareStyleInstance
		{
			get { return shareStyleInstance; }
			set { shareStyleInstance = value; }
		}
		#endregion

		#region Default style
		/// <summary>
		/// Returns the <see cref="Style"/> or a copy of it, depending on <see cref="ShareStyleInstance"/>.
		/// </summary>
		public virtual IStripeStyle GetDefaultStyle()
		{
			// With sharing off, every call clones Style. How independent the copy is depends on
			// that style's own Clone.
			return ShareStyleInstance ? Style : (IStripeStyle)Style.Clone();
		}

		#endregion

	}
}
