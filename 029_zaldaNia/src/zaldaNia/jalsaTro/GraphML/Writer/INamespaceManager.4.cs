/*
 * Tracks XML namespace-to-prefix mappings while writing. The mappings live in scopes that are
 * pushed and popped, and global namespaces are exposed as a dictionary.
 */
using System.Collections.Generic;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.GraphML.Writer {

  /// <summary>
  /// Manages XML namespaces and prefixes while writing.
  /// </summary>
  public interface INamespaceManager {
    [CanBeNull]
    string GetPrefixOfNamespace([NotNull] string ns);

    [CanBeNull]
    string GetNamespaceOfPrefix([NotNull] string prefix);

    /// <summary>
    /// Unlike the two lookups above, this one is marked as never returning null.
    /// </summary>
    [NotNull]
    string GetOrCreatePrefix([NotNull] string ns);

    void AddNamespace([NotNull] string nsUri, [NotNull] string prefix);

    void PushScope();

    void PopScope();

    void AddGlobalNamespace([NotNull] string nsUri, [NotNull] string prefix);

    IDictionary<string, string> GlobalNamespaces { get; }
  }
}
