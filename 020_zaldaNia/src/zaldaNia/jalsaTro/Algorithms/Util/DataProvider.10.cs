using System;
namespace zaldaNia.jalsaTro.Algorithms.Util
{
	/// <summary>
	/// <para>
	/// Functor that unifies Get methods for various data types.
	/// GetInt, GetDouble, and GetBool provide unboxed access for those types. Each of
	/// these accessor methods may throw NotSupportedException in case they are not implemented.
	/// </para>
	/// <para>
	/// Implementations should provide Get methods for various data holder types. Each
	/// Get method will then throw InvalidCastException, if the passed data holder does not
	/// match the required type. Methods for other types of data holders not supported by the
	/// implementation should throw NotSupportedException. Methods 
	/// <see cref="zaldaNia.jalsaTro.Algorithms.Util.DataProvider.GetInt(object)"/>, <see cref="zaldaNia.jalsaTro.Algorithms.Util.DataProvider.GetDouble(object)"/>,
	/// and <see cref="zaldaNia.jalsaTro.Algorithms.Util.DataProvider.GetBool(object)"/> may throw NotSupportedException for unsupported types regardless of the
	/// data holder providing them.
	/// </para>
	/// </summary>
	public abstract class DataProvider : DataProviderBase
	{
		/// <summary>
		/// Generic accessor method that returns the value as an object.
		/// </summary>
		/// <param name="dataHolder">
		/// The dataHolder for which a datum should be retrieved.
		/// </param>
		/// <returns>
		/// The value for the passed dataHolder.
		/// </returns>
		/// <exception cref="InvalidCastException">
		/// If the passed data holder specifies an unsupported type.
		/// </exception>
		/// <exception cref="System.NotSupportedException">
		/// If the function does not support the type of the passed data holder.
		/// </exception>
		public virtual object Get(object dataHolder) { throw new NotSupportedException(); }
		/// <summary>
		/// Generic accessor method that provides unboxed access to the value
		/// for integral data types.
		/// </summary>
		/// <param name="dataHolder">
		/// The dataHolder for which a datum should be retrieved.
		/// </param>
		/// <returns>
		/// The value for the passed dataHolder.
		/// </returns>
		/// <exception cref="InvalidCastException">
		/// If the passed data holder specifies an unsupported type.
		/// </exception>
		/// <exception cref="System.NotSupportedException">
		/// If the function does not support the type of the passed data holder.
		/// </exception>
		public virtual int GetInt(object dataHolder) { throw new NotSupportedException(); }
		/// <summary>
		/// Generic accessor method that provides unboxed access to the value
		/// for floating-point data types.
		/// </summary>
		/// <param name="dataHolder">
		/// The dataHolder for which a datum should be retrieved.
		/// </param>
		/// <returns>
		/// The value for the passed dataHolder.
		/// </returns>
		/// <exception cref="InvalidCastException">
		/// If the passed data holder specifies an unsupported type.
		/// </exception>
		/// <exception cref="System.NotSupportedException">
		/// If the function does not support the type of the passed data holder.
		/// </exception>
		public virtual double GetDouble(object dataHolder) { throw new NotSupportedException(); }
		/// <summary>
		/// Generic accessor method that provides unboxed access to the value
		/// for boolean data types.
		/// </summary>
		/// <param name="dataHolder">
		/// The dataHolder for which a datum should be retrieved.
		/// </param>
		/// <returns>
		/// The value for the passed dataHolder.
		/// </returns>
		/// <exception cref="InvalidCastException">
		/// If the passed data holder specifies an unsupported type.
		/// </exception>
		/// <exception cref="System.NotSupportedException">
		/// If the function does not support the type of the passed data holder.
		/// </exception>
		public virtual bool GetBool(object dataHolder) { throw new NotSupportedException(); }
		/// <summary>
		/// Checks whether a value for the given dataHolder is defined.
		/// </summary>
		/// <param name="dataHolder">
		/// The dataHolder for which a datum should be retrieved.
		/// </param>
		/// <returns>
		/// <code>true</code> if a valid value exists for the specified dataHolder.
		/// Otherwise, <code>false</code> is returned.
		/// </returns>
		/// <exception cref="InvalidCastException">
		/// If the passed data holder specifies an unsupported type.
		/// </exception>
		/// <exception cref="System.NotSupportedException">
		/// If the function does not support the type of the passed data holder.
		/// </exception>
		public virtual bool IsDefined(object dataHolder) { return false; }

		protected DataProvider() { }
	}
}
