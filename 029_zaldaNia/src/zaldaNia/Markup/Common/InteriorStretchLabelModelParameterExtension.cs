using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Markup;
using zaldaNia.Graph.LabelModels;
using zaldaNia.GraphML;

namespace zaldaNia.Markup.Common
{
	/// <summary>
	/// A markup extension that creates an instance of <see cref="ILabelModelParameter"/>
	/// that belongs to an <see cref="InteriorStretchLabelModel"/>.
	/// </summary>
	/// <seealso cref="InteriorStretchLabelModel.CreateParameter"/>
	[GraphML(Name = "InteriorStretchLabelModelParameter"), EditorBrowsable(EditorBrowsableState.Advanced), Obfuscation(Exclude = true, ApplyToMembers = false, StripAfterObfuscation = false), MarkupExtensionReturnType(typeof(ILabelModelParameter))]
	public class InteriorStretchLabelModelParameterExtension : MarkupExtension
	{
		/// <summary>
		/// Defaults to North, the first enum value, which matches the declared DefaultValue.
		/// </summary>
		private InteriorStretchLabelModel.Position position;
		private InteriorStretchLabelModel? model;

		/// <summary>
		/// Initializes an instance of the extension without the specification of the position or labels.
		/// Both need to be specified by the corresponding properties.
		/// </summary>
		public InteriorStretchLabelModelParameterExtension()
		{
			//nothing here
		}

		/// <summary>
		/// Initializes an instance with the specified position.
		/// </summary>
		public InteriorStretchLabelModelParameterExtension(InteriorStretchLabelModel.Position position)
		{
			this.position = position;
		}

		/// <summary>
		/// Initializes an instance with the specified position and model.
		/// </summary>
		public InteriorStretchLabelModelParameterExtension(InteriorStretchLabelModel.Position position, InteriorStretchLabelModel model)
		{
			this.position = position;
			this.model = model;
		}

		/// <summary>
		/// Gets or sets the domain relative orientation of the parameter.
		/// </summary>
		[GraphML(Name = "Position"), DefaultValue(InteriorStretchLabelModel.Position.North), Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public InteriorStretchLabelModel.Position Position
		{
			get => position;
			set => position = value;
		}

		/// <summary>
		/// Gets or sets the label model the provided value should belong to.
		/// </summary>
		[GraphML(Ignore = true), Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public InteriorStretchLabelModel? Model
		{
			get => model;
			set => model = value;
		}

		/// <summary>
		/// Overrides <see cref=" MarkupExtension.ProvideValue"/>.
		/// This method provides the parameter for the configured position.
		/// </summary>
		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			// An explicit model takes priority. Without one, the model comes from the service
			// provider, and if none is found the call fails there.
			if (model != null)
			{
				return model.CreateParameter(position);
			}
			var lookupModel = serviceProvider.Lookup<InteriorStretchLabelModel>();
			// The parameter goes through CreateParameter, so a shared model hands back its static
			// instances.
			return lookupModel!.CreateParameter(position);
		}
	}
}
