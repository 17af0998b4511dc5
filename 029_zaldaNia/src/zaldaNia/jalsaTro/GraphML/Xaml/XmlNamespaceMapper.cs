using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Markup;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.GraphML.Writer;

namespace zaldaNia.jalsaTro.GraphML.Xaml
{
  /// <summary>
  /// Gives the XML namespace and prefix of the types written as markup: from the mapped types and
  /// CLR namespaces, then from the assemblies' <see cref="XmlnsDefinitionAttribute"/>s, else a
  /// <c>clr-namespace:</c> URI.
  /// </summary>
  public class XmlNamespaceMapper : IXmlNamespaceMapper
  {
    private readonly Dictionary<Type, string> typeNamespaces = new Dictionary<Type, string>();
    private readonly Dictionary<string, string> clrNamespaces = new Dictionary<string, string>();
    private readonly Dictionary<string, string> prefixes = new Dictionary<string, string>();

    /// <summary>Maps the CLR namespaces that <paramref name="assembly"/> declares XML namespaces for.</summary>
    public void AddAssembly([NotNull] Assembly assembly)
    {
      foreach (XmlnsDefinitionAttribute definition in assembly.GetCustomAttributes(typeof(XmlnsDefinitionAttribute), false))
      {
        Assembly target = definition.AssemblyName != null ? Load(definition.AssemblyName) ?? assembly : assembly;
        MapNamespace(definition.XmlNamespace, definition.ClrNamespace, target);
      }
      foreach (XmlnsPrefixAttribute prefix in assembly.GetCustomAttributes(typeof(XmlnsPrefixAttribute), false))
      {
        prefixes[prefix.XmlNamespace] = prefix.Prefix;
      }
    }

    private static Assembly Load(string name)
    {
      try
      {
        return Assembly.Load(name);
      }
      catch (Exception)
      {
        return null;
      }
    }

    public string GetXmlTypeName(IWriteContext context, Type t)
    {
      return t.Name;
    }

    public string GetXmlNamespace(IWriteContext context, Type t)
    {
      Type key = t.IsGenericType ? t.GetGenericTypeDefinition() : t;
      string ns;
      if (typeNamespaces.TryGetValue(key, out ns) || clrNamespaces.TryGetValue(Key(t.Namespace, t.Assembly), out ns))
      {
        return ns;
      }
      return "clr-namespace:" + t.Namespace + ";assembly=" + t.Assembly.GetName().Name;
    }

    /// <summary>The prefix declared for the XML namespace, or <c>null</c>.</summary>
    public string GetClrNamespace(IWriteContext context, string nsUri)
    {
      string prefix;
      return prefixes.TryGetValue(nsUri, out prefix) ? prefix : null;
    }

    public void MapNamespace(string ns, Type type)
    {
      typeNamespaces[type] = ns;
    }

    public void MapNamespace(string xmlNs, string clrNS, Assembly assembly)
    {
      string key = Key(clrNS, assembly);
      // the first mapping of a CLR namespace is kept, later ones are further names of it
      if (!clrNamespaces.ContainsKey(key))
      {
        clrNamespaces[key] = xmlNs;
      }
    }

    public void MapNamespace(string xmlNs, string prefix, string clrNS, Assembly assembly)
    {
      MapNamespace(xmlNs, clrNS, assembly);
      prefixes[xmlNs] = prefix;
    }

    private static string Key(string clrNamespace, Assembly assembly)
    {
      return clrNamespace + ";" + assembly.FullName;
    }
  }
}
