/*
 * Converts a WPF Typeface to and from a comma-separated string of family, weight, style and
 * stretch, and hands each part to the ValueSerializer registered for its type. On writing, commas
 * inside the family text are escaped as backslash-comma. On reading, the split skips escaped
 * commas and each part is unescaped before it is parsed.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;

namespace zaldaNia.Serialization.Xaml
{
/// <summary>
/// Value serializer for the <see cref="Typeface"/> class.
/// </summary>
	[EditorBrowsable(EditorBrowsableState.Advanced)]
	internal class TypefaceSerializer : ValueSerializer
	{
		/// <inheritdoc />
		public override bool CanConvertToString(object value, IValueSerializerContext context)
		{
			return (value is Typeface);
		}

		/// <inheritdoc />
		public override bool CanConvertFromString(string valueAsString, IValueSerializerContext context)
		{
			return true;
		}

		/// <inheritdoc />
		public override string ConvertToString(object value, IValueSerializerContext context)
		{
			Typeface tf = (Typeface)value;
			StringBuilder result = new StringBuilder();
			string fonts = GetValueAsString(tf.FontFamily, context);
			if(fonts != null)
			{
				// Escaping keeps a family list such as "Arial, Verdana" from splitting into extra
				// parts on reading, which would change the part count.
				fonts = fonts.Replace(",", @"\,");
				result.Append(fonts).Append(',');
			}

			result.Append(GetValueAsString(tf.Weight, context)).Append(',');
			result.Append(GetValueAsString(tf.Style, context)).Append(',');
			result.Append(GetValueAsString(tf.Stretch, context));
			return result.ToString();

		}
		private static string GetValueAsString<T>(T value, IValueSerializerContext context)
		{
			ValueSerializer serializer; 
			// Returns an empty string when the value is null, when no serializer exists for T, or
			// when that serializer refuses the value, so the output still keeps its
			// comma-separated slots.
			if (value!= null && (serializer = GetSerializerFor(typeof(T)))!=null && serializer.CanConvertToString(value, context))
			{
				return serializer.ConvertToString(value, context);
			}
			return string.Empty;
		}

		/// <inheritdoc />
		public override object ConvertFromString(string valueAsString, IValueSerializerContext context)
		{
			// The lookbehind splits only at commas that no backslash precedes, so
			// "Arial\,Verdana,Bold,Italic,Normal" yields four parts.
			string[] parameters = Regex.Split(valueAsString, @"(?<!\\),");
			FontFamily family = null;

			// One part is read as a family with normal style, weight and stretch, and four parts
			// as family, weight, style and stretch. Any other count throws ArgumentException.
			switch (parameters.Length)
			{
				case 1:
					family = GetValueFromString(parameters[0], new FontFamily("Arial"), context);
					if(family != null)
					{
						return new Typeface(family, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
					}
					break;
				case 4:
					family = GetValueFromString(parameters[0], new FontFamily("Arial"), context);
					FontWeight weight = GetValueFromString(parameters[1], FontWeights.Normal, context);
					FontStyle style = GetValueFromString(parameters[2], FontStyles.Normal, context);
					FontStretch stretch = GetValueFromString(parameters[3], FontStretches.Normal, context);
					if(family != null)
					{
						return new Typeface(family, style, weight, stretch);
					}
					break;
				default:
					throw new ArgumentException("Wrong number of parameters for value");
			}
			throw GetConvertFromException(valueAsString);
		}

		private static T GetValueFromString<T>(string value, T defaultValue, IValueSerializerContext context)
		{
			value = value.Replace(@"\,", ",");
			ValueSerializer serializer;
			if((serializer = GetSerializerFor(typeof(T))) != null && serializer.CanConvertFromString(value, context))
			{
				return (T)serializer.ConvertFromString(value, context);
			}
			return defaultValue;
		}
	}
}
