/*
 * Maps a fixed set of string keys to shared objects: WPF brushes, a pen, a label model position
 * and a lookup instance. Through the type converter mechanism, such a string can stand for one of
 * those instances. The static constructor fills the table once, and ConvertFrom only reads it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Media;

namespace zxGs
{
    internal class KnownValueConverter : TypeConverter
    {
        internal static readonly Brush DefaultTabBrush;
        private static readonly IDictionary<string, object> knownValues;

        static KnownValueConverter()
        {
            // Mid-gray (170,170,170); the brush is frozen so it cannot be changed and can be
            // shared across threads.
            DefaultTabBrush = CreateFrozenBrush(170, 170, 170);
            knownValues = new Dictionary<string, object>();
            knownValues["System.Drawing.Brushes.Black"] = System.Windows.Media.Brushes.Black;
            knownValues["System.Drawing.Brushes.White"] = System.Windows.Media.Brushes.White;
            knownValues["System.Drawing.Pens.Black"] = zaldaNia.Controls.Pens.Black;
            knownValues["zaldaNia.Graph.LabelModels.InteriorLabelModel.NorthWest"] = zaldaNia.Graph.LabelModels.InteriorLabelModel.NorthWest;
            knownValues["Lookups.EmptyContextLookup"] = hx8r.vx8H;
            // Stores the same instance as the DefaultTabBrush field, so both paths return one
            // object.
            knownValues["GroupNodeStyle.DefaultTabBrush"] = DefaultTabBrush;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Only string sources are accepted, and the base class is not consulted.
            return sourceType == typeof(string);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            object result;
            // An unknown key leaves result null, so null is returned without an error; a null
            // value makes the dictionary throw, and a non-string value fails the cast.
            knownValues.TryGetValue((string)value, out result);
            return result;
        }

        private static Brush CreateFrozenBrush(byte red, byte green, byte blue)
        {
            var brush = new SolidColorBrush(Color.FromRgb(red, green, blue));
            brush.Freeze();
            return brush;
        }

        public KnownValueConverter()
        {
        }
    }
}
