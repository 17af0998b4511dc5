using System;
using zaldaNia.jalsaTro.UI.LabelModels;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.Canvas.Geometry;
using System.Windows.Markup;
using System.ComponentModel;
using System.Windows;
using PointD = zaldaNia.Canvas.Geometry.Structs.PointD;

namespace zaldaNia.jalsaTro.UI.Markup
{
	/// <summary>
	/// Provides a markup extension which is used to create a 
  /// label model parameter for <see cref="FreeLabelModel"/>.
	/// </summary>
  [System.Reflection.ObfuscationAttribute(Exclude = true, ApplyToMembers = true, StripAfterObfuscation = false)]
  public sealed class FixedLabelModelParameterExtension : MarkupExtension
	{
		/// <summary>
		/// PointD is a struct, so an unset anchor is the origin, matching the "0,0" DefaultValue.
		/// </summary>
		PointD anchorLocation;
		double angle;
        ILabelModel model;

	  /// <summary>
	/// Creates a new instance of <see cref="FixedLabelModelParameterExtension"/> with no default values.
	/// The created parameter will use the default values for <see cref="AnchorLocation"/> and <see cref="Model"/>,
	/// but angle will be set to 0.
	/// </summary>
	public FixedLabelModelParameterExtension()
	{
	}
      
	  /// <summary>
	/// Creates a new instance of <see cref="FixedLabelModelParameterExtension"/> with the default values provided.
    /// The created parameter will use the default value for <see cref="Model"/>.
	/// </summary>
	/// <param name="anchorLocation">The <see cref="AnchorLocation"/> to use.</param>
    /// <param name="angle">The <see cref="Angle"/> to use.</param>
    public FixedLabelModelParameterExtension(PointD anchorLocation, double angle)
	{
        this.anchorLocation = anchorLocation;
        this.angle = angle;
	}

	  /// <summary>
	/// Creates a new instance of <see cref="FixedLabelModelParameterExtension"/> with the default values provided.
	/// </summary>
	/// <param name="anchorLocation">The <see cref="AnchorLocation"/> to use.</param>
    /// <param name="angle">The <see cref="Angle"/> to use.</param>
    /// <param name="model">The <see cref="Model"/> to use.</param>
    public FixedLabelModelParameterExtension(PointD anchorLocation, double angle, ILabelModel model)
	{
        this.anchorLocation = anchorLocation;
        this.angle = angle;
        this.model = model;
	}

	  /// <summary>
	/// Gets or sets the <see cref="AnchorLocation"/> which uses for the parameter.
	/// </summary>
    [System.ComponentModel.DefaultValue(typeof(PointD), "0,0")]
    public PointD AnchorLocation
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
		// Falls back to the shared FreeLabelModel instance when Model is null or of another type,
		// and creates an anchor parameter from the point and the angle.
		return (model as FreeLabelModel ?? FreeLabelModel.Instance).CreateAnchorParameter(anchorLocation, angle);
	  }
	}
}
