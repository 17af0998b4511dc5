using System;

namespace zaldaNia.jalsaTro.Algorithms.Util
{
	/// <summary> 
	/// An auxiliary data provider to be used as data holder.
	/// </summary>
	/// <seealso cref="IDataProvider"/>
	public abstract class DataAccessor:IDataProvider
	{
		/// <summary>
		/// Implementations must return the data stored for the specified data holder instance.
		/// </summary> 
		/// <param name="dataHolder">A data holder instance for this provider</param>
		/// <returns>The stored data object</returns>
		public virtual System.Object Get(System.Object dataHolder)
		{
			// Each lookup is independent; overriding Get does not make GetInt, GetDouble or
			// GetBool work, and those still throw unless overridden too.
			throw new System.NotSupportedException();
		}
		
		/// <summary>
		/// Implementations must return the data stored as an integer for the specified
		/// data holder instance.
		/// </summary>
		/// <param name="dataHolder">A data holder instance for this provider</param>
		/// <returns>the stored integer</returns>
		public virtual int GetInt(System.Object dataHolder)
		{
			throw new System.NotSupportedException();
		}
		
		/// <summary>
		/// Implementations must return the data stored as a double for the specified data holder instance.
		/// </summary>
		/// <param name="dataHolder">A data holder instance for this provider</param>
		/// <returns>the stored double value</returns>
		public virtual double GetDouble(System.Object dataHolder)
		{
			throw new System.NotSupportedException();
		}
		
		/// <summary>
		/// Implementations must return the data stored as a boolean for the specified data holder instance.
		/// </summary>
		/// <param name="dataHolder">A data holder instance for this provider</param>
		/// <returns>the stored boolean value</returns>
		public virtual System.Boolean GetBool(System.Object dataHolder)
		{
			throw new System.NotSupportedException();
		}
		
		/// <summary>
		/// Implementations must return true if the specified data holder instance has stored an object.
		/// </summary>
		/// <param name="dataHolder">A data holder instance for this provider</param>
		public virtual System.Boolean IsDefined(System.Object dataHolder)
		{
			// Unlike the typed getters, this default does not throw: a subclass that overrides
			// none of them still answers "not defined" for every holder, so callers can probe
			// before reading.
			return false;
		}

		/// <summary>
		/// Protected because the class is abstract; only subclasses construct it, and the base
		/// holds no state to set up.
		/// </summary>
		protected DataAccessor()
		{
		}
	}
}
