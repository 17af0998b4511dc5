/*
 * Lays out a node's children orthogonally around it, keyed only on each child's position in
 * out-edge order. AssignConnectors stores a South side for the first half of the children and
 * North for the rest. CreateRootShape splits the same edge order into four groups and places each
 * subtree shape against piecewise linear border lines. It routes every child edge from one shared
 * source point and adds the shapes to the root's bounding shape. ConfigureRootPorts then adds the
 * bends of the edge from the parent, chosen by the parent connector side and the parent port
 * constraint.
 */
using System;
using System.Collections.Generic;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
namespace zaldaNia.jalsaTro.Layout.Tree
{
#region OrthogonalTreeLayouter
public class OrthogonalTreeLayouter : NodePlacerBase
	{
		#region OrthogonalTreeLayouter()
		public OrthogonalTreeLayouter ()  : base (NodePlacerBase.Matrix.Default)
		{
		}
		#endregion

		#region OrthogonalTreeLayouter(Matrix)
		/// <summary>
		/// The matrix goes to the base class unchanged; the logical sides chosen below pass through
		/// ToRealDirection before they are stored.
		/// </summary>
		public OrthogonalTreeLayouter ( NodePlacerBase.Matrix modificationMatrix )  : base (modificationMatrix)
		{
		}
		#endregion

		#region GetChildConnectorDirection
		/// <summary>
		/// Throws for every child, because this placer sets all child connectors in
		/// AssignConnectors instead of asking per child.
		/// </summary>
		protected override ConnectorSide GetChildConnectorDirection ( Node child )
		{
			throw new InvalidOperationException ("Should not reach");
		}
		#endregion

		#region AssignConnectors
		/// <summary>
		/// Walks the out-edges in graph order and stores an int connector side per child. With
		/// OutDegree 5, count is 2, so the first two children get the real direction for South and
		/// the other three get North. An odd degree puts the extra child in the North group.
		/// </summary>
		public override void AssignConnectors ( Node localRoot , DoubleDataProvider  connectorMap )
		{
			int count = localRoot.OutDegree / 2;
			// The graph field is set only for the walk and is cleared in the finally block, even
			// if a SetInt call throws.
			graph = (LayoutGraph)localRoot.Graph;
			try
			{
				int  nodesWalked = 0;
				Edge edge = localRoot.FirstOutEdge;
				while ( edge != null )
				{
					Node child = edge.Target;
					if (nodesWalked < count)
					{
						connectorMap.SetInt( child, ToRealDirection(ConnectorSide.South) );
					}
					else
					{
						connectorMap.SetInt( child, ToRealDirection(ConnectorSide.North) );
					}
					++nodesWalked;
					edge = edge.NextOutEdge;
				}
			}
			finally
			{
				graph = null;
			}
		}
		#endregion

		#region CreateRootShape
		protected override TransformableShape CreateRootShape ( Node localRoot , ConnectorSide  parentConnectorDirection )
		{
			// create a bounding box
			TransformableShape bounds = CreateNodeShape(localRoot);

			// A leaf gets no lines or groups, but its port bends are still configured before it is
			// returned.
			if (localRoot.OutDegree == 0)
			{
				ConfigureRootPorts(localRoot, parentConnectorDirection, bounds);
				return bounds;
			}

			// create the lines
			PiecewiseLinearFunction  Upper      = new PiecewiseLinearFunction (bounds.GetConnectorY());
			// UpperLeft starts two spacings past the connector Y, which gives the second pair of
			// groups a different start line than Upper.
			PiecewiseLinearFunction  UpperLeft  = new PiecewiseLinearFunction (bounds.GetConnectorY() + SpacingValue + SpacingValue);
			PiecewiseLinearFunction  Lower      = new PiecewiseLinearFunction (bounds.GetMaxX());
			PiecewiseLinearFunction  LeftTop    = new PiecewiseLinearFunction (bounds.GetMinX());
			PiecewiseLinearFunction  LeftBottom = new PiecewiseLinearFunction (bounds.GetConnectorX() - SpacingValue/2.0);
			PiecewiseLinearFunction  RightBottom= new PiecewiseLinearFunction (bounds.GetConnectorX() + SpacingValue/2.0);

			// make room for the edge coming from the parent
			PortConstraint localRootPortConstraint = GetParentPortConstraint(localRoot);
			// An east or south parent port moves Lower one spacing out, and a west parent port
			// moves LeftTop back one spacing.
			if (localRootPortConstraint.AtEast || localRootPortConstraint.AtSouth)
			{
				Lower.Shift(  SpacingValue );
			}
			if (localRootPortConstraint.AtWest)
			{
				LeftTop.Shift( -SpacingValue );
			}

			// Every child edge in all four groups leaves from this one point: the root's connector
			// X, one spacing past its connector Y.
			my.BusPlacementInfo parentPort2 = new my.BusPlacementInfo (new Point2D(bounds.GetConnectorX(), bounds.GetConnectorY() + SpacingValue));

			// Example with OutDegree 7: half is 3, half2 is 4, half3 is 1 and half4 is 2. Edge 0
			// goes to localLeft1, edges 1-2 to localTop1, 3-4 to localLeft2 and 5-6 to localTop2.
			// With OutDegree 1, half is 0, so the only edge lands in localTop2.
			int half = localRoot.OutDegree / 2;
			int half2 = localRoot.OutDegree - half;
			int half3 = half / 2;
			int half4 = half2 / 2;

			List<Edge> localLeft1 = new List<Edge>();
			List<Edge> localTop1 = new List<Edge>();
			List<Edge> localLeft2 = new List<Edge>();
			List<Edge> localTop2 = new List<Edge>();

			// distribute the outgoing edges to the four groups
			{
				int nodesWalked = 0;
				EdgeCursor incEdges = localRoot.CreateOutEdgeCursor();
				while (incEdges.Ok)
				{
					Edge edge = incEdges.Edge;

					// This walk and AssignConnectors both split at OutDegree / 2.
					if (nodesWalked < half)
					{
						if (nodesWalked < half3)
						{
							localLeft1.Add( edge );
						}
						else
						{
							localTop1.Add( edge );
						}
					}
					else if (nodesWalked < half + half4)
					{
						localLeft2.Add( edge );
					}
					else
					{
						localTop2.Add( edge );
					}

					++nodesWalked;

					incEdges.Next();
				}
			}

			TransformableShape  topNode1 = null;
			// For each child: place it under Upper, use the edge's vertical segment border as the
			// shape's left and bottom lines, and place it below Lower with one spacing. Then
			// finish both segments, apply the route, update the shape and add it to bounds.
			foreach (Edge edge in localTop1)
			{
				// create the node
				TransformableShape  topNode = CreateSubtreeShape (edge.Target);
				my.EdgeRouting topHandler = CreateEdgeLayout (edge, topNode);
				topHandler.SetSourcePoint(parentPort2);

				// create incoming edge
				topNode.PlaceUnder( Upper );
				PiecewiseLinearFunction  UpperToTop = topHandler.GetVerticalSegmentBorder(1);
				topNode.SetLeftAndBottomBorderLines(  UpperToTop);
				topNode.PlaceBelow(Lower,  SpacingValue);
				topNode.GetLeftBorderLine(Lower);
				topHandler.FinishVerticalSegment(1);
				topHandler.FinishSegment(0);
				topHandler.Apply();

				// Only the last shape of the group is kept, for the gap check below.
				topNode1 = topNode;

				topNode.UpdateShape();

				bounds.AddChild ( topNode );
			}

			TransformableShape  leftNode1 = null;
			// Follows the same sequence as the top group, except that each shape is placed left of
			// LeftTop with one spacing.
			foreach (Edge edge in localLeft1)
			{
				// create the node
				TransformableShape  leftNode = CreateSubtreeShape (edge.Target);
				my.EdgeRouting leftHandler = CreateEdgeLayout (edge, leftNode);
				leftHandler.SetSourcePoint(parentPort2);

				// create incoming edge
				leftNode.PlaceUnder( Upper );
				PiecewiseLinearFunction  UpperToLeft = leftHandler.GetVerticalSegmentBorder(1);
				leftNode.SetLeftAndBottomBorderLines(  UpperToLeft);
				leftNode.PlaceLeft(LeftTop,  SpacingValue);
				leftNode.GetBottomBorderLine(  LeftTop);
				leftHandler.FinishVerticalSegment(1);
				leftHandler.FinishSegment(0);
				leftHandler.Apply();

				leftNode1 = leftNode;

				leftNode.UpdateShape();

				bounds.AddChild ( leftNode );
			}

			// determine values
			double upperX;
			double lowerX;

			// If the last left shape ends before the last top shape starts, for example max X 40
			// and min X 55, the bounds get a top border line from 40 to 55 at Upper.MaxValue plus
			// one spacing.
			if (topNode1 != null && leftNode1 != null && leftNode1 != topNode1)
			{
				upperX = leftNode1.GetMaxX();
				lowerX = topNode1.GetMinX();
				if (upperX < lowerX)
				{
					bounds.SetTopBorderLine( new PiecewiseLinearFunction (upperX, lowerX, Upper.MaxValue + SpacingValue) );
				}
			}

			TransformableShape  topNode2 = null;
			// The second pair starts from UpperLeft and routes with a horizontal segment instead
			// of a vertical one. It places against LeftBottom and RightBottom, which sit half a
			// spacing on either side of the connector X.
			foreach (Edge edge in localTop2)
			{
				// create the node
				TransformableShape  topNode = CreateSubtreeShape (edge.Target);
				my.EdgeRouting topHandler = CreateEdgeLayout (edge, topNode);
				topHandler.SetSourcePoint(parentPort2);

				// create incoming edge
				topNode.PlaceAnywhere( UpperLeft );
				PiecewiseLinearFunction  UpperToTopLeft = topHandler.GetHorizontalSegmentBorder(1);
				topNode.SetLeftAndBottomBorderLines(  UpperToTopLeft);
				topNode.PlaceBelow(LeftBottom,  SpacingValue);
				topNode.GetLeftBorderLine(LeftBottom);
				topHandler.FinishHorizontalSegment(1);
				topHandler.FinishSegment(0);
				topHandler.Apply();

				topNode2 = topNode;

				topNode.UpdateShape();

				bounds.AddChild( topNode );
			}

			TransformableShape  leftNode2 = null;
			foreach (Edge edge in localLeft2)
			{
				// create the node
				TransformableShape  rightNode = CreateSubtreeShape (edge.Target);
				my.EdgeRouting rightHandler = CreateEdgeLayout (edge, rightNode);
				rightHandler.SetSourcePoint(parentPort2);

				// edge from the parent node
				rightNode.PlaceAnywhere( UpperLeft );
				PiecewiseLinearFunction  ConnectorToUpper = rightHandler.GetHorizontalSegmentBorder(1);
				rightNode.SetLeftAndBottomBorderLines(  ConnectorToUpper);
				rightNode.PlaceLeft(RightBottom,  SpacingValue);
				rightNode.GetBottomBorderLine(RightBottom);
				rightHandler.FinishHorizontalSegment(1);
				rightHandler.FinishSegment(0);
				rightHandler.Apply();

				leftNode2 = rightNode;

				rightNode.UpdateShape();

				bounds.AddChild ( rightNode );
			}

			// Runs the same gap check for the second pair, again against Upper.MaxValue plus one
			// spacing.
			if (topNode2 != null && leftNode2 != null && leftNode2 != topNode2)
			{
				upperX = leftNode2.GetMaxX();
				lowerX = topNode2.GetMinX();
				if (upperX < lowerX)
				{
					bounds.SetTopBorderLine( new PiecewiseLinearFunction (upperX, lowerX, Upper.MaxValue + SpacingValue) );
				}
			}

			// Runs only after all children are added to bounds, which is also the shape returned.
			ConfigureRootPorts(localRoot, parentConnectorDirection, bounds);
			return bounds;
		}
		#endregion

		#region ConfigureRootPorts
		/// <summary>
		/// Creates the handler for the root's incoming edge on childrenGroup and updates the shape.
		/// If the root has an incoming edge, it adds bends at index 0 for the parent port side and
		/// at index 1 for the connector side. It then finishes at the connector side and updates
		/// the shape again.
		/// </summary>
		void ConfigureRootPorts (Node localRoot, ConnectorSide  parentConnectorDirection , TransformableShape childrenGroup)
		{
			my.PortSideSetter localRootHandler = CreateSubtreeLayout (localRoot, childrenGroup);
			childrenGroup.UpdateShape();

			// determine local root sides
			if (localRoot.FirstInEdge != null)
			{
				PortConstraint localRootPortConstraint = GetParentPortConstraint(localRoot);
				switch (parentConnectorDirection)
				{
					// North has no default case, so a port side other than South, East or West
					// gets no bends before FinishAtNorth. The other three directions add a center
					// bend in that case.
					case ConnectorSide.North:
					{
						switch (localRootPortConstraint.Side)
						{
							// Under every connector direction, a south port gets two bends at
							// index 0, south first and then east.
							case PortSide.South:
							{
								localRootHandler.AddSouthBend(0, true);
								localRootHandler.AddEastBend(0, true);
								break;
							}

							case PortSide.East:
							{
								localRootHandler.AddEastBend(0, true);
								break;
							}

							case PortSide.West:
							{
								localRootHandler.AddWestBend(0, true);
								break;
							}
						}
						localRootHandler.FinishAtNorth(1);
						break;
					}

					// East and West add one center bend at index 1 after the port-side bends,
					// whatever the port side is.
					case ConnectorSide.East:
					{
						switch (localRootPortConstraint.Side)
						{
							case PortSide.South:
							{
								localRootHandler.AddSouthBend(0, true);
								localRootHandler.AddEastBend(0, true);
								localRootHandler.AddCenterBend(1, true);
								break;
							}

							case PortSide.East:
							{
								localRootHandler.AddEastBend(0, true);
								localRootHandler.AddCenterBend(1, true);
								break;
							}

							case PortSide.West:
							{
								localRootHandler.AddWestBend(0, true);
								localRootHandler.AddCenterBend(1, true);
								break;
							}

							default:
							{
								localRootHandler.AddCenterBend(1, true);
								break;
							}
						}
						localRootHandler.FinishAtEast(1);
						break;
					}

					// South adds a second bend at index 1 after the center bend: east for south or
					// east ports, and west for west or other ports.
					case ConnectorSide.South:
					{
						switch (localRootPortConstraint.Side)
						{
							case PortSide.South:
							{
								localRootHandler.AddSouthBend(0, true);
								localRootHandler.AddEastBend(0, true);
								localRootHandler.AddCenterBend(1, true);
								localRootHandler.AddEastBend(1, true);
								break;
							}

							case PortSide.East:
							{
								localRootHandler.AddEastBend(0, true);
								localRootHandler.AddCenterBend(1, true);
								localRootHandler.AddEastBend(1, true);
								break;
							}

							case PortSide.West:
							{
								localRootHandler.AddWestBend(0, true);
								localRootHandler.AddCenterBend(1, true);
								localRootHandler.AddWestBend(1, true);
								break;
							}

							default:
							{
								localRootHandler.AddCenterBend(1, true);
								localRootHandler.AddWestBend(1, true);
								break;
							}
						}
						localRootHandler.FinishAtSouth(1);
						break;
					}

					case ConnectorSide.West:
					{
						switch (localRootPortConstraint.Side)
						{
							case PortSide.South:
							{
								localRootHandler.AddSouthBend(0, true);
								localRootHandler.AddEastBend(0, true);
								localRootHandler.AddCenterBend(1, true);
								break;
							}

							case PortSide.East:
							{
								localRootHandler.AddEastBend(0, true);
								localRootHandler.AddCenterBend(1, true);
								break;
							}

							case PortSide.West:
							{
								localRootHandler.AddWestBend(0, true);
								localRootHandler.AddCenterBend(1, true);
								break;
							}

							default:
							{
								localRootHandler.AddCenterBend(1, true);
								break;
							}
						}
						localRootHandler.FinishAtWest(1);
						break;
					}
				}

				childrenGroup.UpdateShape();
			} // end if there are incoming nodes
		}
		#endregion

		#region CreateChildComparer
		/// <summary>
		/// Returns no comparer; the group splits in this class rely only on out-edge order.
		/// </summary>
		public override System.Collections.IComparer CreateChildComparer()
		{
			return null;
		}
		#endregion
	}
#endregion
}
