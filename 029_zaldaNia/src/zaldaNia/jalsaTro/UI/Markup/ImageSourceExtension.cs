/*
 * Turns its Source string into a WPF ImageSource while GraphML is being parsed. It wraps the
 * parser's IParseContext in a ParserServiceProvider and hands both the string and that provider to
 * ImageSourceValueSerializer. If no parse context is available, or the serializer reports it
 * cannot convert the string, it throws ArgumentException.
 */
namespace zaldaNia.jalsaTro.UI.Markup
{
    /// <filterpriority>2</filterpriority>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Windows.Markup.MarkupExtensionReturnType(typeof(System.Windows.Media.ImageSource))]
    [System.Reflection.Obfuscation(ApplyToMembers=true, Exclude=true, StripAfterObfuscation=false)]
    [System.Windows.Markup.ContentProperty("Source")]
    public class ImageSourceExtension : System.Windows.Markup.MarkupExtension
    {
        /// <summary>
        /// Raw text that the serializer interprets; it is never shared when written as GraphML.
        /// </summary>
        private string source;

        /// <filterpriority>1</filterpriority>
        [zaldaNia.jalsaTro.GraphML.Writer.GraphML(Shareable=zaldaNia.jalsaTro.GraphML.Xaml.GraphMLSharingMode.Never)]
        public string Source
        {
            get { return source; }
            set { source = value; }
        }

        /// <summary>
        /// One serializer instance is shared by every extension and every call.
        /// </summary>
        internal static readonly System.Windows.Media.ImageSourceValueSerializer ImageSourceValueSerializer = new System.Windows.Media.ImageSourceValueSerializer();

        /// <filterpriority>1</filterpriority>
        public override object ProvideValue(System.IServiceProvider serviceProvider)
        {
            zaldaNia.jalsaTro.GraphML.Parser.IParseContext context = serviceProvider.GetService(typeof (zaldaNia.jalsaTro.GraphML.Parser.IParseContext)) as zaldaNia.jalsaTro.GraphML.Parser.IParseContext;
            // Outside a GraphML parse, this service is missing and the method falls through to the
            // exception.
            if (context != null)
            {
                zaldaNia.jalsaTro.GraphML.Parser.ParserServiceProvider ia = new zaldaNia.jalsaTro.GraphML.Parser.ParserServiceProvider(context);
                // Conversion is attempted only after CanConvertFromString agrees, so an
                // unconvertible string reaches the ArgumentException below.
                if (ImageSourceValueSerializer.CanConvertFromString(source, ia))
                {
                    return ImageSourceValueSerializer.ConvertFromString(source, ia);
                }
            }
            throw new System.ArgumentException("Unable to convert ImageSourceExtension");
        }
    }
}
