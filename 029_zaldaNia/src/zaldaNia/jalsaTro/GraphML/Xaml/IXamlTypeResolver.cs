using System;
using System.Reflection;

using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.GraphML.Xaml {
  /// <summary>
  /// Resolves types from XAML names.
  /// </summary>
  public interface IXamlTypeResolver {
    /// <summary>Gets the type for the given namespace and tag name.</summary>
    [CanBeNull]
    Type GetType(string xmlNamespace, string tagName);
    /// <summary>Maps an XML namespace to a CLR namespace of an assembly.</summary>
    void RegisterMapping(string xmlNamespace, string clrNamespace, Assembly assembly);
    /// <summary>Maps a XAML tag name to a type.</summary>
    void RegisterMapping(string xamlNamespace, string xamlTagName, Type t);
  }
}
