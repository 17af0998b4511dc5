/*
 * Wraps WPF's dependency-property registration, and GetProperty takes the public property out of a
 * read-only registration key.
 */
using System;
using System.Windows;

namespace zaldaNia
{
  /// <summary>
  /// Registers the library's dependency properties.
  /// </summary>
  internal static class PropertyFactory
  {
    internal static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata metadata,
                                                ValidateValueCallback validate = null)
    {
      // WPF throws when one owner type registers the same name twice, so each property should be
      // registered only once.
      return DependencyProperty.Register(name, propertyType, ownerType, metadata, validate);
    }

    internal static DependencyPropertyKey RegisterReadOnly(string name, Type propertyType, Type ownerType,
                                                          PropertyMetadata metadata, ValidateValueCallback validate = null)
    {
      return DependencyProperty.RegisterReadOnly(name, propertyType, ownerType, metadata, validate);
    }

    /// <summary>
    /// The setter needs the key, so only holders of the key can set the value.
    /// </summary>
    internal static DependencyProperty GetProperty(DependencyPropertyKey key)
    {
      return key.DependencyProperty;
    }
  }
}
