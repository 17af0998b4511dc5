using System.Windows.Markup;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.GraphML.Writer;

namespace zaldaNia.jalsaTro.GraphML.Xaml
{

  /// <summary>
  /// Interface for classes that serialize markup extensions.
  /// </summary>
  /// <seealso cref="IMarkupExtensionParser"/>
  public interface IMarkupExtensionSerializer
  {
    /// <summary>
    /// Serializes the given <see cref="MarkupExtension"/> and writes it to the given context.
    /// </summary>
    /// <param name="context">The context to write to.</param>
    /// <param name="extension">The markup extension</param>
    /// <returns>The string representation of the extension.</returns>
    [NotNull]
    string SerializeExtension(
        [NotNull] WriteContext context, [NotNull] MarkupExtension extension);

    /// <summary>
    /// Determines whether custom serialization is enabled for the given <see cref="MarkupExtension"/>.
    /// </summary>
    /// <param name="context">The context to write to.</param>
    /// <param name="extension">The markup extension</param>
    /// <returns>True if the given extension can be written in the given context.</returns>
    bool CanSerializeExtension(
        [NotNull] WriteContext context, [NotNull] MarkupExtension extension);
  }

  /// <summary>
  /// Interface for namespace handlers.
  /// </summary>
  /// <seealso cref="INamespacePrefixMapper"/>
  public interface IXamlNamespaceResolver
  {
    /// <summary>
    /// Writes namespaces for a given type.
    /// </summary>
    /// <param name="context">The context to create namespace definition for.</param>
    /// <param name="t">The type to create namespace/clr/assembly definitions for.</param>
    [NotNull]
    string GetXmlNamespaceForType([NotNull] WriteContext context, [NotNull] System.Type t);

    /// <summary>
    /// For a given namespace string this interface tries to resolve one of the stored NamespaceDeclarations.
    /// </summary>
    /// <param name="context">The context to resolve the string in.</param>
    /// <param name="nsUri">The string to resolve</param>
    /// <returns>The resolved prefix to use for this namespace string.</returns>
    [CanBeNull]
    string ResolveXmlNamespace([NotNull] WriteContext context, [NotNull] string nsUri);

    /// <summary>
    /// Adds a new Namespace declaration that is bind to the type's assembly.
    /// </summary>
    /// <param name="ns">The namespace to use, which has to be unique.</param>
    /// <param name="type">The type to bind the declaration to.</param>
    void MapNamespace(string ns, System.Type type);

    /// <summary>
    /// Adds a new Namespace Declaration based on the given arguments, when needed.
    /// </summary>
    /// <param name="xmlNs">The xmlNamespace to use.</param>
    /// <param name="clrNS">The clr namespace to use.</param>
    /// <param name="assembly">The assembly to use.</param>
    void MapNamespace(string xmlNs, string clrNS, System.Reflection.Assembly assembly);
    
    /// <summary>
    /// Creates a new namespace declaration (if needed),
    /// associating the prefix to the given xmlNamespace.
    /// </summary>
    /// <param name="xmlNs">The namespace to add the declaration.</param>
    /// <param name="prefix">The new prefix to use the namespace with.</param>
    /// <param name="clrNS">The clr namespace to use</param>
    /// <param name="assembly">The assembly in which the namespace is defined.</param>
    void MapNamespace(string xmlNs, string prefix, string clrNS, System.Reflection.Assembly assembly);

  }
}
