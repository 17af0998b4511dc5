using System;

namespace zaldaNia.jalsaTro.Algorithms.Util {
	/// <summary>
    /// Serves as base class for <see cref="DataSource"/> 
    /// implementations that return object instances. 
    /// </summary>
    /// <seealso cref="Get(object)">Get</seealso>
    public abstract class DataProvider : DataSource {
		/// <inheritdoc />
        /// <exception cref="NotSupportedException">The method is not implemented by the class.</exception>
        public virtual object Get(object dataHolder) {
            // Throws for every item, including null, so callers reach this only when the subclass
            // has no object view of its values.
            throw new NotSupportedException();
        }

		/// <inheritdoc />
        /// <exception cref="NotSupportedException">The method is not implemented by the class.</exception>
        public virtual int GetInt(object dataHolder) {
            throw new NotSupportedException();
        }

		/// <inheritdoc />
        /// <exception cref="NotSupportedException">The method is not implemented by the class.</exception>
        public virtual double GetDouble(object dataHolder) {
            throw new NotSupportedException();
        }

		/// <inheritdoc />
        /// <exception cref="NotSupportedException">The method is not implemented by the class.</exception>
        public virtual bool GetBool(object dataHolder) {
            throw new NotSupportedException();
        }
        
		/// <inheritdoc />
        public virtual bool IsDefault(object dataHolder) {
            // Always false here, whatever the item; a subclass must override this to report
            // defaults.
            return false;
        }

        /// <summary>
        /// Protected, so only subclasses can create an instance; a subclass overrides just the
        /// accessors its values support.
        /// </summary>
        protected DataProvider() {
        }
    }
}
