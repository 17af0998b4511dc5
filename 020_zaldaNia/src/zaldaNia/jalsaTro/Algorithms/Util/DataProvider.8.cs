using System;
using System.Numerics;
using zaldaNia.jalsaTro.Algorithms;
namespace zaldaNia.jalsaTro.Algorithms.Util {
    /// <summary>
    /// An adapter-like class that allows easy definition of custom data providers
    /// through overriding some or one of its methods.
    /// </summary>
    /// <seealso cref="T:zaldaNia.jalsaTro.Algorithms.IDataMapReader"/>
    public abstract class DataProvider
        : IDataMapReader {
        /// <summary>
        /// Abstract method adapter. 
        /// </summary>
        /// <remarks>
        /// Throws a <see cref="T:System.NotSupportedException"/> when invoked.
        /// </remarks>
        public virtual object Get(object dataHolder) {
            // Every getter throws by default, so a subclass must override each lookup its callers
            // use; the ones it leaves alone fail at call time rather than at compile time.
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Abstract method adapter. 
        /// </summary>
        /// <remarks>
        /// Throws a <see cref="T:System.NotSupportedException"/> when invoked.
        /// </remarks>
        public virtual int GetInt(object dataHolder) {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Abstract method adapter. 
        /// </summary>
        /// <remarks>
        /// Throws a <see cref="T:System.NotSupportedException"/> when invoked.
        /// </remarks>
        public virtual double GetDouble(object dataHolder) {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Abstract method adapter. 
        /// </summary>
        /// <remarks>
        /// Throws a <see cref="T:System.NotSupportedException"/> when invoked.
        /// </remarks>
        public virtual bool GetBool(object dataHolder) {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Concrete method adapter.
        /// </summary>
        /// <remarks>
        /// Returns <c>false</c> for every data holder.
        /// </remarks>
        public virtual bool IsDefined(object dataHolder) {
            // Keep this in step with the getters: a subclass that overrides a getter but not this
            // method still reports every holder as undefined.
            return false;
        }

        /// <summary>
        /// Protected so that only subclasses can create instances; the class is abstract and adds
        /// no state, so a subclass needs no constructor arguments.
        /// </summary>
        protected DataProvider() {
        }
    }
}
