/*
 * Markup extension that turns a position and an optional model into a SandwichLabelModel parameter
 * of either the north or the south kind.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Markup;
using zaldaNia.Graph.LabelModels;
using zaldaNia.GraphML;
using zaldaNia.Geometry;

namespace zaldaNia.Markup.Common
{
  [Obfuscation(Exclude = true, ApplyToMembers = false, StripAfterObfuscation = false)]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  [MarkupExtensionReturnType(typeof (ILabelModelParameter))]
  [GraphML(Name = "SandwichParameter")]
  public class SandwichParameterExtension : MarkupExtension
  {
    /// <summary>
    /// ProvideValue tests only for North. Every other ExteriorLabelModel position produces a south
    /// parameter.
    /// </summary>
    private ExteriorLabelModel.Position position;
    private ILabelModel model;

    public SandwichParameterExtension()
    {
    }

    public SandwichParameterExtension(
      ExteriorLabelModel.Position position)
    {
      this.position = position;
    }

    public SandwichParameterExtension(
      ExteriorLabelModel.Position position,
      ILabelModel model)
    {
      this.position = position;
      this.model = model;
    }

    [DefaultValue(zaldaNia.Graph.LabelModels.ExteriorLabelModel.Position.North)]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [GraphML(Name = "Position")]
    public ExteriorLabelModel.Position Position
    {
      get => this.position;
      set => this.position = value;
    }

    [GraphML(Name = "Model")]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [DefaultValue(null)]
    public ILabelModel Model
    {
      get => this.model;
      set => this.model = value;
    }

    /// <summary>
    /// A missing or non-sandwich model falls back to the model of SandwichLabelModel.South.
    /// Position North yields CreateNorthParameter, and any other value yields CreateSouthParameter.
    /// </summary>
    public override object ProvideValue(System.IServiceProvider serviceProvider)
    {
      SandwichLabelModel sandwichLabelModel = this.model as SandwichLabelModel;
      if (sandwichLabelModel == null)
        sandwichLabelModel = (SandwichLabelModel) SandwichLabelModel.South.Model;
      if (this.position == ExteriorLabelModel.Position.North)
        return (object) sandwichLabelModel.CreateNorthParameter();
      return (object) sandwichLabelModel.CreateSouthParameter();
    }
  }
}
