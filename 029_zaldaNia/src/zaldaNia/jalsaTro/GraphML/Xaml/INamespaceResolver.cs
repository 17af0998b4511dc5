namespace zaldaNia.jalsaTro.GraphML.Xaml {
  /// <summary>
  /// Resolves XML namespaces and prefixes.
  /// </summary>
  public interface INamespaceResolver {
    /// <summary>Gets the prefix of the namespace.</summary>
    string GetPrefixOfNamespace(string ns);
    /// <summary>Gets the namespace of the prefix.</summary>
    string GetNamespaceOfPrefix(string prefix);
  }
}
