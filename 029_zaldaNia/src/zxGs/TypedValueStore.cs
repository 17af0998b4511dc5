/*
 * Maps typed keys SxfK<T> to values of the matching T in one dictionary. Each value is wrapped in
 * Entry<T>, so Accept can pass every entry to a visitor with its static type restored. Get returns
 * default(T) for a missing key, so Contains is needed to tell an absent key from a stored default.
 */
namespace zxGs
{
    using System.Collections.Generic;

    public sealed class TypedValueStore
    {
        readonly Dictionary<object, EntryBase> entries = new Dictionary<object, EntryBase>();

        abstract class EntryBase
        { 
            internal abstract object GetValue();
            internal abstract void Accept(IEntryVisitor visitor, object key, object[] args);
        }
        
        sealed class Entry<T> : EntryBase
        { 
            readonly T value;
            public Entry(T value) { this.value = value; }
            internal override object GetValue() { return value; }
            internal override void Accept(IEntryVisitor visitor, object key, object[] args)
            {
                // The cast holds because Set is the only place entries are created, and it always
                // stores an Entry<T> under an SxfK<T> with the same T.
                SxfK<T> typedKey = (SxfK<T>)key;
                visitor.Visit(typedKey, value, args);
            }
        }
        
        internal interface IEntryVisitor
        { void Visit<T>(SxfK<T> key, T value, object[] args); }
        
        public T Get<T>([Fxfb] SxfK<T> key)
        {
            EntryBase entry;
            
            if (entries.TryGetValue(key, out entry))
            {
                return (T)entry.GetValue();
            }
            else
            {
                return default(T);
            }
        }
        
        public void Set<T>([Fxfb] SxfK<T> key, T value)
        {
            // Setting a key again replaces the previous entry.
            entries[key] = new Entry<T>(value);
        }
        
        public void Remove<T>([Fxfb] SxfK<T> key)
        {
            // Removing a key that is not present does nothing.
            entries.Remove(key);
        }
        
        public bool Contains<T>([Fxfb] SxfK<T> key)
        {
            return entries.ContainsKey(key);
        }
        
        public void Clear()
        {
            entries.Clear();
        }
        
        internal void Accept(IEntryVisitor visitor, params object[] args)
        {
            // Every entry receives the same args array; the visiting order follows the
            // dictionary's enumeration.
            foreach (KeyValuePair<object, EntryBase> entry in entries)
            {
                entry.Value.Accept(visitor, entry.Key, args);
            }
        }
    }
}
