/*
 * Markup extension for adapter parameters. It holds an optional adapter model and the wrapped node
 * label parameter, and ProvideValue wraps that parameter again.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Markup;
using zaldaNia.Graph.LabelModels;
using zaldaNia.GraphML;

namespace zaldaNia.Markup.Common
{
  [MarkupExtensionReturnType(typeof (ILabelModelParameter))]
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  [GraphML(Name = "NodeLabelModelStripeLabelModelParameter")]
  public class NodeLabelModelStripeLabelModelParameterExtension : MarkupExtension
  {
    private ILabelModel model;
    private ILabelModelParameter wrappedParameter;

    public NodeLabelModelStripeLabelModelParameterExtension()
    {
    }

    public NodeLabelModelStripeLabelModelParameterExtension(
      ILabelModel model,
      ILabelModelParameter wrappedParameter)
    {
      // Assigns through the properties, which simply store the values.
      this.Model = model;
      this.WrappedParameter = wrappedParameter;
    }

    [GraphML(Name = "Model")]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [DefaultValue(null)]
    public ILabelModel Model
    {
      get => this.model;
      set => this.model = value;
    }

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [DefaultValue(null)]
    [GraphML(Name = "WrappedParameter")]
    public ILabelModelParameter WrappedParameter
    {
      get => this.wrappedParameter;
      set => this.wrappedParameter = value;
    }

    /// <summary>
    /// A null or non-adapter Model falls back to NodeLabelModelStripeLabelModelAdapter.Instance.
    /// WrappedParameter is passed on unchecked, even when it is null.
    /// </summary>
    public override object ProvideValue(IServiceProvider serviceProvider) => (this.Model as NodeLabelModelStripeLabelModelAdapter ?? NodeLabelModelStripeLabelModelAdapter.Instance).CreateParameter(this.WrappedParameter);
  }
}
