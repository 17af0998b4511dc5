// Stand-in for the platform's writing and reading of an object's [XmlExternalizable] fields and properties as
// attributes of an XML element, named as the members, in invariant text.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace JetBrains.Util
{
  public static class XmlExternalizationUtil
  {
    public static void WriteToXml(this XmlElement element, object value)
    {
      foreach (var member in Members(value))
      {
        var memberValue = member is FieldInfo field ? field.GetValue(value) : ((PropertyInfo) member).GetValue(value);
        if (memberValue != null)
          element.SetAttribute(member.Name, Convert.ToString(memberValue, CultureInfo.InvariantCulture));
      }
    }

    public static void ReadFromXml(this XmlElement element, object value)
    {
      foreach (var member in Members(value))
      {
        var type = member is FieldInfo field ? field.FieldType : ((PropertyInfo) member).PropertyType;
        object memberValue;
        if (element.HasAttribute(member.Name))
          memberValue = Convert.ChangeType(element.GetAttribute(member.Name), type, CultureInfo.InvariantCulture);
        else if ((memberValue = member.GetCustomAttribute<XmlExternalizableAttribute>().DefaultValue) == null)
          continue;
        if (member is FieldInfo writable)
          writable.SetValue(value, memberValue);
        else
          ((PropertyInfo) member).SetValue(value, memberValue);
      }
    }

    private static MemberInfo[] Members(object value) =>
      value.GetType().GetMembers(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
        .Where(m => (m is FieldInfo || m is PropertyInfo) && m.IsDefined(typeof(XmlExternalizableAttribute), false)).ToArray();
  }
}
