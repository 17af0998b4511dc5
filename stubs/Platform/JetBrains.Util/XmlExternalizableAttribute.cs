// Stand-in for the platform's mark of a field or property that is written to XML as an attribute of its object's
// element, with the value it takes when the attribute is missing (null: it keeps its value).
using System;

namespace JetBrains.Util
{
  [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
  public sealed class XmlExternalizableAttribute : Attribute
  {
    public XmlExternalizableAttribute(object defaultValue)
    {
      DefaultValue = defaultValue;
    }

    public object DefaultValue { get; }
  }
}
