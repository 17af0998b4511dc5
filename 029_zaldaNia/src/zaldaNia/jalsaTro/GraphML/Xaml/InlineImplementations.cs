/*
 * Declares contracts, with no implementations, in three namespaces: XAML type resolution and
 * markup-extension reading and writing for GraphML, style and renderer contracts for drawing
 * nodes, edges, labels and ports, and input contracts for reparenting, drag feedback, port
 * candidates and bend lookup. Each style interface exposes a non-null Renderer, and IStyleRenderer
 * hands out the visual creator, bounds, visibility, hit, marquee and lookup objects for one item
 * and style pair. The CanBeNull and NotNull annotations mark which results callers must check and
 * which arguments may be null. The enums and delegates at the end give the shared vocabulary of
 * directions, movement flags, candidate validity and factory callbacks used by the input
 * interfaces.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Shapes;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Input;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.GraphML.Xaml {
	/// <summary>
	/// GetType is annotated CanBeNull, so a caller must handle an XML namespace and tag pair that
	/// resolves to no CLR type. The two AddMapping overloads register either a whole XML namespace
	/// against a CLR namespace in an assembly, or a single tag name against one Type.
	/// </summary>
	public interface IXamlTypeResolver {
		[CanBeNull]
		Type GetType(string xmlNamespace, string tagName);

		void AddMapping(string xmlNamespace, string clrNamespace,
			System.Reflection.Assembly assembly);

		void AddMapping(string xamlNamespace, string xamlTagName, Type t);
	}

	/// <summary>
	/// SerializeMarkupExtension is annotated to return a non-null string, and
	/// CanSerializeMarkupExtension takes the same context and extension, so the check and the
	/// serialization are made against identical arguments.
	/// </summary>
	public interface IMarkupExtensionSerializer {
		[NotNull]
		string SerializeMarkupExtension([NotNull] Writer.IWriteContext context, [NotNull] MarkupExtension extension);

		bool CanSerializeMarkupExtension([NotNull] Writer.IWriteContext context, [NotNull] MarkupExtension extension);
	}

	/// <summary>
	/// GetXmlNamespace must return a namespace for every type passed in, while GetClrNamespace may
	/// return null for an XML namespace URI with no registered mapping. Of the three AddMapping
	/// overloads, only the four-argument one also takes a prefix.
	/// </summary>
	public interface IXamlNamespaceRegistry {
		[NotNull]
		string GetXmlNamespace([NotNull] Writer.IWriteContext context, [NotNull] Type t);

		[CanBeNull]
		string GetClrNamespace([NotNull] Writer.IWriteContext context, [NotNull] string nsUri);

		void AddMapping(string ns, Type type);
		void AddMapping(string xmlNs, string clrNS, System.Reflection.Assembly assembly);

		void AddMapping(string xmlNs, string prefix, string clrNS,
			System.Reflection.Assembly assembly);
	}

	public interface INamespacePrefixMap {
		string GetPrefixOfNamespace(string ns);
		string GetNamespaceOfPrefix(string prefix);
	}

	/// <summary>
	/// Mirrors IMarkupExtensionSerializer for reading: both methods take the raw extension text and
	/// a parse context, and a successful parse must return a non-null MarkupExtension.
	/// </summary>
	public interface IMarkupExtensionParser {
		[NotNull]
		MarkupExtension ParseMarkupExtension([NotNull] string extensionString, [NotNull] Parser.IParseContext context);

		bool CanParseMarkupExtension([NotNull] string extensionString, [NotNull] Parser.IParseContext context);
	}
}

namespace zaldaNia.jalsaTro.UI.Drawing {
	public interface IPortStyle : IStyle<IPort> {
		[NotNull]
		IPortStyleRenderer Renderer { get; }
	}

	/// <summary>
	/// Both GetTangent overloads report a point and a tangent through out parameters plus a bool;
	/// C# requires an implementation to assign both outs even when it returns false. The second
	/// overload takes a segment index, which relates to the count from GetSegmentCount. GetPath may
	/// return null.
	/// </summary>
	public interface IPathGeometry {
		bool GetTangent(double ratio, out PointD p, out PointD tangent);
		bool GetTangent(int segmentIndex, double ratio, out PointD p, out PointD tangent);
		int GetSegmentCount();

		[CanBeNull]
		DrawingVisual GetPath();
	}

	/// <summary>
	/// CreatePortVisual accepts a null drawing context but requires a port. RenderSize has a
	/// setter, unlike most style properties here, so the size can be written from outside the
	/// style.
	/// </summary>
	public interface IPortVisualStyle : IStyleContext<IPort>, IPortStyle {
		[NotNull]
		PortControl CreatePortVisual([CanBeNull] CanvasDrawingContext ctx, [NotNull] IPort port);

		[CanBeNull]
		Shape OutlineShape { get; }

		[System.Reflection.Obfuscation(Exclude = true)]
		SizeD RenderSize { get; set; }
	}

	public interface ILabelStyleRenderer : IStyleRenderer<ILabel, ILabelStyle> {
		SizeD GetPreferredSize(ILabel label, ILabelStyle style);
	}

	/// <summary>
	/// CreateVisualCreator and GetBoundsProvider take the same edge, end flag, anchor and
	/// direction, so an arrow's drawn visual and its reported bounds are computed from identical
	/// inputs; both results are annotated non-null.
	/// </summary>
	public interface IArrow {
		double Length { get; }
		double CropLength { get; }
		[NotNull]
		IVisualCreator CreateVisualCreator(IEdge edge, bool atSource, PointD anchor, PointD direction);

		[NotNull]
		IBoundsProvider GetBoundsProvider(IEdge edge, bool atSource,
			PointD anchor, PointD direction);
	}

	/// <summary>
	/// Node renderers add shape geometry on top of the generic renderer members; both the node and
	/// the style passed in must be non-null.
	/// </summary>
	public interface INodeStyleRenderer : IStyleRenderer<INode, INodeStyle> {
		[NotNull]
		IShapeGeometry GetShapeGeometry([NotNull] INode node, [NotNull] INodeStyle style);
	}

	public interface IRoundedNodeStyle : INodeStyle {
		InsetsD Insets { get; }
		System.Windows.Media.Brush Brush { get; }
		System.Windows.Media.Pen Pen { get; }
		double Radius { get; }

		bool IsFilled { get; }
	}

	public interface IGroupBoundsCalculator {
		RectD CalculateBounds(ITreeModel<INode> hierarchy, INode groupNode);
	}

	/// <summary>
	/// The constraint TStyle : IStyle&lt;TModelItem&gt; ties a renderer to the style type of the
	/// same item kind, as INodeStyleRenderer does with INode and INodeStyle. Every one of the six
	/// getters is annotated non-null, so an implementation must return an object even when it has
	/// nothing to draw or test.
	/// </summary>
	public interface IStyleRenderer<TModelItem, TStyle>
		where TModelItem : IModelItem
		where TStyle : IStyle<TModelItem> {
		[System.Reflection.Obfuscation(Exclude = true)]
		[NotNull]
		IVisualCreator GetVisualCreator(TModelItem item, TStyle style);

		[NotNull]
		[System.Reflection.Obfuscation(Exclude = true)]
		IBoundsProvider GetBoundsProvider(TModelItem item, TStyle style);

		[System.Reflection.Obfuscation(Exclude = true)]
		[NotNull]
		IVisibilityTest GetVisibilityTest(TModelItem item, TStyle style);

		[System.Reflection.Obfuscation(Exclude = true)]
		[NotNull]
		IHitTestable GetHitTestable(TModelItem item, TStyle style);

		[NotNull]
		[System.Reflection.Obfuscation(Exclude = true)]
		IMarqueeTestable GetMarqueeTestable(TModelItem item, TStyle style);

		[System.Reflection.Obfuscation(Exclude = true)]
		[NotNull]
		ILookup GetContext(TModelItem item, TStyle style);
	}

	public interface IImageNodeStyle : INodeStyle {
		System.Windows.Media.ImageSource Image { get; }
		Shape OutlineShape { get; }
	}

	/// <summary>
	/// Decorates another node style: Wrapped is required, while ButtonStyle may be null.
	/// </summary>
	public interface IButtonDecoratedNodeStyle : INodeStyle {
		[NotNull]
		INodeStyle Wrapped { get; }

		[NotNull]
		ILabelModel ButtonLocationParameter { get; }

		InsetsD Insets { get; }

		[CanBeNull]
		System.Windows.Style ButtonStyle { get; }
	}

	public interface IEdgeStyle : IStyle<IEdge> {
		[NotNull]
		IEdgeStyleRenderer Renderer { get; }
	}

	/// <summary>
	/// Combines an icon with an inner label style; Icon, IconPlacement and InnerStyle are all
	/// non-null, and InnerStyleInsets gives the inner style's insets.
	/// </summary>
	public interface ILabelIconStyle : ILabelStyle {
		[NotNull]
		System.Windows.Media.ImageSource Icon { get; }

		SizeD IconSize { get; }

		[NotNull]
		ILabelModel IconPlacement { get; }

		[NotNull]
		ILabelStyle InnerStyle { get; }
		InsetsD InnerStyleInsets { get; }
		bool AutoFlip { get; }
	}

	/// <summary>
	/// Combines an edge style with IEdgeArrows, so a smooth polyline style also supplies non-null
	/// source and target arrows.
	/// </summary>
	public interface ISmoothPolylineEdgeStyle : IEdgeStyle, IEdgeArrows {
		System.Windows.Media.Pen Pen { get; }
		double Smoothing { get; }
	}

	public interface ILabelVisualStyle : IStyleContext<ILabel>, ILabelStyle {
		[NotNull]
		LabelControl CreateLabelVisual([CanBeNull] CanvasDrawingContext ctx, [NotNull] ILabel label);

		[CanBeNull]
		Shape OutlineShape { get; }

		[System.Reflection.Obfuscation(Exclude = true)]
		bool AutoFlip { get; }
	}

	public interface INodeShapeStyle : INodeStyle {
		System.Windows.Media.Pen Pen { get; }
		System.Windows.Media.Brush Brush { get; }
		ShapeNodeShape Shape { get; }
	}

	public interface INodeStyle : IStyle<INode> {
		[NotNull]
		INodeStyleRenderer Renderer { get; }
	}

	public interface IEdgeArrows {
		[NotNull]
		IArrow SourceArrow { get; }

		[NotNull]
		IArrow TargetArrow { get; }
	}

	/// <summary>
	/// CreatePathGeometry returns the IPathGeometry declared above, which gives callers the segment
	/// count, tangent and path queries for an edge.
	/// </summary>
	public interface IEdgeStyleRenderer : IStyleRenderer<IEdge, IEdgeStyle> {
		[NotNull]
		IPathGeometry CreatePathGeometry(IEdge edge, IEdgeStyle style);
	}

	public interface INodeUIElementStyle : IUIElementStyle<INode>, INodeStyle {
		Shape OutlineShape { get; }

		InsetsD Insets { get; }
	}

	public interface IInsetsProvider<T> {
		InsetsD GetInsets(T item);
	}

	public interface IInsetsColorNodeStyle : INodeStyle {
		InsetsD Insets { get; }
		System.Windows.Media.Color Color { get; }
		System.Windows.Media.Color LabelInsetsColor { get; }
	}

	/// <summary>
	/// GetUserTag may return null; TrySetUserTag reports through its bool whether the tag was set,
	/// rather than throwing.
	/// </summary>
	public interface IUserTagProvider {
		[CanBeNull]
		object GetUserTag(IModelItem forItem, ILookup context);

		bool TrySetUserTag(IModelItem forItem, object newTag, ILookup context);
	}

	public interface ILabelTextStyle : ILabelStyle {
		System.Windows.Media.Typeface Typeface { get; }
		System.Windows.Media.Brush TextBrush { get; }
		bool AutoFlip { get; }
		System.Windows.Media.Pen BackgroundPen { get; }
		System.Windows.Media.Brush BackgroundBrush { get; }
		VerticalAlignment VerticalTextAlignment { get; }
		TypefaceFormat TypefaceFormat { get; }
		bool ClipText { get; }
	}

	public interface ILabelUIElementStyle :
		IUIElementStyle<ILabel>,
		ILabelStyle {
		bool AutoFlip { get; }
		Shape OutlineShape { get; }
	}

	public interface IEdgeSegmentStyle : IUIElementStyle<IEdge>, IEdgeStyle {
		IEdgeStyle PathStyle { get; }
		double SegmentWidth { get; }
	}

	public interface ILabelStyle : IStyle<ILabel> {
		[NotNull]
		ILabelStyleRenderer Renderer { get; }
	}

	public enum CoordinateMode {
		ViewCoordinates,
		WorldCoordinates,
		Mixed
	}

	/// <summary>
	/// GetTable may return null for a node; TrySetTable reports success through its bool.
	/// </summary>
	public interface ITableProvider {
		[CanBeNull]
		ITable GetTable(INode node, ILookup context);

		bool TrySetTable(INode node, ITable table, ILookup context);
	}

	public interface IPathNodeStyle : INodeStyle {
		DrawingVisual Path { get; }
		System.Windows.Media.Brush Brush { get; }
		System.Windows.Media.Pen Pen { get; }
	}

	public interface IBrushPortStyle : IPortStyle {
		System.Windows.Media.Brush Brush { get; }
	}

	/// <summary>
	/// edgePath is passed by ref, so an implementation may replace the caller's DrawingVisual with
	/// a different instance, not only modify it.
	/// </summary>
	public interface IArrowPathAdjuster {
		void AdjustEdgePath(IEdge edge, bool atSource, IArrow arrow,
			ref DrawingVisual edgePath);
	}

	public interface INodeVisualStyle : IStyleContext<INode>, INodeStyle {
		[NotNull]
		NodeControl CreateNodeVisual([CanBeNull] CanvasDrawingContext ctx, [NotNull] INode node);

		InsetsD Insets { get; }
		SizeD MinimumSize { get; }

		[CanBeNull]
		Shape OutlineShape { get; }
	}

	public interface IArrowEdgeStyle : IEdgeStyle, IEdgeArrows {
		System.Windows.Media.Pen Pen { get; }
		double Height { get; }
		bool Ratio { get; }
	}

	public interface IInsetRadiusNodeStyle : INodeStyle {
		double Inset { get; }

		double Radius { get; }

		System.Windows.Media.Color Color { get; }

		bool IsClipped { get; set; }
	}

	public interface IPortUIElementStyle : IUIElementStyle<IPort>, IPortStyle {
		Size RenderSize { get; }
	}

	public interface IEdgeSegmentVisualStyle : IStyleContext<IEdge>, IEdgeStyle {
		[NotNull]
		EdgeSegmentControl CreateEdgeSegmentVisual([CanBeNull] CanvasDrawingContext ctx, [NotNull] IEdge edge);

		[NotNull]
		IEdgeStyle PathStyle { get; }
		double SegmentThickness { get; }

		[System.Reflection.Obfuscation(Exclude = true)]
		bool AutoFlip { get; }
	}

	/// <summary>
	/// GetIntersection returns a nullable PointD, so callers must handle the case where no point
	/// comes back; GetOutline may also return null.
	/// </summary>
	public interface IShapeGeometry {
		PointD? GetIntersection(PointD inner, PointD outer);

		bool IsInside(PointD point);

		[CanBeNull]
		DrawingVisual GetOutline();
	}

	/// <summary>
	/// The class constraint limits the item type to reference types. StyleTag may be null, while
	/// UserTagProvider and ContextLookup must always be supplied.
	/// </summary>
	public interface IStyleContext<TModelItem> : IStyle<TModelItem>
		where TModelItem : class, IModelItem {
		[CanBeNull]
		object StyleTag { get; }

		[NotNull]
		IUserTagProvider UserTagProvider { get; }

		[NotNull]
		IChainedLookup ContextLookup { get; }
	}

	/// <summary>
	/// Extends INotifyPropertyChanged, so listeners can subscribe to changes of properties such as
	/// BackgroundStyle or TableProvider.
	/// </summary>
	public interface ITableNodeStyle : INodeStyle, System.ComponentModel.INotifyPropertyChanged {
		INodeStyle BackgroundStyle { get; }
		ITableProvider TableProvider { get; }
	}
}

namespace zaldaNia.jalsaTro.UI.Input {
	/// <summary>
	/// newParent is annotated CanBeNull in IsValidParent and Reparent, so null is an allowed target
	/// parent and implementations must accept it.
	/// </summary>
	public interface IReparentHandler {
		bool IsReparentGesture([NotNull] IInputModeContext context, [NotNull] INode node);
		bool CanReparent([NotNull] IInputModeContext context, [NotNull] INode node);
		bool IsValidParent([NotNull] IInputModeContext context, [NotNull] INode node, [CanBeNull] INode newParent);

		void Reparent([NotNull] IInputModeContext context, [NotNull] INode node,
			[CanBeNull] INode newParent);
	}

	/// <summary>
	/// A NodeLocator may return null when no node is found at the location.
	/// </summary>
	[CanBeNull]
	public delegate INode NodeLocator([NotNull] IInputModeContext context, [NotNull] IGraphModel graph,
		PointD location);

	/// <summary>
	/// Unlike IReparentHandler, newParent is annotated NotNull here, and the target position is
	/// given by an index together with a ChildInsertMode.
	/// </summary>
	public interface IStripeReparentHandler {
		bool CanReparent([NotNull] IInputModeContext context, [NotNull] IStripe stripe);

		bool IsValidParent([NotNull] IInputModeContext context, [NotNull] IStripe stripe, [NotNull] IStripe newParent, int index,
			ChildInsertMode gesture);

		void Reparent([NotNull] IInputModeContext context, [NotNull] IStripe movedStripe, [NotNull] IStripe newParent,
			int index, ChildInsertMode gesture);
	}

	public interface INodeDragFeedback {
		void ShowDragFeedback([NotNull] IDragContext context, [NotNull] IInputEventArgs args,
			RectD suggestedLayout, [NotNull] INode node);
	}

	public interface IPortDragFeedback {
		void ShowDragFeedback([NotNull] IDragContext context, [NotNull] IInputEventArgs args,
			PointD suggestedLocation, [NotNull] IPort port);
	}

	/// <summary>
	/// None is the first member and has value 0, so default(NavigationDirection) is None.
	/// </summary>
	public enum NavigationDirection {
		None,
		Left,
		Right,
		Up,
		Down,
		Parent,
		Child
	}

	public interface IEdgeDropPriorityProvider {
		int GetDropPriority(IInputModeContext context, IGraphModel graph, IEdge edge, PointD location);
	}

	/// <summary>
	/// Both methods are annotated non-null, so a provider with no candidates returns an empty
	/// sequence rather than null.
	/// </summary>
	public interface IPortCandidateProvider {
		[NotNull]
		IEnumerable<IPortCandidate> GetIncomingCandidates([NotNull] IInputModeContext context);

		[NotNull]
		IEnumerable<IPortCandidate> GetOutgoingCandidates([NotNull] IInputModeContext context);
	}

	public enum LineOrientation {
		Horizontal,
		Vertical
	}

	/// <summary>
	/// GetInstance may return null, while CreateInstance must return a port. CreateCandidateAt
	/// returns a candidate for the given location, which makes it relevant when Validity is
	/// Dynamic.
	/// </summary>
	public interface IPortCandidate {
		[CanBeNull]
		object CandidateTag { get; }

		CandidateValidity Validity { get; }

		[NotNull]
		IPortCandidate CreateCandidateAt([NotNull] IInputModeContext inputModeContext, PointD location);

		[NotNull]
		IPortLocationParameter LocationModelParameter { get; }

		[NotNull]
		IPortOwner Owner { get; }

		[CanBeNull]
		IPort GetInstance();

		[NotNull]
		IPort CreateInstance([NotNull] IInputModeContext inputModeContext);
	}

	/// <summary>
	/// Offers three overload pairs: candidates relative to an opposite candidate, relative to an
	/// existing edge, or from the context alone; every result is annotated non-null.
	/// </summary>
	public interface IPortCandidateSelector {
		[NotNull]
		IEnumerable<IPortCandidate> GetIncomingCandidates([NotNull] IInputModeContext context,
			[NotNull] IPortCandidate target);

		[NotNull]
		IEnumerable<IPortCandidate> GetOutgoingCandidates([NotNull] IInputModeContext context,
			[NotNull] IPortCandidate source);

		[NotNull]
		IEnumerable<IPortCandidate> GetIncomingCandidates([NotNull] IInputModeContext context, [NotNull] IEdge edge);
		[NotNull]
		IEnumerable<IPortCandidate> GetOutgoingCandidates([NotNull] IInputModeContext context, [NotNull] IEdge edge);
		[NotNull]
		IEnumerable<IPortCandidate> GetIncomingCandidates([NotNull] IInputModeContext context);
		[NotNull]
		IEnumerable<IPortCandidate> GetOutgoingCandidates([NotNull] IInputModeContext context);
	}

	/// <summary>
	/// Numbering starts at 1, so default(SegmentOrientation), value 0, matches no named member.
	/// </summary>
	public enum SegmentOrientation {
		Horizontal = 1,
		Vertical = 2,
		NonOrthogonal = 3
	}

	/// <summary>
	/// Members combine bitwise: LinearMove is 1|2 = 3, NonLinearMove is 4|8 = 12, MovementX is 1|4
	/// = 5 and MovementY is 2|8 = 10. Fixed is 0, and Enum.HasFlag(Fixed) returns true for every
	/// value, so test for Fixed by equality.
	/// </summary>
	[Flags]
	public enum MovementMode {
		Fixed = 0,
		LinearMoveX = 1,
		LinearMoveY = 2,
		LinearMove = LinearMoveX | LinearMoveY,
		NonLinearMoveX = 4,
		NonLinearMoveY = 8,
		NonLinearMove = NonLinearMoveX | NonLinearMoveY,
		MovementX = LinearMoveX | NonLinearMoveX,
		MovementY = LinearMoveY | NonLinearMoveY
	}

	public interface IItemMoveHandler {
		void HandleItemMove([NotNull] IDragContext context, [NotNull] IMoveEventArgs args,
			[NotNull] IModelItem item);
	}

	public interface IPortParameterProvider {
		[NotNull]
		IEnumerable<IPortLocationParameter> GetParameters([NotNull] IPort port,
			[NotNull] IPortLocationModel model);
	}

	/// <summary>
	/// EditLabel and AddLabel return a bool together with the label through an out parameter.
	/// </summary>
	public interface ILabelInputHandler {
		bool EditLabel([NotNull] IInputModeContext inputModeContext, out ILabel label);
		bool AddLabel([NotNull] IInputModeContext inputModeContext, out ILabel label);

		void ConfigureTextEditor([NotNull] IInputModeContext context,
			[NotNull] TextEditorInputMode mode, [NotNull] ILabel label);
	}

	public interface IBendDragFeedback {
		void ShowDragFeedback([NotNull] IDragContext context, [NotNull] IInputEventArgs args,
			PointD suggestedLocation, [NotNull] IBend bend);
	}

	/// <summary>
	/// FindBendAt may return null when no bend is hit, while FindBends is annotated to return a
	/// sequence, never null.
	/// </summary>
	public interface IBendFinder {
		[CanBeNull]
		IBend FindBendAt(PointD location, [NotNull] zaldaNia.Canvas.IHitTestContext ctx);

		[NotNull]
		IEnumerable<IBend> FindBends(RectD box, [NotNull] zaldaNia.Canvas.IHitTestContext ctx);
	}

	/// <summary>
	/// North has value 0 and is therefore default(CompassDirection).
	/// </summary>
	public enum CompassDirection {
		North,
		East,
		South,
		West
	}

	/// <summary>
	/// An EdgeFactory may return null, and all of its arguments, including the style, are annotated
	/// non-null.
	/// </summary>
	[CanBeNull]
	public delegate IEdge EdgeFactory([NotNull] IInputModeContext ctx, [NotNull] IGraphModel graph,
		[NotNull] INode sourceNode, [NotNull] INode targetNode, [NotNull] IEdgeStyle style);

	/// <summary>
	/// Valid has value 0, so an unassigned CandidateValidity reads as Valid.
	/// </summary>
	public enum CandidateValidity {
		Valid,
		Invalid,
		Dynamic
	}
}
