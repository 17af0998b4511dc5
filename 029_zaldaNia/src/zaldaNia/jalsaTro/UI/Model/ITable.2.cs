using System.Collections.Generic;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using System;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Finds ports at a location or within an area.
  /// </summary>
  public interface IPortFinder
  {
    /// <summary>
    /// Returns the port at the given location.
    /// </summary>
    /// <param name="location">The location to query.</param>
    /// <param name="ctx">The context the location is computed of.</param>
    /// <returns>The port at the location or null.</returns>
    [CanBeNull]
    IPort GetPortAt(PointD location, [NotNull] Canvas.ICanvasContext ctx);

    /// <summary>
    /// Returns the ports within the given area.
    /// </summary>
    /// <param name="box">The rectangular area to query.</param>
    /// <param name="ctx">The context the location is computed of.</param>
    /// <returns>An enumeration of ports.</returns>
    [NotNull]
    IEnumerable<IPort> GetPortsIn(RectD box, [NotNull] Canvas.ICanvasContext ctx);
  }

  /// <summary>
  /// Permits registration of mappers and metadata keyed by an arbitrary tag object.
  /// </summary>
  public interface ITagRegistry
  {
    /// <summary>
    /// Returns the mapper registered for the given tag.
    /// </summary>
    /// <returns>The registered mapper or null.</returns>
    [CanBeNull]
    IMapper<K, V> GetMapper<K, V>([NotNull] object tag);

    /// <summary>
    /// Registers a mapper with the given tag.
    /// </summary>
    void SetMapper<K, V>([NotNull] object tag, [NotNull] IMapper<K, V> mapper);

    /// <summary>
    /// Removes the registration for the given tag.
    /// </summary>
    void Unregister([NotNull] object tag);

    /// <summary>
    /// Lists the tags that currently hold a registration; a tag removed with Unregister no longer
    /// appears here.
    /// </summary>
    [NotNull]
    IEnumerable<object> RegisteredTags { get; }

    /// <summary>
    /// Returns the metadata registered for the given tag.
    /// </summary>
    /// <returns>The registered metadata or null.</returns>
    [CanBeNull]
    ITagMetadata GetMetadata([NotNull] object tag);

    /// <summary>
    /// Registers metadata with the given tag.
    /// </summary>
    void SetMetadata([NotNull] object tag, [NotNull] ITagMetadata metadata);
  }

  /// <summary>
  /// Describes the key and value types of a registered mapper.
  /// </summary>
  public interface ITagMetadata
  {
    /// <summary>
    /// The key type of the registered mapper, matching K in GetMapper.
    /// </summary>
    Type KeyType { get; }

    /// <summary>
    /// The value type of the registered mapper, matching V in GetMapper.
    /// </summary>
    Type ValueType { get; }
  }

  /// <summary>
  /// Raised with the previous tag and the new tag of the owner; either tag can be null.
  /// </summary>
  public delegate void TagChangedHandler(ITaggable owner, object oldTag, object newTag);
}
