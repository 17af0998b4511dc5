using System;
using System.ComponentModel;
using System.Windows.Markup;
using zaldaNia.jalsaTro.UI.LabelModels;
using zaldaNia.jalsaTro.UI.Model;
using System.Reflection;

namespace zaldaNia.jalsaTro.UI.Markup
{
  /// <summary> 
  /// A markup extension which can be used to create a <see cref="ILabelModelParameter"/> for <see cref="FreeEdgeLabelModel"/>.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  [ObfuscationAttribute(Exclude = true, ApplyToMembers = true, StripAfterObfuscation = false)]
  public class FreeEdgeLabelModelParameterExtension : MarkupExtension
  {
    private ILabelModel model;
    private double distance;
    private double angle;
    /// <summary>
    /// The default of 0.5 places the label halfway along the edge, in step with the DefaultValue
    /// attribute on Ratio.
    /// </summary>
    private double ratio = 0.5d;

    /// <summary>
    /// Creates a new instance of <see cref="FreeEdgeLabelModelParameterExtension"/> with no default values.
    /// The created parameter is specified to use the default value for <see cref="Ratio"/>.
    /// </summary>
    public FreeEdgeLabelModelParameterExtension()
    {
    }

    /// <summary>
    /// Creates a new instance of <see cref="FreeEdgeLabelModelParameterExtension"/> with the given factor, distance,
    /// and angle properties.
    /// </summary>
    /// <param name="ratio">The <see cref="Ratio"/> of the label's location along the edge path.</param>
    /// <param name="distance">The distance to the perpendicular from the edge path to the label's preferred 
    /// location.</param>
    /// <param name="angle">The angle between the perpendicular described by <see cref="Distance"/> and the preferred location of the
    /// label center.</param>
    public FreeEdgeLabelModelParameterExtension(double ratio, double distance, double angle)
    {
      this.ratio = ratio;
      this.distance = distance;
      this.angle = angle;
    }

    /// <summary>
    /// Creates a new instance of <see cref="FreeEdgeLabelModelParameterExtension"/> with the given factor, distance,
    /// and angle properties.
    /// </summary>
    /// <param name="ratio">The <see cref="Ratio"/> of the label's location along the edge path.</param>
    /// <param name="distance">The distance to the perpendicular from the edge path to the label's preferred 
    /// location.</param>
    /// <param name="angle">The angle between the perpendicular described by <see cref="Distance"/> and the preferred location of the
    /// label center.</param>
    /// <param name="model">Specifies the parameter's model.</param>
    public FreeEdgeLabelModelParameterExtension(double ratio, double distance, double angle, ILabelModel model) 
    {
      this.model = model;
      this.ratio = ratio;
      this.distance = distance;
      this.angle = angle;
    }

    /// <summary>
    /// Gets or sets the ratio of the label's position relative to the edge path.
    /// </summary>
    [System.ComponentModel.DefaultValue(0.5d)]
    public double Ratio
    {
      get { return ratio; }
      set { ratio = value; }
    }

    /// <summary>
    /// Gets or sets the distance from the edge path to the label's preferred location.
    /// </summary>
    [System.ComponentModel.DefaultValue(0.0d)]
    public double Distance
    {
      get { return distance; }
      set { distance = value; }
    }

    /// <summary>
    /// Gets or sets the angle between the edge tangent at the label's anchor point and the label's subsequent actual location.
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
    /// Provides the XAML value for the extension.
    /// </summary>
    /// <returns>The XAML value for this extension.</returns>
    public override object ProvideValue(IServiceProvider serviceProvider)
    {
      // A model that is not a FreeEdgeLabelModel, or null, falls back to the shared unmodifiable
      // instance.
      return (model as FreeEdgeLabelModel ?? FreeEdgeLabelModel.Instance).CreateParameter(ratio, distance, angle);
    }
  }
}
