using System;

namespace zaldaNia.jalsaTro.Algorithms.Util
{
	/// <summary>
	/// Abstract class that can be used once only a subset of the data access API is needed.
	/// </summary>
	/// <remarks>Every accessor throws a <see cref="NotSupportedException"/> unless it is overridden.</remarks>
	public abstract class DataAccessor : DataAccessorBase
	{
		/// <summary>
		/// Creates and initializes a new instance.
		/// </summary>
		protected DataAccessor()
		{
		}

		/// <summary>
		/// Gets an <see cref="object"/> that is associated with the data holder.
		/// </summary>
		/// <param name="dataHolder">The holder of the data.</param>
		public virtual object Get( object dataHolder )
		{
			// Callers that need only one kind of value override just that accessor; any other
			// accessor stays unsupported, so asking a lookup for a kind it does not provide fails
			// here rather than returning a default.
			throw new NotSupportedException();
		}

		/// <summary>
		/// Gets an integer value that is associated with the data holder.
		/// </summary>
		/// <param name="dataHolder">The holder of the data.</param>
		public virtual int GetInt( object dataHolder )
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Gets a double value that is associated with the data holder.
		/// </summary>
		/// <param name="dataHolder">The holder of the data.</param>
		public virtual double GetDouble( object dataHolder )
		{
			// There is no conversion between kinds: a lookup that overrides only GetInt still
			// throws here for GetDouble.
			throw new NotSupportedException();
		}

		/// <summary>
		/// Gets a boolean value that is associated with the data holder.
		/// </summary>
		/// <param name="dataHolder">The holder of the data.</param>
		public virtual bool GetBool( object dataHolder )
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Checks whether the data holder is to be treated as null.
		/// </summary>
		/// <returns>
		/// The default implementation always returns <c>false</c>.
		/// </returns>
		/// <param name="dataHolder">The holder of the data.</param>
		public virtual bool IsNull( object dataHolder )
		{
			// Unlike the accessors, this check does not throw, so callers may ask it of any
			// lookup; without an override no holder counts as null.
			return false;
		}
	}
}
