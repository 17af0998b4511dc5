namespace zaldaNia.jalsaTro.Util
{
	/// <summary>A map from keys to values, compared by the keys' own equality.</summary>
	public interface DataMap
	{
		/// <summary>Maps the key to the value, replacing the value that it had.</summary>
		void Put(object key, object value);

		/// <summary>The value of the key, or null where it has none.</summary>
		object Get(object key);

		/// <summary>The number of keys that have a value.</summary>
		int Size();

		/// <summary>Whether no key has a value.</summary>
		bool Empty { get; }

		/// <summary>Whether the key has a value.</summary>
		bool ContainsKey(object key);

		/// <summary>Drops the key and its value.</summary>
		void Remove(object key);
	}
}
