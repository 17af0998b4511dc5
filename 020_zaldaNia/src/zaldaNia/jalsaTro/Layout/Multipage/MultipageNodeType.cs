namespace zaldaNia.jalsaTro.Layout.Multipage
{
  /// <summary>
  /// Specifies the type of an element in a multi-page layout.
  /// </summary>
  public enum MultipageNodeType : sbyte
  {
    /// <summary>
    /// Normal is 0 and so the default. IPageEdgeInfo also uses these values for edges.
    /// </summary>
    Normal = 0,
    Connector = 1,
    ProxyReference = 2,
    Proxy = 3,
  }
}
