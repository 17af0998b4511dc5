using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Markup;
using zaldaNia.Graph.PortLocationModels;
using zaldaNia.GraphML;

namespace zaldaNia.Markup.Common
{
	/// <summary>
	/// A markup extension that can be used to specify parameterized variants of bend anchored parameters.
	/// </summary>
	/// <remarks>
	/// For zero indices the properties for bend anchored parameters results in fixed anchored parameter instances.
	/// </remarks>
	[GraphML(Name = "BendAnchoredParameter"), Obfuscation(Exclude = true, ApplyToMembers = false, StripAfterObfuscation = false), MarkupExtensionReturnType(typeof(IPortLocationModelParameter)), EditorBrowsable(EditorBrowsableState.Advanced)]
	public class BendAnchoredParameterExtension : MarkupExtension
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="BendAnchoredParameterExtension"/> class.
		/// </summary>
		public BendAnchoredParameterExtension() { }

		/// <summary>
		/// Initializes a new instance of the <see cref="BendAnchoredParameterExtension"/> class using the specified bend index and source specification.
		/// </summary>
		/// <param name="index">The value for the <see cref="Index"/> property.</param>
		/// <param name="fromSource">The value for the <see cref="FromSource"/> property.</param>
		public BendAnchoredParameterExtension(int index, bool fromSource)
		{
			this.index = index;
			this.fromSource = fromSource;
		}

		/// <summary>
		/// Gets or sets the index of the bend to which a model parameter instance should be anchored.
		/// </summary>
		[GraphML(Name = "Index"), DefaultValue(0), Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public int Index
		{
			get => index;
			set => index = value;
		}
		/// <summary>
		/// The bend index. Zero is treated specially by ProvideValue.
		/// </summary>
		private int index;

		/// <summary>
		/// Gets or sets an indicator whether the bends should be counted from the source of the edge.
		/// </summary>
		[GraphML(Name = "FromSource"), Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public bool FromSource
		{
			get => fromSource;
			set => fromSource = value;
		}
		/// <summary>
		/// Decides whether Index counts from the source end or the target end of the edge.
		/// </summary>
		private bool fromSource;

		/// <summary>
		/// Overrides <see cref="M:MarkupExtension.ProvideValue"/>.
		/// </summary>
		/// <param name="serviceProvider">The service provider</param>
		/// <returns>The parameter value.</returns>
		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			// Index zero maps to the predefined FirstBend or LastBend parameters, depending on
			// FromSource. Any other index creates a new parameter counted from the chosen end.
			if (index == 0)
			{
				return fromSource ? BendAnchoredPortLocationModel.FirstBend : BendAnchoredPortLocationModel.LastBend;
			}
			else
			{
				return fromSource ? BendAnchoredPortLocationModel.Instance.CreateFromSource(index) : BendAnchoredPortLocationModel.Instance.CreateFromTarget(index);
			}
		}
	}
}
