using System;

namespace zaldaNia.Support {
    /// <summary>
    /// Represents a fragment of a context lookup chain that allows lookup of special instances based on 
    /// the context they are used in.
    /// </summary>
    public abstract class LookupLinkBase : IChainedLookup {
        ITypeLookup next;

        /// <inheritdoc />
        public void SetNext(ITypeLookup next) {
            this.next = next;
        }

        /// <inheritdoc />
        public virtual object Lookup(object item, Type type) {
            // The end of an unlinked fragment answers null instead of throwing.
            if (next == null) {
                return null;
            }
            return next.Lookup(item, type);
        }
    }
}
