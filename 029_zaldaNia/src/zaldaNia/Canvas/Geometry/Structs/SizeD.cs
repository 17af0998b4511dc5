using System;
using System.Reflection;

namespace zaldaNia.Canvas.Geometry.Structs
{
  /// <summary>
  /// The Size structure stores a pair of double floating point values, named Width and Height.
  /// </summary>
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = true)]
  public struct SizeD : ISize
  {
    /// <summary>
    /// Mutable value type; a copy returned from a property or collection has to be assigned back
    /// after being changed.
    /// </summary>
    private double width;
    private double height;


    /// <summary>
    /// Predefined instance that has width and height set to -1. 
    /// </summary>
    public static SizeD Empty
    {
      // Empty is -1 by -1, unlike ImmutableSize.Empty, which is 0 by 0. IsEmpty is true for any
      // negative dimension.
      get
      {
        return new SizeD(-1, -1);
      }
    }

    /// <summary>
    /// Predefined instance that has width and height set to 0. 
    /// </summary>
    public static SizeD Zero
    {
      // Zero is not empty here: IsEmpty is false at 0 by 0.
      get
      {
        return new SizeD(0, 0);
      }
    }

    /// <summary>
    /// Predefined instance that has width and height set to <see cref="double.PositiveInfinity"/>. 
    /// </summary>
    public static SizeD Infinite
    {
      get
      {
        return new SizeD(double.PositiveInfinity, double.PositiveInfinity);
      }
    }

    /// <summary>
    /// Initializes a new Instance of the <see cref="SizeD"/> structure to have the specified width and height values.
    /// </summary>
    /// <param name="width">Width of the new instance</param>
    /// <param name="height">Height of the new instance</param>
    public SizeD(double width, double height)
    {
      this.width = width;
      this.height = height;
    }

    /// <summary>
    /// Creates a new SizeD instance using the width and height values of a <see cref="System.Windows.Size"/>.
    /// </summary>
    /// <param name="s">Size to be converted</param>
    public SizeD(System.Windows.Size s)
    {
      width = s.Width;
      height = s.Height;
    }

    /// <summary>
    /// Creates a new SizeD instance using the width and height values of a <see cref="ISize"/>.
    /// </summary>
    /// <param name="s">ISize implementation to be converted</param>
    public SizeD(ISize s)
    {
      width = s.Width;
      height = s.Height;
    }

    /// <summary>
    /// Creates a new SizeD instance using the width and height values of a <see cref="SizeD"/>.
    /// </summary>
    /// <param name="s">SizeD to be converted</param>
    public SizeD(SizeD s)
    {
      width = s.Width;
      height = s.Height;
    }

    /// <summary>
    /// The width of the Size
    /// </summary>
    public double Width
    {
      get
      {
        return width;
      }
      set
      {
        width = value;
      }
    }

    /// <summary>
    /// The height of the Size
    /// </summary>
    public double Height
    {
      get
      {
        return height;
      }
      set
      {
        height = value;
      }
    }

    /// <summary>
    /// Returns the width * height.
    /// </summary>
    public double Area
    {
      // Can be positive for an empty size: -1 by -1 gives an Area of 1.
      get { return width*height; }
    }

    /// <summary>
    /// Returns <code>true</code> if the size is undefined by having negative dimensions.
    /// </summary>
    public bool IsEmpty
    {
      get
      {
        // Only negative values count as empty; NaN is not less than 0, so a NaN size is not empty.
        return width < 0 || height < 0;
      }
    }

    /// <summary>
    /// Returns <code>true</code> if the size dimensions are finite.
    /// </summary>
    public bool IsFinite
    {
      get
      {
        // NaN dimensions still count as finite, because only infinity is tested.
        return !double.IsInfinity(width) && !double.IsInfinity(height);
      }
    }

    /// <summary>
    /// Creates a Size structure from a WPF Size struct.
    /// </summary>
    public static SizeD ConvertFrom(System.Windows.Size size)
    {
      return new SizeD(size.Width, size.Height);
    }

    /// <summary>
    /// Creates a Size structure from a ISize implementation.
    /// </summary>
    public static SizeD ConvertFrom(ISize size)
    {
      return new SizeD(size.Width, size.Height);
    }

    /// <summary>
    /// Converts this SizeD to a WPF Size
    /// </summary>
    public System.Windows.Size ConvertToWpf()
    {
      // Unlike the implicit operator, this passes negative values on, and WPF Size throws
      // ArgumentException for them, so converting Empty this way fails.
      return new System.Windows.Size(width, height);
    }

    /// <summary>
    /// Converts this SizeD to an <see cref="ImmutableSize"/>.
    /// </summary>
    /// <returns>The <see cref="ImmutableSize"/> that has the width and height values of this instance.</returns>
    public ImmutableSize ToImmutableSize()
    {
      return new ImmutableSize(width, height);
    }

    /// <summary>
    /// Converts this SizeD to a mutable <see cref="Size"/>.
    /// </summary>
    /// <returns>The <see cref="Size"/> that has the width and height values of this instance.</returns>
    public Size ToSize()
    {
      return new Size(width, height);
    }


    /// <summary>
    /// Converts this <see cref="SizeD"/> to a <see cref="System.Windows.Size"/>.
    /// </summary>
    /// <param name="theSize">The size to convert</param>
    public static implicit operator System.Windows.Size(SizeD theSize)
    {
      // Negative dimensions are clamped to 0, so Empty becomes 0 by 0 and the conversion never
      // throws. The round trip is lossy: -1 by -1 comes back as 0 by 0.
      return new System.Windows.Size(theSize.width < 0 ? 0 : theSize.width, theSize.height < 0 ? 0 : theSize.height);
    }

    /// <summary>
    /// Converts a <see cref="System.Windows.Size"/> to a <see cref="SizeD"/>.
    /// </summary>
    /// <param name="theSize">The size to convert</param>
    public static implicit operator SizeD(System.Windows.Size theSize)
    {
      // WPF's Size.Empty has negative infinity dimensions, so it converts to an empty SizeD.
      return new SizeD(theSize.Width, theSize.Height);
    }

    /// <summary>
    /// Converts a <see cref="Size"/> to a <see cref="SizeD"/>.
    /// </summary>
    /// <param name="theSize">The size to convert.</param>
    public static implicit operator SizeD(Size theSize)
    {
      return new SizeD(theSize.Width, theSize.Height);
    }

    /// <summary>
    /// Converts a <see cref="SizeD"/> to a <see cref="Size"/>.
    /// </summary>
    /// <param name="theSize">The size to convert.</param>
    public static explicit operator Size(SizeD theSize)
    {
      return new Size(theSize.width, theSize.height);
    }


    /// <summary>
    /// Converts a <see cref="SizeD"/> to an <see cref="ImmutableSize"/>.
    /// </summary>
    /// <param name="theSize">The size to convert.</param>
    public static explicit operator ImmutableSize(SizeD theSize)
    {
      return new ImmutableSize(theSize.width, theSize.height);
    }

    /// <summary>
    /// Converts an <see cref="ImmutableSize"/> to a <see cref="SizeD"/>.
    /// </summary>
    /// <param name="theSize">The size to convert.</param>
    public static implicit operator SizeD(ImmutableSize theSize)
    {
      return new SizeD(theSize.Width, theSize.Height);
    }

    /// <summary>
    /// <see cref="IEquatable&lt;T&gt;"/> optimized equals operator.
    /// </summary>
    /// <param name="p1">first size to compare</param>
    /// <param name="p2">second size to compare</param>
    /// <returns>true if the two sizes are equal.</returns>
    public static bool operator ==(SizeD p1, SizeD p2)
    {
      // Uses ==, so NaN is never equal to itself here, and 0.0 equals -0.0.
      return p1.width == p2.width && p1.height == p2.height;
    }

    /// <summary>
    /// Multiplies the size with the factor.
    /// </summary>
    /// <param name="size">The size to multiply.</param>
    /// <param name="factor">The factor which must be multiplied with.</param>
    /// <returns>Returns a new size which has this multiplied dimensions with the factor.</returns>
    public static SizeD operator *(SizeD size, double factor)
    {
      return new SizeD(size.width*factor, size.height*factor);
    }

    /// <summary>
    /// Multiplies the size with the factor.
    /// </summary>
    /// <param name="factor">The factor which must be multiplied.</param>
    /// <param name="size">The size to multiply.</param>
    /// <returns>Returns a new size which has this multiplied dimensions with the factor.</returns>
    public static SizeD operator *(double factor, SizeD size)
    {
      return new SizeD(size.width*factor, size.height*factor);
    }

    /// <summary>
    /// Divides the dimensions by the specified factor.
    /// </summary>
    /// <param name="size">The size to divide.</param>
    /// <param name="factor">The factor which this size must be divided.</param>
    /// <returns>Returns a new size which has this dimension divided by the factor.</returns>
    public static SizeD operator /(SizeD size, double factor)
    {
      // Dividing by 0 gives infinite or NaN dimensions instead of throwing.
      return new SizeD(size.width/factor, size.height/factor);
    }

    /// <summary>
    /// <see cref="IEquatable&lt;T&gt;"/> optimized inequals operator.
    /// </summary>
    /// <param name="p1">first size to compare</param>
    /// <param name="p2">second size to compare</param>
    /// <returns>true if the two sizes are not equal.</returns>
    public static bool operator !=(SizeD p1, SizeD p2)
    {
      return !(p1 == p2);
    }

    /// <summary>
    /// Implements a <see cref="IEquatable&lt;T&gt;"/> based object comparison. This avoids unnecessary type conversion.
    /// </summary>
    /// <param name="obj">the <see cref="SizeD"/> to compare with this size</param>
    /// <returns>true if the other object has an equal <code>Width</code> and <code>Height</code> values.</returns>
    public bool Equals(SizeD obj)
    {
      // Same floating point comparison as the == operator.
      return obj.width == width
             && obj.height == height;
    }

    /// <summary>
    /// Converts the <code>SizeD</code> to a human readable string.
    /// </summary>
    /// <returns>readable string</returns>
    public override string ToString()
    {
      return string.Format("SizeD [Width: {0}, Height: {1}]", width, height);
    }

    /// <summary>
    /// Implements a <see cref="IEquatable&lt;T&gt;"/> based object comparison. This avoids unnecessary type conversion.
    /// </summary>
    /// <param name="obj">the object to compare with this size</param>
    /// <returns>True if the other object is of the same type and has an equal <code>Width</code> and <code>Height</code> values.</returns>
    public override bool Equals(object obj)
    {
      // Boxed SizeD values of the exact type are the only match; ISize implementations with the
      // same dimensions are never equal.
      if (obj == null || obj.GetType() != typeof (SizeD))
        return false;

      return Equals((SizeD) obj);
    }

    /// <summary>
    /// Serves as a hash function for a particular type, suitable for use in <see cref="System.Collections.Generic.Dictionary&lt;TKey,TValue&gt;"/> objects.
    /// </summary>
    /// <returns>a hashcode for the dimensions of this size</returns>
    public override int GetHashCode()
    {
      // Example: 397 times the width hash, XORed with the height hash; the order of the dimensions
      // matters.
      return (397*width.GetHashCode()) ^ height.GetHashCode();
    }

    /// <summary>
    /// Normalizes two sizes to the maximum dimensions.
    /// </summary>
    /// <param name="size1">first size</param>
    /// <param name="size2">second size</param>
    /// <returns>A new size that have the maximum dimensions of the two passed sizes</returns>
    public static SizeD Max(SizeD size1, SizeD size2)
    {
      // Applies per dimension, so the result can combine one size's width with the other size's
      // height. A NaN dimension propagates.
      return new SizeD(Math.Max(size1.width, size2.width), Math.Max(size1.height, size2.height));
    }

    /// <summary>
    /// Normalizes two sizes to the minimum dimensions.
    /// </summary>
    /// <param name="size1">first size</param>
    /// <param name="size2">second size</param>
    /// <returns>A new size that have the minimum dimensions of the two passed sizes.</returns>
    public static SizeD Min(SizeD size1, SizeD size2)
    {
      return new SizeD(Math.Min(size1.width, size2.width), Math.Min(size1.height, size2.height));
    }
  }
}
