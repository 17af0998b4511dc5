using System;

namespace zaldaNia.jalsaTro.Algorithms.Util
{
    /// <summary>
    /// Abstract base for data providers. Every accessor is unsupported unless a subclass overrides it.
    /// </summary>
    public abstract class DataProviderBase : IDataProvider
    {
        /// <summary>
        /// Returns the associated data for the specified <code>dataHolder</code>.
        /// This implementation throws a <see cref="NotSupportedException"/>.
        /// </summary>
        public virtual Object Get(Object dataHolder)
        {
            // Subclasses that keep this default must not be passed to code that reads general
            // values; the failure surfaces only at lookup time, not at construction.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns the associated data as <code>int</code> for the specified <code>dataHolder</code>.
        /// This implementation throws a <see cref="NotSupportedException"/>.
        /// </summary>
        public virtual int GetInt(Object dataHolder)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns the associated <code>double</code> data for the specified <code>dataHolder</code>.
        /// This implementation throws a <see cref="NotSupportedException"/>.
        /// </summary>
        public virtual double GetDouble(Object dataHolder)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns the associated <code>bool</code> data for the specified <code>dataHolder</code>.
        /// This implementation throws a <see cref="NotSupportedException"/>.
        /// </summary>
        public virtual bool GetBool(Object dataHolder)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns whether or not the data item for the specified data holder is defined.
        /// This implementation always returns <code>false</code>.
        /// </summary>
        public virtual bool Defined(Object dataHolder)
        {
            // Callers can probe with Defined before calling a getter, and a false result here
            // means no getter on this base will succeed unless overridden.
            return false;
        }

        /// <summary>
        /// Protected so that only subclasses can create instances, and they must override at least
        /// one accessor to be useful.
        /// </summary>
        protected DataProviderBase()
        {
        }
    }
}
