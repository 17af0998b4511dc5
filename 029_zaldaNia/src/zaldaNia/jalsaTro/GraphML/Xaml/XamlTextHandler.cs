using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Markup;
using System.Xml;
using System.Xml.Linq;
using zaldaNia.jalsaTro.GraphML.Parser;

namespace zaldaNia.jalsaTro.GraphML.Xaml
{
  /// <summary>
  /// Handler for parsing text data in xaml 
  /// </summary>
  public static class XamlTextHandler
  {
    public static void OnParseText(object source, ParseEventArgs args)
    {
      var context = args.Context;
      var node = args.XmlNode;
      if(IsTextData(context, node))
      {
        var c = XmlNodeHelper.GetText(node);
        if (args.TargetType == null || args.TargetType.IsAssignableFrom(typeof(String)))
        {
          args.Result = c; //the attribute value
          return;
        }

        // create converter using XAML's mechanism and serialization context
        // to allow for markup extensions in attributes
        var xc = new ParserServiceProvider(args.Context);
        var converter = ValueSerializer.GetSerializerFor(args.TargetType, xc);
        if(converter != null)
        {
          if (converter.CanConvertFromString(c, xc))
          {
            args.Result = converter.ConvertFromString(c, xc);
            return;
          }    
        }

        // then try to convert using framework infrastructure
        var tc = TypeDescriptor.GetConverter(args.TargetType);
        if (tc != null && tc.CanConvertFrom(xc, typeof(String)))
        {
          args.Result = tc.ConvertFrom(xc, CultureInfo.InvariantCulture, c);
        }
      }
    }

    private static bool IsTextData(IParseContext context, XObject node)
    {
      return node != null && (node.NodeType == XmlNodeType.Text || node.NodeType == XmlNodeType.CDATA);
    }
  }
}
