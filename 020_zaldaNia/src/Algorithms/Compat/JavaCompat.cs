/*
 * Static helpers that give ported code Java-style behaviour: they build jagged multi-level arrays,
 * keep a millisecond wall clock, and handle string and character conversions, bit counting, float
 * bit views, and rounding or saturating numeric casts, with thin wrappers over monitor and thread
 * calls. The only state shared between calls is a start timestamp and a stopwatch captured once in
 * the static constructor, plus one random generator used by every NextRandom call. Every other
 * helper is stateless and can be called in any order.
 */
using System;
using System.Numerics;
using System.Threading;
using System.IO;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace Algorithms.Compat
{
    static class JavaCompat
    {
        /// <summary>
        /// Builds a jagged two-level array, not a rectangular one: CreateArray(typeof(int), 2, 3)
        /// returns an int[][] whose two rows are separate int[3] arrays.
        /// </summary>
        public static Array CreateArray(Type elementType, int outerLength, int innerLength)
        {
            var result = Array.CreateInstance(elementType.MakeArrayType(), outerLength);
            for (var index = 0; index < result.Length; index++)
            {
                result.SetValue(Array.CreateInstance(elementType, innerLength), index);
            }
            return result;
        }

        public static Array CreateArray(Type elementType, int outerLength, int middleLength, int innerLength)
        {
            // The outer element type is T[][], and each slot gets its own T[middle][inner] from
            // the two-level overload, so no row is shared between slots.
            var result = Array.CreateInstance(elementType.MakeArrayType().MakeArrayType(), outerLength);
            for (var index = 0; index < result.Length; index++)
            {
                result.SetValue(CreateArray(elementType, middleLength, innerLength), index);
            }
            return result;
        }

        public static Array CreateArray(Type elementType, int length)
        {
            return Array.CreateInstance(elementType, length);
        }

        /// <summary>
        /// Recursive worker for any depth. At each level it wraps elementType once for every level
        /// still below, then fills each slot with a fresh array from the next depth. For lengths
        /// {2,3,4,5} at depth 0 the loop gives T[][][], so the result is a T[][][][] with 2 slots.
        /// It expects at least one length, because lengths[depth] is read before any check.
        /// </summary>
        private static Array CreateArray(Type elementType, int[] lengths, int depth)
        {
            if (depth == lengths.Length - 1)
            {
                return Array.CreateInstance(elementType, lengths[depth]);
            }
            var arrayType = elementType;
            for (var i = depth; i < lengths.Length - 1; i++)
            {
                arrayType = arrayType.MakeArrayType();
            }
            var result = Array.CreateInstance(arrayType, lengths[depth]);
            for (var j = 0; j < result.Length; j++)
            {
                result.SetValue(CreateArray(elementType, lengths, depth + 1), j);
            }
            return result;
        }

        /// <summary>
        /// Overload resolution prefers the fixed two-, three- and four-argument versions, so this
        /// params form is reached only for four or more lengths, or when an int[] is passed
        /// directly.
        /// </summary>
        public static Array CreateArray(Type elementType, params int[] lengths)
        {
            return CreateArray(elementType, lengths, 0);
        }

        /// <summary>
        /// Wall-clock milliseconds at class start-up, measured from the Unix epoch and set in the
        /// static constructor.
        /// </summary>
        private readonly static long StartMillis;

        private readonly static Stopwatch Clock;

        /// <summary>
        /// The stopwatch's elapsed time is added to a fixed start value, so later changes to the
        /// system clock do not move the result.
        /// </summary>
        public static long CurrentTimeMillis()
        {
            return StartMillis + Clock.ElapsedMilliseconds;
        }

        public static string Substring(string text, int beginIndex)
        {
            return text.Substring(beginIndex);
        }

        /// <summary>
        /// Takes an exclusive end index rather than a length: Substring("hello", 1, 3) passes
        /// length 2 and returns "el".
        /// </summary>
        public static string Substring(string text, int beginIndex, int endIndex)
        {
            return text.Substring(beginIndex, endIndex - beginIndex);
        }

        public static string NewString(char[] chars, int offset, int count)
        {
            return new string(chars, offset, count);
        }

        public static string ValueOf(object value)
        {
            // A null argument yields the four-letter text "null" instead of throwing.
            if (value == null) { return "null"; }
            return value.ToString();
        }

        public static char ForDigit(int digit, int radix)
        {
            // Returns '\0' when the radix is outside 2..36 or the digit is outside 0..radix-1.
            if (2 <= radix && radix <= 36)
            {
                if (0 <= digit && digit < radix)
                {
                    if (digit < 10)
                    {
                        // Digits 0–9 map to ASCII '0'–'9', and larger digits map to lowercase
                        // letters: digit 11 in radix 16 gives 'b'.
                        return (char)(digit + 48);
                    }
                    return (char)(digit + 97 - 10);
                }
            }
            return '\0';
        }

        /// <summary>
        /// The IConvertible wrappers pass a null format provider and keep the checked conversion of
        /// the value's type. For example, an int 300 sent to ToByte raises OverflowException
        /// instead of saturating.
        /// </summary>
        public static bool ToBoolean(IConvertible value)
        {
            return value.ToBoolean(null);
        }

        public static char ToChar(IConvertible value)
        {
            return value.ToChar(null);
        }

        public static float ToSingle(IConvertible value)
        {
            return value.ToSingle(null);
        }

        public static double ToDouble(IConvertible value)
        {
            return value.ToDouble(null);
        }

        public static sbyte ToSByte(IConvertible value)
        {
            return value.ToSByte(null);
        }

        public static byte ToByte(IConvertible value)
        {
            return value.ToByte(null);
        }

        public static short ToInt16(IConvertible value)
        {
            return value.ToInt16(null);
        }

        public static int ToInt32(IConvertible value)
        {
            return value.ToInt32(null);
        }

        public static long ToInt64(IConvertible value)
        {
            return value.ToInt64(null);
        }

        public static long ToInt64(BigInteger value)
        {
            long result;
            // Converts through the decimal text, so any value outside long's range fails the parse
            // and is clamped by sign. For example, 2^64 returns long.MaxValue.
            if (long.TryParse(value.ToString(), out result))
            {
                return result;
            }
            return ((value.Sign < 0) ? (long.MinValue) : (long.MaxValue));
        }

        /// <summary>
        /// Parallel bit count: pairs, then nibbles, then bytes are summed in place, and the shifts
        /// by 8 and 16 add the byte sums into the low byte. Masking with 0x3F keeps the total, at
        /// most 32. For example, 0xFF yields 8.
        /// </summary>
        public static int BitCount(int value)
        {
            value -= (value >> 1) & 0x55555555;
            value = (value & 0x33333333) + ((value >> 2) & 0x33333333);
            value = ((value >> 4) + value) & 0x0F0F0F0F;
            value += value >> 8;
            value += value >> 16;
            return value & 0x3F;
        }

        public static int NumberOfLeadingZeros(int value)
        {
            // Copies the highest set bit into every lower position, so only the leading zeros stay
            // clear. Those are then counted as the ones of the complement. For example, 1 gives
            // complement 0xFFFFFFFE, which is 31 ones. A negative input becomes all ones and
            // returns 0.
            value |= value >> 1;
            value |= value >> 2;
            value |= value >> 4;
            value |= value >> 8;
            value |= value >> 16;
            return BitCount(~value);
        }

        public static int NumberOfTrailingZeros(int value)
        {
            // value & -value isolates the lowest set bit, and subtracting 1 turns the bits below
            // it into ones. For example, 8 gives 7, which is 3 ones. Zero gives -1, which is 32.
            return BitCount((value & -value) - 1);
        }

        public static int BitCount(long value)
        {
            value = (value & 0x5555555555555555L) + (((value >> 1) & 0x5555555555555555L));
            value = (value & 0x3333333333333333L) + (((value >> 2) & 0x3333333333333333L));
            // After the two-bit step each nibble holds at most 4, so adding the high half onto the
            // low half keeps every nibble at most 8. The cast to int therefore keeps the whole
            // count.
            var i = (int)((value >> 32) + value);
            i = (i & 0x0F0F0F0F) + (((i >> 4) & 0x0F0F0F0F));
            i = (i & 0x00FF00FF) + (((i >> 8) & 0x00FF00FF));
            i = (i & 0x0000FFFF) + (((i >> 16) & 0x0000FFFF));
            return i;
        }

        public static int NumberOfLeadingZeros(long value)
        {
            value |= value >> 1;
            value |= value >> 2;
            value |= value >> 4;
            value |= value >> 8;
            value |= value >> 16;
            value |= value >> 32;
            return BitCount(~value);
        }

        public static int NumberOfTrailingZeros(long value)
        {
            return BitCount((value & -value) - 1);
        }

        public static double LongBitsToDouble(long bits)
        {
            return BitConverter.Int64BitsToDouble(bits);
        }

        public static long DoubleToLongBits(double value)
        {
            return BitConverter.DoubleToInt64Bits(value);
        }

        public static int FloatToIntBits(float value)
        {
            // GetBytes and ToInt32 use the same byte order, so the round trip returns the float's
            // raw bit pattern.
            return BitConverter.ToInt32(BitConverter.GetBytes(value), 0);
        }

        private static readonly long EpochOffsetMillis = 62135596800000, TicksPerMillisecond = 10000;

        private static readonly SqD1 Rng = new SqD1(42L);

        public static double NextRandom()
        {
            return Rng.b();
        }

        public static double Rint(double value)
        {
            // Halves go to the nearest even value: 2.5 gives 2 and 3.5 gives 4.
            return Math.Round(value, MidpointRounding.ToEven);
        }

        public static string Concat(string first, string second)
        {
            return first + second;
        }

        public static bool EqualsIgnoreCase(string first, string second)
        {
            // A null first argument throws, while a null second argument just returns false.
            return first.Equals(second, StringComparison.InvariantCultureIgnoreCase);
        }

        public static string[] Split(string text, string pattern)
        {
            // The pattern is a regular expression, and every piece Regex.Split produces is
            // returned, including empty ones.
            return new Regex(pattern).Split(text);
        }

        static JavaCompat()
        {
            // Static field initializers run before this body, so EpochOffsetMillis and
            // TicksPerMillisecond are already set here. Dividing UTC ticks by 10000 gives
            // milliseconds from the DateTime origin, and subtracting the offset moves the origin
            // to the Unix epoch.
            var now = DateTime.Now;
            now = now.ToUniversalTime();
            StartMillis = now.Ticks / TicksPerMillisecond - EpochOffsetMillis;
            Clock = Stopwatch.StartNew();
        }

        public static void PrintStackTrace(Exception exception)
        {
            // Writes only the stack trace text; the exception's type and message are not printed.
            Console.WriteLine(exception.StackTrace);
        }

        public static void PrintStackTrace(Exception exception, TextWriter writer)
        {
            writer.WriteLine(exception.StackTrace);
        }

        public static void Sleep(long milliseconds)
        {
            Thread.Sleep((int)milliseconds);
        }

        public static bool Interrupted()
        {
            return false;
        }

        public static void Yield()
        {
        }

        public static void NotifyAll(object monitor)
        {
            // Both monitor wrappers need the caller to hold the lock on the monitor, for example
            // inside a lock block, or Monitor throws SynchronizationLockException. Wait releases
            // the lock and takes it back before returning.
            Monitor.PulseAll(monitor);
        }

        public static void Wait(object monitor)
        {
            Monitor.Wait(monitor);
        }

        public static long RoundToLong(double value)
        {
            // Halves round toward positive infinity: 2.5 gives 3 and -2.5 gives -2. NaN returns 0,
            // and results beyond long's range are clamped to its ends.
            var rounded = Math.Floor(value + 0.5);
            if (double.IsNaN(rounded))
            {
                return 0;
            }
            if (rounded <= long.MinValue)
            {
                return long.MinValue;
            }
            if (rounded >= long.MaxValue)
            {
                return long.MaxValue;
            }
            return (long)rounded;
        }

        public static int RoundToInt(float value)
        {
            // The half is added in float before the result widens to double for Math.Floor, so
            // 1.5f gives 2. NaN returns 0, and out-of-range results clamp to int's limits.
            var rounded = Math.Floor(value + 0.5f);
            if (double.IsNaN(rounded))
            {
                return 0;
            }
            if (rounded <= int.MinValue)
            {
                return int.MinValue;
            }
            if (rounded >= int.MaxValue)
            {
                return int.MaxValue;
            }
            return (int)rounded;
        }

        /// <summary>
        /// The saturating casts truncate toward zero, so -3.7 gives -3. NaN returns 0, and values
        /// past the target range return its nearest limit instead of an undefined cast result. For
        /// example, 1e20 gives long.MaxValue.
        /// </summary>
        public static long SaturateToLong(double value)
        {
            if (double.IsNaN(value))
            {
                return 0;
            }
            if (value <= long.MinValue)
            {
                return long.MinValue;
            }
            if (value >= long.MaxValue)
            {
                return long.MaxValue;
            }
            return (long)value;
        }

        public static long SaturateToLong(float value)
        {
            if (float.IsNaN(value))
            {
                return 0;
            }
            if (value <= long.MinValue)
            {
                return long.MinValue;
            }
            if (value >= long.MaxValue)
            {
                return long.MaxValue;
            }
            return (long)value;
        }

        /// <summary>
        /// For example, 200.0 returns sbyte.MaxValue (127) and -200.0 returns sbyte.MinValue
        /// (-128).
        /// </summary>
        public static sbyte SaturateToSByte(double value)
        {
            if (double.IsNaN(value))
            {
                return 0;
            }
            if (value <= sbyte.MinValue)
            {
                return sbyte.MinValue;
            }
            if (value >= sbyte.MaxValue)
            {
                return sbyte.MaxValue;
            }
            return (sbyte)value;
        }

        public static sbyte SaturateToSByte(float value)
        {
            if (float.IsNaN(value))
            {
                return 0;
            }
            if (value <= sbyte.MinValue)
            {
                return sbyte.MinValue;
            }
            if (value >= sbyte.MaxValue)
            {
                return sbyte.MaxValue;
            }
            return (sbyte)value;
        }

        public static int SaturateToInt(double value)
        {
            if (double.IsNaN(value))
            {
                return 0;
            }
            if (value <= int.MinValue)
            {
                return int.MinValue;
            }
            if (value >= int.MaxValue)
            {
                return int.MaxValue;
            }
            return (int)value;
        }

        public static int SaturateToInt(float value)
        {
            if (float.IsNaN(value))
            {
                return 0;
            }
            if (value <= int.MinValue)
            {
                return int.MinValue;
            }
            if (value >= int.MaxValue)
            {
                return int.MaxValue;
            }
            return (int)value;
        }
        public static Insets AsInsets(object value)
        {
            // A plain cast: a null value gives null, and an object of another type throws
            // InvalidCastException.
            return ((Insets)value);
        }
    }
}
