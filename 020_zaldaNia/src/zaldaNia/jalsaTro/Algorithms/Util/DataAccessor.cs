/*
 * Abstract base, derived from DataProvider, for reading values from an untyped holder object; each
 * getter throws NotSupportedException unless a subclass overrides it.
 */
namespace zaldaNia.jalsaTro.Algorithms.Util
{
	public abstract class DataAccessor : DataProvider
	{
		public virtual object Get(object dataHolder)
		{
			throw new System.NotSupportedException();
		}

		public virtual int GetInt(object dataHolder)
		{
			throw new System.NotSupportedException();
		}

		public virtual double GetDouble(object dataHolder)
		{
			throw new System.NotSupportedException();
		}

		public virtual bool GetBool(object dataHolder)
		{
			throw new System.NotSupportedException();
		}

		/// <summary>
		/// Reports no value unless a subclass overrides this check.
		/// </summary>
		public virtual bool HasValue(object dataHolder)
		{
			return false;
		}

		protected DataAccessor()
		{
		}
	}
}
