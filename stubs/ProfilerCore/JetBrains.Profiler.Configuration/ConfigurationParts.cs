// Stand-in for the profiler's handling of the parts of a configuration (target, measurement, host and core options):
// their settings are written and read back (plain ones, nested parts and lists of parts), compared and copied; the
// plain settings (text, numbers, flags, enums, versions) are described.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace JetBrains.Profiler.Configuration
{
  internal static class ConfigurationParts
  {
    public static IEnumerable<PropertyInfo> PlainSettings(object part) =>
      part.GetType().GetProperties().Where(p => p.CanRead && p.CanWrite && IsPlain(Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType));

    private static bool IsPlain(Type type) => type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(Version);

    public static string ToText(object value) => Convert.ToString(value, CultureInfo.InvariantCulture);

    /// <summary>Writes the part's settings that have a value to the element: a plain one as an attribute, a nested part
    /// as a child element of the setting's name with its own settings, a list of parts as a child element of the
    /// setting's name with an element of each item's class name.</summary>
    public static void Write(XmlElement element, object part)
    {
      foreach (var setting in part.GetType().GetProperties().Where(p => p.CanRead && p.CanWrite))
      {
        var value = setting.GetValue(part);
        if (value == null)
          continue;
        if (IsPlain(Nullable.GetUnderlyingType(setting.PropertyType) ?? setting.PropertyType))
        {
          element.SetAttribute(setting.Name, ToText(value));
          continue;
        }
        var child = AppendElement(element, setting.Name);
        if (value is Array items)
          foreach (var item in items)
            Write(AppendElement(child, item.GetType().Name), item);
        else
          Write(child, value);
      }
    }

    /// <summary>Sets the part's settings from the element as Write writes them, and gives the part back; attributes and
    /// elements that name no setting are passed over.</summary>
    public static object Read(XmlElement element, object part)
    {
      foreach (XmlAttribute attribute in element.Attributes)
      {
        var setting = part.GetType().GetProperty(attribute.Name);
        if (setting == null)
          continue;
        var type = Nullable.GetUnderlyingType(setting.PropertyType) ?? setting.PropertyType;
        setting.SetValue(part, type.IsEnum ? Enum.Parse(type, attribute.Value) : type == typeof(Version) ? Version.Parse(attribute.Value) : Convert.ChangeType(attribute.Value, type, CultureInfo.InvariantCulture));
      }
      foreach (var child in element.ChildNodes.OfType<XmlElement>())
      {
        var setting = part.GetType().GetProperty(child.Name);
        if (setting == null)
          continue;
        var itemType = setting.PropertyType.GetElementType();
        if (itemType == null)
        {
          setting.SetValue(part, Read(child, Activator.CreateInstance(setting.PropertyType)));
          continue;
        }
        var items = child.ChildNodes.OfType<XmlElement>().Select(item => Read(item, Activator.CreateInstance(itemType))).ToArray();
        var array = Array.CreateInstance(itemType, items.Length);
        Array.Copy(items, array, items.Length);
        setting.SetValue(part, array);
      }
      return part;
    }

    private static XmlElement AppendElement(XmlElement parent, string name) => (XmlElement) parent.AppendChild(parent.OwnerDocument.CreateElement(name));

    /// <summary>A new part of the same kind with the same settings.</summary>
    public static T Copy<T>(T part) where T : class
    {
      if (part == null)
        return null;
      var copy = (T) Activator.CreateInstance(part.GetType());
      foreach (var property in part.GetType().GetProperties().Where(p => p.CanRead && p.CanWrite))
        property.SetValue(copy, property.GetValue(part));
      return copy;
    }

    /// <summary>One main description for each plain setting that has a value, named in words ("File name").</summary>
    public static IEnumerable<DescriptionProperty> Describe(object part)
    {
      if (part == null)
        return Enumerable.Empty<DescriptionProperty>();
      return PlainSettings(part).Select(p => new {Property = p, Value = p.GetValue(part)}).Where(x => x.Value != null).Select(x =>
        new DescriptionProperty(IdOf(part.GetType(), x.Property.Name), Words(x.Property.Name), x.Value, new[] {ToText(x.Value)}, DescriptionPropertyFlags.Main)).ToList();
    }

    private static Guid IdOf(Type type, string name)
    {
      using (var md5 = MD5.Create())
        return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(type.FullName + "." + name)));
    }

    private static string Words(string name)
    {
      var words = Regex.Replace(name, "(?<=[a-z])(?=[A-Z])", " ").ToLowerInvariant();
      return char.ToUpperInvariant(words[0]) + words.Substring(1);
    }
  }
}
