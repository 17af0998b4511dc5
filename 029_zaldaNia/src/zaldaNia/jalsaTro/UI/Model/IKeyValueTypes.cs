using System;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Describes the key and value types of a mapping.
  /// </summary>
  public interface IKeyValueTypes
  {
    /// <summary>
    /// Gets the key type.
    /// </summary>
    Type KeyType { get; }

    /// <summary>
    /// Gets the value type.
    /// </summary>
    Type ValueType { get; }
  }
}
