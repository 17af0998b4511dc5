using System;
using System.ComponentModel;
using System.Windows.Markup;
using zaldaNia.jalsaTro.UI.LabelModels;
using zaldaNia.jalsaTro.UI.Model;
using System.Reflection;

namespace zaldaNia.jalsaTro.UI.Markup
{
  /// <summary>
  /// Provides a markup extension which is used to create a label model parameter for <see cref="ExteriorLabelModel"/>.
  /// </summary>
  [ObfuscationAttribute(Exclude = true, ApplyToMembers = true, StripAfterObfuscation = false)]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public class ExteriorLabelModelParameterExtension : MarkupExtension
  {
    private ExteriorLabelModel.Position position;
    private ILabelModel model;

    /// <summary>
    /// Creates a new instance of <see cref="ExteriorLabelModelParameterExtension"/> with default values.
    /// </summary>
    public ExteriorLabelModelParameterExtension()
    {
    }

    /// <summary>
    /// Creates a new instance of <see cref="ExteriorLabelModelParameterExtension"/> with the given position.
    /// </summary>
    /// <param name="position">The position of the label.</param>
    public ExteriorLabelModelParameterExtension(ExteriorLabelModel.Position position)
    {
      this.position = position;
    }

    /// <summary>
    /// Creates a new instance of <see cref="ExteriorLabelModelParameterExtension"/> with the given position.
    /// </summary>
    /// <param name="position">The position of the label.</param>
    /// <param name="model">Specifies the parameter's model.</param>
    public ExteriorLabelModelParameterExtension(ExteriorLabelModel.Position position, ILabelModel model)
    {
      this.position = position;
      // Passing the shared default model stores null, so markup written back out leaves Model
      // unset instead of naming the default.
      this.model = (model != ExteriorLabelModel.North.Model) ? model : null;
    }

    /// <summary>
    /// Gets or sets the position of the label.
    /// </summary>
    public ExteriorLabelModel.Position Position
    {
      get { return position; }
      set { position = value; }
    }

    /// <summary>
    /// Gets or sets the model for the label.
    /// </summary>
    [System.ComponentModel.DefaultValue(null)]
    public ILabelModel Model
    {
      get { return model; }
      set { model = value; } 
    }

    /// <summary>
    /// Provides the parameter.
    /// </summary>
    /// <returns>The parameter for the label creation.</returns>
    public override object ProvideValue(IServiceProvider serviceProvider)
    {
      // A null or non-exterior model falls back to the model of the shared North parameter; with a
      // non-exterior model, the given model is silently ignored.
      return (model as ExteriorLabelModel ?? (ExteriorLabelModel)ExteriorLabelModel.North.Model).CreateParameter(position);
    }
  }
}
