using System;
using System.Xml.Linq;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.GraphML.Parser
{
  /// <summary>
  /// Specialized <see cref="MappedDataParser{TKey,TData}"/> that hands the parsing of values to a
  /// <see cref="Deserializer"/> delegate or, if none is set, to the parse context.
  /// </summary>
  /// <typeparam name="TKey">The key type.</typeparam>
  /// <typeparam name="TValue">The type of custom data this parser parses.</typeparam>
  public class DelegatingDataParser<TKey, TValue> : MappedDataParser<TKey, TValue>
  {
    /// <summary>
    /// When set, this delegate replaces context deserialization; it must set Handled or parsing
    /// fails.
    /// </summary>
    private EventHandler<ParseEventArgs> deserializer;
    private Type deserializerTargetType;
    private bool useParentElementForDeserialization;

    /// <summary>
    /// Whether the parent element should be used for deserialization. 
    /// </summary>
    /// <remarks>
    /// If this property is enabled, <see cref="GetDeserializationXmlNode"/> returns the given node itself,
    /// otherwise it returns the first child of the node that is neither a comment nor a processing instruction.
    /// </remarks>
    public bool UseParentElementForDeserialization
    {
      get { return useParentElementForDeserialization; }
      set { useParentElementForDeserialization = value; }
    }

    /// <summary>
    /// Initializes this instance with no deserializer.
    /// </summary>
    public DelegatingDataParser() : this(null, typeof (TValue))
    {
    }

    /// <summary>
    /// Initializes this instance with the specified deserializer method.
    /// </summary>
    public DelegatingDataParser([CanBeNull] EventHandler<ParseEventArgs> deserializer)
      : this(deserializer, null)
    {
    }

    /// <summary>
    /// Initializes this instance with the specified deserializer method and the given target type.
    /// </summary>
    public DelegatingDataParser([CanBeNull] EventHandler<ParseEventArgs> deserializer, [CanBeNull] Type deserializerTargetType)
    {
      this.deserializer = deserializer;
      this.deserializerTargetType = deserializerTargetType;
    }

    /// <summary>
    /// The delegate that will get called for deserialization requests.
    /// </summary>
    public EventHandler<ParseEventArgs> Deserializer
    {
      get { return deserializer; }
      set { deserializer = value; }
    }

    /// <summary>
    /// The target type for the deserialization.
    /// </summary>
    public Type DeserializerTargetType
    {
      get { return deserializerTargetType; }
      set { deserializerTargetType = value; }
    }

    protected override TValue ParseDataCore(IParseContext context, System.Xml.Linq.XObject node)
    {
      // A data element with no usable child is deserialized as empty text instead of null.
      XObject deserializationXmlNode = GetDeserializationXmlNode(context, node) ?? new XText(string.Empty);

      XObject actualNode = deserializationXmlNode;

      if (deserializer != null)
      {
        ParseEventArgs e = new ParseEventArgs(context, actualNode, deserializerTargetType);
        deserializer(this, e);
        if (e.Handled)
        {
          // The cast throws InvalidCastException when the handler's result is not a TValue; a null
          // result is only allowed for reference or nullable types.
          return (TValue) e.Result;
        }
        else
        {
          // An unhandled request is a parse error even if Result was set.
          throw new GraphMLParseException("Could not deserialize " + node);
        }
      }

      // Only reached when no delegate is set.
      return context.Deserialize<TValue>(context, actualNode);
    }

    /// <summary>
    /// Returns the actual node that will get passed to deserialization depending
    /// on whether parent elements or child elements should be used for deserialization.
    /// </summary>
    [CanBeNull]
    protected virtual XObject GetDeserializationXmlNode([NotNull] IParseContext context, [NotNull] XObject node)
    {
      // Hands over the data element itself, which suits values written as attributes or mixed
      // content.
      if (useParentElementForDeserialization)
      {
        return node;
      }
      else
      {
        // skip comments and processing instructions
        foreach (XNode child in XmlNodeHelper.GetChildNodes((XElement) node))
        {
          if (child.NodeType != System.Xml.XmlNodeType.Comment)
          {
            XObject xObject = child;
            if (xObject.NodeType != System.Xml.XmlNodeType.ProcessingInstruction)
            {
              // Text nodes count as well, so a plain value yields its XText and not a child
              // element.
              return xObject;
            }
          }
        }
        return null;
      }
    }
  }
}
