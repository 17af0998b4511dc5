using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Windows.Media;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  /// <summary>
  /// Names the default values of the styles' properties (their <see cref="DefaultValueAttribute"/>s):
  /// its converter reads a pen or brush of the drawing API by name ("System.Drawing.Pens.Black"
  /// gives a black pen of width 1, "System.Drawing.Brushes.White" the white brush), or any other
  /// public static member by its full name.
  /// </summary>
  [TypeConverter(typeof(StyleDefaults.Converter))]
  public sealed class StyleDefaults
  {
    private StyleDefaults()
    {
    }

    internal sealed class Converter : TypeConverter
    {
      public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
      {
        return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
      }

      public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
      {
        string text = value as string;
        if (text == null)
        {
          return base.ConvertFrom(context, culture, value);
        }
        int dot = text.LastIndexOf('.');
        string owner = text.Substring(0, Math.Max(dot, 0));
        string member = text.Substring(dot + 1);
        if (owner == "System.Drawing.Brushes")
        {
          return ReadStatic(typeof(Brushes), member);
        }
        if (owner == "System.Drawing.Pens")
        {
          Pen pen = new Pen((Brush)ReadStatic(typeof(Brushes), member), 1);
          pen.Freeze();
          return pen;
        }
        foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
        {
          Type type = assembly.GetType(owner);
          if (type != null)
          {
            return ReadStatic(type, member);
          }
        }
        throw new NotSupportedException("No default value named " + text);
      }

      private static object ReadStatic(Type type, string name)
      {
        PropertyInfo property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Static);
        if (property != null)
        {
          return property.GetValue(null, null);
        }
        FieldInfo field = type.GetField(name, BindingFlags.Public | BindingFlags.Static);
        if (field != null)
        {
          return field.GetValue(null);
        }
        throw new NotSupportedException("No default value named " + type.FullName + "." + name);
      }
    }
  }
}
