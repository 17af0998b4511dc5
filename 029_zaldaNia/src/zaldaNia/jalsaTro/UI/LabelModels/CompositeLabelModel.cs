namespace zaldaNia.jalsaTro.UI.LabelModels
{
	using System.Collections.Generic;
	using zaldaNia.jalsaTro.UI.Model;
	using zaldaNia.Canvas.Geometry;
	using System;
	using System.ComponentModel;
	using System.Windows.Markup;
	using System.Reflection;
	using zaldaNia.Support;
	using zaldaNia.Support.Annotations;
	using zaldaNia.Support.Extensions;

	/// <summary>
	/// A label model that allows combination of several label models to one single model.
	/// The label layout parameters offered by this model wrap the layout parameter delivered by
	/// a selected label model from within the combination.
	/// </summary>
	[ContentProperty("LabelModels"), Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
	public class CompositeLabelModel : ILabelModel, ILabelModelParameterProvider, ILabelParameterFactory
	{
		private readonly IList<ILabelModel> labelModels;
		/// <summary>
		/// Used whenever the composite holds no models, so a parameter can always be produced.
		/// </summary>
		private static readonly ILabelModel defaultModel = FreeLabelModel.Instance;

		/// <summary>
		/// Initializes a new instance of the <see cref="T:zaldaNia.jalsaTro.UI.LabelModels.CompositeLabelModel"/> class.
		/// </summary>
		public CompositeLabelModel()
		{
			this.labelModels = new List<ILabelModel>();
		}

		/// <summary>
		/// Gets the list of label models that are aggregated by this instance.
		/// </summary>
		[NotNull,
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public IList<ILabelModel> LabelModels
		{
			get { return labelModels; }
		}

		#region ILabelModel Members

		/// <summary>
		/// Returns this instance only if the type is an instance of <see cref="T:zaldaNia.jalsaTro.UI.LabelModels.CompositeLabelModel"/>.
		/// </summary>
		public object Lookup(Type type)
		{
			return type.IsInstanceOfType(this) ? this : null;
		}

		/// <summary>
		/// Delegates to the model of the wrapped parameter.
		/// </summary>
		public IOrientedAnchor GetGeometry(ILabelModelParameter parameter, ILabel label)
		{
			// Throws InvalidCastException if the parameter does not come from a
			// CompositeLabelModel.
			CompositeLabelParameter labelModelParameter = (CompositeLabelParameter)parameter;
			return labelModelParameter.GetInnerParameter().Model.GetGeometry(labelModelParameter.GetInnerParameter(), label);
		}

		/// <summary>
		/// Delegates to this instance's underlying collection of label models.
		/// </summary>
		public ILabelModelParameter CreateParameter2()
		{
			// The first model in the list supplies the default parameter; list order therefore
			// matters.
			if (this.labelModels.Count > 0) {
				return new CompositeLabelParameter(this, this.labelModels[0].CreateParameter2());
			}
			return new CompositeLabelParameter(this, defaultModel.CreateParameter2());
		}


		/// <summary>
		/// Delegates the lookup to this instance's underlying collection of label models.
		/// </summary>
		public ILookupSource GetContext(ILabel label,
			ILabelModelParameter parameter)
		{
			// Any other parameter type gets an empty context instead of an exception.
			CompositeLabelParameter labelModelParameter = parameter as CompositeLabelParameter;
			if (labelModelParameter != null) {
				return new CompositeContext(label, labelModelParameter);
			}
			return Lookups.Empty;
		}

		/// <summary>
		/// Returns an empty set of parameters unless (this == model), otherwise provides
		/// the parameters of this instance's underlying collection of label models.
		/// </summary>
		public IEnumerable<ILabelModelParameter> GetParameters(ILabel label, 
			ILabelModel model)
		{
			// Candidates are only produced when this exact instance is asked; another composite
			// passed in yields none.
			if (this == model) {
				List<ILabelModelParameter> parameters =
					new List<ILabelModelParameter>();
				foreach (ILabelModel innerModel in this.labelModels) {
					ILabelModelParameterProvider parameterProvider =
						(ILabelModelParameterProvider) innerModel.
							Lookup(typeof(ILabelModelParameterProvider));
					// Inner models without a parameter provider simply contribute no candidates.
					if(parameterProvider == null) {
						continue;
					}
					IEnumerable<ILabelModelParameter> innerParameters =
						parameterProvider.GetParameters(label, innerModel);
					foreach(ILabelModelParameter innerParameter in innerParameters) {
						parameters.Add(new CompositeLabelParameter(this, innerParameter));
					}
				}
				return parameters;
			}
			return EmptyEnumerable<ILabelModelParameter>.Instance;
		}

		#endregion

		#region ILabelParameterFactory Members

		/// <summary>
		/// Creates a parameter from the parameter of the inner label model whose geometry fits
		/// <paramref name="labelLayout"/> best.
		/// </summary>
		public ILabelModelParameter CreateLabelParameter(
			ILabel label, ILabelModel model, IOrientedAnchor labelLayout)
		{
			// For non-composite models the layout is ignored and that model's default parameter is
			// returned.
			if(model is CompositeLabelModel) {
				List<ILabelModelParameter> models = new List<ILabelModelParameter>();
				CompositeLabelModel compositeModel = (CompositeLabelModel) model;
				// Each inner model contributes exactly one best-fitting candidate, using its own
				// factory when it has one, or the nearest-candidate search otherwise.
				foreach(ILabelModel innerModel in compositeModel.labelModels) {
					ILabelParameterFactory parameterFinder =
						(ILabelParameterFactory) innerModel.
							Lookup(typeof(ILabelParameterFactory));
					if (parameterFinder != null) {
						models.Add(parameterFinder.CreateLabelParameter(
							label, innerModel, labelLayout));
					} 
					else {
						models.Add(NearestParameterFinder.Instance.CreateLabelParameter(
							label, innerModel, labelLayout));
					}
				}
				// With no inner models the free model's default parameter is the sole candidate,
				// so models[0] below always exists.
				if (models.Count == 0) {
					models.Add(defaultModel.CreateParameter2());
				}
				ILabelModelParameter parameter = NearestParameterFinder.Instance.FindNearestParameter(
					label, labelLayout, models);
				// If the nearest search returns null, the first candidate is used.
				return new CompositeLabelParameter(this, parameter ?? models[0]);
			}
			return model.CreateParameter2();
		}
		#endregion

		/// <summary>
		/// Exposes only the candidate descriptor of the wrapped inner parameter; every other lookup
		/// returns null.
		/// </summary>
		private sealed class CompositeContext
			: ILookupSource
		{
			private readonly ILabel label;
			private readonly CompositeLabelParameter parameter;

			public CompositeContext(ILabel label, CompositeLabelParameter parameter)
			{
				this.label = label;
				this.parameter = parameter;
			}

			public object Lookup(Type type)
			{
				if (type == typeof(ILabelCandidateDescriptor)) {
					return LookupExtensions.Get<ILabelCandidateDescriptor>(
						parameter.GetInnerParameter().Model.GetContext(label, parameter.GetInnerParameter()));
				}
				return null;
			}
		}
	}
}
