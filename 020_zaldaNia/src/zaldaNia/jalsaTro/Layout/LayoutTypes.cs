/*
 * Enums and interfaces shared across layout: edge anchors, preferred sides, port positions, flow
 * and orientation values, and contracts that read and write node geometry, edge paths and label
 * placement. ILayoutDataProvider connects them by returning, for a node or edge object, its
 * INodeLayout or IEdgeLayout and its arrays of labeled items. The label models take those layouts
 * and do three things: compute an OrientedRectangle for a label size and parameter, list candidate
 * placements, and recover a parameter from given label bounds.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout
{
	public enum EdgeAnchor : sbyte
	{
		Center = 0,
		Tail = 1,
		Head = 2,
		Left = 3,
		Right = 4,
	}

	/// <summary>
	/// Any = 255 sets all eight named bits, since 1+2+4+8+16+32+64+128 = 255.
	/// </summary>
	[Flags]
	public enum PreferredSide : int
	{
		North = 1,
		East = 4,
		West = 8,
		South = 2,
		WithTheFlow = 16,
		AgainstTheFlow = 32,
		LeftInFlow = 64,
		RightInFlow = 128,
		Any = 255,
	}

	[Flags]
	public enum PortPlacement : int
	{
		Shead = 1,
		Head = 2,
		Thead = 4,
		Stail = 8,
		Tail = 16,
		Ttail = 32,
		Scenter = 64,
		Center = 128,
		Tcenter = 256,
		/// <summary>
		/// TwoPos = 18 = Head | Tail (2 + 16). Centered is the same value as Center. SixPos = 63
		/// sets the six head and tail bits. ThreeCenter = 448 = Scenter | Center | Tcenter (64 +
		/// 128 + 256).
		/// </summary>
		TwoPos = 18,
		Centered = 128,
		SixPos = 63,
		ThreeCenter = 448,
	}


	[Flags]
	public enum RotationDirection : sbyte
	{
		Clockwise = 1,
		CounterClockwise = 2,
	}

	public interface IEdgeLayout
	{
		int GetPointCount();
		Point2D GetPoint(int index);
		void SetPoint(int index, double x, double y);
		void AddPoint(double x, double y);
		void ClearPoints();
		Point2D SourcePoint { get; set; }
		Point2D TargetPoint { get; set; }
	}

	[Flags]
	public enum OverlapMode : sbyte
	{
		/// <summary>
		/// None is 1, not 0, so it is a set bit and must be checked with a mask rather than
		/// compared with zero.
		/// </summary>
		None = 1,
		Semi = 2,
	}

	public enum TextAlignment : int
	{
		Leading = 1,
		Trailing = 2,
		Justified = 3,
		Center = 4,
	}

	public interface ILabelLayout : ILayoutItem
	{
		IEdgeLabelModel LabelModel { get; }
		EdgeLabelPlacement PlacementSettings { get; }
	}

	public enum CornerStyle : sbyte
	{
		Orthogonal = 0,
		Rounded = 1,
	}


	public interface INodeLabelModel
	{
		object DefaultParameter { get; }
		OrientedRectangle CalculateLabelBox(Dimension2D labelSize, INodeLayout nodeLayout, object param);
		DoublyLinkedList CreatePlacements(INodeWithLabels nl, INodeLayout nodeLayout);
		object GetParameter(OrientedRectangle labelBounds, INodeLayout nodeLayout);
	}

	public enum AnchorPosition : sbyte
	{
		Center = 1,
		UpperLeft = 2,
	}

	public interface ILabelPlacer
	{
		Point2D PlaceLabel(INodeLayout nl, double xOffset, double yOffset, double dx, double dy);
	}

	public interface ILayoutDataProvider
	{
		INodeLayout GetNodeLayout(object node);
		IEdgeLayout GetEdgeLayout(object edge);
		INodeWithLabels[] GetNodeLayouts(object node);
		ILabelLayout[] GetEdgeLayouts(object edge);
		zaldaNia.jalsaTro.Util.Geom.Rectangle GetLabelBounds();
	}

	[Flags]
	public enum FlowDirection : int
	{
		/// <summary>
		/// Each direction is a single bit, so directions can be combined and None = 0 means no bit
		/// is set.
		/// </summary>
		None = 0,
		TopToBottom = 1,
		RightToLeft = 2,
		BottomToTop = 4,
		LeftToRight = 8,
	}


	public enum PlacementSide : sbyte
	{
		Center = 0,
		Side = 1,
	}

	[Flags]
	public enum PortSpot : int
	{
		Shead = 1,
		Head = 2,
		Thead = 4,
		Stail = 8,
		Tail = 16,
		Ttail = 32,
		Scenter = 64,
		Center = 128,
		Tcenter = 256,
		/// <summary>
		/// Carries the same values as PortPlacement, so TwoPos = 18 again combines Head and Tail.
		/// </summary>
		TwoPos = 18,
		Centered = 128,
		SixPos = 63,
		ThreeCenter = 448,
	}

	public interface INodeWithLabels : ILayoutItem
	{
		INodeLabelModel LabelModel { get; }
	}

	public enum CompassDirection : sbyte
	{
		/// <summary>
		/// Opposite directions differ by 2 (Down 0 and Up 2, Right 1 and Left 3), so adding 2
		/// modulo 4 flips a direction; None = -1 lies outside that range.
		/// </summary>
		Up = 2,
		Down = 0,
		Left = 3,
		Right = 1,
		None = -1,
	}

	public enum LayoutOrientation : sbyte
	{
		/// <summary>
		/// As in CompassDirection, opposite orientations differ by 2: TopToBottom 0 and BottomToTop
		/// 2, LeftToRight 1 and RightToLeft 3.
		/// </summary>
		TopToBottom = 0,
		LeftToRight = 1,
		RightToLeft = 3,
		BottomToTop = 2,
	}

	public interface INodeLayout
	{
		double X { get; }
		double Y { get; }
		double Width { get; }
		double Height { get; }
		void SetLocation(double x, double y);
		void SetSize(double width, double height);
	}

	public interface IEdgeLabelModel
	{
		object DefaultParameter { get; }
		OrientedRectangle CalculateLabelBox(Dimension2D labelSize, IEdgeLayout edgeLayout, INodeLayout sourceLayout, INodeLayout targetLayout, object param);
		DoublyLinkedList CreatePlacements(ILabelLayout labelLayout, IEdgeLayout edgeLayout, INodeLayout sourceLayout, INodeLayout targetLayout);
		object GetParameter(OrientedRectangle labelBounds, IEdgeLayout edgeLayout, INodeLayout sourceLayout, INodeLayout targetLayout);
	}

	[Flags]
	public enum PackingStyle : sbyte
	{
		None = 0,
		Rows = 1,
		SingleRow = 2,
		SingleColumn = 3,
		PackedRectangle = 4,
		PackedCompactRectangle = 5,
		PackedCircle = 6,
		PackedCompactCircle = 7,
		/// <summary>
		/// Mask = 31 covers the low five bits, which hold the style number 0 to 7, while
		/// ModifierAsIs (32) and ModifierNoOverlap (64) sit above it. For example, Rows |
		/// ModifierNoOverlap = 65, and 65 &amp; Mask gives back 1, which is Rows.
		/// </summary>
		Mask = 31,
		ModifierAsIs = 32,
		ModifierNoOverlap = 64,
	}

	public enum LabelSideMode : sbyte
	{
		Center = 0,
		Side = 1,
		SingleSide = 2,
	}
}
