/*
 * Declares contracts and small value types shared by a graph viewer: per-item renderers for
 * labels, edges and ports, hit and marquee tests, defaults for nodes, ports and labels, and hooks
 * for clipboard, folding, reparenting, port candidates and serialization. The file holds no logic.
 * Each renderer method takes an item together with its style and returns one aspect of that pair.
 * The defaults interfaces pair a stored value with a Get...Instance method and a Share...Instance
 * flag. The flag enums are meant to be combined bitwise.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media;
using zaldaNia.Geometry;

namespace zxGs
{
  /// <summary>
  /// Every member takes the same label and style pair, so one renderer can serve many labels. Only
  /// GetPreferredSize returns a plain SizeD value rather than a helper object.
  /// </summary>
  public interface ILabelStyleRenderer
  {
    [System.Reflection.Obfuscation(StripAfterObfuscation=false,Exclude=true)] [Fxfb] IVisualCreator GetVisualCreator([Fxfb] sxyv label, [Fxfb] WxZ6 style);
    [System.Reflection.Obfuscation(StripAfterObfuscation=false,Exclude=true)] [Fxfb] Lx1I GetBoundsProvider([Fxfb] sxyv label, [Fxfb] WxZ6 style);
    [System.Reflection.Obfuscation(StripAfterObfuscation=false,Exclude=true)] [Fxfb] v3CP GetVisibilityTestable([Fxfb] sxyv label, [Fxfb] WxZ6 style);
    [System.Reflection.Obfuscation(StripAfterObfuscation=false,Exclude=true)][Fxfb] IHitTestable GetHitTestable([Fxfb] sxyv label, [Fxfb] WxZ6 style);
    [System.Reflection.Obfuscation(StripAfterObfuscation=false,Exclude=true)][Fxfb] IMarqueeTestable GetMarqueeTestable([Fxfb] sxyv label, [Fxfb] WxZ6 style);
    [System.Reflection.Obfuscation(StripAfterObfuscation=false,Exclude=true)][Fxfb] VxaX GetContext([Fxfb] sxyv label, [Fxfb] WxZ6 style);
    zaldaNia.Geometry.SizeD GetPreferredSize([Fxfb] sxyv label, [Fxfb] WxZ6 style);
  }

  /// <summary>
  /// TItem is contravariant ("in"), so a handler written for a base item type can be used where a
  /// handler for a derived item type is expected.
  /// </summary>
  internal interface  ILabelOwnerHandler<in TItem>
  {
    /// <summary>
    /// Shorter overload that takes a single callback, with the four-argument shape object, ox6I,
    /// sxyv, object.
    /// </summary>
    void Apply (ox6I graph, zxZu owner, TItem  item, System.Action<object,ox6I,sxyv,object> callback);
    /// <summary>
    /// Fuller overload that adds before and after callbacks of the same shape, plus e3Jm options.
    /// </summary>
    void Apply(ox6I graph,zxZu owner,TItem  item, System.Action<object,ox6I,sxyv, object> beforeCallback,System.Action<object,ox6I,sxyv, object> callback,System.Action<object,ox6I,sxyv, object> afterCallback,e3Jm  options);
    void Register<T>(J37Y<T>  handler);
 }

  /// <summary>
  /// Mirrors ILabelStyleRenderer for edge and style pairs. GetPath, returning Rxmh, takes the place
  /// of the preferred-size query.
  /// </summary>
  public interface IEdgeStyleRenderer
  {
    [Fxfb] [System.Reflection.Obfuscation(StripAfterObfuscation=false,Exclude=true)] IVisualCreator GetVisualCreator([Fxfb] txO9 edge, [Fxfb] ExDs style);
    [Fxfb] [System.Reflection.Obfuscation(StripAfterObfuscation=false,Exclude=true)] Lx1I GetBoundsProvider([Fxfb] txO9 edge, [Fxfb] ExDs style);
    [Fxfb][System.Reflection.Obfuscation(StripAfterObfuscation=false,Exclude=true)] v3CP GetVisibilityTestable([Fxfb] txO9 edge, [Fxfb] ExDs style);
    [Fxfb] [System.Reflection.Obfuscation(StripAfterObfuscation=false,Exclude=true)] IHitTestable GetHitTestable([Fxfb] txO9 edge, [Fxfb] ExDs style);
    [Fxfb][System.Reflection.Obfuscation(StripAfterObfuscation=false,Exclude=true)] IMarqueeTestable GetMarqueeTestable([Fxfb] txO9 edge, [Fxfb] ExDs style);
    [System.Reflection.Obfuscation(StripAfterObfuscation=false,Exclude=true)] [Fxfb] VxaX GetContext([Fxfb] txO9 edge, [Fxfb] ExDs style);
    [Fxfb] Rxmh GetPath([Fxfb] txO9 edge, [Fxfb] ExDs style);
  }

  public interface IEdgePathCropper
  {
    /// <summary>
    /// atSource selects which end of the edge is cropped. The arrow is marked CanBeNull and may be
    /// absent; the path comes in as dxfu and a dxfu is returned.
    /// </summary>
    [Fxfb] dxfu CropPath([Fxfb] txO9 edge, bool atSource, [CanBeNull] Wx5L arrow, [Fxfb] dxfu path);
  }

  /// <summary>
  /// CanDecorate can be asked per Type before AddLookup. RemoveLookup takes the same Type and
  /// lookup pair used to add it.
  /// </summary>
  public interface ILookupDecorator
  {
    bool CanDecorate([Fxfb] System.Type t);
    void AddLookup([Fxfb] System.Type t,[Fxfb] SxTo lookup);
    void RemoveLookup([Fxfb] System.Type t,[Fxfb] SxTo lookup);
  }

  public interface IPortCandidateProvider
  {
    /// <summary>
    /// The source and target queries are separate, so a provider may offer different candidates for
    /// each end of an edge.
    /// </summary>
    [Fxfb] IEnumerable<IPortCandidate> GetSourcePortCandidates([Fxfb] ex9E context);
    [Fxfb] IEnumerable<IPortCandidate> GetTargetPortCandidates([Fxfb] ex9E context);
  }

  /// <summary>
  /// Returns a bool for the given source and event arguments.
  /// </summary>
  public delegate  bool EventFilter([Fxfb] object eventSource, [Fxfb] EventArgs eventArg);

  /// <summary>
  /// Source and Target are distinct bits, so both ends is Source|Target = 3, and None (0) means
  /// neither.
  /// </summary>
  [Flags]
  public enum EdgeEnds:int
  {
    None=0,
    Source=1,
    Target=2,
  }

  /// <summary>
  /// Numbering starts at 1, so default(LineOrientation), which is 0, matches no named member.
  /// </summary>
  public enum LineOrientation
  {
    Horizontal=1,
    Vertical=2,
  }

  /// <summary>
  /// Style and LocationParameter each come with a Get...Instance(owner) method and a
  /// Share...Instance flag.
  /// </summary>
  public interface IPortDefaults
  {
    [Fxfb] uxZs GetStyleInstance([Fxfb] Lx9w owner);
    [zaldaNia.GraphML.GraphML(Name="Style")][Fxfb] uxZs Style {get;set;}
    [zaldaNia.GraphML.GraphML(Name="Labels")][Fxfb] ILabelDefaults Labels { get;set;}
    [Fxfb]IPortLocationParameter GetLocationParameterInstance([Fxfb] Lx9w owner);
    [zaldaNia.GraphML.GraphML(Name="LocationParameter")][Fxfb] IPortLocationParameter LocationParameter {get;set;}
    /// <summary>
    /// The GraphML Name is AutoCleanup, which differs in case from the property name AutoCleanUp.
    /// The two strings are separate.
    /// </summary>
    [zaldaNia.GraphML.GraphML(Name="AutoCleanup")] bool AutoCleanUp { get;set; }
    [zaldaNia.GraphML.GraphML(Name="ShareStyleInstance")] bool ShareStyleInstance { get;set; }
    [zaldaNia.GraphML.GraphML(Name="ShareLocationParameterInstance")] bool ShareLocationParameterInstance { get;set; }
  }

  /// <summary>
  /// Without explicit values, Horizontal is 0 and is therefore default(LayoutOrientation).
  /// </summary>
  public enum LayoutOrientation
  {
    Horizontal,
    Vertical,
  }

  /// <summary>
  /// Extends VxaX. Serialize takes its own IWriteContext as the first argument, and the item may be
  /// null.
  /// </summary>
  public interface IWriteContext:VxaX
  {
    void Serialize<T>([Fxfb] IWriteContext context,[CanBeNull] T item);
    /// <summary>
    /// Marked CanBeNull, so callers must handle a missing property value.
    /// </summary>
    [CanBeNull] T GetSerializationProperty<T>([Fxfb] SxfK<T> key);
    [CanBeNull] T GetCurrent<T>();
  }

   public interface IPortCandidate
   {
    /// <summary>
    /// Returns another IPortCandidate for a given location, resolved with the supplied context.
    /// </summary>
    [Fxfb] IPortCandidate GetPortCandidateAt([Fxfb] ex9E context, zaldaNia.Geometry.PointD location);
    [Fxfb]Lx9w Owner { get; }
     [Fxfb] YxZ2 CreatePort([Fxfb] ex9E context);
   }

  public interface ILabelParameterProvider
  {
    [Fxfb] IEnumerable<Tx8L> GetParameters([Fxfb] sxyv label, [Fxfb] Rxs3 model);
  }

  public interface IGraphElementIdProvider
  {
    /// <summary>
    /// Provides one id method per element kind: port, graph, node and edge. Each receives the
    /// current IWriteContext.
    /// </summary>
    [Fxfb] string GetPortId([Fxfb] IWriteContext context,[Fxfb] YxZ2 port);
    [Fxfb] string GetGraphId([Fxfb] IWriteContext context,[Fxfb] ox6I graph);
    [Fxfb] string GetNodeId([Fxfb] IWriteContext context,[Fxfb] zaldaNia.Graph.INode node);
    [Fxfb] string GetEdgeId([Fxfb] IWriteContext context, [Fxfb] txO9 edge);
  }

  /// <summary>
  /// Default = 0 is the only member, so it is also default(ProcessingOptions).
  /// </summary>
  public enum ProcessingOptions
  {
    Default=0,
  }

  /// <summary>
  /// Vertical = Left|Right|Center = 4+8+16 = 28, and Horizontal = Top|Bottom|Center = 1+2+16 = 19.
  /// Center (16) is set in both composites, so a test such as (value &amp; Vertical) != 0 is also
  /// true for Center alone.
  /// </summary>
  [Flags]
  public enum ReferenceSides
  {
    None=0,
    Top=1,
    Bottom=2,
    Left=4,
    Right=8,
    Center=16,
    Vertical=Left|Right|Center,
    Horizontal=Top|Bottom|Center
  }

  internal interface  IEdgeBendProvider
   {
    /// <summary>
    /// Returns the bends of the edge as an IListEnumerable of WxLX.
    /// </summary>
    zaldaNia.Utils.IListEnumerable<WxLX> GetBends(txO9 edge);
  }

  /// <summary>
  /// Is cloneable. Supports reports whether the parameter fits the given Lx9w owner.
  /// </summary>
  public interface IPortLocationParameter:ICloneable
  {
    bool Supports([Fxfb] Lx9w owner);
  }

  public interface IDimensions
  {
    double Width { get; }
    double Height {get; }
  }

  /// <summary>
  /// AddListener and RemoveListener take the same J37Y&lt;h3Is&gt; type, so a listener is detached
  /// by passing the same value back.
  /// </summary>
  internal interface  IListenerRegistry
  {
    void AddListener(J37Y<h3Is> listener);
    void RemoveListener(J37Y<h3Is> listener);
  }

  public interface IReparentNodeHandler
  {
    bool IsReparentGesture([Fxfb] ex9E context, [Fxfb] zaldaNia.Graph.INode node);
    bool ShouldReparent([Fxfb] ex9E context, [Fxfb] zaldaNia.Graph.INode node);
    /// <summary>
    /// newParent is marked CanBeNull here and in Reparent.
    /// </summary>
    bool IsValidParent([Fxfb] ex9E context, [Fxfb] zaldaNia.Graph.INode node, [CanBeNull] zaldaNia.Graph.INode newParent);
    void Reparent([Fxfb] ex9E context, [Fxfb] zaldaNia.Graph.INode node, [CanBeNull] zaldaNia.Graph.INode newParent);
  }

  /// <summary>
  /// None is 0, so default(PressState) is None.
  /// </summary>
  public enum PressState
  {
    None=0,
    Pressed=1,
  }

  /// <summary>
  /// Adds dVOy state on top of IVisualCreator. GetState and SetState form a get and set pair.
  /// </summary>
  internal interface  IStatefulVisualCreator:IVisualCreator
  {
    [System.Runtime.CompilerServices.SpecialName] dVOy GetState();
    [System.Runtime.CompilerServices.SpecialName] void SetState(dVOy state);
  }

  /// <summary>
  /// Offers the same six queries as the label and edge renderers for a port and style pair, with no
  /// size or path method.
  /// </summary>
  public interface IPortStyleRenderer
  {
    [System.Reflection.Obfuscation(StripAfterObfuscation=false,Exclude=true)] [Fxfb] IVisualCreator GetVisualCreator([Fxfb] YxZ2 port, [Fxfb] uxZs style);
    [System.Reflection.Obfuscation(StripAfterObfuscation=false,Exclude=true)] [Fxfb] Lx1I GetBoundsProvider([Fxfb] YxZ2 port, [Fxfb] uxZs style);
    [System.Reflection.Obfuscation(StripAfterObfuscation=false,Exclude=true)] [Fxfb] v3CP GetVisibilityTestable([Fxfb] YxZ2 port, [Fxfb] uxZs style);
    [System.Reflection.Obfuscation(StripAfterObfuscation=false,Exclude=true)] [Fxfb] IHitTestable GetHitTestable([Fxfb] YxZ2 port, [Fxfb] uxZs style);
    [System.Reflection.Obfuscation(StripAfterObfuscation=false,Exclude=true)] [Fxfb] IMarqueeTestable GetMarqueeTestable([Fxfb] YxZ2 port, [Fxfb] uxZs style);
    [System.Reflection.Obfuscation(StripAfterObfuscation=false,Exclude=true)] [Fxfb]VxaX GetContext([Fxfb] YxZ2 port, [Fxfb] uxZs style);
  }

  public interface IFoldingEdgeProvider
  {
    /// <summary>
    /// Either port may be null.
    /// </summary>
    [Fxfb] txO9 FindEdge([CanBeNull] YxZ2 sourcePort,[CanBeNull] YxZ2 targetPort);
    [Fxfb] txO9 GetRepresentative([Fxfb] txO9 foldingEdge);
    [CanBeNull] txO9 GetDefaultEdge();
    /// <summary>
    /// includeHidden controls whether hidden edges are included in the result.
    /// </summary>
    [Fxfb] IEnumerable<txO9> GetEdges(bool includeHidden);
  }

  public interface IHitTestable
  {
    bool IsHit([Fxfb] ex9E context, PointD location);
  }

  public interface IMarqueeTestable
  {
    bool IsInBox([Fxfb] ex9E context, RectD rectangle);
  }

  /// <summary>
  /// The getter and setter are typed a3vl&lt;T&gt; and V3vy&lt;T&gt;. GetValue returns an untyped
  /// object for one item.
  /// </summary>
  internal interface  IItemMapper<T>
  {
    [System.Runtime.CompilerServices.SpecialName] a3vl<T> GetGetter();
    [System.Runtime.CompilerServices.SpecialName] V3vy<T> GetSetter();
    object GetValue([Fxfb] T item);
  }

  /// <summary>
  /// Mouse = 1 is the only named bit, so the value 0 matches no member.
  /// </summary>
  [Flags]
  public enum InputDevices
  {
    Mouse=1,
  }

  public interface IAnimation
  {
    void Initialize();
    void Animate(double time);
    void CleanUp();
    TimeSpan PreferredDuration { get; }
  }

  /// <summary>
  /// X and Y are redeclared with setters. A class with public read-write X and Y properties
  /// satisfies both this interface and ICoordinates through the same properties.
  /// </summary>
  public interface IMutableCoordinates:ICoordinates
  {
    double Y { get; set;}
    double X { get; set;}
  }

	public interface ICoordinates
	{
	  double Y {get;}
	  double X {get;}
  }

  /// <summary>
  /// Is IDisposable, alongside its Commit and Cancel methods.
  /// </summary>
  public interface ICompoundEdit:IDisposable
  {
    void Commit();
    void Cancel();
  }

  /// <summary>
  /// Works like IPortDefaults, but for labels, with layout parameters in place of location
  /// parameters, and both take a zxZu owner.
  /// </summary>
  public interface ILabelDefaults
  {
    [Fxfb]Tx8L GetLayoutParameterInstance([Fxfb] zxZu owner);
    [zaldaNia.GraphML.GraphML(Name="LayoutParameter")][Fxfb] Tx8L LayoutParameter {get;set;}
    [Fxfb] WxZ6 GetStyleInstance([Fxfb] zxZu owner);
    [zaldaNia.GraphML.GraphML(Name="Style")][Fxfb] WxZ6 Style {get;set;}
    [zaldaNia.GraphML.GraphML(Name="AutoAdjustPreferredSize")] bool AutoAdjustPreferredSize { get;set;}
    [zaldaNia.GraphML.GraphML(Name="ShareStyleInstance")] bool ShareStyleInstance { get;set;}
    [zaldaNia.GraphML.GraphML(Name="ShareLayoutParameterInstance")] bool ShareLayoutParameterInstance { get;set;}
  }

	public interface IRenderedStyle:ICloneable
	{
	  [Fxfb] MxTg Renderer { get;}
	}

  public delegate  void ItemCopiedCallback( [Fxfb] GxZi original,  [Fxfb] GxZi copy);

  /// <summary>
  /// Implements both the generic and the non-generic IEnumerable. The rows and columns are exposed
  /// as separate VVGO collections.
  /// </summary>
  public interface ITableSelection:VVGO<MxHz>,IEnumerable<MxHz>,IEnumerable
  {
    [Fxfb] VVGO<uxTH> SelectedRows { get;}
    [Fxfb] VVGO<kxHu> SelectedColumns { get;}

    bool AllowMixedSelection { get; set;}
    bool AllowCrossTableSelection { get; set;}
  }

  /// <summary>
  /// Receives the old value first and the new value second.
  /// </summary>
  internal delegate  void ValueChangedHandler(nVfk oldValue,nVfk newValue);

  internal interface  IGraphItemResolver
  {
    /// <summary>
    /// GetOwner is overloaded: it returns zxZu for a label and Lx9w for a port.
    /// </summary>
    zxZu GetOwner([Fxfb] sxyv label);
    Lx9w GetOwner([Fxfb] YxZ2 port);
    /// <summary>
    /// The bool source chooses the source-side port when true.
    /// </summary>
    YxZ2 GetPort([Fxfb] txO9 edge, bool source);
    txO9 GetEdge([Fxfb] WxLX bend);
    zaldaNia.Graph.INode GetRepresentative([Fxfb] zaldaNia.Graph.INode node);
    [Fxfb] Tx8L CreateLayoutParameter([Fxfb] M3bt source,[Fxfb] ox6I graph,[Fxfb] sxyv label,[Fxfb] zxZu owner);
    [Fxfb] IPortLocationParameter CreateLocationParameter([Fxfb] M3bt source, [Fxfb] ox6I graph, [Fxfb] YxZ2 port, [Fxfb] Lx9w owner);
    txO9 ConvertEdge(txO9 edge,GxYm state);
    ex9E CreateContext();
  }

  public interface IClipboardHelper
  {
    /// <summary>
    /// Every member takes a PVsq context marked CanBeNull, so an implementation must handle a null
    /// context.
    /// </summary>
    bool ShouldCopy([CanBeNull] PVsq context, [Fxfb] GxZi item);

    bool ShouldCut([CanBeNull] PVsq context, [Fxfb] GxZi item);
    /// <summary>
    /// ShouldPaste and Paste both receive a userData object that may be null.
    /// </summary>
    bool ShouldPaste([CanBeNull] PVsq context, [Fxfb] GxZi item, [CanBeNull] object userData);
    [CanBeNull] object Copy([CanBeNull] PVsq context, [Fxfb] GxZi item);
    [CanBeNull] object Cut([CanBeNull] PVsq context, [Fxfb] GxZi item);
    void Paste([CanBeNull] PVsq context, [Fxfb] GxZi item, [CanBeNull] object userData);
 }

  public interface IVisualCreator
  {
    /// <summary>
    /// Both methods may return null. UpdateVisual also receives the previous visual, which may
    /// itself be null.
    /// </summary>
    [CanBeNull] Visual CreateVisual([Fxfb] BxAn context);
    [CanBeNull] Visual UpdateVisual([Fxfb] BxAn context, [CanBeNull] Visual oldVisual);
  }

   public interface INodeDefaults
   {
    /// <summary>
    /// Unlike the port and label defaults, GetStyleInstance takes no owner here.
    /// </summary>
    [Fxfb] Fxkm GetStyleInstance();
    [zaldaNia.GraphML.GraphML(Name="Style")][Fxfb] Fxkm Style {get;set;}

    [zaldaNia.GraphML.GraphML(Name="ShareStyleInstance")] bool ShareStyleInstance { get;set;}
    [zaldaNia.GraphML.GraphML(Name="Size")] zaldaNia.Geometry.SizeD Size {get;set;}

    [zaldaNia.GraphML.GraphML(Name="Ports")][Fxfb] IPortDefaults Ports {get;set;}
    [zaldaNia.GraphML.GraphML(Name="Labels")][Fxfb] ILabelDefaults Labels {get;set;}
   }

  public enum SizeConstraint
  {
    None,
    Maximum,
    Minimum,
    Horizontal,
    Vertical,
  }

  /// <summary>
  /// Default and Resize are distinct bits, so both together is 3.
  /// </summary>
  [Flags]
  public enum HandleTypes
  {
    Default=1,
    Resize=2,
  }

  public interface IFoldingView:VxaX,INotifyPropertyChanged
  {
    /// <summary>
    /// The Add and Remove methods come in pairs. Removing a handler needs a delegate equal to the
    /// one that was added.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName] void AddGroupCollapsedHandler( EventHandler<vxXj<zaldaNia.Graph.INode>> handler);
    [System.Runtime.CompilerServices.SpecialName] void RemoveGroupCollapsedHandler( EventHandler<vxXj<zaldaNia.Graph.INode>> handler);
    [System.Runtime.CompilerServices.SpecialName] void AddGroupExpandedHandler( EventHandler<vxXj<zaldaNia.Graph.INode>> handler);
    [System.Runtime.CompilerServices.SpecialName] void RemoveGroupExpandedHandler( EventHandler<vxXj<zaldaNia.Graph.INode>> handler);

    void Collapse([Fxfb] zaldaNia.Graph.INode groupNode);
    void Expand([Fxfb] zaldaNia.Graph.INode groupNode);
    bool IsExpanded([Fxfb] zaldaNia.Graph.INode groupNode);
    /// <summary>
    /// Constrained to class types implementing GxZi, and the result may be null.
    /// </summary>
    [CanBeNull] T GetMasterItem<T>([Fxfb] T item) where T : class, GxZi;
    bool IsDummy([Fxfb] GxZi item);
    [Fxfb] IEnumerable<txO9> GetMasterEdges([Fxfb] txO9 foldingEdge);
    [CanBeNull] T GetViewItem<T>([Fxfb] T item) where T : class, GxZi;
    void Dispose();
    /// <summary>
    /// All four parameters have defaults, so CreateGroupNode() with no arguments compiles. layout
    /// is a nullable RectD that defaults to null.
    /// </summary>
    [Fxfb] zaldaNia.Graph.INode CreateGroupNode([CanBeNull] zaldaNia.Graph.INode parent=default,[CanBeNull] RectD? layout=default,[Fxfb] Fxkm style=default,[CanBeNull] object tag=default);
  }

  public interface IGroupBoundsCalculator
  {
    /// <summary>
    /// Returns a RectD computed from the graph and the group node.
    /// </summary>
    zaldaNia.Geometry.RectD CalculateBounds([Fxfb] ox6I graph,[Fxfb] zaldaNia.Graph.INode groupNode);
  }
}
