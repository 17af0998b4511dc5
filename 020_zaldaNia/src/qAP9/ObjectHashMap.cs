/*
 * Hash map from object keys to object values, using chained buckets in a power-of-two array; a
 * null key is allowed and is kept in bucket 0 under hash 0. Each key's hash is spread once and
 * stored in its Entry, so lookups filter on it cheaply and Resize relinks entries without
 * rehashing. Inserts push onto the chain head and double the table once size exceeds threshold.
 * Structural changes (a new key, a removal, clearing a non-empty map) bump modCount, which the
 * live EntrySet iterator checks so it can fail fast.
 */
using System;
using System.Collections.Generic;

namespace qAP9
{
	internal class ObjectHashMap : fqIy, System.ICloneable
	{
		/// <summary>
		/// 16 buckets by default; 12 is 16 times the 0.75 load factor.
		/// </summary>
		public ObjectHashMap()
		{
			this.loadFactor = 0.75f;
			this.table = new ObjectHashMap.Entry[16];
			this.threshold = gqw7.a(12f);
		}

		public ObjectHashMap(int initialCapacity) : this(initialCapacity, 0.75f)
		{
		}

		public ObjectHashMap(int initialCapacity, float loadFactor)
		{
			if (initialCapacity < 0)
			{
				throw new System.ArgumentException("Initial capacity must be >= 0");
			}
			if (loadFactor <= 0f)
			{
				throw new System.ArgumentException("loadFactor must be greater than 0");
			}
			// A capacity of 0 is raised to 1, so the table has at least one bucket.
			if (initialCapacity == 0)
			{
				initialCapacity = 1;
			}
			this.loadFactor = loadFactor;
			int capacity = ObjectHashMap.RoundUpToPowerOfTwo(initialCapacity);
			this.table = new ObjectHashMap.Entry[capacity];
			// The threshold comes from the requested capacity, not the rounded bucket count: 10
			// requested gives 16 buckets but a threshold derived from 7.5.
			this.threshold = gqw7.a(initialCapacity * loadFactor);
		}

		public ObjectHashMap(System.Collections.Generic.IDictionary<object, object> map)
		{
			this.loadFactor = 0.75f;
			int capacity = ObjectHashMap.RoundUpToPowerOfTwo(gqw7.a(map.Count / this.loadFactor) + 1);
			this.table = new ObjectHashMap.Entry[capacity];
			this.threshold = gqw7.a(this.loadFactor * capacity);
			this.r6(map);
		}

		/// <summary>
		/// Smears the top set bit of value-1 into every lower bit, then adds one. Example: 12
		/// becomes 11 (1011), then 1111, then 16; 16 stays 16; 1 stays 1.
		/// </summary>
		private static int RoundUpToPowerOfTwo(int value)
		{
			value--;
			value = (value >> 1 | value);
			value = (value >> 2 | value);
			value = (value >> 4 | value);
			value = (value >> 8 | value);
			value = (value >> 16 | value);
			value++;
			return value;
		}

		/// <summary>
		/// Masking works only because the table length is a power of two.
		/// </summary>
		private int IndexFor(int hash)
		{
			return hash & this.table.Length - 1;
		}

		/// <summary>
		/// Folds high bits into the low bits that IndexFor keeps. Example: unmixed, 0x10000 would
		/// land in bucket 0 of 16; here it becomes 0x10101, then 0x11111, and lands in bucket 1.
		/// </summary>
		private static int Spread(int hash)
		{
			hash ^= (int)((uint)hash >> 24) ^ (int)((uint)hash >> 16) ^ (int)((uint)hash >> 8);
			return hash ^ (int)((uint)hash >> 4);
		}

		public override int Count
		{
			get
			{
				return this.size;
			}
		}

		public override bool r1()
		{
			return this.size == 0;
		}

		public override bool ContainsKey(object key)
		{
			// A null key is stored with hash 0 in bucket 0; the reference test separates it from
			// non-null keys whose spread hash is also 0.
			if (key == null)
			{
				for (ObjectHashMap.Entry entry = this.table[0]; entry != null; entry = entry.Next)
				{
					if (entry.Hash == 0 && entry.Key == key)
					{
						return true;
					}
				}
				return false;
			}
			int hash = ObjectHashMap.Spread(key.GetHashCode());
			for (ObjectHashMap.Entry entry2 = this.table[this.IndexFor(hash)]; entry2 != null; entry2 = entry2.Next)
			{
				if (entry2.Hash != hash)
				{
					continue;
				}
				if (entry2.Key == key)
				{
					return true;
				}
				if (key.Equals(entry2.Key))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// No index helps a value search, so every chain is scanned; null matches only a stored
		/// null.
		/// </summary>
		public override bool r2(object value)
		{
			ObjectHashMap.Entry[] entries = this.table;
			for (int i = entries.Length - 1; i >= 0; i--)
			{
				for (ObjectHashMap.Entry entry = entries[i]; entry != null; entry = entry.Next)
				{
					bool found;
					if (value == null)
					{
						found = entry.Value == null;
					}
					else if (entry.Value == value)
					{
						found = true;
					}
					else
					{
						found = value.Equals(entry.Value);
					}
					if (found)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Null is returned both for an absent key and for a key mapped to null.
		/// </summary>
		public override object r3(object key)
		{
			ObjectHashMap.Entry entry = this.GetEntry(key);
			if (entry != null)
			{
				return entry.Value;
			}
			return null;
		}

		private ObjectHashMap.Entry GetEntry(object key)
		{
			if (this.size == 0)
			{
				return null;
			}
			ObjectHashMap.Entry[] entries = this.table;
			if (key == null)
			{
				for (ObjectHashMap.Entry entry = entries[0]; entry != null; entry = entry.Next)
				{
					if (entry.Key == null)
					{
						return entry;
					}
				}
				return null;
			}
			int hash = ObjectHashMap.Spread(key.GetHashCode());
			for (ObjectHashMap.Entry entry2 = entries[hash & entries.Length - 1]; entry2 != null; entry2 = entry2.Next)
			{
				if (entry2.Hash != hash)
				{
					continue;
				}
				if (entry2.Key == key || key.Equals(entry2.Key))
				{
					return entry2;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the previous value, or null when the key is new.
		/// </summary>
		public override object r4(object key, object value)
		{
			int hash;
			int index;
			if (key != null)
			{
				hash = ObjectHashMap.Spread(key.GetHashCode());
				index = hash & this.table.Length - 1;
			}
			else
			{
				hash = 0;
				index = 0;
			}
			ObjectHashMap.Entry head = this.table[index];
			for (ObjectHashMap.Entry entry = head; entry != null; entry = entry.Next)
			{
				if (entry.Hash != hash)
				{
					continue;
				}
				// Replacing a value is not a structural change, so size and modCount stay
				// unchanged.
				if (entry.Key == key || (key != null && key.Equals(entry.Key)))
				{
					object oldValue = entry.Value;
					entry.Value = value;
					return oldValue;
				}
			}
			this.table[index] = new ObjectHashMap.Entry(this, hash, key, value, head);
			this.size++;
			if (this.size > this.threshold)
			{
				this.Resize();
			}
			this.modCount++;
			return null;
		}

		/// <summary>
		/// Doubles the array and relinks the existing entries using their stored hash under the
		/// wider mask. Example: a hash ending in binary 10001 moves from bucket 1 of 16 to bucket
		/// 17 of 32. Pushing onto the new heads reverses the order within a bucket.
		/// </summary>
		private void Resize()
		{
			ObjectHashMap.Entry[] oldTable = this.table;
			ObjectHashMap.Entry[] newTable = new ObjectHashMap.Entry[oldTable.Length * 2];
			this.threshold = gqw7.a(newTable.Length * this.loadFactor);
			int mask = newTable.Length - 1;
			for (int i = 0; i < oldTable.Length; i++)
			{
				ObjectHashMap.Entry entry = oldTable[i];
				while (entry != null)
				{
					int index = entry.Hash & mask;
					// Saved before relinking, because relinking overwrites entry.Next.
					ObjectHashMap.Entry next = entry.Next;
					entry.Next = newTable[index];
					newTable[index] = entry;
					entry = next;
				}
			}
			this.table = newTable;
		}

		public override object r5(object key)
		{
			int hash;
			int index;
			if (key != null)
			{
				hash = ObjectHashMap.Spread(key.GetHashCode());
				index = this.IndexFor(hash);
			}
			else
			{
				hash = 0;
				index = 0;
			}
			ObjectHashMap.Entry previous = null;
			for (ObjectHashMap.Entry entry = this.table[index]; entry != null; entry = entry.Next)
			{
				if (entry.Hash == hash)
				{
					bool found;
					if (key == null)
					{
						found = entry.Key == null;
					}
					else if (key == entry.Key)
					{
						found = true;
					}
					else
					{
						found = key.Equals(entry.Key);
					}
					if (found)
					{
						// Unlinking the chain head replaces the bucket slot; otherwise the
						// predecessor is linked past the entry.
						if (previous == null)
						{
							this.table[index] = entry.Next;
						}
						else
						{
							previous.Next = entry.Next;
						}
						this.size--;
						this.modCount++;
						return entry.Value;
					}
				}
				previous = entry;
			}
			return null;
		}

		public override void r6(System.Collections.Generic.IDictionary<object, object> map)
		{
			if (map.Count <= 0)
			{
				return;
			}
			// Any other dictionary, or this map itself, is copied pair by pair through the
			// indexer.
			if (!(map is ObjectHashMap) || map == this)
			{
				IIterator iterator = CollectionUtil.GetEntryIterator<object, object>(map);
				while (iterator.HasNext())
				{
					YqwA entry = (YqwA)iterator.Next();
					this[entry.rz()] = entry.r0();
				}
				return;
			}
			// From another ObjectHashMap the stored hashes are reused, since both maps spread
			// hashes the same way. The insert below repeats r4 inline without calling GetHashCode.
			ObjectHashMap.Entry[] sourceTable = ((ObjectHashMap)map).table;
			for (int i = 0; i < sourceTable.Length; i++)
			{
				for (ObjectHashMap.Entry source = sourceTable[i]; source != null; source = source.Next)
				{
					object key = source.Key;
					object value = source.Value;
					int hash = source.Hash;
					int index;
					if (key == null)
					{
						index = 0;
					}
					else
					{
						index = this.IndexFor(hash);
					}
					ObjectHashMap.Entry head = this.table[index];
					ObjectHashMap.Entry existing = head;
					while (existing != null)
					{
						if (existing.Hash == hash && (existing.Key == key || (key != null && key.Equals(existing.Key))))
						{
							break;
						}
						existing = existing.Next;
					}
					if (existing != null)
					{
						existing.Value = value;
						continue;
					}
					this.table[index] = new ObjectHashMap.Entry(this, hash, key, value, head);
					this.size++;
					if (this.size > this.threshold)
					{
						this.Resize();
					}
					this.modCount++;
				}
			}
		}

		public override void Clear()
		{
			// Clearing an empty map leaves modCount alone, so open iterators stay valid.
			if (this.size > 0)
			{
				for (int i = 0; i < this.table.Length; i++)
				{
					this.table[i] = null;
				}
				this.size = 0;
				this.modCount++;
			}
		}

		public override System.Collections.Generic.ISet<object> r7()
		{
			return new ObjectHashMap.EntrySet(this);
		}

		/// <summary>
		/// Each chain is rebuilt with new Entry objects in the same order, so the copy's structure
		/// is independent while keys and values are shared by reference. The copy's modCount
		/// restarts at 0.
		/// </summary>
		public override object Clone()
		{
			ObjectHashMap.Entry[] entries = this.table;
			ObjectHashMap copy = (ObjectHashMap)base.Clone();
			copy.modCount = 0;
			if (entries != null)
			{
				copy.table = new ObjectHashMap.Entry[entries.Length];
				for (int i = 0; i < entries.Length; i++)
				{
					ObjectHashMap.Entry previous = null;
					for (ObjectHashMap.Entry entry = entries[i]; entry != null; entry = entry.Next)
					{
						ObjectHashMap.Entry cloned = new ObjectHashMap.Entry(this, entry.Hash, entry.Key, entry.Value, null);
						if (previous != null)
						{
							previous.Next = cloned;
						}
						else
						{
							copy.table[i] = cloned;
						}
						previous = cloned;
					}
				}
			}
			return copy;
		}

		internal int modCount;

		private readonly float loadFactor;

		private ObjectHashMap.Entry[] table;

		private int size;

		private int threshold;

		/// <summary>
		/// Hash is fixed at insertion; Value is mutable, so a put on an existing key edits the
		/// entry in place.
		/// </summary>
		private class Entry : YqwA
		{
			internal Entry(ObjectHashMap owner, int hash, object key, object value, ObjectHashMap.Entry next)
			{
				this.Owner = owner;
				this.Hash = hash;
				this.Key = key;
				this.Value = value;
				this.Next = next;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public virtual object rz()
			{
				return this.Key;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public virtual object r0()
			{
				return this.Value;
			}

			/// <summary>
			/// Equal to any YqwA whose rz and r0 results equal this key and value, with null
			/// matching only null.
			/// </summary>
			public override bool Equals(object obj)
			{
				if (obj == this)
				{
					return true;
				}
				if (!(obj is YqwA))
				{
					return false;
				}
				YqwA other = (YqwA)obj;
				object otherKey = other.rz();
				if (otherKey == this.Key || (otherKey != null && otherKey.Equals(this.Key)))
				{
					if (other.r0() == this.Value)
					{
						return true;
					}
					if (this.Value == null)
					{
						return false;
					}
					return this.Value.Equals(other.r0());
				}
				return false;
			}

			public override int GetHashCode()
			{
				return ((this.Key == null) ? 0 : this.Key.GetHashCode()) ^ ((this.Value == null) ? 0 : this.Value.GetHashCode());
			}

			internal readonly int Hash;

			internal readonly object Key;

			internal object Value;

			internal ObjectHashMap.Entry Next;

			private readonly ObjectHashMap Owner;
		}

		private class EntrySet : Hqfh
		{
			public override void Clear()
			{
				this.map.Clear();
			}

			/// <summary>
			/// True only when the key is present and its current value equals the given entry's r0
			/// value; a stored null matches only null.
			/// </summary>
			public override bool Contains(object obj)
			{
				if (obj is YqwA)
				{
					YqwA entry = (YqwA)obj;
					object key = entry.rz();
					ObjectHashMap.Entry found = this.map.GetEntry(key);
					if (found != null)
					{
						object value = entry.r0();
						object current = found.Value;
						if (current == value)
						{
							return true;
						}
						if (current != null)
						{
							return current.Equals(value);
						}
					}
				}
				return false;
			}

			/// <summary>
			/// Removes only an exact key/value match, then reports whether size dropped.
			/// </summary>
			public override bool Remove(object o)
			{
				if (o is YqwA && this.Contains(o))
				{
					YqwA entry = (YqwA)o;
					int count = this.Count;
					this.map.r5(entry.rz());
					return count != this.Count;
				}
				return false;
			}

			public override int Count
			{
				get
				{
					return this.map.size;
				}
			}

			public override IIterator ri()
			{
				return new ObjectHashMap.EntrySet.EntrySetIterator(this);
			}

			internal EntrySet(ObjectHashMap map)
			{
				this.map = map;
			}

			private readonly ObjectHashMap map;

			/// <summary>
			/// Walks from the first to the last occupied bucket found at construction, following
			/// each chain. It throws ConcurrentModificationException once the map's modCount
			/// differs from its snapshot.
			/// </summary>
			private class EntrySetIterator : IIterator
			{
				[System.Runtime.CompilerServices.SpecialName]
				public virtual bool HasNext()
				{
					if (this.expectedModCount != this.owner.map.modCount)
					{
						throw new ConcurrentModificationException();
					}
					return this.next != null;
				}

				public virtual object Next()
				{
					if (this.expectedModCount != this.owner.map.modCount)
					{
						throw new ConcurrentModificationException();
					}
					if (this.current == null)
					{
						throw new System.InvalidOperationException("No more elements in the entry set");
					}
					ObjectHashMap.Entry result = this.next;
					this.current = result;
					// Follows the chain, then jumps to the next occupied bucket, or to null after
					// the last one.
					if (this.next.Next != null)
					{
						this.next = this.next.Next;
					}
					else
					{
						this.AdvanceBucket();
						this.next = ((this.bucketIndex >= 0) ? this.owner.map.table[this.bucketIndex] : null);
					}
					this.removed = false;
					return result;
				}

				private void AdvanceBucket()
				{
					if (this.bucketIndex == this.lastBucket)
					{
						this.bucketIndex = -1;
						return;
					}
					for (int i = this.bucketIndex + 1; i < this.owner.map.table.Length; i++)
					{
						if (this.owner.map.table[i] != null)
						{
							this.bucketIndex = i;
							return;
						}
					}
				}

				public virtual void Remove()
				{
					if (this.expectedModCount != this.owner.map.modCount)
					{
						throw new ConcurrentModificationException();
					}
					if (this.removed)
					{
						throw new System.InvalidOperationException("Iterator not moved yet or current item already removed");
					}
					// Removing through the set bumps modCount, so the snapshot is resynced to keep
					// this iterator usable.
					this.owner.Remove(this.current);
					this.expectedModCount = this.owner.map.modCount;
					this.removed = true;
				}

				public EntrySetIterator(ObjectHashMap.EntrySet owner)
				{
					this.owner = owner;
					for (int i = 0; i < this.owner.map.table.Length; i++)
					{
						if (this.owner.map.table[i] != null)
						{
							this.firstBucket = i;
							break;
						}
					}
					for (int j = this.owner.map.table.Length - 1; j >= 0; j--)
					{
						if (this.owner.map.table[j] != null)
						{
							this.lastBucket = j;
							break;
						}
					}
					this.expectedModCount = this.owner.map.modCount;
					this.bucketIndex = this.firstBucket;
					this.next = this.owner.map.table[this.firstBucket];
					this.current = this.owner.map.table[this.firstBucket];
				}

				private int expectedModCount;
				private int firstBucket;
				private int lastBucket;
				private int bucketIndex;
				private ObjectHashMap.Entry next;
				private ObjectHashMap.Entry current;
				private bool removed;

				private readonly ObjectHashMap.EntrySet owner;
			}
		}
	}
}
