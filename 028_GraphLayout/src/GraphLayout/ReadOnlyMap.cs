using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using GraphCore;
using NotNullAttribute = GraphCore.NotNullAttribute;
using NullableAttribute = GraphCore.NullableAttribute;

namespace GraphLayout {
/// <summary>
/// Provides a read-only dictionary-like collection that reads its mappings from an underlying map,
/// optionally restricted to a given set of keys.
/// </summary>
/// <typeparam name="TKey">The type of the keys in this dictionary.</typeparam>
/// <typeparam name="TValue">The type of the values in this dictionary.</typeparam>
public sealed class ReadOnlyMap<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>, EdgeBoundMap<TKey, TValue>
{
    [NotNull]
    private NodeDictionary<TKey, TValue> _mapper;

    [Nullable]
    private readonly IEnumerable<TKey> _keys;


    internal ReadOnlyMap([NotNull] NodeDictionary<TKey, TValue> mapper, [Nullable] IEnumerable<TKey> keys)
    {
        _mapper = mapper;
        // Keys that are not already a list are copied once, so later enumeration does not re-run
        // the source and Count stays fixed.
        _keys = (keys as IList<TKey>) ?? (keys == null ? null : keys.ToList());
    }


    internal ReadOnlyMap([NotNull] NodeDictionary<TKey, TValue> mapper) : this(mapper, null) { }


    /// <summary>
    /// Gets the number of key/value pairs contained in the mapper.
    /// </summary>
    /// <value>The number of key/value pairs contained in the mapper.</value>
    public int Count { get { return _keys == null ? _mapper.m3Ya().Count() : _keys.Count(); } }

    /// <summary>
    /// Gets a collection containing the keys in the mapper.
    /// </summary>
    /// <value>A collection containing the keys in the mapper.</value>
    [NotNull]
    public IEnumerable<TKey> Keys { get { return _keys ?? _mapper.m3Ya().Select(e => e.Key); } }

    /// <summary>
    /// Gets a collection containing the values in the mapper.
    /// </summary>
    [NotNull]
    public IEnumerable<TValue> Values { get { return Keys.Select(e => this[e]); } }

    /// <summary>
    /// Applies the specified action to all key/value pairs of this mapper.
    /// </summary>
    /// <param name="action">The action to apply.</param>
    /// <exception cref="ArgumentNullException">If <paramref name="action"/> is <code>null</code>.</exception>
    public void ForEach([NotNull] Action<TKey, TValue> action)
    {
        if (action == null) { throw new ArgumentNullException("action"); }

        if (_keys != null)
        {
            foreach (var e in _keys)
            {
                // With an explicit key set, values are read by key, so a listed key that the map
                // does not hold still yields whatever the map returns for it.
                action(e, _mapper[e]);
            }
        }
        else
        {
            foreach (var e in _mapper.m3Ya())
            {
                action(e.Key, e.Value);
            }
        }
    }

    /// <summary>
    /// Copies the contents of this mapper into the given mapper.
    /// </summary>
    /// <param name="mapper">The mapper to copy to.</param>
    /// <exception cref="ArgumentNullException">If <paramref name="mapper"/> is <code>null</code>.</exception>
    public void CopyTo([NotNull] EdgeBoundMap<TKey, TValue> mapper)
    {
        if (mapper == null) { throw new ArgumentNullException("mapper"); }

        if (_keys != null)
        {
            foreach (var key in _keys)
            {
                mapper[key] = _mapper[key];
            }
        }
        else
        {
            foreach (var pair in _mapper.m3Ya())
            {
                mapper[pair.Key] = pair.Value;
            }
        }
    }

    /// <summary>
    /// Copies the contents of this mapper into the given dictionary.
    /// </summary>
    /// <param name="dictionary">The dictionary to copy to.</param>
    /// <exception cref="ArgumentNullException">If <paramref name="dictionary"/> is <code>null</code>.</exception>
    public void CopyToDictionary([NotNull] IDictionary<TKey, TValue> dictionary)
    {
        if (dictionary == null) { throw new ArgumentNullException("dictionary"); }

        if (_keys != null)
        {
            foreach (var key in _keys)
            {
                dictionary[key] = _mapper[key];
            }
        }
        else
        {
            foreach (var pair in _mapper.m3Ya())
            {
                dictionary[pair.Key] = pair.Value;
            }
        }
    }


    /// <summary>
    /// Returns an enumerator that iterates through this mapper.
    /// </summary>
    /// <returns>An enumerator that iterates through this mapper.</returns>
    public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
    {
        return _keys == null
               ? _mapper.m3Ya().GetEnumerator()
               : _keys.Select(k => new KeyValuePair<TKey, TValue>(k, _mapper[k])).GetEnumerator();
    }


    IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }


    /// <summary>
    /// Gets the element with the specified key from this map.
    /// </summary>
    /// <param name="key">The key of the element to get.</param>
    /// <value>The value that is mapped to the specified key.</value>
    public TValue this[TKey key]
    {
        get { return _mapper[key]; }
        // Writes always throw, keeping this map read-only even through the writable interface.
        set { throw new InvalidOperationException("This instance is read-only."); }
    }


    internal static ReadOnlyMap<TKey, TValue> FromKeys(EdgeBoundMap<TKey, TValue> mapper, IEnumerable<TKey> keys)
    {
        // The values are copied into a new map, so later changes to the source map do not show
        // through.
        NodeDictionary<TKey, TValue> m = new NodeDictionary<TKey, TValue>();
        foreach (var key in keys)
        {
            m[key] = mapper[key];
        }
        return new ReadOnlyMap<TKey, TValue>(m, keys);
    }

    [NotNull]
    [SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
    internal static readonly ReadOnlyMap<TKey, TValue> Empty = new ReadOnlyMap<TKey, TValue>(new NodeDictionary<TKey, TValue>());
}
}
