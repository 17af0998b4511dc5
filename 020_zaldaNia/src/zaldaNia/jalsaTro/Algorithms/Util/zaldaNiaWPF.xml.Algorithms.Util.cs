/*
 * Abstract accessor base whose typed getters all throw NotSupportedException and whose IsDefined
 * returns false, so each subclass overrides only the reads it supports.
 */
namespace zaldaNia.jalsaTro.Algorithms.Util {
    public abstract class DataAccessor : DataProvider {
        public virtual object Get(object dataHolder) {
            throw new System.NotSupportedException();
        }
        public virtual int GetInt(object dataHolder) {
            throw new System.NotSupportedException();
        }
        public virtual double GetDouble(object dataHolder) {
            throw new System.NotSupportedException();
        }
        public virtual bool GetBool(object dataHolder) {
            throw new System.NotSupportedException();
        }
        /// <summary>
        /// The false default matches the throwing getters: an accessor that overrides nothing
        /// reports no data defined.
        /// </summary>
        public virtual bool IsDefined(object dataHolder) {
            return false;
        }
        protected DataAccessor()
        {
        }
    }
}
