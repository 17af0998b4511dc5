using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary>
	/// The node order history of the hierarchic layouter (the grouped layerer's
	/// <c>CreateNodeOrderer</c>): it keeps, by node id, which node goes before which in its layer,
	/// which nodes are taken out of the order, and which go at the start or end of their layer, in a memento registered on the graph under
	/// <see cref="SequenceConstraintKeys.FactoryDpKey"/>, where the sequence constraints read them.
	/// </summary>
	internal sealed class DefaultNodeOrder : IOrderHistory, IPlacementOrderConstraintFactory
	{
		private Graph graph;

		private Memento memento = new Memento();

		internal DefaultNodeOrder(Graph graph)
		{
			this.graph = graph;
			if (graph != null)
			{
				graph.AddDataProvider(SequenceConstraintKeys.FactoryDpKey, DataProviderFactory.CreateConstantDataProvider(memento));
			}
		}

		object IOrderHistory.Memento
		{
			get { return memento; }
		}

		object IPlacementOrderConstraintFactory.Memento
		{
			get { return memento; }
		}

		public void Dispose()
		{
			if (graph != null)
			{
				graph.RemoveDataProvider(SequenceConstraintKeys.FactoryDpKey);
				graph = null;
			}
		}

		public void InsertBefore(object referenceId, object beforeId)
		{
			memento.Pairs.Add(new object[] {beforeId, referenceId});
		}

		public void InsertAfter(object referenceId, object afterId)
		{
			memento.Pairs.Add(new object[] {referenceId, afterId});
		}

		public void RemoveNode(object nodeId)
		{
			memento.Removed.Add(nodeId);
		}

		public void RestoreNode(object nodeId)
		{
			memento.Removed.Remove(nodeId);
		}

		public void AddPlaceBeforeConstraint(object referenceId, object beforeId)
		{
			InsertBefore(referenceId, beforeId);
		}

		public void AddPlaceAfterConstraint(object referenceId, object afterId)
		{
			InsertAfter(referenceId, afterId);
		}

		public void AddPlaceAtStartConstraint(object nodeId)
		{
			memento.AtStart.Add(nodeId);
		}

		public void AddPlaceAtEndConstraint(object nodeId)
		{
			memento.AtEnd.Add(nodeId);
		}

		/// <summary>The pairs (first id, second id) in the order given, the ids taken out, and those at the start or end.</summary>
		internal sealed class Memento
		{
			internal readonly System.Collections.Generic.List<object[]> Pairs = new System.Collections.Generic.List<object[]>();

			internal readonly System.Collections.Generic.HashSet<object> Removed = new System.Collections.Generic.HashSet<object>();

			internal readonly System.Collections.Generic.HashSet<object> AtStart = new System.Collections.Generic.HashSet<object>();

			internal readonly System.Collections.Generic.HashSet<object> AtEnd = new System.Collections.Generic.HashSet<object>();
		}
	}
}
