/*
 * Markup extension that turns a position and an optional model into an InteriorLabelModel
 * parameter through that model's CreateParameter.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Markup;
using zaldaNia.Graph.LabelModels;
using zaldaNia.GraphML;
using zaldaNia.Geometry;

namespace zaldaNia.Markup.Common
{
  [MarkupExtensionReturnType(typeof (ILabelModelParameter))]
  [GraphML(Name = "InteriorLabelModelParameter")]
  [Obfuscation(Exclude = true, ApplyToMembers = false, StripAfterObfuscation = false)]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public class InteriorLabelModelParameterExtension : MarkupExtension
  {
    private InteriorLabelModel.Position position;
    private ILabelModel model;

    public InteriorLabelModelParameterExtension()
    {
    }

    public InteriorLabelModelParameterExtension(InteriorLabelModel.Position position)
    {
      this.position = position;
    }

    /// <summary>
    /// A model equal to the one behind InteriorLabelModel.Center is stored as null, so the shared
    /// model is not written out. ProvideValue maps null back to it. The Model setter does not do
    /// this check, but ProvideValue gives the same result either way.
    /// </summary>
    public InteriorLabelModelParameterExtension(InteriorLabelModel.Position position, ILabelModel model)
    {
      this.position = position;
      this.model = model != InteriorLabelModel.Center.Model ? model : (ILabelModel) null;
    }

    [GraphML(Name = "Position")]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public InteriorLabelModel.Position Position
    {
      get => this.position;
      set => this.position = value;
    }

    [DefaultValue(null)]
    [GraphML(Name = "Model")]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public ILabelModel Model
    {
      get => this.model;
      set => this.model = value;
    }

    /// <summary>
    /// Any model that is not an InteriorLabelModel, including null, falls back to the model of
    /// InteriorLabelModel.Center.
    /// </summary>
    public override object ProvideValue(IServiceProvider serviceProvider)
    {
      InteriorLabelModel interiorLabelModel = this.model as InteriorLabelModel ?? (InteriorLabelModel) InteriorLabelModel.Center.Model;
      return interiorLabelModel.CreateParameter(this.position);
    }
  }
}
