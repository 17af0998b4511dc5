using System;
using zaldaNia.jalsaTro.Algorithms.Util;
namespace zaldaNia.jalsaTro.Algorithms.Util
{
	/// <summary>
	/// Every lookup here throws NotSupportedException and HasDefinedValue answers false, so a
	/// subclass must override each accessor it means to serve.
	/// </summary>
	public abstract class DataHolderProvider : DataProvider
	{
		/// <summary>
		/// Returns the value for the given data holder.
		/// </summary>
		public virtual object Get(object dataHolder)
		{
			// Untyped lookup; a subclass that stores only one kind of value may leave this
			// throwing.
			throw new System.NotSupportedException();
		}

		/// <summary>
		/// Returns the int value for the given data holder.
		/// </summary>
		public virtual int GetInt(object dataHolder)
		{
			throw new System.NotSupportedException();
		}

		/// <summary>
		/// Returns the double value for the given data holder.
		/// </summary>
		public virtual double GetDouble(object dataHolder)
		{
			throw new System.NotSupportedException();
		}

		/// <summary>
		/// Returns the bool value for the given data holder.
		/// </summary>
		public virtual bool GetBool(object dataHolder)
		{
			throw new System.NotSupportedException();
		}

		/// <summary>
		/// Returns whether the value for the given data holder was defined.  If not defined,
		/// this method returns <code>false</code>.
		/// </summary>
		/// <seealso cref="Get(object)"/>
		/// <seealso cref="GetBool(object)"/>
		/// <seealso cref="GetDouble(object)"/>
		/// <seealso cref="GetInt(object)"/>
		public virtual bool HasDefinedValue(object dataHolder)
		{
			// False by default, so callers that check this first never reach the throwing
			// accessors.
			return false;
		}

		/// <summary>
		/// Protected because the class is abstract and only subclasses construct it.
		/// </summary>
		protected DataHolderProvider()
		{
		}
	}
}
