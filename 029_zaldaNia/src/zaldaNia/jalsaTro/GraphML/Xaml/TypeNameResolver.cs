/*
 * Converts between types and prefixed XML names in two ways: as a value serializer that gets the
 * write or parse context from its services, and through the static GetTypeName and ResolveType
 * used by the other serializers and the extension parser. GetTypeName asks the IXmlNamespaceMapper
 * in the write context's lookup for the namespace and name, and declares a prefix when the writer
 * has none. It then drops the arity suffix and appends generic arguments recursively in
 * parentheses. ResolveType reverses this: it resolves the arguments, restores the arity suffix,
 * maps the prefix through the parse context's INamespacePrefixMap and closes the generic type
 * last.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Markup;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.GraphML.Parser;
using zaldaNia.jalsaTro.GraphML.Writer;

namespace zaldaNia.jalsaTro.GraphML.Xaml
{
  /// <summary>
  /// Writes a <see cref="Type"/> as a prefixed XML type name (<c>prefix:Name</c>, generic
  /// arguments in parentheses) and reads it back through the prefixes in scope and the
  /// context's <see cref="IXamlTypeResolver"/>.
  /// </summary>
  public class TypeNameResolver : ValueSerializer
  {
    public override bool CanConvertToString(object value, IValueSerializerContext context)
    {
      return value is Type && context != null && context.GetService(typeof(IWriteContext)) is IWriteContext;
    }

    public override string ConvertToString(object value, IValueSerializerContext context)
    {
      return GetTypeName((Type) value, (IWriteContext) context.GetService(typeof(IWriteContext)));
    }

    public override bool CanConvertFromString(string value, IValueSerializerContext context)
    {
      return context != null && context.GetService(typeof(IParseContext)) is IParseContext;
    }

    public override object ConvertFromString(string value, IValueSerializerContext context)
    {
      Type type = ResolveType(value, (IParseContext) context.GetService(typeof(IParseContext)));
      if (type == null)
      {
        // Unlike ResolveType, which returns null, the serializer turns an unknown name into a
        // parse exception.
        throw new GraphMLParseException("Unable to map " + value + " to a type");
      }
      return type;
    }

    /// <summary>The prefixed name of <paramref name="type"/>; its namespace is declared on the writer if needed.</summary>
    [NotNull]
    public static string GetTypeName([NotNull] Type type, [NotNull] IWriteContext context)
    {
      var mapper = context.Lookup(typeof(IXmlNamespaceMapper)) as IXmlNamespaceMapper;
      string ns = mapper != null ? mapper.GetXmlNamespace(context, type) : null;
      // Without a mapper in the lookup, ns stays null and this throws, so mapper is non-null
      // below.
      if (string.IsNullOrEmpty(ns))
      {
        throw new ArgumentException("Unable to create xml namespace declaration for type " + type);
      }
      INamespaceManager namespaces = context.Writer.NamespaceManager;
      string prefix = namespaces.GetPrefixOfNamespace(ns);
      // A prefix is created and registered only when the writer knows none for the namespace.
      if (string.IsNullOrEmpty(prefix))
      {
        prefix = namespaces.GetOrCreatePrefix(ns);
        namespaces.RegisterNamespace(ns, prefix);
      }
      string name = mapper.GetXmlTypeName(context, type);
      // tick > 0 strips the arity suffix, so List`1 becomes List; ResolveType adds it back from
      // the argument count.
      int tick = name.IndexOf('`');
      if (tick > 0)
      {
        name = name.Substring(0, tick);
      }
      var builder = new StringBuilder(prefix).Append(':').Append(name);
      Type[] arguments = type.GetGenericArguments();
      if (arguments.Length > 0)
      {
        // With a mapper that uses Type.Name, Dictionary<string, int> gives
        // a:Dictionary(b:String,b:Int32), with each argument carrying its own prefix.
        builder.Append('(');
        for (int i = 0; i < arguments.Length; i++)
        {
          if (i > 0) builder.Append(',');
          builder.Append(GetTypeName(arguments[i], context));
        }
        builder.Append(')');
      }
      return builder.ToString();
    }

    /// <summary>The type that a name written by <see cref="GetTypeName"/> stands for, or <c>null</c>.</summary>
    [CanBeNull]
    public static Type ResolveType([NotNull] string name, [NotNull] IParseContext context)
    {
      name = name.Trim();
      List<Type> arguments = null;
      int open = name.IndexOf('(');
      // For a:List(b:String), the argument list is b:String, and the name becomes a:List`1 to
      // match the CLR name of the generic definition.
      if (open > 0 && name.EndsWith(")"))
      {
        arguments = new List<Type>();
        foreach (string argument in SplitTypeList(name.Substring(open + 1, name.Length - open - 2)))
        {
          Type type = ResolveType(argument, context);
          // One unresolvable argument makes the whole name unresolvable.
          if (type == null) return null;
          arguments.Add(type);
        }
        name = name.Substring(0, open) + "`" + arguments.Count;
      }
      string prefix = string.Empty;
      int colon = name.IndexOf(':');
      // A name without a colon keeps the empty prefix, which XElementSource maps to the default
      // namespace.
      if (colon >= 0)
      {
        prefix = name.Substring(0, colon);
        name = name.Substring(colon + 1);
      }
      var prefixes = context.Lookup(typeof(INamespacePrefixMap)) as INamespacePrefixMap;
      string ns = prefixes != null ? prefixes.GetNamespaceOfPrefix(prefix) : null;
      Type result = TypeActivator.GetMappedTypeName(ns, name, context);
      if (result != null && arguments != null)
      {
        // Closes the definition with the resolved arguments; MakeGenericType throws if their count
        // or constraints do not fit.
        result = result.MakeGenericType(arguments.ToArray());
      }
      return result;
    }

    /// <summary>Splits a comma separated list of type names at the commas outside parentheses.</summary>
    internal static IEnumerable<string> SplitTypeList([NotNull] string list)
    {
      // Only commas outside parentheses split: a:D(b:X,c:Y),d:Z gives a:D(b:X,c:Y) and d:Z. Parts
      // are not trimmed here; ResolveType trims them.
      int depth = 0, start = 0;
      for (int i = 0; i < list.Length; i++)
      {
        char c = list[i];
        if (c == '(') depth++;
        else if (c == ')') depth--;
        else if (c == ',' && depth == 0)
        {
          yield return list.Substring(start, i - start);
          start = i + 1;
        }
      }
      if (list.Length > start)
      {
        yield return list.Substring(start);
      }
    }
  }
}
