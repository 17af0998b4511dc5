using System;
using System.ComponentModel;
using System.Windows.Markup;
using zaldaNia.Graph.PortLocationModels;

namespace zaldaNia.Markup.Common
{
  /// <summary>
  /// Markup extension for the parameters of a <see cref="GenericPortLocationModel"/>.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  [MarkupExtensionReturnType(typeof(IPortLocationModelParameter))]
  [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  [zaldaNia.GraphML.GraphML(Name = "GenericPortLocationParameter")]
  public sealed class GenericPortLocationParameterExtension : MarkupExtension
  {
    /// <summary>
    /// Defaults to 0, the first parameter of the model, when Index is absent from the markup.
    /// </summary>
    private int index;
    private GenericPortLocationModel model;

    /// <summary>
    /// Constructor for this markup extension.
    /// </summary>
    public GenericPortLocationParameterExtension()
    {
    }

    /// <summary>
    /// Constructor for this markup extension.
    /// </summary>
    /// <param name="index">The index of the parameter instance to create.</param>
    /// <param name="model">The owning port location model.</param>
    public GenericPortLocationParameterExtension(int index, GenericPortLocationModel model)
    {
      this.index = index;
      this.model = model;
    }

    /// <summary>
    /// The index of the parameter instance in the owning <see cref="GenericPortLocationModel"/>.
    /// </summary>
    /// <value>The index of the parameter instance in the owning port location model.</value>
    [zaldaNia.GraphML.GraphML(Name = "Index")]
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [DefaultValue(0)]
    public int Index
    {
      get
      {
        return index;
      }
      set
      {
        index = value;
      }
    }

    /// <summary>
    /// The owning <see cref="GenericPortLocationModel"/>.
    /// </summary>
    /// <value>The model that owns the parameter instance.</value>
    [zaldaNia.GraphML.GraphML(Name = "Model")]
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public GenericPortLocationModel Model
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
    public override object ProvideValue(IServiceProvider serviceProvider) {
      // Needs Model to be set and Index to be inside the model's parameter list; otherwise this
      // throws, with no fallback.
      return model.GetParameter(index);
    }
  }
}
