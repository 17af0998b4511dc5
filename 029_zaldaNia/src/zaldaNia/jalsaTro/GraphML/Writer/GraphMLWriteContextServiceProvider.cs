/*
 * Resolves services requested while writing GraphML markup: the write context itself, its writer's
 * namespace manager, or a base-URI context built from the stored BaseUri string, and hands any
 * other type to the context's own lookup.
 */
using System;
using System.Windows.Markup;
using zaldaNia.jalsaTro.GraphML.Xaml;

namespace zaldaNia.jalsaTro.GraphML.Writer
{
  public class GraphMLWriteContextServiceProvider : MarkupSerializerContext
  {
    readonly IWriteContext writeContext;

    public GraphMLWriteContextServiceProvider(IWriteContext writeContext)
    {
      this.writeContext = writeContext;
    }

    public override object GetService(Type serviceType)
    {
      if (serviceType == typeof(IWriteContext))
      {
        return writeContext;
      }
      else if (serviceType == typeof(INamespaceManager))
      {
        return writeContext.Writer.NamespaceManager;
      }
      else if (serviceType == typeof(IUriContext))
      {
        var uriString = writeContext.GetContextValue<string>(SerializationProperties.BaseUri);
        // With no BaseUri string stored, the request falls through to writeContext.Lookup instead
        // of returning an empty context.
        if(uriString != null)
        {
          var baseUriContext = new BaseUriContext();
          baseUriContext.BaseUri = new Uri(uriString);
          return baseUriContext;
        }
      }
      return writeContext.Lookup(serviceType);
    }
  }
}
