/*
 * Writes a markup extension as Name=Value pairs inside braces, the form the markup extension
 * parser reads back, or reports that it cannot. Both entry points run Format. CanSerialize passes
 * declare false, which uses the prefix p for an undeclared namespace instead of registering one on
 * the writer. No positional arguments are written, so reading back relies on a parameterless
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Windows.Markup;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.GraphML.Writer;

namespace zaldaNia.jalsaTro.GraphML.Xaml
{
  /// <summary>
  /// Writes a markup extension as an attribute value, <c>{prefix:Name Property=Value, …}</c>:
  /// each of its set properties as text, or as a nested markup extension.
  /// </summary>
  public class DefaultMarkupExtensionSerializer : IMarkupExtensionSerializer
  {
    public bool CanSerialize(IWriteContext context, MarkupExtension extension)
    {
      // A null result means that some property or the extension's namespace has no text form.
      return Format(context, extension, false) != null;
    }

    public string Serialize(IWriteContext context, MarkupExtension extension)
    {
      string result = Format(context, extension, true);
      if (result == null)
      {
        throw new GraphMLWriteException("Unable to write " + extension.GetType() + " as attribute");
      }
      return result;
    }

    /// <summary>The markup text, or <c>null</c> if a property cannot be written as text.</summary>
    private static string Format(IWriteContext context, MarkupExtension extension, bool declare)
    {
      var parts = new List<string>();
      foreach (PropertyInfo info in extension.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
      {
        // Writes only readable, writable, non-indexed public instance properties, since the parser
        // sets named arguments as properties.
        if (!info.CanRead || !info.CanWrite || info.GetIndexParameters().Length > 0)
        {
          continue;
        }
        var property = new Property(info, extension);
        object value = property.Value;
        // Null and default values are omitted; when read back, those properties keep what the
        // constructor gave them.
        if (value == null || (property.HasDefaultValue && Equals(value, property.DefaultValue)))
        {
          continue;
        }
        string text;
        var nested = value as MarkupExtension;
        if (nested != null)
        {
          // A nested extension is formatted recursively with the same declare flag and left
          // unquoted; the parser's brace depth keeps its commas together.
          text = Format(context, nested, declare);
        }
        else
        {
          var valueContext = new GraphMLWriteContextServiceProvider(context) { Instance = extension };
          ValueSerializer serializer = TypeActivator.GetValueSerializer(context, property, valueContext);
          // The property's value serializer is used if it accepts the value; otherwise
          // XamlMarkupSerializer.ConvertPropertyValue is used.
          text = serializer != null && serializer.CanConvertToString(value, valueContext)
            ? serializer.ConvertToString(value, valueContext)
            : XamlMarkupSerializer.ConvertPropertyValue(context, property, valueContext);
          if (text != null)
          {
            text = Quote(text);
          }
        }
        if (text == null)
        {
          // A single property without text makes the whole extension unwritable.
          return null;
        }
        parts.Add(info.Name + "=" + text);
      }
      string ns = XamlMarkupSerializer.ResolveXmlNamespace(extension, context);
      if (ns == null)
      {
        return null;
      }
      string prefix = context.Writer.NamespaceManager.GetPrefixOfNamespace(ns);
      if (string.IsNullOrEmpty(prefix))
      {
        if (!declare)
        {
          prefix = "p";
        }
        else
        {
          // When declaring, a preferred prefix is used if one resolves, otherwise a created one,
          // and the prefix is registered on the writer.
          prefix = XamlMarkupSerializer.ResolvePrefix(context, ns) ?? context.Writer.NamespaceManager.GetOrCreatePrefix(ns);
          context.Writer.NamespaceManager.RegisterNamespace(ns, prefix);
        }
      }
      var builder = new StringBuilder("{").Append(prefix).Append(':').Append(XamlMarkupSerializer.GetTypeElementName(extension));
      for (int i = 0; i < parts.Count; i++)
      {
        // The first pair follows a blank and later pairs follow a comma and blank, e.g. {p:Name
        // X=1, Y='a b'}.
        builder.Append(i == 0 ? " " : ", ").Append(parts[i]);
      }
      return builder.Append('}').ToString();
    }

    /// <summary>Quotes a value that holds the separators of the markup syntax.</summary>
    private static string Quote(string text)
    {
      // Text without separators or blanks stays bare. Otherwise backslashes are escaped before
      // quotes, so it's becomes 'it\'s' and Unquote restores it.
      if (text.IndexOfAny(new[] { ',', '=', '{', '}', '\'', ' ' }) < 0)
      {
        return text;
      }
      return "'" + text.Replace("\\", "\\\\").Replace("'", "\\'") + "'";
    }
  }
}
