using System;
using zaldaNia.Support;

namespace zaldaNia.jalsaTro.UI.Model
{
    /// <summary>
    /// Abstract base class for lookups that are based on a single item.
    /// The actual lookup logic is delegated to subclasses.
    /// ItemModel handles the lookups in a generic way.
    /// </summary>
    public abstract class ItemModel<T> : IChainedLookup, ILookupSource where T : class, ILookupSource
    {
        /// <summary>
        /// The owner of this lookup.
        /// </summary>
        protected T item;

        /// <summary>
        /// Stays null until SetNext is called. Until then, two-argument lookups fall back to the
        /// empty lookup.
        /// </summary>
        private ChainedContext context;

        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        public ItemModel() : this(default(T))
        {
        }

        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        /// <param name="item">The owner of this lookup.</param>
        public ItemModel(T item)
        {
            this.item = item;
        }

        /// <summary>
        /// Gets/sets the owner of this lookup.
        /// </summary>
        public T Item
        {
            get
            {
                return item;
            }
            set
            {
                item = value;
            }
        }

        /// <summary>
        /// Sets the lookup that is used as the last lookup for items passed to
        /// <see cref="Lookup(object, Type)"/>.
        /// </summary>
        /// <param name="contextLookup">The lookup to chain.</param>
        public void SetNext(ITypeLookup contextLookup)
        {
            context = new ChainedContext(contextLookup);
        }

        /// <summary>
        /// Directs the lookup to <see cref="Lookup(T, Type, ILookupSource, ILookupSource)"/>.
        /// </summary>
        /// <returns>
        /// The result of <see cref="Lookup(T, Type, ILookupSource, ILookupSource)"/>.
        /// </returns>
        public virtual object Lookup(Type type)
        {
            // With no owner set, every lookup returns null without reaching the subclass.
            if (item == null)
            {
                return null;
            }
            // The item serves as the next lookup. There is no chained fallback on this path even
            // if SetNext was called.
            return Lookup(item, type, item, Lookups.Empty);
        }

        /// <summary>
        /// Directs the lookup to <see cref="Lookup(T, Type, ILookupSource, ILookupSource)"/> if
        /// item is of the correct type.
        /// </summary>
        /// <param name="item">An item probably of type T.</param>
        /// <param name="type">The kind of extension to lookup.</param>
        /// <returns>
        /// The result of <see cref="Lookup(T, Type, ILookupSource, ILookupSource)"/> if
        /// item is of the correct type null otherwise.
        /// </returns>
        public virtual object Lookup(object item, Type type)
        {
            // Items that are not of type T return null, so one model can be asked about arbitrary
            // objects.
            T newItem = item as T;
            if (newItem != null)
            {
                if (context == null)
                {
                    return Lookup(newItem, type, newItem, Lookups.Empty);
                }
                // The shared context stores the current item, so calls to this model on different
                // threads that overlap would mix up their items.
                context.contextItem = newItem;
                return Lookup(newItem, type, newItem, context);
            }
            return null;
        }

        /// <summary>
        /// Subclasses have to implement this method to look up extensions that are based
        /// on a specific item.
        /// </summary>
        /// <param name="item">The item on which the lookup is started.</param>
        /// <param name="type">The type of extension to look up.</param>
        /// <param name="nextLookup">The next lookup to try.</param>
        /// <param name="lastLookup">The lookup to use as a last resort.</param>
        /// <returns>
        /// The extension or null.
        /// </returns>
        protected abstract object Lookup(T item, Type type, ILookupSource nextLookup, 
            ILookupSource lastLookup);

        /// <summary>
        /// Adapts an ITypeLookup to ILookupSource by binding it to the item of the most recent
        /// Lookup call.
        /// </summary>
        private class ChainedContext : ILookupSource
        {
            private readonly ITypeLookup lookup;
            internal object contextItem;

            public ChainedContext(ITypeLookup lookup)
            {
                this.lookup = lookup;
            }

            public object Lookup(Type type)
            {
                // Uses whatever item was stored last, so its result depends on the preceding
                // Lookup(object, Type) call.
                return lookup.Lookup(contextItem, type);
            }
        }
    }
}
