namespace zaldaNia.Markup.Common
{
    using zaldaNia.Graph;
    using zaldaNia.Graph.LabelModels;
    using zaldaNia.GraphML;
    using System;
    using System.ComponentModel;
    using System.Reflection;
    using System.Windows.Markup;

    /// <summary>
    /// A markup extension that returns a <see cref="ILabelModelParameter"/> instance that supports the <see cref="SmartEdgeLabelModel"/>.
    /// </summary>
    [MarkupExtensionReturnType(typeof(ILabelModelParameter))]
    [Obfuscation(Exclude = true, ApplyToMembers = false, StripAfterObfuscation = false)]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [GraphML.GraphML(Name = "SmartEdgeLabelModelParameter")]
    public sealed class SmartEdgeLabelModelParameterExtension : MarkupExtension
    {
        private int segmentIndex;
        private double distance;
        /// <summary>
        /// The default ratio of 0.5 puts the label at the middle of its segment.
        /// </summary>
        private double segmentRatio = 0.5;
        private SliderParameterLocation location = SliderParameterLocation.FromSource;
        private ILabelModel model;

        /// <summary>
        /// Initializes a new instance of the <see cref="SmartEdgeLabelModelParameterExtension"/> class.
        /// </summary>
        public SmartEdgeLabelModelParameterExtension()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SmartEdgeLabelModelParameterExtension"/> class.
        /// </summary>
        /// <param name="location">The location to be used as the initial value for <see cref="Location"/>.</param>
        /// <param name="segmentIndex">The index to be used as the initial value for <see cref="SegmentIndex"/>.</param>
        /// <param name="distance">The distance to be used as the initial value for <see cref="Distance"/>.</param>
        /// <param name="segmentRatio">The ratio to be used as an initial value for <see cref="SegmentRatio"/>.</param>
        public SmartEdgeLabelModelParameterExtension(SliderParameterLocation location, int segmentIndex, double distance, double segmentRatio)
        {
            this.location = location;
            this.segmentIndex = segmentIndex;
            this.distance = distance;
            this.segmentRatio = segmentRatio;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SmartEdgeLabelModelParameterExtension"/> class.
        /// </summary>
        /// <param name="location">The location to be used as the initial value for <see cref="Location"/>.</param>
        /// <param name="segmentIndex">The index to be used as the initial value for <see cref="SegmentIndex"/>.</param>
        /// <param name="distance">The distance to be used as the initial value for <see cref="Distance"/>.</param>
        /// <param name="segmentRatio">The ratio to be used as an initial value for <see cref="SegmentRatio"/>.</param>
        /// <param name="smartEdgeLabelModel">The model to be used as the initial value for <see cref="Model"/>.</param>
        public SmartEdgeLabelModelParameterExtension(SliderParameterLocation location, int segmentIndex, double distance, double segmentRatio, SmartEdgeLabelModel smartEdgeLabelModel)
        {
            this.location = location;
            this.segmentIndex = segmentIndex;
            this.distance = distance;
            this.segmentRatio = segmentRatio;
            this.model = smartEdgeLabelModel;
        }

        /// <summary>
        /// Gets or sets the model that the to-be-created parameter should use.
        /// </summary>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [GraphML.GraphML(Name = "Model")]
        [DefaultValue((string)null)]
        public ILabelModel Model
        {
            get { return model; }
            set { model = value; }
        }

        /// <summary>
        /// Gets or sets whether the <see cref="SegmentIndex"/> should indicate the 
        /// index from the source or the target node.
        /// </summary>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [GraphML.GraphML(Name = "Location")]
        [DefaultValue(SliderParameterLocation.FromSource)]
        public SliderParameterLocation Location
        {
            get { return location; }
            set { location = value; }
        }


        /// <summary>
        /// Gets or sets a segment index.
        /// </summary>
        [GraphML.GraphML(Name = "SegmentIndex")]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [DefaultValue(0)]
        public int SegmentIndex
        {
            get { return segmentIndex; }
            set { segmentIndex = value; }
        }

        /// <summary>
        /// Gets or sets a segment ratio.
        /// </summary>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [GraphML.GraphML(Name = "SegmentRatio")]
        [DefaultValue(0.5)]
        public double SegmentRatio
        {
            get { return segmentRatio; }
            set { segmentRatio = value; }
        }

        /// <summary>
        /// Gets or sets the distance.
        /// </summary>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [DefaultValue(0d)]
        [GraphML.GraphML(Name = "Distance")]
        public double Distance
        {
            get { return distance; }
            set { distance = value; }
        }

        /// <inheritdoc/>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Without a model a new SmartEdgeLabelModel is created for each call, so the result
            // never shares a model instance with other parameters.
            SmartEdgeLabelModel smartEdgeModel = model as SmartEdgeLabelModel ?? new SmartEdgeLabelModel();
            // The flag test means any value that contains FromSource counts from the source; only
            // values without that flag count from the target.
            return (location & SliderParameterLocation.FromSource) == SliderParameterLocation.FromSource
                ? smartEdgeModel.CreateAtSourceParameter(segmentIndex, distance, segmentRatio)
                : smartEdgeModel.CreateAtTargetParameter(segmentIndex, distance, segmentRatio);
        }
    }
}
