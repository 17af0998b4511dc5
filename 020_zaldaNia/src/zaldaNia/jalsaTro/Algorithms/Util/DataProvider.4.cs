/*
 * Base IDataProvider whose getters all throw NotSupportedException and whose IsDefined returns
 * false, so a subclass overrides only the accessors it supports.
 */
using System;

namespace zaldaNia.jalsaTro.Algorithms.Util {
    public abstract class DataProvider : IDataProvider {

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

        public virtual bool IsDefined(object dataHolder) {
            // Defaults to false, matching the getters that throw unless they are overridden.
            return false;
        }
    }
}
