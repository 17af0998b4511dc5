/*
 * A registry keyed by arbitrary tag objects. Each entry holds a mapper together with metadata
 * built from it by y3Bj.Create. Storing under an existing tag replaces both the mapper and the
 * metadata. Reading an unknown tag returns null, while d0qS throws KeyNotFoundException for it.
 */
using System.Collections.Generic;

namespace zxGs {
  public sealed class a3BG : b3S5 {
    private readonly Dictionary<object, Entry> entries = new Dictionary<object, Entry>();

    public V3BR<TKey, TValue> e0qc<TKey, TValue>(object tag) {
      Entry entry;
      if (entries.TryGetValue(tag, out entry)) {
        // Also returns null when the stored mapper is not a V3BR with the requested type
        // arguments, because GetMapper uses an as cast.
        return entry.GetMapper<TKey, TValue>();
      }
      return null;
    }

    public void P0qw<TKey, TValue>(object tag, V3BR<TKey, TValue> mapper) {
      // The metadata is rebuilt from the new mapper, which discards any metadata set earlier
      // through d0qS.
      entries[tag] = Entry.Create(mapper);
    }

    public void q0qx(object tag) {
      entries.Remove(tag);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public IEnumerable<object> p0qV() {
      return entries.Keys;
    }

    public y3Bj M0qg(object tag) {
      Entry entry;
      if (entries.TryGetValue(tag, out entry)) {
        return entry.GetMetadata();
      }
      return null;
    }

    public void d0qS(object tag, y3Bj metadata) {
      Entry entry;
      if (entries.TryGetValue(tag, out entry)) {
        entry.SetMetadata(metadata);
      } else {
        throw new System.Collections.Generic.KeyNotFoundException(("Tag " + (tag != null ? tag.ToString() : null)) + " not in registry.");
      }
    }

    private class Entry {
      /// <summary>
      /// Stored as object, so entries with different type arguments can share one dictionary.
      /// </summary>
      private readonly object mapper;
      private y3Bj metadata;

      internal static Entry Create<TKey, TValue>(V3BR<TKey, TValue> mapper) {
        return new Entry(mapper, y3Bj.Create(mapper));
      }

      private Entry(object mapper, y3Bj metadata) {
        this.mapper = mapper;
        this.metadata = metadata;
      }

      [System.Runtime.CompilerServices.SpecialName]
      internal y3Bj GetMetadata() {
        return metadata;
      }

      [System.Runtime.CompilerServices.SpecialName]
      internal void SetMetadata(y3Bj value) {
        // New metadata must report the same KeyType and ValueType as the current metadata, which
        // was first created from the mapper.
        if (metadata.KeyType != value.KeyType || metadata.ValueType != value.ValueType) {
          throw new System.ArgumentException("Types do not match mapper types!", "value");
        }
        metadata = value;
      }

      internal V3BR<TKey, TValue> GetMapper<TKey, TValue>() {
        return mapper as V3BR<TKey, TValue>;
      }
    }
  }
}
