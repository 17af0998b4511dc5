/*
 * Builds and refreshes graph edges from a sequence of data items. M36F binds an item sequence to a
 * Q36t and forwards calls: g0UN goes to the merging pass c3vP, and Y0UU goes to the creating pass
 * f36z. Q36t pairs each item with an ID, derives the item's source and target IDs, resolves them
 * to nodes through context.f() and builds edges with Y3vM.lSog. Each pass first hands Y3vM to
 * context.b37u and calls Y3vM.V32q, and only then walks the items, reporting each edge through a
 * context callback.
 */
using System.Collections.Generic;

namespace zxGs
{
  /// <summary>
  /// Pairs one item sequence with one edge source; both passes are skipped when the edge source is
  /// null.
  /// </summary>
  internal class M36F<TItem> : g36a
  {
    public M36F
    (
      System.Collections.Generic.IEnumerable<TItem> items
      ,Q36t<TItem> edgesSource)
    {
      this.p36h = items;
      this.P36Y = edgesSource;
    }

    /// <summary>
    /// Not readonly, so the item sequence can be replaced between passes; each pass uses whatever
    /// sequence the field holds when it runs.
    /// </summary>
    internal System.Collections.Generic.IEnumerable<TItem> p36h;
    internal readonly Q36t<TItem> P36Y;

    public void g0UN(J37Y<h3Is> context)
    {
      if(this.P36Y != null)
      {
        this.P36Y.c3vP(context,this.p36h);
      }
    }

    public void Y0UU(J37Y<h3Is> context)
    {
      if (this.P36Y != null)
      {
        this.P36Y.f36z(context, this.p36h);
      }
    }
  }

  /// <summary>
  /// Describes how data items map to edges: providers for the source and target node IDs, an
  /// optional item ID provider, and the creator that builds and updates edges.
  /// </summary>
  public class Q36t<TDataItem>
  {
    public Q36t
    (
      [Fxfb] o32C<TDataItem> edgeCreator
      ,[Fxfb] N3vZ<TDataItem, object> sourceIdProvider
      ,[Fxfb] N3vZ<TDataItem, object> targetIdProvider
      ,[CanBeNull] V3vy<TDataItem> idProvider = null)
    {
      Y3vM = edgeCreator;
      p3vS = idProvider;
      this.sourceIdProviderValue = sourceIdProvider;
      this.targetIdProviderValue = targetIdProvider;
    }

    [Fxfb]
    public N3vZ<TDataItem,object> B3vw
    {
      get {return this.sourceIdProviderValue;}
    }

    [Fxfb]
    public N3vZ<TDataItem,object> s3v3
    {
      get {return this.targetIdProviderValue;}
    }

    /// <summary>
    /// When null, J36u passes each data item itself through as its ID.
    /// </summary>
    [CanBeNull]
    public V3vy<TDataItem> p3vS {
      get => idProviderValue;
      set => idProviderValue = value;
    }

    [Fxfb]
    public o32C<TDataItem> Y3vM {
      get => edgeCreatorValue;
      set => edgeCreatorValue = value;
    }

    /// <summary>
    /// Returns null when no source ID provider is set, because j3v8 then yields default(object);
    /// CreateEdge and c3vP treat a null ID as an endpoint that cannot be resolved. Being virtual,
    /// it can be overridden to derive IDs differently.
    /// </summary>
    [CanBeNull]
    protected virtual object J0UI([Fxfb] TDataItem dataItem)
    {
      return J3vK.j3v8(this.sourceIdProviderValue,dataItem);
    }

    [CanBeNull]
    protected virtual object A0Ui([Fxfb] TDataItem dataItem)
    {
      return J3vK.j3v8(this.targetIdProviderValue,dataItem);
    }

    [Fxfb]
    private readonly N3vZ<TDataItem,object> sourceIdProviderValue;
    [Fxfb]
    private readonly N3vZ<TDataItem,object> targetIdProviderValue;
    private V3vy<TDataItem> idProviderValue;
    private o32C<TDataItem> edgeCreatorValue;

    /// <summary>
    /// A3va uses Select, so the ID provider runs lazily during enumeration, once per item for each
    /// pass; for a null sequence it returns its fallback sequence instead of enumerating.
    /// </summary>
    internal System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<object, TDataItem>> J36u(
      System.Collections.Generic.IEnumerable<TDataItem> items)
    {
      return J3vK.A3va(items, this.p3vS);
    }

    internal void f36z
    (
      J37Y<h3Is> context
      ,System.Collections.Generic.IEnumerable<TDataItem> items
    )
    {
      // Both calls run once before any item is processed, so they happen before any lSog call in
      // this pass.
      context.b37u(this.Y3vM);
      this.Y3vM.V32q(context);
      foreach(var pair in this.J36u(items))
      {
        var id = pair.Key;
        var data = pair.Value;
        // Items whose endpoints cannot be resolved yield null and are skipped with no callback.
        var edge = this.CreateEdge(context, data);
        if (edge == null)
        {
          continue;
        }
        context.k().Invoke(id, edge, data);
      }
    }

    /// <summary>
    /// Returns null if either ID is null or has no node in the context; for example, source ID "a"
    /// found but target ID "b" missing gives null and no edge.
    /// </summary>
    [CanBeNull]
    private txO9 CreateEdge(
      J37Y<h3Is> context
      ,[Fxfb] TDataItem dataItem)
    {
      var sourceId = this.J0UI(dataItem);
      var targetId = this.A0Ui(dataItem);
      if(sourceId != null){
        if(targetId != null){
          var source = context.f().Invoke(sourceId);
          var target = context.f().Invoke(targetId);
          if (source != null && target != null)
          {
            return this.Y3vM.lSog(context.e(),source,target,dataItem);
          }
        }
      }
      return null;
    }

    internal void c3vP(J37Y<h3Is> context,System.Collections.Generic.IEnumerable<TDataItem> items)
    {
      context.b37u(this.Y3vM);
      this.Y3vM.V32q(context);
      foreach (var pair in this.J36u(items))
      {
        var id = pair.Key;
        var data = pair.Value;
        // With no existing edge, a new one is created and reported through n(); with an existing
        // edge, it is rewired, updated and reported through l() if both endpoints resolve, and
        // otherwise reported unchanged through m().
        var existingEdge = context.g().Invoke(id);
        if(existingEdge == null){
          var newEdge = this.CreateEdge(context,data);
          if(newEdge == null){continue;}
          context.n().Invoke(id, newEdge, data);
          continue;
        }
        var sourceId = this.J0UI(data);
        var targetId = this.A0Ui(data);
        if (sourceId != null)
        {
          if (targetId != null)
          {
            var source = context.f()(sourceId);
            var target = context.f()(targetId);
            if (source != null)
            {
              if (target != null)
              {
                this.UpdateEdgePorts(context.e(),existingEdge,source,target);
                this.Y3vM.s0UX(context.e(),existingEdge,data);
                context.l().Invoke(id,existingEdge,data);
                continue;
              }
            }
          }
        }
        // Reached when an existing edge's item lacks an ID or its node, so the edge is not
        // rewired.
        context.m().Invoke(id, existingEdge, data);
      }
    }

    /// <summary>
    /// Keeps a port whose owner is still the wanted node; otherwise it asks graph.r0of for a port
    /// on that node. x0ln runs only when a port actually changed, so an edge whose endpoints stay
    /// the same is left untouched.
    /// </summary>
    private void UpdateEdgePorts
    (
      [Fxfb] ox6I graph,
      [Fxfb] txO9 edge,
      [Fxfb] zaldaNia.Graph.INode source,
      [Fxfb] zaldaNia.Graph.INode target
    )
    {
      YxZ2 sourcePort;
      if (edge.SourcePort == null || source != edge.SourcePort.Owner)
      {
        sourcePort = graph.r0of(source,null,null,null);
      }
      else
      {
        sourcePort = edge.SourcePort;
      }
      YxZ2 targetPort;
      if (edge.TargetPort == null || target != edge.TargetPort.Owner)
      {
        targetPort = graph.r0of(target,null,null,null);
      }
      else
      {
        targetPort = edge.TargetPort;
      }
      if (edge.SourcePort != sourcePort || edge.TargetPort != targetPort)
      {
        graph.x0ln(edge, sourcePort, targetPort);
      }
    }
  }
}
