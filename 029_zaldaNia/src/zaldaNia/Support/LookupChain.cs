using System;
using System.Collections.Generic;
using System.ComponentModel;
using zaldaNia.Support;

namespace zaldaNia.Support {
    /// <summary>
    /// A lookup that allows registration of entries.
    /// </summary>
    /// <remarks>
    /// This class raises a <see cref="PropertyChanged"/> notification with an empty property name
    /// whenever an entry is added or removed via <see cref="Add"/> or <see cref="Remove"/> respectively.
    /// </remarks>
    public class LookupChain : ITypeLookup, System.ComponentModel.INotifyPropertyChanged {
        private readonly List<IChainedLookup> links = new List<IChainedLookup>();

        /// <summary>
        /// Creates a new lookup instance.
        /// </summary>
        public LookupChain() {
        }

        /// <summary>
        /// Adds <paramref name="link"/> to the lookup sequence.
        /// </summary>
        /// <param name="link">The link to add.</param>
        public void Add(IChainedLookup link) {
            // The first link ends at the empty lookup, so the chain always terminates with a null
            // answer.
            if (links.Count <= 0) {
                link.SetNext(Lookups.EmptyContextLookup);
            } else {
                IChainedLookup last = this.links[links.Count - 1];
                // Each new link points back to the one added before it, so the newest link is
                // queried first and older links act as fallbacks.
                link.SetNext(last);
            }
            links.Add(link);
            OnPropertyChanged(changedArgs);
        }

        /// <summary>
        /// Removes <paramref name="link"/> from the internal lookup sequence.
        /// </summary>
        /// <param name="link">The link to remove.</param>
        public void Remove(IChainedLookup link) {
            int index = this.links.IndexOf(link);
            if (index >= 0) {
                // Removing the oldest link makes its successor the new tail, which must then end
                // at the empty lookup.
                if (index == 0) {
                    this.links.RemoveAt(0);
                    if (this.links.Count > 0) {
                        this.links[0].SetNext(Lookups.EmptyContextLookup);
                    }
                } else {
                    this.links.RemoveAt(index);
                    if (index < this.links.Count) {
                        // After RemoveAt, the link that followed the removed one now sits at index
                        // and is relinked to its new predecessor, closing the gap.
                        this.links[index].SetNext(this.links[index - 1]);
                    }
                }
                // The detached link is cut loose so that it no longer forwards into this chain if
                // it is reused elsewhere.
                link.SetNext(Lookups.EmptyContextLookup);
                OnPropertyChanged(changedArgs);
            } else {
                // Removing a link that is not present is treated as a caller error instead of
                // being ignored.
                throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Informs owners of this object that the lookup instance
        /// itself has changed.
        /// </summary>
        public virtual void NotifyChanged() {
            OnPropertyChanged(changedArgs);
        }

        /// <summary>
        /// Raises the <see cref="PropertyChanged"/> event using the given event arguments.
        /// </summary>
        /// <param name="eventArgs">The event arguments to raise the event with.</param>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs eventArgs) {
            if (propertyChanged != null) {
                propertyChanged(this, eventArgs);
            }
        }

        /// <summary>
        /// An empty property name signals that the whole object changed; one instance is shared by
        /// all raises.
        /// </summary>
        private static readonly System.ComponentModel.PropertyChangedEventArgs changedArgs = new System.ComponentModel.PropertyChangedEventArgs(string.Empty);

        /// <inheritdoc />
        public object Lookup(object item, Type type) {
            if (this.links.Count > 0) {
                // Querying starts at the most recently added link, which delegates backwards
                // through the chain.
                return this.links[links.Count - 1].Lookup(item, type);
            }
            return null;
        }

        private PropertyChangedEventHandler propertyChanged;

        /// <inheritdoc cref="System.ComponentModel.INotifyPropertyChanged.PropertyChanged" />
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            add {
                PropertyChangedEventHandler previous;
                PropertyChangedEventHandler comparand = propertyChanged;
                // Lock-free update: retries until no other thread replaced the delegate between
                // the read and the swap.
                do {
                    previous = comparand;
                    PropertyChangedEventHandler combined = (PropertyChangedEventHandler)System.Delegate.Combine(previous, value);
                    comparand = System.Threading.Interlocked.CompareExchange(ref propertyChanged, combined, previous);
                } while (comparand != previous);
            }
            remove {
                PropertyChangedEventHandler previous;
                PropertyChangedEventHandler comparand = propertyChanged;
                do {
                    previous = comparand;
                    PropertyChangedEventHandler remaining = (PropertyChangedEventHandler)System.Delegate.Remove(previous, value);
                    comparand = System.Threading.Interlocked.CompareExchange(ref propertyChanged, remaining, previous);
                } while (comparand != previous);
            }
        }
    }
}
