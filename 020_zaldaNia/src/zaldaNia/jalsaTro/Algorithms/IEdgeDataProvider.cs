namespace zaldaNia.jalsaTro.Algorithms {
	using zaldaNia.jalsaTro.Util.Geom;
	using zaldaNia.jalsaTro.Util;
	/// <summary>
	/// Exposes graph data as raw edge objects with their endpoints and keyed data providers.
	/// </summary>
	public interface IEdgeDataProvider {
		IIterator GetNodeDataKeys();
		IIterator GetEdgeDataKeys();
		object GetSource(object edgeObject);
		object GetTarget(object edgeObject);
		IDataProvider GetDataProvider(object dataKey);
		object[] DataProviderKeys {get;}
	}
}
