using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Markup;
using zaldaNia.Geometry;
using zaldaNia.Graph.LabelModels;

namespace zaldaNia.Markup.Common
{
  /// <summary>
  /// Markup extension for <see cref="CompositeLabelModel"/> instances.
  /// </summary>
  [zaldaNia.GraphML.GraphML(Name = "GenericLabelModel")]
  [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  [MarkupExtensionReturnType(typeof(CompositeLabelModel))]
  [ContentProperty("Parameters")]
  public class GenericLabelModelExtension : MarkupExtension
  {
    private int defaultIndex;
    private List<object> parameters = new List<object>();

    /// <summary>
    /// Creates an extension without parameters.
    /// </summary>
    public GenericLabelModelExtension() {
    }

    /// <summary>
    /// A convenience constructor for constructing a <see cref="GenericLabelModelExtension"/> with a single default label model parameter.
    /// </summary>
    /// <param name="defaultLayoutParameter">The default label model parameter.</param>
    public GenericLabelModelExtension(ILabelModelParameter defaultLayoutParameter) {
      parameters.Add(defaultLayoutParameter);
    }

    /// <summary>
    /// A convenience constructor for constructing a <see cref="GenericLabelModelExtension"/> with a single default label model parameter
    /// and additional sub model parameters.
    /// </summary>
    /// <param name="defaultLayoutParameter">The default label model parameter.</param>
    /// <param name="subLayoutParameters">The label model parameters of the sub-models.</param>
    public GenericLabelModelExtension(ILabelModelParameter defaultLayoutParameter, List<ILabelModelParameter> subLayoutParameters) {
      parameters.Add(defaultLayoutParameter);
      foreach (var layoutParameter in subLayoutParameters) {
        parameters.Add(layoutParameter);
      }
    }

    /// <summary>
    /// Access to the label model parameters.
    /// The individual elements may either be of type <see cref="ILabelModelParameter"/> or <see cref="GenericLabelModelParameterPair"/>.
    /// </summary>
    /// <value>A <c>List</c> containing all <see cref="ILabelModelParameter"/>s or <see cref="GenericLabelModelParameterPair"/>s
    /// to be supported by the resulting composite label model. </value>
    [zaldaNia.GraphML.GraphML(Name = "Parameters")]
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public System.Collections.Generic.List<object> Parameters
    {
      get
      {
        return parameters;
      }
    }

    /// <summary>
    /// The index in the list of <see cref="Parameters"/> for the default parameter.
    /// </summary>
    [zaldaNia.GraphML.GraphML(Name = "Default")]
    [DefaultValue(0)]
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public int Default {
      get {
        return defaultIndex;
      }
      set {
        defaultIndex = value;
      }
    }

    /// <inheritdoc/>
    public override object ProvideValue(IServiceProvider serviceProvider) {
      object defaultParameter;
      // A Default outside the list falls back to entry 0. With no entries at all, it falls back to
      // a free label at the origin.
      if (defaultIndex < parameters.Count && defaultIndex >= 0) {
        defaultParameter = parameters[defaultIndex];
      } else {
        defaultParameter = parameters.Count > 0 ? parameters[0] : SampleLayoutParameter;
      }

      ILabelModelParameter? dp;
      ILabelModelParameterDescriptor? desc;

      if (defaultParameter is GenericLabelModelParameterPair) {
        dp = ((GenericLabelModelParameterPair) defaultParameter).Parameter;
        desc = ((GenericLabelModelParameterPair) defaultParameter).Descriptor;
      } else if (defaultParameter is ILabelModelParameter) {
        dp = (ILabelModelParameter) defaultParameter;
        desc = null;
      } else {
        dp = SampleLayoutParameter;
        desc = null;
      }
      // A pair without a Parameter also falls back to the sample parameter.
      if (dp == null) {
        dp = SampleLayoutParameter;
        desc = null;
      }
      CompositeLabelModel resultModel = new CompositeLabelModel(dp, desc);
      foreach (object o in parameters) {
        ILabelModelParameter? op;
        ILabelModelParameterDescriptor? od;
        if (o is GenericLabelModelParameterPair) {
          op = ((GenericLabelModelParameterPair) o).Parameter;
          od = ((GenericLabelModelParameterPair) o).Descriptor;
        } else if (o is ILabelModelParameter) {
          op = (ILabelModelParameter) o;
          od = null;
        } else {
          op = SampleLayoutParameter;
          od = null;
        }
        // The default is skipped because the constructor already added it as entry 0. Since the
        // match is by reference, a duplicate entry of a different instance is still added.
        if (!ReferenceEquals(dp, op) && op != null) {
          resultModel.AddModel(op, od);
        }
      }
      return resultModel;
    }

    /// <summary>
    /// The shared fallback. Its identity lets ReferenceEquals keep it from being added twice.
    /// </summary>
    internal static readonly ILabelModelParameter SampleLayoutParameter = FreeLabelModel.Instance.CreateDefaultParameter(PointD.Origin, 0);
  }
}
