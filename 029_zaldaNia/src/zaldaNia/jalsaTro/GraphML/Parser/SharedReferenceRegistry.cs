using System.Collections.Generic;
using System.Xml.Linq;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.GraphML.Parser
{
  /// <summary>
  /// The shared objects of the document being read, by reference id. A shared object is read
  /// when it is first asked for, so shared objects may refer to each other in any order; the
  /// resolve handlers of the <see cref="GraphMLIOHandler"/> come first (override) and last
  /// (references that the document does not hold).
  /// </summary>
  public class SharedReferenceRegistry
  {
    private readonly GraphMLIOHandler handler;
    private readonly Dictionary<string, object> values = new Dictionary<string, object>();
    private readonly Dictionary<string, KeyValuePair<IParseContext, XElement>> pending = new Dictionary<string, KeyValuePair<IParseContext, XElement>>();

    public SharedReferenceRegistry([NotNull] GraphMLIOHandler handler)
    {
      this.handler = handler;
    }

    /// <summary>Adds the markup of the shared object <paramref name="id"/>, read when first asked for.</summary>
    public void Add([NotNull] IParseContext context, [NotNull] string id, [NotNull] XElement element)
    {
      pending[id] = new KeyValuePair<IParseContext, XElement>(context, element);
    }

    /// <summary>The object that <paramref name="id"/> stands for.</summary>
    public object Resolve([NotNull] IParseContext context, [NotNull] string id)
    {
      object value;
      if (handler.TryResolveOverride(context, id, out value) || values.TryGetValue(id, out value))
      {
        return value;
      }
      KeyValuePair<IParseContext, XElement> entry;
      if (pending.TryGetValue(id, out entry))
      {
        pending.Remove(id);
        value = entry.Key.Deserialize<object>(entry.Key, entry.Value);
        values[id] = value;
        return value;
      }
      if (handler.TryResolveReference(context, id, out value))
      {
        return value;
      }
      throw new GraphMLParseException("Unresolved reference " + id);
    }
  }
}
