/*
 * Each parser reads the text of the data element and, for every type but string, trims it and
 * converts it with XmlConvert, so malformed or out-of-range text throws instead of giving a value.
 */
using System.Xml;
using System.Xml.Linq;

namespace zaldaNia.jalsaTro.GraphML.Parser
{
  // The data parsers of the GraphML primitive key types (attr.type string, int, double, float,
  // boolean, long): the text of the data element, in XML Schema form, into the mapper.

  public class StringDataParser<TKey> : MappedDataParser<TKey, string>
  {
    protected override string ParseDataCore(IParseContext context, XObject node)
    {
      // Not trimmed, so whitespace in the text is kept; an empty element gives an empty string.
      return ((XElement) node).Value;
    }
  }

  public class IntDataParser<TKey> : MappedDataParser<TKey, int>
  {
    protected override int ParseDataCore(IParseContext context, XObject node)
    {
      return XmlConvert.ToInt32(((XElement) node).Value.Trim());
    }
  }

  public class DoubleDataParser<TKey> : MappedDataParser<TKey, double>
  {
    protected override double ParseDataCore(IParseContext context, XObject node)
    {
      // XmlConvert accepts the XML Schema forms, so "INF", "-INF" and "NaN" are read as the
      // matching double values.
      return XmlConvert.ToDouble(((XElement) node).Value.Trim());
    }
  }

  public class FloatDataParser<TKey> : MappedDataParser<TKey, float>
  {
    protected override float ParseDataCore(IParseContext context, XObject node)
    {
      return XmlConvert.ToSingle(((XElement) node).Value.Trim());
    }
  }

  public class BooleanDataParser<TKey> : MappedDataParser<TKey, bool>
  {
    protected override bool ParseDataCore(IParseContext context, XObject node)
    {
      // XmlConvert reads "true", "false", "1" and "0"; other text, such as "True", throws.
      return XmlConvert.ToBoolean(((XElement) node).Value.Trim());
    }
  }

  public class LongDataParser<TKey> : MappedDataParser<TKey, long>
  {
    protected override long ParseDataCore(IParseContext context, XObject node)
    {
      return XmlConvert.ToInt64(((XElement) node).Value.Trim());
    }
  }
}
