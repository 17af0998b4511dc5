using System.Collections.Generic;
using System;

namespace zaldaNia.Support
{
	/// <summary>
	/// Implementation of <see cref="T:zaldaNia.Support.ILookupSource"/> that stores values by type.
	/// </summary>
	public sealed class TypeObjectMap : ILookupSource
	{
		/// <summary>
		/// Map of type to value.
		/// </summary>
		private readonly IDictionary<Type, object> map;

		/// <summary>
		/// Creates a context with a Dictionary backup.
		/// </summary>
		public TypeObjectMap() : this(new Dictionary<Type, object>())
		{
		}

		/// <summary>
		/// Creates a context with the given backup map.
		/// </summary>
		/// <param name="map">Backup map.</param>
		public TypeObjectMap(IDictionary<Type, object> map)
		{
			// The given dictionary is used directly, not copied, so later outside changes show
			// through.
			if (map == null)
			{
				throw new ArgumentNullException();
			}

			this.map = map;
		}

		/// <summary>
		/// Puts a new value in the context.
		/// </summary>
		public void Put(Type type, object value)
		{
			// A null value is stored without a type check, so Contains returns true while Lookup
			// returns null.
			if (value == null)
			{
				map[type] = value;
				return;
			}

			// The value must be assignable to the key type. For example, a string under
			// typeof(object) is accepted, but under typeof(int) it throws.
			if (!type.IsInstanceOfType(value))
			{
				throw new ArgumentException("Value not of type!");
			}

			map[type] = value;
		}

		/// <summary>
		/// Returns the stored value or <code>null</code>.
		/// </summary>
		public object Lookup(Type type)
		{
			object result;
			// A missing key yields null, the same result as a stored null. Use Contains to tell
			// them apart.
			map.TryGetValue(type, out result);
			return result;
		}

		/// <summary>
		/// Returns whether the value is stored in the context.
		/// </summary>
		public bool Contains(Type type)
		{
			return map.ContainsKey(type);
		}

		/// <summary>
		/// Removes the value behind the given key.
		/// </summary>
		public void Remove(Type type)
		{
			map.Remove(type);
		}
	}
}
