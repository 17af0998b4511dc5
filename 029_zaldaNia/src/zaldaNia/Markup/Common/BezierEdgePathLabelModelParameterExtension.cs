/*
 * Markup form of a path-ratio label parameter: it keeps model, ratio, distance and the absolute
 * flag as settable properties, and ProvideValue builds the parameter from them. Ratio starts at
 * 0.5, the same value the model's default parameter uses.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Markup;
using zaldaNia.Graph;
using zaldaNia.Graph.LabelModels;
using zaldaNia.GraphML;

namespace zaldaNia.Markup.Common
{
  [GraphML(Name = "BezierEdgePathLabelModelParameter")]
  [MarkupExtensionReturnType(typeof (ILabelModelParameter))]
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  public sealed class BezierEdgePathLabelModelParameterExtension : MarkupExtension
  {
    private ILabelModel model;
    private double ratio;
    private double distance;
    private bool absolute;

    public BezierEdgePathLabelModelParameterExtension()
    {
      this.Ratio = 0.5;
    }

    [DefaultValue(null)]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [GraphML(Name = "Model")]
    public ILabelModel Model
    {
      get
      {
        return this.model;
      }
      set
      {
        this.model = value;
      }
    }

    [DefaultValue(0.5)]
    [GraphML(Name = "Ratio")]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public double Ratio
    {
      get
      {
        return this.ratio;
      }
      set
      {
        this.ratio = value;
      }
    }

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [GraphML(Name = "Distance")]
    [DefaultValue(0)]
    public double Distance
    {
      get
      {
        return this.distance;
      }
      set
      {
        this.distance = value;
      }
    }

    [GraphML(Name = "Absolute")]
    [DefaultValue(false)]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public bool Absolute
    {
      get
      {
        return this.absolute;
      }
      set
      {
        this.absolute = value;
      }
    }

    public override object ProvideValue(IServiceProvider serviceProvider)
    {
      // If Model is null or not a BezierEdgePathLabelModel, a new default model with AutoRotation
      // on, Angle 0 and AutoSnapping off takes its place; the given model's settings are then not
      // carried into the parameter.
      return (this.Model as BezierEdgePathLabelModel ?? new BezierEdgePathLabelModel()).CreateRatioParameter(this.Ratio, this.Distance, this.Absolute);
    }
  }
}
