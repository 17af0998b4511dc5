/*
 * Reads values from a data holder, with typed getters beside the object one.
 */
using System;
namespace zaldaNia.jalsaTro.Algorithms
{
	public interface IDataProvider : IDataAccessor
	{
		Object Get(Object dataHolder);
		
		int GetInt(Object dataHolder);
		
		double GetDouble(Object dataHolder);
		
		bool GetBool(Object dataHolder);
	}
}
