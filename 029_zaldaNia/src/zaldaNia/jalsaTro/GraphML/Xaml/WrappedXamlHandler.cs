using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Security;
using System.Text;
using System.Windows;
using System.Windows.Markup;
using System.Xaml;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.GraphML.Parser;
using zaldaNia.jalsaTro.GraphML.Writer;
using zaldaNia.jalsaTro.UI.Markup.Common;

namespace zaldaNia.jalsaTro.GraphML.Xaml
{
  /// <summary>
  /// Handler for parsing data in xaml 
  /// </summary>
  public sealed class WrappedXamlHandler
  {
    private const string YLocalParseContextKey = "zaldaNia.GraphML.GraphMLConstants.GraphMLThreadLocalParseContextKey";

    public static void OnParseElement(object source, ParseEventArgs args)
    {
      var context = args.Context;
      var node = args.XmlNode;

      if (IsXamlDataAvailable(context, node))
      {
        args.Result = DeserializeXaml(context, node);
      }
    }

    static bool IsXamlDataAvailable([NotNull] IParseContext parseContext, [NotNull] XObject node)
    {
      return node.NodeType == XmlNodeType.Element;
    }

    [SecuritySafeCritical]
    private static object DeserializeXaml([NotNull] IParseContext parseContext, [NotNull] XObject node)
    {
      var element = node as XElement;
      if (element == null)
      {
        throw new GraphMLParseException("Error parsing Xaml: null or non element content encountered");
      }

      XNamespace jalsatro = "http://www.zaldania.com/xml/jalsatro-common/2.0";
      var w = new XElement(jalsatro + "Wrapper", element);

      // merge in-scope namespaces
      var doc = new XDocument(w);
      XPathNavigator navigator = element.CreateNavigator();
      var nsm = navigator.GetNamespacesInScope(XmlNamespaceScope.ExcludeXml);
      if(nsm != null)
      {
        IEnumerable<KeyValuePair<String, String>> namespaceMappings = nsm;
        var namespaces = namespaceMappings
          .Select(n => new {namespaceMapping = n, nameSpace = n.Value})
          .Select(qq => new {qq, prefix = qq.namespaceMapping.Key})
          .Select(qq => string.IsNullOrEmpty(qq.prefix)
            ? new XAttribute("xmlns", qq.qq.nameSpace)
            : new XAttribute(XNamespace.Xmlns + qq.prefix, qq.qq.nameSpace));
        foreach(var at in namespaces)
        {
          w.Add(at);
        }
      }
      
      // preserve whitespace
      
      var preserve = element.Attribute(XNamespace.Xml + "space");
      if (preserve == null || preserve.Value == "")
      {
        w.SetAttributeValue(XNamespace.Xml + "space", "preserve");
      }

      var attr = XmlNodeHelper.GetAttribute(w.FirstNode, "Key", "http://www.zaldania.com/xml/jalsatro-common/markup/2.0");
      if (attr != null)
      {
        // remove b/c this is implementation specific
        // we do not want to leak this into the file.
        attr.Remove();
      }

      // mangle types to system assembly
      var sb = new StringBuilder();
      var xwriter = XmlWriter.Create(sb);
      doc.WriteTo(xwriter);
      xwriter.Close();

      var all = sb.ToString();
      
      // change namespace back to xml so it can be resolved
      all = all.Replace("http://www.zaldania.com/xml/jalsatro-common/markup/primitives/2.0", "clr-namespace:System;assembly=mscorlib");
      using (var ms = new MemoryStream(Encoding.Unicode.GetBytes(all)))
      {
        object oldData = null;
        try
        {
          oldData = CallContext.GetData(YLocalParseContextKey);
          CallContext.SetData(YLocalParseContextKey, parseContext);
          var context = new ParserContext();
          var s = parseContext.GetContextValue<String>(SerializationProperties.BaseUri);
          if(!string.IsNullOrEmpty(s))
          {
            context.BaseUri = new Uri(s);
          }
          var o = LoadRestricted(ms, context) as Wrapper;
          if (o != null)
          {
            return o.Wrappee;
          }
          return null;
        }
        catch(System.Windows.Markup.XamlParseException ex)
        {
          throw new GraphMLParseException("Error parsing Xaml", ex);
        }
        finally
        {
          if (oldData != null)
          {
            CallContext.SetData(YLocalParseContextKey, oldData);
          }
          else
          {
            CallContext.FreeNamedDataSlot(YLocalParseContextKey);
          }
        }
      }
    }

    /// <summary>
    /// Loads markup as the framework's reader does with the given context, through a <see cref="RestrictedXamlXmlReader"/>.
    /// </summary>
    internal static object LoadRestricted([NotNull] Stream stream, [NotNull] ParserContext context)
    {
      // the base that the framework's reader takes when the context names none
      var settings = new XamlXmlReaderSettings { BaseUri = context.BaseUri ?? PackUriHelper.Create(new Uri("application://")), IgnoreUidsOnPropertyElements = true, ProvideLineInfo = true };
      return System.Windows.Markup.XamlReader.Load(new RestrictedXamlXmlReader(XmlReader.Create(stream, null, context), settings));
    }

    /// <summary>
    /// Reads markup as the framework's reader does, but refuses what would call a method or load code or other markup
    /// by name instead of building an object: the types the framework itself keeps out of markup it does not trust,
    /// the directives that call a factory method or a constructor with arguments, and a dictionary's source.
    /// </summary>
    private sealed class RestrictedXamlXmlReader : XamlXmlReader
    {
      private static readonly string[] RefusedTypes =
      {
        "System.Windows.Data.ObjectDataProvider", "System.Configuration.Install.AssemblyInstaller",
        "System.Activities.Presentation.WorkflowDesigner", "System.Windows.Forms.BindingSource"
      };

      public RestrictedXamlXmlReader(XmlReader reader, XamlXmlReaderSettings settings)
        : base(reader, System.Windows.Markup.XamlReader.GetWpfSchemaContext(), settings)
      {
      }

      public override bool Read()
      {
        if (!base.Read())
        {
          return false;
        }
        if (NodeType == XamlNodeType.StartObject && IsRefused(Type.UnderlyingType))
        {
          throw new System.Windows.Markup.XamlParseException("Type not allowed in markup: " + Type.Name);
        }
        if (NodeType == XamlNodeType.StartMember
            && (Member.IsDirective && (Member.Name == XamlLanguage.FactoryMethod.Name || Member.Name == XamlLanguage.Arguments.Name)
                || Member.Name == "Source" && Member.DeclaringType != null && typeof(ResourceDictionary).IsAssignableFrom(Member.DeclaringType.UnderlyingType)))
        {
          throw new System.Windows.Markup.XamlParseException("Member not allowed in markup: " + Member.Name);
        }
        return true;
      }

      private static bool IsRefused(Type type)
      {
        for (; type != null; type = type.BaseType)
        {
          if (RefusedTypes.Contains(type.FullName))
          {
            return true;
          }
        }
        return false;
      }
    }
  }
}
