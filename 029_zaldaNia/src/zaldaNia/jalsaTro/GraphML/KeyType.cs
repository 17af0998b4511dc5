using System;
using System.Reflection;
using zaldaNia.Support;

namespace zaldaNia.jalsaTro.GraphML
{
  /// <summary>
  /// Contains constants for the data types of GraphML attributes.
  /// </summary>
  [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
  public enum KeyType : byte
  {
    /// <summary>
    /// This value indicates that the corresponding attribute encodes
    /// a simple 32-bit integer value.
    /// </summary>
    Int = 0,
    /// <summary>
    /// This value indicates that the corresponding attribute encodes
    /// a simple 64-bit integer value.
    /// </summary>
    Long = 1,
    /// <summary>
    /// This value indicates that the corresponding attribute encodes
    /// a simple single precision floating point value.
    /// </summary>
    Float = 2,
    /// <summary>
    /// This value indicates that the corresponding attribute encodes
    /// a simple double precision floating point value.
    /// </summary>
    Double = 3,
    /// <summary>
    /// This value indicates that the corresponding attribute encodes
    /// a string value.
    /// </summary>
    String = 4,
    /// <summary>
    /// This value indicates that the corresponding attribute encodes
    /// a boolean value.
    /// </summary>
    Boolean = 5,
    /// <summary>
    /// This value indicates that the corresponding attribute encodes
    /// an arbitrary object.
    /// </summary>
    Complex = 6
  }
}
