/*
 * Registers one default style factory per style kind with a service host. Each factory wraps one
 * of the private creation methods below. It is built on the first call to RegisterDefaultStyles
 * and kept in a static field, so later calls with any host register those same factory instances.
 */
using zaldaNia.jalsaTro.UI.Model;
using System.Windows;
namespace zaldaNia.jalsaTro.UI.Drawing
{
	internal static class DefaultStyles
	{
		private static CollapsibleNodeStyleFactory collapsibleNodeStyleFactory;
		private static LabelStyleFactory labelStyleFactory;
		private static PolylineEdgeStyleFactory polylineEdgeStyleFactory;
		private static ArrowEdgeStyleFactory arrowEdgeStyleFactory;
		private static ShapeNodeStyleFactory shapeNodeStyleFactory;
		private static StyledShapeNodeStyleFactory styledShapeNodeStyleFactory;
		private static DefaultLabelStyleFactory defaultLabelStyleFactory;
		/// <summary>
		/// Each factory is checked for null, created if needed, then registered right away, so the
		/// host receives all seven factories in this fixed order.
		/// </summary>
		internal static void RegisterDefaultStyles(ServiceRegistry host)
		{
			if (collapsibleNodeStyleFactory == null)
			{
				collapsibleNodeStyleFactory = new CollapsibleNodeStyleFactory(CreateCollapsibleNodeStyle);
			}
			host.Register(collapsibleNodeStyleFactory);
			if (labelStyleFactory == null)
			{
				labelStyleFactory = new LabelStyleFactory(CreateCenteredLabelStyle);
			}
			host.Register(labelStyleFactory);
			if (polylineEdgeStyleFactory == null)
			{
				polylineEdgeStyleFactory = new PolylineEdgeStyleFactory(CreatePolylineEdgeStyle);
			}
			host.Register(polylineEdgeStyleFactory);
			if (arrowEdgeStyleFactory == null)
			{
				arrowEdgeStyleFactory = new ArrowEdgeStyleFactory(CreateArrowEdgeStyle);
			}
			host.Register(arrowEdgeStyleFactory);
			if (shapeNodeStyleFactory == null)
			{
				shapeNodeStyleFactory = new ShapeNodeStyleFactory(CreateShapeNodeStyle);
			}
			host.Register(shapeNodeStyleFactory);
			if (styledShapeNodeStyleFactory == null)
			{
				styledShapeNodeStyleFactory = new StyledShapeNodeStyleFactory(CreateStyledShapeNodeStyle);
			}
			host.Register(styledShapeNodeStyleFactory);
			if (defaultLabelStyleFactory == null)
			{
				defaultLabelStyleFactory = new DefaultLabelStyleFactory(CreateDefaultLabelStyle);
			}
			host.Register(defaultLabelStyleFactory);
		}
		/// <summary>
		/// A null pen or brush leaves the ShapeNodeStyle default in place (black pen, white brush)
		/// rather than setting the property to null.
		/// </summary>
		private static INodeStyle NewShapeNodeStyle(System.Windows.Media.Pen pen, System.Windows.Media.Brush brush)
		{
			ShapeNodeStyle shapeNodeStyle = new ShapeNodeStyle();
			if (pen != null)
			{
				shapeNodeStyle.Pen = pen;
			}
			if (brush != null)
			{
				shapeNodeStyle.Brush = brush;
			}
			return shapeNodeStyle;
		}
		/// <summary>
		/// The decorator's parameterless constructor wraps a new default ShapeNodeStyle and puts
		/// the expand/collapse button at the interior north-west position.
		/// </summary>
		private static INodeStyle CreateCollapsibleNodeStyle()
		{
			return new CollapsibleNodeStyleDecorator();
		}
		/// <summary>
		/// Centers text both vertically in the label bounds and horizontally through the typeface
		/// format. All other SimpleLabelStyle defaults are kept.
		/// </summary>
		private static ILabelStyle CreateCenteredLabelStyle()
		{
			SimpleLabelStyle simpleLabelStyle = new SimpleLabelStyle();
			simpleLabelStyle.VerticalTextAlignment = System.Windows.VerticalAlignment.Center;
			simpleLabelStyle.TypefaceFormat.TextAlignment = System.Windows.TextAlignment.Center;
			return simpleLabelStyle;
		}
		private static IEdgeStyle CreatePolylineEdgeStyle()
		{
			return new PolylineEdgeStyle();
		}
		/// <summary>
		/// Builds a default black-pen polyline style and sets only its target arrow. The source end
		/// keeps whatever arrow the style has by default.
		/// </summary>
		private static IEdgeStyle CreateArrowEdgeStyle(IArrowStyle targetArrow)
		{
			PolylineEdgeStyle polylineEdgeStyle = new PolylineEdgeStyle();
			polylineEdgeStyle.TargetArrow = targetArrow;
			return polylineEdgeStyle;
		}
		private static INodeStyle CreateShapeNodeStyle()
		{
			return new ShapeNodeStyle();
		}
		private static INodeStyle CreateStyledShapeNodeStyle(System.Windows.Media.Pen pen, System.Windows.Media.Brush brush)
		{
			return NewShapeNodeStyle(pen, brush);
		}
		private static ILabelStyle CreateDefaultLabelStyle()
		{
			return new SimpleLabelStyle();
		}
	}
}
