using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Markup;
using System.Xml.Serialization;
using zaldaNia.Canvas.Geometry;
using zaldaNia.jalsaTro.UI.LabelModels;
using zaldaNia.jalsaTro.UI.Model;
using System.Reflection;
using PointD = zaldaNia.Canvas.Geometry.Structs.PointD;


namespace zaldaNia.jalsaTro.UI.Markup
{
  /// <summary>
  /// Provides a markup extension which is used to create a <see cref="ILabelModelParameter"/> for <see cref="FreeNodeLabelModel"/>.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  [ObfuscationAttribute(Exclude = true, ApplyToMembers = true, StripAfterObfuscation = false)]
  public sealed class CenterAnchoredLabelModelParameterExtension : MarkupExtension
  {
    /// <summary>
    /// An unset offset is (0,0) and places the label at the owner's center.
    /// </summary>
    private PointD offset;
    private double angle;
    private ILabelModel model;

    /// <summary>
    /// Creates a new instance of <see cref="CenterAnchoredLabelModelParameterExtension"/> with no default values.
    /// </summary>
    public CenterAnchoredLabelModelParameterExtension()
    {
    }

    /// <summary>
    /// Creates a new instance of <see cref="CenterAnchoredLabelModelParameterExtension"/> with the default values provided.
    /// </summary>
    /// <param name="offset">The <see cref="Offset"/> to use.</param>
    /// <param name="angle">The <see cref="Angle"/> to use.</param>
    /// <param name="model">The <see cref="Model"/> to use.</param>
    public CenterAnchoredLabelModelParameterExtension(PointD offset, double angle, ILabelModel model)
    {
      this.offset = offset;
      this.angle = angle;
      this.model = model;
    }

    /// <summary>
    /// Gets or sets the <see cref="Offset"/> of the parameter.
    /// </summary>
    [System.ComponentModel.DefaultValue(typeof(PointD), "0,0")]
    public PointD Offset
    {
      get { return offset; }
      set { offset = value; }
    }

    /// <summary>
    ///   The angle of the label relative to the x-axis of the owner's coordinate system.
    /// </summary>
    [System.ComponentModel.DefaultValue(0.0d)]
    public double Angle
    {
      get { return angle; }
      set { angle = value; }
    }

    /// <summary>
    /// Gets or sets the model for the label.
    /// </summary>
    [System.ComponentModel.DefaultValue(null)]
    public ILabelModel Model
    {
      get { return model; }
      set { model = value; }
    }

    /// <summary>
    /// Returns an instance of <see cref="ILabelModelParameter"/>.
    /// If no model was specified, the default instance is used, which has default values.
    /// </summary>
    /// <returns>The configured ILabelModelParameter.</returns>
    public override object ProvideValue(IServiceProvider serviceProvider)
    {
      // A null or non-FreeNodeLabelModel Model falls back to the shared FreeNodeLabelModel
      // instance. The offset is applied relative to the center of the owner.
      return (model as FreeNodeLabelModel ?? FreeNodeLabelModel.Instance).CreateCenterAnchoredParameter(offset, angle);
    }
  }
}
