using System;
using System.Collections;
using System.Collections.Generic;
using zaldaNia.Canvas.Model;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// The default ITagRegistry implementation. 
  /// </summary>
  public sealed class MapperRegistry : ITagRegistry
  {
// Nested Types
    private class MapperEntry
    {
// Fields
      private IKeyValueTypes metadata;
      private readonly object mapper;

// Constructors
      private MapperEntry(object mapper, IKeyValueTypes metadata)
      {
        this.mapper = mapper;
        this.metadata = metadata;
      }

// Methods
      internal static MapperRegistry.MapperEntry Create<K, V>(IRemovableMap<K, V> mapper)
      {
        return new MapperRegistry.MapperEntry(mapper, MapperMetadata.Create<K, V>(mapper));
      }

      internal IKeyValueTypes GetMetadata()
      {
        return metadata;
      }

      internal void UpdateMetadata(IKeyValueTypes newMetadata)
      {
        // Only metadata that describes the same key and value types may replace the current
        // metadata.
        if (metadata.KeyType != newMetadata.KeyType || metadata.ValueType != newMetadata.ValueType)
          throw new ArgumentOutOfRangeException("Types do not match mapper types!");
        metadata = newMetadata;
      }

      internal IRemovableMap<K, V> GetMapper<K, V>()
      {
        // The as cast returns null when K and V differ from the registered mapper's types, so a
        // wrong type request looks like a missing tag.
        return mapper as IRemovableMap<K, V>;
      }
    }

// Fields
    private readonly Dictionary<object, MapperRegistry.MapperEntry> entries = new Dictionary<object, MapperRegistry.MapperEntry>();

// Methods
    /// <summary>
    /// Returns the mapper to be used for the specified tag or <see langword="null"/> if 
    /// no such mapper is registered.
    /// </summary>
    /// <typeparam name="K">The key type of the mapper.</typeparam>
    /// <typeparam name="V">The value type of the mapper.</typeparam>
    /// <param name="tag">The tag to find a mapper instance for.</param>
    public IRemovableMap<K, V> GetMapper<K, V>(object tag)
    {
      MapperRegistry.MapperEntry workInProgressMapperRegistryNode;
      if (entries.TryGetValue(tag, out workInProgressMapperRegistryNode))
        return workInProgressMapperRegistryNode.GetMapper<K, V>();
      return null;
    }

    /// <summary>
    /// Registers the specified mapper with the specified tag in this registry.
    /// </summary>
    /// <typeparam name="K">The key type of the mapper.</typeparam>
    /// <typeparam name="V">The value type of the mapper.</typeparam>
    /// <param name="tag">The tag to register the mapper for.</param>
    /// <param name="mapper">The mapper instance.</param>
    public void SetMapper<K, V>(object tag, IRemovableMap<K, V> mapper)
    {
      // Dictionary.Add throws when the tag is already registered; RemoveMapper must run first to
      // replace a mapper.
      entries.Add(tag, MapperRegistry.MapperEntry.Create<K, V>(mapper));
    }

    /// <summary>
    /// Unregisters the mapper whith the specified tag
    /// </summary>
    /// <param name="tag">The tag whose mapper should be unregistered</param>
    public void RemoveMapper(object tag)
    {
      // Removing an unknown tag does nothing.
      entries.Remove(tag);
    }

    /// <summary>
    /// Gets a snapshot of all possible tags.
    /// </summary>
    public IEnumerable<object> RegisteredTags {
      get { return entries.Keys; }
    }

    /// <summary>
    /// The metadata information for the mapper
    /// </summary>
    /// <param name="tag"> The tag of the mapper</param>
    /// <returns> The metadata of the mapper</returns>
    public IKeyValueTypes GetMetadata(object tag)
    {
      MapperRegistry.MapperEntry workInProgressMapperRegistryNode;
      if (entries.TryGetValue(tag, out workInProgressMapperRegistryNode))
        return workInProgressMapperRegistryNode.GetMetadata();
      return null;
    }

    /// <summary>
    /// Sets the metadata information for the specified mapper
    /// </summary>
    /// <param name="tag">The tag of the mapper</param>
    /// <param name="metadata">The metadata of the mapper</param>
    public void SetMetadata(object tag, IKeyValueTypes metadata)
    {
      MapperRegistry.MapperEntry workInProgressMapperRegistryNode;
      if (entries.TryGetValue(tag, out workInProgressMapperRegistryNode))
        workInProgressMapperRegistryNode.UpdateMetadata(metadata);
      else
        throw new KeyNotFoundException("Tag " + tag + " not in registry.");
    }
  }
}
