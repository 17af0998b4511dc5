/*
 * Adapts a label's own model to the layout algorithms' node and edge label model interfaces. Each
 * box query builds a throwaway DefaultGraph holding the owner at the layout's geometry, adds a
 * copy of the label with the requested parameter and size, and reads the copy's layout back as an
 * algorithm oriented rectangle. CalculateLabelPlacement repeats this for every candidate parameter
 * and lets the owning adapter turn each copy into a candidate layout. CreateParameter goes the
 * other way: it picks the candidate whose box anchor lies nearest the bounds the layout chose.
 */
using System.Collections.Generic;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.Util.Geom;
using OrientedRectangle = zaldaNia.jalsaTro.Algorithms.Geometry.OrientedRectangle;

namespace zaldaNia.jalsaTro.UI.Model {
	/// <summary>
	/// The label models that the layout algorithms see for the labels of the adapted graph: a label's own model, asked
	/// for a copy of the label in a graph of its own whose owner stands where the layout has put it.
	/// </summary>
	public partial class LayoutGraphAdapter {
		/// <summary>
		/// The size comes from the caller, so the box reflects the size the layout works with
		/// rather than the original label's size.
		/// </summary>
		private static ILabel PlaceLabel( ILabel label, ILabelOwner owner, IGraph graph, ILabelModelParameter parameter, double width, double height )
		{
			return graph.AddLabel( owner, parameter, label.Style, label.Text, new SizeD( width, height ), null );
		}

		/// <summary>
		/// The node's bounds copy the layout's X, Y, Width and Height, so the label model sees the
		/// owner exactly where the layout put it, drawn with the original node's style.
		/// </summary>
		private static INode CreateNode( IGraph graph, INodeLayout layout, INodeStyle style )
		{
			return graph.CreateNode( new RectD( layout.X, layout.Y, layout.Width, layout.Height ), style, null );
		}

		/// <summary>
		/// The label's parameters that the model offers as candidates, or its current one if the model offers none.
		/// </summary>
		private static IEnumerable<ILabelModelParameter> GetParameters( ILabel label )
		{
			ILabelModelParameter current = label.LabelModelParameter;
			var provider = current.Model.Get<ILabelModelParameterProvider>();
			return provider != null ? provider.GetParameters( label, current.Model ) : new[] { current };
		}

		/// <summary>
		/// The candidate parameter whose box lies nearest to the given bounds.
		/// </summary>
		private static object FindParameter( ILabel label, OrientedRectangle labelBounds, System.Func<ILabelModelParameter, OrientedRectangle> boxOf )
		{
			object best = label.LabelModelParameter;
			// The initial double.MaxValue lets the first candidate win. If the model yields no
			// candidates, the label's current parameter is returned.
			double bestDistance = double.MaxValue;
			foreach( ILabelModelParameter parameter in GetParameters( label ) )
			{
				OrientedRectangle box = boxOf( parameter );
				double dx = box.AnchorX - labelBounds.AnchorX;
				double dy = box.AnchorY - labelBounds.AnchorY;
				// Squared distances rank candidates the same way true distances do, without a
				// square root. The strict less-than keeps the earlier candidate on a tie. For
				// example, anchor offsets of 3,4 and 1,1 give 25 and 2, so the second candidate
				// wins.
				if( dx * dx + dy * dy < bestDistance )
				{
					bestDistance = dx * dx + dy * dy;
					best = parameter;
				}
			}
			return best;
		}

		private class NodeLabelModelImpl : INodeLabelModel
		{
			private readonly ILabel label;
			private readonly LayoutGraphAdapter owner;
			private readonly INodeStyle style;

			public NodeLabelModelImpl( ILabel label, LayoutGraphAdapter owner, INodeStyle style )
			{
				this.label = label;
				this.owner = owner;
				this.style = style;
			}

			public object DefaultParameter
			{
				get { return label.LabelModelParameter; }
			}

			private ILabel Place( INodeLayout nodeLayout, ILabelModelParameter parameter, double width, double height )
			{
				// A new graph per query keeps each copy apart from the others and from the adapted
				// graph.
				var graph = new DefaultGraph();
				return PlaceLabel( label, CreateNode( graph, nodeLayout, style ), graph, parameter, width, height );
			}

			public OrientedRectangle CalculateLabelBox( Dimension2D labelSize, INodeLayout nodeLayout, object param )
			{
				// The cast relies on the layout passing back a parameter this model handed out:
				// DefaultParameter, a candidate from CalculateLabelPlacement, or the result of
				// CreateParameter.
				return GeometryExtensions.ToAlgorithmOrientedRect( Place( nodeLayout, (ILabelModelParameter) param, labelSize.Width, labelSize.Height ).Layout );
			}

			public DoublyLinkedList CalculateLabelPlacement( INodeLabelLayout nl, INodeLayout nodeLayout )
			{
				var result = new DoublyLinkedList();
				foreach( ILabelModelParameter parameter in GetParameters( label ) )
				{
					// Every candidate keeps the size of the layout's current box nl; only the
					// parameter varies. A null from the adapter drops that candidate.
					var candidate = owner.CreateNodeLabelLayout( label, Place( nodeLayout, parameter, nl.Box.Width, nl.Box.Height ), parameter, nl );
					if( candidate != null )
					{
						result.Add( candidate );
					}
				}
				return result;
			}

			public object CreateParameter( OrientedRectangle labelBounds, INodeLayout nodeLayout )
			{
				// Each candidate is measured at the bounds' own size, so only positions differ
				// when anchors are compared.
				return FindParameter( label, labelBounds, p => CalculateLabelBox( labelBounds.Size, nodeLayout, p ) );
			}
		}

		private class EdgeLabelModelImpl : IEdgeLabelModel
		{
			private readonly ILabel label;
			private readonly LayoutGraphAdapter owner;
			private readonly IEdgeStyle edgeStyle;
			private readonly INodeStyle sourceStyle;
			private readonly INodeStyle targetStyle;

			public EdgeLabelModelImpl( ILabel label, LayoutGraphAdapter owner, IEdgeStyle edgeStyle, INodeStyle sourceStyle, INodeStyle targetStyle )
			{
				this.label = label;
				this.owner = owner;
				this.edgeStyle = edgeStyle;
				this.sourceStyle = sourceStyle;
				this.targetStyle = targetStyle;
			}

			public object DefaultParameter
			{
				get { return label.LabelModelParameter; }
			}

			/// <summary>
			/// The edge's ends stand at the centers of the end layouts moved by the edge layout's end points, its bends at the
			/// edge layout's points.
			/// </summary>
			private ILabel Place( IEdgeLayout edgeLayout, INodeLayout sourceLayout, INodeLayout targetLayout, ILabelModelParameter parameter, double width, double height )
			{
				var graph = new DefaultGraph();
				INode source = CreateNode( graph, sourceLayout, sourceStyle );
				INode target = CreateNode( graph, targetLayout, targetStyle );
				IEdge edge = graph.CreateEdge( source, target, edgeStyle, null );
				// For example, a source layout at 10,20 of size 40 by 30 with source point 5,0
				// puts the port at 35,35.
				GraphEdgeHelper.SetPortLocation( graph, edge.SourcePort, new PointD( sourceLayout.X + sourceLayout.Width * 0.5 + edgeLayout.SourcePoint.X, sourceLayout.Y + sourceLayout.Height * 0.5 + edgeLayout.SourcePoint.Y ) );
				GraphEdgeHelper.SetPortLocation( graph, edge.TargetPort, new PointD( targetLayout.X + targetLayout.Width * 0.5 + edgeLayout.TargetPoint.X, targetLayout.Y + targetLayout.Height * 0.5 + edgeLayout.TargetPoint.Y ) );
				// Bends are added at increasing indices, so they keep the edge layout's point
				// order.
				for( int i = 0; i < edgeLayout.GetPointCount(); i++ )
				{
					Point2D point = edgeLayout.GetPoint( i );
					graph.AddBend( edge, i, new PointD( point.X, point.Y ) );
				}
				return PlaceLabel( label, edge, graph, parameter, width, height );
			}

			public OrientedRectangle CalculateLabelBox( Dimension2D labelSize, IEdgeLayout edgeLayout, INodeLayout sourceLayout, INodeLayout targetLayout, object param )
			{
				return GeometryExtensions.ToAlgorithmOrientedRect( Place( edgeLayout, sourceLayout, targetLayout, (ILabelModelParameter) param, labelSize.Width, labelSize.Height ).Layout );
			}

			public DoublyLinkedList CalculateLabelPlacement( IEdgeLabelLayout labelLayout, IEdgeLayout edgeLayout, INodeLayout sourceLayout, INodeLayout targetLayout )
			{
				var result = new DoublyLinkedList();
				foreach( ILabelModelParameter parameter in GetParameters( label ) )
				{
					ILabel dummy = Place( edgeLayout, sourceLayout, targetLayout, parameter, labelLayout.Box.Width, labelLayout.Box.Height );
					// Candidates are filtered the same way as node label candidates: a null result
					// is skipped.
					var candidate = owner.CreateEdgeLabelLayout( label, dummy, parameter, labelLayout );
					if( candidate != null )
					{
						result.Add( candidate );
					}
				}
				return result;
			}

			public object CreateParameter( OrientedRectangle labelBounds, IEdgeLayout edgeLayout, INodeLayout sourceLayout, INodeLayout targetLayout )
			{
				return FindParameter( label, labelBounds, p => CalculateLabelBox( labelBounds.Size, edgeLayout, sourceLayout, targetLayout, p ) );
			}
		}
	}
}
