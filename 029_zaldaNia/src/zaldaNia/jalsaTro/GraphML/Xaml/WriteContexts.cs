using System.Windows.Markup;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.GraphML.Parser;

namespace zaldaNia.jalsaTro.GraphML.Xaml
{

  /// <summary>
  /// Interface for classes that parse markup extensions.
  /// </summary>
  /// <seealso cref="IMarkupExtensionSerializer"/>
  public interface IMarkupExtensionParser
  {
    /// <summary>
    /// Tries to resolve the given markup extension string using the given context.
    /// </summary>
    /// <param name="extensionString">The string to resolve.</param>
    /// <param name="context">The context to resolve strings in.</param>
    /// <returns>The resolved MarkupExtension.</returns>
    [NotNull]
    MarkupExtension ParseExtension(
        [NotNull] string extensionString, [NotNull] IParseContext context);

    /// <summary>
    /// Determines whether the given string is a valid (unresolved) MarkupExtension.
    /// </summary>
    /// <param name="extensionString">The string to check.</param>
    /// <param name="context">The context to check in.</param>
    /// <returns>Whether the string represents a valid MarkupExtension.</returns>
    bool CanParseExtension(
        [NotNull] string extensionString, [NotNull] IParseContext context);
  }

  /// <summary>
  /// Interface for namespace handlers.
  /// </summary>
  /// <seealso cref="IXamlNamespaceResolver"/>
  public interface INamespacePrefixMapper
  {

    /// <summary>
    /// Gets the prefix assigned to the given namespace in a certain document
    /// </summary>
    /// <param name="ns">The namespace to resolve.</param>
    /// <returns>The prefix to use to reference the namespace, or null if there is no such namespace.</returns>
    string GetPrefixOfNamespace(string ns);

    /// <summary>
    /// Gets the namespace uri for a given prefix.
    /// </summary>
    /// <param name="prefix">The prefix to resolve.</param>
    /// <returns>The namespace uri for the given prefix.</returns>
    string GetNamespaceOfPrefix(string prefix);
  }
}
