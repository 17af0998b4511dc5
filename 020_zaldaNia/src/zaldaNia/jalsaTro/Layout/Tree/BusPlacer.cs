/*
 * Builds the layout shape of one node together with the orthogonal turns that lead from the side
 * required by its incoming edge's port constraint toward the parent connector. LayoutSubtree reads
 * the node's SubtreeShape from nodeShapeProvider, wraps it in a TransformableShape with the
 * default matrix and drives a PortSideSetter on it. The turns it adds depend on both the parent
 * connector direction and the constraint side. CreateLayoutStrategy supplies no strategy and
 * AssignConnectors writes nothing, so all the work happens in LayoutSubtree.
 */
namespace zaldaNia.jalsaTro.Layout.Tree
{
	/// <summary>
	/// Creates the subtree shape of a single node whose connector is adjusted to the node's port constraint.
	/// </summary>
	public class BusPlacer : zaldaNia.jalsaTro.Layout.Tree.ISubtreePlacer
	{
		/// <summary>
		/// This implementation always returns <code>null</code>.
		/// </summary>
		public virtual zaldaNia.jalsaTro.Layout.Tree.ISubtreeLayoutStrategy CreateLayoutStrategy(zaldaNia.jalsaTro.Layout.Tree.GenericTreeLayouter layouter, LayoutGraph graph, zaldaNia.jalsaTro.Algorithms.Node currentRoot)
		{
			return null;
		}

		/// <summary>
		/// This implementation assigns no connectors.
		/// </summary>
		public virtual void AssignConnectors(zaldaNia.jalsaTro.Algorithms.Node localRoot, zaldaNia.jalsaTro.Algorithms.DoubleDataProvider connectorMap)
		{
		}

		/// <summary>
		/// Builds the subtree shape of the given node and adds the bends that lead from the
		/// port side of the node to the connector of its parent.
		/// </summary>
		public virtual zaldaNia.jalsaTro.Layout.Tree.GenericTreeLayouter.SubtreeShape LayoutSubtree(zaldaNia.jalsaTro.Algorithms.IDataAccessor nodeShapeProvider, zaldaNia.jalsaTro.Algorithms.IDataAccessor subtreeShapeProvider, LayoutGraph graph, zaldaNia.jalsaTro.Algorithms.Node localRoot, zaldaNia.jalsaTro.Layout.Tree.ConnectorSide parentConnectorDirection)
		{
			// The cast requires nodeShapeProvider to hold a SubtreeShape for localRoot; any other
			// stored type makes it throw InvalidCastException.
			zaldaNia.jalsaTro.Layout.Tree.GenericTreeLayouter.SubtreeShape nodeShape = (zaldaNia.jalsaTro.Layout.Tree.GenericTreeLayouter.SubtreeShape) nodeShapeProvider.Get(localRoot);
			zaldaNia.jalsaTro.Layout.Tree.TransformableShape subtreeShape = new zaldaNia.jalsaTro.Layout.Tree.TransformableShape(zaldaNia.jalsaTro.Layout.Tree.NodePlacerBase.Matrix.Default, nodeShape);
			my.PortSideSetter modifier = new my.PortSideSetter(subtreeShape, subtreeShape);
			subtreeShape.UpdateShape();
			// Only the first in-edge is consulted; a node without one is treated as the sole node
			// and gets an unconstrained port.
			zaldaNia.jalsaTro.Algorithms.Edge inEdge = localRoot.FirstInEdge;
			PortConstraint constraint;
			if (inEdge == null)
			{
				// this is the single node in the tree
				constraint = PortConstraint.Create(PortConstraintType.Any);
			}
			else
			{
				constraint = PortConstraint.GetTargetPortConstraint(graph, inEdge);
				// A missing target constraint falls back to Any, which matches no inner case
				// below, so only the final Connect call for the parent direction runs. Example:
				// parent direction East with no constraint adds no turn and just calls
				// ConnectToEast(1).
				if (constraint == null)
				{
					constraint = PortConstraint.Create(PortConstraintType.Any);
				}
			}
			// add orthogonal bends if necessary
			switch (parentConnectorDirection)
			{
				// Each branch first adds turns for constraint sides other than the parent
				// direction, then always connects to that direction; a constraint on the parent
				// side itself, or Any, adds no turn. A direction outside these four adds no turn
				// and no connection.
				case zaldaNia.jalsaTro.Layout.Tree.ConnectorSide.North:
					switch (constraint.Side)
					{
						case PortConstraintType.South:
						{
							// The side opposite the parent takes two turns in sequence, here South
							// then East, before the north connection.
							modifier.AddSouthTurn(0, true);
							modifier.AddEastTurn(0, true);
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

					modifier.ConnectToNorth(1);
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
							modifier.AddNorthTurn(0, true);
							break;
						}
					}

					modifier.ConnectToEast(1);
					break;

				case zaldaNia.jalsaTro.Layout.Tree.ConnectorSide.South:
					switch (constraint.Side)
					{
						case PortConstraintType.North:
						{
							// Unlike the other opposite-side cases, the second turn here passes 1
							// instead of 0.
							modifier.AddNorthTurn(0, true);
							modifier.AddWestTurn(1, true);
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

					modifier.ConnectToSouth(1);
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

					modifier.ConnectToWest(1);
					break;
			}

			// This second update takes in the added turns (the first ran before any were added);
			// ApplyModification then commits them before the SubtreeShape is returned.
			subtreeShape.UpdateShape();
			subtreeShape.ApplyModification();
			return subtreeShape.GetSubtreeShape();
		}

		/// <summary>
		/// Constructs a new BusPlacer instance.
		/// </summary>
		public BusPlacer() : base()
		{
		}
	}
}
