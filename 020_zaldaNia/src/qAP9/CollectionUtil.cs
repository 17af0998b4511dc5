/*
 * Extension helpers that give .NET collections and dictionaries a has-next/next iteration style
 * through IIterator. They also add bulk add, remove, insert and copy operations that report a
 * change by comparing Count before and after. GetIterator picks a type-specific iterator when one
 * is offered and otherwise wraps the enumerator in EnumeratorIterator; CopyToArray, ToTypedArray
 * and GetEntryIterator all build on that dispatch. Both adapters keep one element of lookahead, so
 * HasNext can be called any number of times between Next calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;


namespace qAP9
{
	internal static class CollectionUtil
	{
		/// <summary>
		/// Returns whether Add changed Count. Adding a duplicate to a HashSet&lt;T&gt; leaves Count
		/// the same and yields false, while a List&lt;T&gt; always grows and yields true.
		/// </summary>
		public static bool AddItem<T>(this System.Collections.Generic.ICollection<T> collection, T item)
		{
			int count = collection.Count;
			collection.Add(item);
			return (count != collection.Count);
		}

		/// <summary>
		/// True if Count changed at all, so a batch made only of duplicates added to a set returns
		/// false.
		/// </summary>
		public static bool AddAll<T>(this System.Collections.Generic.ICollection<T> collection, System.Collections.Generic.IEnumerable<T> items)
		{
			int count = collection.Count;
			foreach (T item in items)
			{
				collection.Add(item);
			}
			return count != collection.Count;
		}

		/// <summary>
		/// Calls Remove once per element of items, so a value listed twice removes up to two
		/// occurrences; nothing reports whether anything changed.
		/// </summary>
		public static void RemoveAll<T>(this System.Collections.Generic.ICollection<T> collection, System.Collections.Generic.IEnumerable<T> items)
		{
			foreach (T item in items)
			{
				collection.Remove(item);
			}
		}

		/// <summary>
		/// The two specialised iterator sources are preferred in this order; anything else gets an
		/// enumerator adapter whose Remove throws.
		/// </summary>
		public static IIterator GetIterator<T>(this System.Collections.Generic.ICollection<T> collection)
		{
			if (collection is JqIB)
			{
				return ((JqIB)collection).ri();
			}
			if (collection is qqOh)
			{
				return ((qqOh)collection).b();
			}
			return new EnumeratorIterator(collection.GetEnumerator());
		}

		public static IIterator GetIterator(this System.Collections.IEnumerable items)
		{
			if (items is JqIB)
			{
				return ((JqIB)items).ri();
			}
			if (items is qqOh)
			{
				return ((qqOh)items).b();
			}
			return new EnumeratorIterator(items.GetEnumerator());
		}

		public static bool IsEmpty<T>(this System.Collections.Generic.ICollection<T> collection)
		{
			return collection.Count == 0;
		}

		public static bool IsEmptyMap<TKey, TValue>(this System.Collections.Generic.IDictionary<TKey, TValue> map)
		{
			return map.Count == 0;
		}

		/// <summary>
		/// Uses a Count when one is available; otherwise it starts a fresh enumeration and checks
		/// only for a first element, so the cost does not depend on length.
		/// </summary>
		public static bool IsEmptySequence(this System.Collections.IEnumerable items)
		{
			if (items is JqIB)
			{
				return ((JqIB)items).Count == 0;
			}
			if (items is System.Collections.ICollection)
			{
				return ((System.Collections.ICollection)items).Count == 0;
			}
			return !items.GetEnumerator().MoveNext();
		}

		public static T[] ToTypedArray<T>(this System.Collections.Generic.ICollection<T> collection)
		{
			T[] array = new T[collection.Count];
			CollectionUtil.FillArray<T>(collection, array, 0);
			return array;
		}

		/// <summary>
		/// Reuses the caller's array when it is large enough, otherwise allocates one of the same
		/// element type sized to Count. Example: three items into a length-5 array fill indexes 0
		/// to 2, set index 3 to null and leave index 4 untouched; into a length-2 array they go to
		/// a new length-3 array and no null is written.
		/// </summary>
		public static System.Array CopyToArray<T>(this System.Collections.Generic.ICollection<T> collection, System.Array array)
		{
			System.Array result;
			if (collection.Count > array.Length)
			{
				result = System.Array.CreateInstance(array.GetType().GetElementType(), collection.Count);
			}
			else
			{
				result = array;
			}
			int index = 0;
			IIterator iterator = CollectionUtil.GetIterator<T>(collection);
			while (iterator.HasNext())
			{
				result.SetValue(iterator.Next(), index++);
			}
			if (collection.Count < result.Length)
			{
				result.SetValue(null, index);
			}
			return result;
		}

		private static void FillArray<T>(System.Collections.Generic.ICollection<T> collection, T[] array, int index)
		{
			IIterator iterator = CollectionUtil.GetIterator<T>(collection);
			while (iterator.HasNext())
			{
				array.SetValue(iterator.Next(), index++);
			}
		}

		/// <summary>
		/// Each item goes one slot after the previous, so order is kept: [a, d] with index 1 and
		/// items [b, c] becomes [a, b, c, d].
		/// </summary>
		public static bool InsertAll<T>(this System.Collections.Generic.IList<T> list, int index, System.Collections.Generic.IEnumerable<T> items)
		{
			int count = list.Count;
			int num = index;
			foreach (T item in items)
			{
				list.Insert(num, item);
				num++;
			}
			return count != list.Count;
		}

		/// <summary>
		/// The element is read before removal and returned as object, so value types come back
		/// boxed.
		/// </summary>
		public static object RemoveAtIndex<T>(this System.Collections.Generic.IList<T> list, int index)
		{
			T result = list[index];
			list.RemoveAt(index);
			return result;
		}

		public static void PutAll<TKey, TValue>(this System.Collections.Generic.IDictionary<TKey, TValue> target, System.Collections.Generic.IDictionary<TKey, TValue> source)
		{
			foreach (System.Collections.Generic.KeyValuePair<TKey, TValue> keyValuePair in source)
			{
				target[keyValuePair.Key] = keyValuePair.Value;
			}
		}

		/// <summary>
		/// Reading first means a missing key fails before anything is removed.
		/// </summary>
		public static TValue RemoveKey<TKey, TValue>(this System.Collections.Generic.IDictionary<TKey, TValue> map, TKey key)
		{
			TValue result = map[key];
			map.Remove(key);
			return result;
		}

		/// <summary>
		/// Maps of the specialised kind are walked through their own entry set; other dictionaries
		/// yield each KeyValuePair wrapped in a PairEntry.
		/// </summary>
		public static IIterator GetEntryIterator<TKey, TValue>(this System.Collections.Generic.IDictionary<TKey, TValue> map) where TKey : class where TValue : class
		{
			if (map is fqIy)
			{
				return CollectionUtil.GetIterator<object>(((fqIy)map).r7());
			}
			return new CollectionUtil.EntryIterator<TKey, TValue>(map.GetEnumerator());
		}

		public static IIterator GetFirstIterator(this ti source)
		{
			return new CollectionUtil.EnumeratorIterator(source.fjbN().GetEnumerator());
		}

		public static IIterator GetSecondIterator(this ti source)
		{
			return new CollectionUtil.EnumeratorIterator(source.QjbM().GetEnumerator());
		}

		private sealed class EnumeratorIterator : IIterator
		{
			internal EnumeratorIterator(System.Collections.IEnumerator enumerator)
			{
				this.enumerator = enumerator;
				this.needsAdvance = true;
				this.hasNext = false;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public bool HasNext()
			{
				// MoveNext runs only after the previous element was consumed, so repeated HasNext
				// calls never skip one.
				if (this.needsAdvance)
				{
					this.hasNext = this.enumerator.MoveNext();
					this.needsAdvance = false;
				}
				return this.hasNext;
			}

			public object Next()
			{
				if (!this.HasNext())
				{
					throw new System.InvalidOperationException();
				}
				// Marks the lookahead consumed; Current still refers to the element found by
				// HasNext.
				this.needsAdvance = true;
				return this.enumerator.Current;
			}

			public void Remove()
			{
				throw new System.InvalidOperationException();
			}

			private readonly System.Collections.IEnumerator enumerator;

			private bool needsAdvance;

			private bool hasNext;
		}

		internal sealed class EntryIterator<TKey, TValue> : IIterator where TKey : class where TValue : class
		{
			internal EntryIterator(System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<TKey, TValue>> enumerator)
			{
				this.enumerator = enumerator;
				this.needsAdvance = true;
				this.hasNext = false;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public bool HasNext()
			{
				if (this.needsAdvance)
				{
					this.hasNext = this.enumerator.MoveNext();
					this.needsAdvance = false;
				}
				return this.hasNext;
			}

			public object Next()
			{
				if (!this.HasNext())
				{
					throw new System.InvalidOperationException();
				}
				this.needsAdvance = true;
				return new CollectionUtil.EntryIterator<TKey, TValue>.PairEntry(this.enumerator.Current);
			}

			public void Remove()
			{
				throw new System.InvalidOperationException();
			}

			private bool needsAdvance;

			private bool hasNext;

			private System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<TKey, TValue>> enumerator;

			private sealed class PairEntry : YqwA
			{
				public PairEntry(System.Collections.Generic.KeyValuePair<TKey, TValue> pair)
				{
					this.pair = pair;
				}

				[System.Runtime.CompilerServices.SpecialName]
				public object rz()
				{
					System.Collections.Generic.KeyValuePair<TKey, TValue> current = this.pair;
					return current.Key;
				}

				[System.Runtime.CompilerServices.SpecialName]
				public object r0()
				{
					System.Collections.Generic.KeyValuePair<TKey, TValue> current = this.pair;
					return current.Value;
				}

				public override int GetHashCode()
				{
					System.Collections.Generic.KeyValuePair<TKey, TValue> current = this.pair;
					return current.GetHashCode();
				}

				/// <summary>
				/// Equal only to another PairEntry; KeyValuePair equality compares key and value
				/// field by field.
				/// </summary>
				public override bool Equals(object obj)
				{
					return obj is CollectionUtil.EntryIterator<TKey, TValue>.PairEntry && ((CollectionUtil.EntryIterator<TKey, TValue>.PairEntry)obj).pair.Equals((object)this.pair);
				}

				private readonly System.Collections.Generic.KeyValuePair<TKey, TValue> pair;
			}
		}
	}
}
