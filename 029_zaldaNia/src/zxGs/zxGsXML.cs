/*
 * These classes serialize geometry values to strings and parse them back, on top of
 * SimpleStringValueSerializer. SplitStringValue turns a value into the doubles to write, and
 * CreateInstance rebuilds a value from the parsed doubles. The DeserializeCore overrides catch
 * keyword strings before base parsing runs. The type converters call SerializeCore and
 * DeserializeCore with a null context.
 */
namespace zxGs
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Markup;
    using zaldaNia.Geometry;

    /// <summary>
    /// Provides serialization for <see cref="SizeD"/> data structure.
    /// </summary>
    internal sealed class SizeDExtensionTypeConverter : SimpleStringValueSerializer<SizeD>
    {
        protected override double[] SplitStringValue(SizeD value)
        {
            return new double[] { value.Width, value.Height };
        }

        internal override string SerializeCore(SizeD value, CultureInfo cultureInfo, IValueSerializerContext context)
        {
            // Empty is written as a keyword so that DeserializeCore's "Empty" case restores it.
            // Infinite and Zero have no write-side keyword here and go through base serialization.
            if (value == SizeD.Empty)
            {
                return "Empty";
            }
            else
            {
                return base.SerializeCore(value, cultureInfo, context);
            }
        }

        internal override SizeD DeserializeCore(string value, CultureInfo cultureInfo, IValueSerializerContext context)
        {
            // Keywords are matched exactly and case-sensitively. Any other string goes to base
            // parsing, which passes the parsed numbers to CreateInstance.
            switch (value)
            {
                case "Empty":
                    return SizeD.Empty;
                case "Infinite":
                    return SizeD.Infinite;
                case "Zero":
                    return SizeD.Zero;
                default:
                    return base.DeserializeCore(value, cultureInfo, context);
            }
        }

        protected override SizeD CreateInstance(params double[] values)
        {
            // Exactly two numbers are needed, read as width then height, the same order
            // SplitStringValue writes.
            if (values.Length != 2)
            {
                throw new ArgumentException("Wrong number of tokens", "values");
            }
            return new SizeD(values[0], values[1]);
        }
    }

    /// <summary>
    /// Provides serialization for <see cref="InsetsD"/> data structure.
    /// </summary>
    internal sealed class InsetsDExtensionTypeConverter : SimpleStringValueSerializer<InsetsD>
    {
        protected override double[] SplitStringValue(InsetsD value)
        {
            // if all values are equal, we can save values
            if (value.Bottom == value.Top)
            {
                if (value.Bottom == value.Right)
                {
                    if (value.Bottom == value.Left)
                    {
                        // we have only one value, so return only that one
                        return new double[] { value.Bottom };
                    }
                }
            }

            // create all the values
            return new double[] { value.Left, value.Top, value.Right, value.Bottom };
        }

        internal override InsetsD DeserializeCore(string value, CultureInfo cultureInfo, IValueSerializerContext context)
        {
            switch (value)
            {
                case "Empty":
                    return InsetsD.Empty;
                default:
                    return base.DeserializeCore(value, cultureInfo, context);
            }
        }

        protected override InsetsD CreateInstance(params double[] values)
        {
            // Only one value or four values are accepted. Four values are read as Left, Top,
            // Right, Bottom, matching SplitStringValue, and two or three values throw.
            if (values.Length == 1)
            {
                return new InsetsD(values[0]);
            }
            else if (values.Length == 4)
            {
                return new InsetsD(values[0], values[1], values[2], values[3]);
            }

            throw new ArgumentException("Wrong number of tokens", "values");
        }
    }
}
