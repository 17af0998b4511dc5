/*
 * Writes an item as XAML markup into the GraphML output. The item is first converted to a markup
 * extension if its converter allows that. It is then saved by the WPF XamlWriter inside a
 * temporary Container element, and the first child of that container is passed to the writer as a
 * fragment.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Markup;
using System.Xml;
using System.Xml.Linq;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.GraphML.Writer;

namespace zaldaNia.jalsaTro.GraphML.Xaml
{
  /// <summary>
  /// A Xaml writer that serializes a given object to Xml.
  /// </summary>
  public sealed class XamlItemSerializer : ItemSerializer
  {
    static readonly XNamespace options = XNamespace.Get("http://schemas.microsoft.com/winfx/2006/xaml/presentation/options");
      
    protected override void WriteItem(IWriteContext context, [CanBeNull] object item)
    {
      try {
        var sb = new StringBuilder();
        var xw = XmlWriter.Create(sb);
        xw.WriteStartElement("Container");
        var converter = item != null ? TypeDescriptor.GetConverter(item, true) : null;
        var typeDesriptorContext = new GraphMLWriteContextServiceProvider(context);

        // if the type supports converting to a markup extension
        // to actually save its construction process
        if (converter != null && converter.CanConvertTo(typeDesriptorContext, typeof(MarkupExtension)))
        {
          item = converter.ConvertTo(typeDesriptorContext, CultureInfo.InvariantCulture, item, typeof(MarkupExtension));
        }

        var sm = new XamlDesignerSerializationManager(xw)
        {
          XamlWriterMode = XamlWriterMode.Expression
        };

        // A null item writes nothing, and the opened Container element is simply discarded along
        // with the builder.
        if (item != null)
        {
          System.Windows.Markup.XamlWriter.Save(item, sm);

          xw.WriteEndDocument();
          xw.Close();

          var s = sb.ToString();
          var reader = new StringReader(s);
          var doc = XDocument.Load(reader);

          var frozen = false;
          var citem = item as Freezable;
          if (citem != null && citem.IsFrozen)
          {
            frozen = true;
          }

          XElement root = doc.Root;
          XElement el = root.FirstNode as XElement;
          // A frozen Freezable gets the presentation-options Freeze attribute set to true, so its
          // frozen state is recorded in the emitted markup.
          if (frozen)
          {
            el.SetAttributeValue(options + "Freeze", XmlConvert.ToString(true));
          }

          doc = new XDocument(el);
          context.Writer.WriteFragment(doc);
        }
      }
      catch (Exception ate)
      {
        // Any failure, including one during conversion or XamlWriter.Save, surfaces as a
        // GraphMLWriteException that carries the original exception as its inner exception.
        throw new GraphMLWriteException("Error writing Xaml Content", ate);
      }
    }
  }
}
