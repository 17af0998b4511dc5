/*
 * Writes a stretch stripe label's parameter to markup as its position plus an optional model, and
 * reads it back. The constructor stores null in place of the model that North belongs to, so
 * markup omits Model in that case. ProvideValue restores that model whenever Model is null or is
 * not a StretchStripeLabelModel, then creates the parameter from the position.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Markup;
using zaldaNia.jalsaTro.UI.LabelModels;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Markup
{
  /// <summary>
  /// The markup of a stripe label's place (<see cref="StretchStripeLabelModel"/>), as its parameter writes itself:
  /// the position, and the model unless it is the shared one.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = true)]
  public class StretchStripeLabelModelParameterExtension : MarkupExtension {
    private StretchStripeLabelModel.Position position;
    private ILabelModel model;

    public StretchStripeLabelModelParameterExtension() {}

    public StretchStripeLabelModelParameterExtension(StretchStripeLabelModel.Position position, ILabelModel model) {
      this.position = position;
      // The interfaces are compared by reference, so only that exact instance is dropped. Any
      // other model is kept.
      this.model = model == StretchStripeLabelModel.North.Model ? null : model;
    }

    public StretchStripeLabelModel.Position Position {
      get { return position; }
      set { position = value; }
    }

    [DefaultValue(null)]
    public ILabelModel Model {
      get { return model; }
      set { model = value; }
    }

    public override object ProvideValue(IServiceProvider serviceProvider) {
      // The "as" cast gives null for other model types, so they also fall back to North's model.
      StretchStripeLabelModel stripeModel = model as StretchStripeLabelModel ?? (StretchStripeLabelModel) StretchStripeLabelModel.North.Model;
      return stripeModel.CreateParameter(position);
    }
  }
}
