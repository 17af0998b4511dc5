/*
 * An abstract base for reading values from a holder object, where every typed getter throws
 * NotSupportedException unless a subclass overrides it.
 */
namespace zaldaNia.jalsaTro.Algorithms.Util
{
    public abstract class DataAccessor : DataSourceBase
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
        /// The base reports false, matching its getters, which all throw until overridden.
        /// </summary>
        public virtual bool IsDefined(object dataHolder)
        {
            return false;
        }

        protected DataAccessor()
        {
        }
    }
}
