namespace zaldaNia.Markup.Common
{
    using zaldaNia.Graph.LabelModels;
    using zaldaNia.GraphML;
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;
    using System.Windows.Markup;
    using System.Xaml;
    using zaldaNia.Geometry;
    using zaldaNia.Graph;
    using zaldaNia.Markup;

    /// <summary>
    /// Returns a <see cref="ILabelModelParameter"/> instance that supports the <see cref="StretchStripeLabelModel"/> model.
    /// This returns the same instance as <see cref="StretchStripeLabelModel.North"/> or 
    /// <see cref="StretchStripeLabelModel.South"/> or <see cref="StretchStripeLabelModel.West"/> or 
    /// <see cref="StretchStripeLabelModel.East"/> when the <see cref="Model"/> property is set to null.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false, StripAfterObfuscation = false)]
    [MarkupExtensionReturnType(typeof(ILabelModelParameter))]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [GraphML.GraphML(Name = "StretchStripeLabelModelParameter")]
    public class StretchStripeLabelModelParameterExtension : MarkupExtension
    {
        /// <summary>
        /// Defaults to the first Position value when only the parameterless constructor and no
        /// setter are used.
        /// </summary>
        private StretchStripeLabelModel.Position position;
        private ILabelModel model;

        /// <summary>
        /// Initializes a new instance of the <see cref="StretchStripeLabelModelParameterExtension"/> class.
        /// </summary>
        public StretchStripeLabelModelParameterExtension()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StretchStripeLabelModelParameterExtension"/> class.
        /// </summary>
        /// <param name="position">The position to be used as an initial value for <see cref="Position"/>.</param>
        public StretchStripeLabelModelParameterExtension(StretchStripeLabelModel.Position position)
        {
            this.position = position;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StretchStripeLabelModelParameterExtension"/> class.
        /// </summary>
        /// <param name="position">The position to be used as an initial value for <see cref="Position"/>.</param>
        /// <param name="model">The model to be used as an initial value for <see cref="Model"/>.</param>
        [SuppressMessage("MelbeTra", "SuggestBaseTypeForParameter")]
        public StretchStripeLabelModelParameterExtension(StretchStripeLabelModel.Position position, ILabelModel model)
        {
            this.position = position;
            // Passing the shared model stores null, so markup omits it and ProvideValue falls back
            // to the same shared instance.
            this.model = model == StretchStripeLabelModel.North.Model ? null : model;
        }

        /// <summary>
        /// Gets or sets the position.
        /// </summary>
        [GraphML.GraphML(Name = "Position")]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public StretchStripeLabelModel.Position Position
        {
            get { return position; }
            set { position = value; }
        }

        /// <summary>
        /// Gets or sets the model that the to-be-created parameter should use.
        /// </summary>
        [DefaultValue((string)null)]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [GraphML.GraphML(Name = "Model")]
        public ILabelModel Model
        {
            get { return model; }
            set { model = value; }
        }

        /// <inheritdoc/>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // A null model, or one that is not a StretchStripeLabelModel, resolves to the shared
            // model behind North, so parameters for that model come back as its shared instances.
            return ((StretchStripeLabelModel)(this.model as StretchStripeLabelModel ?? StretchStripeLabelModel.North.Model)).CreateParameter(position);
        }
    }

    /// <summary>
    /// Returns a <see cref="ILabelModelParameter"/> instance that supports the <see cref="StripeLabelModel"/> model.
    /// This returns the same instance as <see cref="StripeLabelModel.North"/> or 
    /// <see cref="StripeLabelModel.South"/> or <see cref="StripeLabelModel.West"/> or 
    /// <see cref="StripeLabelModel.East"/> when the <see cref="Model"/> property is set to null.
    /// </summary>
    [MarkupExtensionReturnType(typeof(ILabelModelParameter))]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [Obfuscation(Exclude = true, ApplyToMembers = false, StripAfterObfuscation = false)]
    [GraphML.GraphML(Name = "StripeLabelModelParameter")]
    public class StripeLabelModelParameterExtension : MarkupExtension
    {
        /// <summary>
        /// Defaults to the first Position value when only the parameterless constructor and no
        /// setter are used.
        /// </summary>
        private StripeLabelModel.Position position;
        private ILabelModel model;

        /// <summary>
        /// Initializes a new instance of the <see cref="StripeLabelModelParameterExtension"/> class.
        /// </summary>
        public StripeLabelModelParameterExtension()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StripeLabelModelParameterExtension"/> class.
        /// </summary>
        /// <param name="position">The position to be used as an initial value for <see cref="Position"/>.</param>
        public StripeLabelModelParameterExtension(StripeLabelModel.Position position)
        {
            this.position = position;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StripeLabelModelParameterExtension"/> class.
        /// </summary>
        /// <param name="position">The position to be used as an initial value for <see cref="Position"/>.</param>
        /// <param name="model">The model to be used as an initial value for <see cref="Model"/>.</param>
        [SuppressMessage("MelbeTra", "SuggestBaseTypeForParameter")]
        public StripeLabelModelParameterExtension(StripeLabelModel.Position position, ILabelModel model)
        {
            this.position = position;
            // The shared model is stored as null so written markup can leave Model out and still
            // round-trip to the same instance.
            this.model = model == StripeLabelModel.North.Model ? null : model;
        }

        /// <summary>
        /// Gets or sets the position.
        /// </summary>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [GraphML.GraphML(Name = "Position")]
        public StripeLabelModel.Position Position
        {
            get { return position; }
            set { position = value; }
        }

        /// <summary>
        /// Gets or sets the model that the to-be-created parameter should use.
        /// </summary>
        [GraphML.GraphML(Name = "Model")]
        [DefaultValue((string)null)]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public ILabelModel Model
        {
            get { return model; }
            set { model = value; }
        }

        /// <inheritdoc/>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // A null or foreign model falls back to the shared model behind North, so writing and
            // reading the markup gives back its shared parameters.
            return ((StripeLabelModel)(this.model as StripeLabelModel ?? StripeLabelModel.North.Model)).CreateParameter(position);
        }
    }
}
