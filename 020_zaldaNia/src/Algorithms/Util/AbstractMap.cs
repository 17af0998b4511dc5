namespace Algorithms.Util {
	/// <summary>
	/// This class provides a skeletal implementation of a map, to minimize the
	/// effort required to implement one. Most of the methods are based
	/// directly on the entry set returned by <see cref="EntrySet"/>.
	/// <br/>
	/// To implement an unmodifiable map, the programmer needs only to extend
	/// this class and provide an implementation for the EntrySet method, which
	/// returns a set-view of the map's mappings. Typically, the returned set
	/// will, in turn, be implemented atop AbstractSet. This set should not
	/// support the add or remove methods, and its iterator should not support
	/// the remove method.
	/// <br/>
	/// To implement a modifiable map, the programmer must additionally override
	/// this class's Put method (which otherwise throws a
	/// NotSupportedException), and the iterator of the entry set must
	/// additionally implement its Remove method.
	/// </summary>
	abstract class AbstractMap : System.Collections.Generic.IDictionary<object, object> {
		/// <summary>
		/// Set view of the keys.
		/// </summary>
		/// <remarks>
		/// This field is initialized to contain an instance of the key set
		/// view the first time this view is requested.
		/// <br/>
		/// Note that this field need not be protected with a lock as it is
		/// merely an optimization.
		/// </remarks>
		protected AbstractSet keySetView = null;
		/// <summary>
		/// Collection view of the values. This field is initialized to contain an instance of the values collection
		/// view the first time this view is requested.
		/// <br/>
		/// Note that this field need not be protected with a lock as it is
		/// merely an optimization.
		/// </summary>
		protected AbstractCollection valuesView = null;

		/// <summary>
		/// Creates a new map. Only subclasses call this constructor.
		/// </summary>
		protected AbstractMap() {
		}

		/// <summary>
		/// Returns the number of key-value mappings in this map, which is the
		/// size of the entry set.
		/// </summary>
		public virtual int Count => EntrySet().Count;

		/// <summary>
		/// Returns a set view of the mappings contained in this map. Its
		/// elements are map entries.
		/// </summary>
		public abstract System.Collections.Generic.ISet<object> EntrySet();

		/// <summary>
		/// Returns true if this map contains no key-value mappings.
		/// </summary>
		///  <returns> true if this map contains no key-value mappings.
		///  </returns>
		public virtual bool IsEmpty() {
			return Count == 0;
		}

		/// <summary>
		/// Returns <code>true</code> if this map maps one or more keys to the
		/// specified value.  More formally, returns <code>true</code> if and only if
		/// this map contains at least one mapping to a value <code>v</code> such
		/// that
		/// <code>(value==null&nbsp;?&nbsp;v==null&nbsp;:&nbsp;value.Equals(v))</code>.
		/// This operation requires time linear in the map size.
		/// </summary>
		///  <param name="value"> value whose presence in this map is to be tested </param>
		///  <returns> <code>true</code> 
		///  if this map maps one or more keys to the specified
		///          value </returns>
		public virtual bool ContainsValue(object value) {
			IIterator iterator = CollectionHelper.Iterator<object>(EntrySet());
			while(iterator.HasNext) {
				object entryValue = ((IMapEntry)iterator.Next()).GetValue();
				if(value == null ? entryValue == null : value.Equals(entryValue)) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns <code>true</code> if this map contains a mapping for the specified
		/// key.  More formally, returns <code>true</code> if and only if
		/// this map contains a mapping for a key <code>k</code> such that
		/// <code>(key==null&nbsp;?&nbsp;k==null&nbsp;:&nbsp;key.Equals(k))</code>.
		/// (There can be at most one such mapping.)
		/// </summary>
		///  <param name="key"> key whose presence in this map is to be tested </param>
		///  <returns> <code>true</code> 
		///  if this map contains a mapping for the specified
		///          key </returns>
		public virtual bool ContainsKey(object key) {
			IIterator iterator = CollectionHelper.Iterator<object>(EntrySet());
			while(iterator.HasNext) {
				object entryKey = ((IMapEntry)iterator.Next()).GetKey();
				if(key == null ? entryKey == null : key.Equals(entryKey)) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the value to which the specified key is mapped,
		/// or <code>null</code> if this map contains no mapping for the key.
		/// <br/>
		/// A return value of <code>null</code> does not necessarily indicate that
		/// the map contains no mapping for the key; it's also possible that the map
		/// explicitly maps the key to <code>null</code>. The
		/// <see cref="ContainsKey(object)"/> operation may be used to
		/// distinguish these two cases.
		/// </summary>
		///  <param name="key"> key whose associated value is to be returned </param>
		/// <returns> the value to which the specified key is mapped, or
		///         <code>null</code> if this map contains no mapping for the key </returns>
		public virtual object Get(object key) {
			IIterator iterator = CollectionHelper.Iterator<object>(EntrySet());
			while(iterator.HasNext) {
				IMapEntry entry = (IMapEntry)iterator.Next();
				object entryKey = entry.GetKey();
				if(key == null ? entryKey == null : key.Equals(entryKey)) {
					return entry.GetValue();
				}
			}
			return null;
		}

		/// <summary>
		/// Associates the specified value with the specified key in this map
		/// (optional operation). This implementation always throws a
		/// <see cref="System.NotSupportedException"/>.
		/// </summary>
		///  <param name="key"> key with which the specified value is to be associated </param>
		///  <param name="value"> value to be associated with the specified key </param>
		///  <returns> the previous value associated with <code>key</code>, or
		///          <code>null</code> if there was no mapping for <code>key</code>. </returns>
		///  <exception cref="System.NotSupportedException"> if the put operation
		///              is not supported by this map </exception>
		public virtual object Put(object key, object value) {
			throw new System.NotSupportedException("Put is not supported by this map.");
		}

		/// <summary>
		/// Removes the mapping for a key from this map if it is present, using
		/// the remove method of the entry set's iterator.
		/// <br/>
		/// Returns the value to which this map previously associated the key, or
		/// <code>null</code> if the map contained no mapping for the key.
		/// </summary>
		///  <param name="key"> key for which mapping is to be removed </param>
		///  <returns> the previous value associated with <code>key</code>, or
		///          <code>null</code> if there was no mapping for <code>key</code>.
		///          (A <code>null</code> return can also indicate that the map
		///          previously associated <code>null</code> with <code>key</code>.) </returns>
		public virtual object RemoveKey(object key) {
			IIterator iterator = CollectionHelper.Iterator<object>(EntrySet());
			while(iterator.HasNext) {
				IMapEntry entry = (IMapEntry)iterator.Next();
				object entryKey = entry.GetKey();
				if(key == null ? entryKey == null : (key == entryKey || key.Equals(entryKey))) {

					// remove the current entry
					iterator.Remove();

					// return the value of the removed entry
					return entry.GetValue();
				}
			}
			// return null if no entries found
			return null;
		}

		/// <summary>
		/// Copies all of the mappings from the specified map to this map.
		/// The effect of this call is equivalent to that of setting the
		/// indexer on this map once for each mapping in the specified map.
		/// </summary>
		///  <param name="map"> Mappings to be stored in this map </param>
		public virtual void PutAll(System.Collections.Generic.IDictionary<object, object> map) {
			IIterator iterator = CollectionHelper.EntryIterator<object, object>(map);
			while(iterator.HasNext) {
				IMapEntry entry = (IMapEntry)iterator.Next();
				this[entry.GetKey()] = entry.GetValue();
			}
		}

		/// <summary>
		/// Removes all of the mappings from this map by clearing the entry set.
		/// The map will be empty after this call returns.
		/// </summary>
		public virtual void Clear() {
			EntrySet().Clear();
		}

		/// <summary>
		/// Returns a set view of the keys contained in this map. The set is
		/// backed by the map, so changes to the map are reflected in the set.
		/// The set supports element removal, which removes the corresponding
		/// mapping from the map. It does not support adding elements.
		/// </summary>
		///  <returns>   a set view of the keys contained in this map
		///  </returns>
		public virtual System.Collections.Generic.ICollection<object> Keys => (keySetView == null) ? (keySetView = new KeySet(this)) : keySetView;

		/// <summary>
		/// Returns a collection view of the values contained in this map. The
		/// collection is backed by the map, so changes to the map are reflected in
		/// the collection. The collection supports element removal, which removes
		/// the corresponding mapping from the map. It does not support adding
		/// elements.
		/// </summary>
		/// <returns>   a collection view of the values contained in this map
		///  </returns>
		public virtual System.Collections.Generic.ICollection<object> Values => (valuesView == null) ? (valuesView = new ValueCollection(this)) : valuesView;

		/// <summary>
		/// Compares the specified object with this map for equality.  Returns
		/// <tt>true</tt> if the given object is also a dictionary of the same size
		/// that contains every key of this map, mapped to an equal value.
		/// </summary>
		///  <param name="obj"> object to be compared for equality with this map </param>
		///  <returns> <tt>true</tt> if the specified object is equal to this map </returns>
		public override bool Equals(object obj) {
			if(obj == this) {
				return true;
			}

			if(!(obj is System.Collections.Generic.IDictionary<object, object>)) {
				return false;
			}
			System.Collections.Generic.IDictionary<object, object> map = (System.Collections.Generic.IDictionary<object, object>)obj;
			if(map.Count != Count) {
				return false;
			}

			IIterator iterator = CollectionHelper.EntryIterator<object, object>(this);
			while(iterator.HasNext) {
				IMapEntry entry = (IMapEntry)iterator.Next();
				object key = entry.GetKey();
				if(!map.ContainsKey(key)) {
					return false;
				}
				object value = entry.GetValue();
				if(value == null) {
					if(map[key] != null) {
						return false;
					}
				} else {
					if(!(value.Equals(map[key]))) {
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Returns the hash code value for this map.  The hash code of a map is
		/// defined to be the sum of the hash codes of each entry in the map's
		/// entry set.
		/// </summary>
		///  <returns> the hash code value for this map </returns>
		public override int GetHashCode() {
			int hash = 0;
			IIterator iterator = CollectionHelper.Iterator<object>(EntrySet());
			while(iterator.HasNext) {
				hash += iterator.Next().GetHashCode();
			}
			return hash;
		}

		/// <summary>
		/// Returns a shallow copy of this map. The keys and values themselves
		/// are not cloned; the cached key and value views are reset.
		/// </summary>
		public virtual object Clone() {
			AbstractMap clone = (AbstractMap)this.MemberwiseClone();
			clone.keySetView = null;
			clone.valuesView = null;

			return clone;
		}

		/// <summary>
		/// Returns a string representation of this map.  The string representation
		/// consists of the type name followed by the key-value mappings in the order
		/// returned by the entry set's iterator, enclosed in brackets
		/// ("<tt>[]</tt>").  Adjacent mappings are separated by the characters
		/// <tt>", "</tt> (comma and space).  Each key-value mapping is rendered as
		/// the key followed by an equals sign ("<tt>=</tt>") followed by the
		/// associated value.
		/// </summary>
		///  <returns> a string representation of this map </returns>
		public override string ToString() {
			System.Text.StringBuilder builder = new System.Text.StringBuilder(this.GetType() + " [");
			IIterator iterator = CollectionHelper.Iterator<object>(EntrySet());
			while(iterator.HasNext) {
				IMapEntry entry = (IMapEntry)iterator.Next();
				object key = entry.GetKey();
				object value = entry.GetValue();
				builder.Append(((key == this) ? ("(this Map)") : ObjectHelper.ValueOf(key)) + "=" + ((value == this) ? ("(this Map)") : ObjectHelper.ValueOf(value)));

				if(iterator.HasNext) {
					builder.Append(", ");
				}

			}
			builder.Append("]");
			return builder.ToString();
		}

		/// <summary>
		/// Associates the specified value with the specified key by calling
		/// <see cref="Put(object, object)"/>.
		/// </summary>
		/// <param name="key">  the key of the mapping </param>
		/// <param name="value"> the value of the mapping </param>
		public void Add(object key, object value) {
			Put(key, value);
		}

		bool System.Collections.Generic.IDictionary<object, object>.Remove(object key) {
			int count = Count;
			RemoveKey(key);
			return Count != count;
		}

		public bool TryGetValue(object key, out object value) {
			value = Get(key);
			return ContainsKey(key);
		}

		public object this[object key] {
			get => Get(key);
			set => Put(key, value);
		}

		public void Add(System.Collections.Generic.KeyValuePair<object, object> item) {
			Put(item.Key, item.Value);
		}

		public bool Contains(System.Collections.Generic.KeyValuePair<object, object> item) {
			return ContainsKey(item.Key) && object.Equals(Get(item.Key), item.Value);
		}

		public void CopyTo(System.Collections.Generic.KeyValuePair<object, object>[] array, int arrayIndex) {
			System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<object, object>> enumerator = GetEnumerator();

			while(enumerator.MoveNext()) {
				array[arrayIndex++] = enumerator.Current;
			}

		}

		public bool Remove(System.Collections.Generic.KeyValuePair<object, object> item) {
			if(!Contains(item)) {
				return false;
			}

			RemoveKey(item.Key);
			return true;

		}

		public bool IsReadOnly => false;

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}

		public System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<object, object>> GetEnumerator() {
			return new EntryEnumerator(EntrySet());
		}

		private sealed class EntryEnumerator : System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<object, object>>, System.Collections.IEnumerator, System.IDisposable {
			readonly System.Collections.Generic.ISet<object> entries;

			IIterator iterator;
			IMapEntry current;
			bool valid;

			public EntryEnumerator(System.Collections.Generic.ISet<object> entries) {
				this.entries = entries;
				iterator = CollectionHelper.Iterator<object>(entries);
				valid = true;
			}

			public void Dispose() {
				current = null;
				valid = false;
				iterator = null;
			}

			public bool MoveNext() {
				if(valid) {
					while(iterator.HasNext) {
						current = (IMapEntry)iterator.Next();
						return true;
					}
				}
				valid = false;
				return false;
			}

			public void Reset() {
				this.iterator = CollectionHelper.Iterator<object>(entries);
				this.valid = true;
			}

			public System.Collections.Generic.KeyValuePair<object, object> Current {
				get {
					if(!this.valid) {
						throw new System.InvalidOperationException("Enumerator is in an invalid state.");
					}
					if(this.current != null) {
						return new System.Collections.Generic.KeyValuePair<object, object>(this.current.GetKey(), this.current.GetValue());
					}
					throw new System.InvalidOperationException("Enumerator is in an invalid state.");
				}
			}

			object System.Collections.IEnumerator.Current {
				get {
					return (object)Current;
				}
			}
		}

		private class KeySet : AbstractSet {

			readonly AbstractMap map;

			public override bool Add(object o) {
				throw new System.NotSupportedException("Add is not supported by this set.");
			}

			public override bool AddAll(System.Collections.Generic.ICollection<object> collection) {
				throw new System.NotSupportedException("AddAll is not supported by this set.");
			}

			public override void Clear() {
				this.map.Clear();
			}

			public override bool Contains(object item) {
				return this.map.ContainsKey(item);
			}

			public override bool ContainsAll(System.Collections.Generic.ICollection<object> collection) {
				IIterator iterator = CollectionHelper.Iterator<object>(collection);
				while(iterator.HasNext) {
					if(!Contains(iterator.Next())) {
						return false;
					}
				}
				return true;
			}

			public override bool IsEmpty() {
				return this.map.IsEmpty();
			}

			public override IIterator Iterator() {
				return new KeyIterator(CollectionHelper.Iterator<object>(this.map.EntrySet()));
			}

			public override bool Remove(object o) {
				IIterator i = Iterator();
				while(i.HasNext) {
					object element = i.Next();
					if(o == null) {
						if(element == null) {
							i.Remove();
							return true;
						}
					} else {
						if(o.Equals(element)) {
							i.Remove();
							return true;
						}
					}
				}
				return false;
			}

			public override bool RetainAll(System.Collections.Generic.ICollection<object> collection) {
				bool modified = false;
				IIterator e = Iterator();
				while(e.HasNext) {
					if(!collection.Contains(e.Next())) {
						e.Remove();
						modified = true;
					}
				}

				return modified;
			}

			public override int Count => this.map.Count;
			public override object[] ToArray() {
				object[] entries = CollectionHelper.ToArray<object>(map.EntrySet());
				object[] keys = new object[entries.Length];
				for(var i = 0; i < keys.Length; i++) {
					keys[i] = ((IMapEntry)entries[i]).GetKey();
				}
				return keys;
			}

			public override System.Array ToArray(System.Array array) {
				int size = Count;
				System.Array result;
				if(size > array.Length) {
					result = ObjectHelper.NewArray(array.GetType().GetElementType(), size);
				} else {
					result = array;
				}
				object[] entries = CollectionHelper.ToArray<object>(map.EntrySet());
				for(var i = 0; i < size; i++) {
					result.SetValue(((IMapEntry)entries[i]).GetKey(), i);
				}
				if(result.Length > size) {
					result.SetValue(null, size);
				}
				return result;
			}

			internal KeySet(AbstractMap map) {
				this.map = map;
			}

			private sealed class KeyIterator : DelegatingIterator {
				public KeyIterator(IIterator entries)
				  : base(entries) {
				}
				public override object Next() {
					return ((IMapEntry)this.inner.Next()).GetKey();
				}
			}

		}

		internal abstract class DelegatingIterator : IIterator {
			protected readonly IIterator inner;

			protected DelegatingIterator(IIterator inner) {
				this.inner = inner;
			}

			public virtual bool HasNext => inner.HasNext;

			public virtual void Remove() {
				this.inner.Remove();
			}

			public abstract object Next();
		}

		private class ValueCollection : AbstractCollection {

			readonly AbstractMap map;

			public override bool Add(object o) {
				throw new System.NotSupportedException("Add is not supported by this set.");
			}

			public override bool AddAll(System.Collections.Generic.ICollection<object> collection) {
				throw new System.NotSupportedException("AddAll is not supported by this set.");
			}

			public override IIterator Iterator() {
				return new ValueIterator(CollectionHelper.Iterator<object>(this.map.EntrySet()));
			}

			public override int Count => this.map.Count;
			public override bool Contains(object item) {
				return this.map.ContainsValue(item);
			}

			public override bool Remove(object o) {
				IIterator i = Iterator();
				while(i.HasNext) {
					object element = i.Next();
					if(o == null) {
						if(element == null) {
							i.Remove();
							return true;
						}
					} else {
						if(o.Equals(element)) {
							i.Remove();
							return true;
						}
					}
				}
				return false;
			}

			public override bool RemoveAll(System.Collections.Generic.ICollection<object> collection) {
				bool modified = false;
				IIterator i = Iterator();
				while(i.HasNext) {
					if(collection.Contains(i.Next())) {
						i.Remove();
						modified = true;
					}
				}
				return modified;
			}

			public override bool RetainAll(System.Collections.Generic.ICollection<object> collection) {
				bool modified = false;
				IIterator i = Iterator();
				while(i.HasNext) {
					if(!collection.Contains(i.Next())) {
						i.Remove();
						modified = true;
					}
				}
				return modified;
			}

			public override void Clear() {
				this.map.Clear();
			}

			internal ValueCollection(AbstractMap map) {
				this.map = map;
			}

			private sealed class ValueIterator : DelegatingIterator {
				public ValueIterator(IIterator entries)
				  : base(entries) {
				}
				public override object Next() {
					return ((IMapEntry)this.inner.Next()).GetValue();
				}

			}

		}
	}

}
