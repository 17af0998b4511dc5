/*
 * Declares shared contracts: interfaces, enums and delegates with no bodies of their own, so all
 * behavior comes from the types that implement them. Many methods take a context object (ex9E,
 * rxOl, BxAn or IParseContext) as their first argument, so one implementation can serve many
 * callers. IStripe and IPort extend zxZu, GxZi, ILookup and ITagOwner, and IBend extends all of
 * these but zxZu. Items of these types can therefore be handled as GxZi, queried by type through
 * Lookup and tagged with any object. Several interfaces use pairs of add and remove methods in
 * place of C# events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security;
using System.Windows.Markup;
using System.Windows.Media;
using System.Xml.Linq;
using zaldaNia.Controls;
using zaldaNia.Controls.Input;
using zaldaNia.Geometry;
using INode = zaldaNia.Graph.INode;
namespace zxGs
{
/// <summary>
/// All sixteen pairs take the same handler type, EventHandler&lt;G3nO&gt;. The compiler therefore
/// cannot catch a handler that is added through one number and removed through another. Callers
/// must match the numbers themselves.
/// </summary>
public interface IEventSource
{
 [SpecialName]void AddHandler1(EventHandler<G3nO> eventHandler);
 [SpecialName]void RemoveHandler1(EventHandler<G3nO> eventHandler);
 [SpecialName]void AddHandler2(EventHandler<G3nO> eventHandler);
 [SpecialName]void RemoveHandler2(EventHandler<G3nO> eventHandler);
 [SpecialName]void AddHandler3(EventHandler<G3nO> eventHandler);
 [SpecialName]void RemoveHandler3(EventHandler<G3nO> eventHandler);
 [SpecialName]void AddHandler4(EventHandler<G3nO> eventHandler);
 [SpecialName]void RemoveHandler4(EventHandler<G3nO> eventHandler);
 [SpecialName]void AddHandler5(EventHandler<G3nO> eventHandler);
 [SpecialName]void RemoveHandler5(EventHandler<G3nO> eventHandler);
 [SpecialName]void AddHandler6(EventHandler<G3nO> eventHandler);
 [SpecialName]void RemoveHandler6(EventHandler<G3nO> eventHandler);
 [SpecialName]void AddHandler7(EventHandler<G3nO> eventHandler);
 [SpecialName]void RemoveHandler7(EventHandler<G3nO> eventHandler);
 [SpecialName]void AddHandler8(EventHandler<G3nO> eventHandler);
 [SpecialName]void RemoveHandler8(EventHandler<G3nO> eventHandler);
 [SpecialName]void AddHandler9(EventHandler<G3nO> eventHandler);
 [SpecialName]void RemoveHandler9(EventHandler<G3nO> eventHandler);
 [SpecialName]void AddHandler10(EventHandler<G3nO> eventHandler);
 [SpecialName]void RemoveHandler10(EventHandler<G3nO> eventHandler);
 [SpecialName]void AddHandler11(EventHandler<G3nO> eventHandler);
 [SpecialName]void RemoveHandler11(EventHandler<G3nO> eventHandler);
 [SpecialName]void AddHandler12(EventHandler<G3nO> eventHandler);
 [SpecialName]void RemoveHandler12(EventHandler<G3nO> eventHandler);
 [SpecialName]void AddHandler13(EventHandler<G3nO> eventHandler);
 [SpecialName]void RemoveHandler13(EventHandler<G3nO> eventHandler);
 [SpecialName]void AddHandler14(EventHandler<G3nO> eventHandler);
 [SpecialName]void RemoveHandler14(EventHandler<G3nO> eventHandler);
 [SpecialName]void AddHandler15(EventHandler<G3nO> eventHandler);
 [SpecialName]void RemoveHandler15(EventHandler<G3nO> eventHandler);
 [SpecialName]void AddHandler16(EventHandler<G3nO> eventHandler);
 [SpecialName]void RemoveHandler16(EventHandler<G3nO> eventHandler);
}
/// <summary>
/// Update receives a WPF Visual that already exists, together with a wxTR value.
/// IRenderContextVisualUpdater extends this interface with a Prepare step that takes a render
/// context.
/// </summary>
interface IVisualUpdater
{
 void Update([Fxfb]Visual visual,[Fxfb]wxTR data);
}
/// <summary>
/// The values are set explicitly and have a gap. A cast such as (HandleType)1 still compiles but
/// matches no named member.
/// </summary>
public enum HandleType
{
 Selection = 0,
 Resize = 3,
}
/// <summary>
/// The two-argument overloads ask for candidates at one end when the exsO at the other end is
/// known. The one-argument overloads ask without it.
/// </summary>
public interface IPortCandidateProvider
{
 [Fxfb]IEnumerable<exsO> GetSourcePortCandidates([Fxfb]ex9E context,[Fxfb]exsO target);
 [Fxfb]IEnumerable<exsO> GetTargetPortCandidates([Fxfb]ex9E context,[Fxfb]exsO source);
 [Fxfb]IEnumerable<exsO> GetSourcePortCandidates([Fxfb]ex9E context);
 [Fxfb]IEnumerable<exsO> GetTargetPortCandidates([Fxfb]ex9E context);
}
/// <summary>
/// RectD is returned by value, so an implementation cannot signal "no bounds" with null.
/// </summary>
public interface IBoundsProvider
{
 RectD GetBounds([Fxfb]rxOl context);
}
/// <summary>
/// The only member is None = 0, so any bitwise combination of the named values is still 0.
/// </summary>
[Flags]
public enum ItemFlags
{
 None = 0,
}
/// <summary>
/// The minimum and maximum are sizes only. The enclosed area is a full RectD, with a position as
/// well as a size.
/// </summary>
public interface INodeSizeConstraintProvider
{
 SizeD GetMinimumSize([Fxfb]INode node);
 SizeD GetMaximumSize([Fxfb]INode node);
 RectD GetMinimumEnclosedArea([Fxfb]INode node);
}
/// <summary>
/// The interface is generic over the item type. CreateSegment takes an index, a value and a second
/// item of the same type. Evaluate takes a segment, four coordinates and a flag.
/// </summary>
interface IItemMetrics<T>
{
 int GetSegmentCount(T item);
 double GetValue(T item,double position);
 double GetLength(T item);
 L34b CreateSegment(T item,int index,double value,T other);
 double Evaluate(L34b segment,double x1,double y1,double x2,double y2,bool flag);
 bool IsEnabled();
}
/// <summary>
/// Both methods have identical parameter lists: the state, the folding view, a view node and a
/// master node.
/// </summary>
public interface IFolderNodeConverter
{
 void InitializeFolderNode([Fxfb]N3SU state,[Fxfb]o3Ps foldingView,[Fxfb]INode viewNode,[Fxfb]INode masterNode);
 void UpdateFolderNodeState([Fxfb]N3SU state,[Fxfb]o3Ps foldingView,[Fxfb]INode viewNode,[Fxfb]INode masterNode);
}
/// <summary>
/// AddFoldingEdge is marked CanBeNull. Initialize and Update receive the master edges as an IList,
/// so one folding edge is given a list of master edges rather than a single one.
/// </summary>
public interface IFoldingEdgeConverter
{
 [CanBeNull]txO9 AddFoldingEdge([Fxfb]i3Pm factory,[Fxfb]o3Ps foldingView,[Fxfb]txO9 masterEdge,[Fxfb]INode source,bool sourceIsCollapsed,[Fxfb]INode target,bool targetIsCollapsed);
 void InitializeFoldingEdge([Fxfb]M3Pn state,[Fxfb]o3Ps foldingView,[Fxfb]txO9 foldingEdge,[Fxfb]IList<txO9> masterEdges);
 void UpdateFoldingEdge([Fxfb]M3Pn state,[Fxfb]o3Ps foldingView,[Fxfb]txO9 foldingEdge,[Fxfb]IList<txO9> masterEdges);
}
public interface IStripe:zxZu,GxZi,ILookup,ITagOwner
{
 InsetsD Insets{get;}
 [Fxfb]GxoV Layout{get;}
 [Fxfb]kxly Style{get;}
}
/// <summary>
/// Both methods take the stripe and the kxly style as separate arguments, so the style passed may
/// differ from stripe.Style.
/// </summary>
public interface IStripeStyleRenderer
{
 [Obfuscation(StripAfterObfuscation = false,Exclude=true),Fxfb]mx2Q GetVisualCreator([Fxfb]IStripe stripe,[Fxfb]kxly style);
 [Obfuscation(StripAfterObfuscation = false,Exclude=true),Fxfb]ILookup GetContext([Fxfb]IStripe stripe,[Fxfb]kxly style);
}
public interface IShapeGeometry
{
 /// <summary>
 /// The result is a nullable PointD computed from a point assumed inside and a point assumed
 /// outside the shape. Callers must handle the no-value case.
 /// </summary>
 [CanBeNull]PointD? GetIntersection(PointD inner,PointD outer);
 bool IsInside(PointD location);
 [CanBeNull]dxfu GetOutline();
}
/// <summary>
/// The tag is read-write and typed as object, so callers cast it to whatever type they stored.
/// </summary>
public interface ITagOwner
{
 [CanBeNull]
 object Tag
 {
  get;
  set;
 }
}
public interface IBendValidator
{
 bool IsValid([Fxfb]ex9E context,[Fxfb]IBend bend);
}
/// <summary>
/// TDataItem is contravariant and TResult is covariant. For example, a converter from object to
/// string can be assigned to DataItemConverter&lt;string, object&gt;.
/// </summary>
[CanBeNull]
public delegate TResult DataItemConverter<in TDataItem,out TResult>([Fxfb]TDataItem dataItem);
public interface IArrowOwner
{
 [Fxfb]IArrow SourceArrow{get;}
 [Fxfb]IArrow TargetArrow{get;}
}
/// <summary>
/// SetPath receives the points as an array together with separate source and target locations.
/// IsValidIndex and SetValue address an edge position by integer index.
/// </summary>
interface IEdgePathUpdater
{
 void SetEdgePath(ox6I graph,txO9 edge,jxy3[] points,PointD sourceLocation,PointD targetLocation);
 void ResetEdge(ox6I graph,txO9 edge);
 bool IsValidIndex(txO9 edge,int index);
 void SetValue(ox6I graph,txO9 edge,int index,double value);
}
/// <summary>
/// Maps in both directions between prefixes and namespaces. Only the prefix argument may be null;
/// both results are marked CanBeNull.
/// </summary>
public interface INamespaceResolver
{
 [CanBeNull]string GetPrefixOfNamespace([Fxfb]string ns);
 [CanBeNull]string GetNamespaceOfPrefix([CanBeNull]string prefix);
}
/// <summary>
/// Every method takes the node and its Fxkm style together, so one renderer instance can serve many
/// node and style pairs.
/// </summary>
public interface INodeStyleRenderer
{
 [Fxfb]IShapeGeometry GetShapeGeometry([Fxfb]INode node,[Fxfb]Fxkm style);
 [Fxfb,Obfuscation(StripAfterObfuscation = false,Exclude=true)]mx2Q GetVisualCreator([Fxfb]INode node,[Fxfb]Fxkm style);
 [Fxfb,Obfuscation(StripAfterObfuscation = false,Exclude=true)]IBoundsProvider GetBoundsProvider([Fxfb]INode node,[Fxfb]Fxkm style);
 [Fxfb,Obfuscation(StripAfterObfuscation = false,Exclude=true)]v3CP GetVisibilityTestable([Fxfb]INode node,[Fxfb]Fxkm style);
 [Fxfb,Obfuscation(StripAfterObfuscation = false,Exclude=true)]ix1k GetHitTestable([Fxfb]INode node,[Fxfb]Fxkm style);
 [Fxfb,Obfuscation(StripAfterObfuscation = false,Exclude=true)]ixDF GetMarqueeTestable([Fxfb]INode node,[Fxfb]Fxkm style);
 [Fxfb,Obfuscation(StripAfterObfuscation = false,Exclude=true)]ILookup GetContext([Fxfb]INode node,[Fxfb]Fxkm style);
}
/// <summary>
/// Has the same shape as IChangeListenerSource below; only the type argument of J37Y differs.
/// </summary>
interface IUpdateListenerSource
{
 void AddListener([Fxfb]J37Y<f3Uj> listener);
 void RemoveListener([Fxfb]J37Y<f3Uj> listener);
}
public interface INodeInsetsProvider
{
 InsetsD GetInsets([Fxfb]INode node);
}
public enum Policy
{
 Default = 0,
}
public enum ShapeKind
{
 Rectangle = 1,
 Custom = 7,
}
interface IEntryFactory
{
 /// <summary>
 /// The converter parameter is optional and defaults to null when omitted.
 /// </summary>
 [Fxfb]k3gA CreateEntry<TItem>(string key,string label,IEnumerable<TItem> items,C3gT<TItem> converter = null);
 void AddEntry(ExXi entry);
 [Fxfb]k3gA CreateEntry(string key,string label);
}
public interface IEdgeEditPolicy
{
 dx7Y GetHandle([Fxfb]ex9E context,[Fxfb]txO9 edge,int index);
 /// <summary>
 /// The sourceEnd flag selects which end of the edge is asked about.
 /// </summary>
 bool IsEnabled([Fxfb]ex9E context,[Fxfb]txO9 edge,bool sourceEnd);
 bool CanReconnect([Fxfb]ex9E context,[Fxfb]txO9 edge);
 void Reconnect([Fxfb]ex9E context,[Fxfb]ox6I graph,[Fxfb]txO9 edge);
}
public interface IBendCreator
{
 /// <summary>
 /// Returns an int rather than the created item.
 /// </summary>
 int CreateBend([Fxfb]ex9E context,[Fxfb]ox6I graph,[Fxfb]txO9 edge,PointD location);
}
/// <summary>
/// The anchor coordinates can be set one at a time. The direction vector, by contrast, is set only
/// through SetVector as an x and y pair.
/// </summary>
public interface IMutableOrientedRectangle:qxot,fxog,Gxh4
{
 double AnchorX
 {
  get;
  set;
 }
 double AnchorY
 {
  get;
  set;
 }
 void SetVector(double x,double y);
}
public enum SizeMode
{
 Auto = 0,
}
public delegate void NodeLayoutChangedHandler([Fxfb]object source,[Fxfb]INode node,RectD oldLayout);
/// <summary>
/// The class constraint lets an implementation return null as a reference. dropTarget is marked
/// CanBeNull, so a drop outside any GxZi must be handled.
/// </summary>
[CanBeNull]
public delegate TItem ItemDropHandler<TItem>([Fxfb]ex9E context,[Fxfb]ox6I graph,[Fxfb]TItem draggedItem,[CanBeNull]GxZi dropTarget,PointD dropLocation)where TItem:class;
delegate void ItemCallback(xV8z item);
public interface INodeLayoutChangeHandler
{
 void HandleChange([Fxfb]Tx9x context,[Fxfb]QxOc args,RectD oldLayout,[Fxfb]INode node);
}
public interface IPathGeometry
{
 /// <summary>
 /// One overload takes a ratio over the whole path. The other takes a segment index plus a ratio
 /// within that segment. Both return a nullable p3Ts.
 /// </summary>
 [CanBeNull]p3Ts? GetTangent(double ratio);
 [CanBeNull]p3Ts? GetTangent(int segmentIndex,double ratio);
 int GetSegmentCount();
 [CanBeNull]dxfu GetPath();
}
public interface IHandleProvider
{
 [Fxfb]IEnumerable<sxO6> GetHandles([Fxfb]ex9E context);
}
/// <summary>
/// The model itself is an ILookup, while GetContext returns a separate ILookup for one label and
/// parameter pair.
/// </summary>
public interface ILabelModel:ILookup
{
 [Fxfb]qxot GetGeometry([Fxfb]sxyv label,[Fxfb]ILabelModelParameter layoutParameter);
 [Fxfb]ILabelModelParameter CreateDefaultParameter();
 [Fxfb]ILookup GetContext([Fxfb]sxyv label,[Fxfb]ILabelModelParameter layoutParameter);
}
/// <summary>
/// The underlying type is byte, and the six members run consecutively from 0 to 5.
/// </summary>
[Obfuscation(StripAfterObfuscation = false,Exclude = false)]
public enum KeyScope:byte
{
 [Obfuscation(StripAfterObfuscation = false,Exclude=true)]All = 0,
 [Obfuscation(StripAfterObfuscation = false,Exclude=true)]Node = 1,
 [Obfuscation(StripAfterObfuscation = false,Exclude=true)]Edge = 2,
 [Obfuscation(StripAfterObfuscation = false,Exclude=true)]Graph = 3,
 [Obfuscation(StripAfterObfuscation = false,Exclude=true)]Port = 4,
 [Obfuscation(StripAfterObfuscation = false,Exclude=true)]Graphml = 5,
}
/// <summary>
/// The overload is chosen by the static type of the second argument. A variable declared as INode
/// reaches the node overload even if the object also implements other item interfaces.
/// </summary>
public interface IIdAcceptor
{
 void StoreId([Fxfb]IParseContext context,[Fxfb]ox6I graph,[Fxfb]string id);
 void StoreId([Fxfb]IParseContext context,[Fxfb]INode node,[Fxfb]string id);
 void StoreId([Fxfb]IParseContext context,[Fxfb]txO9 edge,[Fxfb]string id);
 void StoreId([Fxfb]IParseContext context,[Fxfb]IPort port,[Fxfb]string id);
}
public interface IShapeDecoration
{
 ShapeKind GetShapeKind([Fxfb]BxAn context);
 CgJ5 GetAppearance([Fxfb]BxAn context);
 double GetLength([Fxfb]BxAn context);
 /// <summary>
 /// Length and crop length are queried separately, so a decoration may trim the path by a different
 /// amount than it draws.
 /// </summary>
 double GetCropLength([Fxfb]BxAn context);
 void Render([Fxfb]BxAn context,[Fxfb]dxfu path,PointD anchor,PointD direction,double scale);
}
/// <summary>
/// Extends px8l and accepts another px8l as its successor, so instances can be linked into a chain.
/// </summary>
public interface IChainElement:px8l
{
 void SetNext([Fxfb]px8l next);
}
public interface ILabelParameterFinder
{
 [Fxfb]ILabelModelParameter FindBestParameter([Fxfb]sxyv label,[Fxfb]ILabelModel model,[Fxfb]qxot layout);
}
/// <summary>
/// The per-object methods accept null as the user object. IsDirty instead checks a specific DV0m
/// against a render context.
/// </summary>
public interface ICanvasObjectDescriptor
{
 [Fxfb]mx2Q GetVisualCreator([CanBeNull]object forUserObject);
 bool IsDirty([Fxfb]rxOl context,[Fxfb]DV0m canvasObject);
 [Fxfb]IBoundsProvider GetBoundsProvider([CanBeNull]object forUserObject);
 [Fxfb]v3CP GetVisibilityTestable([CanBeNull]object forUserObject);
 [Fxfb]ix1k GetHitTestable([CanBeNull]object forUserObject);
}
/// <summary>
/// Extends ICloneable, so a parameter can be copied through Clone, which returns object and needs a
/// cast.
/// </summary>
public interface ILabelModelParameter:ICloneable
{
 bool Supports([Fxfb]sxyv label);
}
public interface IBendFinder
{
 [CanBeNull]IBend GetBendAt([Fxfb]ex9E context,PointD location);
 [Fxfb]IEnumerable<IBend> GetBendsInside([Fxfb]ex9E context,RectD rectangle);
}
public delegate bool LocationPredicate(ex9E context,PointD location);
/// <summary>
/// Combines one selection model over all GxZi items with five typed models, each for one kind of
/// item.
/// </summary>
public interface IGraphSelection:ISelectionModel<GxZi>,IEnumerable<GxZi>,IEnumerable
{
 [Fxfb]ISelectionModel<INode> SelectedNodes{get;}
 [Fxfb]ISelectionModel<sxyv> SelectedLabels{get;}
 [Fxfb]ISelectionModel<txO9> SelectedEdges{get;}
 [Fxfb]ISelectionModel<IPort> SelectedPorts{get;}
 [Fxfb]ISelectionModel<IBend> SelectedBends{get;}
}
public interface IIdResolver
{
 [CanBeNull]INode ResolveNode([Fxfb]IParseContext context,[Fxfb]string id);
 [CanBeNull]ox6I ResolveGraph([Fxfb]IParseContext context,[Fxfb]string id);
 /// <summary>
 /// A port is resolved from its owner's id plus its own id, while the other items need only one id.
 /// </summary>
 [CanBeNull]IPort ResolvePort([Fxfb]IParseContext context,[Fxfb]string ownerId,[Fxfb]string id);
 [CanBeNull]txO9 ResolveEdge([Fxfb]IParseContext context,[Fxfb]string id);
}
interface IRenderContextVisualUpdater:IVisualUpdater
{
 void Prepare([Fxfb]BxAn context,[Fxfb]Visual visual);
}
[Flags]
public enum RotationFlags
{
 Fixed = 0,
}
[Fxfb]
public delegate object DataItemSelector<in TDataItem>([Fxfb]TDataItem dataItem);
/// <summary>
/// SetSelected sets both states through one bool. Count is read-only.
/// </summary>
public interface ISelectionModel<T>:IEnumerable<T>,IEnumerable
{
 bool IsSelected([Fxfb]T item);
 void SetSelected([Fxfb]T item,bool selected);
 int Count
 {
  get;
 }
 void Clear();
}
/// <summary>
/// Tags may be null on input and output. Styles and layout parameters are not marked CanBeNull.
/// </summary>
interface ITableItemCopier
{
 [CanBeNull]object CopyStripeTag([CanBeNull]object tag,[Fxfb]IStripe stripe);
 [Fxfb]kxly CopyStripeStyle([Fxfb]kxly style,[Fxfb]IStripe stripe);
 [Fxfb]ILabelModelParameter CopyLabelLayoutParameter([Fxfb]ILabelModelParameter layoutParameter,[Fxfb]sxyv label);
 [Fxfb]ILabelStyle CopyLabelStyle([Fxfb]ILabelStyle style,[Fxfb]sxyv label);
 [CanBeNull]object CopyLabelTag([CanBeNull]object tag,[Fxfb]sxyv label);
}
public interface ILookup
{
 /// <summary>
 /// Queries by Type and returns object, so callers cast the result and must handle the CanBeNull
 /// case.
 /// </summary>
 [CanBeNull]object Lookup([Fxfb]Type type);
}
interface IChangeListenerSource
{
 void AddListener(J37Y<F31w> listener);
 void RemoveListener(J37Y<F31w> listener);
}
[CanBeNull]
public delegate INode NodeCreationCallback([Fxfb]ex9E context,[Fxfb]ox6I graph,PointD location,[CanBeNull]INode parent);
[CanBeNull]
public delegate TValue ValueFactory<TKey,TValue>([Fxfb]TKey key);
public interface ICanvasObjectInstaller
{
 [Obfuscation(StripAfterObfuscation = false,Exclude=true),CanBeNull]DV0m AddCanvasObject([Fxfb]rxOl context,[Fxfb]uVeZ group,[CanBeNull]object item);
}
/// <summary>
/// Each button is a distinct power of two, so buttons combine bitwise. For example, Left | Right is
/// 3, and (value &amp; MouseButtons.Middle) != 0 tests for the middle button.
/// </summary>
[Flags]
public enum MouseButtons
{
 None = 0,
 Left = 1,
 Right = 2,
 Middle = 4,
 X1 = 8,
 X2 = 16,
}
/// <summary>
/// The WPF ValueSerializer attribute names F35e as the type used to convert arrows to and from
/// markup strings.
/// </summary>
[ValueSerializer(typeof(F35e))]
public interface IArrow
{
 double Length{get;}
 double CropLength{get;}
 [Fxfb]mx2Q GetVisualCreator([Fxfb]txO9 edge,bool atSource,PointD anchor,PointD direction);
 [Fxfb]IBoundsProvider GetBoundsProvider([Fxfb]txO9 edge,bool atSource,PointD anchor,PointD direction);
}
public interface IItemCollector
{
 void Add([Fxfb]GxZi item);
}
public interface IBend:GxZi,ILookup,ITagOwner
{
 [CanBeNull]txO9 Owner{get;}
 [Fxfb]jxy3 Location{get;}
}
public interface ILabelStyle:ICloneable
{
 [Fxfb]bxTa Renderer{get;}
}
public interface ITable:ILookup
{
 /// <summary>
 /// The DefaultValue attribute declares "0" as the default for Insets, converted through the type
 /// converter of InsetsD.
 /// </summary>
 [DefaultValue(typeof(InsetsD),"0")]InsetsD Insets{get;set;}
 [Fxfb]GxoV Layout{get;}
 [Fxfb]sxyv AddLabel([Fxfb]IStripe owner,[Fxfb]string text,[CanBeNull]ILabelModelParameter layoutParameter = null,[CanBeNull]ILabelStyle style = null,[CanBeNull]SizeD? preferredSize = null,[CanBeNull]object tag = null);
 void SetLabelText([Fxfb]sxyv label,[Fxfb]string text);
 void Remove([Fxfb]sxyv label);
 void SetLabelPreferredSize([Fxfb]sxyv label,SizeD preferredSize);
 void SetLabelLayoutParameter([Fxfb]sxyv label,[Fxfb]ILabelModelParameter layoutParameter);
 void SetStyle([Fxfb]sxyv label,[Fxfb]ILabelStyle style);
 [SpecialName]void AddLabelAddedHandler(EventHandler<vxXj<sxyv>> eventHandler);
 [SpecialName]void RemoveLabelAddedHandler(EventHandler<vxXj<sxyv>> eventHandler);
 [SpecialName]void AddLabelRemovedHandler(EventHandler<ExXQ> eventHandler);
 [SpecialName]void RemoveLabelRemovedHandler(EventHandler<ExXQ> eventHandler);
 [SpecialName]void AddLabelChangedHandler(EventHandler<vxXj<sxyv>> eventHandler);
 [SpecialName]void RemoveLabelChangedHandler(EventHandler<vxXj<sxyv>> eventHandler);
 /// <summary>
 /// Every parameter except owner is optional and defaults to null. A caller passing only the owner
 /// leaves height, minimum height, insets, style, tag and index to the implementation.
 /// </summary>
 [Fxfb]uxTH CreateRow([CanBeNull]uxTH owner,[CanBeNull]double? height = null,[CanBeNull]double? minHeight = null,[CanBeNull]InsetsD? insets = null,[CanBeNull]kxly style = null,[CanBeNull]object tag = null,[CanBeNull]int? index = null);
 [Fxfb]kxHu CreateColumn([CanBeNull]kxHu owner,[CanBeNull]double? width = null,[CanBeNull]double? minWidth = null,[CanBeNull]InsetsD? insets = null,[CanBeNull]kxly style = null,[CanBeNull]object tag = null,[CanBeNull]int? index = null);
 [SpecialName]void AddStripeChangedHandler(EventHandler<vxXj<IStripe>> eventHandler);
 [SpecialName]void RemoveStripeChangedHandler(EventHandler<vxXj<IStripe>> eventHandler);
 [SpecialName]void AddStripeAddedHandler(EventHandler<CxXl> eventHandler);
 [SpecialName]void RemoveStripeAddedHandler(EventHandler<CxXl> eventHandler);
 void SetSize([Fxfb]IStripe stripe,double size);
 void SetMinimumSize([Fxfb]IStripe stripe,double minimumSize);
 void SetStripeInsets([Fxfb]IStripe stripe,InsetsD insets);
 void SetStyle([Fxfb]IStripe stripe,[Fxfb]kxly style);
 [SpecialName]void AddStripeRemovedHandler(EventHandler<CxXl> eventHandler);
 [SpecialName]void RemoveStripeRemovedHandler(EventHandler<CxXl> eventHandler);
 /// <summary>
 /// The row and column overloads take an optional index, which defaults to null when omitted.
 /// </summary>
 void SetParent([Fxfb]uxTH owner,[Fxfb]uxTH row,[CanBeNull]int? index = null);
 void SetParent([Fxfb]kxHu owner,[Fxfb]kxHu column,[CanBeNull]int? index = null);
 void Remove([Fxfb]IStripe stripe);
}
delegate void EventCallback(EVfP source,nVfk args);
public interface ICanvasExporter
{
 /// <summary>
 /// Marked SecurityCritical, and it writes to a caller-supplied Stream.
 /// </summary>
 [SecurityCritical]void Export([Fxfb]CanvasControl canvas,[Fxfb]Stream stream);
}
/// <summary>
/// Most methods return IXmlWriter so calls can be chained. Flush and WriteEndDocument return void
/// and end a chain.
/// </summary>
public interface IXmlWriter
{
 [Fxfb]IXmlWriter WriteComment([Fxfb]string comment);
 void Flush();
 [Fxfb]IXmlWriter WriteStartElement([CanBeNull]string prefix,[Fxfb]string localName,[CanBeNull]string ns);
 [Fxfb]IXmlWriter WriteStartElement([Fxfb]string localName,[CanBeNull]string ns);
 [Fxfb]IXmlWriter WriteAttribute([CanBeNull]string prefix,[Fxfb]string localName,[CanBeNull]string ns,[Fxfb]string value);
 [Fxfb]IXmlWriter WriteDocumentFragment([Fxfb]XDocument fragment);
 [Fxfb]IXmlWriter WriteProcessingInstruction([Fxfb]string target,[Fxfb]string data);
 [Fxfb]IXmlWriter WriteCData([Fxfb]string content);
 [Fxfb]IXmlWriter WriteEndElement();
 [Fxfb]IXmlWriter WriteStartDocument();
 void WriteEndDocument();
 [Fxfb]IXmlWriter WriteString([Fxfb]string s);
}
/// <summary>
/// All three methods share the same context argument. IsValidTarget and Move take the same target
/// description (new parent, index and iS8X position).
/// </summary>
public interface IStripeMoveHandler
{
 bool CanMove([Fxfb]ex9E context,[Fxfb]IStripe stripe);
 bool IsValidTarget([Fxfb]ex9E context,[Fxfb]IStripe stripe,[Fxfb]IStripe newParent,int index,iS8X position);
 void Move([Fxfb]ex9E context,[Fxfb]IStripe movedStripe,[Fxfb]IStripe newParent,int index,iS8X position);
}
public interface IMarkupExtensionConverter
{
 bool CanConvert([Fxfb]exai context,[Fxfb]object value);
 [Fxfb]MarkupExtension Convert([Fxfb]exai context,[Fxfb]object value);
}
public interface IPort:zxZu,GxZi,ILookup,ITagOwner
{
 [CanBeNull]Lx9w Owner{get;}
 [Fxfb]uxZs Style{get;}
}
public interface IParseContext:ILookup
{
 [CanBeNull]T GetCurrent<T>();
 /// <summary>
 /// The key is typed SxfK&lt;T&gt;, so the result type follows from the key without a cast.
 /// </summary>
 [CanBeNull]T GetProperty<T>([Fxfb]SxfK<T> key);
 /// <summary>
 /// The context is passed explicitly as an argument even though the method is called on a context.
 /// </summary>
 [CanBeNull]T Deserialize<T>([Fxfb]IParseContext context,[Fxfb]XObject targetNode);
}
[CanBeNull]
public delegate object LookupCallback([Fxfb]object subject,[Fxfb]Type type);
[Flags]
public enum ChangeFlags
{
 None = 0,
}
public interface IBendLocationChangeHandler
{
 void HandleChange([Fxfb]Tx9x context,[Fxfb]QxOc args,PointD oldLocation,[Fxfb]IBend bend);
}
public interface IReshapeHandleProvider
{
 /// <summary>
 /// Returns a HandlePositions value that GetHandle accepts back as the position to fetch.
 /// </summary>
 HandlePositions GetAvailableHandles([Fxfb]ex9E context);
 [Fxfb]sxO6 GetHandle([Fxfb]ex9E context,HandlePositions position);
}
interface IStyleFactory
{
 ExDs EdgeStyle{get;set;}
 [Fxfb]Fxkm CreateNodeStyle1();
 [Fxfb]Fxkm CreateNodeStyle2();
 [Fxfb]Fxkm CreateNodeStyle3();
 [Fxfb]Fxkm CreateNodeStyle4();
 [Fxfb]ILabelStyle CreateLabelStyle1();
 [Fxfb]ILabelStyle CreateLabelStyle2();
}
/// <summary>
/// Mappers are stored under an arbitrary tag object. GetMapper names TKey and TValue at the call,
/// and metadata is kept per tag alongside each mapper.
/// </summary>
public interface IMapperRegistry
{
 [CanBeNull]V3BR<TKey,TValue> GetMapper<TKey,TValue>([Fxfb]object tag);
 void AddMapper<TKey,TValue>([Fxfb]object tag,[Fxfb]V3BR<TKey,TValue> mapper);
 void RemoveMapper([Fxfb]object tag);
 [CanBeNull]y3Bj GetMetadata([Fxfb]object tag);
 void SetMetadata([Fxfb]object tag,[Fxfb]y3Bj metadata);
}
public interface IStateProvider
{
 [SpecialName]
 BVWJ GetState();
}
/// <summary>
/// This is not a flags enum. The ten values run consecutively from 0 to 9 and each denotes a single
/// kind, so values are compared, not combined.
/// </summary>
public enum MouseEventKind
{
 None = 0,
 Moved = 1,
 Dragged = 2,
 Pressed = 3,
 Released = 4,
 Entered = 5,
 Exited = 6,
 WheelTurned = 7,
 Clicked = 8,
 LostCapture = 9,
}
}
