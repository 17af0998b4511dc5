/*
 * Extension methods on the b3S5 registry. Four of them create a mapper, register it under a tag
 * through P0qw and return it. cVFu returns an untyped object-to-object view of what is registered
 * for a tag. When no untyped mapper exists, it reads the tag's key and value types from M0qg and
 * builds an ObjectMapper for them by reflection.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Graph;

namespace zxGs
{
	public static class tVFn
	{
		/// <summary>
		/// Adapter that casts keys and values to the registered types. Its constructor throws
		/// KeyNotFoundException when the registry has no typed mapper for the tag.
		/// </summary>
		private class ObjectMapper<TKey, TValue> : V3BR<object, object>
		{
			private readonly V3BR<TKey, TValue> mapper;

			public ObjectMapper(b3S5 registry, object tag)
			{
				this.mapper = registry.e0qc<TKey, TValue>(tag);
				if (this.mapper == null)
				{
					throw new KeyNotFoundException(string.Concat(new object[]
					{
						"Key ",
						tag,
						" not in registry for type ",
						typeof(TKey),
						",",
						typeof(TValue)
					}));
				}
			}

			public object this[object key]
			{
				get
				{
					// A key of the wrong type, including null, reads as null instead of throwing.
					if (key is TKey)
					{
						TKey typedKey = (TKey)key;
						return this.mapper[typedKey];
					}
					return null;
				}
				set
				{
					// Mismatched writes are ignored without error. Because null never passes an is
					// check, setting null is ignored as well.
					if (key is TKey && value is TValue)
					{
						TKey typedKey = (TKey)key;
						TValue typedValue = (TValue)value;
						this.mapper[typedKey] = typedValue;
					}
				}
			}
		}

		[Fxfb]
		public static WeakDictionaryMapper<TKey, TValue> gVFF<TKey, TValue>([Fxfb] this b3S5 registry, [Fxfb] object tag) where TKey : class
		{
			WeakDictionaryMapper<TKey, TValue> weakDictionaryMapper = new WeakDictionaryMapper<TKey, TValue>();
			registry.P0qw<TKey, TValue>(tag, weakDictionaryMapper);
			return weakDictionaryMapper;
		}

		[Fxfb]
		public static u3YR<TKey, TValue> RVFh<TKey, TValue>([Fxfb] this b3S5 registry, [Fxfb] object tag)
		{
			u3YR<TKey, TValue> dictionary = new u3YR<TKey, TValue>();
			registry.P0qw<TKey, TValue>(tag, dictionary);
			return dictionary;
		}

		[Fxfb]
		public static V3BR<TKey, TValue> mVFY<TKey, TValue>([Fxfb] this b3S5 registry, [Fxfb] object tag, [Fxfb] WV11<TKey, TValue> getter)
		{
			V3BR<TKey, TValue> mapper = kVWa.HVWf<TKey, TValue>(getter);
			registry.P0qw<TKey, TValue>(tag, mapper);
			return mapper;
		}

		[Fxfb]
		public static V3BR<TKey, TValue> EVFt<TKey, TValue>([Fxfb] this b3S5 registry, [Fxfb] object tag, [CanBeNull] TValue constant)
		{
			V3BR<TKey, TValue> mapper = kVWa.lVWd<TKey, TValue>(constant);
			registry.P0qw<TKey, TValue>(tag, mapper);
			return mapper;
		}

		[CanBeNull]
		public static V3BR<object, object> cVFu([Fxfb] this b3S5 registry, [Fxfb] object tag)
		{
			V3BR<object, object> mapper = registry.e0qc<object, object>(tag);
			if (mapper != null)
			{
				return mapper;
			}
			y3Bj metadata = registry.M0qg(tag);
			if (metadata != null)
			{
				Type[] typeArguments = new Type[]
				{
					metadata.KeyType,
					metadata.ValueType
				};
				Type type = typeof(ObjectMapper<,>);
				// Any failure while building the adapter, including the constructor's
				// KeyNotFoundException, makes cVFu return null.
				try
				{
					return type.MakeGenericType(typeArguments).GetConstructor(new Type[]
					{
						typeof(b3S5),
						typeof(object)
					}).Invoke(new object[]
					{
						registry,
						tag
					}) as V3BR<object, object>;
				}
				catch (Exception)
				{
					return null;
				}
			}
			return null;
		}
	}
}
