using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Markup;
using zaldaNia.jalsaTro.UI.LabelModels;
using zaldaNia.jalsaTro.UI.Markup;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Markup
{
    /// <summary>
    /// A markup extension that is able to create a <see cref="zaldaNia.jalsaTro.UI.Model.ILabelModelParameter"/>
    /// for a <see cref="RotatingEdgeLabelModel"/>.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [System.Reflection.Obfuscation(StripAfterObfuscation=false,Exclude=true,ApplyToMembers=true)]
    public class RotatingEdgeLabelModelParameterExtension: MarkupExtension
    {
        private ILabelModel model;
        /// <summary>
        /// Defaults to the midpoint of the edge, matching the DefaultValue on Ratio.
        /// </summary>
        private double ratio = 0.5;

      /// <summary>
      /// Initializes a new instance of the <see cref="RotatingEdgeLabelModelParameterExtension"/> class.
      /// </summary>
        public RotatingEdgeLabelModelParameterExtension()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RotatingEdgeLabelModelParameterExtension"/> class for 
        /// the given <paramref name="model"/>.
        /// </summary>
        /// <remarks>This is merely a convenience constructor that sets 
        /// the <see cref="Model"/> and <see cref="Ratio"/> members</remarks>
        public RotatingEdgeLabelModelParameterExtension(double ratio, ILabelModel model)
        {
            this.ratio = ratio;
            // The shared interior model is stored as null, so it is not kept as this extension's
            // model.
            this.model = model == InteriorLabelModel.SharedInstance ? null : model;
        }

        /// <summary>
        /// Gets or sets the ratio that specifies the location of the <see cref="Model"/> parameter when applied to a label.
        /// </summary>
        [DefaultValue(0.5)]
        public double Ratio
        {
            get { return ratio; }
            set { ratio = value; }
        }

        /// <summary>
        /// Gets or sets the <see cref="ILabelModel"/> that creates the parameter.
        /// It is expected to be a <see cref="RotatingEdgeLabelModel"/>.
        /// </summary>
        [DefaultValue(null)]
        public ILabelModel Model
        {
            get { return model; }
            set { model = value; }
        }

        /// <summary>
        /// Returns the parameter that the <see cref="Model"/> creates for the <see cref="Ratio"/>.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // A Model that is not a RotatingEdgeLabelModel, or a null one, is replaced by a fresh
            // default model, as the other extensions do.
            var iprm = model as RotatingEdgeLabelModel ?? new RotatingEdgeLabelModel();

            // Ratio is passed through unchanged and is not clamped to the range 0 to 1.
            return iprm.CreateRatioParameter(Ratio);
        }
    }
}
