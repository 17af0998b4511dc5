using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace zaldaNia.Serialization.Xaml
{
/// <summary>
/// Value serializer for values that are made up of a list of <see cref="double"/> values.
/// </summary>
/// <typeparam name="ArrayType">The type of the value to serialize.</typeparam>
	internal abstract class ArrayValueSerializer<ArrayType> : ValueSerializer
	{
		/// <inheritdoc />
		public override bool CanConvertToString(object value, IValueSerializerContext context)
		{
			return value is ArrayType;
		}

		/// <inheritdoc />
		public override bool CanConvertFromString(string valueAsString, IValueSerializerContext context)
		{
			return true;
		}

		/// <summary>
		/// Creates a value from its string representation.
		/// </summary>
		internal virtual ArrayType GetValuesFromString(string value, CultureInfo c, IValueSerializerContext context)
		{
			return GetArrayValue(valueSerializer.GetValues(value, c, context));
		}

		/// <summary>
		/// Creates the string representation of a value.
		/// </summary>
		internal virtual string GetStringFromValue(ArrayType value, CultureInfo c, IValueSerializerContext context)
		{
			return valueSerializer.GetStringValue(GetValues(value), c, context);
		}

		/// <summary>
		/// A static field in a generic class, so each closed ArrayValueSerializer type holds its
		/// own instance.
		/// </summary>
		private static readonly DoubleArraySerializer valueSerializer = new DoubleArraySerializer();

		private class DoubleArraySerializer : ArraySerializer<double>
		{
			/// <inheritdoc />
			protected override string ElementToString(double t, CultureInfo c, IValueSerializerContext context)
			{
				// Uses the culture passed in. The public convert methods always pass
				// InvariantCulture, so 1.5 is written as "1.5" whatever the machine's culture.
				return Convert.ToString(t, c);
			}


			/// <inheritdoc />
			protected override double ElementFromString(string s, CultureInfo c, IValueSerializerContext context)
			{
				// Throws FormatException on text that is not a number in the given culture, and
				// the read is aborted.
				return Convert.ToDouble(s, c);
			}
		}

		/// <inheritdoc />
		public override string ConvertToString(object value, IValueSerializerContext context)
		{
			if (value is ArrayType)
			{
				return GetStringFromValue((ArrayType)value, CultureInfo.InvariantCulture, context);
			}
			throw GetConvertToException(value, typeof(string));
		}

		/// <inheritdoc />
		public override object ConvertFromString(string valueAsString, IValueSerializerContext context)
		{
			if (valueAsString == null)
			{
				// Null is rejected here. An empty string is accepted and yields an empty array.
				throw GetConvertFromException(valueAsString);
			}
			// Parsing uses the invariant culture so that text written by ConvertToString reads
			// back the same.
			return GetValuesFromString(valueAsString, CultureInfo.InvariantCulture, context);
		}

		/// <summary>
		/// Gets the values that make up the given value.
		/// </summary>
		protected abstract double[] GetValues(ArrayType value);

		/// <summary>
		/// Creates a value from the given values.
		/// </summary>
		protected abstract ArrayType GetArrayValue(params double[] values);
	}

/// <summary>
/// Serializer for arrays of elements.
/// </summary>
/// <typeparam name="T">The type of the elements in the array.</typeparam>
	internal class ArraySerializer<T> : BaseSerializer<T[], T>
	{
		/// <inheritdoc />
		protected internal override string GetStringValue(T[] values, CultureInfo c, IValueSerializerContext context)
		{
			// An empty array writes as empty text. GetValues turns empty text back into an empty
			// array, so the two round-trip.
			if (values.Length == 0)
			{
				return string.Empty;
			}
			string result = base.GetStringValue(values, c, context);
			// A non-empty array must not produce empty text, because that text would read back as
			// an empty array.
			if (result.Length < 1)
			{
				throw new ArgumentException("Empty string result from ArrayValueSerializer when writing non empty array ", "value");
			}
			return result;
		}

		/// <inheritdoc />
		protected internal override T[] GetValues(string value, CultureInfo c, IValueSerializerContext context)
		{
			// Both null and empty text give a zero-length array rather than an exception.
			if (string.IsNullOrEmpty(value))
			{
				return new T[0];
			}
			IEnumerable<string> parts = SplitValues(value, c);
			// Count() and the foreach below each enumerate parts, so the sequence is walked twice.
			T[] result = new T[parts.Count()];
			int index = 0;
			foreach (string part in parts)
			{
				// A failing element parse propagates and no partial array is returned.
				result[index++] = ParseElement(part, c, context);
			}
			return result;
		}
	}
}
