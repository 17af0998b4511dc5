/*
 * Abstract reader of values from a data holder object; every getter throws NotSupportedException
 * until a subclass overrides the types it supports.
 */
using System;
namespace zaldaNia.jalsaTro.Algorithms.Util
{
	public abstract class DataProvider : DataProviderBase
	{
		public virtual object Get(object dataHolder)
		{
			throw new NotSupportedException();
		}
		public virtual int GetInt(object dataHolder)
		{
			throw new NotSupportedException();
		}
		public virtual double GetDouble(object dataHolder)
		{
			throw new NotSupportedException();
		}
		public virtual bool GetBool(object dataHolder)
		{
			throw new NotSupportedException();
		}
		/// <summary>
		/// Returns false unless overridden, so no value counts as a default.
		/// </summary>
		public virtual bool IsDefaultValue(object dataHolder)
		{
			return false;
		}
	}
}
