/*
 * Markup extension that stores a NinePositionsEdgeLabelModel parameter as a position plus an
 * optional model. ProvideValue rebuilds the parameter through the model's CreateParameter.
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
  [Obfuscation(Exclude = true, ApplyToMembers = false, StripAfterObfuscation = false)]
  [GraphML(Name = "NinePositionsEdgeLabelModelParameter")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public sealed class NinePositionsEdgeLabelModelParameterExtension : MarkupExtension
  {
    /// <summary>
    /// Starts at CenterCentered to agree with the DefaultValue attribute on Position.
    /// </summary>
    private NinePositionsEdgeLabelModel.Position position = NinePositionsEdgeLabelModel.Position.CenterCentered;
    private ILabelModel model;

    public NinePositionsEdgeLabelModelParameterExtension()
    {
    }

    public NinePositionsEdgeLabelModelParameterExtension(
      NinePositionsEdgeLabelModel.Position position)
    {
      this.position = position;
    }

    public NinePositionsEdgeLabelModelParameterExtension(
      NinePositionsEdgeLabelModel.Position position,
      ILabelModel model)
    {
      this.position = position;
      // Stored as given. The parameter's own serializer already passes null when the model is the
      // shared instance.
      this.model = model;
    }

    [GraphML(Name = "Position")]
    [DefaultValue(NinePositionsEdgeLabelModel.Position.CenterCentered)]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public NinePositionsEdgeLabelModel.Position Position
    {
      get => this.position;
      set => this.position = value;
    }

    [DefaultValue(null)]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [GraphML(Name = "Model")]
    public ILabelModel Model
    {
      get => this.model;
      set => this.model = value;
    }

    /// <summary>
    /// A null or non-matching model falls back to the shared instance, whose CreateParameter
    /// returns the static fields. For example, Position TargetBelow with no model yields the
    /// NinePositionsEdgeLabelModel.TargetBelow field itself.
    /// </summary>
    public override object ProvideValue(IServiceProvider serviceProvider)
    {
      NinePositionsEdgeLabelModel edgeLabelModel = this.model as NinePositionsEdgeLabelModel;
      if (edgeLabelModel == null)
        edgeLabelModel = (NinePositionsEdgeLabelModel) NinePositionsEdgeLabelModel.CenterCentered.Model;
      return edgeLabelModel.CreateParameter(this.position);
    }
  }
}
