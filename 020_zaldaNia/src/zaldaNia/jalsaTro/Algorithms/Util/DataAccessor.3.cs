using System;

namespace zaldaNia.jalsaTro.Algorithms.Util
{
	/// <summary>
	/// .NET implementation of base providers.
	/// </summary>
	public abstract class DataAccessor : DataAccessBase
	{
		/// <summary>
		/// Gets the actual value of type {@link Object} for the given data holder.
		/// 
		/// Defaults to throwing a {@link NotSupportedException}.
		/// Providers of type <code>OBJECT</code> must implement this method.
		/// </summary>
		public virtual object Get(object dataHolder)
		{
			// The holder is never inspected here, so any argument, null included, raises the
			// exception.
			throw new System.NotSupportedException();
		}

		/// <summary>
		/// Gets the actual value of type <code>int</code> for the given data holder.
		/// 
		/// Defaults to throwing a {@link NotSupportedException}.
		/// Providers of type <code>INT</code> must implement this method.
		/// </summary>
		public virtual int GetInt(object dataHolder)
		{
			throw new System.NotSupportedException();
		}

		/// <summary>
		/// Gets the actual value of type <code>double</code> for the given data holder.
		/// 
		/// Defaults to throwing a {@link NotSupportedException}.
		/// Providers of type <code>DOUBLE</code> must implement this method.
		/// </summary>
		public virtual double GetDouble(object dataHolder)
		{
			// A subclass that does not override this still throws; no conversion from GetInt or
			// Get is attempted.
			throw new System.NotSupportedException();
		}

		/// <summary>
		/// Gets the actual value of type <code>bool</code> for the given data holder.
		/// 
		/// Defaults to throwing a {@link NotSupportedException}.
		/// Providers of type <code>BOOL</code> must implement this method.
		/// </summary>
		public virtual bool GetBool(object dataHolder)
		{
			throw new System.NotSupportedException();
		}

		/// <summary>
		/// Returns <c>false</c> for any data holder unless overridden.
		/// </summary>
		public virtual bool eosecnt(object dataHolder)
		{
			// Subclasses that never override this report false for every holder, including null.
			return false;
		}

		/// <summary>
		/// Protected and empty: the class is abstract, so it can only be built through a subclass,
		/// which then overrides just the lookups it supports.
		/// </summary>
		protected DataAccessor()
		{
		}
	}
}
