/*
 * Abstract base for reading a value out of a given holder object, where each typed getter throws
 * NotSupportedException unless a subclass overrides the ones it supports.
 */
namespace zaldaNia.jalsaTro.Algorithms.Util
{
	public abstract class DataProvider : DataSourceBase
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
		/// Returns false for every holder unless overridden, and does not call any getter.
		/// </summary>
		public virtual bool IsDefined(object dataHolder)
		{
			return false;
		}
	}
}
