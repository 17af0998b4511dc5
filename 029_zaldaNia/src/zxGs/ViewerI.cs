/*
 * Builds and refreshes graph nodes from data items, including parent and child nodes reached
 * through those items. J36f binds an item sequence to an f36y node source: l0UC creates nodes
 * through r369 with the handler from context.a().D3i3, and u0Uq merges through f36Q with creation
 * and update handlers from L3iV and z3ig. f36y holds the node creator, the optional ID and data
 * providers, and four lists of actions registered by w36l for parents and E36q for children; g365,
 * r364, B36U and d run those lists. The batch work itself is delegated to O3Jh<TDataItem>.
 */
using System.Collections.Generic;

namespace zxGs
{
  using System;


  internal class J36f<TItem> : p3Im
  {
    [Fxfb]
    internal System.Collections.Generic.IEnumerable<TItem> L36d;

    internal readonly f36y<TItem> R36L;

    public J36f
    (
      [Fxfb] System.Collections.Generic.IEnumerable<TItem> items
      ,[CanBeNull] f36y<TItem> nodesSource
    )
    {
      L36d = items;
      R36L = nodesSource;
    }

    /// <summary>
    /// Both this method and u0Uq do nothing when no node source was given.
    /// </summary>
    public void l0UC(J37Y<h3Is> context)
    {
      if
      (
        R36L != null
      )
      {
        R36L.r369(context,L36d,context.a().D3i3(R36L),null);
      }
    }

    public void u0Uq(J37Y<h3Is> context)
    {
      if (R36L != null)
      {
        R36L.f36Q(context,L36d
          ,context.a().L3iV(R36L),context.a().z3ig(R36L));
      }
    }
  }

public class f36y<TDataItem>:j3JF<TDataItem>
{
  private a3vl<TDataItem> nodeCreatorValue;
  private V3vy<TDataItem> idProviderValue;
  private N3vZ<TDataItem, object> dataProviderValue;
  /// <summary>
  /// Each list holds one closure per registered relation, run in registration order. Every closure
  /// captures its provider and related source and casts the untyped data argument back to
  /// TDataItem, so a data argument of another type throws InvalidCastException.
  /// </summary>
  private readonly System.Collections.Generic.List<System.Action<J37Y<h3Is>,zaldaNia.Graph.INode,object>> childAddActions = new System.Collections.Generic.List<System.Action<J37Y<h3Is>, zaldaNia.Graph.INode, object>>();
  private readonly System.Collections.Generic.List<System.Action<J37Y<h3Is>, zaldaNia.Graph.INode, object>> childUpdateActions = new System.Collections.Generic.List<System.Action<J37Y<h3Is>, zaldaNia.Graph.INode, object>>();
  private readonly System.Collections.Generic.List<System.Action<J37Y<h3Is>, zaldaNia.Graph.INode, object>> parentAddActions = new System.Collections.Generic.List<System.Action<J37Y<h3Is>, zaldaNia.Graph.INode, object>>();
  private readonly System.Collections.Generic.IList<System.Action<J37Y<h3Is>, zaldaNia.Graph.INode, object>> parentUpdateActions = new System.Collections.Generic.List<System.Action<J37Y<h3Is>, zaldaNia.Graph.INode, object>>();

  /// <summary>
  /// Creates a data source with the specified node creator and ID provider.
  /// </summary>
  /// <param name="nodeCreator">
  /// The node creator that is used to create nodes for all data items in this data source.
  /// </param>
  /// <param name="idProvider">
  /// An optional ID provider that is used to create IDs for nodes in this data source.
  /// </param>
  public f36y(
    [Fxfb] a3vl<TDataItem> nodeCreator,
    [CanBeNull] V3vy<TDataItem> idProvider = null)
  {
    this.e36v = nodeCreator;
    this.e36J = idProvider;
  }

  [Fxfb]
  public a3vl<TDataItem> e36v {
    get => nodeCreatorValue;
    set => nodeCreatorValue = value;
  }

  [CanBeNull]
  public V3vy<TDataItem> e36J {
    get => idProviderValue;
    set => idProviderValue = value;
  }

  a3vl<TDataItem> j3JF<TDataItem>.a()
  {
    return this.e36v;
  }

  V3vy<TDataItem> j3JF<TDataItem>.b()
  {
    return this.e36J;
  }

  [CanBeNull]
  public N3vZ<TDataItem, object> w36A {
    get => dataProviderValue;
    set => dataProviderValue = value;
  }

  /// <summary>
  /// The new parent source's creator reuses this source's l3vt through a lambda that reads
  /// this.e36v.l3vt each time it is invoked, so a later change to this source's creator is also
  /// seen by the parent. Its r3vH accepts every item.
  /// </summary>
  [Fxfb]
  public f36y<TParent> x36Z<TParent>(
    [Fxfb] N3vZ<TDataItem, TParent> parentDataProvider,
    [CanBeNull] V3vy<TParent> idProvider = null)
  {
    var model = new f36y<TParent>(new a3vl<TParent> { l3vt = new v3Iy(new System.Func<n3E7>(() => this.e36v.l3vt)), r3vH = item => true }, idProvider);
    this.w36l(parentDataProvider, model);
    return model;
  }

  /// <summary>
  /// Each call appends one add action and one update action; registering the same pair twice makes
  /// every node process that parent twice.
  /// </summary>
  public void w36l<TParent>(
    [Fxfb] N3vZ<TDataItem, TParent> parentDataProvider,
    [Fxfb] f36y<TParent> nodeSource)
  {

    this.parentAddActions.Add((context, node, data) => f36y<TDataItem>.AddParentNode(parentDataProvider,nodeSource,context,node, (TDataItem)data));
    this.parentUpdateActions.Add((context, node, data) => f36y<TDataItem>.UpdateParentNode(parentDataProvider,nodeSource,context,node, (TDataItem)data));
  }

  /// <summary>
  /// Looks up the parent by the ID its own source would assign, which is the parent data itself
  /// when that source has no ID provider. An existing parent is linked directly; otherwise the
  /// parent is created through r369 and linked inside the handler, after the context's own handler
  /// has run. Null parent data adds no parent and changes nothing.
  /// </summary>
  private static void AddParentNode<TParent>(
    N3vZ<TDataItem, TParent> parentDataProvider,
    f36y<TParent> parentSource,
    J37Y<h3Is> context,
    zaldaNia.Graph.INode node,
    TDataItem dataItem
    )
  {
    var idProvider = parentSource.e36J;
    var parentData = parentDataProvider(dataItem);
    if(parentData == null)
    {
      return;
    }
    object parentId = idProvider != null ? idProvider(parentData) : (object)parentData;
    var parentNode = context.f().Invoke(parentId);
    if(parentNode != null)
    {
      // f0o9 takes the child node first and the parent second, the same argument order
      // AddChildNodes uses.
      context.e().f0o9(node, parentNode);
      return;
    }
    var nodeHandler = context.a().D3i3(parentSource);
    parentSource.r369(context,new pxhZ<TParent>(parentData),(sender,createdNode,item) =>
    {
      nodeHandler(sender,createdNode,item);
      context.e().f0o9(node,createdNode);
    });
  }

  /// <summary>
  /// Unlike AddParentNode, an existing parent is linked directly only when context.h() also returns
  /// true for its ID. Otherwise the parent data goes through f36Q, whose create and update handlers
  /// each run the context's handler and then link the node.
  /// </summary>
  private static void UpdateParentNode<TParent>(
      N3vZ<TDataItem, TParent> parentDataProvider,
      f36y<TParent> parentSource,
      J37Y<h3Is> context,
      zaldaNia.Graph.INode node,
      TDataItem dataItem
    )
  {
    var idProvider = parentSource.e36J;
    var parentData = parentDataProvider(dataItem);
    if(parentData == null)
    {
      return;
    }
    var graph = context.e();
    object parentId = idProvider != null ? idProvider(parentData) : (object)parentData;
    var parentNode = context.f()(parentId);
    if(parentNode != null && context.h()(parentId))
    {
      graph.f0o9(node, parentNode);
      return;
    }
    var createHandler = context.a().L3iV(parentSource);
    var updateHandler = context.a().z3ig(parentSource);
    parentSource.f36Q(context,new pxhZ<TParent>(parentData),
      (sender,parent,item) =>
      {
        createHandler(sender, parent, item);
        graph.f0o9(node, parent);
      },
        (sender, parent, item) =>
      {
        updateHandler(sender, parent, item);
        graph.f0o9(node, parent);
      }
    );
  }

  /// <summary>
  /// Runs every registered parent add action for one node; with no registrations it does nothing.
  /// </summary>
  internal void g365(J37Y<h3Is> context,zaldaNia.Graph.INode node,object data)
  {
    foreach(var action in this.parentAddActions)
    {
      action(context,node,data);
    }
  }

  internal void r364(J37Y<h3Is> context,zaldaNia.Graph.INode node,object data)
  {
    foreach(var action in this.parentUpdateActions)
    {
      action(context,node,data);
    }
  }

  /// <summary>
  /// Returns null when w36A is null. The explicit j3JF.a implementation below calls this method, so
  /// an override also changes what that interface member returns.
  /// </summary>
  [CanBeNull]
  protected internal virtual object J0U9([Fxfb] TDataItem dataItem)
  {
    return J3vK.j3v8(this.w36A,dataItem);
  }

  object j3JF<TDataItem>.a([Fxfb] TDataItem dataItem)
  {
    return this.J0U9(dataItem);
  }

  /// <summary>
  /// This method and f36Q only forward to O3Jh; r369 takes a primary handler with an optional
  /// secondary, while f36Q requires both.
  /// </summary>
  internal void r369<TContext>(
    J37Y<TContext> context,
    System.Collections.Generic.IEnumerable<TDataItem> items ,
    System.Action<object,zaldaNia.Graph.INode,object> primaryHandler,
    System.Action<object,zaldaNia.Graph.INode,object> secondaryHandler = null
    )
  {
    O3Jh<TDataItem>.Q3Jt(this,context,items,primaryHandler,secondaryHandler);
  }

  internal void f36Q<TContext>(
    J37Y<TContext> context ,
    System.Collections.Generic.IEnumerable<TDataItem> items ,
    System.Action<object,zaldaNia.Graph.INode,object> primaryHandler ,
    System.Action<object,zaldaNia.Graph.INode,object> secondaryHandler
    )
  {
    O3Jh<TDataItem>.W31W(this,context,items,primaryHandler,secondaryHandler);
  }

  /// <summary>
  /// Works like x36Z but maps each item to a sequence of children. The child creator also reads
  /// this.e36v.l3vt lazily, and r3vH is left unset.
  /// </summary>
  [Fxfb]
  public f36y<TChild> D36C<TChild>(
   [Fxfb] N3vZ<TDataItem, System.Collections.Generic.IEnumerable<TChild>> childDataProvider,
    [CanBeNull] V3vy<TChild> idProvider = null)
  {
    var model = new f36y<TChild>(new a3vl<TChild> { l3vt = new v3Iy(new System.Func<n3E7>(() => this.e36v.l3vt)) }, idProvider);
    this.E36q(childDataProvider, model);
    return model;
  }

  public void E36q<TChild>(
    [Fxfb] N3vZ<TDataItem, System.Collections.Generic.IEnumerable<TChild>> childDataProvider,
    [Fxfb] f36y<TChild> childNodesSource)
  {

    this.childAddActions.Add((context, node, data) => f36y<TDataItem>.AddChildNodes(childDataProvider, childNodesSource, context, node,(TDataItem)data));
    this.childUpdateActions.Add((context, node, data) => f36y<TDataItem>.UpdateChildNodes(childDataProvider, childNodesSource, context, node,(TDataItem)data));
  }

  /// <summary>
  /// Each created child goes to the context's handler first and is then linked with f0o9(child,
  /// node). A null child sequence adds nothing.
  /// </summary>
  private static void AddChildNodes<TChild>(
     N3vZ<TDataItem, System.Collections.Generic.IEnumerable<TChild>> childDataProvider,
     f36y<TChild> childSource,
     J37Y<h3Is> context,
     zaldaNia.Graph.INode node,
     TDataItem dataItem
    )
  {
    var children = childDataProvider(dataItem);
    if(children != null){
      var nodeHandler = context.a().D3i3(childSource);
      childSource.r369(context,children,(sender,child,item) =>
        {
          nodeHandler(sender,child,item);
          context.e().f0o9(child,node);
        }
      );
    }
  }

  /// <summary>
  /// Unlike AddChildNodes, children go through f36Q, so both newly created and updated children are
  /// relinked to node.
  /// </summary>
  private static void UpdateChildNodes<TChild>(
     N3vZ<TDataItem, System.Collections.Generic.IEnumerable<TChild>> childDataProvider,
     f36y<TChild> childSource,
     J37Y<h3Is> context,
     zaldaNia.Graph.INode node,
     TDataItem dataItem
    )
  {
    var children = childDataProvider(dataItem);
    if (children == null)
    {
      return;
    }
    var graph = context.e();
    var createHandler = context.a().L3iV(childSource);
    var updateHandler = context.a().z3ig(childSource);
    childSource.f36Q(context,children,(sender,child,item) =>
    {
      createHandler(sender, child, item);
      graph.f0o9(child, node);
    },(sender,child,item)=>
      {
        updateHandler(sender,child,item);
        graph.f0o9(child,node);
      }
    );
  }

  /// <summary>
  /// Mirrors g365 for child add actions, as d mirrors r364 for child update actions.
  /// </summary>
  internal void B36U(J37Y<h3Is> context,zaldaNia.Graph.INode node, object data)
  {
    foreach(var action in this.childAddActions)
    {
      action(context,node,data);
    }
  }

  internal void d(J37Y<h3Is> context, zaldaNia.Graph.INode node, object data)
  {
    foreach (var action in this.childUpdateActions)
    {
      action(context,node,data);
    }
  }
    }
}
