using System;

namespace zaldaNia.jalsaTro.Algorithms.Util
{
	/// <summary>
	/// Every lookup throws NotSupportedException until overridden, so a subclass must override each
	/// typed Get it is asked for; IsDefined returning false does not stop callers from calling
	/// them.
	/// </summary>
	public abstract class DataHolderAccessor : DataAccessor 
	{
    
		/// <summary>
		/// Retrieves the value associated with the specified data holder.
		/// </summary>
		public virtual object Get(Object dataHolder) 
		{
		    throw new System.NotSupportedException();
		}

		/// <summary>
		/// Retrieves the 32-bit integer value associated with the specified data
		/// holder.
		/// </summary>
		public virtual int GetInt(Object dataHolder) 
		{
		    throw new System.NotSupportedException();
		}

		/// <summary>
		/// Retrieves the double-precision floating point value associated with the
		/// specified data holder.
		/// </summary>
		public virtual double GetDouble(Object dataHolder) 
		{
		    throw new System.NotSupportedException();
		}

		/// <summary>
		/// Retrieves the Boolean value associated with the specified data holder.
		/// </summary>
		public virtual bool GetBool(Object dataHolder) 
		{
		    throw new System.NotSupportedException();
		}

		/// <summary>
		/// Retrieves whether a value is associated with the specified data holder.
		/// </summary>
		public virtual bool IsDefined(Object dataHolder) 
		{
			// Reports no value for every holder, including null, so a subclass that overrides any
			// Get should override this too, or callers that check first will never read.
			return false;
		}
	}
}
