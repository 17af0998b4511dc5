/*
 * Models the four compass directions plus Undefined as five shared instances with values Up 0,
 * Right 1, Down 2, Left 3 and Undefined 1000. Every factory returns one of these instances, so ==
 * compares directions reliably. Turning steps the value by one modulo 4, and character or string
 * forms map '^', '>', '_', '<' and '+' in both directions.
 */
using System;
using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Util;

namespace qAP9
{
	internal class Direction
	{
		/// <summary>
		/// Added before flooring so that values just below a whole number round up, for example
		/// 0.99995 becomes Right.
		/// </summary>
		private static double Epsilon = 0.0001;

		private int value;

		public virtual Direction TurnClockwise()
		{
			// Undefined stays Undefined, because FromValue(1000) maps back to it.
			if (this == Direction.Undefined)
			{
				return Direction.FromValue(value);
			}
			int num = value + 1;
			if (num > 3)
			{
				num = 0;
			}
			return Direction.FromValue(num);
		}

		public virtual Direction TurnClockwise(int times)
		{
			if (this == Direction.Undefined)
			{
				return Direction.FromValue(value);
			}
			Direction f = this;
			// A times of zero or less returns this unchanged.
			for (int num = 0; num < times; num++)
			{
				f = f.TurnClockwise();
			}
			return f;
		}

		public virtual Direction TurnCounterClockwise()
		{
			if (this == Direction.Undefined)
			{
				return Direction.FromValue(value);
			}
			int num = value - 1;
			if (num < 0)
			{
				num = 3;
			}
			return Direction.FromValue(num);
		}

		public virtual Direction TurnCounterClockwise(int times)
		{
			if (this == Direction.Undefined)
			{
				return Direction.FromValue(value);
			}
			Direction f = this;
			for (int num = 0; num < times; num++)
			{
				f = f.TurnCounterClockwise();
			}
			return f;
		}

		public virtual Direction Opposite()
		{
			if (this == Direction.Undefined)
			{
				return Direction.Undefined;
			}
			// Adds two modulo 4, so Up pairs with Down and Right pairs with Left.
			int num = value + 2;
			if (num > 3)
			{
				num -= 4;
			}
			return Direction.FromValue(num);
		}

		public virtual bool IsHorizontal()
		{
			int num = this.GetValue();
			return num == 1 || num == 3;
		}

		public virtual bool IsVertical()
		{
			int num = this.GetValue();
			return num == 0 || num == 2;
		}

		public virtual bool IsParallel(Direction other)
		{
			int num = value + other.value;
			// Values of the same parity are parallel: Up plus Down is 2 and Right plus Left is 4.
			// The sum limit excludes Undefined.
			return num < 1000 && num % 2 == 0;
		}

		public virtual bool IsSameDirection(Direction other)
		{
			return !(this == Direction.Undefined || other == Direction.Undefined) && value == other.GetValue();
		}

		public virtual int GetValue()
		{
			return value;
		}

		public virtual int GetOrdinal()
		{
			return value;
		}

		public virtual char ToChar()
		{
			char result;
			if (this == Direction.Undefined)
			{
				result = '+';
			}
			else
			{
				result = Chars[value];
			}
			return result;
		}

		private Direction(int value)
		{
			// Brings any other value into 0 to 3 by steps of 4; for example, -1 becomes 3 and 5
			// becomes 1.
			if (value != 1000)
			{
				for (; value < 0; value += 4)
				{
				}
				while (value > 3)
				{
					value -= 4;
				}
			}
			this.value = value;
		}

		public static Direction FromValue(double value)
		{
			return Direction.FromValue(gqw7.a(Math.Floor(value + Epsilon)));
		}

		public static Direction FromValue(int value)
		{
			// Wraps like the constructor, so FromValue(-1) gives Left and FromValue(6) gives Down.
			if (value != 1000)
			{
				while (value < 0)
				{
					value += 4;
				}
				while (value > 3)
				{
					value -= 4;
				}
			}
			switch (value)
			{
			case 0:
				return Direction.Up;
			case 2:
				return Direction.Down;
			case 1:
				return Direction.Right;
			case 3:
				return Direction.Left;
			}
			if (value == 1000)
			{
				return Direction.Undefined;
			}
			throw new Exception("Invalid number in direction construction: " + value);
		}

		/// <summary>
		/// The inverse of ToChar; any character other than the five shown throws.
		/// </summary>
		public static Direction FromChar(char character)
		{
			int num;
			switch (character)
			{
			case '>':
				num = 1;
				break;
			case '^':
				num = 0;
				break;
			case '_':
				num = 2;
				break;
			case '+':
				num = 1000;
				break;
			case '<':
				num = 3;
				break;
			default:
				throw new Exception("Direction Constructor: Invalid character: " + character);
			}
			return Direction.FromValue(num);
		}

		internal virtual int ClockwiseTurnsTo(Direction other)
		{
			// Counts clockwise quarter turns from this to other. For Left to Up the difference is
			// -3, which wraps to 1.
			int num = other.value - value;
			if (num == 4 || num == 0)
			{
				return 0;
			}
			if (num < 0)
			{
				num += 4;
			}
			return num;
		}

		public override string ToString()
		{
			string result;
			if (this == Direction.Undefined)
			{
				result = "+";
			}
			else
			{
				result = Strings[value];
			}
			return result;
		}

		public static readonly Direction Up = new Direction(0);

		public static readonly Direction Right = new Direction(1);

		public static readonly Direction Down = new Direction(2);

		public static readonly Direction Left = new Direction(3);

		public static readonly Direction Undefined = new Direction(1000);

		private static readonly string[] Strings = new string[]
		{
			"^",
			">",
			"_",
			"<"
		};

		private static readonly char[] Chars = new char[]
		{
			'^',
			'>',
			'_',
			'<'
		};
	}
}
