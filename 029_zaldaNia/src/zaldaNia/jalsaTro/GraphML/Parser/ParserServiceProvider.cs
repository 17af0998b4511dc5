using System;
using System.Windows.Markup;

namespace zaldaNia.jalsaTro.GraphML.Parser
{
    public class ParserServiceProvider : Xaml.MarkupSerializerContext
    {
        public ParserServiceProvider(ParseContext parseContext)
        {
            context = parseContext;
        }

        #region FROM SUPER CLASS
        /// <summary>
        /// ParseContext requests return the reading context itself, never its lookup.
        /// </summary>
        public override Object GetService(Type serviceType)
        {
            if (serviceType == typeof(ParseContext))
            {
                return context;
            }
            else if (serviceType == typeof(IUriContext))
            {
                // An empty or missing base URI skips the IUriContext answer and falls through to
                // the context's general lookup instead.
                string str = context.GetContextValue<string>(Writer.SerializationProperties.BaseUri);
                if (!string.IsNullOrEmpty(str))
                {
                    BaseUriContext itc = new BaseUriContext();
                    // new Uri throws on a malformed or relative string, so the stored base URI
                    // must be absolute.
                    itc.BaseUri = new Uri(str);
                    return itc;
                }
            }
            return context.Lookup(serviceType);
        }
        #endregion
    }
}
