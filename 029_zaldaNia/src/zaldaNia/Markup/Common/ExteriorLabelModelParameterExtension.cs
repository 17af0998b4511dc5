using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Markup;
using zaldaNia.Graph.LabelModels;
using zaldaNia.GraphML;
using zxGs;

namespace zaldaNia.Markup.Common
{
    /// <summary>
    /// Builds label model parameters for use with <see cref="zaldaNia.Graph.LabelModels.ExteriorLabelModel"/>.
    /// </summary>
    [GraphMLAttribute(Name = "ExteriorLabelModelParameter")]
    [MarkupExtensionReturnType(typeof(Tx8L))]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false, ApplyToMembers = false)]
    [EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    public class ExteriorLabelModelParameterExtension : MarkupExtension
    {
        /// <summary>
        /// Defaults to North, the first enum value, when no position is given.
        /// </summary>
        private ExteriorLabelModel.Position position;
        private Rxs3 model;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExteriorLabelModelParameterExtension"/> class.
        /// </summary>
        public ExteriorLabelModelParameterExtension()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExteriorLabelModelParameterExtension"/> class.
        /// </summary>
        public ExteriorLabelModelParameterExtension(ExteriorLabelModel.Position position)
        {
            this.position = position;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExteriorLabelModelParameterExtension"/> class with the given
        /// model. The shared default model is not stored.
        /// </summary>
        public ExteriorLabelModelParameterExtension(ExteriorLabelModel.Position position, Rxs3 model)
        {
            this.position = position;
            // The shared model is stored as null so it is not written out; loading maps null back
            // to it.
            this.model = model == ExteriorLabelModel.North.D0L6 ? null : model;
        }

        [GraphMLAttribute(Name = "Position")]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public ExteriorLabelModel.Position Position
        {
            get => position;
            set => position = value;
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
            // A null or non-exterior model falls back to the shared model, whose CreateParameter
            // returns the static parameter for the position.
            var labelModel = model as ExteriorLabelModel ?? (ExteriorLabelModel) ExteriorLabelModel.North.D0L6;
            return labelModel.CreateParameter(position);
        }
    }
}
