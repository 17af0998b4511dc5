using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Markup;
using zaldaNia.jalsaTro.UI.Markup;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.jalsaTro.UI.PortLocationModels;

namespace zaldaNia.jalsaTro.UI.Markup
{
  /// <summary>
  /// A markup extension that is able to create a <see cref="zaldaNia.jalsaTro.UI.Model.IPortLocationModelParameter"/>
  /// for a <see cref="zaldaNia.jalsaTro.UI.PortLocationModels.SegmentRatioPortLocationModel"/>.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  [System.Reflection.Obfuscation(StripAfterObfuscation=false,Exclude=true,ApplyToMembers=true)]
  public class SegmentRatioParameterExtension: MarkupExtension
  {
    private int index;
    private double ratio;

    /// <summary>
    /// Gets or sets the <see cref="IPortLocationModel"/> that creates the parameter.
    /// If this is not a <see cref="SegmentRatioPortLocationModel"/>, the shared
    /// <see cref="SegmentRatioPortLocationModel.Instance"/> is used.
    /// </summary>
    [DefaultValue(null)]
    public IPortLocationModel Model { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="SegmentRatioParameterExtension"/> class.
    /// </summary>
    public SegmentRatioParameterExtension()
    {
    }

    /// <summary>
    /// Gets or sets the index of the segment of the owner's bend list that is supposed to
    /// become the new owner of the port.
    /// Values less than zero are allowed and mean a counting from the end, e.g. -1 refers
    /// to the last segment.
    /// </summary>
    [DefaultValue(0)]
    public int Index
    {
      get { return index; }
      set { index = value; }
    }

    /// <summary>
    /// Gets or sets the ratio on the selected segment that will be the port's new location.
    /// </summary>
    [DefaultValue(0)]
    public double Ratio
    {
      get { return ratio; }
      set { ratio = value; }
    }

    /// <summary>
    /// Returns the parameter for <see cref="Ratio"/> and <see cref="Index"/>.
    /// </summary>
    public override object ProvideValue(IServiceProvider serviceProvider)
    {
      // Any model other than a SegmentRatioPortLocationModel, including null, falls back to the
      // shared singleton.
      var model = (Model as SegmentRatioPortLocationModel) ?? SegmentRatioPortLocationModel.Instance;
      // Ratio and Index are passed through unchanged; out-of-range indices are clamped only when
      // the location is computed.
      return model.CreateSegmentParameter(Ratio, Index);
    }
  }
}
