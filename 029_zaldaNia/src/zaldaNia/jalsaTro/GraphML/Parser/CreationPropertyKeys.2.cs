/*
 * Defines string keys for properties used when graph elements are created. Each value is the class
 * name, a dot and the constant name, so Tag holds CreationPropertyKeys.Tag.
 */
namespace zaldaNia.jalsaTro.GraphML.Parser {

  /// <summary>
  /// Keys of the properties used when creating elements.
  /// </summary>
  public static class CreationPropertyKeys {
    public const string IsGroupNode = "CreationPropertyKeys.IsGroupNode";
    public const string Labels = "CreationPropertyKeys.Labels";
    public const string Layout = "CreationPropertyKeys.Layout";
    public const string Style = "CreationPropertyKeys.Style";
    public const string Tag = "CreationPropertyKeys.Tag";
    public const string Bends = "CreationPropertyKeys.Bends";
    public const string PortLocationModelParameter = "CreationPropertyKeys.PortLocationModelParameter";
  }
}
