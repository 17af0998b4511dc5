/*
 * Declares contracts only, with no behaviour, across three namespaces: parsing and writing XAML
 * for GraphML, rendering styles for nodes, edges, labels and ports, and hooks for interactive
 * editing. Each style interface exposes a Renderer, which is an IItemRendererFactory that answers
 * visual, bounds, visibility, hit-test, marquee and context queries for one item and style pair.
 * Edge and node renderers add geometry queries, and arrows from an IArrowPair feed
 * IEdgePathCropper, which crops an edge path in place. The input contracts pass an
 * IInputModeContext or ActionContext on every call and return candidates, handles, indices or new
 * graph items.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.jalsaTro.GraphML.Xaml;
using zaldaNia.jalsaTro.GraphML.Parser;
using zaldaNia.jalsaTro.GraphML.Writer;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Input;
using zaldaNia.jalsaTro.GraphML;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Model;
namespace zaldaNia.jalsaTro.GraphML.Xaml
{
	/// <summary>
	/// CanParseExtension lets a caller test a string before calling ParseExtension, whose result is
	/// annotated as never null.
	/// </summary>
	public interface IMarkupExtensionParser
	{
		[NotNull]
		MarkupExtension ParseExtension([NotNull] string extensionString, [NotNull] IParseContext context);
		bool CanParseExtension([NotNull] string extensionString, [NotNull] IParseContext context);
	}
	/// <summary>
	/// The three RegisterNamespace overloads map an XML namespace to a type, to a CLR namespace in
	/// an assembly, or to one with a fixed prefix as well; LookupXmlPrefix may return null when no
	/// prefix is known for a namespace URI.
	/// </summary>
	public interface IXamlNamespaceWriter
	{
		[NotNull]
		string GetXmlTypeName([NotNull] IWriteContext context, [NotNull] Type t);
		[CanBeNull]
		string LookupXmlPrefix([NotNull] IWriteContext context, [NotNull] string nsUri);
		void RegisterNamespace(string ns, Type type);
		void RegisterNamespace(string xmlNs, string clrNS, Assembly assembly);
		void RegisterNamespace(string xmlNs, string prefix, string clrNS, Assembly assembly);
	}
	/// <summary>
	/// GetType turns an XML namespace and tag name into a CLR type, or null; registration works
	/// either for a whole CLR namespace in an assembly or for a single tag bound to one type.
	/// </summary>
	public interface IXamlTypeResolver
	{
		[CanBeNull]
		Type GetType(string xmlNamespace, string tagName);
		void RegisterNamespace(string xmlNamespace, string clrNamespace, Assembly assembly);
		void RegisterNamespace(string xamlNamespace, string xamlTagName, Type t);
	}
	/// <summary>
	/// Prefix-to-namespace lookup that runs in both directions.
	/// </summary>
	public interface INamespacePrefixMap
	{
		string GetPrefixOfNamespace(string ns);
		string GetNamespaceOfPrefix(string prefix);
	}
}
namespace zaldaNia.jalsaTro.UI.Drawing
{
	/// <summary>
	/// Adds CreateEdgeGeometry to the generic factory, giving tangent and segment access to the
	/// rendered edge path.
	/// </summary>
	public interface IEdgeStyleRenderer : IItemRendererFactory<IEdge, IEdgeStyle>
	{
		[NotNull]
		IEdgePathGeometry CreateEdgeGeometry(IEdge edge, IEdgeStyle style);
	}
	/// <summary>
	/// Decorates the Wrapped style; the button is placed with a label model parameter, and
	/// ButtonStyle may be null.
	/// </summary>
	public interface IButtonedNodeStyle : INodeStyle
	{
		[NotNull]
		INodeStyle Wrapped { get; }
		[NotNull]
		ILabelModelParameter ButtonLocationParameter { get; }
		InsetsD Insets { get; }
		[CanBeNull]
		System.Windows.Style ButtonStyle { get; }
	}
	public interface IPanelNodeStyle : INodeStyle
	{
		InsetsD Insets { get; }
		Color Color { get; }
		Color LabelInsetsColor { get; }
	}
	public interface IInsetsProvider<T>
	{
		InsetsD GetInsets(T item);
	}
	/// <summary>
	/// The nullable GetIntersection result lets an implementation report that the line from inner
	/// to outer never meets the outline; GetOutline may also return null.
	/// </summary>
	public interface IShapeGeometry
	{
		PointD? GetIntersection(PointD inner, PointD outer);
		bool IsInside(PointD point);
		[CanBeNull]
		BridgePath GetOutline();
	}
	/// <summary>
	/// Length and CropLength are separate values, so how far the edge path is shortened need not
	/// equal the drawn arrow length; both the visual and the bounds are computed from the same end
	/// flag, anchor and direction.
	/// </summary>
	public interface IArrow
	{
		double Length { get; }
		double CropLength { get; }
		[NotNull]
		IVisualCreator CreateArrowVisual(IEdge edge, bool atSource, PointD anchor, PointD direction);
		[NotNull]
		IBoundsProvider GetBoundsProvider(IEdge edge, bool atSource, PointD anchor, PointD direction);
	}
	/// <summary>
	/// Restricted to reference-type model items; StyleTag may be null, while the tag provider and
	/// context lookup are annotated non-null.
	/// </summary>
	public interface IStyleWithTag<TModelItem> : IItemStyle<TModelItem> where TModelItem : class, IModelItem
	{
		[CanBeNull]
		object StyleTag { get; }
		[NotNull]
		ITagProvider UserTagProvider { get; }
		[NotNull]
		ILookup ContextLookup { get; }
	}
	public interface IEdgeSegmentStyle : IStyleWithTag<IEdge>, IEdgeStyle
	{
		[NotNull]
		EdgeSegmentControl CreateControl([CanBeNull] ICanvasDrawingContext ctx, [NotNull] IEdge edge);
		[NotNull]
		IEdgeStyle PathStyle { get; }
		double SegmentThickness { get; }
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		bool AutoFlip { get; }
	}
	public interface ILabelStyle : IItemStyle<ILabel>
	{
		[NotNull]
		ILabelRenderer Renderer { get; }
	}
	public interface INodeStyleRenderer : IItemRendererFactory<INode, INodeStyle>
	{
		[NotNull]
		IShapeGeometry GetShapeGeometry([NotNull] INode node, [NotNull] INodeStyle style);
	}
	public interface IPortBrushStyle : IPortStyleBase
	{
		Brush Brush { get; }
	}
	public interface IEdgeStyle : IItemStyle<IEdge>
	{
		[NotNull]
		IEdgeStyleRenderer Renderer { get; }
	}
	public interface IShapeNodeOutlineStyle : IUIElementStyle<INode>, INodeStyle
	{
		System.Windows.Shapes.Shape OutlineShape { get; }
		InsetsD Insets { get; }
	}
	public interface ICircleNodeStyle : INodeStyle
	{
		InsetsD Insets { get; }
		Brush Brush { get; }
		Pen Pen { get; }
		double Radius { get; }
		bool IsFilled { get; }
	}
	public interface ILabelTextStyle : ILabelStyle
	{
		Typeface Typeface { get; }
		Brush TextBrush { get; }
		bool AutoFlip { get; }
		Pen BackgroundPen { get; }
		Brush BackgroundBrush { get; }
		VerticalAlignment VerticalTextAlignment { get; }
		TypefaceFormat TypefaceFormat { get; }
		bool ClipText { get; }
	}
	public interface ILabelRenderer : IItemRendererFactory<ILabel, ILabelStyle>
	{
		SizeD GetPreferredSize(ILabel label, ILabelStyle style);
	}
	public interface IControlNodeStyle : IStyleWithTag<INode>, INodeStyle
	{
		[NotNull]
		NodeControl CreateControl([CanBeNull] ICanvasDrawingContext ctx, [NotNull] INode node);
		InsetsD Insets { get; }
		SizeD MinimumSize { get; }
		[CanBeNull]
		System.Windows.Shapes.Shape OutlineShape { get; }
	}
	/// <summary>
	/// edgePath is passed by ref, so an implementation may replace the path instance rather than
	/// only change it.
	/// </summary>
	public interface IEdgePathCropper
	{
		void CropEdgePath(IEdge edge, bool atSource, IArrow arrow, ref BridgePath edgePath);
	}
	public interface IShapeNodeStyle : INodeStyle
	{
		Pen Pen { get; }
		Brush Brush { get; }
		ShapeNodeShape Shape { get; }
	}
	public interface IArrowPair
	{
		[NotNull]
		IArrow SourceArrow { get; }
		[NotNull]
		IArrow TargetArrow { get; }
	}
	public interface IArrowedEdgeStyle : IEdgeStyle, IArrowPair
	{
		Pen Pen { get; }
		double Height { get; }
		bool Ratio { get; }
	}
	public interface IImageNodeStyle : INodeStyle
	{
		ImageSource Image { get; }
		System.Windows.Shapes.Shape OutlineShape { get; }
	}
	public interface INodeStyle : IItemStyle<INode>
	{
		[NotNull]
		INodeStyleRenderer Renderer { get; }
	}
	public interface IPortStyle : IStyleWithTag<IPort>, IPortStyleBase
	{
		[NotNull]
		PortControl CreateControl([CanBeNull] ICanvasDrawingContext ctx, [NotNull] IPort port);
		[CanBeNull]
		System.Windows.Shapes.Shape OutlineShape { get; }
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		SizeD RenderSize { get; set; }
	}
	public interface IPortStyleBase : IItemStyle<IPort>
	{
		[NotNull]
		IPortRenderer Renderer { get; }
	}
	public interface IEdgePathSegmentStyle : IUIElementStyle<IEdge>, IEdgeStyle
	{
		IEdgeStyle PathStyle { get; }
		double SegmentWidth { get; }
	}
	/// <summary>
	/// Also raises property-change notifications, so a listener can react when the background style
	/// or table provider changes.
	/// </summary>
	public interface ITableNodeStyle : INodeStyle, INotifyPropertyChanged
	{
		INodeStyle BackgroundStyle { get; }
		ITableResolver TableProvider { get; }
	}
	/// <summary>
	/// The six queries are each resolved per item and style pair, and every result is annotated
	/// non-null, so callers do not null-check them.
	/// </summary>
	public interface IItemRendererFactory<TModelItem, TStyle> where TModelItem : IModelItem where TStyle : IItemStyle<TModelItem>
	{
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		[NotNull]
		IVisualCreator GetVisualCreator(TModelItem item, TStyle style);
		[NotNull]
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		IBoundsProvider GetBoundsProvider(TModelItem item, TStyle style);
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		[NotNull]
		IVisibilityTest GetVisibilityTest(TModelItem item, TStyle style);
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		[NotNull]
		IHitTestable GetHitTestable(TModelItem item, TStyle style);
		[NotNull]
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		IBoxSelectable GetMarqueeTestable(TModelItem item, TStyle style);
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		[NotNull]
		IContextLookup GetContext(TModelItem item, TStyle style);
	}
	public interface ILabelOutlineStyle : IUIElementStyle<ILabel>, ILabelStyle
	{
		bool AutoFlip { get; }
		System.Windows.Shapes.Shape OutlineShape { get; }
	}
	public interface IEdgeSmoothingStyle : IEdgeStyle, IArrowPair
	{
		Pen Pen { get; }
		double Smoothing { get; }
	}
	public interface ILabelControlStyle : IStyleWithTag<ILabel>, ILabelStyle
	{
		[NotNull]
		LabelControl CreateControl([CanBeNull] ICanvasDrawingContext ctx, [NotNull] ILabel label);
		[CanBeNull]
		System.Windows.Shapes.Shape OutlineShape { get; }
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		bool AutoFlip { get; }
	}
	/// <summary>
	/// FindTable may return null when a node has no table; CanAssignTable is the check for
	/// attaching a given table.
	/// </summary>
	public interface ITableResolver
	{
		[CanBeNull]
		ITable FindTable(INode node, IContextLookup context);
		bool CanAssignTable(INode node, ITable table, IContextLookup context);
	}
	public interface IIconLabelStyle : ILabelStyle
	{
		[NotNull]
		ImageSource Icon { get; }
		SizeD IconSize { get; }
		[NotNull]
		ILabelModelParameter IconPlacement { get; }
		[NotNull]
		ILabelStyle InnerStyle { get; }
		InsetsD InnerStyleInsets { get; }
		bool AutoFlip { get; }
	}
	/// <summary>
	/// Computes a group node's bounds from the node hierarchy passed in, not from state held by the
	/// calculator.
	/// </summary>
	public interface IGroupBoundsCalculator
	{
		RectD CalculateBounds(ITreeModel<INode> hierarchy, INode groupNode);
	}
	/// <summary>
	/// TrySetTag returns false instead of throwing when a tag cannot be stored; GetTag may return
	/// null.
	/// </summary>
	public interface ITagProvider
	{
		[CanBeNull]
		object GetTag(IModelItem forItem, IContextLookup context);
		bool TrySetTag(IModelItem forItem, object newTag, IContextLookup context);
	}
	public interface IRoundedShadowStyle : INodeStyle
	{
		double Inset { get; }
		double Radius { get; }
		Color Color { get; }
		/// <summary>
		/// One of only two settable properties in these contracts, the other being the port
		/// RenderSize.
		/// </summary>
		bool IsShadowVisible { get; set; }
	}
	/// <summary>
	/// Explicit values 0 to 2, with Mixed as the third option beside pure view or world
	/// coordinates.
	/// </summary>
	public enum CoordinateSpace
	{
		ViewCoordinates = 0,
		WorldCoordinates = 1,
		Mixed = 2,
	}
	public interface IPortRenderSizeStyle : IUIElementStyle<IPort>, IPortStyleBase
	{
		Size RenderSize { get; }
	}
	/// <summary>
	/// The ratio overload works along the whole path, while the indexed overload works within one
	/// segment counted by GetSegmentCount; the bool result reports whether the out point and
	/// tangent are valid.
	/// </summary>
	public interface IEdgePathGeometry
	{
		bool GetTangent(double ratio, out PointD p, out PointD tangent);
		bool GetTangent(int segmentIndex, double ratio, out PointD p, out PointD tangent);
		int GetSegmentCount();
		[CanBeNull]
		BridgePath GetPath();
	}
	public interface IPathNodeStyle : INodeStyle
	{
		BridgePath Path { get; }
		Brush Brush { get; }
		Pen Pen { get; }
	}
}
namespace zaldaNia.jalsaTro.UI.Input
{
	public interface IEdgeTargetResolver
	{
		[CanBeNull]
		IHandle ResolveEdgeTarget([NotNull] IInputModeContext context, [NotNull] IEdge edge, bool sourceHandle);
	}
	/// <summary>
	/// Invalid has the explicit value 3, after the three real placement modes.
	/// </summary>
	public enum ChildInsertMode
	{
		AddChild = 0,
		InsertBefore = 1,
		InsertAfter = 2,
		Invalid = 3,
	}
	public interface IBendDragListener
	{
		void OnBendDragged([NotNull] ActionContext context, [NotNull] IInputEventArgs args, PointD suggestedLocation, [NotNull] IBend bend);
	}
	/// <summary>
	/// Receives the dragged node and its proposed layout and returns the node that results.
	/// </summary>
	public delegate INode NodeCreationCallback(
		[NotNull] IInputModeContext context, 
		[NotNull] IGraph graph, 
		[NotNull] INode draggedNode, 
		RectD newNodeLayout);
	/// <summary>
	/// Orientation is asked per segment index; the move checks are split into one for an edge end
	/// and one for a whole segment.
	/// </summary>
	public interface IEdgeSegmentEditor
	{
		SegmentOrientation GetSegmentOrientation([NotNull] IInputModeContext inputModeContext, [NotNull] IEdge edge, int segmentIndex);
		bool CanMoveEnd([NotNull] IInputModeContext inputModeContext, [NotNull] IEdge edge, [NotNull] bool sourceEnd);
		bool CanMoveSegment([NotNull] IInputModeContext inputModeContext, [NotNull] IEdge edge);
		void ApplySegmentMove([NotNull] IInputModeContext inputModeContext, [NotNull] IGraph graph, [NotNull] IEdge edge);
	}
	public interface ICandidateProvider
	{
		[NotNull]
		IEnumerable<IPortCandidate> GetPreferredCandidates([NotNull] IInputModeContext context);
		[NotNull]
		IEnumerable<IPortCandidate> GetAllCandidates([NotNull] IInputModeContext context);
	}
	/// <summary>
	/// May return null, so the caller must handle the case where no edge is created.
	/// </summary>
	[CanBeNull]
	public delegate IEdge EdgeCreationCallback(
		[NotNull] IInputModeContext ctx, 
		[NotNull] IGraph graph, 
		[NotNull] INode sourceNode, 
		[NotNull] INode targetNode, 
		[NotNull] IEdgeStyle style);
	public enum SnapOverlapMode
	{
		Never = 0,
		Union = 1,
		Always = 2,
	}
	/// <summary>
	/// Composite members are bit unions: LinearMove 3 is 1|2, NonLinearMove 12 is 4|8, MovementX 5
	/// is LinearMoveX|NonLinearMoveX, and MovementY 10 is 2|8. Fixed is 0, so HasFlag(Fixed) is
	/// true for every value, and a test must compare with equality instead.
	/// </summary>
	[Flags]
	public enum MovementConstraint
	{
		Fixed = 0,
		LinearMoveX = 1,
		LinearMoveY = 2,
		LinearMove = 3,
		NonLinearMoveX = 4,
		NonLinearMoveY = 8,
		NonLinearMove = 12,
		MovementX = 5,
		MovementY = 10,
	}
	public interface IBendFinder
	{
		[CanBeNull]
		IBend FindBend(PointD location, [NotNull] ICanvasContext ctx);
		[NotNull]
		IEnumerable<IBend> FindBendsInBox(RectD box, [NotNull] ICanvasContext ctx);
	}
	/// <summary>
	/// Center is 16, Vertical is Left|Center|Right = 4+16+8 = 28, Horizontal is Top|Center|Bottom =
	/// 1+16+2 = 19, and All is 28|19 = 31, which sets all five single bits.
	/// </summary>
	[Flags]
	public enum AnchorAlignment
	{
		None = 0,
		Top = 1,
		Bottom = 2,
		Left = 4,
		Right = 8,
		Center = 0x00000010,
		Vertical = Left | Center | Right,
		Horizontal = Top | Center | Bottom,
		All = Vertical | Horizontal,
	}
	/// <summary>
	/// Values start at 1, so default(SegmentOrientation), which is 0, matches no named member.
	/// </summary>
	public enum SegmentOrientation
	{
		Horizontal = 1,
		Vertical = 2,
		NonOrthogonal = 3,
	}
	/// <summary>
	/// Same shape as EdgeCreationCallback, but connects two ports rather than two nodes, and may
	/// also return null.
	/// </summary>
	[CanBeNull]
	public delegate IEdge PortEdgeCreationCallback(
		[NotNull] IInputModeContext ctx, 
		[NotNull] IGraph graph, 
		[NotNull] IPort sourcePort, 
		[NotNull] IPort targetPort, 
		[NotNull] IEdgeStyle style);
	[CanBeNull]
	public delegate INode NodeAtLocationFinder(
		[NotNull] IInputModeContext context, 
		[NotNull] IGraph graph, 
		PointD location);
	/// <summary>
	/// GetInstance may return null when no port exists yet, while CreateInstance always yields one;
	/// WithLocation returns a candidate bound to a concrete point, which matters when Validity is
	/// Dynamic.
	/// </summary>
	public interface IPortCandidate
	{
		[CanBeNull]
		object CandidateTag { get; }
		CandidateValidity Validity { get; }
		[NotNull]
		IPortCandidate WithLocation([NotNull] IInputModeContext inputModeContext, PointD location);
		[NotNull]
		IPortLocationModelParameter LocationModelParameter { get; }
		[NotNull]
		ICandidateOwner Owner { get; }
		[CanBeNull]
		IPort GetInstance();
		[NotNull]
		IPort CreateInstance([NotNull] IInputModeContext inputModeContext);
	}
	/// <summary>
	/// Returns an index for the given location on the edge, computed from the graph and context
	/// passed in.
	/// </summary>
	public interface IInsertIndexProvider
	{
		int GetInsertIndex(IInputModeContext context, IGraph graph, IEdge edge, PointD location);
	}
	public interface IPortParameterProvider
	{
		[NotNull]
		IEnumerable<IPortLocationModelParameter> GetParameters([NotNull] IPort port, [NotNull] IPortLocationModel model);
	}
	/// <summary>
	/// newParent may be null in IsValidParent and Reparent, so moving a node to no parent goes
	/// through the same calls.
	/// </summary>
	public interface IReparentHandler
	{
		bool IsReparentGesture([NotNull] IInputModeContext context, [NotNull] INode node);
		bool CanReparent([NotNull] IInputModeContext context, [NotNull] INode node);
		bool IsValidParent([NotNull] IInputModeContext context, [NotNull] INode node, [CanBeNull] INode newParent);
		void Reparent([NotNull] IInputModeContext context, [NotNull] INode node, [CanBeNull] INode newParent);
	}
	public interface IPortDragListener
	{
		void OnPortDragged([NotNull] ActionContext context, [NotNull] IInputEventArgs args, PointD suggestedLocation, [NotNull] IPort port);
	}
	public enum LayoutOrientation
	{
		Horizontal=0,
		Vertical=1
	}
	/// <summary>
	/// Dynamic stands apart from Valid and Invalid, for candidates whose validity is not fixed in
	/// advance.
	/// </summary>
	public enum CandidateValidity
	{
		Valid=0,
		Invalid=1,
		Dynamic=2
	}
	/// <summary>
	/// InitializeSnapping and SnapBendDrag take the movement infos, while FinishSnapping takes only
	/// the context and edge, so any state needed at the end must be kept by the implementation.
	/// </summary>
	public interface IBendSnapper
	{
		void InitializeSnapping([NotNull] ActionContext context, [NotNull] IMovementInfo[] movementInfos, [NotNull] IEdge edge);
		void SnapBendDrag([NotNull] ActionContext context, [NotNull] IInputEventArgs args, [NotNull] IMovementInfo[] movementInfos, [NotNull] IEdge edge);
		void FinishSnapping([NotNull] ActionContext context, [NotNull] IEdge edge);
	}
}
