/*
 * Converts the well-known arrows to and from their names by forwarding all four conversion calls
 * to one SingletonValueSerializer over the IArrow static members of Arrows, created in the
 * constructor.
 */
using System.Windows.Markup;
using zaldaNia.Graph.Styles;

namespace zaldaNia.Support
{
  /// <summary>
  /// Serializes the well known arrows of <see cref="T:zaldaNia.Graph.Styles.Arrows"/> by their names.
  /// </summary>
  internal sealed class ArrowValueSerializer : ValueSerializer
  {
    /// <summary>
    /// Holds the name tables, which that serializer fills lazily on first use, so this one instance
    /// keeps them for later calls.
    /// </summary>
    private ValueSerializer _serializer;

    public ArrowValueSerializer()
    {
      _serializer = new SingletonValueSerializer<IArrow>(typeof(Arrows));
    }

    public override bool CanConvertToString(object value, IValueSerializerContext context)
    {
      return _serializer.CanConvertToString(value, context);
    }

    public override string ConvertToString(object value, IValueSerializerContext context)
    {
      return _serializer.ConvertToString(value, context);
    }

    public override object ConvertFromString(string value, IValueSerializerContext context)
    {
      return _serializer.ConvertFromString(value, context);
    }

    public override bool CanConvertFromString(string value, IValueSerializerContext context)
    {
      return _serializer.CanConvertFromString(value, context);
    }
  }
}
