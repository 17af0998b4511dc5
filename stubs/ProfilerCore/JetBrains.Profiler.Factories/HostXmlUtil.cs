// Stand-in for the profiler's helpers that write objects to child elements of an XML element, alone or as a list, and
// read them back.
using System;
using System.Collections.Generic;
using System.Xml;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.Profiler.Factories
{
  public static class HostXmlUtil
  {
    /// <summary>The object read from the child element of the tag; null when there is none.</summary>
    public static T ReadFromXml<T>(IHostXmlResurrector hostXmlResurrector, XmlElement element, string tag) where T : class, IHostXmlExternalizable, new()
    {
      if (!(element[tag] is XmlElement child))
        return null;
      var value = new T();
      value.ReadFromXml(hostXmlResurrector, child);
      return value;
    }

    /// <summary>Writes the object to a new child element of the tag; nothing for null.</summary>
    public static void WriteToXml(this XmlElement element, IHostXmlExternalizable value, string tag)
    {
      if (value != null)
        value.WriteToXml((XmlElement) element.AppendChild(element.OwnerDocument.CreateElement(tag)));
    }

    /// <summary>The objects read from the item elements of the list's child element; an item that fails to read is
    /// logged and left out.</summary>
    public static IList<T> ReadArrayFromXml_SkipFailed<T>(IHostXmlResurrector hostXmlResurrector, XmlElement element, string listTag, string itemTag) where T : IHostXmlExternalizable, new()
    {
      var values = new List<T>();
      if (!(element[listTag] is XmlElement list))
        return values;
      foreach (XmlNode node in list.ChildNodes)
      {
        if (!(node is XmlElement item) || item.Name != itemTag)
          continue;
        try
        {
          var value = new T();
          value.ReadFromXml(hostXmlResurrector, item);
          values.Add(value);
        }
        catch (Exception exception)
        {
          Logger.LogExceptionSilently(exception);
        }
      }
      return values;
    }

    /// <summary>Writes the objects as item elements of a new child element of the list's tag.</summary>
    public static void WriteArrayToXml<T>(XmlElement element, IEnumerable<T> values, string listTag, string itemTag) where T : IHostXmlExternalizable
    {
      var list = (XmlElement) element.AppendChild(element.OwnerDocument.CreateElement(listTag));
      foreach (var value in values)
        value.WriteToXml((XmlElement) list.AppendChild(element.OwnerDocument.CreateElement(itemTag)));
    }
  }
}
