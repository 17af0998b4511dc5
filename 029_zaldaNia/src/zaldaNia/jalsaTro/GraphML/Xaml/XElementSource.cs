using System.Xml.Linq;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.GraphML.Xaml
{
  /// <summary>
  /// Maps prefixes and namespaces through the declarations in scope at an element of the
  /// document being read.
  /// </summary>
  internal sealed class XElementSource : INamespacePrefixMap
  {
    private readonly XElement element;

    public XElementSource([NotNull] XElement element)
    {
      this.element = element;
    }

    public string GetPrefixOfNamespace(string ns)
    {
      return element.GetPrefixOfNamespace(ns);
    }

    public string GetNamespaceOfPrefix(string prefix)
    {
      XNamespace ns = string.IsNullOrEmpty(prefix) ? element.GetDefaultNamespace() : element.GetNamespaceOfPrefix(prefix);
      return ns == null ? null : ns.NamespaceName;
    }
  }
}
