/*
 * Wraps a dictionary so that a key equal to default(TKey), such as null or 0, can hold a value in
 * a separate slot next to the inner dictionary. Lookups of missing keys return the settable S3Yy
 * value and do not throw. The slot's value and its flag are kept apart from entries, so Count and
 * I3Yf have to add the slot in. Enumeration yields the default-key pair first, then every inner
 * entry.
 */
using System.Collections;
using System.Collections.Generic;

namespace zxGs
{
	public sealed class u3YR<TKey, TValue> : V3BR<TKey, TValue>
	{
		private readonly IDictionary<TKey, TValue> entries;
		/// <summary>
		/// Value for the default key; it counts only while hasNullKeyValue is true.
		/// </summary>
		private TValue nullKeyValue;
		private TValue defaultValue;
		private bool hasNullKeyValue;

		/// <summary>
		/// Each call copies the current slot value into a new wrapper, so an enumerable obtained
		/// earlier does not see later changes to that slot.
		/// </summary>
		public IEnumerable<KeyValuePair<TKey, TValue>> I3Yf
		{
			get
			{
				if (hasNullKeyValue)
				{
					return new NullKeyEnumerable(entries, nullKeyValue);
				}
				return entries;
			}
		}

		public TValue S3Yy
		{
			get
			{
				return defaultValue;
			}
			set
			{
				defaultValue = value;
			}
		}

		public u3YR()
		{
			entries = new Dictionary<TKey, TValue>();
		}

		/// <summary>
		/// The given dictionary is used as is, so changes made through either object are visible to
		/// the other.
		/// </summary>
		public u3YR(IDictionary<TKey, TValue> dictionary)
		{
			entries = dictionary;
		}

		public void v3YG()
		{
			nullKeyValue = defaultValue;
			hasNullKeyValue = false;
			entries.Clear();
		}

		private void SetValue(TKey key, TValue value)
		{
			// The default key never reaches entries, so the inner dictionary never receives a null
			// key.
			if (Equals(key, default(TKey)))
			{
				nullKeyValue = value;
				hasNullKeyValue = true;
			}
			else
			{
				entries[key] = value;
			}
		}

		public void H3Yj(TKey key)
		{
			if (Equals(key, default(TKey)))
			{
				nullKeyValue = defaultValue;
				hasNullKeyValue = false;
			}
			else
			{
				entries.Remove(key);
			}
		}

		public TValue this[TKey key]
		{
			get
			{
				return GetValue(key);
			}
			set
			{
				SetValue(key, value);
			}
		}

		/// <summary>
		/// Example: with S3Yy = -1, reading a missing key "a", or the default key while its slot is
		/// empty, returns -1.
		/// </summary>
		private TValue GetValue(TKey key)
		{
			if (Equals(key, default(TKey)))
			{
				if (hasNullKeyValue)
				{
					return nullKeyValue;
				}
				return defaultValue;
			}
			if (!entries.TryGetValue(key, out var value))
			{
				return defaultValue;
			}
			return value;
		}

		/// <summary>
		/// Example: 3 inner entries plus a filled default-key slot gives 4.
		/// </summary>
		internal int Count
		{
			get
			{
				if (!hasNullKeyValue)
				{
					return entries.Count;
				}
				return entries.Count + 1;
			}
		}

		private sealed class NullKeyEnumerable : IEnumerable<KeyValuePair<TKey, TValue>>
		{
			private readonly IEnumerable<KeyValuePair<TKey, TValue>> entries;
			private readonly TValue nullKeyValue;

			public NullKeyEnumerable(IEnumerable<KeyValuePair<TKey, TValue>> entries, TValue nullKeyValue)
			{
				this.entries = entries;
				this.nullKeyValue = nullKeyValue;
			}

			public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
			{
				return new Enumerator(nullKeyValue, entries.GetEnumerator());
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}

			private sealed class Enumerator : IEnumerator<KeyValuePair<TKey, TValue>>
			{
				private TValue nullKeyValue;
				private readonly IEnumerator<KeyValuePair<TKey, TValue>> inner;
				private KeyValuePair<TKey, TValue> current;
				private bool atStart = true;

				public Enumerator(TValue nullKeyValue, IEnumerator<KeyValuePair<TKey, TValue>> inner)
				{
					this.nullKeyValue = nullKeyValue;
					this.inner = inner;
				}

				public void Dispose()
				{
					inner.Dispose();
				}

				public bool MoveNext()
				{
					// The first call always yields (default(TKey), nullKeyValue) without touching
					// inner.
					if (atStart)
					{
						atStart = false;
						current = new KeyValuePair<TKey, TValue>(default(TKey), nullKeyValue);
						return true;
					}
					bool result = inner.MoveNext();
					// Current is read from inner even when MoveNext has just returned false.
					current = inner.Current;
					return result;
				}

				public void Reset()
				{
					atStart = true;
					inner.Reset();
				}

				public KeyValuePair<TKey, TValue> Current
				{
					get
					{
						return current;
					}
				}

				object IEnumerator.Current
				{
					get
					{
						return Current;
					}
				}
			}
		}
	}
}
