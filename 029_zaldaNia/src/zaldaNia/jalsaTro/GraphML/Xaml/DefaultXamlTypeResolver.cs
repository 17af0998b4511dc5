using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Markup;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.GraphML.Xaml
{
  /// <summary>
  /// Resolves the XML names of markup elements to types: mapped types first, then the CLR
  /// namespaces mapped to the XML namespace (from the assemblies' <see cref="XmlnsDefinitionAttribute"/>s
  /// or registered), and <c>clr-namespace:</c> URIs.
  /// </summary>
  public class DefaultXamlTypeResolver : IXamlTypeResolver
  {
    private readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
    private readonly Dictionary<string, List<KeyValuePair<string, Assembly>>> namespaces = new Dictionary<string, List<KeyValuePair<string, Assembly>>>();

    /// <summary>Registers the XML namespaces that <paramref name="assembly"/> declares for its CLR namespaces.</summary>
    public void AddAssembly([NotNull] Assembly assembly)
    {
      foreach (XmlnsDefinitionAttribute definition in assembly.GetCustomAttributes(typeof(XmlnsDefinitionAttribute), false))
      {
        RegisterMapping(definition.XmlNamespace, definition.ClrNamespace, assembly);
      }
    }

    public Type GetType(string xmlNamespace, string tagName)
    {
      if (xmlNamespace == null)
      {
        return null;
      }
      Type type;
      if (types.TryGetValue(xmlNamespace + "|" + tagName, out type))
      {
        return type;
      }
      if (xmlNamespace.StartsWith("clr-namespace:"))
      {
        string[] parts = xmlNamespace.Substring("clr-namespace:".Length).Split(';');
        string assemblyName = parts.Length > 1 && parts[1].StartsWith("assembly=") ? parts[1].Substring("assembly=".Length) : null;
        foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
        {
          if (assemblyName == null || assembly.GetName().Name == assemblyName)
          {
            type = assembly.GetType(parts[0] + "." + tagName, false);
            if (type != null) return type;
          }
        }
        return null;
      }
      List<KeyValuePair<string, Assembly>> mapped;
      if (namespaces.TryGetValue(xmlNamespace, out mapped))
      {
        // in the order of registration: the framework's namespaces before the ones mapped later
        foreach (KeyValuePair<string, Assembly> entry in mapped)
        {
          type = entry.Value.GetType(entry.Key + "." + tagName, false);
          if (type != null) return type;
        }
      }
      return null;
    }

    public void RegisterMapping(string xmlNamespace, string clrNamespace, Assembly assembly)
    {
      List<KeyValuePair<string, Assembly>> mapped;
      if (!namespaces.TryGetValue(xmlNamespace, out mapped))
      {
        namespaces[xmlNamespace] = mapped = new List<KeyValuePair<string, Assembly>>();
      }
      mapped.Add(new KeyValuePair<string, Assembly>(clrNamespace, assembly));
    }

    public void RegisterMapping(string xamlNamespace, string xamlTagName, Type t)
    {
      types[xamlNamespace + "|" + xamlTagName] = t;
    }
  }
}
