/*
 * Four kinds numbered 0 to 3, the type returned by IEdgeProxy.Type; Normal is the default.
 */
namespace zaldaNia.jalsaTro.Layout.Multipage {
    public enum ProxyKind:sbyte{Normal,Connector,ProxyReference,Proxy}
}
