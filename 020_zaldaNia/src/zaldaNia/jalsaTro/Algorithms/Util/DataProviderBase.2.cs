using System;

namespace zaldaNia.jalsaTro.Algorithms.Util
{
	/// <exclude/>
	public abstract class DataProviderBase : IDataProvider
	{
		/// <summary>
		/// Not supported.
		/// </summary>
		virtual public object Get(object dataHolder)
		{
			// Subclasses override only the typed getters they support; any getter left alone
			// throws for every holder, null included.
			throw new NotSupportedException();
		}
		
		/// <summary>
		/// Not supported.
		/// </summary>
		virtual public int GetInt(object dataHolder)
		{
			throw new NotSupportedException();
		}
		
		/// <summary>
		/// Not supported.
		/// </summary>
		virtual public double GetDouble(object dataHolder)
		{
			throw new NotSupportedException();
		}
		
		/// <summary>
		/// Not supported.
		/// </summary>
		virtual public bool GetBool(object dataHolder)
		{
			throw new NotSupportedException();
		}
		
		/// <summary>
		/// The default behavior of this method is to <b>always</b> return <c>false</c>.
		/// </summary>
		virtual public bool HasValue(object dataHolder)
		{
			// Answering false here means callers get no value for any holder unless a subclass
			// overrides this along with the matching getter.
			return false;
		}

		/// <summary>
		/// Protected, as the type is abstract and only subclasses construct it.
		/// </summary>
		protected DataProviderBase()
		{
		}
	}
}
