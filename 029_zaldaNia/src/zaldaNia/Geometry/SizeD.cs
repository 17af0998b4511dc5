using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Markup;

using zaldaNia.Graph;
using zaldaNia.GraphML;

namespace zaldaNia.Geometry
{
  /// <summary>
  /// Represents an area with certain width and height values.
  /// </summary>
  [TypeConverter(typeof(SizeDTypeConverter))]
  [ValueSerializer(typeof(SizeDValueSerializer))]
  [GraphML(Name = "SizeD")]
  [Obfuscation(Exclude = true, StripAfterObfuscation = false, ApplyToMembers = false)]
  public struct SizeD : IHasSizeD, IEquatable<SizeD>
  {
    /// <summary>
    /// A value using this field can be interpreted as an undefined value.
    /// <see cref="SizeD.IsEmpty"/> for more details.
    /// </summary>
    [GraphML(Name = "Empty")] 
    [Obfuscation(Exclude = true, StripAfterObfuscation=false)]
    public static readonly SizeD Empty = new SizeD(-1, -1);

    /// <summary>
    /// A value using this field represents a zero width and height.
    /// </summary>
    [GraphML(Name = "Zero")] 
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly SizeD Zero = new SizeD(0, 0);

    /// <summary>
    /// A value using this field conceptually represents an infinite area
    /// </summary>
    [GraphML(Name = "Infinite")]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly SizeD Infinite = new SizeD(double.PositiveInfinity, double.PositiveInfinity);

    /// <summary>
    /// Initializes a new instance of the <see cref="SizeD"/> struct
    /// </summary>
    /// <param name="width">The width.</param>
    /// <param name="height">The height.</param>
    public SizeD(double width, double height)
    {
      _width = width;
      _height = height;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SizeD"/> struct
    /// </summary>
    /// <param name="size">A size to initialize width and height of this size object.</param>
    public SizeD(Size size)
    {
      _width = size.Width;
      _height = size.Height;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SizeD"/> struct
    /// </summary>
    /// <param name="size">A size to initialize width and height of this size object.</param>
    public SizeD([NotNull] IHasSizeD size)
    {
      _width = size.Width;
      _height = size.Height;
    }

    /// <summary>
    /// Access to width of this size object
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation=false)]
    public double Width
    {
      get { return _width; }
    }

    /// <summary>
    /// Access to height of this size object
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation=false)]
    public double Height
    {
      get { return _height; }
    }

    /// <summary>
    /// Returns the area of this size object.
    /// </summary>
    public double Area
    {
      get { return _width*_height; }
    }

    /// <summary>
    /// Returns true iff this is an empty size, i.e. with a negative width or height value.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation=false)]
    public bool IsEmpty
    {
      get
      {
        // One negative side is enough to make the size empty, so new SizeD(5, -1) counts as empty
        // just as Empty does.
        return _width < 0 || _height < 0;
      }
    }

    /// <summary>
    /// Indicates whether this instance has a finite width and height value
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation=false)]
    public bool IsFinite
    {
      // Only positive infinity is checked; NaN sides pass this test, because NaN is neither
      // negative nor infinite.
      get { return !IsEmpty && !Double.IsPositiveInfinity(_width) && !Double.IsPositiveInfinity(_height); }
    }

    /// <summary>
    /// Factory method for WPF's <see cref="Size"/> object.
    /// </summary>
    /// <returns>this size object as WPF's <see cref="Size"/> object.</returns>
    public Size ToSize()
    {
      // An empty size maps to WPF's Size.Empty instead of a size with negative sides, which WPF's
      // Size constructor would reject.
      if (!IsEmpty)
      {
        return new Size(_width, _height);
      }
      return Size.Empty;
    }

    /// <summary>
    /// Creates a <see cref="MutableSizeD"/> with the width and height of this size object.
    /// </summary>
    /// <returns>A new <see cref="MutableSizeD"/>.</returns>
    [NotNull]
    public MutableSizeD ToMutableSizeD()
    {
      return new MutableSizeD(_width, _height);
    }

    /// <summary>
    /// Converts (casts) <see cref="SizeD"/> into WPF's <see cref="Size"/> object.
    /// </summary>
    public static implicit operator Size(SizeD size)
    {
      // Unlike ToSize, this cast clamps negative sides to zero, so Empty becomes a 0 by 0 size and
      // never Size.Empty.
      double width = size._width < 0 ? 0 : size._width;
      double height = size._height < 0 ? 0 : size._height;
      return new Size(width, height);
    }

    /// <summary>
    /// Converts (casts) WPF's <see cref="Size"/> object into a <see cref="SizeD"/> object.
    /// </summary>
    public static implicit operator SizeD(Size size)
    {
      return new SizeD(size.Width, size.Height);
    }

    /// <summary>
    /// Converts a <see cref="MutableSizeD"/> instance into a new <see cref="SizeD"/> instance.
    /// </summary>
    public static implicit operator SizeD([NotNull] MutableSizeD size)
    {
      return new SizeD(size.Width, size.Height);
    }

    /// <summary>
    /// Provides an explicit cast of this <see cref="SizeD"/> object to a
    /// <see cref="MutableSizeD"/> object.
    /// </summary>
    public static explicit operator MutableSizeD(SizeD p)
    {
      return new MutableSizeD(p._width, p._height);
    }

    /// <summary>
    /// Return true iff this <paramref name="a"/> and <paramref name="b"/> are equal.
    /// </summary>
    public static bool operator ==(SizeD a, SizeD b)
    {
      // This uses exact double comparison, so a NaN side makes a size unequal to itself here,
      // while Equals(object) below uses the same rule.
      return a._width == b._width
        && a._height == b._height;
    }

    /// <summary>
    /// Does a scalar multiplication of a size with a double factor.
    /// </summary>
    public static SizeD operator *(SizeD size, double factor)
    {
      // Multiplying Empty (-1, -1) by a negative factor such as -2 gives (2, 2), which is no
      // longer empty.
      return new SizeD(size._width * factor, size._height * factor);
    }

    /// <summary>
    /// Does a scalar multiplication of a size with a double factor.
    /// </summary>
    public static SizeD operator *(double factor, SizeD size)
    {
      return new SizeD(size._width * factor, size._height * factor);
    }

    /// <summary>
    /// Divides a size by a double divisor. Width and Height
    /// are divided separately.
    /// </summary>
    public static SizeD operator /(SizeD size, double divisor)
    {
      // Dividing by zero gives infinite or NaN sides instead of throwing.
      return new SizeD(size._width / divisor, size._height / divisor);
    }

    /// <summary>
    /// Return true iff this <paramref name="a"/> and <paramref name="b"/> are not equal.
    /// </summary>
    public static bool operator !=(SizeD a, SizeD b)
    {
      return !(a == b);
    }

    /// <summary>Returns a string representation for this size object
    /// </summary>
    /// <returns> Returns a string representation for this size object</returns>
    public override string ToString()
    {
      return string.Format("SizeD [Width: {0}, Height: {1}]", _width, _height);
    }

    /// <summary>
    /// Provides a strongly-typed version of <see cref="object.Equals(object)"/>.
    /// </summary>
    public bool Equals(SizeD other)
    {
      return other._width == _width && other._height == _height;
    }

    /// <summary>
    /// Returns true iff the given <paramref name="obj"/> is a <see cref="SizeD"/> with the same
    /// <see cref="Width"/> and <see cref="Height"/> as this size.
    /// </summary>
    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      // The check wants the exact SizeD type, so a boxed WPF Size is never equal even with the
      // same sides.
      if (obj.GetType() != typeof (SizeD)) return false;
      return Equals((SizeD) obj);
    }

    /// <summary>
    /// Returns an int hash code representing this size.
    /// </summary>
    public override int GetHashCode()
    {
      unchecked
      {
        // Multiplying by 397 before the XOR keeps swapped sides apart, so 2 by 3 and 3 by 2
        // usually hash differently.
        return (_width.GetHashCode()*397) ^ _height.GetHashCode();
      }
    }

    /// <summary>
    /// Return a SizeD that represents the maximum values
    /// component-wise in a and b
    /// </summary>
    /// <param name="a">A size</param>
    /// <param name="b">A size</param>
    /// <returns>The maximum in a and b</returns>
    public static SizeD Max(SizeD a, SizeD b)
    {
      // Empty's -1 sides lose to any side that is not negative, so Max(Empty, s) returns s
      // whenever s is not empty.
      return new SizeD(Math.Max(a.Width, b.Width), Math.Max(a.Height, b.Height));
    }

    /// <summary>
    /// Return a SizeD that represents the minimum values
    /// component-wise in the given sizes
    /// </summary>
    /// <param name="a">A size</param>
    /// <param name="b">A size</param>
    /// <returns>A component-wise minimum</returns>
    public static SizeD Min(SizeD a, SizeD b)
    {
      // Min with Empty always gives an empty result, because -1 wins on both sides.
      return new SizeD(Math.Min(a.Width, b.Width), Math.Min(a.Height, b.Height));
    }

    /// <summary>
    /// Multiplies a size with a factor.
    /// </summary>
    /// <param name="a">A size</param>
    /// <param name="b">A double value</param>
    /// <returns>b-times the size</returns>
    public static SizeD Multiply(SizeD a, double b)
    {
      return a*b;
    }

    /// <summary>
    /// Divides a size by a divisor.
    /// </summary>
    /// <param name="a">A size</param>
    /// <param name="b">A double value</param>
    /// <returns>b-divided the size</returns>
    public static SizeD Divide(SizeD a, double b)
    {
      return a/b;
    }


    private readonly double _width;
    private readonly double _height;

  }
}
