/*
 * Converts GraphML.Property values to and from markup strings of the form
 * "prefix:TypeName.PropertyName". Writing turns the property's declaring type into an XML name
 * through the writer context's IKnownTypeResolver, then chooses a prefix and declares its
 * namespace. Reading splits the text at the last dot and resolves the type name, trying the name
 * with "Extension" appended before the plain name. Both directions take their services from the
 * serializer context, and the CanConvert methods check that those services are present.
 */
using System;
using System.Windows.Markup;

namespace zaldaNia.Support
{
  internal sealed class PropertyValueSerializer : ValueSerializer
  {
    public override bool CanConvertToString(object value, IValueSerializerContext context)
    {
      return value is GraphML.Property
          && context.GetService(typeof(IWriterContext)) != null
          && context.GetService(typeof(IKnownTypeResolver)) != null;
    }

    public override string ConvertToString(object value, IValueSerializerContext context)
    {
      var mdc = value as GraphML.Property;
      if (mdc != null && mdc.DeclaringType != null)
      {
        var ctx = (IWriterContext) context.GetService(typeof (IWriterContext));
        if(ctx != null)
        {
          var typeInfo = WriterContextExtensions.LookupRequired<IKnownTypeResolver>(ctx);
          var prefixMapper = WriterContextExtensions.Lookup<IXmlPrefixMapper>(ctx);
          var name = typeInfo.GetName(ctx, mdc.DeclaringType);

          string namespaceName = name.NamespaceName;

          // A type without an XML namespace cannot be written with a qualified prefix, so this
          // fails rather than producing an ambiguous name.
          if (string.IsNullOrEmpty(namespaceName))
              throw new ArgumentException("Unable to create xml namespace declaration for type " + mdc.DeclaringType);

          // A prefix from the optional prefix mapper wins; otherwise the writer's namespace
          // manager is asked for one already bound to the namespace.
          string prefix = prefixMapper != null ? prefixMapper.GetPrefix(namespaceName) : null;
          var nsManager = ctx.Writer.NamespaceManager;
          if (string.IsNullOrEmpty(prefix))
          {
            prefix = nsManager.LookupPrefix(namespaceName);
          }
          nsManager.DeclareNamespace(namespaceName, prefix);

          // With prefix "y", local name "T" and property "P" the result is "y:T.P"; with no prefix
          // it is "T.P".
          if (string.IsNullOrEmpty(prefix))
          {
            prefix = string.Empty;
          }
          else
          {
            prefix = prefix + ":";
          }

          return prefix + name.LocalName + "." + mdc.Name;
        }
      }

      // Reached when the value is not a Property, has no declaring type, or the context yields no
      // IWriterContext.
      throw GetConvertToException(value, typeof(string));
    }

    public override bool CanConvertFromString(string value, IValueSerializerContext context)
    {
      return context != null && context.GetService(typeof(IProvidePropertyNameContext)) != null;
    }

    public override object ConvertFromString(string value, IValueSerializerContext context)
    {
      IProvidePropertyNameContext serviceProvider = context.GetService(typeof (IProvidePropertyNameContext)) as IProvidePropertyNameContext;
      if (serviceProvider != null)
      {
        // The split is at the last dot, so "a:Outer.Inner.Member" gives the class "a:Outer.Inner"
        // and the member "Member".
        var classMarker = value.LastIndexOf(".", StringComparison.InvariantCultureIgnoreCase);
        if (classMarker < 0)
        {
          throw new ArgumentException("Missing either type or member name in " + value);
        }
        var className = value.Substring(0, classMarker);
        var memberName = value.Substring(classMarker + 1);

        // The type with the "Extension" suffix is tried first, so it takes precedence over a type
        // with the plain name.
        var pd = GetProperty(serviceProvider, className + "Extension", memberName);
        if (pd != null)
        {
            return pd;
        }

        pd = GetProperty(serviceProvider, className, memberName);
        if (pd != null)
        {
            return pd;
        }

        throw new ArgumentException("No public member with name " + value + " found");
      }
      throw GetConvertFromException(value);
    }

    /// <summary>
    /// Returns null when the class name does not resolve, letting the caller try the next
    /// candidate.
    /// </summary>
    private GraphML.Property GetProperty(IProvidePropertyNameContext serviceProvider, string className, string memberName)
    {
        var classType = serviceProvider.ResolveTypeName(className);
        if (classType != null)
        {
            return serviceProvider.ResolveImplicitProperty(null, classType, memberName);
        }
        return null;
    }
  }
}
