/*
 * Keeps a DataMap in a framework Dictionary, so keys are matched by their own Equals and
 * GetHashCode. Values and GetKeys copy the entries into new DoublyLinkedLists, so later changes to
 * the map do not reach lists already returned.
 */
using System.Collections.Generic;

namespace zaldaNia.jalsaTro.Util
{
	/// <summary>A <see cref="DataMap"/> kept in a hash table.</summary>
	public class HashMapping : DataMap
	{
		private readonly Dictionary<object, object> entries = new Dictionary<object, object>();

		public virtual void Put(object key, object value)
		{
			// The indexer adds a new key or replaces an existing key's value, so a repeated Put
			// does not throw. A null key throws ArgumentNullException, as Dictionary does.
			entries[key] = value;
		}

		public virtual object Get(object key)
		{
			// A missing key and a key mapped to null both give null here; ContainsKey tells them
			// apart.
			return entries.TryGetValue(key, out object value) ? value : null;
		}

		public virtual int Size()
		{
			return entries.Count;
		}

		public virtual bool Empty
		{
			get { return entries.Count == 0; }
		}

		public virtual bool ContainsKey(object key)
		{
			return entries.ContainsKey(key);
		}

		public virtual void Remove(object key)
		{
			// Removing a key that is not present does nothing.
			entries.Remove(key);
		}

		/// <summary>The values, in a new list.</summary>
		public virtual ICollection Values()
		{
			zaldaNia.jalsaTro.Algorithms.DoublyLinkedList values = new zaldaNia.jalsaTro.Algorithms.DoublyLinkedList();
			foreach (object value in entries.Values)
			{
				values.Add(value);
			}
			return values;
		}

		/// <summary>The keys, in a new list.</summary>
		public virtual ICollection GetKeys()
		{
			zaldaNia.jalsaTro.Algorithms.DoublyLinkedList keys = new zaldaNia.jalsaTro.Algorithms.DoublyLinkedList();
			foreach (object key in entries.Keys)
			{
				keys.Add(key);
			}
			return keys;
		}

		/// <summary>Drops every key and its value.</summary>
		public virtual void Clear()
		{
			entries.Clear();
		}
	}
}
