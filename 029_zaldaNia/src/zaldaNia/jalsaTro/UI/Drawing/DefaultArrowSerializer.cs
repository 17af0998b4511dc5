/*
 * Adapts a generic arrow serializer to the ValueSerializer contract by forwarding each conversion
 * query and conversion, unchanged, to one inner ArrowSerializer built for DefaultArrow in the
 * constructor.
 */
using System.Windows.Markup;
using zaldaNia.Support.Utilities;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  sealed class DefaultArrowSerializer : ValueSerializer
  {
    private ValueSerializer serializer;

    public DefaultArrowSerializer()
    {
      // The inner serializer is assigned only here, so all four overrides share this one instance.
      serializer = new ArrowSerializer<IArrowStyle>(typeof(DefaultArrow));
    }

    public override bool CanConvertToString(object value, IValueSerializerContext context)
    {
      return serializer.CanConvertToString(value, context);
    }

    public override string ConvertToString(object o, IValueSerializerContext context)
    {
      return serializer.ConvertToString(o, context);
    }

    public override object ConvertFromString(string value, IValueSerializerContext context)
    {
      return serializer.ConvertFromString(value, context);
    }

    public override bool CanConvertFromString(string value, IValueSerializerContext context)
    {
      return serializer.CanConvertFromString(value, context);
    }
  }
}
