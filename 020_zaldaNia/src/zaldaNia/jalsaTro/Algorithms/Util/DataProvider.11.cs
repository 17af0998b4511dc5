using System;

namespace zaldaNia.jalsaTro.Algorithms.Util
{
    /// <summary>
    /// Default implementation of the basic data provider interface.
    /// Subclasses provide types specific to different data.
    /// </summary>
    public abstract class DataProvider : DataSource
    {

        /// <summary>
        /// This default implementation does nothing and leads to
        /// a <see cref="System.NotSupportedException"/>.
        /// </summary>
        public virtual Object Get(Object dataHolder)
        {
            // Subclasses override only the accessors for the value types they hold, so a caller
            // asking for an unsupported type fails loudly here instead of getting a made-up value.
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// This default implementation does nothing and leads to
        /// a <see cref="System.NotSupportedException"/>.
        /// </summary>
        public virtual int GetInt(Object dataHolder)
        {
            // No conversion from Get is attempted; an int lookup needs its own override.
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// This default implementation does nothing and leads to
        /// a <see cref="System.NotSupportedException"/>.
        /// </summary>
        public virtual double GetDouble(Object dataHolder)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// This default implementation does nothing and leads to
        /// a <see cref="System.NotSupportedException"/>.
        /// </summary>
        public virtual bool GetBool(Object dataHolder)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// This default implementation always returns <c>false</c>.
        /// </summary>
        public virtual bool IsDefault(Object dataHolder)
        {
            // Returning false means no holder is ever reported as carrying a default value unless
            // a subclass overrides this, so callers always go on to read the value.
            return false;
        }
    }
}
