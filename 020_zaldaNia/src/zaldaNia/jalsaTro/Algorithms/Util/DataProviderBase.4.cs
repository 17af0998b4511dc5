/*
 * Supplies a base for data providers in which every typed accessor throws NotSupportedException,
 * so a subclass overrides only the accessors it supports.
 */
using System;

namespace zaldaNia.jalsaTro.Algorithms.Util {
	public abstract class DataProviderBase: DataProvider {
        public virtual object Get(object dataHolder) {
            throw new NotSupportedException();
        }
        public virtual int GetInt(object dataHolder) {
            throw new NotSupportedException(); 
        }
        public virtual double GetDouble(object dataHolder) {
            throw new NotSupportedException();
        }
        public virtual bool GetBool(object dataHolder) {
            throw new NotSupportedException();
        }
        /// <summary>
        /// Returns false unless overridden, so no holder counts as defined by default.
        /// </summary>
        public virtual bool IsDefinedFor(object dataHolder) {
            return false;
        }
	}
}
