/*
 * ConverterValueSerializer adapts a TypeConverter, always in the invariant culture; the RectD and
 * color serializers only supply their converter. The pen serializer accepts only plain opaque
 * solid pens and writes their color and thickness separated by one blank. The member serializer
 * gets the write or parse context from the value serializer context's services, and its Can
 * methods answer false without that context, because the type part of its text goes through
 * TypeNameResolver. The array serializer joins elements with single blanks and needs its element
 * converter to work in both directions.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Markup;
using System.Windows.Media;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.jalsaTro.GraphML.Parser;
using zaldaNia.jalsaTro.GraphML.Writer;

namespace zaldaNia.jalsaTro.GraphML.Xaml
{
  // The value serializers of the markup serializer context (MarkupSerializerContext): the text
  // form of geometry, colors, pens, static members and arrays in attributes.

  /// <summary>Writes and reads a value as text through a type converter, in the invariant culture.</summary>
  public class ConverterValueSerializer : ValueSerializer
  {
    private readonly TypeConverter converter;

    public ConverterValueSerializer(TypeConverter converter)
    {
      this.converter = converter;
    }

    public override bool CanConvertToString(object value, IValueSerializerContext context)
    {
      // The value is not examined: the answer depends only on whether the converter can produce
      // strings at all.
      return converter.CanConvertTo(typeof(string));
    }

    public override string ConvertToString(object value, IValueSerializerContext context)
    {
      // The invariant culture keeps a number like 1.5 from being written as 1,5 under other locale
      // settings.
      return converter.ConvertToInvariantString(value);
    }

    public override bool CanConvertFromString(string value, IValueSerializerContext context)
    {
      return converter.CanConvertFrom(typeof(string));
    }

    public override object ConvertFromString(string value, IValueSerializerContext context)
    {
      return converter.ConvertFromInvariantString(value);
    }
  }

  public class RectDValueSerializer : ConverterValueSerializer
  {
    public RectDValueSerializer() : base(new RectDConverter())
    {
    }
  }

  public class ColorValueSerializer : ConverterValueSerializer
  {
    public ColorValueSerializer() : base(new ColorConverter())
    {
    }
  }

  /// <summary>A pen of one solid color and defaults otherwise as <c>color thickness</c>; other pens are written as elements.</summary>
  public class PenValueSerializer : ValueSerializer
  {
    public override bool CanConvertToString(object value, IValueSerializerContext context)
    {
      var pen = value as Pen;
      var defaults = new Pen();
      // Besides an opaque SolidColorBrush, every dash, cap, join and miter setting must equal that
      // of a new Pen. This is because ConvertToString writes only color and thickness, and
      // ConvertFromString rebuilds the rest from defaults.
      return pen != null && pen.Brush is SolidColorBrush && ((SolidColorBrush) pen.Brush).Opacity == 1
             && pen.DashStyle == DashStyles.Solid && pen.StartLineCap == defaults.StartLineCap && pen.EndLineCap == defaults.EndLineCap
             && pen.DashCap == defaults.DashCap && pen.LineJoin == defaults.LineJoin && pen.MiterLimit == defaults.MiterLimit;
    }

    public override string ConvertToString(object value, IValueSerializerContext context)
    {
      var pen = (Pen) value;
      // Writes the color's own text plus the invariant thickness, e.g. an opaque red pen of
      // thickness 2.5 gives #FFFF0000 2.5.
      return ((SolidColorBrush) pen.Brush).Color + " " + pen.Thickness.ToString(CultureInfo.InvariantCulture);
    }

    public override bool CanConvertFromString(string value, IValueSerializerContext context)
    {
      // Only the token count is checked: Red 1 passes, while two blanks in a row produce an empty
      // third token and fail.
      return value.Trim().Split(' ').Length == 2;
    }

    public override object ConvertFromString(string value, IValueSerializerContext context)
    {
      string[] parts = value.Trim().Split(' ');
      // ColorConverter accepts named or hex colors; bad color or thickness text makes these calls
      // throw rather than return null.
      var color = (Color) ColorConverter.ConvertFromString(parts[0]);
      return new Pen(new SolidColorBrush(color), double.Parse(parts[1], CultureInfo.InvariantCulture));
    }
  }

  /// <summary>A static member as <c>prefix:Type.Member</c>.</summary>
  public class MemberInfoValueSerializer : ValueSerializer
  {
    public override bool CanConvertToString(object value, IValueSerializerContext context)
    {
      // The write context is required because ConvertToString declares the type's namespace prefix
      // through it.
      return value is MemberInfo && context != null && context.GetService(typeof(IWriteContext)) is IWriteContext;
    }

    public override string ConvertToString(object value, IValueSerializerContext context)
    {
      var member = (MemberInfo) value;
      // The type part comes from TypeNameResolver, e.g. a:Brushes.Red for the static member Red of
      // Brushes when the mapper names types by Type.Name.
      return TypeNameResolver.GetTypeName(member.DeclaringType, (IWriteContext) context.GetService(typeof(IWriteContext))) + "." + member.Name;
    }

    public override bool CanConvertFromString(string value, IValueSerializerContext context)
    {
      return context != null && context.GetService(typeof(IParseContext)) is IParseContext && value.LastIndexOf('.') > 0;
    }

    public override object ConvertFromString(string value, IValueSerializerContext context)
    {
      int dot = value.LastIndexOf('.');
      Type type = TypeNameResolver.ResolveType(value.Substring(0, dot), (IParseContext) context.GetService(typeof(IParseContext)));
      // The text is split at the last dot. Only public static members are looked up and the first
      // match is taken; an unknown type or member throws.
      MemberInfo member = type == null ? null : type.GetMember(value.Substring(dot + 1), BindingFlags.Public | BindingFlags.Static).FirstOrDefault();
      if (member == null)
      {
        throw new GraphMLParseException("Unable to map " + value + " to a static member");
      }
      return member;
    }
  }

  /// <summary>An array as its elements' invariant text, separated by blanks.</summary>
  public class ArrayValueSerializer<T> : ValueSerializer
  {
    /// <summary>
    /// The converter is resolved once per element type T and shared by all instances.
    /// </summary>
    private static readonly TypeConverter converter = TypeDescriptor.GetConverter(typeof(T));

    public override bool CanConvertToString(object value, IValueSerializerContext context)
    {
      // Conversion is required in both directions so that written text can be read back.
      return value is T[] && converter.CanConvertTo(typeof(string)) && converter.CanConvertFrom(typeof(string));
    }

    public override string ConvertToString(object value, IValueSerializerContext context)
    {
      // For example, a double array of 1 and 2.5 gives 1 2.5.
      return string.Join(" ", ((T[]) value).Select(item => converter.ConvertToInvariantString(item)));
    }

    public override bool CanConvertFromString(string value, IValueSerializerContext context)
    {
      return converter.CanConvertFrom(typeof(string));
    }

    public override object ConvertFromString(string value, IValueSerializerContext context)
    {
      // RemoveEmptyEntries tolerates repeated blanks, and an empty string gives an empty array;
      // only blanks separate elements, not tabs.
      return value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(item => (T) converter.ConvertFromInvariantString(item)).ToArray();
    }
  }
}
