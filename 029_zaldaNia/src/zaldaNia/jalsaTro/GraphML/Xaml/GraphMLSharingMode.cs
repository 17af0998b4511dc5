namespace zaldaNia.jalsaTro.GraphML.Xaml
{
  /// <summary>
  /// Whether an instance written to GraphML is shared between the places that reference it (see the
  /// writer's attribute <c>Shareable</c>); <see cref="Auto"/>, the value of an attribute that does not
  /// say, leaves the choice to the writer.
  /// </summary>
  public enum GraphMLSharingMode
  {
    Auto,
    Never,
    Always
  }
}
