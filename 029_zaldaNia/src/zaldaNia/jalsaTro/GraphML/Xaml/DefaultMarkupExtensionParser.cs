/*
 * Turns an attribute value such as {p:Name a, b, X=c} into a markup extension instance. Parse
 * strips the braces, takes the text before the first whitespace as the type name and splits the
 * rest at top-level commas. A part with a top-level equals sign becomes a named argument; every
 * other part is positional. Create picks a constructor by the positional count, then each named
 * argument is set by property name through TypeActivator. Unquote reverses the quoting that the
 * serializer writes.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Windows.Markup;
using zaldaNia.jalsaTro.GraphML.Parser;

namespace zaldaNia.jalsaTro.GraphML.Xaml
{
  /// <summary>
  /// Reads a markup extension from an attribute value, <c>{prefix:Name arg, …, Property=Value, …}</c>:
  /// the positional arguments go to the constructor, the named ones to the properties; a value may
  /// be quoted or a nested markup extension.
  /// </summary>
  public class DefaultMarkupExtensionParser : IMarkupExtensionParser
  {
    public bool CanParse(string extensionString, IParseContext context)
    {
      // A value opening with {} is not taken as an extension, so it can carry a literal brace.
      return extensionString.StartsWith("{") && !extensionString.StartsWith("{}") && extensionString.EndsWith("}");
    }

    public MarkupExtension Parse(string extensionString, IParseContext context)
    {
      // Assumes CanParse held, so the first and last characters are braces: {x:Static a:B.C} gives
      // x:Static a:B.C.
      string body = extensionString.Substring(1, extensionString.Length - 2).Trim();
      int space = body.IndexOfAny(new[] { ' ', '\t', '\r', '\n' });
      string typeName = space < 0 ? body : body.Substring(0, space);
      // Without whitespace there are no arguments, e.g. {x:Null} gives the type name x:Null and an
      // empty argument string.
      string arguments = space < 0 ? string.Empty : body.Substring(space + 1);
      // The name with the Extension suffix is tried first, so x:Static finds StaticExtension
      // before a type named Static.
      Type type = TypeNameResolver.ResolveType(typeName + "Extension", context) ?? TypeNameResolver.ResolveType(typeName, context);
      if (type == null || !typeof(MarkupExtension).IsAssignableFrom(type))
      {
        throw new GraphMLParseException("Unable to map markup extension " + typeName + " to a type");
      }
      var positional = new List<string>();
      var named = new List<KeyValuePair<string, string>>();
      foreach (string part in Split(arguments))
      {
        int equals = IndexOfTopLevel(part, '=');
        // Requiring equals > 0 keeps a part positional if it starts with = or has = only inside
        // braces or quotes: Y={b:X Z=1} is named, while {b:X Z=1} is positional.
        if (equals > 0)
        {
          named.Add(new KeyValuePair<string, string>(part.Substring(0, equals).Trim(), part.Substring(equals + 1).Trim()));
        }
        else
        {
          positional.Add(part.Trim());
        }
      }
      object instance = Create(type, positional, context);
      foreach (KeyValuePair<string, string> entry in named)
      {
        string value = Unquote(entry.Value);
        // The last argument is true when the value had no surrounding quotes.
        TypeActivator.ParseConvert(instance, entry.Key, value, context, value == entry.Value);
      }
      return (MarkupExtension) instance;
    }

    private static object Create(Type type, List<string> arguments, IParseContext context)
    {
      // Uses the first public constructor with as many parameters as there are positional
      // arguments. Parameter types are not compared, so among constructors of equal arity the
      // order from GetConstructors decides.
      foreach (ConstructorInfo constructor in type.GetConstructors())
      {
        ParameterInfo[] parameters = constructor.GetParameters();
        if (parameters.Length != arguments.Count)
        {
          continue;
        }
        var values = new object[parameters.Length];
        var valueContext = new ParserServiceProvider(context);
        for (int i = 0; i < parameters.Length; i++)
        {
          string value = Unquote(arguments[i]);
          values[i] = TypeActivator.ResolveOrParseMarkupValue(context, valueContext, parameters[i].ParameterType, value, value == arguments[i]);
        }
        return constructor.Invoke(values);
      }
      throw new GraphMLParseException("No constructor of " + type + " takes " + arguments.Count + " arguments");
    }

    /// <summary>The comma separated parts of the arguments, outside quotes and nested braces.</summary>
    private static IEnumerable<string> Split(string arguments)
    {
      // depth and quoted stop commas inside nested braces or quotes from splitting. For example,
      // 1, 'a,b', {c:D e, f} gives 1, 'a,b' and {c:D e, f}, the last two still with their leading
      // blank.
      int depth = 0;
      bool quoted = false;
      var current = new StringBuilder();
      for (int i = 0; i < arguments.Length; i++)
      {
        char c = arguments[i];
        // Inside quotes, a backslash and the next character are copied together, so an escaped
        // quote does not end the quoted text; Unquote removes the escapes later.
        if (quoted && c == '\\' && i + 1 < arguments.Length)
        {
          current.Append(c).Append(arguments[++i]);
          continue;
        }
        if (c == '\'') quoted = !quoted;
        else if (!quoted && c == '{') depth++;
        else if (!quoted && c == '}') depth--;
        else if (!quoted && depth == 0 && c == ',')
        {
          yield return current.ToString();
          current.Clear();
          continue;
        }
        current.Append(c);
      }
      // A blank trailing part is dropped, but an empty part between two commas is yielded and
      // becomes an empty positional argument.
      if (current.ToString().Trim().Length > 0)
      {
        yield return current.ToString();
      }
    }

    private static int IndexOfTopLevel(string part, char separator)
    {
      int depth = 0;
      bool quoted = false;
      for (int i = 0; i < part.Length; i++)
      {
        char c = part[i];
        if (c == '\'') quoted = !quoted;
        else if (!quoted && c == '{') depth++;
        else if (!quoted && c == '}') depth--;
        else if (!quoted && depth == 0 && c == separator) return i;
      }
      return -1;
    }

    private static string Unquote(string value)
    {
      // Only a value quoted at both ends is unescaped, which reverses the serializer's Quote:
      // 'it\'s' gives it's.
      if (value.Length >= 2 && value[0] == '\'' && value[value.Length - 1] == '\'')
      {
        return value.Substring(1, value.Length - 2).Replace("\\'", "'").Replace("\\\\", "\\");
      }
      return value;
    }
  }
}
