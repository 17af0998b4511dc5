using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Markup;
using zaldaNia.jalsaTro.UI.LabelModels;
using zaldaNia.jalsaTro.UI.Markup;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Markup
{
  /// <summary>
  /// A markup extension that is able to create a <see cref="zaldaNia.jalsaTro.UI.Model.ILabelModelParameter"/>
  /// for a <see cref="zaldaNia.jalsaTro.UI.LabelModels.SideSliderEdgeLabelModel"/>.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  [System.Reflection.Obfuscation(StripAfterObfuscation=false,Exclude=true,ApplyToMembers=true)]
  public sealed class SideSliderLabelModelParameterExtension : MarkupExtension
  {
    private ILabelModel model;
    private int segmentIndex;
    /// <summary>
    /// The default places the label on the left side, counted from the source end.
    /// </summary>
    private SliderParameterLocation location = SliderParameterLocation.Left | SliderParameterLocation.FromSource;
    private double segmentRatio = 0.5;
    /// <summary>
    /// Initializes a new instance of the <see cref="SideSliderLabelModelParameterExtension"/> class.
    /// </summary>
    public SideSliderLabelModelParameterExtension()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SideSliderLabelModelParameterExtension"/> class for 
    /// the given parameters.
    /// </summary>
    /// <param name="location">location of the parameter relative to owner's parent.</param>
    /// <param name="segmentIndex">index of the segment.</param>
    /// <param name="segmentRatio">ratio on the segment.</param>
    /// <remarks>This is merely a convenience constructor that sets 
    /// the <see cref="Location"/>, <see cref="SegmentIndex"/>, and <see cref="SegmentRatio"/> members</remarks>
    public SideSliderLabelModelParameterExtension(SliderParameterLocation location, int segmentIndex, double segmentRatio)
    {
        this.location = location;
        this.segmentIndex = segmentIndex;
        this.segmentRatio = segmentRatio;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SideSliderLabelModelParameterExtension"/> class for 
    /// the given parameters.
    /// </summary>
    /// <param name="location">location of the parameter relative to owner's parent.</param>
    /// <param name="segmentIndex">index of the segment.</param>
    /// <param name="segmentRatio">ratio on the segment.</param>
    /// <param name="model">the owning <see cref="ILabelModel"/></param>
    /// <remarks>This is merely a convenience constructor that sets 
    /// the <see cref="Location"/>, <see cref="SegmentIndex"/>, <see cref="SegmentRatio"/>, and <see cref="Model"/> members</remarks>
    public SideSliderLabelModelParameterExtension(SliderParameterLocation location, int segmentIndex, double segmentRatio, ILabelModel model)
    {
        this.location = location;
        this.segmentIndex = segmentIndex;
        this.segmentRatio = segmentRatio;
        this.model = model;
    }

    /// <summary>
    /// Gets or sets the <see cref="ILabelModel"/> that creates the parameter.
    /// If this is not a <see cref="SideSliderEdgeLabelModel"/>, a new
    /// <see cref="SideSliderEdgeLabelModel"/> is used.
    /// </summary>
    [DefaultValue(null)]
    public ILabelModel Model
    {
      get { return model; }
      set { model = value; }
    }

    /// <summary>
    /// Gets or sets the <see cref="SliderParameterLocation"/> that defines the placement of the parameter.
    /// </summary>
    public SliderParameterLocation Location
    {
      get { return location; }
      set { location = value; }
    }

    /// <summary>
    /// Gets or sets the index of the segment of the bend list of the edge the label is assigned to.
    /// </summary>
    [DefaultValue(0)]
    public int SegmentIndex
    {
      get { return segmentIndex; }
      set { segmentIndex = value; }
    }

    /// <summary>
    /// Gets or sets the ratio of the segment defined by <see cref="SegmentIndex"/> that defines
    /// the start coordinate of the slider.
    /// </summary>
    [DefaultValue(0.5)]
    public double SegmentRatio
    {
      get { return segmentRatio; }
      set { segmentRatio = value; }
    }

    /// <summary>
    /// Returns the parameter for <see cref="Location"/>, <see cref="SegmentIndex"/> and <see cref="SegmentRatio"/>.
    /// </summary>
    public override object ProvideValue(IServiceProvider serviceProvider)
    {
        var sslm = model as SideSliderEdgeLabelModel;
        if (sslm == null) 
        {
            // Any model other than a SideSliderEdgeLabelModel, including null, is replaced by a
            // new model created on each call.
            sslm = new SideSliderEdgeLabelModel();
        }

        // Both flags are tested separately, so a location lacking FromSource counts from the
        // target and one lacking Left uses the right side.
        bool fromsource = (location & SliderParameterLocation.FromSource) == SliderParameterLocation.FromSource;
        bool left = (location & SliderParameterLocation.Left) == SliderParameterLocation.Left;

        if (fromsource) 
        {
            return left ? sslm.CreateLefSourceParameter(segmentIndex, segmentRatio) : 
                sslm.CreateRightSourceParameter(segmentIndex, segmentRatio);
        }
        else 
        {
            return left ? sslm.CreateLefTargetParameter(segmentIndex, segmentRatio) : 
                sslm.CreateRightTargetParameter(segmentIndex, segmentRatio);
        }
    }
  }
}
