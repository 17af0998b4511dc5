/*
 * Turns a ratio, a distance, an angle and an optional model from markup into a FreeEdgeLabelModel
 * parameter. It is also what FreeEdgeLabelModelParameter returns when it converts itself back to
 * markup. ProvideValue passes the three numbers to qVHZ on the stored Model if it is a
 * FreeEdgeLabelModel, and on FreeEdgeLabelModel.Instance otherwise. Ratio runs along the line from
 * the source port to the target port, distance is measured perpendicular to that line, and angle
 * is added to the label rotation.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Markup;
using zaldaNia.GraphML;
using zxGs;

namespace zaldaNia.Markup.Common
{
    /// <summary>
    /// Builds label model parameters for use with <see cref="zaldaNia.Graph.LabelModels.FreeEdgeLabelModel"/>.
    /// </summary>
    [GraphMLAttribute(Name = "FreeEdgeLabelModelParameter")]
    [MarkupExtensionReturnType(typeof(Tx8L))]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false, ApplyToMembers = false)]
    [EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    public class FreeEdgeLabelModelParameterExtension : MarkupExtension
    {
        private Rxs3 model;
        private double distance;
        private double angle;
        /// <summary>
        /// Starts at 0.5, matching both the DefaultValue on Ratio and the default in qVHZ, so an
        /// omitted ratio puts the anchor midway between the ports. For example, source (0,0) and
        /// target (100,0) give x = 50.
        /// </summary>
        private double ratio = 0.5;

        /// <summary>
        /// Initializes a new instance of the <see cref="FreeEdgeLabelModelParameterExtension"/> class.
        /// </summary>
        public FreeEdgeLabelModelParameterExtension()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FreeEdgeLabelModelParameterExtension"/> class.
        /// </summary>
        public FreeEdgeLabelModelParameterExtension(double ratio, double distance, double angle)
        {
            this.ratio = ratio;
            this.distance = distance;
            this.angle = angle;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FreeEdgeLabelModelParameterExtension"/> class.
        /// </summary>
        public FreeEdgeLabelModelParameterExtension(double ratio, double distance, double angle, Rxs3 model)
        {
            // FreeEdgeLabelModelParameter passes null here when its model is
            // FreeEdgeLabelModel.Instance, so the written markup omits the shared model and
            // ProvideValue restores it.
            this.model = model;
            this.ratio = ratio;
            this.distance = distance;
            this.angle = angle;
        }

        [DefaultValue(0.5)]
        [GraphMLAttribute(Name = "Ratio")]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public double Ratio
        {
            get => ratio;
            set => ratio = value;
        }

        [GraphMLAttribute(Name = "Distance")]
        [DefaultValue(0.0)]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public double Distance
        {
            get => distance;
            set => distance = value;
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
            // A null Model, or one that is not a FreeEdgeLabelModel, falls back to Instance.
            // Instance's EdgeRelativeAngle setter throws, so for Instance that flag keeps its
            // default of false.
            var labelModel = model as zaldaNia.Graph.LabelModels.FreeEdgeLabelModel ?? zaldaNia.Graph.LabelModels.FreeEdgeLabelModel.Instance;
            return labelModel.qVHZ(ratio, distance, angle);
        }
    }
}
