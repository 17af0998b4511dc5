/*
 * Keeps a removable key/value mapper and metadata for each tag object. Both getters may return
 * null. RegisteredTags enumerates the tags, and RemoveMapper drops a tag's mapper.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model {
  public interface ITagRegistry {
    [CanBeNull]
    IRemovableMap<K, V> GetMapper<K, V>([NotNull] object tag);
    void SetMapper<K, V>([NotNull] object tag, [NotNull] IRemovableMap<K,V> mapper);
    void RemoveMapper([NotNull] object tag);
    [NotNull]
    IEnumerable<Object> RegisteredTags { get; }

    [CanBeNull]
    IKeyValueTypes GetMetadata([NotNull] object tag);
    void SetMetadata([NotNull] object tag, [NotNull] IKeyValueTypes metadata);
  }
}
