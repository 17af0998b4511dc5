namespace zaldaNia.jalsaTro.UI.Markup
{
  using System;
  using System.ComponentModel;
  using System.Windows.Markup;
  using System.Reflection;
  using zaldaNia.jalsaTro.UI.LabelModels;
  using zaldaNia.jalsaTro.UI.Model;

  /// <summary>
  /// Implements a markup extension that allows to create instances of the
  /// <see cref="T:zaldaNia.jalsaTro.UI.Model.ILabelModelParameter">label model parameter</see> provided
  /// by the <see cref="T:RotatedSliderEdgeLabelModel">RotatedSliderEdgeLabelModel</see>.
  /// </summary>
  [Obfuscation(ApplyToMembers = true, Exclude = true, StripAfterObfuscation = false)]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public sealed class RotatedSliderLabelModelParameterExtension : MarkupExtension
  {
    private int segmentIndex;
    /// <summary>
    /// The defaults here, ratio 0.5 on segment 0 from the source, place the label halfway along the
    /// first segment when the markup sets nothing else.
    /// </summary>
    private double segmentRatio = 0.5d;
    private ILabelModel model;
    private SliderParameterLocation location = SliderParameterLocation.FromSource;

    /// <summary>
    /// Initializes a new instance of the <see cref="RotatedSliderLabelModelParameterExtension"/> class.
    /// </summary>
    public RotatedSliderLabelModelParameterExtension() { }

    /// <summary>
    /// Calls the default constructor and initializes the properties with the given values.
    /// </summary>
    public RotatedSliderLabelModelParameterExtension(SliderParameterLocation location, int segmentIndex, double segmentRatio) {
      // These constructors set the fields directly; the property setters do no checking, so
      // out-of-range indices or ratios reach the factory methods unchanged.
      this.location = location;
      this.segmentIndex = segmentIndex;
      this.segmentRatio = segmentRatio;
    }

    /// <summary>
    /// Calls the default constructor and initializes the properties with the given values.
    /// </summary>
    public RotatedSliderLabelModelParameterExtension(SliderParameterLocation location, int segmentIndex, double segmentRatio, RotatedSliderEdgeLabelModel model) {
      this.location = location;
      this.segmentIndex = segmentIndex;
      this.segmentRatio = segmentRatio;
      this.model = model;
    }

    #region Public properies

    /// <summary>
    /// Gets or sets the model to use. This defaults to null to indicate that an instance of
    /// <see cref="P:Model">RotatedSliderEdgeLabelModel</see> will be created.
    /// </summary>
    [DefaultValue(null)]
    public ILabelModel Model
    {
      get { return model; }
      set { model = value; }
    }

    /// <summary>
    /// Gets or sets the <see cref="T:SliderParameterLocation">SliderParameterLocation</see> to use for the parameter.
    /// If this value equals <see cref="SliderParameterLocation.FromSource">FromSource</see>,
    /// we create a <see cref="M:RotatedSliderEdgeLabelModel.CreateSliderRatioParameter">CreateSliderRatioParameter</see>,
    /// otherwise <see cref="M:RotatedSliderEdgeLabelModel.CreateFromTargetSliderRatioParameter">CreateFromTargetSliderRatioParameter</see>.
    /// </summary>
    /// <value>The location. Defaults to <see cref="SliderParameterLocation.FromSource">FromSource</see>.</value>
    [DefaultValue(SliderParameterLocation.FromSource)]
    public SliderParameterLocation Location
    {
      get { return location; }
      set { location = value; }
    }

    /// <summary>
    /// Gets or sets the <see cref="P:RotatedSliderLabelModelParameterExtension.SegmentIndex">index of the segment</see> on which the label is to be placed.
    /// </summary>
    [DefaultValue(0)]
    public int SegmentIndex
    {
      get { return segmentIndex; }
      set { segmentIndex = value; }
    }

    /// <summary>
    /// Returns the ratio to use while calculating the label position for parameters based on the segment
    /// ratio such as <see cref="T:RotatedSliderRatioParameter">RotatedSliderRatioParameter</see>.
    /// </summary>
    /// <remarks>Parameters like <see cref="T:RotatedSideSliderRatioParameter">RotatedSideSliderRatioParameter</see>
    /// ignore this value.</remarks>
    [DefaultValue(0.5d)]
    public double SegmentRatio
    {
      get { return segmentRatio; }
      set { segmentRatio = value; }
    }
    #endregion

    /// <summary>
    /// Returns the actual object that is used when this extension is evaluated in markup.
    /// </summary>
    /// <remarks>Provides a <see cref="T:zaldaNia.jalsaTro.UI.Model.ILabelModelParameter">label model parameter</see>
    /// based on the values for <see cref="P:RotatedSliderLabelModelParameterExtension.SegmentIndex">SegmentIndex</see>
    /// and <see cref="P:RotatedSliderLabelModelParameterExtension.SegmentRatio">SegmentRatio</see>.</remarks>
    public override object ProvideValue(IServiceProvider serviceProvider)
    {
      // pick the model to use
      RotatedSliderEdgeLabelModel localModel = model as RotatedSliderEdgeLabelModel;
      // A Model that is not a RotatedSliderEdgeLabelModel, or a null one, is silently replaced by
      // a fresh default model, not rejected. Each evaluation then gets its own model instance.
      if (localModel == null)
      {
        localModel = new RotatedSliderEdgeLabelModel();
      }
      // decide what factory method to call
      if ((location & SliderParameterLocation.FromSource) == SliderParameterLocation.FromSource)
      {
        return localModel.CreateSliderRatioParameter(SegmentIndex, SegmentRatio);
      }
      return localModel.CreateFromTargetSliderRatioParameter(SegmentIndex, SegmentRatio);
    }
  }
}
