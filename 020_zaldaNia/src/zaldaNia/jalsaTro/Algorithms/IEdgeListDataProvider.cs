/*
 * Exposes edges as plain objects, with source and target lookups, their source and target
 * collections, and a data provider for each listed key.
 */
using System;
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Util.Geom;
namespace zaldaNia.jalsaTro.Algorithms
{
	public interface IEdgeListDataProvider
	{
		IDataCollection GetSourceCollection();
		
		IDataCollection GetTargetCollection();
		
		object GetSource(Object edgeObject);
		
		object GetTarget(Object edgeObject);
		
		IDataProvider GetDataProvider(Object dataKey);
		
		object[] DataProviderKeys
		{ get; }
	}
}
