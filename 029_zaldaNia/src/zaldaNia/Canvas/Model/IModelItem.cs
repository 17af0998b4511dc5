using System.Reflection;
using zaldaNia.Support;

namespace zaldaNia.Canvas.Model
{
  /// <summary>
  /// An item of a model, such as a node, an edge, a port, a label or a bend of a graph: it can be
  /// looked up for its behaviour and carries a tag of the application.
  /// </summary>
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = true)]
  public interface IModelItem : ILookupSource, ITaggable
  {
  }
}
