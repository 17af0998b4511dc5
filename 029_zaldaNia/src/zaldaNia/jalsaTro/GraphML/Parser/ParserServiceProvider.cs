/*
 * Answers service requests made while markup is parsed by drawing on one parse context: it hands
 * out the context itself, builds a base-URI context from its stored BaseUri setting, and passes
 * any other request to the context's own lookup.
 */
using System;
using System.Windows.Markup;

namespace zaldaNia.jalsaTro.GraphML.Parser
{
    public class ParserServiceProvider : Xaml.MarkupSerializerContext
    {
        /// <summary>
        /// Every request is answered from this context.
        /// </summary>
        private readonly IParseContext context;

        public ParserServiceProvider(IParseContext parseContext)
        {
            context = parseContext;
        }

        #region FROM SUPER CLASS
        /// <summary>
        /// IParseContext requests return the reading context itself, never its lookup.
        /// </summary>
        public override Object GetService(Type serviceType)
        {
            if (serviceType == typeof(IParseContext))
            {
                return context;
            }
            else if (serviceType == typeof(IUriContext))
            {
                string baseUri = context.GetContextValue<string>(Writer.SerializationProperties.BaseUri);
                // With no BaseUri stored, an IUriContext request falls through to the general
                // lookup; a relative or malformed value makes the Uri constructor throw.
                if (!string.IsNullOrEmpty(baseUri))
                {
                    BaseUriContext uriContext = new BaseUriContext();
                    uriContext.BaseUri = new Uri(baseUri);
                    return uriContext;
                }
            }
            // Both unmatched types and unresolved IUriContext requests end here.
            return context.Lookup(serviceType);
        }
        #endregion
    }
}
