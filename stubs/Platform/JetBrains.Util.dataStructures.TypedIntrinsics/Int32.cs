// Stand-in for the platform's integer typed by its unit (a document's line, a text control's column, ...), so that
// numbers of different units are not mixed up.
using System;

namespace JetBrains.Util.dataStructures.TypedIntrinsics
{
  public readonly struct Int32<TUnit> : IEquatable<Int32<TUnit>>, IComparable<Int32<TUnit>>
  {
    private readonly int myValue;

    public Int32(int value)
    {
      myValue = value;
    }

    /// <summary>Zero.</summary>
    public static readonly Int32<TUnit> O = new Int32<TUnit>(0);

    public static explicit operator Int32<TUnit>(int value) => new Int32<TUnit>(value);

    /// <summary>The count of the unit from an unsigned number (one that fits an int).</summary>
    public static explicit operator Int32<TUnit>(uint value) => new Int32<TUnit>(checked((int) value));

    public static implicit operator int(Int32<TUnit> value) => value.myValue;

    public static Int32<TUnit> operator +(Int32<TUnit> left, int right) => new Int32<TUnit>(left.myValue + right);

    public static Int32<TUnit> operator -(Int32<TUnit> left, int right) => new Int32<TUnit>(left.myValue - right);

    public static bool operator ==(Int32<TUnit> left, Int32<TUnit> right) => left.myValue == right.myValue;

    public static bool operator !=(Int32<TUnit> left, Int32<TUnit> right) => left.myValue != right.myValue;

    public static bool operator <(Int32<TUnit> left, Int32<TUnit> right) => left.myValue < right.myValue;

    public static bool operator >(Int32<TUnit> left, Int32<TUnit> right) => left.myValue > right.myValue;

    public static bool operator <=(Int32<TUnit> left, Int32<TUnit> right) => left.myValue <= right.myValue;

    public static bool operator >=(Int32<TUnit> left, Int32<TUnit> right) => left.myValue >= right.myValue;

    /// <summary>The value kept between the two bounds, both included.</summary>
    /// <summary>The value one more: a number from 0 as a number from 1.</summary>
    public Int32<TUnit> Plus1() => new Int32<TUnit>(myValue + 1);

    public static Int32<TUnit> Min(Int32<TUnit> first, Int32<TUnit> second) => first.myValue <= second.myValue ? first : second;

    public Int32<TUnit> Limited(Int32<TUnit> min, Int32<TUnit> max) => new Int32<TUnit>(Math.Max(min.myValue, Math.Min(max.myValue, myValue)));

    public bool Equals(Int32<TUnit> other) => myValue == other.myValue;

    public int CompareTo(Int32<TUnit> other) => myValue.CompareTo(other.myValue);

    public override bool Equals(object obj) => obj is Int32<TUnit> other && Equals(other);

    public override int GetHashCode() => myValue;

    public override string ToString() => myValue.ToString();
  }
}
