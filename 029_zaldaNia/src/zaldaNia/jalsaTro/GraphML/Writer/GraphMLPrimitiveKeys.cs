/*
 * Each class fixes the value type of MappedKeyDefinition and overrides only WriteValueCore; the
 * base constructor receives the key name. XmlConvert produces culture-independent text, so a
 * double 1.5 is written as 1.5 in every locale.
 */
using System.Xml;

namespace zaldaNia.jalsaTro.GraphML.Writer
{
  // The key writers of the GraphML primitive key types (attr.type string, int, double, float,
  // boolean, long): the value is written as the text of the data element, in XML Schema form.

  public class GraphMLStringKey<TKey> : MappedKeyDefinition<TKey, string>
  {
    public GraphMLStringKey(string name) : base(name)
    {
    }

    protected override void WriteValueCore(IWriteContext context, string data)
    {
      // A null string writes no text, which leaves the data element empty.
      if (data != null) context.Writer.WriteString(data);
    }
  }

  public class GraphMLIntegerKey<TKey> : MappedKeyDefinition<TKey, int>
  {
    public GraphMLIntegerKey(string name) : base(name)
    {
    }

    protected override void WriteValueCore(IWriteContext context, int data)
    {
      context.Writer.WriteString(XmlConvert.ToString(data));
    }
  }

  public class GraphMLDoubleKey<TKey> : MappedKeyDefinition<TKey, double>
  {
    public GraphMLDoubleKey(string name) : base(name)
    {
    }

    protected override void WriteValueCore(IWriteContext context, double data)
    {
      // Special values use the XML Schema spelling, so positive infinity is written as INF rather
      // than the .NET text Infinity.
      context.Writer.WriteString(XmlConvert.ToString(data));
    }
  }

  public class GraphMLFloatKey<TKey> : MappedKeyDefinition<TKey, float>
  {
    public GraphMLFloatKey(string name) : base(name)
    {
    }

    protected override void WriteValueCore(IWriteContext context, float data)
    {
      context.Writer.WriteString(XmlConvert.ToString(data));
    }
  }

  public class GraphMLBooleanKey<TKey> : MappedKeyDefinition<TKey, bool>
  {
    public GraphMLBooleanKey(string name) : base(name)
    {
    }

    protected override void WriteValueCore(IWriteContext context, bool data)
    {
      // Booleans are written in lowercase, as true or false, which is the form XML Schema expects.
      context.Writer.WriteString(XmlConvert.ToString(data));
    }
  }

  public class GraphMLLongKey<TKey> : MappedKeyDefinition<TKey, long>
  {
    public GraphMLLongKey(string name) : base(name)
    {
    }

    protected override void WriteValueCore(IWriteContext context, long data)
    {
      context.Writer.WriteString(XmlConvert.ToString(data));
    }
  }
}
