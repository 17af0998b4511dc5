using System;

namespace zaldaNia.jalsaTro.Algorithms.Util {
	/// <summary>
	/// Base for data lookups; subclasses override only the getters they support, and every other
	/// getter throws NotSupportedException.
	/// </summary>
	public abstract class DataAccessor : IDataProvider {
		public virtual object Get (object dataHolder) {
			throw new System.NotSupportedException();
		}
		
		public virtual int GetInt (object dataHolder) {
			throw new System.NotSupportedException();
		}
		
		public virtual double GetDouble (object dataHolder) {
			throw new System.NotSupportedException();
		}
		
		public virtual bool GetBool (object dataHolder) {
			throw new System.NotSupportedException();
		}
		
		/// <summary>
		/// Returns false rather than throwing, so callers can probe any accessor safely.
		/// </summary>
		public virtual bool IsSet (object dataHolder)
		{
			/* do not throw an exception unless we are sure that we need to */
			return false;
		}
		
	}

}
