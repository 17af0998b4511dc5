/*
 * Turns an anchor location, an angle and an optional model read from markup into a label model
 * parameter. The constructors or the settable properties fill three fields, and nothing is
 * computed until ProvideValue. ProvideValue passes the anchor and angle to p3OW on the stored
 * Model when it is a FreeLabelModel, and on FreeLabelModel.Instance otherwise.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Markup;
using zaldaNia.Geometry;
using zaldaNia.GraphML;
using zaldaNia.Markup.Common;
using zxGs;

namespace zaldaNia.Markup.Common
{
    /// <summary>
    /// Builds label model parameters for use with <see cref="zaldaNia.Graph.LabelModels.FreeLabelModel"/>.
    /// </summary>
    [GraphMLAttribute(Name = "AnchoredLabelModelParameter")]
    [MarkupExtensionReturnType(typeof(Tx8L))]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false, ApplyToMembers = false)]
    [EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    public sealed class AnchoredLabelModelParameterExtension : MarkupExtension
    {
        /// <summary>
        /// Defaults to 0.0, which matches the DefaultValue declared on Angle.
        /// </summary>
        private double angle;
        private Rxs3 model;
        /// <summary>
        /// Starts at PointD.Origin, so an extension built by the parameterless constructor with no
        /// AnchorLocation set is anchored at the origin.
        /// </summary>
        private jxy3 anchorLocation = (jxy3) PointD.Origin;

        /// <summary>
        /// Initializes a new instance of the <see cref="AnchoredLabelModelParameterExtension"/> class.
        /// </summary>
        public AnchoredLabelModelParameterExtension()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AnchoredLabelModelParameterExtension"/> class.
        /// </summary>
        public AnchoredLabelModelParameterExtension(jxy3 anchorLocation, double angle)
        {
            // The model field stays null here, so ProvideValue falls back to
            // FreeLabelModel.Instance.
            this.anchorLocation = anchorLocation;
            this.angle = angle;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AnchoredLabelModelParameterExtension"/> class for the specified
        /// model, anchor location and angle.
        /// </summary>
        public AnchoredLabelModelParameterExtension(jxy3 anchorLocation, double angle, Rxs3 model)
        {
            this.anchorLocation = anchorLocation;
            this.angle = angle;
            this.model = model;
        }

        [GraphMLAttribute(Name = "AnchorLocation")]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public jxy3 AnchorLocation
        {
            get => anchorLocation;
            set => anchorLocation = value;
        }

        [GraphMLAttribute(Name = "Angle")]
        [DefaultValue(0.0)]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public double Angle
        {
            get => angle;
            set => angle = value;
        }

        [GraphMLAttribute(Name = "Model")]
        [DefaultValue(null)]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public Rxs3 Model
        {
            get => model;
            set => model = value;
        }


        public override object ProvideValue(IServiceProvider serviceProvider)
        {   
            // A null Model, or one that is not a FreeLabelModel, is not rejected. Both cases use
            // FreeLabelModel.Instance instead, so the result always comes from a FreeLabelModel.
            var labelModel = model as zaldaNia.Graph.LabelModels.FreeLabelModel ?? zaldaNia.Graph.LabelModels.FreeLabelModel.Instance;
            return labelModel.p3OW(anchorLocation, angle);
        }
        
    }
}
