/*
 * Builds a WPF Typeface from four settable parts: family, style, weight and stretch. Each part
 * starts at a default, which is Arial for the family and Normal for the other three, matching the
 * DefaultValue attributes on the properties. ProvideValue combines whatever values are current at
 * that moment into a new Typeface. ConvertFrom does the reverse: it copies all four parts out of
 * an existing Typeface so the extension can describe that typeface again.
 */
namespace zaldaNia.jalsaTro.UI.Markup
{

    /// <summary>
    /// Extension for <see cref="System.Windows.Media.Typeface"/>
    /// </summary>
    /// <filterpriority>2</filterpriority>
    [System.Windows.Markup.MarkupExtensionReturnType(typeof(System.Windows.Media.Typeface))]
    [System.Reflection.Obfuscation(ApplyToMembers = true, Exclude = true, StripAfterObfuscation = false)]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    public class TypefaceExtension : zaldaNia.jalsaTro.UI.Markup.ValueConvertingExtension<System.Windows.Media.Typeface> 
    {

        #region Overrides of MarkupExtension

        /// <filterpriority>1</filterpriority>
        public override object ProvideValue(System.IServiceProvider serviceProvider)
        {
            // Builds a new Typeface on every call and ignores the service provider, so the result
            // depends only on the four fields.
            return new System.Windows.Media.Typeface(fontFamily, style, weight, stretch);
        }
        #endregion

        /// <summary>
        /// The family is parsed once from the name "Arial" through FontFamilyConverter, and that
        /// one object is the starting family for every instance.
        /// </summary>
        private static readonly System.Windows.Media.FontFamily defaultFont =
            (System.Windows.Media.FontFamily)new System.Windows.Media.FontFamilyConverter().ConvertFrom("Arial");
        
        /// <summary>
        /// These starting values match the properties' DefaultValue attributes, so a value left at
        /// its default is treated as the default.
        /// </summary>
        private System.Windows.Media.FontFamily fontFamily = defaultFont;
        private System.Windows.FontStyle style = System.Windows.FontStyles.Normal;
        private System.Windows.FontStretch stretch = System.Windows.FontStretches.Normal;
        private System.Windows.FontWeight weight = System.Windows.FontWeights.Normal;

        /// <filterpriority>1</filterpriority>
        [System.ComponentModel.DefaultValue(typeof(System.Windows.FontWeight), "Normal")]
        public System.Windows.FontWeight Weight
        {
            get { return weight; }
            set { weight = value; }
        }

        /// <filterpriority>1</filterpriority>
        [System.ComponentModel.DefaultValue(typeof(System.Windows.FontStyle), "Normal")]
        public System.Windows.FontStyle Style
        {
            get { return style; }
            set { style = value; }
        }

        /// <filterpriority>1</filterpriority>
        [System.ComponentModel.DefaultValue(typeof(System.Windows.FontStretch), "Normal")]
        public System.Windows.FontStretch Stretch
        {
            get { return stretch; }
            set { stretch = value; }
        }

        /// <filterpriority>1</filterpriority>
        [System.ComponentModel.DefaultValue(typeof(System.Windows.Media.FontFamily), "Arial")]
        public System.Windows.Media.FontFamily FontFamily
        {
            get { return fontFamily; }
            set { fontFamily = value; }
        }

        #region Overrides of ValueConvertingExtension

        /// <filterpriority>1</filterpriority>
        public override void ConvertFrom(System.Windows.Media.Typeface typeface)
        {
            // Copies all four parts, replacing any earlier settings, so that ProvideValue rebuilds
            // a typeface with the same family, style, weight and stretch.
            weight = typeface.Weight;
            stretch = typeface.Stretch;
            style = typeface.Style;
            fontFamily = typeface.FontFamily;
        }

        #endregion
    }
}
