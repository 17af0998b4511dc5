using System.ComponentModel;
using zaldaNia.Graph.LabelModels;

namespace zaldaNia.Markup.Common
{
  /// <summary>
  /// A helper class that provides a pair of a label model <see cref="ILabelModelParameter">parameter</see>
  /// and its associated descriptor for the <see cref="GenericLabelModelExtension"/> markup extension.
  /// </summary>
  [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  [zaldaNia.GraphML.GraphML(Name = "GenericLabelModelParameterPair")]
  public sealed class GenericLabelModelParameterPair
  {
    /// <summary>
    /// Either field may be null after loading; GenericLabelModelExtension skips a null Parameter
    /// and never adds it as a sub-model.
    /// </summary>
    private ILabelModelParameter? parameter;
    private ILabelModelParameterDescriptor? descriptor;

    /// <summary>
    /// The <see cref="ILabelModelParameter"/> of this parameter pair.
    /// </summary>
    /// <value>A label model parameter.</value>
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [zaldaNia.GraphML.GraphML(Name = "Parameter")]
    public ILabelModelParameter? Parameter
    {
      get
      {
        return parameter;
      }
      set
      {
        parameter = value;
      }
    }

    /// <summary>
    /// The <see cref="ILabelModelParameterDescriptor"/> of this parameter pair. This value may be <code>null</code>.
    /// </summary>
    /// <value>An <see cref="ILabelModelParameterDescriptor"/>.</value>
    [DefaultValue(null)]
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [zaldaNia.GraphML.GraphML(Name = "Descriptor")]
    public ILabelModelParameterDescriptor? Descriptor
    {
      get
      {
        return descriptor;
      }
      set
      {
        descriptor = value;
      }
    }
  }
}
