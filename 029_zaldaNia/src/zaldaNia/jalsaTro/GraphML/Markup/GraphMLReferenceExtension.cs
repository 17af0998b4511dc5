using System;
using System.Windows.Markup;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.GraphML.Parser;

namespace zaldaNia.jalsaTro.GraphML.Markup
{
  /// <summary>
  /// Markup of a reference to a shared object: written in place of each use of the object, it
  /// gives the object back through the <see cref="SharedReferenceRegistry"/> of the document
  /// being read.
  /// </summary>
  public sealed class GraphMLReferenceExtension : MarkupExtension
  {
    public GraphMLReferenceExtension()
    {
    }

    public GraphMLReferenceExtension([NotNull] string resourceKey)
    {
      ResourceKey = resourceKey;
    }

    [ConstructorArgument("resourceKey")]
    public string ResourceKey { get; set; }

    public override object ProvideValue(IServiceProvider serviceProvider)
    {
      var context = serviceProvider.GetService(typeof(IParseContext)) as IParseContext;
      if (context == null)
      {
        throw new GraphMLParseException("A reference can only be resolved while a document is read: " + ResourceKey);
      }
      SharedReferenceRegistry registry = LookupExtensions.GetRequired<SharedReferenceRegistry>(context);
      return registry.Resolve(context, ResourceKey);
    }
  }
}
