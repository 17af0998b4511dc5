namespace zaldaNia.jalsaTro.GraphML.References {
  /// <summary>
  /// The kind of a reference.
  /// </summary>
  public enum ReferenceKind {
    /// <summary>An internal reference.</summary>
    Internal = 0,
    /// <summary>An external reference.</summary>
    External = 1
  }
}
