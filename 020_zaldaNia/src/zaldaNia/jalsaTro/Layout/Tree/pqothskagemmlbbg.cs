namespace zaldaNia.jalsaTro.Layout.Tree
{
	/// <summary>
	/// This class places nodes in a top-down manner on the same height at the current
	/// root's side.
	/// </summary>
	/// <seealso cref="PlaceLastOnBottom" />
	public class LeftRightPlacer : zaldaNia.jalsaTro.Layout.Tree.NodePlacerBase
	{
		/// <summary>
		/// Key of a data provider that tells for each child whether it is placed on the left side
		/// of its parent.
		/// </summary>
		public static readonly object LeftRightDpKey = "y.layout.tree.LeftRightPlacer.LEFT_RIGHT_DPKEY";

		/// <summary>
		/// Constructs a new instance using the default matrix, distances of 20, and placing the last node
		/// on bottom.
		/// </summary>
		/// <seealso cref="PlaceLastOnBottom" />
		public LeftRightPlacer() : this(zaldaNia.jalsaTro.Layout.Tree.NodePlacerBase.Matrix.Default)
		{
		}

		/// <summary>
		/// Defaults here match the parameterless constructor: last child below, and 20 units in
		/// both directions.
		/// </summary>
		private bool placeLastOnBottom = true;

		private double horizontalDistance = 20;

		private double verticalDistance = 20;

		/// <summary>
		/// Constructs a new instance using the given matrix, distances of 20, and placing the last node
		/// on bottom.
		/// </summary>
		/// <param name="modificationMatrix">the matrix to be used in the computations</param>
		/// <seealso cref="PlaceLastOnBottom" />
		public LeftRightPlacer(zaldaNia.jalsaTro.Layout.Tree.NodePlacerBase.Matrix modificationMatrix) : base(modificationMatrix)
		{
		}

		/// <summary>
		/// Gets/sets the horizontal distance between the subshapes of this node's children.
		/// </summary>
		/// <seealso cref="VerticalDistance" />
		public virtual double HorizontalDistance
		{
			get
			{
				return horizontalDistance;
			}

			set
			{
				horizontalDistance = value;
			}
		}

		/// <summary>
		/// Gets/sets the vertical distance between the subshapes of this node's children.
		/// </summary>
		/// <seealso cref="HorizontalDistance" />
		public virtual double VerticalDistance
		{
			get
			{
				return verticalDistance;
			}

			set
			{
				verticalDistance = value;
			}
		}

		/// <summary>
		/// Sets the distance in between the nodes, which is also used as
		/// <see cref="HorizontalDistance" /> and <see cref="VerticalDistance" />.
		/// </summary>
		public override double Spacing
		{
			set
			{
				// Setting Spacing overwrites both distances; set HorizontalDistance or
				// VerticalDistance afterwards to make them differ.
				base.Spacing = value;
				HorizontalDistance = value;
				VerticalDistance = value;
			}
		}

		/// <summary>
		/// Assigns the connector directions of the children, alternating between both sides
		/// of the parent.
		/// </summary>
		public override void AssignConnectors(zaldaNia.jalsaTro.Algorithms.Node localRoot, zaldaNia.jalsaTro.Algorithms.DoubleDataProvider connectorMap)
		{
			// The graph field is set only for the duration of this call and cleared in finally, so
			// later calls never see a stale graph.
			graph = (LayoutGraph) localRoot.Graph;
			try
			{
				// Index of the last out edge; with PlaceLastOnBottom that child gets a North
				// connector instead of a side.
				int maxCount = localRoot.OutDegree - 1;
				int count = 0;
				bool leftToRight = true;
				zaldaNia.jalsaTro.Algorithms.IDataAccessor dataProvider = graph.GetDataProvider(LeftRightDpKey);
				for (zaldaNia.jalsaTro.Algorithms.Edge e = localRoot.FirstOutEdge; e != null; e = e.NextOutEdge)
				{
					zaldaNia.jalsaTro.Algorithms.Node node = e.Target;
					if (dataProvider != null)
					{
						// A registered provider overrides the alternation for each child; without
						// it sides alternate starting on the East side.
						leftToRight = dataProvider.GetBool(node);
					}

					if (!leftToRight)
					{
						if (placeLastOnBottom && count == maxCount)
						{
							connectorMap.SetInt(node, ToRealDirection(zaldaNia.jalsaTro.Layout.Tree.ConnectorSide.North));
						}
						else
						{
							connectorMap.SetInt(node, ToRealDirection(zaldaNia.jalsaTro.Layout.Tree.ConnectorSide.West));
						}
					}
					else
					{
						if (placeLastOnBottom && count == maxCount)
						{
							connectorMap.SetInt(node, ToRealDirection(zaldaNia.jalsaTro.Layout.Tree.ConnectorSide.North));
						}
						else
						{
							connectorMap.SetInt(node, ToRealDirection(zaldaNia.jalsaTro.Layout.Tree.ConnectorSide.East));
						}
					}

					// The toggle happens even when the provider set the value, so it only matters
					// when no provider is registered.
					leftToRight = !leftToRight;
					count++;
				}
			}
			finally
			{
				graph = null;
			}
		}

		/// <summary>
		/// Throws <code>InvalidOperationException</code>, as this method should not be called in this context.
		/// </summary>
		/// <param name="child">the child node for which to return the direction</param>
		/// <returns>throws an InvalidOperationException</returns>
		/// <exception cref="T:System.InvalidOperationException">always
		/// </exception>
		protected override zaldaNia.jalsaTro.Layout.Tree.ConnectorSide GetChildConnectorDirection(zaldaNia.jalsaTro.Algorithms.Node child)
		{
			// Connectors are assigned per child in AssignConnectors, which bypasses this per-child
			// lookup.
			throw new System.InvalidOperationException("Should not be called");
		}

		/// <summary>
		/// Builds the subtree shape of the given root by placing the children's shapes
		/// alternately on both sides of the parent.
		/// </summary>
		protected override zaldaNia.jalsaTro.Layout.Tree.TransformableShape CreateRootShape(zaldaNia.jalsaTro.Algorithms.Node localRoot, zaldaNia.jalsaTro.Layout.Tree.ConnectorSide parentConnectorDirection)
		{
			zaldaNia.jalsaTro.Layout.Tree.TransformableShape sum = CreateNodeShape(localRoot);
			zaldaNia.jalsaTro.Layout.Tree.TransformableShape current = CreateNodeShape(localRoot);

			if (localRoot.OutDegree == 0)
			{
				AdjustToPortConstraint(localRoot, parentConnectorDirection, sum);
				return sum;
			}

			zaldaNia.jalsaTro.Algorithms.Edge firstEdge = localRoot.FirstOutEdge;
			if (firstEdge == null)
			{
				return sum;
			}

			zaldaNia.jalsaTro.Algorithms.IDataAccessor dataProvider = graph.GetDataProvider(LeftRightDpKey);
			double maxy = double.NegativeInfinity;
			double miny = double.PositiveInfinity;
			double westMin = double.PositiveInfinity;
			double eastMax = double.NegativeInfinity;
			// First pass collects the extent of all edge points; the side profiles start at the
			// outermost west and east points.
			for (zaldaNia.jalsaTro.Algorithms.Edge rateEdge = firstEdge; rateEdge != null; rateEdge = rateEdge.NextOutEdge)
			{
				zaldaNia.jalsaTro.Algorithms.Geometry.Point2D delta = GetEdgePoint(rateEdge);
				if (miny > delta.Y)
				{
					miny = delta.Y;
				}

				if (westMin > delta.X)
				{
					westMin = delta.X;
				}

				if (eastMax < delta.X)
				{
					eastMax = delta.X;
				}
			}

			// Both top and bottom profiles start at the maximum Y of the root shape, so children
			// are stacked below the root.
			zaldaNia.jalsaTro.Algorithms.Geometry.PiecewiseLinearFunction topProfile = new zaldaNia.jalsaTro.Algorithms.Geometry.PiecewiseLinearFunction(double.MinValue, double.MaxValue, current.GetMaxY());
			zaldaNia.jalsaTro.Algorithms.Geometry.PiecewiseLinearFunction bottomProfile = new zaldaNia.jalsaTro.Algorithms.Geometry.PiecewiseLinearFunction(double.MinValue, double.MaxValue, current.GetMaxY());
			zaldaNia.jalsaTro.Algorithms.Geometry.PiecewiseLinearFunction westProfile = new zaldaNia.jalsaTro.Algorithms.Geometry.PiecewiseLinearFunction(double.MinValue, double.MaxValue, westMin);
			zaldaNia.jalsaTro.Algorithms.Geometry.PiecewiseLinearFunction eastProfile = new zaldaNia.jalsaTro.Algorithms.Geometry.PiecewiseLinearFunction(double.MinValue, double.MaxValue, eastMax);

			bool left2Right = true;
			int lastIndex = localRoot.OutDegree - 1;
			int index = 0;
			for (zaldaNia.jalsaTro.Algorithms.IEdgeCursor cursor = localRoot.CreateOutEdgeCursor(); cursor.Ok; cursor.Next())
			{
				zaldaNia.jalsaTro.Algorithms.Edge edge2 = cursor.Edge;
				zaldaNia.jalsaTro.Algorithms.Node childNode = edge2.Target;
				if (dataProvider != null)
				{
					left2Right = dataProvider.GetBool(childNode);
				}

				zaldaNia.jalsaTro.Layout.Tree.TransformableShape childSubtreeShape = CreateSubtreeShape(childNode);
				// The last child is centred under its edge point and moved up until it keeps
				// verticalDistance from the nearer of the two stacks.
				if (placeLastOnBottom && index == lastIndex)
				{
					double childX = GetEdgePoint(edge2).X;
					childSubtreeShape.MoveHorizontally(childX - childSubtreeShape.GetConnectorX());
					double down = childSubtreeShape.GetDistanceToBorder(0, topProfile);
					double up = childSubtreeShape.GetDistanceToBorder(0, bottomProfile);
					// Example: distances of 50 to the top profile and 35 to the bottom with
					// verticalDistance 20 move the child up by 15.
					double delta = System.Math.Min(down, up) - verticalDistance;
					childSubtreeShape.MoveUp(delta);
					my.EdgeRouting modifier = CreateEdgeLayout(edge2, childSubtreeShape);
					childSubtreeShape.UpdateShape();
					modifier.Apply();
				}
				else if (left2Right)
				{
					// Children on this side are stacked against the west profile, and the top
					// profile is then updated with their border.
					childSubtreeShape.PlaceLeft(westProfile, horizontalDistance);
					my.EdgeRouting modifier = CreateEdgeLayout(edge2, childSubtreeShape);
					modifier.AddWestBend(0);
					childSubtreeShape.UpdateShape();
					childSubtreeShape.PlaceAnywhere(topProfile, verticalDistance);
					modifier.Apply();
					childSubtreeShape.GetTopBorderLine(topProfile);
					// Toggling here only affects the next child when no LeftRightDpKey provider is
					// registered.
					left2Right = !left2Right;
				}
				else
				{
					childSubtreeShape.PlaceBelow(eastProfile, horizontalDistance);
					my.EdgeRouting modifier = CreateEdgeLayout(edge2, childSubtreeShape);
					modifier.AddEastBend(0);
					childSubtreeShape.UpdateShape();
					childSubtreeShape.PlaceAnywhere(bottomProfile, verticalDistance);
					modifier.Apply();
					childSubtreeShape.GetTopBorderLine(bottomProfile);
					left2Right = !left2Right;
				}

				maxy = System.Math.Max(maxy, childSubtreeShape.GetConnectorY());
				sum.AddChild(childSubtreeShape);
				index++;
			}

			// The frame covers the edge points in X and reaches from the smallest edge point Y to
			// the lowest child connector.
			sum.SetFrame(westMin, miny, eastMax - westMin, maxy - miny);
			AdjustToPortConstraint(localRoot, parentConnectorDirection, sum);
			return sum;
		}

		private void AdjustToPortConstraint(zaldaNia.jalsaTro.Algorithms.Node localRoot, zaldaNia.jalsaTro.Layout.Tree.ConnectorSide parentConnectorDirection, zaldaNia.jalsaTro.Layout.Tree.TransformableShape shape)
		{
			// The tree root has no parent, so no port turns are added.
			if (localRoot.FirstInEdge == null)
			{
				return;
			}

			PortConstraint constraint = GetParentPortConstraint(localRoot);
			my.PortSideSetter modifier = CreateSubtreeLayout(localRoot, shape);
			switch (parentConnectorDirection)
			{
				case zaldaNia.jalsaTro.Layout.Tree.ConnectorSide.North:
					switch (constraint.Side)
					{
						case PortConstraintType.East:
						{
							modifier.AddEastTurn(0, true);
							break;
						}

						case PortConstraintType.South:
						{
							modifier.AddSouthTurn(0, true);
							modifier.AddEastTurn(0, true);
							break;
						}

						case PortConstraintType.West:
						{
							modifier.AddWestTurn(0, true);
							break;
						}
					}

					break;

				case zaldaNia.jalsaTro.Layout.Tree.ConnectorSide.East:
					switch (constraint.Side)
					{
						case PortConstraintType.North:
						{
							modifier.AddNorthTurn(0, true);
							break;
						}

						case PortConstraintType.South:
						{
							modifier.AddSouthTurn(0, true);
							break;
						}

						case PortConstraintType.West:
						{
							modifier.AddWestTurn(0, true);
							modifier.AddNorthTurn(1, true);
							break;
						}
					}

					break;

				case zaldaNia.jalsaTro.Layout.Tree.ConnectorSide.South:
					switch (constraint.Side)
					{
						case PortConstraintType.North:
						{
							modifier.AddNorthTurn(0, true);
							modifier.AddWestTurn(1, true);
							break;
						}

						case PortConstraintType.South:
						{
							modifier.AddSouthTurn(0, true);
							modifier.AddEastTurn(1, true);
							break;
						}

						case PortConstraintType.West:
						{
							modifier.AddWestTurn(1, true);
							break;
						}

						// In the South case an East constraint and any unlisted side both end with
						// an east turn after the first bend.
						case PortConstraintType.East:
						default:
						{
							modifier.AddEastTurn(1, true);
							break;
						}
					}

					break;

				case zaldaNia.jalsaTro.Layout.Tree.ConnectorSide.West:
					switch (constraint.Side)
					{
						case PortConstraintType.North:
						{
							modifier.AddNorthTurn(0, true);
							break;
						}

						case PortConstraintType.South:
						{
							modifier.AddSouthTurn(0, true);
							break;
						}

						case PortConstraintType.East:
						{
							modifier.AddEastTurn(0, true);
							modifier.AddNorthTurn(0, true);
							break;
						}
					}

					break;
			}

			shape.UpdateShape();
		}

		/// <summary>
		/// Gets or sets whether the last child in a group of children should be placed below the others in
		/// a top-down manner.
		/// </summary>
		/// <remarks>
		/// This is useful if only a small amount of space is available on this side of the tree.
		/// </remarks>
		public virtual bool PlaceLastOnBottom
		{
			get
			{
				return placeLastOnBottom;
			}

			set
			{
				placeLastOnBottom = value;
			}
		}

		/// <summary>
		/// Provides a comparer that orders the children by their vertical position relative to each other
		/// in the coordinate system of this placer.
		/// </summary>
		public override System.Collections.IComparer CreateChildComparer()
		{
			return new LeftRightPlacer.EdgeDirectionComparer(this);
		}

		private sealed class EdgeDirectionComparer : System.Collections.IComparer
		{
			private readonly LeftRightPlacer placer;

			public EdgeDirectionComparer(LeftRightPlacer placer)
			{
				this.placer = placer;
			}

			public int Compare(object o1, object o2)
			{
				zaldaNia.jalsaTro.Algorithms.Node node1 = ((zaldaNia.jalsaTro.Algorithms.Edge) o1).Target;
				zaldaNia.jalsaTro.Algorithms.Node node2 = ((zaldaNia.jalsaTro.Algorithms.Edge) o2).Target;
				LayoutGraph graph = (LayoutGraph) node1.Graph;
				// Compares the children by centre offset after applying this placer's matrix, so
				// ordering follows the rotated layout.
				zaldaNia.jalsaTro.Algorithms.Geometry.Point2D delta = new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(graph.GetCenterX(node2) - graph.GetCenterX(node1), graph.GetCenterY(node2) - graph.GetCenterY(node1));
				delta = NodePlacerBase.TransformPoint(placer.modificationMatrix, delta);
				if (delta.Y == 0)
				{
					return 0;
				}

				// A child with larger transformed Y sorts first; equal Y gives 0, leaving their
				// order to the sorting algorithm.
				return delta.Y > 0 ? -1 : 1;
			}
		}

		/// <summary>
		/// A test to check, if a node has been set to be positioned on the left side of a subtree.
		/// When using this test, the <see cref="LeftRightDpKey" /> must be registered at each
		/// graph.
		/// </summary>
		public sealed class LeftOfParentProvider : zaldaNia.jalsaTro.Algorithms.Util.DataAccessor
		{
			private zaldaNia.jalsaTro.Algorithms.IDataAccessor nodePlacerMap;

			public LeftOfParentProvider(zaldaNia.jalsaTro.Algorithms.IDataAccessor nodePlacerMap) : base()
			{
				this.nodePlacerMap = nodePlacerMap;
			}

			public override bool GetBool(object dataHolder)
			{
				zaldaNia.jalsaTro.Algorithms.Node node = (zaldaNia.jalsaTro.Algorithms.Node) dataHolder;
				// Requires every queried node to have a parent; calling it for a node without an
				// incoming edge fails here.
				zaldaNia.jalsaTro.Algorithms.Node parent = node.FirstInEdge.Source;
				LayoutGraph graph = (LayoutGraph) node.Graph;
				INodeLayout pos = graph.GetLayout(node);
				INodeLayout parentPos = graph.GetLayout(parent);
				zaldaNia.jalsaTro.Algorithms.Geometry.Point2D delta = new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(parentPos.X - pos.X, parentPos.Y - pos.Y);

				object placer = nodePlacerMap.Get(parent);
				// Nodes whose parent has no NodePlacerBase placer are reported as not left of the
				// parent.
				if (placer is zaldaNia.jalsaTro.Layout.Tree.NodePlacerBase)
				{
					zaldaNia.jalsaTro.Layout.Tree.NodePlacerBase placerObj = (zaldaNia.jalsaTro.Layout.Tree.NodePlacerBase) placer;
					delta = NodePlacerBase.TransformPoint(placerObj.ModificationMatrix, delta);
					// The delta points from child to parent, so a positive X means the parent lies
					// to the right of the child.
					return delta.X > 0;
				}

				return false;
			}
		}
	}

	/// <summary>
	/// Orders the children of the root by the values registered for them with
	/// <see cref="NodeOrderDpKey" />. Children without such an ordering are considered equal.
	/// </summary>
	public class NodeOrderComparer : System.Collections.IComparer, zaldaNia.jalsaTro.Algorithms.Util.SortHelper.IStableComparer
	{
		public NodeOrderComparer() : base()
		{
		}

		/// <summary>
		/// A data provider key that maps nodes to values that should be used
		/// for comparisons of nodes.
		/// </summary>
		public static readonly object NodeOrderDpKey = "y.layout.tree.TreeLayouter.NODE_ORDER_DPKEY";

		/// <summary>
		/// Compares the targets of the given edges by their values in the <see cref="NodeOrderDpKey" /> map.
		/// </summary>
		public virtual int Compare(object a, object b)
		{
			zaldaNia.jalsaTro.Algorithms.Node node = ((zaldaNia.jalsaTro.Algorithms.Edge) a).Target;
			zaldaNia.jalsaTro.Algorithms.Node node2 = ((zaldaNia.jalsaTro.Algorithms.Edge) b).Target;
			zaldaNia.jalsaTro.Algorithms.IDataAccessor dp = node.Graph.GetDataProvider(NodeOrderDpKey);
			// Without a registered order provider all children compare equal, leaving the existing
			// order unchanged by a stable sort.
			if (dp == null)
			{
				return 0;
			}

			object val1 = dp.Get(node);
			object val2 = dp.Get(node2);
			if (val1 is System.IComparable)
			{
				System.IComparable comp1 = (System.IComparable) val1;
				if (val2 is System.IComparable)
				{
					return comp1.CompareTo(val2);
				}
				else
				{
					// Children with a comparable value sort after those without one; two without
					// values are equal.
					return 1;
				}
			}
			else
			{
				if (val2 is System.IComparable)
				{
					return -1;
				}
				else
				{
					return 0;
				}
			}
		}
	}
}
