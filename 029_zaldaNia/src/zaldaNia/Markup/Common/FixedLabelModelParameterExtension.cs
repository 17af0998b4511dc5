/*
 * Turns a fixed anchor point, an angle and an optional model from markup into a label model
 * parameter. The three fields are filled through the constructors or the properties. ProvideValue
 * passes the point and angle to z3qu on the stored Model if it is a FreeLabelModel, and on
 * FreeLabelModel.Instance otherwise. Unlike AnchoredLabelModelParameterExtension, the anchor here
 * is a plain PointD.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Markup;
using zaldaNia.Geometry;
using zaldaNia.GraphML;
using zxGs;

namespace zaldaNia.Markup.Common
{
    /// <summary>
    /// Builds label model parameters for use with <see cref="zaldaNia.Graph.LabelModels.FreeLabelModel"/>. 
    /// </summary>
    [GraphMLAttribute(Name = "FixedLabelModelParameter")]
    [MarkupExtensionReturnType(typeof(Tx8L))]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false, ApplyToMembers = false)]
    public sealed class FixedLabelModelParameterExtension : MarkupExtension
    {
        /// <summary>
        /// This field is not initialized here. The DefaultValue on AnchorLocation declares "0,0" as
        /// the value that markup may omit.
        /// </summary>
        private PointD anchorLocation;
        private double angle;
        private Rxs3 model;

        /// <summary>
        /// Initializes a new instance of the <see cref="FixedLabelModelParameterExtension"/> class.
        /// </summary>
        public FixedLabelModelParameterExtension()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FixedLabelModelParameterExtension"/> class.
        /// </summary>
        public FixedLabelModelParameterExtension(PointD anchorLocation, double angle)
        {
            // This constructor leaves model null, so ProvideValue uses FreeLabelModel.Instance.
            this.anchorLocation = anchorLocation;
            this.angle = angle;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FixedLabelModelParameterExtension"/> class with the given
        /// model.
        /// </summary>
        public FixedLabelModelParameterExtension(PointD anchorLocation, double angle, Rxs3 model)
        {
            this.anchorLocation = anchorLocation;
            this.angle = angle;
            this.model = model;
        }


        [GraphMLAttribute(Name = "AnchorLocation")]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [DefaultValue(typeof(PointD), "0,0")]
        public PointD AnchorLocation
        {
            get => anchorLocation;
            set => anchorLocation = value;
        }

        [GraphMLAttribute(Name = "Angle")]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [DefaultValue(0.0)]
        public double Angle
        {
            get => angle;
            set => angle = value;
        }

        [GraphMLAttribute(Name = "Model")]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [DefaultValue(null)]
        public Rxs3 Model
        {
            get => model;
            set => model = value;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Any Model that does not cast to FreeLabelModel, including null, is replaced by
            // FreeLabelModel.Instance rather than raising an error, so the parameter always comes
            // from a FreeLabelModel.
            var labelModel = model as zaldaNia.Graph.LabelModels.FreeLabelModel ?? zaldaNia.Graph.LabelModels.FreeLabelModel.Instance;
            // The angle is passed on exactly as stored, and the anchor point is passed unchanged.
            return labelModel.z3qu(anchorLocation, angle);

        }

    }
}
