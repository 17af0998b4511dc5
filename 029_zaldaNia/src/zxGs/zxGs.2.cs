/*
 * Declares the contracts of an editable graph model and of the interactive layer built on it.
 * IGraph creates, changes and removes nodes, edges, ports, bends and labels, and pairs every kind
 * of change with methods that register and unregister a handler. Smaller interfaces cover input
 * modes, hit testing, lookups, item defaults, drop handling, context actions and namespace scopes,
 * alongside a few enums and delegates. Four handle classes derive from CxqI. Each passes a
 * location, a Uxq4 value and its item to the base constructor, and overrides E0Zf to return a jxy3
 * taken from that item or supplied by the caller.
 */
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Utils;


namespace zxGs
{
  /// <summary>
  /// Observable changes are exposed as Add…Handler/Remove…Handler method pairs rather than C#
  /// events. Items themselves (ILabel, IEdge) expose only getters, so every change goes through a
  /// Set… method here. In GxXf&lt;TItem, TValue&gt; arguments the second type matches the changed
  /// property, as in GxXf&lt;ILabel, string&gt; for text or GxXf&lt;INode, Fxkm&gt; for node style.
  /// </summary>
  public interface IGraph : VxaX, Mxyi
  {
      [Fxfb]
      IListEnumerable<ILabel> Labels { get; }

      /// <summary>
      /// A call with no arguments binds to the parent-first overload below, because this one needs
      /// a layout. A bare CreateNode(null) also goes there, since RectD is a value type (it appears
      /// as RectD? elsewhere) and cannot take null.
      /// </summary>
      [Fxfb]
      INode CreateNode(zaldaNia.Geometry.RectD layout, [CanBeNull] Fxkm style = null, [CanBeNull] object tag = null);

      /// <summary>
      /// Both ends are replaced in one call. Observers of AddEdgePortsChangedHandler get c3SV, the
      /// same argument type used for edge removal.
      /// </summary>
      void SetEdgePorts([Fxfb] IEdge edge, [Fxfb] YxZ2 sourcePort, [Fxfb] YxZ2 targetPort);

      /// <summary>
      /// The Hxv2 filter defaults to All when omitted.
      /// </summary>
      [Fxfb]
      IListEnumerable<IEdge> EdgesAt([Fxfb] YxZ2 port, Hxv2 type = Hxv2.All);

      /// <summary>
      /// The owner is typed Lx9w, which IEdge also extends, so an edge can be passed here just as
      /// it can be a port owner in AddPort.
      /// </summary>
      [Fxfb]
      IListEnumerable<IEdge> EdgesAt([Fxfb] Lx9w owner, Hxv2 type = Hxv2.All);

      /// <summary>
      /// Style is the same ExDs type as IEdge.Style; style and tag may both be null.
      /// </summary>
      [Fxfb]
      IEdge CreateEdge([Fxfb] YxZ2 sourcePort, [Fxfb] YxZ2 targetPort, [CanBeNull] ExDs style = null, [CanBeNull] object tag = null);

      /// <summary>
      /// Takes nodes instead of ports; which ports the edge ends up on is left to the
      /// implementation.
      /// </summary>
      [Fxfb]
      IEdge CreateEdge([Fxfb] INode source, [Fxfb] INode target, [CanBeNull] ExDs style = null, [CanBeNull] object tag = null);

      /// <summary>
      /// GxZi is the common base of ILabel, IEdge and ILabelOwner, so one method covers every item
      /// kind; Contains takes the same type but also accepts null.
      /// </summary>
      void Remove([Fxfb] GxZi item);

      [System.Runtime.CompilerServices.SpecialName]
      void AddGraphTagChangedHandler(System.EventHandler<GxXf<IGraph, object>> handler);

      [System.Runtime.CompilerServices.SpecialName]
      void RemoveGraphTagChangedHandler(System.EventHandler<GxXf<IGraph, object>> handler);

      /// <summary>
      /// Creation of nodes, edges, bends, labels and ports is reported through vxXj&lt;T&gt;, with
      /// T the created item type.
      /// </summary>
      [System.Runtime.CompilerServices.SpecialName]
      void AddNodeCreatedHandler(System.EventHandler<vxXj<INode>> handler);

      [System.Runtime.CompilerServices.SpecialName]
      void RemoveNodeCreatedHandler(System.EventHandler<vxXj<INode>> handler);

      [System.Runtime.CompilerServices.SpecialName]
      void AddDisplaysInvalidatedHandler(System.EventHandler<System.EventArgs> handler);

      [System.Runtime.CompilerServices.SpecialName]
      void RemoveDisplaysInvalidatedHandler(System.EventHandler<System.EventArgs> handler);

      /// <summary>
      /// This is the trigger paired with the DisplaysInvalidated handlers around it, which receive
      /// plain EventArgs.
      /// </summary>
      void InvalidateDisplays();

      /// <summary>
      /// Removals use a dedicated argument type per kind: Q3SW for nodes, c3SV for edges, m3Sa for
      /// bends, ExXQ for labels and T3Sl for ports. Q3SW is reused for group-node and parent
      /// changes.
      /// </summary>
      [System.Runtime.CompilerServices.SpecialName]
      void AddNodeRemovedHandler(System.EventHandler<Q3SW> handler);

      [System.Runtime.CompilerServices.SpecialName]
      void RemoveNodeRemovedHandler(System.EventHandler<Q3SW> handler);

      [System.Runtime.CompilerServices.SpecialName]
      void AddNodeStyleChangedHandler(System.EventHandler<GxXf<INode, Fxkm>> handler);

      [System.Runtime.CompilerServices.SpecialName]
      void RemoveNodeStyleChangedHandler(System.EventHandler<GxXf<INode, Fxkm>> handler);

      /// <summary>
      /// Node layout changes, and bend location changes below, use their own delegate types R3S3
      /// and C3SZ instead of EventHandler&lt;T&gt;.
      /// </summary>
      [System.Runtime.CompilerServices.SpecialName]
      void AddNodeLayoutChangedHandler(R3S3 handler);

      [System.Runtime.CompilerServices.SpecialName]
      void RemoveNodeLayoutChangedHandler(R3S3 handler);

      [System.Runtime.CompilerServices.SpecialName]
      void AddNodeTagChangedHandler(System.EventHandler<GxXf<INode, object>> handler);

      [System.Runtime.CompilerServices.SpecialName]
      void RemoveNodeTagChangedHandler(System.EventHandler<GxXf<INode, object>> handler);

      [System.Runtime.CompilerServices.SpecialName]
      void AddEdgeCreatedHandler(System.EventHandler<vxXj<IEdge>> handler);

      [System.Runtime.CompilerServices.SpecialName]
      void RemoveEdgeCreatedHandler(System.EventHandler<vxXj<IEdge>> handler);

      [System.Runtime.CompilerServices.SpecialName]
      void AddEdgeRemovedHandler(System.EventHandler<c3SV> handler);

      [System.Runtime.CompilerServices.SpecialName]
      void RemoveEdgeRemovedHandler(System.EventHandler<c3SV> handler);

      [System.Runtime.CompilerServices.SpecialName]
      void AddEdgeStyleChangedHandler(System.EventHandler<GxXf<IEdge, ExDs>> handler);

      [System.Runtime.CompilerServices.SpecialName]
      void RemoveEdgeStyleChangedHandler(System.EventHandler<GxXf<IEdge, ExDs>> handler);

      [System.Runtime.CompilerServices.SpecialName]
      void AddEdgePortsChangedHandler(System.EventHandler<c3SV> handler);

      [System.Runtime.CompilerServices.SpecialName]
      void RemoveEdgePortsChangedHandler(System.EventHandler<c3SV> handler);

      [System.Runtime.CompilerServices.SpecialName]
      void AddEdgeTagChangedHandler(System.EventHandler<GxXf<IEdge, object>> handler);

      [System.Runtime.CompilerServices.SpecialName]
      void RemoveEdgeTagChangedHandler(System.EventHandler<GxXf<IEdge, object>> handler);

      [System.Runtime.CompilerServices.SpecialName]
      void AddBendAddedHandler(System.EventHandler<vxXj<WxLX>> handler);

      [System.Runtime.CompilerServices.SpecialName]
      void RemoveBendAddedHandler(System.EventHandler<vxXj<WxLX>> handler);

      [System.Runtime.CompilerServices.SpecialName]
      void AddBendRemovedHandler(System.EventHandler<m3Sa> handler);

      [System.Runtime.CompilerServices.SpecialName]
      void RemoveBendRemovedHandler(System.EventHandler<m3Sa> handler);

      [System.Runtime.CompilerServices.SpecialName]
      void AddBendLocationChangedHandler(C3SZ handler);

      [System.Runtime.CompilerServices.SpecialName]
      void RemoveBendLocationChangedHandler(C3SZ handler);

      [System.Runtime.CompilerServices.SpecialName]
      void AddBendTagChangedHandler(System.EventHandler<GxXf<WxLX, object>> handler);

      [System.Runtime.CompilerServices.SpecialName]
      void RemoveBendTagChangedHandler(System.EventHandler<GxXf<WxLX, object>> handler);

      [System.Runtime.CompilerServices.SpecialName]
      void AddLabelAddedHandler(System.EventHandler<vxXj<ILabel>> handler);

      [System.Runtime.CompilerServices.SpecialName]
      void RemoveLabelAddedHandler(System.EventHandler<vxXj<ILabel>> handler);

      [System.Runtime.CompilerServices.SpecialName]
      void AddLabelRemovedHandler(System.EventHandler<ExXQ> handler);

      [System.Runtime.CompilerServices.SpecialName]
      void RemoveLabelRemovedHandler(System.EventHandler<ExXQ> handler);

      [System.Runtime.CompilerServices.SpecialName]
      void AddLabelStyleChangedHandler(System.EventHandler<GxXf<ILabel, WxZ6>> handler);

      [System.Runtime.CompilerServices.SpecialName]
      void RemoveLabelStyleChangedHandler(System.EventHandler<GxXf<ILabel, WxZ6>> handler);

      [System.Runtime.CompilerServices.SpecialName]
      void AddLabelPreferredSizeChangedHandler(System.EventHandler<GxXf<ILabel, zaldaNia.Geometry.SizeD>> handler);

      [System.Runtime.CompilerServices.SpecialName]
      void RemoveLabelPreferredSizeChangedHandler(System.EventHandler<GxXf<ILabel, zaldaNia.Geometry.SizeD>> handler);

      [System.Runtime.CompilerServices.SpecialName]
      void AddLabelTextChangedHandler(System.EventHandler<GxXf<ILabel, string>> handler);

      [System.Runtime.CompilerServices.SpecialName]
      void RemoveLabelTextChangedHandler(System.EventHandler<GxXf<ILabel, string>> handler);

      [System.Runtime.CompilerServices.SpecialName]
      void AddLabelLayoutParameterChangedHandler(System.EventHandler<GxXf<ILabel, Tx8L>> handler);

      [System.Runtime.CompilerServices.SpecialName]
      void RemoveLabelLayoutParameterChangedHandler(System.EventHandler<GxXf<ILabel, Tx8L>> handler);

      [System.Runtime.CompilerServices.SpecialName]
      void AddLabelTagChangedHandler(System.EventHandler<GxXf<ILabel, object>> handler);

      [System.Runtime.CompilerServices.SpecialName]
      void RemoveLabelTagChangedHandler(System.EventHandler<GxXf<ILabel, object>> handler);

      [System.Runtime.CompilerServices.SpecialName]
      void AddPortAddedHandler(System.EventHandler<vxXj<YxZ2>> handler);

      [System.Runtime.CompilerServices.SpecialName]
      void RemovePortAddedHandler(System.EventHandler<vxXj<YxZ2>> handler);

      [System.Runtime.CompilerServices.SpecialName]
      void AddPortRemovedHandler(System.EventHandler<T3Sl> handler);

      [System.Runtime.CompilerServices.SpecialName]
      void RemovePortRemovedHandler(System.EventHandler<T3Sl> handler);

      [System.Runtime.CompilerServices.SpecialName]
      void AddPortStyleChangedHandler(System.EventHandler<GxXf<YxZ2, IPortStyle>> handler);

      [System.Runtime.CompilerServices.SpecialName]
      void RemovePortStyleChangedHandler(System.EventHandler<GxXf<YxZ2, IPortStyle>> handler);

      [System.Runtime.CompilerServices.SpecialName]
      void AddPortLocationParameterChangedHandler(System.EventHandler<GxXf<YxZ2, fxZm>> handler);

      [System.Runtime.CompilerServices.SpecialName]
      void RemovePortLocationParameterChangedHandler(System.EventHandler<GxXf<YxZ2, fxZm>> handler);

      [System.Runtime.CompilerServices.SpecialName]
      void AddPortTagChangedHandler(System.EventHandler<GxXf<YxZ2, object>> handler);

      [System.Runtime.CompilerServices.SpecialName]
      void RemovePortTagChangedHandler(System.EventHandler<GxXf<YxZ2, object>> handler);

      /// <summary>
      /// The overload is picked from the argument's static type, and none takes GxZi, so a caller
      /// holding an untyped item must cast first. Node takes Fxkm, label WxZ6, edge ExDs and port
      /// IPortStyle.
      /// </summary>
      void SetStyle([Fxfb] INode node, [Fxfb] Fxkm style);

      void SetStyle([Fxfb] ILabel label, [Fxfb] WxZ6 style);

      void SetStyle([Fxfb] IEdge edge, [Fxfb] ExDs style);

      void SetStyle([Fxfb] YxZ2 port, [Fxfb] IPortStyle style);

      /// <summary>
      /// Unlike the other item parameters, null is allowed here.
      /// </summary>
      bool Contains([CanBeNull] GxZi item);

      /// <summary>
      /// The index defaults to -1 when omitted; the location is a PointD value, and the new bend is
      /// returned.
      /// </summary>
      [Fxfb]
      WxLX AddBend([Fxfb] IEdge edge, zaldaNia.Geometry.PointD location, int index = -1);

      void SetBendLocation([Fxfb] WxLX bend, zaldaNia.Geometry.PointD location);

      /// <summary>
      /// Only the owner is required; location parameter, style and tag may each be null.
      /// </summary>
      [Fxfb]
      YxZ2 AddPort([Fxfb] Lx9w owner, [CanBeNull] fxZm locationParameter = null, [CanBeNull] IPortStyle style = null, [CanBeNull] object tag = null);

      /// <summary>
      /// Any ILabelOwner qualifies, including edges, since IEdge extends ILabelOwner. PreferredSize
      /// is nullable, while ILabel.PreferredSize is a plain SizeD.
      /// </summary>
      [Fxfb]
      ILabel AddLabel([Fxfb] ILabelOwner owner, [Fxfb] string text, [CanBeNull] Tx8L layoutParameter = null, [CanBeNull] WxZ6 style = null, zaldaNia.Geometry.SizeD? preferredSize = default(zaldaNia.Geometry.SizeD?), [CanBeNull] object tag = null);

      void SetLabelText([Fxfb] ILabel label, [Fxfb] string text);

      /// <summary>
      /// Each label setter has a matching change handler pair that reports the value type it sets.
      /// </summary>
      void SetLabelPreferredSize([Fxfb] ILabel label, zaldaNia.Geometry.SizeD preferredSize);

      void SetLabelLayoutParameter([Fxfb] ILabel label, [Fxfb] Tx8L layoutParameter);

      void SetPortLocationParameter([Fxfb] YxZ2 port, [Fxfb] fxZm locationParameter);

      /// <summary>
      /// The layout is a RectD passed by value.
      /// </summary>
      void SetNodeLayout([Fxfb] INode node, zaldaNia.Geometry.RectD layout);

      /// <summary>
      /// Same signature as the parent-first CreateNode below. Group status can also be changed
      /// later through SetIsGroupNode, which reports through the IsGroupNodeChanged pair.
      /// </summary>
      [Fxfb]
      INode CreateGroupNode([CanBeNull] INode parent = null, [CanBeNull] zaldaNia.Geometry.RectD? layout = default(zaldaNia.Geometry.RectD?), [CanBeNull] Fxkm style = null, [CanBeNull] object tag = null);

      /// <summary>
      /// The parent may be null.
      /// </summary>
      void SetParent([Fxfb] INode node, [CanBeNull] INode parent);

      [Fxfb]
      INode CreateNode([CanBeNull] INode parent = null, [CanBeNull] zaldaNia.Geometry.RectD? layout = default(zaldaNia.Geometry.RectD?), [CanBeNull] Fxkm style = null, [CanBeNull] object tag = null);

      /// <summary>
      /// Null is accepted as the node argument.
      /// </summary>
      [Fxfb]
      IListEnumerable<INode> GetChildren([CanBeNull] INode node);

      /// <summary>
      /// May return null.
      /// </summary>
      [CanBeNull]
      INode GetParent([Fxfb] INode node);

      /// <summary>
      /// Null is accepted and yields a bool rather than requiring a node.
      /// </summary>
      bool IsGroupNode([CanBeNull] INode node);

      void SetIsGroupNode([Fxfb] INode node, bool isGroupNode);

      [System.Runtime.CompilerServices.SpecialName]
      void AddIsGroupNodeChangedHandler(System.EventHandler<Q3SW> handler);

      [System.Runtime.CompilerServices.SpecialName]
      void RemoveIsGroupNodeChangedHandler(System.EventHandler<Q3SW> handler);

      [System.Runtime.CompilerServices.SpecialName]
      void AddParentChangedHandler(System.EventHandler<Q3SW> handler);

      [System.Runtime.CompilerServices.SpecialName]
      void RemoveParentChangedHandler(System.EventHandler<Q3SW> handler);
  }
  /// <summary>
  /// Listeners are J37Y&lt;h3Is&gt; instances added and removed by reference to the same registry.
  /// </summary>
  internal interface IListenerRegistry
  {
      void AddListener(J37Y<h3Is> listener);

      void RemoveListener(J37Y<h3Is> listener);
  }
  /// <summary>
  /// Receives an element together with an xV8z value.
  /// </summary>
  internal delegate void ElementCallback(EVfP element, xV8z info);
  /// <summary>
  /// Exposes five getters that share the ix1k return type, none of which may return null.
  /// </summary>
  public interface IItemSetProvider
  {
      [Fxfb]
      ix1k GetFirst();

      [Fxfb]
      ix1k GetSecond();

      [Fxfb]
      ix1k GetThird();

      [Fxfb]
      ix1k GetFourth();

      [Fxfb]
      ix1k GetFifth();
  }
  /// <summary>
  /// The result is typed object and may be null, so callers cast it to the requested type
  /// themselves.
  /// </summary>
  public interface IContextLookup
  {
      [CanBeNull]
      object Lookup([Fxfb] object item, [Fxfb] System.Type type);
  }
  /// <summary>
  /// One method answers a point with at most one port (or null); the other answers a rectangle with
  /// a never-null sequence.
  /// </summary>
  public interface IPortHitTester
  {
      [CanBeNull]
      YxZ2 GetPortAt([Fxfb] ex9E context, zaldaNia.Geometry.PointD location);

      [Fxfb]
      System.Collections.Generic.IEnumerable<YxZ2> GetPortsInRectangle([Fxfb] ex9E context, zaldaNia.Geometry.RectD rectangle);
  }

  /// <summary>
  /// Install gets both a context and a controller, while Uninstall gets only the context.
  /// InputModeContext may be null, and TryStop returns whether the mode stopped, unlike Cancel.
  /// </summary>
  public interface IInputMode
  {
      void Install([Fxfb] ex9E context, [Fxfb] CVaG controller);

      bool TryStop();

      void Cancel();

      void Uninstall([Fxfb] ex9E context);

      [CanBeNull]
      ex9E InputModeContext { get; }

      [System.Runtime.CompilerServices.SpecialName]
      int GetPriority();
  }
  public interface IItemActionHandler
  {
      /// <summary>
      /// The handler receives the context, the argument object and the item in one call.
      /// </summary>
      void HandleItem([Fxfb] Tx9x context, [Fxfb] sV7j args, [Fxfb] GxZi item);
  }
  /// <summary>
  /// Adds anchor and up-vector coordinates to fxog as separate doubles.
  /// </summary>
  public interface IOrientedRectangle : fxog
  {
      double AnchorX { get; }

      double AnchorY { get; }

      double UpX { get; }

      double UpY { get; }

  }
  /// <summary>
  /// GraphML names equal the property names. Style holds the configured ExDs, while
  /// GetStyleInstance returns the instance to apply, governed by ShareStyleInstance.
  /// </summary>
  public interface IEdgeDefaults
  {
      [zaldaNia.GraphML.GraphML(Name = "Ports")]
      [Fxfb]
      e3EU Ports {
          get; set;
      }

      [zaldaNia.GraphML.GraphML(Name = "Labels")]
      [Fxfb]
      kxlL Labels {
          get; set;
      }

      [zaldaNia.GraphML.GraphML(Name = "Style")]
      [Fxfb]
      ExDs Style {
          get; set;
      }

      [Fxfb]
      ExDs GetStyleInstance();

      [zaldaNia.GraphML.GraphML(Name = "ShareStyleInstance")]
      bool ShareStyleInstance {
          get; set;
      }

  }
  /// <summary>
  /// May return null; the target candidate may be null while the source candidate and template edge
  /// may not.
  /// </summary>
  [CanBeNull]
  public delegate IEdge EdgeCreator([Fxfb] ex9E context, [Fxfb] IGraph graph, [Fxfb] exsO sourcePortCandidate, [CanBeNull] exsO targetPortCandidate, [Fxfb] IEdge templateEdge);

  public interface IEventReceiver : Gx5F
  {
      /// <summary>
      /// Events arrive as a single f3bg argument.
      /// </summary>
      void HandleEvent([Fxfb] f3bg eventArgs);
  }
  /// <summary>
  /// Read-only view; text, size, layout parameter and style change through IGraph's Set… methods.
  /// Owner may be null.
  /// </summary>
  public interface ILabel : GxZi, VxaX, Mxyi
  {
      [Fxfb]
      WxZ6 Style { get; }

      SizeD PreferredSize { get; }

      [CanBeNull]
      ILabelOwner Owner { get; }

      [Fxfb]
      string Text { get; }

      [Fxfb]
      Tx8L LayoutParameter { get; }

  }
  /// <summary>
  /// Begin and end are reported with the same gVLN argument type.
  /// </summary>
  public interface IGestureListener
  {
      void OnBegin([Fxfb] gVLN args);

      void OnEnd([Fxfb] gVLN args);
  }
  /// <summary>
  /// Only None is declared.
  /// </summary>
  public enum ItemOptions
  {
      None = 0,
  }
  /// <summary>
  /// Both ports may be null, and the bend list is never null.
  /// </summary>
  public interface IEdge : Lx9w, GxZi, VxaX, Mxyi, ILabelOwner
  {
      [Fxfb]
      IListEnumerable<WxLX> Bends { get; }

      [CanBeNull]
      YxZ2 SourcePort { get; }

      [CanBeNull]
      YxZ2 TargetPort { get; }

      [Fxfb]
      ExDs Style { get; }

  }
  /// <summary>
  /// Mirrors the edge defaults: a style plus GetStyleInstance and ShareStyleInstance. It adds
  /// insets and two sizes as doubles.
  /// </summary>
  public interface IStripeDefaults
  {
      [zaldaNia.GraphML.GraphML(Name = "Insets")]
      InsetsD Insets {
          get; set;
      }

      [zaldaNia.GraphML.GraphML(Name = "Size")]
      double Size {
          get; set;
      }

      [zaldaNia.GraphML.GraphML(Name = "MinimumSize")]
      double MinimumSize {
          get; set;
      }

      [zaldaNia.GraphML.GraphML(Name = "Labels")]
      [Fxfb]
      kxlL Labels {
          get; set;
      }

      [zaldaNia.GraphML.GraphML(Name = "Style")]
      [Fxfb]
      kxly Style {
          get; set;
      }

      [zaldaNia.GraphML.GraphML(Name = "ShareStyleInstance")]
      bool ShareStyleInstance {
          get; set;
      }

      [Fxfb]
      kxly GetStyleInstance();
  }
  /// <summary>
  /// A group is itself a DV0m, so AddGroup can nest groups. First and Last may be null, while
  /// AddChild accepts a null user object and descriptor.
  /// </summary>
  public interface ILayoutGroup : DV0m, IListEnumerable<DV0m>, System.Collections.Generic.IEnumerable<DV0m>, System.Collections.IEnumerable
  {
      [CanBeNull]
      DV0m First { get; }

      [CanBeNull]
      DV0m Last { get; }

      [Fxfb]
      DV0m AddChild([CanBeNull] object userObject, [CanBeNull] TV0D descriptor = null);

      [Fxfb]
      ILayoutGroup AddGroup();
  }
  /// <summary>
  /// Styles are cloneable through ICloneable, and Renderer is never null.
  /// </summary>
  public interface IPortStyle : System.ICloneable
  {
      [Fxfb]
      hxhd Renderer { get; }

  }
  public interface IVisibilityTest
  {
      bool IsVisible([Fxfb] rxOl context, zaldaNia.Geometry.RectD rectangle);
  }

  /// <summary>
  /// Flag values are single bits and combine with |. For example, ScrollBar | FitContentCommand is
  /// 8 + 64 = 72, and (72 &amp; 8) != 0 detects ScrollBar.
  /// </summary>
  [System.Flags]
  public enum ViewportTriggers
  {
      None = 0,
      ScrollBar = 8,
      FitContentCommand = 64,
  }
  /// <summary>
  /// Values run 0 to 8 consecutively, with 0 as None.
  /// </summary>
  public enum PointerEventKind
  {
      None = 0,
      Moved = 1,
      Down = 2,
      Up = 3,
      Entered = 4,
      Exited = 5,
      Tapped = 6,
      LongPress = 7,
      LostCapture = 8,
  }
  internal interface IValueProvider
  {
      object GetValue();
  }
  /// <summary>
  /// CanApply, Apply and Revert all take the same exai context; GetState returns an f3Dm.
  /// </summary>
  public interface IContextAction
  {
      [System.Runtime.CompilerServices.SpecialName]
      f3Dm GetState();

      bool CanApply([Fxfb] exai context);

      void Apply([Fxfb] exai context);

      void Revert([Fxfb] exai context);
  }
  /// <summary>
  /// Values are not contiguous (1, 2, 5, 6), so code must not treat them as a dense range.
  /// </summary>
  public enum ItemRelation
  {
      None = 0,
      Left = 1,
      Right = 2,
      Parent = 5,
      Child = 6,
  }
  /// <summary>
  /// The returned visual may be null; dispose is passed through as a plain flag.
  /// </summary>
  [CanBeNull]
  public delegate System.Windows.Media.Visual VisualRemovalCallback([Fxfb] BxAn context, [Fxfb] System.Windows.Media.Visual removedVisual, bool dispose);

  /// <summary>
  /// Only None is declared.
  /// </summary>
  public enum ExtendedOptions
  {
      None = 0,
  }
  public interface IVisualFactory
  {
      [CanBeNull]
      dxfu CreateVisual([Fxfb] BxAn context);

  }
  /// <summary>
  /// The only member is 1, so default(InputDeviceKind), which is 0, matches no named value.
  /// </summary>
  public enum InputDeviceKind
  {
      Mouse = 1,
  }
  public interface ITableElementProvider
  {
      [Fxfb]
      mx2Q GetElement([Fxfb] ex9E context, [Fxfb] INode tableNode, JVU2 section);
  }
  public interface IPortDragHandler
  {
      void Handle([Fxfb] Tx9x context, [Fxfb] QxOc args, zaldaNia.Geometry.PointD location, [Fxfb] YxZ2 port);
  }
  /// <summary>
  /// PushScope and PopScope bracket mappings; GetPrefix and GetNamespace may return null, while
  /// GetOrCreatePrefix never does.
  /// </summary>
  public interface INamespaceManager
  {
      [CanBeNull]
      string GetPrefix([Fxfb] string ns);

      [CanBeNull]
      string GetNamespace([Fxfb] string prefix);

      [Fxfb]
      string GetOrCreatePrefix([Fxfb] string ns);

      void AddMapping([Fxfb] string nsUri, [Fxfb] string prefix);

      void PushScope();

      void PopScope();

      void DeclareNamespace([Fxfb] string nsUri, [Fxfb] string prefix);
  }
  public interface INodeReshapeHandler
  {
      void Handle([Fxfb] Tx9x context, [Fxfb] QxOc args, [Fxfb] INode node, [Fxfb] ISdT reshapeContext);
  }
  /// <summary>
  /// Maps one double to a pair of doubles returned as a Tuple.
  /// </summary>
  internal delegate System.Tuple<double, double> RangeFunction(double value);
  /// <summary>
  /// Header is 6, two bits (binary 110). So (x &amp; Header) != 0 is true if either bit is set,
  /// whereas HasFlag(Header) needs both.
  /// </summary>
  [System.Flags]
  public enum SectionParts
  {
      None = 0,
      Header = 6,
  }
  /// <summary>
  /// OnResized and OnFinished receive old and new bounds, while OnCanceled receives only the
  /// original bounds.
  /// </summary>
  public interface IResizeListener
  {
      void OnInitialized([Fxfb] ex9E context);

      void OnResized([Fxfb] ex9E context, RectD oldBounds, RectD newBounds);

      void OnCanceled([Fxfb] ex9E context, RectD originalBounds);

      void OnFinished([Fxfb] ex9E context, RectD oldBounds, RectD newBounds);
  }
  [System.Reflection.Obfuscation(Exclude = false, StripAfterObfuscation = false)]
  public enum KeyType : byte
  {
      [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
      Int = 0,
      [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
      Long = 1,
      [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
      Float = 2,
      [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
      Double = 3,
      [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
      String = 4,
      [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
      Boolean = 5,
      [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
      Complex = 6,
  }
  /// <summary>
  /// Each factory method gets a YxaD context. Ports passed to CreateEdge may be null while the
  /// nodes may not.
  /// </summary>
  public interface IItemFactory
  {
      [Fxfb]
      INode CreateNode([Fxfb] YxaD context);

      [Fxfb]
      IEdge CreateEdge([Fxfb] YxaD context, [Fxfb] INode sourceNode, [CanBeNull] YxZ2 sourcePort, [Fxfb] INode targetNode, [CanBeNull] YxZ2 targetPort);

      [Fxfb]
      YxZ2 AddPort([Fxfb] YxaD context, [Fxfb] Lx9w owner);
  }
  /// <summary>
  /// The subject may be null only for GetFeedback, which may also return null.
  /// </summary>
  public interface IDropHandler
  {
      bVPx Evaluate([Fxfb] exai context, [Fxfb] object subject);

      void Commit([Fxfb] exai context, [Fxfb] object subject);

      [CanBeNull]
      bVWH GetFeedback([Fxfb] exai context, [CanBeNull] object subject);
  }

  /// <summary>
  /// The shared base for items that carry labels; the label list is never null.
  /// </summary>
  public interface ILabelOwner : GxZi, VxaX, Mxyi
  {
      [Fxfb]
      IListEnumerable<ILabel> Labels { get; }

  }
  /// <summary>
  /// The two-argument constructor derives the handle location from node.Layout through mxor.Rxoi
  /// and then chains to the explicit-location overload.
  /// </summary>
  internal class NodeCenterHandle : CxqI
  {
    public NodeCenterHandle([Fxfb] INode node, Uxq4 type) : this(node, mxor.Rxoi(node.Layout), type)
    {
    }
    public NodeCenterHandle([Fxfb] INode node, zaldaNia.Geometry.PointD location, Uxq4 type) : base(location, type, node)
    {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override jxy3 E0Zf()
    {
      // Reads the layout from SxqH on each call instead of returning a value captured at
      // construction.
      return ((INode)SxqH).Layout;
    }
  }
  /// <summary>
  /// The shorter constructor obtains the location from Xx6i.yxvw(port).
  /// </summary>
  internal class PortHandle : CxqI
  {
    public PortHandle([Fxfb] YxZ2 port, zaldaNia.Geometry.PointD location, Uxq4 type) : base(location, type, port)
    {
    }
    public PortHandle([Fxfb] YxZ2 port, Uxq4 type) : this(port, Xx6i.yxvw(port), type)
    {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override jxy3 E0Zf()
    {
      // Recomputes through Xx6i.wxvx on each call, using SxqH cast to YxZ2.
      return Xx6i.wxvx((YxZ2)SxqH);
    }
  }
  internal partial class EdgeEndHandle : CxqI
  {
    /// <summary>
    /// No overload derives the location here; the caller supplies the location, which end is meant
    /// and the jxy3 point, and the last two are kept in fields.
    /// </summary>
    public EdgeEndHandle([Fxfb] IEdge edge, bool sourceEnd, zaldaNia.Geometry.PointD location, Uxq4 type, [Fxfb] jxy3 point) : base(location, type, edge)
    {
      Px7m = sourceEnd;
      fx7s = point;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsSourceEnd()
    {
      // True when the constructor was given sourceEnd = true.
      return Px7m;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override jxy3 E0Zf()
    {
      // Returns the point stored by the constructor, not one recomputed from the edge.
      return fx7s;
    }
  }
  /// <summary>
  /// The shorter constructor derives its location from bend.Location through cxou.Ux5E.
  /// </summary>
  internal class BendHandle : CxqI
  {
    public BendHandle([Fxfb] WxLX bend, zaldaNia.Geometry.PointD location, Uxq4 type) : base(location, type, bend)
    {
    }
    public BendHandle([Fxfb] WxLX bend, Uxq4 type) : this(bend, cxou.Ux5E(bend.Location), type)
    {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override jxy3 E0Zf()
    {
      // Returns the bend's current Location, read from SxqH cast to WxLX.
      return ((WxLX)SxqH).Location;
    }
  }
}
