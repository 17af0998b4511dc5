/*
 * Converts WPF pens and enum values to and from the strings used in XAML. A pen is first matched
 * against the static members of zaldaNia.Controls.Pens, and otherwise written as a bare color only
 * when a 1-thick pen with default settings can be rebuilt from that color alone. Enum conversion
 * fills three lookup caches per enum type on first use, from a TypeMetadataProvider taken from the
 * serializer context. Those caches are supplied by the constructor's caller, so several instances
 * can share them, and parsed or formatted combinations are added to them as they are met.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Markup;
using zaldaNia.Canvas;
using zaldaNia.Controls;
using zaldaNia.Controls.Input;
using zaldaNia.Geometry;
using zaldaNia.GraphML;
using zaldaNia.Graph;
using zaldaNia.Graph.Animations;
using zaldaNia.Graph.LabelModels;
using zaldaNia.Graph.Styles;
using zaldaNia.Styles;
using zaldaNia.Utils;

namespace Serialization
{
sealed class PenValueSerializer : ValueSerializer
{
    // We want to use the predefined Pens for the "standard" Pens.
    private static readonly StaticMemberValueSerializer<Pen> standardPensSerializer;

    // To convert the simple colored pens we need to do some real work.
    private static readonly ColorValueSerializer colorSerializer;

    /// <summary>
    /// The helpers are built once per process; the static-member serializer is the one checked
    /// first in every conversion, so named pens take priority.
    /// </summary>
    static PenValueSerializer()
    {
        colorSerializer = new ColorValueSerializer();
        standardPensSerializer = new StaticMemberValueSerializer<Pen>(typeof(zaldaNia.Controls.Pens));
    }

    /// <summary>
    /// A pen counts as writable only if ConvertFromString would rebuild an equal pen: a named pen,
    /// or an unanimated solid-brush pen whose thickness, join, miter limit, caps and dash style all
    /// equal the WPF defaults that new Pen(brush, 1) produces.
    /// </summary>
    public override bool CanConvertToString(object value, IValueSerializerContext context)
    {
        Pen pen = (Pen)value;
        if (standardPensSerializer.CanConvertToString(value, context))
        {
            return true;
        }
        if (pen.Thickness != 1d)
        {
            return false;
        }
        SolidColorBrush solidColorBrush = pen.Brush as SolidColorBrush;
        if (solidColorBrush == null
            || pen.LineJoin != PenLineJoin.Miter
            || pen.MiterLimit != 10d
            || pen.StartLineCap != PenLineCap.Flat
            || pen.EndLineCap != PenLineCap.Flat
            || pen.DashCap != PenLineCap.Flat
            || pen.DashStyle != DashStyles.Solid
            || pen.HasAnimatedProperties)
        {
            return false;
        }
        return colorSerializer.CanConvertToString(solidColorBrush.Color, context);
    }

    public override string ConvertToString(object value, IValueSerializerContext context)
    {
        Pen pen = (Pen)value;
        if (standardPensSerializer.CanConvertToString(pen, context))
        {
            return standardPensSerializer.ConvertToString(pen, context);
        }
        // Repeats the checks in CanConvertToString so the two agree; the property pattern on Brush
        // also fails for a null brush.
        if (pen.Thickness == 1d
            && pen.LineJoin == PenLineJoin.Miter
            && pen.MiterLimit == 10d
            && pen.StartLineCap == PenLineCap.Flat
            && pen.EndLineCap == PenLineCap.Flat
            && pen.DashCap == PenLineCap.Flat
            && pen.DashStyle == DashStyles.Solid
            && pen.Brush is SolidColorBrush { } solidColorBrush
            && !pen.HasAnimatedProperties)
        {
            return colorSerializer.ToColorString(solidColorBrush.Color, context);
        }
        throw new ArgumentException("Unable to convert " + (value?.ToString()) + " to string value");
    }

    public override bool CanConvertFromString(string value, IValueSerializerContext context)
    {
        if (standardPensSerializer.CanConvertFromString(value, context))
        {
            return true;
        }
        return colorSerializer.CanConvertFromString(value, context);
    }

    /// <summary>
    /// A string that is both a pen name and a parseable color resolves to the named pen, because
    /// that check comes first.
    /// </summary>
    public override object ConvertFromString(string value, IValueSerializerContext context)
    {
        if (standardPensSerializer.CanConvertFromString(value, context))
        {
            return standardPensSerializer.ConvertFromString(value, context);
        }
        if (colorSerializer.CanConvertFromString(value, context))
        {
            var color = (Color)colorSerializer.ConvertFromString(value, context);
            // Thickness 1 with all other properties left at their defaults is exactly the shape
            // ConvertToString accepts, so the pen round-trips.
            return new Pen(new SolidColorBrush(color), 1d);
        }
        throw new ArgumentException("Unable to convert " + value + " to pen value");
    }
}

sealed class EnumValueSerializer : ValueSerializer
{
    /// <summary>
    /// All cache lookups are keyed by this type, so one set of dictionaries can serve many enum
    /// types.
    /// </summary>
    private readonly Type enumType;

    /// <summary>
    /// Holds declared member names plus any composite strings already parsed, mapped to their
    /// combined value.
    /// </summary>
    private readonly IDictionary<Type, IDictionary<string, long>> nameToValue;

    /// <summary>
    /// Same as nameToValue but keyed by XamlNameHelper.ToXamlName of each member name; used when
    /// UseNormalizedNames is set.
    /// </summary>
    private readonly IDictionary<Type, IDictionary<string, long>> normalizedNameToValue;

    /// <summary>
    /// Value-to-name map, which also caches formatted flag combinations and decimal fallbacks.
    /// </summary>
    private readonly IDictionary<Type, IDictionary<long, string>> valueToName;

    /// <summary>
    /// With RemoveEmptyEntries, "A, B" splits into just "A" and "B".
    /// </summary>
    private readonly char[] separators = new char[2] { ',', ' ' };

    public EnumValueSerializer(Type enumType, IDictionary<Type, IDictionary<string, long>> nameToValue, IDictionary<Type, IDictionary<long, string>> valueToName, IDictionary<Type, IDictionary<string, long>> normalizedNameToValue)
    {
        this.enumType = enumType;
        this.nameToValue = nameToValue;
        this.valueToName = valueToName;
        this.normalizedNameToValue = normalizedNameToValue;
    }

    /// <summary>
    /// Fills the map only when this enum type has no entry yet; if two members share a value, the
    /// one listed last by the metadata provider wins.
    /// </summary>
    private void EnsureValueToName(IValueSerializerContext context)
    {
        bool created = false;
        if (!valueToName.TryGetValue(enumType, out var value))
        {
            value = (valueToName[enumType] = new Dictionary<long, string>());
            created = true;
        }
        if (created)
        {
            foreach (zaldaNia.GraphML.Property item in GetTypeMetadataProvider(context).GetEnumProperties(enumType))
            {
                long key = Convert.ToInt64(item.GetValue(null));
                value[key] = item.Name;
            }
        }
    }

    /// <summary>
    /// If either name map is missing, both are refilled from the metadata provider, which keeps
    /// them consistent.
    /// </summary>
    private void EnsureNameToValue(IValueSerializerContext context)
    {
        bool flag = false;
        if (!nameToValue.TryGetValue(enumType, out var value))
        {
            value = (nameToValue[enumType] = new Dictionary<string, long>());
            flag = true;
        }
        if (!normalizedNameToValue.TryGetValue(enumType, out var value2))
        {
            value2 = (normalizedNameToValue[enumType] = new Dictionary<string, long>());
            flag = true;
        }
        if (flag)
        {
            foreach (zaldaNia.GraphML.Property item in GetTypeMetadataProvider(context).GetEnumProperties(enumType))
            {
                long num = Convert.ToInt64(item.GetValue(null));
                value[item.Name] = num;
                value2[XamlNameHelper.ToXamlName(item.Name)] = num;
            }
        }
    }

    /// <summary>
    /// Every string is accepted here; invalid input only surfaces as an ArgumentException from
    /// ConvertFromString.
    /// </summary>
    public override bool CanConvertFromString(string value, IValueSerializerContext context)
    {
        return true;
    }

    public override bool CanConvertToString(object value, IValueSerializerContext context)
    {
        return value != null && value.GetType().IsEnum;
    }

    public override object ConvertFromString(string value, IValueSerializerContext context)
    {
        if (!nameToValue.ContainsKey(enumType))
        {
            EnsureNameToValue(context);
        }
        SerializationContext serializationContext = (SerializationContext)context.GetService(typeof(SerializationContext));
        IDictionary<string, long> dictionary;
        // Without a SerializationContext service, declared member names are used.
        if (serializationContext != null && serializationContext.GetProperty<bool>(SerializationProperties.UseNormalizedNames))
        {
            dictionary = normalizedNameToValue[enumType];
        }
        else
        {
            dictionary = nameToValue[enumType];
        }
        // The whole string is tried first; otherwise each piece is ORed in. With Left=1 and Top=4,
        // "Left, Top" gives 5 and "Left, 8" gives 9. An empty string gives 0.
        if (!dictionary.TryGetValue(value, out var value2))
        {
            string[] array = value.Split(separators, StringSplitOptions.RemoveEmptyEntries);
            value2 = 0L;
            string[] array2 = array;
            foreach (string text in array2)
            {
                // Pieces are looked up by normalized name, but the numeric fallback parses the raw
                // piece.
                string text2 = XamlNameHelper.NormalizeName(serializationContext, text);
                if (!dictionary.TryGetValue(text2, out var value3) && !long.TryParse(text, out value3))
                {
                    throw new ArgumentException("Invalid value '" + text + "' for enum type " + enumType.Name);
                }
                value2 |= value3;
            }
            // The composite string is cached, so the next parse of the same text is a single
            // lookup.
            dictionary[value] = value2;
        }
        return Enum.ToObject(enumType, value2);
    }

    public override string ConvertToString(object value, IValueSerializerContext context)
    {
        return ValueToString(Convert.ToInt64(value), context);
    }

    private string ValueToString(long value, IValueSerializerContext context)
    {
        if (!valueToName.ContainsKey(enumType))
        {
            EnsureValueToName(context);
        }
        IDictionary<long, string> names = valueToName[enumType];
        if (names.TryGetValue(value, out var value2))
        {
            return value2;
        }
        // Unknown values of a non-flags enum become plain decimal text, for example 7 becomes "7".
        if (!GetTypeMetadataProvider(context).GetTypeInfo(enumType).IsFlags())
        {
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
        if (value != 0)
        {
            // With Left=1 and Top=4, value 5 collects Left and Top and clears both bits, giving
            // "Left, Top". Names follow the order of Enum.GetValues.
            long num = value;
            List<string> list = new List<string>();
            foreach (object item in Enum.GetValues(enumType))
            {
                long num2 = Convert.ToInt64(item);
                // Zero-valued members are skipped because they would match every value.
                if (num2 == 0)
                {
                    continue;
                }
                if ((num2 & value) == num2)
                {
                    list.Add(names[num2]);
                    num &= ~num2;
                }
            }
            if (list.Count != 0)
            {
                // Leftover bits that no member covers make the value fall back to decimal. For
                // example, 7 with no member for 2 becomes "7".
                if (num != 0)
                {
                    return Convert.ToString(value, CultureInfo.InvariantCulture);
                }
                string joined = string.Join(", ", list);
                if (!names.ContainsKey(value))
                {
                    names[value] = joined;
                }
                return joined;
            }
        }
        // Reached for 0 without a zero member, or when no member bit matches; the decimal text is
        // cached.
        value2 = Convert.ToString(value, CultureInfo.InvariantCulture);
        names[value] = value2;
        return value2;
    }

    [InternalHelper]
    private static TypeMetadataProvider GetTypeMetadataProvider(IValueSerializerContext context)
    {
        // A missing context or service yields a new default provider on each call.
        TypeMetadataProvider result = null;
        if (context != null)
        {
            result = context.GetService(typeof(TypeMetadataProvider)) as TypeMetadataProvider;
        }
        return result ?? new TypeMetadataProvider();
    }
}
}
