namespace zaldaNia.Markup.Common
{
    using System;
    using System.ComponentModel;
    using System.Reflection;
    using System.Windows.Markup;
    using zaldaNia.Graph.LabelModels;
    using zaldaNia.GraphML;

    /// <summary>
    /// A <see cref="MarkupExtension"/> variant to instantiate newly
    /// created instances of the <see cref="EdgeSegmentLabelModel"/>
    /// model for label placement parameters. 
    /// </summary>
    [MarkupExtensionReturnType(typeof(ILabelModelParameter))]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [GraphML(Name = "EdgeSegmentLabelModelParameter")]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false, ApplyToMembers = false)]
    public sealed class EdgeSegmentLabelModelParameterExtension : MarkupExtension
    {
        /// <summary>
        /// Creates an initialized instance.
        /// </summary>
        public EdgeSegmentLabelModelParameterExtension()
        {
        }

        /// <summary>
        /// Creates an instance with the given parameters.
        /// </summary>
        public EdgeSegmentLabelModelParameterExtension(EdgeSides sides, PlaceAlongEdge place, int segmentIndex, double segmentRatio, ILabelModel segmentLabelModel)
        {
            this.SideOfEdge = sides;
            this.PlaceAlongEdge = place;
            this.SegmentIndex = segmentIndex;
            this.SegmentRatio = segmentRatio;
            this.Model = segmentLabelModel;
        }

        /// <summary>
        /// Gets or sets the model that places the labels inside the specified segment.
        /// </summary>
        /// <value>
        /// Default is <see langword="null"/>.
        /// </value>
        [GraphML(Name = "Model")]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [DefaultValue(null)]
        public ILabelModel Model { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="EdgeSides"/> to place the label at.
        /// </summary>
        /// <value>
        /// Default is <see cref="EdgeSides.OnEdge"/>.
        /// </value>
        [GraphML(Name = "SideOfEdge")]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [DefaultValue(EdgeSides.OnEdge)]
        public EdgeSides SideOfEdge { get; set; } = EdgeSides.OnEdge;

        /// <summary>
        /// Gets or sets the segment along the edge to place the label at.
        /// </summary>
        /// <value>
        /// Default is <see cref="PlaceAlongEdge.AtSource"/>.
        /// </value>
        [GraphML(Name = "PlaceAlongEdge")]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [DefaultValue(PlaceAlongEdge.AtSource)]
        public PlaceAlongEdge PlaceAlongEdge { get; set; } = PlaceAlongEdge.AtSource;

        /// <summary>
        /// Gets or sets the segment along the edge to place the label at.
        /// </summary>
        /// <value>
        /// Default is <c>0</c>.
        /// </value>
        [GraphML(Name = "SegmentIndex")]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [DefaultValue(0)]
        public int SegmentIndex { get; set; }

        /// <summary>
        /// Gets or sets the rate bewteen the two segment adjacent
        /// points of the segment along the edge to place the label
        /// at.
        /// </summary>
        /// <value>
        /// Default is <c>0.5</c>.
        /// </value>
        [GraphML(Name = "SegmentRatio")]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [DefaultValue(0.5)]
        public double SegmentRatio { get; set; } = 0.5;

        /// <inheritdoc />
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Any model that is not an EdgeSegmentLabelModel, including null, is replaced by a new
            // default instance instead of causing a failure.
            var model = (Model as EdgeSegmentLabelModel) ?? new EdgeSegmentLabelModel();
            if (PlaceAlongEdge == PlaceAlongEdge.AtSource)
            {
                return model.CreateParameterFromSource(SegmentIndex, SegmentRatio, SideOfEdge);
            }
            // Placements measured from the target count SegmentIndex from the target end of the
            // edge.
            if (PlaceAlongEdge == PlaceAlongEdge.AtTarget)
            {
                return model.CreateParameterFromTarget(SegmentIndex, SegmentRatio, SideOfEdge);
            }
            // Every PlaceAlongEdge value other than AtSource and AtTarget lands here; SegmentIndex
            // is ignored in this case, and only the ratio and side are used.
            return model.CreateParameterFromCenter(SegmentRatio, SideOfEdge);
        }
    }
}
