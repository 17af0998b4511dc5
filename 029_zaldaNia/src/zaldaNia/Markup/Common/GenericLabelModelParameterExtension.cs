using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Markup;
using zaldaNia.Graph;
using zaldaNia.Graph.LabelModels;
using zaldaNia.GraphML;

namespace zaldaNia.Markup.Common
{
    /// <summary>
    /// Implements a <see cref="System.Windows.Markup.MarkupExtension">MarkupExtension</see> that allows to create
    /// appropriate parameter instances for the label model passed to this instance.
    /// </summary>
    [GraphML(Name="GenericLabelModelParameter")]
    [MarkupExtensionReturnType(typeof(ILabelModelParameter))]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [Obfuscation(Exclude = true, ApplyToMembers = false, StripAfterObfuscation = false)]
    public sealed class GenericLabelModelParameterExtension : MarkupExtension
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GenericLabelModelParameterExtension"/> class.
        /// </summary>
        public GenericLabelModelParameterExtension()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GenericLabelModelParameterExtension"/> class.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="genericLabelModel">The generic label model that serves as a basis for creating the
        /// appropriate implementation specific parameter.</param>
        public GenericLabelModelParameterExtension(int index, GenericLabelModel genericLabelModel)
        {
            this.Index = index;
            this.Model = genericLabelModel;
        }

        /// <summary>
        /// Gets or sets the index which can be used to provide additional information when creating the
        /// label parameter.
        /// </summary>
        /// <value>
        /// The index.
        /// </value>
        [DefaultValue(0)]
        [GraphML(Name="Index")]
        [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
        public int Index { get; set; }

        /// <summary>
        /// Gets or sets the generic label model that will be used to create the appropriate parameter.
        /// </summary>
        /// <value>The model.</value>
        [GraphML(Name="Model")]
        [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
        public GenericLabelModel Model { get; set; }

        /// <summary>
        /// Creates the <see cref="ILabelModelParameter"/>.
        /// </summary>
        /// <returns>The <see cref="ILabelModelParameter"/>.</returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Without a model the shared default parameter is returned, so Index is ignored.
            if(Model == null) {
                return GenericLabelModelExtension.DefaultParameter;
            }
            // How Index maps to a parameter is decided by the model.
            return Model.CreateParameter(Index);
        }
    }
}
