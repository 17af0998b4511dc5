/*
 * Answers service requests made while writing GraphML output by resolving them against one write
 * context. Three service types are answered directly. Every other type, and an IUriContext request
 * when no BaseUri option is set, falls through to the context's own Lookup.
 */
using System;
using System.Windows.Markup;
using zaldaNia.jalsaTro.GraphML.Xaml;

namespace zaldaNia.jalsaTro.GraphML.Writer
{
    public class WriteServiceProvider : WritableXamlContextBase
    {
        private readonly IWriteContext _writeContext;

        public WriteServiceProvider( IWriteContext writeContext )
        {
            _writeContext = writeContext;
        }

        public override object GetService( Type serviceType )
        {
            if ( serviceType == typeof( IWriteContext ) )
            {
                return _writeContext;
            } else if ( serviceType == typeof( IXmlNamespaceManager ) )
            {
                return _writeContext.Writer.NamespaceManager;
            } else if ( serviceType == typeof( IUriContext ) )
            {
                var baseUri = _writeContext.GetOptionValue<string>( XamlProperties.BaseUri );
                if ( baseUri != null )
                {
                    // A new UriContext is built on each request, and new Uri throws
                    // UriFormatException for a string it cannot parse, such as a relative path.
                    return new UriContext { BaseUri = new Uri( baseUri ) };
                }
            }
            return _writeContext.Lookup( serviceType );
        }
    }
}
