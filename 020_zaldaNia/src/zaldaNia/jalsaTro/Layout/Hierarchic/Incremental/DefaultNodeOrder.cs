using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary>
	/// The node order history of the hierarchic layouter (the grouped layerer's
	/// <c>CreateNodeOrderer</c>): it keeps, by node id, which node goes before which in its layer,
	/// and which nodes are taken out of the order, in a memento registered on the graph under
	/// <see cref="SequenceConstraintKeys.FactoryDpKey"/>, where the sequence constraints read them.
	/// </summary>
	internal sealed class DefaultNodeOrder : IOrderHistory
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

		/// <summary>The pairs (first id, second id) in the order given, and the ids taken out.</summary>
		internal sealed class Memento
		{
			internal readonly System.Collections.Generic.List<object[]> Pairs = new System.Collections.Generic.List<object[]>();

			internal readonly System.Collections.Generic.HashSet<object> Removed = new System.Collections.Generic.HashSet<object>();
		}
	}
}
