using System.Collections.Generic;

using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.GraphML.Writer {
  /// <summary>
  /// Manages the XML namespaces of a written document.
  /// </summary>
  public interface INamespaceManager {
    /// <summary>Gets the prefix of the namespace.</summary>
    [CanBeNull]
    string GetPrefixOfNamespace([NotNull] string ns);
    /// <summary>Gets the namespace of the prefix.</summary>
    [CanBeNull]
    string GetNamespaceOfPrefix([NotNull] string prefix);
    /// <summary>Gets the prefix of the namespace, creating one if needed.</summary>
    [NotNull]
    string GetOrCreatePrefix([NotNull] string ns);
    /// <summary>Registers a namespace with a prefix.</summary>
    void RegisterNamespace([NotNull] string nsUri, [NotNull] string prefix);
    /// <summary>Opens a new namespace scope.</summary>
    void PushScope();
    /// <summary>Closes the current namespace scope.</summary>
    void PopScope();
    /// <summary>Declares a namespace with a prefix.</summary>
    void DeclareNamespace([NotNull] string nsUri, [NotNull] string prefix);
    /// <summary>Gets the global namespaces.</summary>
    IDictionary<string, string> GlobalNamespaces { get; }
  }
}
