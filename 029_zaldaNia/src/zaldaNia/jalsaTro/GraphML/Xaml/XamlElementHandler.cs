/*
 * Parse handler that turns an element node into an object through XamlReader and stores it as the
 * event's Result. Null or non-element nodes leave the event untouched.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using zaldaNia.jalsaTro.GraphML.Parser;
using zaldaNia.jalsaTro.GraphML.Writer;

namespace zaldaNia.jalsaTro.GraphML.Xaml
{
  /// <summary>
  /// Handler for parsing xaml elements
  /// </summary>
  public static class XamlElementHandler
  {
    public static void OnParseElement(object source, ParseEventArgs args)
    {
      var context = args.Context;
      var node = args.XmlNode;

      if (IsXamlDataAvailable(context, node))
      {
        args.Result = DeserializeXaml(context, node);
      }
    }

    private static object DeserializeXaml(IParseContext context, XObject node)
    {
      var reader = new XamlReader();
      try
      {
        return reader.Deserialize(context, node);
      }
      catch (Exception)
      {
        // When the IgnoreXamlDeserializationErrors context value is true, any failure yields a
        // null Result, and setting it still marks the event as handled.
        if (context.GetContextValue<bool>(SerializationProperties.IgnoreXamlDeserializationErrors))
        {
          return null;
        }
        throw;
      }
    }

    private static bool IsXamlDataAvailable(IParseContext context, XObject node)
    {
      return node != null && node.NodeType == XmlNodeType.Element;
    }
  }
}
