using zaldaNia.Canvas.Model;

namespace zaldaNia.jalsaTro.GraphML.Parser
{
  /// <summary>
  /// The creation properties of the graph element being read (<c>CreationPropertyKeys.*</c>:
  /// layout, style, tag, labels, bends, port location): the data handlers of its keys fill them
  /// in before the element factory creates the element with them.
  /// </summary>
  public sealed class GenericObjectParser : DefaultKeyMap<object, object>
  {
  }
}
