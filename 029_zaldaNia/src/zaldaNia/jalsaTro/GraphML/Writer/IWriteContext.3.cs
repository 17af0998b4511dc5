/*
 * Declares the contracts of the GraphML write side. An id generator names graph items, and a
 * chaining writer returns itself from most calls. The write context carries the object stack, the
 * writer and the graph being written. Key writers are ordered by precedence, a namespace manager
 * tracks prefixes in nested scopes, and two providers return type converters and value serializers
 * for either a write or a parse context. Because the provider overloads accept an IParseContext,
 * the writer namespace is coupled to the parser namespace.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Markup;
using System.Xml.Linq;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.GraphML.Parser;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.GraphML.Writer
{
  /// <summary>
  /// The precedence of a key writer.
  /// </summary>
  public enum WritePrecedence
  {
    /// <summary>
    /// The values sort numerically, so ordering writers by this value runs BeforeChildren (-10)
    /// before Default (0) before AfterChildren (10).
    /// </summary>
    BeforeChildren = -10,
    Default = 0,
    AfterChildren = 10
  }

  /// <summary>
  /// Generates the ids of written elements.
  /// </summary>
  public interface IIdGenerator
  {
    /// <summary>
    /// Each method returns the id string for one kind of item and receives the current write
    /// context alongside it.
    /// </summary>
    string GetGraphId(IGraph graph, IWriteContext context);
    string GetNodeId(INode node, IWriteContext context);
    string GetEdgeId(IEdge edge, IWriteContext context);
    string GetPortId(IPort port, IWriteContext context);
  }

  /// <summary>
  /// Writes the GraphML output.
  /// </summary>
  public interface IGraphMLWriter
  {
    /// <summary>
    /// Methods that return IGraphMLWriter allow chained calls such as
    /// WriteStartElement(...).WriteAttribute(...).WriteEndElement().
    /// </summary>
    [NotNull]
    IGraphMLWriter WriteComment([NotNull] string comment);
    void WriteEndDocument();
    [NotNull]
    IGraphMLWriter WriteStartElement([CanBeNull] string prefix, [NotNull] string localName, [CanBeNull] string ns);
    [NotNull]
    IGraphMLWriter WriteStartElement([NotNull] string localName, [CanBeNull] string ns);
    [NotNull]
    IGraphMLWriter WriteAttribute([CanBeNull] string prefix, [NotNull] string localName, [CanBeNull] string ns, [NotNull] string value);
    /// <summary>
    /// This writes a whole XDocument fragment into the output at the current position.
    /// </summary>
    [NotNull]
    IGraphMLWriter WriteFragment([NotNull] XDocument fragment);
    [NotNull]
    IGraphMLWriter WriteProcessingInstruction([NotNull] string target, [NotNull] string data);
    [NotNull]
    IGraphMLWriter WriteCData([NotNull] string content);
    [NotNull]
    IGraphMLWriter WriteEndElement();
    /// <summary>
    /// Unlike the other chaining methods, this one carries no NotNull annotation.
    /// </summary>
    IGraphMLWriter WriteStartDocument();
    /// <summary>
    /// Flush has no return value, so it ends a call chain.
    /// </summary>
    void Flush();

    /// <summary>
    /// Gets the namespace manager.
    /// </summary>
    [NotNull]
    INamespaceManager NamespaceManager { get; }

    [NotNull]
    IGraphMLWriter WriteString([NotNull] string s);
  }

  /// <summary>
  /// The context of a write process.
  /// </summary>
  public interface IWriteContext : ILookupSource
  {
    /// <summary>
    /// The stack of objects being written. CurrentObject may be null even though the stack itself
    /// is never null.
    /// </summary>
    [NotNull]
    IListEnumerable<object> ObjectStack { get; }

    [CanBeNull]
    object CurrentObject { get; }

    [NotNull]
    WriteEventRegistry WriteEvents { get; }

    [NotNull]
    IGraphMLWriter Writer { get; }

    [NotNull]
    IGraph Graph { get; }

    /// <summary>
    /// Reads a context value; a key that is not set yields the default.
    /// </summary>
    T GetContextValue<T>([NotNull] PropertyKey<T> key);

    /// <summary>
    /// A context is passed explicitly, so serialization can run under a context other than the one
    /// it is called on.
    /// </summary>
    void Serialize<T>([NotNull] IWriteContext context, T item);
  }

  /// <summary>
  /// Provides type converters.
  /// </summary>
  public interface ITypeConverterProvider
  {
    /// <summary>
    /// Two overloads are provided, one for writing and one for parsing, so a single provider can
    /// supply converters in both directions.
    /// </summary>
    [CanBeNull]
    TypeConverter GetTypeConverter([NotNull] IWriteContext context, PropertyInfo descriptor, object subject, Type destinationType, ITypeDescriptorContext descriptorContext);
    [CanBeNull]
    TypeConverter GetTypeConverter([NotNull] IParseContext context, PropertyInfo descriptor, object subject, Type destinationType, ITypeDescriptorContext descriptorContext);
  }

  /// <summary>
  /// Serializes an object.
  /// </summary>
  public interface IItemSerializer
  {
    void Serialize([NotNull] IWriteContext context, [CanBeNull] object subject);
  }

  /// <summary>
  /// Writes a GraphML key.
  /// </summary>
  public interface IKeyWriter
  {
    /// <summary>
    /// This value uses the WritePrecedence ordering described above.
    /// </summary>
    WritePrecedence Precedence { get; }

    [NotNull]
    IEnumerable<XmlAttributeInfo> KeyDefinitionAttributes { get; }

    [NotNull]
    IEnumerable<XmlAttributeInfo> DataTagAttributes { get; }

    /// <summary>
    /// ShouldWriteKey decides whether the key is emitted. The start and content methods then write
    /// the key definition.
    /// </summary>
    bool ShouldWriteKey([NotNull] IWriteContext ctx);
    void WriteKeyDefinitionStart([NotNull] IWriteContext ctx);
    void WriteKeyDefinitionContent([NotNull] IWriteContext ctx);
  }

  /// <summary>
  /// Manages the XML namespaces of the output.
  /// </summary>
  public interface IXmlNamespaceManager
  {
    [CanBeNull]
    string GetPrefixOfNamespace([NotNull] string ns);
    [CanBeNull]
    string GetNamespaceOfPrefix([NotNull] string prefix);
    [NotNull]
    string GetOrCreatePrefix([NotNull] string ns);
    void AddNamespace([NotNull] string nsUri, [NotNull] string prefix);
    /// <summary>
    /// PushScope and PopScope are paired. Prefixes added in between through AddNamespace belong to
    /// that scope.
    /// </summary>
    void PushScope();
    void PopScope();
    /// <summary>
    /// Global namespaces are kept separately from scoped ones and are exposed through
    /// GlobalNamespaces.
    /// </summary>
    void AddGlobalNamespace([NotNull] string nsUri, [NotNull] string prefix);

    IDictionary<string, string> GlobalNamespaces { get; }
  }

  /// <summary>
  /// Provides value serializers.
  /// </summary>
  public interface IValueSerializerProvider
  {
    /// <summary>
    /// As with converters, there is one overload per direction. Only the parse overload receives a
    /// destination type.
    /// </summary>
    [CanBeNull]
    ValueSerializer GetValueSerializer([NotNull] IWriteContext context, PropertyInfo descriptor, object subject, IValueSerializerContext serializerContext);
    [CanBeNull]
    ValueSerializer GetValueSerializer([NotNull] IParseContext context, PropertyInfo descriptor, object subject, Type destinationType, IValueSerializerContext serializerContext);
  }
}
