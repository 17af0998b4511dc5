/*
 * Places every child of a node in a row below it, aligns that row under the root with a
 * configurable ChildAlignment, and routes each child edge onto a shared bus line. CreateRootShape
 * builds the root's shape, shifts it upward by its maximum Y, and places each child's subtree
 * shape against two profiles that start flat at 0. It then aligns the children and routes every
 * out-edge through a BusPlacementInfo whose y depends on createBus. It finishes by giving the
 * combined shape a center border line and, for nodes with a parent, adding turns for the parent
 * port constraint in AdjustToPortConstraint. Leaves skip straight to that last step.
 */
namespace zaldaNia.jalsaTro.Layout.Tree
{
	/// <summary>
	/// This class places the children below their parent, aligns them with the root alignment and
	/// optionally connects them with a bus.
	/// </summary>
	public class BusTreePlacer : zaldaNia.jalsaTro.Layout.Tree.NodePlacerBase
	{
		/// <summary>
		/// Set by the three-argument constructor; the other constructors pass Trailing. Its Align
		/// call positions the created children relative to the root shape.
		/// </summary>
		private zaldaNia.jalsaTro.Layout.Tree.NodePlacerBase.ChildAlignment rootAlignment;

		/// <summary>
		/// Off by default. When on, the root is shifted by an extra SpacingValue and the bus sits
		/// at the bottom profile's maximum instead of half the root height above it.
		/// </summary>
		private bool createBus = false;

		/// <summary>
		/// Constructs a new instance using the default matrix.
		/// </summary>
		public BusTreePlacer() : this(zaldaNia.jalsaTro.Layout.Tree.NodePlacerBase.Matrix.Default)
		{
		}

		/// <summary>
		/// Constructs a new instance using the given matrix and placing subtrees on trailing side.
		/// </summary>
		public BusTreePlacer(zaldaNia.jalsaTro.Layout.Tree.NodePlacerBase.Matrix modificationMatrix) : this(modificationMatrix, zaldaNia.jalsaTro.Layout.Tree.NodePlacerBase.ChildAlignment.Trailing)
		{
		}

		/// <summary>
		/// Constructs a new instance using the given matrix and alignment mode.
		/// </summary>
		/// <param name="modificationMatrix">
		/// the matrix to be used in the computations
		/// </param>
		/// <param name="rootAlignment">
		/// the alignment mode to be used
		/// </param>
		public BusTreePlacer(zaldaNia.jalsaTro.Layout.Tree.NodePlacerBase.Matrix modificationMatrix, zaldaNia.jalsaTro.Layout.Tree.NodePlacerBase.ChildAlignment rootAlignment) : base(modificationMatrix)
		{
			this.rootAlignment = rootAlignment;
		}

		/// <summary>
		/// Gets/sets the alignment mode to be used.
		/// The default value is <see cref="NodePlacerBase.ChildAlignment.Trailing" />.
		/// </summary>
		public virtual zaldaNia.jalsaTro.Layout.Tree.NodePlacerBase.ChildAlignment RootAlignment
		{
			get
			{
				return rootAlignment;
			}

			set
			{
				rootAlignment = value;
			}
		}

		/// <summary>
		/// Returns <c>North</c> in all cases.
		/// </summary>
		/// <param name="child">the child node for which to return the direction</param>
		/// <returns>always <code>North</code></returns>
		protected override zaldaNia.jalsaTro.Layout.Tree.ConnectorSide GetChildConnectorDirection(zaldaNia.jalsaTro.Algorithms.Node child)
		{
			return zaldaNia.jalsaTro.Layout.Tree.ConnectorSide.North;
		}

		/// <summary>
		/// Gets/sets a flag whether or not a bus shall be created to connect the mid-positioned children.
		/// </summary>
		/// <returns>a flag whether or not a bus shall be created to connect the mid-positioned children</returns>
		public virtual bool CreateBus
		{
			get
			{
				return this.createBus;
			}

			set
			{
				this.createBus = value;
			}
		}

		/// <summary>
		/// Builds the subtree shape of the given root.
		/// </summary>
		protected override zaldaNia.jalsaTro.Layout.Tree.TransformableShape CreateRootShape(zaldaNia.jalsaTro.Algorithms.Node localRoot, zaldaNia.jalsaTro.Layout.Tree.ConnectorSide parentConnectorDirection)
		{
			zaldaNia.jalsaTro.Layout.Tree.TransformableShape sum = CreateNodeShape(localRoot);
			// A leaf has no row to place, so it only receives the port-constraint turns.
			if (localRoot.OutDegree == 0)
			{
				AdjustToPortConstraint(localRoot, parentConnectorDirection, sum);
				return sum;
			}

			if (createBus)
			{
				// Moves by minus the root's maximum Y, plus SpacingValue more when a bus is used.
				// Example: GetMaxY() 30 and SpacingValue 10 give a move of -40 with a bus and -30
				// without.
				sum.MoveVertically(-sum.GetMaxY() - SpacingValue);
			}
			else
			{
				sum.MoveVertically(-sum.GetMaxY());
			}

			// Both profiles span the whole double range at height 0; topProfile is narrowed by
			// TakeMinimumWith after each child, so later children are placed against earlier ones.
			zaldaNia.jalsaTro.Algorithms.Geometry.PiecewiseLinearFunction topProfile = new zaldaNia.jalsaTro.Algorithms.Geometry.PiecewiseLinearFunction(double.MinValue, double.MaxValue, 0.0);
			zaldaNia.jalsaTro.Algorithms.Geometry.PiecewiseLinearFunction bottomProfile = new zaldaNia.jalsaTro.Algorithms.Geometry.PiecewiseLinearFunction(double.MinValue, double.MaxValue, 0.0);
			// previous keeps the first child's shape and current ends as the last one's; together
			// they bound the center line built after the loop.
			zaldaNia.jalsaTro.Layout.Tree.TransformableShape previous = null;
			zaldaNia.jalsaTro.Layout.Tree.TransformableShape current = null;

			zaldaNia.jalsaTro.Algorithms.IEdgeCursor halfEdgeEnumerator = localRoot.CreateOutEdgeCursor();
			while (halfEdgeEnumerator.Ok)
			{
				zaldaNia.jalsaTro.Algorithms.Edge childHalfEdge = halfEdgeEnumerator.Edge;
				zaldaNia.jalsaTro.Algorithms.Node childNode = childHalfEdge.Target;
				zaldaNia.jalsaTro.Layout.Tree.TransformableShape childSubtreeShape = CreateSubtreeShape(childNode);
				if (previous == null)
				{
					previous = childSubtreeShape;
				}

				current = childSubtreeShape;
				// Order matters: the child is first placed against bottomProfile to read its
				// connector Y, then placed below topProfile, whose minimum is then taken at the
				// child's connector X; ApplyModification commits each child before the next is
				// placed.
				childSubtreeShape.PlaceAnywhere(bottomProfile, SpacingValue);
				double bottomPos = childSubtreeShape.GetConnectorY();
				childSubtreeShape.GetBorderLine(3).TakeMaximumWith(0.0, bottomPos, childSubtreeShape.GetConnectorX());

				childSubtreeShape.PlaceBelow(topProfile, SpacingValue);
				double topPos = childSubtreeShape.GetConnectorX();
				topProfile.TakeMinimumWith(0.0, bottomPos, topPos);
				childSubtreeShape.GetLeftBorderLine(topProfile);
				childSubtreeShape.ApplyModification();

				halfEdgeEnumerator.Next();
			}

			// Alignment runs only after every child is placed, using createdChildren and the
			// spacing; ApplyModification then commits the root shape.
			rootAlignment.Align(sum, createdChildren, SpacingValue);
			sum.ApplyModification();

			my.BusPlacementInfo busInfo;
			// The bus y comes from the bottom profile. Example: MaxValue 50 and a root shape
			// height of 40 give y = 50 with a bus and 50 - 20 = 30 without.
			if (createBus)
			{
				busInfo = new my.BusPlacementInfo(new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(0.0, bottomProfile.MaxValue));
			}
			else
			{
				busInfo = new my.BusPlacementInfo(new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(0.0, bottomProfile.MaxValue - sum.GetHeight() / 2.0));
			}

			// A second pass over the same out-edges, in cursor order, routes each edge through the
			// shared bus: a vertical bend (1), an east bend (0), then ApplyBus.
			zaldaNia.jalsaTro.Algorithms.IEdgeCursor busEnumerator = localRoot.CreateOutEdgeCursor();
			while (busEnumerator.Ok)
			{
				zaldaNia.jalsaTro.Algorithms.Edge busEdge = busEnumerator.Edge;
				zaldaNia.jalsaTro.Algorithms.Node busChild = busEdge.Target;
				zaldaNia.jalsaTro.Layout.Tree.TransformableShape busChildShape = CreateSubtreeShape(busChild);
				my.EdgeRouting routing = CreateEdgeLayout(busEdge, busChildShape);
				routing.SetBus(busInfo);
				routing.AddVerticalBend(1);
				routing.AddEastBend(0);
				routing.ApplyBus();
				busEnumerator.Next();
			}

			// The center line runs from the smaller of the root's min X and the first child's
			// connector X to the larger of its max X and the last child's connector X, at the
			// first child's connector Y. Example: root X range -20..40 with connectors at -50 and
			// 60 gives -50..60.
			sum.AddChildren(createdChildren);
			if (previous != null)
			{
				zaldaNia.jalsaTro.Algorithms.Geometry.PiecewiseLinearFunction centerLine = new zaldaNia.jalsaTro.Algorithms.Geometry.PiecewiseLinearFunction(System.Math.Min(sum.GetMinX(), previous.GetConnectorX()), System.Math.Max(sum.GetMaxX(), current.GetConnectorX()), previous.GetConnectorY());
				sum.SetCenterBorderLine(centerLine);
			}

			AdjustToPortConstraint(localRoot, parentConnectorDirection, sum);
			return sum;
		}

		private void AdjustToPortConstraint(zaldaNia.jalsaTro.Algorithms.Node localRoot, zaldaNia.jalsaTro.Layout.Tree.ConnectorSide parentConnectorDirection, zaldaNia.jalsaTro.Layout.Tree.TransformableShape shape)
		{
			// A node without an in-edge has no parent port to reach, so its shape stays as placed.
			if (localRoot.FirstInEdge == null)
			{
				return;
			}

			PortConstraint constraint = GetParentPortConstraint(localRoot);
			my.PortSideSetter modifier = CreateSubtreeLayout(localRoot, shape);
			// Compared with the single-node case, East and South add a fixed turn after the
			// side-specific ones: East always turns north (1) and South always turns west (1)
			// before connecting.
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
							// The opposite South side turns south, then west.
							modifier.AddSouthTurn(0, true);
							modifier.AddWestTurn(0, true);
							break;
						}

						case PortConstraintType.West:
						{
							modifier.AddWestTurn(0, true);
							break;
						}
					}

					modifier.ConnectToNorth(1);
					break;

				case zaldaNia.jalsaTro.Layout.Tree.ConnectorSide.East:
					switch (constraint.Side)
					{
						case PortConstraintType.South:
						{
							modifier.AddSouthTurn(0, true);
							modifier.AddWestTurn(0, true);
							break;
						}

						case PortConstraintType.East:
						{
							modifier.AddEastTurn(0, true);
							break;
						}

						case PortConstraintType.West:
						{
							modifier.AddWestTurn(0, true);
							break;
						}
					}

					modifier.AddNorthTurn(1, true);
					modifier.ConnectToEast(1);
					break;

				case zaldaNia.jalsaTro.Layout.Tree.ConnectorSide.South:
					switch (constraint.Side)
					{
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

						case PortConstraintType.North:
						{
							modifier.AddNorthTurn(0, true);
							break;
						}
					}

					modifier.AddWestTurn(1, true);
					modifier.ConnectToSouth(1);
					break;

				case zaldaNia.jalsaTro.Layout.Tree.ConnectorSide.West:
					switch (constraint.Side)
					{
						// For West, only the opposite East side takes two turns, the second with
						// index 1.
						case PortConstraintType.East:
						{
							modifier.AddEastTurn(0, true);
							modifier.AddNorthTurn(1, true);
							break;
						}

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
					}

					modifier.ConnectToWest(1);
					break;
			}

			// Only UpdateShape follows the turns; this method does not call ApplyModification on
			// the shape.
			shape.UpdateShape();
		}
	}
}
