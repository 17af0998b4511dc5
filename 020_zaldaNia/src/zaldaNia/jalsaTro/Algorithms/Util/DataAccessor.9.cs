/*
 * Base accessor for reading values from a holder object: each typed getter throws
 * NotSupportedException until a subclass overrides it.
 */
using System;

namespace zaldaNia.jalsaTro.Algorithms.Util
{
	public abstract class DataAccessor : DataProvider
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
		/// Reports false unless overridden, matching the throwing getters.
		/// </summary>
		public virtual bool HasValue(object dataHolder)
		{
			return false;
		}
	}
}
