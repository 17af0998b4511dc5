/*
 * Declares an adapter contract that lists node and edge objects, gives edge endpoints, and returns
 * data providers by key.
 */
using ns1=zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Algorithms{
	public interface IGraphInterface{
		ns1.IIterator NodeObjects();
		ns1.IIterator EdgeObjects();
		object GetSource(object edgeObject);
		object GetTarget(object edgeObject);
		IDataProvider GetDataProvider(object dataKey);
		object[] DataProviderKeys{get;}
	}

}
