/*
 * Defines an arrow type whose visual creator and bounds provider are the fixed shared objects
 * fx2C.Ex2q and kxT5.QxT9, whatever edge, end, anchor or direction is passed in. Its nested
 * converter only reads the string "None", mapping it to Arrows.None, and never converts in the
 * other direction.
 */
namespace zxGs {
    using System;
    using System.ComponentModel;
    using System.Xml.Serialization;
    using zaldaNia.GraphML;
    using zaldaNia.Graph;
    using zaldaNia.Graph.Styles;
    using zaldaNia.Geometry;

    [SingletonSerialization(ContainerTypes = new Type[] {
        typeof(zaldaNia.Graph.Styles.Arrows)
    })]
    [TypeConverter(typeof(NoneArrow.NoneArrowConverter))]
    internal class NoneArrow : DefaultArrow {

        // The third base argument is fixed at 1, while length and scale are passed through.
        public NoneArrow(double length, double scale) : base(length, scale, 1d) {
        }

        public override mx2Q GetVisualCreator(txO9 edge, bool atSource, zaldaNia.Geometry.PointD anchor, zaldaNia.Geometry.PointD direction) {
            return fx2C.Ex2q;
        }

        public override Lx1I GetBoundsProvider(txO9 edge, bool atSource, zaldaNia.Geometry.PointD anchor, zaldaNia.Geometry.PointD direction) {
            return kxT5.QxT9;
        }

        public class NoneArrowConverter : TypeConverter {

            /// <summary>
            /// Conversion to any destination type is refused, including string.
            /// </summary>
            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
                return false;
            }

            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
                return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
            }

            /// <summary>
            /// Only the exact, case-sensitive string "None" maps to Arrows.None. Any other value
            /// goes to the base TypeConverter, which throws for values it cannot convert.
            /// </summary>
            public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value) {
                if ("None".Equals(value)) {
                    return Arrows.None;
                }

                return base.ConvertFrom(context, culture, value);
            }
        }
    }
}
