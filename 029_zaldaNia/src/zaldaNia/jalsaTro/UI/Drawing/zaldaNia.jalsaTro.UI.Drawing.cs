/*
 * Contracts that split drawing of graph items into styles and renderers. Each node, edge, label
 * and port style exposes a non-null renderer. The renderer, given an item together with its style,
 * supplies the visual creator, bounds, visibility test, hit test, marquee test and lookup context.
 * Specialised renderers add node shape geometry, edge path geometry or label preferred size.
 * Arrows, arrow croppers and path geometry describe edge ends and tangents. The control-based
 * styles create WPF controls for nodes, labels, ports and edge segments.
 */
using System.Windows.Shapes;
using System.Windows.Media;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using System.Windows;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Markup;
using System.Reflection;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Model;
using PathGeometry = zaldaNia.Canvas.Drawing.PathGeometry;

namespace zaldaNia.jalsaTro.UI.Drawing
{
	public interface IBackgroundTableStyle : INodeStyle, INotifyPropertyChanged
	{
		INodeStyle BackgroundStyle
		{
			get;
		}
		ITableProvider TableProvider
		{
			get;
		}
	}
	/// <summary>
	/// Length and CropLength are separate values, so an arrow can take up a different amount of
	/// space than the amount cut from the edge path. Both methods take atSource to pick the edge
	/// end, plus the anchor point and direction there.
	/// </summary>
	public interface IArrow
	{
		double Length
		{
			get;
		}
		double CropLength
		{
			get;
		}
		[NotNull]
		IVisualCreator CreateVisual(IEdge edge, bool atSource, PointD anchor, PointD direction);
		[NotNull]
		IBoundsProvider GetBoundsProvider(IEdge edge, bool atSource, PointD anchor, PointD direction);
	}
	public interface IEdgeStyle : IVisualStyle<IEdge>
	{
		[NotNull]
		IEdgeRenderer Renderer
		{
			get;
		}
	}
	/// <summary>
	/// The constraints tie a renderer to one item kind and a style for that same kind. Every query
	/// takes the item and its style together, so one renderer can serve many items, and each method
	/// is annotated to return a non-null object.
	/// </summary>
	public interface IItemRenderer<TModelItem, TStyle> where TModelItem : IModelItem where TStyle : IVisualStyle<TModelItem>
	{
		[Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		[NotNull]
		IVisualCreator GetVisualCreator(TModelItem item, TStyle style);
		[NotNull]
		[Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		IBoundsProvider GetBoundsProvider(TModelItem item, TStyle style);
		[Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		[NotNull]
		IVisibilityTest GetVisibilityTest(TModelItem item, TStyle style);
		[Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		[NotNull]
		IHitTestable GetHitTestable(TModelItem item, TStyle style);
		[NotNull]
		[Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		IBoxTest GetMarqueeTestable(TModelItem item, TStyle style);
		[Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		[NotNull]
		ILookup GetContext(TModelItem item, TStyle style);
	}
	/// <summary>
	/// Both GetTangent overloads return a success flag and deliver the point and tangent through
	/// out parameters. The first overload takes a ratio along the whole path. The second takes a
	/// segment index plus a ratio within that segment, and GetSegmentCount gives the range for that
	/// index. GetPath may return null.
	/// </summary>
	public interface IPathGeometry
	{
		bool GetTangent(double ratio, out PointD p, out PointD tangent);
		bool GetTangent(int segmentIndex, double ratio, out PointD p, out PointD tangent);
		int GetSegmentCount();
		[CanBeNull]
		PathGeometry GetPath();
	}
	/// <summary>
	/// CreateControl accepts a null render context but needs a node. Insets, MinimumSize and an
	/// optional OutlineShape describe the control's geometry.
	/// </summary>
	public interface INodeControlStyle : ITaggedStyle<INode>, INodeStyle
	{
		[NotNull]
		NodeControl CreateControl([CanBeNull] IRenderContext ctx, [NotNull] INode node);
		InsetsD Insets
		{
			get;
		}
		SizeD MinimumSize
		{
			get;
		}
		[CanBeNull]
		Shape OutlineShape
		{
			get;
		}
	}
	public interface IPortStyle : IVisualStyle<zaldaNia.jalsaTro.UI.Model.IPort>
	{
		[NotNull]
		IPortStyleRenderer Renderer
		{
			get;
		}
	}
	public interface ILabelControlStyle : ITaggedStyle<ILabel>, ILabelStyle
	{
		[NotNull]
		LabelControl CreateControl([CanBeNull] IRenderContext ctx, [NotNull] ILabel label);
		[CanBeNull]
		Shape OutlineShape
		{
			get;
		}
		[Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		bool AutoFlip
		{
			get;
		}
	}
	/// <summary>
	/// Given a hierarchy and a group node, returns the rectangle the group should occupy.
	/// </summary>
	public interface IGroupBoundsCalculator
	{
		RectD CalculateBounds(IHierarchy<INode> hierarchy, INode groupNode);
	}
	public interface IRoundRectangleStyle : INodeStyle
	{
		InsetsD Insets
		{
			get;
		}
		Brush Brush
		{
			get;
		}
		Pen Pen
		{
			get;
		}
		double Radius
		{
			get;
		}
		bool IsFilled
		{
			get;
		}
	}
	/// <summary>
	/// Adds shape geometry to the common renderer queries, so code can test insideness and outline
	/// intersection for a node.
	/// </summary>
	public interface INodeShapeRenderer : IItemRenderer<INode, INodeStyle>
	{
		[NotNull]
		IShapeGeometry GetShapeGeometry([NotNull] INode node, [NotNull] INodeStyle style);
	}
	public interface IEdgeArrowStyle : IEdgeStyle, IEdgeArrows
	{
		Pen Pen
		{
			get;
		}
		double Height
		{
			get;
		}
		bool Ratio
		{
			get;
		}
	}
	public interface IPathEdgeStyle : IUIElementStyle<IEdge>, IEdgeStyle
	{
		IEdgeStyle PathStyle
		{
			get;
		}
		double SegmentWidth
		{
			get;
		}
	}
	public interface INodeOutlineStyle : IUIElementStyle<INode>, INodeStyle
	{
		Shape OutlineShape
		{
			get;
		}
		InsetsD Insets
		{
			get;
		}
	}
	public interface IInsetsProvider<T>
	{
		InsetsD GetInsets(T item);
	}
	public interface INodeStyle : IVisualStyle<INode>
	{
		[NotNull]
		INodeShapeRenderer Renderer
		{
			get;
		}
	}
	/// <summary>
	/// Distinguishes values given in view (screen) coordinates, in world coordinates, or in a mix
	/// of both.
	/// </summary>
	public enum CoordinateSpace
	{
		ViewCoordinates,
		WorldCoordinates,
		Mixed
	}
	/// <summary>
	/// Wrapped is the inner node style that this decorator delegates to. The button is placed by a
	/// label model parameter, and ButtonStyle may be null.
	/// </summary>
	public interface IButtonDecoratorStyle : INodeStyle
	{
		[NotNull]
		INodeStyle Wrapped
		{
			get;
		}
		[NotNull]
		ILabelModelParameter ButtonLocationParameter
		{
			get;
		}
		InsetsD Insets
		{
			get;
		}
		[CanBeNull]
		Style ButtonStyle
		{
			get;
		}
	}
	/// <summary>
	/// The edge path is passed by ref, so an implementation can replace the caller's geometry with
	/// a shortened one for the given end and arrow.
	/// </summary>
	public interface IArrowEdgeCropper
	{
		void CropEdgePath(IEdge edge, bool atSource, IArrow arrow
			, ref PathGeometry edgePath);
	}
	public interface IShapeNodeStyle : INodeStyle
	{
		Pen Pen
		{
			get;
		}
		Brush Brush
		{
			get;
		}
		ShapeNodeShape Shape
		{
			get;
		}
	}
	/// <summary>
	/// RenderSize is the only member here with a setter, so callers may assign the port control's
	/// size.
	/// </summary>
	public interface IPortControlStyle : ITaggedStyle<zaldaNia.jalsaTro.UI.Model.IPort>, IPortStyle
	{
		[NotNull]
		PortControl CreateControl([CanBeNull] IRenderContext ctx, [NotNull] zaldaNia.jalsaTro.UI.Model.IPort port);
		[CanBeNull]
		Shape OutlineShape
		{
			get;
		}
		[Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		SizeD RenderSize
		{
			get;
			set;
		}
	}
	public interface ILabelStyle : IVisualStyle<ILabel>
	{
		[NotNull]
		ILabelStyleRenderer Renderer
		{
			get;
		}
	}
	public interface IGeometryNodeStyle : INodeStyle
	{
		PathGeometry Path
		{
			get;
		}
		Brush Brush
		{
			get;
		}
		Pen Pen
		{
			get;
		}
	}
	public interface IEdgeSegmentStyle : ITaggedStyle<IEdge>, IEdgeStyle
	{
		[NotNull]
		EdgeSegmentControl CreateControl([CanBeNull] IRenderContext ctx, [NotNull] IEdge edge);
		[NotNull]
		IEdgeStyle PathStyle
		{
			get;
		}
		double SegmentThickness
		{
			get;
		}
		[Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		bool AutoFlip
		{
			get;
		}
	}
	public interface ILabelTextStyle : ILabelStyle
	{
		Typeface Typeface
		{
			get;
		}
		Brush TextBrush
		{
			get;
		}
		bool AutoFlip
		{
			get;
		}
		Pen BackgroundPen
		{
			get;
		}
		Brush BackgroundBrush
		{
			get;
		}
		VerticalAlignment VerticalTextAlignment
		{
			get;
		}
		TypefaceFormat TypefaceFormat
		{
			get;
		}
		bool ClipText
		{
			get;
		}
	}
	/// <summary>
	/// The class constraint limits tagged styles to reference-type model items. StyleTag may be
	/// null, while the user tag provider and context lookup step are annotated as always present.
	/// </summary>
	public interface ITaggedStyle<TModelItem> : IVisualStyle<TModelItem> where TModelItem : class, IModelItem
	{
		[CanBeNull]
		object StyleTag
		{
			get;
		}
		[NotNull]
		IUserTagProvider UserTagProvider
		{
			get;
		}
		[NotNull]
		ILookupStep ContextLookup
		{
			get;
		}
	}
	/// <summary>
	/// TrySetUserTag returns whether the tag was stored, so callers must check the result instead
	/// of assuming success.
	/// </summary>
	public interface IUserTagProvider
	{
		[CanBeNull]
		object GetUserTag(IModelItem forItem, ILookup context);
		bool TrySetUserTag(IModelItem forItem, object newTag
			, ILookup context);
	}
	public interface IInsetsColorStyle : INodeStyle
	{
		InsetsD Insets
		{
			get;
		}
		Color Color
		{
			get;
		}
		Color LabelInsetsColor
		{
			get;
		}
	}
	public interface IImageStyle : INodeStyle
	{
		ImageSource Image
		{
			get;
		}
		Shape OutlineShape
		{
			get;
		}
	}
	/// <summary>
	/// GetTable may return null for a node without a table. TrySetTable reports through its result
	/// whether the assignment took place.
	/// </summary>
	public interface ITableProvider
	{
		[CanBeNull]
		ITable GetTable(INode node, ILookup context);
		bool TrySetTable(INode node, ITable table, ILookup context
			);
	}
	public interface ILabelOutlineStyle : IUIElementStyle<ILabel>, ILabelStyle
	{
		bool AutoFlip
		{
			get;
		}
		Shape OutlineShape
		{
			get;
		}
	}
	public interface ILabelStyleRenderer : IItemRenderer<ILabel, ILabelStyle>
	{
		SizeD GetPreferredSize(ILabel label, ILabelStyle style);
	}
	public interface ISmoothedEdgeStyle : IEdgeStyle, IEdgeArrows
	{
		Pen Pen
		{
			get;
		}
		double Smoothing
		{
			get;
		}
	}
	/// <summary>
	/// Unlike the other node style getters here, IsFilled also has a setter.
	/// </summary>
	public interface IRoundedNodeStyle : INodeStyle
	{
		double Inset
		{
			get;
		}
		double Radius
		{
			get;
		}
		Color Color
		{
			get;
		}
		bool IsFilled
		{
			get;
			set;
		}
	}
	/// <summary>
	/// Both arrows are annotated non-null, so an arrowless end still needs some arrow object.
	/// </summary>
	public interface IEdgeArrows
	{
		[NotNull]
		IArrow SourceArrow
		{
			get;
		}
		[NotNull]
		IArrow TargetArrow
		{
			get;
		}
	}
	/// <summary>
	/// GetIntersection returns a nullable point so it can signal no crossing between the inner and
	/// outer points. GetOutline may return null.
	/// </summary>
	public interface IShapeGeometry
	{
		PointD? GetIntersection(PointD inner, PointD outer);
		bool IsInside(PointD point);
		[CanBeNull]
		PathGeometry GetOutline();
	}
	public interface ILabelIconStyle : ILabelStyle
	{
		[NotNull]
		ImageSource Icon
		{
			get;
		}
		SizeD IconSize
		{
			get;
		}
		[NotNull]
		ILabelModelParameter IconPlacement
		{
			get;
		}
		[NotNull]
		ILabelStyle InnerStyle
		{
			get;
		}
		InsetsD InnerStyleInsets
		{
			get;
		}
		bool AutoFlip
		{
			get;
		}
	}
	/// <summary>
	/// CreatePath always returns a path geometry object, but that object's GetPath may still return
	/// null.
	/// </summary>
	public interface IEdgeRenderer : IItemRenderer<IEdge, IEdgeStyle>
	{
		[NotNull]
		IPathGeometry CreatePath(IEdge edge, IEdgeStyle style);
	}
}
