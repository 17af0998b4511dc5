using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;
using System.Security;
using System.Windows;
using zaldaNia.Support;

namespace zaldaNia.Canvas.Geometry.Structs {
  /// <summary>
  /// A mutable data structure that stores values for top, left, bottom and right insets separately.
  /// </summary>
  /// <remarks>
  /// <b>Note: </b>The properties can be changed, however no events are fired.
  /// </remarks>
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = true)]
  public struct InsetsD {
    /// <summary>
    /// Returns an empty insets object with all values set to <c>0</c>.
    /// </summary>
    public static InsetsD Empty {
      // The default struct value has all four insets at 0, so IsEmpty is true for it and it equals
      // any insets built with zeros.
      get { return new InsetsD(); }
    }

    private double top;
    private double left;
    private double bottom;
    private double right;

    /// <summary>
    /// Create a new insets object with uniform insets.
    /// </summary>
    /// <param name="inset"> new inset. </param>
    public InsetsD(double inset) {
      // All four sides take the same value, so HorizontalInsets and VerticalInsets are each twice
      // the inset, e.g. 3 gives 6.
      top = left = bottom = right = inset;
    }

    /// <summary>
    /// Create a new insets object from 4 different values.
    /// </summary>
    public InsetsD(double left, double top, double right, double bottom) {
      // Parameters arrive in left, top, right, bottom order, the same order as Thickness and the
      // converter's four-token text, not the order the fields are declared in.
      this.top = top;
      this.left = left;
      this.bottom = bottom;
      this.right = right;
    }

    /// <summary>
    /// Updates the inset values.
    /// </summary>
    public double Top {
      get { return top; }
      set { top = value; }
    }

    /// <summary>
    /// Updates the inset values.
    /// </summary>
    public double Left {
      get { return left; }
      set { left = value; }
    }

    /// <summary>
    /// The sum of the insets on the top and bottom side.
    /// </summary>
    /// <value> Top + Bottom </value>
    public double VerticalInsets {
      // Only a sum; negative insets can cancel, e.g. top 5 and bottom -5 give 0 even though
      // IsEmpty is false.
      get { return top + bottom; }
    }

    /// <summary>
    /// The sum of the insets on the left and right side.
    /// </summary>
    /// <value> Left + Right </value>
    public double HorizontalInsets {
      get { return left + right; }
    }

    /// <summary>
    /// Updates the inset values.
    /// </summary>
    public double Bottom {
      get { return bottom; }
      set { bottom = value; }
    }

    /// <summary>
    /// Updates the inset values.
    /// </summary>
    public double Right {
      get { return right; }
      set { right = value; }
    }

    /// <summary>
    /// <see langword="true"/>
    /// if all inset values are zero. <see langword="false"/>
    /// if at least one inset value is not zero.
    /// </summary>
    public bool IsEmpty {
      // Exact comparison with 0; a value such as 1e-12 left over from arithmetic makes the insets
      // non-empty.
      get { return top == 0 && left == 0 && bottom == 0 && right == 0; }
    }

    /// <summary>
    /// Adds a second insets object.
    /// </summary>
    /// <param name="insets"> other insets object. </param>
    /// <returns> sum of the two insets objects. </returns>
    public InsetsD Plus(InsetsD insets) {
      // Adds side by side, e.g. (1,2,3,4) plus (10,20,30,40) gives (11,22,33,44); no clamping, so
      // negative values pass through.
      return new InsetsD(left + insets.left, top + insets.top, right + insets.right, bottom + insets.bottom);
    }

    /// <summary>
    /// Returns a new insets that is the smallest insets containing this and the other insets object.
    /// </summary>
    /// <param name="insets"> other insets object. </param>
    /// <returns> smallest insets containing both insets objects. </returns>
    public InsetsD Union(InsetsD insets) {
      // Union takes the larger value per side rather than adding, e.g. (1,5,3,0) with (2,4,3,7)
      // gives (2,5,3,7).
      double topResult = top;
      double bottomResult = bottom;
      double leftResult = left;
      double rightResult = right;
      // A NaN on either side never wins the comparison, so this instance's value is kept when the
      // other's is NaN.
      if (insets.top > topResult) {
        topResult = insets.top;
      }

      if (insets.left > leftResult) {
        leftResult = insets.left;
      }

      if (insets.bottom > bottomResult) {
        bottomResult = insets.bottom;
      }

      if (insets.right > rightResult) {
        rightResult = insets.right;
      }

      return new InsetsD(leftResult, topResult, rightResult, bottomResult);
    }

    /// <summary>
    /// Converts <see cref="Thickness"/> to <see cref="InsetsD"/>.
    /// </summary>
    public static InsetsD FromThickness(Thickness f) {
      return new InsetsD(f.Left, f.Top, f.Right, f.Bottom);
    }

    /// <summary>
    /// Determines if two insets are exactly equal.
    /// </summary>
    /// <returns> <see langword="true"/>
    /// iff left, right, top and bottom of both insets are exactly equal.
    /// <see langword="false"/>
    /// if one pair does not match. </returns>
    public static bool operator ==(InsetsD one, InsetsD two) {
      // Uses double equality, so insets holding NaN are never equal to themselves, not even the
      // same instance.
      return (one.top == two.top && one.bottom == two.bottom && one.left == two.left && one.right == two.right);
    }

    /// <summary>
    /// Determines if two insets are not exactly equal.
    /// </summary>
    /// <returns> <see langword="false"/>
    /// iff left, right, top and bottom of both insets are exactly equal.
    /// <see langword="true"/>
    /// if one pair does not match. </returns>
    public static bool operator !=(InsetsD one, InsetsD two) {
      // Written as the exact negation of operator ==, so the two operators stay consistent,
      // including for NaN.
      return (one.top != two.top || one.bottom != two.bottom || one.left != two.left || one.right != two.right);
    }

    /// <summary>
    /// Implicitly converts a <see cref="Thickness"/> to a <see cref="InsetsD"/>.
    /// </summary>
    public static implicit operator InsetsD(Thickness thickness) {
      // Same mapping as FromThickness; both must keep the left, top, right, bottom order in step.
      return new InsetsD(thickness.Left, thickness.Top, thickness.Right, thickness.Bottom);
    }

    /// <summary>
    /// Implicitly converts a <see cref="InsetsD"/> to a <see cref="Thickness"/>.
    /// </summary>
    public static implicit operator Thickness(InsetsD insets) {
      return new Thickness(insets.Left, insets.Top, insets.Right, insets.Bottom);
    }

    /// <summary>
    /// Checks whether <paramref name="obj"/> is equal to this instance of an insets object.
    /// </summary>
    /// <param name="obj"> Instance of another insets object. </param>
    /// <returns> <see langword="true"/>
    /// if all inset values of <paramref name="obj"/> are
    /// <see langword="=="/>
    /// to the values of this instance.
    /// </returns>
    public bool Equals(InsetsD obj) {
      return obj.top == top && obj.right == right && obj.bottom == bottom && obj.left == left;
    }

    /// <summary>
    /// Checks whether <paramref name="obj"/> is equal to this instance of an insets object.
    /// </summary>
    /// <param name="obj"> Instance of another insets object. </param>
    /// <returns> <see langword="true"/>
    /// if all inset values of <paramref name="obj"/> are
    /// <see langword="=="/>
    /// to the values of this instance.
    /// </returns>
    public override bool Equals(Object obj) {
      // The exact type check rejects boxed Thickness values even though an implicit conversion
      // exists.
      if (obj == null || obj.GetType() != typeof(InsetsD)) return false;
      return Equals((InsetsD) obj);
    }

    /// <summary>
    /// Retrieves a hash code for this object.
    /// </summary>
    /// <remarks>
    /// From <see cref="Object.GetHashCode"/>: If two objects are equal according to the <see cref="Object.Equals(Object)"/> method, 
    /// then calling the GetHashCode method for each of the two objects must also return the same value. 
    /// The .NET Framework does not guarantee the default implementation of the GetHashCode method, 
    /// and the value it returns will be the same between different versions of the .NET Framework. 
    /// Furthermore, the default implementation of the GetHashCode method does not guarantee unique values 
    /// for different objects. This method has a strong distribution. This is important, for example, 
    /// when this object is stored in a Hashtable object.
    /// 
    /// The hash code returned here is a multiple of the objects's values. 
    /// </remarks>
    public override int GetHashCode() {
      // Overflow of the multiplications is intended and must not throw, hence unchecked.
      unchecked {
        // Every side is mixed in with the multiplier, so insets with the same values on different
        // sides, e.g. (1,0,0,0) and (0,1,0,0), usually hash differently.
        int result = top.GetHashCode();
        result = (result*397) ^ left.GetHashCode();
        result = (result*397) ^ bottom.GetHashCode();
        result = (result*397) ^ right.GetHashCode();
        return result;
      }
    }
  }

  #region temporary TypeConverters for XamlSerialization

  /// <summary>
  /// Temporary type converter that converts <see cref="SizeD"/> instances into and back from XAML attribute values.
  /// </summary>
  public sealed class SizeDConverter : TypeConverter {
    /// <summary>
    /// Returns true for string types.
    /// </summary>
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
      return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
    }

    /// <summary>
    /// Deserializes the string representation into an instance of <see cref="SizeD"/>.
    /// </summary>
    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
      if (value == null) {
        // A null value is rejected here before the string test; other non-string values go to the
        // base converter, which throws.
        throw GetConvertFromException(value);
      }
      string s = value as string;
      if (s != null) {
        return SizeDTextHelper.Parse(s, culture);
      }
      return base.ConvertFrom(context, culture, value);
    }

    /// <summary>
    /// Returns true for string and <see cref="InstanceDescriptor"/> types.
    /// </summary>
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
      if (destinationType == typeof(string) || destinationType == typeof(InstanceDescriptor)) {
        return true;
      }
      return base.CanConvertTo(context, destinationType);
    }

    /// <summary>
    /// Returns either a string representation of this instance or an instance descriptor
    /// that allows recreating an equal instance.
    /// </summary>
    [SecuritySafeCritical] // r/o Type
    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
      if (value is SizeD) {
        if (destinationType == typeof(string)) {
          // Only a SizeD is formatted to text; any other value falls through and may reach the
          // cast below.
          return SizeDTextHelper.Format(value, culture);
        }
      }
      if (destinationType == typeof(InstanceDescriptor)) {
        ConstructorInfo constructorInfo = typeof(SizeD).GetConstructor(new Type[] { typeof(double), typeof(double) });
        // The cast throws InvalidCastException when value is not a SizeD, including null.
        SizeD p = (SizeD)value;
        return new InstanceDescriptor(constructorInfo, new object[] { p.Width, p.Height });
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }
  }


  /// <summary>
  /// Temporary type converter that converts <see cref="PointD"/> instances into and back from XAML attribute values.
  /// </summary>
  public sealed class PointDConverter : TypeConverter {
    /// <summary>
    /// Returns true for string types.
    /// </summary>
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
      return sourceType == typeof(string);
    }

    /// <summary>
    /// Deserializes the string representation into an instance of <see cref="PointD"/>.
    /// </summary>
    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
      // A non-string value throws InvalidCastException here, and a null value is passed on to
      // Parse as null.
      return PointDTextHelper.Parse((string)value, culture);
    }

    /// <summary>
    /// Returns true for string and <see cref="InstanceDescriptor"/> types.
    /// </summary>
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
      return destinationType == typeof(string) || destinationType == typeof(InstanceDescriptor);
    }

    /// <summary>
    /// Returns either a string representation of this instance or an instance descriptor
    /// that allows recreating an equal instance.
    /// </summary>
    [SecuritySafeCritical] // r/o Type
    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
      // Casting first means a null or foreign value throws before the destination type is checked.
      PointD p = (PointD)value;
      if (destinationType == typeof(string)) {
        return PointDTextHelper.Format(p, culture);
      } else if (destinationType == typeof(InstanceDescriptor)) {
        // return instance descriptor that creates a new instance out of the parameters
        ConstructorInfo constructorInfo = typeof(PointD).GetConstructor(new Type[] { typeof(double), typeof(double) });
        return new InstanceDescriptor(constructorInfo, new object[] { p.X, p.Y });
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }
  }

  /// <summary>
  /// Temporary type converter that converts <see cref="RectD"/> instances into and back from XAML attribute values.
  /// </summary>
  public sealed class RectDConverter : TypeConverter {
    /// <summary>
    /// Returns true for string types.
    /// </summary>
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
      // we can convert from string
      return base.CanConvertFrom(context, sourceType) || sourceType == typeof(string);
    }

    /// <summary>
    /// Deserializes the string representation into an instance of <see cref="RectD"/>.
    /// </summary>
    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
      if (value is string) {
        string text = (string)value;
        // The separator depends on the culture; the same value must be used on format and parse or
        // the text does not read back.
        var separator = GetListSeparator(culture);
        var tokens = text.Split(new[] { separator });
        // Exactly four tokens in x, y, width, height order; empty text splits into one token and
        // is rejected.
        if (tokens.Length == 4) {
          // Each token is parsed with the culture, so with a comma decimal separator "1,5;2;3;4"
          // yields x 1.5.
          return new RectD(Convert.ToDouble(tokens[0], culture), Convert.ToDouble(tokens[1], culture), Convert.ToDouble(tokens[2], culture), Convert.ToDouble(tokens[3], culture));
        } else {
          throw new ArgumentException("Wrong number of tokens", "value");
        }
      }
      return base.ConvertFrom(context, culture, value);
    }

    /// <summary>
    /// Returns ',' unless the culture's decimal separator starts with ',', in which case ';' is
    /// used so numbers like "1,5" stay whole.
    /// </summary>
    internal static char GetListSeparator(IFormatProvider formatProvider) {
      char listSeparator = ',';
      NumberFormatInfo numberFormat = NumberFormatInfo.GetInstance(formatProvider);
      if (numberFormat.NumberDecimalSeparator.Length > 0) {
        if (listSeparator == numberFormat.NumberDecimalSeparator[0]) {
          listSeparator = ';';
        }
      }
      return listSeparator;
    }

    /// <summary>
    /// Returns true for string and <see cref="InstanceDescriptor"/> types.
    /// </summary>
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
      if (destinationType == typeof(string) || destinationType == typeof(InstanceDescriptor)) {
        return true;
      }
      return base.CanConvertTo(context, destinationType);
    }

    /// <summary>
    /// Returns either a string representation of this instance or an instance descriptor
    /// that allows recreating an equal instance.
    /// </summary>
    [SecuritySafeCritical]
    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
      RectD r = (RectD)value;
      if (destinationType == typeof(string)) {
        var separator = GetListSeparator(culture);
        // Numbers go through string.Format with the culture argument, the same culture the
        // separator comes from.
        return string.Format(culture, "{0}{1}{2}{1}{3}{1}{4}", r.X, separator, r.Y, r.Width, r.Height);
      } else if (destinationType == typeof(InstanceDescriptor)) {
        ConstructorInfo constructorInfo = typeof(RectD).GetConstructor(new Type[] { typeof(double), typeof(double), typeof(double), typeof(double) });
        return new InstanceDescriptor(constructorInfo, new object[] { r.X, r.Y, r.Width, r.Height });
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }
  }

  /// <summary>
  /// Temporary type converter that converts <see cref="InsetsD"/> instances into and back from XAML attribute values.
  /// </summary>
  public sealed class InsetsDConverter : TypeConverter {
    /// <summary>
    /// Returns true for string types.
    /// </summary>
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
      return sourceType == typeof(string);
    }

    /// <summary>
    /// Deserializes the string representation into an instance of <see cref="InsetsD"/>.
    /// </summary>
    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
      if (value is string) {
        string text = (string)value;
        var separator = GetListSeparator(culture);
        var tokens = text.Split(new[] { separator });
        // One token means uniform insets, matching the single-value text that ConvertTo writes for
        // equal sides.
        if (tokens.Length == 1) {
          // uniform convertible, e.g. 3.19
          return new InsetsD(Convert.ToDouble(tokens[0], culture));
        } else if (tokens.Length == 4) {
          // 4 different insets convertible, e.g. "1, 2, 3 ,4"
          return new InsetsD(Convert.ToDouble(tokens[0], culture), Convert.ToDouble(tokens[1], culture), Convert.ToDouble(tokens[2], culture), Convert.ToDouble(tokens[3], culture));
        } else {
          throw new ArgumentException("Wrong number of tokens", "value");
        }
      }
      // Any non-string value, including null, yields empty insets instead of throwing.
      return new InsetsD();
    }

    /// <summary>
    /// Returns true for string and <see cref="InstanceDescriptor"/> types.
    /// </summary>
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
      return destinationType == typeof(string) || destinationType == typeof(InstanceDescriptor);
    }

    /// <summary>
    /// Returns either a string representation of this instance or an instance descriptor
    /// that allows recreating an equal instance.
    /// </summary>
    [SecuritySafeCritical] // r/o Type
    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
      InsetsD i = (InsetsD)value;
      if (destinationType == typeof(string)) {
        // When all four sides match, a single number is written so the text reads back through the
        // one-token branch.
        if (i.Left == i.Top && i.Right == i.Top && i.Bottom == i.Top) {
          // uniform insets
          return i.Top.ToString(culture);
        } else {
          char separator = GetListSeparator(culture);
          // As with RectD, the numbers and the separator both use the culture argument.
          return string.Format(culture, "{0}{1}{2}{1}{3}{1}{4}", i.Left, separator, i.Top, i.Right, i.Bottom);
        }
      } else if (destinationType == typeof(InstanceDescriptor)) {
        // return instance descriptor that creates a new instance out of the parameters
        ConstructorInfo constructorInfo = typeof(InsetsD).GetConstructor(new Type[] { typeof(double), typeof(double), typeof(double), typeof(double) });
        return new InstanceDescriptor(constructorInfo, new object[] { i.Left, i.Top, i.Right, i.Bottom });
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }

    /// <summary>
    /// Kept identical to RectDConverter.GetListSeparator so both converters split text the same
    /// way.
    /// </summary>
    internal static char GetListSeparator(IFormatProvider formatProvider) {
      char listSeparator = ',';
      NumberFormatInfo numberFormat = NumberFormatInfo.GetInstance(formatProvider);
      if (numberFormat.NumberDecimalSeparator.Length > 0) {
        if (listSeparator == numberFormat.NumberDecimalSeparator[0]) {
          listSeparator = ';';
        }
      }
      return listSeparator;
    }
  }

  #endregion
}
