/*
 * Markup form of a segment-ratio label parameter for BezierEdgeSegmentLabelModel. It holds a
 * segment index, a ratio within that segment, a distance and the end the index counts from.
 * ProvideValue turns these into a parameter, using the given model if it has the right type or a
 * new default one otherwise.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Markup;
using zaldaNia.Graph;
using zaldaNia.Graph.LabelModels;
using zaldaNia.GraphML;

namespace zaldaNia.Markup.Common
{
  [GraphML(Name = "BezierEdgeSegmentLabelModelParameter")]
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  [MarkupExtensionReturnType(typeof (ILabelModelParameter))]
  public sealed class BezierEdgeSegmentLabelModelParameterExtension : MarkupExtension
  {
    private ILabelModel model;
    private int segmentIndex;
    private double segmentRatio;
    private double distance;
    private PlaceAlongEdge placeAlongEdge;

    public BezierEdgeSegmentLabelModelParameterExtension()
    {
      // These values match the declared DefaultValue attributes: the middle of the segment,
      // counted from the source.
      this.SegmentRatio = 0.5;
      this.PlaceAlongEdge = PlaceAlongEdge.AtSource;
    }

    [DefaultValue(null)]
    [GraphML(Name = "Model")]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public ILabelModel Model
    {
      get
      {
        return this.model;
      }
      set
      {
        this.model = value;
      }
    }

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [GraphML(Name = "SegmentIndex")]
    [DefaultValue(0)]
    public int SegmentIndex
    {
      get
      {
        return this.segmentIndex;
      }
      set
      {
        this.segmentIndex = value;
      }
    }

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [GraphML(Name = "SegmentRatio")]
    [DefaultValue(0.5)]
    public double SegmentRatio
    {
      get
      {
        return this.segmentRatio;
      }
      set
      {
        this.segmentRatio = value;
      }
    }

    [GraphML(Name = "Distance")]
    [DefaultValue(0)]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public double Distance
    {
      get
      {
        return this.distance;
      }
      set
      {
        this.distance = value;
      }
    }

    [DefaultValue(PlaceAlongEdge.AtSource)]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [GraphML(Name = "PlaceAlongEdge")]
    public PlaceAlongEdge PlaceAlongEdge
    {
      get
      {
        return this.placeAlongEdge;
      }
      set
      {
        this.placeAlongEdge = value;
      }
    }

    public override object ProvideValue(IServiceProvider serviceProvider)
    {
      // A missing model, or one of a different type, is replaced by a new
      // BezierEdgeSegmentLabelModel, so settings on the given model are lost.
      BezierEdgeSegmentLabelModel edgeSegmentLabelModel = this.Model as BezierEdgeSegmentLabelModel ?? new BezierEdgeSegmentLabelModel();
      // Only AtTarget selects the target-counted factory; every other PlaceAlongEdge value,
      // including AtSource, uses the source-counted one. The index, ratio and distance are passed
      // on unchanged.
      return this.PlaceAlongEdge == PlaceAlongEdge.AtTarget ? edgeSegmentLabelModel.CreateRatioTargetParameter(this.SegmentIndex, this.SegmentRatio, this.Distance) : edgeSegmentLabelModel.CreateRatioParameter(this.SegmentIndex, this.SegmentRatio, this.Distance);
    }
  }
}
