/*
 * Exposes a graph through node and edge key iterators, source and target lookups per edge, and
 * data providers selected by key.
 */
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Algorithms
{
	public interface IGraphAdapter
	{
		object[] DataProviderKeys { get; }

		IForwardIterator GetNodeKeys();

		IForwardIterator GetEdgeKeys();

		object GetSource(object edgeObject);

		object GetTarget(object edgeObject);

		IDataProvider GetDataProvider(object dataKey);
	}
}
