namespace zaldaNia.jalsaTro.Algorithms.Util
{
	/// <summary>
	/// Provides access to the data item associated with each individual specimen.
	/// The data can be retrieved as an object, an integer, a double or a boolean.
	/// It can also be queried whether a data item has been set for a given specimen.
	/// Access methods that are not overridden are not supported.
	/// </summary>
	public abstract class DataProvider:DataProviderBase
	{
		/// <summary>
		/// Provides access to the data item associated with the given specimen.
		/// </summary>
		/// <param name="dataHolder">the specimen for which the data should be retrieved.</param>
		/// <returns>the data associated with dataHolder</returns>
		public virtual object Get(object dataHolder)
		{
			// Refusing by default means a subclass must override each accessor it supports;
			// callers must know which typed getter the concrete provider implements.
			throw new System.NotSupportedException();
		}

		/// <summary>
		/// Provides access to the integral data associated with the given specimen.
		/// </summary>
		/// <param name="dataHolder">the specimen for which the data should be retrieved.</param>
		/// <returns>the integral data associated with dataHolder</returns>
		public virtual int GetInt(object dataHolder)
		{
			// No conversion from Get is attempted here, so overriding Get alone leaves GetInt
			// throwing.
			throw new System.NotSupportedException();
		}

		/// <summary>
		/// Provides access to the double associated with the given specimen.
		/// </summary>
		/// <param name="dataHolder">the specimen for which the data should be retrieved.</param>
		/// <returns>the double associated with dataHolder</returns>
		public virtual double GetDouble(object dataHolder)
		{
			// Likewise independent of Get and GetInt; a provider serving doubles must override
			// this itself.
			throw new System.NotSupportedException();
		}

		/// <summary>
		/// Provides access to the boolean data associated with the given specimen.
		/// </summary>
		/// <param name="dataHolder">the specimen for which the data should be retrieved.</param>
		/// <returns>the boolean data associated with dataHolder</returns>
		public virtual bool GetBool(object dataHolder)
		{
			throw new System.NotSupportedException();
		}

		/// <summary>
		/// Indicates whether a data item has been set for a given specimen.
		/// </summary>
		/// <param name="dataHolder">the specimen to consider</param>
		/// <returns><c>true</c> if a data item has been set for the given specimen, <c>false</c> otherwise</returns>
		public virtual bool IsSet(object dataHolder)
		{
			// Returns false rather than throwing, so callers may probe any specimen without
			// catching; a subclass that overrides a getter but not this method will still report
			// every specimen as unset.
			return false;
		}
	}
}
