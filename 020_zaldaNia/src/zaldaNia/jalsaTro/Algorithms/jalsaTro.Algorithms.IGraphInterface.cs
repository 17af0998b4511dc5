/*
 * Adapts any graph to untyped objects: iterators over node and edge data, source and target lookup
 * per edge, and keyed data providers.
 */
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Algorithms {
	public interface IGraphInterface {
		IIterator NodeDataProvider();

		IIterator EdgeDataProvider();

		object GetSource(object edgeObject);

		object GetTarget(object edgeObject);

		IDataProvider GetDataProvider(object dataKey);

		object[] DataProviderKeys { get; }
	}
}
