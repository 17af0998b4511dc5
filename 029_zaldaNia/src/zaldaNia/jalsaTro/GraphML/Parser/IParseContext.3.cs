using System.Xml.Linq;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.GraphML.Parser
{
  /// <summary>
  /// The keys of the creation properties.
  /// </summary>
  public static class CreationPropertyKeys
  {
    /// <summary>
    /// Each key is prefixed with the class name, so they cannot collide with other string keys in
    /// the same property bag.
    /// </summary>
    public const string IsGroupNode = "CreationPropertyKeys.IsGroupNode";
    public const string Labels = "CreationPropertyKeys.Labels";
    public const string Layout = "CreationPropertyKeys.Layout";
    public const string Style = "CreationPropertyKeys.Style";
    public const string Tag = "CreationPropertyKeys.Tag";
    public const string Bends = "CreationPropertyKeys.Bends";
    public const string PortLocationModelParameter = "CreationPropertyKeys.PortLocationModelParameter";
  }

  /// <summary>
  /// The context of a parse process.
  /// </summary>
  public interface IParseContext : ILookupSource
  {
    /// <summary>
    /// Gets the stack of the objects being parsed.
    /// </summary>
    [NotNull]
    IListEnumerable<object> ObjectStack { get; }

    /// <summary>
    /// Gets the object being parsed.
    /// </summary>
    [CanBeNull]
    object CurrentObject { get; }

    /// <summary>
    /// Gets the parse events.
    /// </summary>
    [NotNull]
    ParseEventRegistry ParseEvents { get; }

    /// <summary>
    /// Gets the graph being parsed.
    /// </summary>
    [NotNull]
    IGraph Graph { get; }

    /// <summary>
    /// Returns the value for the given key.
    /// </summary>
    T GetContextValue<T>([NotNull] PropertyKey<T> key);

    /// <summary>
    /// Deserializes the given node.
    /// </summary>
    T Deserialize<T>([NotNull] IParseContext context, [NotNull] XObject targetNode);
  }

  /// <summary>
  /// Handles the parsing of a node.
  /// </summary>
  public interface IParseHandler
  {
    /// <summary>
    /// Gets the precedence of this handler.
    /// </summary>
    ParsePrecedence Precedence { get; }

    /// <summary>
    /// Parses the given node.
    /// </summary>
    void ParseNode(IParseContext context, XObject node);

    /// <summary>
    /// Applies the default value.
    /// </summary>
    void ApplyDefault(IParseContext context);
  }

  /// <summary>
  /// Deserializes a node.
  /// </summary>
  public interface IDeserializer
  {
    /// <summary>
    /// Deserializes the given node.
    /// </summary>
    object Deserialize(IParseContext context, XObject node);
  }

  /// <summary>
  /// The precedence of a parse handler.
  /// </summary>
  public enum ParsePrecedence
  {
    /// <summary>
    /// Handlers run in ascending order; First and Last use the int range ends, so no other value
    /// can sort before or after them.
    /// </summary>
    First = int.MinValue,
    /// <summary>
    /// The gap of 10 between named steps leaves room for custom precedences in between.
    /// </summary>
    BeforeOwner = -20,
    BeforeChildren = -10,
    Default = 0,
    AfterChildren = 10,
    AfterOwner = 20,
    Last = int.MaxValue
  }

  /// <summary>
  /// Registers the ids of parsed elements.
  /// </summary>
  public interface IElementIdRegistrar
  {
    /// <summary>
    /// There is one overload for each element kind, so the registered id is bound to the element's
    /// own kind.
    /// </summary>
    void RegisterId([NotNull] IGraphModel graph, [NotNull] string id, [NotNull] IParseContext context);
    void RegisterId([NotNull] INode node, [NotNull] string id, [NotNull] IParseContext context);
    void RegisterId([NotNull] IEdge edge, [NotNull] string id, [NotNull] IParseContext context);
    void RegisterId([NotNull] IPort port, [NotNull] string id, [NotNull] IParseContext context);
  }

  /// <summary>
  /// Finds parsed elements by their ids.
  /// </summary>
  public interface IElementLookup
  {
    /// <summary>
    /// Each lookup returns null when no element with that id has been registered.
    /// </summary>
    [CanBeNull]
    INode FindNode([NotNull] IParseContext context, [NotNull] string id);
    [CanBeNull]
    IGraphModel FindGraph([NotNull] IParseContext context, [NotNull] string id);
    /// <summary>
    /// A port id is resolved together with the id of its owner, so the same port id may appear
    /// under different owners.
    /// </summary>
    [CanBeNull]
    IPort FindPort([NotNull] IParseContext context, [NotNull] string ownerId, [NotNull] string id);
    [CanBeNull]
    IEdge FindEdge([NotNull] IParseContext context, [NotNull] string id);
  }

  /// <summary>
  /// Creates the elements of the parsed graph.
  /// </summary>
  public interface IElementFactory
  {
    /// <summary>
    /// Each factory method must return a new element; null results are not permitted.
    /// </summary>
    [NotNull]
    INode CreateNode([NotNull] IParseContext context);
    /// <summary>
    /// The ports may be null while the nodes may not, so an edge can be created without explicit
    /// ports.
    /// </summary>
    [NotNull]
    IEdge CreateEdge([NotNull] IParseContext context, [NotNull] INode sourceNode, [CanBeNull] IPort sourcePort, [NotNull] INode targetNode, [CanBeNull] IPort targetPort);
    [NotNull]
    IPort CreatePort([NotNull] IParseContext context, [NotNull] IPortOwner portOwner);
  }
}
