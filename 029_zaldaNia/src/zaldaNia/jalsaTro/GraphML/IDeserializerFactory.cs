using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.GraphML.Parser;

namespace zaldaNia.jalsaTro.GraphML {
  /// <summary>
  /// Provides deserializers for key and value types.
  /// </summary>
  public interface IDeserializerFactory {
    /// <summary>
    /// Gets the deserializer for the given arguments.
    /// </summary>
    [CanBeNull]
    IDefaultValueApplier GetDeserializer<TKey, TValue>([NotNull] QueryDeserializerArgs args);
  }
}
