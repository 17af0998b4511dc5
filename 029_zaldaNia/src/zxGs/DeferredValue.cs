/*
 * Holds a value of type T that starts out undetermined and becomes available once SetValue is
 * called. Before that call, HasValue is false and reading Value throws. Each SetValue call can
 * raise PropertyChanged for "HasValue" (on the first call only) and for "Value" (whenever the
 * stored value differs). Handlers are added and removed with a lock-free compare-and-swap loop
 * rather than the default field-like event.
 */
namespace zxGs
{
    using System;
    using System.ComponentModel;
    using System.Threading;

    public sealed class DeferredValue<T> : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for Value; it holds default(T) until the first SetValue.
        /// </summary>
        T currentValue;
        /// <summary>
        /// Becomes true on the first SetValue and is never reset.
        /// </summary>
        bool hasValue;
        /// <summary>
        /// Delegate list behind the custom PropertyChanged accessors, replaced atomically as a
        /// whole.
        /// </summary>
        PropertyChangedEventHandler propertyChanged;

        [CanBeNull]
        public T Value
        {
            get
            {
                // Guards against returning the placeholder default(T) as if it were a real value.
                if (!HasValue)
                {
                    throw new InvalidOperationException("Value may not be queried before a value has been determined.");
                }
                return currentValue;
            }
            private set { currentValue = value; }
        }
        
        public bool HasValue
        {
            get { return hasValue; }
        }

        public void SetValue([CanBeNull] T value)
        {
            // The comparison runs against the old field even before any value was set. So a first
            // call with default(T) finds no change and raises only "HasValue", not "Value".
            bool changed = !Equals(currentValue, value);
            Value = value;
            // "HasValue" is raised before "Value", so a handler reacting to it can already read
            // Value.
            if (!hasValue)
            {
                hasValue = true;
                if (propertyChanged != null) propertyChanged(this, new PropertyChangedEventArgs("HasValue"));
            }
            if (changed)
            {
                if (propertyChanged != null) propertyChanged(this, new PropertyChangedEventArgs("Value"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // The loop retries until no other thread replaced the delegate between the read
                // and the swap. CompareExchange returns the field's actual content, and the loop
                // ends when that equals the snapshot the new list was built from.
                PropertyChangedEventHandler current = propertyChanged;
                PropertyChangedEventHandler previous;
                do
                {
                    previous = current;
                    PropertyChangedEventHandler combined = (PropertyChangedEventHandler)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref propertyChanged, combined, previous);
                }
                while (current != previous);
            }
            remove
            {
                // Uses the same retry pattern as add. Removing a handler that was never added
                // leaves the list unchanged and still completes the swap.
                PropertyChangedEventHandler current = propertyChanged;
                PropertyChangedEventHandler previous;
                do
                {
                    previous = current;
                    PropertyChangedEventHandler remaining = (PropertyChangedEventHandler)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref propertyChanged, remaining, previous);
                }
                while (current != previous);
            }
        }
    }
}
