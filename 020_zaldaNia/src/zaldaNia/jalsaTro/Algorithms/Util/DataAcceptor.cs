namespace zaldaNia.jalsaTro.Algorithms.Util
{
	using System;

	/// <summary>
	/// Base class for <see cref="IDataWriter"/> implementors.
	/// </summary>
	/// <remarks>
	/// Mainly provided for convenience. Implements all setter methods to throw a <see cref="NotSupportedException"/>.
	/// </remarks>
	public abstract class DataAcceptor : IDataWriter
	{
		/// <summary>
		/// Subclasses override only the setters they support. Any setter left alone throws, so a
		/// caller learns at once that the writer does not accept that kind of value.
		/// </summary>
		public virtual void Set(object dataHolder, object value)
		{
			throw new NotSupportedException();
		}

		public virtual void SetInt(object dataHolder, int value)
		{
			throw new NotSupportedException();
		}

		public virtual void SetDouble(object dataHolder, double value)
		{
			throw new NotSupportedException();
		}

		public virtual void SetBool(object dataHolder, bool value)
		{
			throw new NotSupportedException();
		}
		
		/// <summary>
		/// Returns false by default, so a writer that does not track stored values reports every
		/// holder as unset.
		/// </summary>
		public virtual bool IsSet(object dataHolder)
		{
			return false;
		}
	}
}
