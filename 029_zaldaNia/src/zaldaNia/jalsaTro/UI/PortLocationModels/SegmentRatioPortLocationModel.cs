using System;
using System.ComponentModel;
using System.Reflection;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.GraphML.Writer;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.Support.Annotations;
using SystemMath = System.Math;
namespace zaldaNia.jalsaTro.UI.PortLocationModels
{
  /// <summary>
  /// An <see cref="IPortLocationModel"/> that places a port on a segment of the owning edge
  /// at a given ratio of the segment's length.
  /// </summary>
  [SingletonSerializationAttribute]
  [System.Reflection.Obfuscation( StripAfterObfuscation = false, Exclude = true, ApplyToMembers=false )]
  public sealed class SegmentRatioPortLocationModel : IPortLocationModel
  {
    /// <summary>
    /// Per-thread set of ports being located, so a port whose location depends, through edges, on
    /// itself returns the origin instead of recursing without end.
    /// </summary>
    [ThreadStatic]
    private static zaldaNia.Support.HashSet<IPort> portsInProgress;

    /// <summary>
    /// Determines the location of the given port relative to the given owner.
    /// </summary>
    /// <param name="port">The port to query for its location.</param>
    /// <param name="parameter">
    /// The parameter previously created by this model.
    /// </param>
    public PointD GetLocation(IPort port, IPortLocationModelParameter parameter)
    {
      // Throws InvalidCastException if the parameter came from another model.
      var segmentParameter = (SegmentRatioPortParameter) parameter;

      IEdge edge = port.Owner as IEdge;
      if (edge != null)
      {
        var bends = edge.Bends;

        if (portsInProgress == null)
        {
            portsInProgress = new zaldaNia.Support.HashSet<IPort> {port};
        }
        else if (portsInProgress.Contains(port))
        {
            return PointD.Origin;
        }
        else
        {
            portsInProgress.Add(port);
        }
        try
        {
            int index = segmentParameter.SegmentIndex;
            int len = bends.Count + 1;
            if (index < 0) 
            {
                // Negative indices count from the end; with 2 bends there are 3 segments and -1
                // maps to 2, while -5 clamps to 0.
                index = SystemMath.Max(0, len + index);
            }
            else 
            {
                index = SystemMath.Min(len - 1, index);
            }

            PointD sourcepoint = index == 0
                ? PointExtensions.ToPointD(edge.SourcePort.Location)
                : PointExtensions.ToPointD(
                    bends[index - 1].Location);
            PointD targetpoint = index == bends.Count
                ? PointExtensions.ToPointD(edge.TargetPort.Location)
                : PointExtensions.ToPointD(
                    bends[index].Location);

            // Linear interpolation; ratio 0 gives the segment start, 1 its end, and values outside
            // that range extend past the segment.
            return sourcepoint + segmentParameter.SegmentRatio*(targetpoint - sourcepoint);
        }
        finally 
        {
            // Removes the port and drops the set once empty, so an exception during the lookup
            // cannot leave a port marked as in progress.
            if (portsInProgress != null)
            {
                portsInProgress.Remove(port);
                if (portsInProgress.Count == 0) {
                    portsInProgress = null;
                }
            }
        }
      }
      return PointD.Origin;
    }

    /// <summary>
    /// Creates a parameter that places a port on the segment of the edge that is closest to <paramref name="location"/>.
    /// </summary>
    public IPortLocationModelParameter CreateParameter( IPortOwner portOwner, PointD location )
    {
      IEdge edge = portOwner as IEdge;
      if (edge != null)
      {
        var bends = edge.Bends;
        PointD[] points = new PointD[bends.Count + 2];
        points[0] = PointExtensions.ToPointD(edge.SourcePort.Location);
        points[points.Length - 1] = PointExtensions.ToPointD(edge.TargetPort.Location);
        for (int i = 0; i < bends.Count; i++) 
        {
          points[i + 1] = PointExtensions.ToPointD(bends[i].Location);
        }

        double minDist = double.MaxValue;
        int index = 0;
        int numSegments = points.Length - 1;
        for (int i = 0; i < numSegments; i++) 
        {
          double d = location.GetDistanceToSegment(points[i], points[i + 1]);
          if (d < minDist) 
          {
            minDist = d;
            index = i;
          }
        }

        PointD exact = location.ClosestPointOnSegment(points[index], points[index+1]);
        PointD diff = points[index + 1] - points[index];
        double len = diff.VectorLength;
        if (len > 0) 
        {
          double ratio = (exact - points[index]).VectorLength/len;
          // Segments in the second half are stored as negative indices counted from the end, so
          // the port keeps its segment when bends are added near the source.
          if (index > bends.Count/2)
          {
             index -= bends.Count + 1;
          }
          // On a straight edge a point past the middle is stored as index -1, counted from the
          // target.
          if (index == 0 && ratio > 0.5 && bends.Count == 0)
          {
             index = -1;
          }
          return CreateSegmentParameter(ratio, index);
        }
        // A zero-length segment has no usable ratio, so its midpoint is used.
        if (index > bends.Count/2)
        {
           index -= bends.Count + 1;
        }
        return CreateSegmentParameter(0.5, index);
      }
      // A port owner that is not an edge gets the start of the first segment.
      return CreateSegmentParameter(0, 0);
    }

    /// <summary>
    /// Returns a PortLocationModelParameter that will position a port onto the segment of the bends list, 
    /// given by the specified index.
    /// The <paramref name="ratio"/> gives the distance in percent of the length of the segment.
    /// A value of 0.0 will place the port at the begin of the segment, a value of 1.0 at the end.
    /// </summary>
    /// <param name="ratio">the ratio in percent.</param>
    /// <param name="segmentIndex">the segment index.</param>
    [NotNull]
    public IPortLocationModelParameter CreateSegmentParameter( double ratio, int segmentIndex )
    {
      return new SegmentRatioPortParameter(this, ratio, segmentIndex);
    }

    /// <summary>
    /// Returns a parameter whose segment index is counted from the end of the edge.
    /// </summary>
    /// <param name="ratio">the ratio on the segment.</param>
    /// <param name="segmentIndex">the segment index, counted from the last segment.</param>
    [NotNull]
    public IPortLocationModelParameter CreateReversedSegmentParameter( double ratio, int segmentIndex )
    {  
      // Maps 0 to -1, the last segment, 1 to -2, and so on.
      return new SegmentRatioPortParameter(this, ratio, - 1 - segmentIndex);
    }

    /// <summary>
    /// Returns null.
    /// </summary>
    public object Lookup(Type type)
    {
      return null;
    }

    /// <summary>
    /// Returns an empty lookup.
    /// </summary>
    public ILookupSource GetContext(IPort port, IPortLocationModelParameter parameter)
    {
      return Lookups.Empty;
    }

    /// <summary>
    /// Singleton instance.
    /// </summary>
    [System.Reflection.Obfuscation(StripAfterObfuscation=false,Exclude=true)]   
    public static readonly SegmentRatioPortLocationModel Instance = new SegmentRatioPortLocationModel();

    [TypeConverter(typeof(SegmentRatioParameterConverter))]
    internal sealed class SegmentRatioPortParameter : IPortLocationModelParameter
    {
      readonly IPortLocationModel model;
      internal readonly double SegmentRatio;
      internal readonly int SegmentIndex;
      public SegmentRatioPortParameter( IPortLocationModel model, double ratio, int index )
      {
        this.model = model;
        this.SegmentRatio = ratio;
        this.SegmentIndex = index;
      }

      public object Clone()
      {
        return this;
      }

      public IPortLocationModel Model
      {
        get
        {
          return model;
        }
      }

      public bool Supports(IPortOwner portOwner)
      {
        return portOwner is IEdge;
      }
    }
  }
}
