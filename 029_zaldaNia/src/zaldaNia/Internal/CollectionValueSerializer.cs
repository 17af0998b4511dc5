using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Markup;
using zaldaNia.Geometry;

namespace zaldaNia.Internal
{
  /// <summary>
  /// Base class for value serializers that convert collections to and from separated strings.
  /// </summary>
  abstract class CollectionValueSerializer<TCollection, TItem> : ValueSerializer where TCollection : IEnumerable<TItem>
  {
    [NotNull]
    protected internal abstract TCollection ParseValue([NotNull] string text, [NotNull] CultureInfo culture, [NotNull] IValueSerializerContext context);

    private char? customSeparator;

    /// <summary>
    /// Provides access to a seperator char that might be overwritten for conversions.
    /// </summary>
    public char? Separator
    {
      get { return customSeparator; }
      set { customSeparator = value; }
    }

    /// <summary>
    /// Gets a value that indicates whether the given value can be converted to a <see cref="T:System.String"/>.
    /// </summary>
    /// <returns>
    /// true if <paramref name="value"/> is a collection this serializer handles; otherwise, false.
    /// </returns>
    /// <param name="value">The value to convert.</param><param name="context">The <see cref="T:System.Windows.Markup.IValueSerializerContext"/> that will be used to serialize the value.</param>
    public override bool CanConvertToString(object value, IValueSerializerContext context)
    {
      return value is TCollection;
    }

    /// <summary>
    /// Gets a value that indicates whether a value of type <see cref="T:System.String"/> can be converted to a value of type <see cref="T:System.Object"/>.
    /// </summary>
    /// <returns>
    /// Always true.
    /// </returns>
    /// <param name="value">The string to convert.</param><param name="context">The <see cref="T:System.Windows.Markup.IValueSerializerContext"/> that will be used to serialize the value.</param>
    public override bool CanConvertFromString(string value, IValueSerializerContext context)
    {
      return true;
    }

    /// <summary>
    /// Converts from a value of type <see cref="T:System.Object"/> to a value of type <see cref="T:System.String"/>.
    /// </summary>
    /// <returns>
    /// A <see cref="T:System.String"/> instance that represents <paramref name="value"/>.
    /// </returns>
    /// <param name="value">The value to convert.</param><param name="context">The <see cref="T:System.Windows.Markup.IValueSerializerContext"/> that will be used to serialize the value.</param>
    public override string ConvertToString(object value, IValueSerializerContext context)
    {
      // Output always uses the invariant culture, so the separator defaults to ',' here.
      if (value is TCollection)
        return this.FormatValue((TCollection) value, CultureInfo.InvariantCulture, context);
      throw this.GetConvertToException(value, typeof (string));
    }

    /// <summary>
    /// Converts from a value of type <see cref="T:System.String"/> to a value of type <see cref="T:System.Object"/>.
    /// </summary>
    /// <returns>
    /// A <see cref="T:System.Object"/> instance that represents <paramref name="value"/>.
    /// </returns>
    /// <param name="value">The string to convert.</param><param name="context">The <see cref="T:System.Windows.Markup.IValueSerializerContext"/> that will be used to serialize the value.</param>
    public override object ConvertFromString(string value, IValueSerializerContext context)
    {
      if (value == null)
        throw this.GetConvertFromException((object) value);
      return this.ParseValue(value, CultureInfo.InvariantCulture, context);
    }

    /// <summary>
    /// Converts a collection to a <see cref="T:System.String"/> whose items are joined by the separator.
    /// </summary>
    /// <returns>
    /// A <see cref="T:System.String"/> instance that represents <paramref name="values"/>.
    /// </returns>
    /// <param name="values">The value to convert.</param><param name="culture">The <see cref="T:System.Globalization.CultureInfo"/> to use as the current culture.</param><param name="context">The <see cref="T:System.Windows.Markup.IValueSerializerContext"/> that will be used to serialize the value.</param>
    [NotNull]
    protected internal virtual string FormatValue([NotNull] TCollection values, [NotNull] CultureInfo culture, [NotNull] IValueSerializerContext context)
    {
      var separator = GetSeparator(culture);
      return string.Join(separator.ToString(), values.Select(item => Escape(ItemToString(item, culture, context), separator)));
    }

    /// <summary>
    /// Backslashes are doubled before separators are prefixed, so an escaped separator stays
    /// distinguishable. With ',' as separator, a\b,c becomes a\\b\,c.
    /// </summary>
    [NotNull]
    private static string Escape([NotNull] string text, char separator)
    {
      if (text.IndexOf(separator) >= 0 || text.IndexOf('\\') >= 0)
      {
        text = text.Replace("\\", "\\\\");
        text = text.Replace(separator.ToString(), "\\" + separator);
      }
      return text;
    }

    /// <summary>
    /// Reverses Escape in the opposite order: escaped separators first, then doubled backslashes.
    /// </summary>
    [NotNull]
    private static string Unescape([NotNull] string text, char separator)
    {
      if (text.IndexOf('\\') >= 0)
      {
        text = text.Replace("\\" + separator, separator.ToString());
        text = text.Replace("\\\\", "\\");
        return text;
      }
      else
        return text;
    }

    [NotNull]
    internal IEnumerable<TItem> ParseItems([NotNull] string text, [NotNull] CultureInfo culture, [NotNull] IValueSerializerContext context)
    {
      return Split(text, culture).Select(token => ItemFromString(token, culture, context));
    }

    [NotNull]
    [ItemNotNull]
    protected virtual IEnumerable<string> Split([NotNull] string text, CultureInfo culture)
    {
      char separator = GetSeparator(culture);
      int length = text.Length;
      int escapeStart = -1;
      bool escaped = false;
      int start = 0;
      List<string> tokens = new List<string>();
      for (int k = 0; k < length; ++k)
      {
        char ch = text[k];
        if (ch == '\\')
        {
          if (!escaped)
          {
            escaped = true;
            escapeStart = k;
          }
        }
        else
        {
          // A separator ends a token unless an odd number of backslashes comes right before it. In
          // a\\,b the run has length two, k - escapeStart is 2, so the comma splits. In a\,b it is
          // 1, so the comma stays in the token.
          if (ch == separator && (!escaped || (k - escapeStart) % 2 == 0))
          {
            tokens.Add(Unescape(text.Substring(start, k - start), separator));
            start = k + 1;
          }
          escaped = false;
        }
      }
      // Trailing text becomes the last token. A string that is empty or ends in a separator yields
      // an empty final token, so "" gives one empty item and "a," gives two items.
      if (start < length)
        tokens.Add(Unescape(text.Substring(start, length - start), separator));
      else
        tokens.Add(string.Empty);
      return tokens;
    }

    /// <summary>
    /// Converts a single item to a <see cref="T:System.String"/> using the value serializer registered for the item type.
    /// </summary>
    /// <returns>
    /// The serialized string, or an empty string if the item cannot be converted.
    /// </returns>
    /// <param name="item">The value to be serialized.</param>
    /// <param name="culture">The culture to use.</param>
    /// <param name="context">Serialization services provided by XamlWriter.</param>
    [NotNull]
    protected virtual string ItemToString([CanBeNull] TItem item, [NotNull] CultureInfo culture, [NotNull] IValueSerializerContext context)
    {
      ValueSerializer serializerFor = GetSerializerFor(typeof (TItem), context);
      if (serializerFor != null && serializerFor.CanConvertToString((object) item, context))
        return serializerFor.ConvertToString((object) item, context) ?? string.Empty;
      return string.Empty;
    }

    /// <summary>
    /// When no serializer exists for the item type, or it rejects the text, the item falls back to
    /// default(TItem) and no error is raised.
    /// </summary>
    protected virtual TItem ItemFromString([NotNull] string text, CultureInfo culture, [NotNull] IValueSerializerContext context)
    {
      ValueSerializer serializerFor = GetSerializerFor(typeof (TItem), context);
      if (serializerFor != null && serializerFor.CanConvertFromString(text, context))
        return (TItem) serializerFor.ConvertFromString(text, context);
      return default (TItem);
    }

    /// <summary>
    /// A custom separator always wins. Otherwise ',' is used, or ';' when the culture's decimal
    /// separator starts with ',', so commas inside numbers don't split items.
    /// </summary>
    private char GetSeparator(IFormatProvider provider)
    {
      if (customSeparator.HasValue)
        return customSeparator.Value;
      char ch = ',';
      NumberFormatInfo instance = NumberFormatInfo.GetInstance(provider);
      if (instance.NumberDecimalSeparator.Length > 0 && (int) ch == (int) instance.NumberDecimalSeparator.First())
        ch = ';';
      return ch;
    }
  }
}
