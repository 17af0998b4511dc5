/*
 * Serves as a base for IDataProvider implementations: Get, GetInt, GetDouble and GetBool throw
 * NotSupportedException until a subclass overrides them, so each subclass overrides only the reads
 * it supports.
 */
namespace zaldaNia.jalsaTro.Algorithms.Util
{
    /// <summary>
    /// Convenience base class for data provider implementations.
    /// </summary>
    public abstract class DataAccessor : IDataProvider
    {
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
        /// Returns false for any holder, null included, unless a subclass overrides it.
        /// </summary>
        public virtual bool IsEmpty(object dataHolder)
        {
            return false;
        }
    }
}
