namespace zaldaNia.jalsaTro.Algorithms.Util
{
	/// <summary>
	/// To do something with the data, you need to extends this class and overwrite the method you need.
	/// </summary>
	public abstract class DataProviderBase : IDataProvider
	{
		/// <summary>
		/// Every typed lookup throws NotSupportedException unless overridden, so a subclass must
		/// override each lookup its callers use.
		/// </summary>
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
		/// Returns false unless overridden, so no value is ever reported as the default.
		/// </summary>
		public virtual bool IsDefaultValue(object dataHolder)
		{
			return false;
		}

		protected DataProviderBase()
		{
		}
	}
}
