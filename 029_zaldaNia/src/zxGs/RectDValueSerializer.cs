/*
 * Converts RectD values to and from text: the exact Empty rectangle is written as "Empty", the
 * keywords "Empty" and "Infinite" read back as those static rectangles, and everything else passes
 * through the base class as four numbers in X, Y, Width, Height order.
 */
using System;
using System.Globalization;
using System.Windows.Markup;

using RectD = zaldaNia.Geometry.RectD;

namespace zxGs
{
	internal sealed class RectDValueSerializer : Jxlo<RectD>
	{
		protected override double[] sb(RectD value)
		{
			return new[]{value.X, value.Y, value.Width, value.Height};
		}

		internal override string se(RectD value, CultureInfo culture, IValueSerializerContext context)
		{
			// Equality compares all four fields, so only (0, 0, -1, -1) is written as "Empty";
			// other rectangles with a negative size are written as numbers.
			if(value == RectD.Empty)
			{
				return "Empty";
			} 
			return base.se(value, culture, context);
		}

		internal override RectD sc(string s, CultureInfo culture, IValueSerializerContext context)
		{
			switch (s)
			{
				case "Infinite":
					return RectD.Infinite;
				case "Empty":
					return RectD.Empty;
				default:
					return base.sc(s, culture, context);
			}
		}

		protected override RectD sd(params double[] values)
		{
			// Any token count other than four is rejected instead of building a rectangle.
			if (values.Length != 4)
				throw new ArgumentException("Wrong number of tokens", "values");
			return new RectD(values[0], values[1], values[2], values[3]);
		}
	}
}
