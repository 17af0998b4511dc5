using System;
using System.ComponentModel;
using System.Windows.Markup;
using zaldaNia.Graph.LabelModels;

namespace zaldaNia.Markup.Common
{
  /// <summary>
  /// Markup extension for <see cref="InteriorStretchLabelModel"/> parameters.
  /// </summary>
  [zaldaNia.GraphML.GraphML(Name = "InteriorStretchLabelModelParameter")]
  [MarkupExtensionReturnType(typeof(ILabelModelParameter))]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  public class InteriorStretchLabelModelParameterExtension : MarkupExtension
  {
    private InteriorStretchLabelModel.Position position;
    private ILabelModel model;

    /// <summary>
    /// Creates a new extension.
    /// </summary>
    public InteriorStretchLabelModelParameterExtension()
    {
    }

    /// <summary>
    /// Creates a new extension for the given position.
    /// </summary>
    public InteriorStretchLabelModelParameterExtension(InteriorStretchLabelModel.Position position)
    {
      this.position = position;
    }

    /// <summary>
    /// Creates a new extension for the given position and model.
    /// </summary>
    public InteriorStretchLabelModelParameterExtension(InteriorStretchLabelModel.Position position, ILabelModel model)
    {
      this.position = position;
      // The shared model is stored as null so it matches DefaultValue(null) and is not written
      // out.
      this.model = model == InteriorStretchLabelModel.Center.Model ? null : model;
    }

    /// <summary>
    /// The position of the created parameter.
    /// </summary>
    [DefaultValue(InteriorStretchLabelModel.Position.North)]
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [zaldaNia.GraphML.GraphML(Name = "Position")]
    public InteriorStretchLabelModel.Position Position
    {
      get
      {
        return position;
      }
      set
      {
        position = value;
      }
    }

    /// <summary>
    /// The model of the created parameter; <c>null</c> stands for the shared model.
    /// </summary>
    [zaldaNia.GraphML.GraphML(Name = "Model")]
    [DefaultValue(null)]
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public ILabelModel Model
    {
      get
      {
        return model;
      }
      set
      {
        model = value;
      }
    }

    /// <inheritdoc/>
    public override object ProvideValue(IServiceProvider serviceProvider)
    {
      // A null model, or one of another type, falls back to the shared model.
      InteriorStretchLabelModel labelModel = model as InteriorStretchLabelModel;
      if (labelModel == null)
      {
        labelModel = (InteriorStretchLabelModel)InteriorStretchLabelModel.Center.Model;
      }
      return labelModel.CreateParameter(position);
    }
  }
}
