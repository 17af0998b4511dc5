using System;
using zaldaNia.jalsaTro.UI.LabelModels;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.Canvas.Geometry;
using System.Windows.Markup;
using System.ComponentModel;
using System.Windows;
using System.Reflection;
using System.ComponentModel;

namespace zaldaNia.jalsaTro.UI.Markup
{
	/// <summary>
	/// Provides a markup extension which is used to create a 
  /// label model parameter for <see cref="FreeLabelModel"/>.
	/// </summary>
  [ObfuscationAttribute(Exclude = true, ApplyToMembers = true, StripAfterObfuscation = false)]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public sealed class AnchoredLabelModelParameterExtension : MarkupExtension
	{
    /// <summary>
    /// A null point defaults to the origin when no AnchorLocation is given.
    /// </summary>
    IPoint anchorLocation = ImmutablePoint.Origin;
    double angle;
    ILabelModel model;

	  /// <summary>
	/// Creates a new instance of <see cref="AnchoredLabelModelParameterExtension"/> with no default values.
	/// </summary>
	public AnchoredLabelModelParameterExtension()
	{
	}
      
	  /// <summary>
	/// Creates a new instance of <see cref="AnchoredLabelModelParameterExtension"/> with the default values provided.
	/// </summary>
	/// <param name="anchorLocation">The <see cref="AnchorLocation"/> to use.</param>
    /// <param name="angle">The <see cref="Angle"/> to use.</param>
	  public AnchoredLabelModelParameterExtension(IPoint anchorLocation, double angle)
	{
        this.anchorLocation = anchorLocation;
        this.angle = angle;
	}

	  /// <summary>
	/// Creates a new instance of <see cref="AnchoredLabelModelParameterExtension"/> with the default values provided.
	/// </summary>
	/// <param name="anchorLocation">The <see cref="AnchorLocation"/> to use.</param>
    /// <param name="angle">The <see cref="Angle"/> to use.</param>
    /// <param name="model">The <see cref="Model"/> to use.</param>
    public AnchoredLabelModelParameterExtension(IPoint anchorLocation, double angle, ILabelModel model)
    {
        this.anchorLocation = anchorLocation;
        this.angle = angle;
        this.model = model;
    }

	  /// <summary>
	/// Gets or sets the <see cref="AnchorLocation"/> which uses for the parameter.
	/// </summary>
    public IPoint AnchorLocation
	{
        get { return anchorLocation; }
        set { anchorLocation = value; }

	  } 

    /// <summary>
	  /// Gets or sets the <see cref="Angle"/> property for the parameter.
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
    /// Returns a label model parameter for <see cref="FreeLabelModel"/>.
    /// If no model was specified, the default instance is used, which has default values.
    /// </summary>
    /// <returns>The configured parameter.</returns>
    public override object ProvideValue(IServiceProvider serviceProvider)
	  {
		  // A null or non-FreeLabelModel Model falls back to the shared FreeLabelModel instance.
		  // The anchor is treated as a location parameter, unlike the fixed extension, which
		  // creates an anchor parameter.
		  return (model as FreeLabelModel ?? FreeLabelModel.Instance).CreateLocationParameter(anchorLocation, angle);
	  }
	}
}
