/*
 * Anchors an edge's ports to one of its bends, chosen by an index counted from the first bend or,
 * when the stored index is negative, from the last. GetLocation clamps that index into the bend
 * list. For an edge without bends it uses the midpoint between the source and target port
 * locations, and a per-thread set of ports being resolved stops that lookup from recursing into
 * itself. CreateParameter works the other way: it picks the bend nearest a point and encodes it
 * relative to the closer end. Instance, FirstBend and LastBend are shared singletons.
 */
using System;
using System.Reflection;
using System.Windows.Markup;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.GraphML;
using zaldaNia.Markup.Common;
using zaldaNia.Utils;
namespace zaldaNia.Graph.PortLocationModels
{
  [GraphML(Name = "BendAnchoredPortLocationModel")]
  [SingletonSerialization]
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  public sealed class BendAnchoredPortLocationModel : IPortLocationModel, ILookup
  {
    /// <summary>
    /// Holds the ports whose location is being computed on this thread, and is null whenever no
    /// such computation is running. A port whose midpoint depends on its own location therefore
    /// gets Origin instead of recursing.
    /// </summary>
    [ThreadStatic]
    private static ItemSet<IPort> portsInProgress;
    [GraphML(Name = "Instance")]
    [NotNull]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly BendAnchoredPortLocationModel Instance = new BendAnchoredPortLocationModel();
    /// <summary>
    /// Stored index 0 is the first bend.
    /// </summary>
    [GraphML(Name = "FirstBend")]
    [NotNull]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly IPortLocationModelParameter FirstBend = BendAnchoredPortLocationModel.Instance.CreateAbsoluteBendParameter(0);
    /// <summary>
    /// Relative index 0 is stored as -1, which resolves to the last bend.
    /// </summary>
    [GraphML(Name = "LastBend")]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [NotNull]
    public static readonly IPortLocationModelParameter LastBend = BendAnchoredPortLocationModel.Instance.CreateRelativeBendParameter(0);
    public object Lookup(Type type)
    {
      return (object) null;
    }
    public PointD GetLocation(IPort port, IPortLocationModelParameter parameter)
    {
      // The cast throws for parameters of any other type.
      BendAnchoredPortLocationModel.BendParameter parameterImpl = (BendAnchoredPortLocationModel.BendParameter) parameter;
      // Ports not owned by an edge are placed at the origin.
      if (!(port.Owner is IEdge owner))
        return PointD.Origin;
      IListEnumerable<IBend> bends = owner.Bends;
      if (bends.Count == 0)
      {
        // The set is created on the first entry; a port already in the set is re-entering its own
        // computation and gets Origin.
        if (BendAnchoredPortLocationModel.portsInProgress == null)
        {
          BendAnchoredPortLocationModel.portsInProgress = new ItemSet<IPort>();
          BendAnchoredPortLocationModel.portsInProgress.Add(port);
        }
        else if (BendAnchoredPortLocationModel.portsInProgress.Contains(port))
          return PointD.Origin;
        else
          BendAnchoredPortLocationModel.portsInProgress.Add(port);
        PointD pointD;
        try
        {
          // Looking up either port location can call back into this method for this same port,
          // when that port also uses this model.
          pointD = (GraphExtensions.GetLocation(owner.SourcePort) + GraphExtensions.GetLocation(owner.TargetPort)) * 0.5;
        }
        finally
        {
          // The port is removed even if the lookup throws, and an empty set is dropped so the next
          // computation starts fresh.
          if (BendAnchoredPortLocationModel.portsInProgress != null)
          {
            BendAnchoredPortLocationModel.portsInProgress.Remove(port);
            if (BendAnchoredPortLocationModel.portsInProgress.Count == 0)
              BendAnchoredPortLocationModel.portsInProgress = (ItemSet<IPort>) null;
          }
        }
        return pointD;
      }
      // Negative indices count from the end and are clamped at 0; other indices are clamped at the
      // last bend. With 3 bends, -1 gives 2, -5 gives 0 and 7 gives 2.
      int offset = parameterImpl.BendIndex;
      if (offset < 0)
        offset = Math.Max(0, bends.Count + offset);
      else
        offset = Math.Min(bends.Count - 1, offset);
      return PointExtensions.ToPointD(bends[offset].Location);
    }
    [NotNull]
    public IPortLocationModelParameter CreateAbsoluteBendParameter(int bendIndex)
    {
      return (IPortLocationModelParameter) new BendAnchoredPortLocationModel.BendParameter(this, bendIndex);
    }
    [NotNull]
    public IPortLocationModelParameter CreateRelativeBendParameter(int bendIndex)
    {
      // Relative index n is stored as -(1 + n), so 0 becomes -1, the last bend.
      return (IPortLocationModelParameter) new BendAnchoredPortLocationModel.BendParameter(this, -(1 + bendIndex));
    }
    public IPortLocationModelParameter CreateParameter(IPortOwner owner, PointD location)
    {
      if (PointExtensions.HasNaN(location))
        throw new ArgumentException("The location must not contain a NaN value.", nameof (location));
      if (owner is IEdge edge)
      {
        IListEnumerable<IBend> bends = edge.Bends;
        if (bends.Count > 0)
        {
          // A linear scan by squared distance finds the nearest bend; the first bend wins ties.
          double minDistance = double.MaxValue;
          int num = 0;
          int bendIndex = 0;
          foreach (IBend bend in bends)
          {
            double squaredVectorLength = (location - PointExtensions.ToPointD(bend.Location)).SquaredVectorLength;
            if (squaredVectorLength < minDistance)
            {
              minDistance = squaredVectorLength;
              bendIndex = num;
            }
            ++num;
          }
          if (bendIndex == 0)
            return FirstBend;
          // The index is encoded against the nearer end: with 6 bends, index 2 (below 3) stays
          // absolute 2, while index 4 becomes relative 1, stored as -2. The first and last bends
          // reuse the shared instances.
          return bendIndex == bends.Count - 1 ? LastBend : (bendIndex < bends.Count / 2 ? this.CreateAbsoluteBendParameter(bendIndex) : this.CreateRelativeBendParameter(bends.Count - 1 - bendIndex));
        }
      }
      // Owners that are not edges, and edges without bends, get FirstBend.
      return FirstBend;
    }
    public ILookup GetContext(IPort port, IPortLocationModelParameter parameter)
    {
      return Lookups.Empty;
    }
    [SingletonSerialization(ContainerTypes = new Type[] { typeof (BendAnchoredPortLocationModel) })]
    private sealed class BendParameter : IPortLocationModelParameter, ICloneable, IMarkupExtensionConvertible
    {
      private readonly IPortLocationModel model;
      internal readonly int BendIndex;

      internal BendParameter(IPortLocationModel model, int bendIndex)
      {
        this.model = model;
        this.BendIndex = bendIndex;
      }

      // The parameter is immutable, so the clone is the same instance.
      public object Clone()
      {
        return (object) this;
      }

      public IPortLocationModel Model
      {
        get
        {
          return this.model;
        }
      }

      public bool Supports(IPortOwner owner)
      {
        return owner is IEdge;
      }

      bool IMarkupExtensionConvertible.CanConvert(IWriteContext context, object value)
      {
        return true;
      }

      MarkupExtension IMarkupExtensionConvertible.Convert(IWriteContext context, object value)
      {
        // The stored index is decoded into a non-negative index plus a flag for the end it counts
        // from; e.g. -2 becomes 1, counted from the last bend.
        int bendIndex;
        if (this.BendIndex >= 0)
        {
          bendIndex = this.BendIndex;
        }
        else
        {
          int num = this.BendIndex;
          bendIndex = -num - 1;
        }
        return (MarkupExtension) new BendAnchoredParameterExtension(bendIndex, this.BendIndex >= 0);
      }
    }
  }
}
