namespace zaldaNia.jalsaTro.GraphML.Parser {
  /// <summary>
  /// Keys of the properties used when creating graph elements.
  /// </summary>
  public static class CreationPropertyKeys {
    /// <summary>Whether the node is a group node.</summary>
    public const string IsGroupNode = "CreationPropertyKeys.IsGroupNode";
    /// <summary>The labels.</summary>
    public const string Labels = "CreationPropertyKeys.Labels";
    /// <summary>The layout.</summary>
    public const string Layout = "CreationPropertyKeys.Layout";
    /// <summary>The style.</summary>
    public const string Style = "CreationPropertyKeys.Style";
    /// <summary>The tag.</summary>
    public const string Tag = "CreationPropertyKeys.Tag";
    /// <summary>The bends.</summary>
    public const string Bends = "CreationPropertyKeys.Bends";
    /// <summary>The port location model parameter.</summary>
    public const string PortLocationModelParameter = "CreationPropertyKeys.PortLocationModelParameter";
  }
}
