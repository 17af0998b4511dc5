using System;
using System.Windows;
using System.Windows.Markup;
using zaldaNia.Base;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using System.ComponentModel;
using zaldaNia.Support.Extensions;
using System.Reflection;
using zaldaNia.Canvas.Geometry;
using zaldaNia.jalsaTro.Graph;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.jalsaTro.UI.PortLocationModels;
using zaldaNia.jalsaTro.UI.LabelModels;

namespace zaldaNia.jalsaTro.UI.Markup
{
  /// <summary>
  /// Markup extension for creating a <see cref="CompositeLabelParameter"/>
  /// from an <see cref="ILabelModel"/> and an <see cref="ILabelModelParameter"/>.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Advanced), Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = true)]
  public sealed class CompositeLabelModelParameterExtension : MarkupExtension
  {
    private ILabelModelParameter parameter;
    private ILabelModel model;

    /// <summary>
    /// Creates a new instance of this class that doesn't have default values.
    /// </summary>
    public CompositeLabelModelParameterExtension()
    {
    }

    /// <summary>
    /// Creates a new instance of this class with the given parameters.
    /// </summary>
    public CompositeLabelModelParameterExtension(ILabelModelParameter parameter, ILabelModel model)
    {
      this.parameter = parameter;
      this.model = model;
    }

    /// <summary>
    /// Gets or sets the parameter to use.
    /// </summary>
    public ILabelModelParameter Parameter
    {
      get { return parameter; }
      set { this.parameter = value; }
    }

    /// <summary>
    /// The label model to register this parameter object with.
    /// </summary>
    public ILabelModel Model
    {
      get { return model; }
      set { this.model = value; }
    }

    /// <summary>
    /// Creates the parameter for the current <see cref="Model"/> and <see cref="Parameter"/>.
    /// </summary>
    /// <returns>
    /// The value that should be used, or <see langword="null"/> if no model is set.
    /// </returns>
    /// <param name="serviceProvider">An object that can provide services.</param>
    public override object ProvideValue(IServiceProvider serviceProvider)
    {
      // Without a model no parameter is produced; a null Parameter is still passed through when a
      // model is set.
      if (model != null)
      {
        return new CompositeLabelParameter(model, parameter);
      }

      return null;
    }
  }


  /// <summary>
  /// Markup extension for creating a <see cref="DescriptorWrapperLabelParameter"/>
  /// from a <see cref="DescriptorWrapperLabelModel"/> and an <see cref="ILabelModelParameter"/>.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Advanced), Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = true)]
  public sealed class DescriptorWrapperLabelModelParameterExtension : MarkupExtension
  {
    private DescriptorWrapperLabelModel model;
    private ILabelModelParameter parameter;

    /// <summary>
    /// Creates a new instance of this class that doesn't have default values.
    /// </summary>
    public DescriptorWrapperLabelModelParameterExtension()
    {
    }

    /// <summary>
    /// Creates a new instance of this class with the given parameters.
    /// </summary>
    public DescriptorWrapperLabelModelParameterExtension(ILabelModelParameter parameter, DescriptorWrapperLabelModel model)
    {
      this.parameter = parameter;
      this.model = model;
    }

    /// <summary>
    /// Gets or sets the parameter to use.
    /// </summary>
    public ILabelModelParameter Parameter
    {
      get { return parameter; }
      set { this.parameter = value; }
    }

    /// <summary>
    /// The label model to register this parameter object with.
    /// </summary>
    public DescriptorWrapperLabelModel Model
    {
      get { return model; }
      set { this.model = value; }
    }

    /// <summary>
    /// Creates the parameter for the current <see cref="Model"/> and <see cref="Parameter"/>.
    /// </summary>
    /// <returns>
    /// The value that should be used, or <see langword="null"/> if no model is set.
    /// </returns>
    /// <param name="serviceProvider">An object that can provide services.</param>
    public override object ProvideValue(IServiceProvider serviceProvider)
    {
      // Returns null when no model is set; Parameter is not checked and may be null.
      if (model != null)
      {
        return new DescriptorWrapperLabelParameter(parameter, model);
      }

      return null;
    }
  }
}
