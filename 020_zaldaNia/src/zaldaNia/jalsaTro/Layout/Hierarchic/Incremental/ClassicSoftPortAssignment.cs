/*
 * Collects node placement constraints in a hashed map, keyed by node id, which the constructor
 * publishes on the graph as a constant data provider. The public Add overloads fill in default
 * values and pass to Add, which appends to the node's list and creates that list on first use.
 * Adds and RemoveConstraints must come before Dispose, because Dispose removes the provider and
 * sets the map to null.
 */
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary>
	/// The layer constraint factory of the hierarchic layouter (its <c>GetLayeringData</c>, the
	/// grouped layerer's <c>CreateLayerAssigner</c>): per node id it keeps the list of the node's
	/// placement constraints, in the order they are added, in a memento registered on the graph
	/// under <see cref="LayerConstraintKeys.LayerConstraintsMementoDpKey"/>, where the constraint
	/// incremental layerer reads them. Each constraint it returns takes a priority.
	/// </summary>
	internal sealed class ClassicSoftPortAssignment : IPlacementConstraintFactory
	{
		private Graph graph;

		/// <summary>
		/// Maps each node id to a DoublyLinkedList of its constraints. An id with no entry, or one
		/// set to null, has no constraints.
		/// </summary>
		private DoubleDataProvider memento;

		internal ClassicSoftPortAssignment(Graph graph)
		{
			this.graph = graph;
			memento = MapFactory.CreateHashedDataMap();
			// With a null graph, constraints are still collected but can be reached only through
			// Memento.
			if (graph != null)
			{
				graph.AddDataProvider(LayerConstraintKeys.LayerConstraintsMementoDpKey, DataProviderFactory.CreateConstantDataProvider(memento));
			}
		}

		public object Memento
		{
			get { return memento; }
		}

		public void Dispose()
		{
			if (graph != null)
			{
				graph.RemoveDataProvider(LayerConstraintKeys.LayerConstraintsMementoDpKey);
				// Clearing graph makes a second Dispose skip the removal.
				graph = null;
			}
			memento = null;
		}

		public IPlacementConstraint AddPlaceNodeBelowConstraint(object referenceId, object belowId)
		{
			// Defaults are minimum distance 1 and weight 0. For example,
			// AddPlaceNodeBelowConstraint(a, b) stores on b a Below constraint referring to a,
			// with distance 1 and weight 0.
			return AddPlaceNodeBelowConstraint(referenceId, belowId, 1);
		}

		public IPlacementConstraint AddPlaceNodeBelowConstraint(object referenceId, object belowId, int minDistance)
		{
			return AddPlaceNodeBelowConstraint(referenceId, belowId, minDistance, 0);
		}

		public IPlacementConstraint AddPlaceNodeBelowConstraint(object referenceId, object belowId, int minDistance, int weight)
		{
			// The constraint is filed under the node being placed, not under the reference node.
			return Add(belowId, new ConstraintLayerer.PlacementConstraint(ConstraintLayerer.PlacementConstraint.Below, referenceId, minDistance, weight));
		}

		public IPlacementConstraint AddPlaceNodeAboveConstraint(object referenceId, object aboveId)
		{
			return AddPlaceNodeAboveConstraint(referenceId, aboveId, 1);
		}

		public IPlacementConstraint AddPlaceNodeAboveConstraint(object referenceId, object aboveId, int minDistance)
		{
			return AddPlaceNodeAboveConstraint(referenceId, aboveId, minDistance, 0);
		}

		public IPlacementConstraint AddPlaceNodeAboveConstraint(object referenceId, object aboveId, int minDistance, int weight)
		{
			return Add(aboveId, new ConstraintLayerer.PlacementConstraint(ConstraintLayerer.PlacementConstraint.Above, referenceId, minDistance, weight));
		}

		public IPlacementConstraint AddPlaceNodeInSameLayerConstraint(object referenceId, object sameLayerId)
		{
			return Add(sameLayerId, new ConstraintLayerer.PlacementConstraint(ConstraintLayerer.PlacementConstraint.SameLayer, referenceId, 0));
		}

		public IPlacementConstraint AddPlaceNodeAtTopConstraint(object nodeId)
		{
			// Top and bottom constraints carry no reference id.
			return Add(nodeId, new ConstraintLayerer.PlacementConstraint(ConstraintLayerer.PlacementConstraint.AtTop, null, 0));
		}

		public IPlacementConstraint AddPlaceNodeAtBottomConstraint(object nodeId)
		{
			return Add(nodeId, new ConstraintLayerer.PlacementConstraint(ConstraintLayerer.PlacementConstraint.AtBottom, null, 0));
		}

		public void RemoveConstraints(object nodeId)
		{
			// Setting null drops the whole list, so the next Add starts a new one.
			memento.Set(nodeId, null);
		}

		private IPlacementConstraint Add(object nodeId, ConstraintLayerer.PlacementConstraint constraint)
		{
			DoublyLinkedList constraints = (DoublyLinkedList) memento.Get(nodeId);
			if (constraints == null)
			{
				constraints = new DoublyLinkedList();
				memento.Set(nodeId, constraints);
			}
			// Repeated calls are not merged: each call appends a new constraint, in call order.
			constraints.Add(constraint);
			return constraint;
		}
	}
}
