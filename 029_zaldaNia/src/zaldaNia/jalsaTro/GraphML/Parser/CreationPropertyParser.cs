using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;

namespace zaldaNia.jalsaTro.GraphML.Parser
{
  /// <summary>
  /// Reads the data of a key into a creation property (<see cref="GenericObjectParser"/>) of the
  /// element being read, which the element factory then creates the element with.
  /// </summary>
  public class CreationPropertyParser<TKey, TData> : DelegatingDataParser<TKey, TData>
  {
    private readonly string creationPropertyKey;

    public CreationPropertyParser(ProcessingPrecedence precedence, [NotNull] string creationPropertyKey)
    {
      this.creationPropertyKey = creationPropertyKey;
      Precedence = precedence;
      // a default is a creation property of every element without data, never compared with a map
      OverrideDefaultValue = true;
    }

    protected override void SetValue(IParseContext context, TKey key, TData data)
    {
      var properties = LookupExtensions.Get<GenericObjectParser>(context);
      if (properties != null)
      {
        properties[creationPropertyKey] = data;
      }
    }
  }
}
