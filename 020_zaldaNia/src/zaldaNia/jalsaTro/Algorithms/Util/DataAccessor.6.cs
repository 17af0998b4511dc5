using zaldaNia.jalsaTro.Algorithms.Util;

namespace zaldaNia.jalsaTro.Algorithms.Util
{
	/// <summary>
	/// Provides additional data for data holders.
	/// </summary>
	/// <seealso cref="DataProvider">
	/// </seealso>
	public abstract class DataAccessor : DataProvider
	{
		/// <summary>
		/// Returns the data for a dedicated data holder.
		/// </summary>
		/// <param name="dataHolder">
		/// A certain data holder.
		/// </param>
		/// <returns>
		/// The data for <c>dataHolder</c>.
		/// </returns>
		public virtual object Get(object dataHolder)
		{
			// Every getter throws NotSupportedException until a subtype overrides it; a subtype
			// only needs to override the getters for the value kinds it actually stores.
			throw new System.NotSupportedException();
		}
		/// <summary>
		/// Returns the integer data for a dedicated data holder.
		/// </summary>
		/// <param name="dataHolder">
		/// A certain data holder.
		/// </param>
		/// <returns>
		/// The data for <c>dataHolder</c>.
		/// </returns>
		public virtual int GetInt(object dataHolder)
		{
			// GetInt, GetDouble and GetBool do not fall back to Get, so overriding Get alone
			// leaves this one throwing.
			throw new System.NotSupportedException();
		}
		/// <summary>
		/// Returns the double data for a dedicated data holder.
		/// </summary>
		/// <param name="dataHolder">
		/// A certain data holder.
		/// </param>
		/// <returns>
		/// The data for <c>dataHolder</c>.
		/// </returns>
		public virtual double GetDouble(object dataHolder)
		{
			throw new System.NotSupportedException();
		}
		/// <summary>
		/// Returns the boolean data for a dedicated data holder.
		/// </summary>
		/// <param name="dataHolder">
		/// A certain data holder.
		/// </param>
		/// <returns>
		/// The data for <c>dataHolder</c>.
		/// </returns>
		public virtual bool GetBool(object dataHolder)
		{
			throw new System.NotSupportedException();
		}
		/// <summary>
		/// Answers false for every holder unless a subtype overrides it, so callers that check this
		/// first never reach the throwing getters on a bare subtype.
		/// </summary>
		public virtual bool HasData(object dataHolder)
		{
			return false;
		}
	}
}
