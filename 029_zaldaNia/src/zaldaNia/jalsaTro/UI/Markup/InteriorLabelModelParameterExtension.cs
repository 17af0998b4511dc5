/*
 * Markup extension that rebuilds an InteriorLabelModel parameter from a Position and an optional
 * model. ProvideValue calls CreateParameter on that model, or on the shared instance when no model
 * is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Markup;
using zaldaNia.jalsaTro.GraphML.Writer;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.LabelModels;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Markup
{
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = true)]
  public class InteriorLabelModelParameterExtension : MarkupExtension {
    private InteriorLabelModel.Position position;
    private ILabelModel model;

    public InteriorLabelModelParameterExtension() {}

    public InteriorLabelModelParameterExtension(InteriorLabelModel.Position position) {
      this.position = position;
    }

    public InteriorLabelModelParameterExtension(InteriorLabelModel.Position position,
      ILabelModel model) {
      this.position = position;
      // The shared instance is stored as null, which matches the DefaultValue(null) on Model, so
      // markup written for it can omit the model.
      this.model = model == InteriorLabelModel.SharedInstance ? null : model;
    }

    public InteriorLabelModel.Position Position {
      get { return position; }
      set { position = value; }
    }

    [DefaultValue(null)]
    public ILabelModel Model {
      get { return model; }
      set { model = value; }
    }

    public override object ProvideValue(IServiceProvider serviceProvider) {
      // A model of another ILabelModel type fails this cast and, like null, falls back to the
      // shared instance.
      InteriorLabelModel model = this.model as InteriorLabelModel;
      if (model == null) model = InteriorLabelModel.SharedInstance;
      return model.CreateParameter(position);
    }
  }
}
