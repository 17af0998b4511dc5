/*
 * Gives IDataProvider defaults where HasValue reports false and every typed getter throws
 * NotSupportedException, so subclasses override only what they support.
 */
namespace zaldaNia.jalsaTro.Algorithms.Util
{
    using System;

    public abstract class DataProvider : IDataProvider
    {
        /// <summary>
        /// Returns false unless overridden, so callers see no value before reaching getters that
        /// throw.
        /// </summary>
        public virtual bool HasValue(object dataHolder)
        {
            return false;
        }

        public virtual bool GetBool(object dataHolder)
        {
            throw new NotSupportedException();
        }

        public virtual double GetDouble(object dataHolder)
        {
            throw new NotSupportedException();
        }

        public virtual int GetInt(object dataHolder)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The untyped getter also throws unless overridden.
        /// </summary>
        public virtual object Get(object dataHolder)
        {
            throw new NotSupportedException();
        }
    }
}
