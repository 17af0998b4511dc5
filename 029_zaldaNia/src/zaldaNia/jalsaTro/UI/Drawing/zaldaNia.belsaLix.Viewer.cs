using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Drawing
{
	/// <summary>
	/// A provider that manages <see cref="NodeTable"/> instances.
	/// </summary>
	public  interface ITableProvider
	{
		/// <summary>
		/// Returns the <see cref="NodeTable"/> that is bound to the given node.
		/// </summary>
		/// <returns>The table for the given node or <code>null</code>.</returns>
		[CanBeNull]
		zaldaNia.jalsaTro.UI.Model.NodeTable FindTable(zaldaNia.jalsaTro.UI.Model.INode node, zaldaNia.Support.ILookupProvider context);

		/// <summary>
		/// Sets the given node's table.
		/// </summary>
		/// <param name="node">The node to which the table should be bound to.</param>
		/// <param name="table">The new table that should manage the table contents.</param>
		/// <returns>Whether the table has been applied to the node.</returns>
		bool CanAssignTable(zaldaNia.jalsaTro.UI.Model.INode node, zaldaNia.jalsaTro.UI.Model.NodeTable table, zaldaNia.Support.ILookupProvider context);
	}
	
	/// <summary>	
	/// Retrieves and stores the user tags of model items.
	/// </summary>
	public  interface IUserTagProvider
	{
		/// <summary>
		/// May return null, so callers have to treat a missing tag and a null tag alike.
		/// </summary>
		[CanBeNull]
		object GetTag(zaldaNia.Canvas.Model.IModelItem forItem, zaldaNia.Support.ILookupProvider context);
		/// <summary>
		/// The result tells whether newTag was stored. On false, callers should not assume the
		/// item's tag changed.
		/// </summary>
		bool TrySetTag(zaldaNia.Canvas.Model.IModelItem forItem, object newTag, zaldaNia.Support.ILookupProvider context);
	}
	
	/// <summary>
	/// A node style that also provides a control through CreateControl, besides the Renderer
	/// inherited from INodeStyleBase.
	/// </summary>
	public  interface INodeControlStyle : IItemStyle<zaldaNia.jalsaTro.UI.Model.INode>, INodeStyleBase
	{
		/// <summary>
		/// ctx may be null, so implementations have to build the control without a render context.
		/// node must not be null, and the result is never null.
		/// </summary>
		[NotNull]
		NodeControl CreateControl([CanBeNull] zaldaNia.Canvas.Drawing.IRenderContext ctx, [NotNull] zaldaNia.jalsaTro.UI.Model.INode node);

		zaldaNia.Canvas.Geometry.Structs.InsetsD Insets
		{
			get;
		}

		zaldaNia.Canvas.Geometry.Structs.SizeD MinimumSize
		{
			get;
		}

		/// <summary>
		/// May be null, so callers need a fallback when no outline is given.
		/// </summary>
		[CanBeNull]
		Shape OutlineShape { get; }
	}
	
	/// <summary>
	/// Represents the style used to draw a node.
	/// </summary>
	public  interface INodeStyleBase : IVisualStyle<INode>
	{
		/// <summary>
		/// Gets the renderer which determines how to visualize a given node instance.
		/// </summary>
		[NotNull]
		INodeShapeRenderer Renderer
		{
			get;
		}
	}
	
	/// <summary>
	/// Represents the style used to draw a model item in the graph.
	/// </summary>
	public  interface IItemStyle<TModelItem> : IVisualStyle<TModelItem> where TModelItem : class, IModelItem
	{
		/// <summary>
		/// Gets an <see cref="Object"/> that is bound to this instance.
		/// </summary>
		[CanBeNull]
		object StyleTag
		{
			get;
		}
		
		/// <summary>
		/// Gets the <see cref="UserTagProvider"/> which is used to retrieve and store the user tags of model items.
		/// </summary>
		[NotNull]
		IUserTagProvider UserTagProvider
		{
			get;
		}

		/// <summary>
		/// Gets the object that provides the services of this style instance.
		/// </summary>
		[NotNull]
		zaldaNia.Support.IItemLookup ContextLookup{get;}
	}
	
	
	/// <summary>
	/// T is unconstrained, so this can supply insets for items of any type, model items or not.
	/// </summary>
	public  interface IInsetsProvider<T>{
		zaldaNia.Canvas.Geometry.Structs.InsetsD GetInsets(T item);
	}

	/// <summary>
	/// TStyle must be a visual style for the same TModelItem, so a factory cannot be paired with a
	/// style for another item type. Each Get method receives both item and style, so one factory
	/// can serve many style instances.
	/// </summary>
	public  interface IStyleRendererFactory<TModelItem, TStyle>
		where TModelItem : IModelItem
	where TStyle : IVisualStyle<TModelItem>
	{
		/// <summary>
		/// Creates a visual creator for the given item and this particular style instance.
		/// </summary>
		/// <param name="item">The item that this style is used for.</param>
		/// <param name="style">The style instance this creator is called for.</param>
		[System.Reflection.Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		[NotNull]
		IVisualCreator GetVisualCreator(TModelItem item, TStyle style);
		
		/// <summary>
		/// Creates a bounds provider for the given item and this particular style instance.
		/// </summary>
		/// <param name="item">The item that this style is used for.</param>
		/// <param name="style">The style instance this creator is called for.</param>
		[NotNull]
		[System.Reflection.Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		BoundsProvider GetBoundsProvider(TModelItem item, TStyle style);
		
		/// <summary>
		/// Creates a visibility test for the given item and this particular style instance.
		/// </summary>
		[System.Reflection.Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		[NotNull]
		VisibilityTest GetVisibilityTest(TModelItem item, TStyle style);
		
		/// <summary>
		/// Creates a hit testable for the given item and this particular style instance.
		/// </summary>
		[System.Reflection.Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		[NotNull]
		HitTestable GetHitTestable(TModelItem item, TStyle style);
		
		/// <summary>
		/// Creates a marquee testable for the given item and this particular style instance.
		/// </summary>
		[NotNull]
		[System.Reflection.Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		MarqueeTestable GetMarqueeTestable(TModelItem item, TStyle style);
		
		/// <summary>
		/// Returns the context in which the element should be looked up.
		/// </summary>
		/// <param name="item">The item for which the context should be provided.</param>
		/// <param name="style">The style of the item.</param>
		[System.Reflection.Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		[NotNull]
		ILookupProvider GetContext(TModelItem item, TStyle style);
	}

	/// <summary>
	/// Provides the renderer that determines the shape geometry of a node.
	/// </summary>
	public  interface INodeShapeRenderer : IStyleRendererFactory<zaldaNia.jalsaTro.UI.Model.INode, INodeStyleBase>
	{
		/// <summary>
		/// Neither argument may be null, and a geometry is always returned.
		/// </summary>
		[NotNull]
		IShapeGeometry GetShapeGeometry([NotNull] zaldaNia.jalsaTro.UI.Model.INode node, [NotNull] INodeStyleBase style);
	}
	
	/// <summary>
	/// Represents the style used to draw an edge.
	/// </summary>
	public  interface IEdgeStyleBase : IVisualStyle<zaldaNia.jalsaTro.UI.Model.EdgeItem>
	{
		/// <summary>
		/// Gets the renderer that is able to determine the path and visualize a given edge.
		/// </summary>
		[NotNull]
		IEdgeStyleRenderer Renderer
		{
			get;
		}
	}
	
	/// <summary>
	/// Every port style must expose a non-null renderer.
	/// </summary>
	public  interface IPortStyleBase : IVisualStyle<zaldaNia.jalsaTro.UI.Model.IPort>
	{
		[NotNull]
		IPortStyleRenderer Renderer { get; }
	}
	
	/// <summary>
	/// Geometry queries for a node shape: a boundary intersection that may be null, a containment
	/// test, and an outline that may be null.
	/// </summary>
	public  interface IShapeGeometry{
		/// <summary>
		/// Gets the point on the line from inner to outer that lies on the boundary of this shape.
		/// </summary>
		/// <param name="inner">A point assumed inside of this shape.</param>
		/// <param name="outer">A point assumed outside of this shape.</param>
		/// <returns>Returns the intersection point or null.</returns>
		System.Nullable<zaldaNia.Canvas.Geometry.Structs.PointD> GetIntersection(zaldaNia.Canvas.Geometry.Structs.PointD inner, zaldaNia.Canvas.Geometry.Structs.PointD outer);

		/// <summary>
		/// Gets a value indicating whether a specified point lies within this shape.
		/// </summary>
		/// <param name="point">The point to check.</param>
		/// <returns>true if point lies within this shape, false otherwise.</returns>
		bool IsInside(zaldaNia.Canvas.Geometry.Structs.PointD point);

		/// <summary>
		/// Gets an outline of this shape.
		/// </summary>
		/// <returns>The outline or <code>null</code>, if none could be provided.</returns>
		[CanBeNull]
		zaldaNia.Canvas.Drawing.PathShape GetOutline();
	}
	
	public  interface IPortFillStyle : IPortStyleBase
	{
		Brush Brush { get; }
	}
	
	/// <summary>
	/// RenderSize here is a WPF Size and read-only, while IPortVisualStyle.RenderSize is a SizeD
	/// with a setter. Code that handles both has to convert between the two types.
	/// </summary>
	public  interface IPortSizedStyle : IUIElementStyle<zaldaNia.jalsaTro.UI.Model.IPort>, IPortStyleBase
	{
		Size RenderSize { get; }
	}
	
	public  interface IPortVisualStyle : IItemStyle<zaldaNia.jalsaTro.UI.Model.IPort>, IPortStyleBase
	{
		/// <summary>
		/// ctx may be null, as in the node and label counterparts. port and the result are never
		/// null.
		/// </summary>
		[NotNull]
		PortControl CreateControl([CanBeNull] zaldaNia.Canvas.Drawing.IRenderContext ctx, [NotNull] zaldaNia.jalsaTro.UI.Model.IPort port);
		
		[CanBeNull]
		Shape OutlineShape { get; }
		
		/// <summary>
		/// Gets or sets the render size of the port.
		/// </summary>
		[System.Reflection.Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		SizeD RenderSize { get; set; }
	}
	public  interface IEdgeStyleRenderer : IStyleRendererFactory<zaldaNia.jalsaTro.UI.Model.EdgeItem, IEdgeStyleBase>
	{
		/// <summary>
		/// This must always return a path geometry, even though that geometry's own GetPath may
		/// return null.
		/// </summary>
		[NotNull]
		IEdgePathGeometry CreateEdgePath(EdgeItem edge, IEdgeStyleBase style);
	}

	
	/// <summary>	
	/// Represents the geometry of an edge path.
	/// </summary>
	public  interface IEdgePathGeometry
	{
		/// <summary>
		/// Gets the path of this edge.
		/// </summary>
		/// <returns>The path of this edge or <code>null</code>.</returns>
		[CanBeNull]
		zaldaNia.Canvas.Drawing.PathShape GetPath();
		
		/// <summary>
		/// Gets the location and tangent at the given ratio of the path.
		/// </summary>
		/// <param name="ratio">The ratio to evaluate at.</param>
		/// <param name="p">The location in world coordinates.</param>
		/// <param name="tangent">The tangent direction.</param>
		/// <returns>Whether the result is valid.</returns>
		bool GetTangent(double ratio, out zaldaNia.Canvas.Geometry.Structs.PointD p, out zaldaNia.Canvas.Geometry.Structs.PointD tangent);
		
		/// <summary>
		/// Gets the location and tangent for a particular path segment.
		/// </summary>
		/// <param name="segmentIndex">The index of the segment. Segments start with zero.</param>
		/// <param name="ratio">The position within the specified segment.</param>
		/// <param name="p">The location in world coordinates.</param>
		/// <param name="tangent">The tangent direction.</param>
		/// <returns>Whether the result is valid.</returns>
		bool GetTangent(int segmentIndex, double ratio, out zaldaNia.Canvas.Geometry.Structs.PointD p, out zaldaNia.Canvas.Geometry.Structs.PointD tangent);
		
		/// <summary>
		/// Gets the number of available segments.
		/// </summary>
		/// <returns>The count reflects a valid argument range for the <see cref="GetTangent(int,double,out PointD,out PointD)"/> method.</returns>
		int GetSegmentCount();
	}

	/// <summary>
	/// Represents the style of a segment of an edge.
	/// </summary>
	public  interface IEdgeSegmentStyle : IUIElementStyle<zaldaNia.jalsaTro.UI.Model.EdgeItem>, IEdgeStyleBase
	{
		/// <summary>
		/// Gets the width of the segment.
		/// </summary>
		double SegmentWidth
		{
			get;
		}

		/// <summary>
		/// Gets the style of the edge to which the segment belongs.
		/// </summary>
		IEdgeStyleBase PathStyle
		{
			get;
		}
	}

	public  interface IEdgeSegmentPresenter : IItemStyle<zaldaNia.jalsaTro.UI.Model.EdgeItem>, IEdgeStyleBase
	{
		[NotNull]
		EdgeSegmentControl CreateControl([CanBeNull] zaldaNia.Canvas.Drawing.IRenderContext ctx, [NotNull] zaldaNia.jalsaTro.UI.Model.EdgeItem edge);

		/// <summary>
		/// PathStyle is never null here, while IEdgeSegmentStyle.PathStyle carries no such
		/// annotation.
		/// </summary>
		[NotNull]
		IEdgeStyleBase PathStyle
		{
			get;
		}

		double SegmentThickness
		{
			get;
		}

		[System.Reflection.Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		bool AutoFlip { get; }
	}
	
	/// <summary>
	/// Represents the style used to draw a label in the graph.
	/// </summary>
	public  interface ILabelStyleRenderer : IItemStyle<zaldaNia.jalsaTro.UI.Model.ILabel>, ILabelStyleBase
	{
		/// <summary>
		/// ctx may be null. label and the result are never null.
		/// </summary>
		[NotNull]
		LabelControl CreateControl([CanBeNull] zaldaNia.Canvas.Drawing.IRenderContext ctx, [NotNull] zaldaNia.jalsaTro.UI.Model.ILabel label);

		[CanBeNull]
		Shape OutlineShape { get; }

		/// <summary>
		/// Indicates whether this style supports automatic label flipping.
		/// </summary>
		[System.Reflection.Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		bool AutoFlip { get; }
	}

	/// <summary>
	/// Represents the style used to draw a label in the graph.
	/// </summary>
	public  interface ILabelStyleBase : IVisualStyle<zaldaNia.jalsaTro.UI.Model.ILabel>
	{
		[NotNull]
		ILabelRenderer Renderer
		{
			get;
		}
	}
	

	public  interface ILabelRenderer : IStyleRendererFactory<zaldaNia.jalsaTro.UI.Model.ILabel, ILabelStyleBase>
	{
		/// <summary>
		/// Returns a SizeD value, so there is no null result to handle.
		/// </summary>
		zaldaNia.Canvas.Geometry.Structs.SizeD GetPreferredSize(zaldaNia.jalsaTro.UI.Model.ILabel label, ILabelStyleBase style);
	}
	
	/// <summary>
	/// Represents a decoration to the source or target of an edge.
	/// </summary>
	public  interface IArrow
	{
		/// <summary>
		/// Gets the length of the arrow.
		/// </summary>
		double Length
		{
			get;
		}

		/// <summary>
		/// Gets the length by which the edge path is cropped.
		/// </summary>
		double CropLength
		{
			get;
		}

		/// <summary>
		/// anchor and direction have the same meaning as in GetBoundsProvider below: the arrow's
		/// anchor point and the path direction there. The result is never null.
		/// </summary>
		[NotNull]
		IVisualCreator CreateArrowVisual(EdgeItem edge, bool atSource, PointD anchor, PointD direction);

		/// <summary>
		/// Creates a <see cref="BoundsProvider"/> for the graphical representation of this arrow.
		/// </summary>
		/// <param name="edge">The edge this arrow belongs to.</param>
		/// <param name="atSource">Whether this arrow is the source or the target arrow of <paramref name="edge"/>.</param>
		/// <param name="anchor">The anchor point of the arrow.</param>
		/// <param name="direction">The direction of the edge path at the anchor.</param>
		[NotNull]
		BoundsProvider GetBoundsProvider(EdgeItem edge, bool atSource, PointD anchor, PointD direction);
	}

	/// <summary>
	/// Adjusts edge paths to arrows.
	/// </summary>
	public  interface IArrowCropper
	{
		/// <summary>
		/// Adjusts the given edge path for the source or target arrow.
		/// </summary>
		void AdjustEdgePath(EdgeItem edge, bool atSource, IArrow arrow, ref zaldaNia.Canvas.Drawing.PathShape edgePath);
	}

	/// <summary>
	/// Represents a node style with an outline shape and insets.
	/// </summary>
	public  interface IOutlineInsetsStyle : IUIElementStyle<zaldaNia.jalsaTro.UI.Model.INode>, INodeStyleBase
	{
		/// <summary>
		/// Unlike OutlineShape on INodeControlStyle, this one carries no CanBeNull annotation.
		/// </summary>
		Shape OutlineShape { get; }

		InsetsD Insets
		{
			get;
		}
	}

	/// <summary>
	/// Represents the style used to draw a label with an icon.
	/// </summary>
	public  interface IIconLabelStyle : ILabelStyleBase
	{
		/// <summary>
		/// Gets the icon.
		/// </summary>
		[NotNull]
		ImageSource Icon
		{
			get;
		}

		/// <summary>
		/// Gets the size of the icon.
		/// </summary>
		zaldaNia.Canvas.Geometry.Structs.SizeD IconSize
		{
			get;
		}

		/// <summary>
		/// Gets the placement of the icon.
		/// </summary>
		[NotNull]
		ILabelModelParameter IconPlacement
		{
			get;
		}

		/// <summary>
		/// Gets the inner style.
		/// </summary>
		[NotNull]
		ILabelStyleBase InnerStyle
		{
			get;
		}

		/// <summary>
		/// Gets the insets of the inner style.
		/// </summary>
		zaldaNia.Canvas.Geometry.Structs.InsetsD InnerStyleInsets
		{
			get;
		}

		/// <summary>
		/// Indicates whether this style supports automatic label flipping.
		/// </summary>
		bool AutoFlip { get; }
	}

	/// <summary>
	/// Represents a decoration that wraps an existing <see cref="INodeStyleBase"/>.
	/// </summary>
	public  interface IDecoratorButtonStyle : INodeStyleBase
	{
		/// <summary>
		/// Gets the wrapped node style.
		/// </summary>
		[NotNull]
		Drawing.INodeStyleBase Wrapped
		{
			get;
		}

		/// <summary>
		/// Gets this style's <see cref="InsetsD"/>.
		/// </summary>
		InsetsD Insets
		{
			get;
		}

		/// <summary>
		/// Gets the placement of the button.
		/// </summary>
		[NotNull]
		ILabelModelParameter ButtonLocationParameter
		{
			get;
		}

		/// <summary>
		/// Gets the style of the button.
		/// </summary>
		[CanBeNull]
		Style ButtonStyle
		{
			get;
		}
	}
	
	/// <summary>
	/// Represents a node style that paints a path.
	/// </summary>
	public  interface IPathPaintStyle : INodeStyleBase
	{
		zaldaNia.Canvas.Drawing.PathShape Path { get; }
		 
		Brush Brush { get; }

		Pen Pen { get; }
	}

	/// <summary>
	/// Represents the source and target arrows of an edge.
	/// </summary>
	public  interface IEdgeArrows
	{
		/// <summary>
		/// Gets the arrow at the source of the edge.
		/// </summary>
		[NotNull]
		IArrow SourceArrow
		{
			get;
		}

		/// <summary>
		/// Gets the arrow at the target of the edge.
		/// </summary>
		[NotNull]
		IArrow TargetArrow
		{
			get;
		}
	}

	public  interface IHeightRatioEdgeStyle : IEdgeStyleBase, IEdgeArrows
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

	/// <summary>
	/// Represents a rounded rectangle node style.
	/// </summary>
	public  interface IRoundedRectStyle : INodeStyleBase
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

		/// <summary>
		/// Filled is the only member with a setter, so a style instance can change after creation.
		/// </summary>
		bool Filled
		{
			get;
			set;
		}
	}

	/// <summary>
	/// Represents a node style that displays a table.
	/// </summary>
	public  interface ITableNodeStyle : INodeStyleBase, INotifyPropertyChanged
	{
		/// <summary>
		/// This style implements INotifyPropertyChanged, so holders can subscribe to
		/// PropertyChanged instead of polling these properties.
		/// </summary>
		INodeStyleBase BackgroundStyle
		{
			get;
		}

		ITableProvider TableProvider
		{
			get;
		}
	}
	
	/// <summary>
	/// Represents the style used to draw a group node in the graph.
	/// </summary>
	public  interface IRoundedNodeStyle : INodeStyleBase
	{
		/// <summary>
		/// Gets the insets of the node.
		/// </summary>
		InsetsD Insets
		{
			get;
		}

		/// <summary>
		/// Gets the <see cref="Brush"/> of the node.
		/// </summary>
		Brush Brush
		{
			get;
		}

		/// <summary>
		/// Gets the <see cref="Pen"/> used to draw the node.
		/// </summary>
		Pen Pen
		{
			get;
		}

		/// <summary>
		/// Gets the corner radius of the frame of the node.
		/// </summary>
		double Radius
		{
			get;
		}
		/// <summary>
		/// Unlike IRoundedRectStyle.Filled, this one is read-only.
		/// </summary>
		bool Filled
		{
			get;
		}
	}
	
	/// <summary>
	/// Represents a node style with insets and an insets color.
	/// </summary>
	public  interface ILabelInsetsStyle : INodeStyleBase
	{
		/// <summary>
		/// Gets the insets of the node.
		/// </summary>
		InsetsD Insets
		{
			get;
		}

		/// <summary>
		/// Gets the color of the background.
		/// </summary>
		Color Color
		{
			get;
		}

		/// <summary>
		/// Gets the color of the insets.
		/// </summary>
		Color LabelInsetsColor
		{
			get;
		}
	}
	
	/// <summary>
	/// Represents a label style that draws text.
	/// </summary>
	public  interface ITextLabelStyle : ILabelStyleBase
	{
		/// <summary>
		/// Gets the <see cref="Typeface"/> used to draw the text.
		/// </summary>
		Typeface Typeface
		{
			get;
		}

		/// <summary>
		/// Gets the brush used to paint the text.
		/// </summary>
		Brush TextBrush
		{
			get;
		}

		/// <summary>
		/// Indicates whether this style supports automatic label flipping.
		/// </summary>
		bool AutoFlip
		{
			get;
		}

		/// <summary>
		/// Gets the <see cref="Pen"/> used to draw the text's background.
		/// </summary>
		Pen BackgroundPen
		{
			get;
		}

		/// <summary>
		/// Gets the <see cref="Brush"/> used to paint text background.
		/// </summary>
		Brush BackgroundBrush
		{
			get;
		}

		/// <summary>
		/// Gets the <see cref="VerticalAlignment"/> used for text positioning.
		/// </summary>
		/// <returns>The VerticalAligment for text positioning</returns>
		VerticalAlignment VerticalTextAlignment
		{
			get;
		}

		/// <summary>
		/// Gets the format of the typeface.
		/// </summary>
		TypefaceFormat TypefaceFormat
		{
			get;
		}

		/// <summary>
		/// Gets whether the text rendering is clipped.
		/// </summary>
		bool ClipText
		{
			get;
		}
	}
	
	/// <summary>
	/// Represents the style used to draw a curved edge in the graph.
	/// </summary>
	public  interface ICurvedEdgeStyle : IEdgeStyleBase, IEdgeArrows
	{
		/// <summary>
		/// Gets the pen used to stroke the path.
		/// </summary>
		Pen Pen
		{
			get;
		}

		/// <summary>
		/// Gets the smoothing of the edge path.
		/// </summary>
		double Smoothing
		{
			get;
		}
	}
	
	/// <summary>
	/// Represents the style used to draw the shape of a node in the graph.
	/// </summary>
	public  interface IShapeStyle : INodeStyleBase
	{
		/// <summary>
		/// Gets the pen used to draw the frame of the shape node.
		/// </summary>
		Pen Pen
		{
			get;
		}

		/// <summary>
		/// Gets the brush used to paint the interior.
		/// </summary>
		Brush Brush
		{
			get;
		}

		/// <summary>
		/// Determines which geometric shape will be drawn.
		/// </summary>
		ShapeNodeShape Shape
		{
			get;
		}
	}

	/// <summary>
	/// Specifies a coordinate space.
	/// </summary>
	public enum CoordinateSpace
	{
		/// <summary>
		/// View coordinates.
		/// </summary>
		ViewCoordinates = 0,
		/// <summary>
		/// World coordinates.
		/// </summary>
		WorldCoordinates = 1,
		/// <summary>
		/// A mixture.
		/// </summary>
		Mixed = 2
	}
	
	/// <summary>
	/// Represents a label style with an outline shape.
	/// </summary>
	public  interface ILabelOutlineRenderer : IUIElementStyle<zaldaNia.jalsaTro.UI.Model.ILabel>, ILabelStyleBase
	{
		/// <summary>
		/// Indicates whether this style supports automatic label flipping.
		/// </summary>
		bool AutoFlip { get; }
		 
		Shape OutlineShape { get; }
	}
	
	/// <summary>
	/// Represents the style used to draw a node with an image.
	/// </summary>
	public  interface INodeImageStyle : INodeStyleBase
	{
		/// <summary>
		/// Gets the image rendered in the node.
		/// </summary>
		ImageSource Image
		{
			get;
		}
		 
		Shape OutlineShape { get; }
	}

	/// <summary>
	/// Calculates the bounds of a group node.
	/// </summary>
	public  interface IGroupBoundsCalculator
	{
		/// <summary>
		/// The hierarchy is passed along with the group node, and a RectD value is always returned.
		/// </summary>
		RectD CalculateBounds(IHierarchy<INode> hierarchy, INode groupNode);
	}
}
namespace zaldaNia.jalsaTro.UI.Input
{
	
	/// <summary>
	/// Snaps the layout of a node.
	/// </summary>
	public  interface INodeLayoutSnapper
	{
		/// <summary>
		/// Returns nothing, so an implementation can report a snapped layout only through context,
		/// args or node.
		/// </summary>
		void SnapNodeLayout([NotNull] SnappingContext context, [NotNull] MoveEventArgs args, RectD suggestedLayout, [NotNull] zaldaNia.jalsaTro.UI.Model.INode node);
	}
	
	public  interface IBendSnapper
	{
		/// <summary>
		/// Follows the same pattern as SnapNodeLayout, for one bend and a suggested point.
		/// </summary>
		void SnapBend([NotNull] SnappingContext context, [NotNull] MoveEventArgs args, PointD suggestedLocation, [NotNull] IBend bend);
	}
	
	public  interface IItemSnapper
	{
		/// <summary>
		/// Takes ItemArgs rather than MoveEventArgs and has no suggested location.
		/// </summary>
		void SnapItem([NotNull] SnappingContext context, [NotNull] ItemArgs args, [NotNull] zaldaNia.Canvas.Model.IModelItem item);
	}
	
	public  interface INodeReshapeSnapper
	{
		/// <summary>
		/// Gets a ReshapeContext instead of a suggested layout.
		/// </summary>
		void SnapReshape([NotNull] SnappingContext context, [NotNull] MoveEventArgs args, [NotNull] INode node, [NotNull] ReshapeContext reshapeRectangleContext);
	}
	
	/// <summary>
	/// For one edge move, InitializeSnapping comes first with the infos of all path segments.
	/// SnapMovement follows for the same edge, and FinishSnapping ends the move.
	/// </summary>
	public  interface ISnappingHandler
	{
		/// <summary>
		/// Initializes the snapping for the given edge and the specified movement infos.
		/// </summary>
		/// <param name="context">The snapping context.</param>
		/// <param name="movementInfos">The infos of all segments of the path.</param>
		/// <param name="edge">The edge.</param>
		void InitializeSnapping([NotNull] SnappingContext context, [NotNull] MovementInfo[] movementInfos, [NotNull] zaldaNia.jalsaTro.UI.Model.EdgeItem edge);
		
		/// <summary>
		/// Snaps the movement of the given edge.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="args">The args.</param>
		/// <param name="movementInfos">The movement infos.</param>
		/// <param name="edge">The edge.</param>
		void SnapMovement([NotNull] SnappingContext context, [NotNull] MoveEventArgs args, [NotNull] MovementInfo[] movementInfos, [NotNull] zaldaNia.jalsaTro.UI.Model.EdgeItem edge);
		
		/// <summary>
		/// Signifies that the edge movement has stopped.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="edge">The edge.</param>
		void FinishSnapping([NotNull] SnappingContext context, [NotNull] zaldaNia.jalsaTro.UI.Model.EdgeItem edge);
	}
	
	public  interface IPortSnapper
	{
		/// <summary>
		/// Follows the same pattern as SnapBend, for a port location.
		/// </summary>
		void SnapPortLocation([NotNull] SnappingContext context, [NotNull] MoveEventArgs args, PointD suggestedLocation, [NotNull] zaldaNia.jalsaTro.UI.Model.IPort port);
	}

	/// <summary>
	/// Controls the editing of edge segments.
	/// </summary>
	public  interface IEdgeSegmentEditor
	{
		/// <summary>
		/// Determines the orientation of the segment at the given index.
		/// </summary>
		/// <param name="inputModeContext">The context in which the input mode is executed</param>
		/// <param name="edge">The edge</param>
		/// <param name="segmentIndex">Index of the segment</param>
		/// <returns>The orientation of the segment</returns>
		SegmentOrientation GetSegmentOrientation([NotNull] IInputModeContext inputModeContext, [NotNull] zaldaNia.jalsaTro.UI.Model.EdgeItem edge, int segmentIndex);

		/// <summary>
		/// sourceEnd selects the source end when true and the target end when false.
		/// </summary>
		bool CanEditEndpoint([NotNull] IInputModeContext inputModeContext, [NotNull] zaldaNia.jalsaTro.UI.Model.EdgeItem edge, [NotNull] bool sourceEnd);
		bool CanAddBend([NotNull] IInputModeContext inputModeContext, [NotNull] zaldaNia.jalsaTro.UI.Model.EdgeItem edge);
		/// <summary>
		/// Gets the graph as well as the edge, unlike the other members here.
		/// </summary>
		void ResetSegments([NotNull] IInputModeContext inputModeContext, [NotNull] zaldaNia.jalsaTro.UI.Model.GraphModel graph, [NotNull] zaldaNia.jalsaTro.UI.Model.EdgeItem edge);
	}
	
	public  interface ILabelEditingPolicy
	{
		/// <summary>
		/// label is meaningful only when the method returns true.
		/// </summary>
		bool TryGetLabel([NotNull] IInputModeContext inputModeContext, out ILabel label);
		
		/// <summary>
		/// Follows the same out pattern as TryGetLabel: read label only after a true result.
		/// </summary>
		bool AddLabel([NotNull] IInputModeContext inputModeContext, out ILabel label);

		void BeginEdit([NotNull] IInputModeContext context, [NotNull] TextEditorInputMode mode, [NotNull] ILabel label);
	}
	
	/// <summary>
	/// Provides the port location parameters for a port and a port location model.
	/// </summary>
	public  interface IPortParameterProvider
	{
		/// <summary>
		/// Returns the port location parameters to use for the given port and model.
		/// </summary>
		[NotNull]
		System.Collections.Generic.IEnumerable<IPortLocationModelParameter> GetParameters([NotNull] IPort port, [NotNull] IPortLocationModel model);
	}
	
	/// <summary>
	/// Specifies how overlaps are treated.
	/// </summary>
	public enum OverlapMode
	{
		/// <summary>
		/// The members have implicit values 0, 1 and 2 in declaration order, so reordering them
		/// changes any value stored or compared as a number. Never is 0 and therefore also
		/// default(OverlapMode).
		/// </summary>
		Never,

		Union,

		Always
	}
	
	/// <summary>
	/// Represents a port candidate.
	/// </summary>
	public  interface IPlacementCandidate
	{
		/// <summary>
		/// Gets the tag object of this candidate.
		/// </summary>
		[CanBeNull]
		object CandidateTag
		{
			get;
		}

		/// <summary>
		/// Gets the validity of this candidate.
		/// </summary>
		ConnectionValidity Validity
		{
			get;
		}

		/// <summary>
		/// Gets the candidate for the given location.
		/// </summary>
		[NotNull]
		IPlacementCandidate AtLocation([NotNull] IInputModeContext inputModeContext, PointD location);

		/// <summary>
		/// Gets the location model parameter of this candidate.
		/// </summary>
		[NotNull]
		IPortLocationModelParameter LocationModelParameter
		{
			get;
		}
		
		[NotNull]
		IPortOwner Owner
		{
			get;
		}

		/// <summary>
		/// Returns the port instance of this candidate.
		/// </summary>
		/// <returns>An instance or <code>null</code>.</returns>
		[CanBeNull]
		IPort GetInstance();

		/// <summary>
		/// Unlike GetInstance, which may yield null, this must always return a port, built with the
		/// given input mode context.
		/// </summary>
		[NotNull]
		IPort CreateInstance([NotNull] IInputModeContext inputModeContext);
	}

	/// <summary>
	/// Represents an orientation.
	/// </summary>
	public enum Orientation
	{
		/// <summary>
		/// Horizontal orientation.
		/// </summary>
		Horizontal,
		
		/// <summary>
		/// Vertical orientation.
		/// </summary>
		Vertical
	}

	/// <summary>
	/// Represents the orientation of a segment.
	/// </summary>
	public enum SegmentOrientation
	{
		/// <summary>
		/// Horizontal orientation.
		/// </summary>
		Horizontal = 1,

		/// <summary>
		/// Vertical orientation.
		/// </summary>
		Vertical = 2,

		/// <summary>
		/// Neither horizontal nor vertical.
		/// </summary>
		NonOrthogonal = 3
	}
	
	/// <summary>
	/// Provides placement candidates.
	/// </summary>
	public  interface IPlacementCandidateProvider
	{
		/// <summary>
		/// Returns the available candidates.
		/// </summary>
		/// <returns>
		/// The candidates, described by <see cref="IPlacementCandidate"/> implementations.
		/// </returns>
		[NotNull]
		IEnumerable<IPlacementCandidate> GetCandidates([NotNull] IInputModeContext context);
		
		/// <summary>
		/// Returns the available candidates for a drop.
		/// </summary>
		/// <returns>
		/// The candidates, described by <see cref="IPlacementCandidate"/> implementations.
		/// </returns>
		[NotNull]
		IEnumerable<IPlacementCandidate> GetCandidatesForDrop([NotNull] IInputModeContext context);
	}
	
	/// <summary>
	/// Specifies a compass direction.
	/// </summary>
	public enum CompassDirection
	{
		/// <summary>
		/// North.
		/// </summary>
		North,

		/// <summary>
		/// East.
		/// </summary>
		East,

		/// <summary>
		/// South.
		/// </summary>
		South,

		/// <summary>
		/// West.
		/// </summary>
		West
	}

	/// <summary>
	/// Specifies the possible gestures to reparent a stripe.
	/// </summary>
	/// <seealso cref="IStripeReparentPolicy"/>
	public enum InsertMode
	{
		/// <summary>
		/// Adds the stripe as child of the parent.
		/// </summary>
		AddChild = 0,

		/// <summary>
		/// Inserts the stripe before the new parent.
		/// </summary>
		InsertBefore,

		/// <summary>
		/// Inserts the stripe after the new parent.
		/// </summary>
		InsertAfter,

		/// <summary>
		/// No valid gesture known.
		/// </summary>
		Invalid
	}

	/// <summary>
	/// Controls the reparenting of stripes.
	/// </summary>
	public  interface IStripeReparentPolicy
	{
		/// <summary>
		/// Determines whether the specified stripe can be reparented. 
		/// </summary>
		/// <param name="context">The input mode context.</param>
		/// <param name="stripe">The stripe to be moved.</param>
		bool CanReparent(
			[NotNull] IInputModeContext context,
			[NotNull] zaldaNia.jalsaTro.UI.Model.IStripe stripe);

		/// <summary>
		/// Determines whether the new parent is suitable for the given stripe.
		/// </summary>
		/// <param name="context">The input mode context.</param>
		/// <param name="stripe">The stripe to be moved.</param>
		/// <param name="newParent">The new parent to be checked.</param>
		/// <param name="gesture">The gesture that is used to put the stripe in its new parent.</param>
		bool IsValidParent(
			[NotNull] IInputModeContext context,
			[NotNull] zaldaNia.jalsaTro.UI.Model.IStripe stripe,
			[NotNull] zaldaNia.jalsaTro.UI.Model.IStripe newParent, int index,
			InsertMode gesture);

		/// <summary>
		/// Moves the stripe to its new parent.
		/// </summary>
		void Reparent(
			[NotNull] IInputModeContext context, [NotNull] zaldaNia.jalsaTro.UI.Model.IStripe movedStripe,
			[NotNull] zaldaNia.jalsaTro.UI.Model.IStripe newParent, int index,
			InsertMode gesture);
	}
	
	/// <summary>
	/// A delegate that creates a new edge between the given source and target node with the given style.
	/// </summary>
	/// <param name="ctx">The context in which the input mode is executed.</param>
	/// <param name="graph">The graph of the input mode context.</param>
	/// <param name="sourceNode">The source of the new edge.</param>
	/// <param name="targetNode">The target of the new edge.</param>
	/// <param name="style">The desired style of the new edge.</param>
	[CanBeNull]
	public delegate zaldaNia.jalsaTro.UI.Model.EdgeItem EdgeCreationCallback([NotNull] IInputModeContext ctx, [NotNull] zaldaNia.jalsaTro.UI.Model.GraphModel graph, [NotNull] zaldaNia.jalsaTro.UI.Model.INode sourceNode, [NotNull] zaldaNia.jalsaTro.UI.Model.INode targetNode, [NotNull] zaldaNia.jalsaTro.UI.Drawing.IEdgeStyleBase style);
	
	/// <summary>
	/// Flags used to constrain the direction of a modification.
	/// </summary>
	[Flags]
	public enum DirectionConstraint
	{
		/// <summary>
		/// Specifies the default behavior.  
		/// </summary>
		None = 0,
		/// <summary>
		/// Each direction owns one bit, so flags combine with | and are tested with (value &amp;
		/// flag) != 0. None is 0, and Enum.HasFlag(None) returns true for every value.
		/// </summary>
		Top = 1 << 0,
		Bottom = 1 << 1,
		Left = 1 << 2,
		Right = 1 << 3,
		Center = 1 << 4,

		/// <summary>
		/// Vertical is Left | Right | Center, which is 4 + 8 + 16 = 28. It holds no Top or Bottom
		/// bit, and Center is the only bit it shares with Horizontal.
		/// </summary>
		Vertical = Left | Right | Center,
		/// <summary>
		/// Horizontal is Top | Bottom | Center, which is 1 + 2 + 16 = 19, so Vertical &amp;
		/// Horizontal yields Center (16), not None.
		/// </summary>
		Horizontal = Top | Bottom | Center,
		/// <summary>
		/// All is 31, the same value as Vertical | Horizontal. A new single-bit member has to be
		/// added here too for All to keep covering every flag.
		/// </summary>
		All = Top | Bottom | Left | Right | Center
	}

	/// <summary>
	/// Fixed is 0, so Enum.HasFlag(Fixed) is true for every value. Test for a fixed item with ==
	/// Fixed instead.
	/// </summary>
	[FlagsAttribute]
	public enum MoveConstraint
	{
		/// <summary>
		/// Indicates that the affected item cannot be moved at all.
		/// </summary>
		Fixed = 0,
		
		/// <summary>
		/// The four single bits are 1, 2, 4 and 8. Every other member except Fixed is a union of
		/// these.
		/// </summary>
		LinearMoveX = 1,
		
		LinearMoveY = 2,
		
		/// <summary>
		/// LinearMove is 3, both linear axis bits together.
		/// </summary>
		LinearMove = 1 | 2,
		
		NonLinearMoveX = 4,
		
		NonLinearMoveY = 8,
		
		/// <summary>
		/// NonLinearMove is 12, both non-linear axis bits together.
		/// </summary>
		NonLinearMove = 4 | 8,
		
		/// <summary>
		/// MovementX is 5, LinearMoveX | NonLinearMoveX, so (value &amp; MovementX) != 0 holds when
		/// any movement along X is allowed, linear or not.
		/// </summary>
		MovementX = 1 | 4,
		
		/// <summary>
		/// MovementY is 10, LinearMoveY | NonLinearMoveY. It is the Y counterpart of MovementX.
		/// </summary>
		MovementY = 2 | 8,
	}

	/// <summary>
	/// Provides handles for the ends of an edge.
	/// </summary>
	public  interface IEdgeHandleProvider
	{
		/// <summary>
		/// May return null. sourceHandle chooses the source end when true and the target end when
		/// false.
		/// </summary>
		[CanBeNull]
		IHandle GetHandle([NotNull] IInputModeContext context, [NotNull] zaldaNia.jalsaTro.UI.Model.EdgeItem edge, bool sourceHandle);
	}

	/// <summary>
	/// Finds bends in a view.
	/// </summary>
	public  interface IBendFinder
	{
		/// <summary>
		/// May return null when no bend is found at location.
		/// </summary>
		[CanBeNull]
		IBend FindBend(PointD location, [NotNull] CanvasView ctx);

		/// <summary>
		/// Never null, so a box without bends has to yield an empty sequence.
		/// </summary>
		[NotNull]
		IEnumerable<IBend> FindBendsIn(RectD box, [NotNull] CanvasView ctx);
	}

	/// <summary>
	/// Locates the segment of an edge at a location.
	/// </summary>
	public  interface ISegmentLocator
	{
		int LocateSegment(IInputModeContext context, zaldaNia.jalsaTro.UI.Model.GraphModel graph, zaldaNia.jalsaTro.UI.Model.EdgeItem edge, PointD location);
	}
}
