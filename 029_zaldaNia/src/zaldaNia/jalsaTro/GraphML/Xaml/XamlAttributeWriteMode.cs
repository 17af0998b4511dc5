namespace zaldaNia.jalsaTro.GraphML.Xaml
{
  /// <summary>
  /// Whether a value is written as an attribute or as an element (see the writer's attribute
  /// <c>WriteAsAttribute</c>); <see cref="Auto"/>, the value of an attribute that does not say,
  /// leaves the choice to the serializer.
  /// </summary>
  public enum XamlAttributeWriteMode
  {
    Auto,
    Always,
    Never
  }
}
