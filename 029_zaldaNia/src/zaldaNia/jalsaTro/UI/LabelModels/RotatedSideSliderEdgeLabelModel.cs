namespace zaldaNia.jalsaTro.UI.LabelModels
{
	using System;
	using System.Collections.Generic;
	using System.Reflection;
	using zaldaNia.jalsaTro.UI.Model;
	using zaldaNia.Canvas.Geometry;
	using zaldaNia.Canvas.Geometry.Structs;
	using zaldaNia.Support;
	using zaldaNia.Support.Annotations;
	using zaldaNia.Support.Extensions;

	/// <summary>
	/// A variant of <see cref="T:zaldaNia.jalsaTro.UI.LabelModels.RotatedSliderEdgeLabelModel"/> that can place
	/// the label on the left side or on the right side of the edge.
	/// </summary>
	[Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
	public class RotatedSideSliderEdgeLabelModel 
		: ILabelModel, ILabelModelParameterProvider, ILabelParameterFactory
	{
		/// <summary>
		/// The left model always holds the negated distance of the right model; every setter below
		/// writes both so the two stay mirror images apart from the sign.
		/// </summary>
		private readonly RotatedSliderEdgeLabelModel _leftLabelModel;
		private readonly RotatedSliderEdgeLabelModel _rightLabelModel;

		/// <summary>
		/// Initializes a new instance of the <see cref="T:zaldaNia.jalsaTro.UI.LabelModels.RotatedSideSliderEdgeLabelModel"/> class.
		/// </summary>
		public RotatedSideSliderEdgeLabelModel() : this(0, 0, true, true) {}

		/// <summary>
		/// Creates and initializes a new instance of the <see cref="T:zaldaNia.jalsaTro.UI.LabelModels.RotatedSideSliderEdgeLabelModel"/> class
		/// that uses the given <paramref name="distance"/> and <paramref name="angle"/>.
		/// </summary>
		/// <param name="distance">The offset value</param>
		/// <param name="angle">The angle value.</param>
		/// <param name="distanceRelativeToEdge">Determines whether distance property is relative to the edge's length.</param>
		/// <param name="autoRotationEnabled">Determines whether the label rotation is adjusted automatically.</param>
		public RotatedSideSliderEdgeLabelModel(double distance, double angle, bool distanceRelativeToEdge, bool autoRotationEnabled)
		{
			// A zero distance is replaced by double.Epsilon so that the left model's distance is
			// the negation of a nonzero value; the two models then hold distances of opposite
			// sign, keeping one label on each side of the edge.
			double distance2 = distance == 0 ? distance + double.Epsilon : distance;
			this._leftLabelModel = new RotatedSliderEdgeLabelModel(-distance2, angle, distanceRelativeToEdge, autoRotationEnabled);
			this._rightLabelModel = new RotatedSliderEdgeLabelModel(distance2, angle, distanceRelativeToEdge, autoRotationEnabled);
		}

		/// <summary>
		/// Gets or sets an offset by which the center of a label should be moved away from
		/// the line.
		/// </summary>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		[System.ComponentModel.DefaultValue(0.0)]
		public double Distance
		{
			// The right model holds the unsigned value, so the getter reads from it; the left
			// model's distance is its negation.
			get { return _rightLabelModel.Distance; }
			set
			{
				// Same zero substitution as in the constructor, so setting 0 reads back as
				// double.Epsilon rather than 0 through the getter.
				double distance = value == 0 ? value + double.Epsilon : value;
				this._leftLabelModel.Distance = -distance;
				this._rightLabelModel.Distance = distance;
			}
		}

		/// <summary>
		/// Gets or sets the additional rotation angle for a label after it was automatically
		/// adjusted. 
		/// </summary>
		[System.ComponentModel.DefaultValue(0.0)]
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public double Angle
		{
			// Both inner models always share this value, so reading either would give the same
			// result.
			get { return _rightLabelModel.Angle; }
			set
			{
				_leftLabelModel.Angle = value;
				_rightLabelModel.Angle = value;
			}
		}

		/// <summary>
		/// Gets or sets whether or not the <see cref="P:zaldaNia.jalsaTro.UI.LabelModels.RotatedSideSliderEdgeLabelModel.Distance"/> is relative to the edge's length.
		/// </summary>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		[System.ComponentModel.DefaultValue(true)]
		public bool DistanceRelativeToEdge
		{
			get { return _rightLabelModel.DistanceRelativeToEdge; }
			set
			{
				_leftLabelModel.DistanceRelativeToEdge = value;
				_rightLabelModel.DistanceRelativeToEdge = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the label rotation is adjusted automatically.
		/// </summary>
		[System.ComponentModel.DefaultValue(true)]
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public bool AutoRotationEnabled
		{
			get { return _rightLabelModel.AutoRotationEnabled; }
			set
			{
				_leftLabelModel.AutoRotationEnabled = value;
				_rightLabelModel.AutoRotationEnabled = value;
			}
		}

		#region ILabelModel Members

		/// <summary>
		/// Returns this instance if the passed type is an instance of
		/// any interface that this instance implements.
		/// </summary>
		public object Lookup(Type type)
		{
			// Any type this instance can be assigned to matches, including each implemented
			// interface, not only this class.
			return type.IsInstanceOfType(this) ? this : null;
		}

		/// <summary>
		/// Delegates to the model of the wrapped parameter.
		/// </summary>
		public IOrientedAnchor GetGeometry(ILabelModelParameter parameter, ILabel label)
		{
			// Throws InvalidCastException if the parameter was not created by this model; the
			// wrapped inner parameter carries the side-specific model that computes the geometry.
			LabelModelParameter labelModelParameter = (LabelModelParameter)parameter;
			return labelModelParameter.GetInnerParameter().Model.GetGeometry(labelModelParameter.GetInnerParameter(), label);
		}

		/// <summary>
		/// Delegates to the model for the right side of the edge.
		/// </summary>
		public ILabelModelParameter CreateParameter2()
		{
			// The default parameter places the label on the right side of the edge.
			return new LabelModelParameter(this._rightLabelModel.CreateParameter2(), this);
		}

		/// <summary>
		/// Returns an empty context.
		/// </summary>
		public ILookupSource GetContext(ILabel label,
			ILabelModelParameter parameter)
		{
			return Lookups.Empty;
		}

		/// <summary>
		/// Provides various <see cref="T:zaldaNia.jalsaTro.UI.Model.ILabelModelParameter"/> instances.
		/// </summary>
		public IEnumerable<ILabelModelParameter> GetParameters(ILabel label,
			ILabelModel model)
		{
			List<ILabelModelParameter> parameters = new List<ILabelModelParameter>();
			// When another model type is passed, the candidates are built from this instance's
			// inner models instead.
			RotatedSideSliderEdgeLabelModel that = model as RotatedSideSliderEdgeLabelModel;
			if (that == null) {
				that = this;
			}
			// Right-side candidates are added before left-side ones, so callers that take the
			// first match will prefer the right side.
			RotatedSliderEdgeLabelModel rightLabelModel = that._rightLabelModel;
			RotatedSliderEdgeLabelModel leftLabelModel = that._leftLabelModel;
			if (rightLabelModel != null) {
				ILabelModelParameterProvider parameterProvider =
					LookupExtensions.Get<ILabelModelParameterProvider>(rightLabelModel);
				if (parameterProvider != null) {
					IEnumerable<ILabelModelParameter> innerParameters = parameterProvider.
						GetParameters(label, rightLabelModel);
					foreach (ILabelModelParameter innerParameter in innerParameters) {
						// Each inner parameter is wrapped with the owning side model so
						// GetGeometry can later delegate back to the correct side.
						parameters.Add(new LabelModelParameter(innerParameter, that));
					}
				}
			}
			if (leftLabelModel != null) {
				ILabelModelParameterProvider parameterProvider =
					LookupExtensions.Get<ILabelModelParameterProvider>(leftLabelModel);
				if (parameterProvider != null) {
					IEnumerable<ILabelModelParameter> innerParameters = parameterProvider.
						GetParameters(label, leftLabelModel);
					foreach (ILabelModelParameter innerParameter in innerParameters) {
						parameters.Add(new LabelModelParameter(innerParameter, that));
					}
				}
			}
			return parameters;
		}

		/// <summary>
		/// Creates a segment <see cref="T:zaldaNia.jalsaTro.UI.Model.ILabelModelParameter"/> for the given
		/// segment and ratio on the given side of the edge.
		/// </summary>
		[NotNull]
		public ILabelModelParameter CreateSegmentParameter(int segmentIndex, double segmentRatio, bool rightOfEdge)
		{
			RotatedSliderEdgeLabelModel rslPM = rightOfEdge ?
				this._rightLabelModel : this._leftLabelModel;
			return new LabelModelParameter(rslPM.CreateSegmentParameter(segmentIndex, segmentRatio), this);
		}

		/// <summary>
		/// Creates a segment ratio <see cref="T:zaldaNia.jalsaTro.UI.Model.ILabelModelParameter"/> for the given
		/// segment and ratio on the given side of the edge.
		/// </summary>
		[NotNull]
		public ILabelModelParameter CreateSegmentRatioParameter(int segmentIndex, double segmentRatio, bool rightOfEdge)
		{
			RotatedSliderEdgeLabelModel rslPM = rightOfEdge ? 
				this._rightLabelModel : this._leftLabelModel;
			return new LabelModelParameter(rslPM.CreateSegmentRatioParameter(segmentIndex, segmentRatio), this);
		}
		#endregion

		#region ILabelParameterFactory Members

		/// <summary>
		/// Builds a candidate on each side for the given layout and keeps the one whose center lies
		/// nearest the layout's center. For example, with a layout center at (10, 0), a left center
		/// at (10, -4) and a right center at (10, 6), the distances are 4 and 6 and the left side
		/// wins.
		/// </summary>
		ILabelModelParameter ILabelParameterFactory.CreateLabelParameter(ILabel label, ILabelModel model, IOrientedAnchor labelLayout)
		{
			ILabelModelParameter leftParameter = ((ILabelParameterFactory)this._leftLabelModel).CreateLabelParameter(
				label, this._leftLabelModel, labelLayout);
			ILabelModelParameter rightParameter = ((ILabelParameterFactory)this._rightLabelModel).CreateLabelParameter(
				label, this._rightLabelModel, labelLayout);
			IOrientedAnchor leftLabelGeometry = ((ILabelModel)this._leftLabelModel).GetGeometry(leftParameter, label);
			IOrientedAnchor rightLabelGeometry = ((ILabelModel)this._rightLabelModel).GetGeometry(rightParameter, label);
			PointD center = OrientedRectangleExtensions.GetCenter(labelLayout);
			double leftDistance = OrientedRectangleExtensions.GetCenter(leftLabelGeometry).DistanceTo(center);
			double rightDistance = OrientedRectangleExtensions.GetCenter(rightLabelGeometry).DistanceTo(center);
			// On a tie the right side is chosen, because the comparison is strict.
			if (leftDistance < rightDistance) {
				return new LabelModelParameter(leftParameter, this);
			} else {
				return new LabelModelParameter(rightParameter, this);
			}
		}
		#endregion
	}
}
